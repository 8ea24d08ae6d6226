using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dishes on the board, food id to count, kept in armory of the save.
/// </summary>
class ArmoryDao
{
    private static ArmoryDao instance;
    public static ArmoryDao Instance
    {
        get { if (instance == null) instance = new ArmoryDao(); return instance; }
    }

    public Dictionary<int, int> GetAll()
    {
        TLocalStorage t = MainManager.DataMgr.GetLocalStorage();
        Dictionary<int, int> res = new Dictionary<int, int>();
        foreach (var item in t.armory)
        {
            res.Add(int.Parse(item.Key), item.Value);
        }
        return res;
    }

    /// <summary>
    /// Takes the board from the server. Ids without a food config are dropped, the rest is stored.
    /// Null data only logs, and nothing is saved.
    /// </summary>
    public void Update(Dictionary<string, int> data)
    {
        if (data == null)
        {
            Debug.LogError("armory data is null.");
            return;
        }
        Dictionary<string, int> armory = new Dictionary<string, int>();
        foreach (var item in data)
        {
            if (LocalData.Shared.getFoodCfg(int.Parse(item.Key)) != null)
            {
                armory.Add(item.Key, item.Value);
            }
        }
        TLocalStorage t = MainManager.DataMgr.GetLocalStorage();
        t.armory = armory;
        MainManager.DataMgr.SetLocalStorage(t);
    }
}
