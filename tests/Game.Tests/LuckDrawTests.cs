// The lucky wheel (LuckDrawPanel) and its reward panels, opened as the main screen opens it, against the server stand-in.
using Newtonsoft.Json.Linq;
using Redpack;
using UnityEngine;
using UnityEngine.UI;

public class LuckDrawTests
{
    const string Root = "pGVkUGFjaw==/Canvas_rp/root_0/";
    const string Wheel = Root + "LuckDrawPanel(Clone)/";
    // The server's prizes come in turn: gold 100, copper 300, red packet, gold 150, interstitial + gold 50.
    static string Left(int beLeft, string more = "") =>
        "{\"day\":\"" + DateTime.Now.ToString("yyyy-MM-dd") + "\",\"draw\":{\"be_left\":" + beLeft + "}" + more + "}";

    static void OpenWheel()
    {
        RedPackUiManager.GetInstance().OpenPanel(PanelId.LuckDrawForm);
        GameRun.Wait(0.5f);
    }

    static bool IsOpen(PanelId id) => RedPackUiManager.GetInstance().GetOpenPanel(id) != null;
    static string Text(string path) => GameRun.Find<Text>(Root + path).text;
    static JObject State(GameRun game) => JObject.Parse(game.SetState("{}"));
    static Button Box(int i) => GameRun.Find<Button>(Wheel + "Boxes/Box" + i);
    static float Fill() => GameRun.Find<Image>(Wheel + "Progress").fillAmount;

    [Fact]
    public void OpeningTheWheelShowsTheServersProgressAndRequestsTheFeedAd()
    {
        using var game = new GameRun(Left(18));
        AndroidDevice.Ads.Clear();
        OpenWheel();
        Assert.Contains("LuckDrawPanel(Clone)", GameRun.Screen());
        Assert.Equal(0.55f, Fill(), 3);   // 12 draws used: half-way between the thresholds 10 and 20
        Assert.StartsWith("LoadAd(ad6, 0, 655000, 490000, 2)", AndroidDevice.Ads[0]);
        Assert.StartsWith("ShowAd(ad6, 0, 1,", AndroidDevice.Ads[1]);
    }

    [Fact]
    public void DrawsWalkThroughEveryPrizeUntilTheMidnightCountdown()
    {
        using var game = new GameRun(Left(5));
        OpenWheel();
        GameRun.Tap(Wheel + "Draw", 4);
        Assert.False(IsOpen(PanelId.GoldDoubleTipForm));   // still spinning
        GameRun.Wait(2);
        Assert.Equal(90f, GameRun.Find<Transform>(Wheel + "Wheel").localEulerAngles.z, 1);
        Assert.Equal("100", Text("GoldDoubleTipPanel(Clone)/Money"));
        GameRun.Tap(Root + "GoldDoubleTipPanel(Clone)/Double");
        Assert.False(IsOpen(PanelId.GoldDoubleTipForm));
        Assert.Equal("200", Text("DoubleAwardPanel(Clone)/Money"));
        GameRun.Tap(Root + "DoubleAwardPanel(Clone)/Close");

        GameRun.Tap(Wheel + "Draw", 6);   // copper: closing the offer claims it plainly
        Assert.True(IsOpen(PanelId.MoneyRewardForm));
        GameRun.Tap(Root + "MoneyRewardPanel(Clone)/Close");
        Assert.False(IsOpen(PanelId.SignDoubleForm));

        GameRun.Tap(Wheel + "Draw", 6);   // red packet: claimed, then the notice
        Assert.True(IsOpen(PanelId.RedpackWonForm));
        GameRun.Tap(Root + "ClosablePanel(Clone)/Close");

        GameRun.Tap(Wheel + "Draw", 6);   // gold, declined
        Assert.Equal("150", Text("GoldDoubleTipPanel(Clone)/Money"));
        GameRun.Tap(Root + "GoldDoubleTipPanel(Clone)/Close");
        Assert.False(IsOpen(PanelId.DoubleAwardForm));

        AndroidDevice.Ads.Clear();
        GameRun.Tap(Wheel + "Draw", 0.5f);   // type 3: no spin, the interstitial over its backdrop, a plain claim
        Assert.Contains(AndroidDevice.Ads, a => a.StartsWith("ShowAd(ad2, 3,"));
        Assert.False(IsOpen(PanelId.AutoCloseForm));

        GameRun.Tap(Wheel + "Draw");
        Assert.True(IsOpen(PanelId.DailyCountdownForm));
        Assert.Contains("DailyCountdownPanel(Clone)", GameRun.Screen());
        var s = State(game);
        Assert.Equal(0, (int)s["draw"]["be_left"]);
        Assert.Equal(400, (int)s["user"]["gold"]);   // 200 + 150 + 50
        Assert.Equal(300.0, (double)s["user"]["user_game"]["currency"]);
        Assert.Equal(0.3, (double)s["user"]["money"]);
        Assert.Equal(400, ModuleBootstrap.CurrentUser.gold);
    }

