// Stand-in for the AnyThink ad SDK's AnyThinkAds.Api.ATCallbackInfo: what the network tells about
// a shown ad. The game reads nothing of it, so it carries nothing.
namespace AnyThinkAds.Api
{
    public class ATCallbackInfo
    {
    }
}
