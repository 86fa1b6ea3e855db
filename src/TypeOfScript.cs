namespace Docs.Excel
{
    /// <summary>
    /// Superscript or subscript of a font; the values are the BIFF8 FONT record codes.
    /// </summary>
    public enum TypeOfScript
    {
        None = 0,
        Superscript = 1,
        Subscript = 2
    }
}
