using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;

namespace Docs.Excel
{
	/// <summary>
	/// Describes a collection of vertical page breaks.
	/// </summary>
	public class VerticalPageBreakCollection
	{
		List<VerticalPageBreak> pageBreaks;

		/// <summary>
		/// Creates an empty collection.
		/// </summary>
		internal VerticalPageBreakCollection()
		{
			pageBreaks = new List<VerticalPageBreak>();
		}

		/// <summary>
		/// Creates the WorksheetVerticalPageBreaks object from the Biff record.
		/// </summary>
		internal VerticalPageBreakCollection( GenericBiff biff )
		{
			pageBreaks = new List<VerticalPageBreak>();

			try
			{
				MemoryStream stream = new MemoryStream(biff.Data);
				BinaryReader reader = new BinaryReader(stream);

				// The count is read as a signed 16-bit value, so a negative count adds no breaks.
				// Any read failure is rethrown as ExcelDataFormatException.
				int count = reader.ReadInt16();
				for (int i = 0; i < count; i++)
				{
					VerticalPageBreak pageBreak = new VerticalPageBreak(reader);
					pageBreaks.Add(pageBreak);
				}
			}
			catch (Exception ex)
			{
				throw new ExcelDataFormatException("Invalid data of VerticalPageBreakCollection.", ex);
			}
		}


		/// <summary>
		/// Each child node with an "id" attribute adds one break with LastRow -1. The start row is
		/// left at its default. Duplicate columns are not filtered here, unlike in Add.
		/// </summary>
		internal VerticalPageBreakCollection(XmlNode tag_colBreaks)
		{
			pageBreaks = new List<VerticalPageBreak>();

			foreach (XmlNode tag in tag_colBreaks.ChildNodes)
			{
				foreach (XmlAttribute a in tag.Attributes)
				{
					if (a.Name == "id")
					{
						int columnIndex;
						if (!int.TryParse(a.Value, out columnIndex))
						    throw new ExcelIndexException("Incorrect column index of vertical page break.");

						VerticalPageBreak pageBreak = new VerticalPageBreak();
						// -1 is written as the short 0xFFFF.
						pageBreak.LastRow = -1;
						pageBreak.Column = columnIndex;
						pageBreaks.Add(pageBreak);
					}
				}
			}
		}


		/// <summary>
		/// Add a vertical page break at a specific column.
		/// </summary>
		/// <param name="columnIndex">The column index.</param>
		public void Add(int columnIndex)
		{
			// Adding a column that already has a break does nothing. A new break starts at row 0
			// with LastRow -1.
			if (!HasColumn(columnIndex))
			{
				VerticalPageBreak pageBreak = new VerticalPageBreak();
				pageBreak.Column = columnIndex;
				pageBreak.FirstRow = 0;
				pageBreak.LastRow = -1;
				pageBreaks.Add(pageBreak);
			}
		}

		/// <summary>
		/// Gets a value indicating if a vertical page break exists at a specific column.
		/// </summary>
		/// <param name="columnIndex">The column index to check.</param>
		/// <returns>True if the vertical page break exists, or false otherwise.</returns>
		public bool HasColumn(int columnIndex)
		{
			// This reorders the list, so positions returned by the indexer can change after
			// HasColumn, Add or Remove.
			pageBreaks.Sort();
			for (int i = 0; i < pageBreaks.Count; i++)
			{
				if (pageBreaks[i].Column == columnIndex)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Clears all vertical page breaks.
		/// </summary>
		public void Clear()
		{
			pageBreaks.Clear();
		}

		/// <summary>
		/// Sorts the vertical page breaks.
		/// </summary>
		public void Sort()
		{
			pageBreaks.Sort();
		}

		/// <summary>
		/// Removes a vertical page break at a specific column index.
		/// </summary>
		/// <param name="columnIndex">The column index.</param>
		public void Remove(int columnIndex)
		{
			pageBreaks.Sort();
			for (int i = 0; i < pageBreaks.Count; i++)
			{
				if (pageBreaks[i].Column == columnIndex)
				{
					// Only the first matching break is removed. Duplicates from XML or binary data
					// stay in the list.
					pageBreaks.RemoveAt(i);
					break;
				}
			}
		}


		/// <summary>
		/// Writes this object into a BiffWriter.
		/// </summary>
		/// <param name="writer">The BiffWriter to write this object into.</param>
		internal void WriteTo( WorkbookWriter writer )
		{
			// The record header is type 26, then the body length: 2 bytes of count plus 6 per
			// break. For example, 4 breaks give 4*6+2 = 26. The length fits a short only up to
			// 5460 breaks.
			writer.NotCryptedWrite((short)RecordName.VERTICALPAGEBREAKS);
			writer.NotCryptedWrite((short)(Count*6 + 2));
			writer.Write((short)Count);

			pageBreaks.Sort();
			for (int i = 0; i < pageBreaks.Count; i++)
			{
				// Every field is narrowed to 16 bits, so column or row values above 32767 wrap.
				writer.Write((short)pageBreaks[i].Column);
				writer.Write((short)pageBreaks[i].FirstRow);
				writer.Write((short)pageBreaks[i].LastRow);
			}
		}

		/// <summary>
		/// Gets the vertical page break at a specified index.
		/// </summary>
		public VerticalPageBreak this[int index]
		{
			get
			{
				return this.pageBreaks[index];
			}
		}

		/// <summary>
		/// Gets the number of vertical page breaks in this collection.
		/// </summary>
		public int Count { get { return pageBreaks.Count; } }
	}
}
