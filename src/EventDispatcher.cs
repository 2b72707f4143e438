using System;
using System.Collections.Generic;

/// <summary>
/// Listeners register under an event name, such as a UIEventKey value; TriggerEvent calls every
/// listener of that name.
/// </summary>
public static class EventDispatcher
{
    private static Dictionary<string, Action> _listeners = new Dictionary<string, Action>();

    public static void AddEventListener(string eventType, Action handler)
    {
        Action current;
        _listeners.TryGetValue(eventType, out current);
        _listeners[eventType] = current + handler;
    }

    public static void TriggerEvent(string eventType)
    {
        Action handler;
        if (_listeners.TryGetValue(eventType, out handler) && handler != null)
        {
            handler();
        }
    }
}
