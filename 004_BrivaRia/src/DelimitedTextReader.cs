/*
 * Splits text into fields one at a time, consuming it from the front: each ReadNext cuts the next
 * field at the delimiter and keeps the rest in remaining until nothing is left. When a quote
 * character is set, a field that starts with it runs to the closing quote, and a doubled quote
 * does not close the field. If the text ends before the closing quote, the line source is asked
 * for more text, which is joined on with a separator taken from the string table. ReadAll repeats
 * ReadNext until it returns null.
 */
using System;
using System.Collections.Generic;

internal partial class DelimitedTextReader
{
	/// <summary>
	/// The text not yet read; null once the last field has been taken.
	/// </summary>
	public string Remaining
	{
		get
		{
			return this.remaining;
		}
	}

	/// <summary>
	/// Letters, digits and '_' are refused; every other character is accepted.
	/// </summary>
	private bool IsValidDelimiter(char candidate)
	{
		if ((candidate >= '0' && candidate <= '9') || (candidate >= 'a' && candidate <= 'z') || (candidate >= 'A' && candidate <= 'Z') || candidate == '_')
		{
			return false;
		}
		return true;
	}

	private void SetDelimiter(char candidate)
	{
		if (!this.IsValidDelimiter(candidate))
		{
			throw new DelimitedTextReader.InvalidSeparatorException(string.Concat("Invalid Name delimiter. The delimiter is invalid because it cannot be a letter, digit or underscore (_).", candidate.ToString(), "delimiter"));
		}
		this.delimiter = candidate;
	}

	public DelimitedTextReader(string text, char delimiter = ',', char? quote = null, bool trim = false, DelimitedTextReader.LineSource lineSource = null)
	{
		this.delimiter = ',';

		// Checked before the delimiter itself, so a letter given as both delimiter and quote gets
		// this message and not InvalidSeparatorException.
		if (quote != null && delimiter == quote.Value)
		{
			throw new Exception("Invalid delimiter. Both the delimiter and autoDelimiter cannot be the same character. If you expect the serialized string to contain no separators, then set the autoDelimiter parameter to false instead.");
		}
		this.SetDelimiter(delimiter);
		this.remaining = text;
		this.quote = quote;
		this.trim = trim;
		this.lineSource = lineSource;
	}

	public string ReadNext()
	{
		if (this.remaining == null)
		{
			return null;
		}
		string result;
		int closing = -1;
		int next = -1;
		if (this.quote != null && this.remaining != null && this.remaining.Length > 0 && this.remaining[0] == this.quote.Value)
		{
			closing = this.remaining.IndexOf(this.quote.Value, 1);
			// Worked: for "\"a\"\"b\",c" the first quote found is at 2, but 3 is also a quote, so
			// the search resumes at 4 and stops at 5; the field is a""b with the doubled quote
			// kept, and "c" remains.
			while (closing >= 0 && this.remaining.Length > closing + 1 && this.remaining[closing + 1] == this.quote.Value)
			{
				closing = this.remaining.IndexOf(this.quote.Value, closing + 2);
			}
			if (closing < 0 && this.lineSource == null)
			{
				throw new Exception(string.Concat("Name '", this.remaining, "' was not terminated with delimiter, nor was a generator for the next name provided"));
			}
			// Each new line is appended and the whole text is searched again from index 1, until a
			// closing quote appears or the source returns null.
			while (closing < 0)
			{
				string text = this.lineSource();
				if (text == null)
				{
					throw new Exception(string.Concat("Name '", this.remaining, "' was not terminated with delimiter, and the generator for the next name could not provide a valid name."));
				}
				this.remaining = string.Concat(this.remaining, StringTable.ConstantsReader.GetString(2054), text);
				closing = this.remaining.IndexOf(this.quote.Value, 1);
				while (closing >= 0 && this.remaining.Length > closing + 1 && this.remaining[closing + 1] == this.quote.Value)
				{
					closing = this.remaining.IndexOf(this.quote.Value, closing + 2);
				}
			}
			// After the closing quote must come either the delimiter or the end of the text.
			if (this.remaining.Length > closing + 1 && this.remaining[closing + 1] != this.delimiter)
			{
				throw new Exception(string.Concat("Name '", this.remaining, "' was terminated with delimiter, but this character was not the delimiter that will be used to deserialize"));
			}
			next = this.remaining.IndexOf(this.delimiter, closing + 1);
			result = this.remaining.Substring(1, closing - 1);
			// With no delimiter after the quote, remaining becomes null and the next ReadNext
			// returns null.
			this.remaining = ((next > 0) ? this.remaining.Substring(next + 1) : null);
		}
		else
		{
			// Unquoted: "a,,b" gives "a", "" and "b"; a trailing delimiter, as in "a,", leaves an
			// empty string, which yields one last empty field.
			next = this.remaining.IndexOf(this.delimiter);
			if (next < 0)
			{
				result = this.remaining;
				this.remaining = null;
			}
			else
			{
				result = this.remaining.Substring(0, next);
				this.remaining = this.remaining.Substring(next + 1);
			}
		}
		if (this.trim)
		{
			result = result.Trim();
		}
		return result;
	}

	public string[] ReadAll()
	{
		List<string> list = new List<string>();
		string item;
		while ((item = this.ReadNext()) != null)
		{
			list.Add(item);
		}
		// ReadNext gives at least one field for any non-null text, even "", so null comes back
		// only when nothing was left to read.
		if (list.Count <= 0)
		{
			return null;
		}
		return list.ToArray();
	}

	/// <summary>
	/// The string table must be ready before ReadNext joins continuation lines with it.
	/// </summary>
	static DelimitedTextReader()
	{
		StringTable.ConstantsReader.Initialize();
	}

	private char delimiter;
	private string remaining;
	private char? quote;
	private bool trim;
	private DelimitedTextReader.LineSource lineSource;

	internal class InvalidSeparatorException : Exception
	{
		public InvalidSeparatorException(string message) : base(message)
		{
		}
	}
}
