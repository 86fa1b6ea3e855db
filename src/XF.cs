/*
 * Holds the decoded attributes of one cell format (font, number format, alignment, protection,
 * borders and fill). An instance is built from a binary record, from a BasicExcelCellStyle, or
 * from an XML xf node with its border and fill collections. CreateTagXf writes the values back out
 * as an xf XML element. IndPatternFill and IndBorder are written by CreateTagXf, but no
 * constructor here assigns them, so they stay 0 unless set on the instance. The == operator
 * compares a fixed set of these fields.
 */
using System;
using System.Text;

namespace Docs.Excel
{
    internal class XF
    {
        /// <summary>
        /// Set by the binary and XML constructors. The style constructor fills IndFont instead and
        /// leaves this null.
        /// </summary>
        public ExcelCellFont FontItem;
        public string FormatString;
        public byte Locked;
        public byte Hidden;
        public byte CellStyle;
        public byte Prefix;
        public ushort Parent;

        public byte HAlignment;
        public byte Wrapped;
        public byte VAlignment;
        public byte JustLast;
        public byte Rotation;
        public byte Indent;
        public byte ShrinkToFit;
        public byte MergeCell;
        public byte ReadingOrder;
        public byte AtrNum;
        public byte AtrFnt;
        public byte AtrAlc;
        public byte AtrBdr;
        public byte AtrPat;
        public byte AtrProt;
        public byte LeftLineStyle;
        public byte RightLineStyle;
        public byte TopLineStyle;
        public byte BottomLineStyle;
        public System.Drawing.Color LeftLineColor;
        public System.Drawing.Color RightLineColor;
        public byte Diagonal;
        public System.Drawing.Color TopLineColor;
        public System.Drawing.Color BottomLineColor;
        public System.Drawing.Color DiagonalLineColor;
        public byte DiagonalLineStyle;
        public byte PatternFill;
        public System.Drawing.Color PatternForeColor;
        public System.Drawing.Color BackGroundColor;
        public byte SXButton;
        /// <summary>
        /// Scratch words for the binary constructor, reused from one bit-field group to the next.
        /// </summary>
        private ushort TempShort;
        private uint TempInt;

        /// <summary>
        /// Set by the binary and style constructors. The XML constructor sets only FontItem, so
        /// IndFont stays 0 there.
        /// </summary>
        public short IndFont;
        public short IndFormat;
        /// <summary>
        /// Fill and border indexes for CreateTagXf. A nonzero value also adds applyFill or
        /// applyBorder.
        /// </summary>
        public int IndPatternFill;
        public int IndBorder;

