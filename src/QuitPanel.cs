/*
 * Popup panels on the shared panel base: quit, close and return dialogs, a share-reward dialog, a
 * lucky-draw wheel with its follow-up reward popups, and a countdown to midnight. Each panel
 * attaches its button handlers in OnOpen and detaches them in OnRelease. The wheel panel loads
 * draw data through the draw module, spins a coroutine toward an angle chosen by prize type, then
 * opens a reward popup. Those popups call StartLuckDraw, and in the callback look up the open
 * wheel panel and call Refresh. Refresh fetches the next draw data and redraws the chances text,
 * progress bar and boxes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Redpack;
using System.Runtime.CompilerServices;
using DG.Tweening;
using Button = UnityEngine.UI.Button;

public class QuitPanel : PanelBase
{
    public Button QuitButton;
    public Button CloseButton;
    public override void OnOpen()
    {
        base.OnOpen();
        // Quit ends the application, while the close button only closes this popup.
        QuitButton.onClick.AddListener(onBtnQuit);
        ModuleBootstrap.BindClick(QuitButton, ButtonSound.click);
        CloseButton.onClick.AddListener(onBtnContinue);
        ModuleBootstrap.BindClick(CloseButton, ButtonSound.click);
    }

    /// <summary>
    /// 加载UI数据
    /// </summary>
    public override void OnLoadData(params object[] args)
    {
        base.OnLoadData(args);
    }

    /// <summary>
    /// 关闭时
    /// </summary>
    public override void OnRelease()
    {
        base.OnRelease();
        // RemoveAllListeners clears every runtime listener on these buttons, not just the ones
        // OnOpen added.
        QuitButton.onClick.RemoveAllListeners();
        CloseButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// 点击退出
    /// </summary>
    private void onBtnQuit()
    {
        // Application.Quit has no effect when running inside the Unity Editor.
        Application.Quit();
    }
    /// <summary>
    /// 点击继续
    /// </summary>
    private void onBtnContinue()
    {
        RedPackUiManager.GetInstance().ClosePanel(this);
    }
}

/// <summary>
/// A single-button dialog whose only action closes itself through the panel manager.
/// </summary>
public class ClosePanel : PanelBase
{
    public Button CloseButton;
    public override void OnOpen()
    {
        base.OnOpen();
        CloseButton.onClick.AddListener(onBtnContinue);
        ModuleBootstrap.BindClick(CloseButton, ButtonSound.click);
    }

    /// <summary>
    /// 加载UI数据
    /// </summary>
    public override void OnLoadData(params object[] args)
    {
        base.OnLoadData(args);   
    }

    /// <summary>
    /// 关闭时
    /// </summary>
    public override void OnRelease()
    {
        base.OnRelease();
        CloseButton.onClick.RemoveAllListeners();
    }
    /// <summary>
    /// 点击继续
    /// </summary>
    private void onBtnContinue()
    {
        RedPackUiManager.GetInstance().ClosePanel(this);
    }

}

/// <summary>
/// Has the same shape as the close dialog: one button that closes this panel.
/// </summary>
public class ReturnPanel : PanelBase
{
    public Button CloseButton;
    public override void OnOpen()
    {
        base.OnOpen();
        CloseButton.onClick.AddListener(onBtnClose);
        ModuleBootstrap.BindClick(CloseButton, ButtonSound.click);
    }

    /// <summary>
    /// 加载UI数据
    /// </summary>
    public override void OnLoadData(params object[] args)
    {
        base.OnLoadData(args);   
    }

    /// <summary>
    /// 关闭时
    /// </summary>
    public override void OnRelease()
    {
        base.OnRelease();
        CloseButton.onClick.RemoveAllListeners();
    }

    private void onBtnClose()
    {
        RedPackUiManager.GetInstance().ClosePanel(this);
    }

}

/// <summary>
/// Share dialog whose two share buttons both open the agreement form, and whose third button opens
/// the privacy form. Its tip objects are hidden on every open.
/// </summary>
public class ShareRewardPanel : PanelBase
{
    public Button CloseButton;
    public Button ShareButton;
    public Button ShareBackupButton;
    public Button PrivateShareButton;
    public GameObject img;
    public GameObject TipBackground;
    public Button HideTipButton;
    public override void OnOpen()
    {
        base.OnOpen();
        img.SetActive(false);
        TipBackground.SetActive(false);
        HideTipButton.gameObject.SetActive(false);
        CloseButton.onClick.AddListener(onBtnQuit);
        // ShareButton and ShareBackupButton share one handler, and OnRelease removes it from each
        // of them separately.
        ShareButton.onClick.AddListener(onBtnUser);
        ShareBackupButton.onClick.AddListener(onBtnUser);
        PrivateShareButton.onClick.AddListener(onBtnPrivate);
        HideTipButton.onClick.AddListener(onBtnGuan);
    }

    /// <summary>
    /// 加载UI数据
    /// </summary>
    public override void OnLoadData(params object[] args)
    {
        base.OnLoadData(args);
    }

    /// <summary>
    /// 关闭时
    /// </summary>
    public override void OnRelease()
    {
        base.OnRelease();
        CloseButton.onClick.RemoveListener(onBtnQuit);
        ShareButton.onClick.RemoveListener(onBtnUser);
        ShareBackupButton.onClick.RemoveListener(onBtnUser);
        PrivateShareButton.onClick.RemoveListener(onBtnPrivate);
        HideTipButton.onClick.RemoveListener(onBtnGuan);
    }
    /// <summary>
    /// 点击继续
    /// </summary>
    private void onBtnQuit()
    {
        RedPackUiManager.GetInstance().ClosePanel(this);
    }
    private void onBtnGuan()
    {
        img.SetActive(false);
        TipBackground.SetActive(false);
        HideTipButton.gameObject.SetActive(false);
    }
    private void onBtnUser()
    {
        RedPackUiManager.GetInstance().OpenPanel(PanelId.AgreementForm);
    }
    private void onBtnPrivate()
    {
        RedPackUiManager.GetInstance().OpenPanel(PanelId.PrivacyForm);
    }
}

/// <summary>
/// Lucky-draw wheel: drawData from the draw module drives the remaining-chances text, the progress
/// bar and four prize boxes. A draw spins the wheel or shows an ad, then opens a reward popup.
/// </summary>
public class LuckDrawPanel : PanelBase
{
    public ScrollRect PrizeScrollRect;
    public Button CloseButton;
    public List<Text> prizeTexts = new List<Text>(4);
    public Button DrawButton;
    public Text RemainingChancesText;
    public Transform WheelTransform;
    /// <summary>
    /// Indexed from 0 to 3 alongside drawData.prize_draw_box, so it needs at least four entries.
    /// </summary>
    public List<Button> PrizeBoxButtons;
    /// <summary>
    /// 进度条
    /// </summary>
    public Image ProgressImage;
    int selectedIndex;
    float elapsedTime;

    /// <summary>
    /// Sets the spin's phases: speeding up until 1×, coasting until 1.5×, slowing until 2.5×. At 2
    /// seconds this gives 2 s, 1 s and 2 s, 5 s in total.
    /// </summary>
    private float spinDuration = 2f;

    private LuckDrawModule luckDrawModule;

    private int gold;

    private Coroutine spinCoroutine;

    /// <summary>
    /// Set in OnDrawClick and read by OnSpinFinished. Values 0 to 2 also index prizeAngles.
    /// </summary>
    private int prizeType;

    private LuckDrawResultData drawData;

    /// <summary>
    /// Set true only after new draw data arrives, and cleared when a draw starts or the panel is
    /// released. Draw and box clicks are ignored while it is false.
    /// </summary>
    bool canDraw;

    /// <summary>
    /// The wheel's final Z angle for prize types 0, 1 and 2, in degrees.
    /// </summary>
    private float[] prizeAngles = new float[] { 90, 0, 45};

    public FeedADView feedAd;

    public Sprite activeBoxSprite;

    public Sprite inactiveBoxSprite;

    public override void OnOpen()
    {
        base.OnOpen();
        PrizeScrollRect.content.localPosition = Vector3.zero;
        luckDrawModule = PanelRegistry.GetInstance().GetPanel(TextDecoder.bipn("unVja0RyYXdNb2R1bGU=")) as LuckDrawModule;
        // Copying i into j gives each lambda its own index. Capturing i directly would give every
        // box the loop's final value, 4.
        for (int i = 0; i < 4; i++)
        {
            int j = i;
            PrizeBoxButtons[j].onClick.AddListener(() => { OnBoxClick(j); });
        }
        CloseButton.onClick.AddListener(Close);
        ModuleBootstrap.BindClick(CloseButton, ButtonSound.off);
        // The wheel starts at zero rotation on each open, so SpinWheel's start angle begins at 0.
        WheelTransform.transform.localEulerAngles = Vector3.zero;
    }

    public override void OnRefresh()
    {
        base.OnRefresh();
        // Each refresh registers a 655×490 feed ad request, and the ad is shown through
        // OnFeedAdLoaded.
        AdRequest request = new AdRequest(0, 2);
        request.Placement = AdPosition.Award20002;
        request.Size = new Vector2(655, 490);
        request.count = 2;
        request.Callback = OnFeedAdLoaded;
        AdManager.GetInstance().RegisterRequest(request);
    }

    private void OnFeedAdLoaded(string adId)
    {
        int c = RedPackUiManager.GetInstance().panelStack.Count;
        // The ad is shown only if this panel is still the top of the panel stack and active. A
        // callback that arrives after another popup opened or this one closed is dropped.
        if (c > 0 && RedPackUiManager.GetInstance().panelStack[c - 1] == this && this.gameObject.activeSelf)
        {
            feedAd.ShowAD(adId);
        }
    }

    public override void OnLoadData(params object[] args)
    {
        base.OnLoadData(args);
        // The first load requests the config, and Refresh requests the next draw. Both results go
        // through OnLuckDrawData.
        luckDrawModule.RequestLuckDrawConfig(OnLuckDrawData);
    }

    public void Refresh()
    {
        luckDrawModule.RequestNextLuckDraw(OnLuckDrawData);
    }

    private void OnLuckDrawData(object result)
    {
        // The result must be a LuckDrawResultData, or the cast throws before the view is updated.
        drawData = (LuckDrawResultData)result;
        RefreshView();
    }

    private void RefreshView()
    {
        RemainingChancesText.text = string.Format(StringDecoder.bisj("sImp5L2ZPGNvbG9yPSNGRkRGNEI+ezB9PC9jb2xvcj7mrKHvvIzmrKHml6Xmm7TmlrA="), drawData.be_left);
        RefreshProgress();
        // Clearing first stops repeated refreshes from stacking several OnDrawClick handlers on
        // the button.
        DrawButton.onClick.RemoveAllListeners();
        DrawButton.onClick.AddListener(OnDrawClick);
        ModuleBootstrap.BindClick(DrawButton, ButtonSound.click);
        canDraw = true;
    }

    private void RefreshProgress()
    {
        // 30 - be_left is the number of draws used, and each box count is a cumulative threshold.
        // The first box whose threshold exceeds the used count gets a quarter of the bar per box
        // before it, plus its share of the current segment.
        int unlockedCount = 0;
        for (int k = 0; k < 4; k++)
        {
            if (30 - drawData.be_left < drawData.prize_draw_box[k].count)
            {
                float done, total;
                if (k == 0)
                {
                    done = 30 - drawData.be_left;
                    total = drawData.prize_draw_box[k].count;
                }
                else
                {
                    done = 30 - drawData.be_left - drawData.prize_draw_box[k - 1].count;
                    total = drawData.prize_draw_box[k].count - drawData.prize_draw_box[k - 1].count;
                }
                // Counts 5/10/20/30 with be_left 18 give 12 used. Box 2 matches (12 < 20), so done
                // = 2 and total = 10. The fill is 0.5 + 0.2 × 0.25 = 0.55, and boxes 0 and 1
                // unlock.
                ProgressImage.fillAmount = 0.25f * k + done / total * 0.25f;
                unlockedCount = k;
                break;
            }
            // Reached only when no box threshold exceeded the used count: the bar is full and all
            // four boxes unlock.
            if (k == 3)
            {
                ProgressImage.fillAmount = 1f;
                unlockedCount = 4;
            }
        }
        for (int j = 0; j < 4; j++)
        {
            if (j < unlockedCount)
            {
                SetBoxState(j, true);
            }
            else
            {
                SetBoxState(j, false);
            }
        }
    }

    private void SetBoxState(int boxIndex, bool unlocked, bool received = false)
    {
        PrizeBoxButtons[boxIndex].interactable = unlocked;
        // The server's is_receive of 1 forces the received look, whatever argument was passed.
        if (drawData.prize_draw_box[boxIndex].is_receive == 1)
        {
            received = true;
        }
        if (received)
        {
            PrizeBoxButtons[boxIndex].image.sprite = activeBoxSprite;
        }
        else
        {
            PrizeBoxButtons[boxIndex].image.sprite = inactiveBoxSprite;
        }
        // The animator flag is on only for boxes that are unlocked but not yet claimed.
        if (unlocked && !received)
        {
            PrizeBoxButtons[boxIndex].GetComponent<Animator>().SetBool(StringDecoder.bisk("eGFuT3Blbg=="), true);
        }
        else
        {
            PrizeBoxButtons[boxIndex].GetComponent<Animator>().SetBool(StringDecoder.bisk("eGFuT3Blbg=="), false);
        }
    }

    private void OnDrawClick()
    {
        // With no chances left, the countdown panel opens. This check runs before canDraw, so it
        // also applies while a draw is locked.
        if (drawData.be_left <= 0)
        {
            RedPackUiManager.GetInstance().OpenPanel(PanelId.DailyCountdownForm);
            return;
        }
        if (canDraw == false)
        {
            return;
        }
        // Cleared before any request or spin, so repeated taps cannot start a second draw before
        // Refresh runs.
        canDraw = false;
        prizeType = drawData.prizeType;
        // A prize type of 1 is replaced by gold_type, so the final type depends on that field.
        // Types 0 to 2 spin the wheel, and 3 takes the ad path.
        if (prizeType == 1)
        {
            prizeType = drawData.gold_type;
        }
        if (prizeType == 3)
        {
            // Type 3 shows the interstitial over its backdrop (fb) and asks for the draw at once,
            // without spinning the wheel.
            AdManager.GetInstance().ShowBubbleAd();
            luckDrawModule.StartLuckDraw(0, OnAdDrawDone);
        }
        else
        {
            // Any spin still running is stopped so two coroutines never drive the wheel at once.
            if (spinCoroutine != null)
            {
                StopCoroutine(spinCoroutine);
            }
            spinCoroutine = StartCoroutine(SpinWheel(prizeAngles[prizeType]));
            AudioManager.Instance.PlayMusic(ButtonSound.wheelSpin, true);
        }
    }

    /// <summary>
    /// Integrates speed into progress each frame. With spinDuration 2, progress is about 2 after
    /// speeding up, 4 after coasting and 6 after slowing, which is a Lerp fraction of about 1 just
    /// as speed reaches 0.
    /// </summary>
    IEnumerator SpinWheel(float targetAngle)
    {
        float startAngle = WheelTransform.transform.localEulerAngles.z % 360;
        // Six full turns plus the prize angle. A target of 45 ends at 2205°, which the wheel shows
        // as 45°.
        float endAngle = 360 * 6 + targetAngle;
        float elapsed = 0;
        float speed = 0;
        float progress = 0;
        float acceleration = 1f;
        while (true)
        {
            elapsed += UnityEngine.Time.deltaTime;
            speed += (acceleration * UnityEngine.Time.deltaTime);
            progress += (speed * UnityEngine.Time.deltaTime);
            // progress grows from a speed that rises for one spinDuration, holds for half, then
            // falls; progress/6 is the Lerp fraction, and Lerp clamps it to 1 so the wheel stops
            // at endAngle.
            float t = Mathf.Lerp(startAngle, endAngle, progress / 6);
            WheelTransform.transform.localEulerAngles = new Vector3(0, 0, t);
            if (elapsed < 1 * spinDuration)
            {
                acceleration = 1f;
            }
            else if (elapsed < 1.5f * spinDuration)
            {
                acceleration = 0f;
            }
            else
            {
                acceleration = -1f;
            }
            // The yield comes before the end check, so the angle set this frame is shown before
            // the loop exits at 2.5 × spinDuration.
            yield return null;
            if (elapsed >= 2.5f * spinDuration)
            {
                break;
            }
        }
        AudioManager.Instance.StopMusic();
        // The looping spin sound stops at once, and the result popup follows half a second later.
        yield return new WaitForSeconds(0.5f);
        OnSpinFinished();
    }

    /// <summary>
    /// Type 0 opens the gold-double tip, or the plain double award when the daily video limit is
    /// reached or no reward ad is ready. Type 1 opens the money popup if a reward ad is ready, else
    /// the sign-double result. Type 2 requests the red-pack draw directly.
    /// </summary>
    private void OnSpinFinished()
    {
        if (prizeType == 0)
        {
            if (ModuleBootstrap.CurrentUser.today_gold_double_count >= ModuleBootstrap.Config.limit.gold_video_count || AdManager.GetInstance().IsRewardAvailable() == false)
            {
                RedPackUiManager.GetInstance().OpenPanel(PanelId.DoubleAwardForm, false);
            }
            else
            {
                RedPackUiManager.GetInstance().OpenPanel(PanelId.GoldDoubleTipForm, drawData.gold);
            }
        }
        else if (prizeType == 1)
        {
            if (AdManager.GetInstance().IsRewardAvailable())
            {
                RedPackUiManager.GetInstance().OpenPanel(PanelId.MoneyRewardForm, drawData.game_gold);
            }
            else
            {
                RedPackUiManager.GetInstance().OpenPanel(PanelId.SignDoubleForm, false);
            }
        }
        else if (prizeType == 2)
        {
            luckDrawModule.StartLuckDraw(0, OnRedPackDrawDone);
        }
    }

    /// <summary>
    /// Box clicks are ignored during a draw, and only unclaimed boxes send a request, passing the
    /// box's threshold count.
    /// </summary>
    private void OnBoxClick(int boxIndex)
    {
        if (canDraw == false)
        {
            return;
        }
        if (drawData.prize_draw_box[boxIndex].is_receive == 0)
        {
            PrizeBoxButtons[boxIndex].GetComponent<Animator>().SetBool(StringDecoder.bisk("eGFuT3Blbg=="), false);
            luckDrawModule.DrawPrizeBox(0, drawData.prize_draw_box[boxIndex].count, OnBoxOpened);
        }
    }

    /// <summary>
    /// 关闭时
    /// </summary>
    public override void OnRelease()
    {
        // The draw button's listener is not removed here, because RefreshView replaces it whenever
        // new data arrives.
        base.OnRelease();
        if (spinCoroutine != null)
        {
            StopCoroutine(spinCoroutine);
        }
        for (int i = 0; i < 4; i++)
        {
            PrizeBoxButtons[i].onClick.RemoveAllListeners();
        }
        CloseButton.onClick.RemoveAllListeners();
        canDraw = false;
        WheelTransform.transform.localEulerAngles = Vector3.zero;
        feedAd.CloseAd();
    }

    public override void Close()
    {
        // The wheel's looping sound is stopped, so closing mid-spin leaves no audio running.
        AudioManager.Instance.StopMusic();
        RedPackUiManager.GetInstance().ClosePanel(this);
    }

    private void OnAdDrawDone(object result)
    {
        Refresh();
    }

    private void OnRedPackDrawDone(object result)
    {
        RedPackUiManager.GetInstance().OpenPanel(PanelId.RedpackWonForm);
        Refresh();
    }

    private void OnBoxOpened(object result)
    {
        // The box result is unboxed as an int for the gold popup. RefreshProgress then redraws
        // from the current drawData without a new request.
        RedPackUiManager.GetInstance().OpenPanel(PanelId.SignAdGoldForm, (int)result);
        RefreshProgress();
    }
}

/// <summary>
/// Gold doubling popup. Whichever way it closes, Close asks for the base draw at most once per
/// open.
/// </summary>
public class GoldDoubleTipPanel : SignDoubleGoldView
{
    /// <summary>
    /// Looked up on each open in the same way as in the wheel panel.
    /// </summary>
    private LuckDrawModule luckDrawModule;

    private bool drawRequested;

    public override void OnOpen()
    {
        base.OnOpen();
        // Reset on each open so this popup can request one draw every time it is shown.
        drawRequested = false;
        luckDrawModule = PanelRegistry.GetInstance().GetPanel(TextDecoder.bipn("unVja0RyYXdNb2R1bGU=")) as LuckDrawModule;
    }

    public override void OnLoadData(params object[] args)
    {
        base.OnLoadData(args);
        // Uses the same limit-or-no-ad test as OnSpinFinished. The double-award popup then opens
        // without video and makes its own StartLuckDraw(0) call, and base.Close is used so this
        // class's Close is skipped.
        if (ModuleBootstrap.CurrentUser.today_gold_double_count >= ModuleBootstrap.Config.limit.gold_video_count || AdManager.GetInstance().IsRewardAvailable() == false)
        {
            RedPackUiManager.GetInstance().OpenPanel(PanelId.DoubleAwardForm, false);
            base.Close();
        }
    }

    /// <summary>
    /// Opening with true makes the double-award popup draw in mode 1. The popup closes through
    /// base.Close, so Close's draw request does not run.
    /// </summary>
    public override void GrantDoubleGold()
    {
        RedPackUiManager.GetInstance().OpenPanel(PanelId.DoubleAwardForm, true);
        base.Close();
    }

    public override void Close()
    {
        base.Close();
        // drawRequested stops a second StartLuckDraw when Close runs more than once.
        if (drawRequested == false)
        {
            drawRequested = true;
            luckDrawModule.StartLuckDraw(0, OnDrawDone);
        }
    }

    /// <summary>
    /// Assumes the wheel panel is still open, since the result is used without a null check.
    /// </summary>
    private void OnDrawDone(object result)
    {
        var luckDrawPanel = RedPackUiManager.GetInstance().GetOpenPanel(PanelId.LuckDrawForm) as LuckDrawPanel;
        luckDrawPanel.Refresh();
    }
}

public class MoneyRewardPanel : SignDoubleGoldView
{
    private LuckDrawModule luckDrawModule;

    private bool drawRequested;

    public override void OnOpen()
    {
        base.OnOpen();
        drawRequested = false;
        luckDrawModule = PanelRegistry.GetInstance().GetPanel(TextDecoder.bipn("unVja0RyYXdNb2R1bGU=")) as LuckDrawModule;
    }

    public override void PlayMusic()
    {
        AudioManager.Instance.PlayMusic(ButtonSound.moneyAward, false);
    }

    public override void OnLoadData(params object[] args)
    {
        // args[0] must hold a boxed float, because unboxing a different numeric type throws.
        base.OnLoadData(null);
        Text_money.text = string.Format(StringDecoder.biso("M3swfemTnOmSsQ=="), Utils.GetShowNum((float)args[0], 3));
    }

    public override void GrantDoubleGold()
    {
        // The video result panel opens with true, and the popup is closed directly instead of
        // through Close.
        RedPackUiManager.GetInstance().OpenPanel(PanelId.SignDoubleForm, true);
        RedPackUiManager.GetInstance().ClosePanel(this);
    }

    public override void Close()
    {
        base.Close();
        // Closing asks for the mode-0 draw once per open, then refreshes the wheel in OnDrawDone.
        if (drawRequested == false)
        {
            drawRequested = true;
            luckDrawModule.StartLuckDraw(0, OnDrawDone);
        }
    }

    private void OnDrawDone(object result)
    {
        var luckDrawPanel = (RedPackUiManager.GetInstance().GetOpenPanel(PanelId.LuckDrawForm) as LuckDrawPanel);
        luckDrawPanel.Refresh();
    }
    /// <summary>
    /// 关闭时
    /// </summary>
    public override void OnRelease()
    {
        base.OnRelease();
    }
}
/// <summary>
/// 双倍奖励弹窗
/// </summary>
public class DoubleAwardPanel : SignAdView
{

    private LuckDrawModule luckDrawModule;

    public override void OnOpen()
    {
        base.OnOpen();
        luckDrawModule = PanelRegistry.GetInstance().GetPanel(TextDecoder.bipn("unVja0RyYXdNb2R1bGU=")) as LuckDrawModule;
    }

    /// <summary>
    /// 加载UI数据
    /// </summary>
    public override void OnLoadData(params object[] args)
    {
        // args[0] must be a bool. True draws in mode 1 and false in mode 0, and both callbacks
        // show the returned gold, then refresh the wheel if it is still open.
        bool video = (bool)args[0];
        if (video)
        {
            luckDrawModule.StartLuckDraw(1, (resultData) =>
            {
                NextLuckDrawResult data = (NextLuckDrawResult)resultData;
                int gold = data.gold;
                base.OnLoadData(gold);
                // If the wheel panel has already closed, an error is logged and no refresh is
                // attempted.
                if (RedPackUiManager.GetInstance().GetOpenPanel(PanelId.LuckDrawForm) as LuckDrawPanel == null)
                {
                    Debug.LogError(StringDecoder.bisq("8ElfTHVja0RyYXdEb3VibGVBd2FyZCAgbnVsbA=="));
                    return;
                }
                var luckDrawPanel = (RedPackUiManager.GetInstance().GetOpenPanel(PanelId.LuckDrawForm) as LuckDrawPanel);
                luckDrawPanel.Refresh();
            });
        }
        else
        {
            luckDrawModule.StartLuckDraw(0, (resultData) =>
            {
                NextLuckDrawResult data = (NextLuckDrawResult)resultData;
                int gold = data.gold;
                base.OnLoadData(gold);
                if (RedPackUiManager.GetInstance().GetOpenPanel(PanelId.LuckDrawForm) as LuckDrawPanel == null)
                {
                    Debug.LogError(StringDecoder.bisq("8ElfTHVja0RyYXdEb3VibGVBd2FyZCAgbnVsbA=="));
                    return;
                }
                var luckDrawPanel = (RedPackUiManager.GetInstance().GetOpenPanel(PanelId.LuckDrawForm) as LuckDrawPanel);
                luckDrawPanel.Refresh();
            });
        }
    }


    /// <summary>
    /// 关闭时
    /// </summary>
    public override void OnRelease()
    {
        base.OnRelease();
    }
}
/// <summary>
/// 游戏助力双倍奖励弹窗
/// </summary>
public class SignDoublePanel : SignAdView
{
    private LuckDrawModule luckDrawModule;

    public Button DoubleButton;

    public override void OnOpen()
    {
        base.OnOpen();
        luckDrawModule = PanelRegistry.GetInstance().GetPanel(TextDecoder.bipn("unVja0RyYXdNb2R1bGU=")) as LuckDrawModule;
        // When the inspector field is empty, the button is found by a path under this transform,
        // and the Find result is used without a check.
        if (DoubleButton == null)
        {
            DoubleButton = this.transform.Find(StringDecoder.bisr("s29udGVudC9TaWduUGFuZWwvSW1hZ2VfaGVhZC9CdXR0b25fZG91Ymxl")).GetComponent<Button>();
        }
        // The double button closes the popup, and OnRelease removes that same listener.
        DoubleButton.onClick.AddListener(Close);
    }

    /// <summary>
    /// 加载UI数据
    /// </summary>
    /// <param name="args"></param>
    public override void OnLoadData(params object[] args)
    {
        // Like the double-award popup, true draws in mode 1 and false in mode 0, and both show the
        // result through ShowReward.
        bool video = (bool)args[0];
        if (video)
        {
            luckDrawModule.StartLuckDraw(1, (resultData) =>
            {
                ShowReward(resultData);
            });
        }
        else
        {
            luckDrawModule.StartLuckDraw(0, (resultData) =>
            {
                ShowReward(resultData);
            });
        }
    }

    /// <summary>
    /// Shows game_gold from the draw result, then refreshes the wheel panel, which must still be
    /// open.
    /// </summary>
    private void ShowReward(object resultData)
    {
        base.OnLoadData(null);
        NextLuckDrawResult data = (NextLuckDrawResult)resultData;
        int gold = data.game_gold;
        Text_money.text = string.Format(StringDecoder.biss("BHswfemTnOmSsQ=="), Utils.GetShowNum(gold, 3));

        var luckDrawPanel = (RedPackUiManager.GetInstance().GetOpenPanel(PanelId.LuckDrawForm) as LuckDrawPanel);
        luckDrawPanel.Refresh();
    }

    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// 关闭时
    /// </summary>
    public override void OnRelease()
    {
        base.OnRelease();
        DoubleButton.onClick.RemoveListener(Close);
    }
}

public class DailyCountdownPanel : PanelBase
{
    public Text countdownText;
    public Button CloseButton;
    private Coroutine countdownRoutine;
    public override void OnOpen()
    {
        base.OnOpen();
        CloseButton.onClick.AddListener(Close);
    }

    public override void OnLoadData(params object[] args) {
        base.OnLoadData(args);
        // Seconds left until the next midnight. At 22:30:15, 81015 s have passed, leaving 5385 s,
        // shown as 1, 29 and 45 for hours, minutes and seconds.
        DateTime now = DateTime.Now;
        long nowTicks = now.Ticks;
        DateTime midnight = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
        long midnightTicks = midnight.Ticks;
        TimeSpan sinceMidnight = new TimeSpan(nowTicks - midnightTicks);
        // The cast to int drops fractional seconds, so the count rounds toward more time left.
        int secondsLeft = 86400 - (int)sinceMidnight.TotalSeconds;
        countdownText.text = (secondsLeft / 3600).ToString() + StringDecoder.bist("Kw==") + (secondsLeft % 3600 / 60).ToString() + StringDecoder.bist("Kw==") + (secondsLeft % 60).ToString();
        // The returned routine is kept so OnRelease can stop it. This relies on OnLoadData having
        // run before the release.
        countdownRoutine = StartCoroutine(ModuleBootstrap.HourCountdown(secondsLeft, countdownText, null));
    }

    public override void OnUpdateData()
    {
        base.OnUpdateData();
    }
    public override void Close()
    {
        RedPackUiManager.GetInstance().ClosePanel(this);
    }

    public override void OnRelease()
    {
        base.OnRelease();
        StopCoroutine(countdownRoutine);
        CloseButton.onClick.RemoveListener(Close);
    }
}
