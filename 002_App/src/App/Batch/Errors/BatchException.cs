/*
 * Exception carrying a list of items, a title and a message in public fields that callers fill in.
 */
using System;
using System.Collections.Generic;

namespace App.Batch.Errors
{
    internal class BatchException : Exception
    {
        public List<string> items;

        public string title;

        public string message;
    }
}
