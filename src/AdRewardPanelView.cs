#pragma warning disable 0618 
using System;
using UnityEngine;
using UnityEngine.UI;
using Redpack;

/// <summary>
/// Gift-box popup: closes through closeButton and shows a feed ad (OnAdShow) while it is the top
/// panel.
/// </summary>
public class AdRewardPanelView : PanelBase
{
    #region 数据

    public Button closeButton;
    public FeedADView feedAd;

    #endregion

    #region 调用

    public override void OnOpen()
    {
        base.OnOpen();
        closeButton.onClick.AddListener(Close);
        ModuleBootstrap.BindClick(closeButton, ButtonSound.click);
    }

    /// <summary>
    /// Runs on open and when the panel is the top again.
    /// </summary>
    public override void OnRefresh()
    {
        base.OnRefresh();
        OnAdShow();
    }

    /// <summary>
    /// Requests the feed ad; it is shown only if this panel is still the active top panel.
    /// </summary>
    public virtual void OnAdShow()
    {
        AdRequest param = new AdRequest(0, 2);
        param.Placement = AdPosition.Award20002;
        param.Size = new Vector2(655, 490);
        param.count = 2;
        param.Callback = OnFeedAdLoaded;
        AdManager.GetInstance().RegisterRequest(param);
    }

    private void OnFeedAdLoaded(string adId)
    {
        int c = RedPackUiManager.GetInstance().panelStack.Count;
        if (c > 0 && RedPackUiManager.GetInstance().panelStack[c - 1] == this && gameObject.activeSelf)
        {
            feedAd.ShowAD(adId);
        }
    }

    public override void OnRelease()
    {
        base.OnRelease();
        closeButton.onClick.RemoveAllListeners();
        feedAd.CloseAd();
    }

    #endregion
}
