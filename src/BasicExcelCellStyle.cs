/*
 * Holds one cell's formatting (borders, font, alignment, fill, number format, rotation, protection
 * and text-flow flags) in the byte and code form an XF record uses, and exposes it through typed
 * properties. One constructor reads these values from an XF record. The other builds new border
 * and font objects from an existing style and copies its remaining fields. Both constructors clear
 * IsMerged and classify the first ';'-separated section of the format string. Boolean properties
 * map to byte flags where only 1 means true, Rotation converts between signed degrees and the
 * stored encoding, and IsDefaultStyle tests or restores one fixed set of default values.
 */
using System;
using System.Drawing;

namespace Docs.Excel
{
    /// <summary>
    /// BasicExcelCellStyle
    /// </summary>
    internal class BasicExcelCellStyle
    {
        #region Internal members

        /// <summary>
        /// Owning cell; it is passed on to the border object in both constructors, so it must be
        /// assigned before the border is built.
        /// </summary>
        internal BasicExcelCell ParentCell;

        internal ExcelCellBorder _BordersStyle;
        internal ExcelCellFont _Font;

        internal TypeOfHAlignment _HAlignment;
        internal TypeOfVAlignment _VAlignment;
        /// <summary>
        /// Byte flag; the Locked property reads only the exact value 1 as true, and any other value
        /// reads as false.
        /// </summary>
        internal byte _Locked;

        internal string _StringFormat;
        /// <summary>
        /// Stored encoding rather than degrees: 0 to 90 hold non-negative angles, 91 to 180 hold
        /// angles -1 to -90, and 255 marks vertical text; the Rotation property converts between
        /// the two forms.
        /// </summary>
        internal int _Rotation;
        internal byte _Hidden;
        internal byte _WrapText;

        internal int _Indent;
        internal byte _ShrinkToFit;

        internal TypeOfFillPattern _PatternFillStyle;
        internal Color _PatternForeColor;
        internal Color _BackgroundColor;

        /// <summary>
        /// Derived from _StringFormat and never set directly from outside; it is recomputed by the
        /// constructors and the StringFormat setter, and forced to Unknown by the IsDefaultStyle
        /// setter.
        /// </summary>
        private TypeOfCellDataFormat _CellDataFormat;
                
        /// <summary>
        /// These three indexes start at 0; neither constructor assigns them, so a copied style does
        /// not carry its source's values.
        /// </summary>
        internal short IndXF = 0;
        internal short IndFont = 0;
        internal short IndFormat = 0;

        /// <summary>
        /// Both constructors reset this to false, so a new or copied style always starts unmerged.
        /// </summary>
        internal bool IsMerged = false;

        // Binary alignment and rotation codes of the XF record.
        internal const byte c_HAlignment_Undefined = 0, c_HAlignment_Left = 1, c_HAlignment_Center = 2, c_HAlignment_Right = 3,
            c_HAlignment_Fill = 4, c_HAlignment_Justify = 5, c_HAlignment_CenterAcrossSelection = 6, c_HAlignment_Distributed = 7;
        internal const byte c_VAlignment_Top = 0, c_VAlignment_Center = 1, c_VAlignment_Bottom = 2, c_VAlignment_Justify = 3, c_VAlignment_Distributed = 4;
        /// <summary>
        /// The value 0 here is the same value the IsVerticalText setter stores when vertical text
        /// is turned off.
        /// </summary>
        internal const byte c_Rotation_Horizontal = 0;

        #endregion
        
        /// <summary>
        /// Инициализирует новый экземпляр класса BasicExcelCellStyle на основе данных
        /// Xf записи.
        /// </summary>
        /// <param name="Xf">Запись типа XF.</param>
        /// <param name="ParentExcelCell">Родительская ячейка.</param>
        public BasicExcelCellStyle(XF Xf, BasicExcelCell ParentExcelCell)
        {
            // Assigned first because the ExcelCellBorder constructor on the next line receives
            // ParentCell.
            this.ParentCell = ParentExcelCell;
            this._BordersStyle = new ExcelCellBorder(Xf, ParentCell);
            this._Font = new ExcelCellFont(Xf.FontItem);

            // Plain casts, so the enum values must match the XF record's numeric alignment codes;
            // an unknown code becomes an unnamed enum value rather than an error.
            this._HAlignment = (TypeOfHAlignment)Xf.HAlignment;
            this._VAlignment = (TypeOfVAlignment)Xf.VAlignment;
            
            this._PatternFillStyle = (TypeOfFillPattern)Xf.PatternFill;
            this._BackgroundColor = Xf.BackGroundColor;
            this._PatternForeColor = Xf.PatternForeColor;

            this._Rotation = Xf.Rotation;
            this._StringFormat = Xf.FormatString;
            // Only the first section of the format string is classified; for "0.00;-0.00" the type
            // comes from "0.00", and a string with no ';' is classified whole. Xf.FormatString
            // must not be null or Split throws.
            this._CellDataFormat = BasicExcelCell.GetFormatType( _StringFormat.Split(';')[0] );
            
            this._Locked = Xf.Locked;
            this._Hidden = Xf.Hidden;

            this._WrapText = Xf.Wrapped;
            this._Indent = Xf.Indent;
            this._ShrinkToFit = Xf.ShrinkToFit;

            IsMerged = false;
        }

