/*
 * A lazily created singleton entry point for the red-packet game. Init creates the "RedPack"
 * prefab from Resources if no object by that name is found, initializes the HTTP and view
 * managers, and registers the game modules under string keys. Use Init(MonoBehaviour) so the host
 * behaviour is stored before HttpManager.Init receives it; the parameterless Init passes whatever
 * is stored, which is null if nothing was set. StartCoroutine and StopCoroutine forward to that
 * host. The static helpers format seconds as mm:ss or hh:mm:ss, run per-second countdowns into a
 * Text, and attach click sounds to buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Redpack
{
    /// <summary>
    /// 红包游戏的对外类，挂载和各个模块对应的GameObject，添加预制体RedPack、请求接口、弹窗接口
    /// </summary>
    public class RedpackSystem
    {
        /// <summary>
        /// The one shared instance, assigned by the private constructor the first time Instance is
        /// read.
        /// </summary>
        static RedpackSystem redpackSystem;
        
        protected MonoBehaviour monoBehaviour;
        public static UserInfo UserInfo;
        public static Config Config;
        private RedpackSystem()
        {
            redpackSystem = this;
        }

        /// <summary>
        /// Created on first access, so callers never get null, but Init must still be called before
        /// the managers and modules are set up.
        /// </summary>
        public static RedpackSystem Instance 
        {
            get
            {
                if (redpackSystem == null)
                {
                    redpackSystem = new RedpackSystem();
                }
                return redpackSystem;
            }
        }

        public void Init(MonoBehaviour mono)
        {
            monoBehaviour = mono;
            Init();
        }
        public void Init()
        {
            
            // GameObject.Find only sees active objects. Because the clone is renamed to "RedPack"
            // below, a later Init call finds it and does not spawn a second copy, unless that
            // object is inactive.
            if (GameObject.Find("RedPack") == null)
            {
                // Instantiate names the copy "RedPack(Clone)", so the rename on the next line is
                // what lets the Find check above match it.
                var obj = GameObject.Instantiate(Resources.Load<GameObject>("RedPack"));
                obj.name = "RedPack";
            }
           
            HttpManager.Instance.Init(monoBehaviour);
            ViewManager.Instance.Init();

            ModuleManager.Instance.RegisterModule("player",new PlayerModule());  //处理弹窗数据更新
            ModuleManager.Instance.RegisterModule("signModule",new SignModule()); //签到
            ModuleManager.Instance.RegisterModule("RPRainModule",new RPRainModule()); //红包雨
            ModuleManager.Instance.RegisterModule("FukaModule",new FukaModule()); //刮刮卡
            ModuleManager.Instance.RegisterModule("LuckDrawModule",new LuckDrawModule());
            ModuleManager.Instance.RegisterModule("DailyCashModule",new DailyCashModule());
            ModuleManager.Instance.RegisterModule("CashOutModule",new CashOutModule());
            ModuleManager.Instance.RegisterModule("LoginModule",new LoginModule());
            ModuleManager.Instance.RegisterModule("OpenRPModule",new OpenRPModule());
            
            
        }

        //扩展协程方法
        public Coroutine StartCoroutine(IEnumerator coroutine)
        {
            // Without a host behaviour, nothing starts and null is returned, so the coroutine
            // never runs.
            if (monoBehaviour != null)
            {
                return monoBehaviour.StartCoroutine(coroutine);
            }
            return  null;
        }
        public void StopCoroutine(Coroutine coroutine)
        {
            if (monoBehaviour != null)
            {
                monoBehaviour.StopCoroutine(coroutine);
            }
        }
        
		/// <summary>
        /// 秒数转换成 分秒格式
        /// </summary>
        /// <param name="second"></param>
        /// <returns></returns>
        public static string SecondToMinuteTime(int second)
        {
            // Minutes are not wrapped into hours: 125 gives "02:05", and 3725 gives "62:05".
            if (second <= 0) return "00:00";
            return (second / 60).ToString("00") + ":" + (second % 60).ToString("00");
        }
        /// <summary>
        ///  倒计时
        /// </summary>
        /// <param name="second"></param>
        /// <param name="secondText"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static IEnumerator CountDownBySecond(int second, Text secondText,Action action = null)
        {
            // The starting value is shown first, then the count drops once per second. For 3 the
            // text reads 00:03, 00:02 and 00:01, then 00:00 about three seconds after start, and
            // only then is the action called. A start of 0 or less shows 00:00 and calls the
            // action without waiting.
            while(second > 0)
            {
                secondText.text = (second / 60).ToString("00") + ":" +(second % 60).ToString("00");
                second--;
                yield return new WaitForSeconds(1);
            }
            secondText.text ="00:00";
            action?.Invoke();
        }
        /// <summary>
        /// 时分秒 格式 倒计时
        /// </summary>
        /// <param name="second"></param>
        /// <param name="secondText"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static IEnumerator CountDownHoursBySecond(int second, Text secondText,Action action = null)
        {
            while(second > 0)
            {
                // For 3725: hour = 1, min = (3725 - 3600) / 60 = 2, and sec = 5, which gives
                // "01:02:05".
                int hour = second / 3600;
                int min = (second-hour * 3600) / 60;
                int sec = second % 60;
                
                secondText.text = hour.ToString("00") + ":" +min.ToString("00") +":" + sec.ToString("00");
                second--;
                yield return new WaitForSeconds(1);
            }
            secondText.text ="00:00:00";
            action?.Invoke();
        }
        /// <summary>
        /// 按钮点击添加音效
        /// </summary>
        /// <param name="button"></param>
        /// <param name="clipName"></param>
        public static void ButtonAddEffectClick(Button button, EClipType clipName)
        {
            // Every call adds another listener, so binding the same button twice plays the sound
            // twice per click.
            button.onClick.AddListener(delegate
            {
                AudioManager.Instance.PlayEffectsClip(clipName);
            });
        }
        /// <summary>
        /// 按钮点击添加音效,不写则播默认click音效
        /// </summary>
        /// <param name="button"></param>
        /// <param name="clipName"></param>
        public static void ButtonAddEffectClick(Button button, Action action,EClipType clipName = EClipType.click)
        {
            button.onClick.AddListener(delegate
            {
                // The caller's action runs before the sound is played.
                action.Invoke();
                AudioManager.Instance.PlayEffectsClip(clipName);
            });
        }
    }
}
