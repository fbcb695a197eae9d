/*
 * Extension and static helpers for strings: regex checks, character filtering and replacement,
 * case conversion, parsing a space-separated triple, spelling integers as words, and making random
 * strings. Each pattern check builds a Regex from a string-table entry and returns its IsMatch
 * result. Most methods stand alone. The shared state is three static arrays: NumberToWords reads
 * UnitsWords and TensWords, and EscapeRegexChars reads RegexSpecialChars. MatchesPattern,
 * SplitByPattern, FirstMatch and FirstMatchFrom all route their separator through EscapeRegexChars
 * before placing it between string-table regex fragments. RandomGroupedCode builds on
 * RandomString, and both joining helpers build on Capitalize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Utilities.Text
{
	internal static class StringExtensions
	{
		/// <summary>
		/// A new Regex is built from a stored pattern on every call, and the answer is whatever
		/// IsMatch gives for it. The same holds for the other Is* checks that take a string.
		/// </summary>
		public static bool IsDecimalNumber(this string text)
		{
			return new Regex(StringTable.ConstantsReader.GetString(1492900165 ^ 1492899057)).IsMatch(text);
		}

		public static bool IsIpAddress(this string text)
		{
			return new Regex(StringTable.ConstantsReader.GetString(266289785 ^ 266293165)).IsMatch(text);
		}

		/// <summary>
		/// NumberToWords indexes this array directly by values 0 to 19 and by ones digits 1 to 9,
		/// so it must hold at least 20 entries.
		/// </summary>
		private static string[] UnitsWords;

		/// <summary>
		/// NumberToWords indexes this array by the tens digit of values 20 to 99, that is 2 to 9,
		/// so it needs at least 10 entries.
		/// </summary>
		private static string[] TensWords;

		/// <summary>
		/// EscapeRegexChars prefixes each of these characters, wherever it occurs in a separator,
		/// with a string-table string.
		/// </summary>
		private static readonly char[] RegexSpecialChars;

		public static bool IsHexString(this string text)
		{
			return new Regex(StringTable.ConstantsReader.GetString(1994353759 ^ 1994351025)).IsMatch(text);
		}

		public static bool IsPhoneNumber(this string text)
		{
			return new Regex(StringTable.ConstantsReader.GetString(unchecked(-(591780620)) ^ -591779100)).IsMatch(text);
		}

		/// <summary>
		/// Only '0' to '9' count, so other Unicode digits that char.IsDigit accepts give false
		/// here.
		/// </summary>
		public static bool IsAsciiDigit(this char value)
		{
			return value >= '0' && value <= '9';
		}

		public static bool IsGuid(this string text)
		{
			return new Regex(StringTable.ConstantsReader.GetString(unchecked(-1271524900 - 525032543) ^ -1796555957)).IsMatch(text);
		}

		/// <summary>
		/// The regex first tests the whole text and returns it unchanged on a match. Otherwise it
		/// tests each character alone, and any character that fails becomes '_'. Either way the
		/// result has the input's length.
		/// </summary>
		public static string ToSafeIdentifier(this string text)
		{
			StringBuilder stringBuilder = new StringBuilder();
			Regex regex = new Regex(StringTable.ConstantsReader.GetString(1654220504 ^ 1654221676));
			if (regex.IsMatch(text))
			{
				return text;
			}
			string str = text;
			for (int i = 0; i < str.Length; i++)
			{
				char ch = str[i];
				if (regex.IsMatch(ch.ToString()))
				{
					stringBuilder.Append(ch);
				}
				else
				{
					stringBuilder.Append('_');
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Bytes 32 to 127 pass, as do LF (10) and CR (13). Tab (9) fails. An empty array gives
		/// true, because All holds over no elements.
		/// </summary>
		public static bool IsPrintableBytes(this byte[] bytes)
		{
			return bytes.All((byte b) => b >= 32 && b <= 127 || b == 10 || b == 13);
		}

		public static bool IsAlphaOnly(this string text)
		{
			return new Regex(StringTable.ConstantsReader.GetString(705436216 ^ 705434738)).IsMatch(text);
		}

		/// <summary>
		/// Both sides are lowered with the current culture before comparing. A null on either side
		/// throws NullReferenceException.
		/// </summary>
		public static bool EqualsIgnoreCase(this string first, string second)
		{
			return first.ToLower().Equals(second.ToLower());
		}

		/// <summary>
		/// Each search restarts one past the last match start, so overlapping matches count: "aaa"
		/// with "aa" matches at 0 and 1, giving 2.
		/// </summary>
		public static int CountOccurrences(this string text, string value)
		{
			int count = 0;
			int start = 0;
			while (true)
			{
				int index = text.IndexOf(value, start);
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
		/// Takes only the first character of first, then a string-table separator, then second
		/// capitalized. Both inputs must be non-empty, since each one's index 0 is read.
		/// </summary>
		public static string JoinCapitalizedFirst(string first, string second)
		{
			char c = first[0];
			return c.ToString() + StringTable.ConstantsReader.GetString(unchecked(-385279359 + 383199829) ^ -2078088) + second.Capitalize();
		}

		public static string ConcatCapitalized(string first, string second)
		{
			return first.Capitalize() + StringTable.ConstantsReader.GetString(unchecked(-471888722 - -167933213) ^ -303954239) + second.Capitalize();
		}

		/// <summary>
		/// The input is trimmed and split at spaces into two or three parts. No space throws, and a
		/// third space throws. "a b c" gives "a", "b", "c". "a b" gives "a", null, "b". "a  b"
		/// gives "a", "", "b", because the second space sits right after the first.
		/// </summary>
		public static void ParseTriple(string input, out string first, out string second, out string third)
		{
			input = input.Trim();
			int num = input.IndexOf(' ');
			if (num < 0)
			{
				throw new Exception(StringTable.ConstantsReader.GetString(-447231288 ^ -447232898));
			}
			int num2 = input.IndexOf(' ', num + 1);
			first = input.Substring(0, num).Trim();
			if (num2 > 0)
			{
				if (input.IndexOf(' ', num2 + 1) > 0)
				{
					throw new Exception(StringTable.ConstantsReader.GetString(-296704058 ^ -296703906));
				}
				second = input.Substring(num + 1, num2 - num - 1).Trim();
				third = input.Substring(num2 + 1).Trim();
				return;
			}
			else
			{
				second = null;
				third = input.Substring(num + 1).Trim();
			}
		}

		/// <summary>
		/// Returns the text before the first occurrence of value, or "" when it starts the text, or
		/// the whole text when it is absent. For example, "key=value" with "=" gives "key".
		/// </summary>
		public static string SubstringBefore(this string text, string value)
		{
			int num = text.IndexOf(value);
			string result;
			if (num > 0)
			{
				result = text.Substring(0, num);
			}
			else if (num == 0)
			{
				result = "";
			}
			else
			{
				result = text;
			}
			return result;
		}

		/// <summary>
		/// Letters A to Z and a to z, space, '-', '.', apostrophe and comma are kept. Any other
		/// character sets the flag and is dropped, or swapped for replacement when one is given.
		/// For example, "O'Neil #2" with '?' gives "O'Neil ??" and the flag is true.
		/// </summary>
		public static string RemoveInvalidCharacters(this string text, out bool hasInvalidCharacters, char? replacement = default)
		{
			StringBuilder stringBuilder = new StringBuilder();
			hasInvalidCharacters = false;
			string str = text;
			for (int i = 0; i < str.Length; i++)
			{
				char ch = str[i];
				switch (ch)
				{
					// Apostrophe and comma leave the switch and go straight to the append below.
					case '\'':
					case ',':
						break;
					default:
						if (ch != '-' && ch != '.' && ch != ' ' && (ch < 'A' || ch > 'Z') && (ch < 'a' || ch > 'z'))
						{
							hasInvalidCharacters = true;
							if (replacement != null)
							{
								stringBuilder.Append(replacement.Value);
							}
							continue;
						}
						break;
				}
				stringBuilder.Append(ch);
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Null or empty input comes back as is. One stored value is rejected by throwing.
		/// </summary>
		private static string EscapeRegexChars(string pattern)
		{
			if (!string.IsNullOrEmpty(pattern))
			{
				if (string.Equals(pattern, StringTable.ConstantsReader.GetString(676664323 ^ 676664943)))
				{
					throw new Exception(StringTable.ConstantsReader.GetString(-447231288 ^ -447227218));
				}
				foreach (char c in StringExtensions.RegexSpecialChars)
				{
					pattern = pattern.Replace(c.ToString(), StringTable.ConstantsReader.GetString(165029599 ^ 165029043) + c.ToString());
				}
			}
			return pattern;
		}

		/// <summary>
		/// A string-table separator goes between a lowercase character and a following uppercase
		/// one. c holds the original character, so the check uses the input's case even when the
		/// output is lowered. For example, "myHTTPValue" gives "my", the separator, then
		/// "httpvalue": only the y-to-H step qualifies.
		/// </summary>
		public static string ToSnakeCase(this string text, bool lowerCase = true)
		{
			string str = "";
			char c = '_';
			for (int i = 0; i < text.Length; i++)
			{
				char c2 = text[i];
				if (i > 0 && char.IsLower(c) && char.IsUpper(c2))
				{
					str += StringTable.ConstantsReader.GetString(unchecked(-1271524900 - 525032543) ^ -1796556979);
				}
				str += (lowerCase ? char.ToLower(c2) : c2).ToString();
				c = c2;
			}
			return str;
		}

		public static string ToCamelCase(this string text, bool capitalizeFirst = true)
		{
			string str = "";
			bool flag = true;
			// Leading and trailing underscores are dropped first; text that is empty after
			// trimming has no first letter to raise.
			text = text.ToLower().Trim(new char[]
			{
				'_'
			});
			int num;
			for (; ; )
			{
				// The index is taken before the first character is raised. Raising keeps the
				// length, so the index still points at the same underscore.
				num = text.IndexOf('_');
				if (text.Length > 0 && (!flag || flag && capitalizeFirst))
				{
					char c = char.ToUpper(text[0]);
					text = c.ToString() + text.Substring(1);
				}
				flag = false;
				if (num <= 0)
				{
					break;
				}
				str += text.Substring(0, num);
				// Trimming drops a run of underscores, so "a__b" splits into "a" and "b" just as
				// "a_b" does. "my_field_name" gives "MyFieldName", or "myFieldName" when
				// capitalizeFirst is false.
				text = text.Substring(num + 1).Trim(new char[]
				{
					'_'
				});
			}
			str += text;
			return str;
		}

		/// <summary>
		/// A null chars array leaves the text unchanged.
		/// </summary>
		public static string RemoveChars(this string text, char[] chars)
		{
			if (chars != null)
			{
				foreach (char c in chars)
				{
					text = text.Replace(c.ToString(), "");
				}
			}
			return text;
		}

		/// <summary>
		/// Matching ignores case: each pass searches a lowered copy, then splices the replacement
		/// into the real text. The next search starts past the inserted text, so it is not scanned
		/// again. For example, "Cat cat" with "CAT" and "dog" gives "dog dog": matches at 0 and
		/// then at 4. A null replacement adds nothing.
		/// </summary>
		public static string ReplaceAll(this string text, string search, string replacement)
		{
			if (string.IsNullOrEmpty(text))
			{
				throw new Exception(StringTable.ConstantsReader.GetString(669492213 << 2 ^ -1616994560));
			}
			int num = 0;
			search = search.ToLower();
			do
			{
				num = text.ToLower().IndexOf(search, num);
				if (num < 0)
				{
					break;
				}
				text = text.Substring(0, num) + replacement + text.Substring(num + search.Length);
				num += search.Length == 0 ? 1 : (replacement == null ? 0 : replacement.Length);
			}
			while (num < text.Length);
			return text;
		}

		public static string ReplaceFirst(this string text, string search, string replacement, bool ignoreCase = false)
		{
			// Only the first occurrence is replaced. With ignoreCase, both strings are lowered
			// just to find the index, and the original text is the one spliced.
			int num = (ignoreCase ? text.ToLower() : text).IndexOf(ignoreCase ? search.ToLower() : search);
			string result;
			if (num < 0)
			{
				result = text;
			}
			else
			{
				result = text.Substring(0, num) + replacement + text.Substring(num + search.Length);
			}
			return result;
		}

		public static string EscapeNonPrintable(this string text)
		{
			StringBuilder stringBuilder = new StringBuilder();
			int num;
			foreach (char ch in text)
			{
				num = ch;
				// Characters 33 to 127 are kept. Everything else, space included, is written as
				// its decimal code, so "a b" becomes "a32b".
				if (num >= 33 && num < 128)
				{
					stringBuilder.Append(ch);
				}
				else
				{
					stringBuilder.Append(num.ToString());
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// The first character is raised and the rest lowered, so "hELLO" gives "Hello". Empty text
		/// throws on text[0].
		/// </summary>
		public static string Capitalize(this string text)
		{
			char c = text[0];
			return c.ToString().ToUpper() + text.Substring(1).ToLower();
		}

		/// <summary>
		/// Works recursively. Millions, thousands and hundreds are each spelled by a call on the
		/// quotient plus a string-table suffix. The part below 100 then comes from the word arrays.
		/// For 1234: words(1) and the thousand suffix, then words(2) and the hundred suffix, then a
		/// joining string, because text is non-empty, then TensWords[3], a separator and
		/// UnitsWords[4]. Math.Abs on int.MinValue throws OverflowException.
		/// </summary>
		public static string NumberToWords(int number)
		{
			if (number == 0)
			{
				return StringTable.ConstantsReader.GetString(unchecked(663447644 + -1611216007) ^ -947772681);
			}
			if (number < 0)
			{
				return StringTable.ConstantsReader.GetString(-2097865687 ^ -2097869561) + StringExtensions.NumberToWords(Math.Abs(number));
			}
			string text = "";
			if (number / 1000000 > 0)
			{
				text += StringExtensions.NumberToWords(number / 1000000) + StringTable.ConstantsReader.GetString(-921085237 >> 5 ^ -28779544);
				number %= 1000000;
			}
			if (number / 1000 > 0)
			{
				text += StringExtensions.NumberToWords(number / 1000) + StringTable.ConstantsReader.GetString(-598272026 ^ -598276430);
				number %= 1000;
			}
			if (number / 100 > 0)
			{
				text += StringExtensions.NumberToWords(number / 100) + StringTable.ConstantsReader.GetString(~-356922479 ^ 356918530);
				number %= 100;
			}
			if (number > 0)
			{
				if (text != "")
				{
					text += StringTable.ConstantsReader.GetString(-1059103058 ^ -716650749 ^ 362252335);
				}
				if (number < 20)
				{
					text += StringExtensions.UnitsWords[number];
				}
				else
				{
					text += StringExtensions.TensWords[number / 10];
					if (number % 10 > 0)
					{
						text += StringTable.ConstantsReader.GetString(213229107 ^ 213225405) + StringExtensions.UnitsWords[number % 10];
					}
				}
			}
			return text;
		}

		public static string RandomString(int length, string excludedChars = "\",\\<>", params ValueTuple<char, char>[] charcterRanges)
		{
			// With no ranges given, characters come from '!' through '~'.
			if (charcterRanges.Length == 0)
			{
				charcterRanges = new ValueTuple<char, char>[]
				{
					new ValueTuple<char, char>('!', '~')
				};
			}
			List<ValueTuple<int, int>> list = new List<ValueTuple<int, int>>();
			foreach (ValueTuple<char, char> valueTuple in charcterRanges)
			{
				list.Add(new ValueTuple<int, int>(valueTuple.Item1, valueTuple.Item2));
			}
			StringBuilder stringBuilder = new StringBuilder();
			RandomHelpers.RandomGenerator generator = new RandomHelpers.RandomGenerator(list.ToArray());
			int num = 0;
			do
			{
				// Each value from the generator is cast to char. Draws that fall in excludedChars
				// are thrown away and do not count toward length.
				char ch = (char)generator.Next();
				if (excludedChars == null || excludedChars.IndexOf(ch) < 0)
				{
					stringBuilder.Append(ch);
					num++;
				}
			}
			while (num < length);
			return stringBuilder.ToString();
		}

		public static string RandomGroupedCode(int length, char separator)
		{
			// The code is cut into blocks of four, so length must be a multiple of 4. For example,
			// 8 with '-' gives a shape like "ABCD-EFGH".
			if (length % 4 != 0)
			{
				throw new Exception(StringTable.ConstantsReader.GetString(unchecked(361968213 - 191817234) ^ 170155479));
			}
			// Characters come only from A to Z and 2 to 9, minus a string-table exclusion set.
			string text = StringExtensions.RandomString(length, StringTable.ConstantsReader.GetString(unchecked(663447644 + -1611216007) ^ -947772921), new ValueTuple<char, char>[]
			{
				new ValueTuple<char, char>('A', 'Z'),
				new ValueTuple<char, char>('2', '9')
			});
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < length - 1; i += 4)
			{
				if (i > 0)
				{
					stringBuilder.Append(separator);
				}
				stringBuilder.Append(text.Substring(i, 4));
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// An exact string match returns true before any regex is built. Otherwise the pattern is
		/// placed unescaped, so its own regex syntax applies, between fragments and the escaped
		/// separator. string.Concat treats a null separator as empty.
		/// </summary>
		public static bool MatchesPattern(this string text, string pattern, bool caseSensitive, string separator = null)
		{
			if (!caseSensitive)
			{
				text = text.ToLower();
				pattern = pattern.ToLower();
			}
			if (text == pattern)
			{
				return true;
			}
			if (!string.IsNullOrEmpty(separator))
			{
				separator = StringExtensions.EscapeRegexChars(separator);
			}
			return new Regex(string.Concat(new string[]
			{
				StringTable.ConstantsReader.GetString(unchecked(-(1774052184)) ^ -1774056078),
				separator,
				StringTable.ConstantsReader.GetString(1556834892 ^ -1269933986 ^ -393927700),
				pattern,
				StringTable.ConstantsReader.GetString(449196514 ^ 449192938),
				separator,
				StringTable.ConstantsReader.GetString(-422445940 >> 2 ^ -105616123)
			})).IsMatch(text);
		}

		public static string[] SplitByPattern(this string text, string separator = null)
		{
			string[] array = new Regex(StringTable.ConstantsReader.GetString(~2034231186 ^ -2034234789) + StringExtensions.EscapeRegexChars(separator) + StringTable.ConstantsReader.GetString(569854819 ^ 569858353)).Split(text);
			string[] result;
			// Regex.Split returns "" first when the text opens with a match. That leading empty
			// element is dropped, unless it is the only element.
			if (array.Length > 1 && string.IsNullOrEmpty(array[0]))
			{
				string[] array2 = new string[array.Length - 1];
				Array.Copy(array, 1, array2, 0, array.Length - 1);
				result = array2;
			}
			else
			{
				result = array;
			}
			return result;
		}

		/// <summary>
		/// Returns the first match's value, or null when nothing matches.
		/// </summary>
		public static string FirstMatch(this string text, string separator = null)
		{
			Match match = new Regex(StringTable.ConstantsReader.GetString(-323543745 ^ -323547291) + StringExtensions.EscapeRegexChars(separator) + StringTable.ConstantsReader.GetString(785599461 ^ 785602999)).Match(text);
			string result;
			if (match.Success)
			{
				result = match.Value;
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// matchLength gets the match length, or -1 on no match. Because it is ref, callers must
		/// assign it before calling.
		/// </summary>
		public static string FirstMatchFrom(this string text, ref int matchLength, string separator = null)
		{
			Match match = new Regex(StringTable.ConstantsReader.GetString(2012906243 ^ 2012909913) + StringExtensions.EscapeRegexChars(separator) + StringTable.ConstantsReader.GetString(2012906243 ^ 2012909905)).Match(text);
			string result;
			if (match.Success)
			{
				matchLength = match.Length;
				result = match.Value;
			}
			else
			{
				matchLength = -1;
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Case-sensitive. A match counts only when neither neighbour is a word character. "cat
		/// catalog cat" with "cat" and "dog" gives "dog catalog dog", since the match in "catalog"
		/// is followed by 'a'.
		/// </summary>
		public static string ReplaceWholeWord(this string text, string word, string replacement)
		{
			int num = text.IndexOf(word);
			while (num != -1)
			{
				if ((num == 0 || !StringExtensions.IsWordChar(text[num - 1])) && (num + word.Length == text.Length || !StringExtensions.IsWordChar(text[num + word.Length])))
				{
					text = text.Substring(0, num) + replacement + text.Substring(num + word.Length);
					// The search goes on past the inserted replacement, so a replacement that holds
					// the word is not matched again.
					num += string.IsNullOrEmpty(replacement) ? 0 : replacement.Length - 1;
				}
				// Searching restarts one past the match start or the replacement's last char; the
				// bound check keeps IndexOf from being given a start beyond the text.
				num = num + 1 <= text.Length ? text.IndexOf(word, num + 1) : -1;
			}
			return text;
		}

		/// <summary>
		/// Letters and digits of any script count, plus '_'.
		/// </summary>
		internal static bool IsWordChar(char ch)
		{
			return char.IsLetterOrDigit(ch) || ch == '_';
		}
	}
}
