namespace Redpack
{
    /// <summary>
    /// None is 0, so an unassigned RedpackMode field reads as None.
    /// </summary>
    public enum RedpackMode
    {
        None,
        Fixed,
        Random,
        Split,
        Merged,
        Timed,
    }

    /// <summary>
    /// Values are explicit and match the member names, so reordering members is harmless. Casting
    /// an unlisted int such as 10007 still compiles and runs, giving an unnamed AdPosition.
    /// </summary>
    public enum AdPosition
    {
        Award10001 = 10001,
        Award10002 = 10002,
        Award10003 = 10003,
        Award10004 = 10004,
        Award10005 = 10005,
        Award10006 = 10006,
        Award20001 = 20001,
        Award20002 = 20002,
        Award30001 = 30001,
        Award30002 = 30002,
        Award30003 = 30003,
        middle,
    }

    public enum ButtonSound
    {
        click,
        off,
        goldAward,
        moneyAward,
        Opened,
        wheelSpin,
        Claimed,
        Expired,
        Failed,
        pairMatched,
        timeWarning,
        levelStart,
        prepareOver,
        enter,
    }

    /// <summary>
    /// The members up to Stage76 take implicit values 0 to 76, so each StageN keeps its number:
    /// (int)PanelId.Stage12 is 12. Add new ids at the end to keep that. The ones the program opens
    /// are named after their panel; those after Stage76 are panels with no stage of their own.
    /// </summary>
    public enum PanelId
    {
        Stage0,
        LoginForm,
        Stage2,
        ShareRewardForm,
        Stage4,
        SignForm,
        Stage6,
        Stage7,
        Stage8,
        Stage9,
        Stage10,
        Stage11,
        Stage12,
        Stage13,
        LuckDrawForm,
        DailyCountdownForm,
        GoldDoubleTipForm,
        MoneyRewardForm,
        DoubleAwardForm,
        SignDoubleForm,
        Stage20,
        Stage21,
        Stage22,
        Stage23,
        Stage24,
        Stage25,
        Stage26,
        Stage27,
        Stage28,
        Stage29,
        Stage30,
        Stage31,
        Stage32,
        Stage33,
        Stage34,
        Stage35,
        Stage36,
        Stage37,
        Stage38,
        Stage39,
        Stage40,
        Stage41,
        Stage42,
        Stage43,
        Stage44,
        Stage45,
        Stage46,
        Stage47,
        RedpackWonForm,
        SignAdGoldForm,
        Stage50,
        Stage51,
        Stage52,
        Stage53,
        Stage54,
        Stage55,
        Stage56,
        Stage57,
        SignAdMoneyForm,
        Stage59,
        Stage60,
        Stage61,
        Stage62,
        Stage63,
        AutoCloseForm,
        SpinningForm,
        Stage66,
        AgreementForm,
        PrivacyForm,
        Stage69,
        Stage70,
        Stage71,
        Stage72,
        Stage73,
        Stage74,
        Stage75,
        Stage76,
        MainForm,
        RuleForm,
        ScratchForm,
        KjForm,
        KjFormTwo,
        KjFormThree,
        KjFormFour,
        ShowForm,
        SignFormThree,
        UpdateForm,
        KebabRewardForm,
        UnlockFoodForm,
        UserInfoForm,
        WxLoginForm,
    }

    /// <summary>
    /// Ad kind handed to the native layer as (int)Kind, numbered 0 to 5 in declaration order.
    /// </summary>
    public enum AdKind
    {
        Feed,
        Splash,
        Banner,
        Interstitial,
        RewardVideo,
        FullScreenVideo,
    }
}
