/*
 * Forwards game requests to the one Android activity object given to the constructor. Void methods
 * hand their arguments to AndroidJavaObject.Call and return at once. Getters return whatever the
 * Java method returns, through Call<T>. Results of login, ad loading and news reading come back
 * later through PlatformBridge's callbacks, so a caller of WxLogin, LoadAd or OpenNews must wait
 * for those callbacks and not read anything from the call itself.
 */
using UnityEngine;

namespace Redpack
{
    /// <summary>
    /// Wrapper around the Android activity: each method calls the activity's method of the same
    /// name. Native results come back through PlatformBridge's callbacks.
    /// </summary>
    public class AndroidUtil
    {
        /// <summary>
        /// Every method dereferences this field, so a null activity makes each of them throw
        /// NullReferenceException on its first use.
        /// </summary>
        private AndroidJavaObject activity;

        public AndroidUtil(AndroidJavaObject activity)
        {
            this.activity = activity;
        }

        //安装apk
        public void InstallApk(string path)
        {
            activity.Call("InstallApk", path);
        }

        //注册微信
        public void RegisterWxApp(string appId)
        {
            activity.Call("RegisterWxApp", appId);
        }

        //广告sdk的id与日志开关
        public void SendAdFlag(string adId, bool log)
        {
            // The C# bool goes to the Java method as a boolean argument, in the order adId, log.
            activity.Call("SendAdFlag", adId, log);
        }

        //微信登录，结果回调 OnWxAuthCode / OnWxAuthFail
        public void WxLogin(string state)
        {
            activity.Call("WxLogin", state);
        }

        public string GetDeviceIdentifier()
        {
            // The value comes straight from the Java method with no caching, so every call crosses
            // into Java again; the same holds for GetChannel, GetIMEI, GetAndroidId and GetOaid.
            return activity.Call<string>("GetDeviceIdentifier");
        }

        public string GetChannel()
        {
            return activity.Call<string>("GetChannel");
        }

        //分享图片到微信，target 为会话或朋友圈
        public void ShareWxPicture(int target, string file)
        {
            activity.Call("ShareWxPicture", target, file);
        }

        //拉取广告，结果回调 OnLoadAd
        public void LoadAd(string sign, int kind, int width, int height, int count)
        {
            // The ints go across as five separate Java arguments, in the order sign, kind, width,
            // height, count.
            activity.Call("LoadAd", sign, kind, width, height, count);
        }

        //展示广告
        public void ShowAd(string sign, int kind, int index, int x, int y, int width, int height)
        {
            // ShowAd, SetViewPosition, CloseWebView and OpenWebView all take the same sign string
            // that LoadAd was given; matching a sign to a view is left to the activity.
            activity.Call("ShowAd", sign, kind, index, x, y, width, height);
        }

        //移动广告视图
        public void SetViewPosition(string sign, int index, int x, int y)
        {
            activity.Call("SetViewPosition", sign, index, x, y);
        }

        //关闭广告视图
        public void CloseWebView(string sign)
        {
            activity.Call("CloseWebView", sign);
        }

        //隐藏广告视图
        public void OpenWebView(string sign)
        {
            activity.Call("OpenWebView", sign);
        }

        //通知相册扫描文件
        public void ScanFile(string path, string type)
        {
            activity.Call("ScanFile", path, type);
        }

        public void RequestPermissions()
        {
            activity.Call("RequestPermissions");
        }

        public void ShowToast(string msg)
        {
            activity.Call("ShowToast", msg);
        }

        public string GetIMEI()
        {
            return activity.Call<string>("GetIMEI");
        }

        public string GetAndroidId()
        {
            return activity.Call<string>("GetAndroidId");
        }

        public string GetOaid()
        {
            return activity.Call<string>("GetOaid");
        }

        //打开资讯，结果回调 OnReadNews
        public void OpenNews(string url)
        {
            activity.Call("OpenNews", url);
        }

        public bool IsWxInstalled()
        {
            // Call<bool> returns the Java boolean directly, so the answer reflects the device at
            // the moment of the call.
            return activity.Call<bool>("IsWxInstalled");
        }
    }
}
