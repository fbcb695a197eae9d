/*
 * Exception holding a detail string that callers read with GetDetail and replace with SetDetail.
 */
using System;

namespace App.Operations.Errors
{
    internal class OperationException : Exception
    {
        private string detail;

        public string GetDetail() => detail;

        public void SetDetail(string value) => detail = value;
    }
}
