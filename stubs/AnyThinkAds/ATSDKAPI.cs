// Stand-in for the AnyThink (TopOn) ad SDK's AnyThinkAds.Api.ATSDKAPI: a plain ad network with no
// servers behind it. Init needs an app id and key; the user is always outside the EU.
using System;

namespace AnyThinkAds.Api
{
    public class ATSDKAPI
    {
        public const int kATUserLocationInEU = 1;
        public const int kATUserLocationOutOfEU = 2;
        // GDPR consent level: the user has not answered yet.
        public const int UNKNOWN = 2;

        private static bool logDebug;
        private static bool initialized;

        public static void setLogDebug(bool on)
        {
            logDebug = on;
        }

        public static void initSDK(string appId, string appKey)
        {
            initialized = !string.IsNullOrEmpty(appId) && !string.IsNullOrEmpty(appKey);
            Log("initSDK " + appId + (initialized ? " done" : " failed: no app id or key"));
        }

        public static void getUserLocation(ATGetUserLocationListener listener)
        {
            listener.didGetUserLocation(kATUserLocationOutOfEU);
        }

        // Nobody is asked for consent here (the user is outside the EU), so nobody has answered.
        public static int getGDPRLevel()
        {
            return UNKNOWN;
        }

        // There is no screen to show the consent dialog on.
        public static void showGDPRAuth()
        {
            Log("showGDPRAuth: no screen for the consent dialog");
        }

        /// <summary>
        /// Why a load of this placement fails, or null when it loads.
        /// </summary>
        internal static string LoadError(string placementId)
        {
            if (!initialized)
            {
                return "SDK not initialized";
            }
            if (string.IsNullOrEmpty(placementId))
            {
                return "no placement id";
            }
            return null;
        }

        internal static void Log(string text)
        {
            if (logDebug)
            {
                Console.WriteLine("AnyThink " + text);
            }
        }
    }
}
