/*
 * A log wrapper for the audio and event-system managers. Like Debug, it forwards to Unity's
 * version, and the Conditional attribute drops calls, along with their argument expressions,
 * wherever ENABLE_LOGGING is not defined.
 */
using System.Diagnostics;

internal class Logger
{
    [Conditional("ENABLE_LOGGING")]
    public static void Log(string msg)
    {
        UnityEngine.Debug.Log(msg);
    }
}
