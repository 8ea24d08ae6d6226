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
        bm = Award20002,
        Award30001 = 30001,
        Award30002 = 30002,
        Award30003 = 30003,
        bp = Award30003,
        middle,
    }

    public enum ButtonSound
    {
        Idle,
        bq = Idle,
        click = Idle,
        off,
        Waiting,
        br = Waiting,
        Opening,
        bs = Opening,
        Opened,
        bt = Opened,
        Claiming,
        bu = Claiming,
        Claimed,
        bv = Claimed,
        Expired,
        bw = Expired,
        Failed,
        bx = Failed,
        Retrying,
        by = Retrying,
        Cancelled,
        bz = Cancelled,
        Closing,
        ca = Closing,
        Closed,
        cb = Closed,
        enter,
    }

    /// <summary>
    /// Stage0 through Stage76 take implicit values 0 to 76, so each value matches its name suffix:
    /// (int)PanelId.Stage12 is 12. Add new stages at the end to keep that. The short names are
    /// aliases of the stage declared just above them; the clear names after Stage76 are panels
    /// with no stage of their own.
    /// </summary>
    public enum PanelId
    {
        Stage0,
        Stage1,
        Stage2,
        Stage3,
        cs = Stage3,
        Stage4,
        Stage5,
        Stage6,
        Stage7,
        Stage8,
        Stage9,
        Stage10,
        Stage11,
        Stage12,
        Stage13,
        Stage14,
        dd = Stage14,
        Stage15,
        de = Stage15,
        Stage16,
        df = Stage16,
        Stage17,
        dg = Stage17,
        Stage18,
        dh = Stage18,
        Stage19,
        di = Stage19,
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
        Stage48,
        el = Stage48,
        Stage49,
        em = Stage49,
        Stage50,
        Stage51,
        Stage52,
        Stage53,
        Stage54,
        Stage55,
        Stage56,
        Stage57,
        Stage58,
        ev = Stage58,
        Stage59,
        Stage60,
        Stage61,
        Stage62,
        Stage63,
        Stage64,
        fb = Stage64,
        Stage65,
        fc = Stage65,
        Stage66,
        Stage67,
        fe = Stage67,
        Stage68,
        ff = Stage68,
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
    }

    /// <summary>
    /// Ad kind handed to the native layer as (int)Kind: feed, splash, banner, interstitial,
    /// reward video, full-screen video, numbered 0 to 5 in this order.
    /// </summary>
    public enum cmf
    {
        v,
        ba,
        bb,
        bc,
        bd,
        be,
    }
}
