/// <summary>
/// Plain data holders: WeaponData has public fields, and Goods fixes its id and price at
/// construction.
/// </summary>
public class WeaponData
{
    public int mId;
    public int mIndex;
    public string mName;
    public string mIcon;
}
public class Goods
{
    public int id { get; private set; }
    public double price { get; private set; }
    public Goods(int id, double price)
    {
        this.id = id;
        this.price = price;
    }
}
