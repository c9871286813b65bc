// Stand-in for the AnyThink ad SDK's AnyThinkAds.Api.ATGetUserLocationListener: the answer to
// ATSDKAPI.getUserLocation.
namespace AnyThinkAds.Api
{
    public interface ATGetUserLocationListener
    {
        void didGetUserLocation(int location);
    }
}
