// Stands in for the Umeng analytics SDK: the calls are recorded; onKillProcess prints a line.
using System;
using System.Collections.Generic;

namespace Umeng
{
    public static class Analytics
    {
        public static readonly List<string> Events = new List<string>();
        public static string AppKey, Channel;
        public static bool LogEnabled, PushRegistered;

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId, string pushSecret)
        {
            AppKey = appKey;
            Channel = channelId;
        }

        public static void RegisterPushSDK() => PushRegistered = true;
        public static void SetLogEnabled(bool value) => LogEnabled = value;
        public static void Event(string eventId) => Events.Add(eventId);
        public static void onKillProcess() => Console.WriteLine("[umeng] session saved, " + Events.Count + " events");
    }
}
