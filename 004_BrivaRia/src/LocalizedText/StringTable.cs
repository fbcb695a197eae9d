/*
 * Holds three text values, which are filled once from the global string table. It also provides a
 * helper that rewrites a string through seven substring replacements applied in a fixed order.
 */
namespace LocalizedText {
    static internal class StringTable {
        public static string PrimaryText;
        public static string SecondaryText;
        public static string TertiaryText;
        /// <summary>
        /// Each Replace runs on the previous result, so text produced by an earlier replacement can
        /// be matched by a later one, and the order matters. A null argument throws at the first
        /// Replace.
        /// </summary>
        public static string DecodeText(string text) {
            return text.Replace(global::StringTable.ConstantsReader.GetString(1201111005 ^ 1201108955), global::StringTable.ConstantsReader.GetString(-243680769 << 2 ^ -974724874)).Replace(global::StringTable.ConstantsReader.GetString(1994353759 ^ 1994350655), global::StringTable.ConstantsReader.GetString(-1261341734 ^ 1318812902 ^ -95811530)).Replace(global::StringTable.ConstantsReader.GetString(~1441909181 ^ -1441908180), global::StringTable.ConstantsReader.GetString(-422445940 >> 2 ^ -105613271)).Replace(global::StringTable.ConstantsReader.GetString(-1390430667 ^ -1390444133), global::StringTable.ConstantsReader.GetString(1165140353 >> 3 ^ 145642298)).Replace(global::StringTable.ConstantsReader.GetString(745800344 - 635614765 ^ 110197725), global::StringTable.ConstantsReader.GetString(-1254214228 ^ -1254227352)).Replace(global::StringTable.ConstantsReader.GetString(1654220504 ^ 1654214920), global::StringTable.ConstantsReader.GetString(unchecked(631811254 + 2034492993) ^ -1628658381)).Replace(global::StringTable.ConstantsReader.GetString(-953479758 << 4 ^ 1924197628), global::StringTable.ConstantsReader.GetString(-896946201 + 442092579 ^ -454855668));
        }
        /// <summary>
        /// This runs before the first access to any static member, so the three fields are set
        /// before anything reads them. The fields are public and not readonly, so callers can still
        /// overwrite them later.
        /// </summary>
        static StringTable() {
            PrimaryText = global::StringTable.ConstantsReader.GetString(705436216 ^ 705441246);
            SecondaryText = global::StringTable.ConstantsReader.GetString(1681681425 ^ 1681665597);
            TertiaryText = global::StringTable.ConstantsReader.GetString(~1624787795 ^ -1624771882);
        }
    }
}
