namespace Docs.Excel
{
    /// <summary>
    /// Object type of a compound file directory entry.
    /// </summary>
    internal enum DirectoryEntryType : byte
    {
        Empty = 0,
        Storage = 1,
        Stream = 2,
        Root = 5
    }
}
