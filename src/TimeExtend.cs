/*
 * Extension helpers for int second timestamps and DateTime values. Conversions go through
 * TimeManager, and the rest round a time up to the next hour, the next month start or a given
 * hour.
 */
using System;

public static class TimeExtend
{
    public static DateTime ToDateTime(this int timestamp)
    {
        return TimeManager.Timestamp2DateTime(timestamp);
    }

    public static TimeSpan ToTimeSpan(this int timestamp)
    {
        // The int is a count of seconds: 90 gives 00:01:30.
        return new TimeSpan(0, 0, 0, timestamp);
    }

    public static int ToInt(this DateTime dateTime)
    {
        return TimeManager.DateTime2Timestamp(dateTime);
    }

    public static DateTime NextHour(this DateTime dateTime)
    {
        var year = dateTime.Year;
        var month = dateTime.Month;
        var day = dateTime.Day;
        var hour = dateTime.Hour;
        // Drops minutes and seconds before adding an hour, so 14:35 and 14:00 both give 15:00.
        var dt = new DateTime(year, month, day, hour, 0, 0);
        dt = dt.AddHours(1);
        return dt;
    }

    public static DateTime NextMonth(this DateTime dateTime)
    {
        var year = dateTime.Year;
        var month = dateTime.Month;
        var dt = new DateTime(year, month, 1, 0, 0, 0);
        dt = dt.AddMonths(1);
        return dt;
    }

    public static DateTime NextAssignedHour(this DateTime dateTime, int hours)
    {
        var nowDateTime = dateTime.Date;
        var dateHour1 = nowDateTime.AddHours(hours);
        nowDateTime = dateTime.Date;
        nowDateTime = nowDateTime.AddDays(1);
        var dateHour2 = nowDateTime.AddHours(hours);
        // Today's hour if TimeManager.Instance.NowIntServer is at or before it, else the same hour
        // tomorrow; with hours 5 and a server time of 06:00, the result is tomorrow at 05:00.
        if (TimeManager.Instance.NowIntServer <= dateHour1.ToInt())
            return dateHour1;
        return dateHour2;
    }
}
