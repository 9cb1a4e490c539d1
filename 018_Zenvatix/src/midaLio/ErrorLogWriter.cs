using Crestron.SimplSharp;

namespace midaLio
{
    internal static class ErrorLogWriter
    {
        private static string FormatMessage(string fmt, object[] args)
        {
            if (args.Length == 0)
                return fmt;
            return string.Format(fmt, args);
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
            writer(string.Format(StringResolver.Decode("x71fty4i_A"), module, methodId, message));
        }

        public static void NoticeIfEnabled(bool enabled, string module, string methodId, string fmt, object[] args)
        {
            if (!enabled)
                return;
            var message = FormatMessage(fmt, args);
            ErrorLog.Notice(string.Format(StringResolver.Decode("x71fty4i_A"), module, methodId, message));
        }

        public static void LogError(string module, string methodId, string fmt, object[] args)
        {
            var message = FormatMessage(fmt, args);
            ErrorLog.Error(string.Format(StringResolver.Decode("d3lmVEZAWQ"), module, methodId, message));
        }

        public static void LogWarning(string module, string methodId, string fmt, object[] args)
        {
            var message = FormatMessage(fmt, args);
            ErrorLog.Warn(string.Format(StringResolver.Decode("d3lmVEZAWQ"), module, methodId, message));
        }

        public static void LogInfo(string module, string methodId, string fmt, object[] args)
        {
            var message = FormatMessage(fmt, args);
            ErrorLog.Notice(string.Format(StringResolver.Decode("d3lmVEZAWQ"), module, methodId, message));
        }

        public static void LogDebug(string module, string methodId, string fmt, object[] args)
        {
        }
    }
}
