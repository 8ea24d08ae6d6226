// Stands in for the iOS native plug-in; this build runs as Android, so no iOS device answers.
using UnityEngine;

namespace Redpack
{
    /// <summary>
    /// The iOS twin of AndroidUtil. With no iOS device each call is only logged, nothing is
    /// installed or registered, and the ids are empty.
    /// </summary>
    public static class IOSUtil
    {
        public static bool RegisterWxApp(string appId)
        {
            Debug.Log("IOSUtil.RegisterWxApp " + appId);
            return false;
        }

        public static void WxLogin(string state)
        {
            Debug.Log("IOSUtil.WxLogin " + state);
        }

        public static string GetDeviceIdentifier()
        {
            return "";
        }

        public static void ShareWxTexture(int target, string file)
        {
            Debug.Log("IOSUtil.ShareWxTexture " + target + " " + file);
        }

        public static void LoadAd(string sign, int kind, int placement, int x, int y, int count, string userId)
        {
            Debug.Log("IOSUtil.LoadAd " + sign);
        }

        public static void ShowAd(string sign, int kind, int index, int x, int y, int width, int height)
        {
            Debug.Log("IOSUtil.ShowAd " + sign);
        }

        public static void SetViewPosition(string sign, int index, int x, int y)
        {
            Debug.Log("IOSUtil.SetViewPosition " + sign);
        }

        public static void CloseAdView(string sign, int index)
        {
            Debug.Log("IOSUtil.CloseAdView " + sign);
        }

        public static void HideAdView(string sign, int index)
        {
            Debug.Log("IOSUtil.HideAdView " + sign);
        }

        public static bool IsWechatInstalled()
        {
            return false;
        }
    }
}
