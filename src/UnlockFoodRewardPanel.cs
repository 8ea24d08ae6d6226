/*
 * Shows the reward popup for a newly unlocked food item and credits its gold when the popup is
 * dismissed. OnOpen looks up the child widgets and wires both buttons to Close. OnLoadData takes
 * the gold amount, fills in the food details, plays the unlock sound and requests a feed ad, and a
 * BonusModule callback fills in the daily reward line. Close credits the user, shows a toast,
 * closes the panel, dispatches UNLOCK_FOOD_GOLD_AWARD, unbinds the buttons and closes the ad.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Redpack;

public class UnlockFoodRewardPanel : PanelBase
{
    private Button closeButton;
    private Text lblLevel;
    private Text lblGold;
    private Text lessLevel;
    private Text shareMoney;
    private Image imgIcon;
    private Button videoButton;
    int gold;
    public FeedADView adView;
    /// <summary>
    /// Both the video button and the close button land here, so either one credits the same gold
    /// amount.
    /// </summary>
    public override void Close()
    {
        Redpack.ModuleBootstrap.CurrentUser.GoldChange(gold);
        MainManager.UIMgr.PushToast(UIPanelType.Toast,StringDecoder.biut("XI635b6X6YeR5biB")+Utils.GetShowNum(gold,3));

        Redpack.RedPackUiManager.GetInstance().ClosePanel(this);
        MainManager.EventMgr.Dispatch(MyEventType.UNLOCK_FOOD_GOLD_AWARD, null);

        // The listeners are removed after the award, so later clicks on a reused panel cannot
        // reach Close until OnOpen binds them again.
        RemoveButtonListeners();
        adView.CloseAd();
    }
    public override void OnOpen()
    {
        base.OnOpen();
        InitComponents();
        AddButtonListeners();
    }

    public override void OnLoadData(params object[] args)
    {
        base.OnLoadData(args);
        // args[0] must be a boxed int; any other type makes this cast throw before the rest of the
        // load runs.
        gold = (int)args[0];
        InitFoodInfo();
        MainManager.AudioMgr.PlaySoundSource_2D(ESoundEffectType.Unlock_Food, 1f);

        Redpack.AdRequest param = new Redpack.AdRequest(0, 3);
        param.Placement = Redpack.AdPosition.Award20002;
        param.Size = new UnityEngine.Vector2(560, 360);
        param.count = 2;
        param.Callback = OnAdLoaded;
        Redpack.AdManager.GetInstance().RegisterRequest(param);
    }

    private void InitComponents()
    {
        this.lblLevel = base.transform.GetChild<Text>(StringDecoder.biuu("BWJsTGV2ZWw="));
        this.lblGold = base.transform.GetChild<Text>(StringDecoder.biuu("BWJsR29sZA=="));
        this.imgIcon = base.transform.GetChild<Image>(StringDecoder.biuu("AGNvbg=="));

        this.lessLevel= base.transform.GetChild<Text>(StringDecoder.biuu("BWVzc0xldmVs"));
        this.shareMoney = base.transform.GetChild<Text>(StringDecoder.biuu("GmhhcmVNb25leQ=="));
        this.videoButton = base.transform.GetChild<Button>(StringDecoder.biuu("C3RuVmlkZW8="));
        this.closeButton = base.transform.GetChild<Button>(StringDecoder.biuu("C3RuQ2xvc2U="));
    }

    void OnAdLoaded(string a)
    {
        // The ad may arrive after the panel is hidden, so it is shown only while the panel is
        // still active in the hierarchy.
        if (this.transform.gameObject.activeInHierarchy)
        {
            adView.ShowAD(a);

        }
    }
    private void AddButtonListeners()
    {
        videoButton.onClick.AddListener(Close);
        closeButton.onClick.AddListener(Close);
    }
    private void RemoveButtonListeners()
    {
        videoButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
    }

    private void InitFoodInfo()
    {
        int foodId = MainManager.DataMgr.GetUnlockID();
        var foodCfg = LocalData.Shared.getFoodCfg(foodId);
        this.lblLevel.text = StringDecoder.biuv("+FYu")+foodCfg.level + MainManager.DataMgr.GetName(foodCfg.name);
        this.imgIcon.sprite = MainManager.ResourcesMgr.IconAtlas.GetSprite(foodCfg.sprite_name);
        this.lblGold.text = StringDecoder.biuv("UoGt5Zac6I635b6X")+ Utils.GetShowNum(gold, 3) + StringDecoder.biuv("XYeR5biB");
        // Shows 38 minus the food level; for example, a level 10 food gives 28.
        this.lessLevel.text = StringDecoder.biuv("U6a7MzjnuqfliIbnuqLon7ksIOi/mOW3rg==")+ (38- foodCfg.level) + StringDecoder.biuv("U7qn");

        (Redpack.PanelRegistry.GetInstance().GetPanel(StringDecoder.bhzh("O29udXNNb2R1bGU=")) as BonusModule).Bonus(OnBonusResult);
    }

    private void OnBonusResult(object a)
    {
        // data.day_reward is read without a null check, so the callback must supply a
        // BonusDataResult.
        BonusDataResult data = a as BonusDataResult;
        shareMoney.text= StringDecoder.biuw("cbyI5LuK5pel5YiG57qi6J+55pS255uK") + data .day_reward+ StringDecoder.biuw("e4WDL+S4qu+8iQ==");
    }
}