    [Fact]
    public void AnUnlockedBoxOpensOnceAndShowsTheReceivedSprite()
    {
        using var game = new GameRun(Left(24));
        OpenWheel();
        Assert.False(Engine.Tap(Wheel + "Boxes/Box2"));   // 6 draws used: only the 5-draw box is unlocked
        Assert.True(Box(1).GetComponent<Animator>().GetBool("eGFuT3Blbg=="));
        GameRun.Tap(Wheel + "Boxes/Box1");
        Assert.Equal("100", Text("SignAdViewGold(Clone)/Money"));
        Assert.Equal("BoxReceived", Box(1).image.sprite.name);
        Assert.False(Box(1).GetComponent<Animator>().GetBool("eGFuT3Blbg=="));
        GameRun.Tap(Root + "SignAdViewGold(Clone)/Close");
        GameRun.Tap(Wheel + "Boxes/Box1");   // received: no second request
        Assert.False(IsOpen(PanelId.SignAdGoldForm));
        var s = State(game);
        Assert.Equal(1, (int)s["draw"]["prize_draw_box"][0]["is_receive"]);
        Assert.Equal(100, (int)s["user"]["gold"]);
    }

    [Fact]
    public void TheVideoWaitAndTheInterstitialBackdropCloseOnTheirOwn()
    {
        using var game = new GameRun();
        OpenWheel();
        GameRun.Tap(Wheel + "Draw", 6);
        // A video has just played elsewhere and the next one is still loading when Double is tapped.
        AdManager.GetInstance().ShowRewardAd(null);
        Engine.Frame();
        Assert.True(Engine.Tap(Root + "GoldDoubleTipPanel(Clone)/Double"));
        Assert.True(IsOpen(PanelId.SpinningForm));
        Assert.Contains("SpinningPanel(Clone)", GameRun.Screen());
        GameRun.Wait(0.5f);
        Assert.False(IsOpen(PanelId.SpinningForm));
        Assert.Equal("200", Text("DoubleAwardPanel(Clone)/Money"));

        // The backdrop closes after 2 s when no interstitial reports back, or at once on its failure.
        RedPackUiManager.GetInstance().OpenPanel(PanelId.AutoCloseForm);
        GameRun.Wait(1.8f);
        Assert.True(IsOpen(PanelId.AutoCloseForm));
        GameRun.Wait(0.3f);
        Assert.False(IsOpen(PanelId.AutoCloseForm));
        RedPackUiManager.GetInstance().OpenPanel(PanelId.AutoCloseForm);
        GameObject.Find("PlatformBridge").SendMessage("OnADShowFailed", "ad2");
        Assert.False(IsOpen(PanelId.AutoCloseForm));
    }

    [Fact]
    public void ProgressFillAndBoxStatesFollowTheThresholds()
    {
        using var game = new GameRun();
        var cases = new (int left, string boxes, float fill, string states)[]
        {
            (30, "", 0f, "LLLL"),          // nothing used
            (25, "", 0.25f, "ULLL"),       // exactly at the first threshold
            (15, "[1,0,0,0]", 0.625f, "RULL"),
            (0, "[1,1,0,1]", 1f, "RRUR"),   // all used: full bar, every box unlocked
        };
        foreach (var c in cases)
        {
            string boxes = c.boxes == "" ? "" : ",\"prize_draw_box\":" + new JArray(JArray.Parse(c.boxes).Select((r, i) =>
                new JObject { ["count"] = new[] { 5, 10, 20, 30 }[i], ["is_receive"] = r, ["gold"] = 100 }));
            game.SetState(Left(c.left, "").Replace("}}", boxes + "}}"));
            OpenWheel();
            Assert.Equal(c.fill, Fill(), 3);
            for (int i = 1; i <= 4; i++)
            {
                char expected = c.states[i - 1];
                char seen = !Box(i).interactable ? 'L' : Box(i).image.sprite.name == "BoxReceived" ? 'R' : 'U';
                Assert.Equal(expected, seen);
                Assert.Equal(expected == 'U', Box(i).GetComponent<Animator>().GetBool("eGFuT3Blbg=="));
            }
            GameRun.Tap(Wheel + "Close");
        }
    }

