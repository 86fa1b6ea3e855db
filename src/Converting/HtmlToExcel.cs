using System;
using System.Collections.Generic;
using System.IO;
using Docs.Html;
using Docs.Html.Css;

namespace Docs.Excel.Converting {

    public class HtmlToExcel {
        private static readonly string SerialKey = "***REMOVED***";

        HtmlDoc html;
        CssDocument cssDoc;
        ExcelWorkbook workbook;
        Dictionary<string, BasicExcelCellStyle> htmlXfList;

        bool preserveFormatting;
        int pageWidth;
        int firstRow;
        int firstColumn;
        int sensitivity;
        int maxRowHeight;

        /// <summary>
        /// Crea una nuova HtmlToExcel
        /// </summary>
        public HtmlToExcel() {
            // A single sheet is created here, and every other member works on index 0.
            this.htmlXfList = new Dictionary<string, BasicExcelCellStyle>();
            this.workbook = new ExcelWorkbook();
            this.workbook.Worksheets.Add("Sheet");
            this.PreserveFormatting = true;

            this.firstRow = 0;
            this.firstColumn = 0;
            // Positions that differ by no more than sensitivity / 2 are treated as one column
            // boundary.
            this.sensitivity = 10;
            this.pageWidth = 612;            
            // Rows taller than this are split into several rows.
            this.maxRowHeight = 100;
        }

        /// <summary>
        /// Converte un file HTML
        /// </summary>
        public ExcelWorkbook Convert(HtmlDoc Html) {
            this.html = Html;
            // Styles are read first because body.SetStyle applies cssDoc before ReadData builds
            // the render tree.
            this.ReadStyle();
            this.ReadData();

            // Offsets are added after layout by inserting empty rows and columns at index 0, so
            // the grid is always computed from 0, 0. Each call writes into the same workbook.
            for (int row = 0; row < firstRow; row++) {
                this.workbook._Worksheets[0]._Rows.Insert(0);
            }

            for (int col = 0; col < firstColumn; col++) {
                this.workbook._Worksheets[0].Columns.Insert(0);
            }

            // Pictures are not moved by the inserts, so they are placed again with the same offsets.
            ExcelPictureCollection pictures = this.workbook._Worksheets[0]._ExcelPictureList;
            for (int i = 0; i < pictures.Count; i++) {
                pictures[i].SetPosition(pictures[i].Anchor.From.Row + firstRow, pictures[i].Anchor.From.Column + firstColumn);
            }

            return this.workbook;
        }

        /// <summary>
        /// Valuta se leggere o meno l'head del Documento
         //Get all CSS codes
        /// </summary>
        private void ReadStyle() {
            // This starts from an empty CssDocument, so with PreserveFormatting off the body is
            // styled without any CSS from the head. The document must contain a body tag.
            cssDoc = new CssDocument();

            if (this.preserveFormatting == true) {
                this.ReadHead();
            }
            HtmlTag body = (HtmlTag)this.html.Nodes.FindByName("body")[0];
            body.SetStyle(new HtmlStyle(body), cssDoc);
        }


