/*
 * Carries one cell hyperlink between a worksheet's hyperlink element and a cell. It is built
 * either from the XML, resolving an external target through the worksheet part's relationships, or
 * from a cell's hyperlink, where the link type decides whether the target goes to Link or
 * Location. IsExternal tells the two kinds apart by whether Link is set.
 */
using System;
using System.Xml;

namespace Docs.Excel
{
    struct XmlHyperlink
    {
        public readonly ExcelCellAddress CellAddress;
        public readonly string Tooltip;
        public readonly string Link;
        public readonly string Location;
        public readonly string Display;
        
        public XmlHyperlink(XmlNode XmlHyperlinkTag, PackagePart WorksheetPart)
        {
            // Every field starts empty, so absent attributes read as empty strings and a default
            // address.
            CellAddress = new ExcelCellAddress();
            Tooltip = "";
            Display = "";
            Location = "";
            Link = "";
            XmlAttributeCollection m_XmlAttributeCollection = XmlHyperlinkTag.Attributes;
            Relationship _Relationship;
            foreach (XmlAttribute _XmlAttribute in m_XmlAttributeCollection)
            {
                switch (_XmlAttribute.Name)
                {
                    case "ref":
                        this.CellAddress = ExcelCellCollection.GetSimpleIndex(_XmlAttribute.Value, 0);
                        break;
                    case "tooltip":
                        this.Tooltip = _XmlAttribute.Value;
                        break;
                    // The attribute name is matched literally, so the relationships namespace must
                    // use the r prefix. The id is looked up in the worksheet part and its target
                    // URI is kept as written. Any failure of the lookup is rethrown with the id in
                    // the message and the original as inner exception.
                    case "r:id":
                        try
                        {
                            _Relationship = WorksheetPart.GetRelationship(_XmlAttribute.Value);
                            this.Link = _Relationship.TargetUri.OriginalString;
                        }
                        catch (Exception _Ex)
                        {
                            throw new ExcelDataFormatException("Incorrect value of rId. rId = " + _XmlAttribute.Value + ".", _Ex);
                        }
                        break;
                    case "display":
                        this.Display = _XmlAttribute.Value;
                        break;
                    case "location":
                        this.Location = _XmlAttribute.Value;
                        break;
                    default:
                        throw new ExcelDataFormatException("Unknown attribute name of hyperlink tag. Unknown attribute name - " + _XmlAttribute.Name + ".");
                }
            }
        }

        public XmlHyperlink(BasicExcelCell Cell)
        {
            CellAddress = Cell._CellIndex;
            Tooltip = "";
            Link = "";
            Location = "";
            Display = "";
            // URL and FILE targets go to Link and BOOKMARK targets to Location; any other type
            // leaves both empty.
            if ((Cell.Hyperlink.TypeOfLink == TypeOfHyperlink.URL) || (Cell.Hyperlink.TypeOfLink == TypeOfHyperlink.FILE))
                Link = Cell.Hyperlink.Link;
            if (Cell.Hyperlink.TypeOfLink == TypeOfHyperlink.BOOKMARK)
                Location = Cell.Hyperlink.Link;
            Display = Cell.Hyperlink.Description;
            Tooltip = Cell.Hyperlink.Tooltip;
        }

        public bool HasTooltip
        {
            get
            {
                if (Tooltip == "")
                    return false;
                return true;
            }
        }

        public bool IsExternal
        {
            get
            {
                if (Link == "") return false;
                return true;
            }
        }
    }
}
