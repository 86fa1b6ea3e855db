namespace Docs.Excel
{
    /// <summary>
    /// Byte layout that StringFactory.GetUnicodeBytes gives a string.
    /// </summary>
    internal enum TypeOfInputString
    {
        Description,
        Link,
        NullTerminated,
        FormulaOrSST
    }
}
