namespace Docs.Excel
{
    /// <summary>
    /// Page orientation of a printed worksheet.
    /// </summary>
    public enum WorksheetOrientation
    {
        Portrait,
        Landscape
    }
}
