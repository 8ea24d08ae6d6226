// Food-street dialogs opened as their callers open them, and the street objects on views built here.
using Newtonsoft.Json.Linq;
using Redpack;
using UnityEngine;
using UnityEngine.UI;

public class FoodStreetTests
{
    /// <summary>
    /// C prefixes panels under the bridge canvas and R prefixes panels opened through
    /// RedPackUiManager; Text, Shown and Active look objects up in the live scene by these paths.
    /// </summary>
    const string C = "PlatformBridge/Canvas/", R = "pGVkUGFjaw==/Canvas_rp/root_0/";
    static string Text(string path) => GameRun.Find<Text>(path).text;
    /// <summary>
    /// A panel counts as shown only when its CanvasGroup alpha is exactly 1; a missing group yields
    /// null, which compares false.
    /// </summary>
    static bool Shown(string panel) => GameRun.Find<CanvasGroup>(C + panel)?.alpha == 1;
    /// <summary>
    /// Parses what SetState returns when given null and reads user.gold from it.
    /// </summary>
    static int ServerGold(GameRun g) => (int)JObject.Parse(g.SetState(null))["user"]["gold"];
    static bool Active(string path) => Engine.Find(path).activeSelf;

    // Quit (stamps the leave time), `seconds` pass, launch again, close the login panel.
    static void ComeBackAfter(GameRun game, int seconds)
    {
        // Quitting first writes the leave time into the save file, which the lines below then
        // edit.
        Engine.Quit();
        string file = Path.Combine(game.DataDir, "1GFibGUvTG9jYWxTdG9yYWdlLmpzb24=");
        var save = JObject.Parse(File.ReadAllText(file));
        // Moving coin_out_time back by the given seconds makes the next launch see that much time
        // away.
        save["coin_out_time"] = (int)save["coin_out_time"] - seconds;
        File.WriteAllText(file, save.ToString());
        game.Start();
        // Closing the login panel leaves the offline-coins panel as the one under test.
        GameRun.Tap(R + "LoginPanel(Clone)/Close");
    }

    [Fact]
    public void OfflineCoinsAreCreditedOnCloseAndDoubledByAVideo()
    {
        using var game = new GameRun("{\"user\":{\"receive_new_user_gold\":1,\"user_game\":{\"layout\":{\"5\":2}}}}");
        // Worked: 7200 × 2 × 10.1 × 0.4 = 58176 coins, the same on both passes because each pass
        // comes back after three hours.
        double amount = 7200 * 2 * 10.1 * 0.4;   // 3 h away counts 2 h; two dishes of 10.1/s
        foreach (bool video in new[] { false, true })
        {
            ComeBackAfter(game, 3 * 3600);
            Assert.Contains(Utils.GetShowNum(amount, 3), Text(C + "CoinOffline/z2JsQ29pbnM="));
            // The video button is expected to credit twice the amount and the close button the
            // plain amount.
            double before = CoinDao.Instance.GetAll(), got = video ? 2 * amount : amount;
            GameRun.Tap(C + (video ? "CoinOffline/wXRuVmlkZW8=" : "CoinOffline/btnClose"), 1);
            // The precision argument of 6 compares the two coin totals, which are doubles, to six
            // decimal places.
            Assert.Equal(before + got, CoinDao.Instance.GetAll(), 6);
            Assert.Contains(Utils.GetShowNum(got, 3), GameRun.Screen());
            Assert.False(Shown("CoinOffline"));
        }
        // CoinShow takes the value as its argument and shows it as the text 1234.5.
        MainManager.UIMgr.PushPanel(UIPanelType.CoinShow, 1234.5);
        Assert.Equal("1234.5", Text(C + "CoinShow/Y2JsQ29pbg=="));
        GameRun.Tap(C + "CoinShow/bXRuR2V0");
        Assert.False(Shown("CoinShow"));
    }

