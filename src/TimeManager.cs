/*
 * Keeps server time for the client in a lazily created singleton holding two values set by
 * SetServerTime: the server's UTC offset in seconds and the difference in seconds between server
 * and device clocks. Timestamps are Unix seconds, and dates are built by adding them to the epoch
 * shifted by the server offset, so the DateTimes it returns read as wall-clock time in the
 * server's zone. Several static helpers read the instance field directly, so Instance must have
 * been accessed before they run.
 */
using System;
using System.Runtime.Remoting.Messaging;
using UnityEngine;

/// <summary>
/// 时区问题需要严格处理
/// 相关的问题都需要通过TimeManager类来获取时间与时间转换
/// </summary>
public class TimeManager
{
    //当客户端和服务器有时区差异时，对应的需要调整时区
    private string timeZoneOffset = "0";

    private static TimeManager instance;

    public static TimeManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TimeManager();
            }
            return instance;
        }
    }

    private int timeDelt;

    /// <summary>
    /// 如果重连登录的时候需要重置时区
    /// </summary>
    public static void ClearAll()
    {
        // The next Instance access starts over with offset "0" and no clock difference.
        instance = null;
    }

    /// <summary>
    /// 根据服务器设置的时区返回对应的时区信息
    /// </summary>
    public TimeZoneInfo CurTimeZoneInfo
    {
        get
        {
            // Appending seven zeros multiplies seconds into ticks: "28800" becomes 8 hours and
            // "-3600" minus one hour; a value that is not a whole number throws.
            long ticks = long.Parse(timeZoneOffset + "0000000");
            TimeSpan timeSpan = new TimeSpan(ticks);
            return TimeZoneInfo.CreateCustomTimeZone("ServerTime", timeSpan, "ServerTime", "ServerTime");
        }
    }

    public DateTime NowDateServer
    {
        get { return Timestamp2DateTime(NowIntServer); }
    }

    public int NowIntServer
    {
        get { return NowIntLocal + timeDelt; }
    }

    public int NowIntLocal
    {
        // NowDateLocal and GetStartDate carry the same offset, so it cancels out and this is plain
        // Unix seconds from the device clock.
        get { return DateTime2Timestamp(NowDateLocal); }
    }

    public DateTime NowDateLocal
    {
        get
        {
            // The result is "now" in the server's zone, not the device's.
            return DateTime.UtcNow + TimeManager.Instance.CurTimeZoneInfo.BaseUtcOffset;
        }
    }

    /// <summary>
    /// 得到当前服务器时间的日期（零点）
    /// </summary>
    public DateTime Today
    {
        get { return NowDateServer.Date; }
    }

    /// <summary>
    /// 根据服务器的时间和时区，设置与本地时间的差值
    /// </summary>
    /// <param name="serverTime"></param>
    public void SetServerTime(int serverTime, string timeOffset)
    {
        timeZoneOffset = string.IsNullOrEmpty(timeOffset) ? "0" : timeOffset;
        // Example: serverTime 1000100 while the device reads 1000000 gives timeDelt 100, which
        // NowIntServer adds from then on.
        timeDelt = serverTime - NowIntLocal;
    } 

    /// <summary>
    /// 本地的开始时间
    /// </summary>
    /// <returns></returns>
    public static DateTime GetStartDate()
    {
        var refDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc) + TimeManager.Instance.CurTimeZoneInfo.BaseUtcOffset;
        return refDate;
    }

    public static DateTime Timestamp2DateTime(int timestamp)
    {
        return Timestamp2DateTime(timestamp.ToString());
    }

    public static DateTime Timestamp2DateTime(string timestamp)
    {
        DateTime startTime = GetStartDate(); //本地开始时间

        long ticks = long.Parse(timestamp + "0000000");
        TimeSpan toNow = new TimeSpan(ticks);
        // Example: with offset "3600", timestamp "60" gives 1970-01-01 01:01:00.
        return startTime.Add(toNow);
    }

    public static int DateTime2Timestamp(DateTime time)
    {
        DateTime startTime = GetStartDate(); //本地开始时间

        // The int cast drops fractional seconds toward zero, making this the inverse of
        // Timestamp2DateTime for whole seconds.
        return (int)(time - startTime).TotalSeconds;
    }

    public static string Second2HHMMSS(int second)
    {
        TimeSpan span = new TimeSpan(0, 0, 0, second);
        // Hours are not wrapped at 24: 90061 seconds gives "25:01:01".
        return $"{(int)span.TotalHours}:{span.Minutes:D2}:{span.Seconds:D2}";
    }

    public static int CompareTime(string t1, string t2)
    {
        DateTime d1 = Timestamp2DateTime(t1);
        DateTime d2 = Timestamp2DateTime(t2);
        return d1.CompareTo(d2);
    }

    /// <summary>
    /// 比较 t1 和 t2 的先后
    /// </summary>
    /// <param name="t1"></param>
    /// <param name="t2"></param>
    public static int CompareTime(DateTime t1, DateTime t2)
    {
        return t1.CompareTo(t2);
    }
    
    /// <summary>
    /// 比较本地相差的天数，0为同一天
    /// </summary>
    public static int CompareToday(string timeStamp, int offset)
    {
        // offset shifts "now" in seconds before its date is taken; the result is negative, zero or
        // positive as the timestamp's day falls before, on or after that date.
        DateTime serverToday = Timestamp2DateTime((instance.NowIntServer + offset).ToString()).Date;
        DateTime serverTm = Timestamp2DateTime(timeStamp).Date;
        return serverTm.CompareTo(serverToday);
    }

    /// <summary>
    /// 时间戳到当前的相差天数
    /// </summary>
    public static TimeSpan DeltDate(string timeStamp, int offset)
    {
        DateTime serverToday = Timestamp2DateTime((instance.NowIntServer + offset).ToString()).Date;
        DateTime serverTm = Timestamp2DateTime(timeStamp).Date;
        // Positive when the timestamp's day is earlier: a timestamp from two days ago gives
        // exactly two days.
        return serverToday - serverTm;
    }



    /// <summary>
    /// 当前时间是否在开始和结束时间之间
    /// </summary>
    public static bool IsInTime(DateTime begin, DateTime end)
    {
        var now = TimeManager.Instance.NowDateServer;
        // Both ends are exclusive, and begin and end must be in the same server-zone frame as
        // NowDateServer.
        if (DateTime.Compare(now, begin) > 0 && DateTime.Compare(now, end) < 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 与客户端的时间相比是否在持续时间范围内
    /// begin 与 duration 单位为秒
    /// </summary>
    public static bool durationInDay(int begin, int duration)
    {
        var now = TimeManager.Instance.NowDateServer;

        // begin counts seconds from today's server midnight: begin 36000 with duration 3600 is
        // true strictly between 10:00 and 11:00.
        var beginTime = instance.NowDateServer.Date.AddSeconds(begin);
        var endTime = beginTime.AddSeconds(duration);

        if (DateTime.Compare(now, beginTime) > 0 && DateTime.Compare(now, endTime) < 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 可以传负数
    /// 返回下一个固定时间戳，与当前服务器对时戳进行比较
    /// 返回值是下一个指定的服务器时间，而不是相差的秒数甚至是时间间隔
    /// 返回: 当日到offset 或 第二天到offset
    /// </summary>
    /// <param name="timestamp">相对当日零点的偏移(秒)</param>
    /// <returns></returns>
    public static int nextAssignedTm(int timestamp)
    {
        int start = instance.Today.ToInt() + timestamp;
        int end = instance.Today.AddDays(1).ToInt() + timestamp;

        // Only a time strictly past today's target moves to tomorrow; being exactly on it returns
        // today's value.
        if (instance.NowIntServer > start)
        {
            return end;
        }
        else
        {
            return start;
        }
    }

    /// <summary>
    /// 相对服务器时间的下个月零点offset(秒)
    /// </summary>
    public static int nextMonthTm(int offset)
    {
        var tm = instance.Today;
        var tmm = new DateTime(tm.Year, tm.Month, tm.Day, 0,0,0);
        // This is one calendar month after today's date, not the first of next month; AddMonths
        // clamps the day, so January 31 becomes February 28 or 29.
        tmm = tmm.AddMonths(1);
        tmm = tmm.AddSeconds(offset);
        return tmm.ToInt();
    }

    /// <summary>
    /// 服务器下一个整点时间
    /// </summary>
    public static int nextHour()
    {
        var tm = instance.NowDateServer;
        var tmm = new DateTime(tm.Year, tm.Month, tm.Day, tm.Hour, 0, 0);
        // The current hour is truncated before adding one, so at exactly 10:00:00 this still
        // returns 11:00.
        tmm = tmm.AddHours(1);
        return tmm.ToInt();
    }
}
