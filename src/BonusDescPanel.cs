using UnityEngine;

/// <summary>
/// Rules of the dividend crab: the description text of its view, closed by the view's close
/// button (bound by BasePanel).
/// </summary>
public class BonusDescPanel : BasePanel
{
    public override void OnEnter(params object[] args)
    {
        if (canvasGroup == null)
        {
            canvasGroup = transform.GetOrAddComponent<CanvasGroup>();
        }
        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = true;
    }

    public override void OnExit()
    {
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
    }

    public override void OnPause()
    {
        canvasGroup.blocksRaycasts = false;
    }

    public override void OnResume()
    {
        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = true;
    }
}
