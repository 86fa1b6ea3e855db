/*
 * Reads a gradientFill element into a fill code and two colors. The constructor parses the
 * element's attributes with en-US number rules and takes colors from stop children by their
 * position text. It then turns the gradient into a code: linear gradients by degree and by whether
 * a middle stop exists, path gradients by their four side values. An unknown attribute, a non-stop
 * child, an unlisted degree, an unlisted side combination or an unknown type throws
 * ExcelDataFormatException.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Globalization;

namespace Docs.Excel
{
    internal class XmlGradientFill
    {
        public readonly byte FillType;
        public readonly Color BackgroundColor;
        public readonly Color ForegroundColor;

        public XmlGradientFill(XmlNode Fills)
        {

            #region Error Template

            string ErrorTemplate1 =
                "Incorrect value of bottom - attribute of \"gradientFill\" - tag. " +
                "Value of bottom - attribute = {0}.";

            string ErrorTemplate2 =
                "Incorrect value of degree - attribute of \"gradientFill\" - tag. " +
                "Value of degree - attribute = {0}.";

            string ErrorTemplate3 =
                "Incorrect value of left - attribute of \"gradientFill\" - tag. " +
                "Value of left - attribute = {0}.";

            string ErrorTemplate4 =
                "Incorrect value of right - attribute of \"gradientFill\" - tag. " +
                "Value of right - attribute = {0}.";

            string ErrorTemplate5 =
                "Incorrect value of top - attribute of \"gradientFill\" - tag. " +
                "Value of top - attribute = {0}.";

            string ErrorTemplate6 =
                "Unknown name of attribute of \"gradientFill\" - tag. " +
                "Name of attribute - {0}.";

            string ErrorTemplate7 =
                "Unknown name of attribute of \"stop\" - tag. " +
                "Name of attribute - {0}.";

            string ErrorTemplate8 =
                "Incorrect type of gradient fill. " +
                "Type of gradient fille = {0}.";

            #endregion Error Template

            // Using en-US with NumberStyles.Any makes parsing independent of the current culture's
            // decimal separator, so "0.5" always reads as one half.
            CultureInfo EnUs = new CultureInfo("en-US", false);
            NumberStyles nsStyle = NumberStyles.Any;

            int Degree = 0;
            // Type defaults to "liner", the value the check below reads by degree, so an element
            // without a type attribute is decoded as a degree-based gradient.
            string Type = "liner";
            float Bottom = 0;
            float Right = 0;
            float Top = 0;
            float Left = 0;

            // Set when a stop sits at position 0.5, which selects the Center variants of the
            // linear codes.
            bool Position05 = false;

            //<gradientFill degree="90" type="path" top="1" left="1" bottom="1">

            XmlNode FillTag = Fills.FirstChild;

            // With no children, the readonly fields keep their default values: code 0 and empty
            // colors.
            if (Fills.HasChildNodes)
            {
                XmlAttributeCollection AttributesFills = FillTag.Attributes;
                foreach (XmlAttribute Att in AttributesFills)
                {
                    switch (Att.Name)
                    {
                        case "bottom":
                            if (!float.TryParse(Att.Value, nsStyle, EnUs, out Bottom))
                            {
                                throw new ExcelDataFormatException(string.Format(ErrorTemplate1, Att.Value));
                            }
                            break;
                        case "degree":
                            if (!Int32.TryParse(Att.Value, nsStyle, EnUs, out Degree))
                            {
                                throw new ExcelDataFormatException(string.Format(ErrorTemplate2, Att.Value));
                            }
                            break;
                        case "left":
                            if (!float.TryParse(Att.Value, nsStyle, EnUs, out Left))
                            {
                                throw new ExcelDataFormatException(string.Format(ErrorTemplate3, Att.Value));
                            }
                            break;
                        case "right":
                            if (!float.TryParse(Att.Value, nsStyle, EnUs, out Right))
                            {
                                throw new ExcelDataFormatException(string.Format(ErrorTemplate4, Att.Value));
                            }
                            break;
                        case "top":
                            if (!float.TryParse(Att.Value, nsStyle, EnUs, out Top))
                            {
                                throw new ExcelDataFormatException(string.Format(ErrorTemplate5, Att.Value));
                            }
                            break;
                        case "type":
                            Type = Att.Value;
                            break;
                        default:
                            throw new ExcelDataFormatException(string.Format(ErrorTemplate6, Att.Name));
                    }
                }
                XmlNodeList NodesStop = FillTag.ChildNodes;
                foreach (XmlNode NodeStop in NodesStop)
                {
                    if (NodeStop.Name == "stop")
                    {
                        // The position comes from the stop's first attribute and is matched as
                        // exact text, so only "0", "0.5" and "1" set a color. Each color is read
                        // from the stop's first child.
                        XmlAttribute AttributeStop = NodeStop.Attributes[0];
                        if (AttributeStop.Value == "0")
                        {
                            this.BackgroundColor = XmlColor.GetColor(NodeStop.FirstChild);
                        }
                        else if (AttributeStop.Value == "0.5")
                        {
                            // The break ends the stop loop, so any stop after the 0.5 stop,
                            // including the one at 1, is not read and the foreground stays the
                            // middle color.
                            Position05 = true;
                            this.ForegroundColor = XmlColor.GetColor(NodeStop.FirstChild);
                            break;
                        }
                        if (AttributeStop.Value == "1")
                        {
                            this.ForegroundColor = XmlColor.GetColor(NodeStop.FirstChild);
                        }
                    }
                    else
                    {
                        throw new ExcelDataFormatException(String.Format(ErrorTemplate7, NodeStop.Name));
                    }
                }

                // Example: degree 90 with stops at 0 and 1 gives GradientHorizontal, and type path
                // with all sides 0.5 gives GradientFromCenter.
                if (Type == "liner")
                {
                    this.FillType = (byte)this.GetLinerGradientFill(Degree, Position05);
                    return;
                }
                else if (Type == "path")
                {
                    this.FillType = (byte)GetPathGradientFill(Top, Right, Bottom, Left);
                    return;
                }
                else
                {
                    throw new ExcelDataFormatException(string.Format(ErrorTemplate8, Type));
                }
            }
        }
        
        /// <summary>
        /// Returns an empty gradientFill element in the SpreadsheetML main namespace, created by
        /// ParentDocument but not attached to it, with no attributes or stops.
        /// </summary>
        public XmlElement CreateGradientFillTag(XmlDocument ParentDocument)
        {
            XmlElement El = ParentDocument.CreateElement("gradientFill", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            return El;
        }

        /// <summary>
        /// Only the eight multiples of 45 from 0 to 315 are accepted. With a middle stop, opposite
        /// angles map to the same Center value (0 and 180, 90 and 270, 45 and 225, 135 and 315).
        /// Without one, each angle has its own value.
        /// </summary>
        TypeOfFillPattern GetLinerGradientFill(int Degree, bool Position05)
        {
            switch (Degree)
            {
                case (0):
                    if (Position05) { return TypeOfFillPattern.GradientVarticalCenter; }
                    else { return TypeOfFillPattern.GradientVertical; }
                case (90):
                    if (Position05) { return TypeOfFillPattern.GradientHorizontalCenter; }
                    else { return TypeOfFillPattern.GradientHorizontal; }
                case (180):
                    if (Position05) { return TypeOfFillPattern.GradientVarticalCenter; }
                    else { return TypeOfFillPattern.GradientVerticalRevers; }
                case (270):
                    if (Position05) { return TypeOfFillPattern.GradientHorizontalCenter; }
                    else { return TypeOfFillPattern.GradientHorizontalRevers; }
                case (45):
                    if (Position05) { return TypeOfFillPattern.GradientDiagonalUpCenter; }
                    else { return TypeOfFillPattern.GradientDiagonalUp; }
                case (135):
                    if (Position05) { return TypeOfFillPattern.GradientDiagonalDownCenter; }
                    else { return TypeOfFillPattern.GradientDiagonalDown; }
                case (225):
                    if (Position05) { return TypeOfFillPattern.GradientDiagonalUpCenter; }
                    else { return TypeOfFillPattern.GradientDiagonalUpRevers; }
                case (315):
                    if (Position05) { return TypeOfFillPattern.GradientDiagonalDownCenter; }
                    else { return TypeOfFillPattern.GradientDiagonalDownRevers; }
                default:
                    throw new ExcelDataFormatException("Incorrect value of degree of liner gradient fill. Degree = " + Degree + ".");
            }
        }
        /// <summary>
        /// Checks five exact combinations; float equality works here because 0, 1 and 0.5 are
        /// exactly representable. For example, top 0, right 1, bottom 0, left 1 gives
        /// GradientFromCornerTopRight, while top 1 with the other sides 0 throws.
        /// </summary>
        TypeOfFillPattern GetPathGradientFill(float Top, float Right, float Bottom, float Left)
        {
            if (Top == 0 & Right == 0 & Bottom == 0 & Left == 0)
            {
                return TypeOfFillPattern.GradientFromCornerTopLeft;
            }
            if (Top == 0 & Right == 1 & Bottom == 0 & Left == 1)
            {
                return TypeOfFillPattern.GradientFromCornerTopRight;
            }
            if (Top == 1 & Right == 0 & Bottom == 1 & Left == 0)
            {
                return TypeOfFillPattern.GradientFromCornerBottomLeft;
            }
            if (Top == 1 & Right == 1 & Bottom == 1 & Left == 1)
            {
                return TypeOfFillPattern.GradientFromCornerBottomRigth;
            }
            if (Top == 0.5 & Right == 0.5 & Bottom == 0.5 & Left == 0.5)
            {
                return TypeOfFillPattern.GradientFromCenter;
            }
            else
            {
                throw new ExcelDataFormatException("Incorrect value of path gradient fill. Top = " + Top + "; Right = " + Right + "; Bottom = " + Bottom + "; Left = " + Left + ".");
            }


        }
    }
}
