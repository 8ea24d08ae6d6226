/*
 * Routes game requests to native code: on Android through an AndroidUtil that wraps an activity
 * object fetched with AndroidJavaClass, on iPhone through static IOSUtil calls, and on other
 * platforms mostly to nothing or an empty result. Awake fills the static GameConfig fields from a
 * loaded AppConfig asset, builds the Android bridge and starts analytics, so it has to run before
 * other code reads GameConfig or calls GetInstance. The On-prefixed handlers each take one string
 * and pass it on to AdManager, the login panel, the message UI or a Notification.
 */
using OPS.Obfuscator.Attribute;
using System;
using UnityEngine;
using Redpack;
using UnityEngine.SceneManagement;

public class PlatformBridge : MonoBehaviour
{
    /// <summary>
    /// Replaced in Start by the x scale of the Canvas found on this object or its children. Ad
    /// sizes are multiplied by it before they go to native code, so requests made before Start use
    /// the default 1.
    /// </summary>
    public float CanvasScale = 1f;
    /// <summary>
    /// Written only by OnUMDeviceid, so it stays empty until that handler runs.
    /// </summary>
    public string UMDeviceId = "";
    /// <summary>
    /// Overwritten by every Awake, so with two PlatformBridge objects GetInstance returns whichever
    /// woke last.
    /// </summary>
    private static PlatformBridge instance;
    /// <summary>
    /// Reset in Awake and set in Update just before the app quits.
    /// </summary>
    public static bool isQuitting;
    /// <summary>
    /// Stays null off Android. WxLogin, GetDeviceId and the ad methods use it without a null check,
    /// while InstallApk, RegisterWeChatApp and InitAnalytics rebuild it if it is null.
    /// </summary>
    public AndroidUtil Bridge;
    /// <summary>
    /// Realtime seconds of the last back press that showed the exit toast.
    /// </summary>
    private float lastBackPressTime;

    void Awake()
    {
        instance = this;
        isQuitting = false;

        // Must come before the analytics calls below, which read the channel, the ad id and the
        // logger flag that LoadConfig sets.
        LoadConfig();

        if (RuntimePlatform.Android == Application.platform)
        {
            // The same two lookups are repeated in the methods that rebuild Bridge when it is
            // null.
            AndroidJavaClass jc = new AndroidJavaClass(StringDecoder.bion("+m9tLnVuaXR5M2QucGxheWVyLlVuaXR5UGxheWVy"));
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>(StringDecoder.bion("+nVycmVudEFjdGl2aXR5"));
            Bridge = new AndroidUtil(jo);
        }

        Debug.LogError(StringDecoder.bion("tC0tLS0tLS1TdGFydFVNLS0tLS0tLS0tLQ=="));

        // If LoadConfig failed, channel keeps its earlier value, which is null on a first start.
        Umeng.Analytics.StartWithAppKeyAndChannelId(GameConfig.UmengAppKey, GameConfig.channel, GameConfig.UmengPushSecret);
        Umeng.Analytics.RegisterPushSDK();
        Umeng.Analytics.SetLogEnabled(false);
        // Passes the logger state, which LoadConfig turned off when the config disables logging.
        InitAnalytics(GameConfig.AdId, Debug.unityLogger.logEnabled);
    }

    /// <summary>
    /// Returns null until a PlatformBridge has run Awake.
    /// </summary>
    public static PlatformBridge GetInstance()
    {
        return instance;
    }

    void Start()
    {
        // Throws if no Canvas exists on this object or its children, because
        // GetComponentInChildren then returns null.
        CanvasScale = GetComponentInChildren<Canvas>().transform.localScale.x;
        Debug.LogError(StringDecoder.bioo("Ly0tLS0tLS1zY2FsZS0tLS0tLS0tLS0=") + CanvasScale);
    }

