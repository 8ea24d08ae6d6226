/*
 * Shows a snapping scroll list of share images from the share module and sends the share, moments
 * and save buttons to the item nearest the snap point. InitUI requests the images asynchronously,
 * and its callback InitListView sizes the list. OnGetItemByIndex then builds each visible item
 * from the received data. OnSnapNearestChanged marks one item as selected and stores its index in
 * shareIndex, which the button handlers and loadTexture use. Visibility and input are switched
 * through the CanvasGroup on enter, exit, pause and resume.
 */
using SuperScrollView;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SharePanel : BasePanel
{
    #region Widget
    private Button btnCancel;

    public Button btnShare;

    public Button btnMoments;

    public Button btnSaveImg;

    public LoopListView2 mLoopListView;

    private Redpack.ShareModule shareModule;

    private List<Redpack.ShareImageInfo> shareData;
    /// <summary>
    /// Each distinct ShareItem script handed out by OnGetItemByIndex, added once even when a pooled
    /// item is reused.
    /// </summary>
    private List<ShareItem> shareItems;
    private int shareIndex;
    /// <summary>
    /// Null until the first snap change, so the button handlers skip the item call until then.
    /// </summary>
    private ShareItem selectedItem;

    private WorldRankItem selfRankItem;

    string dic = StringDecoder.biha("xmhhcmU=");

    #endregion

    #region 初始化

    public override void BackButtonClick(GameObject go)
    {
        MainManager.UIMgr.PopPanel();
    }

    protected override void onInit()
    {
        base.onInit();
        InitUI();
        AddEvent();
    }

    /// <summary>
    /// The CanvasGroup is created here only; OnExit, OnPause and OnResume use it without a null
    /// check, so OnEnter must run before them.
    /// </summary>
    public override void OnEnter(params object[] args)
    {
        if (canvasGroup == null)
            canvasGroup = transform.GetOrAddComponent<CanvasGroup>();

        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = true;
    }

    public override void OnExit()
    {
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
        RemoveEvent();
    }

    public override void OnPause()
    {
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
    }

    public override void OnResume()
    {
        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = true;
    }

    private void InitUI()
    {
        shareModule = Redpack.PanelRegistry.GetInstance().GetPanel(StringDecoder.bigv("P2hhcmVNb2R1bGU=")) as Redpack.ShareModule;
        // The list is not built here: shareData stays null until the module invokes InitListView
        // with the images.
        shareModule.RequestShareImages(InitListView);
        shareItems = new List<ShareItem>();
    }

    private void InitListView(object shareInfo)
	{
        shareData = shareInfo as List<Redpack.ShareImageInfo>;
        mLoopListView.mOnSnapNearestChanged = OnSnapNearestChanged;
        // The total item count comes from shareData.Count, so a null result from the cast would
        // throw here.
        mLoopListView.InitListView(shareData.Count, OnGetItemByIndex);
        shareIndex = 0;
    }

    private void AddEvent()
    {
        Utils.AddClickEvent(btnShare.gameObject, OnShareClick, ESoundEffectType.Coin_Output);
        Utils.AddClickEvent(btnMoments.gameObject, OnMomentsClick, ESoundEffectType.Coin_Output);
        Utils.AddClickEvent(btnSaveImg.gameObject, OnSaveImgClick, ESoundEffectType.Coin_Output);
    }

    private void RemoveEvent()
    {

    }

    private void OnShareClick(GameObject go)
    {
        //平台分享
        mLoopListView.FinishSnapImmediately();

        // The argument selects the share target: this handler passes 0, and OnMomentsClick passes
        // 1.
        selectedItem?.SharePicture(0);

        PlatformBridge.GetInstance().TrackEvent(StringDecoder.bigw("LQ=="));
    }

    private void OnMomentsClick(GameObject go)
    {
        //朋友圈分享
        mLoopListView.FinishSnapImmediately();

        selectedItem?.SharePicture(1);

        PlatformBridge.GetInstance().TrackEvent(StringDecoder.bigx("Ig=="));
    }

    private void OnSaveImgClick(GameObject go)
    {
        mLoopListView.FinishSnapImmediately();

        selectedItem?.SavePicture();
    }

    /// <summary>
    /// Coroutine that downloads url, re-encodes it as JPG at quality 98, loads that into a new
    /// texture, and writes it as PNG to a path built from shareIndex, creating the directory if
    /// needed. It then asks the platform to scan the file and tracks an event; if the download
    /// reports an error, nothing is written.
    /// </summary>
    IEnumerator loadTexture(string url)
    {
        WWW www = new WWW(url);
        yield return new WaitUntil(() => www.isDone);

        if (www.error == null)
        {
            byte[] jpg = www.texture.EncodeToJPG(98);
            Texture2D imageTexture = new Texture2D(539, 953);
            imageTexture.LoadImage(jpg);

            string tmp = StringDecoder.bigu("nnNkY2FyZC9EQ0lNL0ltYWdl");
            if (!Directory.Exists(tmp))
            {
                Directory.CreateDirectory(tmp);
            }
            string path = tmp + StringDecoder.bigu("ng==") + shareIndex + StringDecoder.bigu("n3BuZw==");
            File.WriteAllBytes(path, imageTexture.EncodeToPNG());
            Debug.Log(StringDecoder.bigu("3W9hZCB0ZXh0dXJlIHN1Y2NlZWQ="));
            PlatformBridge.GetInstance().ScanFile(path, StringDecoder.bigu("VJu+54mH5L+d5a2Y5oiQ5Yqf"));
            PlatformBridge.GetInstance().TrackEvent(StringDecoder.bigu("gg=="));
        }
    }

    private void OnSnapNearestChanged(LoopListView2 listView, LoopListViewItem2 item)
    {
        int index = mLoopListView.CurSnapNearestItemIndex;
        int count = mLoopListView.ShownItemCount;
        // Clears the highlight on every shown item before marking the new one, so only one stays
        // selected.
        for (int i = 0; i < count; ++i)
        {
            mLoopListView.GetShownItemByIndex(i).GetComponent<ShareItem>().SetSelect(false);
        }
        selectedItem = item.GetComponent<ShareItem>();
        selectedItem.SetSelect(true);
        // The index comes from CurSnapNearestItemIndex, not from the item argument.
        shareIndex = index;
        Debug.Log(StringDecoder.bigy("0W5TbmFwTmVhcmVzdENoYW5nZWQgc2hhcmVJbmRleCA6IA==") + shareIndex);
    }

    private void SetAtt(int index)
    {

    }

    void OnConfirmClick(GameObject go)
    {
        BackButtonClick(null);
    }
    private void OnCancelClick(GameObject go)
    {
        BackButtonClick(null);
    }

    private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        // Returns null for an index outside the list, for empty or missing data, or for an entry
        // without an image.
        if (index < 0 || index >= mLoopListView.ItemTotalCount)
        {
            return null;
        }

        if (shareData == null || shareData.Count == 0)
        {
            return null;
        }

        if (shareData[index].img == null)
        {
            return null;
        }

        LoopListViewItem2 item = listView.NewListViewItem(StringDecoder.bigz("FmhhcmVJdGVt"));
        ShareItem itemScript = item.GetComponent<ShareItem>();

        // Init runs once per pooled item, while SetItemData runs on every reuse with the current
        // entry and index.
        if (item.IsInitHandlerCalled == false)
        {
            item.IsInitHandlerCalled = true;
            itemScript.Init();
        }
        itemScript.SetItemData(shareData[index], shareModule.ShareCode, index);
        if(!shareItems.Contains(itemScript))
            shareItems.Add(itemScript);

        return item;
    }

    private void setItem()
    {

    }
    
    void LateUpdate()
    {
    }

    void OnJumpBtnClicked(int index)
    {
        // Steps back one item and clamps at zero: index 3 moves to item 2, and 0 stays at 0; the
        // snap then finishes at once.
        --index;
        if (index < 0)
            index = 0;
        mLoopListView.MovePanelToItemIndex(index, 0);
        mLoopListView.FinishSnapImmediately();
    }
    #endregion
}
