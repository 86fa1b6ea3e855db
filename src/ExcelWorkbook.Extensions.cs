namespace Docs.Excel
{
    /// <summary>
    /// Represents an Microsoft Excel workbook.
    /// </summary>
    public partial class ExcelWorkbook
    {
        #region Methods. Extensions

        /// <summary>
        /// Gets the list of defined names.
        /// </summary>
        public string[] GetListNamesOfCells()
        {
            string[] cellsName = new string[defineCellNameList.Count];
            for (int ind = 0; ind < defineCellNameList.Count; ind++)
                cellsName[ind] = defineCellNameList.GetCellName(ind + 1).name;

            return cellsName;
        }

        /// <summary>
        /// Gets a specified nameable cell.
        /// </summary>
        /// <param name="cellName">Name of cell.</param>
        /// <returns>A instance of ExcelCell which corresponde Name of cell.</returns>
        public ExcelCell GetCellByName(string cellName)
        {
            // The name's worksheet index picks the sheet, and its two corners select the cell
            // range on that sheet.
            CellName definedName = defineCellNameList.GetCellName(cellName);
            return _Worksheets[definedName.worksheetInd].Cells[definedName.topLeft.RowIndex, definedName.topLeft.ColumnIndex, 
                definedName.bottomRight.RowIndex, definedName.bottomRight.ColumnIndex];
        }

        #endregion //Methods Extensions
    }
}
