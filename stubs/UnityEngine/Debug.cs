// Unity engine stand-in: Debug writes the game's logs to standard output and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message, ""); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, ""); }
        public static void LogError(object message) { Write(LogType.Error, message, ""); }
        public static void LogException(Exception exception)
        {
            Engine.errors.Add(exception);
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        static void Write(LogType type, object message, string stack)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.RaiseLog(text, stack, type);
        }
    }
}
