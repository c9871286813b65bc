/*
 * Gives the current Unix time in whole seconds and the local UTC offset in whole hours.
 */
using System;

public class DatetmTool
{
    /// <summary>
    /// 时间戳
    /// </summary>
    public static long TimeStamp()
    {
        return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds);
    }

    public static int GetZone()
    {
        // Only the hours part is returned, so an offset of +5:30 gives 5.
        return TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).Hours;
    }
}
