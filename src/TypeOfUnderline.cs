namespace Docs.Excel
{
    /// <summary>
    /// Underline of a font; the values are the BIFF8 FONT record codes.
    /// </summary>
    public enum TypeOfUnderline
    {
        None = 0,
        Single = 1,
        Double = 2,
        SingleAccounting = 0x21,
        DoubleAccounting = 0x22
    }
}
