/// <summary>
/// What an ad reports back to the game through AdCallback.
/// </summary>
public enum AdvertCode
{
    /// <summary>
    /// No ad was ready, or a rewarded ad was closed without its reward.
    /// </summary>
    None,
    /// <summary>
    /// An interstitial ad was shown and closed.
    /// </summary>
    Insert,
    /// <summary>
    /// A rewarded ad earned its reward.
    /// </summary>
    Reward,
    /// <summary>
    /// The ad failed to show or play.
    /// </summary>
    Error
}
