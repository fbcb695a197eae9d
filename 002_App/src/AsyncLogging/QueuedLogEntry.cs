using System;
using LogLevels;

#nullable enable

namespace AsyncLogging;

/// <summary>
/// A queued log entry. A parameterless construction marks the entry as a placeholder for an empty
/// line and leaves message, level and time unset; real entries come from the three-argument
/// constructor.
/// </summary>
internal class QueuedLogEntry
{
    public DateTime DateTime { get; private set; }
    public string GetMessage()
    {
        return message;
    }

    private void SetMessage(string value)
    {
        message = value;
    }

    private string message;
    public LogLevel GetLevel()
    {
        return level;
    }

    private void SetLevel(LogLevel value)
    {
        level = value;
    }

    private LogLevel level;
    public bool IsPlaceholder()
    {
        return isPlaceholder;
    }

    private void SetIsPlaceholder(bool value)
    {
        isPlaceholder = value;
    }

    private bool isPlaceholder;
    public QueuedLogEntry(DateTime dateTime, string message, LogLevel level)
    {
        DateTime = dateTime;
        SetMessage(message);
        SetLevel(level);
    }

    /// <summary>
    /// Placeholder entries have a null message and the default level, so callers should check
    /// IsPlaceholder before reading them.
    /// </summary>
    public QueuedLogEntry()
    {
        SetIsPlaceholder(true);
    }
}
