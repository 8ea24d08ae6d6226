#pragma warning disable 0618 
using UnityEngine;
using UnityEngine.UI;
using Redpack;

/// <summary>
/// Lucky-card gold offer: doubling after a reward video opens the claim with video (KjFormTwo, true);
/// closing opens the plain claim (KjFormTwo, false).
/// </summary>
public class KjForm : SignDoubleGoldView
{
    private FuKaItem fuKaItem;

    public override void OnLoadData(params object[] args)
    {
        // args: gold (int), the card (FuKaItem).
        base.OnLoadData(args);
        fuKaItem = (FuKaItem)args[1];
    }

    public override void GrantDoubleGold()
    {
        RedPackUiManager.GetInstance().OpenPanel(PanelId.KjFormTwo, fuKaItem, true);
        base.Close();
    }

    public override void Close()
    {
        RedPackUiManager.GetInstance().OpenPanel(PanelId.KjFormTwo, fuKaItem, false);
        base.Close();
    }
}

/// <summary>
/// Lucky-card copper offer: doubling after a reward video opens the result with video (KjFormFour,
/// true); closing opens the plain result (KjFormFour, false).
/// </summary>
public class KjFormThree : SignDoubleGoldView
{
    private FuKaItem fuKaItem;

    public override void PlayMusic()
    {
        AudioManager.Instance.PlayMusic(ButtonSound.moneyAward, false);
    }

    public override void OnLoadData(params object[] args)
    {
        // args: game_gold (float), the card (FuKaItem).
        base.OnLoadData(null);
        fuKaItem = (FuKaItem)args[1];
        Text_money.text = string.Format(StringDecoder.biso("M3swfemTnOmSsQ=="), Utils.GetShowNum((float)args[0], 3));
    }

    public override void GrantDoubleGold()
    {
        RedPackUiManager.GetInstance().OpenPanel(PanelId.KjFormFour, fuKaItem, true);
        base.Close();
    }

    public override void Close()
    {
        RedPackUiManager.GetInstance().OpenPanel(PanelId.KjFormFour, fuKaItem, false);
        base.Close();
    }
}
