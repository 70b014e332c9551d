using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Drawing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Printing;

namespace GrapeCity.Spreadsheet.Printing
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class PageSetup : IPageSetup, ICloneable<IPageSetup>
	{
		private Worksheet _worksheet;
		internal string _headerCode;
		internal string _footerCode;
		private double _topMargin;
		private double _bottomMargin;
		private double _leftMargin;
		private double _rightMargin;
		private double _headerMargin;
		private double _footerMargin;
		private int _zoom;
		private int _fitToPagesTall;
		private int _fitToPagesWide;
		internal uint _horizontalDpi;
		internal uint _verticalDpi;
		private bool _scaleWithDocHeaderFooter;
		private bool _centerVertically;
		private bool _centerHorizontally;
		private bool _alignMarginsHeaderFooter;
		private bool _blackAndWhite;
		private bool _printNotes;
		private bool _oddAndEvenPagesHeaderFooter;
		private bool _printGridlines;
		private bool _draft;
		private bool? _printHeadings;
		private bool? _printRowHeader;
		private bool? _printColumnHeader;
		private bool _differentFirstPageHeaderFooter;
		private PageOrientation _orientation;
		private PrintLocation _printComments;
		private PaperSize _paperSize;
		private Order _order;
		private PrintErrors _printErrors;
		private int _firstPageNumber;
		internal PageSetup _firstPage;
		internal PageSetup _evenPage;
		private PageSetup _parent;
		private bool _fitToPages;
		internal Graphic _leftHeaderPicture;
		internal Graphic _centerHeaderPicture;
		internal Graphic _rightHeaderPicture;
		internal Graphic _leftFooterPicture;
		internal Graphic _centerFooterPicture;
		internal Graphic _rightFooterPicture;
		internal string _rawHeader;
		internal string _rawFooter;
		private CellComments _cellComments;
		public const int FIRSTPAGENUMBER_MAX = 32767;
		public const int FIRSTPAGENUMBER_MIN = -32765;

		/// <summary>
		/// Creates a copy of this page setup.
		/// </summary>
		public IPageSetup Clone()
		{
			// The clone keeps the same worksheet and parent, so a cloned child page setup still
			// reads its inherited values from the original parent.
			PageSetup pageSetup = new PageSetup(this._worksheet, this._parent);
			CopyTo(pageSetup);
			return pageSetup;
		}

		internal void CopyTo(PageSetup target)
		{
			target._headerCode = _headerCode;
			target._footerCode = _footerCode;

			target._topMargin = this._topMargin;
			target._bottomMargin = this._bottomMargin;
			target._leftMargin = this._leftMargin;
			target._rightMargin = this._rightMargin;
			target._headerMargin = this._headerMargin;
			target._footerMargin = this._footerMargin;
			target._zoom = this._zoom;
			target._fitToPagesTall = this._fitToPagesTall;
			target._fitToPagesWide = this._fitToPagesWide;
			target._scaleWithDocHeaderFooter = this._scaleWithDocHeaderFooter;
			target._centerVertically = this._centerVertically;
			target._centerHorizontally = this._centerHorizontally;
			target._alignMarginsHeaderFooter = this._alignMarginsHeaderFooter;
			target._blackAndWhite = this._blackAndWhite;
			target._printHeadings = this._printHeadings;
			target._printNotes = this._printNotes;
			target._oddAndEvenPagesHeaderFooter = this._oddAndEvenPagesHeaderFooter;
			target._printGridlines = this._printGridlines;
			target._draft = this._draft;
			target._differentFirstPageHeaderFooter = this._differentFirstPageHeaderFooter;
			target._orientation = this._orientation;
			target._printComments = this._printComments;
			target._paperSize = this._paperSize;
			target._order = this._order;
			target._printErrors = this._printErrors;
			target._cellComments = this._cellComments;
			target._firstPageNumber = this._firstPageNumber;
			target._fitToPages = this._fitToPages;

			// Child setups are copied only when the source has them. The target's FirstPage and
			// EvenPage getters create the target's children on demand.
			_firstPage?.CopyTo(target.FirstPage);
			_evenPage?.CopyTo(target.EvenPage);
			_leftHeaderPicture?.CopyTo(target.LeftHeaderPicture);
			_centerHeaderPicture?.CopyTo(target.CenterHeaderPicture);
			_rightHeaderPicture?.CopyTo(target.RightHeaderPicture);
			_leftFooterPicture?.CopyTo(target.LeftFooterPicture);
			_centerFooterPicture?.CopyTo(target.CenterFooterPicture);
			_rightFooterPicture?.CopyTo(target.RightFooterPicture);

			target._rawFooter = _rawFooter;
			target._rawHeader = _rawHeader;
			target._printColumnHeader = this._printColumnHeader;
			target._printRowHeader = this._printRowHeader;
		}

		internal PageSetup(Worksheet worksheet, PageSetup pageSetupOwner)
		{
			_worksheet = worksheet;
			_parent = pageSetupOwner;

			// These are the defaults that IsDefault and IsDefaultHeaderFooter compare against.
			// Change both places together.
			_alignMarginsHeaderFooter = _scaleWithDocHeaderFooter = true;
			_topMargin = _bottomMargin = 0.75;
			_headerMargin = _footerMargin = 0.3;
			_leftMargin = _rightMargin = 0.7;

			// -4105 is stored as the default first page number, and IsDefault tests for that same
			// value.
			FirstPageNumber = -4105;
			_fitToPagesTall = 1;
			_fitToPagesWide = 1;

			this.Order = Order.DownThenOver;
			Orientation = PageOrientation.Auto;
			this.PaperSize = PaperSize.PaperLetter;
			PrintComments = PrintLocation.PrintNoComments;
			this.PrintErrors = PrintErrors.Displayed;
			// Setting PrintHeadings here also sets the row and column header flags to false,
			// rather than leaving them null.
			PrintHeadings = false;
			_zoom = 100;
			Collated = true;
			if (_worksheet != null)
			{
				// Without a worksheet, black-and-white printing stays false.
				BlackAndWhite = _worksheet.DefaultBlackAndWhite;
			}
		}

		IGraphic IPageSetup.CenterFooterPicture
		{
			get
			{
				return this.CenterFooterPicture;
			}
		}

		internal Graphic CenterFooterPicture
		{
			get
			{
				// The picture is created on first access and cached. Reading this property
				// therefore allocates a slot, which ContainsPictures then treats as present only
				// if it holds media. This requires _worksheet to be non-null.
				Graphic graphic = _centerFooterPicture;
				if (graphic == null)
				{
					_centerFooterPicture = graphic = new Graphic(_worksheet._workbook);
				}
				return graphic;
			}
		}

		IGraphic IPageSetup.CenterHeaderPicture
		{
			get
			{
				return this.CenterHeaderPicture;
			}
		}

		internal Graphic CenterHeaderPicture
		{
			get
			{
				Graphic graphic = _centerHeaderPicture;
				if (graphic == null)
				{
					_centerHeaderPicture = graphic = new Graphic(_worksheet._workbook);
				}
				return graphic;
			}
		}

		IGraphic IPageSetup.LeftFooterPicture
		{
			get
			{
				return this.LeftFooterPicture;
			}
		}

		internal Graphic LeftFooterPicture
		{
			get
			{
				Graphic graphic = _leftFooterPicture;
				if (graphic == null)
				{
					_leftFooterPicture = graphic = new Graphic(_worksheet._workbook);
				}
				return graphic;
			}
		}

		IGraphic IPageSetup.LeftHeaderPicture
		{
			get
			{
				return this.LeftHeaderPicture;
			}
		}

		internal Graphic LeftHeaderPicture
		{
			get
			{
				Graphic graphic = _leftHeaderPicture;
				if (graphic == null)
				{
					_leftHeaderPicture = graphic = new Graphic(_worksheet._workbook);
				}
				return graphic;
			}
		}

        internal bool ContainsPictures()
        {
			// A picture counts as present when its media has content or its media reference holds
			// data. Slots that were never touched stay null, so reading them here does not
			// allocate them.
			if ((this._leftHeaderPicture == null
				|| (this._leftHeaderPicture._media.Data == null
					&& (this._leftHeaderPicture._mediaRef == null
						|| this._leftHeaderPicture._mediaRef.Data == null)))
					&& (this._centerHeaderPicture == null
					|| (this._centerHeaderPicture._media.Data == null
						&& (this._centerHeaderPicture._mediaRef == null
							|| this._centerHeaderPicture._mediaRef.Data == null)))
					&& (this._rightHeaderPicture == null
					|| (this._rightHeaderPicture._media.Data == null
						&& (this._rightHeaderPicture._mediaRef == null
							|| this._rightHeaderPicture._mediaRef.Data == null)))
					&& (this._leftFooterPicture == null
					|| (this._leftFooterPicture._media.Data == null
						&& (this._leftFooterPicture._mediaRef == null
						|| this._leftFooterPicture._mediaRef.Data == null)))
					&& (this._centerFooterPicture == null
					|| (this._centerFooterPicture._media.Data == null
						&& (this._centerFooterPicture._mediaRef == null
							|| this._centerFooterPicture._mediaRef.Data == null)))
					&& (this._rightFooterPicture == null
					|| (this._rightFooterPicture._media.Data == null
						&& (this._rightFooterPicture._mediaRef == null
							|| this._rightFooterPicture._mediaRef.Data == null))))
				return false;

			return true;
        }

		IGraphic IPageSetup.RightFooterPicture
		{
			get
			{
				return this.RightFooterPicture;
			}
		}

		internal Graphic RightFooterPicture
		{
			get
			{
				Graphic graphic = _rightFooterPicture;
				if (graphic == null)
				{
					_rightFooterPicture = graphic = new Graphic(_worksheet._workbook);
				}
				return graphic;
			}
		}

		IGraphic IPageSetup.RightHeaderPicture
		{
			get
			{
				return this.RightHeaderPicture;
			}
		}

		internal Graphic RightHeaderPicture
		{
			get
			{
				Graphic graphic = _rightHeaderPicture;
				if (graphic == null)
				{
					_rightHeaderPicture = graphic = new Graphic(_worksheet._workbook);
				}
				return graphic;
			}
		}


		/// <summary>
		/// Gets or sets the header string that is printed in the center position.
		/// </summary>
		/// <remarks>
		/// The header string usually contains the substitution commands, visit
		/// <see cref="T:GrapeCity.Spreadsheet.Printing.TextHeaderFooterParser"/> for more information.
		/// </remarks>
		public string CenterHeader
		{
			get
			{
				TextHeaderFooterParser textHeaderFooterParser = new TextHeaderFooterParser(
														_worksheet._workbook,
														this._headerCode,
														true);
				textHeaderFooterParser.ParseSection(HeaderFooterParser.Section.Center);
				return textHeaderFooterParser.CenterCode;
			}
			set
			{
				TextHeaderFooterParser textHeaderFooterParser =
					new TextHeaderFooterParser(this._worksheet._workbook, this._headerCode, true);
				// All sections are parsed so that left and right survive while the center is
				// replaced. The other section setters rely on the same parse.
				textHeaderFooterParser.ParseSection(HeaderFooterParser.Section.Any);
				this._headerCode = MakeHeaderFooterString(textHeaderFooterParser.LeftCode, value, textHeaderFooterParser.RightCode);
			}
		}

		/// <summary>
		/// Gets or sets the footer string that is printed in the center position.
		/// </summary>
		/// <remarks>
		/// The footer string usually contains the substitution commands, visit
		/// <see cref="T:GrapeCity.Spreadsheet.Printing.TextHeaderFooterParser"/> for more information.
		/// </remarks>
		public string CenterFooter
		{
			get
			{
				TextHeaderFooterParser textHeaderFooterParser = new TextHeaderFooterParser(
										_worksheet._workbook,
										this._footerCode,
										true);
				textHeaderFooterParser.ParseSection(HeaderFooterParser.Section.Center);
				return textHeaderFooterParser.CenterCode;
			}
			set
			{
				TextHeaderFooterParser textHeaderFooterParser =
					new TextHeaderFooterParser(this._worksheet._workbook, this._footerCode, true);
				textHeaderFooterParser.ParseSection(HeaderFooterParser.Section.Any);
				this._footerCode = MakeHeaderFooterString(textHeaderFooterParser.LeftCode, value, textHeaderFooterParser.RightCode);
			}
		}

		/// <summary>
		/// Gets or sets whether the header and footer on the first page is different with other pages.
		/// </summary>
		public bool DifferentFirstPageHeaderFooter
		{
			get
			{
				// A child always reports its parent's flag, even after this setter stores a value
				// on the child itself. Most getters below follow the same rule.
				if (_parent == null)
					return _differentFirstPageHeaderFooter;
				return _parent._differentFirstPageHeaderFooter;
			}
			set { _differentFirstPageHeaderFooter = value; }
		}

		/// <summary>
		/// Gets the <see cref="T:GrapeCity.Spreadsheet.Printing.PageSetup"/> object
		/// of the first page.
		/// </summary>
		public PageSetup FirstPage
		{
			get
			{
				if (this._firstPage == null)
				{
					_firstPage = new PageSetup(_worksheet, this);
				}
				return this._firstPage;
			}
		}

		IPageSetup IPageSetup.FirstPage
		{
			get
			{
				return this.FirstPage;
			}
		}

		/// <summary>
		/// Gets the <see cref="T:GrapeCity.Spreadsheet.Printing.PageSetup"/> object
		/// of the even page(page number is an even number).
		/// </summary>
		public PageSetup EvenPage
		{
			get
			{
				if (this._evenPage == null)
				{
					_evenPage = new PageSetup(_worksheet, this);
				}
				return this._evenPage;
			}
		}

		IPageSetup IPageSetup.EvenPage
		{
			get
			{
				return this.EvenPage;
			}
		}


		int IPageSetup.Zoom
		{
			get
			{
				return Zoom;
			}
			set
			{
				Zoom = value;
				this.InvalidatePageBreaks();
			}
		}

		/// <summary>
		/// Gets or sets a percentage that the sheet is enlarged or reduced when printed.
		/// </summary>
		/// <value>
		/// The percentage that the sheet is enlarged or reduced when printed, valid in [10,400],
		/// when it is set to 0, the sheet will be fit printed.
		/// Other values are ignored.
		/// </value>
		public int Zoom
		{
			get
			{
				// A child reports the parent's zoom, so a zoom set on a FirstPage or EvenPage
				// object has no visible effect.
				if (_parent == null)
					return _zoom;
				return _parent._zoom;
			}
			set
			{
				// Zero and the range 10 through 400 are accepted; any other value leaves the
				// current zoom unchanged without throwing. For example, 5 is ignored and 0 is
				// stored.
				if (value == 0 || value >= 10 && value <= 400)
				{
					_zoom = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of printed pages wide.
		/// </summary>
		/// <value>
		/// The value of this property should be a positive value,
		/// a value less than 1 is stored as the default value(-4105),
		/// which means the zoom percentage is used when prints.
		/// The default value is 1.
		/// <br/>
		/// <br/>
		/// Since it has nothing to do with the <see cref="T:GrapeCity.Spreadsheet.Printing.PageSetup.Zoom"/>,
		/// when the <see cref="T:GrapeCity.Spreadsheet.Printing.PageSetup.FitToPages"/> property is set to
		/// <LANGSTYLE value="Keyword">true</LANGSTYLE>, there's no need to set <see cref="T:GrapeCity.Spreadsheet.Printing.PageSetup.Zoom"/> to
		/// zero to fit the page.
		/// </value>
		public int FitToPagesWide
		{
			get
			{
				if (_parent == null)
					return this._fitToPagesWide;
				return this._parent._fitToPagesWide;
			}
			set
			{
				// Values below 1 are stored as -4105. For example, 0 becomes -4105 and is then
				// read back as -4105, not 0.
				this._fitToPagesWide = value >= 1 ? value:-4105;
			}
		}

		bool IPageSetup.FitToPages
		{
			get
			{
				return FitToPages;
			}
			set
			{
				FitToPages = value;
				InvalidatePageBreaks();
			}
		}

		/// <summary>
		/// Gets or sets a Boolean value that indicates whether the spreadsheet 
		/// adjusts the print size to fit a specified number of pages wide and high.
		/// </summary>
		public bool FitToPages
		{
			get
			{
				if (_parent == null)
					return this._fitToPages;
				return this._parent._fitToPages;
			}
			set
			{
				this._fitToPages = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of printed pages tall.
		/// </summary>
		/// <value>
		/// The value of this property should be a positive value,
		/// a value less than 1 is stored as the default value(-4105),
		/// which means the zoom percentage is used when prints.
		/// The default value is 1.
		/// <br/>
		/// <br/>
		/// Since it has nothing to do with the <see cref="T:GrapeCity.Spreadsheet.Printing.PageSetup.Zoom"/>,
		/// when the <see cref="T:GrapeCity.Spreadsheet.Printing.PageSetup.FitToPages"/> property is set to
		/// <LANGSTYLE value="Keyword">true</LANGSTYLE>, there's no need to set <see cref="T:GrapeCity.Spreadsheet.Printing.PageSetup.Zoom"/> to
		/// zero to fit the page.
		/// </value>
		public int FitToPagesTall
		{
			get
			{
				if (_parent == null)
					return this._fitToPagesTall;
				return this._parent._fitToPagesTall;
			}
			set
			{
				// The same -4105 substitution applies as for FitToPagesWide.
				this._fitToPagesTall = value >= 1 ? value : -4105;
			}
		}

		/// <summary>
		/// Gets or sets whether to scale the header/footer with the document when it is printed on a page.
		/// </summary>
		public bool ScaleWithDocHeaderFooter
		{
			get
			{
				if (_parent == null)
					return this._scaleWithDocHeaderFooter;
				return this._parent._scaleWithDocHeaderFooter;
			}
			set
			{
				this._scaleWithDocHeaderFooter = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to center the sheet vertically on the page when it is printed.
		/// </summary>
		public bool CenterVertically
		{
			get
			{
				if (_parent == null)
					return this._centerVertically;
				return this._parent._centerVertically;
			}
			set
			{
				this._centerVertically = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to center the printed worksheet horizontally on the page.
		/// </summary>
		public bool CenterHorizontally
		{
			get
			{
				if (_parent == null)
					return this._centerHorizontally;
				return this._parent._centerHorizontally;
			}
			set
			{
				this._centerHorizontally = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to align the margins with header and footer when the worksheet is printed on a page.
		/// </summary>
		public bool AlignMarginsHeaderFooter
		{
			get
			{
				if (_parent == null)
					return this._alignMarginsHeaderFooter;
				return this._parent._alignMarginsHeaderFooter;
			}
			set
			{
				this._alignMarginsHeaderFooter = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the worksheet is printed with all colors as black or shades of gray.
		/// </summary>
		public bool BlackAndWhite
		{
			get
			{
				if (_parent == null)
					return this._blackAndWhite;
				return this._parent._blackAndWhite;
			}
			set
			{
				this._blackAndWhite = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to print the row header.
		/// </summary>
		public bool? PrintRowHeader
		{
			get
			{
				if (this._parent == null)
					return this._printRowHeader;
				return this._parent._printRowHeader;
			}
			set
			{
				this._printRowHeader = value;
				// The combined headings flag is recomputed after the store and becomes null when
				// either side is unset. The getters used here return the parent's values on a
				// child, so on a child this mixes the parent's state into the child's
				// _printHeadings.
				if (!this.PrintColumnHeader.HasValue || !this.PrintRowHeader.HasValue)
					this._printHeadings = null;
				else
					this._printHeadings = this.PrintColumnHeader.Value || this.PrintRowHeader.Value;
			}
		}

		internal void PrintRowColumnHeaders(bool value)
        {
			// This sets all three flags at once with no parent lookup and no recomputation.
			_printColumnHeader = _printRowHeader = _printHeadings = value;
        }

		/// <summary>
		/// Gets or sets whether to print the column header.
		/// </summary>
		public bool? PrintColumnHeader
		{
			get
			{
				if (this._parent == null)
					return this._printColumnHeader;
				return this._parent._printColumnHeader;
			}
			set
			{
				this._printColumnHeader = value;
				if (!this.PrintColumnHeader.HasValue || !this.PrintRowHeader.HasValue)
					this._printHeadings = null;
				else
					this._printHeadings = this.PrintColumnHeader.Value || this.PrintRowHeader.Value;
			}
		}

		bool PrintColumnHeaderValue()
        {
			if (PrintColumnHeader.HasValue)
				return PrintColumnHeader.Value;
			// An unset flag falls back to whether the worksheet currently shows that header; with
			// no worksheet it is false.
			return _worksheet != null && _worksheet.ColumnHeader != null && _worksheet.ColumnHeader.Visible;
		}

		bool PrintRowHeaderValue()
		{
			if (PrintRowHeader.HasValue)
				return PrintRowHeader.Value;
			return _worksheet != null && _worksheet.RowHeader != null && _worksheet.RowHeader.Visible;
		}

		bool PrintHeadingValue()
		{
			if (_printHeadings.HasValue)
				return _printHeadings.Value;
			// An explicit combined flag wins; otherwise headings print if either header would.
			return PrintColumnHeaderValue() || PrintRowHeaderValue();
		}

		bool IPageSetup.PrintHeadings
		{
			get
			{
				return PrintHeadings;
			}
			set
			{
				PrintHeadings = value;
				InvalidatePageBreaks();
			}
		}

		/// <summary>
		/// Gets or sets whether to print row and column headings when the worksheet is printed.
		/// </summary>
		public bool PrintHeadings
		{
			get {
				// A child evaluates the parent's headings state, including the
				// worksheet-visibility fallback.
				if (_parent != null)
                {
					return _parent.PrintHeadingValue();
                }
				return PrintHeadingValue();
			}
			set
            {
				// Setting headings forces both individual header flags to the same value.
				this._printHeadings = value;
				this._printColumnHeader = value;
				this._printRowHeader = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to print the cell notes when the worksheet is printed.
		/// </summary>
		public bool PrintNotes
		{
			get
			{
				if (_parent == null)
					return this._printNotes;
				return this._parent._printNotes;
			}
			set
			{
				this._printNotes = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the header and footer on the odd pages and even pages are different.
		/// </summary>
		public bool OddAndEvenPagesHeaderFooter
		{
			get
			{
				if (_parent == null)
					return this._oddAndEvenPagesHeaderFooter;
				return this._parent._oddAndEvenPagesHeaderFooter;
			}
			set
			{
				this._oddAndEvenPagesHeaderFooter = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to print the cell gridlines when the worksheet is printed.
		/// </summary>
		public bool PrintGridlines
		{
			get
			{
				if (_parent == null)
					return this._printGridlines;
				return this._parent._printGridlines;
			}
			set
			{
				this._printGridlines = value;
			}
		}

		private bool TryGetSingleRangeRef(
					Expression expression, bool isColumn, out RangeReference rangeReference)
		{
			// Only a single reference whose source is this worksheet counts; references to other
			// sheets inside Print_Titles are skipped. A column title must span every row (whole
			// column, or rows 0 through _rowCount - 1), and a row title must span every column, so
			// one union can hold both kinds and each getter picks out its own.
			if (expression is SourceConstantOperatorExpression sce && (object)sce._source == (object)this._worksheet)
			{
				rangeReference = sce._rangeRef;
				if (isColumn)
				{
					if (rangeReference.IsWholeColumn || (rangeReference.Column > -1 &&
						rangeReference.Row == 0 && rangeReference.Row2 ==
						_worksheet._rowCount - 1))
						return true;
				}
				else
				{
					if (rangeReference.IsWholeRow || (rangeReference.Row > -1 &&
						rangeReference.Column == 0 && rangeReference.Column2 ==
						_worksheet._columnCount - 1))
						return true;
				}
			}
			// The out value is reset to Empty on every failed path, so callers can use it without
			// checking whether the source matched.
			rangeReference = RangeReference.Empty;
			return false;
		}

		Reference IPageSetup.PrintTitleColumns
		{
			get
			{
				return PrintTitleColumns;
			}
			set
			{
				PrintTitleColumns = value;
				InvalidatePageBreaks();
			}
		}

		Reference IPageSetup.PrintTitleRows
		{
			get
			{
				return PrintTitleRows;
			}
			set
			{
				PrintTitleRows = value;
				InvalidatePageBreaks();
			}
		}

		/// <summary>
		/// Gets or sets the cell range contains all of the columns to repeat on the left side of every page of the worksheet.
		/// </summary>
		public Reference PrintTitleColumns
		{
			get
			{
				// First-page and even-page children have no defined names of their own, so they
				// always report the root page setup's titles.
				if (_parent != null)
					return _parent.PrintTitleColumns;
				var names = _worksheet._workbook._names;
				DefinedName definedName = names.GetInternal("Print_Titles", _worksheet);
				if (definedName != null)
				{
					Expression expression = definedName._expression;
					if (expression != null)
					{
						if (expression._exprType == ExpressionTypes.SourceConstantOperator)
						{
							if (TryGetSingleRangeRef(expression, true, out var rangeReference))
								return (Reference)rangeReference;
						}
						else
						{
							int count = expression.ExpressionCount;
							for (int i = 0; i < count; i++)
							{
								if (TryGetSingleRangeRef(expression.GetExpression(i), true, out var rangeReference))
									return (Reference)rangeReference;
							}
						}
					}
				}
				return Reference.Empty;
			}

			set
			{
				var worksheet = this._worksheet;
				var names = worksheet._workbook._names;
				DefinedName definedName = names.GetInternal("Print_Titles", worksheet);
				// The current title rows are read before Print_Titles is rewritten, because the
				// defined name holds both the rows and the columns and the rows must be carried
				// into the new expression.
				RangeReference rr = (RangeReference)this.PrintTitleRows;
				// A value with a non-negative Row is not a whole-column reference and is silently
				// ignored; nothing is written in that case.
				if (value.Row < 0)
				{
					if (value.IsEmpty())
					{
						if (definedName != null)
						{
							// Clearing the columns deletes the name only when no title rows
							// remain; otherwise the name is rewritten to refer to the rows alone.
							if (rr.IsEmpty())
								definedName.DeleteInternal(false);
							else
							{
								var localExpression = new ReferenceSourceExpression(worksheet);
								var expression = new SourceConstantOperatorExpression(localExpression,
									RangeReferenceExpression.Create(ref rr, null), worksheet, rr);
								names.SetRefersTo(definedName, expression);
							}
						}
					}
					else
					{
						var localExpression = new ReferenceSourceExpression(worksheet);
						RangeReference rangeReference = (RangeReference)value;
						Expression expression = new SourceConstantOperatorExpression(localExpression,
							RangeReferenceExpression.Create(ref rangeReference, null), worksheet, (RangeReference)value);
						if (!rr.IsEmpty())
						{
							var expression2 = new SourceConstantOperatorExpression(localExpression,
								RangeReferenceExpression.Create(ref rr, null), worksheet, rr);
							// The union keeps the columns first and the rows second. The
							// PrintTitleRows setter builds the same order, so both setters write
							// Print_Titles the same way.
							expression = UnionOperatorExpression.Create(expression, expression2);
						}
						if (definedName == null)
						{
							// Creating the name raises the creation notification; rewriting an
							// existing name goes through SetRefersTo instead.
							definedName = names.CreateInternal("Print_Titles", expression, null, worksheet, worksheet);
							names.OnDefinedNameCreated(definedName, false);
						}
						else
						{
							names.SetRefersTo(definedName, expression);
                        }
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the cell range contains all of the rows to repeat on the top side of every page of the worksheet.
		/// </summary>
		public Reference PrintTitleRows
		{
			get
			{
				if (_parent != null)
					return _parent.PrintTitleRows;
				var names = _worksheet._workbook._names;
				DefinedName definedName = names.GetInternal("Print_Titles", _worksheet);
				if (definedName != null)
				{
					Expression expression = definedName._expression;
					if (expression != null)
					{
						if (expression._exprType == ExpressionTypes.SourceConstantOperator)
						{
							if (TryGetSingleRangeRef(expression, false, out var rangeReference))
								return (Reference)rangeReference;
						}
						else
						{
							int count = expression.ExpressionCount;
							for (int i = 0; i < count; i++)
							{
								if (TryGetSingleRangeRef(expression.GetExpression(i), false, out var rangeReference))
									return (Reference)rangeReference;
							}
						}
					}
				}
				return Reference.Empty;
			}

			set
			{
				var worksheet = this._worksheet;
				var names = worksheet._workbook._names;
				DefinedName definedName = names.GetInternal("Print_Titles", worksheet);
				// The current title columns are read before Print_Titles is rewritten so that they
				// survive the change to the rows.
				RangeReference rr = (RangeReference)this.PrintTitleColumns;
				// A value with a non-negative Column is not a whole-row reference and is silently
				// ignored.
				if (value.Column < 0)
				{
					if (value.IsEmpty())
					{
						if (definedName != null)
						{
							rr = (RangeReference)this.PrintTitleColumns;
							if (rr.IsEmpty())
								definedName.DeleteInternal(false);
							else
							{
								var localExpression = new ReferenceSourceExpression(worksheet);
								var expression = new SourceConstantOperatorExpression(localExpression,
										RangeReferenceExpression.Create(ref rr, null), worksheet, rr);
								names.SetRefersTo(definedName, expression);
							}
						}
					}
					else
					{
						var localExpression = new ReferenceSourceExpression(worksheet);
						RangeReference rangeReference = (RangeReference)value;
						Expression expression = new SourceConstantOperatorExpression(localExpression,
							RangeReferenceExpression.Create(ref rangeReference, null), worksheet, (RangeReference)value);
						if (!rr.IsEmpty())
						{
							var expression2 = new SourceConstantOperatorExpression(localExpression,
								RangeReferenceExpression.Create(ref rr, null), worksheet, rr);
							// expression2 (the columns) goes first, which matches the order the
							// PrintTitleColumns setter produces.
							expression = UnionOperatorExpression.Create(expression2, expression);
						}
						if (definedName == null)
						{
							definedName = names.CreateInternal("Print_Titles", expression, null, worksheet, worksheet);
							names.OnDefinedNameCreated(definedName, false);
						}
						else
						{
							names.SetRefersTo(definedName, expression);
						}
					}
				}
			}
		}

		Reference IPageSetup.PrintArea
		{
			get
			{
				return PrintArea;
			}
			set
			{
				PrintArea = value;
				InvalidatePageBreaks();
			}
		}

		/// <summary>
		/// Gets or sets the rangle of cells that is printed. 
		/// </summary>
		public Reference PrintArea
		{
			get
			{
				// Children delegate to the root, so every page variant shares one print area.
				if (_parent != null)
					return _parent.PrintArea;
				var worksheet = this._worksheet;
				var workbook = worksheet._workbook;
				var names = workbook._names;
				DefinedName definedName = names.GetInternal("Print_Area", worksheet);
				// The getter falls back to a workbook-level Print_Area only when it is marked
				// built-in; a user-defined name with the same text is ignored.
				if (definedName == null)
				{
					definedName = names.GetInternal("Print_Area", null);
					if (definedName != null && (definedName._flags & DefinedName.DefinedNameFlags.BuiltIn) == 0)
						definedName = null;
				}
				RangeReference rangeReference = SpreadsheetHelper.GetDefinedNameRef(
					definedName, workbook, worksheet, out var refersToSheet);
				// A print area whose reference resolves to another sheet is reported as empty for
				// this sheet.
				if ((object)worksheet != (object)refersToSheet)
					return Reference.Empty;
				return (Reference)rangeReference;
			}
			set
			{
				var worksheet = this._worksheet;
				var workbook = worksheet._workbook;
				var names = workbook._names;
				DefinedName definedName =
					names.GetInternal("Print_Area", worksheet);
				// The setter looks for a sheet-level name first, then for a built-in
				// workbook-level name that refers to this sheet. A built-in workbook-level name
				// that refers to another sheet is left alone and is not overwritten.
				if(definedName == null
					)
				{
					definedName = names.GetInternal("Print_Area", null);
					if (definedName != null && (definedName._flags & DefinedName.DefinedNameFlags.BuiltIn) != 0)
					{
						SpreadsheetHelper.GetDefinedNameRef(
									definedName, workbook, worksheet, out var refersToSheet);
						if ((object)worksheet != (object)refersToSheet)
                        {
							definedName = null;
						}
					}
					else
					{
						definedName = null;
					}
				}
				if (value.IsEmpty())
				{
					// An empty value deletes the name if one was found; with no name it does
					// nothing.
					definedName?.DeleteInternal(false);
				}
				else
				{
					var localExpression = new ReferenceSourceExpression(worksheet);
					var rr = (RangeReference)value;
					// A single cell is stored as a cell reference expression and anything larger
					// as a range expression.
					var expression = new SourceConstantOperatorExpression(localExpression,
						rr.IsOneCell() ? CellReferenceExpression.Create(rr._topLeft, null) :
						RangeReferenceExpression.Create(ref rr, null), worksheet, (RangeReference)value);
					if (definedName == null)
					{
						definedName = names.CreateInternal("Print_Area", expression, null, worksheet, worksheet);
						names.OnDefinedNameCreated(definedName, false);
					}
					else
					{
						names.SetRefersTo(definedName, expression);
                    }
				}
            }
		}

		/// <summary>
		/// Gets or sets whether print quality drops out and the chart gridlines and borders are not printed.
		/// </summary>
		public bool Draft
		{
			get
			{
				if (_parent == null)
					return this._draft;
				return this._parent._draft;
			}
			set
			{
				this._draft = value;
			}
		}

		/// <summary>
		/// Gets or sets the page orientation that is used when the worksheet is printed.
		/// </summary>
		public PageOrientation Orientation
		{
			get
			{
				if (_parent == null)
					return this._orientation;
				return this._parent._orientation;
			}
			set
			{
				this._orientation = value;
			}
		}

		/// <summary>
		/// Gets or sets the page orientation that is used when the worksheet is printed.
		/// </summary>
		PageOrientation IPageSetup.Orientation
		{
			get
			{
				return Orientation;
			}
			set
			{
				// The setter does nothing when the value is unchanged, which avoids needless
				// invalidation. Chart sheets also need their layout recomputed because their page
				// size changes.
				if (Orientation != value)
				{
					Orientation = value;
					if (this._worksheet.Type == _WorksheetType.Chart)
						InvalidateChartSheet();
					InvalidatePageBreaks();
				}
			}
		}

		internal PrintLocation PrintComments
		{
			get
			{
				if (_parent == null)
					return this._printComments;
				return this._parent._printComments;
			}
			set
			{
				this._printComments = value;
			}
		}

		/// <summary>
		/// Gets or sets the paper size that is used when the document is printed.
		/// </summary>
		/// <remarks>If the <see cref="T:GrapeCity.Spreadsheet.Printing.PageSetup"/> is created by workbook,
		/// a <see cref="P:GrapeCity.Spreadsheet.Printing.PageSetup.PaperSize"/> of the <see cref="T:GrapeCity.Spreadsheet.Printing.PrintDocument"/> can
		/// specify the real printer paper size.</remarks>
		public PaperSize PaperSize
		{
			get
			{
				if (_parent == null)
					return this._paperSize;
				return this._parent._paperSize;
			}
			set
			{
				this._paperSize = value;
			}
		}

		/// <summary>
		/// Gets or sets the paper size that is used when the document is printed.
		/// </summary>
		/// <remarks>If the <see cref="T:GrapeCity.Spreadsheet.Printing.PageSetup"/> is created by workbook,
		/// a <see cref="P:GrapeCity.Spreadsheet.Printing.PageSetup.PaperSize"/> of the <see cref="T:GrapeCity.Spreadsheet.Printing.PrintDocument"/> can
		/// specify the real printer paper size.</remarks>
		PaperSize IPageSetup.PaperSize
		{
			get
			{
				return this.PaperSize;
			}
			set
			{
				if (this.PaperSize != value)
				{
					this.PaperSize = value;
					if (this._worksheet.Type == _WorksheetType.Chart)
						InvalidateChartSheet();
					InvalidatePageBreaks();
				}
			}
		}

		/// <summary>
		/// Gets or sets the order in which the worksheet data goes down and to the right.
		/// </summary>
		public Order Order
		{
			get
			{
				if (_parent == null)
					return this._order;
				return this._parent._order;
			}
			set
			{
				this._order = value;
			}
		}

		/// <summary>
		/// Gets or sets where to print the cell comments when the worksheet is printed.
		/// </summary>
		public CellComments CellComments
		{
			get
			{
				if (_parent == null)
					return this._cellComments;
				return this._parent._cellComments;
			}
			set
			{
				this._cellComments = value;
			}
		}

		/// <summary>
		/// Gets or sets how to print the cell error messages when the worksheet is printed.
		/// </summary>
		public PrintErrors PrintErrors
		{
			get
			{
				if (_parent == null)
					return this._printErrors;
				return this._parent._printErrors;
			}
			set
			{
				this._printErrors = value;
			}
		}

		/// <summary>
		/// Gets or sets the page number of the first printed page.
		/// </summary>
		public int FirstPageNumber
		{
			get
			{
				if (_parent == null)
					return this._firstPageNumber;
				return this._parent._firstPageNumber;
			}
			set
			{
				this._firstPageNumber = value;
			}
		}

		/// <summary>
		/// Gets or sets the distance between the top edge of the page and the top edge of the body of the worksheet.
		/// </summary>
		public double TopMargin
		{
			get
			{
				if (_parent == null)
					return this._topMargin;
				return this._parent._topMargin;
			}
			set
			{
				this._topMargin = value;
			}
		}

		double IPageSetup.TopMargin
		{
			get
			{
				return TopMargin;
			}
			set
			{
				if (TopMargin != value)
				{
					TopMargin = value;
					if (this._worksheet.Type == _WorksheetType.Chart)
						InvalidateChartSheet();
					InvalidatePageBreaks();
				}
			}
		}

		/// <summary>
		/// Gets or sets the distance between the right edge of the page and the right edge of the body of the worksheet.
		/// </summary>
		public double RightMargin
		{
			get
			{
				if (_parent == null)
					return this._rightMargin;
				return this._parent._rightMargin;
			}
			set
			{
				this._rightMargin = value;
			}
		}

		double IPageSetup.RightMargin
		{
			get
			{
				return RightMargin;
			}
			set
			{
				if (RightMargin != value)
				{
					RightMargin = value;
					if (this._worksheet.Type == _WorksheetType.Chart)
						InvalidateChartSheet();
					InvalidatePageBreaks();
				}
			}
		}

		/// <summary>
		/// Gets or sets the distance between the bottom edge of the page and the bottom edge of the body of the worksheet.
		/// </summary>
		public double BottomMargin
		{
			get
			{
				if (_parent == null)
					return this._bottomMargin;
				return this._parent._bottomMargin;
			}
			set
			{
				this._bottomMargin = value;
			}
		}

		double IPageSetup.BottomMargin
		{
			get
			{
				return BottomMargin;
			}
			set
			{
				if (BottomMargin != value)
				{
					BottomMargin = value;
					if (this._worksheet.Type == _WorksheetType.Chart)
						InvalidateChartSheet();
					InvalidatePageBreaks();
				}
			}
		}

		/// <summary>
		/// Gets or sets the distance between the left edge of the page and the left edge of the body of the worksheet.
		/// </summary>
		public double LeftMargin
		{
			get
			{
				if (_parent == null)
					return this._leftMargin;
				return this._parent._leftMargin;
			}
			set
			{
				this._leftMargin = value;
			}
		}

		double IPageSetup.LeftMargin
		{
			get
			{
				return LeftMargin;
			}
			set
			{
				if (LeftMargin != value)
				{
					LeftMargin = value;
					if (this._worksheet.Type == _WorksheetType.Chart)
						InvalidateChartSheet();
					InvalidatePageBreaks();
				}
			}
		}

        private void InvalidatePageBreaks()
        {
			// A view refresh is requested only while page breaks are displayed, since otherwise
			// nothing visible depends on the page layout.
			if (((IWorksheet)_worksheet).DisplayPageBreaks)
				_worksheet._workbookSet._uiManager.Invalidate(_worksheet._workbook, 
					ActionCategory.View);
		}

		internal void InvalidateChartSheet()
        {
			_worksheet._workbookSet._uiManager.Invalidate(_worksheet._workbook, 
				ActionCategory.Layout | ActionCategory.View);
			if (_worksheet._drawing != null)
			{
				var chart= _worksheet._drawing._chartObjects;
				// Only the first chart object on the sheet is relaid out.
				if (chart.Length > 0)
				{
					var drawingObject = chart._innerArray[0].Parent;
					_worksheet._drawing.InvalidateLayout(drawingObject, true, false, true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the distance between the header and the top edge of the worksheet.
		/// </summary>
		public double HeaderMargin
		{
			get
			{
				if (_parent == null)
					return this._headerMargin;
				return this._parent._headerMargin;
			}
			set
			{
				this._headerMargin = value;
			}
		}

		/// <summary>
		/// Gets or sets the distance between the footer and the bottom edge of the worksheet.
		/// </summary>
		public double FooterMargin
		{
			get
			{
				if (_parent == null)
					return this._footerMargin;
				return this._parent._footerMargin;
			}
			set
			{
				this._footerMargin = value;
			}
		}

		/// <summary>
		/// Gets or sets the footer string that is printed in the right position.
		/// </summary>
		/// <remarks>
		/// The footer string usually contains the substitution commands, visit
		/// <see cref="T:GrapeCity.Spreadsheet.Printing.TextHeaderFooterParser"/> for more information.
		/// </remarks>
		public string RightFooter
		{
			get
			{
				TextHeaderFooterParser textHeaderFooterParser =
					new TextHeaderFooterParser(this._worksheet._workbook, this._footerCode, true);
				textHeaderFooterParser.ParseSection(HeaderFooterParser.Section.Right);
				return textHeaderFooterParser.RightCode;
			}

			set
			{
				TextHeaderFooterParser textHeaderFooterParser =
					new TextHeaderFooterParser(this._worksheet._workbook, this._footerCode, true);
				textHeaderFooterParser.ParseSection(HeaderFooterParser.Section.Any);
				this._footerCode = MakeHeaderFooterString(textHeaderFooterParser.LeftCode, textHeaderFooterParser.CenterCode, value);
			}
		}

		private string MakeHeaderFooterString(string left, string center, string right)
		{
			// Sections that are null or empty are dropped together with their marker. For example,
			// left "A", center empty and right "B" produce "&LA&RB".
			var result = (String.IsNullOrEmpty(left) ? String.Empty : "&L") + left +
				(String.IsNullOrEmpty(center) ? String.Empty : "&C") + center;
			if (String.IsNullOrEmpty(right))
			{
				return result;
			}
			return result + "&R" + right;
		}

		/// <summary>
		/// Sets the header/footer text
		/// </summary>
		/// <param name="code">The header/footer text.</param>
		/// <param name="rawCode">The raw header/footer text.</param>
		/// <param name="isHeader">Whether the text is a Header.</param>
		public void SetHeaderFooter(string code, string rawCode, bool isHeader)
        {
			// The parsed code and the raw text are stored together, with no parsing or validation.
			if (isHeader)
			{
				_headerCode = code;
				_rawHeader = rawCode;
			}
			else
			{
				_footerCode = code;
				_rawFooter = rawCode;
			}
		}

		/// <summary>
		/// Gets or sets the header string that is printed in the right position.
		/// </summary>
		/// <remarks>
		/// The header string usually contains the substitution commands, visit
		/// <see cref="T:GrapeCity.Spreadsheet.Printing.TextHeaderFooterParser"/> for more information.
		/// </remarks>
		public string RightHeader
		{
			get
			{
				TextHeaderFooterParser textHeaderFooterParser =
					new TextHeaderFooterParser(this._worksheet._workbook, this._headerCode, true);
				textHeaderFooterParser.ParseSection(HeaderFooterParser.Section.Right);
				return textHeaderFooterParser.RightCode;
			}
			set
			{
				TextHeaderFooterParser textHeaderFooterParser =
					new TextHeaderFooterParser(this._worksheet._workbook, this._headerCode, true);
				textHeaderFooterParser.ParseSection(HeaderFooterParser.Section.Any);
				this._headerCode = MakeHeaderFooterString(textHeaderFooterParser.LeftCode, textHeaderFooterParser.CenterCode, value);
			}
		}

		/// <summary>
		/// Gets or sets the footer string that is printed in the left position.
		/// </summary>
		/// <remarks>
		/// The footer string usually contains the substitution commands, visit
		/// <see cref="T:GrapeCity.Spreadsheet.Printing.TextHeaderFooterParser"/> for more information.
		/// </remarks>
		public string LeftFooter
		{
			get
			{
				TextHeaderFooterParser textHeaderFooterParser =
					new TextHeaderFooterParser(this._worksheet._workbook, this._footerCode, true);
				textHeaderFooterParser.ParseSection(HeaderFooterParser.Section.Left);
				return textHeaderFooterParser.LeftCode;
			}
			set
			{
				TextHeaderFooterParser textHeaderFooterParser =
					new TextHeaderFooterParser(this._worksheet._workbook, this._footerCode, true);
				textHeaderFooterParser.ParseSection(HeaderFooterParser.Section.Any);
				this._footerCode = MakeHeaderFooterString(value, textHeaderFooterParser.CenterCode, textHeaderFooterParser.RightCode);
			}
		}

		/// <summary>
		/// Gets or sets the header string that is printed in the left position.
		/// </summary>
		/// <remarks>
		/// The header string usually contains the substitution commands, visit
		/// <see cref="T:GrapeCity.Spreadsheet.Printing.TextHeaderFooterParser"/> for more information.
		/// </remarks>
		public string LeftHeader
		{
			get
			{
				TextHeaderFooterParser textHeaderFooterParser =
					new TextHeaderFooterParser(this._worksheet._workbook, this._headerCode, true);
				textHeaderFooterParser.ParseSection(HeaderFooterParser.Section.Left);
				return textHeaderFooterParser.LeftCode;
			}
			set
			{
				TextHeaderFooterParser textHeaderFooterParser =
					new TextHeaderFooterParser(this._worksheet._workbook, this._headerCode, true);
				textHeaderFooterParser.ParseSection(HeaderFooterParser.Section.Any);
				this._headerCode = MakeHeaderFooterString(value, textHeaderFooterParser.CenterCode, textHeaderFooterParser.RightCode);
			}
		}

		/// <summary>
		/// The number of copies and the collated flag are not inherited from a parent, and CopyTo
		/// does not copy them.
		/// </summary>
		private int numberOfCopies;
		/// <summary>
		///  Gets or sets number of copies that is used when the page is printed
		/// </summary>
		public int NumberOfCopies
        {
			get
            {
				return numberOfCopies;
            }
			set
            {
				numberOfCopies = value;
            }
		}

		/// <summary>
		/// Gets or sets page collated that is used when the page is printed
		/// </summary>
		public bool Collated
		{
			get
			{
				return collated;
			}
			set
			{
				collated = value;
			}
		}

		private bool collated;

		/// <summary>
		/// Reads header and footer pageSetup
		/// </summary>
		internal void Read(System.Xml.XmlReader reader, bool isHeader, bool raw)
        {
			// The first Read moves onto the element's text node and the second moves past it.
			// Reading an empty element would therefore take the wrong value.
			reader.Read();
			if (isHeader)
            {
				if(raw)
                    _rawHeader = GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.UnescapeXml(reader.Value);
				else
					_headerCode = GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.UnescapeXml(reader.Value);
			}
			else
            {
				if(raw)
					_rawFooter = GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.UnescapeXml(reader.Value);
				else
					_footerCode = GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.UnescapeXml(reader.Value);
            }
			reader.Read();
		}

		/// <summary>
		/// Returns the header or footer text.
		/// </summary>
		/// <param name="isHeader">Specifies whether the text to discover is for the header.</param>
		/// <param name="raw">Specifies whether the text to discover is raw text.</param>
		/// <returns>Returns the string value of the header or footer.</returns>
		public string GetHeaderFooter(bool isHeader, bool raw = false)
        {
			if (raw)
			{
				if (isHeader)
					return this._rawHeader;
				return this._rawFooter;
			}
			else
			{
				if (isHeader)
					return this._headerCode;
				return this._footerCode;
			}
		}

		/// <summary>
		/// Checks if the PageSetup is at its default state.
		/// </summary>
		/// <returns>Returns <see cref="bool"/> value based on whether the current object's properties are equal to the default values.</returns>
		internal bool IsDefault()
        {
			// Letter, user-defined and unspecified paper sizes all count as default. A zoom of 0
			// is also treated as default alongside 100.
			if (this.PaperSize == PaperSize.PaperLetter ||
				this.PaperSize == PaperSize.PaperUser ||
				this.PaperSize == PaperSize.Unspecified)
			{
				if (this.FirstPageNumber == -4105 &&
					this.Orientation == PageOrientation.Auto &&
					this.BlackAndWhite == false &&
					this.Draft == false &&
					this._horizontalDpi == 0 &&
					this._verticalDpi == 0 &&
					this.NumberOfCopies <= 1 &&
					this.CellComments == CellComments.PrintNoComments &&
					this.PrintErrors == PrintErrors.Displayed &&
					this.FitToPagesTall == 1 &&
					this.FitToPagesWide == 1 &&
					(this.Zoom == 100 || this.Zoom == 0) &&
					this.Order == Order.DownThenOver)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns a value indicating whether header and footer properties are at its default values.
		/// </summary>
		internal bool IsDefaultHeaderFooter()
        {
			var evenPage = _evenPage;
			var firstPage = _firstPage;
			// Even-page and first-page children count only when they exist. Their other settings
			// are not compared, only their header and footer codes.
			if (this.AlignMarginsHeaderFooter &&
				!this.OddAndEvenPagesHeaderFooter &&
				!this.DifferentFirstPageHeaderFooter &&
				this.ScaleWithDocHeaderFooter &&
				string.IsNullOrEmpty(_headerCode) &&
				string.IsNullOrEmpty(_footerCode))
			{
				if (evenPage == null || (string.IsNullOrEmpty(evenPage._headerCode) &&
					string.IsNullOrEmpty(evenPage._footerCode)))
				{
					if (firstPage == null || (string.IsNullOrEmpty(firstPage._headerCode) &&
						string.IsNullOrEmpty(firstPage._footerCode)))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Sets the portrait orientation when an import starts.
		/// </summary>
		internal void InitializeImport()
		{
			// An import starts from portrait, not from the Auto orientation set by the
			// constructor, so a file that omits the orientation loads as portrait.
			this._orientation = PageOrientation.Portrait;
		}
	}
}
