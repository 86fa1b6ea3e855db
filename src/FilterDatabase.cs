namespace Docs.Excel
{
	/// <summary>
	/// Internal Class which represents the name "FilterDatabase",
	/// which is automatically created by excel, when AutoFilter is used;
	/// Example: "_FilterDatabase"
	/// </summary>
	internal class FilterDatabase
	{
		/// <summary>shows which worksheet this is about</summary>
		public int LocalSheetId;

		/// <summary>Cell  Address</summary>
		public string Address;

		/// <summary>
		/// Constructor with two parameter.
		/// </summary>
		/// <param name="localSheetId">ID of local worksheet</param>
		/// <param name="address">address e.g. $A$1:$B$5</param>
		public FilterDatabase(int localSheetId, string address)
		{
			// Stores the sheet id and address exactly as given.
			LocalSheetId = localSheetId;
			Address = address;
		}

		/// <summary>
		/// Constructor with CellName parameter.
		/// </summary>
		/// <param name="cellName">where is the AutoFilter</param>
		public FilterDatabase(CellName cellName)
		{
		}
	}
}
