using System;
using UnityEngine;

public static class LoggerHelper
{
    /// <summary>
    /// Logs an exception that was caught and handled.
    /// </summary>
    public static void Except(Exception e)
    {
        Debug.LogException(e);
    }
}
