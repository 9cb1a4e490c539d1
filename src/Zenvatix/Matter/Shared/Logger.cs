using Crestron.SimplSharp;

namespace Zenvatix.Matter.Shared
{
    /// <summary>
    /// Simple logging implementation using Crestron's built-in logging.
    /// </summary>
    public static class Logger
    {
        private static void PrintLogLine(string message)
        {
            CrestronConsole.PrintLine(message);
        }

        /// <summary>
        /// Log information messages
        /// </summary>
        public static void Info(string module, string methodId, string fmt, params object[] args)
        {
            midaLio.ErrorLogWriter.LogInfo(module, methodId, fmt, args);
        }

        /// <summary>
        /// Log warning messages
        /// </summary>
        public static void Warning(string module, string methodId, string fmt, params object[] args)
        {
            midaLio.ErrorLogWriter.LogWarning(module, methodId, fmt, args);
        }

        /// <summary>
        /// Log error messages
        /// </summary>
        public static void Error(string module, string methodId, string fmt, params object[] args)
        {
            midaLio.ErrorLogWriter.LogError(module, methodId, fmt, args);
        }

        /// <summary>
        /// Print a message to the console
        /// </summary>
        public static void ClearLog(string message)
        {
            PrintLogLine("");
            PrintLogLine("");
            PrintLogLine(message);
            PrintLogLine("");
            PrintLogLine("");
        }

        /// <summary>
        /// Debug messages - currently discarded
        /// </summary>
        public static void Debug(
            string module,
            string methodId,
            string fmt,
            params object[] args
        )
        {
            midaLio.ErrorLogWriter.LogDebug(module, methodId, fmt, args);
        }
    }
}