    /// <summary>
    /// Copies the Current entry of the loaded asset into GameConfig. Any exception, including a
    /// null config when the asset is missing, is caught and logged. Fields assigned before the
    /// failure keep their new values and the rest keep their old ones.
    /// </summary>
    private void LoadConfig()
    {
        try
        {
            AppConfig config = Resources.Load<AppConfig>(StringDecoder.biop("RmV0dGluZw=="));
            GameConfig.AdId = config.Current.adid;
            GameConfig.GameVersion = config.Current.GameVersion;
            GameConfig.Server = config.Current.Server;
            GameConfig.channel = config.Current.channel;
            // With logging on, SRDebug is initialised. Otherwise the Unity logger is disabled,
            // which also silences every Debug.LogError in this class.
            if (config.LogEnable)
            {
                SRDebug.Init();
            }
            else
            {
                Debug.unityLogger.logEnabled = false;
            }
        }
        catch (Exception)
        {
            Debug.LogError(StringDecoder.biop("87i45oiP6YWN572u5Ye66ZSZ77yaU2V0dGluZw=="));
        }
    }

    // Update is called once per frame
    void Update()
    {
        // A double back press on Android quits. The first press shows a toast and opens a 2 second
        // window.
        if(Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            // Example: presses at 10.0 s and 11.5 s quit. Presses at 10.0 s and 12.0 s show the
            // toast twice, because a gap of exactly 2 already counts as a new first press.
            float curTime = Time.realtimeSinceStartup;
            // Zero means no press recorded yet. The clock runs from the app's start, so a scene
            // load between two presses does not reset it.
            if (lastBackPressTime == 0 || (curTime - lastBackPressTime) >= 2)
            {
                ShowToast(StringDecoder.bioq("PIaN5oyJ5LiA5qyh6YCA5Ye656iL5bqP"));
                lastBackPressTime = curTime;
                return;
            }
            // Set first, so code that runs during CloseTopPanel or the quit can read it.
            isQuitting = true;

            RedPackUiManager.GetInstance().CloseTopPanel();
            Application.Quit();
        }
    }

    /// <summary>
    /// Does nothing off Android.
    /// </summary>
    public void InstallApk(string savePath)
    {
        if (RuntimePlatform.Android == Application.platform)
        {
            if (this.Bridge == null)
            {
                AndroidJavaClass jc = new AndroidJavaClass(StringDecoder.bior("N29tLnVuaXR5M2QucGxheWVyLlVuaXR5UGxheWVy"));
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>(StringDecoder.bior("N3VycmVudEFjdGl2aXR5"));
                this.Bridge = new AndroidUtil(jo);
            }

            this.Bridge.InstallApk(savePath);
        }
    }

    /// <summary>
    /// On Android this always returns false, because the Android call's result is not read. Only
    /// the iPhone branch returns the native answer.
    /// </summary>
    public bool RegisterWeChatApp(string appKey)
    {
        if (RuntimePlatform.Android == Application.platform)
        {
            if (this.Bridge == null)
            {
                AndroidJavaClass jc = new AndroidJavaClass(StringDecoder.bios("5m9tLnVuaXR5M2QucGxheWVyLlVuaXR5UGxheWVy"));
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>(StringDecoder.bios("5nVycmVudEFjdGl2aXR5"));
                this.Bridge = new AndroidUtil(jo);
            }

            this.Bridge.RegisterWxApp(appKey);
        }
        else if (RuntimePlatform.IPhonePlayer == Application.platform)
        {
            return IOSUtil.RegisterWxApp(appKey);
        }

        return false;
    }

    /// <summary>
    /// Called once from Awake with the configured ad id. It does nothing off Android.
    /// </summary>
    public void InitAnalytics(string id, bool enableLog = false)
    {
        if (RuntimePlatform.Android == Application.platform)
        {
            if (this.Bridge == null)
            {
                AndroidJavaClass jc = new AndroidJavaClass(StringDecoder.biot("DG9tLnVuaXR5M2QucGxheWVyLlVuaXR5UGxheWVy"));
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>(StringDecoder.biot("DHVycmVudEFjdGl2aXR5"));
                this.Bridge = new AndroidUtil(jo);
            }
            this.Bridge.SendAdFlag(id, enableLog);
        }
    }

