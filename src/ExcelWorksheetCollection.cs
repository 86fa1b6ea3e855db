using System;
using System.Collections.Generic;
using Docs.Excel;

namespace Docs.Excel {
    /// <summary>
    /// Represents a collection of worksheets. 
    /// </summary>
    public class ExcelWorksheetCollection {
        /// <summary>
        /// List of worksheets.
        /// </summary>
        private List<ExcelWorksheet> Worksheets;

        /// <summary>
        /// Workbook which contains this collection.
        /// </summary>
        private ExcelWorkbook ParentWbook;

        /// <summary>
        /// Constructor of ExcelWorksheetCollection.
        /// </summary>
        /// <param name="Wbook">Workbook which contains this collection.</param>
        /// <example>
        /// <code>
        /// using Docs.Excel;
        /// class Sample {
        ///   static void Main(string[] args) {
        ///     ExcelWorkbook Book = new ExcelWorkbook();
        ///     Book.Worksheets.Add("First worksheet");
        ///     Book.Worksheets.Add("Second worksheet");
        ///    }
        /// }
        /// </code>
        /// </example>
        internal ExcelWorksheetCollection(ExcelWorkbook Wbook) {
            Worksheets = new List<ExcelWorksheet>();
            ParentWbook = Wbook;
        }

        /// <summary>
        /// Gets number of worksheets.
        /// </summary>
        public int Count {
            get {
                return Worksheets.Count;
            }
        }
        /// <summary>
        /// Gets names of worksheets.
        /// </summary>
        public string[] Names {
            get {
                if (Worksheets.Count == 0) {
                    throw new ExcelWorksheetIndexException("Can't get worksheet names. The worksheet collection is empty.");
                }
                string[] result = new string[Worksheets.Count];
                for (int i = 0; i < Worksheets.Count; i++) {
                    result[i] = Worksheets[i].Name;
                }
                return result;
            }
        }

        /// <summary>
        /// Adds a worksheet to the end of collection.
        /// </summary>
        /// <param name="Name">Name of the worksheet.</param>
        /// <returns>
        /// Reference to created worksheet.
        /// </returns>
        public ExcelWorksheet Add(string Name) {
            // No more than three worksheets can be added through this method.
            if (Worksheets.Count >= 3) {
                throw new ExcelTrialException("It is TRIAL version. Total number of worksheets can not exceed 3 worksheets.");
            }
            ExcelWorksheet NewWsheet = new ExcelWorksheet(Name, this.ParentWbook);
            NewWsheet.WorksheetNumber = Worksheets.Count;
            Add(NewWsheet);
            return NewWsheet;
        }

        /// <summary>
        /// Adds an existing worksheet.
        /// </summary>
        /// <param name="NewWorksheet">Worksheet.</param>
        internal void Add(ExcelWorksheet NewWorksheet) {
            int loop = 0;
            string newName = NewWorksheet.Name;
            // A duplicate name gets the suffix "(n)". The scan restarts from the first sheet after
            // every rename until the name is unique. Example: "A" taken gives "A(1)"; if that is
            // taken too, the old suffix is cut and "A(2)" is tried.
            for (int i = 0; i < Worksheets.Count; i++) {
                if (Worksheets[i]._Name == newName) {
                    loop++;
                    if (loop == 1) {
                        newName = newName + "(" + loop.ToString() + ")";
                    }
                    else {
                        // The cut length is based on the digits of the new counter, so going from
                        // "(9)" to "(10)" removes one character too many.
                        newName = newName.Substring(0, newName.Length - (2 + loop.ToString().Length));
                        newName = newName + "(" + loop.ToString() + ")";
                    }
                    i = -1;
                }
            }
            NewWorksheet._Name = newName;
            Worksheets.Add(NewWorksheet);
        }

