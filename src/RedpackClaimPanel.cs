/*
 * A sign-ad view that claims the reward for a card. The second load argument picks request mode 1
 * (opened directly) or mode 0. The reply's gold goes to the base view, or null when the reply is
 * null. Closing also closes the scratch form and returns to the main form.
 */
#pragma warning disable 0618

using System;
using UnityEngine;
using UnityEngine.UI;
using Redpack;

public class RedpackClaimPanel : SignAdView
{
    #region 数据

    FuKaItem fuKaItem;
    FukaModule fukaModule;

    #endregion

    #region 调用

    public override void OnOpen()
    {
        base.OnOpen();
        fukaModule = PanelRegistry.GetInstance().GetPanel(TextDecoder.bipn("sHVrYU1vZHVsZQ==")) as FukaModule;
    }
    public override void OnLoadData(params object[] args)
    {
        fuKaItem = (FuKaItem)args[0];
        if ((bool)args[1]) //代表进来直接选中打开
        {
            fukaModule.RequestFuKaReward(fuKaItem.id, 1, (a) =>
              {
                  // A null reply still loads the base view, with null arguments, so the panel is
                  // never left unloaded.
                  if (a == null)
                  {
                      base.OnLoadData(null);
                      return;
                  }
                  FuKaAward af = (FuKaAward)a;
                  base.OnLoadData(new object[] { af.gold });
              });
        }
        else
        {
            fukaModule.RequestFuKaReward(fuKaItem.id, 0, (a) =>
              {
                  if (a == null)
                  {
                      base.OnLoadData(null);
                      return;
                  }
                  FuKaAward af = (FuKaAward)a;
                  base.OnLoadData(new object[] { af.gold });
              });
        }
    }

    /// <summary>
    /// Order is base close, then the scratch form closed, then the main form opened.
    /// </summary>
    public override void Close()
    {
        base.Close();
        RedPackUiManager.GetInstance().ClosePanelById(PanelId.ScratchForm);
        RedPackUiManager.GetInstance().OpenPanel(PanelId.MainForm, Array.Empty<object>());
    }

    #endregion
}
