using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Docs.Excel.Converting {
    /// <summary>
    /// Rappresenta una cella della griglia
    /// </summary>
    internal class GridCell {
        /// <summary>
        /// La larghezza della cella in pixsel
        /// </summary>
        public int Width;
        /// <summary>
        /// La larghezza in formato originale
        /// </summary>
        public string OriginalWidth;
        /// <summary>
        /// Il numero di righe che la cella occupa
        /// </summary>
        public int RowSpan;
        /// <summary>
        /// Il numero di colonne che la cella occupa
        /// </summary>
        public int ColSpan;
        /// <summary>
        /// Il numero di righe in cui la cella è assorbita
        /// </summary>
        public int mergedRow;
        /// <summary>
        /// Il numero di colonne in cui la cella è assorbita
        /// </summary>
        public int MergedColumn;
        /// <summary>
        /// Indica se la cella è unita con delle righe o no
        /// </summary>
        public SpanStatus RowSpanStatus;
        /// <summary>
        /// Indica se la cella è unita con delle colonne o no
        /// </summary>
        public SpanStatus ColSpanStatus;
        /// <summary>
        /// Una lista di liste di celle
        /// </summary>
        public List<List<GridCell>> InsideCellList;
        /// <summary>
        /// Il testo presente nella cella
        /// </summary>
        public string Text;
        /// <summary>
        /// Lo stile della cella
        /// </summary>
        public GridStyle Style;
        /// <summary>
        /// Crea una nuova Gridcell con dimensione, righe e colonne
        /// </summary>        
        public GridCell(string width, int rowSpan, int colSpan) {
            // Both constructors leave Width at 0. PlaceWidth sets it, and must run before
            // GetWidthList or PlaceExcelCell read it.
            InsideCellList = new List<List<GridCell>>();

            OriginalWidth = width;
            RowSpan = rowSpan;
            ColSpan = colSpan;

            // Any positive span, including 1, marks the cell as the start of a span. Zero or less
            // marks none.
            if (rowSpan > 0) {
                RowSpanStatus = SpanStatus.start;
            } else {
                RowSpanStatus = SpanStatus.none;
            }

            if (colSpan > 0) {
                ColSpanStatus = SpanStatus.start;
            } else {
                ColSpanStatus = SpanStatus.none;
            }

            mergedRow = 0;
            MergedColumn = 0;
            Style = new GridStyle();
            Text = string.Empty;
        }

        /// <summary>
        /// Crea una nuova gridcell con dimensione, righe colonne e stato di riga, colonna
        /// </summary>
        public GridCell(string width, int rowSpan, int colSpan, SpanStatus rowSpanStatus, SpanStatus colSpanStatus) {
            InsideCellList = new List<List<GridCell>>();

            OriginalWidth = width;
            RowSpan = rowSpan;
            ColSpan = colSpan;
            RowSpanStatus = rowSpanStatus;
            ColSpanStatus = colSpanStatus;
            mergedRow = 0;
            MergedColumn = 0;

            Style = new GridStyle();
            Text = string.Empty;
        }

        /// <summary>
        /// Calcola la larghezza della cella
        /// </summary>        
        private void CalculationWidth(int availableWidth) {
            // PlaceWidth calls this on every inner cell before the column widths are reconciled,
            // and the result is then overwritten.
            Width = ConvertWidth(OriginalWidth, availableWidth);
        }

        /// <summary>
        /// Assegna la larghezza alle celle comprese le celle incapsulate
        /// </summary>        
        public void PlaceWidth(int availableWidth) {
            // A cell without inner rows takes its own width, with percentages resolved against
            // availableWidth.
            if (InsideCellList.Count == 0) {
                Width = ConvertWidth(OriginalWidth, availableWidth);
            } else {
                int maxRowColSpan = 0;
                //Ripristina pezzi mancanti delle tabelle
                for (int rowIndex = 0; rowIndex < InsideCellList.Count; rowIndex++) {
                    if (InsideCellList[rowIndex].Count > maxRowColSpan) {
                        maxRowColSpan = InsideCellList[rowIndex].Count;
                    }
                }

                // Short rows are padded to the length of the longest row. The last cell spans the
                // missing columns, and zero-width cells marked continued fill them. Example: with
                // a longest row of 4 and this row at 2 cells, the last cell gets ColSpan 4 - 1 = 3
                // and two fillers are added.
                for (int rowIndex = 0; rowIndex < InsideCellList.Count; rowIndex++) {
                    if (InsideCellList[rowIndex].Count < maxRowColSpan) {
                        InsideCellList[rowIndex][InsideCellList[rowIndex].Count - 1].ColSpanStatus = SpanStatus.start;
                        // This is computed before the fillers are added, so the count includes the
                        // last cell itself.
                        InsideCellList[rowIndex][InsideCellList[rowIndex].Count - 1].ColSpan = maxRowColSpan - (InsideCellList[rowIndex].Count - 1);

                        for (int i = InsideCellList[rowIndex].Count; i < maxRowColSpan; i++) {
                            InsideCellList[rowIndex].Add(new GridCell("0", 0, 0, SpanStatus.none, SpanStatus.continued));
                        }
                    }
                }

                //Calcola la larghezza di ogni cella
                for (int rowIndex = 0; rowIndex < InsideCellList.Count; rowIndex++) {
                    for (int columnIndex = 0; columnIndex < InsideCellList[rowIndex].Count; columnIndex++) {
                        InsideCellList[rowIndex][columnIndex].CalculationWidth(availableWidth);
                    }
                }

                // After padding every row has the same count, so row 0 sizes the array for all
                // columns.
                int[] sizeMatch = new int[InsideCellList[0].Count];


                //Trova delle possibili misure delle celle
                for (int rowIndex = 0; rowIndex < InsideCellList.Count; rowIndex++) {
                    for (int columnIndex = 0; columnIndex < InsideCellList[rowIndex].Count; columnIndex++) {
                        if (InsideCellList[rowIndex][columnIndex].Width > 0) {
                            if (InsideCellList[rowIndex][columnIndex].ColSpan > 0) {
                                sizeMatch[columnIndex] = InsideCellList[rowIndex][columnIndex].Width / InsideCellList[rowIndex][columnIndex].ColSpan;
                            } else {
                                sizeMatch[columnIndex] = InsideCellList[rowIndex][columnIndex].Width;
                            }
                        }
                    }
                }

                int numberOfZeros = 0;
                int defaultWidth = 0;

                //Assegna a delle celle senza larghezza una larghezza predefinita
                for (int i = 0; i < sizeMatch.Length; i++) {
                    if (sizeMatch[i] == 0) {
                        numberOfZeros++;
                    } else {
                        defaultWidth += sizeMatch[i];
                    }
                }

                int widthToAdd = 0;

                // The width left after the known columns is split evenly, with integer division,
                // among the columns that have none. Example: availableWidth 600 with known widths 200
                // and 100 gives each of two unknown columns 150. With no unknown columns nothing
                // is added.
                if (numberOfZeros > 0) {
                    widthToAdd = (availableWidth - defaultWidth) / numberOfZeros;
                }


                for (int i = 0; i < sizeMatch.Length; i++) {
                    if (sizeMatch[i] == 0) {
                        sizeMatch[i] = widthToAdd;
                    }
                }

                //Assegna le larghezze standard alle celle 
                for (int rowIndex = 0; rowIndex < InsideCellList.Count; rowIndex++) {
                    for (int columnIndex = 0; columnIndex < InsideCellList[rowIndex].Count; columnIndex++) {
                        InsideCellList[rowIndex][columnIndex].Width = sizeMatch[columnIndex];
                    }
                }

                //Calcola il possibile inserimento di tabelle annidate 
                for (int i = 0; i < InsideCellList.Count; i++) {
                    for (int j = 0; j < InsideCellList[i].Count; j++) {
                        if (InsideCellList[i][j].InsideCellList.Count > 0) {
                            InsideCellList[i][j].PlaceWidth(InsideCellList[i][j].Width);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restituisce una lista di posizioni
        /// </summary>        
        public List<int> GetWidthList(int startPosition) {
            // Returns the right edge of every leaf cell, offset by startPosition. Each inner row
            // starts again from startPosition, so rows can repeat edges. Example: startPosition 0
            // and a row of widths 100 and 200 give 100 and 300.
            int position;
            List<int> widthList = new List<int>();
            if (InsideCellList.Count > 0) {
                for (int i = 0; i < InsideCellList.Count; i++) {
                    position = 0;
                    for (int j = 0; j < InsideCellList[i].Count; j++) {
                        widthList.AddRange(InsideCellList[i][j].GetWidthList(startPosition + position));
                        position += InsideCellList[i][j].Width;
                    }
                }
            } else {
                widthList.Add(startPosition + Width);

            }
            return widthList;
        }

        /// <summary>
        /// Converte una larghezza stringa in un numero .
        /// </summary>        
        private int ConvertWidth(string widthString, int availableWidth) {
            // Only the first run of digits is read, and the width is a percentage only when
            // exactly "%" follows it. Example: "50%" with availableWidth 600 gives 300, and "120px"
            // gives 120. A width with no digits throws FormatException.
            Match widthMatch = Regex.Match(widthString, "[0-9]+");
            string sizeType = widthString.Substring(widthMatch.Index + widthMatch.Length);
            if (sizeType == "%")
                return availableWidth * Convert.ToInt32(widthMatch.Value) / 100;
            else
                return Convert.ToInt32(widthMatch.Value);
        }

        /// <summary>
        /// Inserisce la GridCell in ExcelSpreadSheet nella posizione indicata
        /// </summary>
        public int PlaceExcelCell(ExcelWorkbook workbook, List<int> widthList, int rowIndex, int columnIndex, int sensitivity) {
            // Returns the number of extra sheet columns this cell took, so the caller can shift
            // the cells after it.
            if (InsideCellList.Count == 0) {
                // The cell's right edge is its width plus the left edge of its column, which is
                // widthList[columnIndex - 1].
                int resWidth = Width;

                if (columnIndex > 0)
                    resWidth += widthList[columnIndex - 1];

                // The first boundary at or beyond the right edge, less sensitivity, ends the
                // merge. Example: widthList 100, 200, 300 with columnIndex 1 and Width 200 gives
                // an edge of 300 and MergedColumn 1.
                for (int i = columnIndex; i < widthList.Count; i++) {
                    if (resWidth - widthList[i] <= sensitivity) {
                        MergedColumn = i - columnIndex;
                        break;
                    }
                }

                // The parent fills mergedRow before this call. Either kind of span merges the
                // whole rectangle from the origin cell.
                if (mergedRow > 0 || MergedColumn > 0) {
                    string address = new ExcelCellAddress((rowIndex), (columnIndex)) + ":" + new ExcelCellAddress(rowIndex + mergedRow, columnIndex + MergedColumn);
                    workbook._Worksheets[0]._Cells[address].IsMerged = true;
                }

                string strOrigin = new ExcelCellAddress(rowIndex, columnIndex).ToString();
                workbook._Worksheets[0]._Cells[strOrigin].Value = Text;
                workbook._Worksheets[0]._Cells[strOrigin].Style.WrapText = true;
                this.Style.ToExcelStyle(workbook._Worksheets[0]._Cells[strOrigin].Style.BasicStyle);
            } else {
                // Each child is placed at an offset that grows with the columns and rows its
                // earlier siblings took.
                int subtractionRows = 0;
                int subtractionMerges = 0;
                int staticMerges = MergedColumn;
                int maxMergeRows = 0;

                for (int i = 0; i < InsideCellList.Count; i++) {
                    // Each inner row starts from the column offset the cell had on entry.
                    MergedColumn = staticMerges;

                    subtractionMerges = 0;
                    for (int j = 0; j < InsideCellList[i].Count; j++) {
                        if (InsideCellList[i][j].InsideRows > maxMergeRows) {
                            maxMergeRows = InsideCellList[i][j].InsideRows;
                        }

                        // A nested table wider than one column pushes the following cells right by
                        // its extra columns.
                        if (j > 0 && InsideCellList[i][j - 1].InsideColumns > 0) {
                            subtractionMerges += InsideCellList[i][j - 1].InsideColumns - 1;
                        }

                        // This adds to the mergedRow and Width of the children, so a cell must be
                        // placed only once.
                        if (InsideCellList[i][j].RowSpanStatus == SpanStatus.start) {
                            for (int merges = 1; merges < InsideCellList[i][j].RowSpan; merges++) {
                                InsideCellList[i][j].mergedRow += InsideCellList[i + merges][j].mergedRow;
                            }
                            InsideCellList[i][j].mergedRow += InsideCellList[i][j].RowSpan - 1;
                        }

                        // The spanning cell absorbs the widths of the cells it covers before it is
                        // placed. Advancing j skips the covered cells, and ColSpan - 1 is taken
                        // off MergedColumn because j already counts those columns.
                        if (InsideCellList[i][j].ColSpanStatus == SpanStatus.start) {
                            for (int merges = 0; merges < InsideCellList[i][j].ColSpan - 1; merges++) {
                                InsideCellList[i][j].Width += InsideCellList[i][j + merges + 1].Width;
                            }

                            MergedColumn += InsideCellList[i][j].PlaceExcelCell(workbook, widthList, rowIndex + subtractionRows + i, columnIndex + MergedColumn + j + subtractionMerges, sensitivity);
                            MergedColumn -= InsideCellList[i][j].ColSpan - 1;
                            j += InsideCellList[i][j].ColSpan - 1;
                        } else if (InsideCellList[i][j].RowSpanStatus == SpanStatus.continued) {
                            MergedColumn += InsideCellList[i - 1][j].MergedColumn;
                        } else {
                            MergedColumn += InsideCellList[i][j].PlaceExcelCell(workbook, widthList, rowIndex + subtractionRows + i, columnIndex + MergedColumn + j + subtractionMerges, sensitivity);
                        }

                    }

                    // The tallest nested table in this row pushes every later row down by its
                    // inner rows minus one. Example: 3 inner rows move the next row down by 2.
                    if (maxMergeRows > 0) {
                        maxMergeRows--;
                        subtractionRows += maxMergeRows;
                        maxMergeRows = 0;
                    }
                }
            }

            return MergedColumn;
        }

        /// <summary>
        /// Riorganizza le celle delle tables nidificate,processando,in particolar modo, quelle unite con Rowspan
        /// </summary>
        public void MergingRow() {
            // In each row, cells shorter than the row's tallest nested table are stretched to
            // match it. Example: if the tallest has 3 inner rows, a plain cell gets MergedRow 3 -
            // 0 - 1 = 2 and spans 3 sheet rows, while a nested cell with 2 rows gets 1.
            int temp;
            for (int i = 0; i < InsideCellList.Count; i++) {
                int maxInsideRow = 0;
                for (int j = 0; j < InsideCellList[i].Count; j++) {
                    if (InsideCellList[i][j].InsideRows > maxInsideRow) {
                        maxInsideRow = InsideCellList[i][j].InsideRows;
                    }
                }
                for (int j = 0; j < InsideCellList[i].Count; j++) {
                    temp = maxInsideRow - InsideCellList[i][j].InsideRows;
                    if (maxInsideRow > 0 && InsideCellList[i][j].InsideRows == 0) {
                        temp--;
                    }
                    InsideCellList[i][j].MergedRow = temp;
                }
            }
        }

        /// <summary>
        /// Restituisce il numero di righe che insistono all'interno della cella
        /// </summary>
        public int InsideRows {
            get {
                // A leaf gives 0. Each row counts once, plus the extra rows of its tallest nested
                // table. Example: 2 rows, one of which holds a 3-row table, give 2 + 2 = 4.
                int insideRows = InsideCellList.Count;
                for (int i = 0; i < InsideCellList.Count; i++) {
                    int tableRows = 0;
                    for (int j = 0; j < InsideCellList[i].Count; j++) {
                        if (InsideCellList[i][j].InsideRows > tableRows) {
                            tableRows = InsideCellList[i][j].InsideRows;
                        }
                    }
                    if (tableRows > 0) {
                        insideRows += tableRows - 1;
                    }
                }
                return insideRows;
            }
        }

        /// <summary>
        /// Restituisce il numero di Colonne che insistono all'interno della cella
        /// </summary>
        public int InsideColumns {
            get {
                // Counts the columns of the first row, plus, for each column, the extra columns of
                // its widest nested table across all rows. This relies on every row being at least
                // as long as the first, which PlaceWidth's padding ensures.
                if (InsideCellList.Count == 0) {
                    return 0;
                }

                int insideColumns = InsideCellList[0].Count;
                for (int i = 0; i < InsideCellList[0].Count; i++) {
                    int tableColumn = 0;
                    for (int j = 0; j < InsideCellList.Count; j++) {
                        if (InsideCellList[j][i].InsideColumns > tableColumn) {
                            tableColumn = InsideCellList[j][i].InsideColumns;
                        }
                    }
                    if (tableColumn > 0) {
                        insideColumns += tableColumn - 1;
                    }
                }
                return insideColumns;
            }
        }

        /// <summary>
        /// Restituisce o imposta il numero di righe in cui la cella è assorbita
        /// </summary>
        public int MergedRow {
            get { return mergedRow; }
            set {
                // On a composite cell the value goes, recursively, to every cell of its last inner
                // row, so the extension lands on the bottom leaves. The cell's own mergedRow is
                // left unchanged.
                if (InsideCellList.Count > 0) {
                    for (int i = 0; i < InsideCellList[InsideCellList.Count - 1].Count; i++) {
                        InsideCellList[InsideCellList.Count - 1][i].MergedRow = value;
                    }
                } else {
                    mergedRow = value;
                }
            }
        }

        /// <summary>
        /// Restituisce il numero di cella quando la cella contiene altre celle
        /// </summary>
        public int Count {
            // This counts inner rows, not cells.
            get { return InsideCellList.Count; }
        }
    }
}
