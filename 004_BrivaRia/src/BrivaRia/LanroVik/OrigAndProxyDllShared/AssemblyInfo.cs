using System;
using Newtonsoft.Json;

namespace BrivaRia.LanroVik.OrigAndProxyDllShared
{
    internal class AssemblyInfo : MarshalByRefObject
    {
        [JsonIgnore]
        public AccountInfo Parent
        {
            get; set;
        }

        public Guid? AccountId
        {
            get; set;
        }

        public Guid AssemblyGuid
        {
            get; set;
        }

        [JsonIgnore]
        private String m_strFileLocation;
        public String FileLocation
        {
            get => m_strFileLocation;
            set => m_strFileLocation = value?.Replace(StringTable.ConstantsReader.GetString(620), StringTable.ConstantsReader.GetString(626));
        }

        public bool Active
        {
            get; set;
        }

        public AssemblyInfo()
        {
            AssemblyGuid = Guid.NewGuid();
            Active = true;
        }
    }

}
