namespace Docs.Excel
{
    /// <summary>
    /// Record ids used as constants.
    /// </summary>
    internal static class EXCEL_Constants
    {
        public const short INDEX = 0x020B;
    }
}
