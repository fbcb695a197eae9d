/*
 * Exception carrying a string-to-string dictionary in a public field, which stays null until
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace App.Metadata.Errors
{
    internal class MetadataException : Exception
    {
        public Dictionary<string, string> Metadata;
    }
}
