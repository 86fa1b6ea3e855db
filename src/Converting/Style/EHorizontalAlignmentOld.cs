namespace Docs.Excel.Converting.Style
{
    /// <summary>
    /// Horizontal alignment of a grid style.
    /// </summary>
    internal enum EHorizontalAlignmentOld
    {
        Left,
        Center,
        Right,
        Justify,
        Middle
    }
}
