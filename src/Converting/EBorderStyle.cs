namespace Docs.Excel.Converting
{
    /// <summary>
    /// CSS border line style.
    /// </summary>
    internal enum EBorderStyle
    {
        None,
        Hidden,
        Dotted,
        Dashed,
        Solid,
        Double,
        Groove,
        Ridge,
        Inset,
        Outset
    }
}
