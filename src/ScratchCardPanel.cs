/*
 * Runs one scratch card. On load it finds the chosen card, sets the prize value from gold or game
 * gold, and lays out the cells. One cell gets the prize, one or two get bonus items, and the rest
 * get random filler. Scratching is then started. While the reward is pending, Close is refused
 * unless the app is quitting. When scratching finishes, a coroutine waits a second and opens the
 * follow-up panel that matches the reward type. Per-frame updates start and stop a looping scratch
 * sound.
 */
#pragma warning disable 0618 
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Redpack;

public class ScratchCardPanel : PanelBase
{
    #region 数据

    public Button closeButton;
    public Button ruleButton;
    public Text Text_money;
    public Transform[] cellTransforms;
    /// <summary>
    /// A roll of 1 to 100 above this value adds a second bonus cell: 65 gives a 35% chance.
    /// </summary>
    int probability = 65; //概率. 百分之多少
    public Button overlayButton;
    public GameObject bonusPrefab;
    public GameObject goldPrefab;
    public GameObject itemPrefab;
    public GameObject cashPrefab;
    public GameObject[] emptyPrefabs;
    public UIEraserTexture scratchEraser;
    /// <summary>
    /// The money or game-gold amount that the prize cell shows, chosen by gold_type.
    /// </summary>
    float rewardValue;
    /// <summary>
    /// Every object placed in the cells, destroyed on the next load or on release.
    /// </summary>
    List<GameObject> spawnedItems;
    Coroutine rewardCoroutine;
    /// <summary>
    /// 0 is money, 1 is game gold, and 2 is a red packet only. Set in init and read when the reward
    /// is granted.
    /// </summary>
    int rewardType;
    /// <summary>
    /// True from layout until the follow-up panel opens; while true, Close refuses to close.
    /// </summary>
    bool rewardPending;
    private FuKaInformation information;
    private int cardId;
    private FuKaItem fuKaItem;
    /// <summary> 记录是否点击到刮刮区域 </summary>
    private bool wasMoving;

    #endregion

    #region 调用

    public override void OnOpen()
    {
        base.OnOpen();
        closeButton.onClick.AddListener(Close);

        ModuleBootstrap.BindClick(closeButton, ButtonSound.off);

        ruleButton.onClick.AddListener(OnRuleClicked);
        ModuleBootstrap.BindClick(ruleButton, ButtonSound.click);

        // The overlay covers the card again on each open, until a tap or scratching hides it.
        overlayButton.gameObject.SetActive(true);

        wasMoving = false;
    }
    public override void OnLoadData(params object[] args)
    {
        base.OnLoadData(args);
        information = (FuKaInformation)args[0];
        cardId = (int)args[1];
        // Last match wins. If no card has the id, fuKaItem keeps its previous value and the money
        // text is left unchanged.
        for (int i = 0; i < information.fuka.Count; i++)
        {
            if (information.fuka[i].id == cardId)
            {
                fuKaItem = information.fuka[i];
                Text_money.text = fuKaItem.money.ToString();
            }
        }
        if (information.gold_type == 0) //金额刮完给多少钱
        {
            rewardValue = information.gold;
        }
        else//金额刮完给多少金币
        {
            rewardValue = information.game_gold;
        }
        // Objects from an earlier load are destroyed before rebuilding, so cells never stack two
        // items.
        if (spawnedItems != null)
        {
            for (int i = 0; i < spawnedItems.Count; i++)
            {
                GameObject.Destroy(spawnedItems[i]);
            }
        }
        spawnedItems = null;
        spawnedItems = new List<GameObject>();
        init();
    }

    public override void OnRelease()
    {
        base.OnRelease();
        closeButton.onClick.RemoveAllListeners();
        ruleButton.onClick.RemoveAllListeners();
        if (spawnedItems != null)
        {
            for (int i = 0; i < spawnedItems.Count; i++)
            {
                GameObject.Destroy(spawnedItems[i]);
            }
        }
        spawnedItems = null;
        scratchEraser.OnScratchOver = null;
        scratchEraser.OnScratchStart = null;
        overlayButton.onClick.RemoveAllListeners();
        if (rewardCoroutine != null)
        {
            StopCoroutine(rewardCoroutine);
        }
        wasMoving = false;
        AudioManager.Instance.StopMusic();
    }

