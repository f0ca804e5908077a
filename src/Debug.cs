/*
 * Replaces UnityEngine.Debug for code in the global namespace, because a global type named Debug
 * takes precedence over the one imported by using UnityEngine; each wrapper forwards to Unity's
 * version. The Conditional attribute drops calls, along with their argument expressions, wherever
 * ENABLE_LOGGING is not defined.
 */
using System.Diagnostics;
using UnityEngine;

internal class Debug
{
    [Conditional("ENABLE_LOGGING")]
    public static void Log(object msg)
    {
        // The full name is needed here, since a plain Debug would resolve to this class and call
        // itself.
        UnityEngine.Debug.Log(msg);
    }

    [Conditional("ENABLE_LOGGING")]
    public static void LogWarning(object t)
    {
        UnityEngine.Debug.LogWarning(t);
    }

    [Conditional("ENABLE_LOGGING")]
    public static void LogError(object t)
    {
        UnityEngine.Debug.LogError(t);
    }

    [Conditional("ENABLE_LOGGING")]
    public static void LogFormat(string format, params object[] args)
    {
        UnityEngine.Debug.LogFormat(format, args);
    }

    [Conditional("ENABLE_LOGGING")]
    public static void LogWarningFormat(string format, params object[] args)
    {
        UnityEngine.Debug.LogWarningFormat(format, args);
    }

    [Conditional("ENABLE_LOGGING")]
    public static void LogErrorFormat(string format, params object[] args)
    {
        UnityEngine.Debug.LogErrorFormat(format, args);
    }

    /// <summary>
    /// Scene-view debug lines fall under the same symbol, so they vanish along with the logs.
    /// </summary>
    [Conditional("ENABLE_LOGGING")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true)
    {
        UnityEngine.Debug.DrawLine(start, end, color, duration, depthTest);
    }

    [Conditional("ENABLE_LOGGING")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true)
    {
        UnityEngine.Debug.DrawRay(start, dir, color, duration, depthTest);
    }
}
