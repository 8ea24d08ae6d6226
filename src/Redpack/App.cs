/*
 * Holds the client's endpoint table and the request signing used by form posts. HttpManager.Post
 * joins Url with one of the path constants and passes the caller's parameters to SetParmData.
 * SetParmData adds the shared fields apiKey, timestamp, device_type and, once token is set, token,
 * then signs the values with apiSecret. UrlEncodeExtend shapes each value before hashing, and
 * GetTimeSpan supplies the timestamp in whole seconds. apikey, apiSecret and token are static and
 * shared, so changing them affects every later signed call.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using UnityEngine;
using UnityEngine.Networking;

namespace Redpack
{
    /// <summary>
    /// Path constants below are relative. The dictionary overload of HttpManager.Post prefixes them
    /// with Url, so a caller using Get or the WWWForm overload of Post must build the full address
    /// itself.
    /// </summary>
    public class App
    {
        /// <summary>
        /// 必须
        /// </summary>
        public static string apikey = "API_KEY";
        /// <summary>
        /// 必须
        /// </summary>
        public static string apiSecret = "API_SECRET";

        /// <summary>
        /// 必须
        /// </summary>
        public static string token = null;
        /// <summary>
        /// 版本说明：
        /// V1.0.0开始上架
        /// </summary>
        public const string version_num = "1.0.0";
        /// <summary>
        /// 请求接口地址：
        /// </summary>
        public const string Url = "https://android-api.app.example/v10/";
        /// <summary>
        /// 手机号 微信授权 QQ授权
        /// </summary>
        public const string Login = "common/login";
        public const string WxLogin = "common/bindweixin";
        public const string GetVersion = "open/getVersion";
        public const string ViewVideo = "user/viewVideo";
        /// <summary>
        /// 签到获取奖励
        /// </summary>
        public const string SignAward = "sign/list";
        /// <summary>
        /// 领取签到奖励
        /// </summary>
        public const string Sign = "sign/receive";

        public const string SignVideoGold = "sign/videoGold";
        //领取红包雨奖励
        public const string RainAward = "hongbaoyu/randomGold";
        /// <summary>
        /// 领取红包雨视频奖励
        /// </summary>
        public const string RainReceive = "hongbaoyu/double";
        //开红包
        public const string OpenRPReceive = "chaihongbao/receive";
        public const string OpenRPDouble= "chaihongbao/double";

        public const string xinrenRedPack = "user/newUserReceive";
        //福卡
        //福卡赛道信息获取
        public const string GetFuKaData = "fuka/getData";
        //完成福卡赛道游戏获取测试奖励
        public const string GetFukaAward = "fuka/receive";
        //获取每日提现界面信息
        public const string GetDailyCashData = "withdraw/everyDay";
        //每日提现领取
        public const string DailyCashAward = "withdraw/signWithdraw";
        //大转盘
        public const string GetLuckDrawData = "Prizedraw/getData";
        public const string GetLuckDrawAward = "Prizedraw/receive";
        //抽取额外的随机红包（大转盘）
        public const string GetNextLuckDraw = "Prizedraw/getPrize";
        //开宝箱
        public const string OpenLuckDrawBox = "Prizedraw/openBox";
        //共用提现界面
        public const string CashOutData = "withdraw/withdraw";
        //新人提现
        public const string CashOutNew = "withdraw/newUserWithdraw";
        //每日提现
        public const string CashOutDaily = "withdraw/signWithdraw";
        //普通提现
        public const string CashOutNormal = "withdraw/routineWithdraw";
        //签到旋转提现 （五星）
        public const string CashOutSign = "withdraw/signWithdraw";
        //获取提现记录
        public const string CashOutRecord = "withdraw/list";
        //视频领取提现奖励
        public const string CashOutFiveBouns = "withdraw/getFiveBouns";
        //获取金币记录
        public const string GoldList = "user/getGoldList";
        //兑换红包
        public const string ExchangeBouns = "user/exchangeBouns";
        //视频领取金币
        public const string GetVideoGold = "user/getGold";
        //获取用户信息
        public const string GetUserInfo = "common/userInfo";

        public const string Often_SetOnLine = "Often/setOnLine";
        public const string user_BonusCrab = "user/bonusCrab";
        public const string Open_notice = "Open/notice";
        public const string Often_FoodAward = "Often/FoodAward";
        public const string Often_recoveryBonus = "Often/recoveryBonus";
        public const string Friend_deliciousStreet = "Friend/deliciousStreet";
        public const string Friend_InvitationRecord = "Friend/InvitationRecord";
        public const string Friend_income = "Friend/income";
        public const string Often_getKebab = "Often/getKebab";
        public const string Often_setKebab = "Often/setKebab";
        public const string user_foodOrder = "user/foodOrder";
        public const string Often_getLimitsBonus = "Often/getLimitsBonus";
        public const string often_setLimitsBonus = "often/setLimitsBonus";
        public const string user_openNewUserBouns = "user/openNewUserBouns";
        public const string Often_MergeRandom = "Often/MergeRandom";
        public const string Often_MergeLovers = "Often/MergeLovers";
        public const string Often_MergeBlessing = "Often/MergeBlessing";
        public const string Often_layout = "Often/layout";
        public const string Often_setOffLine = "Often/setOffLine";
        public const string user_rankingList = "user/rankingList";
        public const string share = "share/share";
        public const string Friend_invitationUser = "Friend/invitationUser";
        /// <summary>
        /// 商店模块   获取商店宝箱奖励
        /// </summary>
        public const string shop_bonus = "shop/shop_bonus";
        /// <summary>
        /// 新用户引导完成
        /// </summary>
        public const string common_complete_guide = "common/complete_guide";

        public static string wx_appid = "WX_APP_ID";

        public static string um_appkey = "";
        public static string um_push = "";
        public static string ad_appId = "";

        /// <summary>
        /// 设置申请参数
        /// </summary>
        /// <param name="parms"></param>
        /// <param name="isSpecialTranscoding">特殊编码规则处理</param>
        /// <returns></returns>
        public static WWWForm SetParmData(Dictionary<string, string> parms, bool isSpecialTranscoding = false)
        {
            // parms is modified in place: the shared fields are added to the caller's dictionary.
            // Dictionary.Add throws on a duplicate key, so the caller must not already include
            // these keys and must not reuse a dictionary from an earlier call.
            WWWForm form = new WWWForm();
            parms.Add("apiKey", apikey);
            parms.Add("timestamp", App.GetTimeSpan().ToString());
            parms.Add("device_type", "1");
            // While token is null, requests carry no token field and it takes no part in the
            // signature.
            if (App.token != null)
            {
                parms.Add("token", token);
            }
            string sign = "";
            List<string> listKey = new List<string>();
            foreach (var keyV in parms.Keys)
            {
                listKey.Add(keyV);
                form.AddField(keyV, parms[keyV]);
            }
            // Sorting the keys with the default string comparer fixes the order of values in the
            // signature, whatever order the dictionary enumerates them in.
            listKey.Sort();

            for (int i = 0; i < listKey.Count; i++)
            {
                // Only values are joined, with no keys or separators; for example, keys b and a
                // holding 2 and 1 give the string 12.
                sign += UrlEncodeExtend(parms[listKey[i]]);
            }

            // HMAC-MD5 keyed with apiSecret over the joined values, both as UTF-8, yields 16
            // bytes.
            byte[] hashData = new HMACMD5(Encoding.UTF8.GetBytes(apiSecret)).ComputeHash(Encoding.UTF8.GetBytes(sign));
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hashData.Length; i++)
            {
                // X2 writes each byte as two hex digits, giving 32 characters, which are
                // lowercased and added as apiSign after every other field.
                sb.Append(hashData[i].ToString("X2"));
            }
            form.AddField("apiSign", sb.ToString().ToLower());
            return form;
        }

        public static int GetTimeSpan()
        {
            // Seconds elapsed since the epoch built here, measured from DateTime.UtcNow; the int
            // cast drops fractions.
            TimeSpan ts = new TimeSpan(DateTime.UtcNow.Ticks - new DateTime(1970, 1, 1, 0, 0, 0).Ticks);
            return (int)ts.TotalSeconds;
        }

        public static int GetNowTimeSpan()
        {
            DateTime dt = DateTime.Now;

            dt = dt.ToUniversalTime();

            // Subtracts the tick constant and then divides by 10,000,000 ticks per second; integer
            // division truncates to whole seconds.
            return (int)((dt.Ticks - 621355968000000000L) / 10000000L);
        }

        /// <summary>
        /// 中文乱码问题特殊处理
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string UrlEncodeExtend(string str)
        {

            StringBuilder builder = new StringBuilder();
            //将str中所有的char进行unicode编辑,泽编辑后中文将不会出现乱码


            foreach (char c in str)
            {
                // A one-character result means UrlEncode kept the character or mapped it to one
                // other character, such as a space to +, so the original is appended and a space
                // stays a space. Longer results are percent escapes uppercased, so / becomes %2F.
                if (HttpUtility.UrlEncode(c.ToString()).Length > 1)
                {
                    builder.Append(HttpUtility.UrlEncode(c.ToString()).ToUpper());
                }
                else
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }

    }
}
