using System.IO;

namespace TextTransforms
{
    class TextHelper
    {
        public static string Transform(string text)
        {
            // Only the two angle-bracket entities are decoded; "&amp;" and the rest stay as
            // written.
            return text.Replace("&lt;", "<").Replace("&gt;", ">");
        }

        public static string ExtractValue(string text)
        {
            string decoded = Transform(text);
            // Only text with the "serialize}" prefix after decoding yields a value; anything else
            // gives null.
            if (decoded.StartsWith("serialize}"))
            {
                string queryString = decoded.Substring("serialize}".Length);
                if (queryString != "")
                {
                    return queryString;
                }
                else
                {
                    // A bare prefix with nothing after it also gives null rather than an empty
                    // string.
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        public static void ProcessEntry(string text)
        {
            string decoded = Transform(text);
            if (decoded.StartsWith("serialize}"))
            {
                File.Delete(ExtractValue(text));
            }
        }

        public static void ApplyEntry(string text, string content)
        {
            string decoded = Transform(text);
            if (decoded.StartsWith("serialize}"))
            {
                // The path is the text after the prefix, for the write below as well.
                decoded = ExtractValue(text);
                File.Delete(decoded);
            }
            // The write replaces any existing file, with or without the earlier delete.
            File.WriteAllText(decoded, content);
        }
    }
}
