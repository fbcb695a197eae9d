// Stand-in for the shipped build's encrypted string table of part 004; the table data is not in
// these sources. It decodes nothing and holds no text: a lookup returns its own key as "<id>".
namespace StringTable
{
    internal static class ConstantsReader
    {
        public static string GetString(int id) => "<" + id + ">";

        /// <summary>Nothing to load: the stand-in has no table.</summary>
        public static void Initialize()
        {
        }
    }
}
