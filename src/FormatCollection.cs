/*
 * Keeps two sorted maps from a short format index to a number-format string: a fixed table of
 * built-in formats that the constructor fills, and the workbook's working table, `Formats`.
 * `Formats` is filled first by `InitStandartFormatTable`, which copies the built-ins, and then by
 * `AddXmlFormats` or `AddFormat`, where a later entry under the same index replaces the earlier
 * one. Lookups run either by index or by format string. Both output paths, the "numFmts" XML tag
 * and `WriteTo`, emit only formats whose string does not appear among the built-ins, in ascending
 * index order.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

namespace Docs.Excel
{
    /// <summary>
    /// Represents collection of formats. Column of collection is formats.
    /// </summary>
    internal class FormatCollection
    {
        /// <summary>
        /// Sorted by index, so `Keys`, `CreateTagNumFmts` and `WriteTo` all walk the formats in
        /// ascending index order.
        /// </summary>
        internal SortedList<short, string> Formats;
        /// <summary>
        /// Filled only in the constructor and afterwards only tested by value, to tell built-in
        /// format strings from custom ones; indices 23 to 36 are absent from it.
        /// </summary>
        internal SortedList<short, string> StandartFormats;

        /// <summary>
        /// Collection of format constructor.
        /// </summary>
        public FormatCollection()
		{
            StandartFormats = new SortedList<short, string>();
            Formats = new SortedList<short, string>();

            #region Add standart format to collection StandartFormats
            StandartFormats.Add((short)0, "");
            StandartFormats.Add((short)1, "0");
            StandartFormats.Add((short)2, "0.00");
            StandartFormats.Add((short)3, "#,##0");
            StandartFormats.Add((short)4, "#,##0.00");
            StandartFormats.Add((short)5, "($#,##0_);($#,##0)");
            StandartFormats.Add((short)6, "($#,##0_);[Red]($#,##0)");
            StandartFormats.Add((short)7, "($#,##0.00_);($#,##0.00)");
            StandartFormats.Add((short)8, "($#,##0.00_);[Red]($#,##0.00)");
            StandartFormats.Add((short)9, "0%");
            StandartFormats.Add((short)10, "0.00%");
            StandartFormats.Add((short)11, "0.00E+00");
            StandartFormats.Add((short)12, "# ?/?");
            StandartFormats.Add((short)13, "# ??/??");
            StandartFormats.Add((short)14, "mm/dd/yyyy");
            StandartFormats.Add((short)15, "d-mmm-yy");
            StandartFormats.Add((short)16, "d-mmm");
            StandartFormats.Add((short)17, "mmm-yy");
            StandartFormats.Add((short)18, "h:mm AM/PM");
            StandartFormats.Add((short)19, "h:mm:ss AM/PM");
            StandartFormats.Add((short)20, "h:mm");
            StandartFormats.Add((short)21, "h:mm:ss");
            StandartFormats.Add((short)22, "mm/dd/yyyy h:mm");
            StandartFormats.Add((short)37, "(#,##0_);(#,##0)");
            StandartFormats.Add((short)38, "(#,##0_);[Red](#,##0)");
            StandartFormats.Add((short)39, "(#,##0.00_);(#,##0.00)");
            StandartFormats.Add((short)40, "(#,##0.00_);[Red](#,##0.00)");
            StandartFormats.Add((short)41, "_(* #,##0_);_(* (#,##0);_(* \"-\"_);_(@_)");
            StandartFormats.Add((short)42, "_($* #,##0_);_($* (#,##0);_($* \"-\"_);_(@_)");
            StandartFormats.Add((short)43, "_(* #,##0.00_);_(* (#,##0.00);_(* \"-\"??_);_(@_)");
            StandartFormats.Add((short)44, "_($* #,##0.00_);_($* (#,##0.00);_($* \"-\"??_);_(@_)");
            StandartFormats.Add((short)45, "mm:ss");
            StandartFormats.Add((short)46, "[h]:mm:ss");
            StandartFormats.Add((short)47, "mm:ss.0");
            StandartFormats.Add((short)48, "##0.0E+0");
            StandartFormats.Add((short)49, "@");
            #endregion
        }

        #region Add formats
        /// <summary>
        /// Addes from element "numFmts".
        /// </summary>
        /// <param name="XmlFormatCollection"></param>
        internal void AddXmlFormats(XmlNode XmlFormatCollection)
        {
            XmlAttribute attCount = XmlFormatCollection.Attributes[0];
            XmlNodeList XmlFormats = XmlFormatCollection.ChildNodes;
            foreach (XmlNode FormatNode in XmlFormats)
            {
                // Any child other than "numFmt" aborts the read, but formats added from earlier
                // children stay in `Formats`.
                if (FormatNode.Name != "numFmt")
                    throw new ExcelDataFormatException("Unknown child elements of numFmts. Name of unknown child elements - " + FormatNode.Name);

                // Goes through `AddFormat`, so a numFmt whose index is already present, built-in
                // or not, overwrites that entry.
                AddFormat(new Format(FormatNode));
            }
        }
        
        /// <summary>
        /// Initiates table of standart formats.
        /// </summary>
        internal void InitStandartFormatTable()
        {
            IList<short> keys = new List<short>();
            keys = StandartFormats.Keys;
            for (int i = 0; i < keys.Count; i++)
            {
                // `SortedList.Add` throws on an existing key, so this must run once and before any
                // `AddFormat` or `AddXmlFormats` call fills the same indices.
                Formats.Add(keys[i], StandartFormats[keys[i]]);
            }
        }

        /// <summary>
        /// Addes new format to collection of formats.
        /// </summary>
        /// <param name="NewFormat">Format</param>
        internal void AddFormat(Format NewFormat)
        {
            // A duplicate index is not an error: the last string added for an index wins.
            if (Formats.ContainsKey(NewFormat.FormatIndex))
            {
                Formats[NewFormat.FormatIndex] = NewFormat.FormatString;
                return;
            }
            Formats.Add(NewFormat.FormatIndex, NewFormat.FormatString);
        }

        #endregion Add formats

        #region Manage of formats

        /// <summary>
        /// Returns index of number format.
        /// </summary>
        /// <param name="format">Number format.</param>
        /// <returns>Index of number format.</returns>
        internal short GetFormatIndex(string format)
        {
            // Linear search by value; if the same string is stored under several indices,
            // `IndexOfValue` gives the first in sorted order, so the lowest index is returned. An
            // absent string yields -1.
            if (Formats.ContainsValue(format))
            {
                int i = Formats.IndexOfValue(format);
                return Formats.Keys[i];
            }
            return -1;
        }



		/// <summary>
		/// Returns format string at index.
		/// </summary>
		/// <param name="Index">Index of format.</param>
		/// <returns>Sring of formatting.</returns>
		public string GetFormatString(short Index)
		{
			if (Formats.ContainsKey(Index))
				return Formats[Index];
			
			// An index with no entry falls back to the text format "@" instead of throwing.
			return "@";
		}

        /// <summary>
        /// Is collection of formats contains format.
        /// </summary>
        /// <param name="format">Checked format.</param>
        /// <returns>If collection contains checked format, returns true, else returns false.</returns>
        internal bool IsContainFormat(string format)
        {
            return Formats.ContainsValue(format);
        }

        #endregion Manage of formats

        #region Properties
        internal Format this[int Key]
        {
            get
            {
                // Missing keys throw `KeyNotFoundException`; `Key` is cast to short, so only
                // values in short range can match.
                return new Format(Formats[(short)Key], Key);
            }
        }

        public bool IsOnlyBasicFormat
        {
            get
            {
                short[] keys = Keys;

                for (int i = 0; i < keys.Length; i++)
                {			
                    // Compares by string, not by index: a format stored at index 164 whose string
                    // equals a built-in still counts as basic. An empty collection returns true.
                    if (!StandartFormats.ContainsValue(Formats[keys[i]]))
                        return false;                    
                }
                return true;
            }
        }

        /// <summary>
        /// Returns count of formats.
        /// </summary>
        public int Count
        {
            get { return Formats.Count; }
        }

        /// <summary>
        /// Returns maximum index of formats.
        /// </summary>
        internal int MaxIndex
        {
            get
            {
                short Max_index;
                IList<short> keys = new List<short>();
                keys = Keys;
                // Reading `keys[0]` throws when `Formats` is empty; with at least one entry the
                // loop returns the largest key, e.g. 164 when custom format 164 sits above
                // built-ins 0 to 49.
                Max_index = keys[0];
                for (int i = 1; i < keys.Count; i++)
                {
                    if (Max_index < keys[i])
                        Max_index = keys[i];
                }
                return Max_index;
            }
        }

        /// <summary>
        /// Returns array of keys of format.
        /// </summary>
        internal short[] Keys
        {
            get
            {
                // Returns a copy of the keys, so callers cannot change `Formats` by editing the
                // array.
                short [] keys = new short[Formats.Count];
                IList<short> k = Formats.Keys;
                k.CopyTo(keys, 0);                
                return keys;
            }
        }

        #endregion Properties

        #region Output into XML
        /// <summary>
        /// Returns tag "numFmts" with all formats.
        /// </summary>
        /// <returns>Returns tag "numFmts" with all formats.</returns>
        public string CreateTagNumFmts()
        {
            System.Text.StringBuilder numFmts = new System.Text.StringBuilder();
            int count = 0;

			IList<short> keys = Formats.Keys;
            for (int i = 0; i < keys.Count; i++)
            {
                // Built-in strings are skipped, and `count` tracks only the emitted entries:
                // built-ins 0 to 49 plus index 164 holding "0.000" give count 1.
                if (!StandartFormats.ContainsValue(Formats[keys[i]]))
                {
                    numFmts.Append(new Format(Formats[keys[i]], keys[i]).CreateTagNumFmt());
                    count++;
                }
            }
            // The opening tag is prepended after the loop because `count` is known only once every
            // format has been checked.
            numFmts.Insert(0, "<numFmts count=\"" + count.ToString() + "\" >");
            numFmts.Append("</numFmts>");

            return numFmts.ToString();
        }

        #endregion 

        /// <summary>
        /// Writes through `WorkbookWriter` the same set of non-built-in formats that
        /// `CreateTagNumFmts` emits, also in ascending index order.
        /// </summary>
        public void WriteTo(WorkbookWriter writer)
        {
			IList<short> keys = Formats.Keys;
            for (int i = 0; i < keys.Count; i++)
            {
                if (!StandartFormats.ContainsValue(Formats[keys[i]]))
                   new Format(Formats[keys[i]], keys[i]).WriteTo(writer);
            }
        }
    }
}