        /// <summary>
        /// Reads the record as one fixed sequence of words and splits each into bit fields. Any
        /// exception from reading or from a collection lookup is rethrown as
        /// ExcelDataFormatException, with the original as its inner exception.
        /// </summary>
        public XF(GenericBiff Biff, ExcelCellFontCollection Fonts, FormatCollection Formats)
        {
            try
            {
                // The reader moves forward with each read, so the order of the reads below must
                // match the record layout.
                System.IO.BinaryReader Br = new System.IO.BinaryReader(Biff.GetDataStream());
                IndFont = (short)Br.ReadUInt16();
                FontItem = Fonts[this.IndFont];
                // The second word is used only to look up the format string. The index itself is
                // not kept in IndFormat.
                FormatString = Formats[Br.ReadUInt16()].FormatString;
                TempShort = Br.ReadUInt16();
                // Bit 0 is Locked, bit 1 Hidden, bit 2 CellStyle, bit 3 Prefix, and bits 4 to 15
                // Parent. For example, 0x0021 gives Locked 1 and Parent 2.
                Locked = (byte)(TempShort & 1);
                Hidden = (byte)((TempShort & 2) >> 1);
                CellStyle = (byte)((TempShort & 4) >> 2);
                Prefix = (byte)((TempShort & 8) >> 3);
                Parent = (ushort)((TempShort & 65520) >> 4);
                TempShort = Br.ReadUInt16();
                // Bits 0 to 2 hold the horizontal alignment, bit 3 the wrap flag, bits 4 to 6 the
                // vertical alignment, bit 7 JustLast, and the high byte the rotation.
                HAlignment = (byte)(TempShort & 7);
                Wrapped = (byte)((TempShort & 8) >> 3);
                VAlignment = (byte)((TempShort & 112) >> 4);
                JustLast = (byte)((TempShort & 128) >> 7);
                Rotation = (byte)((TempShort & 65280) >> 8);
                TempShort = Br.ReadUInt16();
                // Bits 0 to 3 hold Indent, 4 ShrinkToFit, 5 MergeCell, 6 to 7 ReadingOrder, and 10
                // to 15 the six Atr flags. Bits 8 and 9 are not read.
                Indent = (byte)(TempShort & 15);
                ShrinkToFit = (byte)((TempShort & 16) >> 4);
                MergeCell = (byte)((TempShort & 32) >> 5);
                ReadingOrder = (byte)((TempShort & 192) >> 6);
                AtrNum = (byte)((TempShort & 1024) >> 10);
                AtrFnt = (byte)((TempShort & 2048) >> 11);
                AtrAlc = (byte)((TempShort & 4096) >> 12);
                AtrBdr = (byte)((TempShort & 8192) >> 13);
                AtrPat = (byte)((TempShort & 16384) >> 14);
                AtrProt = (byte)((TempShort & 32768) >> 15);
                TempShort = Br.ReadUInt16();
                // Four 4-bit line styles in the order left, right, top, bottom, from the low
                // nibble to the high nibble.
                LeftLineStyle = (byte)(TempShort & 15);
                RightLineStyle = (byte)((TempShort & 240) >> 4);
                TopLineStyle = (byte)((TempShort & 3840) >> 8);
                BottomLineStyle = (byte)((TempShort & 61440) >> 12);
                TempShort = Br.ReadUInt16();
                // Two 7-bit palette indexes (bits 0 to 6 and 7 to 13) and a 2-bit Diagonal (bits
                // 14 to 15). For example, 0x0208 gives left index 8 and right index 4.
                short index = (short)(TempShort & 127);
                LeftLineColor = ColorPalette.GetColor(index);
                index = (short)((TempShort & 16256) >> 7);
                RightLineColor = ColorPalette.GetColor(index);
                Diagonal = (byte)((TempShort & 49152) >> 14);
                // In this 32-bit word, bits 0 to 6 are the top color, 7 to 13 the bottom color, 14
                // to 20 the diagonal color, 21 to 24 the diagonal style, and 26 to 31 the pattern.
                // Bit 25 is not read.
                TempInt = Br.ReadUInt32();
                index = (short)(TempInt & 127);
                TopLineColor = ColorPalette.GetColor(index);
                index = (short)((TempInt & 16256) >> 7);
                BottomLineColor = ColorPalette.GetColor(index);
                index = (short)((TempInt & 2080768) >> 14);
                DiagonalLineColor = ColorPalette.GetColor(index);
                DiagonalLineStyle = (byte)((TempInt & 31457280) >> 21);
                PatternFill = (byte)((TempInt & 4227858432) >> 26);
                // Bits 0 to 6 hold the pattern foreground index, 7 to 13 the background index, and
                // bit 14 SXButton.
                TempShort = Br.ReadUInt16();
                index = (short)(TempShort & 127);
                PatternForeColor = ColorPalette.GetColor(index);
                index = (short)((TempShort & 16256) >> 7);
                BackGroundColor = ColorPalette.GetColor(index);
                SXButton = (byte)((TempShort & 16384) >> 14);
            }
            catch (Exception E)
            {
                throw new ExcelDataFormatException("Invalid data of XF record.", E);
            }
        }

