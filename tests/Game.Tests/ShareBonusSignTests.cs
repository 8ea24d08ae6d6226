/*
 * Checks the share, dividend, sign-in, invitation and account screens through the GameRun harness,
 * opening panels as the main screen would. Panels are pushed with UIManager or RedPackUiManager
 * and driven by taps on paths; modules are fetched from the PanelRegistry by name and their
 * callback requests are turned into values by Reply. Device calls are read back from
 * AndroidDevice.Log and server state from SetState, and Restart shows what survives in the save.
 */
using Newtonsoft.Json.Linq;
using Redpack;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;

// Share posters, dividend, sign-in, invitation, account; opened as the main screen would.
public class ShareBonusSignTests
{
    /// <summary>
    /// R is the root of the second UI's canvas. Dcim is used both as a directory and as a file-name
    /// prefix relative to the working directory, which is why the first test deletes in both
    /// places.
    /// </summary>
    const string C = "PlatformBridge/Canvas/", R = "pGVkUGFjaw==/Canvas_rp/root_0/", S = C + "SharePanel/", Dcim = "t3NkY2FyZC9EQ0lNL0ltYWdl",
        Holders = C + "BonusUserPanel/sGNyb2xsIFZpZXcvVmlld3BvcnQvQ29udGVudA==";
    static UIManager UI => MainManager.UIMgr;
    static void Wait(float s) => GameRun.Wait(s);
    /// <summary>
    /// Passing null returns the current server state as JSON without changing it.
    /// </summary>
    static JObject Server(GameRun g) => JObject.Parse(g.SetState(null));
    static float Alpha(string path) => GameRun.Find<CanvasGroup>(path).alpha;
    static string Text(string path) => GameRun.Find<Text>(path).text;
    /// <summary>
    /// A missing child gives null from Find and an exception from GetComponent, so a wrong name
    /// fails the test.
    /// </summary>
    static T Child<T>(Component item, string name) where T : Component => item.transform.Find(name).GetComponent<T>();
    static string Nick(Transform row) => Child<Text>(row, "C2JsTmlja25hbWU=").text;
    /// <summary>
    /// Gives null when the registered panel is not a T.
    /// </summary>
    static T Module<T>(string name) where T : class => PanelRegistry.GetInstance().GetPanel(name) as T;
    /// <summary>
    /// got starts as the string "none", so a callback that never ran differs from one that passed
    /// null; the half-second wait lets replies that arrive later land.
    /// </summary>
    static object Reply(Action<Action<object>> call) { object got = "none"; call(r => got = r); Wait(0.5f); return got; }
    static bool Selected(LoopListView2 list, int i) => list.GetShownItemByIndex(i).transform.Find("EWF3SW1hZ2UvU2VsZWN0").gameObject.activeSelf;

