/*
 * Holds one cell fill as a fill-type code plus a background and a foreground color, and turns it
 * into a SpreadsheetML fill string. A fill comes from a parsed fill element, an XF record or raw
 * values. A parsed element goes to XmlPatternFill or XmlGradientFill depending on its first child,
 * while the XF and raw-value paths apply the same color swap. Codes 0x00–0x12 are pattern fills
 * named by GetPatternFill, and codes 0x13–0x23 are gradients; CreateFillTag picks the writer by
 * range. Equality and hashing use the same three values.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Text;

namespace Docs.Excel
{
    internal class XmlFill
    {
        /// <summary>
        /// Fill code: 0x00–0x12 are pattern types and 0x13–0x23 are gradient shapes. Any other
        /// value makes CreateFillTag throw.
        /// </summary>
        private byte _FillType;
        private Color _BackgroundColor;
        private Color _ForegroundColor;
        public XmlFill(XmlNode XmlFillTag)
        {
            // Expects the fill element to have a child. If the first child is neither patternFill
            // nor gradientFill, the fields keep their defaults: code 0 and empty colors.
            if (XmlFillTag.FirstChild.Name == "patternFill")
            {
                XmlPatternFill PatternFill = new XmlPatternFill(XmlFillTag);
                this._FillType = PatternFill.FillType;
                this._BackgroundColor = PatternFill.BackgroundColor;
                this._ForegroundColor = PatternFill.ForegroundColor;
            }
            else if (XmlFillTag.FirstChild.Name == "gradientFill")
            {
                // Colors come from the gradient's stops. If the parser found no children, its code
                // and colors are its own defaults.
                XmlGradientFill GradientFill = new XmlGradientFill(XmlFillTag);
                this._FillType = GradientFill.FillType;
                this._BackgroundColor = GradientFill.BackgroundColor;
                this._ForegroundColor = GradientFill.ForegroundColor;
            }
        }
        public XmlFill(XF Xf)
        {
            Color TempBackgroundColor, TempForegroundColor;
            byte TempFillType;
            // A pattern of none is read as a solid fill when its background is not palette entry
            // 65 and its foreground equals entry 64. The code becomes 0x01 and the two colors
            // trade places. For example, code 0 with background B and foreground entry 64 becomes
            // code 1 with foreground B and background entry 64.
            if (Xf.PatternFill == 0x00 & Xf.BackGroundColor != ColorPalette.GetColor(65) & Xf.PatternForeColor == ColorPalette.GetColor(64))
            {
                TempFillType = 0x01;
                TempBackgroundColor = Xf.PatternForeColor;
                TempForegroundColor = Xf.BackGroundColor;
            }
            else
            {
                TempFillType = Xf.PatternFill;
                TempBackgroundColor = Xf.BackGroundColor;
                TempForegroundColor = Xf.PatternForeColor;
            }
            this.FillType = TempFillType;
            this.BackgroundColor = TempBackgroundColor;
            this.ForegroundColor = TempForegroundColor;
        }
        public XmlFill(byte FillType, Color BackgroundColor, Color ForegroundColor)
        {
            Color TempBackgroundColor, TempForegroundColor;
            byte TempFillType;
            // Same rule as the XF constructor applied to raw values, so both paths give equal
            // fills for equal inputs.
            if (FillType == 0x00 & BackgroundColor != ColorPalette.GetColor(65) & ForegroundColor == ColorPalette.GetColor(64))
            {
                TempFillType = 0x01;
                TempBackgroundColor = ForegroundColor;
                TempForegroundColor = BackgroundColor;
            }
            else
            {
                TempFillType = FillType;
                TempBackgroundColor = BackgroundColor;
                TempForegroundColor = ForegroundColor;
            }
            this.FillType = TempFillType;
            this.BackgroundColor = TempBackgroundColor;
            this.ForegroundColor = TempForegroundColor;
        }
        public Color BackgroundColor
        {
            get
            {
                return this._BackgroundColor;
            }
            set
            {
                this._BackgroundColor = value;
            }
        }
        public Color ForegroundColor
        {
            get
            {
                return this._ForegroundColor;
            }
            set
            {
                this._ForegroundColor = value;
            }
        }
        public byte FillType
        {
            get
            {
                return this._FillType;
            }
            set
            {
                this._FillType = value;
            }
        }
        /// <summary>
        /// True for code 0 with the same colors XmlPatternFill assigns when a patternFill has no
        /// patternType and no color children.
        /// </summary>
        public bool IsStandart
        {
            get
            {
                if (this.FillType == 0x00 && this.BackgroundColor == ColorPalette.KnownColor_Window && this.ForegroundColor == ColorPalette.KnownColor_ActiveBorder)
                {
                    return true;
                }
                return false;
            }
        }
        public string CreateFillTag()
        {
            // Routes by code range, and codes above 0x23 throw ExcelDataFormatException. For
            // example, 0x01 goes to the pattern writer and 0x15 to the gradient writer.
            if (this.FillType >= 0x00 && this.FillType <= 0x12)
            {
                return CreatePatternFillTag();
            }
            else if (this.FillType >= 0x13 && this.FillType <= 0x23)
            {
                return CreateGradienFillTag();
            }
            else
            {
                throw new ExcelDataFormatException("Incorrect Id of fill pattern. Id = " + this.FillType + ".");
            }
        }
        private string CreatePatternFillTag()
        {
            StringBuilder StringBuilderTemp = new StringBuilder();

            // Records whether the start tag was closed with > and children were written. This
            // decides between an end tag and a self-closing tag.
            bool AppendGreate = false;

            StringBuilderTemp.Append("<fill><patternFill patternType=\"" + this.GetPatternFill() + "\" ");
            // Color children are written only for colors that differ from the defaults. A standard
            // fill therefore becomes <fill><patternFill patternType="none" /></fill>.
            if (this.ForegroundColor != ColorPalette.KnownColor_ActiveBorder | this.BackgroundColor != ColorPalette.KnownColor_Window)
            {
                StringBuilderTemp.Append(">");
                if (this.ForegroundColor != ColorPalette.KnownColor_ActiveBorder)
                {
                    // ToArgb puts alpha first and "X" prints the value as hexadecimal, so opaque
                    // red becomes FFFF0000.
                    StringBuilderTemp.Append("<fgColor rgb=\"" + this.ForegroundColor.ToArgb().ToString("X") + "\" />");
                }
                if (this.BackgroundColor != ColorPalette.KnownColor_Window)
                {
                    StringBuilderTemp.Append("<bgColor rgb=\"" + this.BackgroundColor.ToArgb().ToString("X") + "\" />");
                }
                AppendGreate = true;
            }
            if (AppendGreate)
            {
                StringBuilderTemp.Append("</patternFill></fill>");
            }
            else
            {
                StringBuilderTemp.Append("/></fill>");
            }
            return StringBuilderTemp.ToString();
        }
        /// <summary>
        /// Codes 0x15, 0x18, 0x1B and 0x1E write three stops: the foreground at 0.5 between
        /// background stops at 0 and 1. The other linear codes write the background at 0 and the
        /// foreground at 1. Codes 0x1F–0x23 write path gradients whose side values match the five
        /// cases XmlGradientFill.GetPathGradientFill accepts.
        /// </summary>
        private string CreateGradienFillTag()
        {
            StringBuilder StringBuilderTemp = new StringBuilder();

            StringBuilderTemp.Append("<fill><gradientFill ");
            switch (this.FillType)
            {
                case (0x13):
                    // Example: code 0x13 writes degree 90 with two stops.
                    StringBuilderTemp.Append("degree=\"90\"><stop position=\"0\"><color rgb=\"" + this.GetBackgroundColor() + "\" /></stop><stop position=\"1\"><color rgb=\"" + this.GetForegroundColor() + "\" />" + "</stop>");
                    break;
                case (0x15):
                    StringBuilderTemp.Append("degree=\"90\"><stop position=\"0\"><color rgb=\"" + this.GetBackgroundColor() + "\" /></stop><stop position=\"0.5\"><color rgb=\"" + this.GetForegroundColor() + "\" />" + "</stop><stop position=\"1\"><color rgb=\"" + this.GetBackgroundColor() + "\" /></stop>");
                    break;
                case (0x14):
                    StringBuilderTemp.Append("degree=\"270\"><stop position=\"0\"><color rgb=\"" + this.GetBackgroundColor() + "\" /></stop><stop position=\"1\"><color rgb=\"" + this.GetForegroundColor() + "\" />" + "</stop>");
                    break;
                case (0x16):
                    StringBuilderTemp.Append("degree=\"0\"><stop position=\"0\"><color rgb=\"" + this.GetBackgroundColor() + "\" /></stop><stop position=\"1\"><color rgb=\"" + this.GetForegroundColor() + "\" />" + "</stop>");
                    break;
                case (0x18):
                    StringBuilderTemp.Append("degree=\"0\"><stop position=\"0\"><color rgb=\"" + this.GetBackgroundColor() + "\" /></stop><stop position=\"0.5\"><color rgb=\"" + this.GetForegroundColor() + "\" />" + "</stop><stop position=\"1\"><color rgb=\"" + this.GetBackgroundColor() + "\" /></stop>");
                    break;
                case (0x17):
                    StringBuilderTemp.Append("degree=\"180\"><stop position=\"0\"><color rgb=\"" + this.GetBackgroundColor() + "\" /></stop><stop position=\"1\"><color rgb=\"" + this.GetForegroundColor() + "\" />" + "</stop>");
                    break;
                case (0x19):
                    StringBuilderTemp.Append("degree=\"45\"><stop position=\"0\"><color rgb=\"" + this.GetBackgroundColor() + "\" /></stop><stop position=\"1\"><color rgb=\"" + this.GetForegroundColor() + "\" />" + "</stop>");
                    break;
                case (0x1B):
                    StringBuilderTemp.Append("degree=\"45\"><stop position=\"0\"><color rgb=\"" + this.GetBackgroundColor() + "\" /></stop><stop position=\"0.5\"><color rgb=\"" + this.GetForegroundColor() + "\" />" + "</stop><stop position=\"1\"><color rgb=\"" + this.GetBackgroundColor() + "\" /></stop>");
                    break;
                case (0x1A):
                    StringBuilderTemp.Append("degree=\"225\"><stop position=\"0\"><color rgb=\"" + this.GetBackgroundColor() + "\" /></stop><stop position=\"1\"><color rgb=\"" + this.GetForegroundColor() + "\" />" + "</stop>");
                    break;
                case (0x1C):
                    StringBuilderTemp.Append("degree=\"135\"><stop position=\"0\"><color rgb=\"" + this.GetBackgroundColor() + "\" /></stop><stop position=\"1\"><color rgb=\"" + this.GetForegroundColor() + "\" />" + "</stop>");
                    break;
                case (0x1E):
                    StringBuilderTemp.Append("degree=\"135\"><stop position=\"0\"><color rgb=\"" + this.GetBackgroundColor() + "\" /></stop><stop position=\"0.5\"><color rgb=\"" + this.GetForegroundColor() + "\" />" + "</stop><stop position=\"1\"><color rgb=\"" + this.GetBackgroundColor() + "\" /></stop>");
                    break;
                case (0x1D):
                    StringBuilderTemp.Append("degree=\"315\"><stop position=\"0\"><color rgb=\"" + this.GetBackgroundColor() + "\" /></stop><stop position=\"1\"><color rgb=\"" + this.GetForegroundColor() + "\" />" + "</stop>");
                    break;
                case (0x1F):
                    // Code 0x1F writes no side attributes, which the reader takes as all four
                    // sides being 0.
                    StringBuilderTemp.Append("type=\"path\"><stop position=\"0\"><color rgb=\"" + this.GetBackgroundColor() + "\" /></stop><stop position=\"1\"><color rgb=\"" + this.GetForegroundColor() + "\" />" + "</stop>");
                    break;
                case (0x20):
                    StringBuilderTemp.Append("type=\"path\" left=\"1\" right=\"1\"><stop position=\"0\"><color rgb=\"" + this.GetBackgroundColor() + "\" /></stop><stop position=\"1\"><color rgb=\"" + this.GetForegroundColor() + "\" />" + "</stop>");
                    break;
                case (0x21):
                    StringBuilderTemp.Append("type=\"path\" top=\"1\" bottom=\"1\"><stop position=\"0\"><color rgb=\"" + this.GetBackgroundColor() + "\" /></stop><stop position=\"1\"><color rgb=\"" + this.GetForegroundColor() + "\" />" + "</stop>");
                    break;
                case (0x22):
                    StringBuilderTemp.Append("type=\"path\" left=\"1\" right=\"1\" top=\"1\" bottom=\"1\"><stop position=\"0\"><color rgb=\"" + this.GetBackgroundColor() + "\" /></stop><stop position=\"1\"><color rgb=\"" + this.GetForegroundColor() + "\" />" + "</stop>");
                    break;
                case (0x23):
                    StringBuilderTemp.Append("type=\"path\" left=\"0.5\" right=\"0.5\" top=\"0.5\" bottom=\"0.5\"><stop position=\"0\"><color rgb=\"" + this.GetBackgroundColor() + "\" /></stop><stop position=\"1\"><color rgb=\"" + this.GetForegroundColor() + "\" />" + "</stop>");
                    break;
                default:
                    throw new ExcelDataFormatException("Unknown value of \"FillType\". Value = " + this.FillType + ".");
            }
            StringBuilderTemp.Append("</gradientFill></fill>");
            return StringBuilderTemp.ToString();
        }
        /// <summary>
        /// Inverse of XmlPatternFill.SetFillPattern for all 19 names, so a pattern code read from a
        /// file is written back under the same name.
        /// </summary>
        private string GetPatternFill()
        {
            switch (FillType)
            {
                case (0x07):
                    return "darkDown";
                case (0x03):
                    return "darkGray";
                case (0x09):
                    return "darkGrid";
                case (0x05):
                    return "darkHorizontal";
                case (0x0A):
                    return "darkTrellis";
                case (0x08):
                    return "darkUp";
                case (0x06):
                    return "darkVertical";
                case (0x12):
                    return "gray0625";
                case (0x11):
                    return "gray125";
                case (0x0D):
                    return "lightDown";
                case (0x04):
                    return "lightGray";
                case (0x0F):
                    return "lightGrid";
                case (0x10):
                    return "lightTrellis";
                case (0x0B):
                    return "lightHorizontal";
                case (0x0E):
                    return "lightUp";
                case (0x0C):
                    return "lightVertical";
                case (0x02):
                    return "mediumGray";
                case (0x00):
                    return "none";
                case (0x01):
                    return "solid";
                default:
                    throw new ExcelDataFormatException("Unknown value of \"FillType\". Value = " + this.FillType + ".");
            }
        }
        /// <summary>
        /// These read the backing fields directly and format them as CreatePatternFillTag does,
        /// giving the rgb text for gradient stops.
        /// </summary>
        string GetBackgroundColor()
        {
            return _BackgroundColor.ToArgb().ToString("X");
        }
        string GetForegroundColor()
        {
            return _ForegroundColor.ToArgb().ToString("X");
        }
        /// <summary>
        /// Compares by value; two nulls are equal, and null is unequal to any fill.
        /// </summary>
        public static bool operator ==(XmlFill lhs, XmlFill rhs)
        {
            if (ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if (ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null))
            {
                return false;
            }
            if (lhs.FillType != rhs.FillType)
            {
                return false;
            }
            if (lhs.BackgroundColor != rhs.BackgroundColor)
            {
                return false;
            }
            if (lhs.ForegroundColor != rhs.ForegroundColor)
            {
                return false;
            }
            return true;
        }
        public static bool operator !=(XmlFill lhs, XmlFill rhs)
        {
            // If either side is null, the result is true only when exactly one side is null,
            // matching ==.
            if (ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null))
            {
                return !ReferenceEquals(lhs, rhs);
            }
            // The | operator evaluates all three comparisons, and the result is the negation of
            // the value checks in ==.
            if (lhs.FillType != rhs.FillType | lhs.BackgroundColor != rhs.BackgroundColor | lhs.ForegroundColor != rhs.ForegroundColor)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// A cast failure on an object of another type returns false. A null obj casts successfully
        /// and then reaches ==, which returns false for it.
        /// </summary>
        public override bool Equals(object obj)
        {
            XmlFill Temp;
            try
            {
                Temp = (XmlFill)obj;
            }
            catch (Exception)
            {
                return false;
            }
            return this == Temp;
        }
        
        /// <summary>
        /// Hashes the same three values that == compares, so fills equal by Equals hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(FillType, BackgroundColor, ForegroundColor);
        }
    }
}
