/*
 * Runs a static timer registry from one scene instance. The add methods register callbacks under a
 * rising id, and removals are queued. Update and FixedUpdate each apply their queue before ticking
 * their lists: Update drives _timers and _timers_battle, FixedUpdate drives _fixedtimers, and both
 * measure elapsed real time. A ticks count of int.MaxValue repeats for good, 0 fires once after
 * the delay, and any other count stops after that many calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimeUtil : MonoBehaviour
{
    /// <summary>
    /// Counts Update ticks; it only advances on Updates that find _timers non-empty.
    /// </summary>
    public static int _gameFrameNum = 0;

    private static List<Timer> _timers = new List<Timer>();
    private static List<Timer> _timers_battle = new List<Timer>();
    private static List<Timer> _fixedtimers = new List<Timer>();

    private static List<int> _removalPending = new List<int>();
    private static List<int> _removalFixedPending = new List<int>();

    /// <summary>
    /// Ids start at 1, so 0 never names a timer, and the id-taking methods treat it as nothing to
    /// do.
    /// </summary>
    private static int _idCounter = 1;

    private static TimeUtil _time;

    private static bool _isQuit = false;

    public static TimeUtil time
    {
        get
        {
            // Falls back to a scene search without storing the result.
            if (_time == null) return (TimeUtil)FindObjectOfType(typeof(TimeUtil));
            return _time;
        }
    }

    private void Awake()
    {
        _time = this;
        _gameFrameNum = 0;
    }

    void OnApplicationQuit()
    {
        // After quit, Update and FixedUpdate stop handling timers.
        _isQuit = true;
    }

    public static int addIntervalFixedTime(float rate, Action callBack)
    {
        return addFixedTimer(rate, int.MaxValue, callBack);
    }

    public static int addIntervalFixedTime(float rate, int ticks, Action callBack)
    {
        return addFixedTimer(rate, ticks, callBack);
    }

    public static int addDelayFixedTime(float rate, Action callBack)
    {
        return addFixedTimer(rate, 0, callBack);
    }

    /// <summary>
    /// Fixed and frame timers share one id counter, so an id is unique across all lists.
    /// </summary>
    static int addFixedTimer(float rate, int ticks, Action callBack)
    {
        var t = new Timer(_idCounter, rate, ticks, callBack, _gameFrameNum);
        _fixedtimers.Add(t);
        _idCounter++;
        return t.id;
    }

    public static int addIntervalTime(float rate, Action callBack)
    {
        return addTimer(rate, int.MaxValue, callBack);
    }

    public static int addIntervalTime(float rate, int ticks, Action callBack)
    {
        return addTimer(rate, ticks, callBack);
    }

    public static int addDelayTime(float rate, Action callBack)
    {
        return addTimer(rate, 0, callBack);
    }

    static int addTimer(float rate, int ticks, Action callBack)
    {
        var t = new Timer(_idCounter, rate, ticks, callBack, _gameFrameNum);
        _timers.Add(t);
        _idCounter++;
        return t.id;
    }

    public static void removeTime(int timerId)
    {
        if (timerId == 0) return;
        if (_removalPending == null)
            return;
        // Deferred to the next Update, so a callback may remove timers, including its own, while
        // the list is being walked.
        _removalPending.Add(timerId);
    }

    /// <summary>
    /// True once the id is absent from _timers and _timers_battle. A timer queued for removal still
    /// counts until the next Update applies the queue, and fixed timer ids aren't searched, so they
    /// report true.
    /// </summary>
    public static bool checkExecute(int timerId)
    {
        if (timerId == 0) return true;
        if (_removalPending == null) return true;
        foreach (var timer in _timers)
        {
            if (timer.id == timerId)
            {
                return false;
            }
        }

        foreach (var timer in _timers_battle)
        {
            if (timer.id == timerId)
            {
                return false;
            }
        }

        return true;
    }

    public static void immediateExecute(int timerId)
    {
        if (timerId == 0) return;
        if (_removalPending == null) return;

        // Runs the callback now and deactivates the timer. It stays in its list, so checkExecute
        // keeps reporting false for it until it's removed.
        foreach (var timer in _timers)
        {
            if (timer.id == timerId)
            {
                timer.immediateExecute();
            }
        }

        foreach (var timer in _timers_battle)
        {
            if (timer.id == timerId)
            {
                timer.immediateExecute();
            }
        }
    }

    public static void removeFixedTime(int timerId)
    {
        if (timerId == 0) return;
        _removalFixedPending.Add(timerId);
    }

    void remove()
    {
        // Applies queued removals, then empties the queue; an id no longer in any list is dropped
        // without effect.
        if (_removalPending != null && _removalPending.Count > 0)
        {
            var len = _removalPending.Count;
            var remove = false;
            for (var i = 0; i < len; i++)
            {
                var id = _removalPending[i];
                for (var j = 0; j < _timers.Count; j++)
                {
                    if (_timers[j].id == id)
                    {
                        _timers.RemoveAt(j);
                        remove = true;
                        break;
                    }
                }

                if (!remove)
                {
                    for (var j = 0; j < _timers_battle.Count; j++)
                    {
                        if (_timers_battle[j].id == id)
                        {
                            _timers_battle.RemoveAt(j);
                            remove = true;
                            break;
                        }
                    }
                }
            }

            _removalPending.Clear();
        }
    }

    void fixedRemove()
    {
        if (_removalFixedPending != null && _removalFixedPending.Count > 0)
        {
            var len = _removalFixedPending.Count;
            for (var i = 0; i < len; i++)
            {
                var id = _removalFixedPending[i];
                for (var j = 0; j < _fixedtimers.Count; j++)
                {
                    if (_fixedtimers[j].id == id)
                    {
                        _fixedtimers.RemoveAt(j);
                        break;
                    }
                }
            }

            _removalFixedPending.Clear();
        }
    }

    void tick()
    {
        if (_timers == null || _timers.Count == 0) return;
        for (var i = 0; i < _timers.Count; i++)
        {
            // A timer added this frame, even from a callback in this loop, is skipped, so it never
            // fires in the frame it was added.
            if (_timers[i].startFrameNum != _gameFrameNum)
            {
                _timers[i].tick();
            }
        }

        for (var i = 0; i < _timers_battle.Count; i++)
        {
            if (_timers_battle[i].startFrameNum != _gameFrameNum)
            {
                _timers_battle[i].tick();
            }
        }

        _gameFrameNum++;
    }

    void fixedTick()
    {
        if (_fixedtimers == null || _fixedtimers.Count == 0) return;
        for (var i = 0; i < _fixedtimers.Count; i++)
        {
            // Fixed timers have no same-frame skip, and they also measure real time rather than
            // the fixed step.
            _fixedtimers[i].tick();
        }
    }

    private void Update()
    {
        if (_isQuit) return;
        // Removal runs first, so timers removed during the previous tick, including finished ones,
        // aren't ticked again.
        remove();
        tick();
    }

    void FixedUpdate()
    {
        if (_isQuit) return;

        fixedRemove();
        fixedTick();
    }

    /// <summary>
    /// One scheduled callback: it accumulates real time between ticks and fires once per full rate.
    /// </summary>
    class Timer
    {
        public bool isActive;
        public int id;
        private float _rateTime;
        private int _ticks;
        private int _ticksElapsed;
        private float _accumulated;
        private float _lastTime;
        private Action _callBack;
        private int _startFrameNum;

        public Timer(int n, float rate, int ticks, Action callback, int frameNum)
        {
            id = n;
            // Negative rate and tick counts are clamped to 0.
            _rateTime = rate < 0 ? 0 : rate;
            _ticks = ticks < 0 ? 0 : ticks;
            _callBack = callback;
            // The first interval is measured from creation.
            _lastTime = Time.realtimeSinceStartup;
            _accumulated = 0;
            _ticksElapsed = 0;
            isActive = true;
            _startFrameNum = frameNum;
        }

        public void immediateExecute()
        {
            // This call bypasses the tick count and stops later ticks from firing, but the timer
            // isn't queued for removal.
            _callBack();


            isActive = false;
        }

        public void tick()
        {
            var nowTime = Time.realtimeSinceStartup;
            var elapsedTime = nowTime - _lastTime;
            _lastTime = nowTime;
            _accumulated += elapsedTime;
            // Catches up on long frames. With rate 0.1 and 0.25s elapsed, the callback fires twice
            // and 0.05 carries over. A zero rate fires once a tick.
            while (isActive && _accumulated >= _rateTime)
            {
                _accumulated -= _rateTime;
                _ticksElapsed++;
                _callBack();

                // Zero ticks stops the timer after the first call. A positive count stops it after
                // that many calls. The self-removal goes through the deferred queues; ids are
                // unique, so only the list that holds the timer drops it.
                if (_ticks == 0 || (_ticks > 0 && _ticks == _ticksElapsed))
                {
                    isActive = false;
                    removeTime(id);
                    removeFixedTime(id);
                    break;
                }
                if (_rateTime == 0)
                    break;
            }
        }

        public int startFrameNum
        {
            get { return _startFrameNum; }
        }
    }
}
