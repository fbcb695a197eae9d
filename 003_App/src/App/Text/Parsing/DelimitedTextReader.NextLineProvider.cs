namespace App.Text.Parsing
{
    internal partial class DelimitedTextReader
    {
        /// <summary>Hands in the next line when a quoted field runs past the end of the text.</summary>
        public delegate string NextLineProvider();
    }
}
