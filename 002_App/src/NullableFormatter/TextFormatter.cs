using System;

namespace NullableFormatter;

internal static class TextFormatter
{
    /// <summary>
    /// The forwarded-call text of a stub method: a wrapped (async) stub awaits the call.
    /// </summary>
    public static string AwaitIfWrapped(string callText, bool isWrapped) => isWrapped ? "await " + callText : callText;

    /// <summary>
    /// The identifier's own text when there is one, otherwise the text the caller gave.
    /// </summary>
    public static string Format(Guid? guid, string guidText) => guid.HasValue ? guid.Value.ToString() : guidText;
}
