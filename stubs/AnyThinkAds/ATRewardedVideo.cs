// Stand-in for the AnyThink ad SDK's AnyThinkAds.Api.ATRewardedVideo: a load reports loaded (or
// why it failed) to the listener; a show plays the ad to the end and reports start, end,
// reward and closed, in that order, and uses the ad up.
using System.Collections.Generic;

namespace AnyThinkAds.Api
{
    public class ATRewardedVideo
    {
        public static readonly ATRewardedVideo Instance = new ATRewardedVideo();

        private ATRewardedVideoListener listener;
        private readonly HashSet<string> loaded = new HashSet<string>();

        public void setListener(ATRewardedVideoListener listener)
        {
            this.listener = listener;
        }

        public void loadVideoAd(string placementId, Dictionary<string, string> extra)
        {
            string error = ATSDKAPI.LoadError(placementId);
            ATSDKAPI.Log("rewarded load " + placementId + (error == null ? " loaded" : " failed: " + error));
            if (error != null)
            {
                listener?.onRewardedVideoAdLoadFail(placementId, "-1", error);
                return;
            }
            loaded.Add(placementId);
            listener?.onRewardedVideoAdLoaded(placementId);
        }

        public bool hasAdReady(string placementId)
        {
            return loaded.Contains(placementId);
        }

        // The game shows only an ad that is ready.
        public void showAd(string placementId)
        {
            loaded.Remove(placementId);
            ATSDKAPI.Log("rewarded show " + placementId);
            ATCallbackInfo info = new ATCallbackInfo();
            listener?.onRewardedVideoAdPlayStart(placementId, info);
            listener?.onRewardedVideoAdPlayEnd(placementId, info);
            listener?.onReward(placementId, info);
            listener?.onRewardedVideoAdPlayClosed(placementId, true, info);
        }
    }
}
