/*
 * Drives the game's start sequence against a running game server: each test seeds server state
 * through GameRun, then taps UI paths and checks screen text, the server's user record, the save
 * file and the Android device log. A test that calls Start or Restart again reuses the same data
 * directory, so what the previous run saved is read back. The shared helpers read server state,
 * look up objects by path and wait on Engine.Pending. That wait makes sure pause and quit writes
 * have finished before the save file or the server is checked.
 */
using Newtonsoft.Json.Linq;
using Redpack;
using UnityEngine;
using UnityEngine.UI;

// The start: version check, login, login panel, update, back key, toasts, offline coins, online time.
public class StartTests
{
    /// <summary>
    /// Panels opened through RedPackUiManager sit under the Rp prefix with the "(Clone)" suffix
    /// that Instantiate gives. Login and Update point inside those two panels.
    /// </summary>
    const string Rp = "pGVkUGFjaw==/Canvas_rp/root_0/", Login = Rp + "LoginPanel(Clone)/", Update = Rp + "UpdatePanel(Clone)/";
    /// <summary>
    /// These objects live under a different canvas from Rp, so they are found from the
    /// PlatformBridge root.
    /// </summary>
    const string Home = "PlatformBridge/Canvas/Home", CoinOffline = "PlatformBridge/Canvas/CoinOffline/";

    /// <summary>
    /// SetState is used here only to read back the current server state, which it returns as JSON.
    /// </summary>
    static JObject Server(GameRun game) => JObject.Parse(game.SetState("{}"));
    /// <summary>
    /// A path that Find cannot resolve counts as hidden: the null-conditional yields null, which is
    /// not equal to true.
    /// </summary>
    static bool Shown(string path) => Engine.Find(path)?.activeInHierarchy == true;
    static string SavePath(GameRun game) => Path.Combine(game.DataDir, "1GFibGUvTG9jYWxTdG9yYWdlLmpzb24=");
    /// <summary>
    /// Re-read from disk on every call, so it shows only what the game has written so far.
    /// </summary>
    static JObject Save(GameRun game) => JObject.Parse(File.ReadAllText(SavePath(game)));
    /// <summary>
    /// SpinUntil returns false after 5 s, and that result is discarded, so the test continues
    /// either way. Volatile.Read keeps each poll from reusing a cached value.
    /// </summary>
    static void Settle() => SpinWait.SpinUntil(() => Volatile.Read(ref Engine.Pending) == 0, 5000);

    // A view nothing in the program opens, opened as RedPackUiManager.OpenPanel opens one.
    static void OpenView<T>(string view, params object[] args) where T : PanelBase
    {
        // The prefab comes from Resources/UIPrefab by view name, and the instance gets the
        // "(Clone)" suffix the test paths expect.
        var go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UIPrefab/" + view));
        // Parenting comes first so the view sits under the Rp path before OnOpen and OnLoadData
        // run.
        go.transform.SetParent(RedPackUiManager.GetInstance().uiRoot);
        var panel = go.GetComponent<T>();
        panel.OnOpen();
        panel.OnLoadData(args);
        // Adding the panel to panelStack makes it tracked like any panel the manager opened.
        RedPackUiManager.GetInstance().panelStack.Add(panel);
        GameRun.Wait(0.5f);
    }

    [Fact]
    public void StartLogsInAndShowsTheLoginPanel()
    {
        // With start: false the ad log can be cleared before Start, so the LoadAd check below sees
        // only calls made by this start.
        using var game = new GameRun(start: false);
        AndroidDevice.Ads.Clear();
        game.Start();
        Assert.Equal("token10001", GameConfig.id);
        Assert.Equal("Player10001", ModuleBootstrap.CurrentUser.nickname);
        Assert.Equal(500, ModuleBootstrap.Config.new_user_gold);
        Assert.Contains(AndroidDevice.Ads, a => a.StartsWith("LoadAd("));   // ads configured
        // The client's server time must equal the login's currtime or be at most one second after
        // it.
        Assert.InRange(MainManager.DataMgr.ServerTime - ModuleBootstrap.CurrentUser.currtime, 0, 1);
        Assert.True((bool)Save(game)["isBonusFirstShowToday"]);            // daily flags
        Assert.True(Shown(Login + "WeChatLogin") && Shown(Rp + "ShareRewardPanel(Clone)"));
    }

