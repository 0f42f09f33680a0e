// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): Debug logging, which goes through
// Debug.unityLogger.logHandler; the default handler writes to the console (messages to stdout, the rest to stderr).
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);

        void LogException(Exception exception, Object context);
    }

    /// <summary>
    /// Holds only the handler, with no logEnabled or filterLogType, so nothing is filtered out,
    /// unlike Unity's Logger.
    /// </summary>
    public class Logger
    {
        internal Logger(ILogHandler logHandler)
        {
            this.logHandler = logHandler;
        }

        public ILogHandler logHandler { get; set; }
    }

    internal sealed class ConsoleLogHandler : ILogHandler
    {
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            var message = args == null || args.Length == 0 ? format : string.Format(format, args);
            (logType == LogType.Log ? Console.Out : Console.Error).WriteLine(message);
        }

        public void LogException(Exception exception, Object context) => Console.Error.WriteLine(exception);
    }

    public static class Debug
    {
        private static readonly ILogHandler _consoleHandler = new ConsoleLogHandler();

        public static Logger unityLogger { get; } = new Logger(_consoleHandler);

        private static void Write(LogType logType, string format, object[] args)
            => (unityLogger.logHandler ?? _consoleHandler).LogFormat(logType, null, format, args);

        private static object[] Message(object message) => new object[] { message ?? "Null" };

        public static void Log(object message) => Write(LogType.Log, "{0}", Message(message));

        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, format, args);

        public static void LogWarning(object message) => Write(LogType.Warning, "{0}", Message(message));

        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, format, args);

        public static void LogError(object message) => Write(LogType.Error, "{0}", Message(message));

        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, format, args);

        public static void LogException(Exception exception) => (unityLogger.logHandler ?? _consoleHandler).LogException(exception, null);

        /// <summary>
        /// Does nothing here; Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        internal static void ResetState() => unityLogger.logHandler = _consoleHandler;
    }
}
