/*
 * Keeps the gold balance in the shared storage record. Add and Delete read the balance, adjust it,
 * write the whole record back and raise ChangeEvent. Neither bounds the result, so a Delete larger
 * than the balance leaves a negative value.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using LitJson;

class GoldDao
{
    private static GoldDao instance;
    public static GoldDao Instance
    {
        get { if (instance == null) instance = new GoldDao();  return instance; }
    }
    public event Action ChangeEvent = delegate { };

    public void Add(double number)
    {
        double res = GetAll();
        res += number;
        Update(res);
    }
    public void Delete(double number)
    {
        double res = GetAll();
        res -= number;
        Update(res);
    }

    public double GetAll()
    {
        TLocalStorage t = MainManager.DataMgr.GetLocalStorage();
        return t.gold;
    }

    private void Update(double balance)
    {
        TLocalStorage t = MainManager.DataMgr.GetLocalStorage();
        t.gold = balance;
        MainManager.DataMgr.SetLocalStorage(t);

        ChangeEvent.Invoke();
    }

}
