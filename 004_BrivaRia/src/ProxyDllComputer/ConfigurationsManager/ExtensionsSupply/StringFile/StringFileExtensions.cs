namespace ProxyDllComputer.ConfigurationsManager.ExtensionsSupply.StringFile
{
    internal static class StringFileExtensions
    {
        // Replaces every line break with a space, so one log entry always takes one line of the file.
        public static string ConvertToOneLine(this string text)
        {
            return text.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ');
        }
    }
}
