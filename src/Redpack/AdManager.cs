/*
 * Singleton that turns the ad configuration into per-type slot records and drives loading and
 * showing through PlatformBridge. Each AdRequest is stored by sign in requests, replacing any
 * earlier one, and sent to the platform; when the platform reports a load, InvokeCallback runs
 * that stored request's Callback, often ShowAd. For rewarded video, OnRewardAdLoaded sets
 * isVideoLoaded, ShowRewardAd clears it after a show, and HandleRewardResult passes the outcome to
 * videoCallback and preloads the next video. A per-slot cooldown lives in LastUseTime and
 * PlayerPrefs. ApplyConfig must run first, since AdRequest(type) reads its sign through GetRecord.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Redpack
{
    /// <summary>
    /// 广告管理器
    /// </summary>
    public class AdManager
    {
        /// <summary>
        /// Created lazily by GetInstance; the private constructor also assigns it.
        /// </summary>
        static AdManager instance;

        #region 属性

        /// <summary>
        /// Set when the bubble panel opens and cleared on ad failure or close; IsBubbleShowing
        /// reports this flag.
        /// </summary>
        private bool isBubbleShowing = false; // 是否有气泡广告
        /// <summary>
        /// Minimum gap between reward-video reload attempts, in the units of
        /// Utils.GetCurrentTimestampS.
        /// </summary>
        private int refreshInterval = 30;           // 视频广告刷新间隔时间
        /// <summary>
        /// Starts at 0 and is restamped by RequestRewardAd and ShowRewardAdWithTip.
        /// </summary>
        private int lastRefreshTime;          // 上次刷新视频广告的时间
        /// <summary>
        /// Set by OnRewardAdLoaded and cleared by ShowRewardAd once a reward ad is shown.
        /// </summary>
        private bool isVideoLoaded = false;         // 是否拉取过激励视频状态

        /// <summary>
        /// One request per sign; registering the same sign again replaces the stored request and
        /// its callbacks.
        /// </summary>
        public Dictionary<string, AdRequest> requests = new Dictionary<string, AdRequest>();

        /// <summary>
        /// Maps a type id to its slots in config order; the id argument of GetRecord is an index
        /// into this list.
        /// </summary>
        private Dictionary<int, List<AdRecord>> records = new Dictionary<int, List<AdRecord>>();

        /// <summary>
        /// 视频广告加载后回调
        /// </summary>
        private Action<bool> videoCallback;

        #endregion

        private AdManager() { instance = this; }


        public static AdManager GetInstance()
        {
            if (instance == null) { instance = new AdManager(); }
            return instance;
        }

        public bool IsBubbleShowing()
        {
            return isBubbleShowing;
        }

        /// <summary>
        /// 初始化游戏的广告方案
        /// </summary>
        /// <param name="config"></param>
        public void ApplyConfig(Config config)
        {
            // Reapplying a config replaces all slots, but requests registered under earlier signs
            // stay in requests.
            records.Clear();

            Config.Ad_list[] ad_list = config.ad_List;
            for (int index = 0; index < ad_list.Length; index++)
            {
                // Null entries are skipped; entries sharing a type are appended to that type's
                // list in order.
                if (ad_list[index] != null)
                {
                    // 新建数据
                    AdRecord adRecord = new AdRecord
                    {
                        Sign = ad_list[index].sign,
                        RefreshTime = ad_list[index].refresh_time,
                        LastUseTime = 0
                    };

                    if (records.TryGetValue(ad_list[index].type, out var typeRecords))
                    {
                        typeRecords.Add(adRecord);
                    }
                    else
                    {
                        typeRecords = new List<AdRecord> { adRecord };
                        records.Add(ad_list[index].type, typeRecords);
                    }

                    // The sign of a Quinary slot is persisted for LoadSavedRequest; with several
                    // Quinary entries the last one wins.
                    if (ad_list[index].type == AdTypeIds.Quinary)
                    {
                        // 缓存两个位置广告

                        PlayerPrefs.SetString(TextDecoder.biko("MHBsYXNo"), ad_list[index].sign);
                    }
                }
            }

            // An empty list only clears records and starts no loads.
            if (ad_list.Length != 0)
            {
                //预加载视频
                OnConfigLoaded();

                //重置视频刷新
                RequestRewardAd();
            }
        }

        /// <summary>
        /// 预加载插屏广告
        /// </summary>
        public void LoadSavedRequest(Action<string> callback = null)
        {
            // Reads the sign persisted by ApplyConfig and needs no records, since Splash requests
            // skip the slot lookup in RegisterRequest; an empty or missing value does nothing.
            string sig = PlayerPrefs.GetString(TextDecoder.biko("MHBsYXNo"));
            if (String.IsNullOrEmpty(sig))
            {
                return;
            }


            AdRequest msg = new AdRequest(sig)
            {
                Kind = AdKind.Splash,
                Callback = sign =>
                {
                    // Without a caller callback the ad is shown as soon as it loads, at zero
                    // offset.
                    if (callback == null)
                    {
                        ShowAd(sign, Vector2.zero);
                    }
                    else
                    {
                        callback(sign);
                    }
                }
            };

            //发送广告视频请求
            RegisterRequest(msg);
        }

        /// <summary>
        /// 配置好的广告
        /// </summary>
        /// <returns>广告</returns>
        public AdRecord GetRecord(int type, int id = 0)
        {
            // An id past the end of the list returns null without logging; only an unknown type is
            // logged.
            if (records.TryGetValue(type, out var ad))
            {
                if (ad.Count > id) { return ad[id]; }
            }
            else
            {
                Debug.LogError(TextDecoder.bikq("3JCO5Y+w5bm/5ZGK6YWN572u5Li656m677ya") + type + TextDecoder.bikq("GSA=") + id);
            }

            return null;
        }


        /// <summary>
        /// message广告信息
        /// </summary>
        public void RegisterRequest(AdRequest message)
        {
            // No slot is configured for this ad, so there is nothing to load.
            if (message.Sign == null) return;
            //banner需要记录刷新时间
            if (message.Kind == AdKind.Feed)
            {
                // Finds the Primary slot with this sign to apply its refresh window.
                List<AdRecord> feedSlots = records[AdTypeIds.Primary];
                if (feedSlots != null)
                {
                    for (int i = 0; i < feedSlots.Count; i++)
                    {
                        if (feedSlots[i].Sign.Equals(message.Sign))
                        {
                            int lastUseTime = feedSlots[i].LastUseTime;
                            // A zero timestamp means this slot was never used in this session, so
                            // the first banner load does not track; it stamps the slot.
                            if (lastUseTime == 0)
                            {
                                feedSlots[i].LastUseTime = Utils.GetCurrentTimestampS();
                                break;
                            }

                            // Example: RefreshTime 30, slot stamped at 100. At 120 the gap of 20
                            // is under 30, so nothing is closed; at 140 the old view is closed and
                            // the slot is restamped to 140.
                            int currentStamp = Utils.GetCurrentTimestampS();
                            if (currentStamp - lastUseTime < feedSlots[i].RefreshTime)
                            {
                                break;
                            }

                            Debug.LogError(TextDecoder.bikr("fi0tLS0tLS0tLS0tLS0tLS0t5L+h5oGv5rWBIOmHjeaWsOWKoOi9vS0tLS0tLS0tLS0tLS0tLS0tLS0t") + message.Sign);

                            CloseAd(message.Sign);

                            //刷新时间
                            feedSlots[i].LastUseTime = currentStamp;
                            break;
                        }
                    }
                }
            }

            //缓存广告
            if (requests.ContainsKey(message.Sign))
            {
                requests[message.Sign] = message;
            }
            else
            {
                requests.Add(message.Sign, message);
            }

            // The request is stored and sent on every path above, including inside the refresh
            // window.
            PlatformBridge.GetInstance().RequestAd(message);
        }

        /// <summary>
        /// 拉取回调
        /// </summary>
        /// <param name="sig">对应的广告位</param>
        public void InvokeCallback(string sig)
        {
            // Unknown signs are ignored; the callback receives the same sign.
            if (requests.TryGetValue(sig, out var ad))
            {
                ad.Callback?.Invoke(sig);
            }
        }


        /// <summary>
        /// 显示广告界面
        /// </summary>
        /// <param name="sig"></param>
        /// <param name="pos_offset"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool ShowAd(string sig, Vector2 pos_offset, int index = 0)
        {
            Debug.LogError(TextDecoder.biks("Ii0tLS0tLS0tLS0t5bGV56S65bm/5ZGKLS0tLS0tLS0tOg==") + sig);

            // Returns false only for an unregistered sign or a reward video still in cooldown;
            // true means the show was passed to the platform.
            if (requests.TryGetValue(sig, out var ad))
            {
                //视频广告无缓存时间
                if (ad.Kind == AdKind.RewardVideo)
                {
                    List<AdRecord> videoAd = records[AdTypeIds.Secondary];
                    if (videoAd != null)
                    {
                        for (int i = 0; i < videoAd.Count; i++)
                        {
                            if (videoAd[i].Sign.Equals(ad.Sign))
                            {
                                int lastUseTime = videoAd[i].LastUseTime;
                                // A zero in memory falls back to the PlayerPrefs stamp for this
                                // sign, so the cooldown carries across restarts.
                                if (lastUseTime == 0)
                                {
                                    lastUseTime = PlayerPrefs.GetInt(TextDecoder.biks("fWV3YXJkQWRf") + sig, 0);
                                }
                                int currentStamp = Utils.GetCurrentTimestampS();
                                Debug.LogError(videoAd[i].RefreshTime + TextDecoder.biks("L+inhumikSA=") + (currentStamp - lastUseTime));
                                if (currentStamp - lastUseTime < videoAd[i].RefreshTime)
                                {
                                    // Example: RefreshTime 60, last use 1000, now 1030: the gap of
                                    // 30 is under 60, so 60 - 1030 + 1000 = 30 remain and are
                                    // formatted into the message.
                                    float rewardTime = videoAd[i].RefreshTime - currentStamp + lastUseTime;
                                    string msg = string.Format(TextDecoder.biks("67iN6IO96aKR57mB6KeC55yL6KeG6aKR77yM6K+35LqOezB956eS5ZCO5YaN6K+V"), rewardTime);
                                    RedPackUiManager.GetInstance().ShowMessage(msg);
                                    return false;
                                }
                                //刷新广告时间
                                videoAd[i].LastUseTime = currentStamp;
                                // Stamps both memory and PlayerPrefs so the next call and the next
                                // launch see the same use time.
                                PlayerPrefs.SetInt(TextDecoder.biks("fWV3YXJkQWRf") + sig, currentStamp);
                                break;
                            }
                        }
                    }
                }

                // Non-video kinds skip the cooldown and go straight to the platform.
                PlatformBridge.GetInstance().ShowAdAt(ad, index, pos_offset);
                return true;
            }
            else
            {
                return false;
            }
        }

        public void OnConfigLoaded() { }

        /// <summary>
        /// 是否有视频
        /// </summary>
        /// <returns></returns>
        public bool IsRewardAvailable()
        {
            // No configured Secondary slot means no video.
            string sign = GetRecord(AdTypeIds.Secondary)?.Sign;
            if (String.IsNullOrEmpty(sign))
            {
                Debug.Log(TextDecoder.bikt("NC0tLS0tLS0t5bm/5ZGK5Li656m6LS0tLS0tLS0="));
                return false;
            }

            //有视频广告缓存直接返回
            if (isVideoLoaded) { return !IsInCooldown(sign); }

            //无视频广告计时刷新
            int cur = Utils.GetCurrentTimestampS();
            // Without a loaded video, a reload is requested at most once per refreshInterval; the
            // return is isVideoLoaded as it stands after that call.
            if (cur - lastRefreshTime >= refreshInterval) { RequestRewardAd(); }

            return isVideoLoaded;
        }

        /// <summary>
        /// True only when a Secondary slot with this sign was used less than RefreshTime ago; no
        /// matching slot, or an expired window, gives false.
        /// </summary>
        private bool IsInCooldown(String sign)
        {
            List<AdRecord> videoAd = records[AdTypeIds.Secondary];

            if (videoAd != null)
            {
                for (int i = 0; i < videoAd.Count; i++)
                {
                    if (videoAd[i].Sign.Equals(sign))
                    {
                        int lastUseTime = videoAd[i].LastUseTime;
                        if (lastUseTime == 0)
                        {
                            lastUseTime = PlayerPrefs.GetInt(TextDecoder.biks("fWV3YXJkQWRf") + sign, 0);
                        }
                        int currentStamp = Utils.GetCurrentTimestampS();
                        Debug.LogError(videoAd[i].RefreshTime + TextDecoder.biku("eOinhumikSA=") + (currentStamp - lastUseTime));
                        if (currentStamp - lastUseTime >= videoAd[i].RefreshTime)
                        {
                            break;
                        }
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 视频广告视频缓存, 时间间隔30秒
        /// </summary>
        public void RequestRewardAd()
        {
            // Index 1 selects the first Secondary slot; when the load is reported,
            // OnRewardAdLoaded sets isVideoLoaded.
            AdRequest msg = new AdRequest(AdTypeIds.Secondary, 1)
            {
                Kind = AdKind.RewardVideo,
                value = ModuleBootstrap.CurrentUser.id.ToString(),
                Callback = OnRewardAdLoaded,
            };

            RegisterRequest(msg);
            // Stamped after every call, which throttles the retries in IsRewardAvailable and
            // ShowRewardAd.
            lastRefreshTime = Utils.GetCurrentTimestampS();
        }

        /// <summary>
        /// 播放视频广告
        /// </summary>
        /// <param name="handler"></param>
        public void ShowRewardAd(Action<bool> handler)
        {
           var rewardAd = GetRecord(AdTypeIds.Secondary);
            string sign = rewardAd?.Sign;
            if ( String.IsNullOrEmpty(sign))
            {
                Debug.Log(TextDecoder.bikv("/S0tLS0tLS0t5bm/5ZGK5Li656m6LS0tLS0tLS0="));
                return;
            }

            // While in cooldown nothing happens, and the handler is neither stored nor called.
            if (!IsInCooldown(sign))
            {
                //没有视频广告缓存 按钮计时
                if (!isVideoLoaded)
                {
                    // Not loaded yet: at most a reload is started, and the handler is not kept.
                    int cur = Utils.GetCurrentTimestampS();
                    if (cur - lastRefreshTime >= refreshInterval)
                    {
                        RequestRewardAd();
                    }
                }
                else if (ShowAd(sign, Vector2.zero))
                {
                    // videoCallback holds one handler; a null handler leaves the earlier one in
                    // place, and HandleRewardResult clears it after one call.
                    if (handler != null) { videoCallback = handler; }

                    // Cleared only after a successful show, so the next show waits for a new load.
                    isVideoLoaded = false;
                }
            }
        }

        public void ShowRewardAdWithTip(Action<bool> callback)
        {
            // The spinner panel stays open until this request's load callback runs, whether or not
            // the show succeeds.
            RedPackUiManager.GetInstance().OpenPanel(PanelId.SpinningForm);

            // Registering under the same sign replaces the preload request's callback, so
            // OnRewardAdLoaded does not run for this load and isVideoLoaded is left unchanged.
            AdRequest msg = new AdRequest(AdTypeIds.Secondary, 1)
            {
                Kind = AdKind.RewardVideo,
                value = ModuleBootstrap.CurrentUser.id.ToString(),
                Callback = sign =>
                {
                    if (ShowAd(sign, Vector2.zero))
                    {
                        if (callback != null) { videoCallback = callback; }
                    }


                    RedPackUiManager.GetInstance().ClosePanelById(PanelId.SpinningForm);
                }
            };

            RegisterRequest(msg);
            lastRefreshTime = Utils.GetCurrentTimestampS();
        }


        /// <summary>
        /// 视频广告播放完成
        /// </summary>
        /// <param name="info"></param>
        public void HandleRewardResult(string info)
        {
            // Expects JSON with id and statue; statue 1 counts as success and any other value as
            // failure.
            RewardVideoInfo rewardInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<RewardVideoInfo>(info);
            if (rewardInfo != null)
            {
                // Results for signs never registered are ignored.
                if (requests.TryGetValue(rewardInfo.id, out _))
                {
                    bool success = rewardInfo.statue == 1;
                    Debug.LogError(TextDecoder.bikw("2L+A5Yqx6KeG6aKR5pKt5pS+5a6M5oiQ77ya") + success);

                    videoCallback?.Invoke(success);
                    videoCallback = null;

                    // Each finished video triggers a preload of the next one.
                    RequestRewardAd();
                }
            }
        }


        /// <summary>
        /// 关闭广告
        /// </summary>
        public void CloseAd(String sig)
        {
            if (requests.TryGetValue(sig, out var msg))
            {
                // The kind is passed as its int value; unknown signs are a no-op, as in HideAd.
                PlatformBridge.GetInstance().CloseAdView(sig, (int) msg.Kind);
            }
        }

        /// <summary>
        /// 隐藏广告
        /// </summary>
        public void HideAd(String sig)
        {
            if (requests.TryGetValue(sig, out var msg))
            {
                PlatformBridge.GetInstance().HideAdView(sig, (int) msg.Kind);
            }
        }

        /// <summary>
        /// 展示气泡广告
        /// </summary>
        public void ShowBubbleAd()
        {
            int imgWidth = 600, imgHeight = 900;
            var unit = PlatformBridge.GetInstance().CanvasScale;
            // Example: 1080x1920 screen, CanvasScale 1: x = (1080 - 600) / 2 = 240, y = (1920 +
            // 900) / 2 = 1410, which is the left edge of a horizontally centred 600-wide box and
            // half the screen height plus half the box height.
            Vector2 pos = new Vector2((Screen.width - imgWidth * unit) / 2f, (Screen.height + imgHeight * unit) / 2f);
            RedPackUiManager.GetInstance().OpenPanel(PanelId.AutoCloseForm);
            isBubbleShowing = true;


            // Shown at pos as soon as the platform reports the load.
            AdRequest msg = new AdRequest(AdTypeIds.Tertiary, 1)
            {
                Placement = AdPosition.Award30003,
                Size = new Vector2(imgWidth, imgHeight),
                Callback = sign => { ShowAd(sign, pos); }
            };

            RegisterRequest(msg);
        }

        public void OnAdFailed(String sig)
        {
            // Both failure and close send notification 10009.
            isBubbleShowing = false;
            Debug.LogError(TextDecoder.bikx("iC0tLS0tLS0tLS0tLS3mj5LlsY/lpLHotKUtLS0tLS0tLS0tLS0tLS0="));
            //上报
            Notification notify = new Notification(10009);
            notify.Send();
        }

        public void OnAdClosed(String sig)
        {
            isBubbleShowing = false;
            Debug.LogError(TextDecoder.biky("QC0tLS0tLS0tLS0tLS3mj5LlsY/lhbPpl60tLS0tLS0tLS0tLS0tLS0="));
            Notification notify = new Notification(10009);
            notify.Send();

            // Preloads the next Tertiary ad without a Callback, so its load report does not show
            // it.
            AdRequest msg = new AdRequest(AdTypeIds.Tertiary, 1)
            {
                Placement = AdPosition.Award30003,
                Size = new Vector2(600, 900)
            };

            RegisterRequest(msg);
        }


        #region Listener

        /// <summary>
        /// 预加载激励视频回调
        /// </summary>
        /// <param name="obj"></param>
        private void OnRewardAdLoaded(string obj)
        {
            // Consumed by ShowRewardAd, which shows only when this flag is set.
            isVideoLoaded = true;
            Debug.Log(TextDecoder.bikz("5b+A5Yqx6KeG6aKR5Yqg6L295a6M5oiQ77yB"));
        }

        #endregion
    }
}
