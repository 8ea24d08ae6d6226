/*
 * Shows the reward dialog for a newly unlocked food: its level, name and icon, the gold awarded,
 * the levels left to level 38 and today's bonus per item from BonusModule. The gold passed to
 * OnEnter is credited only when the dialog is dismissed through BackButtonClick, which the video
 * button also calls. OnExit then dispatches UNLOCK_FOOD_GOLD_AWARD.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Redpack;


public class UnlockDialog : BasePanel
{
    private Text lblLevel;
    private Text lblGold;
    private Text lessLevel;
    private Text shareMoney;
    private Image imgIcon;
    private Button videoButton;
    private int gold;

    /// <summary>
    /// Each call credits the gold again; it runs from both the back button and the video button.
    /// </summary>
    public override void BackButtonClick(GameObject go)
    {
        ModuleBootstrap.CurrentUser.GoldChange(gold);
        MainManager.UIMgr.PushToast(UIPanelType.Toast, "获得金币" + Utils.GetShowNum(gold, 3));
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
        // args[0] must be a boxed int, since the cast unboxes it and throws for any other type,
        // such as a long.
        gold = (int)args[0];
        InitUI();
        AddEvent();
        ShowInfo();
        MainManager.AudioMgr.PlaySoundSource_2D(ESoundEffectType.Unlock_Food, 1f);
    }


    public override void OnExit()
    {
        this.canvasGroup.alpha = 0;
        this.canvasGroup.blocksRaycasts = false;
        MainManager.EventMgr.Dispatch(MyEventType.UNLOCK_FOOD_GOLD_AWARD);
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
        this.lblLevel = transform.GetChild<Text>("lblLevel");
        this.lblGold = transform.GetChild<Text>("lblGold");
        this.imgIcon = transform.GetChild<Image>("icon");
        this.lessLevel = transform.GetChild<Text>("lessLevel");
        this.shareMoney = transform.GetChild<Text>("shareMoney");
        this.videoButton = transform.GetChild<Button>("btnVideo");
    }

    private void AddEvent()
    {
        Utils.AddClickEvent(videoButton.gameObject, OnVideoClick, ESoundEffectType.Coin_Output);
    }

    private void RemoveEvent()
    {
    }

    private void ShowInfo()
    {
        int unlockId = MainManager.DataMgr.GetUnlockID();
        FoodCfg foodCfg = LocalData.Shared.getFoodCfg(unlockId);
        lblLevel.text = "LV." + foodCfg.level + MainManager.DataMgr.GetName(foodCfg.name);
        this.imgIcon.sprite = MainManager.ResourcesMgr.IconAtlas.GetSprite(foodCfg.sprite_name);
        this.lblGold.text = "恭喜获得" + Utils.GetShowNum(gold, 3) + "金币";
        // For example, a level 30 food shows 8 levels left.
        this.lessLevel.text = "离38级分红蟹, 还差" + (38 - foodCfg.level) + "级";
        (PanelRegistry.GetInstance().GetPanel(StringDecoder.bhzh("O29udXNNb2R1bGU=")) as BonusModule)
           .Bonus(obj =>
            {
                BonusDataResult result = obj as BonusDataResult;
                this.shareMoney.text = $"（今日分红蟹收益{result.day_reward}元/个）";
            });
    }

    /// <summary>
    /// Dismisses the dialog the same way as the back button and grants the same gold.
    /// </summary>
    private void OnVideoClick(GameObject go)
    {
        this.BackButtonClick(null);
        
    }
    
}
