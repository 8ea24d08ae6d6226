/*
 * A panel that only shows and hides itself. OnEnter makes the CanvasGroup visible and clickable,
 * OnPause and OnExit hide it and stop it catching raycasts, OnResume shows it again, and the back,
 * confirm and cancel handlers all pop the top panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FoodStreetCurrIncomeIntro : BasePanel
{
    private Button btnCancel;
    public override void BackButtonClick(GameObject gameObject)
    {
        MainManager.UIMgr.PopPanel();
    }
    public override void OnEnter(params object[] args)
    {
        // The CanvasGroup is fetched or added on the first enter only, so OnExit, OnPause and
        // OnResume depend on OnEnter having run first.
        if (canvasGroup == null)
        {
            canvasGroup = transform.GetOrAddComponent<CanvasGroup>();
        }
        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = true;
        InitUI();
        AddEvent();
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
    }
    private void RemoveEvent()
    {
    }
    private void OnConfirmClick(GameObject gameObject)
    {
        BackButtonClick(null);
    }
    private void OnCancelClick(GameObject gameObject)
    {
        BackButtonClick(null);
    }
}
