using System;

namespace Docs.Excel
{
	/// <summary>
	/// Класс, представляющий коллекцию столбцов рабочей страницы Excel
	/// </summary>
	public class ExcelColumnCollection
	{
		#region Поля
		private ExcelWorksheet ParentWsheet;
		private ExcelRowCollection Rows;
		/// <summary>
		/// Конструктор специального вида
		/// </summary>
		internal ExcelColumnCollection(ExcelWorksheet Wsheet)
		{
			ParentWsheet = Wsheet;
			Rows = Wsheet.Rows;
		}
		/// <summary>
		/// Возвращает простой индекс обращения к ячейке по адресу
		/// </summary>
		/// <param name="address">адрес ячейки</param>
		/// <returns></returns>
		internal int GetSimpleIndex(string address)
		{
			// Only the first character is checked, and it must be an uppercase Latin letter.
			// Converting the rest of the name is left to ColumNameToIndex.
			if (address[0] < 'A' || address[0] > 'Z') throw new ExcelColumnIndexException("The column index contains odd symbols.");
			return ExcelColumn.ColumNameToIndex(address);
		}
		#endregion /*Поля*/

		#region Методы
		/// <summary>
		/// Удаление столбца по индексу
		/// </summary>
		/// <param name="Index">Индекс столбца</param>
		public void Remove(int Index)
		{
			// The steps run in this order: merged areas, then the cells, then column info, then
			// formula references.
			System.Collections.Generic.SortedList<string, MergedExcelCells> Merge = Rows.GetMergedCellList();

			for (int j = 0; j < Merge.Values.Count; j++)
			{
				for (int k = Merge.Values[j].FirstRow; k <= Merge.Values[j].LastRow; k++)
				{
					for (int l = Merge.Values[j].FirstColumn; l <= Merge.Values[j].LastColumn; l++)
					{
						if (Merge.Values[j].FirstColumn > Index) Rows[k][l].MergedCells.FirstColumn -= 1;
						if (Merge.Values[j].LastColumn >= Index) Rows[k][l].MergedCells.LastColumn -= 1;
					}
				}
			}
			ExcelRow[] rows = Rows.GetRows();
			foreach (ExcelRow row in rows) row.RemoveCell(Index);
			//Меняем Info
			ParentWsheet.ColumnWidths.RemoveColumnInfo(Index);
			//Меняем индексы в формулах
			foreach (ExcelRow row in rows)
			{
				BasicExcelCell[] cells = row.GetCells();
				foreach (BasicExcelCell cell in cells)
					if (cell.IsFormula)
						FormulaParser.ReplaceRef(ref cell._RPN, Index, false, false);
			}
		}
		/// <summary>
		/// Перемещение выбранной колонки на определённую позицию.
		/// </summary>
		/// <param name="ColumnIndex"></param>
		/// <param name="ColumnPosition"></param>
		public void MoveColumn(int ColumnIndex, int ColumnPosition)
		{
			// For a move to the right the position is incremented first, so the blank column lands
			// just after the requested position. For example, position 2 inserts at 3, and the
			// cells move into column 3. For a move to the left the blank column goes at the
			// position and pushes the source column one to the right.
			if (ColumnPosition >= ColumnIndex) ColumnPosition++; else ColumnIndex++;
			Insert(ColumnPosition);
			ExcelRow[] rows = Rows.GetRows();
			for (int index = 0; index < rows.Length; ++index)
				ParentWsheet.Cells.MoveCell(rows[index].RowIndex, ColumnIndex, rows[index].RowIndex, ColumnPosition);
			// Formulas are recounted after the cells move and before the source column is removed.
			ParentWsheet.ParentWbook.RecountFormulas();
			Remove(ColumnIndex);
		}
		/// <summary>
		/// Вставляет новое поле в строку
		/// </summary>
		/// <param name="Index">Индекс столбца (начиная с нуля)</param>
		public void Insert(int Index)
		{
			System.Collections.Generic.SortedList<string, MergedExcelCells> Merge = Rows.GetMergedCellList();
			for (int j = 0; j < Merge.Values.Count; j++)
			{
				for (int k = Merge.Values[j].FirstRow; k <= Merge.Values[j].LastRow; k++)
				{
					for (int l = Merge.Values[j].FirstColumn; l <= Merge.Values[j].LastColumn; l++)
					{
						// A merged area starting at the insertion index shifts right as a whole.
						// The removal side uses a strict comparison for FirstColumn instead.
						if (Merge.Values[j].FirstColumn >= Index) Rows[k][l].MergedCells.FirstColumn += 1;
						if (Merge.Values[j].LastColumn >= Index) Rows[k][l].MergedCells.LastColumn += 1;
					}
				}
			}
			// The column descriptor is inserted before the row cells are shifted. It uses the
			// style of the sheet's empty-cell format.
			ParentWsheet.ColumnWidths.InsertColumnDescriptor(Index, new ColumnDescriptor(Index, 2341, 0,
				new BasicExcelCellStyle(ParentWsheet.XFEmptyCell, new BasicExcelCell(ParentWsheet))));
			ExcelRow[] rows = Rows.GetRows();
			foreach (ExcelRow row in rows) row.InsertCell(Index);
			foreach (ExcelRow row in rows)
			{
				BasicExcelCell[] cells = row.GetCells();
				foreach (BasicExcelCell cell in cells)
					if (cell.IsFormula)
						FormulaParser.ReplaceRef(ref cell._RPN, Index, false, true);
			}
		}
		#endregion /*Методы*/

		#region Свойства
		/// <summary>
		/// Возвращает столбец по его индексу
		/// </summary>
		public ExcelColumn this[int Index]
		{
			get
			{
				// Valid indices are 0 through 16383, which is 16384 columns.
				if (Index < 0 || Index > 16383)
					throw new ExcelColumnIndexException("Incorrect index of column.");
				// Each call returns a new ExcelColumn, so nothing is cached between calls.
				return new ExcelColumn(Index, ParentWsheet);
			}
		}
		/// <summary>
		/// Возвращает столбец по его адресу
		/// </summary>
		public ExcelColumn this[string Address]
		{
			get
			{
				int index = GetSimpleIndex(Address);
				return new ExcelColumn(index, ParentWsheet);
			}
		}
		/// <summary>
		/// Возвращает количество столбцов на рабочей странице
		/// </summary>
		public int Count
		{
			get
			{
				// The count is the rows' last column index, not a tally of column objects.
				return ParentWsheet.Rows.LastColumnIndex;
			}
		}
		#endregion /*Свойства*/
	}
}
