/*
 * Shows the rules from a text asset after replacing one fixed string with another. The close and
 * back buttons both close the panel, and their listeners are removed on release.
 */
#pragma warning disable 0618 
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using Redpack;

public class RulesPanel : PanelBase
{
    #region 数据

    public Button closeButton;
    public Button backButton;
    public Text ruleText;
    public TextAsset ruleAsset;

    #endregion

    #region 调用

    public override void OnOpen()
    {
        base.OnOpen();
        closeButton.onClick.AddListener(OnClose);
        backButton.onClick.AddListener(OnClose);
    }
    public override void OnLoadData(params object[] args)
    {
        base.OnLoadData(args);
        // Every occurrence of the first string is replaced with the second before display.
        ruleText.text = ruleAsset.text.Replace(StringDecoder.Decode5("x24="), StringDecoder.Decode5("kQ=="));
    }

    public override void OnRelease()
    {
        base.OnRelease();
        closeButton.onClick.RemoveListener(OnClose);
        backButton.onClick.RemoveListener(OnClose);
    }

    private void OnClose()
    {
        RedPackUiManager.GetInstance().ClosePanel(this);
    }
    #endregion
}
