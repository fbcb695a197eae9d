/*
 * Exception subclass that only passes its message to Exception.
 */
using System;

namespace ProxyErrors;

internal class ProxyException : Exception
{
    public ProxyException(string message) : base(message)
    {
    }
}
