/*
 * Stands in for UnityEngine.Debug: because this class sits in the global namespace, an unqualified
 * Debug call in a file importing UnityEngine resolves here, and code that wants Unity's own class
 * must write UnityEngine.Debug. The message methods that take a string or a context print through
 * UnityEngine.Debug only when logLevel exceeds their threshold. They also store every message in a
 * 100-entry queue that GetLog exposes, whatever the level. The plain object, exception, ray and
 * timed-line forwards go straight to Unity with no level check and store nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Debug{

    public const int Level_NoneLog = 0;
    public const int Level_Error = 1;
    public const int Level_Error_Warning = 2;
    public const int Level_Error_Warning_Log = 3;

    /// <summary>
    /// Starts at level 3, where errors, warnings and info all print; level 0 prints nothing, 1
    /// prints only errors, and 2 prints errors and warnings.
    /// </summary>
    static int logLevel = Level_Error_Warning_Log;
    /// <summary>
    /// log 长度
    /// </summary>
    static int logSize = 100;
    /// <summary>
    /// Created on the first SaveLog call, so GetLog returns null until something has been logged.
    /// </summary>
    static Queue<string> log;

    public static void SetLogLevel(int logLevel)
    {
        Debug.logLevel = logLevel;
    }

    public static void Log(string msg)
    {
        msg = GetTraceInfo() + "[INFO]" + msg;
        if (logLevel > Debug.Level_Error_Warning)
        {
            UnityEngine.Debug.Log(msg);
        }
        SaveLog(msg);
    }
    public static void Log(object msg, Object context)
    {
        msg = GetTraceInfo() + msg;
        if (logLevel > Debug.Level_Error_Warning)
        {
            UnityEngine.Debug.Log(msg, context);
        }
        SaveLog(msg.ToString());
    }
    public static void LogWarning(string msg)
    {
        msg = GetTraceInfo() + "[WARNING]" + msg;
        if (logLevel > Debug.Level_Error)
        {
            UnityEngine.Debug.LogWarning(msg);
        }
        SaveLog(string.Format("Warning:{0}", msg));
    }
    /// <summary>
    /// Unlike the string overload, the message gets no [WARNING] tag or trace prefix, only the
    /// Warning: tag in the stored copy.
    /// </summary>
    public static void LogWarning(object msg, Object context)
    {
        if (logLevel > Debug.Level_Error)
        {
            UnityEngine.Debug.LogWarning(msg, context);
        }
        SaveLog(string.Format("Warning:{0}", msg.ToString()));
    }
    public static void LogError(string msg)
    {
        msg = GetTraceInfo() + "[ERROR]" + msg;
        if (logLevel > Debug.Level_NoneLog)
        {
            UnityEngine.Debug.LogError(msg);
        }
        SaveLog(string.Format("Error:{0}", msg));
    }
    public static void LogError(object msg, Object context)
    {
        if (logLevel > Debug.Level_NoneLog)
        {
            UnityEngine.Debug.LogError(msg, context);
        }
        SaveLog(string.Format("Error:{0}", msg.ToString()));
    }
    public static void DrawLine(Vector3 start, Vector3 end, Color color)
    {
        if (logLevel > Debug.Level_Error_Warning)
        {
            UnityEngine.Debug.DrawLine(start, end, color);
        }
    }
    public static void Break()
    {
        if (logLevel > Debug.Level_Error_Warning)
        {
            UnityEngine.Debug.Break();
        }
    }
    public static void DebugBreak()
    {
        if (logLevel > Debug.Level_Error_Warning)
        {
            UnityEngine.Debug.DebugBreak();
        }
    }
    private static void SaveLog(string msg)
    {
        if (log == null)
        {
            log = new Queue<string>(logSize);
        }
        // At capacity the oldest entry is dropped first: with logSize 100, the 101st message
        // evicts the first and the queue stays at 100.
        if (log.Count == logSize)
        {
            log.Dequeue();
        }
        log.Enqueue(msg);
    }
    /// <summary>
    /// Returns the live queue rather than a copy, so a caller who changes it changes the stored
    /// log.
    /// </summary>
    public static Queue<string> GetLog()
    {
        return log;
    }
    private static string GetTraceInfo()
    {
        return string.Empty;
    }
    #region New LOG

    /// <summary>
    /// The print flag only suppresses console output; the message is stored in the queue either
    /// way.
    /// </summary>
    public static void Log(bool print, string msg)
    {
        msg = GetTraceInfo() + "[INFO]" + msg;
        if (print && logLevel > Debug.Level_Error_Warning)
        {
            UnityEngine.Debug.Log(msg);
        }
        SaveLog(msg);
    }

    public static void LogWarning(bool print, string msg)
    {
        msg = GetTraceInfo() + "[WARNING]" + msg;
        if (print && logLevel > Debug.Level_Error)
        {
            UnityEngine.Debug.LogWarning(msg);
        }
        SaveLog(string.Format("Warning:{0}", msg));
    }

    public static void LogError(bool print, string msg)
    {
        msg = GetTraceInfo() + "[ERROR]" + msg;
        if (print && logLevel > Debug.Level_NoneLog)
        {
            UnityEngine.Debug.LogError(msg);
        }
        SaveLog(string.Format("Error:{0}", msg));
    }

    /// <summary>
    /// These forwards skip the logLevel check and store nothing, so they print even at
    /// Level_NoneLog.
    /// </summary>
    public static void DrawRay(Vector3 start, Vector3 dir, Color color)
    {
        UnityEngine.Debug.DrawRay(start, dir, color);
    }

    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
    {
        UnityEngine.Debug.DrawLine(start, end, color, duration);
    }

    public static void Log(object message)
    {
        UnityEngine.Debug.Log(message);
    }

    public static void DrawLine(Vector3 start, Vector3 end)
    {
        UnityEngine.Debug.DrawLine(start, end);
    }

    public static void LogException(System.Exception exception)
    {
        UnityEngine.Debug.LogException(exception);
    }

    public static void LogError(object message)
    {
        UnityEngine.Debug.LogError(message);
    }

    #endregion
}
