// Ads and the native bridge: AdManager against the Android device stand-in through PlatformBridge.
using Redpack;
using UnityEngine;

public class AdTests
{
    static AdManager Ads => AdManager.GetInstance();
    static List<string> Device => AndroidDevice.Ads;
    static GameObject Bridge => GameObject.Find("PlatformBridge");
    static PanelBase Open(PanelId id) => RedPackUiManager.GetInstance().GetOpenPanel(id);
    static int Now => Utils.GetCurrentTimestampS();

    // The server's ad list with the reward video (ad1) cooling down for the given seconds.
    static string VideoCooldown(int seconds) => "{\"config\":{\"ad_List\":[{\"sign\":\"ad0\",\"type\":0,\"refresh_time\":0}," +
        "{\"sign\":\"ad1\",\"type\":1,\"refresh_time\":" + seconds + "},{\"sign\":\"ad2\",\"type\":2,\"refresh_time\":0}," +
        "{\"sign\":\"ad6\",\"type\":0,\"refresh_time\":30},{\"sign\":\"ad4\",\"type\":4,\"refresh_time\":0}]}}";

    [Fact]
    public void LoginConfigGroupsSlotsPreloadsTheVideoAndKeepsTheSplashSignForTheNextLaunch()
    {
        using var game = new GameRun();
        Assert.Equal("ad1", Ads.GetRecord(AdTypeIds.Secondary).Sign);
        Assert.Equal("ad7", Ads.GetRecord(AdTypeIds.Primary, 2).Sign);   // the third feed slot, in config order
        Assert.Contains("LoadAd(ad1, 4, 0, 0, 1)", Device);
        Assert.True(Ads.IsRewardAvailable());

        // The next launch's config has no splash slot: the saved sign is still read back and shown when loaded.
        game.SetState("{\"config\":{\"ad_List\":[{\"sign\":\"ad1\",\"type\":1,\"refresh_time\":0}]}}");
        Device.Clear();
        game.Restart();
        Assert.Null(Ads.GetRecord(AdTypeIds.Quinary));
        Assert.Equal(new[] { "LoadAd(ad4, 1, 0, 0, 1)", "ShowAd(ad4, 1, 0, 0, 1920, 0, 0)" }, Device.Where(c => c.Contains("ad4")));

        // No video slot: nothing to preload, and the login goes on to its panel.
        game.SetState("{\"config\":{\"ad_List\":[{\"sign\":\"ad0\",\"type\":0,\"refresh_time\":0}]}}");
        game.Restart();
        Assert.NotNull(Open(PanelId.LoginForm));
        Assert.False(Ads.IsRewardAvailable());
    }

    [Fact]
    public void RewardVideoPaysOnceStartsItsCooldownKeptAcrossRestartsAndPreloadsTheNext()
    {
        using var game = new GameRun(VideoCooldown(60));
        var results = new List<bool>();
        Device.Clear();
        Ads.ShowRewardAd(ok => results.Add(ok));
        GameRun.Wait(0.5f);
        Assert.Equal(new[] { true }, results);
        Assert.Equal(new[] { "ShowAd(ad1, 4, 0, 0, 1920, 0, 0)", "LoadAd(ad1, 4, 0, 0, 1)" }, Device);

        // Loaded again, but cooling down: not offered, and a show does nothing.
        Assert.False(Ads.IsRewardAvailable());
        Ads.ShowRewardAd(ok => results.Add(ok));
        GameRun.Wait(0.5f);
        Assert.Single(results);

        game.Restart();
        Assert.False(Ads.IsRewardAvailable());
        Ads.ShowRewardAdWithTip(ok => results.Add(ok));   // the wait panel closes; the toast tells the wait
        GameRun.Wait(0.5f);
        Assert.Single(results);
        Assert.Null(Open(PanelId.SpinningForm));
        Assert.Contains("UI_Message", GameRun.Screen());
    }

    [Fact]
    public void RewardVideoWithTipShowsTheWaitPanelUntilTheVideoLoads()
    {
        using var game = new GameRun();
        var results = new List<bool>();
        Device.Clear();
        Ads.ShowRewardAdWithTip(ok => results.Add(ok));
        Assert.NotNull(Open(PanelId.SpinningForm));
        Assert.Contains("SpinningPanel", GameRun.Screen());
        Assert.Equal(new[] { "LoadAd(ad1, 4, 0, 0, 1)" }, Device);
        GameRun.Wait(0.5f);
        Assert.Null(Open(PanelId.SpinningForm));
        Assert.Equal(new[] { true }, results);
        Assert.Equal("ShowAd(ad1, 4, 0, 0, 1920, 0, 0)", Device[1]);
    }

