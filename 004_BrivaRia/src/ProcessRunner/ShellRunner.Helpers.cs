using System;
using System.Diagnostics;
using System.IO;

// Helpers of ShellRunner.RunProcess: each call applies the operation its token names.
// The three names shared with other files are one partial class each in the global namespace.

internal static partial class BooleanPropertySetter
{
    public static readonly Action<ProcessStartInfo, bool> Pn36oUpYo4 = (info, value) => info.UseShellExecute = value;
    public static readonly Action<ProcessStartInfo, bool> nIl6ggiFnE = (info, value) => info.RedirectStandardOutput = value;
    public static readonly Action<ProcessStartInfo, bool> Ouw6EJtOJS = (info, value) => info.RedirectStandardError = value;
    public static readonly Action<ProcessStartInfo, bool> vMR6Vl8tsU = (info, value) => info.CreateNoWindow = value;
    public static void QbnB6MLfNO(ProcessStartInfo info, bool value, Action<ProcessStartInfo, bool> op) => op(info, value);
}

internal static partial class DirectoryChecks
{
    public static readonly Func<Process, bool> ced6BK6wXc = process => process.Start();
    public static bool QbnB6MLfNO(Process process, Func<Process, bool> op) => op(process);
}

internal static partial class ExceptionFormatter
{
    public static readonly Func<StreamReader, string> YAt6yTJrIk = reader => reader.ReadToEnd();
    public static string QbnB6MLfNO(StreamReader reader, Func<StreamReader, string> op) => op(reader);
}

namespace ProcessRunner
{
    internal static class b2MaY8v3q0NeF0wx2OX
    {
        public static readonly Func<Process, ProcessStartInfo> g6ovmccb33 = process => process.StartInfo;
        public static ProcessStartInfo QbnB6MLfNO(Process process, Func<Process, ProcessStartInfo> op) => op(process);
    }

    internal static class StreamWriterHelper
    {
        public static readonly Action<ProcessStartInfo, string> c786F24o9P = (info, value) => info.FileName = value;
        public static readonly Action<ProcessStartInfo, string> x1m6COvbVe = (info, value) => info.Arguments = value;
        // Set to a hidden constant; which property it was can't be told, so this is Domain, which
        // is only read together with a user name (never set here), so no value can break the start.
        public static readonly Action<ProcessStartInfo, string> HEN6cUketB = (info, value) => info.Domain = value;
        public static void QbnB6MLfNO(ProcessStartInfo info, string value, Action<ProcessStartInfo, string> op) => op(info, value);
    }

    internal static class M246Nx6GcODO51Zcow6
    {
        public static readonly Action<ProcessStartInfo, ProcessWindowStyle> fuP6sl0Is5 = (info, value) => info.WindowStyle = value;
        public static void QbnB6MLfNO(ProcessStartInfo info, ProcessWindowStyle value, Action<ProcessStartInfo, ProcessWindowStyle> op) => op(info, value);
    }

    internal static class ControlPropertyApplier
    {
        public static readonly Action<Process> KY76vkbsvT = process => process.Refresh();
        public static void QbnB6MLfNO(Process process, Action<Process> op) => op(process);
    }

    internal static class Ij7hPk66xp8mPTJbkbL
    {
        public static readonly Func<Process, StreamReader> PGR6IEMV0h = process => process.StandardOutput;
        public static readonly Func<Process, StreamReader> UfO6Ao6Q7X = process => process.StandardError;
        public static StreamReader QbnB6MLfNO(Process process, Func<Process, StreamReader> op) => op(process);
    }

    internal static class FileQuery
    {
        public static readonly Func<string, bool> a6i6fkmQXm = string.IsNullOrEmpty;
        public static bool QbnB6MLfNO(string value, Func<string, bool> op) => op(value);
    }
}
