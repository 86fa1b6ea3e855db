namespace Docs.Excel
{
    /// <summary>
    /// The ids of the STRING and WINDOW records.
    /// </summary>
    internal enum RecordsID : short
    {
        String = 0x0207,
        Window1 = 0x003D,
        Window2 = 0x023E
    }
}
