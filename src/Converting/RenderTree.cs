/*
 * Flattens a parsed HTML body into an ordered list of positioned Leaf blocks. Layout walks the
 * node tree recursively: block tags open a new leaf, and text runs are appended to the current
 * one. currentHeight carries the vertical offset, and a leaf's X is set from its alignment when
 * the next leaf is created. Tables take a detour: each cell's content is laid out into its own
 * leaf list inside CellDescriptor rows. When the outermost table closes, spans are expanded,
 * column widths are fitted to the available width, and cell leaves are positioned and copied into
 * the main list in place of the table leaf. Leaves whose type stayed Undefined are removed at the
 * end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using Docs.Html;

namespace Docs.Excel.Converting
{
    internal class RenderTree
    {
        /// <summary>
        /// Result of the conversion: the kept leaves in top-to-bottom order, with table cell
        /// contents included after flattening.
        /// </summary>
        public List<Leaf> Tree;

        private int pageWidth;

        /// <summary>
        /// Leaf that text nodes are appended to. Each CreateLeaf call replaces it, and it is
        /// reassigned again while table cells are positioned.
        /// </summary>
        private Leaf currentLeaf;

        /// <summary>
        /// Depth of table nesting during Layout. Zero means outside any table, and only the table
        /// that brings the depth back to zero triggers width fitting, positioning and flattening.
        /// </summary>
        private byte insideLevel;
        /// <summary>
        /// Running vertical offset. A new leaf starts here, and it grows by the previous leaf's
        /// height when that leaf is closed in CreateLeaf.
        /// </summary>
        private int currentHeight;
        /// <summary>
        /// List that CreateLeaf appends to. At top level it is Tree; while a cell's content is laid
        /// out it is swapped to that cell's leaf list and restored afterwards.
        /// </summary>
        private List<Leaf> currentTree;
        /// <summary>
        /// Row list that CreateTableDescriptors appends to. It points at the descriptors of the
        /// table being read and is saved and restored around nested tables.
        /// </summary>
        private List<CellDescriptor[]> tableDescriptors;

        //хранит указатель на первый попавшийся лист таблицы, что нам поможет
        //верстать нашу таблицу, после того как мы закончим её исходный разбор.
        private Leaf firstTableLeaf;

        #region LiveCycle

        public RenderTree(int pageWidth, HtmlTag bodyTag)
        {
            Tree = new List<Leaf>();
            this.pageWidth = pageWidth;
            currentHeight = 0;
            insideLevel = 0;
            currentTree = Tree;
            // Placeholder so firstTableLeaf is never null before a table is met; the first
            // top-level table leaf overwrites it.
            firstTableLeaf = new Leaf();

            // The last leaf has no successor to fix its X, so it is positioned here before the
            // empty leaves are dropped. A body with no content makes no leaf.
            Layout(bodyTag, pageWidth, true);
            if (currentLeaf != null)
                currentLeaf.Position.X = GetXPosition(currentLeaf);
            ClearEmpty();
        }

        /// <summary>
        /// Рекурсивная функция раскладывает дерево бэкенда на элементарные листья.
        /// </summary>
        /// <param name="node">Текущий элемент дерева бэкенда.</param>
        /// <param name="availableWidth">Ширина в пределах которой функция будет верстать элементы.</param>
        /// <param name="createNewLeaf">Важный момент: определяет нужно ли создавать новый лист при работе с текущим node</param>
        public bool Layout(HtmlNode node, int availableWidth, bool createNewLeaf)
        {
            bool leafCreated = false; //при возврате из рекурсии настоящая функция будет знать - создали ли мы новый лист, или же продолжили заполнять старый.

            // Only tags choose a leaf strategy; any other node is treated as a text node in the
            // else branch.
            if (node is HtmlTag)//если нам встретился обычный тэг, той или иной структуры.
            {
                var tag = node as HtmlTag;

                int tableTop;
                List<CellDescriptor[]> tableDescriptorsFromParent;
                //Согласно тэга и стилевых свойств приятного к нему, выполняем процессинг:
                switch (tag.Name.ToLower())
                {
                    // A table is handled in two passes: first its cells are laid out into
                    // descriptors with currentTree redirected, and only the outermost table then
                    // fits widths and positions everything at once.
                    case "table":
                        CreateLeaf(tag, availableWidth, true);//создаём лист, заранее выделяем ему пространство (от родительского). 

                        // Laying out cell content below moves currentHeight, so the table top is
                        // kept here to restore it after the cells are read.
                        tableTop = currentHeight;
                        if (insideLevel == 0)
                        {
                            firstTableLeaf = currentLeaf;
                        }
                        insideLevel++;

                        // Saving the parent's row list lets a table nested inside a cell write
                        // into its own leaf's descriptors and then hand the outer table's list
                        // back. Without the restore, later rows of the outer table would be
                        // appended to the inner one.
                        tableDescriptorsFromParent = tableDescriptors;
                        // Rows are appended to the field, so pointing it at this leaf's own list
                        // makes CreateTableDescriptors fill this table's leaf. The list returned
                        // on the next line is that same object.
                        tableDescriptors = currentLeaf.TableDescriptors;
                        tableDescriptors = CreateTableDescriptors(tag, availableWidth);//создаём дескрипторы, для возможности разного склеивания ячееек таблиц.

                        currentHeight = tableTop;
                        tableDescriptors = tableDescriptorsFromParent;
                        leafCreated = true;
                        createNewLeaf = true;

                        insideLevel--;

                        // When the outermost table closes, all its nested tables have already been
                        // read. Spans are expanded, widths fitted and leaves positioned starting
                        // from firstTableLeaf, and then the cell leaves replace the table leaf in
                        // the current tree.
                        if (insideLevel == 0)
                        {
                            tableDescriptors = firstTableLeaf.TableDescriptors;
                            TableLayout(availableWidth);
                            CopyLeaf(tableDescriptors);
                            currentTree.Remove(firstTableLeaf);
                            // A fresh leaf created after the table gives following text somewhere
                            // to go. It starts at the height reached by the table layout, and the
                            // previous leaf's height and X are left untouched.
                            CreateLeaf(tag, availableWidth, false);
                        }//после того как сформировали описание таблицы, переводим процесс верстки в режим таблицы.

                        // Children are not walked again here, because the cells were already laid
                        // out through the descriptors.
                        return leafCreated;
                    // List item prefix: a bullet under ul, and under ol the node's Index plus one,
                    // so a child at Index 2 gets "3. ". The prefix is added before the children
                    // are visited, so the item's text follows it in the same leaf.
                    case "li":
                        CreateLeaf(tag, GetAvailableWidth(tag, availableWidth), true);

                        leafCreated = true;
                        createNewLeaf = false;

                        if (tag.Parent.Name == "ul")
                        {
                            currentLeaf.Text.Add("●", StyleConverter.FontConvert(tag.style.GridFont));
                        }
                        if (tag.Parent.Name == "ol")
                        {
                            currentLeaf.Text.Add((node.Index + 1).ToString() + ". ", StyleConverter.FontConvert(tag.style.GridFont));
                        }
                        break;
                    // Block tags open a leaf sized by their own width style, and createNewLeaf
                    // false lets their first text child append into that leaf rather than open
                    // another.
                    case "div":
                    case "h1":
                    case "h2":
                    case "h3":
                    case "h4":
                    case "h5":
                    case "h6":
                        CreateLeaf(tag, GetAvailableWidth(tag, availableWidth), true);

                        leafCreated = true;
                        createNewLeaf = false;
                        break;
                    case "br":
                        CreateLeaf(tag, GetAvailableWidth(tag, availableWidth), true);

                        leafCreated = true;
                        createNewLeaf = false;
                        break;
                    case "img":
                        // The picture gets its own leaf, and the second CreateLeaf closes it,
                        // moving currentHeight down by the picture's size so the content after the
                        // image starts below it.
                        CreateLeaf(tag, GetAvailableWidth(tag, availableWidth), true);

                        ReadImage(tag);

                        CreateLeaf(tag, GetAvailableWidth(tag, availableWidth), true);

                        leafCreated = true;
                        createNewLeaf = false;
                        break;
                    case "p":
                        CreateLeaf(tag, GetAvailableWidth(tag, availableWidth), true);
                        
                        // The paragraph leaf gets a fixed height of 19, which is what the next
                        // leaf's Y advances by when this leaf is closed.
                        currentLeaf.LeafSize.Height = 19;

                        leafCreated = true;
                        createNewLeaf = false;
                        break;
                    // script and input produce nothing, and their children are not visited.
                    case "script":
                    case "input":
                        return leafCreated;
                }

                // Tags without a case (body, span, td and the like) reach this loop with
                // createNewLeaf unchanged, so their text either continues the current leaf or
                // opens one, as the caller asked.
                foreach (var child in tag.Nodes)
                {
                    // Each child's result tells the next sibling whether a leaf was opened in
                    // between. After a block child, following text gets a new leaf; after a text
                    // node, which returns false, the next text joins the same leaf. Any leaf
                    // created below is also reported upwards.
                    createNewLeaf = Layout(child, availableWidth, createNewLeaf);
                    if (createNewLeaf)
                    {
                        leafCreated = true;
                    }
                }
            }
            else
            {
                if (createNewLeaf)
                {
                    // Text that needs a new leaf gets the full width passed down, without reading
                    // a width style of its own.
                    CreateLeaf(node, availableWidth, true);
                }
                // With createNewLeaf false this depends on a current leaf already existing; the
                // constructor starts with true, so the first text opens one.
                currentLeaf.AddText(node as HtmlText);
            }
            return leafCreated;
        }

        #endregion

        #region Изучение и созадние таблицы

        /// <summary>
        /// Настоящая функция преобразует tbody-теги дерева бэкенда в так называемую. Дескриптор таблицы (tableDescriptor)
        /// </summary>
        /// <param name="tableTag">Тэг содержащийся набор tr-строчек</param>
        /// <param name="availableWidth">Максимально возможная ширина в пределах которой будет производиться построения с последующими трансформациями</param>
        /// <returns>возвращает завершенный дескриптор таблицы</returns>
        private List<CellDescriptor[]> CreateTableDescriptors(HtmlTag tableTag, int availableWidth)
        {
            // Only tag children are considered, so text between rows is skipped.
            for (int i = 0; i < tableTag.Nodes.Count; i++)
            {
                if (tableTag.Nodes[i] is HtmlTag)
                {
                    HtmlTag tmp = tableTag.Nodes[i] as HtmlTag;
                    if (tmp.Name.ToLower() == "thead" || tmp.Name.ToLower() == "tbody" || tmp.Name.ToLower() == "tfoot")
                    {
                        // The rows of a row group are read where the group stands, so the rows of
                        // thead, tbody and tfoot and rows directly under table keep document order.
                        CreateTableDescriptors(tmp, availableWidth);
                    }
                    if (tmp.Name.ToLower() == "tr")
                    {
                        // Each tr becomes one array appended to the current table's list, so the
                        // list index is the row index.
                        tableDescriptors.Add(CreateRowDescriptors(tmp, availableWidth));
                    }
                }
            }
            return tableDescriptors;
        }

        private CellDescriptor[] CreateRowDescriptors(HtmlTag tableRowTag, int availableWidth)
        {
            // The array is sized by all child nodes, and the slots of children that are not td or
            // th are dropped at the end, so the row holds only its cells.
            CellDescriptor[] result = new CellDescriptor[tableRowTag.Nodes.Count];
            for (int i = 0; i < tableRowTag.Nodes.Count; i++)
            {
                if (tableRowTag.Nodes[i] is HtmlTag)
                {
                    HtmlTag tmp = tableRowTag.Nodes[i] as HtmlTag;
                    if (tmp.Name.ToLower() == "td" ||  tmp.Name.ToLower() == "th")
                    {
                        // Each cell goes into the slot of its node index. Children [text, td A,
                        // text, th B] give [null, A, null, B], which FindAll turns into [A, B]
                        // with cell order kept.
                        result[i] = CreateCellDescriptors(tmp, availableWidth);
                    }
                }
            }
            return Array.FindAll(result, cell => cell != null);
        }

        private CellDescriptor CreateCellDescriptors(HtmlTag nodeTag, int availableWidth)
        {
            // The cell starts with zero spans and the table's available width; the attributes read
            // next set the spans.
            CellDescriptor result = new CellDescriptor(0, 0, nodeTag.style, availableWidth);
            result = ReadAttributes(nodeTag, result);
            
            // Leaf creation is redirected into the cell's own list so the cell content does not
            // land in the tree the table sits in; the previous list is restored before returning.
            List<Leaf> lastTree = currentTree;
            currentTree = result.leafs;

            // The cell tag is laid out with createNewLeaf true so its first text opens a leaf.
            // ClearEmpty then acts only on the cell's list, because currentTree still points at
            // it.
            Layout(nodeTag, availableWidth, true);
            ClearEmpty();

            // An empty cell still gets one leaf, marked non-empty, so it has something to position
            // and border. The table code also handles a cell with no leaves by advancing the
            // height by its bounds.
            if (currentTree.Count == 0)
            {
                CreateLeaf(nodeTag, availableWidth, true);
                currentLeaf.isEmpty = false;
            }
            currentTree = lastTree;
            return result;
        }

        //Предельные значения colspan и rowspan по спецификации HTML.
        private const int MaxColSpan = 1000;
        private const int MaxRowSpan = 65534;

        private CellDescriptor ReadAttributes(HtmlTag tag, CellDescriptor cellDescriptor)
        {
            int cspan, rspan;

            foreach (var attribute in tag.Attributes)
            {
                switch (attribute.Name.ToLower())
                {
                    case "colspan":
                        // TryParse leaves 0 when parsing fails, and the value is clamped to
                        // 0..MaxColSpan: "abc" and "-2" both give 0, and "5000" gives 1000. Later
                        // code treats 0 as "no span".
                        int.TryParse(attribute.Value, out cspan);
                        cellDescriptor.ColSpan = Math.Max(0, Math.Min(cspan, MaxColSpan));
                        break;
                    case "rowspan":
                        // The same clamp applies to rowspan, so "70000" gives 65534 and a missing
                        // or bad value gives 0.
                        int.TryParse(attribute.Value, out rspan);
                        cellDescriptor.RowSpan = Math.Max(0, Math.Min(rspan, MaxRowSpan));
                        break;
                }
            }
            return cellDescriptor;
        }
        #endregion

        #region Трансформация таблицы

        /// <summary>
        /// The order matters: placeholders must exist before widths are counted per column, and
        /// bounds must be set before positions are computed from them. Positioning starts at x 0
        /// plus the table's alignment offset.
        /// </summary>
        private void TableLayout(int availableWidth)
        {
            TransformTable(tableDescriptors);
            SetBounds(tableDescriptors, availableWidth);
            TableLayout(firstTableLeaf, 0);
        }

        /// <summary>
        /// Positions the leaves of every cell of one table, row by row, starting from startXPos
        /// plus the table leaf's alignment offset. Nested tables are laid out recursively at their
        /// cell's x.
        /// </summary>
        private void TableLayout(Leaf leaf, int startXPos)
        {
            startXPos += GetXPosition(leaf);
            int rowTop = currentHeight;
            int rowSpanSize = 0, fx, rowCounter = 0;

            CellDescriptor[] row;
            CellDescriptor tmp;

            for (int y = 0; y < leaf.TableDescriptors.Count; y++)
            {
                row = leaf.TableDescriptors[y];
                fx = startXPos;
                rowCounter = 0;
                // Each row starts at the height where the last cell of the previous row ended, so
                // the rows stack under one another.
                rowTop = currentHeight;

                for (int x = 0; x < row.Length; x++)
                {
                    tmp = row[x + rowCounter];
                    // Placeholder for a cell spanned from above: it holds no content, but its
                    // width still moves x.
                    if (tmp.ContinueRowSpan)
                    {
                        fx += tmp.bounds.Width;
                        continue;
                    }
                    // For a spanning cell, the heights of the cells at the same index in the
                    // covered rows are summed. For example, rowspan 3 with cells of heights 20 and
                    // 30 below gives 50. Rows past the table end, or too short to reach index x,
                    // add nothing.
                    if (tmp.RowSpan > 0)
                    {
                        rowSpanSize = 0;
                        for (int i = 1; i < tmp.RowSpan && y + i < leaf.TableDescriptors.Count; i++)
                        {
                            if (x < leaf.TableDescriptors[y + i].Length)
                            {
                                rowSpanSize += leaf.TableDescriptors[y + i][x].bounds.Height;
                            }
                        }
                    }

                    // Every cell of the row starts at the same top, and the leaves inside one cell
                    // stack downward from there.
                    currentHeight = rowTop;
                    for (int i = 0; i < tmp.leafs.Count; i++)
                    {
                        currentLeaf = tmp.leafs[i];
                        if (currentLeaf.LeafType == ELeafType.Table)
                        {
                            TableLayout(currentLeaf, fx);
                        }
                        else
                        {
                            currentLeaf.Position.X = fx;
                            currentLeaf.Position.Y = currentHeight;

                            currentHeight += currentLeaf.LeafSize.Height;
                        }
                        // The cell's last leaf is stretched by the covered rows' heights and
                        // centred vertically, so a row-spanning cell's content sits in the middle
                        // of the merged area.
                        if (tmp.RowSpan > 0 && i == tmp.leafs.Count - 1)
                        {
                            tmp.leafs[tmp.leafs.Count - 1].LeafSize.Height += rowSpanSize;
                            tmp.leafs[tmp.leafs.Count - 1].Style.VAlignment = EVericalAlignment.Center;
                        }
                    }
                    // A cell without leaves still moves the height by its bounds height.
                    if (tmp.leafs.Count == 0)
                    {
                        currentHeight += tmp.bounds.Height;
                    }
                    fx += tmp.bounds.Width;
                }
            }
        }

        /// <summary>
        /// Inserts placeholder cells for the spans, so the cells spanned from other rows and
        /// columns take their own slots in the row arrays. It then recurses into tables nested in
        /// the cells.
        /// </summary>
        private void TransformTable(List<CellDescriptor[]> table)
        {
            int ColSpan = 0;
            int Rowspan = 0;
            CellDescriptor tmp;
            for (int row = 0; row < table.Count; row++)
            {
                for (int column = 0; column < table[row].Length; column++)
                {
                    tmp = table[row][column];
                    // The rowspan is cut to the rows that remain: with 4 rows, a cell in row 2
                    // with rowspan 5 becomes 2.
                    if (tmp.RowSpan > table.Count - row)
                    {
                        tmp.RowSpan = table.Count - row;
                    }
                    Rowspan = tmp.RowSpan;
                    ColSpan = tmp.ColSpan;

                    // When both spans are set, the cell claims a rectangle: ColSpan-1 placeholders
                    // to its right and ColSpan placeholders in each covered row below, all marked
                    // as continuing both spans.
                    if ((Rowspan > 0) && (ColSpan > 0))
                    {
                        for (int i = 1; i < ColSpan; i++)
                        {
                            InsertCell(table, row, column + i, true, true);
                        }

                        for (int y = 1; y < Rowspan; y++)
                        {
                            for (int x = 0; x < ColSpan; x++)
                            {
                                InsertCell(table, row + y, column + x, true, true);
                            }
                        }
                    }
                    else
                    {
                        // With only one span set, placeholders go below (continuing the row span)
                        // or to the right (continuing the column span). The right-side inserts all
                        // go at column+1, each one pushing the previous one further right.
                        for (int i = 0; i < Rowspan - 1; i++)
                        {
                            InsertCell(table, row + 1 + i, column, false, true);
                        }
                        for (int i = 0; i < ColSpan - 1; i++)
                        {
                            InsertCell(table, row, column + 1, true, false);
                        }
                    }
                    // Skips the placeholders just inserted in this row so they are not processed
                    // as cells.
                    if (ColSpan > 0)
                    {
                        column += ColSpan - 1;
                    }
                    for (int i = 0; i < tmp.leafs.Count; i++)
                    {
                        if (tmp.leafs[i].LeafType == ELeafType.Table)
                        {
                            TransformTable(tmp.leafs[i].TableDescriptors);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rows are arrays, so an insert builds a copy one slot longer. An index past the end is
        /// clamped so the placeholder is appended: in a row of 2 cells, index 5 places it at 2.
        /// </summary>
        private void InsertCell(List<CellDescriptor[]> table, int rowIndex, int columnIndex, bool continueColSpan, bool continueRowSpan)
        {
            if (columnIndex > table[rowIndex].Length)
            {
                columnIndex = table[rowIndex].Length;
            }
            CellDescriptor descCell = new CellDescriptor();
            CellDescriptor[] row = new CellDescriptor[table[rowIndex].Length + 1];

            for (int i = 0; i < columnIndex; i++)
            {
                row[i] = table[rowIndex][i];
            }
            // Cells from the index onward move one slot right, leaving the index free for the
            // placeholder.
            for (int i = columnIndex; i < row.Length - 1; i++)
            {
                row[i + 1] = table[rowIndex][i];
            }
            descCell.ContinueColSpan = continueColSpan;
            descCell.ContinueRowSpan = continueRowSpan;
            row[columnIndex] = descCell;
            table[rowIndex] = row;
        }

        /// <summary>
        /// Column widths are computed first, and then each cell gets the width of the columns it
        /// covers; TransformCell recurses into nested tables with their cell's width.
        /// </summary>
        private void SetBounds(List<CellDescriptor[]> table, int availableWidth)
        {
            int[] widthsList = CreateWidthList(table, availableWidth);
            TransformCell(table, widthsList);
        }

        /// <summary>
        /// Builds one width per grid column, taken from the widest demand of any cell in that
        /// column, then shrinks the widths to availableWidth if their sum is too large.
        /// </summary>
        private int[] CreateWidthList(List<CellDescriptor[]> tableDescriptors, int availableWidth)
        {
            // The column count is the length of the longest row, counted after span placeholders
            // were inserted.
            int maxCellsInRow = 0;
            for (int i = 0; i < tableDescriptors.Count; i++)
            {
                if (tableDescriptors[i].Length > maxCellsInRow)
                {
                    maxCellsInRow = tableDescriptors[i].Length;
                }
            }

            int[] widthsList = new int[maxCellsInRow];
            bool[] specWidthList = new bool[maxCellsInRow];

            int w; //Значение ширины для каторой нужно увеличить эталонную пердставление.
            int columnsSpan; //Количество столбцов в пределах которых нужно поменять ширину.

            /* Заполняем список эталонной ширины до предела возможного */
            for (int row = 0; row < tableDescriptors.Count; row++)
            {
                for (int column = 0; column < tableDescriptors[row].Length; column++)
                {
                    var descriptor = tableDescriptors[row][column];
                    columnsSpan = descriptor.ColSpan;
                    // Without a set width the content width is used, and a spanning cell spreads
                    // it evenly, plus one, over its columns: content 100 with colspan 2 asks for
                    // 51 per column. A set width is split without the extra one.
                    if (descriptor.bounds.Width == 0)
                    {
                        if (columnsSpan > 0)
                        {
                            w = descriptor.ContainSize.Width / columnsSpan + 1;
                        }
                        else
                        {
                            w = descriptor.ContainSize.Width;
                        }
                    }
                    else
                    {
                        if (columnsSpan > 0)
                        {
                            w = descriptor.bounds.Width / columnsSpan;
                        }
                        else
                        {
                            w = descriptor.bounds.Width;
                        }
                    }
                    int i;
                    // Runs at least once. For a span, it visits each covered column up to the end
                    // of the list, raises the column to w when w is larger, and records whether
                    // that width came from an attribute.
                    for (i = 0; ; i++)
                    {
                        if (w > widthsList[column + i])
                        {
                            widthsList[column + i] = w;

                            if (descriptor.widthIsSetsFromAttributes)
                            {
                                specWidthList[column + i] = true;
                            }
                            else
                            {
                                specWidthList[column + i] = false;
                            }
                        }
                        if (i >= columnsSpan - 1 || column + i + 1 >= widthsList.Length)
                        {
                            break;
                        }
                    }
                    // Moves past the covered columns; together with the outer increment, a
                    // colspan-3 cell at column 1 resumes at column 4.
                    column += i;
                }
            }

            /* превысили ли мы отможности холста */
            if (!Exceeded(widthsList, availableWidth))
            {
                return widthsList;//это было очень легко. (расчёты закончены с оптимальным результатом)
            }

            //отмечаем столбцы, ширину которых НЕ требуется менять
            //или требуется, но в гораздо меньшей степени, чем другие
            int tmpSum = 0;
            // tmpSum totals the free columns (widths not set by attributes), while sumWithAlone
            // totals all columns.
            int sumWithAlone = 0;
            bool specAllTrue = true;
            for (int i = 0; i < maxCellsInRow; i++)
            {
                if (specWidthList[i] == false)
                {
                    specAllTrue = false;
                    tmpSum += widthsList[i];
                }
                sumWithAlone += widthsList[i];
            }
            // If all columns are fixed, each is scaled by the same ratio: widths 300 and 500
            // fitted into 400 become 150 and 250. The casts truncate, so the sum can fall slightly
            // short.
            if (specAllTrue)
            {
                for (int i = 0; i < maxCellsInRow; i++)
                {
                    widthsList[i] = (int)((availableWidth / 100.00) * ((widthsList[i] * 100.00) / sumWithAlone));
                }
                return widthsList;
            }

            //Вычитаем из холста ширину которую должны занимать отмеченные столбцы
            availableWidth -= (sumWithAlone - tmpSum);

            //находим столбцы, ширину которых надо менять
            for (int i = 0; i < maxCellsInRow; i++)
            {
                if (specWidthList[i] == false)
                {
                    widthsList[i] = (int)((availableWidth / 100.00) * ((widthsList[i] * 100.00) / tmpSum));
                }
            }
            return widthsList;
        }

        /// <summary>
        /// Returns true only when the sum is strictly greater than the space; a sum equal to it
        /// fits.
        /// </summary>
        private bool Exceeded(int[] widthList, int availableWidth)
        {
            int sum = 0;
            for (int i = 0; i < widthList.Length; i++)
            {
                sum += widthList[i];
            }

            if (sum > availableWidth)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gives each cell its final width, splits its borders over its leaves, and sets every cell
        /// of a row to the row's tallest height, with a minimum of 10.
        /// </summary>
        private void TransformCell(List<CellDescriptor[]> tableDescriptors, int[] widthList)
        {
            int w;
            int rowHeight;
            CellDescriptor descriptor;
            for (int row = 0; row < tableDescriptors.Count; row++)
            {
                rowHeight = 0;
                int endIndex;
                int startIndex;
                for (int column = 0; column < tableDescriptors[row].Length; column++)
                {
                    descriptor = tableDescriptors[row][column];
                    // A spanning cell takes the sum of its columns' widths, stopping at the last
                    // column, and the loop skips its placeholders. Columns of 100 and 150 with
                    // colspan 2 give 250.
                    if (descriptor.ColSpan > 0)
                    {
                        w = 0;
                        for (int i = 0; i < descriptor.ColSpan && column + i < widthList.Length; i++)
                        {
                            w += widthList[column + i];
                        }
                        column += descriptor.ColSpan - 1;
                    }
                    else
                    {
                        w = widthList[column];
                    }
                    descriptor.Transform(w);
                    
                    endIndex = descriptor.leafs.Count - 1;
                    // Borders are spread over the stacked leaves so they read as one box. Every
                    // leaf gets the left and right borders, only the first gets the top border and
                    // only the last gets the bottom; a single leaf gets all four.
                    for (startIndex = 0; startIndex <= endIndex; startIndex++)
                    {
                        descriptor.leafs[startIndex].Style.BorderLeft = descriptor.Style.BorderLeft;
                        descriptor.leafs[startIndex].Style.BorderRight = descriptor.Style.BorderRight;

                        if (startIndex == 0)
                        {
                            descriptor.leafs[startIndex].Style.BorderTop = descriptor.Style.BorderTop;
                        }
                        else
                        {
                            descriptor.leafs[startIndex].Style.BorderTop.Style = EBorderStyle.None;
                        }

                        if (startIndex == endIndex)
                        {
                            descriptor.leafs[startIndex].Style.BorderBottom = descriptor.Style.BorderBottom;
                        }
                        else
                        {
                            descriptor.leafs[startIndex].Style.BorderBottom.Style = EBorderStyle.None;
                        }

                        // A nested table is fitted into the cell's width, and the cell takes the
                        // content height, so the outer row grows to hold the inner table.
                        if (descriptor.leafs[startIndex].LeafType == ELeafType.Table)
                        {
                            SetBounds(descriptor.leafs[startIndex].TableDescriptors, descriptor.bounds.Width);
                            descriptor.bounds.Height = descriptor.ContainSize.Height;
                        }
                    }
                    
                    if (rowHeight < descriptor.bounds.Height)
                    {
                        rowHeight = descriptor.bounds.Height;
                    }
                }
                
                // Every entry in the row gets the same height; a row whose tallest cell is 0 gets
                // 10 so it still takes space.
                for (int i = 0; i < tableDescriptors[row].Length; i++)
                {
                    if (rowHeight == 0)
                    {
                        rowHeight = 10;
                    }
                    tableDescriptors[row][i].bounds.Height = rowHeight;
                    tableDescriptors[row][i].SetHeight();
                }
            }
        }

        /// <summary>
        /// Positions the cells of one row from a given x and y, like the row loop of TableLayout:
        /// it skips row-span placeholders but does not stretch spanning cells.
        /// </summary>
        private void TableRowLayout(CellDescriptor[] row, int startXPos, int startYPos)
        {
            int fx = startXPos;
            int rowCounter = 0;
            CellDescriptor tmp;

            for (int x = 0; x < row.Length; x++)
            {
                tmp = row[x + rowCounter];

                if (tmp.ContinueRowSpan)
                {
                    fx += tmp.bounds.Width;
                    continue;
                }

                currentHeight = startYPos;
                for (int i = 0; i < tmp.leafs.Count; i++)
                {
                    currentLeaf = tmp.leafs[i];
                    if (currentLeaf.LeafType == ELeafType.Table)
                    {
                        TableLayout(currentLeaf, fx);
                    }
                    else
                    {
                        currentLeaf.Position.X = fx;
                        currentLeaf.Position.Y = currentHeight;

                        currentHeight += currentLeaf.LeafSize.Height;
                    }
                }
                if (tmp.leafs.Count == 0)
                {
                    currentHeight += tmp.bounds.Height;
                }
                fx += tmp.bounds.Width;
            }
        }

        #endregion

        /// <summary>
        /// Only inline data URIs are read. The first 10 characters are compared case-insensitively,
        /// the payload is base64-decoded and loaded as an Image, and the image size becomes the
        /// leaf size. Other src values leave the leaf without a picture.
        /// </summary>
        private void ReadImage(HtmlTag imageTag)
        {
            string base64;
            byte[] bytes;

            foreach (HtmlAttribute attribute in imageTag.Attributes)
            {
                switch (attribute.Name.ToLower())
                {
                    case "src":
                        if (attribute.Value.Length >= 10 && attribute.Value.Substring(0, 10).ToLower() == "data:image")
                        {
                            // IndexOf returns -1 when there is no comma, so the whole value is
                            // decoded. Convert.FromBase64String throws FormatException on invalid
                            // input, and nothing here catches it.
                            base64 = attribute.Value.Substring(attribute.Value.IndexOf(',') + 1);
                            bytes = Convert.FromBase64String(base64);
                            currentLeaf.Picture = Image.FromStream(new System.IO.MemoryStream(bytes));
                            currentLeaf.LeafSize = currentLeaf.Picture.Size;
                        }
                        break;
                }
            }
        }

        #region Ф-ии для облегчения читаемости и кризис-мендежмент
        /// <summary>
        /// Returns the offset inside the leaf's available width given by its alignment. With width
        /// 600 and content 200, centred gives 200 and right gives 400; other alignments give 0.
        /// Content wider than the space gives a negative offset.
        /// </summary>
        private int GetXPosition(Leaf leaf)
        {
            if (leaf.Style.HAlignment == EHorizontalAlignment.Center)
            {
                return (leaf.availableWidth - leaf.ContainSize.Width) / 2;
            }

            if (leaf.Style.HAlignment == EHorizontalAlignment.Right)
            {
                return leaf.availableWidth - leaf.ContainSize.Width;
            }
            return 0;
        }

        /// <summary>
        /// GetWidth returns -1 when no width is set, and then the parent's width is passed through.
        /// </summary>
        private int GetAvailableWidth(HtmlNode node, int availableWidth)
        {
            var width = node.style.GetWidth(availableWidth);
            if (width == -1)
            {
                return availableWidth;
            }
            return width;
        }

        /// <summary>
        /// The previous leaf is closed here. With setPosition true, the height advances by that
        /// leaf's height and its X is set from its alignment, so a leaf's X is only known once the
        /// next leaf is created. With false, neither is touched.
        /// </summary>
        private void CreateLeaf(HtmlNode node, int width, bool setPosition)
        {
            if (currentLeaf != null)
            {
                if (setPosition)
                {
                    currentHeight += currentLeaf.LeafSize.Height;
                    currentLeaf.Position.X = GetXPosition(currentLeaf);
                }
            }

            currentLeaf = new Leaf(node.style, width);
            // The new leaf starts at the current height and is added to whichever list currentTree
            // points to, either the tree or a cell's list.
            currentLeaf.Position.Y = currentHeight;

            currentTree.Add(currentLeaf);
        }

        /// <summary>
        /// Moves positioned cell leaves into currentTree row by row, left to right. A nested table
        /// leaf is not added itself; its cells' leaves are added in its place, recursively.
        /// </summary>
        private void CopyLeaf(List<CellDescriptor[]> descriptors)
        {
            CellDescriptor tmp;
            for (int i = 0; i < descriptors.Count; i++)
            {
                for (int j = 0; j < descriptors[i].Length; j++)
                {
                    tmp = descriptors[i][j];
                    for (int k = 0; k < tmp.leafs.Count; k++)
                    {
                        if (tmp.leafs[k].LeafType == ELeafType.Table)
                        {
                            CopyLeaf(tmp.leafs[k].TableDescriptors);
                            continue;
                        }
                        currentTree.Add(tmp.leafs[k]);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the leaves whose type stayed Undefined from currentTree only; i-- steps back so
        /// the element shifted into the freed slot is checked as well.
        /// </summary>
        private void ClearEmpty()
        {
            for (int i = 0; i < currentTree.Count; i++)
            {
                if (currentTree[i].LeafType == ELeafType.Undefined)
                {
                    currentTree.RemoveAt(i--);
                }
            }
        }
        #endregion
    }
}
