/*
 * Wraps single framework calls as readonly delegate fields (path parts, folder checks, writer,
 * semaphore and cancellation steps, clock reads, date arithmetic and text building), each with
 * Invoke overloads that run the given delegate at once on the caller's thread. The classes keep no
 * state beyond these fields, which their static initializers set once. An exception the wrapped
 * call throws reaches the caller of Invoke unchanged, and Invoke does not check op, so a null
 * token fails with NullReferenceException.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

// Helpers of the X.Invoke(args, X.Token) kind used by Class2.cs (FileLogging, AsyncLogging,
// LogLevelHelpers): each token is the operation that Invoke applies to the arguments. Names that
// other files use too are partial, and this file adds only Class2's members.

internal static class DataPathJoiner
{
    /// <summary>
    /// GetDirectoryName returns null for a root such as "C:\" and for null, and an empty string for
    /// a bare name like "log.txt", so callers combining its result must allow for both.
    /// </summary>
    public static readonly Func<string, string> DirectoryName = Path.GetDirectoryName;
    /// <summary>
    /// Only the last extension is removed: "app.old.log" gives "app.old".
    /// </summary>
    public static readonly Func<string, string> FileNameWithoutExtension = Path.GetFileNameWithoutExtension;
    /// <summary>
    /// The dot is kept: "app.log" gives ".log", and a name without an extension gives an empty
    /// string.
    /// </summary>
    public static readonly Func<string, string> Extension = Path.GetExtension;
    /// <summary>
    /// A relative path is resolved against the process's current directory, which need not be the
    /// program's folder.
    /// </summary>
    public static readonly Func<string, string> FullPath = Path.GetFullPath;

    public static string Invoke(string path, Func<string, string> op) => op(path);
}

internal static class FileSystemChecker
{
    /// <summary>
    /// Directory.Exists returns false instead of throwing for null, empty or inaccessible paths, so
    /// false does not prove the folder is absent.
    /// </summary>
    public static readonly Func<string, bool> DirectoryExists = Directory.Exists;
    public static readonly Func<string, bool> IsNullOrEmpty = string.IsNullOrEmpty;

    public static bool Invoke(string value, Func<string, bool> op) => op(value);
}

internal static class FolderCreator
{
    /// <summary>
    /// CreateDirectory also creates each missing parent and does nothing when the folder exists,
    /// returning its DirectoryInfo either way.
    /// </summary>
    public static readonly Func<string, DirectoryInfo> CreateDirectory = Directory.CreateDirectory;

    public static DirectoryInfo Invoke(string path, Func<string, DirectoryInfo> op) => op(path);
}

internal static class DirectoryMaker
{
    /// <summary>
    /// Writes only the writer's NewLine string.
    /// </summary>
    public static readonly Action<StreamWriter> WriteEmptyLine = writer => writer.WriteLine();
    public static readonly Action<StreamWriter> Flush = writer => writer.Flush();
    public static readonly Action<StreamWriter> Close = writer => writer.Close();
    /// <summary>
    /// Close and Dispose both flush and release the underlying stream; calling one after the other
    /// does no harm.
    /// </summary>
    public static readonly Action<StreamWriter> Dispose = writer => writer.Dispose();
    /// <summary>
    /// Blocks with no timeout until the count is above zero, then takes one; each Wait needs one
    /// matching Release through LengthComparer.Release.
    /// </summary>
    public static readonly Action<SemaphoreSlim> Wait = semaphore => semaphore.Wait();
    /// <summary>
    /// Cancel runs the token's registered callbacks on the calling thread and throws
    /// ObjectDisposedException once the source is disposed.
    /// </summary>
    public static readonly Action<CancellationTokenSource> Cancel = source => source.Cancel();

    public static void Invoke(StreamWriter writer, Action<StreamWriter> op) => op(writer);
    public static void Invoke(SemaphoreSlim semaphore, Action<SemaphoreSlim> op) => op(semaphore);
    public static void Invoke(CancellationTokenSource source, Action<CancellationTokenSource> op) => op(source);
}

internal static class ControlFontHelper
{
    public static readonly Action<StreamWriter, string> WriteLineText = (writer, text) => writer.WriteLine(text);

    public static void Invoke(StreamWriter writer, string text, Action<StreamWriter, string> op) => op(writer, text);
}

internal static class ThreadSleeper
{
    /// <summary>
    /// Sleep blocks the calling thread; 0 only gives up the rest of its time slice, and
    /// Timeout.Infinite never returns.
    /// </summary>
    public static readonly Action<int> Sleep = Thread.Sleep;

    public static void Invoke(int milliseconds, Action<int> op) => op(milliseconds);
}

internal static partial class NameAccessor
{
    /// <summary>
    /// The lambda calls the instance method, so a null text throws NullReferenceException.
    /// </summary>
    public static readonly Func<string, string> Trim = text => text.Trim();
    public static readonly Func<StringBuilder, string> BuilderText = builder => builder.ToString();
    /// <summary>
    /// Location is an empty string for an assembly loaded from bytes rather than from a file.
    /// </summary>
    public static readonly Func<Assembly, string> Location = assembly => assembly.Location;
    public static readonly Func<Exception, string> ExceptionMessage = exception => exception.Message;
    /// <summary>
    /// StackTrace is null for an exception that was created but never thrown.
    /// </summary>
    public static readonly Func<Exception, string> StackTrace = exception => exception.StackTrace;

    public static string Invoke(string text, Func<string, string> op) => op(text);
    public static string Invoke(StringBuilder builder, Func<StringBuilder, string> op) => op(builder);
    public static string Invoke(Assembly assembly, Func<Assembly, string> op) => op(assembly);
    public static string Invoke(Exception exception, Func<Exception, string> op) => op(exception);
}

internal static partial class ParameterTextAppender
{
    // The handler is a struct that must be changed in place, so the token takes it by ref.
    public delegate void BuilderHandlerAppend(ref AppendInterpolatedStringHandler handler, string text);

    /// <summary>
    /// Both write into the StringBuilder the handler was made for, so the builder grows with each
    /// appended part.
    /// </summary>
    public static readonly BuilderHandlerAppend AppendLiteral = (ref AppendInterpolatedStringHandler handler, string text) => handler.AppendLiteral(text);
    public static readonly BuilderHandlerAppend AppendFormatted = (ref AppendInterpolatedStringHandler handler, string text) => handler.AppendFormatted(text);

    /// <summary>
    /// The handler travels by ref through Invoke into the token, so each append advances the very
    /// handler the caller holds.
    /// </summary>
    public static void Invoke(ref AppendInterpolatedStringHandler handler, string text, BuilderHandlerAppend op) => op(ref handler, text);
}

internal static class DateTextFormatter
{
    public delegate string DateFormat(ref DateTime date, string format);

    /// <summary>
    /// ToString(format) follows the current culture, and ':' in a custom format is the culture's
    /// time separator: "HH:mm" at 14:05 gives "14.05" where that separator is a dot.
    /// </summary>
    public static readonly DateFormat Format = (ref DateTime date, string format) => date.ToString(format);

    public static string Invoke(ref DateTime date, string format, DateFormat op) => op(ref date, format);
}

internal static class StringPadder
{
    /// <summary>
    /// Pads with spaces on the right and never truncates: "INFO" to width 5 gives "INFO ", while
    /// "WARNING" stays at 7 characters.
    /// </summary>
    public static readonly Func<string, int, string> PadRight = (text, width) => text.PadRight(width);

    public static string Invoke(string text, int width, Func<string, int, string> op) => op(text, width);
}

internal static class LengthComparer
{
    public static readonly Func<StringBuilder, int> Length = builder => builder.Length;
    /// <summary>
    /// Release returns the count from before the call and throws SemaphoreFullException if the
    /// count would pass the semaphore's maximum.
    /// </summary>
    public static readonly Func<SemaphoreSlim, int> Release = semaphore => semaphore.Release();

    public static int Invoke(StringBuilder builder, Func<StringBuilder, int> op) => op(builder);
    public static int Invoke(SemaphoreSlim semaphore, Func<SemaphoreSlim, int> op) => op(semaphore);
}

internal static partial class SeparatorWriter
{
    /// <summary>
    /// Append returns the same builder it was given, so calls can be chained.
    /// </summary>
    public static readonly Func<StringBuilder, string, StringBuilder> Append = (builder, text) => builder.Append(text);

    public static StringBuilder Invoke(StringBuilder builder, string text, Func<StringBuilder, string, StringBuilder> op) => op(builder, text);
}

internal static class DurationFactory
{
    /// <summary>
    /// FromDays(1.5) gives 36 hours; a value beyond TimeSpan's range throws OverflowException.
    /// </summary>
    public static readonly Func<double, TimeSpan> FromDays = TimeSpan.FromDays;

    public static TimeSpan Invoke(double days, Func<double, TimeSpan> op) => op(days);
}

internal static class TimeSpanComparer2
{
    /// <summary>
    /// Strictly greater: two equal spans give false.
    /// </summary>
    public static readonly Func<TimeSpan, TimeSpan, bool> GreaterThan = (first, second) => first > second;

    public static bool Invoke(TimeSpan first, TimeSpan second, Func<TimeSpan, TimeSpan, bool> op) => op(first, second);
}

internal static class ClockProvider
{
    /// <summary>
    /// DateTime.Now is local time, so two readings across a daylight-saving change can go
    /// backwards.
    /// </summary>
    public static readonly Func<DateTime> Now = () => DateTime.Now;

    public static DateTime Invoke(Func<DateTime> op) => op();
}

internal static class WorkItemQueuer
{
    /// <summary>
    /// True means only that the callback was queued; it later runs on a pool thread with a null
    /// state argument, and an exception it throws is not returned to this caller.
    /// </summary>
    public static readonly Func<WaitCallback, bool> QueueUserWorkItem = ThreadPool.QueueUserWorkItem;

    public static bool Invoke(WaitCallback callback, Func<WaitCallback, bool> op) => op(callback);
}

internal static class AssemblyInfoReader
{
    /// <summary>
    /// GetEntryAssembly can return null when the process was not started from a managed entry
    /// assembly.
    /// </summary>
    public static readonly Func<Assembly> EntryAssembly = Assembly.GetEntryAssembly;

    public static Assembly Invoke(Func<Assembly> op) => op();
}

internal static partial class PathCombiner
{
    /// <summary>
    /// Combine inserts a separator but keeps only the second part when it is rooted: ("C:\logs",
    /// "D:\x.log") gives "D:\x.log"; Concat adds no separator at all.
    /// </summary>
    public static readonly Func<string, string, string> Combine = Path.Combine;
    public static readonly Func<string, string, string> Concat = string.Concat;

    public static string Invoke(string first, string second, Func<string, string, string> op) => op(first, second);
}

internal static partial class MessageFormatter
{
    /// <summary>
    /// Null parts count as empty.
    /// </summary>
    public static readonly Func<string, string, string, string> Concat = string.Concat;

    public static string Invoke(string first, string second, string third, Func<string, string, string, string> op) => op(first, second, third);
}

internal static class DateArithmetic
{
    /// <summary>
    /// Subtracting a span that reaches below DateTime.MinValue throws ArgumentOutOfRangeException.
    /// </summary>
    public static readonly Func<DateTime, TimeSpan, DateTime> Subtract = (date, span) => date - span;

    public static DateTime Invoke(DateTime date, TimeSpan span, Func<DateTime, TimeSpan, DateTime> op) => op(date, span);
}

internal static class DayArithmetic
{
    public delegate DateTime DateShift(ref DateTime date, double days);

    /// <summary>
    /// Fractional days work: AddDays(-0.5) moves back 12 hours, and the result is a new value,
    /// leaving date itself as it was.
    /// </summary>
    public static readonly DateShift AddDays = (ref DateTime date, double days) => date.AddDays(days);

    public static DateTime Invoke(ref DateTime date, double days, DateShift op) => op(ref date, days);
}

internal static class FileLister
{
    /// <summary>
    /// GetFiles lists the top folder only and throws DirectoryNotFoundException for a missing one;
    /// a pattern like "*.log" also matches "a.logx", since a three-letter extension matches longer
    /// ones.
    /// </summary>
    public static readonly Func<string, string, string[]> GetFiles = Directory.GetFiles;

    public static string[] Invoke(string directory, string pattern, Func<string, string, string[]> op) => op(directory, pattern);
}

internal static partial class OrdinalComparer
{
    /// <summary>
    /// Ordinal and case-sensitive: "Log" and "log" count as different.
    /// </summary>
    public static readonly Func<string, string, bool> NotEquals = (first, second) => first != second;

    public static bool Invoke(string first, string second, Func<string, string, bool> op) => op(first, second);
}

internal static class DateComparer
{
    /// <summary>
    /// Compares ticks only, ignoring Kind, so a UTC value and a local one can be ordered wrongly.
    /// </summary>
    public static readonly Func<DateTime, DateTime, bool> LessThan = (first, second) => first < second;

    public static bool Invoke(DateTime first, DateTime second, Func<DateTime, DateTime, bool> op) => op(first, second);
}

internal static class FileTimeReader
{
    /// <summary>
    /// LastWriteTime is local time, and a FileInfo keeps the value from its first read until
    /// Refresh is called.
    /// </summary>
    public static readonly Func<FileInfo, DateTime> LastWriteTime = file => file.LastWriteTime;

    public static DateTime Invoke(FileInfo file, Func<FileInfo, DateTime> op) => op(file);
}

internal static class FileDeleter
{
    /// <summary>
    /// File.Delete does nothing for a missing file, but throws when its folder is missing or the
    /// file is in use.
    /// </summary>
    public static readonly Action<string> Delete = File.Delete;

    public static void Invoke(string path, Action<string> op) => op(path);
}

internal static class TokenSourceReader
{
    public static readonly Func<CancellationTokenSource, CancellationToken> Token = source => source.Token;

    public static CancellationToken Invoke(CancellationTokenSource source, Func<CancellationTokenSource, CancellationToken> op) => op(source);
}

internal static partial class DateDiffer
{
    public static readonly Func<DateTime, DateTime, TimeSpan> Subtract = (first, second) => first - second;

    public static TimeSpan Invoke(DateTime first, DateTime second, Func<DateTime, DateTime, TimeSpan> op) => op(first, second);
}

internal static partial class Appender
{
    // DefaultInterpolatedStringHandler is a ref struct, which a generic delegate can't take.
    public delegate void HandlerAppend(ref DefaultInterpolatedStringHandler handler, string text);

    /// <summary>
    /// These write through the ref into the caller's handler; on a copy the appended text would be
    /// lost.
    /// </summary>
    public static readonly HandlerAppend AppendFormatted = (ref DefaultInterpolatedStringHandler handler, string text) => handler.AppendFormatted(text);
    public static readonly HandlerAppend AppendLiteral = (ref DefaultInterpolatedStringHandler handler, string text) => handler.AppendLiteral(text);

    public static void Invoke(ref DefaultInterpolatedStringHandler handler, string text, HandlerAppend op) => op(ref handler, text);
}

internal static class SeparatorReplacer
{
    /// <summary>
    /// Every trailing occurrence is removed, not just one: "a//" with '/' gives "a".
    /// </summary>
    public static readonly Func<string, char, string> TrimEnd = (text, separator) => text.TrimEnd(separator);

    public static string Invoke(string text, char separator, Func<string, char, string> op) => op(text, separator);
}

internal static class InnerExceptionReader
{
    /// <summary>
    /// Null when there is no inner exception, which is where a walk down the chain stops.
    /// </summary>
    public static readonly Func<Exception, Exception> InnerException = exception => exception.InnerException;

    public static Exception Invoke(Exception exception, Func<Exception, Exception> op) => op(exception);
}

internal static partial class HandlerExtensions
{
    public delegate string HandlerText(ref DefaultInterpolatedStringHandler handler);

    /// <summary>
    /// ToStringAndClear returns the built text and gives back the handler's buffer, so the handler
    /// must not be used afterwards.
    /// </summary>
    public static readonly HandlerText ToStringAndClear = (ref DefaultInterpolatedStringHandler handler) => handler.ToStringAndClear();

    public static string Invoke(ref DefaultInterpolatedStringHandler handler, HandlerText op) => op(ref handler);
}

internal static class MathHelper
{
    /// <summary>
    /// Max(n, 0) keeps a count from going below zero: Max(-3, 0) gives 0.
    /// </summary>
    public static readonly Func<int, int, int> Max = Math.Max;

    public static int Invoke(int first, int second, Func<int, int, int> op) => op(first, second);
}
