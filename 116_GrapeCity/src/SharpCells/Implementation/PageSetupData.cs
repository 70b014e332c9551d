/*
 * Print settings for one sheet, kept as plain fields with defaults and exposed through get/set
 * properties. No property validates its value. The only coupling between properties is that
 * setting PrintComments also sets PrintNotes.
 */
using GrapeCity.SharpCells.Implementation.Biff;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.Implementation
{
	internal class PageSetupData
	{
		#region Fields

		private bool blackAndWhite;

		private SheetData sheet;

		/// <summary>
		/// Top, bottom, left and right margins all default to 1.5, and the header and footer
		/// margins to 0.5.
		/// </summary>
		private double bottomMargin = 1.5;

		/// <summary>
		/// The six header and footer sections default to the empty string, not null, so they can be
		/// read without a null check.
		/// </summary>
		private string centerFooter = "";

		private string centerHeader = "";

		/// <summary>
		/// First page number defaults to 1, and fit-to-page defaults to one page tall by one page
		/// wide.
		/// </summary>
		private int number = 1;

		private int tall = 1;

		private int wide = 1;

		private double footerMargin = 0.5;

		private double headerMargin = 0.5;

		private bool hCenter;

		private string leftFooter = "";

		private string leftHeader = "";

		private double leftMargin = 1.5;

		internal bool NoPls;

		/// <summary>
		/// Defaults to portrait orientation on A4 paper, with comments not printed.
		/// </summary>
		private PageOrientation orientation = PageOrientation.Portrait;

		private PaperSize size = PaperSize.A4;

		private PrintLocation printComments = PrintLocation.NoComments;

		private PrintError printErrors;

		private bool printGridlines;

		/// <summary>
		/// Print quality defaults to 300 and zoom to 100.
		/// </summary>
		private int printQuality = 300;

		private bool printHeadings;

		private string rightFooter = "";

		private string rightHeader = "";

		private double rightMargin = 1.5;

		private bool notes;

		private double topMargin = 1.5;

		private int zoom = 100;

		private bool vCenter;

		private bool draft;

		/// <summary>
		/// Order starts at its enum default, as do PrintError, the draft flag and the other
		/// booleans without an initializer.
		/// </summary>
		private Order order;

		#endregion

		#region Constructors

		internal PageSetupData(SheetData sheet)
		{
			this.sheet = sheet;
		}

		#endregion

		#region Properties

		public bool BlackAndWhite
		{
			get { return blackAndWhite; }
			set { blackAndWhite = value; }
		}

		public double BottomMargin
		{
			get { return bottomMargin; }
			set { bottomMargin = value; }
		}

		public string CenterFooter
		{
			get { return centerFooter; }
			set { centerFooter = value; }
		}

		public string CenterHeader
		{
			get { return centerHeader; }
			set { centerHeader = value; }
		}

		public bool CenterHorizontally
		{
			get { return hCenter; }
			set { hCenter = value; }
		}

		public bool CenterVertically
		{
			get { return vCenter; }
			set { vCenter = value; }
		}

		public bool Draft
		{
			get { return draft; }
			set { draft = value; }
		}

		public int FirstPageNumber
		{
			get { return number; }
			set { number = value; }
		}

		public int FitToPagesTall
		{
			get { return tall; }
			set { tall = value; }
		}

		public int FitToPagesWide
		{
			get { return wide; }
			set { wide = value; }
		}

		public double FooterMargin
		{
			get { return footerMargin; }
			set { footerMargin = value; }
		}

		public double HeaderMargin
		{
			get { return headerMargin; }
			set { headerMargin = value; }
		}

		public string LeftFooter
		{
			get { return leftFooter; }
			set { leftFooter = value; }
		}

		public string LeftHeader
		{
			get { return leftHeader; }
			set { leftHeader = value; }
		}

		public double LeftMargin
		{
			get { return leftMargin; }
			set { leftMargin = value; }
		}

		public Order Order
		{
			get { return order; }
			set { order = value; }
		}

		public PageOrientation PageOrientation
		{
			get { return orientation; }
			set { orientation = value; }
		}

		public PaperSize PaperSize
		{
			get { return size; }
			set { size = value; }
		}

		public PrintLocation PrintComments
		{
			get { return printComments; }
			set
			{
				printComments = value;
				// NoComments turns PrintNotes off and any other value turns it on. Setting
				// PrintNotes directly does not change PrintComments, so the two can disagree.
				if (value == PrintLocation.NoComments)
				{
					this.PrintNotes = false;
				}
				else
				{
					this.PrintNotes = true;
				}
			}
		}

		public PrintError PrintError
		{
			get { return printErrors; }
			set { printErrors = value; }

		}

		public bool PrintGridlines
		{
			get { return printGridlines; }
			set { printGridlines = value; }
		}

		public bool PrintHeadings
		{
			get { return printHeadings; }
			set { printHeadings = value; }
		}

		public bool PrintNotes
		{
			get { return notes; }
			set { notes = value; }
		}

		public int PrintQuality
		{
			get { return printQuality; }
			set { printQuality = value; }
		}

		public string RightFooter
		{
			get { return rightFooter; }
			set { rightFooter = value; }
		}

		public string RightHeader
		{
			get { return rightHeader; }
			set { rightHeader = value; }
		}

		public double RightMargin
		{
			get { return rightMargin; }
			set { rightMargin = value; }
		}

		public double TopMargin
		{
			get { return topMargin; }
			set { topMargin = value; }
		}

		public int Zoom
		{
			get { return zoom; }
			set { zoom = value; }
		}

		#endregion
	}
}
