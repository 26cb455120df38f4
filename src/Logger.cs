/*
 * Wraps UnityEngine.Debug logging so each message ends with the calling method's class, name and
 * source line, plus the frame count and delta time when called on the thread recorded by Init.
 * Init must run first on the main thread; until then every thread check fails and one error is
 * logged. The enabled flag mutes only Log and LogFormat, not warnings or errors. Object calls go
 * through LogInternal, which builds a format string, while the format methods format directly.
 */
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Debug = UnityEngine.Debug;

public static class Logger
{
    /// <summary>
    /// Set by the first Init call; while null, isMainThread returns false.
    /// </summary>
    static private int? ManagedThreadId;

    /// <summary>
    /// Keeps the missing-Init error to a single message.
    /// </summary>
    static private bool warned;

    enum Type
    {
        Info,
        Warning,
        Error
    }

    public static void Init()
    {
        if (ManagedThreadId != null)
        {
            return;
        }

        // Assumes that the first time someone calls Init is the main thread.
        ManagedThreadId = Thread.CurrentThread.ManagedThreadId;
    }

    static private bool isMainThread()
    {
        // After the warning, a null id reaches the comparison below, which is false for null, so
        // the result stays false without logging again.
        if (ManagedThreadId == null && !warned)
        {
            warned = true;
            Debug.LogError("Call Logger.Init() from the main thread first.");

            return false;
        }

        return (Thread.CurrentThread.ManagedThreadId == ManagedThreadId);
    }

    private static string GetDebugInfo(int skipFrames)
    {
        // Skipped frames remove the logger's own methods so frame 0 is the user's caller: 2 skips
        // GetDebugInfo and a format method, 3 also skips LogInternal.
        StackTrace stackTrace = new StackTrace(skipFrames, true);
        if (stackTrace.FrameCount == 0)
        {
            return "Unknown";
        }

        StackFrame caller = stackTrace.GetFrame(0);

        // Unity's Time values are read only on the main thread; elsewhere -1 is printed.
        bool isMainThreadCalled = isMainThread();

        return string.Format(" (at {0}.{1}():{2} frame={3} deltaTime={4:f5})",
                             caller.GetMethod().DeclaringType.Name,
                             caller.GetMethod().Name,
                             caller.GetFileLineNumber(),
                             isMainThreadCalled ? Time.frameCount : -1,
                             isMainThreadCalled
                                 ? Time.deltaTime
                                 : -1);
    }

    static private bool enabled_ = true;

    public static bool enabled
    {
        set { enabled_ = value; }
        get { return enabled_; }
    }

    public static void LogFormat(string format, params object[] args)
    {
        if (!enabled_)
        {
            return;
        }
        Debug.Log(string.Format(format, args) + GetDebugInfo(2));
    }

    public static void LogWarningFormat(string format, params object[] args)
    {
        Debug.LogWarning(string.Format(format, args) + GetDebugInfo(2));
    }

    public static void LogErrorFormat(string format, params object[] args)
    {
        Debug.LogError(string.Format(format, args) + GetDebugInfo(2));
    }

    public static void Log(object arg)
    {
        if (!enabled_)
        {
            return;
        }
        LogInternal(Type.Info, arg);
    }

    public static void LogWarning(object arg)
    {
        LogInternal(Type.Warning, arg);
    }

    public static void LogError(object arg)
    {
        LogInternal(Type.Error, arg);
    }

    private static void LogInternal(Type type, params object[] args)
    {
        if (args.Length > 0)
        {
            // Builds one placeholder per argument, e.g. three args give "{0}, {1}, {2}".
            string fmt = "{0}";
            for (int i = 1; i < args.Length; i++)
            {
                fmt = fmt + ", {" + i + "}";
            }

            string log = string.Format(fmt, args) + GetDebugInfo(3);
            if (type == Type.Info)
            {
                Debug.Log(log);
            }
            else if (type == Type.Warning)
            {
                Debug.LogWarning(log);
            }
            else if (type == Type.Error)
            {
                Debug.LogError(log);
            }
        }
    }
}
