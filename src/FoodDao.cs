/*
 * Tracks food unlocking and offline income on top of the shared storage record. UnlockID checks a
 * candidate against the food config table, grants one gold order and one coin order for it, saves
 * the new unlock id and raises ChangeUnlockLevelEvent. Offline income takes two steps:
 * SetOfflineTime stamps coin_out_time only after SetCheckOffline has been called, and OfflineCoin
 * later turns the elapsed seconds into coins through GetOutputCoin.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

class FoodDao
{
    private static FoodDao instance;
    public static FoodDao Instance
    {
        get { if (instance == null)  instance = new FoodDao();  return instance; }
    }
    public int isVideo = 0;
    public event Action ChangeUnlockLevelEvent = delegate { };
    public bool isCheckOffline = false;

    /// <summary>
    /// Returns false and changes nothing when the id has no config, the current unlock id has no
    /// config, or the new level is not above the current one. With level 5 unlocked, a food of
    /// level 6 unlocks and a food of level 5 does not.
    /// </summary>
    public bool UnlockID(int id)
    {
        FoodCfg foodUnlock = LocalData.Shared.getFoodCfg(id);
        if (foodUnlock == null)
        {
            return false;
        }
        FoodCfg foodLast = LocalData.Shared.getFoodCfg(MainManager.DataMgr.GetUnlockID());
        if (foodLast == null || foodUnlock.level <= foodLast.level)
        {
            return false;
        }

        OrderDao.Instance.Add(id, PayType.Gold);
        OrderDao.Instance.Add(id, PayType.Coin);
        SetUnlockID(id);
        ChangeUnlockLevelEvent.Invoke();
        return true;
    }

    public void SetUnlockID(int id)
    {
        TLocalStorage t = MainManager.DataMgr.GetLocalStorage();
        t.unlock_id = id;
        MainManager.DataMgr.SetLocalStorage(t);
    }

    public int GetUnlockLevel()
    {
        TLocalStorage t = MainManager.DataMgr.GetLocalStorage();
        FoodCfg foodUnlock = LocalData.Shared.getFoodCfg(t.unlock_id);
        if (foodUnlock != null)
        {
            return foodUnlock.level;
        }
        else
        {
            // With no config for the stored unlock id, level 1 is assumed.
            return 1;
        }
    }

    public List<FoodCfg> Get38()
    {
        System.Collections.ArrayList arrayList = LocalData.Shared.GetList(StringDecoder.DecodeFoodCfgKey("jG9vZENmZw=="));
        List<FoodCfg> foodCfgs = new List<FoodCfg>();

        foreach (FoodCfg item in arrayList)
        {
            // Keeps the configs of level 38 and above, in table order.
            if (item.level > 37)
            {
                foodCfgs.Add(item);
            }
        }

        return foodCfgs;
    }

    public void SetOffline(bool offline)
    {
        TLocalStorage t = MainManager.DataMgr.GetLocalStorage();
        t.offline = offline ? 1 : 0;
        MainManager.DataMgr.SetLocalStorage(t);
    }
    public bool ExistOfflineAward()
    {
        if (MainManager.Instance.bShowOfflineTime && Redpack.ModuleBootstrap.CurrentUser.receive_new_user_gold == 1)
        {
            return true;
        }
        return false;
    }
    public void SetCheckOffline()
    {
        isCheckOffline = true;
    }
    /// <summary>
    /// 设置离线时间
    /// </summary>
    public void SetOfflineTime()
    {
        if (!isCheckOffline)
        {
            return;
        }
        TLocalStorage t = MainManager.DataMgr.GetLocalStorage();
        t.coin_out_time = Utils.GetCurrentTimestampS();
        MainManager.DataMgr.SetLocalStorage(t);
    }
    public double OfflineCoin()
    {
        TLocalStorage t = MainManager.DataMgr.GetLocalStorage();
        double offlineCoin = 0;
        Debug.Log(StringDecoder.DecodeOfflineLog("Ma6h566X56a757q/5pe26Ze0IHRMb2NhbERhdGEuY29pbl9vdXRfdGltZSDvvJo=") + t.coin_out_time);
        // With no stamp the result stays 0, and a stamp that is not in the past also gives 0.
        if (t.coin_out_time > 0)
        {
            int offlineTime = Utils.GetCurrentTimestampS() - MainManager.DataMgr.GetLocalStorage().coin_out_time;
            if (offlineTime > 0)
            {
                Debug.Log(StringDecoder.DecodeOfflineLog("Ma6h566X56a757q/5pe26Ze0IG9mZmxpbmVUaW1lIO+8mg==") + offlineTime);
                // Caps the gap at 7200 seconds. With the 0.4 factor below, 5 coins per second over
                // 10000 seconds away gives 7200 × 5 × 0.4 = 14400.
                offlineTime = offlineTime > 7200 ? 7200 : offlineTime;
                Debug.Log(StringDecoder.DecodeOfflineLog("Ma6h566X56a757q/5pe26Ze0IOacgOe7iOemu+e6v+enkuaVsCBvZmZsaW5lVGltZSDvvJo=") + offlineTime);
                offlineCoin = GetOutputCoin() * offlineTime;
            }
        }
        offlineCoin *= 0.4;
        return offlineCoin;
    }
    public double GetOutputCoin()
    {
        Dictionary<int, int> dic = ArmoryDao.Instance.GetAll();
        double output = 0;
        FoodCfg foodCfg;
        // Sums each entry's value times the per-second output of the food config its key names,
        // and skips keys that have no config. Entries {3: 2, 7: 1} at rates 1.5 and 4 give 7.
        foreach (var item in dic)
        {
            foodCfg = LocalData.Shared.getFoodCfg(item.Key);
            if (foodCfg != null)
            {
                output += item.Value * foodCfg.output_coin_second;
            }
        }
        return output;
    }
}
