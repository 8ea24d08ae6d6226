/*
 * A card row in the list. It shows the item's money, loads the card picture from the item's URL,
 * and reports its index through onOpenRequested when its button is tapped. The owner sets that
 * callback, and release clears the button listeners so the row can be reused.
 */
#pragma warning disable 0618 
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Redpack;

public class RedpackCardItem : ListItem
{
    #region 数据

    public Text Text_money;
    public Button openButton;
    public GameObject coverObject;
    public Text titleText;
    public Sprite[] sprites;
    private FuKaItem fuKaItem;
    FukaModule fukaModule;
    public Action<int> onOpenRequested;
    public int index;
    public RawImage cardImage;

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
        fuKaItem = (FuKaItem)args[0];
        index = (int)args[1];
        Text_money.text = string.Format(StringDecoder.Decode10("CL+lezB9"), fuKaItem.money);
        // Added on every load and removed only in OnRelease, so loading twice without a release
        // makes one tap report twice.
        openButton.onClick.AddListener(Open);
        ModuleBootstrap.BindClick(openButton, ButtonSound.click);

        // The texture arrives asynchronously and is applied in LoadImage; the row shows no picture
        // until then.
        NetManager.GetInstance().RequestTexture(fuKaItem.url, LoadImage);
    }

    void LoadImage(object texture)
    {
        Texture2D pic = (Texture2D)texture;
        cardImage.texture = pic;
    }

    void Open()
    {
        // With no owner callback assigned, a tap does nothing.
        onOpenRequested?.Invoke(index);
    }

    public override void OnUpdateData()
    {
        base.OnUpdateData();
        
    }

    public override void OnRelease()
    {
        base.OnRelease();
        // The cover is hidden on release, so a reused card starts uncovered.
        coverObject.SetActive(false);
        openButton.onClick.RemoveAllListeners();
    }

    #endregion
}