    [Fact]
    public void SellingADishAsksAgainAboveLevel30()
    {
        using var game = new GameRun();
        string log = "";
        const string sell = "1XRuRGVsZWV0ZQ==";
        // Each tuple holds a level, the first button to tap and the confirm-dialog button, or an
        // empty string when no confirm dialog is expected: levels 7 and 30 get none, while 31 and
        // 40 do.
        foreach (var (level, button, second) in new[] { (7, "1XRuQ2FuY2Vs", ""), (30, sell, ""), (31, sell, "wXRuQ29uZmlybQ=="), (40, sell, "wXRuQ2FuY2Vs") })
        {
            var cfg = MainManager.DataMgr.GetItemByLevel(level);
            (MainManager.UIMgr.PushPanel(UIPanelType.DelDialog) as DelDialog).Init(cfg, () => log += "sell" + level + ",", () => log += "keep" + level + ",");
            Assert.Contains(MainManager.DataMgr.GetName(cfg.name), Text(C + "DelDialog/22JsRGVzYw=="));
            Assert.Equal(cfg.sprite_name, GameRun.Find<Image>(C + "DelDialog/3m1nSWNvbg==").sprite.name);
            Assert.StartsWith(Utils.GetShowNum(cfg.sell_coin, 3), Text(C + "DelDialog/22JsR29sZA=="));
            GameRun.Tap(C + "DelDialog/" + button);
            Assert.Equal(second != "", Shown("ConfirmDialog"));
            if (second != "")
            {
                Assert.StartsWith(MainManager.DataMgr.GetName(cfg.name), Text(C + "ConfirmDialog/z2JsRGVzYw=="));
                GameRun.Tap(C + "ConfirmDialog/" + second);
                Assert.False(Shown("ConfirmDialog"));
            }
            Assert.False(Shown("DelDialog"));
        }
        // Cancel at 7 keeps, sell at 30 sells at once, confirm at 31 sells, and cancel on the
        // confirm dialog at 40 keeps.
        Assert.Equal("keep7,sell30,sell31,keep40,", log);
    }

    [Fact]
    public void NewUserRedPacketIsClaimedOnLeaving()
    {
        using var game = new GameRun();
        foreach (int added in new[] { 500, 0 })   // the server refuses a second claim
        {
            int gold = ModuleBootstrap.CurrentUser.gold;
            MainManager.UIMgr.PushPanel(UIPanelType.UI_EnterRedpack);
            // The dialog shows 500 on both passes, even though the second claim is refused.
            Assert.Equal("500", Text(C + "UI_EnterRedpack/txt"));
            GameRun.Tap(C + "UI_EnterRedpack/btnClose", 1);
            Assert.False(Shown("UI_EnterRedpack"));
            Assert.Equal(gold + added, ModuleBootstrap.CurrentUser.gold);
            // Server gold is 500 after each pass, so the refused second claim leaves it unchanged
            // while local gold rises only once.
            Assert.Equal(500, ServerGold(game));
        }
    }

    [Fact]
    public void FallingGiftNeedsAFreeTableThenAVideo()
    {
        // The first pass starts from this layout and expects the table-full toast with entry 7
        // left at 1; the update at the end of each pass sets the layout under which the second
        // pass expects entry 7 to reach 2.
        using var game = new GameRun("{\"user\":{\"user_game\":{\"layout\":{\"3\":11,\"7\":1}}}}");
        foreach (bool full in new[] { true, false })
        {
            MainManager.UIMgr.PushPanel(UIPanelType.FallGiftRewardDialog, 7);
            // For dish 7 the label's name is looked up by id 1007.
            Assert.Equal("mXYu7" + MainManager.DataMgr.GetName(1007), Text(C + "FallGiftRewardDialog/foodName"));
            Assert.Equal("food_7", GameRun.Find<Image>(C + "FallGiftRewardDialog/foodImage").sprite.name);
            GameRun.Tap(C + "FallGiftRewardDialog/videoButton", 1);
            Assert.False(Shown("FallGiftRewardDialog"));
            Assert.Equal(full ? 1 : 2, ArmoryDao.Instance.GetAll()[7]);
            Assert.Equal(full, GameRun.Screen().Contains("Cr2g55qE6aSQ5qGM5ruh5LqG77yM6K+35YWI5ZCI5oiQ5oiW6ICF5Zue5pS2"));
            ArmoryDao.Instance.Update(new Dictionary<string, int> { ["3"] = 10, ["7"] = 1 });
        }
    }

