using System;

namespace Docs.Excel
{
	/// <summary>
	/// Класс исключений - ошибки формата данных
	/// </summary>
	[Serializable]
	public class ExcelDataFormatException : System.Exception
	{
		/// <summary>
		/// Thrown when workbook data has an unexpected structure, for example an unknown element in
		/// a sheet's drawing XML.
		/// </summary>
		public ExcelDataFormatException()
			: base() { }

		public ExcelDataFormatException(String mess)
			: base(mess) { }
	}
}
