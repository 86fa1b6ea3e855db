namespace Docs.Excel
{
    /// <summary>
    /// The ids of the cell records that a cell writes.
    /// </summary>
    internal enum BIFFTYPE : short
    {
        Formula = 0x0006,
        Blank = 0x0201,
        Number = 0x0203,
        Boolerr = 0x0205,
        String = 0x0207,
        LabelSST = 0x00FD,
        Hlink = 0x01B8,
        ToolTip = 0x0800
    }
}
