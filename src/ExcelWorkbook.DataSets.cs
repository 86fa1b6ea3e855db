using System.Data;

namespace Docs.Excel
{
	/// <summary>
	/// Represents an Microsoft Excel workbook.
	/// </summary>
    public partial class ExcelWorkbook
    {
        #region Methods. ExcelWorkbook Adapter from/to DataSet

        /// <summary>
        /// Creates a DataSet with the data of the worksheets. For table names the worksheet names are used.
        /// </summary>
        /// <returns>Data in the form of DataSet set.</returns>
        public DataSet WriteToDataSet()
        {
            DataSet Dataset = new DataSet();

            // BeginInit and EndInit bracket all table additions, so the set is initialised once,
            // after every worksheet has been added.
            Dataset.BeginInit();
            for (int index = 0; index < Worksheets.Count; index++)
            {
                ExcelWorksheet worksheet = Worksheets[index];
                Dataset.Tables.Add(worksheet.WriteToDataTable());
            }
            Dataset.EndInit();

            return Dataset;
        }

        /// <summary>
        /// Fills the newly created object with the data from the specified set.
        /// </summary>
        /// <param name="Dataset">The specified set.</param>
        public void ReadFromDataSet(DataSet Dataset)
        {
            for (int tableCount = 0; tableCount < Dataset.Tables.Count; tableCount++)
            {
                // Only the first three tables become worksheets; any further tables in the set are
                // ignored.
                if (tableCount >= 3)
                    break;

                // Each table is added as a new sheet named after its TableName and then filled
                // from that table.
                ExcelWorksheet sheet = Worksheets.Add(Dataset.Tables[tableCount].TableName);
                sheet.ReadFromDataTable(Dataset.Tables[tableCount]);
            }
        }

        #endregion //Methods
    }
}
