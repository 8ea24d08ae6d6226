/*
 * Records which level awards are marked, as a dictionary of id to 1 that storage keeps with string
 * keys. GetAll parses the keys into ints, Add or Delete edits that copy, and Update converts the
 * keys back to strings, saves the record and raises ChangeEvent.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using LitJson;

class LevelAwardDao
{
    private static LevelAwardDao instance;
    public static LevelAwardDao Instance
    {
        get { if (instance == null) instance = new LevelAwardDao(); return instance; }
    }

    public event Action ChangeEvent = delegate { };

    public void Add(int id)
    {
        Dictionary<int, int> res = GetAll();

        if (res.ContainsKey(id))
        {
            // Unlike the order counters, repeated adds leave the value at 1.
            res[id] = 1;
        }
        else
        {
            res.Add(id, 1);
        }

        Update(res);
    }
    public void Delete(int id)
    {
        Dictionary<int, int> res = GetAll();

        if (res.ContainsKey(id))
        {
            // The entry is set to 0 and so is always removed. An absent id still causes a save and
            // the event.
            res[id] = 0;
            if (res[id] <= 0)
            {
                res.Remove(id);
            }
        }

        Update(res);
    }

    public Dictionary<int, int> GetAll()
    {
        TLocalStorage t = MainManager.DataMgr.GetLocalStorage();
        Dictionary<int, int> res = new Dictionary<int, int>();
        foreach (var item in t.level_award)
        {
            res.Add(int.Parse(item.Key), item.Value); ;
        }
        return res;
    }

    private void Update(Dictionary<int, int> res)
    {
        Dictionary<string, int> dic = new Dictionary<string, int>();
        foreach (var item in res)
        {
            dic.Add(item.Key.ToString(), item.Value);
        }

        TLocalStorage t = MainManager.DataMgr.GetLocalStorage();
        t.level_award = dic;
        MainManager.DataMgr.SetLocalStorage(t);

        ChangeEvent.Invoke();
    }

}
