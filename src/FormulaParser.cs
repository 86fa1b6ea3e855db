using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Docs.Excel
{
    /// <summary>
    /// Turns formula text into BIFF8 formula tokens (RPN) and back, calculates the tokens on the
    /// workbook's cells, and moves their references. The same bytes go into and come out of the
    /// FORMULA and SHRFMLA records.
    /// </summary>
    internal class FormulaParser
    {
        private static readonly CultureInfo EnUS = new CultureInfo("en-US", false);
        // Operator text by token id, from ptgAdd (0x03) to ptgRange (0x11).
        private static readonly string[] Operators = { "", "", "", "+", "-", "*", "/", "^", "&", "<", "<=", "=", ">=", ">", "<>", " ", ",", ":" };
        // Binary operators from the lowest to the highest precedence. Longer operators come first
        // so that "<=" is not read as "<".
        private static readonly string[][] Levels = { new string[] { "<=", ">=", "<>", "=", "<", ">" }, new string[] { "&" }, new string[] { "+", "-" }, new string[] { "*", "/" }, new string[] { "^" } };
        private static readonly string[] Errors = { "#NULL!", "#DIV/0!", "#VALUE!", "#REF!", "#NAME?", "#NUM!", "#N/A" };

        private string Text;
        private int Pos;
        private ExcelWorksheet Wsheet;
        private List<byte> Rpn = new List<byte>();

        #region Text to RPN

        /// <summary>
        /// Parses formula text (without the leading '=') into tokens. An unknown function throws
        /// IdOfFunctionException, a bad reference or worksheet AddressOfCellException, and other
        /// syntax errors FormulaException.
        /// </summary>
        internal static byte[] StringToRPN(string Formula, ExcelWorksheet Wsheet)
        {
            FormulaParser parser = new FormulaParser();
            parser.Text = Formula;
            parser.Wsheet = Wsheet;
            parser.Binary(0);
            if (parser.Peek() != '\0')
                throw new FormulaException("Unexpected '" + parser.Peek() + "' in formula " + Formula + ".");
            return parser.Rpn.ToArray();
        }

        private char Peek()
        {
            while (Pos < Text.Length && Text[Pos] == ' ')
                Pos++;
            return Pos < Text.Length ? Text[Pos] : '\0';
        }

        private bool Take(string s)
        {
            Peek();
            if (!Text.Substring(Pos).StartsWith(s, StringComparison.Ordinal))
                return false;
            Pos += s.Length;
            return true;
        }

        private void Add16(int value)
        {
            Rpn.Add((byte)value);
            Rpn.Add((byte)(value >> 8));
        }

        private void Binary(int level)
        {
            if (level == Levels.Length)
            {
                Unary();
                return;
            }
            Binary(level + 1);
            string op;
            while ((op = Array.Find(Levels[level], Take)) != null)
            {
                Binary(level + 1);
                Rpn.Add((byte)Array.IndexOf(Operators, op));
            }
        }

        private void Unary()
        {
            if (Take("-"))
            {
                Unary();
                Rpn.Add(0x13);
            }
            else if (Take("+"))
            {
                Unary();
                Rpn.Add(0x12);
            }
            else
                Primary();
            while (Take("%"))
                Rpn.Add(0x14);
        }

        private void Primary()
        {
            char c = Peek();
            string rest = Text.Substring(Pos);
            Match m;
            string error = Array.Find(Errors, rest.StartsWith);
            if (Take("("))
            {
                Binary(0);
                if (!Take(")"))
                    throw new FormulaException("')' expected in formula " + Text + ".");
                Rpn.Add(0x15);
            }
            else if (c == '"')
            {
                m = Regex.Match(rest, "^\"((?:[^\"]|\"\")*)\"");
                string s = m.Groups[1].Value.Replace("\"\"", "\"");
                if (!m.Success || s.Length > 255)
                    throw new FormulaException("Incorrect string in formula " + Text + ".");
                Pos += m.Length;
                Rpn.Add(0x17);
                Rpn.Add((byte)s.Length);
                Rpn.Add(1);
                Rpn.AddRange(Encoding.Unicode.GetBytes(s));
            }
            else if ((m = Regex.Match(rest, @"^(\d+\.?\d*|\.\d+)([eE][+-]?\d+)?")).Success)
            {
                Pos += m.Length;
                double d = double.Parse(m.Value, EnUS);
                if (d == Math.Floor(d) && d <= 65535)
                {
                    Rpn.Add(0x1E);
                    Add16((int)d);
                }
                else
                {
                    Rpn.Add(0x1F);
                    Rpn.AddRange(BitConverter.GetBytes(d));
                }
            }
            else if (error != null)
            {
                Pos += error.Length;
                Rpn.Add(0x1C);
                Rpn.Add(ErrorType.GetIdOfError(error));
            }
            else
                Name();
        }

        /// <summary>
        /// Reads a function call, TRUE or FALSE, or a reference such as A1, $A$1:B2, Sheet2!A1 or
        /// 'My sheet'!A1:B2.
        /// </summary>
        private void Name()
        {
            string word = Word();
            if (word[0] != '\'' && Peek() == '(')
            {
                Pos++;
                if (!Functions.IsFunction(word))
                    throw new IdOfFunctionException("Function " + word + " is not supported.");
                Function function = Functions.GetFunction(word);
                int argc = 0;
                if (!Take(")"))
                {
                    do
                    {
                        // An empty argument, as in IF(A1,,2), is a missing argument.
                        if (Peek() == ',' || Peek() == ';' || Peek() == ')')
                            Rpn.Add(0x16);
                        else
                            Binary(0);
                        argc++;
                    } while (Take(",") || Take(";"));
                    if (!Take(")"))
                        throw new FormulaException("')' expected in formula " + Text + ".");
                }
                // Functions with a fixed count of arguments use ptgFunc, the others ptgFuncVar
                // with the count.
                if (!function.IsFuncVar && argc == function.NumOfArgMin)
                    Rpn.Add(0x41);
                else
                {
                    Rpn.Add(0x42);
                    Rpn.Add((byte)argc);
                }
                Add16(function.ID);
                return;
            }
            if (word[0] != '\'' && Peek() != '!' && Functions.IsBool(word))
            {
                Rpn.Add(0x1D);
                Rpn.Add((byte)(Functions.FunctionsList[34].HasName(word.ToUpper()) ? 1 : 0));
                return;
            }
            int ixti = -1;
            if (Take("!"))
            {
                ixti = ExternSheetIndex(word[0] == '\'' ? word.Substring(1, word.Length - 2).Replace("''", "'") : word);
                word = Word();
            }
            int[] first = Cell(word);
            int[] last = Take(":") ? Cell(Word()) : null;
            Rpn.Add((byte)((ixti < 0 ? 0x24 : 0x3A) + (last == null ? 0 : 1)));
            if (ixti >= 0)
                Add16(ixti);
            Add16(first[0]);
            if (last != null)
                Add16(last[0]);
            Add16(first[1]);
            if (last != null)
                Add16(last[1]);
        }

        private string Word()
        {
            Peek();
            Match m = Regex.Match(Text.Substring(Pos), @"^('(?:[^']|'')*'|[A-Za-z0-9_.$]+)");
            if (!m.Success)
                throw new NotFoundOperandException("Operand expected at position " + Pos + " in formula " + Text + ".");
            Pos += m.Length;
            return m.Value;
        }

        /// <summary>
        /// Returns the row and the column field of a cell such as $B3. The column field holds the
        /// column in bits 0-13, "column relative" in bit 14 and "row relative" in bit 15.
        /// </summary>
        private int[] Cell(string word)
        {
            Match m = Regex.Match(word, @"^(\$?)([A-Za-z]{1,3})(\$?)([0-9]{1,7})$");
            int row = m.Success ? int.Parse(m.Groups[4].Value) - 1 : -1;
            int col = m.Success ? ExcelColumn.ColumNameToIndex(m.Groups[2].Value) : -1;
            if (row < 0 || row > 65535 || col < 0 || col > 255)
                throw new AddressOfCellException("Incorrect reference " + word + " in formula " + Text + ".");
            return new int[] { row, col | (m.Groups[1].Value == "" ? 0x4000 : 0) | (m.Groups[3].Value == "" ? 0x8000 : 0) };
        }

        /// <summary>
        /// Returns the index of the workbook's EXTERNSHEET entry for the named worksheet, adding
        /// the entry, and the SUPBOOK of the own workbook, when they are missing.
        /// </summary>
        private int ExternSheetIndex(string name)
        {
            ExcelWorkbook wbook = Wsheet.ParentWbook;
            int sheet = wbook.Worksheets.GetIndex(name);
            if (sheet < 0)
                throw new AddressOfCellException("Unknown worksheet " + name + " in formula " + Text + ".");
            short supbook = -1;
            for (short i = 0; i < wbook._3DRefs.CountOfSupBookBlock && supbook < 0; i++)
            {
                if (wbook._3DRefs.GetSupBook(i).OwnWorkbook == 0x401)
                    supbook = i;
            }
            if (supbook < 0)
                supbook = (short)wbook._3DRefs.Add(new Supbook(wbook.Worksheets.Count));
            return wbook._3DRefs.Add(new RefStructures(supbook, (short)sheet, (short)sheet));
        }
        #endregion

        #region Tokens

        /// <summary>
        /// Token id without its class: ptgRefV (0x44) and ptgRefA (0x64) give ptgRef (0x24).
        /// </summary>
        private static int BasePtg(byte ptg)
        {
            return ptg < 0x20 ? ptg : (ptg & 0x1F) | 0x20;
        }

        private static int Get(byte[] rpn, int pos)
        {
            return BitConverter.ToUInt16(rpn, pos);
        }

        private static int TokenLength(byte[] rpn, int i)
        {
            switch (BasePtg(rpn[i]))
            {
                case 0x01: case 0x02: case 0x23: case 0x24: case 0x2A: case 0x2C: return 5;
                case 0x17: return 3 + rpn[i + 1] * (1 + (rpn[i + 2] & 1));
                // ptgAttr; tAttrChoose is followed by its jump table.
                case 0x19: return (rpn[i + 1] & 0x04) != 0 ? 6 + 2 * Get(rpn, i + 2) : 4;
                case 0x1C: case 0x1D: return 2;
                case 0x1E: case 0x21: case 0x29: return 3;
                case 0x1F: case 0x25: case 0x2B: case 0x2D: return 9;
                case 0x20: return 8;
                case 0x22: return 4;
                case 0x26: case 0x27: case 0x28: case 0x39: case 0x3A: case 0x3C: return 7;
                case 0x3B: case 0x3D: return 11;
                default: return 1;
            }
        }

        /// <summary>
        /// Offsets of the first row, last row, first column and last column in a reference token.
        /// </summary>
        private static int[] RefFields(int ptg)
        {
            switch (ptg)
            {
                case 0x24: case 0x2C: return new int[] { 1, 1, 3, 3 };
                case 0x25: case 0x2D: return new int[] { 1, 3, 5, 7 };
                case 0x3A: return new int[] { 3, 3, 5, 5 };
                case 0x3B: return new int[] { 3, 5, 7, 9 };
                default: return null;
            }
        }

        /// <summary>
        /// First row, last row, first column field and last column field of a ptgRef, ptgArea,
        /// ptgRef3d or ptgArea3d token, or null for other tokens.
        /// </summary>
        private static int[] Area(byte[] rpn, int i)
        {
            int[] f = RefFields(BasePtg(rpn[i]));
            if (f == null || BasePtg(rpn[i]) == 0x2C || BasePtg(rpn[i]) == 0x2D)
                return null;
            return new int[] { Get(rpn, i + f[0]), Get(rpn, i + f[1]), Get(rpn, i + f[2]), Get(rpn, i + f[3]) };
        }

        private static ExcelWorksheet Sheet(byte[] rpn, int i, ExcelWorkbook Wbook)
        {
            return Wbook.Worksheets[Wbook._3DRefs.GetExternSheet((short)Get(rpn, i + 1)).IndFirstSheet];
        }

        private static List<BasicExcelCell> Cells(ExcelWorksheet ws, int[] area)
        {
            List<BasicExcelCell> cells = new List<BasicExcelCell>();
            for (int r = area[0]; r <= area[1]; r++)
                for (int c = area[2] & 0x3FFF; c <= (area[3] & 0x3FFF); c++)
                    cells.Add(ws.Rows[r][c]);
            return cells;
        }

        private static Function GetFunction(byte[] rpn, int i, out int argc)
        {
            bool isVar = BasePtg(rpn[i]) == 0x22;
            short id = (short)(Get(rpn, isVar ? i + 2 : i + 1) & 0x7FFF);
            if (!Functions.FunctionsList.ContainsKey(id))
                throw new IdOfFunctionException("Function Id = " + id + " is not supported.");
            argc = isVar ? rpn[i + 1] & 0x7F : Functions.FunctionsList[id].NumOfArgMin;
            return Functions.FunctionsList[id];
        }

        private static string GetString(byte[] rpn, int i)
        {
            if ((rpn[i + 2] & 1) != 0)
                return Encoding.Unicode.GetString(rpn, i + 3, 2 * rpn[i + 1]);
            return Encoding.Latin1.GetString(rpn, i + 3, rpn[i + 1]);
        }

        /// <summary>
        /// Calls move(index, isRow, isRelative) for each row and column of the reference tokens
        /// with the given ids and stores what it returns; the relative flags are kept.
        /// </summary>
        private static void MoveRefs(byte[] rpn, Func<int, bool, bool, int> move, params int[] ptgs)
        {
            for (int i = 0; i < rpn.Length; i += TokenLength(rpn, i))
            {
                if (Array.IndexOf(ptgs, BasePtg(rpn[i])) < 0)
                    continue;
                int[] f = RefFields(BasePtg(rpn[i]));
                for (int k = 0; k < 2 && (k == 0 || f[1] != f[0]); k++)
                {
                    int col = Get(rpn, i + f[2 + k]);
                    int row = move(Get(rpn, i + f[k]), true, (col & 0x8000) != 0);
                    col = (col & 0xC000) | (move(col & 0x3FFF, false, (col & 0x4000) != 0) & 0x3FFF);
                    rpn[i + f[k]] = (byte)row;
                    rpn[i + f[k] + 1] = (byte)(row >> 8);
                    rpn[i + f[2 + k]] = (byte)col;
                    rpn[i + f[2 + k] + 1] = (byte)(col >> 8);
                }
            }
        }

        /// <summary>
        /// Turns ptgRefN and ptgAreaN, whose relative parts are offsets, into ptgRef and ptgArea
        /// for the cell at row and col.
        /// </summary>
        private static byte[] RefNToRef(byte[] rpn, int row, int col)
        {
            MoveRefs(rpn, (v, isRow, rel) => rel ? (isRow ? row + (short)v : col + (sbyte)(byte)v) : v, 0x2C, 0x2D);
            for (int i = 0; i < rpn.Length; i += TokenLength(rpn, i))
            {
                if (BasePtg(rpn[i]) == 0x2C || BasePtg(rpn[i]) == 0x2D)
                    rpn[i] -= 8;
            }
            return rpn;
        }
        #endregion

        #region RPN to text

        /// <summary>
        /// Returns the formula text of the tokens, without the leading '='.
        /// </summary>
        internal static string RPNToString(byte[] RPN, ExcelWorkbook Wbook)
        {
            Stack<string> stack = new Stack<string>();
            for (int i = 0; i < RPN.Length; i += TokenLength(RPN, i))
            {
                int ptg = BasePtg(RPN[i]);
                int[] area = Area(RPN, i);
                string b;
                if (ptg >= 0x03 && ptg <= 0x11)
                {
                    b = stack.Pop();
                    stack.Push(stack.Pop() + Operators[ptg] + b);
                }
                else if (ptg == 0x21 || ptg == 0x22)
                {
                    int argc;
                    Function function = GetFunction(RPN, i, out argc);
                    string[] args = new string[argc];
                    for (int k = argc - 1; k >= 0; k--)
                        args[k] = stack.Pop();
                    stack.Push(function.Name + "(" + string.Join(",", args) + ")");
                }
                else if (area != null)
                {
                    b = "";
                    if (ptg >= 0x3A)
                    {
                        b = Sheet(RPN, i, Wbook).Name;
                        if (!Regex.IsMatch(b, @"^[A-Za-z_][A-Za-z0-9_.]*$"))
                            b = "'" + b.Replace("'", "''") + "'";
                        b += "!";
                    }
                    b += CellText(area[0], area[2]);
                    if (ptg == 0x25 || ptg == 0x3B)
                        b += ":" + CellText(area[1], area[3]);
                    stack.Push(b);
                }
                else
                {
                    switch (ptg)
                    {
                        case 0x12: stack.Push("+" + stack.Pop()); break;
                        case 0x13: stack.Push("-" + stack.Pop()); break;
                        case 0x14: stack.Push(stack.Pop() + "%"); break;
                        case 0x15: stack.Push("(" + stack.Pop() + ")"); break;
                        case 0x16: stack.Push(""); break;
                        case 0x17: stack.Push("\"" + GetString(RPN, i).Replace("\"", "\"\"") + "\""); break;
                        // tAttrSum is SUM with one argument; the other attributes do not show.
                        case 0x19:
                            if ((RPN[i + 1] & 0x10) != 0)
                                stack.Push("SUM(" + stack.Pop() + ")");
                            break;
                        case 0x1C: stack.Push(ErrorType.GetTypeError(RPN[i + 1], 1)); break;
                        case 0x1D: stack.Push(RPN[i + 1] == 1 ? "TRUE" : "FALSE"); break;
                        case 0x1E: stack.Push(Get(RPN, i + 1).ToString(EnUS)); break;
                        case 0x1F: stack.Push(BitConverter.ToDouble(RPN, i + 1).ToString(EnUS)); break;
                        case 0x2A: case 0x2B: case 0x3C: case 0x3D: stack.Push("#REF!"); break;
                        default: throw new FormulaException("Unsupported token 0x" + RPN[i].ToString("X2") + " in formula.");
                    }
                }
            }
            return stack.Pop();
        }

        private static string CellText(int row, int col)
        {
            return ((col & 0x4000) != 0 ? "" : "$") + ExcelColumn.ColumnIndexToName((col & 0x3FFF) + 1) + ((col & 0x8000) != 0 ? "" : "$") + (row + 1);
        }
        #endregion

        #region Calculation

        /// <summary>
        /// Calculates the tokens on the cells of the workbook. A reference pushes the cell's
        /// value, an area the values of its non-empty cells.
        /// </summary>
        internal static object Calculate(byte[] RPN, ExcelWorksheet Wsheet)
        {
            Stack<object> stack = new Stack<object>();
            for (int i = 0; i < RPN.Length; i += TokenLength(RPN, i))
            {
                int ptg = BasePtg(RPN[i]);
                int[] area = Area(RPN, i);
                object b;
                if (ptg >= 0x03 && ptg <= 0x0E)
                {
                    b = stack.Pop();
                    stack.Push(Operate(ptg, stack.Pop(), b));
                }
                else if (ptg == 0x21 || ptg == 0x22)
                {
                    int argc;
                    Function function = GetFunction(RPN, i, out argc);
                    Call(stack, function, argc);
                }
                else if (area != null)
                {
                    List<BasicExcelCell> cells = Cells(ptg >= 0x3A ? Sheet(RPN, i, Wsheet.ParentWbook) : Wsheet, area);
                    List<object> values = new List<object>();
                    foreach (BasicExcelCell cell in cells)
                    {
                        if (cell._Value != null && cell._Value.ToString() != "")
                            values.Add(cell._Value);
                    }
                    if (ptg == 0x24 || ptg == 0x3A)
                        stack.Push(cells[0]._Value);
                    else
                        stack.Push(values.ToArray());
                }
                else
                {
                    switch (ptg)
                    {
                        case 0x12: case 0x15: break;
                        case 0x13: stack.Push(Operate(0x04, 0.0, stack.Pop())); break;
                        case 0x14: stack.Push(Operate(0x06, stack.Pop(), 100.0)); break;
                        case 0x16: stack.Push(null); break;
                        case 0x17: stack.Push(GetString(RPN, i)); break;
                        case 0x19:
                            if ((RPN[i + 1] & 0x10) != 0)
                                Call(stack, Functions.FunctionsList[4], 1);
                            break;
                        case 0x1C: stack.Push(ErrorType.GetTypeError(RPN[i + 1], 1)); break;
                        case 0x1D: stack.Push(RPN[i + 1] == 1); break;
                        case 0x1E: stack.Push((double)Get(RPN, i + 1)); break;
                        case 0x1F: stack.Push(BitConverter.ToDouble(RPN, i + 1)); break;
                        case 0x2A: case 0x2B: case 0x3C: case 0x3D: stack.Push("#REF!"); break;
                        default: throw new FormulaException("Unsupported token 0x" + RPN[i].ToString("X2") + " in formula.");
                    }
                }
            }
            object result = stack.Pop();
            return result is object[] ? "#VALUE!" : result;
        }

        /// <summary>
        /// Pops the arguments and hands them to the function last argument first, as the function
        /// classes read them, with areas spread into their values. SUBTOTAL alone reads its code
        /// first, so its values are turned round.
        /// </summary>
        private static void Call(Stack<object> stack, Function function, int argc)
        {
            List<object> values = new List<object>();
            for (int k = 0; k < argc; k++)
            {
                object value = stack.Pop();
                if (value is object[])
                    values.AddRange((object[])value);
                else
                    values.Add(value);
            }
            if (function.ID == 344)
                values.Reverse();
            stack.Push(Functions.Calculate(function.ID, values.ToArray()));
        }

        private static object Operate(int ptg, object a, object b)
        {
            if (Functions.IsErorr(a))
                return a;
            if (Functions.IsErorr(b))
                return b;
            if (ptg == 0x08)
                return ToText(a) + ToText(b);
            if (ptg >= 0x09)
            {
                // Text and booleans are compared as text, ignoring case; anything else as numbers.
                int c = a is string || b is string || a is bool || b is bool ? string.Compare(ToText(a), ToText(b), StringComparison.OrdinalIgnoreCase) : Functions.ObjectToDouble(new object[] { a })[0].CompareTo(Functions.ObjectToDouble(new object[] { b })[0]);
                switch (ptg)
                {
                    case 0x09: return c < 0;
                    case 0x0A: return c <= 0;
                    case 0x0B: return c == 0;
                    case 0x0C: return c >= 0;
                    case 0x0D: return c > 0;
                    default: return c != 0;
                }
            }
            double[] d = Functions.ObjectToDouble(new object[] { a, b });
            switch (ptg)
            {
                case 0x03: return d[0] + d[1];
                case 0x04: return d[0] - d[1];
                case 0x05: return d[0] * d[1];
                case 0x06: return d[1] == 0 ? (object)"#DIV/0!" : d[0] / d[1];
                default: return Math.Pow(d[0], d[1]);
            }
        }

        private static string ToText(object value)
        {
            if (value is bool)
                return (bool)value ? "TRUE" : "FALSE";
            return Convert.ToString(value, EnUS);
        }
        #endregion

        #region References

        /// <summary>
        /// Returns the cells that the tokens read, areas spread cell by cell. Cells that do not
        /// exist yet are created, so that they can report changes to the formula.
        /// </summary>
        internal static List<BasicExcelCell> FindUsedCells(byte[] RPN, BasicExcelCell Cell, ExcelWorksheet Wsheet)
        {
            List<BasicExcelCell> cells = new List<BasicExcelCell>();
            for (int i = 0; i < RPN.Length; i += TokenLength(RPN, i))
            {
                int[] area = Area(RPN, i);
                if (area != null)
                    cells.AddRange(Cells(BasePtg(RPN[i]) >= 0x3A ? Sheet(RPN, i, Wsheet.ParentWbook) : Wsheet, area));
            }
            return cells;
        }

        /// <summary>
        /// Moves the references on the formula's own sheet after a row or column was inserted at
        /// Index (those at or after it move on by one) or removed (those after it move back).
        /// </summary>
        internal static void ReplaceRef(ref byte[] RPN, int Index, bool IsRow, bool IsInsert)
        {
            if (RPN == null)
                return;
            MoveRefs(RPN, (v, isRow, rel) => isRow != IsRow ? v : IsInsert ? (v >= Index ? v + 1 : v) : (v > Index ? v - 1 : v), 0x24, 0x25);
        }

        /// <summary>
        /// Returns the tokens of an XLS shared formula for the cell at Row and Column.
        /// </summary>
        internal static byte[] ReplaceRefNToRef(int Row, int Column, SHRFMLA ShrFmla)
        {
            return RefNToRef((byte[])ShrFmla.Data.Clone(), Row, Column);
        }

        /// <summary>
        /// Returns the tokens of an XLSX shared formula, written for its first cell, for the cell
        /// RowOffset rows and ColumnOffset columns from it: relative references move with it.
        /// </summary>
        internal static byte[] GetValidRPN(int RowOffset, int ColumnOffset, ExcelWorksheet Wsheet, SHRFMLA ShrFmla)
        {
            byte[] rpn = (byte[])ShrFmla.RPN.Clone();
            MoveRefs(rpn, (v, isRow, rel) => rel ? v + (isRow ? RowOffset : ColumnOffset) : v, 0x24, 0x25, 0x3A, 0x3B);
            return rpn;
        }

        /// <summary>
        /// Turns any ptgRefN and ptgAreaN left in the tokens into ptgRef and ptgArea for the cell
        /// at Row and Column.
        /// </summary>
        internal static void ReplaceAreaNToArea(ref byte[] RPN, int Row, int Column)
        {
            if (RPN != null)
                RPN = RefNToRef(RPN, Row, Column);
        }

        /// <summary>
        /// Returns the tokens as they go into a FORMULA record. The references made here never
        /// go below row or column 0, so the tokens are returned as they are.
        /// </summary>
        internal static byte[] RemoveNegativeIndex(byte[] RPN)
        {
            return RPN;
        }

        /// <summary>
        /// True when the formula has no tokens, or refers to a worksheet that is not in the
        /// workbook (another workbook, a deleted sheet, or one past the last).
        /// </summary>
        internal static bool IsRefOnMissingSpreadsheet(byte[] RPN, ExcelWorksheet Wsheet)
        {
            if (RPN == null)
                return true;
            _3DRefCollection refs = Wsheet.ParentWbook._3DRefs;
            for (int i = 0; i < RPN.Length; i += TokenLength(RPN, i))
            {
                if (BasePtg(RPN[i]) < 0x3A || BasePtg(RPN[i]) > 0x3D)
                    continue;
                RefStructures sheets = refs.GetExternSheet((short)Get(RPN, i + 1));
                if (refs.GetSupBook(sheets.IndSupBookRec).OwnWorkbook != 0x401 || sheets.IndFirstSheet < 0 || sheets.IndLastSheet >= Wsheet.ParentWbook.Worksheets.Count)
                    return true;
            }
            return false;
        }
        #endregion
    }
}
