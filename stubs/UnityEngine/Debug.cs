// Stand-in for the engine's log: Debug, its logger and handler. The engine's own handler
// writes to standard error and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's LogType also has Assert between Error and Warning, so Warning, Log and Exception
    /// have other numeric values there.
    /// </summary>
    public enum LogType { Error, Warning, Log, Exception }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler
    {
        ILogHandler logHandler { get; set; }
    }

    class EngineLogHandler : ILogHandler
    {
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            string message = args == null || args.Length == 0 ? format : string.Format(format, args);
            Console.Error.WriteLine($"[{logType}] {message}");
            Application.RaiseLog(message, Environment.StackTrace, logType);
        }

        public void LogException(Exception exception, Object context)
        {
            Console.Error.WriteLine($"[Exception] {exception}");
            Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }
    }

    class EngineLogger : ILogger
    {
        public ILogHandler logHandler { get; set; } = new EngineLogHandler();

        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            logHandler.LogFormat(logType, context, format, args);
        }

        public void LogException(Exception exception, Object context) { logHandler.LogException(exception, context); }
    }

    public static class Debug
    {
        public static ILogger logger { get; } = new EngineLogger();

        static void Send(LogType type, object message) { logger.LogFormat(type, null, "{0}", message); }

        public static void Log(object message) { Send(LogType.Log, message); }
        public static void LogWarning(object message) { Send(LogType.Warning, message); }
        public static void LogError(object message) { Send(LogType.Error, message); }
        public static void LogWarningFormat(string format, params object[] args) { logger.LogFormat(LogType.Warning, null, format, args); }
        public static void LogErrorFormat(string format, params object[] args) { logger.LogFormat(LogType.Error, null, format, args); }
        public static void LogException(Exception exception) { logger.LogException(exception, null); }
    }
}