    [Fact]
    public void KebabRewardIsClaimedOnceDoubledOrPlain()
    {
        using var game = new GameRun();
        var ui = RedPackUiManager.GetInstance();
        // Each tuple holds the reward type, the button to tap and the gold expected: doubling type
        // 1 gives 200, doubling type 2 gives 300, and closing gives the plain 100.
        foreach (var (type, button, got) in new[] { (1, "doubleButton", 200), (2, "doubleButton", 300), (2, "closeButton", 100) })
        {
            int gold = ModuleBootstrap.CurrentUser.gold, server = ServerGold(game);
            ui.OpenPanel(PanelId.KebabRewardForm, 100, type);
            Assert.Equal("100", Text(R + "KebabRewardPanel(Clone)/Text_money"));
            // Only type 2 shows the extra child under doubleButton.
            Assert.Equal(type == 2, Active(R + "KebabRewardPanel(Clone)/doubleButton/pnVwZXJEb3VibGU="));
            GameRun.Tap(R + "KebabRewardPanel(Clone)/" + button, 1);
            Assert.Null(ui.GetOpenPanel(PanelId.KebabRewardForm));
            if (button == "closeButton") ui.UI_Dictionnary[PanelId.KebabRewardForm].Close();   // a second close claims nothing
            Assert.Equal(gold + got, ModuleBootstrap.CurrentUser.gold);
            // Local and server gold rise by the same amount, once per pass.
            Assert.Equal(server + got, ServerGold(game));
            if (button == "doubleButton")
            {
                // Doubling opens GoldAwardPanel showing the amount credited.
                Assert.Equal(got.ToString(), Text(R + "GoldAwardPanel(Clone)/Text_money"));
                GameRun.Tap(R + "GoldAwardPanel(Clone)/closeButton");
                Assert.Null(ui.GetOpenPanel(PanelId.SignFormThree));
            }
        }
    }

    [Fact]
    public void UnlockRewardCreditsTheGoldFromEitherButton()
    {
        using var game = new GameRun("{\"user\":{\"user_game\":{\"level\":12}}}");
        int events = 0;
        // Counts UNLOCK_FOOD_GOLD_AWARD events; one is expected per button, two in all.
        MainManager.EventMgr.RegistMsg(MyEventType.UNLOCK_FOOD_GOLD_AWARD, (t, a) => events++);
        foreach (string button in new[] { "C3RuVmlkZW8=", "C3RuQ2xvc2U=" })
        {
            int gold = ModuleBootstrap.CurrentUser.gold;
            RedPackUiManager.GetInstance().OpenPanel(PanelId.UnlockFoodForm, 300);
            GameRun.Wait(1);
            string p = R + "UnlockFoodRewardPanel(Clone)/";
            // At level 12 the label's name is looked up by id 1012.
            Assert.Equal("+FYu12" + MainManager.DataMgr.GetName(1012), Text(p + "BWJsTGV2ZWw="));
            Assert.Equal("UoGt5Zac6I635b6X300XYeR5biB", Text(p + "BWJsR29sZA=="));
            Assert.Contains("U6a7MzjnuqfliIbnuqLon7ksIOi/mOW3rg==26U7qn", Text(p + "BWVzc0xldmVs"));
            Assert.Contains("0.6", Text(p + "GmhhcmVNb25leQ=="));
            GameRun.Tap(p + button);
            Assert.Null(RedPackUiManager.GetInstance().GetOpenPanel(PanelId.UnlockFoodForm));
            // Either button credits the 300 passed to OpenPanel.
            Assert.Equal(gold + 300, ModuleBootstrap.CurrentUser.gold);
            Assert.Contains("XI635b6X6YeR5biB300", GameRun.Screen());
        }
        Assert.Equal(2, events);
    }

    [Fact]
    public void StreetInfoPagesOpenAndClose()
    {
        using var game = new GameRun();
        foreach (var type in new[] { UIPanelType.FoodStreetCurrIncomeIntro, UIPanelType.FoodStreetHowToPlay })
        {
            MainManager.UIMgr.PushPanel(type);
            Assert.True(Shown(type.ToString()));
            // The path is built from the enum name, so each panel object must be named after its
            // UIPanelType value.
            GameRun.Tap(C + type + "/btnClose");
            Assert.False(Shown(type.ToString()));
        }
    }

