namespace Docs.Excel
{
    /// <summary>
    /// Kind of number format of a cell.
    /// </summary>
    public enum TypeOfCellDataFormat
    {
        Unknown,
        General,
        Numerical,
        DataTime,
        Fractional,
        Financial,
        Percentage
    }
}
