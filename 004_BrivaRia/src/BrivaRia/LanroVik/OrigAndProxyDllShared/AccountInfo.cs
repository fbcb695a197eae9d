using System;

namespace BrivaRia.LanroVik.OrigAndProxyDllShared
{
    /// <summary>
    /// Base record for an account. AccountId may be null, and a record with no id is treated as
    /// matching only another record that also has no id.
    /// </summary>
    internal abstract class AccountInfo
    {
        public Guid? AccountId
        {
            get; set;
        }

        public string AccountName
        {
            get; set;
        }

        public string AccountApiKey
        {
            get; set;
        }

        public bool Active
        {
            get; set;
        }

        /// <summary>
        /// Compares only AccountId. Name, API key and Active are ignored. A null other throws.
        /// </summary>
        public bool IsEqualTo(AccountInfo other)
        {
            var a = AccountId;
            var b = other.AccountId;
            if (a.HasValue != b.HasValue)
            {
                return false;
            }
            if (!a.HasValue)
            {
                return true;
            }
            // Both ids are present here, so the plain Guid values are compared.
            return a.GetValueOrDefault() == b.GetValueOrDefault();
        }

        protected AccountInfo()
        {
            AccountName = StringTable.ConstantsReader.GetString(7332);
            Active = true;
        }
    }
}
