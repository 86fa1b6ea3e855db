using System;
using System.IO;
using System.Xml;
using System.Drawing;

namespace Docs.Excel
{
    using System;

    /// <summary>
    /// ExcelCellAnchor - класс, описывающий привязку картинки к ячейкам.
    /// </summary>
    public class ExcelCellAnchor
    {
        /// <summary>
        /// "Прилипание" картинки при изменении размера.
        /// </summary>
        private string _EditAs;
        /// <summary>
        /// Адрес верхней левой опорной ячейки.
        /// </summary>
        private ExcelCellAnchorAddress _From;
        /// <summary>
        /// Адрес нижней правой опорной ячейки.
        /// </summary>
        private ExcelCellAnchorAddress _To;

        /// <summary>
        /// Конструктор ExcelCellAnchor
        /// </summary>
        public ExcelCellAnchor()
        {
            // By default the picture is anchored to two cells, with both addresses at cell 0 and
            // offset 0.
            _EditAs = ExcelPictureAnchor.TwoCell;
            _From = new ExcelCellAnchorAddress();
            _To = new ExcelCellAnchorAddress();
        }

        /// <summary>
        /// Получить по индексу, если индекс равен нулю, 
        /// то вернёт левый верхний угол прицепления. 
        /// Если единице, то правый нижний. 
        /// В противном случае ексепшн.
        /// </summary>
        /// <param name="Index">Указывает какой анкор верхний левый (индекс 0), или правый нижний (индекс == 1). </param>
        internal ExcelCellAnchorAddress this[int Index] { get { if (Index == 0) return _From; if (Index == 1) return _To; throw new ArgumentOutOfRangeException("Index is less than zero or index is equal to or greater 1."); } }
        /// <summary>
        /// "Прилипание" картинки при изменении размера.
        /// </summary>
        internal string EditAs { get { return _EditAs; } set { _EditAs = value; } }
        /// <summary>
        /// Адрес верхней левой опорной ячейки.
        /// </summary>
        public ExcelCellAnchorAddress From { get { return _From; } internal set { _From = value; } }
        /// <summary>
        /// Адрес нижней правой опорной ячейки.
        /// </summary>
        public ExcelCellAnchorAddress To { get { return _To; } internal set { _To = value; } }
    }

    /// <summary>
    /// ExcelCellAnchorAddress - класс, описывающий отдельный адрес цепления.
    /// </summary>
    public class ExcelCellAnchorAddress
    {
        /// <summary>
        /// Индекс ячейки по горизонтали.
        /// </summary>
        private int _Column;
        /// <summary>
        /// Смещение по горизонтали в ячейке. Смещение в пикселях = смещению, указанному здесь деленному на 9525.
        /// </summary>
        private int _ColumnOffset;
        /// <summary>
        /// Индекс ячейки по вертикали.
        /// </summary>
        private int _Row;
        /// <summary>
        /// Смещение по вертикали. Смещение в пикселях = смещению, указанному здесь деленному на 9525.
        /// </summary>
        private int _RowOffset;