    [Fact]
    public void LoginPanelConsentWeChatPagesAndHome()
    {
        using var game = new GameRun();
        // One tap turns the consent check mark off, so the WeChat tap that follows happens without
        // consent.
        GameRun.Tap(Login + "AgreeToggle");
        Assert.False(Shown(Login + "AgreeToggle/Check"));
        // Without consent, WeChatLogin and then Close each put up a message text. The server's
        // wx_bound stays 0 and the login panel stays open.
        GameRun.Tap(Login + "WeChatLogin");
        GameRun.Tap(Login + "Close");
        Assert.Contains("Text \"R6+36ZiF6K+75bm25ZCM5oSP55So5oi35Y2P6K6u5ZKM6ZqQ56eB5pS/562W\"", GameRun.Screen());   // refused
        Assert.Contains("Text \"aK+36ZiF6K+75bm25ZCM5oSP55So5oi35Y2P6K6u5ZKM6ZqQ56eB5pS/562W\"", GameRun.Screen());
        Assert.Equal(0, (int)Server(game)["user"]["wx_bound"]);
        Assert.True(Shown(Login + "Close"));

        // Each link must open its page and the page's own Close must hide it again. The first two
        // pairs cover the login panel's links, the last two the same pages from ShareRewardPanel.
        foreach (var (link, page) in new[] { (Login + "UserAgreement", "ClosePanel"), (Login + "PrivacyPolicy", "ReturnPanel"),
                                             (Rp + "ShareRewardPanel(Clone)/UserAgreementLink", "ClosePanel"), (Rp + "ShareRewardPanel(Clone)/PrivacyPolicy", "ReturnPanel") })
        {
            GameRun.Tap(link);
            Assert.True(Shown(Rp + page + "(Clone)"), page);
            GameRun.Tap(Rp + page + "(Clone)/Close");
            Assert.False(Shown(Rp + page + "(Clone)"), page);
        }
        // Agree is the only way the consent panel is dismissed in this test.
        GameRun.Tap(Rp + "ShareRewardPanel(Clone)/Agree");
        Assert.False(Shown(Rp + "ShareRewardPanel(Clone)"));

        // Ticking the toggle again restores consent, so this WeChat tap binds the account: the
        // nickname changes, wx_bound becomes 1 and Home replaces the login panel.
        GameRun.Tap(Login + "AgreeToggle");
        GameRun.Tap(Login + "WeChatLogin");
        Assert.Equal("WxPlayer10001", ModuleBootstrap.CurrentUser.nickname);
        Assert.Equal(1, (int)Server(game)["user"]["wx_bound"]);
        Assert.False(Shown(Rp + "LoginPanel(Clone)"));
        Assert.True(Shown(Home));
    }

    [Fact]
    public void ReviewVersionShowsTheSingleLoginButton()
    {
        // The GameRun argument is a JSON patch of server state. Setting version.param4 to 1
        // reduces the login panel to the LoginOnly button, with no WeChat button, toggle or
        // consent panel.
        using var game = new GameRun("{\"version\":{\"param4\":1}}");
        Assert.True(Shown(Login + "LoginOnly"));
        Assert.False(Shown(Login + "WeChatLogin") || Shown(Login + "AgreeToggle") || Shown(Rp + "ShareRewardPanel(Clone)"));
        GameRun.Tap(Login + "LoginOnly");
        Assert.True(Shown(Home));
    }

    [Fact]
    public void NewerVersionShowsNotesAndDownloadsTheApk()
    {
        // A param1 version the client treats as newer brings up UpdatePanel before any login.
        using var game = new GameRun("{\"version\":{\"param1\":\"1.0.1\"}}");
        Assert.Null(GameConfig.id);   // no login yet
        Assert.Contains("Version \"1.0.1\"", GameRun.Screen());
        Assert.Contains("VersionNote(Clone) \"New food\"", GameRun.Screen());
        Assert.Contains("VersionNote(Clone) \"Fixes\"", GameRun.Screen());
        // After Update, all three buttons hide, the slider reaches 1 and the downloaded file is
        // passed to InstallApk.
        GameRun.Tap(Update + "Update", 2);
        Assert.False(Shown(Update + "Update") || Shown(Update + "Later") || Shown(Update + "Progress/Confirm"));
        Assert.Equal(1f, GameRun.Find<Slider>(Update + "Progress/Slider").value);
        string apk = game.DataDir + "DHFtc2MuYXBr";
        Assert.Contains("InstallApk(" + apk + ")", AndroidDevice.Log);
        Assert.Equal("PK stand-in apk 1.0.1", File.ReadAllText(apk));
        // The downloaded file is deleted so nothing from this test remains in the data directory.
        File.Delete(apk);

        // DownloadPanel does the same with the version it is given
        OpenView<DownloadPanel>("DownloadPanel", ModuleBootstrap.CurrentVersion);
        GameRun.Wait(1);
        Assert.Equal("1.0.1", GameRun.Find<Text>(Rp + "DownloadPanel(Clone)/Version").text);
        Assert.Contains("InstallApk(" + game.DataDir + "UnFtc2MuYXBr)", AndroidDevice.Log);
        File.Delete(game.DataDir + "UnFtc2MuYXBr");
    }

