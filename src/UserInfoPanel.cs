/*
 * Shows the current user's profile (gold, money, id, nickname and avatar), with buttons for
 * closing and for opening the agreement and privacy panels. OnOpen binds the buttons with click
 * sounds and fills the view from ModuleBootstrap.CurrentUser. OnRefresh requests a feed ad, and
 * its callback shows the ad only while this panel is on top. OnRelease unbinds the buttons and
 * closes the ad.
 */
using UnityEngine;
using UnityEngine.UI;
using Redpack;

public class UserInfoPanel : PanelBase
{
    public ScrollRect scrollRect;
    public Text txtName;
    public Text idText, goldText, moneyText;
    public RawImage avatarImage;

    public Button closeButton, userButton, privateButton;
    public FeedADView adView;

    public override void OnOpen()
    {
        base.OnOpen();


        // Each button gets its own listener plus a click sound through BindClick; OnRelease
        // removes all listeners, so reopening does not double them.
        closeButton.onClick.AddListener(Close);
        Redpack.ModuleBootstrap.BindClick(closeButton, Redpack.ButtonSound.click);
        userButton.onClick.AddListener(onBtnUser);
        Redpack.ModuleBootstrap.BindClick(userButton, Redpack.ButtonSound.click);
        privateButton.onClick.AddListener(onBtnPrivate);
        Redpack.ModuleBootstrap.BindClick(privateButton, Redpack.ButtonSound.click);
        RefreshView();


    }
    public override void OnRefresh()
    {
        base.OnRefresh();
        Redpack.AdRequest param = new Redpack.AdRequest(0, 2);
        param.Placement = Redpack.AdPosition.Award20002;
        param.Size = new UnityEngine.Vector2(655, 490);
        param.count = 2;
        param.Callback =(a=> { OnAdLoaded(a); });
        Redpack.AdManager.GetInstance().RegisterRequest(param);
    }
    void OnAdLoaded(string a)
    {
        var count = Redpack.RedPackUiManager.GetInstance().panelStack.Count;
        // Ads can arrive late, so the ad is shown only if this panel is the last entry in
        // panelStack and its object is active.
        if (count > 0 && Redpack.RedPackUiManager.GetInstance().panelStack[count - 1] == this&& this.gameObject.activeSelf)
        {
            adView.ShowAD(a);
        }
    }
    public override void OnLoadData(params object[] args)
    {
        base.OnLoadData(args);
    }
    public override void OnRelease()
    {
        base.OnRelease();
        closeButton.onClick.RemoveAllListeners();
        userButton.onClick.RemoveAllListeners();
        privateButton.onClick.RemoveAllListeners();
        adView.CloseAd();

    }
    public override void Close()
    {
        Redpack.RedPackUiManager.GetInstance().ClosePanel(this);
    }
    public void RefreshView()
    {
        Debug.Log(StringDecoder.biux("SklfVXNlcmluZm8gUmVmcmVzaFZpZXc="));
        goldText.text = Redpack.ModuleBootstrap.CurrentUser.gold.ToString();
        moneyText.text = Redpack.ModuleBootstrap.CurrentUser.money.ToString(StringDecoder.biux("Ly4wMA=="));
        // A user with an empty avatar gets a fixed placeholder name instead of the nickname, and
        // the image is hidden.
        if (Redpack.ModuleBootstrap.CurrentUser.avatar != "")
        {
            txtName.text = Redpack.ModuleBootstrap.CurrentUser.nickname;
            // The texture loads asynchronously; OnAvatarLoaded re-activates the image, which
            // undoes any earlier hide caused by an empty avatar.
            Redpack.NetManager.GetInstance().RequestTexture(Redpack.ModuleBootstrap.CurrentUser.avatar, a=>{ OnAvatarLoaded(a);});
        }
        else
        {
            this.avatarImage.gameObject.SetActive(false);
            txtName.text = StringDecoder.biux("+bi45a6i");
        }
        idText.text = StringDecoder.biux("VkQ6") + Redpack.ModuleBootstrap.CurrentUser.id;
    }

    void onBtnUser()
    {
        Redpack.RedPackUiManager.GetInstance().OpenPanel(Redpack.PanelId.AgreementForm, new object[0]);
    }
    void onBtnPrivate()
    {
        Redpack.RedPackUiManager.GetInstance().OpenPanel(Redpack.PanelId.PrivacyForm, new object[0]);
    }

    void OnAvatarLoaded(object a)
    {
        this.avatarImage.gameObject.SetActive(true);
        // A result that is not a Texture2D leaves the texture null while the image is still shown.
        this.avatarImage.texture = a as Texture2D;
    }
}
