/*
 * Keeps the rewarded, feed, interstitial and splash ad codes from the server config and drives
 * loading and showing them through NativeHelp. InitConfig groups config entries by type into
 * ADTime lists, and ADInfo resolves its code id from those lists, so InitConfig must run before
 * ads are built from a type. LoadAD records each request in adDicts by code id. OnloadAD,
 * OnRewardComplete, OnADShowFailed and OnADIntersClosed are the entry points that look a request
 * up there and act on it. Rewarded videos cycle through preload, the hasRewardAD flag, a cooldown
 * check, the show and a reload on completion, with cooldown stamps kept both in memory and in
 * PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace Redpack
{
    public class AdManager
    {
        /// <summary>
        /// Holds the latest ADInfo per code id; a lookup here decides whether a load callback,
        /// show, close or hide has anything to act on.
        /// </summary>
        public Dictionary<string, ADInfo> adDicts = new Dictionary<string, ADInfo>();
        /// <summary>
        /// Maps a config type (see DefineADs) to its codes in config order; the index in ADInfo
        /// picks from this list.
        /// </summary>
        private Dictionary<int, List<ADTime>> adConfigs = new Dictionary<int, List<ADTime>>();
        private static AdManager instance;
        private AdManager()
        {
            instance = this;
        }

        /// <summary>
        /// The first access creates the shared instance; later accesses return the same one.
        /// </summary>
        public static AdManager I
        {
            get
            {
                if (instance == null)
                {
                    instance = new AdManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Set when an interstitial is requested and cleared by OnADShowFailed or OnADIntersClosed.
        /// </summary>
        private bool isShowIntersAD = false;
        public bool IsShowIntersAD { get => isShowIntersAD; }

        /// <summary>
        /// Rebuilds adConfigs from scratch, so calling it again resets every in-memory lastTime to
        /// zero; the rewarded stamps in PlayerPrefs survive.
        /// </summary>
        public void InitConfig(Config conf)
        {
            adConfigs.Clear();
            var adList = conf.ad_List;
            for (int i = 0; i < adList.Length; i++)
            {
                if (adList[i] != null)
                {
                    ADTime adTime = new ADTime();
                    adTime.codeId = adList[i].sign;
                    adTime.freshTime = adList[i].refresh_time;
                    // Zero means the code was never stamped: the reward checks then fall back to
                    // PlayerPrefs, and the feed check loads without waiting.
                    adTime.lastTime = 0;

                    if (adConfigs.TryGetValue(adList[i].type, out List<ADTime> list))
                    {
                        list.Add(adTime);
                    }
                    else
                    {
                        list = new List<ADTime>();
                        list.Add(adTime);
                        adConfigs.Add(adList[i].type, list);
                    }
                    // The splash code is saved so ShowSplshAD can read it from PlayerPrefs without
                    // going through adConfigs.
                    if (adList[i].type == DefineADs.Spalsh)
                    {
                        PlayerPrefs.SetString("splash", adList[i].sign);
                    }
                }
            }

            // With an empty ad list no rewarded code could resolve, so preloading is skipped.
            if (adList.Length > 0)
            {
                PreLoadFeed();
                PreLoadRewardAd();
            }
        }

        /// <summary>
        /// Does nothing until a splash code has been saved. The ADInfo is built from the code
        /// string, so no config lookup is needed, and the ad is shown as soon as its load is
        /// reported.
        /// </summary>
        public void ShowSplshAD()
        {
            string spId = PlayerPrefs.GetString("splash");
            if (string.IsNullOrEmpty(spId)) return;
            ADInfo adInfo = new ADInfo(spId);
            adInfo.ADType = EnumAd.Splash;
            adInfo.Callback = (id) =>
            {
                Vector2 v2 = Vector2.zero;
                ShowAD(id, v2);
            };
            LoadAD(adInfo);
        }

        //banner √
        //Splash
        //Interstitial - 插屏
        //FullscreenVideo - 视频
        //RewardedVideo - 激励视频
        //feed --
        public ADTime GetADcode(int type, int index = 0)
        {
            if (adConfigs.TryGetValue(type, out List<ADTime> list))
            {
                if (list.Count > index)
                {
                    return list[index];
                }
            }
            else
            {
                Debug.LogError($"后台广告配置为空：{ type}  {index}");
            }

            return null;
        }

        public void LoadAD(ADInfo ad)
        {
            // No code is configured for this ad, so there is nothing to load.
            if (ad.Id == null) return;
            //信息流时检查cd
            if (ad.ADType == EnumAd.Feed)
            {
                List<ADTime> list = adConfigs[DefineADs.Feed];
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].codeId.Equals(ad.Id))
                        {
                            int lastTime = list[i].lastTime;
                            // A zero lastTime skips the refresh check and loads directly; the first
                            // load stamps the code.
                            if (lastTime == 0)
                            {
                                list[i].lastTime = Utils.GetCurrentTimestampS();
                                break;
                            }
                            // For example, freshTime 60, lastTime 1000 and now 1030 give 30, so
                            // the existing feed is kept; at now 1060 the old view is closed and
                            // the stamp moves to 1060. Either way, the load below still runs.
                            int now = Utils.GetCurrentTimestampS();
                            var interval = now - lastTime;
                            if (interval < list[i].freshTime)
                            {
                                break;
                            }
                            Debug.LogError("------------------信息流 重新加载--------------------" + ad.Id);
                            CloseAD(ad.Id);
                            list[i].lastTime = now;
                            break;
                        }
                    }
                }
            }

            // The newest ADInfo replaces the old one, so load callbacks go to the latest
            // requester.
            if (adDicts.ContainsKey(ad.Id)) adDicts[ad.Id] = ad;
            else adDicts.Add(ad.Id, ad);
            NativeHelp.I.LoadAD(ad);
        }

        /// <summary>
        /// Runs the callback of the latest request for this code; unknown codes are ignored.
        /// </summary>
        public void OnloadAD(string codeId)
        {
            if (adDicts.TryGetValue(codeId, out ADInfo ad))
            {
                ad.Callback?.Invoke(codeId);
            }
        }

        /// <summary>
        /// Returns true only when the code was loaded through LoadAD and, for rewarded videos, is
        /// out of cooldown. The cooldown stamp is written before NativeHelp.ShowAD is called.
        /// </summary>
        public bool ShowAD(string codeId, Vector2 v2, int index = 0)
        {
            Debug.LogError("------------展示广告---------:" + codeId);
            if (adDicts.TryGetValue(codeId, out ADInfo ad))
            {
                // Interstitial - 插屏
                //FullscreenVideo - 视频
                //RewardedVideo - 激励视频 限制cd时间
                if (ad.ADType == EnumAd.RewardedVideo)
                {
                    List<ADTime> list = adConfigs[DefineADs.Reward];
                    if (list != null)
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i].codeId.Equals(ad.Id))
                            {
                                int lastTime = list[i].lastTime;
                                if (lastTime == 0)
                                {
                                    // The PlayerPrefs stamp carries the cooldown across restarts,
                                    // when the in-memory stamp is back to zero.
                                    lastTime = PlayerPrefs.GetInt("rewardAd_" + codeId, 0);
                                }
                                int now = Utils.GetCurrentTimestampS();
                                Debug.LogError(list[i].freshTime + " 视频 " + (now - lastTime));
                                if (now - lastTime < list[i].freshTime)
                                {
                                    // For example, freshTime 30, lastTime 1000 and now 1010 show
                                    // 20 seconds in the message.
                                    float interval = list[i].freshTime - now + lastTime;
                                    string msg = string.Format("不能频繁观看视频，请于{0}秒后再试", interval);
                                    ViewManager.Instance.OpenMessage(msg);
                                    return false;
                                }
                                list[i].lastTime = now;
                                PlayerPrefs.SetInt("rewardAd_" + codeId, now);
                                break;
                            }

                        }
                    }
                }

                NativeHelp.I.ShowAD(ad, index, v2);
                return true;
            }

            return false;
        }

        public void PreLoadFeed()
        {
        }

        /// <summary>
        /// Set by the preload callback and cleared when a rewarded video is shown, so each show
        /// needs a fresh load.
        /// </summary>
        private bool hasRewardAD;
        /// <summary>
        /// Timestamp of the last rewarded load request; it keeps reloads from ShowDouble and
        /// ShowRewardAd at least 30 seconds apart.
        /// </summary>
        private int preloadTime;
        /// <summary>
        /// Reports whether a rewarded video can be offered now. Without a loaded video it may
        /// request another load and returns the flag as it stands; with one loaded, it returns true
        /// only when the code is out of cooldown.
        /// </summary>
        public bool ShowDouble()
        {
            string codeId = this.GetADcode(DefineADs.Reward)?.codeId;
            if (string.IsNullOrEmpty(codeId))
            {
                Debug.Log("---------广告为空--------");
                return false;
            }

            if (!hasRewardAD)
            {
                if (Utils.GetCurrentTimestampS() - preloadTime >= 30)
                {
                    PreLoadRewardAd();
                }
                return hasRewardAD;
            }

            return !IsAdInCd(codeId);
        }

        /// <summary>
        /// Applies the same elapsed-time test as ShowAD but never writes a stamp, so it can be
        /// polled. It returns true only for a configured code whose elapsed time is under
        /// freshTime.
        /// </summary>
        private bool IsAdInCd(string id)
        {
            List<ADTime> list = adConfigs[DefineADs.Reward];
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].codeId.Equals(id))
                    {
                        int lastTime = list[i].lastTime;

                        if (lastTime == 0)
                        {
                            lastTime = PlayerPrefs.GetInt("rewardAd_" + id, 0);
                        }

                        int now = Utils.GetCurrentTimestampS();
                        Debug.LogError(list[i].freshTime + " 视频 " + (now - lastTime));
                        if (now - lastTime >= list[i].freshTime)
                        {
                            break;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Loads the first configured rewarded code with the user id attached. The callback only
        /// marks the video as ready, and this request replaces any earlier one for the same code in
        /// adDicts.
        /// </summary>
        public void PreLoadRewardAd()
        {
            ADInfo adInfo = new ADInfo(DefineADs.Reward);
            adInfo.ADType = EnumAd.RewardedVideo;
            adInfo.value = RedpackSystem.UserInfo.id.ToString();
            adInfo.Callback = (id) =>
            {
                hasRewardAD = true;
                Debug.Log("激励视频加载完成！");
            };
            LoadAD(adInfo);
            preloadTime = Utils.GetCurrentTimestampS();
        }

        /// <summary>
        /// Each early return skips the callback entirely, so the caller gets no answer when a
        /// missing code, a cooldown or an unloaded video stops the show. After a successful show,
        /// the callback waits in rewardComplete until OnRewardComplete runs.
        /// </summary>
        public void ShowRewardAd(Action<bool> RewardCallback)
        {
            string codeId =
            this.GetADcode(DefineADs.Reward)?.codeId;

            if (string.IsNullOrEmpty(codeId))
            {
                Debug.Log("---------广告为空--------");
                return;
            }
            if (IsAdInCd(codeId))
            {
                return;
            }
            if (!hasRewardAD)
            {
                if (Utils.GetCurrentTimestampS() - preloadTime >= 30)
                {
                    PreLoadRewardAd();
                }
                return;
            }
            if (ShowAD(codeId, Vector2.zero))
            {
                if (RewardCallback != null)
                {
                    rewardComplete = RewardCallback;
                }
                hasRewardAD = false;
            }
        }

        /// <summary>
        /// Loads a rewarded video on demand behind a wait screen and shows it once loaded, without
        /// checking hasRewardAD first; ShowAD still enforces the cooldown. The wait screen closes
        /// whether or not the show starts. This request replaces the preload request in adDicts, so
        /// its load does not set hasRewardAD.
        /// </summary>
        public void ShowRewardLoading(Action<bool> RewardCallback)
        {
            ViewManager.Instance.OpenUI(UIType.UI_RewardAdWait);
            ADInfo adInfo = new ADInfo(DefineADs.Reward);
            adInfo.ADType = EnumAd.RewardedVideo;
            adInfo.value = RedpackSystem.UserInfo.id.ToString();
            adInfo.Callback = (id) =>
            {
                if (ShowAD(id, Vector2.zero))
                {
                    if (RewardCallback != null)
                    {
                        rewardComplete = RewardCallback;
                    }
                }
                ViewManager.Instance.CloseUI(UIType.UI_RewardAdWait);
            };
            LoadAD(adInfo);
            preloadTime = Utils.GetCurrentTimestampS();
        }

        private int rewardVideoTime = 30;
        /// <summary>
        /// Holds one pending reward callback; a later show overwrites it and completion clears it.
        /// </summary>
        private Action<bool> rewardComplete;
        /// <summary>
        /// Expects JSON with the code id and a statue of 1 for a finished video; results for codes
        /// never loaded are ignored. The callback runs once and is cleared, and the next video is
        /// preloaded right away.
        /// </summary>
        public void OnRewardComplete(string content)
        {
            RewardVideoInfo res = (RewardVideoInfo)JsonConvert.DeserializeObject(content, typeof(RewardVideoInfo));
            if (res != null)
            {
                if (adDicts.TryGetValue(res.id, out ADInfo ad))
                {
                    bool value = res.statue == 1;
                    Debug.LogError("激励视频播放完成：" + value);
                    rewardComplete?.Invoke(value);
                    rewardComplete = null;
                    PreLoadRewardAd();
                }
            }
        }

        /// <summary>
        /// Passes the ad type to the native side as its int value; codes never loaded are ignored.
        /// </summary>
        public void CloseAD(string codeId)
        {
            if (adDicts.TryGetValue(codeId, out ADInfo ad))
            {
                NativeHelp.I.CloseAdView(codeId, (int)ad.ADType);
            }
        }

        /// <summary>
        /// Uses the same lookup as CloseAD but hides the view instead of closing it.
        /// </summary>
        public void HideAD(string codeId)
        {
            if (adDicts.TryGetValue(codeId, out ADInfo ad))
            {
                NativeHelp.I.HideAdView(codeId, (int)ad.ADType);
            }
        }

        /// <summary>
        /// Requests a 600 by 900 interstitial and shows it, centred horizontally, once it loads.
        /// For example, on a 1080 by 1920 screen with scale 1, x is (1080 - 600) / 2 = 240 and y is
        /// (1920 + 900) / 2 = 1410.
        /// </summary>
        public void ShowIntersAD()
        {
            float width = 600; float height = 900;
            float r = NativeHelp.I.scale;
            Vector2 vector = new Vector2((Screen.width - width * r) / 2, (Screen.height + height * r) / 2);
            ViewManager.Instance.OpenUI(UIType.UI_IntersAd);
            isShowIntersAD = true;
            ADInfo adInfo = new ADInfo(DefineADs.Insert);
            adInfo.SizeType = EnumADSize.Interstitial600_900;
            adInfo.viewSize = new Vector2(width, height);
            adInfo.Callback = (code) =>
            {
                ShowAD(code, vector);
            };
            LoadAD(adInfo);
        }


        /// <summary>
        /// The failure and close paths both clear the flag and send ADInsertComplete, so listeners
        /// resume the same way in either case.
        /// </summary>
        public void OnADShowFailed(string codeId)
        {
            isShowIntersAD = false;
            Debug.LogError("--------------插屏失败---------------");
            var notification = new Notification((int)EngineNotify.ADInsertComplete);
            notification.Send();
        }

        public void OnADIntersClosed(string codeId)
        {
            isShowIntersAD = false;
            Debug.LogError("--------------插屏关闭---------------");
            var notification = new Notification((int)EngineNotify.ADInsertComplete);
            notification.Send();
            // Reloads an interstitial with no callback, so the finished load shows nothing; the
            // next ShowIntersAD replaces this request with its own.
            ADInfo adInfo = new ADInfo(DefineADs.Insert);
            adInfo.SizeType = EnumADSize.Interstitial600_900;
            adInfo.viewSize = new Vector2(600, 900);
            LoadAD(adInfo);
        }

    }

    /// <summary>
    /// One load or show request. A null Id means no code was configured, and LoadAD drops such
    /// requests.
    /// </summary>
    public class ADInfo
    {
        public string Id;
        public EnumAd ADType;
        public EnumADSize SizeType;
        public Vector2 viewSize;

        public int count;
        public string value;
        public Action<string> Callback;
        public Action<string, bool> OmComplete;

        /// <summary>
        /// Uses the code directly; ADType keeps its default until the caller sets it.
        /// </summary>
        public ADInfo(string code)
        {
            Id = code;
            count = 1;
        }
        /// <summary>
        /// Takes a DefineADs type and a one-based index into that type's codes; for example, type 1
        /// with index 1 reads the first rewarded code. Types outside 0 to 5 fall back to Feed.
        /// </summary>
        public ADInfo(int type, int index = 1)
        {
            var ad = AdManager.I.GetADcode(type, index - 1);
            if (ad != null)
                Id = ad.codeId;
            count = 1;

            switch (type)
            {
                case 0: ADType = EnumAd.Feed; break;
                case 1: ADType = EnumAd.RewardedVideo; break;
                case 2: ADType = EnumAd.Interstitial; break;
                case 3: ADType = EnumAd.FullscreenVideo; break;
                case 4: ADType = EnumAd.Splash; break;
                case 5: ADType = EnumAd.Banner; break;
                default: ADType = EnumAd.Feed; break;
            }
        }
    }

    /// <summary>
    /// Cooldown state for one code: freshTime is the minimum gap and lastTime the last stamp, both
    /// compared against Utils.GetCurrentTimestampS.
    /// </summary>
    public class ADTime
    {
        public string codeId;
        public int freshTime;
        public int lastTime;
    }

    /// <summary>
    /// Type numbers as used in the config's type field, the adConfigs keys and the ADInfo switch;
    /// the switch also maps 5 to Banner.
    /// </summary>
    public class DefineADs
    {
        public const int Feed = 0;
        public const int Reward = 1;
        public const int Insert = 2;
        public const int FullScreen = 3;
        public const int Spalsh = 4;
    }

}