        #region Style creation

        /// <summary>
        /// Инициализирует новый экземпляр класса BasicExcelCellStyle на основе данных
        /// другого BasicExcelCellStyle.
        /// </summary>
        /// <param name="Style">Исходный BasicExcelCellStyle.</param>
        /// <param name="ParentExcelCell">Родительская ячейка.</param>
        public BasicExcelCellStyle(BasicExcelCellStyle Style, BasicExcelCell ParentExcelCell)
        {
            this.ParentCell = ParentExcelCell;
            this._BackgroundColor = Style._BackgroundColor;
            // New border and font objects are built from the source's rather than shared, and the
            // border is tied to the new parent cell.
            this._BordersStyle = new ExcelCellBorder(Style._BordersStyle, ParentExcelCell);
            this._Font = new ExcelCellFont(Style._Font);
            this._HAlignment = Style._HAlignment;
            this._Hidden = Style._Hidden;
            this._Indent = Style._Indent;
            this._Locked = Style._Locked;
            this._PatternFillStyle = Style._PatternFillStyle;
            this._PatternForeColor = Style._PatternForeColor;
            this._Rotation = Style._Rotation;
            this._ShrinkToFit = Style._ShrinkToFit;
            this._StringFormat = Style._StringFormat;
            // The data format is recomputed from the copied string, using the same first-section
            // rule as the XF constructor, instead of being copied from the source.
            this._CellDataFormat = BasicExcelCell.GetFormatType( _StringFormat.Split(';')[0] );
            this._VAlignment = Style._VAlignment;
            this._WrapText = Style._WrapText;

            IsMerged = false;
        }

        #endregion
        
        #region Properties

        /// <summary>
        /// Возвращает или задает стиль границ.
        /// </summary>
        public ExcelCellBorder Borders
        {
            get { return this._BordersStyle; }
            set { _BordersStyle = value; }
        }

        /// <summary>
        /// Возвращает или задает стиль шрифта.
        /// </summary>
        public ExcelCellFont Font
        {
            get { return this._Font; }
            set { _Font = value; }
        }

        /// <summary>
        /// Возвращает или задает горизонтальное выравнивание.
        /// </summary>
        public TypeOfHAlignment HorizontalAlignment
        {
            get { return this._HAlignment; }
            set { _HAlignment = value; }
        }

        /// <summary>
        /// Возвращает или задает вертикальное выравнивание.
        /// </summary>
        public TypeOfVAlignment VerticalAlignment
        {
            get { return this._VAlignment; }
            set { _VAlignment = value; }
        }

        /// <summary>
        /// Возвращает или задает признак блокировки ячеек.
        /// </summary>
        public bool Locked
        {
            get
            {
                // Any stored value other than 1, such as 2, reads as unlocked.
                if (this._Locked == 1)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value == true)
                    _Locked = 1;
                else
                    this._Locked = 0; 
            }
        }

        /// <summary>
        /// Возвращает или задает строку форматирования.
        /// </summary>
        public string StringFormat
        {
            get { return this._StringFormat; }
            set
            {
                this._StringFormat = value;
                // Unlike the constructors, this classifies the whole string; "0.00;-0.00" is
                // passed unsplit to GetFormatType.
                this._CellDataFormat = BasicExcelCell.GetFormatType(_StringFormat);
            }
        }

        /// <summary>
        /// Возвращает тип строки форматирования (дата,строка,число)
        /// </summary>
        public TypeOfCellDataFormat CellDataFormat
        {
            get { return this._CellDataFormat; }
        }

