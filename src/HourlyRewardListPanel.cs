/*
 * Builds the list of daily reward time slots for the card information passed in. The day is split
 * into 24 / refresh_interval slots, spawned from two alternating prefabs. Every slot whose start
 * hour has passed is highlighted. A cursor is placed on the next upcoming slot, and the scroll
 * view is moved so that slot is in view.
 */
#pragma warning disable 0618 
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Redpack;

public class HourlyRewardListPanel : PanelBase
{
    #region 数据

    public Text hintText;
    public List<HourlyTimeItem> items = new List<HourlyTimeItem>();
    public Button closeButton;
    public ScrollRect scrollRect;
    private int currentIndex = -1;
    private FuKaInformation information;
    public GameObject cursor;
    public Transform listContainer;

    #endregion

    #region 调用

    public override void OnOpen()
    {
        base.OnOpen();
        ModuleBootstrap.BindClickAction(closeButton, Close, ButtonSound.off);
        // A fresh list on each open; OnRelease clears it, so items from an earlier load are never
        // indexed.
        items = new List<HourlyTimeItem>();
    }
    public override void OnLoadData(params object[] args)
    {
        information = (FuKaInformation)args[0];
        base.OnLoadData(args);
        // Integer division: an interval of 3 gives 8 slots, and an interval of 5 gives 4 slots
        // starting at hours 0, 5, 10 and 15. An interval of 0 throws.
        int slotCount = 24 / information.refresh_interval;
        hintText.text = string.Format((StringDecoder.Decode8("iIWN6LS55bm46L+Q5Y2h5q+P5aSpPGNvbG9yPSNGRTM2MzY+ezB95qyhPC9jb2xvcj7mtL7lj5E=")), slotCount);
        for (int i = 0; i < slotCount; i++)
        {
            string timeLabel = string.Format((StringDecoder.Decode8("FjB9OjAwOjAw")), (i * information.refresh_interval).ToString((StringDecoder.Decode8("XTA="))));
            string prefabPath = (StringDecoder.Decode8("OmlkZ2V0UHJlZmFiL1dpZGdldF9GdUthVGltZUl0ZW0x"));
            // Odd rows use the second prefab, so rows alternate in look.
            if (i % 2 == 1)
            {
                prefabPath = (StringDecoder.Decode8("OmlkZ2V0UHJlZmFiL1dpZGdldF9GdUthVGltZUl0ZW0y"));
            }
            HourlyTimeItem timeItem = SpawnItem(prefabPath, listContainer, new object[] { timeLabel, information.total_conut })
                .GetComponent<HourlyTimeItem>();
            items.Add(timeItem);
            // Every slot whose start hour is at or before the current hour is highlighted, and
            // currentIndex ends on the latest one. With interval 3 at 10 o'clock, slots 0 to 3
            // light up and currentIndex is 3. Slot 0 always qualifies.
            if (DateTime.Now.Hour >= i * information.refresh_interval)
            {
                currentIndex = i;
                timeItem.Highlight();
            }
        }

        // When the last slot has already started, there is no next slot today. Highlights are
        // cleared and the cursor wraps to the first row.
        if (currentIndex + 1 >= slotCount)
        {
            currentIndex = -1;
            for (int i = 0; i < slotCount; i++)
            {
                items[i].ResetColor();
            }
            cursor.transform.SetParent(items[0].transform);
            cursor.transform.localPosition = Vector3.zero;
        }
        else
        {
            cursor.transform.SetParent(items[currentIndex + 1].transform);
            cursor.transform.localPosition = Vector3.zero;
        }
        scrollRect.velocity = new Vector2(0, 0);
        if (slotCount > 1)
        {
            // Maps the next slot to a vertical scroll fraction, where 1 is the top. With
            // currentIndex 3 and 8 slots, 1 - 4/7 ≈ 0.43. After the wrap, currentIndex is -1,
            // which gives 1.
            scrollRect.normalizedPosition = Vector2.one * (1 - ((float)(currentIndex + 1) / (float)(slotCount - 1)));
        }
        else
        {
            scrollRect.normalizedPosition = Vector2.one;
        }
    }

    public override void OnRelease()
    {
        base.OnRelease();
        closeButton.onClick.RemoveAllListeners();
        items.Clear();
    }

    public override void Close()
    {
        RedPackUiManager.GetInstance().ClosePanel(this);
    }

    #endregion
}
