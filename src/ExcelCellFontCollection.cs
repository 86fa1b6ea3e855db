using System;
using System.Collections.Generic;
using System.Xml;
using Docs.Excel;

namespace Docs.Excel {
    /// <summary>
    /// This class represents a collection of FONTs.
    /// </summary>
    class ExcelCellFontCollection {
        /// <summary>
        /// List with all FONTs.
        /// </summary>
        private SortedList<short, ExcelCellFont> FontList;
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ExcelCellFontCollection() {
            FontList = new SortedList<short, ExcelCellFont>();
        }

        /// <summary>
        /// Creates a collection of FONTs using the existing List of fonts to the fonts.xml file.
        /// </summary>
        /// <param name="XmlFontCollection">Xml-collection of fonts.</param>
        public void AddXmlFonts(XmlNode XmlFontCollection) {
            XmlNodeList XmlNodes = XmlFontCollection.ChildNodes;
            foreach(XmlNode XmlFontNode in XmlNodes) {
                if(XmlFontNode.Name != "font") {
                    throw new ExcelDataFormatException("Unknown child elements of numFmts. Name of unknown child elements - " + XmlFontNode.Name);
                }
                // Fonts read from XML are added without the duplicate check so each element keeps
                // its own slot and the keys stay in file order.
                AddFont(new ExcelCellFont(XmlFontNode), false);
            }
        }

        /// <summary>
        /// Gets an index of font in the list of fonts.
        /// </summary>
        /// <param name="Font">Reference to the font whose index should be gotten.</param>
        /// <returns>Index of font.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">There is not in the list the font.</exception>
        public short GetFontIndex(ExcelCellFont Font) {
            // If the font is not present, IndexOfValue returns -1 and reading the keys list then
            // throws ArgumentOutOfRangeException.
            int i = FontList.IndexOfValue(Font);
            IList<short> keys = FontList.Keys;
            return keys[i];
        }

        /// <summary>
        /// Adds a reference to a new font to the collection and the index is returned.
        /// </summary>
        /// <param name="NewFont">Reference to a new font.</param>
        /// <param name="IsCheck">Shows whether to compare each font with NewFont.</param>
        public short AddFont(ExcelCellFont NewFont, bool IsCheck) {
            // With IsCheck set, an equal font already in the list is reused and its key returned
            // instead of storing a duplicate; without it, every call adds a new entry.
            if(IsCheck) {
                int index = FontList.IndexOfValue(NewFont);
                if(index != -1) {
                    IList<short> keys = FontList.Keys;
                    return keys[index];
                }
                return Add(NewFont);
            }
            return Add(NewFont);
        }

        /// <summary>
        /// Adds a reference to a new font to the collection and the index is returned.
        /// </summary>
        /// <param name="NewFont">Reference to a new font.</param>
        internal short Add(ExcelCellFont NewFont) {
            // Keys are handed out densely from the current count, except that index 4 is never
            // used: once four fonts exist, the next key is count + 1. Example: with 0..3 stored,
            // the fifth font gets 5, and the sixth gets 6.
            short i = (short)FontList.Count;
            // Fonts must only be added through this method, never removed one by one, or
            // count-based keys could collide with existing ones.
            if (i >= 4) {
                i++;
            }
            FontList.Add(i, NewFont);
            return i;
        }

        internal void Clear() {
            FontList.Clear();
        }

        internal ExcelCellFont this[int Index] {
            get {
                // The index is the stored key, not the position, so it may be 5 for the fifth
                // font; key 4 is never present.
                return FontList[(short)Index];
            }
        }

        public int Count {
            get {
                return FontList.Count;
            }
        }

        internal short[] Keys {
            get {
                short[] result = new short[FontList.Count];
                IList<short> keys = FontList.Keys;
                keys.CopyTo(result, 0);
                return result;
            }    
        }

        /// <summary>
        /// Writes the contents of this font collection to a WorkbookWriter.
        /// </summary>
        /// <param name="writer">Instance of the WorkbookWriter.</param>
        public void WriteTo(WorkbookWriter writer) {
            // Fonts are written in ascending key order, which is the order the indexes were
            // assigned.
            IList<short> keys = FontList.Keys;
            for (int i = 0; i < keys.Count; i++) {
                FontList[keys[i]].WriteTo(writer);
            }
        }

    }
}
