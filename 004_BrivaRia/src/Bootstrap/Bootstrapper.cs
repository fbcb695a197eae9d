namespace Bootstrap
{
    /// <summary>
    /// Bootstrapper declares no members, so nothing in it runs or holds state.
    /// </summary>
    internal class Bootstrapper
    {
    }
}
