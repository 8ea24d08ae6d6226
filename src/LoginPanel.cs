/*
 * Shows the login screen and holds the user's consent state, which starts checked on every open
 * and must be checked before the platform login or the close path can run. OnOpen hides the tip
 * objects, wires every button and picks one of two layouts. OnRelease detaches those same handlers
 * before sending the player to the home panel.
 */
using DG.Tweening;
using Redpack;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Windows;
using Button = UnityEngine.UI.Button;
using Image = UnityEngine.UI.Image;
using Vector3 = UnityEngine.Vector3;

public class LoginPanel : PanelBase
{
    public Button WeChatLoginButton;
    public Button CloseButton;
    public Button AgreeToggleButton;
    public Button UserAgreementButton;
    public Button PrivacyPolicyButton;
    public Image AgreeCheckImage;
    /// <summary>
    /// Consent flag, flipped only by the check button. While it is false, both the platform login
    /// and the close path show a message and stop.
    /// </summary>
    private bool isAgreed;
    public Button HideTipButton;
    public GameObject img;
    public GameObject TipBackground;
    public Button LoginOnlyButton;
    public override void OnOpen()
    {
        base.OnOpen();
        // Consent is granted again on every open, whatever its state at the last close.
        // AgreeCheckImage is not touched here, so it keeps whatever visibility it had.
        isAgreed = true;
        img.SetActive(false);
        TipBackground.SetActive(false);
        HideTipButton.gameObject.SetActive(false);
        WeChatLoginButton.onClick.AddListener(onBtnWxLogin);
        CloseButton.onClick.AddListener(onBtnLogin);
        AgreeToggleButton.onClick.AddListener(onBtnGou);
        UserAgreementButton.onClick.AddListener(onBtnUser);
        PrivacyPolicyButton.onClick.AddListener(onBtnPrivate);
        HideTipButton.onClick.AddListener(onBtnGuan);
        LoginOnlyButton.onClick.AddListener(onBtnLogin);
        // A param4 of 1 leaves only the single login button visible. Any other value shows the
        // platform login, close, check and two agreement buttons, and also opens the share reward
        // panel.
        if (MainManager.Instance.versionValue.param4 == 1)
        {
            LoginOnlyButton.gameObject.SetActive(true);
            WeChatLoginButton.gameObject.SetActive(false);
            CloseButton.gameObject.SetActive(false);
            AgreeToggleButton.gameObject.SetActive(false);
            UserAgreementButton.gameObject.SetActive(false);
            PrivacyPolicyButton.gameObject.SetActive(false);
        }
        else
        {
            // Only this branch opens the share reward panel alongside the login panel.
            RedPackUiManager.GetInstance().OpenPanel(PanelId.ShareRewardForm);
            LoginOnlyButton.gameObject.SetActive(false);
            WeChatLoginButton.gameObject.SetActive(true);
            CloseButton.gameObject.SetActive(true);
            AgreeToggleButton.gameObject.SetActive(true);
            UserAgreementButton.gameObject.SetActive(true);
            PrivacyPolicyButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 加载UI数据
    /// </summary>
    public override void OnLoadData(params object[] args)
    {
        base.OnLoadData(args);
    }

    /// <summary>
    /// 关闭时
    /// </summary>
    public override void OnRelease()
    {
        base.OnRelease();
        // RemoveListener only detaches a delegate equal to the one added, so each line here must
        // pair a button with the same method group it was given in OnOpen.
        WeChatLoginButton.onClick.RemoveListener(onBtnWxLogin);
        CloseButton.onClick.RemoveListener(onBtnLogin);
        AgreeToggleButton.onClick.RemoveListener(onBtnGou);
        UserAgreementButton.onClick.RemoveListener(onBtnUser);
        PrivacyPolicyButton.onClick.RemoveListener(onBtnPrivate);
        HideTipButton.onClick.RemoveListener(onBtnGuan);
        LoginOnlyButton.onClick.RemoveListener(onBtnLogin);
        // Home is pushed after listeners are removed, so every close of this panel, by either
        // button or Close, leads to the home panel.
        MainManager.UIMgr.PushPanel(UIPanelType.Home);
    }
    /// <summary>
    /// 点击事件
    /// </summary>
    private void onBtnWxLogin()
    {
        // The consent message is shown and the platform login call is skipped entirely.
        if (isAgreed == false)
        {
            RedPackUiManager.GetInstance().ShowMessage(StringDecoder.bisg("R6+36ZiF6K+75bm25ZCM5oSP55So5oi35Y2P6K6u5ZKM6ZqQ56eB5pS/562W"));
            return;
        }
        PlatformBridge.GetInstance().WxLogin(StringDecoder.bisg("zWFyYmVjdWU="));
    }
    /// <summary>
    /// 匿名登录
    /// </summary>
    private void onBtnLogin()
    {
        // The close button, the single login button and Close all route here, so the consent
        // check also gates simply closing the panel.
        if (isAgreed == false)
        {
            RedPackUiManager.GetInstance().ShowMessage(StringDecoder.bish("aK+36ZiF6K+75bm25ZCM5oSP55So5oi35Y2P6K6u5ZKM6ZqQ56eB5pS/562W"));
            return;
        }
        RedPackUiManager.GetInstance().ClosePanel(this);
    }

    public override void Close()
    {
        onBtnLogin();
    }

    /// <summary>
    /// 点击勾子
    /// </summary>
    private void onBtnGou()
    {
        // Each press flips consent, and the check image's visibility follows the new value.
        isAgreed = !isAgreed;
        AgreeCheckImage.gameObject.SetActive(isAgreed);
    }
    private void onBtnUser()
    {
        RedPackUiManager.GetInstance().OpenPanel(PanelId.AgreementForm);
    }
    private void onBtnPrivate()
    {
        RedPackUiManager.GetInstance().OpenPanel(PanelId.PrivacyForm);
    }
    private void onBtnGuan()
    {
        // Hides the same three tip objects that OnOpen hides. Nothing in this class makes them
        // visible.
        img.SetActive(false);
        TipBackground.SetActive(false);
        HideTipButton.gameObject.SetActive(false);
    }


}
