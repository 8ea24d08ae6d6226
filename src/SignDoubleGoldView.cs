#pragma warning disable 0618 
using UnityEngine;
using UnityEngine.UI;
using Redpack;

/// <summary>
/// Award offer: shows the gold, doubles it after a reward video (GrantDoubleGold) or closes through
/// closeButton (Close, where subclasses claim the plain award).
/// </summary>
public class SignDoubleGoldView : PanelBase
{
    #region 数据

    public Text Text_money;
    public Button doubleButton;
    public Button closeButton;
    protected int gold;

    #endregion

    #region 调用

    public override void OnOpen()
    {
        base.OnOpen();
        doubleButton.onClick.AddListener(OnDoubleClick);
        ModuleBootstrap.BindClick(doubleButton, ButtonSound.click);
        closeButton.onClick.AddListener(Close);
        ModuleBootstrap.BindClick(closeButton, ButtonSound.off);
        PlayMusic();
    }

    /// <summary>
    /// args[0] is the gold (boxed int); with null the subclass shows its own amount.
    /// </summary>
    public override void OnLoadData(params object[] args)
    {
        base.OnLoadData(args);
        if (args != null)
        {
            gold = (int)args[0];
            Text_money.text = gold.ToString();
        }
    }

    private void OnDoubleClick()
    {
        if (AdManager.GetInstance().IsRewardAvailable())
        {
            AdManager.GetInstance().ShowRewardAd(ok => { if (ok) { GrantDoubleGold(); } });
        }
        else
        {
            AdManager.GetInstance().ShowRewardAdWithTip(ok => { if (ok) { GrantDoubleGold(); } });
        }
    }

    /// <summary>
    /// Called when the reward video of the double button has been watched; the subclass grants the
    /// doubled award. The base has no award of its own.
    /// </summary>
    public virtual void GrantDoubleGold()
    {
    }

    public virtual void PlayMusic()
    {
        AudioManager.Instance.PlayMusic(ButtonSound.goldAward, false);
    }

    public override void OnRelease()
    {
        base.OnRelease();
        doubleButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
    }

    #endregion
}
