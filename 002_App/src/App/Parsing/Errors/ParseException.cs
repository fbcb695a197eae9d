using System;
using System.Collections.Generic;

namespace App.Parsing.Errors
{
    /// <summary>
    /// Reports parse failures and carries a list of message strings.
    /// </summary>
    internal class ParseException : Exception
    {
        private readonly List<string> messages;

        /// <summary>
        /// The messages also make up the exception's Message, one a line.
        /// </summary>
        public ParseException(List<string> messages) : base(string.Join(Environment.NewLine, messages))
        {
            this.messages = messages;
        }

        /// <summary>
        /// Returns the stored list itself, not a copy.
        /// </summary>
        public List<string> GetMessages() => messages;
    }
}
