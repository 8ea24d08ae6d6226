/*
 * A plain panel whose close button closes it through the UI manager. The listener is added on each
 * open and removed on release, so opens and releases must stay paired or one tap closes more than
 * once.
 */
#pragma warning disable 0618 
using DG.Tweening;
using Redpack;
using UnityEngine;
using UnityEngine.UI;

public class ClosablePanel : PanelBase
{
    #region 数据

    public Button closeButton;

    #endregion

    #region 调用

    public override void OnOpen()
    {
        base.OnOpen();
        closeButton.onClick.AddListener(Close);
    }
    public override void OnLoadData(params object[] args)
    {
        base.OnLoadData(args);
      
    }

    public override void OnRelease()
    {
        base.OnRelease();
        closeButton.onClick.RemoveListener(Close);
    }

    public override void Close()
    {
        RedPackUiManager.GetInstance().ClosePanel(this);
    }

    #endregion
}
