/*
 * Sets up the red-pack module once a MonoBehaviour host is supplied. Init stores the host, and
 * RegisterModules then makes sure a named scene object exists, initializes NetManager and
 * RedPackUiManager, and registers each module instance in PanelRegistry under a decoded name. Both
 * coroutine helpers run on that host, so they do nothing before Init. Static helpers format and
 * animate countdown text and attach click sounds to buttons. The instance is a lazily created
 * singleton, and the static user, config and version fields are shared state that this class only
 * declares.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Redpack
{
    public class ModuleBootstrap
    {
        //*****************
        //单例模式
        //*****************
        private static ModuleBootstrap instance;
        //*****************
        //获取一个实例
        //*****************
        public static ModuleBootstrap GetInstance(){
            // The first call creates the single instance, and the private constructor also stores
            // it, so later calls return the same object.
            if (instance == null){
                instance = new ModuleBootstrap();
            }
            return instance;
        }

        //*****************
        //api 脚本类
        //无依赖于unity生命周期执行的脚本类
        //这样做为了方便转移 该域的其他脚本文件
        //*****************
        protected MonoBehaviour host;
        //*****************
        //net 门户域的 用户信息
        //*****************
        public static UserInfo CurrentUser = null;
        //*****************
        //net 门户域的 设置信息
        //*****************
        public static Config Config = null;
        //*****************
        //net 门户域的 版本更新信息
        //*****************
        public static VersionValue CurrentVersion = null;
        
        private ModuleBootstrap()
        {
            instance = this;
            
        }
        
        //*****************
        //初始化 API
        //*****************
        public void Init(MonoBehaviour behaviour){
            // The host must be set before RegisterModules runs, because NetManager.Init receives
            // it and both coroutine helpers need it.
            this.host = behaviour;
            this.RegisterModules();
        }

        public void RegisterModules(){
            //加载回传协程的脚本
            if (UnityEngine.GameObject.Find(TextDecoder.bipn("pGVkUGFjaw==")) == null){
                var asyncPackage = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>(TextDecoder.bipn("pGVkUGFjaw==")));
                asyncPackage.name = TextDecoder.bipn("pGVkUGFjaw==");
            }

            //初始化 api 类
            NetManager.GetInstance().Init(this.host);
            RedPackUiManager.GetInstance().InitializePanels();

            // Each call registers every name again, so calling RegisterModules twice repeats all
            // of these registrations.
            PanelRegistry.GetInstance().RegisterPanel(TextDecoder.bipn("hmxheWVy"), new PlaceholderModule());
            PanelRegistry.GetInstance().RegisterPanel(TextDecoder.bipn("hWlnbk1vZHVsZQ=="), new SignInModule());
            PanelRegistry.GetInstance().RegisterPanel(TextDecoder.bipn("pFBSYWluTW9kdWxl"), new RPRainModule());
            PanelRegistry.GetInstance().RegisterPanel(TextDecoder.bipn("sHVrYU1vZHVsZQ=="), new FukaModule());
            PanelRegistry.GetInstance().RegisterPanel(TextDecoder.bipn("unVja0RyYXdNb2R1bGU="), new LuckDrawModule());
            PanelRegistry.GetInstance().RegisterPanel(TextDecoder.bipn("smFpbHlDYXNoTW9kdWxl"), new DailyCashModule());
            PanelRegistry.GetInstance().RegisterPanel(TextDecoder.bipn("tWFzaE91dE1vZHVsZQ=="), new CashOutModule());
            PanelRegistry.GetInstance().RegisterPanel(TextDecoder.bipn("um9naW5Nb2R1bGU="), new LoginModule());
            PanelRegistry.GetInstance().RegisterPanel(TextDecoder.bipn("uXBlblJQTW9kdWxl"), new OpenRPModule());
            PanelRegistry.GetInstance().RegisterPanel(TextDecoder.bipn("pGVhZE5ld3NNb2R1bGU="), new ReadNewsModule());
            PanelRegistry.GetInstance().RegisterPanel(TextDecoder.bipn("u2FwTW9kdWxl"), new MapModule());
            // Registered under the expression their first reader looks them up with.
            PanelRegistry.GetInstance().RegisterPanel(StringDecoder.bigv("P2hhcmVNb2R1bGU="), new ShareModule());
            PanelRegistry.GetInstance().RegisterPanel(StringDecoder.Decode12("FGFtZU1vZHVsZQ=="), new GameModule());
            PanelRegistry.GetInstance().RegisterPanel(StringDecoder.bhzh("O29udXNNb2R1bGU="), new BonusModule());
            PanelRegistry.GetInstance().RegisterPanel(StringDecoder.DecodeModuleName("pWVyZ2VNb2R1bGU="), new MergeModule());
        }
        
        //*****************
        //发送协程
        //*****************
        public Coroutine StartHostCoroutine(IEnumerator routine){
            // Before Init no coroutine starts and null is returned, so callers must allow for a
            // null Coroutine.
            if (this.host != null){
                return this.host.StartCoroutine(routine);
            }
            return null;
        }
        //*****************
        //取消协程
        //*****************
        public void StopHostCoroutine(Coroutine routine){
            if (this.host != null){
                this.host.StopCoroutine(routine);
            }
        }
        //***********
        //公用的倒计时函数
        //计算重置时间，根据秒数计算,算到分钟
        //***********
        public static string FormatDuration(int seconds){
            // Zero or negative seconds return a fixed string. Otherwise the whole minutes and the
            // leftover seconds are each formatted and joined by a separator, so 125 gives 2 and 5.
            if (seconds <= 0){
                return TextDecoder.bipo("AjA6MDA=");
            }
            return (seconds / 60).ToString(TextDecoder.bipo("AjA=")) + TextDecoder.bipo("CA==") + (seconds % 60).ToString(TextDecoder.bipo("AjA="));
        }

        //***********
        //公用的倒计时函数
        //减1秒的方式（倒计时的实现）
        //textComp 需要修改的的值
        //time 修改的值
        //***********
        public static IEnumerator MinuteCountdown(int time, Text textComp, Action onFinished = null){
            // The text shows the current value before each one-second wait, and then time drops by
            // one. Time 3 shows 3, 2 and 1 over three seconds, then the final text appears and the
            // callback runs. Minutes are not capped, so 3725 shows 62 and 5. A start of zero or
            // less skips the loop and finishes at once.
            while (time > 0){
                textComp.text = (time / 60).ToString(TextDecoder.bipl("EzA=")) + TextDecoder.bipl("GQ==") + (time % 60).ToString(TextDecoder.bipl("EzA="));

                time--;

                yield return new WaitForSeconds(1f);
            }

            textComp.text = TextDecoder.bipl("EzA6MDA=");
            onFinished?.Invoke();
        }

        public static IEnumerator HourCountdown(int time, Text textComp, Action onFinished = null){
            while (time > 0){
                // These are hours, minutes within the hour and seconds within the minute, so 3725
                // gives 1, 1 and 5.
                int hours = time / 3600;
                int minutes = (time - hours * 3600) / 60;
                int seconds = time % 60;
                textComp.text = hours.ToString(TextDecoder.bipm("ojA=")) + TextDecoder.bipm("qA==") + minutes.ToString(TextDecoder.bipm("ojA=")) + TextDecoder.bipm("qA==") + seconds.ToString(TextDecoder.bipm("ojA="));

                time--;
                yield return new WaitForSeconds(1f);
            }

            textComp.text = TextDecoder.bipm("ojA6MDA6MDA=");
            onFinished?.Invoke();

            yield break;
        }
        //***********
        //调用 按钮的音效
        //***********
        public static void BindClick(Button button, ButtonSound effect){
            // Each call adds another listener, so binding the same button twice plays the effect
            // twice per click.
            button.onClick.AddListener(delegate{
                AudioManager.Instance.PlayEffect(effect);
            });
        }

        public static void BindClickAction(Button button, Action onClick, ButtonSound effect = ButtonSound.click){
            button.onClick.AddListener(delegate{
                // The action runs before the sound, so an exception thrown by onClick stops the
                // effect from playing.
                onClick();
                AudioManager.Instance.PlayEffect(effect);
            });
        }
    }
}
