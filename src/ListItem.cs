/*
 * Pooled list entry that forwards an integer click type to ClickCallback.
 */
using System;

/// <summary>
/// UI抽象类 
/// </summary>
public class ListItem : PanelBase
{
    public Action<int> ClickCallback;
    public void RaiseClick(int type)
    {
        ClickCallback?.Invoke(type);
    }
}
