/*
 * Single shared access point to the static config tables. Each getter asks the inherited GetData
 * for the row with the given id in one named table. Callers in this code, such as FoodDao.UnlockID
 * and OrderDao's pruning, treat a null result as no such row.
 */
using UnityEngine;

public class LocalData : BaseLocalData
{
    #region 单例
    /// <summary>
    /// Created once when the class loads, and the private constructor keeps it the only instance.
    /// </summary>
    public static LocalData Shared = new LocalData();
    private LocalData() { }
    #endregion

    #region 静态表
    public FoodCfg getFoodCfg(int id)
    {
        return GetData<FoodCfg>(StringDecoder.DecodeFoodCfgKey("jG9vZENmZw=="), id);
    }
    public LanguageCfg getLanguageCfg(int id)
    {
        return GetData<LanguageCfg>(StringDecoder.DecodeLanguageCfgKey("12FuZ3VhZ2VDZmc="), id);
    }
    public LevelAwardCfg getLevelAwardCfg(int id)
    {
        return GetData<LevelAwardCfg>(StringDecoder.DecodeLevelAwardCfgKey("OWV2ZWxBd2FyZENmZw=="), id);
    }
    public MapCfg getMapCfg(int id)
    {
        return GetData<MapCfg>(StringDecoder.DecodeMapCfgKey("MGFwQ2Zn"), id);
    }
    public MergeAwardCfg getMergeAwardCfg(int id)
    {
        return GetData<MergeAwardCfg>(StringDecoder.DecodeMergeAwardCfgKey("pGVyZ2VBd2FyZENmZw=="), id);
    }
    public ReadNewsCfg getReadNewsCfg(int id)
    {
        return GetData<ReadNewsCfg>(StringDecoder.DecodeReadNewsCfgKey("tGVhZE5ld3NDZmc="), id);
    }
    public TakeAwayOrderCfg getTakeAwayOrderCfg(int id)
    {
        return GetData<TakeAwayOrderCfg>(StringDecoder.DecodeTakeAwayOrderCfgKey("pWFrZUF3YXlPcmRlckNmZw=="), id);
    }
    #endregion
}
