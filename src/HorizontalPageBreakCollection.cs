using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;

namespace Docs.Excel
{
	/// <summary>
	/// Describes a collection of horizontal page breaks.
	/// </summary>
	public class HorizontalPageBreakCollection
	{
		List<HorizontalPageBreak> pageBreaks;

		/// <summary>
		/// Creates an empty collection.
		/// </summary>
		internal HorizontalPageBreakCollection()
		{
			pageBreaks = new List<HorizontalPageBreak>();
		}

		/// <summary>
		/// Creates the WorksheetHorizontalPageBreaks object from the Biff record.
		/// </summary>
		internal HorizontalPageBreakCollection( GenericBiff biff )
		{
			pageBreaks = new List<HorizontalPageBreak>();

			try
			{
				MemoryStream stream = new MemoryStream(biff.Data);
				BinaryReader reader = new BinaryReader(stream);

				// The count is read as a signed 16-bit value, so a negative count adds no breaks.
				// Any read failure is rethrown as ExcelDataFormatException.
				int count = reader.ReadInt16();
				for (int i = 0; i < count; i++)
				{
					HorizontalPageBreak pageBreak = new HorizontalPageBreak(reader);
					pageBreaks.Add(pageBreak);
				}
			}
			catch (Exception ex)
			{
				throw new ExcelDataFormatException("Invalid data of HorizontalPageBreakCollection.", ex);
			}
		}


		/// <summary>
		/// Each child node with an "id" attribute adds one break ending at column 255. The start
		/// column is left at its default. Duplicate rows are not filtered here, unlike in Add.
		/// </summary>
		internal HorizontalPageBreakCollection(XmlNode tag_rowBreaks)
		{
			pageBreaks = new List<HorizontalPageBreak>();

			foreach (XmlNode tag in tag_rowBreaks.ChildNodes)
			{
				foreach (XmlAttribute a in tag.Attributes)
				{
					if (a.Name == "id")
					{
						int rowIndex;
						if (!int.TryParse(a.Value, out rowIndex))
						    throw new ExcelIndexException("Incorrect row index of hotizontal page break.");

						HorizontalPageBreak pageBreak = new HorizontalPageBreak();
						pageBreak.LastColumn = 255;
						pageBreak.Row = rowIndex;
						pageBreaks.Add(pageBreak);
					}
				}
			}
		}


		/// <summary>
		/// Add a horizontal page break at a specific row.
		/// </summary>
		/// <param name="rowIndex">The row index.</param>
		public void Add(int rowIndex)
		{
			// Adding a row that already has a break does nothing. A new break spans columns 0 to
			// 255.
			if (!HasRow(rowIndex))
			{
				HorizontalPageBreak pageBreak = new HorizontalPageBreak();
				pageBreak.Row = rowIndex;
				pageBreak.FirstColumn = 0;
				pageBreak.LastColumn = 255;
				pageBreaks.Add(pageBreak);
			}
		}

		/// <summary>
		/// Gets a value indicating if a horizontal page break exists at a specific row.
		/// </summary>
		/// <param name="rowIndex">The row index to check.</param>
		/// <returns>True if the horizontal page break exists, or false otherwise.</returns>
		public bool HasRow(int rowIndex)
		{
			// This reorders the list, so positions returned by the indexer can change after
			// HasRow, Add or Remove.
			pageBreaks.Sort();
			for (int i = 0; i < pageBreaks.Count; i++)
			{
				if (pageBreaks[i].Row == rowIndex)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Clears all horizontal page breaks.
		/// </summary>
		public void Clear()
		{
			pageBreaks.Clear();
		}

		/// <summary>
		/// Sorts the horizontal page breaks.
		/// </summary>
		public void Sort()
		{
			pageBreaks.Sort();
		}

		/// <summary>
		/// Removes a horizontal page break at a specific row index.
		/// </summary>
		/// <param name="rowIndex">The row index.</param>
		public void Remove(int rowIndex)
		{
			pageBreaks.Sort();
			for (int i = 0; i < pageBreaks.Count; i++)
			{
				if (pageBreaks[i].Row == rowIndex)
				{
					// Only the first matching break is removed. Duplicates loaded from XML or
					// binary data stay in the list.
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
			// The record header is type 27, then the body length: 2 bytes of count plus 6 per
			// break. For example, 3 breaks give 3*6+2 = 20. The length fits a short only up to
			// 5460 breaks.
			writer.NotCryptedWrite((short)RecordName.HORIZONTALPAGEBREAKS);
			writer.NotCryptedWrite((short)(Count*6 + 2));
			writer.Write((short)Count);

			// The breaks are sorted before the entries are written. The count written above does
			// not depend on order.
			pageBreaks.Sort();
			for (int i = 0; i < pageBreaks.Count; i++)
			{
				// Every field is narrowed to 16 bits, so values above 32767 wrap.
				writer.Write((short)pageBreaks[i].Row);
				writer.Write((short)pageBreaks[i].FirstColumn);
				writer.Write((short)pageBreaks[i].LastColumn);
			}
		}

		/// <summary>
		/// Gets the horizontal page break at a specified index.
		/// </summary>
		public HorizontalPageBreak this[int index]
		{
			get
			{
				return this.pageBreaks[index];
			}
		}

		/// <summary>
		/// Gets the number of horizontal page breaks in this collection.
		/// </summary>
		public int Count { get { return pageBreaks.Count; } }
	}
}
