using UnityEngine;

/// <summary>
/// The hub panel at the bottom of the stack, pushed when the login panel closes. On its first
/// enter after a start with offline earnings it opens the offline coins dialog.
/// </summary>
public class Home : BasePanel
{
    public override void OnEnter(params object[] args)
    {
        if (canvasGroup == null)
        {
            canvasGroup = transform.GetOrAddComponent<CanvasGroup>();
        }
        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = true;

        if (FoodDao.Instance.ExistOfflineAward())
        {
            MainManager.Instance.bShowOfflineTime = false;
            MainManager.UIMgr.PushPanel(UIPanelType.CoinOffline);
        }
    }

    public override void OnExit()
    {
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
    }

    /// <summary>
    /// Stays visible under the panel on top, but takes no input.
    /// </summary>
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
