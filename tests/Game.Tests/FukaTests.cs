using Newtonsoft.Json.Linq;
using Redpack;
using UnityEngine;
using UnityEngine.UI;

// Scratch cards: the card list (MainForm) as the program opens it, scratching, the prize panels, the rules page.
public class FukaTests
{
    const string Root = "pGVkUGFjaw==/Canvas_rp/root_0/";
    const string List = Root + "MainForm(Clone)/List", Card = Root + "ScratchCardPanel(Clone)";

    static JObject State(GameRun game) => JObject.Parse(game.SetState("{}"));
    static bool Open(string view) => Engine.Find(Root + view + "(Clone)")?.activeInHierarchy == true;
    static int Cards() => Engine.Find(List).transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);

    // The list as the program opens it, then the first card's scratch panel.
    static void OpenFirstCard()
    {
        RedPackUiManager.GetInstance().OpenPanel(PanelId.MainForm);
        GameRun.Wait(1);
        GameRun.Tap(List + "/RedpackCardItem(Clone)/Open");
    }

    // Strokes from the middle of the cover outwards, as a finger scratches; then the 1 s before the prize.
    static void Scratch()
    {
        foreach (var d in new[] { (50, 0), (-50, 0), (50, 50), (-50, 50), (50, -50), (-50, -50), (0, 50), (0, -50) })
            Engine.Drag(Card + "/Cover", new Vector2(d.Item1, d.Item2));
        GameRun.Wait(1.2f);
    }

    [Fact]
    public void CardListShowsMoneyImagesAndTimetable()
    {
        using var game = new GameRun("{\"fuka\":{\"refresh_interval\":4,\"total_conut\":6}}");
        RedPackUiManager.GetInstance().OpenPanel(PanelId.MainForm);
        GameRun.Wait(1);
        var cards = (JArray)State(game)["fuka"]["cards"];
        Assert.Equal(6, Cards());
        for (int i = 0; i < 6; i++)
        {
            var item = Engine.Find(List).transform.GetChild(i);
            Assert.Equal(string.Format(StringDecoder.Decode10("CL+lezB9"), (float)cards[i]["money"]), item.Find("Money").GetComponent<Text>().text);
            Assert.Equal(64, item.Find("Image").GetComponent<RawImage>().texture.width);   // the server's card image
        }

        GameRun.Tap(Root + "MainForm(Clone)/Time");
        var rows = Engine.Find(Root + "MainForm(Clone)/Hourly/Scroll/List").transform;
        Assert.Equal(6, rows.childCount);
        int hour = DateTime.Now.Hour, next = hour / 4 + 1 == 6 ? 0 : hour / 4 + 1;
        for (int i = 0; i < 6; i++)
        {
            var row = rows.GetChild(i).GetComponent<HourlyTimeItem>();
            Assert.Equal(next != 0 && hour >= i * 4 ? row.highlightColor : row.normalColor, row.titleText.color);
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
        int id = (int)State(game)["fuka"]["cards"][0]["id"];
        GameRun.Tap(Card + "/Close");
        Assert.True(Open("ScratchCardPanel"));   // refused while the reward is pending, with a message
        Assert.Contains("Voiu5a6M6L+Z5byg5Y2h5Zib77yM546w6YeR5aWW5Yqx562J552A5L2g5Zyo5ZOmfg==", GameRun.Screen());

        var logs = new List<string>();
        Application.logMessageReceived += (text, _, _) => logs.Add(text);
        Engine.Drag(Card + "/Cover", new Vector2(50, 0));
        Assert.Contains(logs, l => l.EndsWith(nameof(ButtonSound.enter)));   // the scratch loop while the finger moves
        Assert.False(Open("ScratchCardPanel/Overlay"));
        Scratch();
        Assert.True(Open("KjForm"));
        Assert.Contains("\"200\"", Engine.Dump());

        GameRun.Tap(Root + "KjForm(Clone)/Double", 2);
        Assert.True(Open("RedpackClaimPanel"));
        Assert.Equal("400", Find<Text>("RedpackClaimPanel(Clone)/Money").text);
        Assert.Equal(400, (int)State(game)["user"]["gold"]);
        GameRun.Tap(Root + "RedpackClaimPanel(Clone)/Close", 1);
        Assert.False(Open("ScratchCardPanel"));
        Assert.True(Open("MainForm"));
        Assert.Equal(5, Cards());
        Assert.DoesNotContain(State(game)["fuka"]["cards"], c => (int)c["id"] == id);
    }

    static T Find<T>(string path) where T : Component => GameRun.Find<T>(Root + path);
}
