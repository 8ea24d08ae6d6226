/*
 * Shows a dialog that offers coins equal to 3600 times the FoodDao output rate in exchange for a
 * rewarded video, along with the daily views left from the server config. OnEnter makes the panel
 * visible and interactive, reads its child widgets and wires the button, and OnPause and OnExit
 * hide it again. A click checks that an ad is available and that the daily limit is not reached.
 * Only a completed video credits the coins, closes this dialog, opens the CoinShow panel and
 * reports the view to the server.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Redpack;


public class CoinDialog : BasePanel
{
    private Text lblCoin;
    private Button videoButton;
    /// <summary>
    /// Computed in InitUI on every OnEnter and read later by the ad callback, so the coins granted
    /// match the amount shown.
    /// </summary>
    private double coinValue = 0;
    public Text leftCount;
    public bool canDouble;
    private string screenAdString;
    private double offlineCoin;


    public override void BackButtonClick(GameObject go)
    {
        MainManager.UIMgr.PopPanel();
    }

    public override void OnEnter(params object[] args)
    {
        if (canvasGroup == null)
        {
            canvasGroup = transform.GetOrAddComponent<CanvasGroup>();
        }
        this.canvasGroup.alpha = 1;
        this.canvasGroup.blocksRaycasts = true;
        InitUI();
        AddEvent();
    }


    public override void OnExit()
    {
        this.canvasGroup.alpha = 0;
        this.canvasGroup.blocksRaycasts = false;
        RemoveEvent();
    }

    public override void OnPause()
    {
        this.canvasGroup.alpha = 0;
        this.canvasGroup.blocksRaycasts = false;
    }

    public override void OnResume()
    {
        this.canvasGroup.alpha = 1;
        this.canvasGroup.blocksRaycasts = true;
    }


    private void InitUI()
    {
        this.lblCoin = transform.GetChild<Text>("lblCoin");
        this.videoButton = transform.GetChild<Button>("VideoButton");
        // For example, an output rate of 5 gives 18000, which Utils.GetShowNum formats for the
        // label.
        this.coinValue = FoodDao.Instance.GetOutputCoin() * 3600;
        lblCoin.text = string.Format("立即获得{0}铜币", Utils.GetShowNum(coinValue, 3));
        // The shown limit and remainder come from the server config, as the check on a click does;
        // e.g. a limit of 15 with 4 used today shows 11.
        int limit = ModuleBootstrap.Config.limit.coin_video_count;
        int remaining = limit - ModuleBootstrap.CurrentUser.today_coin_double_count;
        leftCount.text = "每日限领" + limit + "次剩余<color=#DF2A17>" + remaining + "</color>次";

    }

    private void AddEvent()
    {
        Utils.AddClickEvent(videoButton.gameObject, OnGetClick, ESoundEffectType.Coin_Output);
    }

    private void RemoveEvent()
    {
    }

    private void OnGetClick(GameObject go)
    {
        // IsRewardAvailable is false when no rewarded code is configured, no video is preloaded
        // yet, or the code is still in cooldown.
        if (!AdManager.GetInstance().IsRewardAvailable())
        {
            Redpack.RedPackUiManager.GetInstance().ShowMessage("稍后再观看视频");
            return;
        }
        // The daily limit comes from the server config.
        if (ModuleBootstrap.CurrentUser.today_coin_double_count < ModuleBootstrap.Config.limit.coin_video_count)
        {
            AdManager.GetInstance().ShowRewardAd(b =>
            {
                // A failed or skipped video does nothing: no coins, no count change, and the
                // dialog stays open.
                if (b)
                {
                    CoinDao.Instance.Add(coinValue);
                    FoodDao.Instance.isVideo = 1;
                    (PanelRegistry.GetInstance().GetPanel(StringDecoder.DecodeModuleName("pWVyZ2VNb2R1bGU=")) as MergeModule).SaveFood();
                    // This dialog is popped before CoinShow is pushed, so the new panel takes this
                    // one's place on the stack.
                    this.BackButtonClick(null);
                    MainManager.UIMgr.PushPanel(UIPanelType.CoinShow, coinValue);
                    // The local count rises only after a completed video, so the limit check above
                    // and the text in InitUI see the new value on the next click or open.
                    ModuleBootstrap.CurrentUser.today_coin_double_count++;
                    HttpData httpData = new HttpData();
                    httpData.Add("type", "102");
                    NetManager.GetInstance().Post(GameConfig.VideoViewApiPath, httpData, null);
                }
            });
            return;
        }
        Redpack.RedPackUiManager.GetInstance().ShowMessage("今日观看视频次数已用完");
    }


}
