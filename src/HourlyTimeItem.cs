/*
 * A list row showing a time label and a formatted count, drawn in either the normal or the
 * highlight color. Color returns to normal on open and release, so a reused row never keeps an old
 * highlight.
 */
#pragma warning disable 0618 
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Redpack;

public class HourlyTimeItem : ListItem
{
    #region 数据

    public Text titleText;
    public Text valueText;
    public Color normalColor;
    public Color highlightColor;

    #endregion

    #region 调用

    public override void OnOpen()
    {
        base.OnOpen();
        ResetColor();
    }
    public override void OnLoadData(params object[] args)
    {
        base.OnLoadData(args);
        titleText.text = (string)args[0];
        // The second argument is formatted into the value text; the hourly list passes the card
        // total here.
        valueText.text = string.Format(StringDecoder.Decode11("Q7S+5Y+RezB95byg5Y2h"), args[1]);

    }

    public override void OnRelease()
    {
        base.OnRelease();
        ResetColor();
    }

    public void Highlight()
    {
        titleText.color = highlightColor;
        valueText.color = highlightColor;
    }

    public void ResetColor()
    {
        titleText.color = normalColor;
        valueText.color = normalColor;
    }

    #endregion
}
