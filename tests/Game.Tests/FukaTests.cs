using Newtonsoft.Json.Linq;
using Redpack;
using UnityEngine;
using UnityEngine.UI;

// Scratch cards: the card list (MainForm) as the program opens it, scratching, the prize panels, the rules page.
public class FukaTests
{
    const string Root = "pGVkUGFjaw==/Canvas_rp/root_0/";
    const string List = Root + "MainForm(Clone)/List", Card = Root + "ScratchCardPanel(Clone)";

    /// <summary>
    /// Posting "{}" merges nothing and returns the server's whole state, so this reads the state
    /// without changing it.
    /// </summary>
    static JObject State(GameRun game) => JObject.Parse(game.SetState("{}"));
    /// <summary>
    /// A missing object gives null, and null == true is false, so only an existing, active panel
    /// counts as open.
    /// </summary>
    static bool Open(string view) => Engine.Find(Root + view + "(Clone)")?.activeInHierarchy == true;
    /// <summary>
    /// Only active children are counted, so inactive list items never add to the count.
    /// </summary>
    static int Cards() => Engine.Find(List).transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);

    // The list as the program opens it, then the first card's scratch panel.
    static void OpenFirstCard()
    {
        // The one-second wait lets the list load before a card's Open button is tapped.
        RedPackUiManager.GetInstance().OpenPanel(PanelId.MainForm);
        GameRun.Wait(1);
        GameRun.Tap(List + "/RedpackCardItem(Clone)/Open");
    }

    // Strokes from the middle of the cover outwards, as a finger scratches; then the 1 s before the prize.
    static void Scratch()
    {
        // There are eight strokes of 50 units each, one to each side and corner. The 1.2 s wait
        // covers the one-second delay before the prize, with some margin.
        foreach (var d in new[] { (50, 0), (-50, 0), (50, 50), (-50, 50), (50, -50), (-50, -50), (0, 50), (0, -50) })
            Engine.Drag(Card + "/Cover", new Vector2(d.Item1, d.Item2));
        GameRun.Wait(1.2f);
    }

    [Fact]
    public void CardListShowsMoneyImagesAndTimetable()
    {
        // Six cards with a four-hour refresh interval give six card items and six timetable rows.
        using var game = new GameRun("{\"fuka\":{\"refresh_interval\":4,\"total_conut\":6}}");
        RedPackUiManager.GetInstance().OpenPanel(PanelId.MainForm);
        GameRun.Wait(1);
        var cards = (JArray)State(game)["fuka"]["cards"];
        Assert.Equal(6, Cards());
        for (int i = 0; i < 6; i++)
        {
            var item = Engine.Find(List).transform.GetChild(i);
            // The expected text comes from the same format call applied to the server's money, so
            // the format itself is not written into the test.
            Assert.Equal(string.Format(StringDecoder.Decode10("CL+lezB9"), (float)cards[i]["money"]), item.Find("Money").GetComponent<Text>().text);
            Assert.Equal(64, item.Find("Image").GetComponent<RawImage>().texture.width);   // the server's card image
        }

        GameRun.Tap(Root + "MainForm(Clone)/Time");
        var rows = Engine.Find(Root + "MainForm(Clone)/Hourly/Scroll/List").transform;
        Assert.Equal(6, rows.childCount);
        // With a four-hour interval there are six slots. At hour 13 the current slot is 3 and next
        // is 4. At hour 22 the current slot is 5, so next wraps to 0.
        int hour = DateTime.Now.Hour, next = hour / 4 + 1 == 6 ? 0 : hour / 4 + 1;
        for (int i = 0; i < 6; i++)
        {
            var row = rows.GetChild(i).GetComponent<HourlyTimeItem>();
            // Rows up to the current slot are highlighted (hour >= i*4 means i <= hour/4), unless
            // next has wrapped to 0; then no row is highlighted. At hour 13, rows 0 to 3 are
            // highlighted.
            Assert.Equal(next != 0 && hour >= i * 4 ? row.highlightColor : row.normalColor, row.titleText.color);
            // Only the next slot's row has a Cursor child.
            Assert.Equal(i == next, row.transform.Find("Cursor") != null);
        }
        GameRun.Tap(Root + "MainForm(Clone)/Hourly/Close");
        Assert.False(Open("MainForm/Hourly"));
    }

    [Fact]
    public void ScratchCashDoubledByVideoThenListWithoutTheCard()
    {
        using var game = new GameRun();
        OpenFirstCard();
        // The card's id is read while it is still in the list, so its removal can be checked at
        // the end.
        int id = (int)State(game)["fuka"]["cards"][0]["id"];
        GameRun.Tap(Card + "/Close");
        Assert.True(Open("ScratchCardPanel"));   // refused while the reward is pending, with a message
        Assert.Contains("Voiu5a6M6L+Z5byg5Y2h5Zib77yM546w6YeR5aWW5Yqx562J552A5L2g5Zyo5ZOmfg==", GameRun.Screen());

        // Unity's log is captured only during the one drag, and the handler is removed at once so
        // it does not outlive the step.
        var logs = new List<string>();
        Action<string, string, LogType> log = (text, _, _) => logs.Add(text);
        Application.logMessageReceived += log;
        Engine.Drag(Card + "/Cover", new Vector2(50, 0));
        Application.logMessageReceived -= log;
        Assert.Contains(logs, l => l.EndsWith(nameof(ButtonSound.enter)));   // the scratch loop while the finger moves
        // One stroke does not uncover enough of the card to show the overlay.
        Assert.False(Open("ScratchCardPanel/Overlay"));
        Scratch();
        Assert.True(Open("KjForm"));
        Assert.Equal("200", Find<Text>("KjForm(Clone)/Money").text);

        // The two-second wait covers the video. The 200 gold prize is then shown, and credited, as
        // 400.
        GameRun.Tap(Root + "KjForm(Clone)/Double", 2);
        Assert.True(Open("RedpackClaimPanel"));
        Assert.Equal("400", Find<Text>("RedpackClaimPanel(Clone)/Money").text);
        Assert.Equal(400, (int)State(game)["user"]["gold"]);
        GameRun.Tap(Root + "RedpackClaimPanel(Clone)/Close", 1);
        Assert.False(Open("ScratchCardPanel"));
        Assert.True(Open("MainForm"));
        // The claimed card leaves the list, which shows one card fewer.
        Assert.Equal(5, Cards());
        Assert.DoesNotContain(State(game)["fuka"]["cards"], c => (int)c["id"] == id);
    }

    // Cash with the day's videos used up, copper closed and doubled, a red packet; the claim mode each sends.
    // The kind of prize comes with the list, so the server's next prize is set before the list reloads.
    [Fact]
    public void EachPrizeOpensItsPanelAndClaimsWithItsMode()
    {
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        // Today's date, with five gold doubles already used, means no doubling is offered and the
        // prize goes straight to the claim panel.
        using var game = new GameRun("{\"day\":\"" + today + "\",\"user\":{\"today_gold_double_count\":5}}");
        // This local coin total is the baseline for the copper prizes added in the loop.
        double coin = MainManager.DataMgr.GetLocalStorage().coin;

        OpenFirstCard();
        Scratch();
        Assert.False(Open("KjForm"));
        Assert.Equal("200", Find<Text>("RedpackClaimPanel(Clone)/Money").text);   // mode 0
        Assert.Equal(200, (int)State(game)["user"]["gold"]);
        // The prize is set before closing because closing reloads the list, which carries the next
        // prize's kind.
        game.SetState("{\"fuka\":{\"prize\":1}}");
        GameRun.Tap(Root + "RedpackClaimPanel(Clone)/Close", 1);

        foreach (string button in new[] { "Close", "Double" })
        {
            GameRun.Tap(List + "/RedpackCardItem(Clone)/Open");
            Scratch();
            Assert.True(Open("KjFormThree"));
            GameRun.Tap(Root + "KjFormThree(Clone)/" + button, 2);
            Assert.True(Open("RedpackResultPanel"));
            // The += runs before the comparison. Close adds 500 and Double adds 1000, so a start
            // of c becomes c+500 and then c+1500.
            Assert.Equal(coin += button == "Double" ? 1000 : 500, MainManager.DataMgr.GetLocalStorage().coin);
            // After Close the next prize stays copper, for the Double pass. After Double it
            // becomes 2, the red packet.
            game.SetState("{\"fuka\":{\"prize\":" + (button == "Close" ? 1 : 2) + "}}");
            GameRun.Tap(Root + "RedpackResultPanel(Clone)/Open", 1);
            Assert.False(Open("ScratchCardPanel"));
        }

        double money = (double)State(game)["user"]["money"];
        float cardMoney = (float)State(game)["fuka"]["cards"][0]["money"];
        GameRun.Tap(List + "/RedpackCardItem(Clone)/Open");
        Scratch();
        Assert.True(Open("RedpackOpenPanel"));
        GameRun.Tap(Root + "RedpackOpenPanel(Clone)/Close", 1);
        Assert.False(Open("RedpackOpenPanel"));
        // Three decimal places are allowed because the card's float money is added to a double.
        Assert.Equal(money + cardMoney, (double)State(game)["user"]["money"], 3);
        // Four cards were claimed in this test, leaving two, and no card with an id up to 4
        // remains.
        Assert.Equal(2, Cards());
        Assert.DoesNotContain(State(game)["fuka"]["cards"], c => (int)c["id"] <= 4);
    }

    // No reward video to offer: copper goes straight to the plain result; quitting with a card pending claims it.
    [Fact]
    public void WithoutVideoCopperIsPlainAndQuittingClaimsThePendingCard()
    {
        // The game is not started yet, so the ad config can be changed before launch.
        using var game = new GameRun("{\"fuka\":{\"prize\":1}}", start: false);
        var ads = (JArray)State(game)["config"]["ad_List"];
        ads[1]["refresh_time"] = 600;   // the video slot cools down ten minutes after a video
        // The whole ad_List is written back with the changed entry.
        game.SetState(new JObject { ["config"] = new JObject { ["ad_List"] = ads } }.ToString());
        game.Start();
        Assert.True(Open("LoginPanel"));
        PlayerPrefs.SetInt("fWV3YXJkQWRf" + "ad1", Utils.GetCurrentTimestampS());   // a video watched just before this launch
        double coin = MainManager.DataMgr.GetLocalStorage().coin;
        OpenFirstCard();
        Scratch();
        Assert.True(Open("RedpackResultPanel"));
        Assert.Equal(coin + 500, MainManager.DataMgr.GetLocalStorage().coin);
        // Prize 3 applies to the card opened next, which is left pending on quit.
        game.SetState("{\"fuka\":{\"prize\":3}}");
        GameRun.Tap(Root + "RedpackResultPanel(Clone)/Close", 1);

        GameRun.Tap(List + "/RedpackCardItem(Clone)/Open");
        // The first Escape leaves the card panel and the second asks to quit. The half-second
        // waits let each press take effect.
        Engine.PressKey(KeyCode.Escape);
        GameRun.Wait(0.5f);
        Engine.PressKey(KeyCode.Escape);
        GameRun.Wait(0.5f);
        Assert.True(Engine.QuitRequested);
        // The claim on quit can finish after the request, so the state is polled for up to five
        // seconds.
        for (int i = 0; i < 50 && State(game)["fuka"]["cards"].Count() > 4; i++) Thread.Sleep(100);
        Assert.Equal(4, State(game)["fuka"]["cards"].Count());   // the pending card was claimed
        Assert.Equal(200, (int)State(game)["user"]["gold"]);     // with mode 0
    }

    [Fact]
    public void RulesPageFromTheScratchPanelClosesByEitherButton()
    {
        using var game = new GameRun();
        OpenFirstCard();
        foreach (string button in new[] { "Close", "Back" })
        {
            GameRun.Tap(Card + "/Rule");
            Assert.True(Open("RulesPanel"));
            // The rules page must show the text of the Text/FukaRule resource unchanged.
            Assert.Equal(Resources.Load<TextAsset>("Text/FukaRule").text, Find<Text>("RulesPanel(Clone)/Scroll/Text").text);
            GameRun.Tap(Root + "RulesPanel(Clone)/" + button);
            Assert.False(Open("RulesPanel"));
            Assert.True(Open("ScratchCardPanel"));
        }
    }

    // Every cell holds exactly one item: the prize of the card's kind, one or two bonus items, filler in the rest.
    [Fact]
    public void CellsHoldOnePrizeOneOrTwoBonusesAndFiller()
    {
        using var game = new GameRun();
        OpenFirstCard();
        var panel = Find<ScratchCardPanel>("ScratchCardPanel(Clone)");
        var bonuses = new HashSet<int>();
        // Each tuple gives the card type, gold type, expected prize item and its expected text.
        // The red packet shows no value, hence null.
        foreach (var (type, goldType, prize, value) in new[] { (0, 0, "Gold(Clone)", "200"), (1, 1, "Cash(Clone)", "500"), (2, 0, "Redpack(Clone)", null) })
            for (int n = 0; n < 20; n++)
            {
                // A card's information is built by hand and passed to the panel, together with the
                // card id 7.
                var info = new FuKaInformation { fuka = new List<FuKaItem> { new FuKaItem { id = 7, money = 0.3f } }, type = type, gold_type = goldType, gold = 200, game_gold = 500 };
                RedPackUiManager.GetInstance().OpenPanel(PanelId.ScratchForm, info, 7);
                GameRun.Wait(0.1f);
                // Single fails if any cell has no child or more than one, which enforces one item
                // per cell.
                var items = panel.cellTransforms.Select(c => c.Cast<Transform>().Single()).ToList();
                Assert.Equal(prize, items.Single(i => i.name.StartsWith("Gold") || i.name.StartsWith("Cash") || i.name.StartsWith("Redpack")).name);
                if (value != null) Assert.Equal(value, items.Single(i => i.name == prize).GetComponentInChildren<Text>().text);
                int bonus = items.Count(i => i.name == "Bonus(Clone)");
                Assert.InRange(bonus, 1, 2);
                bonuses.Add(bonus);
                // Nine cells hold one prize, the bonuses and the filler. With two bonuses that
                // leaves six empty cells.
                Assert.Equal(9 - 1 - bonus, items.Count(i => i.name.StartsWith("Empty")));
            }
        // Bonus counts vary between opens, and over sixty opens both 1 and 2 must appear.
        Assert.Equal(new HashSet<int> { 1, 2 }, bonuses);
    }

    // One slot per refresh_interval hours from midnight; in the last slot of the day the cursor wraps to the first.
    [Fact]
    public void TimetableSlotsAndWrapAtTheEndOfTheDay()
    {
        int hour = DateTime.Now.Hour;
        foreach (int interval in new[] { 24, 1, 5 })
        {
            using var game = new GameRun("{\"fuka\":{\"refresh_interval\":" + interval + ",\"total_conut\":3}}");
            RedPackUiManager.GetInstance().OpenPanel(PanelId.MainForm);
            GameRun.Wait(1);
            GameRun.Tap(Root + "MainForm(Clone)/Time");
            var rows = Engine.Find(Root + "MainForm(Clone)/Hourly/Scroll/List").transform.Cast<Transform>().Select(t => t.GetComponent<HourlyTimeItem>()).ToList();
            // With interval 5 there are four slots, and hours 20 to 23 give current 4, so next
            // wraps to 0. Interval 24 gives one slot, where next is always 0 and nothing is
            // highlighted. Interval 1 gives 24 slots.
            int slots = 24 / interval, current = hour / interval, next = current + 1 >= slots ? 0 : current + 1;
            Assert.Equal(slots, rows.Count);
            for (int i = 0; i < slots; i++)
            {
                // Unlike the first test, this checks the colour of the value text, and it includes
                // the current slot (i <= current).
                Assert.Equal(next != 0 && i <= current ? rows[i].highlightColor : rows[i].normalColor, rows[i].valueText.color);
                Assert.Equal(i == next, rows[i].transform.Find("Cursor") != null);
            }
        }
    }

    /// <summary>
    /// Paths are relative to Root, and a missing object gives null rather than an exception.
    /// </summary>
    static T Find<T>(string path) where T : Component => GameRun.Find<T>(Root + path);
}
