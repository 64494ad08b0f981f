// Stand-in for the Unity engine: Debug prints to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("[log] " + message);
        public static void LogError(object message) => Console.WriteLine("[error] " + message);
    }
}
