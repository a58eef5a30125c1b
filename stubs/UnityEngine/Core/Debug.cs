// Stand-in for UnityEngine's Debug: each message is one console line ("[Log] ...", "[Warning] ...",
// "[Error] ...") unless the host is quiet, and is kept in Host.Log.
using System;
using EngineHost;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write("[Log] ", message); }
        public static void LogWarning(object message) { Write("[Warning] ", message); }
        public static void LogError(object message) { Write("[Error] ", message); }
        public static void LogException(Exception exception) { Write("[Error] ", exception.GetType().Name + ": " + exception.Message); }
        public static void LogFormat(string format, params object[] args) { Write("[Log] ", string.Format(format, args)); }

        static void Write(string prefix, object message)
        {
            string line = prefix + (message == null ? "Null" : message.ToString());
            Host.log.Add(line);
            if (!Host.Quiet) Console.WriteLine(line);
        }
    }
}
