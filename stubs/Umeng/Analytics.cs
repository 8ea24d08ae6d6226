// Stands in for the Umeng analytics SDK: the events are recorded; onKillProcess prints a line.
using System;
using System.Collections.Generic;

namespace Umeng
{
    public static class Analytics
    {
        public static readonly List<string> Events = new List<string>();

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId, string pushSecret)
        {
        }

        public static void RegisterPushSDK() { }
        public static void SetLogEnabled(bool value) { }
        public static void Event(string eventId) => Events.Add(eventId);
        public static void onKillProcess() => Console.WriteLine("[umeng] session saved, " + Events.Count + " events");
    }
}
