/*
 * Formats log lines for a module and method and routes them by level. Each method first fills fmt
 * with args, then places module, method id and message into a decoded line format. The result goes
 * to a given writer or to the error log as notice, warning or error. NoticeIfEnabled writes only
 * when its flag is set, and LogDebug writes nothing.
 */
using Crestron.SimplSharp;

namespace midaLio
{
    internal static class ErrorLogWriter
    {
        private static string FormatMessage(string fmt, object[] args)
        {
            // Without args, fmt is returned as it is, so braces in plain text need no escaping.
            // With args, a bad placeholder throws here, outside FormatLine's catch.
            if (args.Length == 0)
                return fmt;
            return string.Format(fmt, args);
        }

        /// <summary>
        /// Falls back to the bare message when the line format cannot be decoded.
        /// </summary>
        private static string FormatLine(string encodedFormat, string module, string methodId, string message)
        {
            try
            {
                // The decoded format receives module, methodId and message as arguments 0, 1 and
                // 2.
                return string.Format(StringResolver.Decode(encodedFormat), module, methodId, message);
            }
            catch (System.FormatException)
            {
                // Only FormatException is caught. Any other exception from Decode reaches the
                // caller.
                return message;
            }
        }

        public static void WriteToAction(
            System.Action<string> writer,
            string module,
            string methodId,
            string fmt,
            object[] args
        )
        {
            var message = FormatMessage(fmt, args);
            // Uses the same line format as NoticeIfEnabled. The leveled methods below share a
            // different one.
            writer(FormatLine("x71fty4i_A", module, methodId, message));
        }

        public static void NoticeIfEnabled(bool enabled, string module, string methodId, string fmt, object[] args)
        {
            if (!enabled)
                return;
            var message = FormatMessage(fmt, args);
            ErrorLog.Notice(FormatLine("x71fty4i_A", module, methodId, message));
        }

        public static void LogError(string module, string methodId, string fmt, object[] args)
        {
            var message = FormatMessage(fmt, args);
            ErrorLog.Error(FormatLine("d3lmVEZAWQ", module, methodId, message));
        }

        public static void LogWarning(string module, string methodId, string fmt, object[] args)
        {
            var message = FormatMessage(fmt, args);
            ErrorLog.Warn(FormatLine("d3lmVEZAWQ", module, methodId, message));
        }

        public static void LogInfo(string module, string methodId, string fmt, object[] args)
        {
            var message = FormatMessage(fmt, args);
            // Goes to Notice, like NoticeIfEnabled, but through the other line format.
            ErrorLog.Notice(FormatLine("d3lmVEZAWQ", module, methodId, message));
        }

        /// <summary>
        /// The body is empty, so debug messages are dropped.
        /// </summary>
        public static void LogDebug(string module, string methodId, string fmt, object[] args)
        {
        }
    }
}