    [Fact]
    public void LaterLogsInAndTheUpdateShowsOnceADayPerVersion()
    {
        using var game = new GameRun("{\"version\":{\"param1\":\"1.0.1\"}}");
        // Later closes the update panel and carries on to the normal login.
        GameRun.Tap(Update + "Later");
        Assert.False(Shown(Rp + "UpdatePanel(Clone)"));
        Assert.True(Shown(Login + "Close"));
        Assert.Equal("token10001", GameConfig.id);

        // Restart keeps the saved state. This version was put off today, so the update panel is
        // skipped.
        game.Restart();   // same version, same day: straight to login
        Assert.False(Shown(Rp + "UpdatePanel(Clone)"));
        Assert.True(Shown(Login + "Close"));

        foreach (var (version, shown) in new[] { ("1.0.0.0", false), ("0.9.9", false), ("2", true), ("1.0.10", true) })
        {
            game.SetState("{\"version\":{\"param1\":\"" + version + "\"}}");
            game.Restart();
            Assert.True(shown == Shown(Rp + "UpdatePanel(Clone)"), version);
        }

        game.SetState("{\"version\":{\"param3\":1}}");   // forced: no "later", shown on every start
        game.Restart();
        Assert.True(Shown(Update + "Update"));
        Assert.False(Shown(Update + "Later"));
        // The forced update leaves the login panel unopened behind it.
        Assert.False(Shown(Rp + "LoginPanel(Clone)"));
    }

    [Fact]
    public void LoginFailuresLeaveTheLoginPanelClosed()
    {
        using (var game = new GameRun("{\"user\":{\"status\":0}}"))   // other codes: the server's message
        {
            // A user status of 0 puts up the server's message and leaves the player logged out.
            Assert.Contains("Text \"account disabled\"", GameRun.Screen());
            Assert.False(Shown(Rp + "LoginPanel(Clone)"));
            Assert.Null(GameConfig.id);
        }
        using (var game = new GameRun("{\"version\":{\"param1\":\"1.0.1\"}}"))   // network error
        {
            // Stopping the server makes the login that follows Later fail.
            game.Server.DisposeAsync().AsTask().Wait();
            GameRun.Tap(Update + "Later", 6);
            Assert.False(Shown(Rp + "LoginPanel(Clone)") || Shown(Rp + "UpdatePanel(Clone)"));
            Assert.Null(GameConfig.id);
            // The server is started again on the same port so the rest of the run has one.
            game.Server = GameServer.GameServerApp.Start(GameRun.Port);
        }
    }