        /// <summary>
        /// Конструктор ExcelCellAnchorAddress.
        /// </summary>
        internal ExcelCellAnchorAddress()
        {
            // Offsets are stored in EMU, 9525 per pixel. ColumnOffset and RowOffset convert with
            // integer division, so 28580 reads back as 3 px. The int indexer returns the raw EMU
            // values, not pixels.
            _Column = 0;
            _ColumnOffset = 0;
            _Row = 0;
            _RowOffset = 0;
        }
        /// <summary>
        /// Конструктор ExcelCellAnchorAddress по XmlNode.
        /// </summary>
        /// <param name="XmlAnchorAddress">XmlNode, описывающий ExcelCellAnchorAddress.</param>
        internal ExcelCellAnchorAddress(XmlNode XmlAnchorAddress)
        {
            // A child that is missing leaves its value at 0.
            _Row = 0;
            _RowOffset = 0;
            _Column = 0;
            _ColumnOffset = 0;
            // Unknown children are ignored. Text that is not an integer throws
            // ExcelDataFormatException.
            XmlNodeList XmlAnchorAddressPart = XmlAnchorAddress.ChildNodes;
            foreach (XmlNode XmlANode in XmlAnchorAddressPart)
            {
                switch (XmlANode.Name)
                {
                    case "xdr:col":
                        // Offsets from the file are kept as raw EMU, without conversion.
                        if (!int.TryParse(XmlANode.InnerText, out _Column)) throw new ExcelDataFormatException("Incorrect value of xdr:col - tag. Value of xdr:col = " + XmlANode.InnerText + ".");
                        break;
                    case "xdr:colOff":
                        if (!int.TryParse(XmlANode.InnerText, out _ColumnOffset)) throw new ExcelDataFormatException("Incorrect value of xdr:colOff - tag. Value of xdr:colOff = " + XmlANode.InnerText + ".");
                        break;
                    case "xdr:row":
                        if (!int.TryParse(XmlANode.InnerText, out _Row)) throw new ExcelDataFormatException("Incorrect value of xdr:col - tag. Value of xdr:col = " + XmlANode.InnerText + ".");
                        break;
                    case "xdr:rowOff":
                        if (!int.TryParse(XmlANode.InnerText, out _RowOffset)) throw new ExcelDataFormatException("Incorrect value of xdr:col - tag. Value of xdr:col = " + XmlANode.InnerText + ".");
                        break;
                }
            }
        }

        /// <summary>
        /// Получить по индексу, если индекс равен нулю, то вернёт Column, 
        /// если 1 то ColumnOffset, если 2 - Row, если 3 - RowOffset. 
        /// В противном случае ексепшн.
        /// </summary>
        /// <param name="Index">Указывает какое свойство возвращать.</param>
        /// <returns>int</returns>
        internal int this[int Index] { get { switch (Index) { case 0: return _Column; case 1: return _ColumnOffset; case 2: return _Row; case 3: return _RowOffset; default: throw new ArgumentOutOfRangeException("Index is less than zero or index is equal to or greater 3."); } } }
        /// <summary>
        /// Индекс ячейки по горизонтали.
        /// </summary>
        public int Column { get { return _Column; } internal set { _Column = value; } }
        /// <summary>
        /// Смещение по горизонтали в ячейке в пикселях.
        /// </summary>
        public int ColumnOffset { get { return _ColumnOffset / 9525; } internal set { _ColumnOffset = value * 9525; } }
        /// <summary>
        /// Индекс ячейки по вертикали.
        /// </summary>
        public int Row { get { return _Row; } internal set { _Row = value; } }
        /// <summary>
        /// Смещение по вертикали в ячейке в пикселях.
        /// </summary>
        public int RowOffset { get { return _RowOffset / 9525; } internal set { _RowOffset = value * 9525; } }
    }

    /// <summary>
    /// Класс, описывающий графику таблиц.
    /// </summary>
    class ExcelChart
    {
        /// <summary>
        /// Картинка, на которую привязана таблица.
        /// </summary>
        private ExcelPicture _ParentPicture;
        /// <summary>
        /// Xml Документ, который является определением таблицы.
        /// </summary>
        private XmlDocument _ChartXmlDoc;
        /// <summary>
        /// Конструктор ExcelChart.
        /// </summary>
        /// <param name="ParentPicture">Картинка, к которой привязана таблица.</param>
        public ExcelChart(ExcelPicture ParentPicture)
        {
            _ParentPicture = ParentPicture;
        }
        /// <summary>
        /// Конструктор ExcelChart .
        /// </summary>
        /// <param name="ParentPicture">Картинка, к которой привязана таблица.</param>
        /// <param name="ChartingPart">Пакет, содержащий информацию о таблице.</param>
        public ExcelChart(ExcelPicture ParentPicture, PackagePart ChartingPart)
        {
            _ParentPicture = ParentPicture;
            System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
            // The whole part is parsed. Malformed XML throws from Load.
            xDoc.Load(new System.IO.MemoryStream(ChartingPart.PartData));
            ChartXmlDoc = xDoc;
        }
        /// <summary>
        /// Xml Документ, который является определением таблицы.
        /// </summary>
        internal XmlDocument ChartXmlDoc { get { return _ChartXmlDoc; } set { _ChartXmlDoc = value; } }
    }

