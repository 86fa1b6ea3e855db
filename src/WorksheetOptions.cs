using System;
using System.Xml;

namespace Docs.Excel
{
    /// <summary>
    /// Distincts all drawbacks of ExcelWorksheet class.
    /// </summary>
    public class WorksheetOptions
    {
        /// <summary>
        /// Gets and sets a size of view.
        /// </summary>
        internal int zoom;
        /// <summary>
        /// Encloses the panes settings.
        /// </summary>
        internal ExcelPanes panes;
        /// <summary>
        /// Encloses the print area settings.
        /// </summary>
        internal PrintArea printArea;
        /// <summary>
        /// Gets and sets the sheet orientation - portrait or landscape.
        /// </summary>
        internal WorksheetOrientation orientation;
        /// <summary>
        /// Gets and sets a value whose detemined  required a net of sheet.
        /// </summary>
        internal int showGridLines;
        /// <summary>
        /// Gets and sets a value whose detemined gets column headers.
        /// </summary>
        internal int showHeadings;
        /// <summary>
        /// Gets and sets a value that detemined the cell to display is selected in the sheet view.
        /// </summary>
        internal string activeCell;
        /// <summary>
        /// Gets and sets a value that indicates whether the worksheet sheet windows with the beginning of the rows on the left or right. 
        /// </summary>
        internal int rightToLeft;
        /// <summary>
        /// Gets and sets a value whose detemined hided this worksheet.
        /// </summary>
        internal bool isHidden;


        /// <summary>
        /// Defaults: portrait, 100% zoom, grid lines and headings on, left-to-right, A1 active, not
        /// hidden.
        /// </summary>
        internal WorksheetOptions(ExcelWorksheet parentWorksheet)
        {
            panes = new ExcelPanes(parentWorksheet);
            printArea = new PrintArea(parentWorksheet);

            orientation = WorksheetOrientation.Portrait;
            zoom = 100;
            showGridLines = 1;
            showHeadings = 1;
            rightToLeft = 0;
            activeCell = "A1";
            isHidden = false;
        }

        /// <summary>
        /// Reads a sheetView element. The flags are kept as 0/1 ints, and attribute names not
        /// listed here are ignored.
        /// </summary>
        internal void SetViewOptions(XmlNode tag_sheetView)
        {
            foreach (XmlAttribute attribute in tag_sheetView.Attributes)
            {
                // Any exception while reading an attribute is rethrown as
                // ExcelDataFormatException.
                try
                {
                    if (attribute.Name == "showGridLines")
                    {
                        // Any value other than "1" or "true", such as "0" or "false", turns grid lines off.
                        if (attribute.InnerText == "1" || attribute.InnerText == "true")
                        {
                            showGridLines = 1;
                        }

                        else
                        {
                            showGridLines = 0;
                        }
                    }

                    else if (attribute.Name == "showRowColHeaders")
                    {
                        if (attribute.InnerText == "1" || attribute.InnerText == "true")
                        {
                            showHeadings = 1;
                        }
                        else
                        {
                            showHeadings = 0;
                        }
                    }
                    else if (attribute.Name == "rightToLeft")
                    {
                        // This only sets the flag. A value other than "1" or "true" leaves the previous
                        // setting in place.
                        if (attribute.InnerText == "1" || attribute.InnerText == "true")
                        {
                            rightToLeft = 1;
                        }
                    }
                }
                catch
                {
                    throw new ExcelDataFormatException("Incorrect value of Show Grid Lines");
                }
            }

            // If several selection elements are present, the activeCell read last wins.
            foreach (XmlNode child in tag_sheetView.ChildNodes)
            {
                if (child.Name == "selection")
                {
                    foreach (XmlAttribute attribute in child.Attributes)
                    {
                        if (attribute.Name == "activeCell")
                        {
                            activeCell = attribute.InnerText;
                        }
                    }
                }

                if (child.Name == "pane")
                {
                    SetPane(child);
                }
            }
        }

        /// <summary>
        /// Reads flags from the Window2 option word: bit 1 is grid lines, bit 2 is headings, bit 3
        /// is frozen panes and bit 6 is right-to-left. For example, option 0x4E gives grid lines 1,
        /// headings 1, frozen and right-to-left 1.
        /// </summary>
        internal void SetViewOptions(Window2 window2)
        {
            showGridLines = (window2.option & 0x2) >> 1;

            showHeadings = (window2.option & 0x4) >> 2;

            // Frozen is only switched on here and never cleared.
            if (((window2.option & 0x8) >> 3) == 1)
            {
                panes.isFrozen = true;
            }

            rightToLeft = (window2.option & 0x40) >> 6;
            
            // The zoom is copied as is, without the negative check that the Zoom setter applies.
            zoom = window2.zoom;
        }

