/*
 * Holds one entry of the REF global record: the index of a SUPBOOK record and the first and last
 * sheet indexes within it. Entries are read as three 2-byte values or built from numbers, and are
 * exposed through settable properties.
 */
using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Represents an item of the REF global record
    /// </summary>
    internal struct RefStructures
    {
        #region Constant members
        /// <summary>
        /// Three 2-byte fields, matching the 6 bytes the reader constructor consumes per entry.
        /// </summary>
        public const int STRUCT_SIZE = 6;
        #endregion

        #region Data members
        private Int16 _IndSupBookRec;
        private Int16 _IndFirstSupBookSheet;
        private Int16 _IndLastSupBookSheet;
        #endregion

        #region Constructors
        public RefStructures(System.IO.BinaryReader reader)
        {
            // Reads 6 bytes and leaves the reader positioned after them, so a caller can read
            // entries back to back. Data that is too short surfaces as ExcelDataFormatException.
            try
            {
                _IndSupBookRec = reader.ReadInt16();
                _IndFirstSupBookSheet = reader.ReadInt16();
                _IndLastSupBookSheet = reader.ReadInt16();
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of RefStructures record.", e);
            }

        }//c-s


        public RefStructures(Int16 IndRec, Int16 FirstSheet, Int16 LastSheet)
        {
            _IndSupBookRec = IndRec;
            _IndFirstSupBookSheet = FirstSheet;
            _IndLastSupBookSheet = LastSheet;
        }
        #endregion

        #region Public members
        public Int16 IndSupBookRec
        {
            get { return _IndSupBookRec; }
            set { _IndSupBookRec = value; }
        }

        public Int16 IndFirstSheet
        {
            get { return _IndFirstSupBookSheet; }
            set { _IndFirstSupBookSheet = value; }
        }

        public Int16 IndLastSheet
        {
            get { return _IndLastSupBookSheet; }
            set { _IndLastSupBookSheet = value; }
        }
        #endregion
    }
}
