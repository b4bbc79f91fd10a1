/*
 * Converts between DateTime and whole seconds since the start of 1970, ignoring DateTime.Kind;
 * GetTimeStamp rounds through Convert.ToInt64, e.g. 1.6 seconds gives 2.
 */
using System;

public static class DateTimeExtension
{
    public static long GetTimeStamp(this DateTime time)
    {
        long timeStamp = Convert.ToInt64((time - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
        return timeStamp;
    }
    public static DateTime GetTime(this long timeStamp)
    {
        DateTime time = new DateTime(1970, 1, 1);
        long lTime = timeStamp * TimeSpan.TicksPerSecond;
        TimeSpan toNow = new TimeSpan(lTime);
        return time.Add(toNow);
    }
}
