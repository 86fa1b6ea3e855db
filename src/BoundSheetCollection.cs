using System.Collections.Generic;

namespace Docs.Excel
{
    /// <summary>
    /// Represents collection of BoundSheet records, entry each record included in BoundSheetCollection class.
    /// </summary>
    internal class BoundSheetCollection
    {
        /// <summary>
        /// Collection of BoundSheet records.
        /// </summary>
        public List<BoundSheet> BoundSheets;

        /// <summary>
        /// Constructor
        /// </summary>
        public BoundSheetCollection()
        {
            BoundSheets = new List<BoundSheet>();
        }

        /// <summary>
        /// Adds a new BoundSheet record to collection.
        /// </summary>
        /// <param name="NewBoundSheet">BoundSheet object</param>
        public void AddBoundSheet(BoundSheet NewBoundSheet)
        {
            BoundSheets.Add(NewBoundSheet);
        }

        /// <summary>
        /// Gets BoundSheet records from collection.
        /// </summary>
        /// <param name="Index">Index.</param>
        /// <returns>BoundSheet object.</returns>
        public BoundSheet this[int Index]
        {
            get
            {
                // The non-short-circuit | is used, but both sides are plain comparisons with no
                // side effects, so the result is the same as ||.
                if (Index >= BoundSheets.Count | Index < 0)
                {
                    // An out-of-range index raises ExcelIndexException rather than the list's own
                    // exception.
                    throw new ExcelIndexException("Incorrect BoundSheets index.");
                }
                return BoundSheets[Index];
            }
        }

        /// <summary>
        /// Gets number of BoundSheets in collection.
        /// </summary>
        public int Count
        {
            get
            {
                return BoundSheets.Count;
            }
        }

        /// <summary>
        /// Write all BoundSheets to stream.
        /// </summary>
        /// <param name="writer">Output stream.</param>
        public void WriteTo(WorkbookWriter writer)
        {
            // Sheets are written in the order they were added; that order is the sheet order in
            // the file.
            for (int i = 0; i < BoundSheets.Count; i++)
            {
                BoundSheets[i].WriteTo(writer);
            }
        }
    }
}
