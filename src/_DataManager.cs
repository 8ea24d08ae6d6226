/*
 * Owns the player's storage record and the game's time keeping. OnInit subscribes to exit and
 * pause, looks up the merge and login modules, and loads the record through ExtractLocalResource
 * before the game root loads; GetLocalStorage fails until this has run. The setters fetch the
 * cached record, change one field and pass it to SetLocalStorage, which replaces the cache entry
 * and writes the whole record to the persistent file. After OnLoginGameEvent, Update advances
 * ServerTime once per second and reports online time every 120 seconds.
 */
using OPS.Obfuscator.Attribute;
using UnityEngine;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using Redpack;

#pragma warning disable 

public class ConfigPath
{
    public const string StorageName = "Table/LocalStorage.json";
    public const string StorageName2 = "LocalStorage";
    public const string StorageDir = "Table/";
}

public class DataManager : BaseManager
{
    public event Action ChangeCoinEvent = delegate { };
    public event Action ChangePowerEvent = delegate { };
    public event Action ChangeLoginEvent = delegate { };

    /// <summary>
    /// Cache keyed by the user id string. Because UserID is always 1, it holds a single record, and
    /// it stays null until ExtractLocalResource runs.
    /// </summary>
    private Dictionary<string, TLocalStorage> localCache = null;

    public int UserID
    {
        get { return 1; }
    }

    /// <summary>
    /// Fractional seconds carried toward the next ServerTime tick.
    /// </summary>
    public float sysDeltaTime = 0;
    public int ServerTime = 0;
    /// <summary>
    /// Static, so the login state and the report timer are shared by all DataManager instances.
    /// Only OnLoginGameEvent sets it.
    /// </summary>
    static bool isLogin = false;
    MergeModule mergeModule;
    Redpack.LoginModule loginModule;
    static float saveOnlineDelay;
    private readonly int saveOnlineTimer = 120;
    private int loginTime;

    public DataManager(MainManager mgr) : base(mgr)
    {
  
    }

    public override void OnInit()
    {
        MainManager.Instance.ExitGameEvent += OnExitGameEvent;
        MainManager.Instance.PauseGameEvent += OnPauseGameEvent;
        mergeModule = Redpack.PanelRegistry.GetInstance().GetPanel(StringDecoder.DecodeModuleName("pWVyZ2VNb2R1bGU=")) as MergeModule;
        loginModule = Redpack.PanelRegistry.GetInstance().GetPanel(TextDecoder.bipn("um9naW5Nb2R1bGU=")) as Redpack.LoginModule;

        // gameRoot.OnLoad runs only when extraction reports success, but the record is cached
        // either way.
        if (ExtractLocalResource())
        {
            gameRoot.OnLoad(StringDecoder.DecodeModuleName("q29uZmln"));
        }
    }
    public override void Update()
    {
        if (isLogin)
        {
            sysDeltaTime += UnityEngine.Time.deltaTime;
            // At most one second is added per frame and the remainder is kept, so a total of 1.03
            // becomes 0.03 as ServerTime goes up by one.
            if (sysDeltaTime > 1)
            {
                sysDeltaTime--;
                ServerTime++;
            }

            saveOnlineDelay += Time.deltaTime;
            // After 120 seconds of frame time the counter resets and the online duration is
            // reported.
            if (saveOnlineDelay > saveOnlineTimer)
            {
                saveOnlineDelay = 0;
                SaveOnlineTimer();
            }
        }
    }
    public override void OnDestroy()
    {
        MainManager.Instance.ExitGameEvent -= OnExitGameEvent;
        MainManager.Instance.PauseGameEvent -= OnPauseGameEvent;
    }

