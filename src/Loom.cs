using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions queued from worker threads on the main thread, in Update. Initialize must run on
/// the main thread before any work is queued.
/// </summary>
public class Loom : MonoBehaviour
{
    private static Loom _current;
    private static readonly List<Action> _actions = new List<Action>();

    public static void Initialize()
    {
        if (_current == null)
        {
            _current = new GameObject("Loom").AddComponent<Loom>();
        }
    }

    public static void QueueOnMainThread(Action action)
    {
        lock (_actions)
        {
            _actions.Add(action);
        }
    }

    void Update()
    {
        List<Action> actions;
        lock (_actions)
        {
            actions = new List<Action>(_actions);
            _actions.Clear();
        }
        foreach (var action in actions)
        {
            action();
        }
    }
}
