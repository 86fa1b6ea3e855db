namespace Docs.Excel
{
    /// <summary>
    /// Kind of value a cell holds, after the BIFF record it is read from or written to.
    /// </summary>
    internal enum TypeOfCells
    {
        Blank,
        Number,
        RK,
        LabelSST,
        Str,
        Formula,
        Boolean,
        Error,
        BoolErr,
        Hyperlink
    }
}
