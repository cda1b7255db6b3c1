/*
 * A thin logging facade that forwards warnings and informational messages to
 * System.Diagnostics.Trace, so the output reaches whatever trace listeners are configured.
 */
using System.Diagnostics;

namespace Mars.Common.Logging
{
    public static class Log
    {
        public static void Warn(string message)
        {
            Trace.TraceWarning(message);
        }

        /// <summary>
        /// The format string and arguments pass straight to Trace, so they follow String.Format
        /// rules.
        /// </summary>
        public static void WarnFormat(string format, params object[] args)
        {
            Trace.TraceWarning(format, args);
        }

        public static void InfoFormat(string format, params object[] args)
        {
            Trace.TraceInformation(format, args);
        }
    }
}
