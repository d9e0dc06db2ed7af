/*
 * Throttles repeated log lines: each key keeps its own countdown that every call lowers by
 * Time.deltaTime, and the message is written only once it reaches zero, after which it resets to
 * LogFrequency.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Handelabra.Bot9.View
{
public static class DebugX
{
    //the amount of seconds to wait between logging the same info over and over
    public static float LogFrequency = 5f;

    private static Dictionary<string, float> _logTimeouts = new Dictionary<string, float>();

    public static void LogFormatInfrequent(string key, string message, params object[] args)
    {
        float timeout = 0f;
        if (_logTimeouts.ContainsKey(key))
        {
            timeout = _logTimeouts[key];
        }
        // A new key starts at 0, so its first call logs at once. The countdown moves only when
        // called, so with calls 0.1 s apart and LogFrequency 5 the message appears about every 50
        // calls.
        float newTimeout = timeout - Time.deltaTime;
        if (newTimeout <= 0)
        {
            Debug.LogFormat(message, args);
            newTimeout = DebugX.LogFrequency;
        }
        _logTimeouts[key] = newTimeout;
    }

    public static void LogInfrequent(string key, string message, UnityEngine.Object context=null)
    {
        float timeout = 0f;
        if (_logTimeouts.ContainsKey(key))
        {
            timeout = _logTimeouts[key];
        }
        float newTimeout = timeout - Time.deltaTime;
        if (newTimeout <= 0)
        {
            Debug.Log(message, context);
            newTimeout = DebugX.LogFrequency;
        }
        _logTimeouts[key] = newTimeout;
    }
}
}
