using System;

namespace LocalizedText {
    // Helper of StringTable.DecodeText: each pass replaces one text by another.
    static internal class StringBuilderHelper {
        public static readonly Func<string, string, string, string> Default = (text, oldValue, newValue) => text.Replace(oldValue, newValue);
        public static string Invoke(string text, string oldValue, string newValue, Func<string, string, string, string> op) => op(text, oldValue, newValue);
    }
}