    [Fact]
    public void DoublingIsOfferedOnlyWithinTheDailyLimitAndWithAReadyVideo()
    {
        // The daily gold-video limit is reached: the plain result opens at once, also when the offer is opened directly.
        using (var game = new GameRun(Left(30, ",\"user\":{\"today_gold_double_count\":5}")))
        {
            OpenWheel();
            GameRun.Tap(Wheel + "Draw", 6);
            Assert.False(IsOpen(PanelId.GoldDoubleTipForm));
            Assert.Equal("100", Text("DoubleAwardPanel(Clone)/Money"));
            GameRun.Tap(Root + "DoubleAwardPanel(Clone)/Close");
            RedPackUiManager.GetInstance().OpenPanel(PanelId.GoldDoubleTipForm, 100);
            GameRun.Wait(0.5f);
            Assert.False(IsOpen(PanelId.GoldDoubleTipForm));
            Assert.True(IsOpen(PanelId.DoubleAwardForm));
            var s = State(game);
            Assert.Equal(100, (int)s["user"]["gold"]);
            Assert.Equal(5, (int)s["user"]["today_gold_double_count"]);
        }
        // The video cools down for a minute after the doubled gold: copper and gold are then claimed plainly.
        string cooling = ",\"config\":{\"ad_List\":[{\"sign\":\"ad1\",\"type\":1,\"refresh_time\":60},{\"sign\":\"ad2\",\"type\":2,\"refresh_time\":0}," +
            "{\"sign\":\"ad0\",\"type\":0,\"refresh_time\":0},{\"sign\":\"ad6\",\"type\":0,\"refresh_time\":0}]}";
        using (var game = new GameRun(Left(30, cooling)))
        {
            OpenWheel();
            GameRun.Tap(Wheel + "Draw", 6);
            GameRun.Tap(Root + "GoldDoubleTipPanel(Clone)/Double");
            GameRun.Tap(Root + "DoubleAwardPanel(Clone)/Close");
            GameRun.Tap(Wheel + "Draw", 6);
            Assert.False(IsOpen(PanelId.MoneyRewardForm));
            Assert.True(IsOpen(PanelId.SignDoubleForm));
            Assert.Equal(300.0, (double)State(game)["user"]["user_game"]["currency"]);
        }
        // Copper with a ready video: the doubled claim, which does not count against the gold-video limit.
        using (var game = new GameRun(Left(29)))
        {
            OpenWheel();
            GameRun.Tap(Wheel + "Draw", 6);
            GameRun.Tap(Root + "MoneyRewardPanel(Clone)/Double");
            Assert.True(IsOpen(PanelId.SignDoubleForm));
            var s = State(game);
            Assert.Equal(600.0, (double)s["user"]["user_game"]["currency"]);
            Assert.Equal(0, (int)s["user"]["today_gold_double_count"]);
            Assert.Equal(0, ModuleBootstrap.CurrentUser.today_gold_double_count);
        }
    }

    [Fact]
    public void TheOffersClaimAtMostOncePerOpen()
    {
        using var game = new GameRun(Left(30));
        OpenWheel();
        void CloseTwice(PanelId id)
        {
            int before = (int)State(game)["draw"]["be_left"];
            GameRun.Tap(Wheel + "Draw", 6);
            var offer = RedPackUiManager.GetInstance().GetOpenPanel(id);
            offer.Close();   // e.g. the back key's close and the close button
            offer.Close();
            GameRun.Wait(0.5f);
            Assert.Equal(before - 1, (int)State(game)["draw"]["be_left"]);
        }
        CloseTwice(PanelId.GoldDoubleTipForm);   // gold
        CloseTwice(PanelId.MoneyRewardForm);   // copper
        GameRun.Tap(Wheel + "Draw", 6);   // red packet
        GameRun.Tap(Root + "ClosablePanel(Clone)/Close");
        CloseTwice(PanelId.GoldDoubleTipForm);   // the gold offer again: a new open claims again
    }
}
