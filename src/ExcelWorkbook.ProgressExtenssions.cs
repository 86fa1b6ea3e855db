namespace Docs.Excel
{
    /// <summary>
    /// Represents an Microsoft Excel workbook.
    /// </summary>
    public partial class ExcelWorkbook
    {
        /// <summary>
        /// Updates the progressbar.
        /// </summary>
        /// <param name="percent">Changes how much the progress.</param>
        internal void OnProgress(float percent)
        {
            // Handlers receive the increment just reported, not the running total, which is added
            // to progressing only afterwards.
            if (progressEventHandler != null)
                progressEventHandler(this, new ProgressEventArgs(percent));

            progressing += percent;
        }
    }
}
