public class StartSmokeTests
{
    [Fact]
    public void StartShowsTheLoginPanel()
    {
        using var game = new GameRun();
        Assert.Contains("LoginPanel", GameRun.Screen());
    }
}