    /// <summary>
    /// Chooses the record to cache, and always parses the bundled default first. A saved file with
    /// the same version is used as it is. A different version re-extracts the bundled file and uses
    /// the defaults, so saved progress is replaced. An unreadable save falls back to the defaults
    /// without extracting, and with no save at all the code extracts and uses the defaults. The
    /// result is false only when an extraction fails. For example, bundled version 3 and saved
    /// version 2 take the re-extract path.
    /// </summary>
    bool ExtractLocalResource()
    {
        bool res = true;
        var textAsset = Resources.Load(StringDecoder.DecodeStoragePath("FG9jYWxTdG9yYWdl")) as UnityEngine.TextAsset;
        TLocalStorage localTable = LitJson.JsonMapper.ToObject<TLocalStorage>(textAsset.text);
        TLocalStorage localCacheData;

        if (ResourcesManager.ExistsPersistentFile(StringDecoder.DecodeSavePath("1GFibGUvTG9jYWxTdG9yYWdlLmpzb24=")))
        {
            TLocalStorage savedStorage = ResourcesManager.ReadPersistentFile<TLocalStorage>(StringDecoder.DecodeSavePath("1GFibGUvTG9jYWxTdG9yYWdlLmpzb24="), true);
            if (savedStorage != null)
            {
                if (savedStorage.version != localTable.version)
                {
                    res = ResourcesManager.ExtractResource(StringDecoder.DecodeSavePath("1GFibGUvTG9jYWxTdG9yYWdlLmpzb24="));
                    localCacheData = localTable;
                }
                else
                {
                    localCacheData = savedStorage;
                }
            }
            else
            {
                localCacheData = localTable;
            }
        }
        else
        {
            res = ResourcesManager.ExtractResource(StringDecoder.DecodeSavePath("1GFibGUvTG9jYWxTdG9yYWdlLmpzb24="));
            localCacheData = localTable;
        }

        this.localCache = new Dictionary<string, TLocalStorage>()
            {
                { this.UserID.ToString(), localCacheData}
            };

        return res;
    }

    private void OnExitGameEvent()
    {
        if (isLogin)
        {
            // Order on exit: mark offline, save foods, then report online time.
            mergeModule?.SetOffLine();
            mergeModule?.SaveFood(null);
            SaveOnlineTimer();
        }
    }

    private void SaveOnlineTimer()
    {
        if (isLogin)
        {
            // Reports the seconds since loginTime, and only when there are more than 10. Logged in
            // at 1000 with ServerTime at 1130, it posts 130, and the callback moves loginTime to
            // 1130 so the next report starts from there. If the callback never runs, the next
            // report covers the whole span again.
            var duration = ServerTime - this.loginTime;
            if (duration > 10)
            {
                HttpData httpData = new HttpData();
                httpData.Add(StringDecoder.DecodeOnlineRequest("qW5fbGluZQ=="), duration + "");
                Debug.Log(StringDecoder.DecodeOnlineRequest("tGVxdWVzdCBPZnRlbi9zZXRPbkxpbmU="));
                NetManager.GetInstance().Post(StringDecoder.DecodeOnlineRequest("iWZ0ZW4vc2V0T25MaW5l"), httpData, delegate (object obj)
                {
                    this.loginTime = ServerTime;
                }, false);
            }
        }

    }
    private void OnPauseGameEvent()
    {
        if (isLogin)
        {
            mergeModule?.SaveFood(null);
        }
    }
    /// <summary>
    /// Needs ModuleBootstrap.CurrentUser set and the record loaded by OnInit. It writes the layout,
    /// coin orders, currency, unlock id and red-pack time from the server user into storage. It
    /// then sets both clocks to the server time and sets isLogin, which turns on the timers and the
    /// exit and pause saves. Last, it raises ChangeLoginEvent and runs the daily check.
    /// </summary>
    public void OnLoginGameEvent()
    {
        ArmoryDao.Instance.Update(ModuleBootstrap.CurrentUser.user_game.layout);
        OrderDao.Instance.Update(PayType.Coin, ModuleBootstrap.CurrentUser.user_game.coin_order);
        CoinDao.Instance.Update(ModuleBootstrap.CurrentUser.user_game.currency);
        FoodDao.Instance.SetUnlockID(ModuleBootstrap.CurrentUser.user_game.level);
        SetNewUserRedpackTime(ModuleBootstrap.CurrentUser.last_receive_bouns);

        ServerTime = ModuleBootstrap.CurrentUser.currtime;
        loginTime = ModuleBootstrap.CurrentUser.currtime;
        isLogin = true;
        ChangeLoginEvent.Invoke();
        CheckToday();
    }
    /// <summary>
    /// 获取食物配置。
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public FoodCfg GetItemByLevel(int level)
    {
        // Scans the food table in order and returns the first config with the level, or null if
        // none has it.
        ArrayList list = LocalData.Shared.GetList(StringDecoder.DecodeFoodCfgKey("jG9vZENmZw=="));
        FoodCfg foodCfg;
        foreach (TableData item in list)
        {
            foodCfg = item as FoodCfg;
            if(foodCfg.level == level)
            {
                return foodCfg;
            }
        }
        return null;
    }
    public List<FoodCfg> GetFoodList()
    {
        List<FoodCfg>  foodCfgs = new List<FoodCfg>();
        ArrayList list = LocalData.Shared.GetList(StringDecoder.DecodeFoodCfgKey("jG9vZENmZw=="));

        foreach (var item in list)
        {
            foodCfgs.Add(item as FoodCfg);
        }
        return foodCfgs;
    }

