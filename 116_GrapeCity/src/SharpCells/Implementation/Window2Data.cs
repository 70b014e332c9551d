/*
 * Per-worksheet window settings, stored as plain fields behind properties with no validation. The
 * one exception is PaneData, which is built on first access.
 */
namespace GrapeCity.SharpCells.Implementation
{
	/// <summary>Worksheet window attributes</summary>
	internal class Window2Data
	{
		private bool displayFormulas;
		/// <summary>
		/// Gridlines, headings, zeros and guts start on; every other flag starts off.
		/// </summary>
		private bool displayGridlines = true;
		private bool displayRowColumnHeaders = true;
		private bool hasFrozenPanes;
		private bool displayZeros = true;
		private bool headersColorNotDefault;
		private bool arabic;
		private bool displayGuts = true;
		private bool frozenNoSplit;
		private bool selected;
		private bool paged;
		private bool savedInPageBreakPreview;
		/// <summary>
		/// The top row and left column start at 0.
		/// </summary>
		private int topVisibleRow;
		private int leftVisibleColumn;
		/// <summary>
		/// Starts at 64 while HeadersColorNotDefault is false; the two values are set
		/// independently.
		/// </summary>
		private int headerColorIndex = 64;
		/// <summary>
		/// Both zoom values start at 0.
		/// </summary>
		private int zoomInPageBreakPreview;
		private int zoomInNormalView;
		private PaneData paneData;

		public Window2Data()
		{}

		public PaneData PaneData
		{
			get
			{
				// Created once and then returned on each call, so all callers share and edit one
				// PaneData.
				if(paneData == null)
					paneData = new PaneData();
				return paneData;
			}
		}

		public bool DisplayFormulas
		{
			get{return displayFormulas;}
			set { displayFormulas = value; }
		}

		public bool DisplayGridlines
		{
			get{return displayGridlines;}
			set { displayGridlines = value; }
		}

		public bool DisplayHeadings
		{
			get{return displayRowColumnHeaders;}
			set { displayRowColumnHeaders = value; }
		}

		/// <summary>
		/// FreezePanes and FrozenNoSplit are independent flags; setting one does not change the
		/// other.
		/// </summary>
		public bool FreezePanes
		{
			get{return hasFrozenPanes;}
			set { hasFrozenPanes = value; }
		}

		public bool DisplayZeros
		{
			get{return displayZeros;}
			set { displayZeros = value; }
		}

		public bool HeadersColorNotDefault
		{
			get{return headersColorNotDefault;}
			set { headersColorNotDefault = value; }
		}

		public bool Arabic
		{
			get{return arabic;}
			set { arabic = value; }
		}

		/// <summary>
		/// Stored separately from WsBoolData.DisplayGuts; setting one leaves the other unchanged.
		/// </summary>
		public bool DisplayGuts
		{
			get{return displayGuts;}
			set { displayGuts = value; }
		}

		public bool FrozenNoSplit
		{
			get{return frozenNoSplit;}
			set { frozenNoSplit = value; }
		}

		public bool Selected
		{
			get{return selected;}
			set { selected = value; }
		}

		public bool Paged
		{
			get{return paged;}
			set { paged = value; }
		}

		/// <summary>
		/// SavedInPageBreakPreview does not change which zoom value the getters return; both zoom
		/// values are stored as given.
		/// </summary>
		public bool SavedInPageBreakPreview
		{
			get{return savedInPageBreakPreview;}
			set { savedInPageBreakPreview = value; }
		}

		/// <summary>
		/// The setters accept any int, including negative values.
		/// </summary>
		public int TopVisibleRow
		{
			get{return topVisibleRow;}
			set { topVisibleRow = value; }
		}

		public int LeftVisibleColumn
		{
			get{return leftVisibleColumn;}
			set { leftVisibleColumn = value; }
		}

		public int HeaderColorIndex
		{
			get{return headerColorIndex;}
			set { headerColorIndex = value; }
		}

		public int ZoomInPageBreakPreview
		{
			get{return zoomInPageBreakPreview;}
			set { zoomInPageBreakPreview = value; }
		}

		public int ZoomInNormalView
		{
			get{return zoomInNormalView;}
			set { zoomInNormalView = value; }
		}
	}
}
