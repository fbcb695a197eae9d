/*
 * Compares log levels by their underlying integer values: Max returns whichever argument has the
 * larger number, and IsBelow reports whether the first number is strictly smaller.
 */
using System;

namespace LogExtensions
{
    internal static class LogLevelExtensions
    {
        public static LogLevels.LogLevel Max(LogLevels.LogLevel a, LogLevels.LogLevel b)
        {
            return (LogLevels.LogLevel)Math.Max((int)a, (int)b);
        }
        // Compares two level values
        public static bool IsBelow(this LogLevels.LogLevel a, LogLevels.LogLevel b)
        {
            return (int)a < (int)b;
        }
    }
}
