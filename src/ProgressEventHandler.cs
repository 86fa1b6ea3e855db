namespace Docs.Excel
{
    /// <summary>
    /// Handles the progress events raised while a workbook is read.
    /// </summary>
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);
}