    public String GetName(int id)
    {
        LanguageCfg languageCfg;
        languageCfg = LocalData.Shared.getLanguageCfg(id);
        if (languageCfg != null)
        {
            // Returns the language row's cn text, or an empty string when the id has no row.
            return languageCfg.cn;
        }
        return "";
    }
    public void setMusic(bool isMusicOn)
    {
        TLocalStorage t = GetLocalStorage();
        t.isMusicOn = isMusicOn;
        MainManager.DataMgr.SetLocalStorage(t);
    }
    public bool getMusic()
    {
        TLocalStorage t = GetLocalStorage();
        return t.isMusicOn;
    }

    public void setLoginTime(int time)
    {
        TLocalStorage t = GetLocalStorage();
        t.firstLoginTime = time;
        MainManager.DataMgr.SetLocalStorage(t);
    }
    public int getLoginTime()
    {
        TLocalStorage t = GetLocalStorage();
        return t.firstLoginTime;
    }
    public int GetUnlockID()
    {
        TLocalStorage t = GetLocalStorage();
        return t.unlock_id;
    }
    /// <summary>
    /// Like the other list and order getters below, this returns the record's own object, so
    /// changes to it reach disk only with a later SetLocalStorage.
    /// </summary>
    public List<TAttrbuteSeat> GetSeatData()
    {
        TLocalStorage t = GetLocalStorage();
        return t.seat_data;
    }
    public TDicTakeAwayOrder GetTakeAwayOrder()
    {
        TLocalStorage t = GetLocalStorage();
        return t.take_away_order;
    }
    public List<TakeAwayOrderCfg> GetTakeAwayOrderCfg()
    {
        List<TakeAwayOrderCfg> takeAwayOrderCfgs = new List<TakeAwayOrderCfg>();
        ArrayList list = LocalData.Shared.GetList(StringDecoder.DecodeTakeAwayOrderCfgKey("pWFrZUF3YXlPcmRlckNmZw=="));

        foreach (var item in list)
        {
            takeAwayOrderCfgs.Add(item as TakeAwayOrderCfg);
        }
        return takeAwayOrderCfgs;
    }
    public List<int> GetHighOrderCdList()
    {
        TLocalStorage t = GetLocalStorage();
        return t.high_order_cd_list;
    }
    public List<int> GetAwardOrderCdList()
    {
        TLocalStorage t = GetLocalStorage();
        return t.award_order_cd_list;
    }
    /// <summary>
    /// Throws if called before OnInit has filled the cache. The returned object is the cached
    /// record itself, not a copy.
    /// </summary>
    public TLocalStorage GetLocalStorage()
    {
        return localCache[this.UserID.ToString()];
    }
    /// <summary>
    /// Writes the full record on every call, so each setter below costs one file write.
    /// </summary>
    public void SetLocalStorage(TLocalStorage table)
    {
        localCache[this.UserID.ToString()] = table;
        ResourcesManager.SavePersistentFile(table, StringDecoder.DecodeSavePath("1GFibGUvTG9jYWxTdG9yYWdlLmpzb24="), true);
    }
    public void setOfflineTime(double time)
    {
        TLocalStorage t = GetLocalStorage();
        t.offlineTime = time;
        MainManager.DataMgr.SetLocalStorage(t);
    }
    public double getOfflineTime()
    {
        TLocalStorage t = GetLocalStorage();
        return t.offlineTime;
    }
    public void setNewUserGuide(int num)
    {
        TLocalStorage t = GetLocalStorage();
        t.new_user_guide_finish = num;
        MainManager.DataMgr.SetLocalStorage(t);
    }
    public int getNewUserGuide()
    {
        TLocalStorage t = GetLocalStorage();
        return t.new_user_guide_finish;
    }
    public void setGoldAwardCount(int num)
    {
        TLocalStorage t = GetLocalStorage();
        t.goldAwardCount = num;
        MainManager.DataMgr.SetLocalStorage(t);
    }
    public int getGoldAwardCount()
    {
        TLocalStorage t = GetLocalStorage();
        return t.goldAwardCount;
    }
    public void setUpdateSeatUpperLimitTime(int num)
    {
        TLocalStorage t = GetLocalStorage();
        t.updateSeatUpperLimitTime = num;
        MainManager.DataMgr.SetLocalStorage(t);
    }
    public int getUpdateSeatUpperLimitTime()
    {
        TLocalStorage t = GetLocalStorage();
        return t.updateSeatUpperLimitTime;
    }
    public void SetNewUserRedpackTime(int num)
    {
        TLocalStorage t = GetLocalStorage();
        t.new_user_redpack_time = num;
        MainManager.DataMgr.SetLocalStorage(t);
    }
    public int GetNewUserRedpackTime()
    {
        TLocalStorage t = GetLocalStorage();
        return t.new_user_redpack_time;
    }
    /// <summary>
    /// Compares today's formatted date with the stored one. On a new day it stores the date, sets
    /// both first-show flags to true and saves. On the same day nothing is written.
    /// </summary>
    public void CheckToday()
    {
        TLocalStorage t = GetLocalStorage();
        String today = DateTime.Today.ToString(StringDecoder.DecodeTodayLog("S3l5eU1NZGRISA=="));
        Debug.Log(StringDecoder.DecodeTodayLog("1J+l5om+57yT5a2Y6YeM55qE55m76ZmG5pe26Ze0IA==") + t.today + StringDecoder.DecodeTodayLog("EnRvZGF5IDog") + today );
        if (t.today != today)
        {
            Debug.Log(StringDecoder.DecodeTodayLog("1Kyh5pel55m75b2V"));
            t.today = today;
            t.isBonusFirstShowToday = true;
            t.isFoodStreetFirstShowToday = true;
            MainManager.DataMgr.SetLocalStorage(t);
        }
        else
        {
            Debug.Log(StringDecoder.DecodeTodayLog("172T5pel6YeN5aSN55m76ZmG"));
        }
    }

