/*
 * Builds the SpreadsheetML part of one worksheet for an .xlsx package as a single string and
 * stores it as UTF-8 part data. Elements are appended in the schema's sequence: sheetViews, cols,
 * sheetData, sheetProtection, mergeCells, hyperlinks, pageSetup, headerFooter, rowBreaks,
 * colBreaks, drawing, legacyDrawing. Moving a block out of this order gives a part that does not
 * match the schema. The sheet number derived from the workbook part's relationships names this
 * part and its drawing, VML and comments parts, so those parts share the same suffix.
 * Relationships from the new part are created while the XML is built, so their ids can be written
 * into the elements that refer to them.
 */
using System;
using System.Globalization;
using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// Represents an Microsoft Excel worksheet.
    /// </summary>
    public partial class ExcelWorksheet
    {
        /// <summary>
        /// Gets the pictures of the worksheet.
        /// </summary>
        public ExcelPictureCollection Pictures
        {
            get { return _ExcelPictureList; }
        }

        /// <summary>
        /// Creates the worksheet part of the package and its relationship from the workbook part.
        /// </summary>
        internal Relationship CreateWorksheetPart(Package package, Uri workbookPartUri, CompressionOption compressionOption, float progressShare)
        {
            // Prefix of every relationship type used below; the last path segment ("hyperlink",
            // "drawing", "vmlDrawing", "comments", "worksheet") is appended to it.
            const string relationships = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/";
            PackagePart workbookPart = package.GetPart(workbookPartUri);
            // Only worksheet relationships exist on the workbook part yet, so this numbers the sheets 1, 2, 3...
            string number = (workbookPart.GetRelationshipList().Count + 1).ToString();
            PackagePart part = package.CreatePart(new Uri("/xl/worksheets/sheet" + number + ".xml", UriKind.Relative), "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml");
            StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\" ?><worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\">");

            //Sheet view and panes.
            ExcelPanes panes = _ViewOptions.panes;
            xml.Append("<sheetViews><sheetView showGridLines=\"" + _ViewOptions.showGridLines + "\" showRowColHeaders=\"" + _ViewOptions.showHeadings + "\" rightToLeft=\"" + _ViewOptions.rightToLeft + "\" workbookViewId=\"0\">");
            // A pane element is written only when the sheet is split in at least one direction, so
            // an unsplit sheet keeps the viewer's defaults.
            if (panes._xSPlit != 0 || panes._ySplit != 0)
            {
                string activePane = panes._ActivePane.ToString();
                // The enum name with its first letter lowered becomes the attribute value, so
                // TopLeft is written as "topLeft".
                xml.Append("<pane xSplit=\"" + panes._xSPlit + "\" ySplit=\"" + panes._ySplit + "\" activePane=\"" + char.ToLower(activePane[0]) + activePane.Substring(1) + "\"");
                if (panes._TopLeftCell != null)
                    xml.Append(" topLeftCell=\"" + panes._TopLeftCell + "\"");
                xml.Append(" state=\"" + (panes.isFrozen ? "frozen" : "split") + "\" />");
            }
            // The active cell is also the whole selection range, so the selection is always that
            // single cell.
            xml.Append("<selection activeCell=\"" + _ViewOptions.activeCell + "\" sqref=\"" + _ViewOptions.activeCell + "\" /></sheetView></sheetViews>");

            //Columns.
            ColumnDescriptor[] columns = ColumnWidths.Values;
            if (columns.Length > 0)
            {
                xml.Append("<cols>");
                foreach (ColumnDescriptor column in columns)
                    xml.Append(column.CreateColTag(column.ColumnIndex, column.ColumnIndex));
                xml.Append("</cols>");
            }

            //Rows and cells.
            xml.Append("<sheetData>");
            foreach (ExcelRow row in _Rows.GetRows())
            {
                // The r attribute is one-based, so RowIndex 0 is written as r="1"; the XML row
                // constructor subtracts 1 when reading.
                xml.Append("<row r=\"" + (row.RowIndex + 1) + "\"");
                if (!row.Style.IsDefaultStyle)
                    xml.Append(" s=\"" + row.Style.BasicStyle.IndXF + "\" customFormat=\"1\"");
                if (row.Height != 16)
                    xml.Append(" ht=\"" + (row.Height * 0.75).ToString(CultureInfo.InvariantCulture) + "\" customHeight=\"1\"");
                xml.Append(">");
                foreach (BasicExcelCell cell in row.GetCells())
                    if (!cell.Style.IsDefaultStyle || !cell.IsEmpty)
                        xml.Append(cell.CreateTagCell());
                xml.Append("</row>");
            }
            xml.Append("</sheetData>");

            if (_ProtectedSheet.IsProtected)
                xml.Append(_ProtectedSheet.CreateTagProtection());

            if (MergeredCells.Count > 0)
            {
                xml.Append("<mergeCells count=\"" + MergeredCells.Count + "\">");
                for (int i = 0; i < MergeredCells.Count; i++)
                    xml.Append(MergeredCells[i].CreateTagMergeCell());
                xml.Append("</mergeCells>");
            }

            //Hyperlinks; a link out of the workbook goes through an external relationship.
            if (XmlHyperlinkList.Count > 0)
            {
                xml.Append("<hyperlinks>");
                foreach (XmlHyperlink link in XmlHyperlinkList)
                {
                    // ColumnIndexToName takes a one-based number, so both parts of the zero-based
                    // address get 1 added: column 0, row 0 gives "A1".
                    xml.Append("<hyperlink ref=\"" + ExcelColumn.ColumnIndexToName(link.CellAddress.ColumnIndex + 1) + (link.CellAddress.RowIndex + 1) + "\"");
                    if (link.IsExternal)
                        xml.Append(" r:id=\"" + part.CreateRelationship(new Uri(link.Link, UriKind.RelativeOrAbsolute), TargetMode.External, relationships + "hyperlink").Id + "\"");
                    else
                        xml.Append(" location=\"" + package.XmlValidateString(link.Location) + "\"");
                    if (!string.IsNullOrEmpty(link.Tooltip))
                        xml.Append(" tooltip=\"" + package.XmlValidateString(link.Tooltip) + "\"");
                    if (!string.IsNullOrEmpty(link.Display))
                        xml.Append(" display=\"" + package.XmlValidateString(link.Display) + "\"");
                    xml.Append(" />");
                }
                xml.Append("</hyperlinks>");
            }

            xml.Append("<pageSetup orientation=\"" + (_ViewOptions.orientation == WorksheetOrientation.Landscape ? "landscape" : "portrait") + "\" />");

            //Header and footer, in the order the schema asks.
            if (_Header.HasHeaderFooter || _Footer.HasHeaderFooter)
            {
                // The two arrays are parallel, so the text at index i goes into the tag at index
                // i. The odd tags take DefaultString, which is the text for every page when no
                // separate even-page text is used.
                string[] tags = { "oddHeader", "oddFooter", "evenHeader", "evenFooter", "firstHeader", "firstFooter" };
                string[] texts = { _Header.DefaultString, _Footer.DefaultString, _Header.EvenPageString, _Footer.EvenPageString, _Header.FirstPageString, _Footer.FirstPageString };
                // The schema has a single pair of flags for both header and footer, so each flag
                // is set when either of them asks for it.
                xml.Append("<headerFooter differentOddEven=\"" + (_Header.IsDifferentOddEven || _Footer.IsDifferentOddEven ? 1 : 0) + "\" differentFirst=\"" + (_Header.IsDifferentFirst || _Footer.IsDifferentFirst ? 1 : 0) + "\">");
                for (int i = 0; i < tags.Length; i++)
                    if (!string.IsNullOrEmpty(texts[i]))
                        xml.Append("<" + tags[i] + ">" + package.XmlValidateString(texts[i]) + "</" + tags[i] + ">");
                xml.Append("</headerFooter>");
            }

            //Page breaks.
            if (_HorizontalPageBreaks.Count > 0)
            {
                // Every break is written as manual (man="1"), so the manual count equals the total
                // count.
                xml.Append("<rowBreaks count=\"" + _HorizontalPageBreaks.Count + "\" manualBreakCount=\"" + _HorizontalPageBreaks.Count + "\">");
                for (int i = 0; i < _HorizontalPageBreaks.Count; i++)
                    xml.Append("<brk id=\"" + _HorizontalPageBreaks[i].Row + "\" max=\"16383\" man=\"1\" />");
                xml.Append("</rowBreaks>");
            }
            if (_VerticalPageBreaks.Count > 0)
            {
                xml.Append("<colBreaks count=\"" + _VerticalPageBreaks.Count + "\" manualBreakCount=\"" + _VerticalPageBreaks.Count + "\">");
                for (int i = 0; i < _VerticalPageBreaks.Count; i++)
                    xml.Append("<brk id=\"" + _VerticalPageBreaks[i].Column + "\" max=\"1048575\" man=\"1\" />");
                xml.Append("</colBreaks>");
            }

            //Pictures and charts.
            if (_ExcelPictureList.Count > 0)
            {
                // The target is relative to this part, so it resolves beside the worksheets folder
                // and takes the same number as the sheet.
                Uri drawingUri = new Uri("../drawings/drawing" + number + ".xml", UriKind.Relative);
                xml.Append("<drawing r:id=\"" + part.CreateRelationship(drawingUri, TargetMode.Internal, relationships + "drawing").Id + "\" />");
                // The drawing part is created by the picture collection at the URI that the
                // relationship above already points to.
                _ExcelPictureList.CreateXmlDrawing(package, drawingUri, compressionOption);
            }

            //Comments and their VML shapes, kept as they were read.
            if (vmlBuffer != null)
            {
                package.CreatePart(new Uri("/xl/drawings/vmlDrawing" + number + ".vml", UriKind.Relative), "application/vnd.openxmlformats-officedocument.vmlDrawing").PartData = vmlBuffer;
                // The VML part is created at an absolute URI, while the relationship target is
                // relative to the worksheet part.
                xml.Append("<legacyDrawing r:id=\"" + part.CreateRelationship(new Uri("../drawings/vmlDrawing" + number + ".vml", UriKind.Relative), TargetMode.Internal, relationships + "vmlDrawing").Id + "\" />");
            }
            if (commentsBuffer != null)
            {
                package.CreatePart(new Uri("/xl/comments" + number + ".xml", UriKind.Relative), "application/vnd.openxmlformats-officedocument.spreadsheetml.comments+xml").PartData = commentsBuffer;
                // Comments have no element in the worksheet XML; the relationship alone links them
                // to the sheet.
                part.CreateRelationship(new Uri("../comments" + number + ".xml", UriKind.Relative), TargetMode.Internal, relationships + "comments");
            }

            xml.Append("</worksheet>");
            // The encoding matches the UTF-8 declaration at the start of the string.
            part.PartData = Encoding.UTF8.GetBytes(xml.ToString());
            ParentWbook.OnProgress(progressShare);

            // The returned relationship belongs to the workbook part, so its target is resolved
            // against the workbook part's folder rather than this part's folder.
            return workbookPart.CreateRelationship(new Uri("worksheets/sheet" + number + ".xml", UriKind.Relative), TargetMode.Internal, relationships + "worksheet");
        }
    }
}
