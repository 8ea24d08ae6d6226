/*
 * Shows the food item for a given level and lets the player watch a rewarded ad to receive it.
 * OnEnter reads the level from its arguments, copies it to the FallGift singleton, registers the
 * video button's click handler and fills in the icon and name from the data manager. A click first
 * asks MergeLevel for an empty slot and only then requests the ad; every outcome pops this panel.
 * Visibility is driven by the CanvasGroup's alpha and raycast blocking through enter, pause,
 * resume and exit.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FallGiftRewardDialog : BasePanel
{
    private int currLevel = 1;
    public Image foodImage;
    public Text foodName;
    public Button videoButton;

    private FoodCfg itemCurr;

    public override void BackButtonClick(GameObject gameObject)
    {
        MainManager.UIMgr.PopPanel();
    }
    public override void OnEnter(params object[] args)
    {
        if (canvasGroup == null)
        {
            canvasGroup = transform.GetOrAddComponent<CanvasGroup>();
        }
        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = true;
        // args[0] must hold a boxed int; the unboxing cast throws if it is missing or of another
        // type. The same level is written to FallGift.Instance so that the singleton holds the
        // level this dialog shows.
        currLevel = (int)args[0];
        FallGift.Instance.level = currLevel;
        InitUI();
        AddEvent();
        ShowInfo();
    }
    public override void OnExit()
    {
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
        RemoveEvent();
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
    private void InitUI()
    {
    }
    private void AddEvent()
    {
        Utils.AddClickEvent(videoButton.gameObject, OnVideoClick,ESoundEffectType.Coin_Output);
    }
    private void RemoveEvent()
    {

    }

    private void ShowInfo()
    {
        itemCurr = MainManager.DataMgr.GetItemByLevel(currLevel);
        foodImage.sprite = MainManager.ResourcesMgr.IconAtlas.GetSprite(itemCurr.sprite_name);
        // The label joins a decoded prefix, the level number and the looked-up name, so level 3
        // puts "3" between the prefix and the name.
        foodName.text = StringDecoder.bibb("mXYu") + currLevel + MainManager.DataMgr.GetName(itemCurr.name);
    }

    private void OnVideoClick(GameObject gameObject)
    {
        // The slot check runs before any ad is requested; with no free slot the panel closes, a
        // message is shown and no ad plays.
        if (MergeLevel.Instance.FindEmptySlot() == null)
        {
            //没有空余槽
            BackButtonClick(null);
            Redpack.RedPackUiManager.GetInstance().ShowMessage(StringDecoder.bibc("Cr2g55qE6aSQ5qGM5ruh5LqG77yM6K+35YWI5ZCI5oiQ5oiW6ICF5Zue5pS2"));
            return;
        }

        Redpack.AdManager.GetInstance().ShowRewardAd((isOk) =>
        {
            if (isOk)
            {
                // The panel is popped before FallGift.Instance.Receive runs, and the failure
                // branch pops it too.
                BackButtonClick(null);
                Debug.Log(StringDecoder.bibd("ib+A5Yqx6KeG6aKR5pKt5pS+5a6M5oiQ77yB"));
                FallGift.Instance.Receive();
            }
            else
            {
                Debug.Log(StringDecoder.bibd("ib+A5Yqx6KeG6aKR5pKt5pS+5aSx6LSl77yB"));
                BackButtonClick(null);
            }
        });
    }
}
