// A stand-in for the Unity engine, which cannot run here: only the members that Logger calls.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            System.Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            System.Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class Time
    {
        // The calling program sets these in place of the engine's frame loop.
        public static int frameCount;
        public static float deltaTime;
    }
}
