/*
 * Closes itself two seconds after opening, or sooner when message 10009 is dispatched. Both paths
 * go through the UI manager's ClosePanel. The message subscription made in OnOpen is dropped in
 * OnRelease.
 */
#pragma warning disable 0618 
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Redpack;

public class AutoClosePanel : PanelBase
{
    #region 数据


    #endregion

    #region 调用

    public override void OnOpen()
    {
        base.OnOpen();
        // Subscribed on every open; the matching removal in OnRelease keeps repeated opens from
        // stacking duplicate handlers.
        MessageDispacher.Instance.AddNotification(10009, OnCloseNotification);
        StartCoroutine(CloseAfterDelay());
    }
    IEnumerator CloseAfterDelay()
    {
        yield return new WaitForSeconds(2);
        RedPackUiManager.GetInstance().ClosePanel(this);
    }

    public override void OnRelease()
    {
        base.OnRelease();
        MessageDispacher.Instance.RemoveNotification(10009, OnCloseNotification);
        StopCoroutine(CloseAfterDelay());
    }

    private void OnCloseNotification(Notification note)
    {
        RedPackUiManager.GetInstance().ClosePanel(this);
    }

    #endregion
}
