namespace Docs.Excel
{
    /// <summary>
    /// Vertical alignment of a cell; the values are the BIFF8 XF codes.
    /// </summary>
    public enum TypeOfVAlignment
    {
        Top = 0,
        Center = 1,
        Bottom = 2,
        Justify = 3,
        Distributed = 4
    }
}