        /// <summary>
        /// Copies a style's values and resolves IndFont and IndFormat through the collections.
        /// FontItem, FormatString, Prefix, CellStyle, Parent, JustLast and ReadingOrder are not set
        /// and keep their defaults.
        /// </summary>
        public XF(BasicExcelCellStyle Style, ExcelCellFontCollection Fonts, FormatCollection Formats)
        {
            IndFont = Fonts.GetFontIndex(Style._Font);
            IndFormat = Formats.GetFormatIndex(Style._StringFormat);
            Hidden = Style._Hidden;
            Locked = Style._Locked;
            Rotation = (byte)Style._Rotation;
            VAlignment = (byte)Style._VAlignment;
            Wrapped = Style._WrapText;

            HAlignment = (byte)Style._HAlignment;

            // The merge flag is stored as 1 or 0 so that it compares like the other byte flags.
            if (Style.IsMerged)
                MergeCell = 1;
            else
                MergeCell = 0;
            ShrinkToFit = Style._ShrinkToFit;
            Indent = (byte)Style._Indent;

            BottomLineStyle = (byte)Style.Borders.BottomLineStyle;
            TopLineStyle = (byte)Style.Borders.TopLineStyle;
            RightLineStyle = (byte)Style.Borders.RightLineStyle;
            LeftLineStyle = (byte)Style.Borders.LeftLineStyle;
            Diagonal = (byte)Style.Borders.Diagonal;
            RightLineColor = Style.Borders.RightLineColor;
            LeftLineColor = Style.Borders.LeftLineColor;
            PatternFill = (byte)Style._PatternFillStyle;
            DiagonalLineStyle = (byte)Style.Borders.DiagonalLineStyle;
            DiagonalLineColor = Style.Borders.DiagonalLineColor;
            BottomLineColor = Style.Borders.BottomLineColor;
            TopLineColor = Style.Borders.TopLineColor;
            PatternForeColor = Style._PatternForeColor;
            BackGroundColor = Style._BackgroundColor;
        }

