#pragma warning disable 0618 
using UnityEngine;
using UnityEngine.UI;
using Redpack;

/// <summary>
/// Result popup: shows the amount handed to OnLoadData (int gold or float copper) in Text_money and
/// closes through closeButton. Called with null, it leaves Text_money to the subclass.
/// </summary>
public class SignAdView : PanelBase
{
    #region 数据

    public Text Text_money;
    public Button closeButton;

    #endregion

    #region 调用

    public override void OnOpen()
    {
        base.OnOpen();
        closeButton.onClick.AddListener(Close);
        ModuleBootstrap.BindClick(closeButton, ButtonSound.click);
    }

    public override void OnLoadData(params object[] args)
    {
        base.OnLoadData(args);
        if (args != null)
        {
            Text_money.text = args[0].ToString();
        }
    }

    public override void OnRelease()
    {
        base.OnRelease();
        closeButton.onClick.RemoveAllListeners();
    }

    #endregion
}
