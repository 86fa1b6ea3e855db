namespace Docs.Excel.Converting.Style
{
    /// <summary>
    /// Vertical alignment of a grid style.
    /// </summary>
    internal enum EVericalAlignmentOld
    {
        Top,
        Center,
        Bottom
    }
}