    [Fact]
    public void InterstitialShowsCentredOverItsBackdropAndClosingOrFailingClosesItAndPreloads()
    {
        using var game = new GameRun();
        var closed = new List<Notification>();
        MessageDispacher.Instance.AddNotification(10009, closed.Add);
        Device.Clear();
        Ads.ShowBubbleAd();
        Assert.NotNull(Open(PanelId.AutoCloseForm));
        Assert.True(Ads.IsBubbleShowing());
        GameRun.Wait(0.2f);
        Assert.Equal(new[] { "LoadAd(ad2, 3, 600000, 900000, 1)", "ShowAd(ad2, 3, 0, 240, 510, 600000, 900000)",
            "LoadAd(ad2, 3, 600000, 900000, 1)" }, Device);
        Assert.Single(closed);
        Assert.Null(Open(PanelId.AutoCloseForm));
        Assert.False(Ads.IsBubbleShowing());

        // The device reports a failed show: the backdrop closes the same way.
        RedPackUiManager.GetInstance().OpenPanel(PanelId.AutoCloseForm);
        Bridge.SendMessage("OnADShowFailed", "ad2");
        Assert.Equal(2, closed.Count);
        Assert.Null(Open(PanelId.AutoCloseForm));
    }

    [Fact]
    public void APanelsFeedAdShowsOnlyWhileItsPanelIsOnTopFollowsItAndClosesOnRelease()
    {
        using var game = new GameRun();
        var ui = RedPackUiManager.GetInstance();
        Device.Clear();
        ui.OpenPanel(PanelId.LuckDrawForm);
        ui.OpenPanel(PanelId.RedpackWonForm);   // covers the wheel before its feed ad has loaded: the late load is not shown
        GameRun.Wait(0.2f);
        Assert.Equal(new[] { "LoadAd(ad6, 0, 655000, 490000, 2)" }, Device);

        Device.Clear();
        ui.ClosePanelById(PanelId.RedpackWonForm);   // the wheel is on top again and asks anew
        var view = Open(PanelId.LuckDrawForm).GetComponentInChildren<FeedADView>();
        view.transform.position = new Vector3(300, 800, 0);
        GameRun.Wait(0.1f);
        Assert.Equal(new[] { "CloseWebView(ad6)", "LoadAd(ad6, 0, 655000, 490000, 2)", "ShowAd(ad6, 0, 1, 300, 1120, 655000, 490000)" },
            Device.Take(3));   // the slot's refresh time (0) has passed: the old view closes before the reload
        view.transform.position = new Vector3(300, 900, 0);
        GameRun.Wait(0.1f);
        Assert.Equal("SetViewPosition(ad6, 1, 300, 1020)", Device.Last());

        Device.Clear();
        ui.OpenPanel(PanelId.RedpackWonForm);   // covered: the ad view closes and stops following
        GameRun.Wait(0.1f);
        Assert.Equal(new[] { "CloseWebView(ad6)" }, Device);
        ui.ClosePanelById(PanelId.RedpackWonForm);
        GameRun.Wait(0.1f);
        Device.Clear();
        Open(PanelId.LuckDrawForm).Close();
        GameRun.Wait(0.1f);
        Assert.Equal(new[] { "CloseWebView(ad6)" }, Device);

        ui.OpenPanel(PanelId.RedpackWonForm);
        ui.OpenPanel(PanelId.RedpackWonForm);   // opened again while open: listed once, so one close closes it
        ui.ClosePanelById(PanelId.RedpackWonForm);
        Assert.Null(Open(PanelId.RedpackWonForm));
    }

    [Fact]
    public void BannerAdPanelShowsItsMiddleAdWhileOnTopAndClosesItOnRelease()
    {
        using var game = new GameRun();
        // Nothing in the program opens it: opened as RedPackUiManager.OpenPanel opens a view.
        var ui = RedPackUiManager.GetInstance();
        var panel = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UIPrefab/BannerAdPanel")).GetComponent<BannerAdPanel>();
        panel.transform.SetParent(ui.uiRoot);
        Device.Clear();
        panel.OnOpen();
        panel.OnLoadData();
        ui.panelStack.Add(panel);
        panel.feedAd.transform.position = new Vector3(240, 1260, 0);
        GameRun.Wait(0.1f);
        Assert.Equal(new[] { "LoadAd(ad2, 3, 600000, 600000, 1)", "ShowAd(ad2, 3, 0, 240, 660, 600000, 600000)" }, Device.Take(2));
        Device.Clear();
        GameRun.Tap("pGVkUGFjaw==/Canvas_rp/root_0/BannerAdPanel(Clone)/Close");
        Assert.Contains("CloseWebView(ad2)", Device);
    }

