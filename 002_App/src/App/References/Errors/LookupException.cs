/*
 * Exception exposing a private, read-only reference string through GetReference.
 */
using System;

namespace App.References.Errors
{
    internal class LookupException : Exception
    {
        private readonly string reference;

        public string GetReference() => reference;
    }
}
