using Redpack;
using UnityEngine;
using Xunit.Abstractions;

public class ShareBonusSignTests
{
    readonly ITestOutputHelper o;
    public ShareBonusSignTests(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Explore()
    {
        using var game = new GameRun();
        MainManager.UIMgr.PushPanel(UIPanelType.BonusPanel);
        GameRun.Wait(1);
        var share = PanelRegistry.GetInstance().GetPanel("P2hhcmVNb2R1bGU=") as ShareModule;
        share.BindInvitation("20002", t => o.WriteLine("bind " + t));
        GameRun.Wait(1);
        o.WriteLine("tip " + GameRun.Find<CanvasGroup>("PlatformBridge/Canvas/ShareTipsDialog").alpha);
        game.Restart();
        o.WriteLine("bound " + MainManager.DataMgr.GetLocalStorage().isBindingSuccessful);
        MainManager.UIMgr.PushPanel(UIPanelType.BonusPanel);
        GameRun.Wait(1);
        o.WriteLine("tip " + GameRun.Find<CanvasGroup>("PlatformBridge/Canvas/ShareTipsDialog")?.alpha);
        MainManager.UIMgr.PushPanel(UIPanelType.SharePanel);
        GameRun.Wait(1);
        AndroidDevice.Log.Clear();
        GameRun.Tap("PlatformBridge/Canvas/SharePanel/btnShare", 1);
        o.WriteLine(string.Join("\n", AndroidDevice.Log));
        game.Restart();
        MainManager.UIMgr.PushPanel(UIPanelType.SharePanel);
        GameRun.Wait(1);
        AndroidDevice.Log.Clear();
        GameRun.Tap("PlatformBridge/Canvas/SharePanel/btnShare", 1);
        o.WriteLine(string.Join("\n", AndroidDevice.Log));
    }
}
