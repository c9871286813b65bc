// Stand-in for the AnyThink ad SDK's AnyThinkAds.Api.ATInterstitialAd: a load reports loaded (or
// why it failed) to the listener; a show reports shown, then closed, and uses the ad up.
using System.Collections.Generic;

namespace AnyThinkAds.Api
{
    public class ATInterstitialAd
    {
        public static readonly ATInterstitialAd Instance = new ATInterstitialAd();

        private ATInterstitialAdListener listener;
        private readonly HashSet<string> loaded = new HashSet<string>();

        public void setListener(ATInterstitialAdListener listener)
        {
            this.listener = listener;
        }

        public void loadInterstitialAd(string placementId, Dictionary<string, string> extra)
        {
            string error = ATSDKAPI.LoadError(placementId);
            ATSDKAPI.Log("interstitial load " + placementId + (error == null ? " loaded" : " failed: " + error));
            if (error != null)
            {
                listener?.onInterstitialAdLoadFail(placementId, "-1", error);
                return;
            }
            loaded.Add(placementId);
            listener?.onInterstitialAdLoad(placementId);
        }

        public bool hasInterstitialAdReady(string placementId)
        {
            return loaded.Contains(placementId);
        }

        // The game shows only an ad that is ready.
        public void showInterstitialAd(string placementId)
        {
            loaded.Remove(placementId);
            ATSDKAPI.Log("interstitial show " + placementId);
            ATCallbackInfo info = new ATCallbackInfo();
            listener?.onInterstitialAdShow(placementId, info);
            listener?.onInterstitialAdClose(placementId, info);
        }
    }
}