    public void WxLogin(string state)
    {
        // IsWxInstalled is false on every platform other than Android and iPhone, so elsewhere
        // this only logs and shows a toast.
        if (!IsWxInstalled())
        {
            Debug.LogError(StringDecoder.biou("P5yq5a6J6KOF5b6u5L+h"));
            MainManager.UIMgr.PushToast(UIPanelType.Toast, StringDecoder.biou("P5yq55m75b2V5b6u5L+h"));
            return;
        }

        if (RuntimePlatform.Android == Application.platform)
        {
            // Relies on Awake having built Bridge, since there is no null check here.
            Bridge.WxLogin(state);
        }
        else if (RuntimePlatform.IPhonePlayer == Application.platform)
        {
            MainManager.UIMgr.PushToast(UIPanelType.Toast, StringDecoder.biou("P62j5Zyo5o6I5p2D55m75b2V"));
            IOSUtil.WxLogin(state);
        }
    }

    /// <summary>
    /// Returns the native identifier on Android and iPhone, and Unity's SystemInfo identifier
    /// elsewhere, for example in the editor.
    /// </summary>
    public string GetDeviceId()
    {
        string result = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            result = Bridge.GetDeviceIdentifier();
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            result = IOSUtil.GetDeviceIdentifier();
        }
        else
        {
            result = SystemInfo.deviceUniqueIdentifier;
        }
        return result;
    }

    /// <summary>
    /// On Android this returns the bridge's channel. On other platforms it returns a fixed decoded
    /// string.
    /// </summary>
    public string GetDeviceToken()
    {
        string msg = StringDecoder.biov("+Q==");
        if (Application.platform == RuntimePlatform.Android)
        {
            msg = Bridge.GetChannel();
        }
        
        return msg;
    }

    public void ShareWxPicture(int num, string name)
    {
        if (RuntimePlatform.Android == Application.platform)
        {
            Bridge.ShareWxPicture(num, name);
        }
        else if (RuntimePlatform.IPhonePlayer == Application.platform)
        {
            IOSUtil.ShareWxTexture(num, name);
        }
    }
    
    /// <summary>
    /// Sizes reach native code as integers scaled by 1000. Android gets Size × CanvasScale × 1000,
    /// truncated, so Size (200, 100) at scale 0.5 gives (100000, 50000). iPhone gets the scaled
    /// size as a fraction of the camera viewport × 1000, so 540 px on a 1080 px wide screen gives
    /// 500.
    /// </summary>
    public void RequestAd(AdRequest requestInfo)
    {
        if (RuntimePlatform.Android == Application.platform)
        {
            Vector2 size = requestInfo.Size * CanvasScale * 1000;

            int intWidth = (int)size.x;
            int intHeight = (int)size.y;
            // Placement and value are sent only to iPhone.
            Bridge.LoadAd(requestInfo.Sign, (int)requestInfo.Kind, intWidth, intHeight, requestInfo.count);
        }
        else if (RuntimePlatform.IPhonePlayer == Application.platform)
        {
            Vector2 point = Camera.main.ScreenToViewportPoint(requestInfo.Size * CanvasScale) * 1000;
            IOSUtil.LoadAd(requestInfo.Sign, (int)requestInfo.Kind, (int)requestInfo.Placement, (int)point.x, (int)point.y, requestInfo.count, requestInfo.value);
        }
    }

    /// <summary>
    /// pos is a Unity screen point measured from the bottom left. Android gets pixels with y
    /// flipped to count from the top, rounded by adding 0.5 before truncating, so on a 1920 px tall
    /// screen pos (100.6, 300) becomes (101, 1620). iPhone gets viewport per-mille coordinates
    /// instead.
    /// </summary>
    public void ShowAdAt(AdRequest requestInfo, int adPosition, Vector2 pos)
    {
        if (RuntimePlatform.Android == Application.platform)
        {
            Vector2 size = requestInfo.Size * CanvasScale * 1000;
            Bridge.ShowAd(requestInfo.Sign, (int)requestInfo.Kind, adPosition, (int)(pos.x + 0.5f), (int)(Screen.height - pos.y + 0.5f), (int)size.x, (int)size.y);
        }
        else if (RuntimePlatform.IPhonePlayer == Application.platform)
        {
            Vector2 px = Camera.main.ScreenToViewportPoint(pos) * 1000;
            Vector2 size = Camera.main.ScreenToViewportPoint(requestInfo.Size * CanvasScale) * 1000;
            IOSUtil.ShowAd(requestInfo.Sign, (int)requestInfo.Kind, adPosition, (int)px.x, (int)px.y, (int)size.x, (int)size.y);
        }
    }

    /// <summary>
    /// Uses the same conversions as ShowAdAt, but Android truncates without rounding: y 300.7 on a
    /// 1920 px screen gives 1619.
    /// </summary>
    public void PlaceView(string uid, int num, Vector2 pos)
    {
        if (RuntimePlatform.Android == Application.platform)
        {
            Bridge.SetViewPosition(uid, num, (int)pos.x, (int)(Screen.height - pos.y));
        }
        else if (RuntimePlatform.IPhonePlayer == Application.platform)
        {
            Vector2 px = Camera.main.ScreenToViewportPoint(pos) * 1000;
            IOSUtil.SetViewPosition(uid, num, (int)px.x, (int)px.y);
        }
    }

    /// <summary>
    /// Android receives only uid through the bridge's CloseWebView. num is passed only on iPhone.
    /// </summary>
    public void CloseAdView(string uid, int num)
    {
        if (RuntimePlatform.Android == Application.platform)
        {
            Bridge.CloseWebView(uid);
        }
        else if (RuntimePlatform.IPhonePlayer == Application.platform)
        {
            IOSUtil.CloseAdView(uid, num);
        }
    }

    /// <summary>
    /// On Android this calls the bridge's OpenWebView with uid alone. iPhone receives both uid and
    /// num.
    /// </summary>
    public void HideAdView(string uid, int num)
    {
        if (RuntimePlatform.Android == Application.platform)
        {
            Bridge.OpenWebView(uid);
        }
        else if (RuntimePlatform.IPhonePlayer == Application.platform)
        {
            IOSUtil.HideAdView(uid, num);
        }
    }

    public void ScanFile(string path, string type)
    {
        if (RuntimePlatform.Android == Application.platform)
        {
            Bridge.ScanFile(path, type);
        }
    }

    /// <summary>
    /// On Android this only calls the bridge's RequestPermissions.
    /// </summary>
    public void RefreshGallery()
    {
        if (RuntimePlatform.Android == Application.platform)
        {
            Bridge.RequestPermissions();
        }
    }

    /// <summary>
    /// Does nothing off Android, which is also the only platform where Update shows the exit toast.
    /// </summary>
    public void ShowToast(string msg)
    {
        if (RuntimePlatform.Android == Application.platform)
        {
            Bridge.ShowToast(msg);
        }
    }

    /// <summary>
    /// This method, GetAndroidId and GetOaid return an empty string off Android.
    /// </summary>
    public string GetIMEI()
    {
        if (RuntimePlatform.Android == Application.platform)
        {
            return Bridge.GetIMEI();
        }
        return "";
    }

    public string GetAndroidId()
    {
        if (RuntimePlatform.Android == Application.platform)
        {
            return Bridge.GetAndroidId();
        }
        return "";
    }

    public string GetOaid()
    {
        if (RuntimePlatform.Android == Application.platform)
        {
            return Bridge.GetOaid();
        }
        return "";
    }

    public void OpenNews(string url)
    {
        if (RuntimePlatform.Android == Application.platform)
        {
            Bridge.OpenNews(url);
        }
    }

    /// <summary>
    /// Returns false on platforms other than Android and iPhone.
    /// </summary>
    public bool IsWxInstalled()
    {
        bool installed = false;
        if (RuntimePlatform.Android == Application.platform)
        {
            installed = Bridge.IsWxInstalled();
        }
        else if (RuntimePlatform.IPhonePlayer == Application.platform)
        {
            installed = IOSUtil.IsWechatInstalled();
        }

        return installed;
    }

    /// <summary>
    /// Passes data to the LoginModule held by PanelRegistry. The as cast yields null if that panel
    /// is missing or of another type, and the call then throws.
    /// </summary>
    [DoNotRename]
    public void OnWxAuthCode(string data)
    {
        Debug.LogError(StringDecoder.biow("pi0tT25XeEF1dGhDb2RlLS0tLQ=="));

        LoginModule loginModule = PanelRegistry.GetInstance().GetPanel(TextDecoder.bipn("um9naW5Nb2R1bGU=")) as LoginModule;
        loginModule.WxLogin(data);
    }
    /// <summary>
    /// Shows the received string unchanged as a message.
    /// </summary>
    [DoNotRename]
    public void OnWxAuthFail(string data)
    {
        Debug.LogError(StringDecoder.biox("pC0tT25Mb2dpbkZhaWwtLS0t") + data);

        RedPackUiManager.GetInstance().ShowMessage(data);
    }

    /// <summary>
    /// Hands the string unchanged to AdManager's InvokeCallback.
    /// </summary>
    [DoNotRename]
    public void OnLoadAd(string data)
    {
        Debug.LogError(StringDecoder.bioy("lC0tT25sb2FkQUQtLS0tOg==") + data);
        AdManager.GetInstance().InvokeCallback(data);
    }

    [DoNotRename]
    public void OnAdComplete(string data)
    {
        Debug.LogError(StringDecoder.bioz("US0tT25BZENvbXBsZXRlLS0tLTo=") + data);
        AdManager.GetInstance().HandleRewardResult(data);
    }

    [DoNotRename]
    public void OnUMDeviceid(string id)
    {
        Debug.LogError(StringDecoder.bipa("OS0tdW1kZXZpY2VpZC0tLS06") + id);
        UMDeviceId = id;
    }

    [DoNotRename]
    public void OnADShowFailed(string code)//插屏广告展现失败
    {
        AdManager.GetInstance().OnAdFailed(code);
    }


    [DoNotRename]
    public void OnADIntersClosed(string code)
    {
        AdManager.GetInstance().OnAdClosed(code);
    }


    /// <summary>
    /// Ignores its argument and sends notification 10012 with no items.
    /// </summary>
    [DoNotRename]
    public void OnRewardClosed(string rect)
    {
        Debug.LogError(StringDecoder.bipb("Qi0tLS0tLS0tLS0tLS3mv4DlirHop4bpopHlhbPpl60tLS0tLS0tLS0tLS0tLS0="));
        Notification notification = new Notification(10012);
        notification.Send();
    }

    /// <summary>
    /// Sends notification 10010 with the received string stored under a decoded key.
    /// </summary>
    [DoNotRename]
    private void OnReadNews(string str)
    {
        Debug.Log(StringDecoder.bipc("/i0tLS0tLS0tLS0tLS1PblJlYWROZXdzOg==") + str);
        Notification notification = new Notification(10010);
        notification.SetItem(StringDecoder.bipc("oHRhdHVl"), str);
        notification.Send();
    }

    [DoNotRename]
    void OnApplicationPause(bool pause)
    {
    }

    /// <summary>
    /// Application.Quit in Update also leads here, so the analytics SDK is told the process is
    /// ending.
    /// </summary>
    [DoNotRename]
    void OnApplicationQuit()
    {
        Debug.Log(StringDecoder.bipd("X21lbmc6T25BcHBsaWNhdGlvblF1aXQ="));
        Umeng.Analytics.onKillProcess();
    }

    public void TrackEventWithLabel(string eventName, string lable)
    {
       
    }

    /// <summary>
    /// Sends only the event id, with no label or value.
    /// </summary>
    public void TrackEvent(string eventId)
    {
       
        Umeng.Analytics.Event(eventId);
    }

   
   
}
