namespace Redpack
{
    /// <summary>
    /// Settings the server sends at login (ModuleBootstrap.Config). Field names are the reply's
    /// JSON keys.
    /// </summary>
    public class Config
    {
        public Ad_list[] ad_List; //广告位
        public Limit limit; //每日次数上限
        public Lianlian lianlian; //连连看
        public int new_user_gold; //新人金币

        public class Ad_list
        {
            public string sign; //广告位id
            /// <summary>
            /// Seconds a slot cools down after use.
            /// </summary>
            public int refresh_time;
            /// <summary>
            /// 0 feed, 1 reward video, 2 interstitial, 3 full-screen, 4 splash, 5 banner
            /// (AdTypeIds).
            /// </summary>
            public int type;
        }

        public class Limit
        {
            public int gold_video_count; //每日视频金币次数
            public int coin_video_count; //每日视频铜币次数
        }

        public class Lianlian
        {
            public int game_time; //游戏时长(秒)
            public int delay_time; //延时秒数
            public int delay_props; //延时道具
            public int prompt_props; //提示道具
            public int look_times; //观看次数
            public int max_reward_1;
            public int max_reward_2;
            public int max_reward_3;
            public int max_reward_4;
            public int max_reward_5;
            public int max_reward_6;
        }
    }
}
