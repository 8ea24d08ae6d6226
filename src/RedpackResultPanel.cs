/*
 * A result view for a scratched card. On load it claims the card's reward, with mode 1 when the
 * second argument is true and mode 0 otherwise. It then shows the reply's game gold as the money
 * text. A button found on open is wired to Close, which returns to the main form and closes the
 * scratch form.
 */
#pragma warning disable 0618

using System;
using UnityEngine;
using UnityEngine.UI;
using Redpack;

public class RedpackResultPanel : SignAdView
{
    #region 数据

    FuKaItem fuKaItem;
    FukaModule fukaModule;
    public Button openButton;

    #endregion

    #region 调用

    public override void OnOpen()
    {
        base.OnOpen();
        fukaModule = PanelRegistry.GetInstance().GetPanel(TextDecoder.bipn("sHVrYU1vZHVsZQ==")) as FukaModule;
        if (openButton == null)
        {
            // Falls back to the child path when no button was assigned in the inspector.
            openButton = transform.Find(StringDecoder.bisr("s29udGVudC9TaWduUGFuZWwvSW1hZ2VfaGVhZC9CdXR0b25fZG91Ymxl")).GetComponent<Button>();
        }
        // Added on every open and removed in OnRelease, so each open and release must stay paired
        // or Close runs more than once per tap.
        openButton.onClick.AddListener(Close);
    }

    public override void OnLoadData(params object[] args)
    {
        fuKaItem = (FuKaItem)args[0];
        if ((bool)args[1]) //代表进来直接选中打开
        {
            // Mode 1 is sent when the card was opened directly, mode 0 otherwise; both callbacks
            // do the same work.
            fukaModule.RequestFuKaReward(fuKaItem.id, 1, (a) =>
              {
                  if (a == null)
                  {
                      base.OnLoadData(null);
                      return;
                  }
                  FuKaAward af = (FuKaAward)a;
                  // The base view is loaded with null first, so the money text set next overrides
                  // whatever the base put there.
                  base.OnLoadData(null);
                  // The game gold is shortened by Utils.GetShowNum with 3 and inserted into the
                  // format string.
                  Text_money.text = string.Format((StringDecoder.Decode4("2XswfemTnOmSsQ==")), Utils.GetShowNum(af.game_gold, 3));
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
                  base.OnLoadData(null);
                  Text_money.text = string.Format((StringDecoder.Decode4("2XswfemTnOmSsQ==")), Utils.GetShowNum(af.game_gold, 3));
              });
        }
    }

    public override void Close()
    {
        base.Close();
        // Opens the main form before closing the scratch form, the reverse of the claim panel's
        // order.
        RedPackUiManager.GetInstance().OpenPanel(PanelId.MainForm, Array.Empty<object>());
        RedPackUiManager.GetInstance().ClosePanelById(PanelId.ScratchForm);
    }

    public override void OnRelease()
    {
        base.OnRelease();
        openButton.onClick.RemoveListener(Close);
    }

    #endregion
}
