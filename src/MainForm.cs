#pragma warning disable 0618 
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Redpack;

/// <summary>
/// Lucky-card list: one RedpackCardItem per card of the FukaModule data; tapping a card opens the
/// scratch panel with the data and the card id. The time button shows when cards are issued.
/// Reopened after each claim, it loads the list again.
/// </summary>
public class MainForm : PanelBase
{
    #region 数据

    public Button closeButton;
    public Button timeButton;
    public Transform listContainer;
    /// <summary> The issue timetable, a hidden child of this view. </summary>
    public HourlyRewardListPanel hourlyPanel;
    private const string CardItemPath = "UIPrefab/RedpackCardItem";
    private FuKaInformation information;
    private List<RedpackCardItem> cards = new List<RedpackCardItem>();

    #endregion

    #region 调用

    public override void OnOpen()
    {
        base.OnOpen();
        closeButton.onClick.RemoveAllListeners();
        ModuleBootstrap.BindClickAction(closeButton, Close, ButtonSound.off);
        timeButton.onClick.RemoveAllListeners();
    }

    public override void OnLoadData(params object[] args)
    {
        base.OnLoadData(args);
        (PanelRegistry.GetInstance().GetPanel(TextDecoder.bipn("sHVrYU1vZHVsZQ==")) as FukaModule).RequestFuKaData(OnFuKaData);
    }

    private void OnFuKaData(object result)
    {
        information = (FuKaInformation)result;
        ClearCards();
        for (int i = 0; i < information.fuka.Count; i++)
        {
            RedpackCardItem card = SpawnItem(CardItemPath, listContainer, information.fuka[i], i).GetComponent<RedpackCardItem>();
            card.onOpenRequested = OpenCard;
            cards.Add(card);
        }
        timeButton.onClick.RemoveAllListeners();
        ModuleBootstrap.BindClickAction(timeButton, ShowTimes, ButtonSound.click);
    }

    private void OpenCard(int index)
    {
        RedPackUiManager.GetInstance().OpenPanel(PanelId.ScratchForm, information, information.fuka[index].id);
    }

    private void ShowTimes()
    {
        hourlyPanel.OnOpen();
        hourlyPanel.OnLoadData(information);
    }

    /// <summary>
    /// Releases the cards of an earlier load, so the pool reuses them.
    /// </summary>
    private void ClearCards()
    {
        for (int i = 0; i < cards.Count; i++)
        {
            cards[i].OnRelease();
            cards[i].gameObject.SetActive(false);
        }
        cards.Clear();
    }

    public override void OnRelease()
    {
        base.OnRelease();
        cards.Clear();
        closeButton.onClick.RemoveAllListeners();
        timeButton.onClick.RemoveAllListeners();
        if (hourlyPanel.gameObject.activeSelf)
        {
            hourlyPanel.Close();
        }
    }

    #endregion
}
