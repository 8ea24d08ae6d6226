/// <summary>
/// Rows of the static config tables (LocalData). Field names are the JSON keys of the table files.
/// </summary>
public class FoodCfg : TableData
{
    public int level;
    /// <summary>
    /// Id of the LanguageCfg row with the dish's name.
    /// </summary>
    public int name;
    public string sprite_name;
    public double sell_coin;
    public double output_coin_second;
}

public class LanguageCfg : TableData
{
    public string cn;
}

public class LevelAwardCfg : TableData
{
}

public class MapCfg : TableData
{
}

public class MergeAwardCfg : TableData
{
}

public class ReadNewsCfg : TableData
{
}

public class TakeAwayOrderCfg : TableData
{
}
