/*
 * Keeps the pictures of one worksheet in two linked lists: drawing entries (images or charts) and
 * the distinct source images that entries point at by index. Loading from a drawing part keeps
 * two-cell anchors other than comment pictures and skips absolute and one-cell anchors. AddImage
 * shares one stored image between equal pictures by comparing JPEG encodings and returns its
 * index. CreateXmlDrawing writes the drawing XML, one relationship per image or chart, a chart
 * part per chart through CreateXmlChart, and one JPEG media part per stored image. RemoveAt keeps
 * image indices, ids and names consistent after an entry is removed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Docs.Excel
{
    /// <summary>
    /// Класс коллекции картинок
    /// </summary>
    public class ExcelPictureCollection
    {
        #region Поля

        /// <summary>
        /// Коллекция рисунков в Excel страницы XML
        /// </summary>
        private List<ExcelPicture> ExcelPictureList;

        /// <summary>
        /// Коллекция оригинальных рисунков. Рисунки сохраняются тогда, когда в Excel страницу вставляется рисунок
        /// </summary>
        private List<Image> OriginalImageList;

        /// <summary>
        /// Ссылка на рабочую страницу, которой принадлежит данная коллекция рисунков
        /// </summary>
        internal ExcelWorksheet ParentWorksheet;

        #endregion Поля

        #region Конструкторы

        /// <summary>
        /// Создание коллекции рисунков для excel-страницы, на которой до этого не было ни одного рисунка
        /// </summary>
        internal ExcelPictureCollection(ExcelWorksheet ParentWorksheet)
        {
            this.ParentWorksheet = ParentWorksheet;
            // Both lists start empty, so Count and CountOriginalImage are zero until pictures are
            // added.
            ExcelPictureList = new List<ExcelPicture>();
            OriginalImageList = new List<Image>();
        }

        /// <summary>
        /// Создание коллекции рисунков на основе данной excel-страницы и файла подготовки чертежа excel-страницы
        /// </summary>
        internal ExcelPictureCollection(ExcelWorksheet ParentWorksheet, PackagePart DrawingPart)
        {
            this.ParentWorksheet = ParentWorksheet;
            ExcelPictureList = new List<ExcelPicture>();
            OriginalImageList = new List<Image>();

            XmlDocument DrawingXmlDoc = new XmlDocument();
            // The whole drawing part is parsed from its stored bytes before any picture is built.
            DrawingXmlDoc.Load(new MemoryStream(DrawingPart.PartData));
            // The root is taken as the second top-level node, which holds when the part begins
            // with an XML declaration; without one, index 1 would be past the root.
            XmlNode wsDr = DrawingXmlDoc.ChildNodes[1];
            XmlNodeList wsDrList = wsDr.ChildNodes;
            if (wsDrList != null)
            {
                foreach (XmlNode DrawingXmlNode in wsDrList)
                {
                    switch (DrawingXmlNode.Name)
                    {
                        case "xdr:twoCellAnchor":
                            // Each picture gets the drawing part too, so it can resolve the
                            // targets its anchor refers to.
                            ExcelPicture NewPicture = new ExcelPicture(DrawingXmlNode, DrawingPart, this); //Создаём рисунки
                            // Inside the switch, continue moves on to the next node, so a comment
                            // picture is built but never stored.
                            if (NewPicture.ImageType == ExcelPicture.ExcelImageType.Comment) continue; // Игнорируем рисунки-замечания
                            ExcelPictureList.Add(NewPicture);
                            break;
                        case "xdr:absoluteAnchor":
                            continue;
                        case "xdr:oneCellAnchor":
                            continue;
                        default:
                            // Any other child name stops the whole load, so one unknown element
                            // leaves the sheet with no pictures from this part.
                            throw new ExcelDataFormatException("Unknown name of child element of xdrWsDr. Name of child element - " + DrawingXmlNode.Name + ".");
                    }
                }
            }
        }

        #endregion Конструкторы

        #region Методы

        /// <summary>
        /// Добавление рисунка из файла
        /// </summary>
        public void Add(string FileName)
        {
            Add(Image.FromFile(FileName));
        }

        /// <summary>
        /// Добавление рисунка из изображения
        /// </summary>
        internal void Add(Image UserImage)
        {
            // The picture is created against this collection and stored at the end of the list,
            // after any existing ones.
            ExcelPicture NewPicture = new ExcelPicture(this);
            NewPicture.Image = UserImage;
            ExcelPictureList.Add(NewPicture);
        }

        /// <summary>
        /// Добавление рисунка
        /// </summary>
        internal int AddImage(Image UserImage)
        {
            bool Found = false;

            MemoryStream m = new MemoryStream();
            MemoryStream n;

            // The new image is encoded once; each stored image is re-encoded below, so equality
            // means equal JPEG output, not equal source files.
            UserImage.Save(m, ImageFormat.Jpeg);

            for (int image = 0; image < OriginalImageList.Count; image++)
            {
                n = new MemoryStream();
                OriginalImageList[image].Save(n, ImageFormat.Jpeg);
                // Differing lengths reject a candidate cheaply before the byte-by-byte comparison.
                if (m.Length != n.Length)
                {
                    n.Dispose();
                    continue;
                }
                else
                {
                    byte[] Image1Stream = m.ToArray();
                    byte[] Image2Stream = n.ToArray();
                    n.Dispose();
                    Found = true;
                    for (int Bytes = 0; Bytes < Image1Stream.Length; Bytes++)
                    {
                        if (Image1Stream[Bytes] != Image2Stream[Bytes])
                        {
                            Found = false;
                            break;
                        }
                    }
                    if (Found == true)
                    {
                        // For example, with two stored images and a new one whose encoding equals
                        // image 1, 1 is returned and nothing is added.
                        return image;
                    }
                }
            }
            // With no match the image is appended and its index is the new last position, for
            // example 2 when two were stored.
            this.OriginalImageList.Add(UserImage);
            return OriginalImageList.Count - 1;
        }

        internal void CreateXmlDrawing(Package _package, Uri UriDrawing, CompressionOption ComprOpt)
        {
            #region Создание рисунков

            // A relative target such as "../drawings/drawing1.xml" becomes the package path
            // "/xl/drawings/drawing1.xml".
            UriDrawing = new Uri(UriDrawing.OriginalString.Replace(@"..", @"/xl"), UriKind.Relative);
            PackagePart drawingPart = _package.CreatePart(UriDrawing, @"application/vnd.openxmlformats-officedocument.drawing+xml");
            // Media and chart names start with the drawing's name, so that the drawings of two sheets do not share them.
            string PartPrefix = Path.GetFileNameWithoutExtension(UriDrawing.OriginalString) + "_";
            MemoryStream drawingMemoryStream = new MemoryStream();
            StreamWriter drawingWorkStream = new StreamWriter(drawingMemoryStream, System.Text.Encoding.UTF8);
            drawingWorkStream.Write(@"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes"" ?>");
            drawingWorkStream.Write(@"<xdr:wsDr xmlns:xdr=""http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing"" xmlns:a=""http://schemas.openxmlformats.org/drawingml/2006/main"" >");

            // Counts charts only, so chart parts are numbered 1, 2, ... in list order regardless
            // of how many images lie between them.
            int ChartNumber = 0;

            // The first two names are the anchor ends; the other four are the child tags, so
            // Anchor[i][j] writes from (i = 0) or to (i = 1) with col, colOff, row and rowOff in
            // that order.
            string[] names = new string[] { "from", "to", "col", "colOff", "row", "rowOff" };
            for (int PictureIndex = 0; PictureIndex < ExcelPictureList.Count; PictureIndex++)
            {
                ExcelPicture Picture = ExcelPictureList[PictureIndex];
                drawingWorkStream.Write(@"<xdr:twoCellAnchor editAs=""" + Picture.Anchor.EditAs + @""" >");
                for (int i = 0; i < 2; ++i)
                {
                    drawingWorkStream.Write("<xdr:" + names[i] + ">");
                    for (int j = 0; j < 4; ++j)
                    {
                        drawingWorkStream.Write("<xdr:" + names[j + 2] + ">");
                        drawingWorkStream.Write(Picture.Anchor[i][j].ToString());
                        drawingWorkStream.Write("</xdr:" + names[j + 2] + ">");
                    }
                    drawingWorkStream.Write("</xdr:" + names[i] + ">");
                }

                if (Picture.ImageType == ExcelPicture.ExcelImageType.Image) // Если рисунок является картинкой
                {
                    drawingWorkStream.Write(@"<xdr:pic><xdr:nvPicPr><xdr:cNvPr ");
                    drawingWorkStream.Write(@"id=""" + Picture.Id.ToString() + @""" ");
                    // A null name or description is written as an empty attribute value after
                    // being passed through the package's XML validation.
                    drawingWorkStream.Write(@"name=""" + _package.XmlValidateString(Picture.Name ?? "") + @""" ");
                    drawingWorkStream.Write(@"descr=""" + _package.XmlValidateString(Picture.Descriptor ?? "") + @""" />");
                    drawingWorkStream.Write(@"<xdr:cNvPicPr><a:picLocks noChangeAspect=""1"" /></xdr:cNvPicPr></xdr:nvPicPr>");

                    // The number is the stored image index plus one, matching the media parts
                    // written below; with prefix "drawing1_", index 0 gives
                    // "../media/drawing1_image1.jpeg".
                    Uri imageUri = new Uri(@"../media/" + PartPrefix + "image" + (Picture._ImageIndex + 1).ToString() + ".jpeg", UriKind.Relative);
                    Relationship relationshipImage = drawingPart.CreateRelationship(imageUri, TargetMode.Internal,
                        @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/image");

                    // The blip refers to the image only through the relationship id just created,
                    // so the relationship must exist before this element is written.
                    drawingWorkStream.Write(@"<xdr:blipFill><a:blip xmlns:r=""http://schemas.openxmlformats.org/officeDocument/2006/relationships"" r:embed=""" + relationshipImage.Id + @""" />");
                    drawingWorkStream.Write(@"<a:stretch><a:fillRect /></a:stretch></xdr:blipFill><xdr:spPr bwMode=""auto""><a:prstGeom prst=""rect""><a:avLst /></a:prstGeom></xdr:spPr></xdr:pic><xdr:clientData /></xdr:twoCellAnchor>");
                }
                else if (Picture.ImageType == ExcelPicture.ExcelImageType.Chart)// Если рисунок является диаграммой
                {
                    #region Создание диаграмм

                    ChartNumber++;
                    drawingWorkStream.Write(@"<xdr:graphicFrame macro=""""><xdr:nvGraphicFramePr><xdr:cNvPr ");
                    drawingWorkStream.Write(@"id=""" + Picture.Id.ToString() + @""" ");
                    drawingWorkStream.Write(@"name=""" + _package.XmlValidateString(Picture.Name ?? "") + @""" ");
                    drawingWorkStream.Write(@"descr=""" + _package.XmlValidateString(Picture.Descriptor ?? "") + @""" />");
                    drawingWorkStream.Write(@"<xdr:cNvGraphicFramePr><a:graphicFrameLocks /></xdr:cNvGraphicFramePr></xdr:nvGraphicFramePr>");
                    drawingWorkStream.Write(@"<xdr:xfrm><a:off x=""0"" y=""0"" /><a:ext cx=""0"" cy=""0"" /></xdr:xfrm>");
                    drawingWorkStream.Write(@"<a:graphic><a:graphicData uri=""http://schemas.openxmlformats.org/drawingml/2006/chart"">");

                    Uri chartUri = new Uri(@"../charts/" + PartPrefix + "chart" + ChartNumber.ToString(CultureInfo.InvariantCulture) + @".xml", UriKind.Relative);
                    Relationship relationshipChart = drawingPart.CreateRelationship(chartUri, TargetMode.Internal,
                        @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart");

                    drawingWorkStream.Write(@"<c:chart xmlns:c=""http://schemas.openxmlformats.org/drawingml/2006/chart"" xmlns:r=""http://schemas.openxmlformats.org/officeDocument/2006/relationships"" r:id=""" + relationshipChart.Id + @""" />");
                    drawingWorkStream.Write(@"</a:graphicData></a:graphic></xdr:graphicFrame><xdr:clientData /></xdr:twoCellAnchor>");
                    // The chart's own part is created right after its relationship, using the same
                    // relative URI.
                    CreateXmlChart(_package, chartUri, ComprOpt, Picture);

                    #endregion
                }
            }

            drawingWorkStream.Write(@"</xdr:wsDr>");
            // Flushing moves the writer's buffer into the memory stream; without it the bytes
            // copied into the part at the end would be cut short.
            drawingWorkStream.Flush();

            #endregion /*Создание рисунков*/

            #region Создание картинок в рисунках

            // Each stored image becomes exactly one media part, however many pictures share it.
            for (int imageIndex = 0; imageIndex < OriginalImageList.Count; imageIndex++)
            {
                Uri mediaUri = new Uri(@"/xl/media/" + PartPrefix + "image" + (imageIndex + 1).ToString() + ".jpeg", UriKind.Relative);
                PackagePart mediaPart = _package.CreatePart(mediaUri, @"image/jpeg");
                MemoryStream mediaMemoryStream = new MemoryStream();
                // Images are always stored as JPEG, whatever their source format was.
                OriginalImageList[imageIndex].Save(mediaMemoryStream, ImageFormat.Jpeg);
                mediaPart.PartData = mediaMemoryStream.ToArray();
                mediaMemoryStream.Close();
                mediaMemoryStream.Dispose();
            }

            #endregion /*Создание картинок в рисунках*/

            // The drawing part gets its bytes only after the media parts are created.
            drawingPart.PartData = drawingMemoryStream.ToArray();
            drawingMemoryStream.Close();
            drawingMemoryStream.Dispose();
        }

        /// <summary>
        /// Создание xml-файла диаграммы
        /// </summary>
        internal void CreateXmlChart(Package _package, Uri UriChart, CompressionOption ComprOpt, ExcelPicture Picture)
        {
            // The same ".." to "/xl" rewrite turns the relationship target into the chart's
            // package path.
            UriChart = new Uri(UriChart.OriginalString.Replace("..", "/xl"), UriKind.Relative);
            PackagePart ChartPart = _package.CreatePart(UriChart, @"application/vnd.openxmlformats-officedocument.drawingml.chart+xml");

            // The chart XML is saved as the picture's chart holds it; nothing in it is rewritten
            // here.
            XmlDocument ChartDoc = Picture.Chart.ChartXmlDoc;

            MemoryStream chartMemoryStream = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(chartMemoryStream, System.Text.Encoding.UTF8);
            writer.Indentation = 0;
            ChartDoc.Save(writer);
            ChartPart.PartData = chartMemoryStream.ToArray();
        }

        /// <summary>
        /// Возвращает картинку из массива картинок по его индексу
        /// </summary>
        internal Image GetImage(int Index)
        {
            // An index outside the stored images throws from the list.
            return OriginalImageList[Index];
        }

        /// <summary>
        /// Удаление рисунка Excel-страницы по идентификатору
        /// </summary>
        public bool Remove(int PictureId)
        {
            // Only the first entry with a matching id is removed; unlike RemoveAt, the image list
            // and later ids are left as they are.
            for (int i = 0; i < ExcelPictureList.Count; i++)
            {
                if (ExcelPictureList[i].Id == PictureId)
                {
                    ExcelPictureList.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Удаление рисунка Excel-страницы по индексу
        /// </summary>
        public bool RemoveAt(int PictureIndex)
        {
            // Only the upper bound is checked here; a negative index throws from the list instead
            // of returning false.
            if (PictureIndex >= Count) return false;
            int ImageIndex = ExcelPictureList[PictureIndex]._ImageIndex;
            int ImageCount = 0;
            // The count includes the entry being removed, so a value above 1 means another picture
            // still uses the same image.
            foreach (ExcelPicture Pic in ExcelPictureList) if (Pic._ImageIndex == ImageIndex) ImageCount++;
            if (ImageCount > 1)
            {
                // The shared image stays stored, so image indices do not change; only the later
                // entries are renumbered.
                ExcelPictureList.RemoveAt(PictureIndex);
                for (int index = PictureIndex; index < ExcelPictureList.Count; ++index)
                {
                    // For example, an entry with Id 5 becomes Id 4 and is renamed "Picture3".
                    ExcelPictureList[index].Id -= 1;
                    ExcelPictureList[index].Name = "Picture" + (ExcelPictureList[index].Id - 1);
                }
            }
            else
            {
                // The image belonged to this entry alone, so it is dropped and every higher image
                // index must fall by one.
                OriginalImageList.RemoveAt(ImageIndex);
                ExcelPictureList.RemoveAt(PictureIndex);
                // A picture before the removed one may point at a later image too, so its index shifts
                // down the same way.
                for (int index = 0; index < PictureIndex; ++index)
                    if (ExcelPictureList[index]._ImageIndex > ImageIndex) --ExcelPictureList[index]._ImageIndex;
                for (int index = PictureIndex; index < ExcelPictureList.Count; ++index)
                {
                    // For example, after image 1 is removed, an entry pointing at image 2 now
                    // points at 1.
                    if (ExcelPictureList[index]._ImageIndex >= ImageIndex)
                    {
                        --ExcelPictureList[index]._ImageIndex;
                    }
                    ExcelPictureList[index].Id -= 1;
                    // For example, Id 5 becomes 4 and the name becomes "Picture 3".
                    ExcelPictureList[index].Name = "Picture " + (ExcelPictureList[index].Id - 1);
                }
            }
            return true;
        }

        #endregion Методы

        #region Свойства

        /// <summary>
        /// Возвращает количество рисунков в коллекции
        /// </summary>
        public int Count
        {
            get
            {
                // Counts drawing entries, images and charts alike, not stored source images.
                return ExcelPictureList.Count;
            }
        }

        /// <summary>
        /// Возвращает количество оригинальный изображений (картинок) рабочей страницы текущей Excel-книги
        /// </summary>
        internal int CountOriginalImage
        {
            get
            {
                // Can be smaller than Count when several pictures share one stored image.
                return OriginalImageList.Count;
            }
        }

        /// <summary>
        /// Возвращает рисунок excel-страницы по его индексу
        /// </summary>
        public ExcelPicture this[int Index]
        {
            get { return ExcelPictureList[Index]; }
            // The setter replaces the entry as given, without touching the stored images or any
            // ids.
            set { ExcelPictureList[Index] = value; }
        }

        #endregion Свойства
    }
}
