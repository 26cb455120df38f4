/*
 * Tests Logger by redirecting console output and error to string writers, calling the log methods,
 * and comparing the printed lines with the caller suffix that At rebuilds. The constructor sets
 * fixed frame values, clears Logger's static state by reflection and calls Init on the test
 * thread. Dispose puts the real console writers back.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

public class LoggerTests : IDisposable
{
    readonly TextWriter stdout = Console.Out, stderr = Console.Error;
    readonly StringWriter output = new StringWriter(), errors = new StringWriter();

    public LoggerTests()
    {
        Time.frameCount = 7;
        Time.deltaTime = 0.25f;
        // Reset clears any main thread left by an earlier test, so the Init below binds this
        // test's thread.
        Reset();
        Logger.Init();
        Console.SetOut(output);
        Console.SetError(errors);
    }

    public void Dispose()
    {
        Console.SetOut(stdout);
        Console.SetError(stderr);
    }

    // Logger keeps its main thread and warned flag in private static fields.
    static void Reset()
    {
        BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(Logger).GetField("ManagedThreadId", flags).SetValue(null, null);
        typeof(Logger).GetField("warned", flags).SetValue(null, false);
    }

    // The caller info that Logger appends for a call on the line of this call.
    static string At(bool main = true, [CallerMemberName] string method = "", [CallerLineNumber] int line = 0)
    {
        // With main false, frame and deltaTime are both -1, and f5 prints deltaTime as -1.00000;
        // on the main thread, 7 and 0.25 give frame=7 deltaTime=0.25000.
        return $" (at LoggerTests.{method}():{line} frame={(main ? Time.frameCount : -1)} " +
               $"deltaTime={(main ? Time.deltaTime : -1):f5})";
    }

    static string[] Lines(StringWriter writer)
    {
        // Dropping empty entries keeps the trailing newline from adding a blank last line.
        return writer.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
    }

    [Fact]
    public void InfoNamesTheCallerFrameAndDeltaTime()
    {
        // At is called on the same source line as the log call, so its caller line number matches
        // the one Logger reports.
        Logger.Log(42); string first = At();
        Logger.LogFormat("{0}-{1}", "a", 7); string second = At();

        Assert.Equal(new[] { "42" + first, "a-7" + second }, Lines(output));
        Assert.Empty(Lines(errors));
    }

    [Fact]
    public void WarningsGoToStandardError()
    {
        Logger.LogWarning("low"); string first = At();
        Logger.LogWarningFormat("{0}%", 5); string second = At();

        Assert.Equal(new[] { "Warning: low" + first, "Warning: 5%" + second }, Lines(errors));
        Assert.Empty(Lines(output));
    }

    [Fact]
    public void ErrorsGoToStandardError()
    {
        Logger.LogError("failed"); string first = At();
        Logger.LogErrorFormat("{0} failed", "save"); string second = At();

        Assert.Equal(new[] { "Error: failed" + first, "Error: save failed" + second }, Lines(errors));
        Assert.Empty(Lines(output));
    }

    [Fact]
    public void DisabledDropsInfoOnly()
    {
        Logger.enabled = false;
        Logger.Log("dropped");
        Logger.LogFormat("{0}", "dropped");
        Logger.LogWarning("kept"); string warning = At();
        Logger.LogError("kept"); string error = At();
        // enabled is static, so it is turned back on here or it would stay off for later tests.
        Logger.enabled = true;

        Assert.Empty(Lines(output));
        Assert.Equal(new[] { "Warning: kept" + warning, "Error: kept" + error }, Lines(errors));
    }

    [Fact]
    public void InitFixesTheMainThread()
    {
        Reset();
        // After Reset no main thread is known, yet these lines still print, with frame=-1.
        Logger.Log("before"); string before = At(false);
        Logger.Log("again"); string again = At(false);
        Logger.Init();
        Logger.Log("main"); string main = At();
        Thread worker = new Thread(() =>
        {
            Logger.Init();
            Logger.Log("worker");
        });
        worker.Start();
        worker.Join();
        Logger.Log("still main"); string stillMain = At();

        // Across both logs before Init and the worker's Init, exactly one error line is expected.
        Assert.Equal(new[] { "Error: Call Logger.Init() from the main thread first." }, Lines(errors));
        string[] lines = Lines(output);
        Assert.Equal(new[] { "before" + before, "again" + again, "main" + main }, lines[..3]);
        // The worker's line comes fourth, with -1 values; its method name is not checked.
        Assert.EndsWith($" frame=-1 deltaTime={-1f:f5})", lines[3]);
        Assert.Equal("still main" + stillMain, lines[4]);
    }
}