    /// <summary>
    /// ExcelPicture - класс, описывающий картинку.
    /// </summary>
    public class ExcelPicture
    {
        /// <summary>
        /// Значения ImageType: картинка, диаграмма, прочий рисунок.
        /// </summary>
        internal static class ExcelImageType { internal const int Image = 0, Chart = 1, Comment = 3; }
        /// <summary>
        /// Привязка картинки.
        /// </summary>
        private ExcelCellAnchor _Anchor;
        /// <summary>
        /// Описание картинки.
        /// </summary>
        private string _Descriptor;
        /// <summary>
        /// Идентификатор картинки.
        /// </summary>
        private int _Id;
        /// <summary>
        /// Индекс картинки в ExcelPictureCollection.
        /// </summary>
        internal int _ImageIndex;
        /// <summary>
        /// Имя картинки.
        /// </summary>
        private string _Name;
        /// <summary>
        /// Коллекция, к которой привязана картинка.
        /// </summary>
        private ExcelPictureCollection _ParentCollection;
        /// <summary>
        /// Тип картинки ImageType.
        /// </summary>
        private int _imgType;
        /// <summary>
        /// Объект, описывающий таблицу, связанный с картинкой.
        /// </summary>
        private ExcelChart _Chart = null;
        /// <summary>
        /// Конструктор ExcelPicture.
        /// </summary>
        /// <param name="ParentCollection">Коллекция, в которую добавляется картинка.</param>
        internal ExcelPicture(ExcelPictureCollection ParentCollection)
        {
            _ParentCollection = ParentCollection;
            _Anchor = new ExcelCellAnchor();
        }
        /// <summary>
        /// Конструктор ExcelPicture по XmlNode и PackagePart.
        /// </summary>
        /// <param name="XmlAnchorTag">Xml тэг, содержащий информацию о привязке.</param>
        /// <param name="DrawingPart">Пакет, в котором содержится картинка.</param>
        /// <param name="ParentCollection">Коллекция, в которую добавляется картинка.</param>
        internal ExcelPicture(XmlNode XmlAnchorTag, PackagePart DrawingPart, ExcelPictureCollection ParentCollection)
        {
            // Type 3 stays when the anchor has neither xdr:pic nor xdr:graphicFrame. If both
            // appear, the later one sets the type.
            _imgType = ExcelImageType.Comment;
            _Anchor = new ExcelCellAnchor();
            _ParentCollection = ParentCollection;
            foreach (XmlAttribute attr in XmlAnchorTag.Attributes)
            {
                if (attr.Name == "editAs") _Anchor.EditAs = attr.Value;
            }
            // A missing editAs attribute means "twoCell". A missing xdr:from or xdr:to leaves that
            // address at cell 0 with offset 0.
            if (_Anchor.EditAs == null) _Anchor.EditAs = "twoCell";
            foreach (XmlNode aXdrNode in XmlAnchorTag.ChildNodes)
            {
                switch (aXdrNode.Name)
                {
                    case "xdr:from":
                        _Anchor.From = new ExcelCellAnchorAddress(aXdrNode);
                        break;
                    case "xdr:to":
                        _Anchor.To = new ExcelCellAnchorAddress(aXdrNode);
                        break;
                    case "xdr:pic":
                        this._imgType = ExcelImageType.Image;
                        this.ReadPictureProperties(aXdrNode, DrawingPart);
                        break;
                    case "xdr:graphicFrame":
                        this._imgType = ExcelImageType.Chart;
                        this.ReadGraphicProperties(aXdrNode, DrawingPart);
                        break;
                }
            }
        }
        /// <summary>
        /// Считать информацию бинарного заполнения Excel.
        /// </summary>
        /// <param name="BlipFillTag">Тэг xml описывающий заполнение.</param>
        /// <param name="DrawingPart">Пакет, в котором содержится картинка.</param>
        private void ReadBlipFillInformation(XmlNode BlipFillTag, PackagePart DrawingPart)
        {
            foreach (XmlNode aXdrGraphicFillNode in BlipFillTag.ChildNodes)
            {
                switch (aXdrGraphicFillNode.Name)
                {
                    case "a:srcRect":
                        // srcRect, stretch and tile are accepted but ignored. Any other child of
                        // xdr:blipFill throws.
                        break;
                    case "a:stretch":
                        break;
                    case "a:tile":
                        break;
                    case "a:blip":
                        XmlAttribute embedID = aXdrGraphicFillNode.Attributes["r:embed"];
                        // The relationship target is relative to the drawing part. Replacing every
                        // ".." with "/xl" turns "../media/image1.png" into "/xl/media/image1.png",
                        // which is the package path GetPart is given.
                        Uri MediaFileName = new Uri(DrawingPart.GetRelationship(embedID.Value).TargetUri.OriginalString.Replace("..", "/xl"), System.UriKind.Relative);
                        System.Drawing.Image imgBack = System.Drawing.Image.FromStream(new System.IO.MemoryStream(DrawingPart.Package.GetPart(MediaFileName).PartData));
                        // Assigning through Image stamps the trial text on the loaded picture and
                        // adds it to the collection, so pictures read from a file are watermarked
                        // too. Id, name and descriptor get defaults here only when xdr:nvPicPr has
                        // not already set them, and a later xdr:nvPicPr overwrites them.
                        this.Image = imgBack;
                        break;
                    default:
                        throw new ExcelDataFormatException("Unknown name of child node of xdr:blipFill tag. Name of child node - " + aXdrGraphicFillNode.Name + ".");
                }
            }
        }
        /// <summary>
        /// Считать информацию о картинке и её расположении из тэга xdr:nvPicPr.
        /// </summary>
        /// <param name="XdrcNvPr">Тэг xml описывающий расположение.</param>
        private void ReadNonVisualDrawingProperties(XmlNode XdrcNvPr)
        {
            foreach (XmlNode node in XdrcNvPr.ChildNodes)
            {
                if (node.Name == "xdr:cNvPr")
                {
                    foreach (XmlAttribute attr in node.Attributes)
                    {
                        switch (attr.Name)
                        {
                            // hidden is accepted but ignored. Any attribute not listed here
                            // throws.
                            case "hidden":
                                break;
                            case "descr":
                                _Descriptor = attr.Value;
                                break;
                            case "name":
                                _Name = attr.Value;
                                break;
                            case "id":
                                if (!int.TryParse(attr.Value, out _Id)) throw new ExcelDataFormatException("Incorrect value of \"id\" attribute of xdr:cNvPr tag. Value of \"id\" attribute = " + attr.Value + ".");
                                break;
                            default:
                                throw new ExcelDataFormatException("Unknown name of attribute of xdr:cNvPr tag. Name of attribute - " + attr.Name + ".");
                        }
                    }
                    // Only the first xdr:cNvPr child is read.
                    break;
                }
            }
        }
        /// <summary>
        /// Считать информацию о картинке и её расположении из тэга xdr:pic.
        /// </summary>
        /// <param name="XdrPicTag">Тэг xml описывающий расположение.</param>
        /// <param name="DrawingPart">Файл, в котором картинка располагается.</param>
        private void ReadPictureProperties(XmlNode XdrPicTag, PackagePart DrawingPart)
        {
            foreach (XmlNode XdrPicNode in XdrPicTag.ChildNodes)
            {
                switch (XdrPicNode.Name)
                {
                    case "xdr:nvPicPr":
                        this.ReadNonVisualDrawingProperties(XdrPicNode);
                        break;
                    case "xdr:blipFill":
                        this.ReadBlipFillInformation(XdrPicNode, DrawingPart);
                        break;
                }
            }
        }
        /// <summary>
        /// Считать информацию о графике и её расположении из тэга xdr:graphicFrame.
        /// </summary>
        /// <param name="XdrgraphicFrameTag">Тэг xml описывающий расположение.</param>
        /// <param name="DrawingPart">Файл, в котором элемент графики расположен.</param>
        private void ReadGraphicProperties(XmlNode XdrgraphicFrameTag, PackagePart DrawingPart)
        {
            foreach (XmlNode node in XdrgraphicFrameTag.ChildNodes)
            {
                switch (node.Name)
                {
                    // xdr:xfrm is ignored. Any child not listed here throws.
                    case "xdr:xfrm":
                        break;
                    case "xdr:nvGraphicFramePr":
                        this.ReadNonVisualDrawingProperties(node);
                        break;
                    case "a:graphic":
                        this.ReadGraphicInformation(node, DrawingPart);
                        break;
                    default:
                        throw new ExcelDataFormatException("Unknown name of child element of xdr:graphicFrame. Name of child element - " + node.Name + ".");
                }
            }
        }
        /// <summary>
        /// Считать информацию о графике из тэга a:graphic.
        /// </summary>
        /// <param name="agraphic">Тэг xml описывающий графику.</param>
        /// <param name="DrawingPart">Файл, в котором элемент графики расположен.</param>
        private void ReadGraphicInformation(XmlNode agraphic, PackagePart DrawingPart)
        {
            // Only the first child of a:graphic is searched, and only the first c:chart in it is
            // used. An a:graphic with no child fails with a null reference.
            foreach (XmlNode node in agraphic.ChildNodes[0].ChildNodes)
            {
                if (node.Name == "c:chart")
                {
                    XmlAttribute embedID = node.Attributes["r:id"];
                    // The chart part path is mapped from ".." to "/xl" in the same way as picture
                    // media.
                    Uri MediaFileName = new Uri(DrawingPart.GetRelationship(embedID.Value).TargetUri.OriginalString.Replace("..", "/xl"), System.UriKind.Relative);
                    PackagePart chartPart = DrawingPart.Package.GetPart(MediaFileName);
                    this._Chart = new ExcelChart(this, chartPart);
                    break;
                }
            }
        }
        /// <summary>
        /// Устанавливает позицию картинки относительно левого верхнего угла.
        /// </summary>
        /// <param name="FromRow">Строка - левый верхний угол.</param>
        /// <param name="FromColumn">Колонка - левый верхний угол.</param>
        public void SetPosition(int FromRow, int FromColumn)
        {
            // The start offsets are set to 0, so the picture begins at the top-left corner of the
            // From cell.
            _Anchor.From.Row = FromRow;
            _Anchor.From.RowOffset = 0;
            _Anchor.From.Column = FromColumn;
            _Anchor.From.ColumnOffset = 0;

            // Image must already be set, because the size comes from the image stored in the
            // parent collection.
            int height = this.Image.Size.Height;
            int width = this.Image.Size.Width;
            int currentHeight = 0;
            int currentWidth = 0;
            int currentRow = FromRow;
            int currentColumn = FromColumn;
            while (true)
            {
                // Row heights are added up and compared directly with the image height in pixels,
                // so both are treated as the same unit. The walk stops at the first row whose
                // running total reaches the image height.
                currentHeight += this._ParentCollection.ParentWorksheet._Rows[currentRow].Height;
                if (currentHeight >= height)
                {
                    _Anchor.To.Row = currentRow;
                    // The end offset is the part of the last row the image covers. For an image 50
                    // high over rows 20 high starting at row 2, the total reaches 60 at row 4, and
                    // the offset is 20 - (60 - 50) = 10. An image of height 0 ends in FromRow with
                    // offset 0.
                    _Anchor.To.RowOffset = this._ParentCollection.ParentWorksheet._Rows[currentRow].Height - (currentHeight - height);
                    break;
                }
                currentRow++;
            }
            while (true)
            {
                // Columns use the same walk as rows, with widths from ColumnWidths compared with
                // the image width.
                currentWidth += this._ParentCollection.ParentWorksheet.ColumnWidths.GetColumnWidth(currentColumn);
                if (currentWidth >= width)
                {
                    _Anchor.To.Column = currentColumn;
                    _Anchor.To.ColumnOffset = this._ParentCollection.ParentWorksheet.ColumnWidths.GetColumnWidth(currentColumn) - (currentWidth - width);
                    break;
                }
                currentColumn++;
            }
        }
        /// <summary>
        /// Устанавливает позицию картинки по левому верхнему и правому нижнему углам.
        /// </summary>
        /// <param name="FromRow">Строка - левый верхний угол.</param>
        /// <param name="FromColumn">Колонка - левый верхний угол.</param>
        /// <param name="ToRow">Строка - правый нижний угол.</param>
        /// <param name="ToColumn">Колонка - правый нижний угол.</param>
        public void SetPosition(int FromRow, int FromColumn, int ToRow, int ToColumn)
        {
            // Only the cells change here. All four offsets keep their previous values.
            _Anchor.From.Row = FromRow;
            _Anchor.From.Column = FromColumn;
            _Anchor.To.Row = ToRow;
            _Anchor.To.Column = ToColumn;


        }
        /// <summary>
        /// Устанавливает позицию картинки по левому верхнему и правому нижнему углам.
        /// </summary>
        /// <param name="FromRow">Строка - левый верхний угол.</param>
        /// <param name="FromRowOff">Смещение по строке - левый верхний угол.</param>
        /// <param name="FromColumn">Колонка- левый верхний угол.</param>
        /// <param name="FromColumnOff">Смещение по колонке - левый верхний угол.</param>
        /// <param name="ToRow">Строка - правый нижний угол.</param>
        /// <param name="ToRowOff">Смещение по строке - правый нижний угол.</param>
        /// <param name="ToColumn">Колонка - правый нижний угол.</param>
        /// <param name="ToColumnOff">Смещение по колонке - правый нижний угол.</param>
        public void SetPosition(int FromRow, int FromRowOff, int FromColumn, int FromColumnOff, int ToRow, int ToRowOff, int ToColumn, int ToColumnOff)
        {
            // Offsets are given in pixels and multiplied by 9525 when stored. Values above 225,461
            // px do not fit in int after the multiplication.
            _Anchor.From.Row = FromRow;
            _Anchor.From.RowOffset = FromRowOff;
            _Anchor.From.Column = FromColumn;
            _Anchor.From.ColumnOffset = FromColumnOff;
            _Anchor.To.Row = ToRow;
            _Anchor.To.RowOffset = ToRowOff;
            _Anchor.To.Column = ToColumn;
            _Anchor.To.ColumnOffset = ToColumnOff;
        }
        /// <summary>
        /// Атрибут привязки.
        /// </summary>
        public ExcelCellAnchor Anchor { get { return _Anchor; } set { _Anchor = value; } }
        /// <summary>
        /// Описание картинки.
        /// </summary>
        public string Descriptor { get { return _Descriptor; } set { _Descriptor = value; } }
        /// <summary>
        /// Идентификатор картинки.
        /// </summary>
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
            }
        }
        /// <summary>
        /// Изображения.
        /// </summary>
        public Image Image
        {
            get
            {
                // This returns the image stored at _ImageIndex in the collection, which is the
                // watermarked one.
                return this._ParentCollection.GetImage(this._ImageIndex);
            }
            set
            {
                string text;
                System.Drawing.Graphics oGraphics;
                // The watermark is drawn into the caller's Image object itself, before it is
                // stored. GDI+ cannot create a Graphics for indexed pixel formats, so such images
                // throw here.
                oGraphics = System.Drawing.Graphics.FromImage((System.Drawing.Image)value);

                // Images narrower than 125 px get the shorter text.
                if (value.Size.Width >= 125)
                {
                    text = "TRIAL VERSION";
                }
                else
                {
                    text = "TRIAL";
                }
                // The integer divisions happen before the conversion to float. A 200x100 image
                // gets the text at (50 - 25, 50 - 12) = (25, 38).
                float PointX = (value.Size.Width / 4) - (value.Size.Width / 8);
                float PointY = (value.Size.Height / 2) - (value.Size.Height / 8);
                oGraphics.DrawString(text, new Font("Arial", 10.0f, FontStyle.Bold | FontStyle.Underline), new SolidBrush(Color.Green), PointX, PointY);
                _ImageIndex = _ParentCollection.AddImage(value);
                // Id defaults to the collection Count after AddImage plus 2, and the default name
                // uses Id - 1. With Count 1 this gives Id 3 and "Picture 2".
                if (_Id == 0) _Id = _ParentCollection.Count + 2;
                if (_Name == null) _Name = "Picture " + (_Id - 1).ToString();
                if (_Descriptor == null) _Descriptor = "image" + (_ParentCollection.CountOriginalImage).ToString();
            }
        }
        /// <summary>
        /// Имя картинки.
        /// </summary>
        public string Name { get { return _Name; } set { _Name = value; } }
        /// <summary>
        /// Тип картинки.
        /// </summary>
        public int ImageType { get { return _imgType; } set { _imgType = value; } }
        /// <summary>
        /// Таблица графика, соответствующего картинке.
        /// </summary>
        internal ExcelChart Chart { get { return _Chart; } set { _Chart = value; } }
    }


    /// <summary>
    /// Структура, описывающая вертикальное разбиение страницы при печати.
    /// </summary>
    public struct VerticalPageBreak : IComparable<VerticalPageBreak>
    {
        /// <summary>
        /// Индекс колонки разрыва.
        /// </summary>
        private int IndOfColumn;
        /// <summary>
        /// Индекс первой строки разрыва.
        /// </summary>
        private int IndOfFirstRow;
        /// <summary>
        /// Индекс последней строки разрыва.
        /// </summary>
        private int IndOfLastRow;
        /// <summary>
        /// Конструктор VerticalPageBreak из бинарного файла.
        /// </summary>
        /// <param name="reader">BinaryReader, читающий бинарный файл.</param>
        internal VerticalPageBreak(BinaryReader reader)
        {
            try
            {
                // Three Int16 values are read little-endian in this order and widened to int with
                // their sign, so a stored value above 32767 reads as negative. Any read failure,
                // including end of stream, is rethrown as ExcelDataFormatException with the
                // original as the inner exception.
                IndOfColumn = reader.ReadInt16();
                IndOfFirstRow = reader.ReadInt16();
                IndOfLastRow = reader.ReadInt16();
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of VerticalPageBreak struct.", e);
            }
        }
        int IComparable<VerticalPageBreak>.CompareTo(VerticalPageBreak other)
        {
            // Breaks are ordered only by column, so two breaks in the same column compare equal
            // whatever their rows. The explicit implementation is reachable only through
            // IComparable<VerticalPageBreak>, as used by List.Sort.
            return IndOfColumn.CompareTo(other.IndOfColumn);
        }

        /// <summary>
        /// Индекс колонки разрыва.
        /// </summary>
        public int Column { get { return IndOfColumn; } set { IndOfColumn = value; } }
        /// <summary>
        /// Индекс первой строки разрыва.
        /// </summary>
        public int FirstRow { get { return IndOfFirstRow; } set { IndOfFirstRow = value; } }
        /// <summary>
        /// Индекс последней строки разрыва.
        /// </summary>
        public int LastRow { get { return IndOfLastRow; } set { IndOfLastRow = value; } }
    }
}
