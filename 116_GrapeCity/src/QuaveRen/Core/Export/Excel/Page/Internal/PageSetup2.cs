/*
 * Holds one sheet's print settings as plain fields with starting values: A4 portrait, 1.5 page
 * margins, 0.5 header and footer margins, fit to 1 page by 1, first page 1, quality 300, zoom 100
 * and empty header and footer texts. Every setter stores its value without a range check, except
 * PrintComments, which also sets PrintNotes. The sheet passed to the constructor is kept in
 * sheetData.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal class PageSetup2
	{
		internal bool modified;
		/// <summary>
		/// Boolean options default to false, and the enum fields without an initializer start at
		/// their zero value.
		/// </summary>
		bool blackAndWhite;
		GrapeCity.SharpCells.Implementation.SheetData sheetData;
		bool centerHorizontally;
		bool centerVertically;
		bool draft;
		SharpCells.Order order;
		SharpCells.PageOrientation pageOrientation = SharpCells.PageOrientation.Portrait;
		SharpCells.PaperSize paperSize = SharpCells.PaperSize.A4;
		SharpCells.PrintError printError;
		/// <summary>
		/// Starts at NoComments while printNotes starts false, the same pair the PrintComments
		/// setter would produce.
		/// </summary>
		SharpCells.PrintLocation printComments = SharpCells.PrintLocation.NoComments;
		bool printGridlines;
		bool printHeadings;
		bool printNotes;

		/// <summary>
		/// Margins are stored exactly as given; this class applies no unit conversion.
		/// </summary>
		double bottomMargin = 1.5;
		/// <summary>
		/// Header and footer texts start as empty strings rather than null, though a setter can
		/// still store null.
		/// </summary>
		string centerFooter = "";
		string centerHeader = "";
		int firstPageNumber = 1;
		/// <summary>
		/// Both fit-to counts start at 1, and nothing here keeps them positive.
		/// </summary>
		int fitToPagesTall = 1;
		int fitToPagesWide = 1;
		double footerMargin = 0.5;
		double headerMargin = 0.5;
		string leftFooter = "";
		string leftHeader = "";
		double leftMargin = 1.5;
		int printQuality = 300;
		string rightFooter = "";
		string rightHeader = "";
		double rightMargin = 1.5;
		double topMargin = 1.5;
		int zoom = 100;

		/// <summary>
		/// Every setting keeps its field default until it is set.
		/// </summary>
		internal PageSetup2(GrapeCity.SharpCells.Implementation.SheetData sheet)
		{
			sheetData = sheet;
		}

		public bool BlackAndWhite
		{
			get
			{
				return blackAndWhite;
			}
			set
			{
				blackAndWhite = value;
			}
		}
		public double BottomMargin
		{
			get
			{
				return bottomMargin;
			}
			set
			{
				bottomMargin = value;
			}
		}
		public string CenterFooter
		{
			get
			{
				return centerFooter;
			}
			set
			{
				centerFooter = value;
			}
		}
		public string CenterHeader
		{
			get
			{
				return centerHeader;
			}
			set
			{
				centerHeader = value;
			}
		}
		public bool CenterHorizontally
		{
			get
			{
				return centerHorizontally;
			}
			set
			{
				centerHorizontally = value;
			}
		}
		public bool CenterVertically
		{
			get
			{
				return centerVertically;
			}
			set
			{
				centerVertically = value;
			}
		}
		public bool Draft
		{
			get
			{
				return draft;
			}
			set
			{
				draft = value;
			}
		}
		/// <summary>
		/// Starts at 1 and accepts any int, including zero or a negative value.
		/// </summary>
		public int FirstPageNumber
		{
			get
			{
				return firstPageNumber;
			}
			set
			{
				firstPageNumber = value;
			}
		}
		public int FitToPagesTall
		{
			get
			{
				return fitToPagesTall;
			}
			set
			{
				fitToPagesTall = value;
			}
		}
		public int FitToPagesWide
		{
			get
			{
				return fitToPagesWide;
			}
			set
			{
				fitToPagesWide = value;
			}
		}
		public double FooterMargin
		{
			get
			{
				return footerMargin;
			}
			set
			{
				footerMargin = value;
			}
		}
		public double HeaderMargin
		{
			get
			{
				return headerMargin;
			}
			set
			{
				headerMargin = value;
			}
		}
		public string LeftFooter
		{
			get
			{
				return leftFooter;
			}
			set
			{
				leftFooter = value;
			}
		}
		public string LeftHeader
		{
			get
			{
				return leftHeader;
			}
			set
			{
				leftHeader = value;
			}
		}
		public double LeftMargin
		{
			get
			{
				return leftMargin;
			}
			set
			{
				leftMargin = value;
			}
		}
		public SharpCells.Order Order
		{
			get
			{
				return order;
			}
			set
			{
				order = value;
			}
		}
		public SharpCells.PageOrientation PageOrientation
		{
			get
			{
				return pageOrientation;
			}
			set
			{
				pageOrientation = value;
			}
		}
		public SharpCells.PaperSize PaperSize
		{
			get
			{
				return paperSize;
			}
			set
			{
				paperSize = value;
			}
		}
		/// <summary>
		/// Keeps PrintNotes in step with this value: NoComments clears it and any other location
		/// sets it, so assigning a location other than NoComments turns PrintNotes on.
		/// </summary>
		public SharpCells.PrintLocation PrintComments
		{
			get
			{
				return printComments;
			}
			set
			{
				printComments = value;
				if (value == SharpCells.PrintLocation.NoComments)
				{
					PrintNotes = false;
				}
				else
				{
					PrintNotes = true;
				}
			}
		}
		public SharpCells.PrintError PrintError
		{
			get
			{
				return printError;
			}
			set
			{
				printError = value;
			}
		}
		public bool PrintGridlines
		{
			get
			{
				return printGridlines;
			}
			set
			{
				printGridlines = value;
			}
		}
		public bool PrintHeadings
		{
			get
			{
				return printHeadings;
			}
			set
			{
				printHeadings = value;
			}
		}
		/// <summary>
		/// Can be set on its own, so after a later write it may disagree with PrintComments, which
		/// this setter does not change.
		/// </summary>
		public bool PrintNotes
		{
			get
			{
				return printNotes;
			}
			set
			{
				printNotes = value;
			}
		}
		public int PrintQuality
		{
			get
			{
				return printQuality;
			}
			set
			{
				printQuality = value;
			}
		}
		public string RightFooter
		{
			get
			{
				return rightFooter;
			}
			set
			{
				rightFooter = value;
			}
		}
		public string RightHeader
		{
			get
			{
				return rightHeader;
			}
			set
			{
				rightHeader = value;
			}
		}
		public double RightMargin
		{
			get
			{
				return rightMargin;
			}
			set
			{
				rightMargin = value;
			}
		}
		public double TopMargin
		{
			get
			{
				return topMargin;
			}
			set
			{
				topMargin = value;
			}
		}
		public int Zoom
		{
			get
			{
				return zoom;
			}
			set
			{
				zoom = value;
			}
		}
	}
}
