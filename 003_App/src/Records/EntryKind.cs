namespace Records
{
    /// <summary>The kind of a timed entry; the code names no kind yet.</summary>
    internal enum EntryKind
    {
    }
}
