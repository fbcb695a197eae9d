// Stand-in for the shipped build's encrypted string table of part 003; the table data is not in
// these sources. It decodes nothing and holds no text: a lookup returns its own key as "<id>".
namespace Strings
{
    internal static class LiteralLookup
    {
        public static string Get(int id) => "<" + id + ">";

        /// <summary>Nothing to load: the stand-in has no table.</summary>
        public static void Initialize()
        {
        }
    }
}
