/*
 * Exception type that adds no members, so catch blocks can tell it apart only by its type.
 */
using System;

namespace App.Storage.Errors
{
    internal class StorageException : Exception
    {
    }
}
