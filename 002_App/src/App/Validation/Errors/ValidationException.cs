/*
 * Exception exposing a private list of error strings through GetErrors, which returns that same
 * list.
 */
using System;
using System.Collections.Generic;

namespace App.Validation.Errors
{
    internal class ValidationException : Exception
    {
        private readonly List<string> errors;

        public List<string> GetErrors() => errors;
    }
}
