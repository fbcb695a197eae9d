/*
 * These are extension and static helpers for strings, chars and byte arrays: regex tests,
 * identifier and character filtering, case-driven word splitting and joining, substring search and
 * replace, number-to-words, random strings and keys, and wildcard or regex matching. Every regex
 * pattern, separator and error message comes from Strings.LiteralLookup.Get. Each regex is built
 * anew on every call, with nothing cached. The shared state is three static arrays: NumberToWords
 * reads the two word tables, and EscapeRegexChars reads the special-character list, so that
 * MatchesWildcard, SplitWithPattern, MatchFirstGroup and MatchGroupAt can embed caller text
 * literally. Capitalize feeds both Join methods, and RandomString feeds RandomGroupedKey.
 */
using System;
using System.Linq;

namespace TextUtilities
{
    internal static class StringExtensions
    {
        /// <summary>
        /// NumberToWords reads this at indexes 1–19 for a remainder under 20, and at 1–9 for the
        /// ones digit after a tens word.
        /// </summary>
        private static string[] UnitWords;

        /// <summary>
        /// NumberToWords reads this at i / 10 for remainders 20–99, so only indexes 2–9 are used.
        /// </summary>
        private static string[] TensWords;

        /// <summary>
        /// EscapeRegexChars walks this in order and prefixes each occurrence of each listed char
        /// across the whole string.
        /// </summary>
        private static readonly char[] RegexSpecialChars;

        /// <summary>
        /// Regex.IsMatch succeeds on a match anywhere in the input unless the looked-up pattern
        /// anchors itself; the other Matches* methods work the same way with their own patterns.
        /// </summary>
        public static bool MatchesFirstPattern(this string a)
        {
            return new System.Text.RegularExpressions.Regex(Strings.LiteralLookup.Get(1890979483 ^ 1890976737)).IsMatch(a);
        }

        public static bool MatchesSecondPattern(this string a)
        {
            return new System.Text.RegularExpressions.Regex(Strings.LiteralLookup.Get(1561376769 ^ 1561376155)).IsMatch(a);
        }

        public static bool MatchesThirdPattern(this string a)
        {
            return new System.Text.RegularExpressions.Regex(Strings.LiteralLookup.Get(542050907 ^ 542050287)).IsMatch(a);
        }

        public static bool MatchesFourthPattern(this string a)
        {
            return new System.Text.RegularExpressions.Regex(Strings.LiteralLookup.Get(1397888835 ^ 1397889685)).IsMatch(a);
        }

        /// <summary>
        /// Unlike char.IsDigit, this accepts only '0' to '9' and rejects other Unicode decimal
        /// digits.
        /// </summary>
        public static bool IsAsciiDigit(this char a)
        {
            return a >= '0' && a <= '9';
        }

        public static bool MatchesFifthPattern(this string a)
        {
            return new System.Text.RegularExpressions.Regex(Strings.LiteralLookup.Get(-408135195 ^ -408136679)).IsMatch(a);
        }

