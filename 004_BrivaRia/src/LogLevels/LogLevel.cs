namespace LogLevels
{
    /// <summary>
    /// A lower value is more severe: writers drop every entry whose level is above their minimum.
    /// </summary>
    internal enum LogLevel
    {
        Error,
        Warning,
        Message,
        Verbose
    }
}
