namespace Docs.Excel
{
    /// <summary>
    /// Which diagonal lines a cell shows; the values are the BIFF8 XF diagonal flags.
    /// </summary>
    public enum TypeOfDiagonal
    {
        None = 0,
        Down = 1,
        Up = 2,
        Both = 3
    }
}
