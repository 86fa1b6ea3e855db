using System;
using Docs.Html.Css;
using System.Drawing;

namespace Docs.Excel.Converting
{
    /// <summary>
    /// Хранит ключевую информацию о шрифте, необходимую для выполенния конвертации
    /// </summary>
    internal class GridFont
    {
        /// <summary>
        /// Размер шрифта
        /// </summary>
        public int Size;
        /// <summary>
        /// Цвет шрифта
        /// </summary>
        public Color Color;
        /// <summary>
        /// Является ли шрифт жирным
        /// </summary>
        public bool Bold;
        /// <summary>
        /// Является ли шрифт курсивом
        /// </summary>
        public bool Italic;
        /// <summary>
        /// Является ли шрифт зачеркнутым
        /// </summary>
        public bool Strikeout;
        /// <summary>
        /// Является ли шрифт нижним индексом
        /// </summary>
        public bool Subscript;
        /// <summary>
        /// Является ли шрифт верхним индексом
        /// </summary>
        public bool Superscript;
        /// <summary>
        /// Подчеркивание
        /// </summary>
        public EFontUnderline Underline;
        /// <summary>
        /// Название, фарнитура шрифта
        /// </summary>
        public string Name;
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public GridFont()
        {
                // These defaults apply to any cell whose declarations do not name a font property.
                Name = "Arial";
                Size = 11;
                Color = Color.Black;
                Bold = false;
                Italic = false;
                Strikeout = false;
                Subscript = false;
                Superscript = false;
                Underline = EFontUnderline.None;
        }
        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="prototip"></param>
        public GridFont(GridFont prototip)
        {
            // Values are copied, so a derived style can change its font without touching the
            // prototype.
            Name = prototip.Name;
            Size = prototip.Size;
            Color = prototip.Color;
            Italic = prototip.Italic;
            Bold = prototip.Bold;
            Strikeout = prototip.Strikeout;
            Subscript = prototip.Subscript;
            Superscript = prototip.Superscript;
            Underline = prototip.Underline;
        }

