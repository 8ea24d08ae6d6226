/*
 * An ad-reward view for one card id. Closing first sends a mode-0 reward request for that id. Only
 * when the reply arrives does it close itself, close the scratch form and open the main form.
 */
#pragma warning disable 0618 
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Newtonsoft.Json;
using OPS.Obfuscator.Attribute;
using Redpack;

public class RedpackOpenPanel : AdRewardPanelView
{

    #region 数据

    FukaModule fukaModule;
    private int id;

    #endregion

    #region 调用

    public override void OnOpen()
    {
        base.OnOpen();
        fukaModule = PanelRegistry.GetInstance().GetPanel(TextDecoder.bipn("sHVrYU1vZHVsZQ==")) as FukaModule;
    }
    public override void OnLoadData(params object[] args)
    {
        base.OnLoadData(args);
        // The id is read after the base view has loaded the same arguments.
        id = (int)args[0];
    }

    public override void Close()
    {
        // Listeners are cleared before the request, so further taps can't send more requests. If
        // the callback never runs, the panel stays open.
        closeButton.onClick.RemoveAllListeners();
        fukaModule.RequestFuKaReward(id, 0, (a) =>
        {
            base.Close();
            RedPackUiManager.GetInstance().ClosePanelById(PanelId.ScratchForm);
            RedPackUiManager.GetInstance().OpenPanel(PanelId.MainForm, Array.Empty<object>());
        });
    }

    [DoNotRename]
    public override void OnAdShow() //广告
    {
        base.OnAdShow();
    }

    #endregion
}