    /// <summary>
    /// Returns 0 when no version is stored, 1 when Utils.ComparisonVersionNumber holds for the
    /// current and stored versions, and 2 otherwise. In every case it then stores the current
    /// version and saves, so a second call on a fresh record no longer returns 0.
    /// </summary>
    public int CheckVersion()
    {
        int res = 0;
        TLocalStorage t = GetLocalStorage();

        if (t.version_num == "")
        {
            Debug.Log(StringDecoder.DecodeVersionLog("lYmI5pys55uR5rWLICsrKysrKysrKysrKysg5paw55So5oi3ICsrKysrKysrKyDlvZPliY3niYjmnKwgOiA=") + GameConfig.GameVersion);
        }
        else
        {
            Debug.Log(StringDecoder.DecodeVersionLog("lYmI5pys55uR5rWLICsrKysrKysrKysrKysg57yT5a2Y54mI5pys5Y+3IDog") + t.version_num + StringDecoder.DecodeVersionLog("WSsrKysrKysg5b2T5YmN54mI5pys5Y+3IDog") + GameConfig.GameVersion);
            if (Utils.ComparisonVersionNumber(GameConfig.GameVersion, t.version_num))
            {
                Debug.Log(StringDecoder.DecodeVersionLog("lYmI5pys55uR5rWLICsrKysrKysrKysrKysg6ICB55So5oi35Y2H57qn54mI5pysICsrKysrKysrKyDlvZPliY3niYjmnKwgOiA=") + GameConfig.GameVersion);
                res = 1;
            }
            else
            {
                Debug.Log(StringDecoder.DecodeVersionLog("lYmI5pys55uR5rWLICsrKysrKysrKysrKysg6ICB55So5oi36YeN5paw55m75b2VICsrKysrKysrKyDlvZPliY3niYjmnKwgOiA=") + GameConfig.GameVersion);
                res = 2;
            }
        }
        t.version_num = GameConfig.GameVersion;
        MainManager.DataMgr.SetLocalStorage(t);
        return res;
    }
}

/// <summary>
/// Per-seat state inside the storage record, and TLocalStorage's constructor creates six of these.
/// </summary>
public class TAttrbuteSeat
{             
    public bool isIdle { get; set; }
    public int orderLevel { get; set; }
    public int serversStep { get; set; }
    public bool isHighOrder { get; set; }
    public int highOrderCdListIndex { get; set; }
    public int awardGold { get; set; }
    public List<OrderType> orderList { get; set; }
    public int readNewsIndex { get; set; }
    public int orderIndex { get; set; }
    public int seatCd { get; set; }
}

/// <summary>
/// Take-away order state kept in the record. The constructor's default has isExists and isActive
/// false, and every number it sets is 0.
/// </summary>
public class TDicTakeAwayOrder
{
    public bool isExists { get; set; }
    public bool isActive { get; set; }
    public int awardLevel { get; set; }
    public int orderId { get; set; }
    public int finishTime { get; set; }
    public int getCount { get; set; }
    public int number { get; set; }
    public int reward_type { get; set; }
    public double reward { get; set; }
    public int overdueTime { get; set; }
    public int role{ get; set; }
}
