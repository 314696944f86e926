// Stand-in for the Unity engine (UnityEngine.Debug, LogType): writes to the console and to the callback
// given to Application.RegisterLogCallback.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        // A release player, as shipped.
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message) { Write(LogType.Log, message, null); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        /// <summary>
        /// The context object is ignored in this stub, whereas Unity uses it to link the message to
        /// that object in the Editor.
        /// </summary>
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, null); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }

        private static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            if (type == LogType.Log) Console.WriteLine(text); else Console.Error.WriteLine(type + ": " + text + (stackTrace == null ? "" : "\n" + stackTrace));
            if (Application._logCallback != null)
                Application._logCallback(text, stackTrace ?? (type == LogType.Error ? Environment.StackTrace : ""), type);
        }
    }
}
