using System.Text;
using BrivaRia.LanroVik.InstantRemoting;

namespace BrivaRia.BizSkylib
{
    internal static class CustomMiscUtils
    {
        /// <summary>The message of the exception and of each inner exception, one a line.</summary>
        public static string BuildExceptionMessage(Exception ex) => ex.ExceptionMessageUserFriendly();

        public static StringBuilder NLAppendLine(this StringBuilder sb, string text) => sb.AppendLine(text);
    }
}
