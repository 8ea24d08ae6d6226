/*
 * Describes the single saved player record that the DAOs and DataManager read and write, and that
 * is loaded from JSON. The constructor fills defaults for a fresh record: six idle seats, an
 * inactive take-away order, empty cooldown lists, music on, and empty version and date strings.
 * The four string-keyed dictionaries are left null, which is why the text form treats null as
 * empty. ToString joins labeled values into one string.
 */
using System.Collections.Generic;

[System.Serializable]
public class TLocalStorage
{
    /// <summary>
    /// DataManager.CheckVersion compares this with GameConfig.GameVersion, and an empty value means
    /// no version has been stored yet.
    /// </summary>
    public string version_num;
    public int id { get; set; }
    /// <summary>
    /// At startup this is compared with the bundled default's version, and a mismatch makes
    /// DataManager replace the saved record.
    /// </summary>
    public int version { get; set; }
    public int weapon_id { get; set; }
    public int unlock_id { get; set; }
    public double gold { get; set; }
    public double coin { get; set; }
    public Dictionary<string, int> armory { get; set; }
    public Dictionary<string, int> coin_order { get; set; }
    public Dictionary<string, int> gold_order { get; set; }
    public Dictionary<string, int> level_award { get; set; }
    public List<TAttrbuteSeat> seat_data { get; set; }
    public bool isMusicOn { get; set; }
    public int new_user_redpack_time { get; set; }
    public int new_user_guide_finish { get; set; }
    public int firstLoginTime { get; set; }
    public int offline { get; set; }
    public double offlineTime { get; set; }
    /// <summary>
    /// Seconds timestamp written by FoodDao.SetOfflineTime and read by OfflineCoin, where 0 means
    /// no stamp.
    /// </summary>
    public int coin_out_time { get; set; }
    public TDicTakeAwayOrder take_away_order { get; set; }
    public List<int> high_order_cd_list { get; set; }
    public List<int> award_order_cd_list { get; set; }
    public int updateSeatUpperLimitTime { get; set; }
    public int goldAwardCount { get; set; }
    public bool isBindingSuccessful { get; set; }
    public bool isBonusFirstShowToday { get; set; }     // 是否第一次显示
    public bool isFoodStreetFirstShowToday { get; set; }     // 是否第一次显示
    /// <summary>
    /// Date string written by DataManager.CheckToday, and the empty default makes the first check
    /// count as a new day.
    /// </summary>
    public string today { get; set; }

    public TLocalStorage()
    {
        version = -1;
        List<TAttrbuteSeat> seats = new List<TAttrbuteSeat>();
        // Exactly six seats are created, each idle with an empty order list and
        // highOrderCdListIndex -1. readNewsIndex is not set and stays 0.
        for (int i=0; i<6; i++)
        {
            seats.Add(new TAttrbuteSeat
            {
                isIdle = true,
                orderLevel = 0,
                serversStep = 0,
                isHighOrder = false,
                highOrderCdListIndex = -1,
                awardGold = 0,
                orderList = new List<OrderType>(),
                orderIndex = 0,
                seatCd = 0
            });
        }
        this.seat_data = seats;

        // reward_type and overdueTime are not set here and stay 0.
        TDicTakeAwayOrder takeAways = new TDicTakeAwayOrder
        {
            isExists = false,
            isActive = false,
            orderId = 0,
            awardLevel = 0,
            finishTime = 0,
            getCount = 0,
            number = 0,
            reward = 0,
            role = 0
        };

        this.isMusicOn = true;
        this.firstLoginTime = 0;
        this.offlineTime = 0;
        this.new_user_guide_finish = 0;
        this.updateSeatUpperLimitTime = 0;
        this.goldAwardCount = 0;
        this.take_away_order = takeAways;
        this.high_order_cd_list = new List<int>();
        this.award_order_cd_list = new List<int>();
        this.isBindingSuccessful = false;       // 默认设备没有绑定
        this.isBonusFirstShowToday = false;     // 每天不是第一次打开弹出
        this.isFoodStreetFirstShowToday = false;     // 每天不是第一次打开弹出
        this.today = "";                        // 默认设备日期
        this.version_num = "";
    }

    /// <summary>
    /// Builds a text form for ToString. A null dictionary, as a fresh storage has, prints empty.
    /// </summary>
    private string GetDictionaryStr(Dictionary<string, int> dic)
    {
        string str = StringDecoder.DecodeDictionaryText("wg==");
        foreach (var item in dic ?? new Dictionary<string, int>())
        {
            // Each entry adds its key, a separator, its value and a trailing string, and the whole
            // text is wrapped in an opening string and a closing string.
            str += item.Key + StringDecoder.DecodeDictionaryText("gw==") + item.Value + StringDecoder.DecodeDictionaryText("lQ==");
        }

        str += StringDecoder.DecodeDictionaryText("xA==");
        return str;
    }

    public override string ToString()
    {
        return
            StringDecoder.DecodeStorageText("XWVyc2lvbjo=") + this.version +
            StringDecoder.DecodeStorageText("B3dlYXBvbl9pZDo=") + this.weapon_id +
            StringDecoder.DecodeStorageText("B3dlYXBvbl91bmxvY2tfaWQ6") + this.unlock_id +
            StringDecoder.DecodeStorageText("B2dvbGQ6") + this.gold +
            StringDecoder.DecodeStorageText("B2NvaW46") + this.coin +
            StringDecoder.DecodeStorageText("B2FybW9yee+8mg==") + GetDictionaryStr(this.armory) +
            StringDecoder.DecodeStorageText("B2NvaW5fb3JkZXLvvJo=") + GetDictionaryStr(this.coin_order) +
            StringDecoder.DecodeStorageText("B2dvbGRfb3JkZXLvvJo=") + GetDictionaryStr(this.gold_order) +
            StringDecoder.DecodeStorageText("B2dvbGRfb3V0X3RpbWXvvJo=") + this.coin_out_time
            ;
    }
}