        /// <summary>
        /// Устанавливает параметры шрифта исходя из css-объявления шрифта
        /// </summary>
        /// <param name="declaration"></param>
        public void SetFont(Declaration declaration)
        {
            Term term;
            // Terms are read up to the last one, so the declaration needs at least one term. The
            // last term is always taken as the family name. For example, "italic bold 12 Arial"
            // gives Italic, Bold, Size 12 and Name "Arial". Only a numeric term without a
            // separator becomes the size. Nothing here clears Italic or Bold.
            int len = declaration.Expression.Terms.Count;
            for (int i = 0; i < len; i++)
            {
                term = declaration.Expression.Terms[i];
                if (term.Type == TypeOfTerm.Number
                    && term.Seperator == null)
                {
                    SetSize(term.Value);
                    continue;
                }
                switch (term.Value)
                {
                    case "italic":
                    case "oblique":
                        Italic = true;
                        break;
                    case "bold":
                    case "bolder":
                        Bold = true;
                        break;
                    default:
                        break;
                }
            }
            Name = declaration.Expression.Terms[len-1].Value;
        }
        /// <summary>
        /// Устанавливает параметры подчеркивания и зачеркивания
        /// </summary>
        /// <param name="declaration"></param>
        public void SetDecoration(Declaration declaration)
        {
            // Only the first term is read. "underline" leaves Strikeout as it was and
            // "line-through" leaves Underline as it was, so both can build up over several
            // declarations. Only "none" clears both. Other values change nothing.
            switch (declaration.Expression.Terms[0].Value)
            {
                case "underline":
                    Underline = EFontUnderline.Single;
                    break;
                case "line-through":
                    Strikeout = true;
                    break;
                case "none":
                    Strikeout = false;
                    Underline = EFontUnderline.None;
                    break;
            }
        }
        /// <summary>
        /// Устанавливает величину шрифта исходя из css-ключевых слов 'Размер'
        /// </summary>
        /// <param name="fontSize"></param>
        public void SetSize(string fontSize)
        {
            // The digits 1 to 7 are HTML font sizes and map like the keywords. Relative keywords
            // get a fixed size here instead of being scaled from an enclosing font.
            fontSize = fontSize.ToLower();
            switch (fontSize)
            {
                case "1":
                case "xx-small":
                    Size = 8;
                    return;
                case "2":
                case "x-small":
                    Size = 10;
                    return;
                case "3":
                case "small":
                case "smaller":
                    Size = 12;
                    return;
                case "4":
                case "medium":
                    Size = 16;
                    return;
                case "5":
                case "large":
                case "larger":
                    Size = 20;
                    return;
                case "6":
                case "x-large":
                    Size = 24;
                    return;
                case "7":
                case "xx-large":
                    Size = 36;
                    return;
                default:
                    // Examples: "14px" or "14pt" gives 14. "12em" gives 12, because an unlisted
                    // unit is read as a bare number. "150%" or "abc" gives -1, which becomes 16.
                    short size = GetSize(fontSize);
                    if (size == -1)
                        size = 16;//Используется значение по умолчанию 
                    Size = size;
                    return;
            }

        }
        /// <summary>
        ///возвращает размер шрифта, в случае если размер указан числом, в 'Нц' 
        /// или 'Ncss-пикселах'; для процентов или нечислового значения возвращает -1
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        private short GetSize(string size)
        {
            // Only the leading digits are read, so a fractional value such as "10.5pt" yields 10.
            System.Text.RegularExpressions.Match matchSize =
                    System.Text.RegularExpressions.Regex.Match(size, @"^[0-9]+");

            System.Text.RegularExpressions.Match matchSuffix =
            System.Text.RegularExpressions.Regex.Match(size, @"%|p[t|x]$");

            double retSize = 0.0;
            if (!double.TryParse(matchSize.Value, out retSize))
                return -1;
            switch (matchSuffix.Value.ToLower())
            {
                case "pt":
                case "px":
                    break;

                case "%":
                    return -1;
            }
            return (short)retSize;
        }

        /// <summary>
        /// Устанавливает значение верхнего и нижнего индекса на основании css-объявления
        /// </summary>
        /// <param name="declaration"></param>
        public void SetVertialAlign(Declaration declaration)
        {
            // This only sets the flags and never clears them. Any value other than super or sub
            // leaves both as they were.
            switch (declaration.Expression.Terms[0].Value)
            {
                case "super":
                    Superscript = true;
                    break;
                case "sub":
                    Subscript = true;
                    break;
                default:
                    break;
            }

        }
        /// <summary>
        /// Конвертирует свойства хранимые в объекте в свойства шрифта Excel
        /// </summary>
        /// <param name="cellFont">Шрифт ячейки</param>
        public void ToExcelFont(ExcelCellFont cellFont)
        {
            cellFont._Name = Name;
            // Size is narrowed to short for the Excel font.
            cellFont.Size = (short) Size; 
            cellFont.Color = Color;
            cellFont.Bold = Bold;
            cellFont.Italic = Italic;
            cellFont.Strikeout = Strikeout;
            cellFont.Subscript = Subscript;
            cellFont.Superscript = Superscript;
            switch (Underline)
            {
                case EFontUnderline.Double:
                    cellFont.Underline = TypeOfUnderline.Double;
                    break;
                case EFontUnderline.DoubleAccounting:
                    cellFont.Underline = TypeOfUnderline.DoubleAccounting;
                    break;
                case EFontUnderline.Single:
                    cellFont.Underline = TypeOfUnderline.Single;
                    break;
                case EFontUnderline.SingleAccounting:
                    cellFont.Underline = TypeOfUnderline.SingleAccounting;
                    break;
                default:
                    cellFont.Underline = TypeOfUnderline.None;
                    break;
            }
        }
    }
}