    [Fact]
    public void BackKeyShowsTheToastThenQuitsWithinTwoSeconds()
    {
        using var game = new GameRun();
        // Console output is captured to check the session line written on quit, and restored in
        // finally so later tests print normally.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            const string toast = "ShowToast(PIaN5oyJ5LiA5qyh6YCA5Ye656iL5bqP)";
            // Two presses 2.5 s apart each show the toast, because the second falls outside the
            // two-second window.
            Engine.PressKey(KeyCode.Escape);
            GameRun.Wait(2.5f);
            Engine.PressKey(KeyCode.Escape);   // more than 2 s later: the toast again
            GameRun.Wait(0.5f);
            Assert.Equal(2, AndroidDevice.Log.Count(l => l == toast));
            Assert.True(Shown(Login + "Close") && !Engine.QuitRequested);
            // This press comes 0.5 s after the last toast, so it requests quit and closes the top
            // panel.
            Engine.PressKey(KeyCode.Escape);
            GameRun.Wait(0.5f);
            Assert.True(Engine.QuitRequested);
            Assert.False(Shown(Rp + "LoginPanel(Clone)"));   // the top panel closed
            Assert.Contains("[umeng] session saved", output.ToString());
        }
        finally { Console.SetOut(console); }
    }

    [Fact]
    public void QuitPanelContinuesOrQuits()
    {
        using var game = new GameRun();
        OpenView<QuitPanel>("QuitPanel");
        GameRun.Tap(Rp + "QuitPanel(Clone)/Continue");
        Assert.False(Shown(Rp + "QuitPanel(Clone)") || Engine.QuitRequested);
        // Continue only hid the panel, so the same instance is still found and OnOpen shows it
        // again.
        GameRun.Find<QuitPanel>(Rp + "QuitPanel(Clone)").OnOpen();
        GameRun.Tap(Rp + "QuitPanel(Clone)/Quit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ToastsCloseAfterTwoSecondsAndCode200LogsInAgain()
    {
        using var game = new GameRun();
        // The two message routes are checked together. Both toasts are visible at 1.5 s and gone
        // by 2.1 s.
        RedPackUiManager.GetInstance().ShowMessage("first");
        MainManager.UIMgr.PushToast(UIPanelType.Toast, "second");
        GameRun.Wait(1.5f);
        Assert.Contains("Text \"first\"", GameRun.Screen());
        Assert.Contains("Text \"second\"", GameRun.Screen());
        GameRun.Wait(0.6f);
        Assert.DoesNotContain("UI_Message", GameRun.Screen());

        // Closing the login panel leaves Home as the only entry on the UIManager stack.
        GameRun.Tap(Login + "Close");
        game.SetState("{\"token\":\"token-2\"}");   // the session expires on the server
        // Polls for up to 260 × 0.5 s = 130 s, long enough for one 120 s online report, until the
        // client holds token-2.
        for (int i = 0; i < 260 && GameConfig.id != "token-2"; i++) GameRun.Wait(0.5f);   // the online report answers code 200
        Assert.Contains("Text \"ta2j5Zyo6YeN5paw6I635Y+W572R57uc6ZO+5o6l\"", GameRun.Screen());
        Assert.Equal("token-2", GameConfig.id);
        GameRun.Wait(1);
        Assert.False(Shown(Rp + "LoginPanel(Clone)"));
        // panelStack is private, so it is read by reflection. One entry means the second login
        // added no panel to the stack.
        var stack = (Stack<BasePanel>)typeof(UIManager).GetField("panelStack", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(MainManager.UIMgr);
        Assert.Single(stack);
    }

    [Fact]
    public void OfflineCoinsAtStartCloseOrDouble()
    {
        // Each pass starts a fresh game: one closes the offer, the other doubles it with the
        // video.
        foreach (bool video in new[] { false, true })
        {
            using var game = new GameRun("{\"user\":{\"receive_new_user_gold\":1,\"user_game\":{\"layout\":{\"1\":5}}}}");
            GameRun.Tap(Login + "Close");
            Assert.False(Shown(CoinOffline));   // nothing stamped yet
            // Quitting writes coin_out_time and the offline flag to the save. Settle waits for
            // that write before the file is edited.
            Engine.Quit();
            Settle();
            var save = Save(game);   // away for three hours (counted up to two)
            // The stamp is moved back three hours as if the player had been away that long.
            save["coin_out_time"] = (int)save["coin_out_time"] - 3 * 3600;
            File.WriteAllText(SavePath(game), save.ToString());
            game.Start();
            GameRun.Tap(Login + "Close");
            Assert.True(Shown(CoinOffline + "z2JsQ29pbnM="));
            GameRun.Tap(CoinOffline + (video ? "wXRuVmlkZW8=" : "btnClose"), 1);
            // 7200 s (the two-hour cap) × 5 (the layout value) × 2.0 × 0.4 gives 28800 coins, and
            // the video doubles that to 57600.
            double coins = 7200 * 5 * 2.0 * 0.4 * (video ? 2 : 1);
            Assert.Equal(coins, (double)Save(game)["coin"]);
            Assert.False(Shown(CoinOffline));
            // Claiming clears the offline flag, which is what keeps the offer from coming back.
            Assert.Equal(0, (int)Save(game)["offline"]);
            // The video pass ends here; only the close pass checks a start after a pause.
            if (video) continue;
            Engine.Pause(true);   // claimed, then the app ends without quitting: not offered again
            Settle();
            game.Start();
            GameRun.Tap(Login + "Close");
            Assert.False(Shown(CoinOffline));
        }
    }

    [Fact]
    public void OnlineTimeEvery120SecondsPauseAndQuitSave()
    {
        using var game = new GameRun();
        // No report has reached the server at 115 s. By 122 s the first one has arrived with 110
        // to 122 seconds.
        GameRun.Wait(115);
        Assert.Equal(0, (int)Server(game)["user"]["online_time"]);
        GameRun.Wait(7);
        Assert.InRange((int)Server(game)["user"]["online_time"], 110, 122);

        // Pausing sends the local coin balance to the server as currency.
        CoinDao.Instance.Add(500);
        Engine.Pause(true);
        Settle();
        Assert.Equal(500, (double)Server(game)["user"]["user_game"]["currency"]);

        // Thirty more seconds and then quitting report the extra time, giving 135 to 155 in total.
        GameRun.Wait(30);
        Engine.Quit();
        Settle();
        Assert.InRange((int)Server(game)["user"]["online_time"], 135, 155);
        // Quitting also writes offline_at on the server and coin_out_time plus offline = 1 in the
        // save, which the offline-coin offer at the next start reads.
        Assert.True((int)Server(game)["user"]["offline_at"] > 0);
        Assert.True((int)Save(game)["coin_out_time"] > 0);
        Assert.Equal(1, (int)Save(game)["offline"]);
    }
}
