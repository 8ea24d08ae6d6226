using UnityEngine;
using UnityEngine.UI;

public class LinkUpTests
{
    const string P = "PlatformBridge/Canvas/KCLinkUpDialog/";
    static string Face(int r, int c) => GameRun.Find<Image>(P + $"Content/Row{r}/Card{c}/Face").sprite.name;
    static string Ui() => GameRun.Screen().Split("pGVkUGFjaw==")[0];
    [Fact]
    public void Explore()
    {
        using var game = new GameRun("{\"user\":{\"user_game\":{\"level\":12}}}");
        MainManager.UIMgr.PushPanel(UIPanelType.KCLinkUpDialog);
        GameRun.Wait(1);
        GameRun.Tap(P + "Start");
        GameRun.Tap(P + "Delayed");
        Console.WriteLine(GameRun.Screen());
        Console.WriteLine(Ui());
        GameRun.Tap(P + "Tips", 0.2f);
        Console.WriteLine(Ui());
        GameRun.Wait(1);
        Console.WriteLine(Ui());
        GameRun.Tap(P + "btnClose");
        Console.WriteLine(Ui());
        GameRun.Tap(P + "QuitPage/Confirm");
        Console.WriteLine(GameRun.Screen());
        Console.WriteLine(game.SetState("{}"));
        Console.WriteLine(CoinDao.Instance.GetAll());
    }
}
