// Stands in for the Android side: AndroidJavaClass/AndroidJavaObject and the activity (native plug-in, ad SDK, WeChat SDK).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        public void Call(string methodName, params object[] args) => AndroidDevice.Call(methodName, args);

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            object result = AndroidDevice.Call(methodName, args);
            return result == null ? default : (ReturnType)Convert.ChangeType(result, typeof(ReturnType));
        }

        // Any static field read as an object is the current activity.
        public FieldType GetStatic<FieldType>(string fieldName)
            => typeof(FieldType) == typeof(AndroidJavaObject) ? (FieldType)(object)new AndroidJavaObject(fieldName) : default;

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    // The activity: answers the method names of the game's AndroidUtil and calls back the scene object
    // "PlatformBridge" by method name, one string argument, on the next frame (as UnitySendMessage).
    public static class AndroidDevice
    {
        public const int InterstitialKind = 3, RewardVideoKind = 4;

        // Calls with an effect outside the game (install, share, media scan, toast, web page), in order.
        public static readonly List<string> Log = new List<string>();
        // Calls into the ad SDK (load, show, move, close, hide an ad view), in order; moves are not printed.
        public static readonly List<string> Ads = new List<string>();

        internal static object Call(string method, object[] args)
        {
            if (method is "LoadAd" or "ShowAd" or "SetViewPosition" or "CloseWebView" or "OpenWebView")
            {
                string call = method + "(" + string.Join(", ", args) + ")";
                Ads.Add(call);
                if (method != "SetViewPosition") Console.WriteLine("[device] " + call);
            }
            switch (method)
            {
                case "GetDeviceIdentifier": return "stub-device-0001";
                case "GetChannel": return "stub";
                case "GetIMEI": return "860000000000001";
                case "GetAndroidId": return "a1b2c3d4e5f60718";
                case "GetOaid": return "stub-oaid-0001";
                case "IsWxInstalled": return true;
                case "WxLogin":
                    Send("OnWxAuthCode", "stub-wx-code");
                    break;
                case "LoadAd":
                    Send("OnLoadAd", (string)args[0]);
                    break;
                case "ShowAd":
                    string sign = (string)args[0];
                    if (Convert.ToInt32(args[1]) == RewardVideoKind)
                    {
                        Send("OnAdComplete", JsonConvert.SerializeObject(new { id = sign, statue = 1 }));
                        Send("OnRewardClosed", "");
                    }
                    else if (Convert.ToInt32(args[1]) == InterstitialKind)
                        Send("OnADIntersClosed", sign);
                    break;
                case "InstallApk":
                case "ShareWxPicture":
                case "ScanFile":
                case "ShowToast":
                case "OpenNews":
                    string line = method + "(" + string.Join(", ", args) + ")";
                    Log.Add(line);
                    Console.WriteLine("[device] " + line);
                    break;
            }
            return null;
        }

        private static void Send(string callback, string arg)
            => Engine.Post(() => GameObject.Find("PlatformBridge")?.SendMessage(callback, arg));
    }
}
