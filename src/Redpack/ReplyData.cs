/*
 * Plain data classes for server replies, mostly in pairs: a wrapper deriving from NetData whose
 * result field holds a payload class, and that payload's public fields. Some payloads are nested
 * further, for example lists of per-friend or per-rank entries, and a few replies carry a bare
 * string or string list as their result. The field names are snake_case and are used as they
 * stand.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Redpack
{
    //活跃好友任务接口返回
    public class ShareFriendData : NetData
    {
        public ShareFriendListData result;
    }
    public class ShareFriendListData
    {
        /// <summary>
        /// All three lists hold the same entry type, so each friend entry carries nickname, avatar,
        /// activate_time and level, whichever list it is in.
        /// </summary>
        public List<ShareFriendListInfo> pid_list;
        public List<ShareFriendListInfo> top_list;
        public List<ShareFriendListInfo> not_activate;
    }
    public class ShareFriendListInfo
    {
        public string nickname; //昵称
        public string avatar; //头像
        public int activate_time; //活跃时间
        public int level;  //等级
    }
    //分享好友任务接口返回
    public class IncomeFriendData : NetData
    {
        public IncomeFriendListData result;
    }
    public class IncomeFriendListData
    {
        public List<IncomeFriendListInfo> friend;
        public List<IncomeFriendListInfo> spread;
    }
    public class IncomeFriendListInfo
    {
        public float money;
        public string nickname; //昵称
        public string avatar; //头像
        public int activate_time; //活跃时间
        public int success_invi;// 分享数量
    }

    public class KebabData : NetData
    {
        public KebabInformation result;
    }
    public class KebabInformation
    {
        public int upper;
        public int user_upper;
        public int gold_min;
        public int gold_max;
        public int init_time;
        public int gold_upper;
        public int appear;
        public float doubles;
        public float screen;
        public int interval;
        public int delay;
    }
    public class KebabAwardData : NetData
    {
        public KebabAwardInformation result;
    }
    public class KebabAwardInformation
    {
        public int user_upper;
        public int gold;
        public int is_video;
        public int receive_gold;
        public int user_gold;
    }

    public class CreateFoodOrderData : NetData
    {
        public CreateFoodOrderInformation result;
    }
    public class CreateFoodOrderInformation
    {
        public int id;
        public int complete_time;
        public int number;
        public int status;
        public int reward;
    }
    /// <summary>
    /// Unlike the wrappers around it, this one does not derive from NetData and only declares
    /// result.
    /// </summary>
    public class FinishFoodOrderData
    {
        public FinishFoodOrderInformation result;
    }
    public class FinishFoodOrderInformation
    {
        public int money;
        public int gold;
        public int game_gold;
    }
    
    //排行榜
    public class RankData : NetData
    {
        public RankListData result;
    }

    public class RankListData
    {
        public List<RankListInfo> list;
        public RankSelfInfo self;
    }

    public class RankListInfo
    {
        public int id;
        public string nickname;
        public string avatar;
        public float money;
        public int level;
        public string level_nickname;
    }
    public class RankSelfInfo
    {
        /// <summary>
        /// The player's own rank is a string, while the list entries carry no rank field at all and
        /// only an int id.
        /// </summary>
        public string rank;
        public string nickname;
        public string avatar;
        public float total;
        public int level;
        public string level_nickname;
    }
    //获取分享的图片和内容
    public class ShareData : NetData
    {
        /// <summary>
        /// The result is a bare list of strings, not a list of ShareImageInfo.
        /// </summary>
        public List<string> result;
    }
    
    //通过邀请码得到信息(h5)
    public class InvitationUserData : NetData
    {
        public string result;//这里返回的是昵称
    }
    public class ShareImageInfo
    {
        public string img;
        public string content;
        public string update_time;
    }
}