        /// <summary>
        /// Starts from Locked 1, bottom vertical alignment and undefined horizontal alignment, then
        /// applies the attributes in document order. An unknown attribute name or an unparsable
        /// index throws ExcelDataFormatException. applyBorder, applyFill, applyFont,
        /// applyNumberFormat, pivotButton, quotePrefix and xfId are accepted but ignored.
        /// </summary>
        public XF(System.Xml.XmlNode XmlXF, ExcelCellFontCollection Fonts, FormatCollection Formats, XmlBorderCollection XmlBorders, XmlFillCollection XmlFills)
        {
            bool ProtectionIsUsed = false;
            Locked = 1;
            System.Xml.XmlNodeList ChildList = XmlXF.ChildNodes;
            VAlignment = BasicExcelCellStyle.c_VAlignment_Bottom;
            HAlignment = BasicExcelCellStyle.c_HAlignment_Undefined;
            int intTempForParsing;
            foreach (System.Xml.XmlAttribute Attr in XmlXF.Attributes)
            {

                switch (Attr.Name)
                {
                    case "applyAlignment":
                        // The alignment child is read only when applyAlignment is exactly "1". If
                        // there are several alignment children, each is applied in turn, so the
                        // last one wins on shared attributes.
                        if (Attr.Value == "1")
                        {
                            foreach (System.Xml.XmlNode ChildNode in ChildList)
                            {
                                if (ChildNode.Name == "alignment")
                                {
                                    SetAlignment(ChildNode);
                                }
                            }
                        }
                        break;
                    case "applyBorder":
                        break;
                    case "applyFill":
                        break;
                    case "applyFont":
                        break;
                    case "applyNumberFormat":
                        break;
                    case "applyProtection":
                        // Only a flag is recorded here. The protection child is read after the
                        // loop, so attribute order does not matter.
                        if (Attr.Value == "1")
                            ProtectionIsUsed = true;
                        break;
                    case "borderId":
                        if (!int.TryParse(Attr.Value, out intTempForParsing))
                            throw new ExcelDataFormatException("Incorrect value of borderId attribute of xf. Value of borderId attribute = \""+Attr.Value+"\".");
                        // The index goes straight to the border collection's indexer. Its range
                        // check lies with that indexer.
                        SetBorders(XmlBorders[intTempForParsing]);
                        break;
                    case "fillId":
                        if (!int.TryParse(Attr.Value, out intTempForParsing))
                            throw new ExcelDataFormatException("Incorrect value of fillId attribute of xf. Value of fillId attribute = \"" + Attr.Value + "\".");
                        SetFill(XmlFills[intTempForParsing]);
                        break;
                    case "fontId":
                        if (!int.TryParse(Attr.Value, out intTempForParsing))
                            throw new ExcelDataFormatException("Incorrect value of fontId attribute of xf. Value of fontId attribute = \"" + Attr.Value + "\".");
                        // The font index is offset by 6, so fontId="0" selects Fonts[6] and
                        // fontId="2" selects Fonts[8].
                        FontItem = Fonts[intTempForParsing + 6];
                        break;
                    case "numFmtId":
                        short TempShortForParsing;
                        if (!short.TryParse(Attr.Value, out TempShortForParsing))
                            throw new ExcelDataFormatException("Incorrect value of numFmtId attribute of xf. Value of numFmtId attribute = \"" + Attr.Value + "\".");
                        // numFmtId must fit a short. The format string is resolved by id, not by
                        // position.
                        FormatString = Formats.GetFormatString(TempShortForParsing);
                        break;
                    case "pivotButton":
                        break;
                    case "quotePrefix":
                        break;
                    case "xfId":
                        break;
                    default:
                        throw new ExcelDataFormatException("Unknown attribute name of xf. Name of unknown attribute - \"" + Attr.Name + "\".");
                }

            }
            // Only the locked attribute is read; hidden is left unchanged. A value of "0" unlocks
            // the cell, and any other value locks it.
            if (ProtectionIsUsed)
            {
                foreach (System.Xml.XmlNode XNode in XmlXF.ChildNodes)
                {
                    if (XNode.Name == "protection")
                    {
                        foreach (System.Xml.XmlAttribute LockAtr in XNode.Attributes)
                        {
                            if (LockAtr.Name == "locked")
                            {
                                if (LockAtr.Value == "0")
                                    Locked = 0;
                                else
                                    Locked = 1;
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Applies every attribute of an alignment node to the matching field. A flag attribute set
        /// to "1" gives 1 and any other value gives 0. indent and textRotation must parse as a byte
        /// from 0 to 255, or an exception is thrown. relativeIndent is ignored, and any other
        /// unknown name throws.
        /// </summary>
        private void SetAlignment(System.Xml.XmlNode AlignmentNode)
        {
            foreach (System.Xml.XmlAttribute Attr in AlignmentNode.Attributes)
            {

                switch (Attr.Name)
                {
                    case "horizontal":
                        HAlignment = GetHorizontalAlignment(Attr.Value);
                        break;
                    case "indent":
                        if (!byte.TryParse(Attr.Value, out Indent))
                            throw new ExcelDataFormatException("Incorrect value of indent attribute of xf. Value of indent attribute = \"" + Attr.Value + "\".");
                        break;
                    case "justifyLastLine":
                        if (Attr.Value == "1")
                            JustLast = 1;
                        else
                            JustLast = 0;
                        break;
                    case "readingOrder":
                        if (Attr.Value == "1")
                            ReadingOrder = 1;
                        else
                            ReadingOrder = 0;
                        break;
                    case "relativeIndent":
                        break;
                    case "shrinkToFit":
                        if (Attr.Value == "1")
                            ShrinkToFit = 1;
                        else
                            ShrinkToFit = 0;
                        break;
                    case "textRotation":
                        if (!byte.TryParse(Attr.Value, out Rotation))
                            throw new ExcelDataFormatException("Incorrect value of textRotation attribute of xf. Value of textRotation attribute = \"" + Attr.Value + "\".");
                        break;
                    case "vertical":
                        VAlignment = GetVerticalAlignment(Attr.Value);
                        break;
                    case "wrapText":
                        if (Attr.Value == "1")
                            Wrapped = 1;
                        else
                            Wrapped = 0;
                        break;
                    default:
                        throw new ExcelDataFormatException("Unknown attribute name of alignment. Name of unknown attribute - \"" + Attr.Name + "\".");
                }

            }
        }

        /// <summary>
        /// Maps an XML horizontal name to its style constant, with "general" giving the same
        /// undefined value the constructor starts from. GetHAlignmentName maps back the other way.
        /// An unknown name throws.
        /// </summary>
        private byte GetHorizontalAlignment(string Value)
        {
            switch (Value)
            {
                case "center":
                    return BasicExcelCellStyle.c_HAlignment_Center;
                case "centerContinuous":
                    return BasicExcelCellStyle.c_HAlignment_CenterAcrossSelection;
                case "distributed":
                    return BasicExcelCellStyle.c_HAlignment_Distributed;
                case "fill":
                    return BasicExcelCellStyle.c_HAlignment_Fill;
                case "general":
                    return BasicExcelCellStyle.c_HAlignment_Undefined;
                case "justify":
                    return BasicExcelCellStyle.c_HAlignment_Justify;
                case "left":
                    return BasicExcelCellStyle.c_HAlignment_Left;
                case "right":
                    return BasicExcelCellStyle.c_HAlignment_Right;
                default:
                    throw new ExcelDataFormatException("Unknown value of horizontal alignment attribute of xf. Value of horizontal alignment attribute = \"" + Value + "\".");
            }
        }

        /// <summary>
        /// Maps an XML vertical name to its style constant. The vertical default is bottom, not an
        /// undefined value. An unknown name throws.
        /// </summary>
        private byte GetVerticalAlignment(string Value)
        {
            switch (Value)
            {
                case "bottom":
                    return BasicExcelCellStyle.c_VAlignment_Bottom;
                case "center":
                    return BasicExcelCellStyle.c_VAlignment_Center;
                case "distributed":
                    return BasicExcelCellStyle.c_VAlignment_Distributed;
                case "justify":
                    return BasicExcelCellStyle.c_VAlignment_Justify;
                case "top":
                    return BasicExcelCellStyle.c_VAlignment_Top;
                default:
                    throw new ExcelDataFormatException("Unknown value of vertical alignment attribute of xf. Value of vertical alignment attribute = \"" + Value + "\".");
            }
        }

        /// <summary>
        /// Copies all eleven line styles, colors and diagonal settings from the border entry,
        /// replacing any earlier values.
        /// </summary>
        private void SetBorders(XmlBorder Border)
        {
            LeftLineStyle=Border.LeftLineStyle;
            LeftLineColor=Border.LeftLineColor;
            RightLineStyle=Border.RightLineStyle;
            RightLineColor=Border.RightLineColor;
            TopLineStyle=Border.TopLineStyle;
            TopLineColor=Border.TopLineColor;
            BottomLineStyle=Border.BottomLineStyle;
            BottomLineColor=Border.BottomLineColor;
            Diagonal=Border.Diagonal;
            DiagonalLineStyle=Border.DiagonalLineStyle;
            DiagonalLineColor=Border.DiagonalLineColor;
        }

        private void SetFill(XmlFill PatternFill)
        {
            // The parameter hides the field of the same name, so this is needed to reach the
            // field.
            this.PatternFill = PatternFill.FillType;
            PatternForeColor = PatternFill.ForegroundColor;
            BackGroundColor = PatternFill.BackgroundColor;
        }

        /// <summary>
        /// Always writes numFmtId, fontId, fillId, borderId and xfId="0". Each apply flag is added
        /// only when its index is nonzero or its group differs from the default. With all defaults
        /// and zero indexes the result is the self-closing element: xf numFmtId="0" fontId="0"
        /// fillId="0" borderId="0" xfId="0".
        /// </summary>
        public string CreateTagXf()
        {
            bool ExistsXfAttribute = false;
            bool ExistsProteciton = false;
            // An alignment element is needed only when one of these four values differs from its
            // default. Indent, ShrinkToFit, JustLast and ReadingOrder are never written.
            if (HAlignment != BasicExcelCellStyle.c_HAlignment_Undefined||VAlignment!=BasicExcelCellStyle.c_VAlignment_Bottom||Rotation!=BasicExcelCellStyle.c_Rotation_Horizontal||Wrapped!=0)
                ExistsXfAttribute = true;
            // A protection element is needed when the cell is unlocked or hidden, since Locked 1
            // with Hidden 0 matches the defaults.
            if (Locked == 0 || Hidden == 1)
                ExistsProteciton = true;
            StringBuilder XF = new StringBuilder();

            XF.Append("<xf numFmtId=\"" + IndFormat.ToString());
            // A font index above 4 is written one lower, so 6 is written as 5; the field itself is
            // left as it is. Indexes 0 to 4 are written as they are.
            XF.Append("\" fontId=\"" + (IndFont > 4 ? IndFont - 1 : IndFont).ToString());

            XF.Append("\" fillId=\"" + IndPatternFill.ToString());
            XF.Append("\" borderId=\"" + IndBorder.ToString() + "\" xfId=\"0\"");
            if (IndFont != 0)
                XF.Append(" applyFont=\"1\"");
            if (IndFormat != 0)
                XF.Append(" applyNumberFormat=\"1\"");
            if (IndPatternFill != 0)
                XF.Append(" applyFill=\"1\"");
            if (IndBorder != 0)
                XF.Append(" applyBorder=\"1\"");
            if (ExistsXfAttribute)
                XF.Append(" applyAlignment=\"1\"");
            if (ExistsProteciton)
                XF.Append(" applyProtection=\"1\"");
            // Child elements need an open and close tag pair. Otherwise the element self-closes.
            if (ExistsXfAttribute || ExistsProteciton)
            {

                XF.Append(">");
                if (ExistsXfAttribute)
                {

                    XF.Append("<alignment");
                    // Each attribute is written only when it differs from the default, matching
                    // the test that set ExistsXfAttribute.
                    if (HAlignment != BasicExcelCellStyle.c_HAlignment_Undefined)
                        XF.Append(" horizontal=\"" + GetHAlignmentName(HAlignment) + "\"");
                    if (VAlignment != BasicExcelCellStyle.c_VAlignment_Bottom)
                        XF.Append(" vertical=\"" + GetVAlignmentName(VAlignment) + "\"");
                    if (Rotation != BasicExcelCellStyle.c_Rotation_Horizontal)
                        XF.Append(" textRotation=\"" + Rotation.ToString() + "\"");
                    if (Wrapped != 0)
                        XF.Append(" wrapText=\"1\"");
                    XF.Append("/>");
                }
                // Same test as ExistsProteciton. Both locked and hidden are written as their
                // numeric byte values.
                if (Locked == 0 || Hidden == 1)
                    XF.Append("<protection locked=\"" + Locked.ToString() + "\" hidden=\"" + Hidden + "\" />");
                XF.Append("</xf>");
            }
            else
            {
                XF.Append(" />");
            }
            return XF.ToString();
        }

        /// <summary>
        /// Inverse of GetHorizontalAlignment. A byte with no matching constant throws rather than
        /// writing an invalid name.
        /// </summary>
        private string GetHAlignmentName(byte Value)
        {
            switch (Value)
            {
                case BasicExcelCellStyle.c_HAlignment_Center:
                    return "center";
                case BasicExcelCellStyle.c_HAlignment_CenterAcrossSelection:
                    return "centerContinuous";
                case BasicExcelCellStyle.c_HAlignment_Distributed:
                    return "distributed";
                case BasicExcelCellStyle.c_HAlignment_Fill:
                    return "fill";
                case BasicExcelCellStyle.c_HAlignment_Undefined:
                    return "general";
                case BasicExcelCellStyle.c_HAlignment_Justify:
                    return "justify";
                case BasicExcelCellStyle.c_HAlignment_Left:
                    return "left";
                case BasicExcelCellStyle.c_HAlignment_Right:
                    return "right";
                default:
                    throw new ExcelDataFormatException("incorrect value of horizontal alignment. Value of horizontal alignment = \"" + Value.ToString() + "\".");
            }
        }

        /// <summary>
        /// Inverse of GetVerticalAlignment. An unmatched byte throws.
        /// </summary>
        private string GetVAlignmentName(byte Value)
        {
            switch (Value)
            {
                case BasicExcelCellStyle.c_VAlignment_Bottom:
                    return "bottom";
                case BasicExcelCellStyle.c_VAlignment_Center:
                    return "center";
                case BasicExcelCellStyle.c_VAlignment_Distributed:
                    return "distributed";
                case BasicExcelCellStyle.c_VAlignment_Justify:
                    return "justify";
                case BasicExcelCellStyle.c_VAlignment_Top:
                    return "top";
                default:
                    throw new ExcelDataFormatException("Unknown value of vertical alignment attribute of xf. Value of vertical alignment attribute = \"" + Value + "\".");
            }
        }

        /// <summary>
        /// The same instance, or two nulls, counts as equal, and exactly one null counts as
        /// unequal. After that, the 29 fields below are compared one by one, and the first
        /// difference returns false. FontItem, FormatString, Prefix, the Atr flags, SXButton,
        /// IndPatternFill and IndBorder play no part in the result.
        /// </summary>
        public static bool operator ==(XF lhs,XF rhs)
        {
            if (ReferenceEquals(lhs, rhs))
                return true;
            if (ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null))
                return false;
            if (lhs.BackGroundColor != rhs.BackGroundColor)
                return false;
            if (lhs.BottomLineColor != rhs.BottomLineColor)
                return false;
            if (lhs.BottomLineStyle != rhs.BottomLineStyle)
                return false;
            if (lhs.CellStyle != rhs.CellStyle)
                return false;
            if (lhs.Diagonal != rhs.Diagonal)
                return false;
            if (lhs.DiagonalLineColor != rhs.DiagonalLineColor)
                return false;
            if (lhs.DiagonalLineStyle != rhs.DiagonalLineStyle)
                return false;
            if (lhs.IndFont != rhs.IndFont)
                return false;
            if (lhs.IndFormat != rhs.IndFormat)
                return false;
            if (lhs.HAlignment != rhs.HAlignment)
                return false;
            if (lhs.Hidden != rhs.Hidden)
                return false;
            if (lhs.Indent != rhs.Indent)
                return false;
            if (lhs.JustLast != rhs.JustLast)
                return false;
            if (lhs.LeftLineColor != rhs.LeftLineColor)
                return false;
            if (lhs.LeftLineStyle != rhs.LeftLineStyle)
                return false;
            if (lhs.Locked != rhs.Locked)
                return false;
            if (lhs.MergeCell != rhs.MergeCell)
                return false;
            if (lhs.Parent != rhs.Parent)
                return false;
            if (lhs.PatternFill != rhs.PatternFill)
                return false;
            if (lhs.PatternForeColor != rhs.PatternForeColor)
                return false;
            if (lhs.ReadingOrder != rhs.ReadingOrder)
                return false;
            if (lhs.RightLineColor != rhs.RightLineColor)
                return false;
            if (lhs.RightLineStyle != rhs.RightLineStyle)
                return false;
            if (lhs.Rotation != rhs.Rotation)
                return false;
            if (lhs.ShrinkToFit != rhs.ShrinkToFit)
                return false;
            if (lhs.TopLineColor != rhs.TopLineColor)
                return false;
            if (lhs.TopLineStyle != rhs.TopLineStyle)
                return false;
            if (lhs.VAlignment != rhs.VAlignment)
                return false;
            if (lhs.Wrapped != rhs.Wrapped)
                return false;
            return true;
        }

        /// <summary>
        /// Defined as the exact negation of ==, so both operators always agree.
        /// </summary>
        public static bool operator !=(XF lhs, XF rhs)
        {
            if (lhs == rhs)
                return false;
            return true;
        }

        /// <summary>
        /// A failed cast returns false. A null obj casts to null, and == then returns false because
        /// this is never null.
        /// </summary>
        public override bool Equals(object obj)
        {
            XF other;
            try
            {
                other = (XF)obj;
            }
            catch (Exception)
            {
                return false;
            }
            return this == other;
        }

        /// <summary>
        /// Returns the inherited hash, so none of the fields compared by == feed into it.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
