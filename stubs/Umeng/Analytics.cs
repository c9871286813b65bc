// Stand-in for the Umeng analytics SDK's Umeng.Analytics: the service is not rebuilt, each call is
// written as one line to the console.
using System;

namespace Umeng
{
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Console.WriteLine("Umeng Start " + appKey + " " + channelId);
        }

        public static void Event(string eventId)
        {
            Console.WriteLine("Umeng Event " + eventId);
        }

        public static void Event(string eventId, string label)
        {
            Console.WriteLine("Umeng Event " + eventId + " " + label);
        }

        public static void PageBegin(string pageName)
        {
            Console.WriteLine("Umeng PageBegin " + pageName);
        }

        public static void PageEnd(string pageName)
        {
            Console.WriteLine("Umeng PageEnd " + pageName);
        }
    }
}
