/*
 * Holds one cell's formatting for conversion: four separate GridBorder objects, a GridFont,
 * horizontal and vertical alignment, and a background color. A style is built either from defaults
 * or as a deep copy of a prototype style. SetStyle then applies a list of CSS declarations in list
 * order, so a later declaration overwrites what an earlier one set. Each declaration is routed by
 * name to the GridFont setters, to one or more GridBorder setters, or to the local alignment and
 * background setters. ToExcelStyle finally writes the collected state into a BasicExcelCellStyle,
 * mapping each border and alignment to its Excel counterpart.
 */
using System;
using System.Collections.Generic;
using Docs.Html.Css;
using System.Drawing;
using Docs.Excel.Converting.Style;


namespace Docs.Excel.Converting
{
    /// <summary>
    /// Предназначен для хранения стиля ячейки для внутренних потребностей конвертации
    /// </summary>
    internal class GridStyle
    {
        /// <summary>
        /// Левая граница ячейки
        /// </summary>
        public GridBorder BorderLeft;
        /// <summary>
        /// Правая граница ячейки
        /// </summary>
        public GridBorder BorderRight;
        /// <summary>
        /// Верхняя граница ячейки
        /// </summary>
        public GridBorder BorderTop;
        /// <summary>
        /// Нижняя граница ячейки
        /// </summary>
        public GridBorder BorderBottom;
        /// <summary>
        /// шрифт ячейки
        /// </summary>
        public GridFont GridFont;
        /// <summary>
        /// Горизонтальное выравнивание
        /// </summary>
        public EHorizontalAlignmentOld HAlignment;

        /// <summary>
        /// Вертикальное выравнивание
        /// </summary>
        public EVericalAlignmentOld VAlignment;
      
        /// <summary>
        /// Цвет заднего плана
        /// </summary>
        public Color Background;
        
        
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public GridStyle()
        {
                //Испольуется инициализация параметрами по умолчанию
                BorderLeft = new GridBorder();
                // Each side gets its own GridBorder instance, so a per-side declaration such as
                // border-left changes only that side. A new GridBorder starts with style None,
                // width 0 and black color, which ToExcelBorderStyle turns into no line.
                BorderRight = new GridBorder();
                BorderTop = new GridBorder();
                BorderBottom = new GridBorder();
                this.GridFont = new GridFont();
                HAlignment = EHorizontalAlignmentOld.Left;
                VAlignment = EVericalAlignmentOld.Top;
                // With no background declaration, this system Window color is what ToExcelStyle
                // writes out as the cell background.
                Background = Color.FromKnownColor(KnownColor.Window);
        }
        
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="declarationList">Список объявлений стилей, к применению стилей для 
        /// конвертации </param>
        public GridStyle(List<Declaration> declarationList):this()
        {
            // The chained this() runs first, so the declarations are applied on top of the default
            // font, borders, alignment and background.
            SetStyle(declarationList);
        }
        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="declarationList"></param>
        /// <param name="prototip">Стиль, в качестве прототипа</param>
        public GridStyle(List<Declaration> declarationList, GridStyle prototip)
        {
            // The copy constructors create new border and font objects, so SetStyle below changes
            // this style without touching the prototype. This constructor does not chain to
            // this(), so every field has to be copied here; a new field must also be added to this
            // list.
            BorderLeft = new GridBorder(prototip.BorderLeft);
            BorderRight = new GridBorder(prototip.BorderRight);
            BorderTop = new GridBorder(prototip.BorderTop);
            BorderBottom = new GridBorder(prototip.BorderBottom);
            this.GridFont = new GridFont(prototip.GridFont);
            HAlignment = prototip.HAlignment;
            VAlignment = prototip.VAlignment;
            Background = prototip.Background;
            // The declarations are applied after copying, so they override the values inherited
            // from the prototype.
            SetStyle(declarationList);
        }

