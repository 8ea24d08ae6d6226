/*
 * Scroll view enums for item corners, arrangement directions, loading tip, message and snap
 * states, each valued from 0 in declaration order.
 */
namespace SuperScrollView
{
    public enum ItemCornerEnum
    {
        LeftBottom,
        LeftTop,
        RightTop,
        RightBottom,
    }

    public enum ListItemArrangeType
    {
        TopToBottom,
        BottomToTop,
        LeftToRight,
        RightToLeft,
    }

    internal enum LoadingTipStatus
    {
        None,
        WaitRelease,
        WaitLoad,
        Loaded,
    }

    /// <summary>
    /// Count is an ordinary member with the value 2.
    /// </summary>
    public enum MsgTypeEnum
    {
        Str,
        Picture,
        Count,
    }

    public enum SnapStatus
    {
        NoTargetSet,
        TargetHasSet,
        SnapMoving,
        SnapMoveFinish,
    }
}