    [Fact]
    public void SharePostersListSnapShareSaveAndNotReady()
    {
        using var game = new GameRun();
        try
        {
            UI.PushPanel(UIPanelType.SharePanel);
            Wait(1);
            var list = GameRun.Find<LoopListView2>(S + "List");
            Assert.Equal(3, list.ShownItemCount);
            var item = list.GetShownItemByIndex(1);   // name, text, code QR, avatar
            Assert.Equal("JGk=Player10001", Child<Text>(item, "EWF3SW1hZ2UvY2FwdHVyZS9uYW1l").text);
            Assert.Equal("Share picture 2", Child<Text>(item, "EWF3SW1hZ2UvY2FwdHVyZS9jb250ZW50").text);
            Assert.Equal(256, Child<RawImage>(item, "EWF3SW1hZ2UvY2FwdHVyZS91cmw=").texture.width);
            Assert.Equal(64, Child<RawImage>(item, "EWF3SW1hZ2UvY2FwdHVyZS9pY29u").texture.width);
            // The first poster starts selected; dragging the list 120 units left moves the
            // selection to the second.
            Assert.True(Selected(list, 0));
            Engine.Drag(S + "List", new Vector2(-120, 0));
            Wait(0.2f);
            Assert.Equal((false, true), (Selected(list, 0), Selected(list, 1)));
            AndroidDevice.Log.Clear();
            string jpg = game.DataDir + "blNoYXJlXw==1b2pwZw==";
            // Each share target and the save are logged once, in tap order; share passes 0 and
            // moments passes 1 with the same cached JPEG path.
            GameRun.Tap(S + "btnShare");
            GameRun.Tap(S + "btnMoments");
            GameRun.Tap(S + "btnSaveImg");
            Assert.Equal(new[] { $"ShareWxPicture(0, {jpg})", $"ShareWxPicture(1, {jpg})", $"ScanFile({Dcim}, fZu+54mH5L+d5a2Y5oiQ5Yqf)" }, AndroidDevice.Log);
            // 0xFF 0xD8 is the JPEG start-of-image marker, so the written file is a real JPEG.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(jpg)[..2]);
            Assert.True(File.Exists(Dcim + "tw==1tmpwZw=="));
            // Known update time, cached poster gone: the bundled picture stands in, never ready.
            File.Delete(game.DataDir + "bHNoYXJlL2ZlbnhpYW5nezB9LmpwZw==");
            game.Restart();
            UI.PushPanel(UIPanelType.SharePanel);
            Wait(1);
            AndroidDevice.Log.Clear();
            GameRun.Tap(S + "btnShare");
            GameRun.Tap(S + "btnSaveImg");
            // Without its cached file the poster is not ready: no device call, only a message for
            // each tap.
            Assert.Empty(AndroidDevice.Log);
            Assert.Contains("\"c7+Y5rKh5YeG5aSH5aW977yM6K+35YaN6K+V5LiA5qyh\"", GameRun.Screen());
            Assert.Contains("\"sL+Y5rKh5YeG5aSH5aW977yM6K+35YaN6K+V5LiA5qyh\"", GameRun.Screen());
            // A new poster whose download fails is neither kept nor ready.
            game.SetState("{\"share\":{\"images\":[{\"img\":\"http://127.0.0.1:" + GameRun.Port + "/nosuch.png\",\"content\":\"\",\"update_time\":\"t2\"}]}}");
            game.Restart();
            UI.PushPanel(UIPanelType.SharePanel);
            Wait(1);
            GameRun.Tap(S + "btnShare");
            Assert.Empty(AndroidDevice.Log);
            // The failed download does not store the new update time under this PlayerPrefs key.
            Assert.NotEqual("t2", PlayerPrefs.GetString("72hhcmVfaWFtZ2V0aW1lXw==1"));
        }
        finally   // the files the share code wrote (literal paths)
        {
            // Removes the temp files whose names begin with the data directory's name, and the
            // files written under the Dcim prefix.
            foreach (var f in Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(game.DataDir) + "?*").Concat(Directory.GetFiles(".", Dcim + "?*"))) File.Delete(f);
            if (Directory.Exists(Dcim)) Directory.Delete(Dcim, true);
        }
    }

    [Fact]
    public void DividendFiguresTickerHoldersDescAndShareTip()
    {
        using var game = new GameRun();
        int shares = 0;
        // Counts share events, so the tip dialog's button can be checked for raising exactly one.
        MainManager.EventMgr.RegistMsg(MyEventType.WX_SHARE_TEXTURE, (t, a) => shares++);
        UI.PushPanel(UIPanelType.BonusPanel);
        Wait(1);
        const string B = C + "BonusPanel/", User = B + "6mNyb2xsIFZpZXcvVmlld3BvcnQvQ29udGVudC9pdGVtMS9idG5Vc2Vy";
        // The share tip is shown when the panel opens; its button shares and then hides it.
        Assert.Equal(1f, Alpha(C + "ShareTipsDialog"));
        GameRun.Tap(C + "ShareTipsDialog/+3RuU2hhcmU=");
        Assert.Equal(1, shares);
        Assert.Equal(0f, Alpha(C + "ShareTipsDialog"));
        Assert.True(GameRun.Find<CanvasGroup>(B).blocksRaycasts);
        float personal = GameRun.Find<Slider>(B + "6mNyb2xsIFZpZXcvVmlld3BvcnQvQ29udGVudC9pdGVtMy9TbGlkZXI=").value;
        // The personal progress is 1/38, and the status label shows that value times 100 between
        // fixed text.
        Assert.Equal(1 / 38f, personal, 4);
        Assert.Equal("Nbey5a6M5oiQ" + personal * 100f + "9Q==", Text(B + "6mNyb2xsIFZpZXcvVmlld3BvcnQvQ29udGVudC9pdGVtMy9sYmxTdGF0dXM="));
        Assert.Equal("NYWxPGNvbG9yPXJlZD4=27C9jb2xvcj7kuKo=", Text(B + "6mNyb2xsIFZpZXcvVmlld3BvcnQvQ29udGVudC9pdGVtMS9idG5Vc2VyL1RleHQ="));
        var news = GameRun.Find<RectTransform>(B + "12V3cy9jb250ZW50");
        Assert.Equal(new[] { "Player20002 got a dividend crab", "Player30003 cashed out 0.3" }, news.GetComponentsInChildren<Text>().Select(t => t.text));
        // The ticker starts to the left of zero; 18 s later it has moved to minus its own width.
        Assert.True(news.localPosition.x < 0);
        Wait(18);
        Assert.Equal(-news.sizeDelta.x, news.localPosition.x, 1);
        GameRun.Tap(User);
        var rows = GameRun.Find<Transform>(Holders);
        Assert.Equal(new[] { "Player20002", "Player30003" }, rows.Cast<Transform>().Select(Nick));
        // The first holder shows 0.05 and has an avatar sprite loaded.
        Assert.Equal(("0.05", true), (Child<Text>(rows.GetChild(0), "C2JsTW9uZXk=").text, Child<Image>(rows.GetChild(0), "CnNkay9hdmF0ZXI=").sprite != null));
        GameRun.Tap(C + "BonusUserPanel/btnClose");
        GameRun.Tap(B + "23RuRGVzYw==");
        Assert.Equal(1f, Alpha(C + "BonusDescPanel"));
        GameRun.Tap(C + "BonusDescPanel/btnClose");
        Assert.Equal(0f, Alpha(C + "BonusDescPanel"));
    }

    [Fact]
    public void SignInListDailyClaimVideoGoldAndCashTotal()
    {
        using var game = new GameRun();
        var sign = Module<SignInModule>("hWlnbk1vZHVsZQ==");
        // The sign-in list holds seven days, and the total cash over them is 0.3.
        Assert.Equal(7, Assert.IsType<SignAwardsInformation>(Reply(sign.GetSignAwardList)).list.Length);
        Assert.Equal(0.3f, sign.GetAllRewardMoney(), 4);
        // The session expired: code 200, a new login, and the claim is free for another try.
        game.SetState("{\"token\":\"token-2\"}");
        // With the token changed on the server, the claim gets no reply while a new login runs,
        // and it is not marked as taken.
        Assert.Equal("none", Reply(sign.ReceiveSignAward));
        Wait(1);
        var user = ModuleBootstrap.CurrentUser;
        int gold = user.gold;
        Assert.Equal(100, Reply(sign.ReceiveSignAward));
        // The claim pays 100 gold and starts the streak at 1; the local user and the server agree.
        Assert.Equal((gold + 100, 1, gold + 100), (user.gold, user.continuity_sign, (int)Server(game)["user"]["gold"]));
        // Same day again: already signed (2001), nothing added, the claim free again.
        Assert.Null(Reply(sign.ReceiveSignAward));
        Assert.Equal((gold + 100, 1), (user.gold, user.continuity_sign));
        Assert.Equal(100, Reply(sign.ReceiveSignVideoGold));
        // The video claim adds another 100 and counts one use for the day.
        Assert.Equal((gold + 200, 1, gold + 200), (user.gold, user.today_gold_double_count, (int)Server(game)["user"]["gold"]));
    }

    [Fact]
    public void SignStreakWrapsAtSevenAndVideoGoldStopsAtTheDailyLimit()
    {
        using var game = new GameRun("{\"user\":{\"continuity_sign\":6}}");
        var sign = Module<SignInModule>("hWlnbk1vZHVsZQ==");
        var user = ModuleBootstrap.CurrentUser;
        int gold = user.gold;
        // Day 7 pays cash only: no gold; the streak holds 7 until the next sign-in starts it again.
        Assert.Equal(0, Reply(sign.ReceiveSignAward));
        // From a streak of 6 the claim pays 0.3 cash and no gold, and the streak reads 7.
        Assert.Equal((gold, 7, 0.3), (user.gold, user.continuity_sign, (double)Server(game)["user"]["money"]));
        game.SetState("{\"user\":{\"today_gold_double_count\":5}}");
        // With the day's count already at 5 the video claim is refused: it pays 0, shows the
        // used-up message and leaves the local count at 0.
        Assert.Equal(0, Reply(sign.ReceiveSignVideoGold));
        Assert.Equal((gold, 0), (user.gold, user.today_gold_double_count));
        Assert.Contains("\"今日视频领取金币已使用。\"", GameRun.Screen());
        // A refused claim does not block the next one.
        game.SetState("{\"config\":{\"limit\":{\"gold_video_count\":6}}}");
        // Once the server limit is raised to 6 the next claim succeeds and pays 700.
        Assert.Equal(700, Reply(sign.ReceiveSignVideoGold));
        Assert.Equal(gold + 700, user.gold);
    }

    [Fact]
    public void InvitationBindingMarksTheSaveAndFoodStreetAndShareTextCome()
    {
        using var game = new GameRun();
        var share = Module<ShareModule>("P2hhcmVNb2R1bGU=");
        // An unknown code replies 4022 and leaves the save unbound; the id 20002 binds and replies
        // with the inviter's name.
        Assert.Equal(4022, (int)JObject.Parse((string)Reply(cb => share.BindInvitation("K7Q2M9", cb)))["code"]);
        Assert.False(MainManager.DataMgr.GetLocalStorage().isBindingSuccessful);
        Assert.Equal("Player20002", (string)JObject.Parse((string)Reply(cb => share.BindInvitation("20002", cb)))["result"]);
        // There is one share text, and it contains the code string that the first bind tried.
        Assert.Contains("K7Q2M9", Assert.Single(Assert.IsType<List<string>>(Reply(share.RequestShare))));
        Reply(share.RequestShareImages);
        // A second request replaces the image list rather than appending to it: still 3.
        Assert.Equal(3, Assert.IsType<List<ShareImageInfo>>(Reply(share.RequestShareImages)).Count);   // asked again: not doubled
        game.Restart();
        // The successful binding is kept in the save across a restart, and the food street reports
        // the inviter at level 1.
        Assert.True(MainManager.DataMgr.GetLocalStorage().isBindingSuccessful);
        var street = Assert.IsAssignableFrom<JToken>(Reply(new FoodStreetModule().RequestFoodStreet));
        Assert.Equal(("Player20002", 1), ((string)street["inviter"], (int)street["level"]));
    }

    [Fact]
    public void AccountPageLinksGuestAndWxLoginPrompt()
    {
        using var game = new GameRun();
        var ui = RedPackUiManager.GetInstance();
        ui.OpenPanel(PanelId.UserInfoForm);
        Wait(0.5f);
        const string P = R + "UserInfoPanel(Clone)/Scroll/";
        // The page shows the current user's name, id text and gold, and loads an avatar texture.
        Assert.Equal(("Player10001", "VkQ610001", ModuleBootstrap.CurrentUser.gold.ToString()), (Text(P + "Name"), Text(P + "Id"), Text(P + "Gold")));
        Assert.NotNull(GameRun.Find<RawImage>(P + "Avatar").texture);
        GameRun.Tap(P + "UserAgreement");
        GameRun.Tap(P + "Privacy");
        Assert.True(ui.GetOpenPanel(PanelId.AgreementForm) && ui.GetOpenPanel(PanelId.PrivacyForm));
        GameRun.Tap(R + "UserInfoPanel(Clone)/Close");
        Assert.Null(ui.GetOpenPanel(PanelId.UserInfoForm));
        ui.OpenPanel(PanelId.WxLoginForm);
        GameRun.Tap(R + "WxLoginPanel(Clone)/Login", 1);
        // Logging in binds WeChat on the server and renames the user, but the login panel stays
        // open until Cancel.
        Assert.Equal((1, "WxPlayer10001"), ((int)Server(game)["user"]["wx_bound"], ModuleBootstrap.CurrentUser.nickname));
        Assert.NotNull(ui.GetOpenPanel(PanelId.WxLoginForm));
        GameRun.Tap(R + "WxLoginPanel(Clone)/Cancel");
        Assert.Null(ui.GetOpenPanel(PanelId.WxLoginForm));
        game.SetState("{\"user\":{\"avatar\":\"\"}}");
        game.Restart();
        RedPackUiManager.GetInstance().OpenPanel(PanelId.UserInfoForm);
        Wait(0.5f);
        // With an empty avatar the name shows fixed text and the avatar image is hidden.
        Assert.Equal("+bi45a6i", Text(P + "Name"));
        Assert.False(GameRun.Find<RawImage>(P + "Avatar").gameObject.activeSelf);
    }

    [Fact]
    public void ShareTipOnceADayTickerAndHolderListReuseTheirRows()
    {
        using var game = new GameRun();
        UI.PushPanel(UIPanelType.BonusPanel);
        UI.PopPanel();
        // Tapped with no wait, before the holder data arrives: the holder panel still opens, with
        // an empty list.
        GameRun.Tap(C + "BonusPanel/6mNyb2xsIFZpZXcvVmlld3BvcnQvQ29udGVudC9pdGVtMS9idG5Vc2Vy", 0);   // before the data comes: an empty list
        Assert.Equal(1f, Alpha(C + "BonusUserPanel"));
        Wait(1);
        UI.PopPanel();
        UI.PopPanel();
        var news = GameRun.Find<RectTransform>(C + "BonusPanel/12V3cy9jb250ZW50");
        game.SetState("{\"notices\":[\"abcd\",\"abcdefgh\",\"ab\"]}");
        UI.PushPanel(UIPanelType.BonusPanel);
        Wait(0.1f);
        Assert.Equal(0f, Alpha(C + "ShareTipsDialog"));   // the tip: once a day
        // Rows reused, one cloned; each 670 after the end of the last (7 units a letter).
        Assert.Equal(new[] { 0f, 28 + 670f, 28 + 670 + 56 + 670f }, news.Cast<Transform>().Select(t => t.localPosition.x));
        // The width is the sum of the text widths (28 + 56 + 14) plus 670 for each of the three
        // notices.
        Assert.Equal(28 + 56 + 14 + 3 * 670f, news.sizeDelta.x);
        UI.PopPanel();
        game.SetState("{\"notices\":[\"xyz\"]}");
        UI.PushPanel(UIPanelType.BonusPanel);
        Wait(0.1f);
        // One notice shows and three rows remain, so rows are hidden, not destroyed; inactive ones
        // are not returned by GetComponentsInChildren.
        Assert.Equal(new[] { "xyz" }, news.GetComponentsInChildren<Text>().Select(t => t.text));
        Assert.Equal(3, news.childCount);
        BonusUser a = new() { nickname = "A", avatar = "" }, b = new() { nickname = "B", avatar = "" };
        UI.PushPanel(UIPanelType.BonusUserPanel, new List<BonusUser> { a, b, a });
        UI.PopPanel();
        UI.PushPanel(UIPanelType.BonusUserPanel, new List<BonusUser> { b });
        var rows = GameRun.Find<Transform>(Holders);
        // The holder panel keeps the three rows made for a, b, a and shows only the one needed for
        // b.
        Assert.Equal(new[] { "B" }, rows.Cast<Transform>().Where(r => r.gameObject.activeSelf).Select(Nick));
        Assert.Equal(3, rows.childCount);
        UI.PopPanel();
        UI.PushPanel(UIPanelType.BonusUserPanel);
        // Pushed without a list, every holder row is hidden.
        Assert.DoesNotContain(rows.Cast<Transform>(), r => r.gameObject.activeSelf);
    }
}
