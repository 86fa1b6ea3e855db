//-------------------------------------------------------------------------

namespace Docs.Excel
{
    // ExcelCellFont - class, that represents font of cell. ExcelCellFont is stored into 
    //                 ExcelWorkbook.Styles
    // Purpose :    represents font of cell. 
    //////////////////////////////////////////////////////////////////////////
    // Functions:
    // ctor() - defaul constructor, constructs ExcelCellFont with tempates parametrs
    // ctor( Prototype ) - copy constrictor, constracts as copy parametr Prototype
    // ctor( Name, Size, Color ) - constracts Excel font with parmentatrs - name, size 
    //                             and font color of font
    // ctor( Name, Size, Color, Bold, Italic, Strikeout, Script, 
    //       Underline ) - more expanded constructor
    // Setters and getters of class's variables and properties
    // GetStream() - returns font as raw Excel's MemoryStream
    // Equals( object ) - checks for equlases to any type object 
    //                    returns true, if object is ExcelCellFont and these
    //                    variables are equal, else - returns false
    // GetHashCode() - generates a hash code for this ExcelCellFont
    public class ExcelCellFont
    {
        /// <summary>
        /// Height is in twentieths of a point: 220 is 11 pt.
        /// </summary>
        internal short _Height;
        /// <summary>
        /// Bit 0x02 is italic and bit 0x08 is strikeout.
        /// </summary>
        internal short _Atributes;
        internal TypeOfScript _Script;
        internal System.Drawing.Color _Color;
        /// <summary>
        /// Weight is 400 (0x190) for normal and 700 (0x2BC) for bold. The Bold getter treats any
        /// other weight as not bold.
        /// </summary>
        internal short _BoldStyle;
        internal TypeOfUnderline _Underline;
        internal byte _Family;
        internal byte _CharSet;
            //  Key: CharSet
            //  Значение		Описание 
            //  0x00			ANSI (Windows-1252)
            //  0x01			по умолчанию для данной системы
            //  0x02			Symbol
            //  0x4D			Apple Roman
            //  0x80			Shift – JIS (Windows-932)
            //  (Только книги, сохраненные с кодовой страницей базового языка Windows-949)  0x81			Hangul (Windows-949)
            //  (Только книги, сохраненные с кодовой страницей базового языка Windows-1361)  0x82			Johab (Windows-1361)
            //  0x86			GB18030 (Windows-936)
            //  0x88			Chinese Traditional (Windows-950)
            //  0xA1			Greek (Windows-1253)
            //  0xA2			Turkish (Windows-1254)
            //  0xA3			Vietnamese (Windows-1258)
            //  0xB1			Hebrew (Windows-1255)
            //  0xB2			Arabic (Windows-1256)
            //  0xBA			Baltic (Windows-1257)
            //  0xCC			Cyrillic (Windows-1251)
            //  0xDD			Thai (Windows-874)
            //  0xEE			Latin II (Eastern European) (Windows-1251)
            //  0xFF			OEM/определить системную кодовую страницу (Такой же,как 0x00)    
        internal byte _Reserved;
        internal string _Name;
        //---------------------------------------------------------------------
        internal ExcelCellFont()
        {
        _Height = 220;
        _Atributes = 0;
        _Script = TypeOfScript.None;
        _Color = ColorPalette.KnownColor_WindowText;
        _BoldStyle = 0x190;
        _Underline = TypeOfUnderline.None;
        _Family = 0;
        _CharSet = 0xCC;
        _Reserved = 11;
        _Name = "Calibri";
        }
        //---------------------------------------------------------------------
        // Construct ExcelFont from ExcelBiffReader
        internal ExcelCellFont( GenericBiff Biff )
        {
            try
            {
            // Fields are read in record order, so the reads must not be reordered. Any failure,
            // including a record that is too short, leaves as ExcelDataFormatException from the
            // outer catch.
            System.IO.BinaryReader wbStream = new System.IO.BinaryReader( Biff.GetDataStream() );
            _Height = wbStream.ReadInt16();
            _Atributes = wbStream.ReadInt16();
            try 
            {
                // A colour index the palette does not hold falls back to the window text colour
                // and does not fail the whole record.
                _Color = ColorPalette.GetColor( wbStream.ReadInt16() );
            }
            catch( ExcelIndexException )
            {
                _Color = ColorPalette.KnownColor_WindowText;
            }
            _BoldStyle = wbStream.ReadInt16();
            _Script = (TypeOfScript)wbStream.ReadInt16();    
            _Underline = (TypeOfUnderline)wbStream.ReadByte();    
            _Family = wbStream.ReadByte();    
            _CharSet = wbStream.ReadByte();    
            _Reserved = wbStream.ReadByte();    
            // The byte just before the name is passed to ReadComplexString as the name length.
            byte length = wbStream.ReadByte();
            _Name = StringFactory.ReadComplexString( wbStream, length );
            }
            catch( System.Exception ex )
            {
                throw new ExcelDataFormatException( "Invalid data of ExcelCellFont record.", ex );
            }
        }
        // Construct ExcelCellFont from XmlDocument
        //     Pre: XmlFont - XmlFont node
        //     Post:	if exists - create ExcelCellFont 
        //				if not - ExcelDataFormatException
        internal  ExcelCellFont( System.Xml.XmlNode XmlFont )
        {       
            // Preset to normal weight, so a font without <b /> is not bold. Every field that no
            // child element sets keeps its C# default, e.g. _Height 0, _Name null, _CharSet 0.
            _BoldStyle = 0x190;
        System.Xml.XmlNodeList childNodes = XmlFont.ChildNodes;
            foreach( System.Xml.XmlNode node in childNodes )
            {
                // if element is <b /> then font is bold
                switch( node.Name )
                {
                    case "b" :
                        _BoldStyle = 0x2bc;
                    break;

                    // Specifies a given set of character glyphs that shall be used to display
                    // all characters in the parent run. Section §17.3.2.11 defines the attribute
                    // that shall be used to specify the character set that glyphs within this font
                    // shall be from.

                    case "charset":

                        System.Xml.XmlAttributeCollection charSet = node.Attributes;
                        System.Xml.XmlAttribute valCharSet = charSet["val"];
                        if( valCharSet == null )
                        {
                            throw new ExcelDataFormatException("Not found \"val\" attribute of \"charset\" element of font." );
                        }
                        // byte.TryParse accepts only whole numbers from 0 to 255. Anything else
                        // throws.
                        if(!byte.TryParse( valCharSet.InnerText, out _CharSet) )
                        {
                            throw new ExcelDataFormatException("Incorrect value of \"charset\" element. val = " + charSet["val"].InnerText + "." );
                        }
                    break;

                    // color which will be used to display the contents of the 
                    // text in rendered form.

                    case "color":
                        _Color = XmlColor.GetColor( node );
                    break;

                    // element defines a font family which can determine one of multiple fonts to
                    // use during rendering in the absence of a specific named font. If this element
                    // does not specify a font to use, then the generating application can make its
                    // best guess as to what font to display in its place

                    case "family":

                        System.Xml.XmlAttributeCollection fontFamily = node.Attributes;
                        System.Xml.XmlAttribute valFontFamily = fontFamily["val"];
                        if( valFontFamily == null )
                        {
                            throw new ExcelDataFormatException("Not found \"val\" attribute of \"family\" element of font." );
                        }
                        if(!byte.TryParse( valFontFamily.InnerText, out _Family) )
                        {
                            throw new ExcelDataFormatException("Incorrect value of \"family\" element. val = " + fontFamily["val"].InnerText + "." );
                        }
                    break;

                    // if element exists, then font uses Italic style

                    case "i":
                        // Children only set bits, so italic and strikeout add up independently,
                        // starting from 0.
                        _Atributes = (short)(_Atributes | 0x02);
                    break;
                    
                    // Font Name - specifies the Font Name which shall be used with the current
                    // rendering style of this run.
                    case "name":
                    // <name> is used in style fonts and <rFont> in rich-text runs. Both set the
                    // same name.
                    case "rFont":
                        System.Xml.XmlAttributeCollection fontName = node.Attributes;
                        System.Xml.XmlAttribute valFontName = fontName["val"];
                        if( valFontName == null )
                        {
                            throw new ExcelDataFormatException("Not found \"val\" attribute of \"name\" element of font." );
                        }
                          _Name = valFontName.InnerText;
                    break;

                    // if element exists, then text in run shall use strikethrough style

                    case "strike":
                       _Atributes = (short)(_Atributes | 0x08);
                    break;

                    // Font Size - specifies the size in points which shall be used for this
                    // run of text based on any  or possibly non - visual
                    // rendering style

                    case "sz":
                        
                        // Parsing with en-US reads "11.5" as 11.5 whatever the thread culture is.
                        System.Globalization.CultureInfo enUS = new System.Globalization.CultureInfo( "en-US", false );
                        System.Globalization.NumberStyles dblRule = System.Globalization.NumberStyles.Any;

                        System.Xml.XmlAttributeCollection fontSize = node.Attributes;
                        System.Xml.XmlAttribute valFontSize = fontSize["val"];
                        if( valFontSize == null )
                        {
                            throw new ExcelDataFormatException("Not found \"val\" attribute of \"sz\" element of font." );
                        }
                        double getValue;
                        if( !double.TryParse( valFontSize.InnerText, dblRule, 
                            enUS, out getValue) )
                        {
                            throw new ExcelDataFormatException("Incorrect value of \"sz\" element. val = " + fontSize["val"].InnerText + "." );
                        }
                        // Stored in twentieths of a point and truncated: "11.5" gives 230 and
                        // "10.53" gives 210.
                        _Height = (short)( getValue * 20 );
                    break;

                    // Underline type - specifies the type of underline which shall be applied to 
                    // the text this set of run properties is being applied to.

                    case "u":

                        System.Xml.XmlAttributeCollection fontUnderline = node.Attributes;
                        System.Xml.XmlAttribute valFontUnderline = fontUnderline["val"];
                        if( valFontUnderline == null )
                        {
                            // A <u /> without val means single underline.
                            _Underline = TypeOfUnderline.Single;
                            break;
                        }

                        switch( valFontUnderline.InnerText )
                        {
                            case "single":
                                 _Underline = TypeOfUnderline.Single;
                                break;
                            case "double":
                                 _Underline = TypeOfUnderline.Double;
                                break;
                            case "singleAccounting":
                                 _Underline = TypeOfUnderline.SingleAccounting;
                                break;
                            case "doubleAccounting":
                                 _Underline = TypeOfUnderline.DoubleAccounting;
                                break;
                            case "none":
                                 _Underline = TypeOfUnderline.None;
                                break;
                            default : 
                                 throw new ExcelDataFormatException("Incorrect value of \"u\" element. val = " + fontUnderline["val"].InnerText + "." );
                        }
                    break;

                    // Vertical Alignment - specifies the vertical alignment which shall be
                    // applied to this text, so that it can be applied as superscript or
                    // subscript.
                    case "vertAlign":

                        System.Xml.XmlAttributeCollection fontVertalign = node.Attributes;
                        System.Xml.XmlAttribute valFontVertalign = fontVertalign["val"];
                        if( valFontVertalign == null )
                        {
                            throw new ExcelDataFormatException("Not found \"val\" attribute of \"vertAligin\" element of font." );
                        }

                        switch( valFontVertalign.InnerText )
                        {
                            case "baseline" :
                                _Script = TypeOfScript.None;
                                break;
                            case "subscript":
                                _Script = TypeOfScript.Subscript;
                                break;
                            case "superscript":
                                _Script = TypeOfScript.Superscript;
                                break;
                            default :throw new ExcelDataFormatException("Incorrect value of \"vertAligin\" element. val = " + fontVertalign["val"].InnerText + "." );
                        }
                    break;

                    // unused element
                    case "condence": 
                    // These elements are accepted and ignored. Any child not named in this switch
                    // throws, so a new element needs its own case.
                    case "extend":
                    case "outline":
                    case "scheme":
                    case "shadow":
                    break;
                    default : 
                        throw new ExcelDataFormatException("Unknown child elements of font. Name of unknown child elements - " + node.Name + "." );
                }
            }
        }
        //---------------------------------------------------------------------
        // Copy constructor 
        public ExcelCellFont( ExcelCellFont Prototype )
        {
        // Copies every field, including those operator== ignores.
        _Height = Prototype._Height;
        _Atributes = Prototype._Atributes;
        _Color = Prototype._Color;
        _Script = Prototype._Script;
        _BoldStyle = Prototype._BoldStyle;
        _Underline = Prototype._Underline;
        _Family = Prototype._Family;
        _CharSet = Prototype._CharSet;
        _Reserved = Prototype._Reserved;
        _Name = Prototype._Name;
        }
        //---------------------------------------------------------------------
        public ExcelCellFont( string Name, int Size, System.Drawing.Color FontColor )
        {
        // Size is in whole points and goes through the Size setter, so 11 becomes 220.
        this.Size = (short)Size;
        _Atributes = 0;
        _Script = TypeOfScript.None;
        _Color = FontColor;
        _BoldStyle = 0x190;
        _Underline = TypeOfUnderline.None;
        _Family = 0;
        _CharSet = 0xCC;
        _Reserved = 11;
        _Name = Name;
        }
        //---------------------------------------------------------------------
        public ExcelCellFont( string Name, int Size, System.Drawing.Color FontColor,  
            bool Bold, bool Italic, bool Strikeout, TypeOfScript Script, TypeOfUnderline Underline )
        {
            // _Family, _CharSet and _Reserved are not set here and stay 0. The three-argument
            // constructor sets 0xCC and 11. _Atributes starts at 0, so false for Italic and
            // Strikeout leaves it 0.
            _Name = Name;
            this.Size = (short)Size;
            _Color = FontColor;
            this.Bold = Bold;
            this.Italic = Italic;
            this._Script = Script;
            this.Strikeout = Strikeout;
            this.Underline = Underline;

        }
        //---------------------------------------------------------------------
        public short Size
        {
            // The setter multiplies by 20 and the getter divides with integer truncation, so a
            // height of 230 reads back as 11. Sizes above 1638 no longer fit the short height,
            // because 1639 * 20 = 32780.
            set{ _Height = (short)( value * 20 );}
            get{ return (short)( _Height / 20 );}
        }
        //---------------------------------------------------------------------
        // Getter's, setter's properties
        public System.Drawing.Color Color
        {
            set{ _Color = value; }
            get{ return _Color; }

        }
        //---------------------------------------------------------------------
        public bool Bold 
        {
            set{ _BoldStyle = ( value ) ? (short)700 : (short)400; }
            get{ return ( _BoldStyle == 700 ) ? true : false; }
        }
        //---------------------------------------------------------------------
        public bool Italic
        {
            // Clearing italic keeps only bit 0x08 of _Atributes.
            set{ _Atributes =   ( value ) ? (short)( _Atributes | 2 ) :
                        (short)( _Atributes & 8 ); 
            }
            get{ return ( ( _Atributes & 2 ) >> 1 == 1 ) ? true : false; }
        }
        //---------------------------------------------------------------------
        public bool Strikeout
        {
            // Clearing strikeout keeps only bit 0x02 of _Atributes.
            set{ _Atributes =   ( value ) ? (short)( _Atributes | 8 ) :
                        (short)( _Atributes & 2 );  
            }
            get{ return ( ( _Atributes & 8 ) >> 3 == 1 ) ? true : false; }
        }
        //---------------------------------------------------------------------
        public string Name
        {
            get{ return _Name;}
        }
        //---------------------------------------------------------------------
        public bool Superscript
        {
            set{
                // true replaces a subscript. false clears only when no subscript is set, so
                // clearing superscript never removes a subscript.
                if( value )
                _Script = TypeOfScript.Superscript;
                if( !value && !Subscript )
                _Script = TypeOfScript.None;

            }
            get{ return ( _Script == TypeOfScript.Superscript ) ? true : false; }
        }
        //---------------------------------------------------------------------
        public bool Subscript
        {
            get{
                return ( _Script == TypeOfScript.Subscript ) ? true : false;
            }
            set{
                // true replaces a superscript. false clears only when no superscript is set, so
                // clearing subscript never removes a superscript.
                if( value )
                _Script = TypeOfScript.Subscript;
                if( !value && !Superscript )
                _Script = TypeOfScript.None;
                }
        }
        //---------------------------------------------------------------------
        public TypeOfUnderline Underline
        {
            set{ _Underline = value; }
            get{ return _Underline; }
        }
        //---------------------------------------------------------------------
        // Stream - returns ExcelCellFont as raw MemoryStream
        internal System.IO.MemoryStream GetStream()
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            System.IO.BinaryWriter wbStream = new System.IO.BinaryWriter( ms, 
                System.Text.Encoding.Unicode );

