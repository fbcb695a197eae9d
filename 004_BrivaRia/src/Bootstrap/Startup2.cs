/*
 * Declares an empty internal Startup2 class with no members or behavior.
 */
namespace Bootstrap
{
    internal class Startup2
    {
    }
}
