namespace Docs.Excel.Converting
{
    /// <summary>
    /// Underline of a grid font.
    /// </summary>
    internal enum EFontUnderline
    {
        None,
        Single,
        Double,
        SingleAccounting,
        DoubleAccounting
    }
}