            // Record type is written first, then the body length: 0x10 plus two bytes per name
            // character. "Calibri" gives 0x10 + 14 = 0x1E (30). FontRecord writes the body.
            wbStream.Write( (short)RecordName.FONT );
            wbStream.Write( (short)(0x10 + Name.Length * 2 ) );

            FontRecord font = new FontRecord( this );
            font.GetStream().WriteTo( ms );

            // Переставляем позицию потока в начало
            ms.Seek( 0, System.IO.SeekOrigin.Begin );

            // The stream is rewound so the caller reads from the record header.
            return ms;
        }
        //---------------------------------------------------------------------
        internal void WriteTo( WorkbookWriter writer )
        {
            // Writes the same header as GetStream, through NotCryptedWrite, before FontRecord
            // writes the body.
            writer.NotCryptedWrite( (short)RecordName.FONT );
            writer.NotCryptedWrite( (short)(0x10 + Name.Length * 2 ) );
            new FontRecord( this ).WriteTo( writer );
        }
        //---------------------------------------------------------------------
        internal string CreateTagFont()
        {
            // Builds a styles <font> element. Size is written in whole points, so a height of 230
            // comes out as 11. The family and charset values are fixed and do not come from
            // _Family or _CharSet.
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append( "<font>" );
            if( Bold )
            {
                builder.Append( "<b />" );
            }
            if( Italic )
            {
                builder.Append( "<i />" );
            }
            if( Underline != TypeOfUnderline.None )
            {
                switch( _Underline )
                {
                    case TypeOfUnderline.Double:
                        builder.Append( "<u val=\"double\" />" );
                        break;
                    case TypeOfUnderline.DoubleAccounting:
                        builder.Append( "<u val=\"doubleAccounting\" />" );
                        break;
                    case TypeOfUnderline.Single:
                        builder.Append( "<u val=\"single\" />" );
                        break;
                    case TypeOfUnderline.SingleAccounting:
                        builder.Append( "<u val=\"singleAccounting\" />" );
                        break;
                }
            }
            if( _Script != TypeOfScript.None )
            {
            switch( _Script )
            {
            case TypeOfScript.Subscript:
                builder.Append( "<vertAlign val=\"subscript\" /> " );            
                break;
            case TypeOfScript.Superscript:
                builder.Append( "<vertAlign val=\"superscript\" /> " );
                break;
            }
        	}
            if( Strikeout )
            {
                builder.Append( "<strike />" );
            }
            builder.Append( "<sz val=\"" + Size.ToString() + "\" />" );
            // ToArgb is written as hex without padding. An opaque colour has alpha FF and so
            // always gives eight digits, e.g. black is FF000000.
            builder.Append( "<color rgb=\"" + _Color.ToArgb().ToString("X") + "\" />" );
            builder.Append( "<name val=\"" + _Name + "\" />" );        

            builder.Append( "<family val=\"2\" /><charset val=\"204\" /></font>" );
            return builder.ToString();
        }
        //---------------------------------------------------------------------
        internal string CreateTagRichFont()
        {
            // Same children as CreateTagFont, but without the <font> wrapper and with <rFont>, for
            // rich-text run properties. The caller supplies the enclosing element.
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            if( Bold )
            {
                builder.Append( "<b />" );
            }
            if( Italic )
            {
                builder.Append( "<i />" );
            }
            if( Underline != TypeOfUnderline.None )
            {
                switch( _Underline )
                {
                case TypeOfUnderline.Double:
                    builder.Append( "<u val=\"double\" />" );
                    break;
                case TypeOfUnderline.DoubleAccounting:
                    builder.Append( "<u val=\"doubleAccounting\" />" );
                    break;
                case TypeOfUnderline.Single:
                    builder.Append( "<u val=\"single\" />" );
                    break;
                case TypeOfUnderline.SingleAccounting:
                    builder.Append( "<u val=\"singleAccounting\" />" );
                    break;
                }

            }
            if( _Script != TypeOfScript.None )
            {
                switch( _Script )
                {
                    case TypeOfScript.Subscript:
                        builder.Append( "<vertAlign val=\"subscript\" />" );
                        break;
                    case TypeOfScript.Superscript:
                        builder.Append( "<vertAlign val=\"superscript\" />" );
                        break;
                }
            }
            if( Strikeout )
            {
                    builder.Append( "<strike />" );
            }
            builder.Append( "<sz val=\"" + Size.ToString() + "\" />" );
            builder.Append( "<color rgb=\"" + _Color.ToArgb().ToString("X") + "\" />" );
            builder.Append( "<rFont val=\"" + _Name + "\" />" );
            builder.Append( "<family val=\"1\" /><charset val=\"1\" />" );
            return builder.ToString();
        }
        //---------------------------------------------------------------------
        public static bool operator==( ExcelCellFont lhs , ExcelCellFont rhs )
        {
            // Family, CharSet and Reserved are not compared, so fonts that differ only in those
            // are equal. Color uses System.Drawing.Color equality, which also compares name and
            // known-colour state, so a named colour differs from the same ARGB built with
            // FromArgb. Null equals only null.
            if( (object)lhs == null || (object)rhs == null )
                return (object)lhs == (object)rhs;
            if( lhs._Atributes != rhs._Atributes )
                return false;
            if( lhs._BoldStyle != rhs._BoldStyle )
                return false;
            if( lhs._Color != rhs._Color )
                return false;
            if( lhs._Height != rhs._Height )
                return false;
            if( lhs._Name != rhs._Name )
                return false;
            if( lhs._Script != rhs._Script )
                return false;
            if( lhs._Underline != rhs._Underline )
                return false;
            return true;
        }
        //---------------------------------------------------------------------
        public static bool operator!=( ExcelCellFont lhs, ExcelCellFont rhs )
        {
            return !(lhs==rhs);
        }
        //---------------------------------------------------------------------
        public override bool Equals(object obj)
        {
            ExcelCellFont font;
            // When obj cannot be cast to ExcelCellFont, the method returns false and does not
            // throw.
            try
            {
            font = (ExcelCellFont)obj;
            }
            catch( System.Exception )
            {
                return false;
            }
            return (this == font);
        }
        //---------------------------------------------------------------------
        public override int GetHashCode(){  return System.HashCode.Combine( _Atributes, _BoldStyle, _Color, _Height, _Name, _Script, _Underline );}
        //---------------------------------------------------------------------
    }
}
