using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Redpack;
using UnityEngine;

/// <summary>
/// The game's root on the scene object "PlatformBridge": creates and drives the managers, starts
/// the red packet layer, checks the version, logs in and opens the login panel.
/// </summary>
public class MainManager : MonoBehaviour
{
    public static MainManager Instance;
    public static UIManager UIMgr;
    public static DataManager DataMgr;
    public static EventManager EventMgr;
    public static SoundManager AudioMgr;
    public static ResourcesManager ResourcesMgr;

    public event Action ExitGameEvent = delegate { };
    public event Action PauseGameEvent = delegate { };

    /// <summary>
    /// Set at the first login when the player comes back with offline earnings; Home shows them
    /// once and clears it.
    /// </summary>
    public bool bShowOfflineTime = false;

    public VersionValue versionValue
    {
        get { return ModuleBootstrap.CurrentVersion; }
    }

    private List<BaseManager> managers = new List<BaseManager>();

    /// <summary>
    /// The login reply's result: the session token, the user and the settings.
    /// </summary>
    private class LoginResult
    {
        public string token;
        public UserInfo user_info;
        public Config config;
    }

    private class LoginData : NetData
    {
        public LoginResult result;
    }

    private class VersionData : NetData
    {
        public VersionValue result;
    }

    void Awake()
    {
        Instance = this;
        UIMgr = new UIManager(this);
        EventMgr = new EventManager(this);
        AudioMgr = new SoundManager(this);
        ResourcesMgr = new ResourcesManager(this);
        DataMgr = new DataManager(this);
        managers.Add(UIMgr);
        managers.Add(EventMgr);
        managers.Add(AudioMgr);
        managers.Add(ResourcesMgr);
        managers.Add(DataMgr);
    }

    /// <summary>
    /// Runs after every Awake of the scene, so the settings asset (PlatformBridge) is loaded. The
    /// modules are registered before DataManager.OnInit looks them up.
    /// </summary>
    void Start()
    {
        ModuleBootstrap.GetInstance().Init(this);
        foreach (BaseManager manager in managers)
        {
            manager.OnInit();
        }
        DataMgr.CheckVersion();
        AdManager.GetInstance().LoadSavedRequest();
        CheckVersion();
    }

    void Update()
    {
        foreach (BaseManager manager in managers)
        {
            manager.Update();
        }
    }

    void OnDestroy()
    {
        foreach (BaseManager manager in managers)
        {
            manager.OnDestroy();
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            PauseGameEvent.Invoke();
        }
    }

    void OnApplicationQuit()
    {
        ExitGameEvent.Invoke();
    }

    /// <summary>
    /// Loads the config tables from the resource folder `name`, one file per table named as
    /// LocalData reads it.
    /// </summary>
    public void OnLoad(string name)
    {
        LocalData.Shared.LoadTable<FoodCfg>(name, StringDecoder.DecodeFoodCfgKey("jG9vZENmZw=="));
        LocalData.Shared.LoadTable<LanguageCfg>(name, StringDecoder.DecodeLanguageCfgKey("12FuZ3VhZ2VDZmc="));
        LocalData.Shared.LoadTable<LevelAwardCfg>(name, StringDecoder.DecodeLevelAwardCfgKey("OWV2ZWxBd2FyZENmZw=="));
        LocalData.Shared.LoadTable<MapCfg>(name, StringDecoder.DecodeMapCfgKey("MGFwQ2Zn"));
        LocalData.Shared.LoadTable<MergeAwardCfg>(name, StringDecoder.DecodeMergeAwardCfgKey("pGVyZ2VBd2FyZENmZw=="));
        LocalData.Shared.LoadTable<ReadNewsCfg>(name, StringDecoder.DecodeReadNewsCfgKey("tGVhZE5ld3NDZmc="));
        LocalData.Shared.LoadTable<TakeAwayOrderCfg>(name, StringDecoder.DecodeTakeAwayOrderCfgKey("pWFrZUF3YXlPcmRlckNmZw=="));
    }

    /// <summary>
    /// Asks the server for the newest version. A version above the app's opens the update panel,
    /// whose "later" leads to Login; otherwise Login follows at once.
    /// </summary>
    private void CheckVersion()
    {
        NetManager.GetInstance().Post(GameConfig.VersionApiPath, new HttpData(), OnVersionBack);
    }

    private void OnVersionBack(object obj)
    {
        if (obj == null)
        {
            Debug.LogError("version check failed");
            return;
        }
        string json = obj.ToString();
        if (!NetManager.GetInstance().HandleResponse(json))
        {
            return;
        }
        VersionData data = JsonConvert.DeserializeObject<VersionData>(json);
        ModuleBootstrap.CurrentVersion = data.result;
        if (Utils.ComparisonVersionNumber(data.result.param1, GameConfig.GameVersion))
        {
            RedPackUiManager.GetInstance().OpenPanel(PanelId.UpdateForm, data.result);
        }
        else
        {
            Login();
        }
    }

    /// <summary>
    /// Logs in with the device's ids. Also run again when the server asks for a new login.
    /// </summary>
    public void Login()
    {
        PlatformBridge bridge = PlatformBridge.GetInstance();
        HttpData httpData = new HttpData();
        httpData.Add("device_id", bridge.GetDeviceId());
        httpData.Add("imei", bridge.GetIMEI());
        httpData.Add("android_id", bridge.GetAndroidId());
        httpData.Add("oaid", bridge.GetOaid());
        httpData.Add("channel", GameConfig.channel);
        NetManager.GetInstance().Post(GameConfig.LoginApiPath, httpData, OnLoginBack);
    }

    /// <summary>
    /// Stores the token, user and settings, applies the ad settings, syncs the save with the
    /// server. The first login of the run looks at the offline earnings (left with the offline flag
    /// set) and opens the login panel; from then on leave times are stamped (FoodDao.SetCheckOffline).
    /// </summary>
    private void OnLoginBack(object obj)
    {
        if (obj == null)
        {
            Debug.LogError("login failed");
            return;
        }
        string json = obj.ToString();
        if (!NetManager.GetInstance().HandleResponse(json))
        {
            return;
        }
        LoginData data = JsonConvert.DeserializeObject<LoginData>(json);
        GameConfig.id = data.result.token;
        ModuleBootstrap.CurrentUser = data.result.user_info;
        ModuleBootstrap.Config = data.result.config;
        AdManager.GetInstance().ApplyConfig(ModuleBootstrap.Config);
        DataMgr.OnLoginGameEvent();

        if (!FoodDao.Instance.isCheckOffline)
        {
            bShowOfflineTime = DataMgr.GetLocalStorage().offline == 1 && FoodDao.Instance.OfflineCoin() > 0;
            FoodDao.Instance.SetCheckOffline();
            RedPackUiManager.GetInstance().OpenPanel(PanelId.LoginForm);
        }
    }
}
