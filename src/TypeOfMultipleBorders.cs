using System;

namespace Docs.Excel
{
    /// <summary>
    /// The borders of a cell or range that one call sets.
    /// </summary>
    [Flags]
    public enum TypeOfMultipleBorders
    {
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8,
        All = 15,
        Outside = 16,
        DiagonalDown = 32,
        DiagonalUp = 64,
        Diagonal = 128
    }
}
