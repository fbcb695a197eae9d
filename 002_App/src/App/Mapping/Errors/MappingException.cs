/*
 * Exception carrying a source string and a target string in public fields.
 */
using System;

namespace App.Mapping.Errors
{
    internal class MappingException : Exception
    {
        public string source;

        public string target;
    }
}