        /// <summary>
        /// Applies the pane attributes in document order and skips unknown attribute names.
        /// </summary>
        internal void SetPane(XmlNode tag_pane)
        {
            foreach (XmlAttribute xAtr in tag_pane.Attributes)
            {
                switch (xAtr.Name)
                {
                    case "xSplit":
                        // A split value that is not a valid Int32 stops loading with
                        // ExcelDataFormatException.
                        if (!Int32.TryParse(xAtr.Value, out panes._xSPlit))
                        {
                            throw new ExcelDataFormatException("Incorrect value of xSPlit tag. xSPlit.Value = " + xAtr.Value + ".");
                        }
                        break;
                    
                    case "ySplit":
                        if (!Int32.TryParse(xAtr.Value, out panes._ySplit))
                        {
                            throw new ExcelDataFormatException("Incorrect value of xSPlit tag. xSPlit.Value = " + xAtr.Value + ".");
                        }
                        break;
                    
                    case "activePane":
                        panes._ActivePane = GetActivePanes(xAtr);
                        break;
                    
                    case "topLeftCell":
                        panes._TopLeftCell = xAtr.Value;
                        break;
                    
                    case "state":
                        // Only "frozen" changes the state. Other values leave isFrozen as it was.
                        if (xAtr.Value == "frozen")
                        { 
                            panes.isFrozen = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Maps the four pane names case-sensitively. Any other value throws a plain Exception, not
        /// ExcelDataFormatException.
        /// </summary>
        private TypeOfActivePane GetActivePanes(XmlAttribute activePane)
        {
            switch (activePane.Value)
            {
                case "bottomLeft":
                    return TypeOfActivePane.BottomLeft;

                case "bottomRight":
                    return TypeOfActivePane.BottomRight;

                case "topLeft":
                    return TypeOfActivePane.TopLeft;

                case "topRight":
                    return TypeOfActivePane.TopRight;
            }

            throw new Exception("Incorrect value of active pane. Active pane = " + activePane.Value + ".");
        }

        /// <summary>
        /// Gets the panes settings of the sheet.
        /// </summary>
        public ExcelPanes Panes
        {
            get
            {
                return panes;
            }
        }

        /// <summary>
        /// In a sel encloses a information about printing.
        /// </summary>
        public PrintArea PrintArea
        {
            get
            {
                return printArea;
            }
        }

        /// <summary>
        /// Gets and sets a size of sheet in percents.
        /// </summary>
        public int Zoom
        {
            get
            {
                return zoom;
            }
            set
            {
                // Only negative values are rejected. Zero and values above 100 are stored
                // unchanged.
                if (value < 0)
                {
                    throw new ExcelException("Value of zoom will be larger zero.");
                }

                zoom = value;
            }
        }

        /// <summary>
        /// Gets and sets a value whose detemined orientation - portrait or landscape - of sheet.
        /// </summary>
        public WorksheetOrientation Orientation
        {
            get
            {
                return orientation;
            }
            set
            {
                orientation = value;
            }
        }

        /// <summary>
        /// Gets and sets a value whose detemined required a net of sheet.
        /// </summary>
        public bool ShowGridLines
        {
            get
            {
                // Any nonzero stored value reads as true.
                if (showGridLines == 0)
                {
                    return false;
                }

                else
                {

                    return true;
                }
            }

            set
            {
                if (value)
                {
                    showGridLines = 1;
                }
                else
                {
                    showGridLines = 0;
                }
            }
        }

        /// <summary>
        /// Gets and sets a value whose detemined gets column headers.
        /// </summary>
        public bool ShowHeadings
        {
            get
            {
                if (showHeadings == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            set
            {
                if (value)
                {
                    showHeadings = 1;
                }
                else
                {
                    showHeadings = 0;
                }
            }
        }

        /// <summary>
        /// Gets and sets a value that detemined the cell to display is selected in the sheet view.
        /// </summary>
        public string ActiveCell
        {
            get
            {
                return activeCell;
            }

            set
            {
                activeCell = value;
            }
        }

        /// <summary>
        /// Gets and sets a value that indicates whether the worksheet sheet windows with the beginning of the rows on the left or right. 
        /// </summary>
        public bool RightToLeft
        {
            get
            {
                // Only a stored 1 reads as true, whereas ShowGridLines treats any nonzero value as
                // true.
                if (rightToLeft == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (value)
                {
                    rightToLeft = 1;
                }
                else
                {
                    rightToLeft = 0;
                }
            }
        }

        /// <summary>
        /// Gets and sets a value whose detemined hided this worksheet.
        /// </summary>
        public bool IsHidden
        {
            // This is read-only here. It starts false and can change only through the internal
            // field.
            get
            {
                return isHidden;
            }
        }
    }
}