        /// <summary>
        /// Legge il contenuto dell'head del documento
        /// </summary>
        private void ReadHead() {
            //it returns all tags in HEAD
            HtmlTag head = new HtmlTag("head");
            HtmlNodeCollection htmlNodeCollection = this.html.Nodes.FindByName("head");
            // Without a head, no CSS is read.
            if (htmlNodeCollection.Count > 0) {
                head = (HtmlTag)htmlNodeCollection[0];
            } else {
                return;
            }

            HtmlNodeCollection headNodes = head.Nodes;

            foreach (HtmlNode htmlNode in headNodes) {
                HtmlTag htmlTag = (HtmlTag)htmlNode;

                //Not case-sensitive tag names
                htmlTag.Name = htmlTag.Name.ToLower();

                switch (htmlTag.Name) {
                    case "style":
                        //Internal CSS   
                        this.ReadCSS(htmlTag.Text);
                        break;
                    case "link":
                        //External CSS
                        HtmlAttribute relAttribute = htmlTag.Attributes["rel"];
                        // rel must be exactly "stylesheet", and the comparison is case-sensitive.
                        if (relAttribute != null && relAttribute.Value == "stylesheet") {
                            HtmlAttribute hrefAttribute = htmlTag.Attributes["href"];
                            if (hrefAttribute != null) {
                                try {
                                    //Load the external css
                                    string baseDir = Path.GetFullPath(this.html.SourceFile.DirectoryName).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                                    // The href is resolved against the source file's folder. That
                                    // folder path ends in exactly one separator, so a sibling
                                    // folder sharing its name prefix fails the StartsWith check.
                                    Uri html_uri = new Uri(baseDir);
                                    Uri href_uri = new Uri(html_uri, hrefAttribute.Value);
                                    // Only files in that folder or below it are read, and anything
                                    // else is skipped.
                                    if (!href_uri.IsFile) {
                                        break;
                                    }
                                    string cssPath = Path.GetFullPath(href_uri.LocalPath);
                                    if (!cssPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase)) {
                                        break;
                                    }
                                    // Any failure to resolve or read the stylesheet is ignored,
                                    // and the page is converted without it.
                                    StreamReader sr = new StreamReader(cssPath);
                                    this.ReadCSS(sr.ReadToEnd());
                                } catch {
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the CSS.
        /// </summary>
        private void ReadCSS(string cssStyles) {
            CssParser cssParser = new CssParser();
            // The rules of every style block and stylesheet are kept together, in the order read.
            this.cssDoc.RuleSets.AddRange(cssParser.ParseText(cssStyles).RuleSets);
        }

        /// <summary>
        /// Questo codice genera una griglia di celle in cui inserire il testo
        /// contenuto nel file Html. E' la funzione principale della conversione
        /// da Html a excel.
        /// </summary>
        private void ReadData() {

            HtmlTag body = (HtmlTag)this.html.Nodes.FindByName("body")[0];
            // pageWidth is the width the render tree lays the page out in.
            RenderTree render = new RenderTree(pageWidth, body);
            this.CreateTableGrid(render);
        }

        /// <summary>
        /// Crea la griglia delle celle excel 
        /// con altezza e larghezza corrispondente all'ipertesto
        /// </summary>
        private void CreateTableGrid(RenderTree renderTree) {
            List<Leaf> leafTree = renderTree.Tree;

            List<int> widthList = new List<int>();
            List<int> heightList = new List<int>();

            // Seeding 0 makes the first column start at the page's left edge. Rows have no such
            // seed.
            widthList.Add(0);

            // Both edges of each leaf become grid lines. Columns use sensitivity as the tolerance,
            // and rows use a fixed tolerance of 4.
            foreach (Leaf leaf in leafTree) {
                this.AddValue(widthList, leaf.Position.X, this.sensitivity);
                this.AddValue(widthList, leaf.Position.X + leaf.LeafSize.Width, this.sensitivity);

                this.AddValue(heightList, leaf.Position.Y, 4);
                this.AddValue(heightList, leaf.Position.Y + leaf.LeafSize.Height, 4);
            }

            // Boundaries are added in leaf order, so they are sorted here.
            widthList.Sort();
            heightList.Sort();

            // Column i spans boundaries i and i + 1.
            for (int i = 1; i < widthList.Count; i++) {
                this.workbook._Worksheets[0].ColumnWidths.SetColumnWidth(i - 1, widthList[i] - widthList[i - 1]);
            }

            int diff;
            int qntyExecution;
            int startPosition;

            //suddivide le righe più alte dell'altezza massima consentita
            for (int i = 1; i < heightList.Count; i++) {
                diff = heightList[i] - heightList[i - 1];
                if (diff > this.maxRowHeight) {
                    startPosition = heightList[i - 1];
                    qntyExecution = diff / this.maxRowHeight;
                    heightList.RemoveAt(i);
                    for (int j = 0; j < qntyExecution; j++) {
                        heightList.Insert(i + j, startPosition + (j + 1) * this.maxRowHeight);
                        workbook._Worksheets[0]._Rows[i - 1 + j].Height = this.maxRowHeight;
                    }

                    heightList.Insert(i + qntyExecution, startPosition + qntyExecution * this.maxRowHeight + diff % this.maxRowHeight);
                    workbook._Worksheets[0]._Rows[i - 1 + qntyExecution].Height = diff % this.maxRowHeight;
                } else {
                    workbook._Worksheets[0]._Rows[i - 1].Height = diff;
                }
            }

            // heightList keeps the split boundaries, so a leaf taller than maxRowHeight is merged
            // across the rows it was split into.
            this.MergedCells(renderTree, widthList, heightList);

        }

        /// <summary>
        /// Aggiunge la posizione alla lista di posizioni
        /// </summary>
        private void AddValue(List<int> targetArray, int position, int sensitivity) {
            // The first boundary within tolerance wins and the new position is dropped, so earlier
            // leaves fix the grid lines.
            foreach (int value in targetArray) {
                if (Compare(position, value, sensitivity) == true) {
                    return;
                }
            }
            targetArray.Add(position);
        }

        /// <summary>
        /// Compara tra di loro due posizioni
        /// </summary>
        private bool Compare(int value1, int value2, int sensitivity) {

            // The window is inclusive and reaches half the sensitivity on each side, using integer
            // division. Example: 10 gives ±5, and both 4 and 5 give ±2.
            int max = sensitivity / 2;

            if (value1 >= value2 - max && value1 <= value2 + max) {
                return true;
            } else {
                return false;
            }
        }

        // <summary>
        /// Scrive il testo in HTML contenuto nella lista in celle excel corrispondenti
        /// </summary>
        private void WriteText(RenderTree renderTree) {
            List<Leaf> leafs = renderTree.Tree;

            for (int i = 0; i < leafs.Count; i++) {
                leafs[i].Text.WriteText(this.workbook._Worksheets[0].Cells[leafs[i].Address].RichString);
                this.workbook._Worksheets[0].Cells[leafs[i].Address].Style.WrapText = true;

                StyleConverter.StyleConvert(leafs[i].Style, this.workbook._Worksheets[0].Cells[leafs[i].Address].Style.BasicStyle);
            }
        }

        /// <summary>
        /// Assegna il testo unito alla panetta superiore della cella
        /// </summary>
        private void MergedCells(RenderTree renderTree, List<int> widthList, List<int> heightList) {

            int thisRow = 0;
            int thisColumn = 0;
            int leafRow;
            int farEdge;
            int leafColumn;

            int indexPicture = 0;

            // thisColumn is the last boundary that matches the leaf's left edge, and leafColumn
            // stops at the boundary that matches its right edge. Example: a left edge at index 2
            // and a right edge at index 5 give leafColumn 5 - 3 = 2, which merges columns 2 to 4.
            foreach (Leaf leaf in renderTree.Tree) {
                leafRow = 0;
                leafColumn = 0;
                farEdge = leaf.Position.X + leaf.LeafSize.Width;

                for (int i = 0; i < widthList.Count; i++) {
                    if (this.Compare(leaf.Position.X, widthList[i], this.sensitivity) == true) {
                        thisColumn = i;
                    }
                    if (this.Compare(farEdge, widthList[i], this.sensitivity) == true) {
                        break;
                    }
                    leafColumn++;
                }

                farEdge = leaf.Position.Y + leaf.LeafSize.Height;

                // Rows use the same tolerance of 4 that AddValue used for heights.
                for (int i = 0; i < heightList.Count; i++) {
                    if (this.Compare(leaf.Position.Y, heightList[i], 4) == true) {
                        thisRow = i;
                    }
                    if (this.Compare(farEdge, heightList[i], 4) == true) {
                        break;
                    }
                    leafRow++;
                }

                leafRow -= thisRow + 1;
                leafColumn -= thisColumn + 1;

                if (leafRow > 0 || leafColumn > 0) {
                    string address = new ExcelCellAddress((thisRow), (thisColumn)) + ":" + new ExcelCellAddress(thisRow + leafRow, thisColumn + leafColumn);
                    this.workbook._Worksheets[0]._Cells[address].IsMerged = true;
                }

                // The top-left cell of the merged area holds the content.
                leaf.Address = new ExcelCellAddress(thisRow, thisColumn).ToString();

                if (leaf.LeafType == ELeafType.Image) {
                    // indexPicture follows the order of Add, so it assumes the picture list
                    // starts empty.
                    this.workbook._Worksheets[0]._ExcelPictureList.Add(leaf.Picture);
                    this.workbook._Worksheets[0]._ExcelPictureList[indexPicture].SetPosition(thisRow, thisColumn);
                    indexPicture++;
                } else {
                    ExcelCell cell = this.workbook._Worksheets[0]._Cells[leaf.Address];
                    // The style is set before the text is written.
                    StyleConverter.StyleConvert(leaf.Style, cell.Style.BasicStyle);

                    leaf.Text.WriteText(cell.RichString);
                    cell.Style.WrapText = true;
                }
            }
        }

        /// <summary>
        /// Valuta se preservare la formattazione o meno
        /// </summary>
        public bool PreserveFormatting {
            get { return this.preserveFormatting; }
            set { this.preserveFormatting = value; }
        }

        /// <summary>
        /// Indica la riga a partire dalla quale inserire il testo
        /// </summary>
        public int RowStart {
            // This offset is applied in Convert after layout.
            get { return firstRow; }
            set { firstRow = value; }
        }

        /// <summary>
        /// Indica la colonna da cui inserire il testo
        /// </summary>
        public int ColumnStart {
            get { return firstColumn; }
            set { firstColumn = value; }
        }

        /// <summary>
        /// Indica la larghezza della pagina dei documenti da convertire
        /// </summary>
        public int PageWidth {
            get { return pageWidth; }
            set { pageWidth = value; }
        }

        /// <summary>
        /// Indica se le linee di griglia e le intestazioni di riga e di
        // colonna sono visualizzate nel foglio di lavoro.
        /// </summary>
        public bool ShowGridLines {
            get { return this.workbook.Worksheets[0]._ViewOptions.ShowGridLines; }
            set { this.workbook.Worksheets[0]._ViewOptions.ShowGridLines = value; }
        }

        /// <summary>
        /// Imposta la precisione della griglia
        /// </summary>
        internal int GridSensitivity {
            // This applies only to columns, since rows always use 4.
            get { return sensitivity; }
            set { sensitivity = value; }
        }


        /// <summary>
        /// Indica l'altezza massima per ogni riga del foglio Excel
        /// </summary>
        public int MaxRowHeight {
            get { return this.maxRowHeight; }
            // Values from 11 to 544 are kept, and anything else becomes 545. Example: both 5 and
            // 600 give 545.
            set { this.maxRowHeight = value > 10 && value < 545 ? value : 545; }
        }
    }
}
