namespace Docs.Excel
{
    /// <summary>
    /// Target kind of a cell hyperlink.
    /// </summary>
    internal enum TypeOfHyperlink
    {
        NONE,
        URL,
        FILE,
        BOOKMARK
    }
}
