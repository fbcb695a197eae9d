/*
 * Prefixes text with spaces counted as the indent level's numeric value plus extra.
 */
using System.Text;

namespace App.Text.Extensions;

internal static class StringBuilderExtensions
{
    public static void AppendIndentedLine(this StringBuilder builder, string text,
        IndentSize.Level indent, int extra = 0)
    {
        builder.Append("".PadRight((int)indent + extra, ' '));
        builder.Append(text);
    }

    /// <summary>
    /// The line ends with the builder's default terminator.
    /// </summary>
    public static void AppendLine(this StringBuilder builder, string text,
        IndentSize.Level indent, int extra = 0)
    {
        builder.AppendIndentedLine(text, indent, extra);
        builder.AppendLine();
    }
}
