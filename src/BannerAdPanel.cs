/*
 * A sign-in view that also requests a 600 by 600 feed ad placed in the middle of the screen. When
 * the ad manager calls back with an ad id, the ad is shown only if this panel is still the top
 * entry of the UI manager's panel stack and is active. Releasing the panel closes the ad.
 */
#pragma warning disable 0618 
using System;
using UnityEngine;
using UnityEngine.UI;
using Redpack;

public class BannerAdPanel : SignPanelView
{
    #region 数据

    public FeedADView feedAd;

    #endregion

    #region 调用

    public override void OnOpen()
    {
        base.OnOpen();
        // Falls back to finding the ad view by its child path when no inspector reference was
        // assigned.
        if (feedAd == null)
        {
            feedAd = transform.Find(StringDecoder.Decode14("d29udGVudC9hZHZlcnQvSW1hZ2VfYWQvQURWaWV3")).GetComponent<FeedADView>();
        }
        AdRequest adp = new AdRequest(2, 1);
        adp.Placement = AdPosition.middle;
        adp.Size = new Vector2(600f, 600f);
        adp.Callback = new Action<string>(SetBannerPos);

        AdManager.GetInstance().RegisterRequest(adp);
    }

    private void SetBannerPos(string adId)
    {
        int panelCount = RedPackUiManager.GetInstance().panelStack.Count;
        if (panelCount > 0)
        {
            // Guards against a late callback after another panel was pushed on top or this one was
            // hidden; an empty stack shows nothing.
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
        if (feedAd != null)
        {
            feedAd.CloseAd();
        }
    }

    public override void Close()
    {
        base.Close();
    }

    #endregion
}