    private void init()
    {
        // One taken flag per cell, all free to start.
        List<bool> cellTaken = new List<bool>();
        for (int i = 0; i < cellTransforms.Length; i++)
        {
            cellTaken.Add(false);
        }
        // The prize cell is placed first, so it always finds a free cell.
        int prizeCell = setItem(ref cellTaken);//主题objs
        // One bonus by default; a roll above probability gives two. Range's upper bound is
        // exclusive, so the roll is 1 to 100.
        int[] bonusCells = new int[1];
        if (UnityEngine.Random.Range(1, 101) > probability)
        {
            bonusCells = new int[2] { 0, 1 };
        }
        for (int i = 0; i < bonusCells.Length; i++)
        {
            // Each bonus claims its own free cell; the array's initial values are overwritten.
            bonusCells[i] = setItem(ref cellTaken);
        }
        // Types 0 and 1 are replaced by gold_type: 0 becomes money and anything else becomes game
        // gold. Type 2 and other values are kept.
        rewardType = information.type; //type为2的时候只能刮出红包
        if (rewardType == 1 || rewardType == 0)
        {
            if (information.gold_type == 0)
            {
                rewardType = 0;
            }
            else
            {
                rewardType = 1;
            }
        }
        if (rewardType == 0)
        {
            GameObject jin = GameObject.Instantiate(goldPrefab, cellTransforms[prizeCell], true); //金币
            jin.GetComponentInChildren<Text>().text = rewardValue.ToString();
            jin.transform.localPosition = Vector3.zero;
            jin.transform.localScale = Vector3.one;
            spawnedItems.Add(jin);
        }
        else if (information.type == 2)
        {
            GameObject b = GameObject.Instantiate(itemPrefab, cellTransforms[prizeCell], true); //红包
            b.transform.localPosition = Vector3.zero;
            b.transform.localScale = Vector3.one;
            spawnedItems.Add(b);
        }
        else
        {
            GameObject jb = GameObject.Instantiate(cashPrefab, cellTransforms[prizeCell], true); //金币加红包
            jb.GetComponentInChildren<Text>().text = rewardValue.ToString();
            jb.transform.localPosition = Vector3.zero;
            jb.transform.localScale = Vector3.one;
            spawnedItems.Add(jb);
        }
        for (int i = 0; i < bonusCells.Length; i++)
        {
            GameObject shier = GameObject.Instantiate(bonusPrefab, cellTransforms[bonusCells[i]], true); //白金12铜钱
            shier.transform.localPosition = Vector3.zero;
            shier.transform.localScale = Vector3.one;
            spawnedItems.Add(shier);
        }
        // Every cell still free gets a random filler prefab.
        for (int i = 0; i < cellTaken.Count; i++)
        {
            if (!cellTaken[i])
            {
                GameObject rubish = GameObject.Instantiate(emptyPrefabs[UnityEngine.Random.Range(0, emptyPrefabs.Length)], cellTransforms[i], true); //垃圾
                rubish.transform.localPosition = Vector3.zero;
                rubish.transform.localScale = Vector3.one;
                spawnedItems.Add(rubish);
            }
        }
        overlayButton.onClick.AddListener(() =>
        {
            overlayButton.gameObject.SetActive(false);
        });
        // Set before scratching starts, so Close is blocked from the first touch.
        rewardPending = true;
        scratchEraser.StartScratch();
        // Callbacks are attached after StartScratch; OnRelease nulls them again.
        scratchEraser.OnScratchOver = OnScratchOver;
        scratchEraser.OnScratchStart = () => { overlayButton.gameObject.SetActive(false); };
    }