    [Fact]
    public void NativeCallbacksByNameReachTheirHandlersAndTheBackKeyToastsOnTheDevice()
    {
        using var game = new GameRun();
        var news = new List<Notification>();
        var rewardClosed = new List<Notification>();
        MessageDispacher.Instance.AddNotification(10010, news.Add);
        MessageDispacher.Instance.AddNotification(10012, rewardClosed.Add);
        Bridge.SendMessage("OnUMDeviceid", "um-42");
        Bridge.SendMessage("OnReadNews", "1");
        Bridge.SendMessage("OnRewardClosed", "");
        Bridge.SendMessage("OnWxAuthFail", "auth denied");
        Assert.Equal("um-42", PlatformBridge.GetInstance().UMDeviceId);
        Assert.Single(news);
        Assert.Single(rewardClosed);
        Assert.Contains("\"auth denied\"", GameRun.Screen());

        AndroidDevice.Log.Clear();
        Engine.PressKey(KeyCode.Escape);
        GameRun.Wait(0.1f);
        Assert.Single(AndroidDevice.Log, l => l.StartsWith("ShowToast("));
        Assert.False(Engine.QuitRequested);
    }

    [Fact]
    public void RewardResultsForUnknownSignsAreIgnoredAndAFailedVideoReportsFalseOnce()
    {
        using var game = new GameRun();
        var results = new List<bool>();
        Ads.ShowRewardAd(ok => results.Add(ok));
        Bridge.SendMessage("OnAdComplete", "{\"id\":\"nosuch\",\"statue\":1}");
        Bridge.SendMessage("OnLoadAd", "nosuch");
        Assert.Empty(results);
        Bridge.SendMessage("OnAdComplete", "{\"id\":\"ad1\",\"statue\":0}");
        GameRun.Wait(0.5f);   // the device's own success report comes after: the callback has run already
        Assert.Equal(new[] { false }, results);
    }

    [Fact]
    public void VideoCooldownEndsWhenExactlyRefreshTimeHasElapsed()
    {
        using var game = new GameRun(VideoCooldown(60));
        var slot = Ads.GetRecord(AdTypeIds.Secondary);
        slot.LastUseTime = Now - 59;
        Assert.False(Ads.IsRewardAvailable());
        slot.LastUseTime = Now - 60;
        Assert.True(Ads.IsRewardAvailable());
        var results = new List<bool>();
        Ads.ShowRewardAd(ok => results.Add(ok));
        GameRun.Wait(0.5f);
        Assert.Equal(new[] { true }, results);
    }

    [Fact]
    public void FeedAdReloadClosesTheOldViewOnlyOnceItsRefreshWindowHasPassed()
    {
        using var game = new GameRun(VideoCooldown(0));
        var slot = Ads.GetRecord(AdTypeIds.Primary, 1);
        Assert.Equal("ad6", slot.Sign);
        Device.Clear();
        Ads.RegisterRequest(new AdRequest(AdTypeIds.Primary, 2));
        Ads.RegisterRequest(new AdRequest(AdTypeIds.Primary, 2));   // inside the window: loaded again, old view kept
        Assert.Equal(new[] { "LoadAd(ad6, 0, 0, 0, 1)", "LoadAd(ad6, 0, 0, 0, 1)" }, Device);
        slot.LastUseTime -= 29;   // 29 s after the first load
        Ads.RegisterRequest(new AdRequest(AdTypeIds.Primary, 2));
        Assert.DoesNotContain("CloseWebView(ad6)", Device);
        slot.LastUseTime -= 1;    // exactly the refresh time: the old view closes, the slot is stamped anew
        Ads.RegisterRequest(new AdRequest(AdTypeIds.Primary, 2));
        Assert.Equal(new[] { "CloseWebView(ad6)", "LoadAd(ad6, 0, 0, 0, 1)" }, Device.Skip(3));
        Ads.RegisterRequest(new AdRequest(AdTypeIds.Primary, 2));
        Assert.Equal(5, Device.Count(c => c.StartsWith("LoadAd")));
        Assert.Single(Device, "CloseWebView(ad6)");
    }
}
