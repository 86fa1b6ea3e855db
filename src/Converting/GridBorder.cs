using System;
using Docs.Html.Css;
using System.Drawing;
using System.Text.RegularExpressions;
using Docs.Excel.Converting.Style;

namespace Docs.Excel.Converting
{
    /// <summary>
    /// Хранит ключевую информацию о бордерах, необходимую для выполнения конвертации
    /// </summary>
    internal class GridBorder
    {
        /// <summary>
        /// Стили ячеек бордеров
        /// </summary>
        string[] typesOfLine = 
            {
                "none",
                "hidden",
                "dotted",
                "dashed",
                "solid",
                "double",
                "groove",
                "ridge",
                "inset",
                "outset"
            };
        /// <summary>
        /// Типы ширины бордеров
        /// </summary>
        string[] typesOfWidth =
            {
                "thin",
                "medium",
                "thick"
            };
        /// <summary>
        /// Стиль грани ячейки
        /// </summary>
        public EBorderStyle Style;
        /// <summary>
        /// Ширина грани ячейки
        /// </summary>
        public int Width;
        /// <summary>
        /// цвет грани ячейки
        /// </summary>
        public Color Color;
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public GridBorder()
        {
            // A new border draws nothing until a style is set. Setting only a color or a width
            // leaves the style at None.
            Style = EBorderStyle.None;
            Width = 0;
            Color = Color.Black;
        }
        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="prototip"></param>
        public GridBorder(GridBorder prototip)
        {
            // Values are copied, so a derived style can change its border without touching the
            // prototype.
            Style = prototip.Style;
            Width = prototip.Width;
            Color = prototip.Color;

        }
        /// <summary>
        /// Устанавливает параметры бордера исходя из css-объявления
        /// </summary>
        /// <param name="declaration">css-объявления описывающий установки для бордера</param>
        public void SetGridBorder(Declaration declaration)
        {

            // Terms are applied in order, and a later term of the same kind overwrites an earlier
            // one.
            foreach (Term term in declaration.Expression.Terms)
            {
                SetGridBorder(term);
            }

        }
        /// <summary>
        /// Устанавливает параметры бордера в соотвествии c css-терм
        /// </summary>
        /// <param name="borderTerm">css-терм описывающий установки для бордера</param>
        public void SetGridBorder(Term borderTerm)
        {
            /* Ecли константа обозначает цвет, то присваиваем цвет                    */
            if (borderTerm.IsColor)
            {
                // Colors are checked first, so a color term never reaches the width or style
                // handling below.
                Color = ColorConverter.GetColor(borderTerm.Value);
                return;
            }
            // Numeric terms only ever change the width.
            if (borderTerm.Type == TypeOfTerm.Number)
            {
                /*
                 *  В терме содержится информация только о ширине границы, 
                 * regexp извлекает числовое значение ширины
                 */
                Width = GetBorderWidth(borderTerm.Value);
                return;
            }
            // Keywords are checked against the lists before conversion. An unknown word therefore
            // leaves style and width as they were, instead of resetting them through the None and
            // 0 defaults below.
            if (IsContains(borderTerm.Value, typesOfLine))
                Style = GetBorderStyle(borderTerm.Value);
            if (IsContains(borderTerm.Value, typesOfWidth))
                Width = GetWidth(borderTerm.Value);


        }
        /// <summary>
        /// Извлекает ширину бордера из строкового значения ширины, формата 'Нц'
        /// </summary>
        /// <param name="borderWidthAsString"></param>
        /// <returns></returns>
        byte GetBorderWidth(string borderWidthAsString)
        {
            Match widthMatch = Regex.Match(borderWidthAsString, @"^[0-9]+");
            byte width = 1;
            byte.TryParse(widthMatch.Value, out width);
            return width;
        }
        /// <summary>
        /// Проверяет, содержится ли строковое выражение в массиве строковых выражений
        /// </summary>
        /// <param name="searched"></param>
        /// <param name="arrayToSearch"></param>
        /// <returns></returns>
        bool IsContains(string searched, string[] arrayToSearch)
        {
            // The comparison is exact and case-sensitive.
            for (int i = 0; i < arrayToSearch.Length; i++)
                if (searched == arrayToSearch[i])
                    return true;
            return false;
        }
        /// <summary>
        /// Возвращает стиль бордера, соответствующий строковому значению
        /// </summary>
        /// <param name="styleName">Название стиля</param>
        /// <returns></returns>
        EBorderStyle GetBorderStyle(string styleName)
        {
            switch (styleName)
            {
                case "none":
                    return EBorderStyle.None;
                case "hidden":
                    return EBorderStyle.Hidden;
                case "dotted":
                    return EBorderStyle.Dotted;
                case "dashed":
                    return EBorderStyle.Dashed;
                case "solid":
                    return EBorderStyle.Solid;
                case "double":
                    return EBorderStyle.Double;
                case "groove":
                    return EBorderStyle.Groove;
                case "ridge":
                    return EBorderStyle.Ridge;
                case "inset":
                    return EBorderStyle.Inset;
                case "outset":
                    return EBorderStyle.Outset;
                default:
                    return EBorderStyle.None;
            }
        }
        /// <summary>
        /// Извлекает значение ширины бордера из строкового значения ширины
        /// </summary>
        /// <param name="widthName">название ширины</param>
        /// <returns></returns>
        int GetWidth(string widthName)
        {
            // thin gives 1, medium 2 and thick 3. The result feeds ToExcelBorderStyle, which
            // distinguishes only the widths 1 and 2.
            switch (widthName)
            {
                case "thin":
                    return 1;
                case "medium":
                    return 2;
                case "thick":
                    return 3;
                default:
                    break;
            }
            return 0;
        }
        /// <summary>
        /// Конвертирует параметры бордера в параметры линии бордера Excel
        /// </summary>
        /// <returns></returns>
        public TypeOfBorderLine ToExcelBorderStyle()
        {
            // A width of 1 picks the plain line of each kind. For solid, groove, ridge and outset,
            // width 2 gives Medium and any other width, 0 included, gives Thick. Hidden, inset and
            // none produce no line. Example: dashed with width 3 gives SlantDashDot.
            switch (Style)
            {
                case EBorderStyle.Dashed:
                    if (Width == 1)
                        return TypeOfBorderLine.Dashed;
                    else
                        return TypeOfBorderLine.SlantDashDot;
                case EBorderStyle.Dotted:
                    if (Width == 1)
                        return TypeOfBorderLine.Dotted;
                    else
                        return TypeOfBorderLine.MediumDashDot;
                case EBorderStyle.Double:
                    return TypeOfBorderLine.Double;
                case EBorderStyle.Solid:
                case EBorderStyle.Groove:
                case EBorderStyle.Ridge:
                case EBorderStyle.Outset:
                    if (Width == 1)
                        return TypeOfBorderLine.Thin;
                    if (Width == 2)
                        return TypeOfBorderLine.Medium;
                    else
                        return TypeOfBorderLine.Thick;
                default:
                    return TypeOfBorderLine.None;

            }
        }
    }
}
