using System;

namespace Docs.Excel
{
	/// <summary>
	/// Класс исключений - ошибки формата данных
	/// </summary>
	[Serializable]
	partial class ExcelDataFormatException
	{
		/// <summary>
		/// Thrown when workbook data has an unexpected structure, for example an unknown element in
		/// a sheet's drawing XML.
		/// </summary>
		public ExcelDataFormatException()
			: base("Invalid data format.") { }
	}
}
