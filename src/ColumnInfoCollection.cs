using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Docs.Excel
{
    /// <summary>
    /// Represents the ColInfo record information about columns in a table on a worksheet.
    /// </summary>
    class ColumnInfoCollection 
    {
        /// <summary>
        /// Reference to the current Worksheet object.
        /// </summary>
        ExcelWorksheet ParentWorksheet;

        /// <summary>
        /// List to save information about columns.
        /// </summary>
        SortedList<int, ColumnDescriptor> columnDescriptorList;

        /// <summary>
        /// Default width of columns.
        /// </summary>
        short DefColWidth; //in 1/256 of the width of zero character of default font.

        /// <summary>
        /// Maximum number of columns on a worksheet in the workbook XML format.
        /// </summary>
        private const int MaxXmlColumnCount = 16384;

        /// <summary>
        /// Initializes a new instance of the ColumnInfoCollection class.
        /// </summary>
        /// <param name="Worksheet">The worksheet in which columns are.</param>
        public ColumnInfoCollection(ExcelWorksheet Worksheet)
        {
            ParentWorksheet = Worksheet;
            // Keys are zero-based column indexes kept in ascending order. DefColWidth stays 0
            // until DefColumnWidth is set, and until then 0 is what non-custom XML widths and new
            // descriptors get.
            columnDescriptorList = new SortedList<int, ColumnDescriptor>();            
        }

        /// <summary>
        /// Describes column information for a single column or a number of consecutive columns in the Column XML element.
        /// </summary>
        /// <param name="XmlColumnInfo">ColumnXml element</param>
        public void AddColumnInfo(XmlNode XmlColumnInfo)
        {
            NumberStyles NumStyles = NumberStyles.Any;
            CultureInfo CI = new CultureInfo("en-US", false);
            XmlNodeList columnNodes = XmlColumnInfo.ChildNodes;
            foreach (XmlNode ColInfo in columnNodes)
            {
                int Min = 0;
                int Max = 0;
                double Width = 0;
                byte CustomWidth = 0;
                int Style = 0;
                byte Hidden = 0;
                byte BestFit = 0;
                XmlAttributeCollection ListAttributes = ColInfo.Attributes;                
                foreach (XmlAttribute Attribute in ListAttributes)
                {
                    switch (Attribute.Name)
                    {
                        case "min":
                            if (!Int32.TryParse(Attribute.Value, out Min))
                            {
                                throw new ExcelDataFormatException("Incorrect value of min - attribute. Value of min - attribute = " + Attribute.Value + ".");
                            }
                            break;
                        case "max":
                            if (!Int32.TryParse(Attribute.Value, out Max))
                            {
                                throw new ExcelDataFormatException("Incorrect value of max - attribute. Value of max - attribute = " + Attribute.Value + ".");
                            }
                            break;
                        case "width":
                            // Parsing with en-US keeps "8.43" readable under a current culture
                            // that uses a decimal comma.
                            if (!Double.TryParse(Attribute.Value, NumStyles, CI, out Width))
                            {
                                throw new ExcelDataFormatException("Incorrect value of width - attribute. Value of width - attribute = " + Attribute.Value + ".");
                            }
                            break;
                        case "style":
                            if (!Int32.TryParse(Attribute.Value, out Style))
                            {
                                throw new ExcelDataFormatException("Incorrect value of width - attribute. Value of width - attribute = " + Attribute.Value + ".");
                            }
                            break;
                        case "customWidth":
                            // Only "1" counts as a custom width below; other byte values such as
                            // "2" parse but act like false.
                            if (!Byte.TryParse(Attribute.Value.Replace("true", "1").Replace("false", "0"), out CustomWidth))
                            {
                                throw new ExcelDataFormatException("Incorrect value of width - attribute. Value of width - attribute = " + Attribute.Value + ".");
                            }
                            break;
                        case "hidden":
                            if (!Byte.TryParse(Attribute.Value.Replace("true", "1").Replace("false", "0"), out Hidden))
                            {
                                throw new ExcelDataFormatException("Incorrect value of hidden - attribute. Value of hidden - attribute = " + Attribute.Value + ".");
                            }
                            break;
                        case "bestFit":
                            if (!Byte.TryParse(Attribute.Value.Replace("true", "1").Replace("false", "0"), out BestFit))
                            {
                                throw new ExcelDataFormatException("Incorrect value of hidden - attribute. Value of hidden - attribute = " + Attribute.Value + ".");
                            }
                            break;
                        case "outlineLevel":
                            break;
                        case "phonetic":
                            break;
                        case "collapsed":
                            break;
                        // The three attributes above are accepted and ignored; any other name
                        // stops the whole load.
                        default:
                            throw new ExcelDataFormatException("Unknown attribute of col tag. Name of unknown attribute - " + Attribute.Name + ".");
                    }
                }
                // Min greater than Max is not rejected; the loop below then adds nothing for that
                // element.
                if (Min < 0 || Min > MaxXmlColumnCount)
                {
                    throw new ExcelDataFormatException("Incorrect value of min - attribute. Value of min - attribute = " + Min.ToString(CultureInfo.InvariantCulture) + ".");
                }
                if (Max < 0 || Max > MaxXmlColumnCount)
                {
                    throw new ExcelDataFormatException("Incorrect value of max - attribute. Value of max - attribute = " + Max.ToString(CultureInfo.InvariantCulture) + ".");
                }
                // Only a custom width is kept, scaled to 1/256 units: 8.43 gives 2158.08, and the
                // int cast below truncates it to 2158. Otherwise the width attribute is dropped
                // and DefColWidth, as it stands when this runs, is used.
                if (CustomWidth == 1)
                {
                    Width *= 256;
                }
                else
                {
                    Width = DefColWidth;
                }
                for (int Column = Min; Column <= Max; Column++)
                {
                    // The XML style index is shifted by 21 before it indexes XfTable, so style 0
                    // uses entry 21 and style 3 uses entry 24.
                    BasicExcelCellStyle BECS = new BasicExcelCellStyle(ParentWorksheet.ParentWbook.XfTable[Style + 15 + 6], new BasicExcelCell(ParentWorksheet));
                    // XML min and max are one-based while keys are zero-based, so min="1" max="3"
                    // fills keys 0 to 2. The binary overload below uses its indexes unchanged.
                    ColumnDescriptor CD = new ColumnDescriptor(Column-1, (int)Width, Hidden, BECS);
                    CD.bestFit = BestFit;
                    // Overlapping col elements overwrite earlier descriptors, so the last element
                    // that covers a column wins.
                    columnDescriptorList[Column - 1] = CD;
                }
            }
        }

        /// <summary>
        /// Describes column information for a single column or a number of consecutive columns in the Column Excel data.
        /// </summary>        
        public void AddColumnInfo(ColInfo ColInfo)
        {
            ColumnDescriptor CD;
            // The binary width goes in without the scaling the XML path applies.
            for(int Column = ColInfo.FirstColumn; Column <= ColInfo.LastColumn; Column++)
            {
                BasicExcelCellStyle BECS = new BasicExcelCellStyle(ParentWorksheet.ParentWbook.XfTable[ColInfo.XFIndex], new BasicExcelCell(ParentWorksheet));
                CD = new ColumnDescriptor(Column, ColInfo.Width, ColInfo.Hidden, BECS);
                columnDescriptorList[Column] = CD;
            }           
        }

        /// <summary>
        /// Gets the column descriptor by the column index.
        /// </summary>
        public ColumnDescriptor this[int Index]
        {
            get
            {
                // Reading an absent index creates and stores a default descriptor, so Count,
                // Values and WriteTo then include that column.
                if (columnDescriptorList.ContainsKey(Index))
                {
                    return columnDescriptorList[Index];
                }
                else
                {
                    BasicExcelCellStyle CellStyle = new BasicExcelCellStyle(ParentWorksheet.XFEmptyCell, new BasicExcelCell(ParentWorksheet));
                    columnDescriptorList[Index] = new ColumnDescriptor(Index, DefColWidth, 0, CellStyle);
                    return columnDescriptorList[Index];
                }
            }
        }

        /// <summary>
        /// Gets the array of all values of column information in the ColumnInfoCollection.
        /// </summary>
        public ColumnDescriptor[] Values
        {
            get
            {
                // Descriptors come out in ascending column order.
                ColumnDescriptor[] Values = new ColumnDescriptor[columnDescriptorList.Count];
                columnDescriptorList.Values.CopyTo(Values, 0);
                return Values;
            }
        }

        /// <summary>
        /// Gets the number of columns the ColumnInfoCollection contains.
        /// </summary>
        public int Count
        {
            get { return columnDescriptorList.Count; } 
        }

        /// <summary>
        /// Gets or sets the value of default width of columns in symbols of default font.
        /// </summary>
        public short DefColumnWidth
        {
            get
            {                
                // DefColWidth is held in 1/256 units: 2341 / 256 * 7 = 64.01, returned as 64.
                // Math.Round sends exact halves to the even neighbour.
                return (short)Math.Round(DefColWidth / (double)256 * 7);
            }
            set
            {                
                if (value < 0 || value > 32767)
                {
                    throw new ExcelException("Incorrect width of column."); 
                }
                // Convert.ToInt16 rounds to nearest, so 64 gives 2340.57 and is stored as 2341.
                // From 896 up the product reaches 32768 and Convert.ToInt16 throws
                // OverflowException, so only 0 to 895 are stored.
                double coeff = value / (double)7;
                Int16 Width = Convert.ToInt16(coeff * 256);
                DefColWidth = Width;
            }
        }

        /// <summary>
        /// Gets the value of the column width in symbols of the default font.
        /// </summary>
        /// <param name="ColIndex">Column index.</param>
        public int GetColumnWidth(int ColIndex)
        {            
            if (columnDescriptorList.ContainsKey(ColIndex))
            {
                double w = columnDescriptorList[ColIndex].ColumnWidth / (double)256;
                double ww = w * 7;
                // The stored width is rounded to 1/256 of a symbol, so it is rounded back.
                return (int)Math.Round(ww);                
            }
            else
            {
                // Unlike the indexer, an absent column is not added here.
                return DefColumnWidth;
            }
        }

        /// <summary>
        /// Sets the value of the column width in symbols of the default font.
        /// </summary>
        /// <param name="ColIndex">Column index.</param>
        /// <param name="ColWidth">Column width in symbols of the default font.</param>        
        public void SetColumnWidth(int ColIndex, int ColWidth)
        {
            // A width equal to the rounded default goes through SetDefColumnWidth, which only
            // changes existing descriptors, so no descriptor is created for such a column.
            if (ColWidth == DefColumnWidth)
            {
                SetDefColumnWidth(ColIndex);
                return;
            }

            double c = ColWidth / (double)7;
            // Same scaling and the same 895 limit as the DefColumnWidth setter.
            Int16 Width = Convert.ToInt16(c * 256);

            if (columnDescriptorList.ContainsKey(ColIndex))
            {
                ColumnDescriptor CD = columnDescriptorList[ColIndex];
                CD.ColumnWidth = Width;
                // The write-back keeps the change whether ColumnDescriptor is a class or a struct.
                columnDescriptorList[ColIndex] = CD;
            }
            else
            {
                BasicExcelCellStyle CellStyle = new BasicExcelCellStyle(ParentWorksheet.XFEmptyCell,new BasicExcelCell(ParentWorksheet));
                ColumnDescriptor CD = new ColumnDescriptor(ColIndex, Width, 0, CellStyle);
                columnDescriptorList[ColIndex] = CD;
            }
        }

        /// <summary>
        /// Sets for the column width default value in symbols of the default font.
        /// </summary>
        /// <param name="ColIndex">Column index.</param>            
        public void SetDefColumnWidth(int ColIndex)
        {
            if (columnDescriptorList.ContainsKey(ColIndex))
            {
                ColumnDescriptor CD = columnDescriptorList[ColIndex];
                CD.ColumnWidth = DefColWidth;
                columnDescriptorList[ColIndex] = CD;
            }
        }
        
        /// <summary>
        /// Gets the column descriptor by the column index. If the there is no descriptor for the column, 
        /// it will be created with default values.
        /// </summary>
        /// <param name="index">Column index.</param>
        /// <returns>The column descriptor.</returns>
        public ColumnDescriptor GetColumnDescriptor(int index)
        {
            // As with the indexer, the created descriptor stays in the list.
            if (!columnDescriptorList.ContainsKey(index))
            {
                BasicExcelCellStyle CellStyle = new BasicExcelCellStyle(ParentWorksheet.XFEmptyCell, new BasicExcelCell(ParentWorksheet));
                ColumnDescriptor descriptor = new ColumnDescriptor(index, DefColWidth, 0, CellStyle);
                columnDescriptorList[index] = descriptor;
            }
            return columnDescriptorList[index];
        }


        #region Internal methods                        
        /// <summary>
        /// Removes information about the specified column.
        /// </summary>
        /// <param name="Index">Column index.</param>
        internal void RemoveColumnInfo(int Index)
        {
            // A copy of the keys, because the loop changes the list; the removed column's own
            // descriptor goes first.
            IList<int> indexesArray = new List<int>(columnDescriptorList.Keys);
            columnDescriptorList.Remove(Index);
            // Keys are walked in ascending order, so each descriptor moves to k - 1, which the
            // removal or the previous move has just freed. Keys {2,5,6} with Index 5 become {2,5}.
            // With Index 3, which is absent, they become {2,4,5}.
            for (int I = 0; I < indexesArray.Count; I++)
            {
                if (indexesArray[I] > Index)
                {
                    ColumnDescriptor CD = columnDescriptorList[indexesArray[I]];
                    CD.ColumnIndex--;
                    columnDescriptorList.Remove(indexesArray[I]);
                    columnDescriptorList[CD.ColumnIndex] = CD;
                }
            }
        }

        /// <summary>
        /// Inserts a column descriptor in the specified location.
        /// </summary>
        /// <param name="index">The column index.</param>
        /// <param name="descriptor">Column descriptor for insertion.</param>
        internal void InsertColumnDescriptor(int index, ColumnDescriptor descriptor)
        {
            // Keys need not be contiguous, so the existing ones from index up are moved one
            // right, highest first.
            IList<int> keys = new List<int>(columnDescriptorList.Keys);
            // Moving the highest key first keeps k + 1 free when k moves. The loop stops at the
            // first key below index because the keys are sorted. Keys {1,3,4} with index 3 become
            // {1,4,5} before the new descriptor takes 3.
            for (int i = keys.Count - 1; i >= 0 && keys[i] >= index; i--)
            {
                ColumnDescriptor moved = columnDescriptorList[keys[i]];
                columnDescriptorList.Remove(keys[i]);
                moved.ColumnIndex++;
                columnDescriptorList[keys[i] + 1] = moved;
            }
            // The inserted descriptor keeps whatever ColumnIndex it carries; only the moved ones
            // are adjusted.
            columnDescriptorList[index] = descriptor;
        }

        /// <summary>
        /// Writes the default column width and the column information into the writer.
        /// </summary>       
        public void WriteTo(WorkbookWriter writer)
        {
            // The record id and length go out through NotCryptedWrite, while the payload uses
            // Write.
            writer.NotCryptedWrite((Int16)ExcelBiffRecordNames.Defcolwidth);
            writer.NotCryptedWrite((Int16)2);
            // Integer division throughout: 2341 * 7 / 256 / 8 = 8.
            writer.Write((Int16)((DefColWidth * 7 / 256) / 8));
            int[] ColInfoIndexes;
            // At most 255 COLINFO records are written, taken from the lowest 255 keys, and higher
            // columns are left out. Exactly 255 keys take the second branch with the same result.
            if (columnDescriptorList.Keys.Count < 255)
            {
                ColInfoIndexes = new int[columnDescriptorList.Count];
                columnDescriptorList.Keys.CopyTo(ColInfoIndexes, 0);
            }
            else
            {
                ColInfoIndexes = new int[255];
                for (int i = 0; i < 255; i++)
                {
                    ColInfoIndexes[i] = columnDescriptorList.Keys[i];
                }
            }
            for (int i = 0; i < ColInfoIndexes.Length; i++)
            {
                writer.NotCryptedWrite((Int16)ExcelBiffRecordNames.Colinfo);
                // The 12 declared bytes are five Int16 fields plus IndXF, so IndXF has to write
                // two bytes.
                writer.NotCryptedWrite((Int16)12);
                // Each column is written as its own range, with equal first and last index.
                writer.Write((Int16)ColInfoIndexes[i]);
                writer.Write((Int16)ColInfoIndexes[i]);
                writer.Write((Int16)columnDescriptorList[ColInfoIndexes[i]].ColumnWidth);
                writer.Write((columnDescriptorList[ColInfoIndexes[i]].ColumnStyle).IndXF);
                writer.Write((Int16)columnDescriptorList[ColInfoIndexes[i]].Hidden);
                writer.Write((Int16)0);
            }            
        }
        #endregion
    }
}
