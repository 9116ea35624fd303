// Stand-in for the Unity engine's Debug: log lines to the console and to Application.logMessageReceived.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Debug
    {
        static readonly object gate = new object();
        [ThreadStatic] static bool dispatching;

        /// <summary>
        /// In this stub Log and LogWarning hand logMessageReceived an empty stack trace, unlike
        /// Unity, which by default passes the caller's stack.
        /// </summary>
        public static void Log(object message) { Write(LogType.Log, Text(message), ""); }
        public static void LogWarning(object message) { Write(LogType.Warning, Text(message), ""); }
        public static void LogError(object message) { Write(LogType.Error, Text(message), new StackTrace(1, true).ToString()); }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        static void Write(LogType type, string condition, string stackTrace)
        {
            lock (gate)
            {
                switch (type)
                {
                    case LogType.Warning: Console.Out.WriteLine("Warning: " + condition); break;
                    case LogType.Error: Console.Out.WriteLine("Error: " + condition); break;
                    case LogType.Exception: Console.Out.WriteLine("Exception: " + condition + Environment.NewLine + stackTrace); break;
                    default: Console.Out.WriteLine(condition); break;
                }
            }
            if (dispatching) return;
            dispatching = true;
            try
            {
                Application.RaiseLog(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                lock (gate) Console.Out.WriteLine("Exception in a log callback: " + e);
            }
            finally
            {
                dispatching = false;
            }
        }
    }
}
