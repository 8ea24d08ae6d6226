/*
 * A login prompt with two buttons. Login calls the platform bridge's WxLogin with a fixed
 * argument, and cancel closes the panel. Both buttons get click sounds on open, and every listener
 * is removed on release.
 */
#pragma warning disable 0618 
using UnityEngine;
using UnityEngine.UI;
using Redpack;

public class WxLoginPanel : PanelBase
{
    #region 数据

    public Button loginButton;
    public Button cancelButton;

    #endregion

    #region 调用

    public override void OnOpen()
    {
        base.OnOpen();
        loginButton.onClick.AddListener(OnLoginClick);
        ModuleBootstrap.BindClick(loginButton, ButtonSound.click);
        cancelButton.onClick.AddListener(OnCancelClick);
        ModuleBootstrap.BindClick(cancelButton, ButtonSound.click);
    }

    public override void OnLoadData(params object[] args)
    {
        base.OnLoadData(args);
    }
    
    public override void OnRelease()
    {
        base.OnRelease();
        loginButton.onClick.RemoveAllListeners();
        cancelButton.onClick.RemoveAllListeners();
    }
    /// <summary>
    /// 通过登入按钮执行登入操作
    /// </summary>
    void OnLoginClick()
    {
        // The panel stays open after this call; nothing here closes it when login succeeds.
        PlatformBridge.GetInstance().WxLogin(StringDecoder.Decode16("q2FyYmVjdWU="));
    }

    private void OnCancelClick()
    {
        RedPackUiManager.GetInstance().ClosePanel(this);
    }
    #endregion
}