        /// <summary>
        /// Устаналивает настройки для стилей взятых из списка объявлений стилей
        /// </summary>
        /// <param name="declarationList">Список объявлений стилей, к применению стилей для 
        /// конвертации </param>
        public void SetStyle(List<Declaration> declarationList)
        {
            double fontWeight;
            foreach(Declaration declaration in declarationList)
            {
                // Names are matched as exact, case-sensitive strings; any name not listed falls to
                // the default branch and is ignored.
                switch (declaration.Name)
                {
                    case "font":
                        this.GridFont.SetFont(declaration);
                        break;
                    case "font-family":

                        // Only the first term becomes the font name, so any later fallback
                        // families in the list are not used.
                        this.GridFont.Name = declaration.Expression.Terms[0].Value;
                        break;
                    case "font-size":

                        this.GridFont.SetSize(declaration.Expression.Terms[0].Value);
                        break;
                    case "font-weight":
                        // double.TryParse sets the out value to 0 when it fails, so the keyword
                        // fallback on the next line is what sets the weight for non-numeric
                        // values. For example, "700" gives 700 (bold), "bolder" starts with "bold"
                        // and gives 700 (bold), while "normal" or "lighter" give 400 (not bold).
                        fontWeight = 400;
                        if (!double.TryParse(declaration.Expression.Terms[0].Value, out fontWeight))
                            fontWeight = declaration.Expression.Terms[0].Value.ToLower().StartsWith("bold") ? 700 : 400;
                        // The threshold is strictly above 400, so "500" already turns bold on and
                        // "400" turns it off.
                        if (fontWeight > 400)
                        {
                            this.GridFont.Bold = true;
                            break;
                        }
                        this.GridFont.Bold = false;
                        break;
                    case "color":
                        this.GridFont.Color = 
                            ColorConverter.GetColor(declaration.Expression.Terms[0].ToString());
                        break;
                    case "text-decoration":
                        this.GridFont.SetDecoration(declaration);
                        break;
                    // The border shorthand passes the whole declaration to every side; for each
                    // term GridBorder sets the color, the width or the style depending on the
                    // term's kind, so "1px solid red" gives all four sides width 1, Solid and red.
                    case "border":
                        //Устанавливает параметры для всех границ
                        BorderBottom.SetGridBorder(declaration);
                        BorderLeft.SetGridBorder(declaration);
                        BorderRight.SetGridBorder(declaration);
                        BorderTop.SetGridBorder(declaration);
                        break;
                    case "border-width":
                    case "border-style":
                    case "border-color":
                        // Terms are spread over sides by count, as in CSS box shorthands: one term
                        // for all sides, two for top/bottom then left/right, three for top,
                        // left/right, bottom, four for top, right, bottom, left. For example,
                        // "border-width: 1px 3px" gives top and bottom width 1 and left and right
                        // width 3. Other counts change nothing.
                        switch (declaration.Expression.Terms.Count)
                        {
                            case 1:
                                //Устанавливает параметры для всех границ
                                BorderBottom.SetGridBorder(declaration);
                                BorderLeft.SetGridBorder(declaration);
                                BorderRight.SetGridBorder(declaration);
                                BorderTop.SetGridBorder(declaration);
                                break;
                            case 2:
                                BorderBottom.SetGridBorder(declaration.Expression.Terms[0]);
                                BorderTop.SetGridBorder(declaration.Expression.Terms[0]);
                                BorderLeft.SetGridBorder(declaration.Expression.Terms[1]);
                                BorderRight.SetGridBorder(declaration.Expression.Terms[1]);
                                break;
                            case 3:
                                BorderTop.SetGridBorder(declaration.Expression.Terms[0]);
                                BorderLeft.SetGridBorder(declaration.Expression.Terms[1]);
                                BorderRight.SetGridBorder(declaration.Expression.Terms[1]);
                                BorderBottom.SetGridBorder(declaration.Expression.Terms[2]);
                                break;
                            case 4:
                                BorderTop.SetGridBorder(declaration.Expression.Terms[0]);
                                BorderRight.SetGridBorder(declaration.Expression.Terms[1]);
                                BorderBottom.SetGridBorder(declaration.Expression.Terms[2]);
                                BorderLeft.SetGridBorder(declaration.Expression.Terms[3]);
                                break;
                            default:
                                break;
                        }
                        break;
                    case "border-bottom":
                        BorderBottom.SetGridBorder(declaration);
                        break;
                    case "border-bottom-width":
                    case "border-bottom-style":
                    case "border-bottom-color":
                        // Single-side longhands use only their first term; any further terms are
                        // ignored.
                        BorderBottom.SetGridBorder(declaration.Expression.Terms[0]);
                        break;
                    case "border-left":
                        BorderLeft.SetGridBorder(declaration);
                        break;
                    case "border-left-width":
                    case "border-left-style":
                    case "border-left-color":
                        BorderLeft.SetGridBorder(declaration.Expression.Terms[0]);
                        break;
                    case "border-right":
                        BorderRight.SetGridBorder(declaration);
                        break;
                    case "border-right-width":
                    case "border-right-style":
                    case "border-right-color":
                        BorderRight.SetGridBorder(declaration.Expression.Terms[0]);
                        break;
                    case "border-top":
                        BorderTop.SetGridBorder(declaration);
                        break;
                    case "border-top-width":
                    case "border-top-style":
                    case "border-top-color":
                        BorderTop.SetGridBorder(declaration.Expression.Terms[0]);
                        break;
                    case "background":
                        // For the background shorthand only a color term is used; other parts such
                        // as images or positions are skipped.
                        SetBackground(declaration);
                        break;
                    case "background-color":
                    case "bgcolor":
                        // A value that is not recognized as a color leaves the current background
                        // unchanged.
                        if(!declaration.Expression.Terms[0].IsColor)
                            break;
                        Background = ColorConverter.GetColor(declaration.Expression.Terms[0].Value);
                        break;
                    case "text-align":
                    case "align":
                        // The CSS property and the HTML align attribute share one handler, so both
                        // follow the same value mapping.
                        SetHorizontalAlignment(declaration.Expression.Terms[0].Value);
                        break;
                    case "vertical-align":
                    case "valign":
                        SetVerticalAlignment(declaration.Expression.Terms[0].Value);
                        break;
                    default:
                        break;
                }

            }//foreach
          }
        /// <summary>
    /// Устанавливает цвет фона для ячейки
    /// </summary>
    /// <param name="declaration"></param>
        private void SetBackground(Declaration declaration)
        {
            // The first term that is a color sets the background, and the break keeps later color
            // terms from overriding it. Without any color term the background stays as it was.
            foreach (Term term in declaration.Expression.Terms)
                if (term.IsColor)
                {
                    Background = StyleConverter.GetColor(term.Value);
                    break;
                }
        }
        /// <summary>
        /// Устанавливает вертикальное выравнивание
        /// </summary>
        /// <param name="Value">Строковое значение выравнивания</param>
        public void SetVerticalAlignment(string Value)
        {
            // Lowercasing first lets "TOP" or "Bottom" match the cases below.
            Value = Value.ToLower();
            switch (Value)
            {
                case "top":
                    VAlignment = EVericalAlignmentOld.Top;
                    break;
                case "bottom":
                    VAlignment = EVericalAlignmentOld.Bottom;
                    break;
                // Every other value, including "middle" and "baseline", gives Center.
                default:
                    VAlignment = EVericalAlignmentOld.Center;
                    break;
            }
        }
        /// <summary>
        /// Устанавливает горизонтальное выравнивание
        /// </summary>
        /// <param name="Value">Строковое значение выравнивания</param>
        public void SetHorizontalAlignment(string Value)
        {
            // Lowercasing first makes "CENTER" or "Right" match the cases below.
            Value = Value.ToLower();
            switch (Value)
            {
                case "center":
                    HAlignment = EHorizontalAlignmentOld.Center;
                    break;
                case "justify":
                    HAlignment = EHorizontalAlignmentOld.Justify;
                    break;
                case "left":
                    HAlignment = EHorizontalAlignmentOld.Left;
                    break;
                case "right":
                    HAlignment = EHorizontalAlignmentOld.Right;
                    break;
                // Unrecognized values give Left, the same as the default set by the constructor.
                default:
                    HAlignment = EHorizontalAlignmentOld.Left;
                    break;
            }
        }
        /// <summary>
        /// Конвертирует настройки, хранимые в текущем объекте в настройки стиля ячейки Excel
        /// </summary>
        /// <param name="cellStyle"></param>
        public void ToExcelStyle(BasicExcelCellStyle cellStyle)
        {
            // The font is converted first; then each side's color and line type are copied into
            // the border settings of the Excel style.
            GridFont.ToExcelFont(cellStyle._Font);
            cellStyle._BordersStyle.BottomLineColor = BorderBottom.Color;
            // The line type depends on both style and width. For example, Solid with width 2 gives
            // Medium and Dotted with width 1 gives Dotted, while None, Hidden and Inset give no
            // line.
            cellStyle._BordersStyle.BottomLineStyle = BorderBottom.ToExcelBorderStyle();
            cellStyle._BordersStyle.LeftLineColor = BorderLeft.Color;
            cellStyle._BordersStyle.LeftLineStyle = BorderLeft.ToExcelBorderStyle();
            cellStyle._BordersStyle.RightLineColor = BorderRight.Color;
            cellStyle._BordersStyle.RightLineStyle = BorderRight.ToExcelBorderStyle();
            cellStyle._BordersStyle.TopLineColor = BorderTop.Color;
            cellStyle._BordersStyle.TopLineStyle = BorderTop.ToExcelBorderStyle();
            // SetHorizontalAlignment sets only Center, Justify, Left or Right, so Middle or the
            // General fallback arise only when the public HAlignment field is assigned directly.
            switch (HAlignment)
            {
                case EHorizontalAlignmentOld.Justify:
                    cellStyle._HAlignment = TypeOfHAlignment.Justify;
                    break;
                case EHorizontalAlignmentOld.Middle:
                case EHorizontalAlignmentOld.Center:
                    cellStyle._HAlignment = TypeOfHAlignment.Center;
                    break;
                case EHorizontalAlignmentOld.Left:
                    cellStyle._HAlignment = TypeOfHAlignment.Left;
                    break;
                case EHorizontalAlignmentOld.Right:
                    cellStyle._HAlignment = TypeOfHAlignment.Right;
                    break;
                default:
                    cellStyle._HAlignment = TypeOfHAlignment.General;
                    break;
            }
            // Only Top and Bottom are kept as they are; every other value, including the Center
            // produced by SetVerticalAlignment for unknown input, becomes Center.
            switch (VAlignment)
            {
                case EVericalAlignmentOld.Top:
                    cellStyle._VAlignment = TypeOfVAlignment.Top;
                    break;
                case EVericalAlignmentOld.Bottom:
                    cellStyle._VAlignment = TypeOfVAlignment.Bottom;
                    break;
                default:
                    cellStyle._VAlignment = TypeOfVAlignment.Center;
                    break;
            }
            // The background is copied as stored, so a style with no background declaration
            // carries the Window system color into the Excel cell.
            cellStyle.BackgroundColor = Background;
        }
    }


}