    /// <summary>
    /// Parents the new object without keeping world position, adds the given components and returns
    /// it.
    /// </summary>
    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    [Fact]
    public void StreetObjectsShowSeatsTipsAndAnimations()
    {
        using var game = new GameRun();
        var view = Child(Engine.Find("PlatformBridge/Canvas"), "Table");
        // Only the objects whose names share the food-image prefix start inactive, and every other
        // child starts active.
        foreach (var n in new[] { "n21nRm9vZExlZnQ=", "n21nRm9vZFJpZ2h0", "n21nU2VhdExlZnQ=", "n21nU2VhdFJpZ2h0", "n21nU3VtcGl0", "n21nRGlzaExlZnQ=", "n21nRGlzaFJpZ2h0", "n21nVGFibGU=" })
            Child(view, n, typeof(Image)).SetActive(!n.StartsWith("n21nRm9vZ"));
        // The inner call returns the Text child, so its parent is the award button, which starts
        // inactive.
        foreach (var n in new[] { "l3dhcmRMZWZ0", "l3dhcmRSaWdodA==" })
            Child(Child(view, n, typeof(Button)), "Bnh0QXdhcmROdW0=", typeof(Text)).transform.parent.gameObject.SetActive(false);
        // AddComponent runs Table's Awake at once, so all the child objects are built before it.
        var table = view.AddComponent<Table>();
        var clicks = new List<(int, int)>();
        table.ClickEvent += (i, s) => clicks.Add((i, s));
        string P = C + "Table/";

        table.showFood(SeatType.Right, 9);
        Assert.Equal("food_9", GameRun.Find<Image>(P + "n21nRm9vZFJpZ2h0").sprite.name);
        table.hideFood(SeatType.Right);
        Assert.False(Active(P + "n21nRm9vZFJpZ2h0"));

        // The first award, for seat 3, shows on the right-hand button.
        table.setAward(3, new TAttrbuteSeat { awardGold = 30, serversStep = 2 });
        table.setAward(4, new TAttrbuteSeat { awardGold = 40, serversStep = 5 });   // waits: one tip at a time
        Assert.True(Active(P + "l3dhcmRSaWdodA=="));
        Assert.False(Active(P + "l3dhcmRMZWZ0"));
        GameRun.Tap(P + "l3dhcmRSaWdodA==");
        // Hiding seat 3's award lets the waiting award for seat 4 show on the left-hand button
        // with 40.
        table.hideAward(3);
        Assert.Equal("40", Text(P + "l3dhcmRMZWZ0/Bnh0QXdhcmROdW0="));
        GameRun.Tap(P + "l3dhcmRMZWZ0");
        // Each tap raises ClickEvent with the seat index and the award's serversStep, in tap
        // order.
        Assert.Equal(new[] { (3, 2), (4, 5) }, clicks);

        table.UpdateDisplay(2);
        Assert.Equal("omZmZWN0U2NlbmUvVGV4dHVyZS9LQ19iZzJfemh1b19kZW5nemk=", GameRun.Find<Image>(P + "n21nU2VhdFJpZ2h0").sprite.name);
        Assert.Equal("omZmZWN0U2NlbmUvVGV4dHVyZS9LQ19iZzJfemh1b18z", GameRun.Find<Image>(P + "n21nVGFibGU=").sprite.name);

        var waiter = Child(view, "Waiter", typeof(Animator), typeof(Waiter)).GetComponent<Waiter>();
        // An orientation of -1 leaves scale x at 1, while 0 mirrors it to -1.
        waiter.setOrientation(-1);
        Assert.Equal(1f, waiter.transform.localScale.x);
        waiter.setOrientation(0);
        Assert.Equal(-1f, waiter.transform.localScale.x);
        waiter.ChangeState(WaiterAnimState.Anim_Waiter_Order);
        // Changing state clears the previous state's bool, so only the latest one is set.
        waiter.ChangeState(WaiterAnimState.Anim_Waiter_Serve_Dishes_Idle);
        var anim = waiter.GetComponent<Animator>();
        Assert.True(anim.GetBool("M3NTZXJ2ZURpc2hlc0lkbGU=") && !anim.GetBool("M3NPcmRlcg=="));

        var singer = Child(view, "Singer", typeof(Animator), typeof(Singer)).GetComponent<Singer>();
        // An orientation of 2 also mirrors the singer to scale x -1.
        singer.setOrientation(2);
        singer.ChangeState(SingerAnimState.Anim_Singer_Play);
        anim = singer.GetComponent<Animator>();
        Assert.Equal(-1f, singer.transform.localScale.x);
        Assert.True(anim.GetBool("LnNQbGF5") && !anim.GetBool("LnNJZGxl"));

        var pic = Child(view, "Pic", typeof(Image));
        // While pic is inactive, adding itemPic runs neither Awake nor OnEnable, so image and num
        // are set before activation runs them.
        pic.SetActive(false);
        var item = pic.AddComponent<itemPic>();
        item.image = pic.GetComponent<Image>();
        item.num = 15;
        pic.SetActive(true);
        // A short wait lets the activated item set its sprite, food_15 for num 15, before the
        // check.
        GameRun.Wait(0.1f);
        Assert.Equal("food_15", item.image.sprite.name);
    }
}
