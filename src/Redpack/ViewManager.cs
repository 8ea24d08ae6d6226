using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Redpack
{
    /// <summary>
    /// Singleton that instantiates UI prefabs under two canvas roots and caches one view per
    /// UIType. Openlist is the stack of open views, and its last entry is the view on top.
    /// </summary>
    public class ViewManager
    {
        private static ViewManager viewManager;

        public Transform uiRoot;
        public Transform uiMessagesRoot;

        public Dictionary<UIType, BaseView> UI_Dictionnary = new Dictionary<UIType, BaseView>();

        private Dictionary<UIType, string> UIPrefabDic = new Dictionary<UIType, string>();
        public List<BaseView> Openlist = new List<BaseView>();
        List<BaseView> MessagesList = new List<BaseView>();
        /// <summary>
        /// 创建新的广告信息流 需要关闭信息流
        /// </summary>
        FeedADView[] feedADViews;

        /// <summary>
        /// Private so that instances come only through Instance. The constructor stores itself, so
        /// viewManager is set before the getter returns.
        /// </summary>
        private ViewManager()
        {
            viewManager = this;
        }

        /// <summary>
        /// Creates the single instance lazily on first access. There is no locking, which matches
        /// use from Unity's main thread.
        /// </summary>
        public static ViewManager Instance
        {
            get
            {
                if (viewManager == null)
                {
                    viewManager = new ViewManager();
                }
                return viewManager;
            }
        }

        /// <summary>
        /// Must run after the RedPack canvas exists, because GameObject.Find returns null otherwise
        /// and .transform throws. Run it once only: Dictionary.Add throws on a duplicate key.
        /// </summary>
        public void Init()
        {
            uiRoot = GameObject.Find("RedPack/Canvas_rp/root_0").transform;
            uiMessagesRoot = GameObject.Find("RedPack/Canvas_rp/root_1").transform;
            // Types not listed here load from "UIPrefab/" plus the enum name. Entries are needed
            // only where the prefab name differs, and several types share one prefab; for example,
            // five double-award types all use UI_DoubleAward.
            UIPrefabDic.Add(UIType.UI_Login, "UIPrefab/UI_Login");
            UIPrefabDic.Add(UIType.UI_Quit, "UIPrefab/UI_Quit");
            UIPrefabDic.Add(UIType.UI_SignAwardDoubleGold, "UIPrefab/UI_DoubleAward");
            UIPrefabDic.Add(UIType.UI_RPRainDoubleReward, "UIPrefab/UI_DoubleAward");
            UIPrefabDic.Add(UIType.UI_OpenPacketAwardDouble, "UIPrefab/UI_DoubleAward");
            UIPrefabDic.Add(UIType.UI_GoldOrderDoubleAward, "UIPrefab/UI_DoubleAward");
            UIPrefabDic.Add(UIType.UI_FuKaAward, "UIPrefab/UI_AwardGold");
            UIPrefabDic.Add(UIType.UI_FukaDoubleAward, "UIPrefab/UI_DoubleAward");
            UIPrefabDic.Add(UIType.UI_FuKaAwardGift, "UIPrefab/UI_AwardGiftbox");
            UIPrefabDic.Add(UIType.UI_FukaAwardCopper, "UIPrefab/UI_AwardCopper");
            UIPrefabDic.Add(UIType.UI_FukaDoubleCopper, "UIPrefab/UI_DoubleCopper");
            UIPrefabDic.Add(UIType.UI_LuckDrawAward, "UIPrefab/UI_AwardGold");
            UIPrefabDic.Add(UIType.UI_LuckDrawDoubleAward, "UIPrefab/UI_DoubleAward");
            UIPrefabDic.Add(UIType.UI_LuckDrawCopper, "UIPrefab/UI_AwardCopper");
            UIPrefabDic.Add(UIType.UI_LuckDrawDoubleCopper, "UIPrefab/UI_DoubleCopper");
            UIPrefabDic.Add(UIType.UI_IntersAd, "UIPrefab/UI_IntersAdPanel");
            UIPrefabDic.Add(UIType.UI_RewardAdWait, "UIPrefab/UI_RewardAdWait");
            UIPrefabDic.Add(UIType.UI_CashOutNoLogin, "UIPrefab/UI_CashOutNoLogin");
            UIPrefabDic.Add(UIType.UI_UserAgreement, "UIPrefab/UI_UserAgreement");
            UIPrefabDic.Add(UIType.UI_UserPrivacy, "UIPrefab/UI_UserPrivacy");
            UIPrefabDic.Add(UIType.UI_Setting, "UIPrefab/UI_Setting");
        }


        /// <summary>
        /// Returns the cached view for a type, or null if it was never opened. A closed view stays
        /// cached and is still returned.
        /// </summary>
        public BaseView GetUIPage(UIType type)
        {

            if (UI_Dictionnary.ContainsKey(type))
            {
                return UI_Dictionnary[type];
            }
            return null;
        }

        /// <summary>
        /// Opens a view, creating it on first use and reusing the cached instance afterwards.
        /// _params are handed on to OnLoadData.
        /// </summary>
        public void OpenUI(UIType type, params object[] _params)
        {
            BaseView baseView = null;
            if (!UI_Dictionnary.TryGetValue(type, out baseView))
            {
                // The default path is the enum name, e.g. UIType.UI_Setting gives
                // "UIPrefab/UI_Setting", unless Init mapped the type elsewhere.
                string prefabPath = "UIPrefab/" + type.ToString();
                if (UIPrefabDic.ContainsKey(type))
                {
                    prefabPath = UIPrefabDic[type];
                }
                GameObject gameObj = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(prefabPath));
                RectTransform rt = gameObj.GetComponent<RectTransform>();
                // Parented last under uiRoot so it draws above earlier siblings. Zero offsets make
                // it fill the parent when its anchors stretch.
                rt.SetParent(ViewManager.Instance.uiRoot);
                rt.SetAsLastSibling();
                rt.localPosition = Vector3.one;
                rt.localEulerAngles = Vector3.zero;
                rt.localScale = Vector3.one;
                rt.offsetMin = new Vector2(0f, 0f);
                rt.offsetMax = new Vector2(0f, 0f);
                baseView = gameObj.GetComponent<BaseView>();
                // Shared prefabs carry no view script, so one is added by reflection from
                // "Redpack." plus the enum name. The class name must match the enum member
                // exactly.
                if (baseView == null)
                {

                    System.Type t = System.Type.GetType("Redpack." + type.ToString());
                    gameObj.AddComponent(t);
                    baseView = gameObj.GetComponent<BaseView>();
                }
                // Cached per type, so types that share one prefab each get their own instance.
                UI_Dictionnary.Add(type, baseView);
            }
            else
            {
                // A reused view is raised so it draws on top again.
                baseView.transform.SetAsLastSibling();
            }
            if (baseView == null)
            {
                Debug.LogError("UI资源加载失败：" + type.ToString());
            }

            // OnOpen runs before OnLoadData, so data loading sees an opened view.
            baseView.OnOpen();

            baseView.OnLoadData(_params);


            // Added even if the view is already listed, so reopening an open view puts it in the
            // list twice.
            Openlist.Add(baseView);
            Debug.Log("打开界面：" + baseView.name);
            // Hides the feed ads of the view that is now second from the top.
            CheckFeedADViewOnOpenUI();
        }




        /// <summary>
        /// Releases and hides the view. The object stays cached for reuse.
        /// </summary>
        public void CloseUI(BaseView baseView)
        {
            baseView.OnRelease();
            baseView.gameObject.SetActive(false);
            // Only closing the top view exposes a new top whose feed ad must reload. The check has
            // to run before Remove.
            bool checkTopView = false;
            if (Openlist.Count >= 1 && Openlist[Openlist.Count - 1] == baseView)
            {
                checkTopView = true;
            }
            // List.Remove drops only the first matching entry.
            Openlist.Remove(baseView);
            Debug.Log("关闭界面：" + baseView.name);
            if (checkTopView)
            {
                CheckFeedADViewOnCloseUI();
            }
        }

        /// <summary>
        /// Closing a type that was never opened only logs.
        /// </summary>
        public void CloseUI(UIType type)
        {
            if (UI_Dictionnary.ContainsKey(type))
            {
                CloseUI(UI_Dictionnary[type]);
            }
            else
            {
                Debug.Log("没有找到对应BaseView：" + type.ToString());
            }
        }


        /// <summary>
        /// Asks the top view to close itself through Return. Does nothing when no view is open.
        /// </summary>
        public void ForceCloseCurrent()
        {
            if (Instance.Openlist.Count > 0)
            {
                int count = Instance.Openlist.Count - 1;
                Instance.Openlist[count].Return();
            }
        }

        /// <summary>
        /// Shows a toast. It reuses an inactive pooled instance if one exists, otherwise it
        /// instantiates a new one under uiMessagesRoot.
        /// </summary>
        public void OpenMessage(string msg)
        {
            Debug.Log("Message:" + msg);
            if (MessagesList == null)
            {
                MessagesList = new List<BaseView>();
            }
            UI_Message uimsg = null;
            // The loop keeps the last inactive entry it finds, not the first.
            for (int i = 0; i < MessagesList.Count; i++)
            {
                if (!MessagesList[i].gameObject.activeSelf)
                {
                    uimsg = MessagesList[i] as UI_Message;
                }
            }
            if (uimsg == null)
            {
                GameObject gameObj = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("UIPrefab/UI_Message"));
                RectTransform rt = gameObj.GetComponent<RectTransform>();
                rt.SetParent(uiMessagesRoot);
                rt.SetAsLastSibling();
                rt.localPosition = Vector3.one;
                rt.localEulerAngles = Vector3.zero;
                rt.localScale = Vector3.one;
                rt.offsetMin = new Vector2(0f, 0f);
                rt.offsetMax = new Vector2(0f, 0f);
                uimsg = gameObj.GetComponent<UI_Message>();
                MessagesList.Add(uimsg);
            }
            uimsg.OnOpen();
            uimsg.OnLoadData(msg);
        }

        public void OpenCashOut()
        {
            Instance.OpenUI(UIType.UI_CashOut);
        }
        public void OpenLogin()
        {
            Instance.OpenUI(UIType.UI_Login);
        }
        public void OpenSign()
        {
            Instance.OpenUI(UIType.UI_Sign);
        }
        /// <summary>
        /// When versionValue.param4 is 1, the rain entry is disabled. A positive rest time shows a
        /// countdown tip instead of the rain view.
        /// </summary>
        public void OpenRedPackRain()
        {
            if (MainManager.Instance.versionValue.param4 == 1)
            {
                return;
            }
            int time = (ModuleManager.Instance.GetModule("RPRainModule") as RPRainModule).GetRianRestTime();
            if (time > 0)
            {
                OpenUI(UIType.UI_RPTimeTip, time);
            }
            else
            {
                OpenUI(UIType.UI_RedPacketRain);
            }
        }
        public void OpenLuckDraw()
        {
            Instance.OpenUI(UIType.UI_LuckDraw);
        }
        public void OpDailyCash()
        {
            Instance.OpenUI(UIType.UI_DailyCash);
        }
        public void OpenRedPacket()
        {
            // While cooling down, the fail view receives the configured cooling time and then the
            // remaining time, in that order.
            int openTime = (ModuleManager.Instance.GetModule("OpenRPModule") as OpenRPModule).GetOpenRPReastTime();
            if (openTime > 0)
            {
                OpenUI(UIType.UI_OpenPacketFail, RedpackSystem.Config.chaihongbao.cooling_time, openTime);
            }
            else
            {
                Instance.OpenUI(UIType.UI_OpenPacket);
            }
        }
        public void OpenFuka()
        {
            Instance.OpenUI(UIType.UI_FuKa);
        }

        public void OpenGoldRedPack()
        {
            // With 3000 gold or more the redeem view opens. Below that, the video view is offered
            // until today's double count reaches the configured limit.
            if (RedpackSystem.UserInfo.gold >= 3000)
            {
                Instance.OpenUI(UIType.UI_OpenGoldRedPack);
            }
            else
            {
                if (RedpackSystem.UserInfo.today_gold_double_count >= RedpackSystem.Config.limit.gold_video_count)
                {
                    Instance.OpenUI(UIType.UI_OpenGoldRedPackFail);
                }
                else
                {
                    Instance.OpenUI(UIType.UI_OpenGoldRedPackVideo);
                }
            }
        }

        public int GetRainRestTime()
        {
            return (ModuleManager.Instance.GetModule("RPRainModule") as RPRainModule).GetRianRestTime();
        }

        public int GetOpenPacketTime()
        {
            return (ModuleManager.Instance.GetModule("OpenRPModule") as OpenRPModule).GetOpenRPReastTime();
        }

        public bool IsNoOpenView()
        {
            if (Openlist.Count == 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True only when exactly one view is open and it is this type's cached view.
        /// </summary>
        public bool IsCurrentView(UIType type)
        {
            if (Openlist != null && Openlist.Count == 1 && Openlist[0] == ViewManager.viewManager.GetUIPage(type))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Closes the feed ads under the view just below the new top, so only the top view shows
        /// one. feedADViews is refreshed only when two or more views are open, and it is null after
        /// each pass.
        /// </summary>
        protected void CheckFeedADViewOnOpenUI()
        {
            if (Openlist.Count >= 2)
                feedADViews = Openlist[Openlist.Count - 2].gameObject.GetComponentsInChildren<FeedADView>();
            if (feedADViews != null && feedADViews.Length > 0)
            {
                for (int i = 0; i < feedADViews.Length; i++)
                {
                    feedADViews[i].CloseAd();
                    Debug.Log("关闭界面信息流广告：" + Openlist[Openlist.Count - 2].gameObject);
                }
                feedADViews = null;
            }
        }

        /// <summary>
        /// After the top view closes, the newly exposed top view reloads its feed ad.
        /// </summary>
        protected void CheckFeedADViewOnCloseUI()
        {
            if (Openlist.Count >= 1)
            {
                Openlist[Openlist.Count - 1].OnLoadADFeed();
                Debug.LogError($"重新加载广告界面：{Openlist[Openlist.Count - 1].name}");
            }
        }
    }
}
