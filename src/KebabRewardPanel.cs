/*
 * A double-gold reward view loaded with a gold amount and a type. Type 1 or 2 picks which of two
 * children of the double button is visible. The double action sends the result request with that
 * type. On success it opens the SignFormThree result panel, closes this panel and credits the
 * received gold. On failure it only closes. Closing normally sends the request with mode 0,
 * guarded so that repeated taps send it once per open.
 */
#pragma warning disable 0618 
using UnityEngine;
using UnityEngine.UI;
using Redpack;

public class KebabRewardPanel : SignDoubleGoldView
{
    #region 数据

    GameModule gameModule;
    int rewardGold;
    int type;

    #endregion

    #region 调用

    public override void OnOpen()
    {
        base.OnOpen();
        // The guard is reset on each open, because the same panel instance can be shown again.
        closeRequested = false;

        gameModule = PanelRegistry.GetInstance().GetPanel(StringDecoder.Decode12("FGFtZU1vZHVsZQ==")) as GameModule;
    }
    public override void OnLoadData(params object[] args)
    {
        // Only the gold amount goes to the base view; the second argument is kept here as the
        // type.
        base.OnLoadData(new object[] { args[0] });
        rewardGold = (int)args[0];
        type = (int)args[1];
        initkebab();
    }
    private void initkebab()
    {
        // Types other than 1 and 2 leave both children as they were.
        switch (type)
        {
            case 1:
                AppExtMethod.GetChild<Transform>(doubleButton.transform, StringDecoder.Decode13("sW91Ymxl")).gameObject.SetActive(true);
                AppExtMethod.GetChild<Transform>(doubleButton.transform, StringDecoder.Decode13("pnVwZXJEb3VibGU=")).gameObject.SetActive(false);
                break;
            case 2:
                AppExtMethod.GetChild<Transform>(doubleButton.transform, StringDecoder.Decode13("sW91Ymxl")).gameObject.SetActive(false);
                AppExtMethod.GetChild<Transform>(doubleButton.transform, StringDecoder.Decode13("pnVwZXJEb3VibGU=")).gameObject.SetActive(true);
                break;
        }
    }


    public override void GrantDoubleGold()
    {
        // Any other type sends no request and leaves the panel open.
        switch (type)
        {
            case 1:
                gameModule.KebabResultReq(gold, 1, (a) =>
                 {
                     int _re = ((KebabAwardInformation)a).receive_gold;
                     // Opens the result panel before closing this one, then adds the server's
                     // received gold, not the local amount, to the current user.
                     RedPackUiManager.GetInstance().OpenPanel(PanelId.SignFormThree, new object[] { _re, true });
                     RedPackUiManager.GetInstance().ClosePanel(this);
                     ModuleBootstrap.CurrentUser.GoldChange(_re);
                 }, () =>
                 {
                     RedPackUiManager.GetInstance().ClosePanel(this);
                 });
                break;
            case 2:
                gameModule.KebabResultReq(gold, 2, (a) =>
                 {
                     int _re = ((KebabAwardInformation)a).receive_gold;
                     RedPackUiManager.GetInstance().OpenPanel(PanelId.SignFormThree, new object[] { _re, true });
                     RedPackUiManager.GetInstance().ClosePanel(this);
                     ModuleBootstrap.CurrentUser.GoldChange(_re);
                 }, () =>
                 {
                     RedPackUiManager.GetInstance().ClosePanel(this);
                 });
                break;
        }
    }

    bool closeRequested;//防止多次点击

    public override void Close()
    {
        // Stops a second tap from sending another mode-0 request.
        if (closeRequested)
        {
            return;
        }
        closeRequested = true;
        // Mode 0 asks for the plain reward. Gold is credited only in the success callback, and the
        // empty failure callback grants nothing. base.Close runs at once, without waiting for the
        // reply.
        gameModule.KebabResultReq(gold, 0, delegate (object a)
        {
            KebabAwardInformation _re = (KebabAwardInformation)a;
            ModuleBootstrap.CurrentUser.GoldChange(_re.receive_gold);
        }, delegate ()
        {
        });
        base.Close();
    }

    #endregion
}
