/// <summary>
/// Coin balance in the save. Every change writes the file.
/// </summary>
class CoinDao
{
    private static CoinDao instance;
    public static CoinDao Instance
    {
        get { if (instance == null) instance = new CoinDao(); return instance; }
    }

    /// <summary>
    /// Add is a read-add-write through GetAll and Update, so a negative number lowers the balance;
    /// for example, 10 plus -4 saves 6.
    /// </summary>
    public void Add(double number)
    {
        double res = GetAll();
        res += number;
        Update(res);
    }

    public double GetAll()
    {
        TLocalStorage t = MainManager.DataMgr.GetLocalStorage();
        return t.coin;
    }

    public void Update(double balance)
    {
        // The whole storage object goes back through SetLocalStorage, which is where the file gets
        // written.
        TLocalStorage t = MainManager.DataMgr.GetLocalStorage();
        t.coin = balance;
        MainManager.DataMgr.SetLocalStorage(t);
    }
}
