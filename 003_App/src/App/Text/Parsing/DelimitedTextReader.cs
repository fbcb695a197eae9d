/*
 * Splits delimited text into fields one at a time, consuming the text as it goes. ReadNextField
 * takes either an enclosed field (one that opens with the enclosing character) or a plain run up
 * to the next delimiter from the front of _text, then keeps only the rest in _text. A null _text
 * marks the end. When an enclosed field has no closing character, more lines are pulled from the
 * NextLineProvider and joined with "\n". ReadAllFields calls ReadNextField until it returns null.
 */
using System;
using System.Collections.Generic;

namespace App.Text.Parsing
{
    internal partial class DelimitedTextReader
    {
        private char _delimiter;
        private string _text;
        private char? _enclosingChar;
        private bool _trimFields;
        private NextLineProvider _nextLineProvider;
        public string Text
        {
            get
            {
                return _text;
            }
        }
        /// <summary>
        /// Letters, digits and underscore are rejected; any other character, including space or
        /// tab, is accepted.
        /// </summary>
        private bool IsValidDelimiter(char delimiter)
        {
            if ((delimiter >= '0' && delimiter <= '9') || (delimiter >= 'a' && delimiter <= 'z') || (delimiter >= 'A' && delimiter <= 'Z') || delimiter == '_')
            {
                return false;
            }
            return true;
        }
        private void SetDelimiter(char delimiter)
        {
            if (!IsValidDelimiter(delimiter))
            {
                throw new DelimitedTextException($"Delimeter '{delimiter}' is in the wrong format.\r\nCorrect delimiters should be: 0 - 9, a - z or A - Z or _");
            }
            _delimiter = delimiter;
        }
        /// <summary>
        /// The check that the enclosing character differs from the delimiter runs before the
        /// delimiter itself is validated.
        /// </summary>
        public DelimitedTextReader(string text, char delimiter = ',', char? enclosingChar = default, bool trimFields = false, NextLineProvider nextLineProvider = null)
        {
            _delimiter = ',';
            if (enclosingChar.HasValue && enclosingChar.Value == delimiter)
            {
                throw new Exception("Cannot ignore the same delimiter");
            }
            SetDelimiter(delimiter);
            _text = text;
            _enclosingChar = enclosingChar;
            _trimFields = trimFields;
            _nextLineProvider = nextLineProvider;
        }
        /// <summary>
        /// Returns null once the text is used up; otherwise each call removes one field and the
        /// delimiter after it from _text.
        /// </summary>
        public string ReadNextField()
        {
            if (_text == null)
            {
                return null;
            }
            string field;
            var closingIndex = -1;
            var delimiterIndex = -1;
            if (_enclosingChar.HasValue && _text != null && _text.Length > 0 && _text[0] == _enclosingChar.Value)
            {
                closingIndex = _text.IndexOf(_enclosingChar.Value, 1);
                // A doubled enclosing character is stepped over as one pair, e.g. for "a""b",c
                // with '"' the first match at 2 is followed by '"', so the search resumes at 4,
                // finds 5 and stops because ',' follows; the field is a""b with both quotes kept.
                while (closingIndex >= 0 && _text.Length > closingIndex + 1 && _text[closingIndex + 1] == _enclosingChar.Value)
                {
                    closingIndex = _text.IndexOf(_enclosingChar.Value, closingIndex + 2);
                }
                if (closingIndex < 0 && _nextLineProvider == null)
                {
                    throw new Exception($"Delimited string: {_text.Replace("\r", "\\r").Replace("\n", "\\n")} could not be parsed as it has no trailing delimiter and a stream was not provided");
                }
                // After each appended line the search starts again from index 1 over the whole
                // joined text.
                while (closingIndex < 0)
                {
                    var nextLine = _nextLineProvider();
                    if (nextLine == null)
                    {
                        throw new Exception($"Delimited string: {_text.Replace("\r", "\\r").Replace("\n", "\\n")} could not be parsed as it has no trailing delimiter and the stream returned a null string");
                    }
                    _text = _text + "\n" + nextLine;
                    closingIndex = _text.IndexOf(_enclosingChar.Value, 1);
                    while (closingIndex >= 0 && _text.Length > closingIndex + 1 && _text[closingIndex + 1] == _enclosingChar.Value)
                    {
                        closingIndex = _text.IndexOf(_enclosingChar.Value, closingIndex + 2);
                    }
                }
                // Only the delimiter or the end of the text may follow the closing character.
                if (_text.Length > closingIndex + 1 && _text[closingIndex + 1] != _delimiter)
                {
                    throw new Exception($"Unexpected character found after the closing delimiter in: {_text}");
                }
                delimiterIndex = _text.IndexOf(_delimiter, closingIndex + 1);
                // Opening and closing enclosing characters are left out of the field.
                field = _text.Substring(1, closingIndex - 1);
                _text = delimiterIndex > 0 ? _text.Substring(delimiterIndex + 1) : null;
            }
            else
            {
                // No enclosing character leads here, so any enclosing characters inside the field
                // stay as they are. For "x," the field is "x" and _text becomes "", so the next
                // call returns "" and then sets _text to null.
                delimiterIndex = _text.IndexOf(_delimiter);
                if (delimiterIndex < 0)
                {
                    field = _text;
                    _text = null;
                }
                else
                {
                    field = _text.Substring(0, delimiterIndex);
                    _text = _text.Substring(delimiterIndex + 1);
                }
            }
            // Trimming happens after slicing, so it also applies to enclosed fields.
            if (_trimFields)
            {
                field = field.Trim();
            }
            return field;
        }
        public string[] ReadAllFields()
        {
            var fields = new List<string>();
            string field = null;
            while ((field = ReadNextField()) != null)
            {
                fields.Add(field);
            }
            // An empty string still yields one field (""), so null comes back only when no text
            // was left to read.
            if (fields.Count <= 0)
            {
                return null;
            }
            return fields.ToArray();
        }
        /// <summary>
        /// Within this class only an invalid delimiter raises this type; the other parse failures
        /// throw a plain Exception.
        /// </summary>
        internal class DelimitedTextException : Exception
        {
            public DelimitedTextException(string message) : base(message)
            {

            }
        }
    }
}
