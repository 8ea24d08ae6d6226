/*
 * Opens, stacks and closes the red-pack UI views. InitializePanels must run first: it finds the
 * two canvas roots and fills the id-to-prefab map that OpenPanel reads. OpenPanel builds a view
 * once from Resources and caches it in UI_Dictionnary. On every open it calls OnOpen and
 * OnLoadData and moves the view to the top of panelStack; ClosePanel releases, hides and unlists
 * it, so a later open reuses the same object. Feed ads in the view just below the top are closed
 * when another view opens over it, the new top is refreshed when the top view closes, and
 * ShowMessage keeps a separate pool of toasts under the second root.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Redpack
{
    /// <summary>
    /// Singleton that instantiates UI prefabs under two canvas roots and caches one view per
    /// PanelId. panelStack is the stack of open views, and its last entry is the view on top.
    /// </summary>
    public class RedPackUiManager
    {
        /// <summary>
        /// Set by the constructor itself, so GetInstance and the private constructor agree on the
        /// one instance.
        /// </summary>
        private static RedPackUiManager viewManager;

        public Transform uiRoot;
        public Transform uiMessagesRoot;

        /// <summary>
        /// One cached view per id, filled on first open and kept after close; GetOpenPanel also
        /// checks panelStack to tell an open view from one that is only cached.
        /// </summary>
        public Dictionary<PanelId, PanelBase> UI_Dictionnary = new Dictionary<PanelId, PanelBase>();

        private Dictionary<PanelId, string> UIPrefabDic = new Dictionary<PanelId, string>();
        public List<PanelBase> panelStack = new List<PanelBase>();
        /// <summary>
        /// Pool of toasts; ShowMessage reuses any toast that has hidden itself before building a
        /// new one.
        /// </summary>
        List<PanelBase> MessagesList = new List<PanelBase>();
        /// <summary>
        /// 创建新的广告信息流 需要关闭信息流
        /// </summary>
        FeedADView[] feedADViews;

        /// <summary>
        /// Private so that instances come only through GetInstance. The constructor stores itself,
        /// so viewManager is set before the getter returns.
        /// </summary>
        private RedPackUiManager()
        {
            viewManager = this;
        }

        public static RedPackUiManager GetInstance()
        {
            if (viewManager == null)
            {
                viewManager = new RedPackUiManager();
            }
            return viewManager;
        }

        /// <summary>
        /// Needs the spawned canvas object in the scene: GameObject.Find returns null when the path
        /// is missing, and reading .transform on null then throws.
        /// </summary>
        public void InitializePanels()
        {
            // The canvas is the object ModuleBootstrap spawns and names.
            uiRoot = GameObject.Find(TextDecoder.bipn("pGVkUGFjaw==") + "/Canvas_rp/root_0").transform;
            // Toasts go under this second root, views under the first.
            uiMessagesRoot = GameObject.Find(TextDecoder.bipn("pGVkUGFjaw==") + "/Canvas_rp/root_1").transform;
            // Every id the program opens is listed with its own view, which carries the panel
            // component. Aliased ids share a value, so the enum name cannot serve as the path.
            UIPrefabDic.Add(PanelId.LoginForm, "UIPrefab/LoginPanel");
            // Dictionary.Add throws on a key already present, so this method must run only once
            // per manager.
            UIPrefabDic.Add(PanelId.ShareRewardForm, "UIPrefab/ShareRewardPanel");
            UIPrefabDic.Add(PanelId.LuckDrawForm, "UIPrefab/LuckDrawPanel");
            UIPrefabDic.Add(PanelId.DailyCountdownForm, "UIPrefab/DailyCountdownPanel");
            UIPrefabDic.Add(PanelId.GoldDoubleTipForm, "UIPrefab/GoldDoubleTipPanel");
            UIPrefabDic.Add(PanelId.MoneyRewardForm, "UIPrefab/MoneyRewardPanel");
            UIPrefabDic.Add(PanelId.DoubleAwardForm, "UIPrefab/DoubleAwardPanel");
            UIPrefabDic.Add(PanelId.SignDoubleForm, "UIPrefab/SignDoublePanel");
            UIPrefabDic.Add(PanelId.RedpackWonForm, "UIPrefab/ClosablePanel");
            UIPrefabDic.Add(PanelId.SignAdGoldForm, "UIPrefab/SignAdViewGold");
            UIPrefabDic.Add(PanelId.SignAdMoneyForm, "UIPrefab/SignAdViewMoney");
            UIPrefabDic.Add(PanelId.AutoCloseForm, "UIPrefab/AutoClosePanel");
            UIPrefabDic.Add(PanelId.SpinningForm, "UIPrefab/SpinningPanel");
            UIPrefabDic.Add(PanelId.AgreementForm, "UIPrefab/ClosePanel");
            UIPrefabDic.Add(PanelId.PrivacyForm, "UIPrefab/ReturnPanel");
            UIPrefabDic.Add(PanelId.MainForm, "UIPrefab/MainForm");
            UIPrefabDic.Add(PanelId.RuleForm, "UIPrefab/RulesPanel");
            UIPrefabDic.Add(PanelId.ScratchForm, "UIPrefab/ScratchCardPanel");
            UIPrefabDic.Add(PanelId.KjForm, "UIPrefab/KjForm");
            UIPrefabDic.Add(PanelId.KjFormTwo, "UIPrefab/RedpackClaimPanel");
            UIPrefabDic.Add(PanelId.KjFormThree, "UIPrefab/KjFormThree");
            UIPrefabDic.Add(PanelId.KjFormFour, "UIPrefab/RedpackResultPanel");
            UIPrefabDic.Add(PanelId.ShowForm, "UIPrefab/RedpackOpenPanel");
            UIPrefabDic.Add(PanelId.SignFormThree, "UIPrefab/GoldAwardPanel");
            UIPrefabDic.Add(PanelId.UpdateForm, "UIPrefab/UpdatePanel");
            UIPrefabDic.Add(PanelId.KebabRewardForm, "UIPrefab/KebabRewardPanel");
            UIPrefabDic.Add(PanelId.UnlockFoodForm, "UIPrefab/UnlockFoodRewardPanel");
            UIPrefabDic.Add(PanelId.UserInfoForm, "UIPrefab/UserInfoPanel");
            UIPrefabDic.Add(PanelId.WxLoginForm, "UIPrefab/WxLoginPanel");
        }


        /// <summary>
        /// Returns the view for an id while it is open, or null if it was never opened or has been
        /// closed.
        /// </summary>
        public PanelBase GetOpenPanel(PanelId type)
        {

            // The dictionary check alone is not enough, because a closed view stays cached in
            // UI_Dictionnary.
            if (UI_Dictionnary.ContainsKey(type) && panelStack.Contains(UI_Dictionnary[type]))
            {
                return UI_Dictionnary[type];
            }
            return null;
        }

        public void OpenPanel(PanelId type, params object[] _params)
        {
            PanelBase baseView = null;
            // The first open of an id builds the view; later opens reuse the cached one and only
            // raise it in front of its siblings.
            if (!UI_Dictionnary.TryGetValue(type, out baseView))
            {
                // The default path is the enum name, unless InitializePanels mapped the id.
                string prefabPath = "UIPrefab/" + type.ToString();
                // For example, PanelId.LoginForm loads UIPrefab/LoginPanel from the map, while an
                // id with no entry would load UIPrefab/ followed by its enum name.
                if (UIPrefabDic.ContainsKey(type))
                {
                    prefabPath = UIPrefabDic[type];
                }
                GameObject gameObj = GameObject.Instantiate(Resources.Load<GameObject>(prefabPath));
                RectTransform rt = gameObj.GetComponent<RectTransform>();
                // Parented under uiRoot; SetAsLastSibling draws it above the views built earlier.
                rt.SetParent(RedPackUiManager.GetInstance().uiRoot);
                rt.SetAsLastSibling();
                rt.localPosition = Vector3.one;
                rt.localEulerAngles = Vector3.zero;
                rt.localScale = Vector3.one;
                // Zero offsets make the rect match its anchors exactly.
                rt.offsetMin = new Vector2(0f, 0f);
                rt.offsetMax = new Vector2(0f, 0f);
                // Each view carries its own panel component.
                baseView = gameObj.GetComponent<PanelBase>();
                UI_Dictionnary.Add(type, baseView);
            }
            else
            {
                baseView.transform.SetAsLastSibling();
            }
            if (baseView == null)
            {
                Debug.LogError("UI资源加载失败：" + type.ToString());
            }

            // The order is fixed: OnOpen, then OnLoadData with the caller's params, then the stack
            // update.
            baseView.OnOpen();

            baseView.OnLoadData(_params);


            // A reopened view moves to the top instead of being listed twice, and a view that
            // closed itself inside OnLoadData stays off the list.
            panelStack.Remove(baseView);
            if (baseView.gameObject.activeSelf) { panelStack.Add(baseView); }
            Debug.Log("打开界面：" + baseView.name);
            // Runs after the stack update, so the entry second from the end is the view that
            // baseView now covers.
            CheckFeedADViewOnOpenUI();
        }




        /// <summary>
        /// Works on any open view, not only the top one; the others keep their stack order.
        /// </summary>
        public void ClosePanel(PanelBase baseView)
        {
            baseView.OnRelease();
            baseView.gameObject.SetActive(false);
            bool checkTopView = false;
            // The view beneath is refreshed only when the closed view was the top; closing a lower
            // view leaves the top untouched.
            if (panelStack.Count >= 1 && panelStack[panelStack.Count - 1] == baseView)
            {
                checkTopView = true;
            }
            panelStack.Remove(baseView);
            Debug.Log("关闭界面：" + baseView.name);
            if (checkTopView)
            {
                CheckFeedADViewOnCloseUI();
            }
        }

        /// <summary>
        /// Closes by id whether or not the view is currently open, so a cached but closed view goes
        /// through OnRelease and SetActive(false) again.
        /// </summary>
        public void ClosePanelById(PanelId type)
        {
            if (UI_Dictionnary.ContainsKey(type))
            {
                ClosePanel(UI_Dictionnary[type]);
            }
            else
            {
                Debug.Log("没有找到对应PanelBase：" + type.ToString());
            }
        }


        /// <summary>
        /// Asks the top view to close itself through Close. Does nothing when no view is open.
        /// </summary>
        public void CloseTopPanel()
        {
            if (GetInstance().panelStack.Count > 0)
            {
                int topIndex = GetInstance().panelStack.Count - 1;
                // Only the top view is asked; panelStack changes only if its Close ends in
                // ClosePanel.
                GetInstance().panelStack[topIndex].Close();
            }
        }

        public void ShowMessage(string msg)
        {
            Debug.Log("Message:" + msg);
            if (MessagesList == null)
            {
                MessagesList = new List<PanelBase>();
            }
            UI_Message uimsg = null;
            // The loop does not stop at the first match, so the last inactive toast in the list is
            // the one reused; a new toast is built only when every pooled one is still showing.
            for (int i = 0; i < MessagesList.Count; i++)
            {
                if (!MessagesList[i].gameObject.activeSelf)
                {
                    uimsg = MessagesList[i] as UI_Message;
                }
            }
            if (uimsg == null)
            {
                GameObject gameObj = GameObject.Instantiate(Resources.Load<GameObject>("UIPrefab/UI_Message"));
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
            // OnOpen, then OnLoadData with the text as args[0], which UI_Message reads as its
            // message.
            uimsg.OnOpen();
            uimsg.OnLoadData(msg);
        }

        public void OpenLogin()
        {
            GetInstance().OpenPanel(PanelId.LoginForm);
        }
        public void OpenLuckDraw()
        {
            GetInstance().OpenPanel(PanelId.LuckDrawForm);
        }
        public void OpenFuka()
        {
            GetInstance().OpenPanel(PanelId.MainForm);
        }

        /// <summary>
        /// True when no view is on the stack, even if some views are cached.
        /// </summary>
        public bool IsNoOpenView()
        {
            if (panelStack.Count == 0)
            {
                return true;
            }
            return false;
        }
        public bool IsCurrentView(PanelId type)
        {
            // True only when the id's view is the single open view; with two or more views open it
            // is false even if that view is on top.
            if (panelStack != null && panelStack.Count == 1 && panelStack[0] == RedPackUiManager.viewManager.GetOpenPanel(type))
            {
                return true;
            }
            return false;
        }

        protected void CheckFeedADViewOnOpenUI()
        {
            // Looks only at the view just below the top, which the new view covers; with one view
            // open, the array left by an earlier run is used, and by then it is always null or
            // empty.
            if (panelStack.Count >= 2)
                feedADViews = panelStack[panelStack.Count - 2].gameObject.GetComponentsInChildren<FeedADView>();
            if (feedADViews != null && feedADViews.Length > 0)
            {
                for (int i = 0; i < feedADViews.Length; i++)
                {
                    feedADViews[i].CloseAd();
                    Debug.Log("关闭界面信息流广告：" + panelStack[panelStack.Count - 2].gameObject);
                }
                feedADViews = null;
            }
        }

        protected void CheckFeedADViewOnCloseUI()
        {
            if (panelStack.Count >= 1)
            {
                // The view now on top gets OnRefresh, the counterpart of the feed-ad close done
                // when it was covered.
                panelStack[panelStack.Count - 1].OnRefresh();
                Debug.LogError($"重新加载广告界面：{panelStack[panelStack.Count - 1].name}");
            }
        }
    }
}
