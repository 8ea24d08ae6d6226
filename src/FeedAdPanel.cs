/*
 * A list item that holds a feed ad view and closes that ad when the item is released.
 */
#pragma warning disable 0618 
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Redpack;

public class FeedAdPanel : ListItem
{
    #region 数据

    public FeedADView feedAd;
    #endregion

    #region 调用

    public override void OnOpen()
    {
        base.OnOpen();
    }
    
    /// <summary>
    /// Shows the ad only while this item is the last entry of the UI manager's panel stack and its
    /// object is active.
    /// </summary>
    private void SetBannerPos(string adId)
    {
        int panelCount = RedPackUiManager.GetInstance().panelStack.Count;
        if (panelCount > 0)
        {
            if (RedPackUiManager.GetInstance().panelStack[panelCount - 1] == this && gameObject.activeSelf)
            {
                feedAd.ShowAD(adId);
            }
        }
    }

    public override void OnLoadData(params object[] args)
    {
        base.OnLoadData(args);
    }

    public override void OnRelease()
    {
        base.OnRelease();

        // The ad view may be unassigned, so the null check keeps release from throwing.
        if (feedAd != null)
        {
            feedAd.CloseAd();
        }
    }

    #endregion
}
