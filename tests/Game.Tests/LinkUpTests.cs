/*
 * Drives the card-pair dialog end to end through the GameRun harness: each test seeds server state
 * as JSON, opens the panel, taps objects by path under one canvas root, advances simulated time
 * and then checks both the visible hierarchy and the server state. Cards and Match tell cards
 * apart only by which of Face or Back is active and by the face sprite's name, so the tests never
 * depend on how a level was shuffled. Server calls SetState with an empty object and parses the
 * JSON it returns, which is how the tests see the levels the game sent and the user's counters.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Redpack;
using UnityEngine;
using UnityEngine.UI;

// The card-pair game, opened as its opener would: MainManager.UIMgr.PushPanel(UIPanelType.KCLinkUpDialog).
public class LinkUpTests
{
    /// <summary>
    /// Every path is built by appending to this prefix, so it must end in a slash; P.TrimEnd('/')
    /// names the dialog object itself.
    /// </summary>
    const string P = "PlatformBridge/Canvas/KCLinkUpDialog/";

    /// <summary>
    /// The GameRun is built, with its seeded state, before the panel is pushed, so the panel reads
    /// that state when it opens; the half-second wait lets the opening finish before the first tap.
    /// </summary>
    static GameRun Open(string state = null)
    {
        var game = new GameRun(state);
        MainManager.UIMgr.PushPanel(UIPanelType.KCLinkUpDialog);
        GameRun.Wait(0.5f);
        return game;
    }

    /// <summary>
    /// A missing object gives null here, which compares false, so a card that has been removed
    /// reads the same as a hidden one.
    /// </summary>
    static bool Shown(string path) => Engine.Find(P + path)?.activeInHierarchy == true;

    // Face-down cards on the board (path, face), row by row; with up, the face-up ones.
    static List<(string path, string face)> Cards(bool up = false) =>
        (from r in Enumerable.Range(0, 6) from c in Enumerable.Range(0, 4)
         let path = $"Content/Row{r}/Card{c}/" where Shown(path + (up ? "Face" : "Back"))
         select (path, GameRun.Find<Image>(P + path + "Face").sprite.name)).ToList();

    // Matches up to `pairs` pairs of the cards dealt now, then lets them clear.
    static void Match(int pairs = 99)
    {
        // Cards that share a face sprite fall into one group and are tapped two at a time; because
        // k.Count >= 2 is checked first, pairs only counts down when a pair is actually tapped.
        // With Match(1) on two pairs, the first group uses the count (1 to 0) and the second fails
        // the test, so one pair is matched.
        foreach (var g in Cards().GroupBy(c => c.face))
            for (var k = g.ToList(); k.Count >= 2 && pairs-- > 0; k.RemoveRange(0, 2))
            {
                GameRun.Tap(P + k[0].path + "Back", 0.05f);
                // The 0.4 s wait after the second tap lets the flip finish before the next pair
                // starts, but the pair has not cleared yet; the first test shows its face still up
                // at that point.
                GameRun.Tap(P + k[1].path + "Back", 0.4f);
            }
        // The final 0.6 s lets the last matched pair clear, which is also when a cleared board
        // deals the next level.
        GameRun.Wait(0.6f);
    }

    static JObject Server(GameRun game) => JObject.Parse(game.SetState("{}"));
    /// <summary>
    /// An enabled Animator on the timer is taken as the low-time warning.
    /// </summary>
    static bool Warned() => GameRun.Find<Animator>(P + "Timer").enabled;

    [Fact]
    public void StartDealsLevelOnePairsClearMismatchesFlipBackAndClearingDealsTheNext()
    {
        using var game = Open("{\"user\":{\"user_game\":{\"level\":12}}}");
        GameRun.Tap(P + "Start");
        // The start tap spends one attempt and leaves two; the video test later buys this back up
        // to three.
        Assert.Equal(2, ModuleBootstrap.CurrentUser.remaining_challenge_times);
        Assert.False(Shown("Start"));
        var cards = Cards();
        Assert.Equal(4, cards.Count);
        Assert.True(Shown("Stages/Stage1"));

        var a = cards[0];
        // Level one holds two pairs, so a card with a different face always exists.
        var odd = cards.First(c => c.face != a.face);
        GameRun.Tap(P + a.path + "Back", 0.05f);
        GameRun.Tap(P + odd.path + "Back", 0.2f);
        Assert.True(Shown(a.path + "Face") && Shown(odd.path + "Face"));
        // After a further second the mismatched pair has turned back over.
        GameRun.Wait(1);
        Assert.True(Shown(a.path + "Back") && Shown(odd.path + "Back") && !Shown(a.path + "Face"));

        var twin = cards.First(c => c.face == a.face && c.path != a.path);
        GameRun.Tap(P + a.path + "Back", 0.05f);
        GameRun.Tap(P + twin.path + "Back", 0.4f);
        Assert.True(Shown(a.path + "Face"));
        GameRun.Wait(0.6f);
        // A matched pair has neither Face nor Back active once it clears, which is how it differs
        // from a pair that only flipped back.
        Assert.False(Shown(a.path + "Face") || Shown(a.path + "Back") || Shown(twin.path + "Face"));
        Assert.Equal(2, Cards().Count);

        // Clearing the last pair of level one deals level two: eight cards and the second stage
        // marker.
        Match();
        Assert.Equal(8, Cards().Count);
        Assert.True(Shown("Stages/Stage2") && !Shown("Stages/Stage1"));
    }

    [Fact]
    public void TimerWarnsInTheLastSecondsAndAtZeroSendsTheLevelsAndPaysTheReward()
    {
        using var game = Open();
        GameRun.Tap(P + "Start", 0.1f);
        // The 0.1 s after the start tap plus this wait make 49.6 s of play.
        GameRun.Wait(49.5f);                        // 11 s left
        Assert.False(Warned());
        GameRun.Wait(1);                            // 10 s left
        Assert.True(Warned());
        Match();                                    // level 1: 2 pairs, then 1 pair of level 2
        Match(1);
        // These ten seconds run the timer out, which ends the game without any quit tap.
        GameRun.Wait(10);

        var sent = (JArray)Server(game)["linkup"];
        // Both levels are sent, the unfinished second one included, each with the size of its
        // grid.
        Assert.Equal(new[] { 4, 8 }, sent.Select(l => (int)l["grid_count"]));
        Assert.Equal("1PA==2", (string)sent[0]["layout"]);
        Assert.Equal(0, (int)sent[1]["game_time"]);
        // Three pairs were matched and 30 is paid; the quit test pays 10 for a single pair.
        Assert.Contains("Money \"30\"", GameRun.Screen());
        Assert.Equal(30, CoinDao.Instance.GetAll());
        Assert.Equal(30, (double)Server(game)["user"]["user_game"]["currency"]);
        // Once the game has ended the start button is back and the warning animation is off.
        Assert.True(Shown("Start"));
        Assert.False(Warned());
    }

    [Fact]
    public void PropsAddTimeAndShowAPairAfterAVideoAndAVideoBuysAnAttemptBetweenGames()
    {
        using var game = Open("{\"user\":{\"user_game\":{\"level\":12}}}");
        GameRun.Tap(P + "Start");
        // The time prop plays its video and adds its time without opening the pause page.
        GameRun.Tap(P + "Delayed", 0.2f);
        Assert.Contains("Seconds \"sw==10f6eS\"", GameRun.Screen());
        Assert.False(Shown("PausePage"));

        GameRun.Tap(P + "Tips", 0.3f);
        Assert.True(Shown("Hint1") && Shown("Hint2"));
        // The hint turns up exactly one matching pair for half a second.
        var up = Cards(up: true);
        Assert.Equal(2, up.Count);
        Assert.Equal(up[0].face, up[1].face);
        GameRun.Wait(0.5f);
        Assert.False(Shown("Hint1") || Shown(up[0].path + "Face"));

        // Quitting through the close button and the confirm page sends the level with one use of
        // each prop.
        GameRun.Tap(P + "btnClose");
        GameRun.Tap(P + "QuitPage/Confirm");
        var level = Server(game)["linkup"][0];
        Assert.Equal((1, 1), ((int)level["delay_props"], (int)level["prompt_props"]));
        Assert.InRange((int)level["game_time"], 67, 70);

        // Between games the More button buys an attempt with a video: three attempts, and one of
        // the daily purchases used.
        MainManager.UIMgr.PushPanel(UIPanelType.KCLinkUpDialog);
        GameRun.Tap(P + "More");
        Assert.Equal(3, ModuleBootstrap.CurrentUser.remaining_challenge_times);
        Assert.Equal((2, 3), ((int)Server(game)["user"]["remaining_look_times"], (int)Server(game)["user"]["remaining_challenge_times"]));
    }

    [Fact]
    public void QuitAsksFirstAndOnConfirmEndsTheGameAndSendsIt_RulesPageOpensAndCloses()
    {
        using var game = Open();
        // The rule page closes from either of its two buttons.
        GameRun.Tap(P + "Rule");
        Assert.True(Shown("RulePage"));
        GameRun.Tap(P + "RulePage/Close");
        Assert.False(Shown("RulePage"));
        GameRun.Tap(P + "Rule");
        GameRun.Tap(P + "RulePage/Ok");
        Assert.False(Shown("RulePage"));

        GameRun.Tap(P + "Start");
        Match(1);
        GameRun.Tap(P + "btnClose");
        Assert.True(Shown("QuitPage"));
        // Going on from the quit page sends nothing and leaves the board as it was, two cards
        // after one matched pair.
        GameRun.Tap(P + "QuitPage/GoOn");
        Assert.False(Shown("QuitPage"));
        Assert.Empty((JArray)Server(game)["linkup"]);
        Assert.Equal(2, Cards().Count);

        GameRun.Tap(P + "btnClose");
        GameRun.Tap(P + "QuitPage/Confirm");
        // Confirming ends the game, sends the level, pays 10 for the one pair and hides the dialog
        // by setting its alpha to 0.
        Assert.Equal(0, GameRun.Find<CanvasGroup>(P.TrimEnd('/')).alpha);
        Assert.Equal("1PA==1", (string)Server(game)["linkup"][0]["layout"]);
        Assert.Contains("Money \"10\"", GameRun.Screen());

        // Between games the close button leaves at once.
        MainManager.UIMgr.PushPanel(UIPanelType.KCLinkUpDialog);
        GameRun.Tap(P + "btnClose");
        Assert.False(Shown("QuitPage"));
        Assert.Equal(0, GameRun.Find<CanvasGroup>(P.TrimEnd('/')).alpha);
    }

    [Fact]
    public void AHintWhileEveryCardIsFaceUpLeavesTheNextLevelPlayable()
    {
        using var game = Open("{\"user\":{\"user_game\":{\"level\":12}}}");
        GameRun.Tap(P + "Start");
        // Groups the two pairs of level one by face so each pair can be tapped on purpose.
        var pairs = Cards().GroupBy(c => c.face).Select(g => g.ToList()).ToList();
        GameRun.Tap(P + pairs[0][0].path + "Back", 0.05f);
        GameRun.Tap(P + pairs[0][1].path + "Back", 0.34f);   // matched, face up until it clears 0.5 s later
        GameRun.Tap(P + pairs[1][0].path + "Back", 0);
        GameRun.Tap(P + pairs[1][1].path + "Back", 0.34f);
        GameRun.Tap(P + "Tips", 1);                              // every card is up: the hint turns none
        // The one-second wait on the Tips tap lets both pairs clear, and level two is dealt face
        // down with eight cards and no card left stuck face up by the hint.
        Assert.Equal(8, Cards().Count);
        Match();
        Assert.Equal(12, Cards().Count);
    }

    [Fact]
    public void TimeRunningOutUnderTheQuitPageEndsTheGameOnce()
    {
        // A two-second game time makes the timer run out while the quit page is open.
        using var game = Open("{\"config\":{\"lianlian\":{\"game_time\":2}}}");
        GameRun.Tap(P + "Start");
        GameRun.Tap(P + "btnClose", 0);
        while (!GameRun.Screen().Contains("HS06LS0=")) Engine.Frame();   // the time runs out under the quit page
        GameRun.Tap(P + "QuitPage/Confirm");
        Assert.Equal(2, (int)Server(game)["user"]["remaining_challenge_times"]);   // one reward request
    }

    [Fact]
    public void EachLevelDealsItsLayoutFromAShuffledPoolOfPairsAndLevelSixRepeats()
    {
        // Level 20 and a 300-second game time leave room to play through seven levels.
        using var game = Open("{\"user\":{\"user_game\":{\"level\":20}},\"config\":{\"lianlian\":{\"game_time\":300}}}");
        GameRun.Tap(P + "Start");
        var rows = new[] { "2,2", "4,4", "2,4,4,2", "4,4,4,4", "2,4,4,4,4,2", "4,4,4,4,4,4", "4,4,4,4,4,4" };
        var caps = new[] { 4, 6, 8, 10, 20, 20, 20 };
        for (int lev = 0; lev < 7; lev++)
        {
            var cards = Cards();
            // The first 12 characters of a path are "Content/RowN", so this counts the cards in
            // each row, in row order.
            var perRow = cards.GroupBy(c => c.path.Substring(0, 12)).Select(g => g.Count());
            Assert.Equal(rows[lev], string.Join(",", perRow));
            // Stage markers stop at six, so the seventh level shows the sixth.
            Assert.True(Shown("Stages/Stage" + Math.Min(lev + 1, 6)));
            // The pair id is the integer that follows the first five characters of the face
            // sprite's name.
            var ids = cards.Select(c => int.Parse(c.face.Substring(5))).ToList();
            Assert.All(ids.GroupBy(i => i), g => Assert.Equal(2, g.Count()));
            Assert.All(ids, i => Assert.InRange(i, 1, caps[lev]));
            // On level six at least one of the 12 neighbouring positions (0 and 1, 2 and 3, ...)
            // holds two different faces, so the pairs are not dealt next to each other.
            if (lev == 5) Assert.Contains(Enumerable.Range(0, 12), i => ids[2 * i] != ids[2 * i + 1]);
            if (lev < 6) Match();
        }
        GameRun.Tap(P + "btnClose");
        GameRun.Tap(P + "QuitPage/Confirm");
        var sent = (JArray)Server(game)["linkup"];
        Assert.Equal(new[] { 4, 8, 12, 16, 20, 24, 24 }, sent.Select(l => (int)l["grid_count"]));
        Assert.Equal("", (string)sent[6]["layout"]);
        // Level six has 24 cards, 12 pairs; the counts in its layout string, split the way the
        // test splits it, add up to that 12.
        Assert.Equal(12, ((string)sent[5]["layout"]).Split("Tg==").Sum(e => int.Parse(e.Split("PA==")[1])));
    }

    [Fact]
    public void TimerFreezesWhileAVideoIsPending()
    {
        // The video slot cools down for 10 minutes after a video, so the second prop waits for one.
        using var game = Open("{\"config\":{\"ad_List\":[" + string.Join(",", Enumerable.Range(0, 6).Select(t =>
            $"{{\"sign\":\"ad{t}\",\"refresh_time\":{(t == 1 ? 600 : 0)},\"type\":{t}}}")) + "]}}");
        GameRun.Tap(P + "Start");
        // The first video puts the video slot into its cool-down, so the hint prop that follows
        // waits for a video.
        GameRun.Tap(P + "Delayed", 1);
        GameRun.Tap(P + "Tips", 30);
        Assert.False(Shown("Hint1"));
        GameRun.Tap(P + "btnClose");
        GameRun.Tap(P + "QuitPage/Confirm");
        // Thirty seconds pass while the video is pending, yet the time sent stays in the same
        // range as in the props test, so the timer did not run during that wait.
        Assert.InRange((int)Server(game)["linkup"][0]["game_time"], 67, 70);
    }

    [Fact]
    public void PropsAttemptsAndVideoAttemptsStopAtTheirLimits()
    {
        using var game = Open("{\"user\":{\"remaining_challenge_times\":1},\"day\":\"" + DateTime.Now.ToString("yyyy-MM-dd") + "\"}");
        GameRun.Tap(P + "Start");
        GameRun.Tap(P + "More");
        Assert.Contains("ia+35YWI5a6M5oiQ5oyR5oiYIQ==", GameRun.Screen());
        // With no videos available the three time-prop taps end at the limit message, and likewise
        // the three hint-prop taps below.
        for (int i = 0; i < 3; i++) GameRun.Tap(P + "Delayed");
        Assert.Contains("cru25pe25qyh5pWwezB95qyh5bey55So5a6M77yB", GameRun.Screen());
        for (int i = 0; i < 3; i++) GameRun.Tap(P + "Tips");
        Assert.Contains("xY+Q56S65qyh5pWwezB95qyh5bey55So5a6M77yB", GameRun.Screen());
        GameRun.Tap(P + "btnClose");
        GameRun.Tap(P + "QuitPage/Confirm");
        var level = Server(game)["linkup"][0];
        // None of the six prop taps was counted against the level.
        Assert.Equal((0, 0), ((int)level["delay_props"], (int)level["prompt_props"]));
        Assert.InRange((int)level["game_time"], 74, 80);

        MainManager.UIMgr.PushPanel(UIPanelType.KCLinkUpDialog);
        // No attempts are left, so Start shows its message and the start button stays up.
        GameRun.Tap(P + "Start");
        Assert.Contains("oomp5L2Z5oyR5oiY5qyh5pWw5LiN6Laz77yB", GameRun.Screen());
        Assert.True(Shown("Start"));
        // Three video purchases raise attempts from 0 to 3 and the day's purchases from 3 to 0;
        // the fourth tap is refused.
        for (int i = 0; i < 4; i++) GameRun.Tap(P + "More");
        Assert.Contains("h6+P5pel6LSt5Lmw5qyh5pWwezB95bey55So5a6M77yB", GameRun.Screen());
        Assert.Equal((0, 3), ((int)Server(game)["user"]["remaining_look_times"], (int)Server(game)["user"]["remaining_challenge_times"]));
        Assert.Equal(3, ModuleBootstrap.CurrentUser.remaining_challenge_times);
    }
}
