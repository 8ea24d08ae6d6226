/*
 * A sign-ad view that reads a gold amount from the first load argument and forwards only that
 * value to the base view. On open it also fetches a game module from the panel registry.
 */
#pragma warning disable 0618 
using UnityEngine;
using UnityEngine.UI;
using Redpack;

public class GoldAwardPanel : SignAdView
{
    #region 数据

    GameModule gameModule;
    int gold;

    #endregion

    #region 调用

    public override void OnOpen()
    {
        base.OnOpen();
        gameModule = PanelRegistry.GetInstance().GetPanel(StringDecoder.Decode12("FGFtZU1vZHVsZQ==")) as GameModule;
    }
    public override void OnLoadData(params object[] args)
    {
        // The cast throws unless the first argument is a boxed int.
        gold = (int)args[0];
        whichDouble();
    }
    private void whichDouble()
    {
        base.OnLoadData(new object[] { gold });

    }

    public override void Close()
    {
        base.Close();
    }

    #endregion
}
