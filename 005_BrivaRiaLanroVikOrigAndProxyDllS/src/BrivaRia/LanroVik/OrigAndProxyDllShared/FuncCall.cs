using System;
using System.Linq;

using Newtonsoft.Json;

namespace BrivaRia.LanroVik.OrigAndProxyDllShared
{
    //3/29/22: These classes extend MarshalByRefObject since they are passed over a NamedPipeStream,
    //  which extends MarshalByRefObject.

    [System.Reflection.Obfuscation(Exclude = true)]
    public class FuncCall : MarshalByRefObject
    {
        private string m_uniqueFuncId;

        public string ClassType { get; set; }
        public string FunctionName { get; set; }
        public FuncCallParam[] FunctionParameters { get; set; }

        //Helps identify overloaded funcs by having a unique value that accounts for Function Params
        [JsonIgnore]
        public string UniqueFunctionId
        {
            get
            {
                // The id is built once and cached, so changing FunctionName or FunctionParameters
                // afterwards leaves the old id. For example, Add with int and string params gives
                // "Add(Int32, String)" if Type holds those names.
                if (m_uniqueFuncId == null)
                {
                    // A null or empty parameter array both give "Name()", so a call with no params
                    // matches the parameterless overload.
                    m_uniqueFuncId = FunctionName + "(" +
                        ((FunctionParameters == null || FunctionParameters.Length == 0) ? "" : string.Join(", ", FunctionParameters.Select(p => p.Type).ToArray()))
                        + ")";
                }

                return m_uniqueFuncId;
            }
        }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public class FuncCallResp : MarshalByRefObject
    {
        /// <summary>
        /// Holds JSON text, not an object, so the receiver must know the return type to deserialize
        /// it.
        /// </summary>
        public string ReturnedValueJsonString { get; set; }
        public string[] OutParamsJsonStrings { get; set; }
        public string ErrorMessage { get; set; }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public class FuncCallParam : MarshalByRefObject
    {
        public string Type { get; set; }
        public string Name { get; set; }

        //3/21 Optional Param array.  We could use an object array for ParamValue, but that would make it more
        //  difficult to conver to/from JSON when passing in the NamedPipeStream and Co.
        //Also see this issue: https://github.com/JamesNK/Newtonsoft.Json/issues/2518
        public string ParamValueJsonString { get; set; }
    }
}
