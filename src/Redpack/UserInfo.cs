using System.Collections.Generic;

namespace Redpack
{
    /// <summary>
    /// The logged-in user as the server sends it (ModuleBootstrap.CurrentUser). Field names are the
    /// reply's JSON keys.
    /// </summary>
    public class UserInfo
    {
        public int id;
        public string nickname; //昵称
        public string avatar; //头像，游客为空
        public int gold; //金币
        public float money; //余额
        public int continuity_sign; //连续签到天数
        public int last_sign_in; //上次签到时间(秒)
        public int today_gold_double_count; //今日视频金币次数
        public int today_coin_double_count; //今日视频铜币次数
        public int currtime; //服务器时间(秒)
        public int last_receive_bouns; //上次领取新人红包时间
        public int receive_new_user_gold; //1 = 已领取新人金币
        public int remaining_challenge_times; //连连看剩余挑战次数
        public int remaining_look_times; //连连看剩余观看次数
        public UserGame user_game; //游戏存档

        /// <summary>
        /// Adds delta to the gold held here; a negative delta takes gold away.
        /// </summary>
        public void GoldChange(int delta)
        {
            gold += delta;
        }
    }

    /// <summary>
    /// The game progress kept on the server, copied into the local tables at login.
    /// </summary>
    public class UserGame
    {
        public Dictionary<string, int> layout; //摆放
        public Dictionary<string, int> coin_order; //铜币订单
        public double currency; //铜币
        public int level; //解锁等级
    }

    //用户信息接口返回
    public class UserInfoData : NetData
    {
        public UserInfo result;
    }
}
