/*
 * Exception exposing a private, read-only code string through GetCode.
 */
using System;

namespace App.Codes.Errors
{
    internal class ErrorCodeException : Exception
    {
        private readonly string code;

        public string GetCode() => code;
    }
}
