using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class TimeTests : EngineTest
{
    /// <summary>Timers measure real time, so each frame waits a little.</summary>
    static void RealFrames(int count, int sleepMs, float deltaTime = 0.02f)
    {
        for (int i = 0; i < count; i++)
        {
            Thread.Sleep(sleepMs);
            EngineHost.Frame(deltaTime);
        }
    }

    [Fact]
    public void TimeUtil_DelayIntervalCatchUpRemoveCheckAndImmediate()
    {
        new GameObject("time").AddComponent<TimeUtil>();
        EngineHost.Frame(0.02f);
        int delay = 0, counted = 0, caughtUp = 0, removed = 0, immediate = 0, everyTick = 0;
        TimeUtil.addDelayTime(0.03f, () => delay++);
        TimeUtil.addIntervalTime(0.01f, 3, () => counted++);
        var catchUpId = TimeUtil.addIntervalTime(0.05f, () => caughtUp++);
        var removedId = TimeUtil.addIntervalTime(0.01f, () => removed++);
        var immediateId = TimeUtil.addDelayTime(10f, () => immediate++);
        TimeUtil.addIntervalTime(0, 3, () => everyTick++);

        // A timer never fires in the frame that added it.
        Thread.Sleep(60);
        EngineHost.Frame(0.02f);
        Assert.Equal(0, delay + counted + caughtUp + removed);

        Thread.Sleep(260);
        EngineHost.Frame(0.02f);
        // About 0.3 s passed since the timer was added: one frame fires it for each 0.05 s.
        Assert.True(caughtUp >= 5, caughtUp.ToString());
        Assert.Equal(1, delay);
        Assert.Equal(3, counted);
        Assert.True(removed > 0);
        // A zero rate fires once a frame.
        Assert.Equal(1, everyTick);

        Assert.False(TimeUtil.checkExecute(removedId));
        TimeUtil.removeTime(removedId);
        Assert.False(TimeUtil.checkExecute(removedId));
        var before = removed;
        RealFrames(5, 15);
        Assert.Equal(before, removed);
        Assert.True(TimeUtil.checkExecute(removedId));
        Assert.Equal(1, delay);
        Assert.Equal(3, counted);

        TimeUtil.immediateExecute(immediateId);
        Assert.Equal(1, immediate);
        TimeUtil.removeTime(catchUpId);
        RealFrames(3, 5);
        Assert.Equal(1, immediate);
    }

    [Fact]
    public void TimeUtil_FixedTimersRunOnFixedUpdate()
    {
        new GameObject("time").AddComponent<TimeUtil>();
        int fired = 0;
        var id = TimeUtil.addDelayFixedTime(0.03f, () => fired++);
        // Frames too short for a FixedUpdate leave the fixed timer alone.
        RealFrames(4, 15, 0.001f);
        Assert.Equal(0, fired);
        RealFrames(1, 0, 0.02f);
        Assert.Equal(1, fired);
        RealFrames(3, 40, 0.02f);
        Assert.Equal(1, fired);
        // The fired one-shot leaves the fixed list.
        var fixedTimers = (IList)typeof(TimeUtil).GetField("_fixedtimers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.DoesNotContain(id, fixedTimers.Cast<object>().Select(t => (int)t.GetType().GetField("id").GetValue(t)));
    }

    // 2024-03-10 10:00:00 at UTC+8.
    const int Stamp = 1710036000;

    static TimeManager ServerAt(int stamp)
    {
        TimeManager.ClearAll();
        TimeManager.Instance.SetServerTime(stamp, "28800");
        return TimeManager.Instance;
    }

    [Fact]
    public void TimeManager_FollowsTheServerInItsZone()
    {
        // Conversions need no earlier call to Instance.
        TimeManager.ClearAll();
        Assert.Equal(new DateTime(1970, 1, 1), TimeManager.Timestamp2DateTime(0));
        var tm = ServerAt(Stamp);
        Assert.InRange(tm.NowIntServer, Stamp, Stamp + 2);
        Assert.Equal(new DateTime(2024, 3, 10), tm.Today);
        Assert.Equal(new DateTime(1970, 1, 1, 8, 0, 0), TimeManager.Timestamp2DateTime(0));
        Assert.Equal(Stamp, TimeManager.DateTime2Timestamp(new DateTime(2024, 3, 10, 10, 0, 0)));
        Assert.Equal(Stamp, TimeManager.Timestamp2DateTime(Stamp).ToInt());
        Assert.Equal(-1, TimeManager.CompareTime(Stamp.ToString(), (Stamp + 1).ToString()));

        Assert.Equal(0, TimeManager.CompareToday((Stamp - 9 * 3600).ToString(), 0));
        Assert.Equal(-1, TimeManager.CompareToday((Stamp - 11 * 3600).ToString(), 0));
        // Moving the day boundary to 11:00 makes 10:00 still count as the day before.
        Assert.Equal(1, TimeManager.CompareToday(Stamp.ToString(), -11 * 3600));
        Assert.Equal(TimeSpan.FromDays(2), TimeManager.DeltDate((Stamp - 2 * 86400).ToString(), 0));

        var now = tm.NowDateServer;
        Assert.True(TimeManager.IsInTime(now.AddHours(-1), now.AddHours(1)));
        Assert.False(TimeManager.IsInTime(now.AddHours(1), now.AddHours(2)));
        Assert.True(TimeManager.durationInDay(9 * 3600, 2 * 3600));
        Assert.False(TimeManager.durationInDay(11 * 3600, 3600));
    }

    [Fact]
    public void TimeManager_NextSlotsAndHHMMSS()
    {
        ServerAt(Stamp);
        Assert.Equal(Stamp + 3600, TimeManager.nextAssignedTm(11 * 3600));
        Assert.Equal(Stamp - 3600 + 86400, TimeManager.nextAssignedTm(9 * 3600));
        Assert.Equal(new DateTime(2024, 4, 10), TimeManager.nextMonthTm(0).ToDateTime());
        Assert.Equal(new DateTime(2024, 4, 10, 1, 0, 0), TimeManager.nextMonthTm(3600).ToDateTime());
        Assert.Equal(Stamp + 3600, TimeManager.nextHour());
        Assert.Equal("25:01:01", TimeManager.Second2HHMMSS(90061));

        Assert.Equal(new TimeSpan(1, 1, 40), 3700.ToTimeSpan());
        Assert.Equal(new DateTime(2024, 3, 11, 0, 0, 0), new DateTime(2024, 3, 10, 23, 40, 0).NextHour());
        Assert.Equal(new DateTime(2025, 1, 1), new DateTime(2024, 12, 15, 8, 0, 0).NextMonth());
        var today = new DateTime(2024, 3, 10, 6, 0, 0);
        Assert.Equal(new DateTime(2024, 3, 10, 12, 0, 0), today.NextAssignedHour(12));
        Assert.Equal(new DateTime(2024, 3, 11, 8, 0, 0), today.NextAssignedHour(8));
    }
}
