// Stand-in for the AnyThink ad SDK's AnyThinkAds.Api.ATInterstitialAdListener: the events of an
// interstitial ad that this network reports (AdsControl implements more).
namespace AnyThinkAds.Api
{
    public interface ATInterstitialAdListener
    {
        void onInterstitialAdLoad(string placementId);
        void onInterstitialAdLoadFail(string placementId, string code, string message);
        void onInterstitialAdShow(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdClose(string placementId, ATCallbackInfo callbackInfo);
    }
}
