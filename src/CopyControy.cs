/// <summary>
/// Platform permission requests.
/// </summary>
public class CopyControy
{
    /// <summary>
    /// Asks the platform for the permissions the ad SDK needs. Only the iPhone build has such a
    /// request (tracking consent, made by its native plugin, which is not among these scripts);
    /// every other platform grants them with the install, so here there is nothing to ask.
    /// </summary>
    public static void GetPowe()
    {
    }
}