        /// <summary>
        /// Возвращает или задает угол наклона текста.
        /// </summary>
        public int Rotation
        {
            get
            {
                int tmpAngle = _Rotation;
                    
                // Stored values 91 to 180 decode to negative angles: 135 gives 135 - 90 = 45,
                // returned as -45. Values 0 to 90 and the vertical marker 255 are returned
                // unchanged.
                if( (_Rotation > 90) && (_Rotation != 255) )
                {
                    tmpAngle = _Rotation - 90;
                    tmpAngle = -tmpAngle;
                }
                    
                return tmpAngle;
            }
            set
            {
                // Accepts -90 to 90 or the marker 255; anything else, such as 91 or -91, throws
                // ArgumentException and leaves _Rotation unchanged.
                if( (value < -90 | value > 90) && (value != 255) )
                    throw new ArgumentException("Incorrect degree of rotation.");
                    
                // Negative angles are stored above 90: -30 becomes 90 + 30 = 120, which the getter
                // turns back into -30. The value -90 is stored as 180.
                if(value < 0)
                    value = 90 + Math.Abs(value);
                    
                this._Rotation = value;
            }
        }

        /// <summary>
        ///  Возвращает или задает вертикальное расположение текста в ячейке.
        /// </summary>
        public bool IsVerticalText
        {
            get
            {
                if (this._Rotation == 255)
                    return true;
                else
                    return false;
            }
            // Turning vertical text off writes 0, so any earlier angle is lost; the getter reports
            // true only for the stored value 255.
            set
            { 
                if (value == true)
                    _Rotation = 255;
                else
                    _Rotation = 0; 
            }
        }

        /// <summary>
        ///  Возвращает или задает признак автоматического переноса текста в ячейке.
        /// </summary>
        public bool WrapText
        {
            get
            {
                if (this._WrapText == 1)
                    return true;
                else
                    return false;
            }
            set 
            {
                if (value == true)
                    _WrapText = 1;
                else
                    _WrapText = 0; 
            }
        }

