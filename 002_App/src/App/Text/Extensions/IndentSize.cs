namespace App.Text.Extensions;

internal static class IndentSize
{
    /// <summary>
    /// Each value is its indent width in spaces: StringBuilderExtensions pads by the number.
    /// </summary>
    public enum Level
    {
        None = 0,
        Normal = 4,
        Member = 8,
        Body = 12
    }
}
