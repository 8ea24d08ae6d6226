/*
 * Loads the sign-in reward table and claims the daily sign-in and video gold rewards through
 * NetManager. On success it updates the current user's streak, last sign-in time and gold.
 * GetSignAwardList stores its callback for GetSignAwardsOnServer, which fills signAwards;
 * GetAllRewardMoney later sums that list. ReceiveSignAward and ReceiveSignVideoGold share
 * SignCallbackFunc as one in-flight guard, so while either claim is pending both refuse new calls,
 * and each reply handler clears it.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace Redpack
{
    public class SignInModule : ModuleBase
    {
        /// <summary>
        /// Filled only by a successful list reply; until then it is null, which GetAllRewardMoney
        /// treats as zero.
        /// </summary>
        public SignAward[] signAwards;
        System.Action<object> SignAwardBackFunc;
        /// <summary>
        /// Public, so outside code that sets it also blocks both claim methods until a reply
        /// handler clears it.
        /// </summary>
        public System.Action<object> SignCallbackFunc;

        public override void Onload()
        {
            base.Onload();
        }

        public override void Reset()
        {
            base.Reset();
        }


        /// <summary>
        /// If a list request is still pending, NetManager drops this one. The stored func is then
        /// what the pending response invokes.
        /// </summary>
        public void GetSignAwardList(System.Action<object> func)
        {
            NetManager.GetInstance().Post(GameConfig.ListApiPath, new Dictionary<string, string>(), GetSignAwardsOnServer);
            // Each call replaces the stored callback, so only the latest caller is notified when a
            // reply arrives.
            SignAwardBackFunc = func;
        }
        /// <summary>
        /// NetManager hands on every reply. A failed parse or a non-zero code leaves signAwards
        /// unchanged and skips the callback.
        /// </summary>
        private void GetSignAwardsOnServer(object obj)
        {
            string json = obj.ToString();
            Debug.Log("json:" + json);
            SignAwardsData itemData = JsonConvert.DeserializeObject<SignAwardsData>(json);
            string dataStr = JsonConvert.SerializeObject(itemData, Newtonsoft.Json.Formatting.Indented);
            Debug.Log("data:" + dataStr);
            if (itemData != null && itemData.code == 0)
            {
                // The list is replaced wholesale, and the callback gets the whole result object
                // rather than just the list.
                signAwards = itemData.result.list;
                SignAwardBackFunc?.Invoke(itemData.result);
            }
            else
            {
                Debug.LogError("没有正确返回签到奖励表");
            }

        }
        /// <summary>
        /// SignCallbackFunc doubles as an in-flight guard: while it is set, repeat calls return
        /// without sending. OnSign clears it on every reply.
        /// </summary>
        public void ReceiveSignAward(System.Action<object> func)
        {
            if (SignCallbackFunc != null)
            {
                return;
            }
            this.SignCallbackFunc = func;
            HttpData httpData = new HttpData();
            NetManager.GetInstance().Post(GameConfig.ReceiveApiPath, httpData, OnSign);
        }
        private void OnSign(object obj)
        {
            // A failed request hands on null, read as an empty reply.
            string json = System.Convert.ToString(obj);
            Debug.Log("json:" + json);
            NetData netdata = JsonConvert.DeserializeObject<NetData>(json);
            string dataStr = JsonConvert.SerializeObject(netdata, Newtonsoft.Json.Formatting.Indented);
            Debug.Log("netData:" + dataStr);
            if (netdata != null && netdata.code == 0)
            {
                SignData itemData = JsonConvert.DeserializeObject<SignData>(json);
                // The streak wraps after 7, so values run 1 to 7, e.g. 6 becomes 7 and then 1.
                ModuleBootstrap.CurrentUser.continuity_sign++;
                if (ModuleBootstrap.CurrentUser.continuity_sign > 7)
                {
                    ModuleBootstrap.CurrentUser.continuity_sign = 1;
                }
                // Records the claim time in whole seconds from GetTimeSpan.
                ModuleBootstrap.CurrentUser.last_sign_in = App.GetTimeSpan();
                // Zero or negative gold is not applied to the balance but is still passed to the
                // callback.
                if (itemData.result.gold > 0)
                {
                    ModuleBootstrap.CurrentUser.GoldChange(itemData.result.gold);
                }

                // The callback runs before the guard is cleared, so a callback that calls
                // ReceiveSignAward again is turned away.
                SignCallbackFunc?.Invoke(itemData.result.gold);
                SignCallbackFunc = null;
                // If the sign panel is open, it is redrawn with the server's sign_num rather than
                // the local streak.
                if (RedPackUiManager.GetInstance().GetOpenPanel(PanelId.SignForm) != null)
                {
                    (RedPackUiManager.GetInstance().GetOpenPanel(PanelId.SignForm) as UI_Sign).SignListRefresh(itemData.result.sign_num);
                }
            }
            else if (netdata != null && netdata.code == 2001)
            {
                // Code 2001 records the current time as the last sign-in without changing streak
                // or gold, and the callback receives null.
                ModuleBootstrap.CurrentUser.last_sign_in = App.GetTimeSpan();
                SignCallbackFunc?.Invoke(null);
                SignCallbackFunc = null;
            }
            else
            {
                // Any other code, or no reply, frees the claim for another try.
                SignCallbackFunc = null;
            }
        }

        public void ReceiveSignVideoGold(System.Action<object> func)
        {
            if (SignCallbackFunc != null)
            {
                return;
            }
            // Shares SignCallbackFunc with ReceiveSignAward, so a pending sign claim blocks this
            // one and the reverse.
            this.SignCallbackFunc = func;
            HttpData httpData = new HttpData();
            NetManager.GetInstance().Post(GameConfig.VideoGoldApiPath, httpData, OnSignVideoGold);
        }
        private void OnSignVideoGold(object obj)
        {
            string json = System.Convert.ToString(obj);
            Debug.Log("json:" + json);
            NetData netdata = JsonConvert.DeserializeObject<NetData>(json);
            string dataStr = JsonConvert.SerializeObject(netdata, Newtonsoft.Json.Formatting.Indented);
            Debug.Log("netData:" + dataStr);
            if (netdata != null && netdata.code == 0)
            {
                SignVideoData itemData = JsonConvert.DeserializeObject<SignVideoData>(json);
                // Counts a successful doubling for today whatever the gold amount.
                ModuleBootstrap.CurrentUser.today_gold_double_count++;
                if (itemData.result.gold > 0)
                {
                    ModuleBootstrap.CurrentUser.GoldChange(itemData.result.gold);
                }
                SignCallbackFunc?.Invoke(itemData.result.gold);
                SignCallbackFunc = null;
            }
            else
            {
                // Any non-zero code, or no reply, gives the callback 0 and shows the same message,
                // whatever the server's reason.
                SignCallbackFunc?.Invoke(0);
                SignCallbackFunc = null;
                RedPackUiManager.GetInstance().ShowMessage("今日视频领取金币已使用。");
            }
        }


        /// <summary>
        /// Sums money over entries whose type is 1. For types 1, 2, 1 with money 0.3, 5, 0.5 the
        /// result is 0.8, as a float subject to rounding.
        /// </summary>
        public float GetAllRewardMoney()
        {
            float allRewValue = 0;
            if (signAwards != null)
            {
                for (int i = 0; i < signAwards.Length; i++)
                {
                    if (signAwards[i].type == 1)
                    {
                        allRewValue += signAwards[i].money;
                    }
                }
            }
            return allRewValue;
        }
    }
}
