using System;
using System.Drawing;
using System.Windows.Forms;

namespace BrivaRia.LanroVik.ProxyDll.Utilities
{
    /// <summary>
    /// Tool tip texts of the Configurations Manager's buttons.
    /// </summary>
    internal static class KeyString
    {
        public const string LoadConfigFileAndSettingHint = "Load the configuration file and its settings";
        public const string LoadUISettingHint = "Show the settings in the window";
        public const string AddSettingHint = "Add a setting";
        public const string DeleteSettingHint = "Delete the setting";
        public const string ApplySettingHint = "Apply the setting";
    }

    internal static class Constants
    {
        internal static class McStrings
        {
            public const string ConfigFileLocked = "The configuration file is locked by another process";
        }

        /// <summary>
        /// The status line's colours.
        /// </summary>
        internal static class McColors
        {
            public static readonly Color White = Color.White;
            public static readonly Color LightSkyBlue = Color.LightSkyBlue;
            public static readonly Color DarkOrange = Color.DarkOrange;
            public static readonly Color Red = Color.Red;
            public static readonly Color DarkGray = Color.DarkGray;
        }

        internal static class Key
        {
            /// <summary>The account list's last entry, which stands for a new account.</summary>
            public const string AddNewAccount = "<Add a new account>";
        }
    }

    internal static class DiagnosticsLog
    {
        /// <summary>
        /// The program's diagnostics log: the rolling log file beside the program.
        /// </summary>
        internal static class Logger
        {
            public static void Write(string text) => EventLogWriter.RollingLogger.Log(text, LogLevels.LogLevel.Warning);

            /// <summary>
            /// Nothing to do: the rolling logger writes its queue on its own thread.
            /// </summary>
            public static void Flush()
            {
            }
        }
    }

    internal static class ClipboardPayloads
    {
        /// <summary>
        /// Clipboard data holding a status text with its level in front, as "Error: text".
        /// </summary>
        internal class ClipboardEntry : DataObject
        {
            public ClipboardEntry(string text, LogLevels.LogLevel level) : base(DataFormats.UnicodeText, $"{level}: {text}")
            {
            }
        }
    }

    internal static class ExceptionExtensions
    {
        /// <summary>The exception's full text: type, message, inner exceptions and stack trace.</summary>
        public static string GetExceptionDetail(this Exception exception) => exception.ToString();
    }
}
