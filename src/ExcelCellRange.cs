//-------------------------------------------------------------------------

namespace Docs.Excel
{
    // ExcelCellRange - class that represents range of ExcelCell with some row index
    //                  (or some column index)
    // Purpose :        ExcelCellRange can content cells with different column index
    //                  and one row index, or cells with different row index and
    //                  one column index
    //                  It`s very unsafe type
    // Functions:
    // ctor( sheet, style, index, cells, rowFlag ) - constructs ExcelCellRange from parent
    //     ExcelWorksheet sheet; default cell style; row (or column) index; 
    //     some SortedList cells with ExcelCells and flag of row range
    // MergedStyle( cellStyle, style ) - private member, merges ExcelCellStyles
    // this[] - cell indexator, returns ExcelCell with colulm index and with current row index
    // Heigth() - number of rows in ExcelCellRange: 1 for row, else row index of last cell
    // Width() - number of columns in ExcelCellRange: 1 for column, else column index of last cell
    public class ExcelCellRange
    {
        /// <summary>
        /// Cells along this range, keyed by column index for a row range and by row index for a
        /// column range; SortedList keeps them in ascending key order, which Heigth and Width rely
        /// on.
        /// </summary>
        System.Collections.Generic.SortedList<int,BasicExcelCell> ExcelCells;
        ExcelWorksheet ParentWsheet;
        /// <summary>
        /// For a column range this holds the column index; the getter then passes it as the column
        /// to BasicExcelCell and to the column-style lookup.
        /// </summary>
        int RowIndex;
        /// <summary>
        /// Style given to the cells the getter creates for indices that have no entry yet.
        /// </summary>
        BasicExcelCellStyle Style;
        /// <summary>
        /// True for a row range, where Index is a column index; false for a column range, where
        /// Index is a row index.
        /// </summary>
        bool IsRow;
        //---------------------------------------------------------------------
        internal ExcelCellRange( ExcelWorksheet WSheet, BasicExcelCellStyle CellStyle, int IndexOfRow, 
            System.Collections.Generic.SortedList<int, BasicExcelCell> Cells, bool RowFlag )
        {
            ParentWsheet = WSheet;
            Style = CellStyle;
            RowIndex = IndexOfRow;
            IsRow = RowFlag;
            // The list is held by reference, not copied.
            ExcelCells = Cells;
        }
        //---------------------------------------------------------------------
        void MergedStyle( BasicExcelCellStyle cellStyle, BasicExcelCellStyle style )
        {
            // Each field the cell still holds at its fixed default value takes the column style's
            // value, and a field already set to anything else is kept. A cell created with a bold
            // column style thus becomes bold unless it has its own weight.
            if( cellStyle._BordersStyle.BottomLineColor == ColorPalette.GetColor( 0 ) )
                cellStyle._BordersStyle.BottomLineColor = style._BordersStyle.BottomLineColor;
            if( cellStyle._BordersStyle.BottomLineStyle == 0 )
                cellStyle._BordersStyle.BottomLineStyle = style._BordersStyle.BottomLineStyle;
            if( cellStyle._BordersStyle.Diagonal == 0 )
                cellStyle._BordersStyle.Diagonal = style._BordersStyle.Diagonal;
            if( cellStyle._BordersStyle.DiagonalLineColor == ColorPalette.GetColor( 0 ) )
                cellStyle._BordersStyle.DiagonalLineColor = style._BordersStyle.DiagonalLineColor;
            if( cellStyle._BordersStyle.DiagonalLineStyle == 0 )
                cellStyle._BordersStyle.DiagonalLineStyle = style._BordersStyle.DiagonalLineStyle;
            if( cellStyle._BordersStyle.LeftLineColor == ColorPalette.GetColor( 0 ) )
                cellStyle._BordersStyle.LeftLineColor = style._BordersStyle.LeftLineColor;
            if( cellStyle._BordersStyle.LeftLineStyle == 0 )
                cellStyle._BordersStyle.LeftLineStyle = style._BordersStyle.LeftLineStyle;
            if( cellStyle._BordersStyle.RightLineColor == ColorPalette.GetColor( 0 ) )
                cellStyle._BordersStyle.RightLineColor = style._BordersStyle.RightLineColor;
            if( cellStyle._BordersStyle.RightLineStyle == 0 )
                cellStyle._BordersStyle.RightLineStyle = style._BordersStyle.RightLineStyle;
            if( cellStyle._BordersStyle.TopLineColor == ColorPalette.GetColor( 0 ) )
                cellStyle._BordersStyle.TopLineColor = style._BordersStyle.TopLineColor;
            if( cellStyle._BordersStyle.TopLineStyle == 0 )
                cellStyle._BordersStyle.TopLineStyle = style._BordersStyle.TopLineStyle;
            if( cellStyle._BackgroundColor == ColorPalette.GetColor( 0x41 ) )
                cellStyle._BackgroundColor = style._BackgroundColor;
            if( cellStyle._PatternFillStyle == 0 )
                cellStyle._PatternFillStyle = style._PatternFillStyle;
            if( cellStyle._PatternForeColor == ColorPalette.GetColor( 0x40 ) )
                cellStyle._PatternForeColor = style._PatternForeColor;
            if( cellStyle._Font._BoldStyle == 400 )
                cellStyle._Font._BoldStyle  = style._Font._BoldStyle;
            // The font colour is compared by ARGB value only, so colours that have the same
            // components but are named differently still count as equal.
            if( cellStyle._Font._Color.ToArgb() == ColorPalette.GetColor( 0x7FFF ).ToArgb() )
                cellStyle._Font._Color      = style._Font._Color;
            if( cellStyle._Font._Height == 200 )
                cellStyle._Font._Height     = style._Font._Height;
            if( cellStyle._Font._Atributes == 0 )
                cellStyle._Font._Atributes = style._Font._Atributes;
            if( cellStyle._Font._Script == TypeOfScript.None )
                cellStyle._Font._Script = style._Font._Script;
            if( cellStyle._Font._Underline == TypeOfUnderline.None )
                cellStyle._Font._Underline = style._Font._Underline;
            if( cellStyle._Font._Name == "Arial Cyr" )
                cellStyle._Font._Name       = style._Font._Name;
            if( cellStyle._HAlignment == TypeOfHAlignment.General )
                cellStyle._HAlignment = style._HAlignment;
            if( cellStyle._VAlignment == TypeOfVAlignment.Bottom )
                cellStyle._VAlignment = style._VAlignment;
            if( cellStyle._Locked == 1 )
                cellStyle._Locked = style._Locked;
            if( cellStyle._StringFormat == "" )
                cellStyle._StringFormat = style._StringFormat;
            if( cellStyle._Rotation == 0 )
                cellStyle._Rotation = style._Rotation;
            if( cellStyle._Hidden == 0 )
                cellStyle._Hidden = style._Hidden;
            if( cellStyle._WrapText == 0 )
                cellStyle._WrapText = style._WrapText;
            if( cellStyle._Indent == 0 )
                cellStyle._Indent = style._Indent;
            if( cellStyle._ShrinkToFit == 0 )
                cellStyle._ShrinkToFit = style._ShrinkToFit;
        }
        //---------------------------------------------------------------------
        public ExcelCell this[ int Index ]
        {
            get{
                // The bound depends on the axis: a column range indexes rows, 0 to 1048575, and a
                // row range indexes columns, 0 to 16383. Anything outside throws before any
                // lookup.
                if( !IsRow )
                    { if( Index < 0 || Index > 1048575 ) 
                        throw new 
                        ExcelRowIndexException("Incorrect index of ExcelRow.");}
                else 
                    { if( Index < 0 || Index > 16383 )
                    throw new ExcelColumnIndexException("Incorrect index of ExcelColumn."); }
              
                // Collects every underlying cell that the returned ExcelCell will wrap: one cell,
                // or all cells of a merged block.
                System.Collections.Generic.List<BasicExcelCell>  cells = 
                        new System.Collections.Generic.List<BasicExcelCell>();
                ExcelCell cell;
                // An existing entry is wrapped as it is, with no style merging.
                if( ExcelCells.ContainsKey( Index ) )
                {
                    // A merged cell expands to its whole block, read row by row from the
                    // worksheet. Rows 1 to 2 and columns 0 to 1 give four cells in the order
                    // (1,0), (1,1), (2,0), (2,1), so a change made through the result reaches the
                    // whole block.
                    if( ExcelCells[ Index ].IsMerged )
                    {
                        int firstRow = ExcelCells[ Index ].MergedCells.FirstRow;
                        int firstColumn = ExcelCells[ Index ].MergedCells.FirstColumn;
                        int lastRow = ExcelCells[ Index ].MergedCells.LastRow;
                        int lastColumn = ExcelCells[ Index ].MergedCells.LastColumn;
                        for( int i = firstRow; i <= lastRow; ++i )
                        for( int j = firstColumn; j <= lastColumn; ++j )
                        {
                            cells.Add( ParentWsheet.Rows[ i ][ j ] );
                        }
                    }
                    else
                    cells.Add( ExcelCells[ Index ] );
                    cell = new ExcelCell( ParentWsheet, cells );
                }
                else
                {
                    // A missing index makes a new cell from the range style, fills its unset
                    // fields from its column's style, and stores it in the worksheet rows.
                    BasicExcelCell basicCell;
                    if( IsRow )
                    { 
                        // In a row range RowIndex is the row and Index is the column, and the
                        // constructor takes the row before the column.
                        basicCell = new BasicExcelCell( Style, ParentWsheet, RowIndex, Index );
                        MergedStyle( basicCell._CellStyle, ParentWsheet.ColumnWidths.GetColumnDescriptor( Index ).ColumnStyle );
                        ParentWsheet.Rows[ RowIndex ][ Index ] = basicCell;
                    }
                    else
                    { 
                        // In a column range the roles swap: Index is the row and RowIndex is the
                        // column, both for the constructor and for the column-style lookup.
                        basicCell = new BasicExcelCell( Style, ParentWsheet, Index, RowIndex );
                        MergedStyle( basicCell._CellStyle, ParentWsheet.ColumnWidths.GetColumnDescriptor( RowIndex ).ColumnStyle );
                        ParentWsheet.Rows[ Index ][ RowIndex ] = basicCell;
                    }
                    // A new cell is never merged, so the result wraps exactly one cell.
                    cells.Add( basicCell );
                    cell = new ExcelCell( ParentWsheet, cells );
                }
                return cell;
            }
            set{
                // Stores the first cell of value at Index, with the row and column swapped for a
                // column range as in the getter.
                if( IsRow )
                    ParentWsheet.Rows[ RowIndex ][ Index ] = value.ExcelCells[ 0 ];
                else
                    ParentWsheet.Rows[ Index ][ RowIndex ] = value.ExcelCells[ 0 ];
            }
        }
        //---------------------------------------------------------------------
        public int Heigth
        {
            // A row range is one row high. A column range reports the row index of its last entry,
            // which is its largest key, and 0 when it has no entries. Entries at rows 2 and 7 give
            // 7.
            get{
                if( IsRow )
                    return 1;
                System.Collections.Generic.IList<BasicExcelCell> list = ExcelCells.Values;
                if( list.Count == 0 )
                    return 0;
                return list[ list.Count - 1 ]._CellIndex.RowIndex;                
            }
        }
        //---------------------------------------------------------------------
        public int Width
        {
            // Mirrors Heigth: a column range is one column wide. A row range reports the column
            // index of its entry with the largest key, and 0 when it has none. Entries at columns
            // 0 and 4 give 4.
            get{
                if( !IsRow )
                    return 1;    
                System.Collections.Generic.IList<BasicExcelCell> list = ExcelCells.Values;
                if( list.Count == 0 )
                    return 0;
                return list[ list.Count - 1 ]._CellIndex.ColumnIndex;
            }
        }
        //---------------------------------------------------------------------
    }
}
//-------------------------------------------------------------------------