    /// <summary>
    /// Picks a random cell and then probes forward, wrapping to the start, until it finds a free
    /// one. With 9 cells, a start of 7, and cells 7 and 8 taken, it returns 0. Returns -1 when
    /// every cell is taken.
    /// </summary>
    private int setItem(ref List<bool> taken)
    {
        int cell = UnityEngine.Random.Range(0, taken.Count);
        for (int i = 0; i < taken.Count; i++)
        {
            if (!taken[cell])
            {
                taken[cell] = true;
                return cell;
            }
            cell++;
            cell %= taken.Count;
        }
        Debug.Log(StringDecoder.Decode6("cLey57uP5Y+W5ruh5LqG"));
        return -1;
    }
    public override void Close()
    {
        // While the reward is pending, a quitting app still sends the mode-0 reward request with
        // no callback and closes. Otherwise a message is shown and the panel stays open.
        if (rewardPending)
        {
            if (PlatformBridge.isQuitting)
            {
                (PanelRegistry.GetInstance().GetPanel(TextDecoder.bipn("sHVrYU1vZHVsZQ==")) as FukaModule).RequestFuKaReward(cardId, 0, null);
            }
            else
            {
                RedPackUiManager.GetInstance().ShowMessage(StringDecoder.Decode7("Voiu5a6M6L+Z5byg5Y2h5Zib77yM546w6YeR5aWW5Yqx562J552A5L2g5Zyo5ZOmfg=="));
                return;
            }
        }
        RedPackUiManager.GetInstance().ClosePanel(this);
    }

    public void OnRuleClicked()
    {
        RedPackUiManager.GetInstance().OpenPanel(PanelId.RuleForm, Array.Empty<object>());
    }

    /// <summary>
    /// 刮奖时直接点击领取不播放动画
    /// </summary>
    private void SetNotOpen()
    {
        overlayButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// 当检测到当前是刮奖状态时声音播放
    /// </summary>
    public override void OnUpdateData()
    {
        base.OnUpdateData();
        // Reacts to edges only: the looping sound starts when scratching begins and stops when it
        // ends, rather than being restarted every frame.
        if (scratchEraser.IsMove == true)
        {
            if (wasMoving == false)
            {
                AudioManager.Instance.PlayMusic(ButtonSound.enter, true);
            }
        }
        else
        {
            if (wasMoving == true)
            {
                AudioManager.Instance.StopMusic();
            }
        }
        wasMoving = scratchEraser.IsMove;    //记录上一次操作状态
    }
    /// <summary>
    /// 延迟1秒给钱
    /// </summary>
    /// <returns></returns>
    IEnumerator GrantRewardAfterDelay()
    {
        yield return new WaitForSeconds(1);
        // Money prize: when today's double count has reached the configured limit, or no reward ad
        // is available, KjFormTwo opens without the double offer. Otherwise KjForm opens with the
        // gold amount.
        if (rewardType == 0)
        {
            if (ModuleBootstrap.CurrentUser.today_gold_double_count >= ModuleBootstrap.Config.limit.gold_video_count || !AdManager.GetInstance().IsRewardAvailable())
            {
                RedPackUiManager.GetInstance().OpenPanel(PanelId.KjFormTwo, new object[] { fuKaItem, false });
            }
            else
            {
                RedPackUiManager.GetInstance().OpenPanel(PanelId.KjForm, new object[] { information.gold, fuKaItem });
            }
        }
        else if (rewardType == 2)
        {
            RedPackUiManager.GetInstance().OpenPanel(PanelId.ShowForm, new object[] { fuKaItem.id });
        }
        else
        {
            // A game-gold prize, or any other type, opens KjFormThree with the ad offer when a
            // reward ad is available, and KjFormFour otherwise.
            if (AdManager.GetInstance().IsRewardAvailable())
            {
                RedPackUiManager.GetInstance().OpenPanel(PanelId.KjFormThree, new object[] { information.game_gold, fuKaItem });
            }
            else
            {
                RedPackUiManager.GetInstance().OpenPanel(PanelId.KjFormFour, new object[] { fuKaItem, false });
            }
        }
        // Cleared only after the follow-up panel opens, so Close stays blocked during the
        // one-second delay.
        rewardPending = false;
    }

    public void OnScratchOver()
    {
        // The handle is kept so OnRelease can stop a pending grant.
        rewardCoroutine = StartCoroutine(GrantRewardAfterDelay());
    }

    #endregion
}
