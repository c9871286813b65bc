/// <summary>
/// Handler that AdsControl calls with the outcome of an ad it was asked to show.
/// </summary>
public delegate void AdCallback(AdvertCode code);
