/*
 * A card behaviour with a face child and a back child that can flip between them and disappear.
 * Init must run first, since it fetches both children, resets them face-down and routes clicks on
 * the back to the dialog. SetKCSprite then gives the face its icon and turns it face-down again.
 * TurnAround plays a two-stage flip, while ClearUp and ClearUpImmediately hide the card, with or
 * without a shrink.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class FCItemClass : MonoBehaviour
{
    public KCLinkUpDialog linkUpDialog;
    public GameObject kcImage;
    public GameObject bgImage;

    public bool isUp;
    public int foodId;
    /// <summary>
    /// Holds the latest flip sequence so that a later Init can kill it before resetting rotations.
    /// </summary>
    Sequence sequence;
    public void Init(KCLinkUpDialog kCLinkUpDialog)
    {
        linkUpDialog = kCLinkUpDialog;

        if (sequence != null)
        {
            sequence.Kill();
        }
        // The face must be child 0 and the back child 1.
        kcImage = transform.GetChild(0).gameObject;
        kcImage.transform.localEulerAngles = new Vector3(0, 0, 0);
        kcImage.SetActive(false);

        bgImage = transform.GetChild(1).gameObject;
        bgImage.transform.localEulerAngles = new Vector3(0, 0, 0);
        bgImage.SetActive(true);

        isUp = false;
        // Init runs again for each deal, so the earlier click listener is replaced, not stacked.
        bgImage.GetComponent<Button>().onClick.RemoveAllListeners();
        bgImage.GetComponent<Button>().onClick.AddListener(() =>
        {
            linkUpDialog.OnPointFCItem(this);
        });

    }

    /// <summary>
    /// 设置图片
    /// </summary>
    public void SetKCSprite(int spriteIndex)
    {
        foodId = spriteIndex;
        // The index is looked up as a level in the data manager, and that config's sprite name
        // selects the icon.
        FoodCfg myCfg = MainManager.DataMgr.GetItemByLevel(spriteIndex);
        kcImage.GetComponent<Image>().sprite = MainManager.ResourcesMgr.IconAtlas.GetSprite(myCfg.sprite_name);
        kcImage.SetActive(false);
        bgImage.SetActive(true);
        isUp = false;
        bgImage.transform.localEulerAngles = Vector3.zero;
    }
    /// <summary>
    /// 翻牌动画
    /// </summary>
    public void TurnAround(bool v,Action cb=null)
    {
        Action callBack = cb;
        // Flips only when the requested side differs from isUp. A repeated call with the same
        // value plays nothing and never invokes cb.
        if (v && !isUp)
        {
            isUp = true;
            bgImage.SetActive(true);
            // At 90 degrees on Y the back is edge-on and unseen. The face then starts at -90 and
            // turns to 0, so the full flip takes 0.3 s.
            var turnOut = bgImage.transform.DORotate(new Vector3(0, 90, 0), 0.15f, RotateMode.Fast);
            turnOut.onComplete = () =>
            {
                bgImage.SetActive(false);
                kcImage.transform.localEulerAngles = new Vector3(0, -90, 0);
                kcImage.SetActive(true);
            };
            // This tween is appended after turnOut, so the face only turns once the swap in
            // turnOut's onComplete has run.
            var turnIn = kcImage.transform.DORotate(new Vector3(0, 0, 0), 0.15f, RotateMode.Fast);
            // Without cb, turnIn keeps no completion handler.
            if (callBack != null)
            {
                turnIn.onComplete = () =>
                {
                    callBack();
                };
            }
            sequence = DOTween.Sequence();
            sequence.Append(turnOut);
            sequence.Append(turnIn);
        }
        else if (!v && isUp)
        {
            isUp = false;
            // Resets the face to 0 first, so it turns from flat even if an earlier tween left it
            // elsewhere.
            kcImage.transform.localEulerAngles = new Vector3(0, 0, 0);
            var turnOut = kcImage.transform.DORotate(new Vector3(0, -90, 0), 0.15f, RotateMode.Fast);
            turnOut.onComplete = () =>
            {
                bgImage.SetActive(true);
                // Mirrors the face-up path. The back becomes visible at 90 and turns back to 0.
                bgImage.transform.localEulerAngles = new Vector3(0, 90, 0);
                kcImage.SetActive(false);

            };
            var turnIn = bgImage.transform.DORotate(new Vector3(0, 0, 0), 0.15f, RotateMode.Fast);
            if (callBack != null)
            {
                turnIn.onComplete = () =>
                {
                    callBack();
                };
            }
            sequence = DOTween.Sequence();
            sequence.Append(turnOut);
            sequence.Append(turnIn);
        }
    }
    /// <summary>
    /// 消除时 缩放关闭
    /// </summary>
    public void ClearUp(Action cb = null)
    {
        Action callBack = cb;
        // The card shrinks to nothing over 0.5 s, is hidden when the tween ends, and cb runs after
        // hiding.
        var tw = transform.DOScale(new Vector3(0, 0, 0), 0.5f);
        tw.onComplete = () =>
        {
            bgImage.SetActive(false);
            kcImage.SetActive(false);
            if (callBack != null)
            {
                callBack();
            }
        };
        var sequence = DOTween.Sequence();
        sequence.Append(tw);
    }

    /// <summary>
    /// 消除时 立即关闭
    /// </summary>
    public void ClearUpImmediately()
    {
        // Unlike ClearUp, this leaves the scale unchanged and runs no callback.
        bgImage.SetActive(false);
        kcImage.SetActive(false);
    }

    public void FlashOfLight()
    {
    }
}