        /// <summary>
        /// When the whole string matches the looked-up pattern, it is returned unchanged. Otherwise
        /// each char is tested alone against the same pattern and either kept or replaced by '_',
        /// so the output always has the input's length.
        /// </summary>
        public static string ToSafeIdentifier(this string a)
        {
            var stringBuilder = new System.Text.StringBuilder();
            var regex = new System.Text.RegularExpressions.Regex(Strings.LiteralLookup.Get(729227151 ^ -737367726 ^ -8668249));
            if (regex.IsMatch(a))
            {
                return a;
            }

            for (var i = 0; i < a.Length; i++)
            {
                var c = a[i];
                if (regex.IsMatch(c.ToString()))
                {
                    stringBuilder.Append(c);
                }
                else
                {
                    stringBuilder.Append('_');
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Accepts bytes 32 to 127 plus LF (10) and CR (13), so a tab (9) fails. An empty array
        /// returns true because All is true on an empty sequence.
        /// </summary>
        public static bool IsTextBytes(this byte[] a)
        {
            return Enumerable.All<byte>(a, delegate(byte b)
            {
                return (b >= 32 && b <= 127) || b == 10 || b == 13;
            });
        }

        public static bool MatchesSixthPattern(this string a)
        {
            return new System.Text.RegularExpressions.Regex(Strings.LiteralLookup.Get(~-1305905738 ^ 1305904217)).IsMatch(a);
        }

        /// <summary>
        /// Both sides are lowercased with the current culture before an ordinal comparison, so a
        /// null argument throws NullReferenceException.
        /// </summary>
        public static bool EqualsIgnoreCase(this string a, string b)
        {
            return a.ToLower() == b.ToLower();
        }

        /// <summary>
        /// The search restarts one char after each hit, so overlapping hits count: "aaa" with "aa"
        /// finds index 0 and then index 1, giving 2.
        /// </summary>
        public static int CountOccurrences(this string a, string b)
        {
            var count = 0;
            var start = 0;
            while (true)
            {
                var index = a.IndexOf(b, start);
                if (index < 0)
                {
                    break;
                }

                count++;
                start = index + 1;
            }

            return count;
        }

        /// <summary>
        /// Uses only the first char of a, so a must be non-empty. Capitalize likewise needs b to be
        /// non-empty.
        /// </summary>
        public static string JoinWithCapitalizedSuffix(string a, string b)
        {
            var c = a[0];
            return c.ToString() + Strings.LiteralLookup.Get(~-1528226531 ^ 1528229014) + Capitalize(b);
        }

        /// <summary>
        /// Capitalize reads index 0, so both parts must be non-empty.
        /// </summary>
        public static string JoinCapitalized(string a, string b)
        {
            return Capitalize(a) + Strings.LiteralLookup.Get(1038973127 ^ 1038974487) + Capitalize(b);
        }

        /// <summary>
        /// Splits the trimmed text at single spaces into two or three parts. "x y z" gives b="x",
        /// c="y", d="z", and "x y" gives b="x", c=null, d="y". No space, or a third space, throws.
        /// A doubled space yields an empty middle part: "x  y" gives c="" and d="y".
        /// </summary>
        public static void ParseThreeParts(string a, out string b, out string c, out string d)
        {
            a = a.Trim();
            var num = a.IndexOf(' ');
            if (num < 0)
            {
                throw new Exception(Strings.LiteralLookup.Get(-38304063 ^ -38303555));
            }

            var num2 = a.IndexOf(' ', num + 1);
            b = a.Substring(0, num).Trim();
            // After trimming, the first char is not a space, so num is at least 1 and any second
            // space index is greater than 0.
            if (num2 > 0)
            {
                if (a.IndexOf(' ', num2 + 1) > 0)
                {
                    throw new Exception(Strings.LiteralLookup.Get(unchecked(1879910171 - -1404560700) ^ -1010498807));
                }

                c = a.Substring(num + 1, num2 - num - 1).Trim();
                d = a.Substring(num2 + 1).Trim();
                return;
            }

            c = null;
            d = a.Substring(num + 1).Trim();
        }

        /// <summary>
        /// "key=value" with "=" gives "key". A match at index 0 gives "", and no match returns the
        /// whole string.
        /// </summary>
        public static string SubstringBefore(this string a, string b)
        {
            var num = a.IndexOf(b);
            if (num > 0)
            {
                return a.Substring(0, num);
            }

            if (num == 0)
            {
                return "";
            }

            return a;
        }

        /// <summary>
        /// Keeps ASCII letters plus apostrophe, comma, hyphen, period and space. Any other char
        /// sets isDirty and is dropped, or replaced when replaceWith has a value. "Ab-c 9" gives
        /// "Ab-c " with isDirty true, or "Ab-c ?" with replaceWith '?'.
        /// </summary>
        public static string StripInvalidChars(this string a, out bool isDirty, char? replaceWith = null)
        {
            var stringBuilder = new System.Text.StringBuilder();
            isDirty = false;
            for (var i = 0; i < a.Length; i++)
            {
                var c = a[i];
                switch (c)
                {
                    case '\'':
                    case ',':
                    case '-':
                    case '.':
                    case ' ':
                        stringBuilder.Append(c);
                        continue;
                    default:
                    {
                        if (c is >= 'A' and <= 'Z')
                        {
                            stringBuilder.Append(c);
                            continue;
                        }

                        if (c is >= 'a' and <= 'z')
                        {
                            stringBuilder.Append(c);
                            continue;
                        }

                        // Kept chars leave the loop pass through continue, so only rejected chars
                        // reach the isDirty handling below the switch.
                        break;
                    }
                }

                isDirty = true;
                if (replaceWith != null)
                {
                    stringBuilder.Append(replaceWith.Value);
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Null or empty input is returned as is. One specific looked-up value is refused with an
        /// exception, and any other text has every char listed in RegexSpecialChars prefixed so it
        /// can sit literally inside a built pattern.
        /// </summary>
        private static string EscapeRegexChars(string a)
        {
            if (!string.IsNullOrEmpty(a))
            {
                if (a == Strings.LiteralLookup.Get(425453580 ^ 425454142))
                {
                    throw new Exception(Strings.LiteralLookup.Get(~-1305905738 ^ 1305909861));
                }

                var array = RegexSpecialChars;
                foreach (var c in array)
                {
                    a = a.Replace(c.ToString(), Strings.LiteralLookup.Get(1288401635 ^ 1288401105) + c.ToString());
                }
            }

            return a;
        }

        /// <summary>
        /// Inserts a looked-up separator wherever an uppercase char directly follows a lowercase
        /// one, and lowercases every char when bCase is true. "fooBar" becomes "foo", the separator
        /// and "bar". "HTTPServer" becomes "httpserver" because no capital there follows a
        /// lowercase char.
        /// </summary>
        public static string ToUnderscoredWords(this string a, bool bCase = true)
        {
            var str = "";
            var c = '_';
            for (var i = 0; i < a.Length; i++)
            {
                var c2 = a[i];
                if (i > 0 && char.IsLower(c) && char.IsUpper(c2))
                {
                    str = str + Strings.LiteralLookup.Get(896203432 << 4 ^ 1454353270);
                }

                str = str + (bCase ? char.ToLower(c2) : c2).ToString();
                c = c2;
            }

            return str;
        }

        /// <summary>
        /// Lowercases and trims underscores, then removes each underscore and raises the first
        /// letter of every segment after it. The first segment is raised only when bCase is true.
        /// "foo_bar__baz" gives "FooBarBaz", or "fooBarBaz" when bCase is false.
        /// </summary>
        public static string FromUnderscoredWords(this string a, bool bCase = true)
        {
            var stringBuilder = "";
            var num = 0;
            var isFirst = true;
            a = a.ToLower().Trim(new[] { '_' });
            while (true)
            {
                // The index is taken before the first letter is raised, which stays valid because
                // raising keeps the length.
                num = a.IndexOf('_');
                // Text that is empty after trimming has no first letter to raise.
                if (a.Length > 0 && (!isFirst || (isFirst && bCase)))
                {
                    var c = char.ToUpper(a[0]);
                    a = c.ToString() + a.Substring(1);
                }

                isFirst = false;
                if (num <= 0)
                {
                    break;
                }

                stringBuilder = stringBuilder + a.Substring(0, num);
                // Trimming the rest collapses a run of underscores, so "bar__baz" yields the
                // segment "baz" next.
                a = a.Substring(num + 1).Trim(new[] { '_' });
            }

            stringBuilder = stringBuilder + a;
            return stringBuilder;
        }

        /// <summary>
        /// A null array returns the input unchanged. Otherwise every occurrence of each listed char
        /// is removed.
        /// </summary>
        public static string RemoveChars(this string a, char[] charactersToRemove)
        {
            if (charactersToRemove != null)
            {
                foreach (var c in charactersToRemove)
                {
                    a = a.Replace(c.ToString(), "");
                }
            }

            return a;
        }

        /// <summary>
        /// The search ignores case by lowercasing a fresh copy of the text on each pass, while the
        /// replacement is inserted as given. "Cat cat" with "CAT" and "dog" finds index 0, then
        /// index 4, and gives "dog dog".
        /// </summary>
        public static string ReplaceAll(this string a, string strFind, string strReplace)
        {
            if (string.IsNullOrEmpty(a))
            {
                throw new Exception(Strings.LiteralLookup.Get(1529425399 >> 1 ^ 764708449));
            }

            var num = 0;
            strFind = strFind.ToLower();
            while (true)
            {
                num = a.ToLower().IndexOf(strFind, num);
                if (num < 0)
                {
                    break;
                }

                a = a.Substring(0, num) + strReplace + a.Substring(num + strFind.Length);
                // The next search starts after the inserted text, so a replacement that contains
                // the find text is not matched again. A null strReplace is concatenated as empty
                // and advances by 0.
                num += strFind.Length == 0 ? 1 : (strReplace == null ? 0 : strReplace.Length);
                // Ending the loop at the end of the text keeps the next IndexOf from getting a
                // start beyond the length.
                if (num >= a.Length)
                {
                    break;
                }
            }

            return a;
        }

        public static string ReplaceFirst(this string a, string strFind, string strReplace, bool bCase = false)
        {
            // Here bCase true lowercases both sides so the match ignores case, while the default
            // false matches exactly. Only the first occurrence is replaced.
            var num = (bCase ? a.ToLower() : a).IndexOf(bCase ? strFind.ToLower() : strFind);
            if (num < 0)
            {
                return a;
            }

            return a.Substring(0, num) + strReplace + a.Substring(num + strFind.Length);
        }

        /// <summary>
        /// Chars 33 to 127 are kept. Every other char, space included, is written as its decimal
        /// code with no delimiter, so "a b" becomes "a32b".
        /// </summary>
        public static string EscapeNonPrintable(this string a)
        {
            var stringBuilder = new System.Text.StringBuilder();
            for (var i = 0; i < a.Length; i++)
            {
                var c = a[i];
                int c2 = c;
                if (c2 >= 33 && c2 < 128)
                {
                    stringBuilder.Append(c);
                }
                else
                {
                    stringBuilder.Append(c2.ToString());
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// "hELLO" becomes "Hello". An empty string throws on a[0], and the case mapping uses the
        /// current culture.
        /// </summary>
        public static string Capitalize(this string a)
        {
            var c = a[0];
            return c.ToString().ToUpper() + a.Substring(1).ToLower();
        }

        /// <summary>
        /// Splits the number recursively into millions, thousands, hundreds and a remainder, each
        /// group's count being spelled by a recursive call and then followed by a looked-up word.
        /// For 1234 this spells 1 with the thousand word, then 2 with the hundred word, then a
        /// joiner, TensWords[3], a joiner and UnitWords[4]. int.MinValue makes Math.Abs throw
        /// OverflowException.
        /// </summary>
        public static string NumberToWords(int i)
        {
            if (i == 0)
            {
                return Strings.LiteralLookup.Get(1533463034 ^ -189791038 ^ -1344873008);
            }

            if (i < 0)
            {
                return Strings.LiteralLookup.Get(18066045 ^ 18070153) + NumberToWords(Math.Abs(i));
            }

            var text = "";
            // The millions count can reach 2147 for large ints, so that recursive call itself
            // splits into thousands.
            if (i / 1000000 > 0)
            {
                text = text + NumberToWords(i / 1000000) + Strings.LiteralLookup.Get(7895301 ^ 7890945);
                i %= 1000000;
            }

            if (i / 1000 > 0)
            {
                text = text + NumberToWords(i / 1000) + Strings.LiteralLookup.Get(1243489509 >> 1 ^ 621740904);
                i %= 1000;
            }

            if (i / 100 > 0)
            {
                text = text + NumberToWords(i / 100) + Strings.LiteralLookup.Get(1300662448 ^ 1300666754);
                i %= 100;
            }

            // The joiner is added only when an earlier group already produced text, so 34 alone
            // starts directly with TensWords[3].
            if (i > 0)
            {
                if (text != "")
                {
                    text = text + Strings.LiteralLookup.Get(751830122 >> 2 ^ 187961426);
                }

                if (i < 20)
                {
                    text = text + UnitWords[i];
                }
                else
                {
                    text = text + TensWords[i / 10];
                    if (i % 10 > 0)
                    {
                        text = text + Strings.LiteralLookup.Get(-1652063744 << 6 ^ 1642107220) + UnitWords[i % 10];
                    }
                }
            }

            return text;
        }

        /// <summary>
        /// Each range is widened to an int pair for RandomHelpers.RandomGenerator, and each Next()
        /// result is cast to char. Draws found in excludingChars are discarded without counting.
        /// With no ranges given, '!' to '~' is used.
        /// </summary>
        public static string RandomString(int size, string excludingChars = "\",\\<>", params (char min, char max)[] charcterRanges)
        {
            if (charcterRanges.Length == 0)
            {
                charcterRanges = new[] { ('!', '~') };
            }

            var list = new System.Collections.Generic.List<(int min, int max)>();
            foreach (var (c, c2) in charcterRanges)
            {
                list.Add((c, c2));
            }

            var stringBuilder = new System.Text.StringBuilder();
            var randomByCharacterRange = new RandomHelpers.RandomGenerator(list.ToArray());
            var num = 0;
            do
            {
                var c3 = (char)randomByCharacterRange.Next();
                if (excludingChars == null || excludingChars.IndexOf(c3) < 0)
                {
                    stringBuilder.Append(c3);
                    num++;
                }
            }
            while (num < size);

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Draws from A–Z and 2–9, minus a looked-up exclusion set, then writes groups of four
        /// joined by sparator. Size 12 gives three groups and two separators, 14 chars in all, and
        /// size 0 gives "".
        /// </summary>
        public static string RandomGroupedKey(int size, char sparator)
        {
            if (size % 4 != 0)
            {
                throw new Exception(Strings.LiteralLookup.Get(1110544774 >> 1 ^ 555276697));
            }

            var text = RandomString(size, Strings.LiteralLookup.Get(1243489509 >> 1 ^ 621741034), ('A', 'Z'), ('2', '9'));
            var stringBuilder = new System.Text.StringBuilder();
            for (var i = 0; i < size - 1; i += 4)
            {
                if (i > 0)
                {
                    stringBuilder.Append(sparator);
                }

                stringBuilder.Append(text.Substring(i, 4));
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Case folding and exact equality are tried first. Otherwise a regex is built from
        /// looked-up fragments around the escaped fileNameToSkipRegexReplace and the pattern. The
        /// pattern is not escaped, so its regex syntax stays active, and a null skip name
        /// concatenates as empty.
        /// </summary>
        public static bool MatchesWildcard(this string source, string pattern, bool matchCase, string fileNameToSkipRegexReplace = null)
        {
            if (!matchCase)
            {
                source = source.ToLower();
                pattern = pattern.ToLower();
            }

            if (source == pattern)
            {
                return true;
            }

            if (!string.IsNullOrEmpty(fileNameToSkipRegexReplace))
            {
                fileNameToSkipRegexReplace = EscapeRegexChars(fileNameToSkipRegexReplace);
            }

            var text = string.Concat(new[]
            {
                Strings.LiteralLookup.Get(unchecked(-760092192 - 2119101723) ^ 1415769445),
                fileNameToSkipRegexReplace,
                Strings.LiteralLookup.Get(1196949656 ^ 1196953948),
                pattern,
                Strings.LiteralLookup.Get(-(-575136022) ^ 575140056),
                fileNameToSkipRegexReplace,
                Strings.LiteralLookup.Get(~-1343858527 ^ 1343862450)
            });
            return new System.Text.RegularExpressions.Regex(text).IsMatch(source);
        }

        /// <summary>
        /// A null b passes through EscapeRegexChars as null and concatenates as empty.
        /// </summary>
        public static string[] SplitWithPattern(this string a, string b = null)
        {
            var array = new System.Text.RegularExpressions.Regex(Strings.LiteralLookup.Get(unchecked(1026991088 + 1563622628) ^ -1704349400) + EscapeRegexChars(b) + Strings.LiteralLookup.Get(1243489509 >> 1 ^ 621740138)).Split(a);
            // Regex.Split yields a leading empty element when a match starts at index 0, and that
            // element is dropped here.
            if (array.Length > 1 && string.IsNullOrEmpty(array[0]))
            {
                var array2 = new string[array.Length - 1];
                Array.Copy(array, 1, array2, 0, array.Length - 1);
                return array2;
            }

            return array;
        }

        /// <summary>
        /// Returns the whole matched text rather than a capture group, or null when nothing
        /// matches.
        /// </summary>
        public static string MatchFirstGroup(this string a, string b = null)
        {
            var match = new System.Text.RegularExpressions.Regex(Strings.LiteralLookup.Get(1890979483 ^ 1890983099) + EscapeRegexChars(b) + Strings.LiteralLookup.Get(1243489509 >> 1 ^ 621740138)).Match(a);
            if (match.Success)
            {
                return match.Value;
            }

            return null;
        }

        /// <summary>
        /// Works like MatchFirstGroup with other looked-up fragments, and also reports the match
        /// start through position, or -1 with null when nothing matches.
        /// </summary>
        public static string MatchGroupAt(this string a, ref int position, string b = null)
        {
            var match = new System.Text.RegularExpressions.Regex(Strings.LiteralLookup.Get(1032400521 >> 3 ^ 129054705) + EscapeRegexChars(b) + Strings.LiteralLookup.Get(~-1707277612 ^ 1707274035)).Match(a);
            if (match.Success)
            {
                position = match.Index;
                return match.Value;
            }

            position = -1;
            return null;
        }

        /// <summary>
        /// Replaces only occurrences with no IsWordChar char directly before or after them. "cat
        /// catalog cat" with "cat" and "dog" gives "dog catalog dog", because "catalog" is followed
        /// by 'a'.
        /// </summary>
        public static string ReplaceWholeWord(this string a, string strFind, string strReplace)
        {
            var num = a.IndexOf(strFind);
            while (num != -1)
            {
                if ((num == 0 || !IsWordChar(a[num - 1])) && ((num + strFind.Length == a.Length) || (!IsWordChar(a[num + strFind.Length]))))
                {
                    a = a.Substring(0, num) + strReplace + a.Substring(num + strFind.Length);
                    // The search goes on past the inserted text, so a replacement that holds the
                    // word is not replaced again.
                    num += (strReplace == null ? 0 : strReplace.Length) - 1;
                }

                // Stops once the next start would pass the end of the text, where IndexOf would
                // throw.
                num = num + 1 <= a.Length ? a.IndexOf(strFind, num + 1) : -1;
            }

            return a;
        }

        /// <summary>
        /// Letters and digits are tested in the Unicode sense, so accented letters also count as
        /// word chars.
        /// </summary>
        internal static bool IsWordChar(char a)
        {
            return char.IsLetterOrDigit(a) || a == '_';
        }
    }
}
