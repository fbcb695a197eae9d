/*
 * Exception carrying a name and a description in public fields that callers fill in.
 */
using System;
using System.Linq;

namespace App.Lookup.Errors
{
    internal class NotFoundException : Exception
    {
        public string name;

        public string description;
    }
}
