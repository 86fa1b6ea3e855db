namespace Docs.Excel
{
	/// <summary>
	/// ExcelCellHyperlink.
	/// </summary>
	public class ExcelCellHyperlink
	{
		#region Member fields
		/// <summary>
		/// Reference to parent BasicExcelCell.
		/// </summary>
		private BasicExcelCell ParentCell;
		/// <summary>
		/// URL or reference to another cell.
		/// </summary>
		internal string _Link;
		/// <summary>
		/// Help string.
		/// </summary>
		internal string _Tooltip;
		/// <summary>
		/// Text representation of a link.
		/// </summary>
		internal string _Description;
		/// <summary>
		/// Type of hyperlink.
		/// </summary>
		private TypeOfHyperlink _TypeLink=TypeOfHyperlink.NONE;
		private readonly byte[] _HyperlinkClsid = new byte[] { 0xD0, 0xC9, 0xEA, 0x79, 0xF9, 0xBA, 0xCE, 0x11, 0x8C, 0x82, 0x00, 0xAA, 0x00, 0x4B, 0xA9, 0x0B };
		private readonly byte[] UrlMonikerGuid = new byte[] { 0xE0, 0xC9, 0xEA, 0x79, 0xF9, 0xBA, 0xCE, 0x11, 0x8C, 0x82, 0x00, 0xAA, 0x00, 0x4B, 0xA9, 0x0B };
		private readonly byte[] FileMonikerGuid = new byte[] { 0x03, 0x03, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0xC0, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x46 };
		#endregion

		#region Constructors
		/// <summary>
		/// ExcelCellHyperlink constructor.
		/// </summary>
		internal ExcelCellHyperlink(BasicExcelCell Cell)
		{
			ParentCell = Cell;
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Link to another document.
		/// </summary>
		public string Link
		{
			get
			{
				return _Link;
			}
			set
			{
				_TypeLink=GetTypeOfHyperlink(ref value);
				_Link = value;
				if ( _TypeLink != TypeOfHyperlink.NONE )
				{ 
					ParentCell.CellType =  TypeOfCells.Hyperlink; 
					ParentCell.Style.Font._Color = Docs.Excel.ColorPalette.GetColor(4);
					ParentCell.Style.Font._Underline = TypeOfUnderline.Single;
				}
				else 
				{ 
					ParentCell.Value=null; 
				}
				// When the cell holds no value, the link text itself becomes the displayed
				// description.
				if ( ParentCell.Value==null )
				{ 
					Description = value; 
				}
				else 
				{ 
					_Description = ParentCell.Value.ToString();
				}
			}
		}
		/// <summary>
		/// Text string that will be displayed.
		/// </summary>
		public string Description
		{
			get
			{
				return _Description;
			}
			set
			{
				_Description = value;
				ParentCell._Value = value;
			}
		}
		/// <summary>
		/// Help text string to appear in a pop-up.
		/// </summary>
		public string Tooltip
		{
			get
			{
				return _Tooltip;
			}
			set
			{
				// The help string must be 2 to 256 characters long; a null value throws when
				// Length is read.
				if ( value.Length < 2 || value.Length > 256 ) 
					throw new System.Exception("Incorrect length of Help string. Length of Help string must be greater than or equal to 2 and less than or equal to 256.");
				_Tooltip = value;
			}
		}
		#endregion

		#region Internal properties
		/// <summary>
		/// Type of hyperlink.
		/// </summary>
		internal TypeOfHyperlink TypeOfLink
		{
			get
			{
				return _TypeLink;
			}
			set
			{
				_TypeLink = value;
			}
		}
		/// <summary>
		/// CLSID of the standard hyperlink, written before the stream version.
		/// </summary>
		internal byte[] HyperlinkClsid
		{
			get
			{
				return _HyperlinkClsid;
			}
		}
		/// <summary>
		/// GUID of hyperlink Moniker.
		/// </summary>
		internal byte[] MonikerGuid
		{
			get
			{
				// Every type other than URL, including BOOKMARK, is given the file moniker GUID.
				if ( _TypeLink == TypeOfHyperlink.URL ) 
				{
					return UrlMonikerGuid;
				}
				else 
				{
					return FileMonikerGuid;
				}
			}
		}
		#endregion

		#region Internal functions
		/// <summary>
		/// Get type of hyperlink.
		/// </summary>
		/// <param name="Link">Hyperlink</param>
		/// <returns>Hyperlink type</returns>
		internal TypeOfHyperlink GetTypeOfHyperlink(ref string Link)
		{
			if (Link!=null)
			{
				if (Link!="")
				{
					if (Link.Length>=7)
					{
						if (Link.Substring(0,7)=="http://")
							return TypeOfHyperlink.URL;
						if (Link.Substring(0,7)=="mailto:")
							return TypeOfHyperlink.URL;
						if (Link.StartsWith("https://"))
							return TypeOfHyperlink.URL;
					}
					if (Link.Length>=4 && Link.Substring(0,4)=="www.")
					{
						Link = Link.Insert(0,"http://");
						return TypeOfHyperlink.URL;
					}
				
					// Not a web address, so check whether the part before '!' names a sheet of
					// this workbook, which makes it an in-workbook bookmark.
					string [] Sheets = ParentCell.ParentWsheet.ParentWbook.Worksheets.Names;
					string [] SplitLink;
					SplitLink = Link.Split('!');
					string Range = SplitLink[0];
					// A quoted sheet name such as 'My Sheet' loses its first and last character
					// before the compare.
					if (Range[0]=='\'')
					{
						Range = Range.Remove(0,1);
						Range = Range.Remove(Range.Length-1);
					}
					for (int i=0;i<Sheets.Length;i++)
					{
						if (Range==Sheets[i])
							return TypeOfHyperlink.BOOKMARK;
					}

					// Anything with an extension is a file; anything else that reached here is
					// still classed as URL.
					if ( System.IO.Path.GetExtension(Link).Length > 0 )
					{
						// A relative path is resolved against the process's current directory
						// with this system's separator; an absolute path is kept as written.
						if (!System.IO.Path.IsPathFullyQualified(Link))
							Link = System.IO.Path.GetFullPath(Link);
						return TypeOfHyperlink.URL;
					}
					return TypeOfHyperlink.URL;
				}
				return TypeOfHyperlink.NONE;
			}
			return TypeOfHyperlink.NONE;
		}
		#endregion
	}
}
