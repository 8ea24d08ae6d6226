/*
 * Drives one table with a left and a right seat, showing food cards and tip buttons per side and
 * swapping seat and table sprites by stage. Seat index parity picks the side. setAward stores a
 * side's index and seat data and marks its tip pending, and checkAward reveals a pending tip only
 * while neither button is visible, preferring left, so at most one tip button shows at a time. A
 * tip click raises ClickEvent with the stored index and serversStep, and hideAward clears a side
 * and lets the other side's pending tip appear.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Table : MonoBehaviour
{
    // 当前物体
    private Image imgFoodLeft;
    // 当前物体
    private Image imgFoodRight;

    // 奖励按钮
    private Button awardLeft;
    // 奖励按钮
    private Button awardRight;
    // 是否显示右侧奖励
    private bool isShowAwardRight = false;
    // 是否显示左侧奖励
    private bool isShowAwardLeft = false;

    // 左侧座位索引
    private int leftSeatIndex;
    // 右侧座位索引
    private int rightSeatIndex;
    // 座位数据
    private TAttrbuteSeat leftSeatData;
    // 座位数据
    private TAttrbuteSeat rightSeatData;

    private Image imgSeatLeft;
    private Image imgSeatRight;
    private Image imgSumpit;
    private Image imgDishLeft;
    private Image imgDishRight;
    private Image imgTable;

    void Awake()
    {
        // Children are looked up once by name; later methods use these references without checking
        // them.
        imgFoodLeft = transform.GetChild<Image>(StringDecoder.biax("n21nRm9vZExlZnQ="));
        imgFoodRight = transform.GetChild<Image>(StringDecoder.biax("n21nRm9vZFJpZ2h0"));
        awardLeft = transform.GetChild<Button>(StringDecoder.biax("l3dhcmRMZWZ0"));
        // Listeners are attached once here, for the lifetime of this object.
        awardLeft.onClick.AddListener(OnClickAwardLeft);
        awardRight = transform.GetChild<Button>(StringDecoder.biax("l3dhcmRSaWdodA=="));
        awardRight.onClick.AddListener(OnClickAwardRight);

        imgSeatLeft = transform.GetChild<Image>(StringDecoder.biax("n21nU2VhdExlZnQ="));
        imgSeatRight = transform.GetChild<Image>(StringDecoder.biax("n21nU2VhdFJpZ2h0"));
        imgSumpit = transform.GetChild<Image>(StringDecoder.biax("n21nU3VtcGl0"));
        imgDishLeft = transform.GetChild<Image>(StringDecoder.biax("n21nRGlzaExlZnQ="));
        imgDishRight = transform.GetChild<Image>(StringDecoder.biax("n21nRGlzaFJpZ2h0"));
        imgTable = transform.GetChild<Image>(StringDecoder.biax("n21nVGFibGU="));
    }
    void Start()
    {
        
    }
    void Update()
    {
        
    }

    // 显示食材卡
    public void showFood(SeatType direction, int id)
    {
        // id is used as a level for the item lookup.
        var foodCfg = MainManager.DataMgr.GetItemByLevel(id);
        // A SeatType other than Left or Right changes nothing.
        switch (direction)
        {
            case SeatType.Left:
                imgFoodLeft.sprite = MainManager.ResourcesMgr.IconAtlas.GetSprite(foodCfg.sprite_name);
                imgFoodLeft.gameObject.SetActive(true);
                break;
            case SeatType.Right:
                imgFoodRight.sprite = MainManager.ResourcesMgr.IconAtlas.GetSprite(foodCfg.sprite_name);
                imgFoodRight.gameObject.SetActive(true);
                break;
        }
    }
    // 隐藏食材卡
    public void hideFood(SeatType direction)
    {
        switch (direction)
        {
            case SeatType.Left:
                imgFoodLeft.gameObject.SetActive(false);
                break;
            case SeatType.Right:
                imgFoodRight.gameObject.SetActive(false);
                break;
        }
    }

    // 显示小费
    public void setAward(int index, TAttrbuteSeat attribute)
    {
        var direction = getDirection(index);
        switch (direction)
        {
            case SeatType.Left:
                // Index 4 lands here as Left and index 7 goes to Right; calling again for the same
                // side overwrites the stored index and data.
                leftSeatIndex = index;
                leftSeatData = attribute;
                isShowAwardLeft = true;
                var leftAwardText = awardLeft.transform.GetChild<Text>(StringDecoder.biay("Bnh0QXdhcmROdW0="));
                leftAwardText.text = leftSeatData.awardGold.ToString();
                break;
            case SeatType.Right:
                rightSeatIndex = index;
                rightSeatData = attribute;
                isShowAwardRight = true;
                var rightAwardText = awardRight.transform.GetChild<Text>(StringDecoder.biay("Bnh0QXdhcmROdW0="));
                rightAwardText.text = rightSeatData.awardGold.ToString();
                break;
        }
        // The button is not shown yet if the other side's tip button is already visible.
        checkAward();
    }
    // 隐藏小费
    public void hideAward(int index)
    {
        var direction = getDirection(index);
        switch (direction)
        {
            case SeatType.Left:
                awardLeft.gameObject.SetActive(false);
                isShowAwardLeft = false;
                break;
            case SeatType.Right:
                awardRight.gameObject.SetActive(false);
                isShowAwardRight = false;
                break;
        }
        // With both tips pending and left visible, hideAward(0) hides left and clears its flag,
        // then checkAward finds no active button and shows the right one.
        checkAward();
    }
    // 获取某个座位的方向
    private SeatType getDirection(int index)
    {
        SeatType direction;
        // In C# -1 % 2 is -1, so a negative odd index falls to Left.
        if (index % 2 == 1)
        {
            direction = SeatType.Right;
        }
        else
        {
            direction = SeatType.Left;
        }
        return direction;
    }
    // 检测是否显示小费
    private bool checkAwardIdle()
    {
        bool isIdle = true;
        // activeInHierarchy is also false while any parent is inactive, so an inactive table
        // counts as idle.
        if (awardLeft.gameObject.activeInHierarchy)
        {
            isIdle = false;
        }
        if (awardRight.gameObject.activeInHierarchy)
        {
            isIdle = false;
        }
        return isIdle;
    }
    // 检测是否显示奖励
    private void checkAward()
    {
        if (!checkAwardIdle())
        {
            return;
        }
        // Left wins when both are pending; right is shown only after left is hidden.
        if (isShowAwardLeft)
        {
            awardLeft.gameObject.SetActive(true);
        }
        else if(isShowAwardRight)
        {
            awardRight.gameObject.SetActive(true);
        }
    }
    // 点击了左侧小费
    private void OnClickAwardLeft()
    {
        // Passes the index and serversStep stored by the last setAward for the left side.
        ClickEvent(leftSeatIndex, leftSeatData.serversStep);
    }
    // 点击了右侧小费
    private void OnClickAwardRight()
    {
        ClickEvent(rightSeatIndex, rightSeatData.serversStep);
    }
    // 点击了小费
    public event Action<int, int> ClickEvent = (i, j) => { };

    // 更新显示
    public void UpdateDisplay(int stage)
    {
        // For a stage outside 1 to 7 both paths stay empty and are still passed to Resources.Load.
        var _seat = "";
        var _table = "";

        // 背景改变
        switch (stage)
        {
            // Stages 3, 4, 6 and 7 use the same seat and table strings; stage 5 shares the seat
            // string but has its own table string.
            case 1:
                _seat = StringDecoder.biaz("omZmZWN0U2NlbmUvVGV4dHVyZS9LQ19iZzFfemh1b19kZW5nemk=");
                _table = StringDecoder.biaz("omZmZWN0U2NlbmUvVGV4dHVyZS9LQ19iZzFfemh1b18z");
                break;
            case 2:
                _seat = StringDecoder.biaz("omZmZWN0U2NlbmUvVGV4dHVyZS9LQ19iZzJfemh1b19kZW5nemk=");
                _table = StringDecoder.biaz("omZmZWN0U2NlbmUvVGV4dHVyZS9LQ19iZzJfemh1b18z");
                break;
            case 3:
                _seat = StringDecoder.biaz("omZmZWN0U2NlbmUvVGV4dHVyZS9LQ19iZzNfemh1b19kZW5nemk=");
                _table = StringDecoder.biaz("omZmZWN0U2NlbmUvVGV4dHVyZS9LQ19iZzNfemh1b18x");
                break;
            case 4:
                _seat = StringDecoder.biaz("omZmZWN0U2NlbmUvVGV4dHVyZS9LQ19iZzNfemh1b19kZW5nemk=");
                _table = StringDecoder.biaz("omZmZWN0U2NlbmUvVGV4dHVyZS9LQ19iZzNfemh1b18x");
                break;
            case 5:
                _seat = StringDecoder.biaz("omZmZWN0U2NlbmUvVGV4dHVyZS9LQ19iZzNfemh1b19kZW5nemk=");
                _table = StringDecoder.biaz("omZmZWN0U2NlbmUvVGV4dHVyZS9LQ19iZzZfemh1b18z");
                break;
            case 6:
                _seat = StringDecoder.biaz("omZmZWN0U2NlbmUvVGV4dHVyZS9LQ19iZzNfemh1b19kZW5nemk=");
                _table = StringDecoder.biaz("omZmZWN0U2NlbmUvVGV4dHVyZS9LQ19iZzNfemh1b18x");
                break;
            case 7:
                _seat = StringDecoder.biaz("omZmZWN0U2NlbmUvVGV4dHVyZS9LQ19iZzNfemh1b19kZW5nemk=");
                _table = StringDecoder.biaz("omZmZWN0U2NlbmUvVGV4dHVyZS9LQ19iZzNfemh1b18x");
                break;
        }

        // Resources.Load returns null when nothing is found at the path, and "as Sprite" also
        // yields null for a non-Sprite asset, which would clear the image.
        imgSeatLeft.sprite = Resources.Load(_seat, typeof(Sprite)) as Sprite;
        imgSeatRight.sprite = Resources.Load(_seat, typeof(Sprite)) as Sprite;
        imgTable.sprite = Resources.Load(_table, typeof(Sprite)) as Sprite;
    }
}
