/*
 * Keeps a workbook's defined names in insertion order and offers lookups by name, by one-based
 * position or by sheet and corner addresses. Before writing, PreparingToWrite gives each name an
 * extern-sheet index. It finds or adds, in the workbook's 3D refs, a supbook and a ref structure
 * covering only that name's sheet. WriteTo writes the names as they stand, so the indexes they
 * carry are those set by the last PreparingToWrite call.
 */
using System;
using System.Collections.Generic;

namespace Docs.Excel
{
    /// <summary>
    /// Represents collection of DEFINEDNAME records.
    /// </summary>
    internal class DefineCellNameCollection
    {
        private ExcelWorkbook parentWorkbook;
        private List<CellName> cellNameList;

        internal DefineCellNameCollection(ExcelWorkbook workbook)
        {
            cellNameList = new List<CellName>();
            parentWorkbook = workbook;
        }

        internal void Add(CellName cellName)
        {
            if (cellName.name == "_xlnm._FilterDatabase" ||
                cellName.name == "_xlnm.Print_Titles")
            {
                cellNameList.Add(cellName);
            }
            else
            {
                cellNameList.Add(cellName);
            }
        }

        /// <summary>
        /// Removes only the first entry with this name; nothing happens if none matches.
        /// </summary>
        internal void Remove(string name)
        {
            for (int i = 0; i < cellNameList.Count; i++)
            {
                if (cellNameList[i].name == name)
                {
                    cellNameList.RemoveAt(i);
                    break;
                }
            }
        }

        internal void RemoveAt(int index)
        {
            cellNameList.RemoveAt(index);
        }

        internal bool HasCellName(string cellName)
        {
            foreach (CellName cn in cellNameList)
            {
                if (cn.name == cellName)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Linear search by exact, case-sensitive string comparison; throws ExcelException when no
        /// name matches.
        /// </summary>
        internal CellName GetCellName(string cellName)
        {
            foreach (CellName cn in cellNameList)
            {
                if (cn.name == cellName)
                    return cn;
            }

            throw new ExcelException("Not found cell with specified address.");
        }

        /// <summary>
        /// The index is one-based, matching GetIndex: index 1 returns the first name, while 0 or
        /// Count + 1 makes the list throw ArgumentOutOfRangeException.
        /// </summary>
        internal CellName GetCellName(int index)
        {
            return cellNameList[index - 1];
        }

        /// <summary>
        /// Matches on the worksheet of the top-left corner and on both corners compared with ==;
        /// throws ExcelException when nothing matches.
        /// </summary>
        internal CellName GetCellName(int worksheetIndex, ExcelCellAddress topLeft, ExcelCellAddress bottomRight)
        {
            foreach (CellName cn in cellNameList)
            {
                if (cn.topLeft.WsheetIndex == worksheetIndex &&
                    cn.topLeft == topLeft &&
                    cn.bottomRight == bottomRight)
                {
                    return cn;
                }
            }
            throw new ExcelException("Not found cell with specified address.");
        }

        /// <summary>
        /// Returns the one-based position of the first match, or -1 when absent; for example, the
        /// second stored name yields 2.
        /// </summary>
        internal int GetIndex(string cellName)
        {
            for (int i = 0; i < cellNameList.Count; i++)
            {
                if (cellNameList[i].name == cellName)
                {
                    return i + 1;
                }
            }
            return -1;
        }

        internal void RemovePrintArea()
        {
            for (int i = 0; i < cellNameList.Count; i++)
            {
                if (cellNameList[i].name == "Print_Area")
                {
                    // Decrementing i after RemoveAt rechecks the slot the next entry shifted into,
                    // so adjacent Print_Area entries at positions 2 and 3 are both removed.
                    cellNameList.RemoveAt(i--);
                }
            }
        }

        internal void PreparingToWrite()
        {
            for (int i = 0; i < cellNameList.Count; i++)
            {
                // The CellName returned by SetExternSheetInd replaces the stored entry, so the
                // index set here is the one WriteTo later writes.
                cellNameList[i] = cellNameList[i].SetExternSheetInd(CreateSupbookAndRefStruct((short)cellNameList[i].topLeft.WsheetIndex));
            }
        }

        /// <summary>
        /// Returns the index of an extern-sheet entry that covers only sheetInd in a supbook sized
        /// to the current sheet count, adding the supbook or entry when no match exists.
        /// </summary>
        private short CreateSupbookAndRefStruct(short sheetInd)
        {
            short indSupbook = 0;
            bool found = false;
            _3DRefCollection refs = parentWorkbook._3DRefs;

            // With no supbook yet, one is added and the index returned by Add is used.
            if (refs.CountOfSupBookBlock == 0)
            {
                indSupbook = (short)refs.Add(new Supbook(parentWorkbook.Worksheets.Count));
            }
            else
            {
                short i;
                for (i = 0; i < refs.CountOfSupBookBlock; i++)
                {
                    // Reuses the first supbook whose sheet count equals the workbook's and whose
                    // OwnWorkbook value is 0x401.
                    if (refs.GetSupBook(i).NumberOfSheets == parentWorkbook._Worksheets.Count &&
                        refs.GetSupBook(i).OwnWorkbook == 0x401)
                    {
                        indSupbook = i;
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    // Like the first-time branch above, this new supbook is sized to the current
                    // sheet count, which the search above matches for later names.
                    indSupbook = (short)refs.Add(new Supbook(parentWorkbook.Worksheets.Count));
                }
            }

            short indExtSht = 0;
            found = false;
            if (refs.CountOfExternSheetRec == 0)
            {
                indExtSht = (short)refs.Add(new RefStructures(indSupbook, sheetInd, sheetInd));
            }
            else
            {
                RefStructures crs;
                for (short i = 0; i < refs.CountOfExternSheetRec; i++)
                {
                    crs = refs.GetExternSheet(i);
                    // An entry is reused only when it points at this supbook and both its first
                    // and last sheet equal sheetInd. So two names on sheet 2 share one entry: the
                    // second call finds the entry the first call added.
                    if (crs.IndSupBookRec == indSupbook &&
                        crs.IndFirstSheet == sheetInd &&
                        crs.IndLastSheet == sheetInd)
                    {
                        indExtSht = i;
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    indExtSht = (short)refs.Add(new RefStructures(indSupbook, sheetInd, sheetInd));
                }
            }

            return indExtSht;
        }

        public void WriteTo(WorkbookWriter writer)
        {
            for (int i = 0; i < cellNameList.Count; i++)
            {
                cellNameList[i].WriteTo(writer);
            }
        }

        public int Count
        {
            get
            {
                return cellNameList.Count;
            }
        }
    }
}
