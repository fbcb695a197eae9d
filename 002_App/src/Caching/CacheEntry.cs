using System;
using LogLevels;

#nullable enable

namespace Caching;

/// <summary>
/// A parameterless construction marks the entry as a placeholder and leaves key, policy and time
/// unset; real entries come from the three-argument constructor.
/// </summary>
internal class CacheEntry
{
    public DateTime DateTime { get; private set; }
    public string GetKey()
    {
        return key;
    }

    private void SetKey(string value)
    {
        key = value;
    }

    private string key;
    public LogLevel GetPolicy()
    {
        return policy;
    }

    private void SetPolicy(LogLevel value)
    {
        policy = value;
    }

    private LogLevel policy;
    public bool IsPlaceholder()
    {
        return isPlaceholder;
    }

    private void SetIsPlaceholder(bool value)
    {
        isPlaceholder = value;
    }

    private bool isPlaceholder;
    public CacheEntry(DateTime dateTime, string key, LogLevel policy)
    {
        DateTime = dateTime;
        SetKey(key);
        SetPolicy(policy);
    }

    /// <summary>
    /// Placeholder entries have null key and policy, so callers should check IsPlaceholder before
    /// reading them.
    /// </summary>
    public CacheEntry()
    {
        SetIsPlaceholder(true);
    }
}
