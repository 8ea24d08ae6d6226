/*
 * Runs a timed card-matching game inside a UI panel. StartGame spends a challenge. PrepareLayout
 * then activates a grid of cards for the current level and deals shuffled pairs of food ids onto
 * it. OnPointFCItem and CheckPairs flip two picks and either clear them or turn them back. When
 * the grid is empty, GamePass records the round and deals the next, larger level; when CountDown
 * reaches zero or a quit is confirmed, GameOver records the last round and GetReward posts every
 * round, and its reply handler calls Init to reset the panel. The delay and hint props each need a
 * rewarded ad: the timer pauses meanwhile, and the pause page's continue button sends the
 * notification that applies the prop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using OPS.Obfuscator.Attribute;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using DG.Tweening;
using Redpack;

public class KCLinkUpDialog : BasePanel
{
    /// <summary>
    /// Notification id that PointDelayed and PointTips register their handlers under and that
    /// PointContinue sends, so all three must use the same value.
    /// </summary>
    private const int VideoRewardEventId = 10012;

    public Transform contentTransform;
    /// <summary>
    /// Cards still on the board in the current round; matched cards are removed from it, and an
    /// empty list means the round is cleared.
    /// </summary>
    public List<FCItemClass> allKCItem = new List<FCItemClass>();
    /// <summary>
    /// Food ids dealt to the cards: each chosen id is added twice, the list is shuffled, and entry
    /// i goes to allKCItem[i].
    /// </summary>
    public List<int> FCTypeIdPool = null;
    /// <summary>
    /// Per round, maps a matched food id to the number of pairs of it cleared;
    /// RecordUpDuiDuiPengData turns it into text and empties it.
    /// </summary>
    public Dictionary<int, int> layout = new Dictionary<int, int>();
    public Button Button_start;
    public Button Button_more;
    public Button Button_Delayed;
    public Button Button_Tips;
    public Text Text_GameRestTime;
    public Text Text_GameRestChange;
    public Text Text_DelayedTime;
    public Animator FX_KaoChuan_llk_timer;
    public GameObject QuitPage;
    public Button Button_QuitConfirm;//退出确认
    public Button Button_QuitGoOn;//退出继续
    public GameObject[] FX_KaoChuan_llk_stages;
    public GameObject FX_KaoChuan_llk_plus5s;
    public GameObject FX_KaoChuan_llk_tishi1;
    public GameObject FX_KaoChuan_llk_tishi2;
    public GameObject FX_KaoChuan_llk_Left;
    public GameObject FX_KaoChuan_llk_Right;
    public GameObject FX_KaoChuan_llk_line;
    public GameObject FX_KaoChuan_llk_coins;
    public GameObject RulePage;
    public Button Button_ShowRule;
    public Button Button_HideRule1;
    public Button Button_HideRule2;
    public GameObject PausePage;
    public Button Button_pause;
    /// <summary>
    /// The enum value is the level's card count, from which the pair count and the stage effect
    /// index are derived.
    /// </summary>
    public LevelType currentLev = LevelType.Lev1;
    /// <summary>
    /// Highest food id a level may deal, read from config per level in PrepareLayout.
    /// </summary>
    private int maxFoodLev = 7;
    private int look_times = 3;
    private int game_time = 90;
    /// <summary>
    /// Seconds left in the running game; CountDown lowers it and the delay prop raises it.
    /// </summary>
    private int currentOverTime = 0;
    private int delay_time = 5;
    private int delay_props = 3; //延时道具
    /// <summary>
    /// Delay props left in the current game, reset from delay_props in StartGame and recorded with
    /// each round.
    /// </summary>
    private int currentDelay_props = 0;
    private int prompt_props = 3; //提示道具
    private int currentPrompt_props = 0;
    private int _lineNumber = 2; //行数
    private int _columnNumber = 2; //列数
    /// <summary>
    /// One entry per finished round of the current game, cleared in StartGame and uploaded as a
    /// whole by GetReward.
    /// </summary>
    List<UpDuiDuiPengData> upDuiDuiPengDatas = new List<UpDuiDuiPengData>();//每次保存完成的数据
    //用于战局检查匹配
    FCItemClass firstItem = null;
    FCItemClass secondItem = null;

    /// <summary>
    /// Pairs in the round, set to half the level's card count.
    /// </summary>
    private int pairsNumber = 12;//消失对数
    /// <summary>
    /// Gate for card taps, dropped while a second pick or a hint card is turning.
    /// </summary>
    bool canPoint = false;
    /// <summary>
    /// True between games; it starts true so the start button works, and while true CountDown exits
    /// and CheckPairs and CheckGamePass do nothing.
    /// </summary>
    bool isOver = true;
    /// <summary>
    /// While true, CountDown keeps waiting but doesn't lower the time; set while a prop ad runs.
    /// </summary>
    bool isPause;
    /// <summary>
    /// Set when the reward ad finished, so PointContinue knows to send the prop notification.
    /// </summary>
    bool isVideoPlayOK;

    /// <summary>
    /// The back button behaves like quit: it closes the panel between games and asks for
    /// confirmation during one.
    /// </summary>
    public override void BackButtonClick(GameObject obj)
    {
        PointQuit(obj);
    }

    /// <summary>
    /// Shows the panel and resets it through Init on every entry.
    /// </summary>
    public override void OnEnter(params object[] args)
    {
        if (canvasGroup == null)
        {
            canvasGroup = transform.GetOrAddComponent<CanvasGroup>();
        }
        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = true;
        Init();
    }

    /// <summary>
    /// Exit and pause only hide the panel and stop it taking input; resume undoes that, and no game
    /// state is touched.
    /// </summary>
    public override void OnExit()
    {
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
    }

    public override void OnPause()
    {
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
    }

    public override void OnResume()
    {
        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = true;
    }
    /// <summary>
    /// Reloads the game settings from config, wires the buttons and returns the panel to its idle
    /// state between games; it is also called after every reward reply.
    /// </summary>
    public void Init()
    {
        game_time = ModuleBootstrap.Config.lianlian.game_time;
        delay_time = ModuleBootstrap.Config.lianlian.delay_time;
        delay_props = ModuleBootstrap.Config.lianlian.delay_props;
        prompt_props = ModuleBootstrap.Config.lianlian.prompt_props;
        look_times = ModuleBootstrap.Config.lianlian.look_times;
        //初始化赛盘
        Utils.AddClickEvent(Button_start.gameObject, this.StartGame, ESoundEffectType.Coin_Output);
        Utils.AddClickEvent(Button_more.gameObject, this.PointMore, ESoundEffectType.Coin_Output);
        Utils.AddClickEvent(Button_Delayed.gameObject, this.PointDelayed, ESoundEffectType.Coin_Output);
        Utils.AddClickEvent(Button_Tips.gameObject, this.PointTips, ESoundEffectType.Coin_Output);
        Utils.AddClickEvent(Button_QuitConfirm.gameObject, this.PointQuit_Confirm, ESoundEffectType.Coin_Output);
        Utils.AddClickEvent(Button_QuitGoOn.gameObject, this.PointQuit_GoOn, ESoundEffectType.Coin_Output);
        Utils.AddClickEvent(Button_ShowRule.gameObject, this.PointRule, ESoundEffectType.Coin_Output);
        Utils.AddClickEvent(Button_HideRule1.gameObject, this.PointHideRule, ESoundEffectType.Coin_Output);
        Utils.AddClickEvent(Button_HideRule2.gameObject, this.PointHideRule, ESoundEffectType.Coin_Output);
        Utils.AddClickEvent(Button_pause.gameObject, this.PointContinue, ESoundEffectType.Coin_Output);
        QuitPage.gameObject.SetActive(false);
        RulePage.gameObject.SetActive(false);
        // Hides every row and card and binds each card to this panel, so no card shows until
        // PrepareLayout activates a level's subset.
        for (int i = 0; i < contentTransform.childCount; i++)
        {
            contentTransform.GetChild(i).gameObject.SetActive(false);
            for (int j = 0; j < contentTransform.GetChild(i).childCount; j++)
            {
                contentTransform.GetChild(i).GetChild(j).gameObject.SetActive(false);
                contentTransform.GetChild(i).GetChild(j).GetComponent<FCItemClass>().Init(this);
            }
        }
        // With isOver true, StartGame can begin a game and PointMore can fetch an extra challenge.
        isOver = true;

        Text_GameRestTime.text = StringDecoder.bieb("YS06LS0=");
        Text_GameRestChange.text = string.Format(StringDecoder.bieb("qoyR5oiY5qyh5pWwOiB7MH3mrKE="), ModuleBootstrap.CurrentUser.remaining_challenge_times);
        Text_DelayedTime.text = delay_time + StringDecoder.bieb("Pw==");
        isPause = false;
        isVideoPlayOK = false;
        // Resets the timer warning look that CountDown turns on in the last ten seconds.
        FX_KaoChuan_llk_timer.enabled = false;
        FX_KaoChuan_llk_timer.GetComponent<Image>().color = Color.white;
        FX_KaoChuan_llk_timer.transform.localScale = Vector3.one;
        // HideAllEffects also starts the coin effect, so the coin object is hidden right after,
        // and its HideCoin coroutine hides it again half a second later.
        HideAllEffects();
        FX_KaoChuan_llk_plus5s.SetActive(false);
        FX_KaoChuan_llk_coins.SetActive(false);
        Button_start.gameObject.SetActive(true);
    }

    /// <summary>
    /// Sets up one round: it picks the grid size and reward cap for the level, activates that many
    /// cards, and deals shuffled pairs of food ids onto them.
    /// </summary>
    private void PrepareLayout(LevelType type)
    {
        currentLev = type;
        for (int i = 0; i < FX_KaoChuan_llk_stages.Length; i++)
        {
            FX_KaoChuan_llk_stages[i].SetActive(false);
        }
        // The stage index is card count / 4 - 1: Lev1 gives 4/4-1 = 0 and Lev6 gives 24/4-1 = 5,
        // so the array needs at least six entries.
        FX_KaoChuan_llk_stages[(int)currentLev / 4 - 1 ].SetActive(true);
        AudioManager.Instance.PlayEffect(ButtonSound.levelStart);
        // Delay before the level-start sound is replaced by the ready sound; it is shorter for
        // later levels.
        float introSeconds;
        switch (type)
        {
            case LevelType.Lev1://4
                _lineNumber = 2;
                _columnNumber = 2;
                maxFoodLev = ModuleBootstrap.Config.lianlian.max_reward_1;
                introSeconds = 3f;
                break;
            case LevelType.Lev2://8
                _lineNumber = 2;
                _columnNumber = 4;
                maxFoodLev = ModuleBootstrap.Config.lianlian.max_reward_2;
                introSeconds = 2.6f;
                break;
            case LevelType.Lev3://12
                _lineNumber = 4;
                _columnNumber = 2;
                maxFoodLev = ModuleBootstrap.Config.lianlian.max_reward_3;
                introSeconds = 2.38f;
                break;
            case LevelType.Lev4://16
                _lineNumber = 4;
                _columnNumber = 4;
                maxFoodLev = ModuleBootstrap.Config.lianlian.max_reward_4;
                introSeconds = 2.11f;
                break;
            case LevelType.Lev5://20
                _lineNumber = 6;
                _columnNumber = 2;
                maxFoodLev = ModuleBootstrap.Config.lianlian.max_reward_5;
                introSeconds = 1.85f;
                break;
            case LevelType.Lev6://24
                _lineNumber = 6;
                _columnNumber = 4;
                maxFoodLev = ModuleBootstrap.Config.lianlian.max_reward_6;
                introSeconds = 1.25f;
                break;
            default:
                _lineNumber = 2;
                _columnNumber = 2;
                maxFoodLev = ModuleBootstrap.Config.lianlian.max_reward_1;
                introSeconds = 1.25f;
                break;
        }
        StartCoroutine(PlayPrepareOverAudio(introSeconds));
        allKCItem = new List<FCItemClass>();
        // Rows below _lineNumber are shown; of those, the first and last row show only the first
        // _columnNumber cards while middle rows show every child card. Lev1 gives rows 0 and 1
        // with two cards each, four cards in all. The active card count must not exceed the
        // level's card count, since the id pool has exactly that many entries.
        for (int i = 0; i < contentTransform.childCount; i++)
        {
            if (i < _lineNumber)
            {
                contentTransform.GetChild(i).gameObject.SetActive(true);
                for (int j = 0; j < contentTransform.GetChild(i).childCount; j++)
                {
                    if (i == 0 || i == _lineNumber -1)
                    {
                        if (j < _columnNumber)
                        {
                            var item = contentTransform.GetChild(i).GetChild(j).GetComponent<FCItemClass>();
                            item.Init(this);
                            allKCItem.Add(item);
                            contentTransform.GetChild(i).GetChild(j).gameObject.SetActive(true);
                        }
                        else
                        {
                            contentTransform.GetChild(i).GetChild(j).gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        var item = contentTransform.GetChild(i).GetChild(j).GetComponent<FCItemClass>();
                        item.Init(this);
                        allKCItem.Add(item);
                        contentTransform.GetChild(i).GetChild(j).gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                contentTransform.GetChild(i).gameObject.SetActive(false);
            }
        }
        // Lev3: 12/2 = 6 pairs, so 12 ids are dealt.
        pairsNumber = (int)currentLev / 2;
        FCTypeIdPool = new List<int>();
        // Ids range from 1 to the player's unlock id, capped by the level's configured reward for
        // the first four levels (card counts up to 16); Lev5 and Lev6 use the unlock id uncapped.
        int max = MainManager.DataMgr.GetUnlockID();
        if ((int)currentLev <= 16)
        {
            max = Mathf.Min(max, maxFoodLev);
        }
        // Ids are distinct where possible; if the level needs more pairs than there are ids,
        // GetIntInList repeats some, giving two or more pairs of one food.
        List<int> random = GetIntInList(pairsNumber, max);
        layout.Clear();
        // Each id is added twice, so every id in the pool appears an even number of times and
        // every card can be matched.
        for (int i = 0; i < pairsNumber; i++)
        {
            FCTypeIdPool.Add(random[i]);
            FCTypeIdPool.Add(random[i]);
        }
        // Shuffling and then dealing by index spreads the pairs across the grid.
        Shuffle(ref FCTypeIdPool);
        for (int i = 0; i < allKCItem.Count; i++)
        {
            int pairId = FCTypeIdPool[i];
            allKCItem[i].SetKCSprite(pairId);
        }
        // Clears any pick left over from the previous round.
        firstItem = null;
        secondItem = null;
    }

    /// <summary>
    /// Waits out the level intro, then stops the current effect sound and plays the ready sound.
    /// </summary>
    IEnumerator PlayPrepareOverAudio(float introSeconds)
    {
        yield return new WaitForSeconds(introSeconds);
        AudioManager.Instance.StopEffect();
        AudioManager.Instance.PlayEffect(ButtonSound.prepareOver);
    }

    /// <summary>
    /// Spends one challenge locally and resets the props, the round records and the timer, always
    /// starting from Lev1; during a game it only shows a message.
    /// </summary>
    public void StartGame(GameObject obj)
    {
        if (isOver)
        {
            if (ModuleBootstrap.CurrentUser.remaining_challenge_times <= 0)
            {
                RedPackUiManager.GetInstance().ShowMessage(StringDecoder.biec("oomp5L2Z5oyR5oiY5qyh5pWw5LiN6Laz77yB"));
                return;
            }

            /// 记录道具状态
            currentDelay_props = delay_props;
            currentPrompt_props = prompt_props;

            // Fresh match counts and an empty round list keep the previous game's data out of this
            // game's upload.
            layout = new Dictionary<int, int>();
            upDuiDuiPengDatas.Clear();
            ModuleBootstrap.CurrentUser.remaining_challenge_times--;
            Text_GameRestChange.text = string.Format(StringDecoder.biec("oYyR5oiY5qyh5pWwOiB7MH3mrKE="), ModuleBootstrap.CurrentUser.remaining_challenge_times);
            canPoint = true;
            isOver = false;
            currentOverTime = game_time;
            Text_GameRestTime.text = ModuleBootstrap.FormatDuration(currentOverTime);
            PrepareLayout(LevelType.Lev1);
            FX_KaoChuan_llk_timer.enabled = false;
            FX_KaoChuan_llk_timer.GetComponent<Image>().color = Color.white;
            FX_KaoChuan_llk_timer.transform.localScale = Vector3.one;
            Button_start.gameObject.SetActive(false);
            // CountDown runs until isOver turns true.
            StartCoroutine(CountDown());
        }
        else
        {
            RedPackUiManager.GetInstance().ShowMessage(StringDecoder.biec("r6+35YWI5a6M5oiQ5oyR5oiYIQ=="));
        }
    }
    #region 游戏结束计时器停止时调用
    /// <summary>
    /// 游戏结束计时器停止时调用
    /// </summary>
    public void GameOver()
    {
        // Ends the game from the timer or a confirmed quit: it stops taps and the timer loop,
        // records the unfinished round with the pairs cleared so far, and requests the reward for
        // all rounds.
        isOver = true;
        canPoint = false;
        FX_KaoChuan_llk_timer.enabled = false;
        FX_KaoChuan_llk_timer.GetComponent<Image>().color = Color.white;
        FX_KaoChuan_llk_timer.transform.localScale = Vector3.one;
        Text_GameRestTime.text = StringDecoder.bied("HS06LS0=");
        // The partial round must be recorded before GetReward serializes the list.
        RecordUpDuiDuiPengData();
        GetReward();

    }

    /// <summary>
    /// 通关本轮游戏时调用
    /// </summary>
    public void GamePass()
    {
        // Recording must happen before currentLev advances, since the record takes grid_count from
        // it. Lev6 has no next level, so after it the Lev6 layout is dealt again until the time
        // runs out.
        RecordUpDuiDuiPengData();
        switch (currentLev)
        {
            case LevelType.Lev1:
                currentLev = LevelType.Lev2;
                break;
            case LevelType.Lev2:
                currentLev = LevelType.Lev3;
                break;
            case LevelType.Lev3:
                currentLev = LevelType.Lev4;
                break;
            case LevelType.Lev4:
                currentLev = LevelType.Lev5;
                break;
            case LevelType.Lev5:
                currentLev = LevelType.Lev6;
                break;
            case LevelType.Lev6:
                break;
        }
        PrepareLayout(currentLev);
        Debug.Log(StringDecoder.biee("A7i45oiP5a6M5oiQ77yM6L+b5YWl5LiL5LiA5YWz77yB"));
    }

    /// <summary>
    /// 记录对对碰每轮数据
    /// </summary>
    private void RecordUpDuiDuiPengData()
    {
        // Builds the layout text as one key-separator-count entry per food id, joined by a second
        // separator with none after the last; an empty layout gives an empty string.
        var list = new List<string>();
        string str = "";
        foreach (var item in layout)
        {
            list.Add(item.Key + StringDecoder.bief("PA==") + item.Value);
        }

        for (int i = 0; i < list.Count; i++)
        {
            if (i == list.Count - 1)
            {
                str += list[i];
            }
            else
            {
                str += list[i] + StringDecoder.bief("Tg==");
            }
        }

        UpDuiDuiPengData data = new UpDuiDuiPengData();

        data.layout = str;
        // Time left when the round ended, not time spent.
        data.game_time = currentOverTime;
        // Props still unused in this game when the round ended.
        data.delay_props = currentDelay_props;
        data.prompt_props = currentPrompt_props;
        // The level's card count, from 4 for Lev1 up to 24 for Lev6.
        data.grid_count = (int)currentLev;
        upDuiDuiPengDatas.Add(data);

        // Emptied so the next round's counts start at zero.
        layout.Clear();
    }
    /// <summary>
    /// One round's record; GetReward serializes the list of these with the field names as JSON
    /// keys.
    /// </summary>
    public class UpDuiDuiPengData
    {
        public string layout;
        public int game_time;
        public int delay_props;
        public int prompt_props;
        public int grid_count;
    }
    #endregion
    /// <summary>
    /// Between games this closes the panel. During a game it opens the confirm page and stops the
    /// music, but the timer keeps running because isPause is untouched.
    /// </summary>
    public void PointQuit(GameObject obj)
    {
        if (isOver)
        {
            MainManager.UIMgr.PopPanel();
        }
        else
        {
            QuitPage.gameObject.SetActive(true);
            AudioManager.Instance.StopMusic();
        }
    }
    public void PointQuit_Confirm(GameObject obj)
    {
        // Quitting mid-game still ends the game and uploads its results before the panel closes,
        // unless the time ran out while the quit page was open and the game has ended already.
        if (!isOver)
        {
            GameOver();
        }
        MainManager.UIMgr.PopPanel();
    }
    /// <summary>
    /// Only hides the page; the timer was never paused.
    /// </summary>
    public void PointQuit_GoOn(GameObject obj)
    {
        QuitPage.gameObject.SetActive(false);
    }
    /// <summary>
    /// The rule page only overlays the board; the timer keeps running.
    /// </summary>
    public void PointRule(GameObject obj)
    {
        RulePage.gameObject.SetActive(true);
    }
    public void PointHideRule(GameObject obj)
    {
        RulePage.gameObject.SetActive(false);
    }

    #region 商品被点击
    /// <summary>
    /// Tap handler called by the cards. It does nothing unless a game runs and taps are allowed,
    /// and face-up cards are ignored. The first tap flips and waits; the second flips, blocks taps,
    /// and calls CheckPairs once its flip ends.
    /// </summary>
    public void OnPointFCItem(FCItemClass item)
    {
        if (canPoint && !isOver)
        {
            if ((!item.isUp))
            {
                if ((firstItem == null))
                {
                    firstItem = item;
                    item.TurnAround(true, null);
                }
                else if ((secondItem == null))
                {
                    secondItem = item;
                    item.TurnAround(true, delegate { CheckPairs(); });
                    canPoint = false;
                }
                else
                {
                    // Reached when a tap comes while a mismatched second card is still turning
                    // back and secondItem is still set; the tap is only logged.
                    Debug.LogError(StringDecoder.bieg("2r+754mM5Ye66ZSZ77yB77yB77yB"));
                }
            }
        }
    }

    #region 点击检查
    private void CheckPairs()
    {
        // If time ran out during the flip, both picks stay face up and nothing is counted.
        if (isOver)
        {
            return;
        }
        //物品匹配
        if (firstItem.foodId == secondItem.foodId)
        {
            // Counts the matched food id for the round record; a level with repeated ids can count
            // 2 for one id.
            if (layout.ContainsKey(firstItem.foodId))
            {
                layout[firstItem.foodId]++;
            }
            else
            {
                layout.Add(firstItem.foodId,1);
            }
            AudioManager.Instance.PlayEffect(ButtonSound.pairMatched);
            ShowLineEffects(firstItem, secondItem);
            // Clearing waits half a second so the line effect can show; the picks are reset at
            // once, so the next pair can be picked meanwhile.
            StartCoroutine(WaitToClearUp(firstItem, secondItem));

            secondItem = null;
            firstItem = null;

            canPoint = true;
        }
        //物品不匹配
        else
        {
            // The first card turns back, and only when that finishes does the second turn back and
            // secondItem clear; firstItem is cleared at once.
            firstItem.TurnAround(false, delegate { secondItem.TurnAround(false, delegate { }); secondItem = null; });
            firstItem = null;
            canPoint = true;
        }
    }

    /// <summary>
    /// After the delay, removes both cards from the board list, clears them, hides the line effects
    /// and checks for an empty board.
    /// </summary>
    IEnumerator WaitToClearUp(FCItemClass firstCard, FCItemClass secondCard)
    {
        yield return new WaitForSeconds(0.5f);
        allKCItem.Remove(firstCard);
        allKCItem.Remove(secondCard);
        firstCard.ClearUpImmediately();
        secondCard.ClearUpImmediately();
        HideAllEffects();
        CheckGamePass();
    }

    private void CheckGamePass()
    {
        // Skips once the game has ended, so a pair clearing after time-out doesn't deal a new
        // level.
        if (isOver)
        {
            return;
        }
        if (allKCItem == null || allKCItem.Count == 0)
        {
            GamePass();
        }
    }
    #endregion
    #endregion
    #region 计时器
    /// <summary>
    /// Ticks once a second; paused seconds are skipped, not lost. Above 10 seconds the timer
    /// animation is off and any warning music is stopped; at 10 or less the animation runs and the
    /// warning loop starts once, on the tick that finds the animator off. Example: a tick from 11
    /// lowers the time to 10 and turns the warning on. At 0, GameOver sets isOver and the loop ends
    /// after its next wait.
    /// </summary>
    IEnumerator CountDown()
    {
        while (!isOver)
        {
            yield return new WaitForSeconds(1f);
            if (!isPause)
            {
                currentOverTime -= 1;
                if (currentOverTime > 10)
                {
                    if (FX_KaoChuan_llk_timer.enabled)
                    {
                        AudioManager.Instance.StopMusic();
                    }
                    FX_KaoChuan_llk_timer.enabled = false;
                    FX_KaoChuan_llk_timer.GetComponent<Image>().color = Color.white;
                    FX_KaoChuan_llk_timer.transform.localScale = Vector3.one;
                }
                else
                {
                    if (!FX_KaoChuan_llk_timer.enabled)
                    {
                        AudioManager.Instance.PlayMusic(ButtonSound.timeWarning, true);
                    }
                    FX_KaoChuan_llk_timer.enabled = true;
                }
                Text_GameRestTime.text = ModuleBootstrap.FormatDuration(currentOverTime);
                if (currentOverTime <= 0)
                {
                    GameOver();
                }
            }
        }
    }
    #endregion
    #region 随即生成FC类型

    //洗牌：生成一个介于 0~cards.Count 之间的随机数，然后交换这两个数的值，仍作为索引
    private List<int> Shuffle(ref List<int> cards)
    {
        // Swaps each index with one chosen from the whole list, in place; the returned list is the
        // object passed in, so callers can ignore the return value.
        for (int i = 0; i < cards.Count; i++)
        {
            int temp = cards[i];
            int randomIndex = UnityEngine.Random.Range(0, cards.Count);
            //交换两个数的值
            cards[i] = cards[randomIndex];
            cards[randomIndex] = temp;
        }
        return cards;
    }

    /// <summary>
    /// Returns need ids from 1 to max: the first max are distinct, taken from a shuffled 1..max,
    /// and any beyond that are random picks that may repeat. Example: need 6 with max 4 gives four
    /// distinct ids, then two random ones in 1..4.
    /// </summary>
    private List<int> GetIntInList(int need, int max)
    {
        List<int> allints = new List<int>();
        for (int i = 1; i <= max; i++)
        {
            allints.Add(i);
        }

        Shuffle(ref allints);

        List<int> results = new List<int>();
        for (int i = 0; i < need; i++)
        {
            if (i >= max)
            {
                // The upper bound is max+1 because the int overload of Random.Range excludes its
                // maximum.
                results.Add(UnityEngine.Random.Range(1, max+1));
            }
            else
            {
                results.Add(allints[i]);
            }
        }
        return results;
    }
    #endregion

    #region 界面特效
    /// <summary>
    /// Places the two end markers and the line's two end children on the matched cards and shows
    /// them; HideAllEffects undoes this.
    /// </summary>
    private void ShowLineEffects(FCItemClass firstCard, FCItemClass secondCard)
    {
        FX_KaoChuan_llk_Left.transform.position = firstCard.transform.position;
        FX_KaoChuan_llk_Left.gameObject.SetActive(true);
        FX_KaoChuan_llk_Right.transform.position = secondCard.transform.position;
        FX_KaoChuan_llk_Right.gameObject.SetActive(true);

        FX_KaoChuan_llk_line.transform.GetChild(0).transform.position = firstCard.transform.position;
        FX_KaoChuan_llk_line.transform.GetChild(1).transform.position = secondCard.transform.position;
        FX_KaoChuan_llk_line.gameObject.SetActive(true);
    }

    /// <summary>
    /// Also plays the coin burst, so each cleared pair gives a coin effect.
    /// </summary>
    private void HideAllEffects()
    {
        FX_KaoChuan_llk_Left.SetActive(false);
        FX_KaoChuan_llk_Right.SetActive(false);
        FX_KaoChuan_llk_line.SetActive(false);
        FX_KaoChuan_llk_line.transform.GetChild(0).transform.position = Vector3.zero;
        FX_KaoChuan_llk_line.transform.GetChild(1).transform.position = Vector3.zero;
        PlayCoins();
    }

    private void PlayCoins()
    {
        FX_KaoChuan_llk_coins.SetActive(true);
        StartCoroutine(HideCoin());
    }

    /// <summary>
    /// Each call hides the coins half a second after its own start, so overlapping bursts end at
    /// the latest one's time or earlier.
    /// </summary>
    IEnumerator HideCoin()
    {
        yield return new WaitForSeconds(0.5f);
        FX_KaoChuan_llk_coins.SetActive(false);
    }
    #endregion
    #region 接口调用
    /// <summary>
    /// Sends every recorded round of the game as Base64-encoded JSON in one form field; OnGetReward
    /// handles the reply.
    /// </summary>
    public void GetReward()
    {
        var str = JsonConvert.SerializeObject(upDuiDuiPengDatas);
        Debug.Log(StringDecoder.biem("xHBEdWlEdWlQZW5nU3RyaW5nOg==") + str);
        var base64 = EncryptHelper.Base64Encode(str);
        Debug.Log(StringDecoder.biem("xHBEdWlEdWlQZW5nU3RyaW5nX0VIOg==") + base64);
        Debug.Log(StringDecoder.biem("WbCD55So6aKG5Y+W5a+55a+556Kw5aWW5Yqx5o6l5Y+j77yB"));
        Dictionary<string, string > data = new Dictionary<string, string>();
        data.Add(StringDecoder.biem("1mFtZV9kYXRh"), base64);
        NetManager.GetInstance().Post(StringDecoder.biem("3WlhbmxpYW4vZ2V0UmV3YXJk"), data, OnGetReward, false);
    }
    private void OnGetReward(object obj)
    {
        // A failed request hands on null, read as an empty reply.
        var jObj = Convert.ToString(obj);
        if (NetManager.GetInstance().HandleResponse(jObj))
        {
            // The reply's result holds the gold earned and the remaining times; only game_gold is
            // used here.
            var resultjson = Newtonsoft.Json.JsonConvert.DeserializeObject<DuiDuiPeng>(jObj);
            Debug.Log(StringDecoder.bien("XXVpRHVpUGVuZzo=") + Newtonsoft.Json.JsonConvert.SerializeObject(resultjson, Formatting.Indented));
            RedPackUiManager.GetInstance().OpenPanel(PanelId.SignAdMoneyForm, new object[] { resultjson.result.game_gold });
            // The gold from the server is added to the local balance.
            CoinDao.Instance.Add(resultjson.result.game_gold);
        }
        // Init resets the panel for the next game, also when the reward is refused or fails.
        Init();
    }

    [DoNotObfuscateClass]
    public class DuiDuiPeng : NetData
    {
        public DuiDuiPengData result;
    }
    [DoNotObfuscateClass]
    public class DuiDuiPengData
    {
        public float game_gold;
        public int remaining_times;
    }
    /// <summary>
    /// Asks the server for an extra challenge after a finished ad; the request carries no fields.
    /// </summary>
    public void GetGameChange()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        NetManager.GetInstance().Post(StringDecoder.bieo("+mlhbmxpYW4vbG9va1ZpZGVv"), data, OnGetGameChange, false);
    }
    /// <summary>
    /// On an accepted reply, adds one challenge locally, takes the server's remaining ad-view count
    /// and refreshes the challenge text.
    /// </summary>
    private void OnGetGameChange(object obj)
    {
        var jObj = obj.ToString();
        if (NetManager.GetInstance().HandleResponse(jObj))
        {
            var resultjson = Newtonsoft.Json.JsonConvert.DeserializeObject<LianlianLookVideo>(jObj);
            Debug.Log(StringDecoder.biep("RmlhbmxpYW5Mb29rVmlkZW86") + Newtonsoft.Json.JsonConvert.SerializeObject(resultjson, Formatting.Indented));

            ModuleBootstrap.CurrentUser.remaining_challenge_times++;
            ModuleBootstrap.CurrentUser.remaining_look_times = resultjson.result.remaining_look_times;
            Text_GameRestChange.text = string.Format(StringDecoder.biep("zIyR5oiY5qyh5pWwOiB7MH3mrKE="), ModuleBootstrap.CurrentUser.remaining_challenge_times);
            Debug.Log(StringDecoder.biep("z6+55a+556Kw54K55Ye75pu05aSa5qyh5pWw5r+A5Yqx6KeG6aKR5pKt5pS+5a6M5oiQ77yB"));
            PlatformBridge.GetInstance().TrackEvent(StringDecoder.biep("GzM="));
        }
    }
    [DoNotObfuscateClass]
    public class LianlianLookVideo : NetData
    {
        public LianlianLookVideoResult result;
    }
    [DoNotObfuscateClass]
    public class LianlianLookVideoResult : NetData
    {
        public int remaining_look_times;
    }
    #endregion
    #region 玩家操作
    /// <summary>
    /// During a game with delay props left, it pauses the timer, registers OnPointDelayed for the
    /// reward notification and shows a reward ad. The ad callback shows the pause page whatever the
    /// result; a finished ad posts a view event and sets isVideoPlayOK, so the continue button
    /// applies the prop.
    /// </summary>
    public void PointDelayed(GameObject obj)
    {
        if (!isOver)
        {
            if (currentDelay_props <= 0)
            {
                RedPackUiManager.GetInstance().ShowMessage(string.Format(StringDecoder.bieh("cru25pe25qyh5pWwezB95qyh5bey55So5a6M77yB"), delay_props));
                return;
            }
            isPause = true;
            isVideoPlayOK = false;
            MessageDispacher.Instance.AddNotification(VideoRewardEventId, OnPointDelayed);
            Debug.Log(StringDecoder.bieh("ui0tLS0tLS0tLS0tLS3lvIDlkK/lr7nlr7nnorDlu7bml7bkuovku7bnm5HlkKzvvIEtLS0tLS0tLS0tLS0tLQ=="));
            AdManager.GetInstance().ShowRewardAd((ok) =>
            {
                PausePage.SetActive(true);
                if (ok)
                {
                    Debug.Log(StringDecoder.bieq("TK+55a+556Kw5bu25pe25r+A5Yqx6KeG6aKR5pKt5pS+5a6M5oiQ77yB"));
                    //上传广告播放完成事件
                    HttpData httpData = new HttpData();
                    httpData.Add(StringDecoder.bieq("3XlwZQ=="), StringDecoder.bieq("mDYx"));
                    NetManager.GetInstance().Post(GameConfig.VideoViewApiPath, httpData, null, false);
                    isVideoPlayOK = true;
                }
                else
                {
                    Debug.Log(StringDecoder.bieq("T7+A5Yqx6KeG6aKR5pKt5pS+5aSx6LSl77yB"));
                }
            });
        }
        else
        {
            RedPackUiManager.GetInstance().ShowMessage(StringDecoder.bieh("f6+35YWI5byA5aeL5oyR5oiYIQ=="));
        }
    }
    private void OnPointDelayed(Notification note)
    {
        // Runs from the notification PointContinue sends. It unregisters itself so one ad grants
        // one delay, then unpauses and adds delay_time seconds: 30 left with delay_time 5 gives
        // 35.
        PausePage.SetActive(false);
        Debug.Log(StringDecoder.biei("tS0tLS0tLS0tLS0tLS3lrozmiJDlr7nlr7nnorDlu7bml7bkuovku7bvvIzlubbnp7vpmaTnm5HlkKzvvIEtLS0tLS0tLS0tLS0tLQ=="));
        MessageDispacher.Instance.RemoveNotification(VideoRewardEventId, OnPointDelayed);
        PlatformBridge.GetInstance().TrackEvent(StringDecoder.biei("qTQ="));
        isPause = false;
        currentOverTime += delay_time;
        Text_GameRestTime.text = ModuleBootstrap.FormatDuration(currentOverTime);
        currentDelay_props -= 1;
        FX_KaoChuan_llk_plus5s.transform.GetComponentInChildren<Text>(true).text = StringDecoder.biei("sw==") + delay_time.ToString() + StringDecoder.biei("f6eS");
        // Turned off and then on so the plus effect restarts even if it is still active from an
        // earlier use.
        FX_KaoChuan_llk_plus5s.SetActive(false);
        FX_KaoChuan_llk_plus5s.SetActive(true);
    }

    /// <summary>
    /// Same ad flow as PointDelayed, with OnPointTips as the handler and the hint prop count as the
    /// limit.
    /// </summary>
    public void PointTips(GameObject obj)
    {
        if (!isOver)
        {
            if (currentPrompt_props <= 0)
            {
                RedPackUiManager.GetInstance().ShowMessage(string.Format(StringDecoder.biej("xY+Q56S65qyh5pWwezB95qyh5bey55So5a6M77yB"), prompt_props));
                return;
            }
            isPause = true;
            isVideoPlayOK = false;
            MessageDispacher.Instance.AddNotification(VideoRewardEventId, OnPointTips);
            AdManager.GetInstance().ShowRewardAd((ok) =>
            {
                PausePage.SetActive(true);
                if (ok)
                {
                    Debug.Log(StringDecoder.bier("PK+55a+556Kw5bu25pe25r+A5Yqx6KeG6aKR5pKt5pS+5a6M5oiQ77yB"));
                    //上传广告播放完成事件
                    HttpData httpData = new HttpData();
                    httpData.Add(StringDecoder.bier("rXlwZQ=="), StringDecoder.bier("6DYy"));
                    NetManager.GetInstance().Post(GameConfig.VideoViewApiPath, httpData, null, false);
                    isVideoPlayOK = true;
                }
                else
                {
                    Debug.Log(StringDecoder.bier("P7+A5Yqx6KeG6aKR5pKt5pS+5aSx6LSl77yB"));
                }
            });
        }
        else
        {
            RedPackUiManager.GetInstance().ShowMessage(StringDecoder.biej("y6+35YWI5byA5aeL5oyR5oiYIQ=="));
        }
    }

    private void OnPointTips(Notification note)
    {
        // Unregisters itself, unpauses and uses up one hint prop. It then picks a random card on
        // the board and looks for another with the same food id, where the last match in list
        // order wins. If none is found, no card is flipped, but the prop is still used up.
        PausePage.SetActive(false);


        MessageDispacher.Instance.RemoveNotification(VideoRewardEventId, OnPointTips);
        PlatformBridge.GetInstance().TrackEvent(StringDecoder.biek("VjU="));
        isPause = false;
        currentPrompt_props -= 1;

        // The int overload of Random.Range excludes its maximum, so ranInt is a valid index
        // whenever cards remain.
        int ranInt = UnityEngine.Random.Range(0, allKCItem.Count);
        int foodId = allKCItem[ranInt].foodId;
        int otherInd = -1;
        for (int i = 0; i < allKCItem.Count; i++)
        {
            if (ranInt != i && foodId == allKCItem[i].foodId)
            {
                otherInd = i;
            }
        }
        if (otherInd != -1)
        {
            // The flip callbacks keep the cards, not their indexes: a matched pair can leave the
            // list while the hint cards turn.
            FCItemClass first = allKCItem[ranInt], other = allKCItem[otherInd];
            // Cards already face up, such as a pending first pick or a matched pair waiting to
            // clear, are not flipped by the hint. Card taps are blocked while a hint card turns
            // and unblocked only from its flip callback.
            if (!allKCItem[ranInt].isUp)
            {
                canPoint = false;
                FX_KaoChuan_llk_tishi1.transform.position = allKCItem[ranInt].transform.position;
                FX_KaoChuan_llk_tishi1.SetActive(true);
                allKCItem[ranInt].TurnAround(true, delegate
                {
                    first.TurnAround(false, delegate
                    {
                        FX_KaoChuan_llk_tishi1.SetActive(false);
                    });
                    canPoint = true;
                });
            }
            if (!allKCItem[otherInd].isUp)
            {
                canPoint = false;
                FX_KaoChuan_llk_tishi2.transform.position = allKCItem[otherInd].transform.position;
                FX_KaoChuan_llk_tishi2.SetActive(true);
                allKCItem[otherInd].TurnAround(true, delegate
                {
                    other.TurnAround(false, delegate
                    {
                        FX_KaoChuan_llk_tishi2.SetActive(false);
                    });
                    canPoint = true;
                });
            }
        }
    }
    /// <summary>
    /// The pause page button unpauses, and only after a finished ad sends the reward notification
    /// to whichever handler is registered. It then clears the flag, so the notification is not sent
    /// twice.
    /// </summary>
    public void PointContinue(GameObject obj)
    {
        PausePage.SetActive(false);
        isPause = false;
        if (isVideoPlayOK)
        {
            Notification note = new Notification(VideoRewardEventId);
            note.Send();
            isVideoPlayOK = false;
        }
    }
    /// <summary>
    /// Between games only, and while the player has ad views left, it shows a reward ad and on
    /// success requests an extra challenge; look_times only fills the message.
    /// </summary>
    public void PointMore(GameObject obj)
    {
        if (!isOver)
        {
            RedPackUiManager.GetInstance().ShowMessage(StringDecoder.biel("ia+35YWI5a6M5oiQ5oyR5oiYIQ=="));
            return;
        }
        if (ModuleBootstrap.CurrentUser.remaining_look_times <= 0)
        {
            RedPackUiManager.GetInstance().ShowMessage(string.Format(StringDecoder.biel("h6+P5pel6LSt5Lmw5qyh5pWwezB95bey55So5a6M77yB"), look_times));
            return;
        }
        AdManager.GetInstance().ShowRewardAd((ok) =>
        {
            if (ok)
            {
                GetGameChange();
            }
            else
            {
                Debug.Log(StringDecoder.bies("f7+A5Yqx6KeG6aKR5pKt5pS+5aSx6LSl77yB"));
            }
        });
    }
    #endregion

    /// <summary>
    /// Values are each level's card count; PrepareLayout derives the pair count (value / 2) and the
    /// stage index (value / 4 - 1) from them, so changing a value changes both.
    /// </summary>
    public enum LevelType
    {
        Lev1 = 4,
        Lev2 = 8,
        Lev3 = 12,
        Lev4 = 16,
        Lev5 = 20,
        Lev6 = 24,
    }
}
