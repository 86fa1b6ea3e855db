using System;
using System.Collections.Generic;

namespace Docs.Excel
{
    /// <summary>
    /// It's utility class. Class holds list of '3d' references. This class be used 
    /// to reduce the quantity of records SUPBOOK and EXTERNSHEET. Class implements 
    /// a compression of formulas of the '3d' references.
    /// </summary>
    internal class _3DRefCollection
    {
        /// <summary>
        /// A record's position in SupBookList is the value stored in RefStructures.IndSupBookRec,
        /// so entries must not be reordered or removed.
        /// </summary>
        private List<Supbook> SupBookList;
        private List<RefStructures> ExternSheetList;

        /// <summary>
        /// Creates the new instance of _3DRefCollection
        /// </summary>
        public _3DRefCollection()
        {
            SupBookList = new List<Supbook>();
            ExternSheetList = new List<RefStructures>();
        }
        /// <summary>
        /// Adds a record of SUPBOOK to the collection. If the collection already 
        /// contains such a record added method returns index of it.
        /// </summary>
        /// <param name="SupBook">Record of SUPBOOK be add to the collection.</param>
        /// <returns>Returns index of record of SUPBOOK in collection.</returns>
        public int Add(Supbook SupBook)
        {
            for (int i = 0; i < SupBookList.Count; i++)
            {
                // Two own-workbook SUPBOOKs count as equal when the sheet count matches, so this
                // book is stored only once; every other book keeps its own record.
                if (SupBook.OwnWorkbook == 0x401 && SupBookList[i].NumberOfSheets == SupBook.NumberOfSheets && SupBookList[i].OwnWorkbook == SupBook.OwnWorkbook)
                    return i;
            }
            SupBookList.Add(SupBook);
            return SupBookList.Count - 1;
        }
        /// <summary>
        /// Adds a structure of RefStructures to the collection. If the collection 
        /// already contains such a structure added method returns index in 
        /// collection this structure.
        /// </summary>
        /// <param name="RefStructure">Structure of RefStructures be add to the collection.</param>
        /// <returns>Returns index of structure in collection.</returns>
        public int Add(RefStructures RefStructure)
        {
            for (int i = 0; i < ExternSheetList.Count; i++)
            {
                // Returns the existing index so formulas referring to the same sheet range share
                // one EXTERNSHEET entry.
                if (ExternSheetList[i].IndSupBookRec == RefStructure.IndSupBookRec)
                    if (ExternSheetList[i].IndFirstSheet == RefStructure.IndFirstSheet)
                        if (ExternSheetList[i].IndLastSheet == RefStructure.IndLastSheet)
                            return i;
            }
            ExternSheetList.Add(RefStructure);
            return ExternSheetList.Count - 1;
        }
        /// <summary>
        /// Adds a list of structures of RefStructures (record of EXTERNSHEET) to the 
        /// collection unchecking it  availability in collection.
        /// </summary>
        /// <param name="ExternSheet">Record of EXTERNSHEET contens a massive 
        /// structures of RefStructures is added to the collection.</param>
        public void Add(ExternSheet ExternSheet)
        {
            // Appended without the duplicate check, so indexes read from the file stay exactly as
            // stored.
            RefStructures[] refStructs = ExternSheet.GetREFStructures;
            for (int i = 0; i < refStructs.Length; i++)
                ExternSheetList.Add(refStructs[i]);
        }
        /// <summary>
        /// Replases index of sheet contains in structures of RefStructures in 
        /// collections .
        /// </summary>
        /// <param name="Index">Index of sheet.</param>
        /// <param name="IsAdd">If sheet added it's equal true else it's equal false.</param>
        public void ReplaseIndOfSheet(int Index, bool IsAdd)
        {
            // Rate is +1 when a sheet is inserted and -1 when one is removed at Index.
            sbyte Rate = 0;
            if (IsAdd)
                Rate++;
            else
                Rate--;
            bool[] counted = new bool[SupBookList.Count];
            for (int i = 0; i < ExternSheetList.Count; i++)
            {
                RefStructures refStruc = ExternSheetList[i];
                // Ranges starting after Index move, and on an insert also those starting at Index,
                // whose sheet is pushed on by the new one.
                if (refStruc.IndFirstSheet > Index || (IsAdd && refStruc.IndFirstSheet == Index))
                {
                    refStruc.IndFirstSheet += Rate;
                    // The SUPBOOK sheet count changes once, however many of its entries shift.
                    Supbook supBook = GetSupBook(refStruc.IndSupBookRec);
                    if (!counted[refStruc.IndSupBookRec])
                        supBook.NumberOfSheets += Rate;
                    counted[refStruc.IndSupBookRec] = true;
                    // Supbook and RefStructures are written back after editing, which keeps the
                    // change if they are value types.
                    SupBookList[refStruc.IndSupBookRec] = supBook;
                }
                // The last sheet follows the same rule, and also moves when a removed sheet ends a
                // range of several sheets, so a range that spans Index grows or shrinks with it.
                if (refStruc.IndLastSheet > Index || (refStruc.IndLastSheet == Index && (IsAdd || refStruc.IndFirstSheet < Index)))
                    refStruc.IndLastSheet += Rate;
                // A reference to the removed sheet alone now points at no sheet.
                else if (!IsAdd && refStruc.IndFirstSheet == Index)
                    refStruc.IndFirstSheet = -1;
                ExternSheetList[i] = refStruc;
            }
        }
        /// <summary>
        /// Is collection contains record of SUPBOOK.
        /// </summary>
        /// <param name="supBook">Record of SUPBOOK to find in collection.</param>
        /// <returns>If collection contains record of SUPBOOK as it's param, method 
        /// returns true, else method returns false.</returns>
        public bool HasSupBook(Supbook supBook)
        {
            foreach (Supbook sb in SupBookList)
                if (sb.NumberOfSheets == supBook.NumberOfSheets && sb.OwnWorkbook == supBook.OwnWorkbook)
                    return true;

            return false;
        }
        /// <summary>
        /// Is collection contains record of SUPBOOK.
        /// </summary>
        /// <param name="refStruct">Structures of RefStructures to find in collection.</param>
        /// <returns>If collection contains structures of RefStructures in the list as 
        /// it's param, method returns true, else method returns false.</returns>
        public bool HasExternSheet(RefStructures refStruct)
        {
            foreach (RefStructures rf in ExternSheetList)
                if (rf.IndSupBookRec == refStruct.IndSupBookRec && rf.IndFirstSheet == refStruct.IndFirstSheet
                    && rf.IndLastSheet == refStruct.IndLastSheet)
                    return true;

            return false;
        }
        /// <summary>
        /// Returns the record of SUPBOOK at index.
        /// </summary>
        /// <param name="Index">Index of record of SUPBOOK in the collection.</param>
        /// <returns>Record of SUPBOOK at index.</returns>
        public Supbook GetSupBook(short Index)
        {
            if (Index < 0 || Index >= SupBookList.Count)
                throw new ExcelIndexException("Incorrect index of Supbook.");

            return SupBookList[Index];
        }
        /// <summary>
        /// Returns the RefStructures at index.
        /// </summary>
        /// <param name="Index">Index RefStructures in the collection.</param>
        /// <returns>RefStructures at index.</returns>
        public RefStructures GetExternSheet(short Index)
        {
            if (Index < 0 || Index >= ExternSheetList.Count)
                throw new ExcelIndexException("Incorrect index of RefStructures.");

            return ExternSheetList[Index];
        }
        /// <summary>
        /// Returns the quantity of records of SUPBOOK in collection.
        /// </summary>
        public short CountOfSupBookBlock
        {
            get
            {
                // Counts above 32767 wrap when cast to short.
                return (short)SupBookList.Count;
            }
        }
        /// <summary>
        /// Returns the quantity of structures of RefStructures in the 
        /// collection.
        /// </summary>
        public short CountOfExternSheetRec
        {
            get
            {
                return (short)ExternSheetList.Count;
            }
        }
        /// <summary>
        /// Prepares data for output in XLS file and writes the records 
        /// SUPBOOK and EXTERNSHEET with the writer.
        /// </summary>
        /// <param name="writer"></param>
        public void WriteTo(WorkbookWriter writer)
        {
            // Without any SUPBOOK nothing is written, and any ExternSheetList entries are dropped.
            if (SupBookList.Count == 0)
                return;
            // All SUPBOOK records come before the single EXTERNSHEET record, whose entries refer
            // to them by position.
            for (int i = 0; i < SupBookList.Count; i++)
                SupBookList[i].WriteTo(writer);
            ExternSheet externSheet = new ExternSheet(ExternSheetList);
            externSheet.WriteTo(writer);
        }
    }
}