        /// <summary>
        ///  Возвращает или задает признак скрытия ячейки.
        /// </summary>
        public bool Hidden
        {
            get
            {
                if (this._Hidden == 1)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value == true) _Hidden = 1;
                else _Hidden = 0;
            }
        }

        /// <summary>
        /// Read-only; the two constructors are the only places in this class that set the indent.
        /// </summary>
        internal int Indent
        {
            get { return this._Indent; }
        }

        /// <summary>
        /// Возвращает или задает тип паттерна для заполнения фона ячейки.
        /// </summary>
        public TypeOfFillPattern PatternFillStyle
        {
            get { return this._PatternFillStyle; }
            set {  _PatternFillStyle = value; }
        }

        /// <summary>
        /// Возвращает или задает цвет переднего плана паттерна заполнения ячейки.
        /// </summary>
        public Color PatternForeColor
        {
            get { return this._PatternForeColor; }
            set {  _PatternForeColor = value; }
        }

        /// <summary>
        /// Возвращает или задает цвет фона паттерна заполнения ячейки.
        /// </summary>
        public Color BackgroundColor
        {
            get { return this._BackgroundColor; }
            set {  _BackgroundColor = value; }
        }

        /// <summary>
        ///  Возвращает признак того, что ячейка стандартная; при присваивании
        ///  любого значения восстанавливает стандартное оформление.
        /// </summary>
        /// <remarks>
        ///  Стандартная ячейка имеет такие параметры оформления:
        ///  Шрифт - Arial Cyr, 10, цвет автоматический;
        ///  Начертание - Обычный;
        ///  Гориз. выравнивание - По значению;
        ///  Вертик. выравнивание - По нижнему краю;
        ///  Заливка - Без заливки;
        ///  Тип данных - Общий;
        ///  Угол поворота - 0 градусов;
        ///  Границы - Без границ;
        ///  Режим отображения - Переносить по словам: выключен.
        /// </remarks>
        public bool IsDefaultStyle
        {
            get
            {
                // Fields are checked one by one and the first mismatch returns false. The palette
                // indexes and literal values here are the same ones the setter below writes, so a
                // style that has just been reset always reports true.
                if ( this._BordersStyle.BottomLineColor != ColorPalette.GetColor(0) ) return false;
                if ( this._BordersStyle.BottomLineStyle != TypeOfBorderLine.None ) return false;
                if ( this._BordersStyle.Diagonal != TypeOfDiagonal.None ) return false;
                if ( this._BordersStyle.DiagonalLineColor != ColorPalette.GetColor(0) ) return false;
                if ( this._BordersStyle.DiagonalLineStyle != TypeOfBorderLine.None ) return false;
                if ( this._BordersStyle.LeftLineColor != ColorPalette.GetColor(0) ) return false;
                if ( this._BordersStyle.LeftLineStyle != TypeOfBorderLine.None ) return false;
                if ( this._BordersStyle.RightLineColor != ColorPalette.GetColor(0) ) return false;
                if ( this._BordersStyle.RightLineStyle != TypeOfBorderLine.None ) return false;
                if ( this._BordersStyle.TopLineColor != ColorPalette.GetColor(0) ) return false;
                if ( this._BordersStyle.TopLineStyle != TypeOfBorderLine.None ) return false;
                if ( this._BackgroundColor != ColorPalette.GetColor(65) ) return false;
                if ( this._PatternFillStyle != TypeOfFillPattern.None ) return false;
                if ( this._PatternForeColor != ColorPalette.GetColor(64) ) return false;
                if ( this.Font._BoldStyle != 400 ) return false;
                // The font color is compared by its ARGB value alone, while the other colors use
                // Color's own equality, which also compares naming state.
                if( this.Font._Color.ToArgb() != ColorPalette.GetColor(32767).ToArgb() ) return false;
                if( this.Font._Height != 200 ) return false;
                // Any attribute bit set on the font makes the style non-default.
                if( this.Font._Atributes != 0 ) return false;
                if ( this.Font._Script != TypeOfScript.None ) return false;
                if ( this.Font._Underline != TypeOfUnderline.None ) return false;
                // Exact, case-sensitive comparison of the font name.
                if( this.Font._Name != "Arial Cyr" ) return false;
                if ( this._HAlignment != TypeOfHAlignment.General ) return false;
                if ( this._VAlignment != TypeOfVAlignment.Bottom ) return false;
                // The default style is locked, so an unlocked cell never counts as default.
                if( this._Locked != 1 ) return false;
                // An empty format string is required; _CellDataFormat is not examined.
                if( this._StringFormat != "" ) return false;
                if( this._Rotation != 0 ) return false;
                if( this._Hidden != 0 ) return false;
                if ( this._WrapText != 0 ) return false;
                if ( this._Indent != 0 ) return false;
                if ( this._ShrinkToFit != 0 ) return false;
                return true;
            }
            set
            {
                // The assigned value is ignored: assigning false also resets the style. Borders
                // and font are modified in place rather than replaced, so any code holding those
                // objects sees the reset. IsMerged and the three index fields are left as they
                // are.
                this._BordersStyle.BottomLineColor = ColorPalette.GetColor(0);
                this._BordersStyle.BottomLineStyle = TypeOfBorderLine.None;
                this._BordersStyle.Diagonal = TypeOfDiagonal.None;
                this._BordersStyle.DiagonalLineColor = ColorPalette.GetColor(0);
                this._BordersStyle.DiagonalLineStyle = TypeOfBorderLine.None;
                this._BordersStyle.LeftLineColor = ColorPalette.GetColor(0);
                this._BordersStyle.LeftLineStyle = TypeOfBorderLine.None;
                this._BordersStyle.RightLineColor = ColorPalette.GetColor(0);
                this._BordersStyle.RightLineStyle = TypeOfBorderLine.None;
                this._BordersStyle.TopLineColor = ColorPalette.GetColor(0);
                this._BordersStyle.TopLineStyle = TypeOfBorderLine.None;
                this._BackgroundColor = ColorPalette.GetColor(65);
                this._PatternFillStyle = TypeOfFillPattern.None;
                this._PatternForeColor = ColorPalette.GetColor(64);
                // The font fields are written through the Font property, so Font must be non-null
                // here, as must the border object above.
                this.Font._BoldStyle = 400;
                this.Font._Color = ColorPalette.GetColor(32767);
                this.Font._Height = 200;
                this.Font._Atributes = 0;
                this.Font._Script = TypeOfScript.None;
                this.Font._Underline = TypeOfUnderline.None;
                this.Font._Name = "Arial Cyr";
                this._HAlignment = TypeOfHAlignment.General;
                this._VAlignment = TypeOfVAlignment.Bottom;
                this._Locked = 1;
                this._StringFormat = "";
                // Set directly to Unknown instead of passing the empty string through
                // GetFormatType as the StringFormat setter would.
                this._CellDataFormat = TypeOfCellDataFormat.Unknown;
                this._Rotation = 0;
                this._Hidden = 0;
                this._WrapText = 0;
                this._Indent = 0;
                this._ShrinkToFit = 0;
            }
        }
        
        #endregion
    }
}