        /// <summary>
        /// Gets reference to worksheet.
        /// </summary>
        /// <param name="Index">Index of worksheet.</param>
        /// <exception cref="ExcelWorksheetIndexException">Incorrect index of worksheet.</exception>
        public ExcelWorksheet this[int Index] {
            get {
                if (Index < 0 || Index >= Worksheets.Count) {
                    throw new ExcelWorksheetIndexException("Invalid index of worksheet.");
                }
                return Worksheets[Index];
            }
        }
        /// <summary>
        /// Gets reference to worksheet.
        /// </summary>
        /// <param name="Index">Name of worksheet.</param>
        /// <exception cref="ExcelWorksheetIndexException">Incorrect name of worksheet.</exception>
        public ExcelWorksheet this[string Index] {
            get {
                foreach (ExcelWorksheet sheet in Worksheets) {
                    if (sheet._Name == Index) {
                        return sheet;
                    }
                }
                throw new ExcelWorksheetIndexException("Invalid name of worksheet.");
            }
        }
        /// <summary>
        /// Gets index of worksheet by name.
        /// </summary>
        /// <param name="Name">Name of worksheet.</param>
        /// <returns>
        /// Index of worksheet.
        /// </returns>
        internal int GetIndex(string Name) {
            // Returns -1 when the name is not found.
            int i = 0;
            foreach (ExcelWorksheet sheet in Worksheets) {
                if (sheet._Name == Name) {
                    return i;
                }
                i++;
            }
            return -1;
        }

        internal int GetIndex(ExcelWorksheet Worksheet) {
            return GetIndex(Worksheet.Name);
        }

        /// <summary>
        /// Removes worksheet from collection by its index.
        /// </summary>
        /// <param name="Index">Index of worksheet.</param>
        public void Remove(int Index) {
            // Remove(string) passes -1 for an unknown name, which is rejected here.
            if (Index < 0 || Index > Worksheets.Count - 1) {
                throw new ExcelWorksheetIndexException("Incorrect index of worksheet.");
            }
            Worksheets.RemoveAt(Index);
            // Workbook-level 3D references are renumbered first, with false meaning a removal, so
            // the formulas below are checked against the sheets as they now stand.
            ParentWbook._3DRefs.ReplaseIndOfSheet(Index, false);
            for (int i = 0; i < Worksheets.Count; i++) {
                Worksheets[i].WorksheetNumber = i;
                ExcelRow[] rows = Worksheets[i].Rows.GetRows();
                foreach (ExcelRow row in rows) {
                    BasicExcelCell[] cells = row.GetCells();
                    foreach (BasicExcelCell cell in cells) {
                        // Sheets that were after the removed one have shifted down one place, so
                        // the cells take their new sheet position.
                        if (i >= Index) {
                            cell._CellIndex.WsheetIndex = i;
                        }
                        if (cell.CellType == TypeOfCells.Formula) {
                            // A formula that refers to the removed sheet loses its parsed form and
                            // keeps only its last value.
                            if (FormulaParser.IsRefOnMissingSpreadsheet(cell._RPN, Worksheets[i])) {
                                    cell._RPN = null;
                                    cell.Value = cell._Value;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Removes worksheet from collection by its name.
        /// </summary>
        /// <param name="Name">Name of worksheet.</param>
        public void Remove(string Name) {
            Remove(GetIndex(Name));
        }


        /// <summary>
        /// Inserts a worksheet to collection at the given index.
        /// </summary>
        /// <param name="Index">index to insert worksheet</param>
        /// <param name="Name">Name of insert worksheet</param>
        public void Insert(int Index, string Name) {
            if (Index > Worksheets.Count || Index < 0) {
                throw new ExcelWorksheetIndexException("Incorrect index of worksheet.");
            }
            // Unlike Add, Insert rejects a duplicate name instead of renaming it, and it has no
            // sheet-count limit.
            if (GetIndex(Name) != -1) {
                throw new ExcelWorksheetIndexException("Incorrect name of worksheet.");
            }
            ExcelWorksheet NewWsheet = new ExcelWorksheet(Name, this.ParentWbook);
            NewWsheet.WorksheetNumber = Index;
            Worksheets.Insert(Index, NewWsheet);
            // Only sheets after the insertion point change position, so only they and their
            // cells are updated.
            for (int i = Index + 1; i < Worksheets.Count; i++) {
                Worksheets[i].WorksheetNumber = i;
                ExcelRow[] rows = Worksheets[i].Rows.GetRows();
                foreach (ExcelRow row in rows) {
                    BasicExcelCell[] cells = row.GetCells();
                    foreach (BasicExcelCell cell in cells) {
                        cell._CellIndex.WsheetIndex = i;
                    }
                }
            }
            ParentWbook._3DRefs.ReplaseIndOfSheet(Index, true);
        }
    }
}
