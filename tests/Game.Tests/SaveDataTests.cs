// The save (DataManager, TLocalStorage) and the DAOs over it, read back the way the program reads it.
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Works on the save through the DAOs and DataMgr; Restart reloads the save from disk, so every
/// value read after it comes from the stored file.
/// </summary>
public class SaveDataTests
{
    /// <summary>
    /// Fetched again on each use, so after a restart it is the reloaded storage.
    /// </summary>
    static TLocalStorage Save => MainManager.DataMgr.GetLocalStorage();

    [Fact]
    public void DaoChangesAreSavedAndReadBackAfterARestart()
    {
        using var game = new GameRun();
        GoldDao.Instance.Add(250);
        GoldDao.Instance.Delete(50);
        LevelAwardDao.Instance.Add(4);
        OrderDao.Instance.Add(6, PayType.Gold);
        OrderDao.Instance.Add(6, PayType.Gold);
        MainManager.DataMgr.setNewUserGuide(3);
        game.Restart();
        // 250 added minus 50 removed gives 200; the two orders for item 6 count 2.
        Assert.Equal(200, GoldDao.Instance.GetAll());
        Assert.Equal(new Dictionary<int, int> { [4] = 1 }, LevelAwardDao.Instance.GetAll());
        Assert.Equal(new Dictionary<int, int> { [6] = 2 }, OrderDao.Instance.GetAll(PayType.Gold));
        Assert.Equal(3, MainManager.DataMgr.getNewUserGuide());

        // a save of another version is replaced by the bundled one
        Engine.Quit();
        string file = Path.Combine(game.DataDir, "1GFibGUvTG9jYWxTdG9yYWdlLmpzb24=");
        var save = JObject.Parse(File.ReadAllText(file));
        save["version"] = 0;
        File.WriteAllText(file, save.ToString());
        game.Start();
        // A stored version that does not match discards the stored gold and awards; the bundled
        // save, version 1, takes their place.
        Assert.Equal(0, GoldDao.Instance.GetAll());
        Assert.Empty(LevelAwardDao.Instance.GetAll());
        Assert.Equal(1, Save.version);
        Assert.Contains("B2NvaW5fb3JkZXLvvJo=wg==xA==", new TLocalStorage().ToString());   // a fresh storage has no order maps yet
    }

    [Fact]
    public void DaoCountsFollowTheirRules()
    {
        using var game = new GameRun();
        for (int i = 0; i < 2; i++) OrderDao.Instance.Add(9, PayType.Coin);   // each add counts one
        Assert.Equal(2, OrderDao.Instance.GetAll(PayType.Coin)[9]);
        // Delete lowers a count by one and ignores an id with no entry; at zero the key is
        // removed.
        OrderDao.Instance.Delete(9, PayType.Coin);
        OrderDao.Instance.Delete(8, PayType.Coin);
        Assert.Equal(new Dictionary<int, int> { [9] = 1 }, OrderDao.Instance.GetAll(PayType.Coin));
        OrderDao.Instance.Delete(9, PayType.Coin);
        Assert.Empty(OrderDao.Instance.GetAll(PayType.Coin));
        // Update keeps only ids that have a food entry, which drops 99.
        OrderDao.Instance.Update(PayType.Coin, new Dictionary<string, int> { ["3"] = 2, ["99"] = 1 });   // no food 99
        Assert.Equal(new Dictionary<int, int> { [3] = 2 }, OrderDao.Instance.GetAll(PayType.Coin));

        LevelAwardDao.Instance.Add(2);
        LevelAwardDao.Instance.Add(2);
        LevelAwardDao.Instance.Add(5);
        // Deleting a level award removes the whole entry, even though 2 had been added twice.
        LevelAwardDao.Instance.Delete(2);
        Assert.Equal(new Dictionary<int, int> { [5] = 1 }, LevelAwardDao.Instance.GetAll());

        // unlocking: only a higher level, with order stock for both pay types
        Assert.False(FoodDao.Instance.UnlockID(1));
        // Only a level above the current unlock succeeds, and it puts one order of that level into
        // the gold stock.
        Assert.True(FoodDao.Instance.UnlockID(4));
        Assert.Equal(4, FoodDao.Instance.GetUnlockLevel());
        Assert.Equal(1, OrderDao.Instance.GetAll(PayType.Gold)[4]);
    }

    [Fact]
    public void OfflineCoinsAreCappedAtTwoHoursAndScaledBy04()
    {
        using var game = new GameRun("{\"user\":{\"user_game\":{\"layout\":{\"2\":3,\"10\":1}}}}");
        // The expected rate is built like the code's: three items at 3.0 a second plus one
        // level-10 item's output.
        double output = 3 * 3.0 + MainManager.DataMgr.GetItemByLevel(10).output_coin_second;
        Assert.Equal(output, FoodDao.Instance.GetOutputCoin(), 6);
        int now = Utils.GetCurrentTimestampS();
        foreach (var (away, counted) in new[] { (600, 600), (7200, 7200), (20000, 7200), (-50, 0) })
        {
            Save.coin_out_time = now - away;
            double coins = FoodDao.Instance.OfflineCoin();
            // Away time is capped at 7200 s, a future timestamp counts 0 and the total is scaled
            // by 0.4. At 600 s this accepts 600 to 602 seconds' worth, the extra two covering time
            // that passes during the test; 20000 s counts as 7200.
            Assert.InRange(coins, counted * output * 0.4, (counted + (counted < 7200 && counted > 0 ? 2 : 0)) * output * 0.4);
        }
        Save.coin_out_time = 0;
        // A zero out-time pays nothing at all, not 7200 s of coins.
        Assert.Equal(0, FoodDao.Instance.OfflineCoin());
    }

    [Fact]
    public void TodayAndVersionChecks()
    {
        using var game = new GameRun();
        Assert.True(Save.isBonusFirstShowToday && Save.isFoodStreetFirstShowToday);
        Save.isBonusFirstShowToday = false;
        MainManager.DataMgr.CheckToday();
        Assert.False(Save.isBonusFirstShowToday);   // same day: flags kept
        Save.today = "another day";
        MainManager.DataMgr.CheckToday();
        Assert.True(Save.isBonusFirstShowToday);

        // CheckVersion gives 2 while the stored version number equals the current one, 1 when it
        // differs and 0 when it is empty, and then stores the current GameVersion.
        Assert.Equal(2, MainManager.DataMgr.CheckVersion());   // as stored at the start
        Save.version_num = "0.9.0";
        Assert.Equal(1, MainManager.DataMgr.CheckVersion());   // the app was updated
        Save.version_num = "";
        Assert.Equal(0, MainManager.DataMgr.CheckVersion());   // new install
        Assert.Equal(Redpack.GameConfig.GameVersion, Save.version_num);
    }
}
