/*
 * Keeps an order counter per food id for each pay type inside the storage record. Add and Delete
 * read a parsed copy through GetAll, change one count and hand the copy to the private Update.
 * That Update rebuilds the string keys, saves the record and raises ChangeEvent. The public Update
 * instead replaces a whole counter set with given data, after dropping ids the food config table
 * does not know.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using System;

class OrderDao
{
    private static OrderDao instance;
    public static OrderDao Instance
    {
        get { if (instance == null) instance = new OrderDao(); return instance; }
    }
    public event Action ChangeEvent = delegate { };

    /// <summary>
    /// Each add counts one: three adds of the same id give 3, so each Delete takes one back.
    /// </summary>
    public void Add(int id, PayType payType)
    {
        Dictionary<int, int> res = GetAll(payType);

        if (res.ContainsKey(id))
        {
            res[id] += 1;
        }
        else
        {
            res.Add(id, 1);
        }

        Update(payType, res);
    }
    /// <summary>
    /// Removes one count and drops the id at zero, so a count of 1 disappears and a count of 3
    /// becomes 2. An id that is not present still causes a save and the event.
    /// </summary>
    public void Delete(int id, PayType payType)
    {
        Dictionary<int, int> res = GetAll(payType);

        if (res.ContainsKey(id))
        {
            res[id] -= 1;
            if (res[id] <= 0)
            {
                res.Remove(id);
            }
        }

        Update(payType, res);
    }

    public Dictionary<int, int> GetAll(PayType payType)
    {
        // A pay type other than Coin or Gold keeps this empty dictionary, so GetAll returns no
        // entries.
        Dictionary<string, int> stackDic = new Dictionary<string, int>();
        TLocalStorage t = MainManager.DataMgr.GetLocalStorage();
        switch (payType)
        {
            case PayType.Coin:
                stackDic = t.coin_order;
                break;
            case PayType.Gold:
                stackDic = t.gold_order;
                break;
        }

        Dictionary<int, int> res = new Dictionary<int, int>();
        foreach (var item in stackDic)
        {
            res.Add(int.Parse(item.Key), item.Value);
        }
        return res;
    }

    private void Update(PayType payType, Dictionary<int ,int>res)
    {
        Dictionary<string, int> dic = new Dictionary<string, int>();
        foreach (var item in res)
        {
            dic.Add(item.Key.ToString(), item.Value);
        }

        TLocalStorage t = MainManager.DataMgr.GetLocalStorage();
        // For other pay types nothing is assigned, but the record is still saved and the event is
        // raised.
        switch (payType)
        {
            case PayType.Coin:
                t.coin_order = dic;
                break;
            case PayType.Gold:
                t.gold_order = dic;
                break;
        }
        MainManager.DataMgr.SetLocalStorage(t);

        ChangeEvent.Invoke();
    }

    public void Update(PayType payType, Dictionary<string, int> data)
    {
        // Null data only logs an error, and storage and listeners are left untouched.
        if (data != null)
        {
            List<string> deletes = new List<string>();

            foreach (var item in data)
            {
                if (LocalData.Shared.getFoodCfg(int.Parse(item.Key)) == null)
                {
                    deletes.Add(item.Key);
                }
            }

            // Removal happens after the scan because removing inside the foreach over the same
            // dictionary would throw. The caller's dictionary itself is pruned and stored.
            foreach (var item in deletes)
            {
                data.Remove(item);
            }

            TLocalStorage t = MainManager.DataMgr.GetLocalStorage();
            switch (payType)
            {
                case PayType.Coin:
                    t.coin_order = data;
                    break;
                case PayType.Gold:
                    t.gold_order = data;
                    break;
            }
            MainManager.DataMgr.SetLocalStorage(t);
            ChangeEvent.Invoke();
        }
        else
        {
            Debug.LogError(StringDecoder.DecodeOrderLog("emF0YSBpcyBudWxsLg=="));
        }

    }
}
