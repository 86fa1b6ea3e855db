/*
 * Represents one worksheet cell: its raw value, style, hyperlink, rich text and formula tokens,
 * plus the links between formula cells and the cells they read. A cell is built empty, from an XF
 * record or an existing style, or from a spreadsheet XML 'c' element whose attributes and 'f'/'v'
 * children set its address, type, style and value. New content arrives through the Value setter or
 * ParseValue, which sort it into number, boolean, date serial, text or formula. A formula is
 * tokenized, linked to its precedents through UsingCells and UsedInCells, checked for a direct
 * two-way reference and evaluated; a new plain value recalculates the cells that read it.
 * ValueWithFormat and the Value getter apply the style's number format, and WriteTo and
 * CreateTagCell emit the cell as BIFF records or an XML 'c' element, both chosen by the cell type.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using System.Xml;
using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// Contains value, format data
    /// </summary>
    internal class BasicExcelCell
    {
        /// <summary>
        /// Address of the cell as row, column and worksheet number, set from the constructor
        /// arguments or from the XML 'r' attribute, and read by the link code and both writers.
        /// </summary>
        internal ExcelCellAddress _CellIndex;
        internal ExcelWorksheet ParentWsheet;
        /// <summary>
        /// Raw stored value: a double for numbers and date serials, a bool, or a string for text
        /// and error codes; the XF constructor stores whatever it is given, and the Value getter
        /// may present a serial as a DateTime.
        /// </summary>
        internal object _Value;
        internal RichTextString _RichString;
        internal BasicExcelCellStyle _CellStyle;
        /// <summary>
        /// Merge information read by IsMerged, IsTopLeftCell and FormulaString; none of the
        /// constructors here assign it.
        /// </summary>
        internal MergedExcelCells MergedCells;
        /// <summary>
        /// Kind of content; it picks the branch taken in SetCellValue, WriteTo, CreateTagCell and
        /// GetCellType, and IsEmpty and IsFormula read it.
        /// </summary>
        private TypeOfCells _CellType;
        private ExcelCellHyperlink _Hyperlink;
        /// <summary>
        /// Formula text with a leading '=' as read from XML; the Value setter also stores every
        /// string it receives here, so for a text cell FormulaString returns that text.
        /// </summary>
        internal string _FormulaString;
        /// <summary>
        /// Formula tokens from FormulaParser.StringToRPN, used to evaluate the formula, to find its
        /// precedents and to write it back out.
        /// </summary>
        internal byte[] _RPN;
        /// <summary>
        /// Precedents: cells this cell's formula reads. FindConnection adds to it, and a plain
        /// value written through ParseValue or the Value setter empties it after removing this cell
        /// from each precedent's UsedInCells.
        /// </summary>
        private List<BasicExcelCell> UsingCells;
        /// <summary>
        /// Dependents: cells whose formulas read this cell, recalculated when this cell receives a
        /// new plain value. The three non-public constructors seed it from the column's UsedInCell
        /// list.
        /// </summary>
        private ArrayList UsedInCells;
        /// <summary>
        /// Shared string index written out for LabelSST and Hyperlink cells by WriteTo and
        /// CreateTagCell; it is not assigned in this class.
        /// </summary>
        internal int IndSst;

        #region Constructors

        /// <summary>
        /// Initialize new instance of Cell with empty value.
        /// </summary>
        /// <param name="Wsheet">Parent Worksheet.</param>
        public BasicExcelCell(ExcelWorksheet Wsheet)
        {
            // The worksheet is stored first because the style below reads its XFEmptyCell. No
            // address is set here, so _CellIndex keeps its default.
            ParentWsheet = Wsheet;
            _CellType = TypeOfCells.Blank;
            UsedInCells = new ArrayList();
            UsingCells = new List<BasicExcelCell>();
            _CellStyle = new BasicExcelCellStyle(ParentWsheet.XFEmptyCell, this);
            _Hyperlink = new ExcelCellHyperlink(this);
            _RichString = new RichTextString(this);
            // Goes through the Value setter, which reads _CellStyle and _Hyperlink, so they must
            // exist first. Null is no number, bool, date or string, so the cell ends up Blank with
            // string.Empty as its value.
            Value = null;
        }

        /// <summary>
        /// Creates new instance and sets the style of a cell.
        /// </summary>
        /// <param name="Wsheet">Parent Worksheet.</param>
        /// <param name="RowIndex">Row index of Cell.</param>
        /// <param name="ColumnIndex">Column index of Cell.</param>
        internal BasicExcelCell(XF Xf, object Value, ExcelWorksheet Wsheet, int RowIndex, int ColumnIndex)
        {
            _CellType = TypeOfCells.Blank;
            UsedInCells = new ArrayList();
            UsingCells = new List<BasicExcelCell>();
            ParentWsheet = Wsheet;
            // The address carries the worksheet number so other cells can find this one across
            // worksheets.
            _CellIndex = new ExcelCellAddress(RowIndex, ColumnIndex, ParentWsheet.WorksheetNumber);
            _CellStyle = new BasicExcelCellStyle(Xf, this);
            _Hyperlink = new ExcelCellHyperlink(this);
            _RichString = new RichTextString(this);
            // Stored directly, bypassing the Value setter, so the type stays Blank whatever the
            // value is and no formula is parsed or linked.
            _Value = Value;
            // Each cell in the column's UsedInCell list reads this column, so it becomes a
            // dependent of the new cell and the new cell joins its precedents; both sides are
            // linked so recalculation and unlinking see the same pair.
            if (Wsheet.ColumnWidths[ColumnIndex].UsedInCell.Count > 0)
            {
                foreach (BasicExcelCell cell in Wsheet.ColumnWidths[ColumnIndex].UsedInCell)
                {
                    UsedInCells.Add(cell);
                    cell.UsingCells.Add(this);
                }
            }
            
        }
        internal BasicExcelCell(BasicExcelCellStyle Style, ExcelWorksheet Wsheet, int RowIndex, int ColumnIndex)
        {
            _CellType = TypeOfCells.Blank;
            UsedInCells = new ArrayList();
            UsingCells = new List<BasicExcelCell>();
            ParentWsheet = Wsheet;
            _CellIndex = new ExcelCellAddress(RowIndex, ColumnIndex, ParentWsheet.WorksheetNumber);
            // The style is copied from an existing style rather than built from an XF record;
            // otherwise this matches the XF constructor with a null value.
            _CellStyle = new BasicExcelCellStyle(Style, this);
            _Hyperlink = new ExcelCellHyperlink(this);
            _RichString = new RichTextString(this);
            _Value = null;
            if (Wsheet.ColumnWidths[ColumnIndex].UsedInCell.Count > 0)
            {
                foreach (BasicExcelCell cell in Wsheet.ColumnWidths[ColumnIndex].UsedInCell)
                {
                    UsedInCells.Add(cell);
                    cell.UsingCells.Add(this);
                }
            }
            
        }
        /// <summary>
        /// Read the XMLNode 'c' tag.
        /// </summary>
        /// <param name="XmlCell">XmlNode, which contains 'c' tag.</param>
        /// <param name="Wsheet">Parent Worksheet.</param>
        internal BasicExcelCell(XmlNode XmlCell, ExcelWorksheet Wsheet)
        {
            ParentWsheet = Wsheet;
            UsedInCells = new ArrayList();
            UsingCells = new List<BasicExcelCell>();
            _RichString = new RichTextString(this);
            // A 'c' tag without an 's' attribute keeps the worksheet's empty-cell style.
            _CellStyle = new BasicExcelCellStyle(ParentWsheet.XFEmptyCell, this);
            _Hyperlink = new ExcelCellHyperlink(this);
            // Number is the default because a 'c' tag without a 't' attribute holds a number; a
            // 't' attribute overrides it below.
            _CellType = TypeOfCells.Number;

            // read attributes of cell
            XmlAttributeCollection attrColl = XmlCell.Attributes;
            // Attributes are read before the children so the type is known when the 'v' text is
            // interpreted. Any attribute name other than the five handled here throws.
            foreach (XmlAttribute attr in attrColl)
            {
                switch (attr.Name)
                {
                    // read metadata index (ignore)
                    case "vm":
                        // continue moves on to the next attribute, the same as break would here.
                        continue;

                    // read "Show Phonetic" (usually ignored)
                    case "ph":
                        continue;

                    // read cell reference
                    case "r":
                        // Converts the 'r' reference text into an address tagged with this
                        // worksheet's number.
                        _CellIndex = ExcelCellCollection.GetSimpleIndex(attr.Value, ParentWsheet.WorksheetNumber);
                        break;

                    // read cell type
                    case "t":
                        _CellType = SetCellType(attr);
                        break;

                    // read cell style
                    case "s":
                        int index;
                        if (!int.TryParse(attr.Value, out index))
                            throw new ExcelDataFormatException("Incorrect value of s - attribute of \"c\" - tag. Value of s - attribute = " + attr.Value + ".");
                        // The parsed style index is offset by 21 into the workbook's XF table; a
                        // non-numeric value throws.
                        _CellStyle = new BasicExcelCellStyle(Wsheet.ParentWbook.XfTable[index + 21], this);
                        break;

                    // if other attributes
                    default:
                        throw new ExcelDataFormatException("Unknown name of attribute of \"c\" - tag. Name of attribute - " + attr.Name + ".");
                }
            }

            // read child nodes of cells
            if (XmlCell.HasChildNodes)
            {
                // read child nodes 
                XmlNodeList cellChildren = XmlCell.ChildNodes;
                // Children are handled in document order, so when 'f' precedes 'v' the type is
                // already Formula and SetCellValue keeps the 'v' text as the cached result.
                foreach (XmlNode cellChild in cellChildren)
                {
                    switch (cellChild.Name)
                    {
                        // read value(skip because is absent)
                        case "is":
                            continue;

                        // read formula
                        case "f":
                            try
                            {
                                // Any exception from SetFormula is swallowed and this child
                                // skipped, leaving the type as the 't' attribute set it; a
                                // following 'v' child is then read as that type.
                                SetFormula(cellChild);
                            }
                            catch { continue; }

                            _CellType = TypeOfCells.Formula;
                            break;

                        // read value of t
                        case "v":
                            // Interpreted according to the type set so far; SetCellValue shows
                            // which types accept a value.
                            SetCellValue(cellChild, ParentWsheet.ParentWbook.Sst);
                            break;

                        default:
                            // Any other child name stops loading of the cell with an exception.
                            throw new ExcelDataFormatException("Unknown name of child node of \"c\" - tag. Name of child - " + cellChild.Name + ".");
                    }
                }
            }

            else
                _CellType = TypeOfCells.Blank;

            // Boolean and Error stay apart while 'v' is read, because only Boolean parses "1"/"0";
            // afterwards both become BoolErr and the writers tell them apart by the value.
            if (_CellType == TypeOfCells.Error || _CellType == TypeOfCells.Boolean)
                _CellType = TypeOfCells.BoolErr;
            // The column comes from the address read from the 'r' attribute above.
            if (Wsheet.ColumnWidths[_CellIndex.ColumnIndex].UsedInCell.Count > 0)
            {
                foreach (BasicExcelCell cell in Wsheet.ColumnWidths[_CellIndex.ColumnIndex].UsedInCell)
                {
                    UsedInCells.Add(cell);
                    cell.UsingCells.Add(this);
                }
            }
        }
        #endregion

        #region Main part
        /// <summary>
        /// Set formula from XML file.
        /// </summary>
        private void SetFormula(XmlNode FormulaNode)
        {
            // read attributes
            string t = "normal";
            // Without a 'ref' attribute this stays an empty array.
            ExcelCellAddress[] refr = new ExcelCellAddress[0];
            XmlAttributeCollection attrColl = FormulaNode.Attributes;
            if (attrColl != null)
            {
                foreach (XmlAttribute attr in attrColl)
                {
                    switch (attr.Name)
                    {
                        // read type of formula
                        case "t":
                            t = attr.Value;
                            break;
                        // read renge of formula
                        case "ref":
                            // A range such as "A1:A5" splits into its two ends; a single reference
                            // gives one element.
                            string[] s = attr.Value.Split(':');
                            refr = ExcelCellCollection.GetComplexIndex(s, ParentWsheet.WorksheetNumber);
                            break;

                        // unused or empty attributes(skip because A_N_N_O_Y_I_N_G and usually unused)
                        case "aca":
                        case "bx":
                        case "ca":
                        case "del1":
                        case "del2":
                        case "dt2D":
                        case "dtr":
                        case "r1":
                        case "r2":
                        case "si":
                            break;

                        default:
                            // Attribute names outside this list throw, and the constructor's catch
                            // then skips the 'f' child.
                            throw new ExcelDataFormatException("Unknown name of attribute of \"f\" - tag. Name of attribute - " + attr.Name + ".");
                    }
                }
            }

            // get formula
            if (t == "shared")
            {
                // Only the cell carrying the shared formula text defines the group. A shared 'f'
                // with empty text sets neither _RPN nor _FormulaString, yet the constructor still
                // marks the cell as a formula.
                if (FormulaNode.InnerText != "")
                {
                    SHRFMLA ShrFmla = default(SHRFMLA);
                    // The group's range runs from the first to the last address of 'ref'. With no
                    // 'ref' attribute refr is empty, the indexing throws, and the constructor's
                    // catch skips the formula.
                    ShrFmla.FirstRow = refr[0].RowIndex;
                    ShrFmla.FirstCol = (short)refr[0].ColumnIndex;
                    ShrFmla.LastRow = refr[refr.Length - 1].RowIndex;
                    ShrFmla.LastCol = (short)refr[refr.Length - 1].ColumnIndex;
                    // The tokens go into the worksheet's shared formula list, not into this cell's
                    // _RPN, so for this cell FormulaString returns the stored text.
                    ShrFmla.RPN = FormulaParser.StringToRPN(FormulaNode.InnerText, ParentWsheet);
                    ShrFmla.FormulaString = '=' + FormulaNode.InnerText;
                    ParentWsheet.ShrFmlaList.Add(ShrFmla);
                    _FormulaString = '=' + FormulaNode.InnerText;
                    return;
                }
            }
            else
            {
                // Normal and array formulas are tokenized for this cell alone; the XML text has no
                // leading '=', which is added for _FormulaString.
                _RPN = FormulaParser.StringToRPN(FormulaNode.InnerText, ParentWsheet);
                _FormulaString = '=' + FormulaNode.InnerText;
            }
        }
        

        /// <summary>
        /// Get cell type from XML file.
        /// </summary>
        /// <param name="CellAttr_t">Attribute with name as 't'.</param>
        /// <returns>TypeOfCell</returns>
        private TypeOfCells SetCellType(XmlAttribute CellAttr_t)
        {
            // Maps the OOXML 't' codes to cell types. Any other code, such as "inlineStr", throws
            // a plain Exception rather than ExcelDataFormatException.
            switch (CellAttr_t.InnerText)
            {
                case "s": return TypeOfCells.LabelSST;
                case "b": return TypeOfCells.Boolean;
                case "e": return TypeOfCells.Error;
                case "n": return TypeOfCells.Number;
                case "str": return TypeOfCells.Str;
            }
            throw new Exception("Unknown type of t_attribute of Cell.");
        }

        /// <summary>
        /// Get value of Cell from 'v' tag.
        /// </summary>
        /// <param name="CellChild_v">Is XMLNode which contains 'v' tag.</param>
        /// <param name="Sst">Shared String Table</param>
        private void SetCellValue(XmlNode CellChild_v, SST Sst)
        {
            // A fixed en-US culture makes "3.5" parse the same on any machine.
            CultureInfo _culture = new CultureInfo("en-US");
            switch (_CellType)
            {
                // Here 'v' holds an index into the workbook's shared string list, not the text
                // itself; text that isn't an integer throws.
                case TypeOfCells.LabelSST:
                    int Index;
                    if (!int.TryParse(CellChild_v.InnerText, out Index))
                        throw new ExcelDataFormatException("Incorrect InnerText of \"v\" tag. InnerText = " + CellChild_v.InnerText + ".");
                    // Rich entries go through RichString, which also sets _Value to their text; plain
                    // entries become the string value.
                    if (Sst.RichStringList[Index].IsRichString)
                        RichString = new RichTextString(Sst.RichStringList[Index].RichString, this);
                    else
                    {
                        _Value = Sst.RichStringList[Index].ToString();
                    }
                    break;

                case TypeOfCells.Number:
                    double Value;
                    // NumberStyles.Any also accepts exponents, group separators and a currency
                    // symbol, so "1.5E3" gives 1500.
                    if (!double.TryParse(CellChild_v.InnerText, NumberStyles.Any, _culture, out Value))
                        throw new ExcelDataFormatException("Incorrect InnerText of \"v\" tag. InnerText = " + CellChild_v.InnerText + ".");
                    _Value = Value;
                    break;

                // Only "1" and "0" are accepted; "true" or any other text throws.
                case TypeOfCells.Boolean:
                    if (CellChild_v.InnerText == "1")
                    {
                        _Value = true;
                        break;
                    }
                    if (CellChild_v.InnerText == "0")
                    {
                        _Value = false;
                        break;
                    }
                    throw new ExcelDataFormatException("Incorrect InnerText of \"v\" tag. InnerText = " + CellChild_v.InnerText + ".");


                // Error codes and cached formula results are kept as raw text.
                case TypeOfCells.Error:
                    _Value = CellChild_v.InnerText;
                    break;

                case TypeOfCells.Formula:
                    _Value = CellChild_v.InnerText;
                    break;
                // Str, Blank and other types land here and throw, so a 'v' child of a t="str" cell
                // loads only if an earlier 'f' child has already made the cell a formula.
                default: throw new Exception("Incorrect type of cell.");
            }
        }

        /// <summary>
        /// Get value of cell, using correct format.
        /// </summary>
        /// <returns>String with value and their format.</returns>
        public string ValueWithFormat()
        {
            // Null, empty text and text that doesn't read as a number are returned without
            // formatting.
            if (_Value == null)
            {
                return "";
            }
            if (_Value.ToString() == "")
                return "";
            if (!Functions.IsDouble(_Value.ToString()))
                return _Value.ToString();
            // Picks the format section that applies to the current value; "" and "@" mean text and
            // "GENERAL" means no formatting.
            string Format = GetCorrectFormat();
            if (Format == "" | Format == "@" | Format == "GENERAL")
                return _Value.ToString();
            TypeOfCellDataFormat TypeOfFormat = GetFormatType(Format);
            // Converted to decimal so the fraction and date code work on the value's decimal
            // digits.
            decimal Value = Convert.ToDecimal(_Value);
            string Fraction = "";
            int FractPosition;
            // Fraction formats are split: DecimalToIndicatedDivision returns the fraction text and
            // the index of '/', and the format is cut there so the rest formats only the whole
            // part. For 1.5 with "# ?/2" the fraction is "1/2" and the format becomes "# ?".
            if (TypeOfFormat == TypeOfCellDataFormat.Fractional)
            {
                Fraction = DecimalToIndicatedDivision(Value, Format, out FractPosition);
                Format = Format.Remove(FractPosition);
            }
            // Prepares the format for string.Format: escaped and quoted characters pass through,
            // '_' becomes a space, and '(', ')', '*', '?' and, outside dates, '-' are removed;
            // each removal steps i back so the next character is not skipped.
            for (int i = 0; i < Format.Length; i++)
            {
                switch (Format[i])
                {
                    case '\\':
                        // Skips the character after a backslash, leaving the escape for
                        // string.Format or DateTime.ToString to handle.
                        i++;
                        continue;
                    case '"':
                        // Moves i to the closing quote so quoted literal text is left untouched;
                        // without a closing quote only the opening one is passed.
                        for (int j = i + 1; j < Format.Length; j++)
                        {
                            if (Format[j] == '"')
                            {
                                i += j - i;
                                break;
                            }
                        }
                        break;
                    case '_':
                        if (Format.Length <= i + 1)
                        {
                            if (Format[i + 1] == '-')
                            {
                                Format = Format.Remove(i, 2);
                                i--;
                                break;
                            }
                        }
                        Format = Format.Remove(i, 1);
                        Format = Format.Insert(i, " ");
                        break;
                    case '(':
                        Format = Format.Remove(i, 1);
                        i--;
                        break;
                    case ')':
                        Format = Format.Remove(i, 1);
                        i--;
                        break;
                    // In date formats '-' is a separator and stays; elsewhere it is dropped and
                    // the sign comes from the value itself.
                    case '-':
                        if (TypeOfFormat != TypeOfCellDataFormat.DataTime)
                        {
                            Format = Format.Remove(i, 1);
                            i--;
                        }
                        break;
                    case '*':
                        Format = Format.Remove(i, 1);
                        i--;
                        break;
                    case '?':
                        Format = Format.Remove(i, 1);
                        i--;
                        break;
                }
            }
            if (TypeOfFormat == TypeOfCellDataFormat.Fractional)
            {
                // Only the whole part is formatted, truncated toward zero by the int cast, and the
                // fraction text is appended. Continuing the example, "# " with 1 gives "1 ", and
                // the result is "1 1/2".
                Format = string.Format("{0:" + Format + "}", (int)Value);
                Format += Fraction;
            }
            else
                if (TypeOfFormat == TypeOfCellDataFormat.DataTime)
            {
                // Date formats are rendered by DateToString, which reads the value as a serial day
                // number.
                Format = DateToString(Value, Format);
            }
            else
            {
                // en-US keeps the decimal and group separators of the output independent of the
                // current culture.
                CultureInfo _culture = new CultureInfo("en-US", false);
                Format = string.Format(_culture, "{0:" + Format + "}", Value);
            }

            // Removes spaces that '_' replacements leave at the start.
            Format = Format.TrimStart(' ');
            return Format;
        }

        /// <summary>
        /// Chooses one section of the style's ';'-separated format. Sections are tried in order;
        /// one whose bracket condition fails is skipped, and the first other section wins with its
        /// bracketed part removed or, for a currency tag, replaced by the currency text. If every
        /// section is skipped the result is "@". For "[&lt;0]0.00;0" the result is "0.00" for -3
        /// and "0" for 5.
        /// </summary>
        internal string GetCorrectFormat()
        {
            // Text formats return "" so callers show the value unformatted.
            if (_CellStyle._StringFormat == "" | _CellStyle._StringFormat == "@")
                return "";
            string[] Pieces = _CellStyle._StringFormat.Split(';');
            string _Format = "@";
            bool isFormat = false;
            for (int j = 0; j < Pieces.Length; j++)
            {
                string Condition = "";
                int StrtPt = 0;//beg pos
                // Finds bracketed text: for each '[' the scan keeps the last ']' after it, and a
                // later '[' overwrites an earlier one, so in "[Red][<100]0" the condition is
                // "[<100]" starting at index 5.
                for (int i = 0; i < Pieces[j].Length; i++)
                {
                    if (Pieces[j][i] == '[')
                    {
                        for (int k = i + 1; k < Pieces[j].Length; k++)
                        {
                            if (Pieces[j][k] == ']')
                            {
                                Condition = Pieces[j].Substring(i, k - i + 1);
                                StrtPt = i;
                            }
                        }
                    }
                }
                // An operator directly after '[' makes this a conditional section.
                Match RelOp = Regex.Match(Condition, @"(?<=\[)(=|<>|<=|>=|<|>)");
                
                // A currency tag is '$', some text and a '-'; the text between them later replaces
                // the bracket, so "[$R-1]" becomes "R".
                Match currency = Regex.Match(Condition, @"\$.+-");
                

                // A null or non-numeric value is compared as 0.
                double Value = 0d;
                if (_Value != null)
                    double.TryParse(_Value.ToString(), out Value);
                if (!isFormat & RelOp.Length > 0)
                {
                    double Cond = 0;
                    
                    // Strips '[' and the operator from the front and ']' from the end: for
                    // "[<100]", Remove(0, 2) leaves "100]" and Remove(3) leaves "100". A number
                    // that fails to parse compares as 0.
                    double.TryParse(Condition.Remove(0, 1 + RelOp.Length).Remove(Condition.Length - (RelOp.Length + 2)), out Cond);
                    switch (RelOp.Value)
                    {
                        case "=":
                            // continue advances to the next section, so a failing condition never
                            // reaches the removal below.
                            if (Value != Cond)
                                continue;
                            _Format = Pieces[j];
                            isFormat = true;
                            break;
                        case "<>":
                            if (Value == Cond)
                                continue;
                            _Format = Pieces[j];
                            isFormat = true;
                            break;
                        case "<=":
                            if (Value > Cond)
                                continue;
                            _Format = Pieces[j];
                            isFormat = true;
                            break;
                        case ">=":
                            if (Value < Cond)
                                continue;
                            _Format = Pieces[j];
                            isFormat = true;
                            break;
                        case "<":
                            if (Value >= Cond)
                                continue;
                            _Format = Pieces[j];
                            isFormat = true;
                            break;
                        case ">":
                            if (Value <= Cond)
                                continue;
                            _Format = Pieces[j];
                            isFormat = true;
                            break;
                    }
                    // The condition text is removed from the chosen section.
                    _Format = _Format.Replace(Condition, "");
                }
                if (!isFormat & currency.Length > 0)
                {
                    _Format = Pieces[j];
                    _Format = _Format.Replace(Condition, "");
                    _Format = _Format.Insert(StrtPt, currency.Value.Substring(1, currency.Value.Length - 2));
                    isFormat = true;
                }
                // A plain bracket such as a color is removed and the section used.
                if (!isFormat & currency.Length == 0 & RelOp.Length == 0 & Condition.Length > 0)
                {
                    _Format = Pieces[j];
                    _Format = _Format.Replace(Condition, "");
                    isFormat = true;
                }
                // A section without brackets is always accepted, so "#,##0;(#,##0)" uses its first
                // section for negative values too.
                if (!isFormat & currency.Length == 0 & RelOp.Length == 0 & Condition.Length == 0)
                {
                    _Format = Pieces[j];
                    isFormat = true;
                }
                // The first accepted section ends the search.
                if (isFormat)
                    break;
            }
            return _Format;
        }

        /// <summary>
        /// Classifies a format by its characters once bracketed parts are removed. Each recognised
        /// character overwrites the type, so the last one decides: "0.00%" is Percentage, "# ?/2"
        /// Fractional, and "m/d/yy" DataTime because it ends in 'y'. A format with none of these
        /// characters stays Unknown.
        /// </summary>
        internal static TypeOfCellDataFormat GetFormatType(string format)
        {
            TypeOfCellDataFormat _Type = TypeOfCellDataFormat.Unknown;
            for (int i = 0; i < format.Length; i++)
            {
                // Removes bracketed text such as "[Red]" so its letters are not read as date
                // codes.
                if (format[i] == '[')
                    for (int j = i + 1; j < format.Length; j++)
                    {
                        if (format[j] == ']')
                        {
                            format = format.Remove(i, j - i + 1);
                        }
                    }
            }
            for (int i = 0; i < format.Length; i++)
            {
                if (format[i] == '#' | format[i] == '0' | format[i] == '?')
                    _Type = TypeOfCellDataFormat.Numerical;
                if (format[i] == 'y' | format[i] == 'm' | format[i] == 'M' | format[i] == 'd' | format[i] == 'h' | format[i] == 's')
                    _Type = TypeOfCellDataFormat.DataTime;
                if (format[i] == '/')
                    _Type = TypeOfCellDataFormat.Fractional;
                // Compares with the first character of the current culture's currency symbol, so
                // the result depends on the machine's culture.
                if (format[i] == CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol.ToCharArray()[0])
                    _Type = TypeOfCellDataFormat.Financial;
                if (format[i] == '%')
                    _Type = TypeOfCellDataFormat.Percentage;
                if (format[i] == '@')
                    _Type = TypeOfCellDataFormat.General;
            }
            return _Type;
        }

        /// <summary>
        /// Only this cell's own lists are emptied; linked cells keep their entries for this cell.
        /// </summary>
        internal void ResetReference()
        {
            UsedInCells.Clear();
            UsingCells.Clear();
        }

        /// <summary>
        /// Builds the fraction text for a fraction format and returns the index of '/' through
        /// FractPosition. The digits after the decimal separator become a numerator over a power of
        /// ten; a denominator written in the format fixes the scale, otherwise the pair is reduced
        /// by repeated remainders.
        /// </summary>
        private string DecimalToIndicatedDivision(decimal num, string format, out int FractPosition)
        {
            bool isChangedDivision = false;
            int fixedDenominator = 1;
            double a, b, t;
            int Quotient;
            double denominator = 1;
            FractPosition = 0;

            string Result;
            // The decimal's text is split on either '.' or ',', so both separators work; Dec[1]
            // holds the fractional digits.
            string stringNumber = Convert.ToString(num);
            string[] Dec = stringNumber.Split(new char[2] { '.', ',' });
            // A whole number has no fractional part, so only the integer part is shown.
            if (Dec.Length < 2)
            {
                FractPosition = format.IndexOf('/');
                return "";
            }
            // For 0.75, Fraction is 75 and the loop below makes denominator 100.
            double Fraction = Convert.ToDouble(Dec[1]);
            for (int i = 0; i < Dec[1].Length; i++)
                denominator *= 10;
            for (int i = 0; i < format.Length; i++)
            {
                if (format[i] == '/')
                {
                    FractPosition = i;
                    break;
                }
            }
            // Reads the characters after '/': a denominator of 2, 4, 8, 16, or 1 followed by zeros
            // is fixed, '?' keeps scanning, and any other character ends the scan with no fixed
            // denominator.
            for (int i = 1; FractPosition + i + 1 <= format.Length; i++)
            {
                switch (format[FractPosition + i])
                {
                    // "16" fixes 16, while "10" and "100" multiply by 10 for each zero, giving 10
                    // or 100.
                    case '1':
                        for (int j = FractPosition + i + 1; j < format.Length; j++)
                        {
                            if (format[j] == '6')
                            {
                                // For a fixed denominator a value below one step (1/16, 1/2, 1/4
                                // or 1/8) returns "0" at once; the test uses the whole value, not
                                // just its fractional part.
                                if (num < (decimal)0.0625)
                                {
                                    Result = "0";
                                    return Result;
                                }
                                isChangedDivision = true;
                                fixedDenominator = 16;
                                break;
                            }
                            else if (format[j] == '0')
                            {
                                isChangedDivision = true;
                                fixedDenominator *= 10;
                            }
                            else
                                break;
                        }
                        break;
                    case '2':
                        if (num < (decimal)0.5)
                        {
                            Result = "0";
                            return Result;
                        }
                        isChangedDivision = true;
                        fixedDenominator = 2;
                        break;
                    case '4':
                        if (num < (decimal)0.25)
                        {
                            Result = "0";
                            return Result;
                        }
                        isChangedDivision = true;
                        fixedDenominator = 4;
                        break;
                    case '8':
                        if (num < (decimal)0.125)
                        {
                            Result = "0";
                            return Result;
                        }
                        isChangedDivision = true;
                        fixedDenominator = 8;
                        break;
                    // '3' is accepted but fixes nothing, so the scan stops there and the fraction
                    // is reduced instead.
                    case '3':
                        break;
                }
                if (isChangedDivision | format[FractPosition + i] != '?')
                    break;
            }
            // Scales to the fixed denominator: 0.75 with "/8" gives t = 100 / 8 = 12.5,
            // denominator 8 and numerator 6, so "6/8".
            if (isChangedDivision)
            {
                t = denominator / fixedDenominator;
                denominator /= t;
                Fraction /= t;
            }
            else
            {
                // Repeated remainders of the two numbers, stopping once the remainder falls below
                // 1. For 75/100: 100 mod 75 is 25, then 75 mod 25 is 0, so the divisor is 25 and
                // the result is "3/4".
                a = denominator;
                b = Fraction;
                while (true)
                {
                    Quotient = (int)(a / b);
                    t = a - b * Quotient;
                    if (t == 0 | t < 1)
                    {
                        t = b;
                        break;
                    }
                    a = b;
                    b = t;
                }
                denominator /= t;
                Fraction /= t;
            }
            // Rounding absorbs non-integer scaling; a numerator that rounds below 1 is raised to
            // 1.
            denominator = Math.Round(denominator);
            Fraction = Math.Round(Fraction);
            if (Fraction < 1)
                Fraction = 1;
            Result = Convert.ToString(Fraction) + '/' + Convert.ToString(denominator);
            return Result;
        }
        /// <summary>
        /// Method convert our "rare" DateTime to convincing DateTime.
        /// </summary>
        /// <param name="num">// value</param>
        /// <param name="format">// false format</param>
        private string DateToString(decimal num, string format)
        {
            double HMS;
            int matchIndex;
            // The whole part counts days from 1899-12-31 and the fractional part is the time of
            // day.
            long MDY = (long)num;
            double HMStemp = (double)num % 1;
            DateTime Date = new DateTime(1899, 12, 31, 0, 0, 0);
            // Serials above 59 move back one day; the Value setter adds one for dates from serial
            // 60 on, so the two conversions agree.
            if (num <= new decimal(59))
                Date = Date.AddDays(MDY);
            else
                Date = Date.AddDays(MDY - 1);
            // These steps turn the day fraction into seconds: fraction × 1e9 / 1.1574074e8 × 1e4
            // is about fraction × 86400. For 1.25 the date is 1900-01-01 and 0.25 gives 21600
            // seconds, 06:00.
            HMStemp = HMStemp * 1e9;
            HMS = HMStemp / 1.1574074e8;
            HMS = HMS * 10000d;
            HMS = Math.Round(HMS);
            Date = Date.AddSeconds(HMS);
            // A format that is just "mm" is read as the month, since .NET treats "mm" as minutes.
            if (format == "mm")
                format = "MM";
            // An am/pm marker in any letter case becomes a literal "PM" or "AM" chosen by the
            // hour; the backslash escapes 'M' so DateTime.ToString writes it as text.
            Match pm = Regex.Match(format, "am/pm", RegexOptions.IgnoreCase);
            if (pm.Value != "")
            {
                if (Date.Hour >= 12)
                    format = format.Replace(pm.Value, "P\\M");
                else
                    format = format.Replace(pm.Value, "A\\M");
            }
            // The am/pm text is replaced before this scan so its 'm' is not taken for minutes. An
            // 'm' run counts as a month and becomes 'M' in two cases: it sits at the start with
            // 'y' or 'd' one separator later or nothing after it, or it has 'y' or 'd' two
            // positions back. So "m/d/yy" turns into "M/d/yy", "mmmm" into "MMMM" and "d/m/yyyy"
            // into "d/M/yyyy". Replacing with the same number of characters keeps the match
            // indexes valid.
            MatchCollection M = Regex.Matches(format, "m+");
            for (int i = 0; i < M.Count; i++)
            {
                matchIndex = M[i].Index;
                if (matchIndex == 0)
                {
                    if (M[i].Length + 1 >= format.Length || format[M[i].Length + 1] == 'y' | format[M[i].Length + 1] == 'd')
                    {
                        format = format.Remove(matchIndex, M[i].Length);
                        for (int d = 0; d < M[i].Length; d++)
                        {
                            format = format.Insert(matchIndex, "M");
                        }
                    }
                }
                else
                    if (matchIndex > 1)
                    {
                        if (format[matchIndex - 2] == 'y' | format[matchIndex - 2] == 'd')
                        {
                            format = format.Remove(matchIndex, M[i].Length);
                            for (int d = 0; d < M[i].Length; d++)
                            {
                                format = format.Insert(matchIndex, "M");
                            }
                        }
                    }
            }
            // .NET uses 'H' for the 0–23 hour; with an am/pm marker 'h' stays the 1–12 hour. The
            // result uses the current culture for names and separators.
            if (pm.Value == "")
                format = format.Replace("h", "H");
            return Date.ToString(format, CultureInfo.CurrentCulture);
        }
        #endregion

        #region Properties
        internal byte[] RPN
        {
            get
            {
                return _RPN;
            }
            set
            {
                _RPN = value;
            }
        }

        /// <summary>
        /// Locates the cells that supply values to cell, via a formula.
        /// </summary>
        /// <returns>ExcelCells, which consist cells which supply values to our cell.</returns>
        public ExcelCell[] GetTracePrecedents()
        {
            // Precedents are looked up by row and column in their own worksheet.
            ExcelCell[] cell = new ExcelCell[UsingCells.Count];
            // Entries follow the order of UsingCells; a cell without precedents returns an empty
            // array.
            for (int i = 0; i < cell.Length; i++)
            {
                cell[i] = UsingCells[i].ParentWsheet._Rows[UsingCells[i]._CellIndex.RowIndex].Cells[UsingCells[i]._CellIndex.ColumnIndex];
            }
            return cell;
        }
        #region newDisplacement
        internal void FindConnection()
        {
            // Precedents named by the tokens are appended unless already present; then this cell
            // is added to each precedent's dependents, looked up at its address through the
            // workbook so the sheet's own cell object gets the link. Entries are only added here,
            // never removed.
            ArrayList list = new ArrayList(FormulaParser.FindUsedCells(RPN, this, ParentWsheet));
            foreach (BasicExcelCell elem in list)
            {
                if (!IsUsingCell(elem))
                    UsingCells.Add(elem);
            }
            foreach (BasicExcelCell cell in UsingCells)
            {
                int row = cell.CellIndex.RowIndex;
                int column = cell.CellIndex.ColumnIndex;
                int wsheet = cell.CellIndex.WsheetIndex;
                if (!ParentWsheet.ParentWbook._Worksheets[wsheet].Rows[row][column].IsUsedInCell(this))
                    ParentWsheet.ParentWbook._Worksheets[wsheet].Rows[row][column].UsedInCells.Add(this);
            }
        }

        internal void ReCountFormula()
        {
            // Links are refreshed before evaluation; the result replaces _Value while the type is
            // left as it is.
            FindConnection();
            _Value = FormulaParser.Calculate(RPN, ParentWsheet);
        }

        private bool IsReversibleReferens()
        {
            // Detects only a direct mutual reference, a cell that is both precedent and dependent,
            // such as A1 reading B1 while B1 reads A1; longer cycles are not seen here.
            foreach (BasicExcelCell usingCell in this.UsingCells)
            {
                foreach (BasicExcelCell usedCell in this.UsedInCells)
                {
                    if (usingCell == usedCell)
                        return true;
                }
            }
            return false;
        }

        private bool IsUsedInCell(BasicExcelCell Cell)
        {
            for (int i = 0; i < UsedInCells.Count; i++)
            {
                // Compares object identity; the class defines no equality operator.
                if (Cell == (BasicExcelCell)UsedInCells[i])
                    return true;
            }
            return false;
        }
        private bool IsUsingCell(BasicExcelCell Cell)
        {
            for (int i = 0; i < UsingCells.Count; i++)
            {
                if (Cell == UsingCells[i])
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Sets the cell from user text and infers the type: a leading '=' starts a formula,
        /// otherwise number, boolean and plain text are tried in that order. Under the "@" format
        /// the text is stored as it is.
        /// </summary>
        internal void ParseValue(string value)
        {
            if (_CellStyle._StringFormat != "@")
            {
                if (value.Length > 0)
                {
                    if (value[0] == '=')
                    {
                        this._CellType = TypeOfCells.Formula;
                        // The formula is tokenized without its '='. The type and links are set
                        // before the cycle check, so they stay in place when it throws.
                        RPN = FormulaParser.StringToRPN(value.Substring(1), ParentWsheet);
                        FindConnection();
                        if (this.IsReversibleReferens())
                            throw new Exception("Exception. Reversible reference.");
                        // Calls FindConnection again; duplicates are skipped, so the links don't
                        // double.
                        ReCountFormula();
                    }
                    else
                    {
                        _RichString.Clear();
                        if (_CellType == TypeOfCells.Hyperlink)
                        {
                            // A hyperlink cell shows the text as its description.
                            Hyperlink.Description = value;
                        }
                        if (Functions.IsDouble(value) | Functions.IsNumber(value))
                        {
                            this._CellType = TypeOfCells.Number;
                            this._Value = Convert.ToDouble(value);
                        }

                        else if (Functions.IsBool(value.ToString()))
                        {
                            this._CellType = TypeOfCells.Boolean;
                            // Stores whether FunctionsList[34] recognises the upper-cased text as
                            // one of its names.
                            this._Value = Functions.FunctionsList[34].HasName(value.ToUpper());
                        }

                        else
                        {
                            this._CellType = TypeOfCells.LabelSST;
                            this._Value = value;
                        }
                        // Dependents are recalculated with the new value first; then this cell
                        // drops its own precedents, since a plain value reads no other cells.
                        if (UsedInCells.Count > 0)
                        {
                            foreach (BasicExcelCell cell in UsedInCells)
                            {
                                int rowind = cell.CellIndex.RowIndex;
                                int colind = cell.CellIndex.ColumnIndex;
                                int Wsheetind = cell.CellIndex.WsheetIndex;

                                ParentWsheet.ParentWbook._Worksheets[Wsheetind].Rows[rowind][colind].ReCountFormula();
                            }
                        }
                        if (UsingCells.Count > 0)
                        {
                            foreach (BasicExcelCell cell in UsingCells)
                            {
                                int rowind = cell.CellIndex.RowIndex;
                                int colind = cell.CellIndex.ColumnIndex;
                                int Wsheetind = cell.CellIndex.WsheetIndex;
                                // Removes this cell from each precedent's dependents so later
                                // edits there don't recalculate it.
                                ParentWsheet.ParentWbook._Worksheets[Wsheetind].Rows[rowind][colind].UsedInCells.Remove(this);
                            }
                            this.UsingCells.Clear();
                        }
                    }
                }
                else
                {
                    // An empty string blanks the cell and clears a hyperlink's target; _Value
                    // itself is not changed.
                    if (_CellType == TypeOfCells.Hyperlink)
                    {
                        Hyperlink.Link = "";
                    }
                    this._CellType = TypeOfCells.Blank;
                }
            }
            else
            {
                // Under "@" even text starting with '=' is stored as text, and nothing is
                // recalculated.
                this._Value = value;
                this._CellType = TypeOfCells.LabelSST;
            }
        }

        /// <summary>
        /// Get Index of Cell.
        /// </summary>
        internal ExcelCellAddress CellIndex
        {
            get { return _CellIndex; }
            set { _CellIndex = value; }
        }
        
        internal TypeOfCells CellType
        {
            get { return _CellType; }
            set { _CellType = value; }
        }

        public string FormulaString
        {
            get
            {
                // A merged cell other than the top-left one shows the top-left cell's formula.
                if (this.IsMerged & !this.IsTopLeftCell)
                    return this.ParentWsheet.Cells[MergedCells.FirstRow, MergedCells.FirstColumn].FormulaString;
                // A formula's text is made from its tokens, so it follows inserted and removed
                // rows and columns.
                if (IsFormula && _RPN != null)
                    return "=" + FormulaParser.RPNToString(_RPN, ParentWsheet.ParentWbook);
                // Shared formula definitions and cells given a string through the Value setter
                // return the stored text; it is null when nothing was stored.
                return _FormulaString;
            }
        }

        public ExcelCellHyperlink Hyperlink
        {
            get { return _Hyperlink; }
            set { _Hyperlink = value; }
        }
        /// <summary>
        /// Gets a value indicating if the Cell contain no value.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Only the Blank type counts, whatever _Value holds.
                return (_CellType == TypeOfCells.Blank);
            }
        }
        internal bool IsFormula
        {
            get
            {
                if (_CellType == TypeOfCells.Formula)
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// Gets a value that indicates whether the Cell is mergered or not.
        /// </summary>
        public bool IsMerged
        {
            get
            {
                return MergedCells.IsMergered;
            }
            set
            {
                // Only unmerging has an effect: the flag is cleared on every cell of the range.
                // Setting true changes nothing.
                if (IsMerged && !value)
                {
                    int Top = MergedCells.FirstRow;
                    int Bottom = MergedCells.LastRow;
                    int first = MergedCells.FirstColumn;
                    int last = MergedCells.LastColumn;
                    for (int j = Top; j <= Bottom; j++)
                    {
                        for (int i = first; i <= last; i++)
                        {
                            ParentWsheet.Rows[j][i].MergedCells.IsMergered = false;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Get flag of Top_Left BasicExcelCell
        /// true - if cells of top-left.
        /// </summary>
        internal bool IsTopLeftCell
        {
            get
            {
                // True only for a merged cell whose own row and column equal the range's first row
                // and column.
                if (this.IsMerged && this.MergedCells.FirstRow == this._CellIndex.RowIndex && this.MergedCells.FirstColumn == this._CellIndex.ColumnIndex)
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// Rename Value property.
        /// </summary>
        public RichTextString RichString
        {
            get
            {
                return _RichString;
            }
            set
            {
                // Setting rich text makes the cell plain text as well: _Value becomes its string
                // form and the type LabelSST.
                _RichString = value;
                _Value = _RichString.ToString();
                _CellType = TypeOfCells.LabelSST;
            }
        }


        internal BasicExcelCellStyle Style
        {
            get { return _CellStyle; }
            set { _CellStyle = value; }
        }

        /// <summary>
        /// Get or set the value within the cell using the respective Type.
        /// </summary>
        public object Value
        {
            get
            {
                // Each read selects the format section again; for a date format a stored double
                // serial is returned as a DateTime.
                if (BasicExcelCell.GetFormatType(GetCorrectFormat()) == TypeOfCellDataFormat.DataTime)
                {
                    try { 
                    // Negative serials are returned unchanged. The casts unbox only a double, so a
                    // string or bool value throws and the catch returns the raw value.
                    if((double)this._Value < 0)
                        return this._Value;
                    double HMS;
                    long MDY = (long)(double)this._Value;
                    // Same conversion as DateToString: 2.5 gives 1900-01-02 12:00, because 0.5 ×
                    // 1e9 / 1.1574074e8 × 1e4 rounds to 43200 seconds.
                    double HMStemp = (double)this._Value % 1;
                    DateTime Date = new DateTime(1899, 12, 31, 0, 0, 0);
                    if ((double)this._Value <= 59)
                        Date = Date.AddDays(MDY);
                    else
                        Date = Date.AddDays(MDY - 1);
                    HMStemp = HMStemp * 1e9;
                    HMS = HMStemp / 1.1574074e8;
                    HMS = HMS * 10000d;
                    HMS = Math.Round(HMS);
                    Date = Date.AddSeconds(HMS);
                    return Date;
                    }
                    catch (Exception) { return this._Value; }
                }
                else
                    return this._Value;
            }

            set
            {
                // Null takes this branch even under "@", so it always blanks the cell.
                if (this._CellStyle._StringFormat != "@" || value == null)
                {
                    // Only these numeric types become numbers; others such as uint fall through to
                    // the last branch and blank the cell.
                    if (value is float || value is double || value is decimal || value is byte || value is short || value is int || value is long)
                    {
                        this._Value = Convert.ToDouble(value, new CultureInfo("en-US"));
                        this._CellType = TypeOfCells.Number;
                    }
                    else
                    {
                        if (value is bool)
                        {
                            this._Value = Convert.ToBoolean(value, new CultureInfo("en-US"));
                            this._CellType = TypeOfCells.Boolean;
                        }
                        else
                        {
                            if (value is DateTime)
                            {
                                // Whole days since 1899-12-31 come from integer division by the
                                // ticks per day, and the rest becomes about seconds / 86400
                                // rounded to 8 places. 1900-03-01 is 60 days on and is stored as
                                // 61, matching the getter's shift.
                                TimeSpan Dif = (DateTime)value - new DateTime(1899, 12, 31, 0, 0, 0);
                                double Dates = Dif.Ticks / 864000000000;
                                // For 12:00 the remainder is 43200 seconds, giving 0.4999999968,
                                // which rounds to 0.5.
                                double Hours = Math.Round(((Dif.Ticks - Dates * 864000000000) / 1e7) * 1.1574074e8 * 1e-13, 8);
                                if (Dates >= 60)
                                    Dates = Dates + 1;
                                this._Value = Convert.ToDouble(Dates + Hours, new CultureInfo("en-US"));
                                // The style switches to the date-time format so the getter returns
                                // the value as a DateTime again.
                                this._CellStyle._StringFormat = DefinedFormats.Date_Time;
                                this._CellType = TypeOfCells.Number;
                            }
                            else
                            {
                                if (value is string)
                                {
                                    // Every string is kept in _FormulaString, whether it is a
                                    // formula or not.
                                    this._FormulaString = value as string;
                                    
                                    if (_FormulaString.Length > 0)
                                    {
                                        if (_FormulaString[0] == '=')
                                        {
                                            // Unlike ParseValue, the type becomes Formula only
                                            // after evaluation succeeds; a cycle throws with the
                                            // tokens and links in place and the type as before.
                                            this.RPN = FormulaParser.StringToRPN(_FormulaString.Substring(1), ParentWsheet);
                                            FindConnection();
                                            if (this.IsReversibleReferens())
                                                throw new Exception("Exception. Reversible reference.");
                                            ReCountFormula();
                                            this._CellType = TypeOfCells.Formula;
                                        }
                                        else
                                        {
                                            this._Value = _FormulaString;
                                            _RichString.Clear();
                                            // For a hyperlink the text becomes its description and
                                            // links to other cells are left alone; the type still
                                            // becomes LabelSST below.
                                            if (_CellType == TypeOfCells.Hyperlink)
                                                Hyperlink.Description = _Value.ToString();
                                            else
                                            {
                                                // As in ParseValue, dependents are recalculated with
                                                // the new text and then this cell's precedents are
                                                // dropped.
                                                if (UsedInCells.Count > 0)
                                                {
                                                    foreach (BasicExcelCell cell in UsedInCells)
                                                    {
                                                        int rowind = cell.CellIndex.RowIndex;
                                                        int colind = cell.CellIndex.ColumnIndex;
                                                        int Wsheetind = cell.CellIndex.WsheetIndex;

                                                        ParentWsheet.ParentWbook._Worksheets[Wsheetind].Rows[rowind][colind].ReCountFormula();
                                                    }
                                                }
                                                if (UsingCells.Count > 0)
                                                {
                                                    foreach (BasicExcelCell cell in UsingCells)
                                                    {
                                                        int rowind = cell.CellIndex.RowIndex;
                                                        int colind = cell.CellIndex.ColumnIndex;
                                                        int Wsheetind = cell.CellIndex.WsheetIndex;
                                                        ParentWsheet.ParentWbook._Worksheets[Wsheetind].Rows[rowind][colind].UsedInCells.Remove(this);
                                                    }
                                                    this.UsingCells.Clear();
                                                }
                                            }
                                            this._CellType = TypeOfCells.LabelSST;
                                        }
                                    }
                                    else
                                    {
                                        // Empty text blanks the cell, with string.Empty as its
                                        // value.
                                        if (_CellType == TypeOfCells.Hyperlink)
                                        {
                                            Hyperlink.Link = string.Empty;
                                        }
                                        this._Value = string.Empty;
                                        this._CellType = TypeOfCells.Blank;
                                    }
                                }
                                else
                                {
                                    // Any other object, including null, blanks the cell the same
                                    // way.
                                    if (_CellType == TypeOfCells.Hyperlink)
                                    {
                                        Hyperlink.Link = string.Empty;
                                    }
                                    this._Value = string.Empty;
                                    this._CellType = TypeOfCells.Blank;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Under "@" any value other than null is stored as its text.
                    this._Value = value.ToString();
                    this._CellType = TypeOfCells.LabelSST;
                }
                // Dependents that are still formulas are recalculated for a number, boolean or
                // date as for text.
                if (value is ValueType)
                    foreach (BasicExcelCell cell in UsedInCells)
                        if (cell.IsFormula)
                            cell.ReCountFormula();
            }
        }

        /// <summary>
        /// Writes the cell as BIFF records chosen by CellType; each record's type and length go
        /// through NotCryptedWrite and its body through Write. Str and unlisted types write
        /// nothing.
        /// </summary>
        public void WriteTo(WorkbookWriter writer)
        {
            //Culture Informational
            System.Globalization.CultureInfo CI = new System.Globalization.CultureInfo("en-US", false);

            switch (this.CellType)
            {
                case TypeOfCells.Hyperlink:
                    int length = 0;
                    #region WriteHyperlink
                    // A hyperlink cell first writes a LabelSST record pointing at IndSst, then the
                    // Hlink record.
                    writer.NotCryptedWrite((short)BIFFTYPE.LabelSST);
                    // 10 bytes: row and column as shorts, the XF index and the 4-byte IndSst.
                    writer.NotCryptedWrite((short)10);
                    writer.Write((short)this.CellIndex.RowIndex);
                    writer.Write((short)this.CellIndex.ColumnIndex);
                    writer.Write((_CellStyle.IndXF));
                    writer.Write(IndSst);
                    writer.NotCryptedWrite((short)BIFFTYPE.Hlink);
                    if (Hyperlink.Description != null)
                    {
                        length = Hyperlink.Description.Length * 2 + 6;
                    }
                    else
                    {
                        length = 0;
                    }
                    // Each string adds two bytes per character plus 6.
                    length += Hyperlink.Link.Length * 2 + 6;
                    if (Hyperlink.TypeOfLink == TypeOfHyperlink.BOOKMARK)
                    {
                        // 32 = rows and columns (8), CLSID (16), stream version (4) and flags (4).
                        writer.NotCryptedWrite((short)(length + 32));
                        writer.Write((short)this.CellIndex.RowIndex);
                        writer.Write((short)this.CellIndex.RowIndex);
                        writer.Write((short)this.CellIndex.ColumnIndex);
                        writer.Write((short)this.CellIndex.ColumnIndex);
                        writer.Write(Hyperlink.HyperlinkClsid);
                        writer.Write(2);
                        writer.Write(28);
                        if (Hyperlink.Description != null)
                        {
                            writer.Write(StringFactory.GetUnicodeBytes(Hyperlink.Description, TypeOfInputString.Description));
                        }
                        writer.Write(StringFactory.GetUnicodeBytes(Hyperlink.Link, TypeOfInputString.Description));
                    }
                    else
                    {
                        // 72 covers the range, CLSID, version and flags as in the bookmark case,
                        // plus a 16-byte moniker GUID and the 24-byte trailer.
                        writer.NotCryptedWrite((short)(length + 72));
                        writer.Write((short)this.CellIndex.RowIndex);
                        writer.Write((short)this.CellIndex.RowIndex);
                        writer.Write((short)this.CellIndex.ColumnIndex);
                        writer.Write((short)this.CellIndex.ColumnIndex);
                        

                        
                        writer.Write(Hyperlink.HyperlinkClsid);

                        writer.Write(2);

                        if (Hyperlink.Description != null)
                        {
                            writer.Write(23 | 2);
                            writer.Write(StringFactory.GetUnicodeBytes(Hyperlink.Description, TypeOfInputString.Description));
                        }
                        else
                        {
                            writer.Write(3);
                        }
                        writer.Write(Hyperlink.MonikerGuid);
                        writer.Write(StringFactory.GetUnicodeBytes(Hyperlink.Link, TypeOfInputString.Link));
                        byte[] link1 = {0x79,0x58,0x81,0xF4,0x3B,0x1D,0x7F,0x48,0xAF,0x2C,0x82,0x5D,0xC4,0x85,0x27,0x63,
                0x00,0x00,0x00,0x00,0xA5,0xAB,0x00,0x00};
                        writer.Write(link1);
                    }
                    //Writing Tooltip
                    if (this.Hyperlink.Tooltip != null)
                    {
                        //Hyperlink ToolTip
                        writer.NotCryptedWrite((short)BIFFTYPE.ToolTip);
                        // The 12 fixed bytes include the repeated record type and the four range
                        // shorts; each tooltip character adds 2.
                        length = 12 + (this.Hyperlink.Tooltip.Length) * 2;
                        writer.NotCryptedWrite((short)length);

                        writer.Write((short)BIFFTYPE.ToolTip);
                        writer.Write((short)this.CellIndex.RowIndex);
                        writer.Write((short)this.CellIndex.RowIndex);
                        writer.Write((short)this.CellIndex.ColumnIndex);
                        writer.Write((short)this.CellIndex.ColumnIndex);
                        writer.Write(StringFactory.GetUnicodeBytes(Hyperlink.Tooltip, TypeOfInputString.NullTerminated));
                    }
                    #endregion
                    break;
                case TypeOfCells.Number:
                case TypeOfCells.RK:
                    #region WriteNumber
                    // RK cells are written as plain Number records too: 14 bytes of row, column,
                    // XF index and an 8-byte double.
                    writer.NotCryptedWrite((short)BIFFTYPE.Number);
                    writer.NotCryptedWrite((short)(6 + 8));
                    writer.Write((short)this.CellIndex.RowIndex);
                    writer.Write((short)this.CellIndex.ColumnIndex);
                    writer.Write(_CellStyle.IndXF);
                    writer.Write(Convert.ToDouble(_Value, CI));
                    #endregion
                    break;
                case TypeOfCells.LabelSST:
                    #region WriteLabelSST
                    writer.NotCryptedWrite((short)BIFFTYPE.LabelSST);
                    writer.NotCryptedWrite((short)10);
                    writer.Write((short)this.CellIndex.RowIndex);
                    writer.Write((short)this.CellIndex.ColumnIndex);
                    writer.Write(_CellStyle.IndXF);
                    // IndSst must already hold the cell's shared string index.
                    writer.Write(Convert.ToInt32(this.IndSst, CI));
                    #endregion
                    break;
                case TypeOfCells.Formula:
                    #region WriteFormula
                    writer.NotCryptedWrite((short)BIFFTYPE.Formula);
                    // The cleaned tokens replace _RPN before their length is used in the record
                    // size.
                    _RPN = FormulaParser.RemoveNegativeIndex(this._RPN);
                    // 22 fixed bytes plus the tokens: row, column and XF index, an 8-byte result,
                    // a zero short, a zero int and the token length.
                    writer.NotCryptedWrite((short)(22 + RPN.Length));
                    //Writing Start
                    writer.Write((short)this.CellIndex.RowIndex);
                    writer.Write((short)this.CellIndex.ColumnIndex);
                    writer.Write(_CellStyle.IndXF);
                    // The cached result is classified from the Value property's text: boolean
                    // first, then error, then number; anything else is a string result.
                    if (Functions.IsBool(this.Value.ToString()))
                    {
                        writer.Write(Functions.ValidValueOfFormula(this.Value.ToString()));
                        writer.Write((short)0);
                        writer.Write((int)0);
                        writer.Write((short)RPN.Length);
                        writer.Write(RPN);
                    }
                    else
                    //if Boolean then Written as Boolean
                    {
                        if (Functions.IsErorr(this.Value.ToString()))
                        {
                            writer.Write(Functions.ValidValueOfFormula(this.Value.ToString()));
                            writer.Write((short)0);
                            writer.Write((int)0);
                            writer.Write((short)RPN.Length);
                            writer.Write(RPN);

                        }
                        else
                        //if Erorr then Written as Boolean Erorr
                        {
                            if (Functions.IsDouble(this.Value))
                            {
                                writer.Write(Convert.ToDouble(this.Value, CI));
                                writer.Write((short)0);
                                writer.Write((int)0);
                                writer.Write((short)RPN.Length);
                                writer.Write(RPN);
                            }
                            else
                            //if Double then Written as Double
                            {
                                writer.Write(Functions.ValidValueOfFormula(this.Value.ToString()));
                                writer.Write((short)0);
                                writer.Write((int)0);
                                writer.Write((short)RPN.Length);
                                writer.Write(RPN);
                                // A string result is followed by a String record carrying the
                                // text.
                                writer.NotCryptedWrite((short)BIFFTYPE.String);
                                byte[] bytes = StringFactory.GetUnicodeBytes(this.Value.ToString(), TypeOfInputString.FormulaOrSST);
                                writer.NotCryptedWrite((short)bytes.Length);
                                writer.Write(bytes);
                                break;
                            }
                        }
                    }
                    #endregion
                    break;
                case TypeOfCells.Blank:
                    #region WriteBlankTypeOfCell
                    writer.NotCryptedWrite((short)BIFFTYPE.Blank);
                    // 6 bytes: row, column and XF index.
                    writer.NotCryptedWrite((short)6);
                    writer.Write((short)this.CellIndex.RowIndex);
                    writer.Write((short)this.CellIndex.ColumnIndex);
                    writer.Write(this._CellStyle.IndXF);
                    #endregion
                    break;
                case TypeOfCells.Boolean:
                case TypeOfCells.BoolErr:
                    #region WriteBoolTypeOfCell
                    writer.NotCryptedWrite((short)BIFFTYPE.Boolerr);
                    writer.NotCryptedWrite((short)8);
                    writer.Write((short)this.CellIndex.RowIndex);
                    writer.Write((short)this.CellIndex.ColumnIndex);
                    writer.Write(this._CellStyle.IndXF);
                    bool ExpBool;
                    // Values that parse as "True" or "False" are written as booleans with flag 0;
                    // anything else is looked up as an error code and written with flag 1.
                    if (Boolean.TryParse(_Value.ToString(), out ExpBool))
                    {
                        if (ExpBool.ToString() == Boolean.TrueString)
                            writer.Write((byte)1);
                        else
                            writer.Write((byte)0);
                        writer.Write((byte)(0));       //The Boolean cells are always "Normal Type of Cells"
                    }
                    else
                    {
                        writer.Write(ErrorType.GetIdOfError(_Value.ToString()));
                        writer.Write((byte)(1));       //The Error cells are always "Error Type of Cells"
                    }
                    #endregion
                    break;
                // Str cells write no record.
                case TypeOfCells.Str:
                    break;
                default:
                    break;
            }
        }

        #endregion
        #endregion

        #region Create Tag Cell
        internal string CreateTagCell()
        {

            StringBuilder Tag = new StringBuilder();
            // A Boolean type is changed to BoolErr on the cell itself, so GetCellType and the
            // value branch below treat both kinds alike.
            if (this._CellType == TypeOfCells.Boolean)
                this._CellType = TypeOfCells.BoolErr;
            // Both indexes are shifted by 1 for the reference, so row index 0 is written as row
            // "1".
            Tag.Append("<c r=\"" + ExcelColumn.ColumnIndexToName(this._CellIndex.ColumnIndex + 1) + (this._CellIndex.RowIndex + 1) + "\" ");
            Tag.Append("s=\"" + this._CellStyle.IndXF.ToString() + "\" " + this.GetCellType());
            if (this._CellType != TypeOfCells.Blank)
            {
                Tag.Append(">");
                if (this._CellType == TypeOfCells.Formula)
                {
                    string formula = "";
                    try
                    {
                        // The formula text is rebuilt from the tokens; if that fails the formula
                        // becomes NA() and the cached value #N/A.
                        formula = FormulaParser.RPNToString(_RPN, ParentWsheet.ParentWbook);
                    }
                    catch
                    {
                        formula = "NA()";
                        _Value = "#N/A";
                    }
                    // ';' argument separators become ','.
                    formula = formula.Replace(';', ',');
                    Tag.Append("<f>" + this.XmlValidateString(formula) + "</f>");
                    // The cached result: numbers in en-US form, booleans as 1 or 0, anything else
                    // as escaped text.
                    if (Functions.IsDouble(this._Value))
                    {
                        Tag.Append("<v>" + Convert.ToDouble(this._Value, new CultureInfo("en-US", false)).ToString(new CultureInfo("en-US", false)) + "</v>");
                    }
                    else
                        if (Functions.IsBool(this._Value.ToString()))
                        {
                            if (Functions.FunctionsList[34].HasName(Value.ToString().ToUpper()))
                                Tag.Append("<v>1</v>");
                            else
                                Tag.Append("<v>0</v>");
                        }
                        else
                        {
                            Tag.Append("<v>" + this.XmlValidateString(this._Value.ToString()) + "</v>");
                        }
                }
                // A formula cell matches none of these branches, so only its own 'v' is written.
                if (this._CellType == TypeOfCells.LabelSST || this._CellType == TypeOfCells.Hyperlink)
                    Tag.Append("<v>" + this.IndSst.ToString() + "</v>");
                else
                    if (this._CellType == TypeOfCells.RK || this._CellType == TypeOfCells.Number)
                    {
                        // Infinity and NaN cannot be written as numbers, so they become #NUM!,
                        // matching the t="e" from GetCellType.
                        if (double.IsInfinity(Convert.ToDouble(this._Value, new CultureInfo("en-US", false))) || double.IsNaN(Convert.ToDouble(this._Value, new CultureInfo("en-US", false))))
                            Tag.Append("<v>#NUM!</v>");
                        else    
                            Tag.Append("<v>" + Convert.ToDouble(this._Value, new CultureInfo("en-US", false)).ToString(new CultureInfo("en-US", false)) + "</v>");
                    }
                    else if (this._CellType == TypeOfCells.BoolErr)
                    {
                        if (this.Value.ToString().ToUpper() == "TRUE")
                            Tag.Append("<v>1</v>");
                        else if (Functions.IsErorr(_Value))
                            Tag.Append("<v>" + _Value + "</v>");
                        else
                            Tag.Append("<v>0</v>");
                    }
                Tag.Append("</c>");
            }
            else
                Tag.Append(" />");
            return Tag.ToString();
        }
        /// <summary>
        /// Returns the 't' attribute text with a trailing space, or an empty string for numbers;
        /// its checks mirror the value branches in CreateTagCell so type and value agree.
        /// </summary>
        private string GetCellType()
        {
            string CellType = "";
            switch (this._CellType)
            {
                case TypeOfCells.LabelSST:
                case TypeOfCells.Hyperlink:
                    CellType = "t=\"s\" ";
                    break;
                case TypeOfCells.BoolErr:
                    if (Functions.IsErorr(_Value))
                        CellType = "t=\"e\" ";
                    else
                        CellType = "t=\"b\" ";
                    break;
                case TypeOfCells.Number:
                case TypeOfCells.RK:
                    if (double.IsInfinity(Convert.ToDouble(this._Value, new CultureInfo("en-US", false))) || double.IsNaN(Convert.ToDouble(this._Value, new CultureInfo("en-US", false))))
                        CellType = "t=\"e\" ";
                    else
                        CellType = string.Empty;
                    break;
                // Formula results are checked as number, then boolean, then error; anything else
                // is a string.
                case TypeOfCells.Formula:
                    if (Functions.IsDouble(_Value))
                        CellType = string.Empty;
                    else
                        if (Functions.IsBool(_Value.ToString()))
                            CellType = "t=\"b\" ";
                        else
                            if (Functions.IsErorr(_Value))
                                CellType = "t=\"e\" ";
                            else
                                CellType = "t=\"str\" ";

                    break;
                default:
                    CellType = string.Empty;
                    break;
            }
            return CellType;
        }
        /// <summary>
        /// Escapes &amp;, ", &lt; and &gt;; an apostrophe is left as it is.
        /// </summary>
        private string XmlValidateString(string inputString)
        {
            // '&' is replaced first so the '&' of the entities added afterwards is not escaped
            // again.
            string outputString = inputString.Replace("&", "&amp;");
            outputString = outputString.Replace("\"", "&quot;");
            outputString = outputString.Replace("<", "&lt;");
            outputString = outputString.Replace(">", "&gt;");
            return outputString;
        }
        #endregion
    }
}
