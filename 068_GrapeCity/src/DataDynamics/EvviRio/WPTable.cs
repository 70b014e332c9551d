/*
 * Lays out and paints one table in two modes chosen at construction: HTML tables, and the other
 * mode, whose row data comes in twips. SetWidthAndLocation places the table and sets its width,
 * then passes the available width to ComputeCellWidthsForHtmlTables or
 * ComputeCellWidthsForRTFTables, which turn every cell width into inches. ComputeRowColSpans turns
 * the MRCL entries and each cell's xWidth edge into RowSpan and ColSpan values, once per table.
 * ComputePadding and UpdateBordersForCell copy table-level padding and borders down to cells under
 * their flags. Render lets TableRender draw the whole table if it can; otherwise it renders the
 * visible rows and then the border lines.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Drawing;
using System.Text;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using GrapeCity.QuaveRen.Document.Section;

namespace DataDynamics.EvviRio
{
	#region WPTable class is responsible for rendering of the QuaveRen <table></table> node
	/// <summary>
	/// Table of WPTableRow rows holding WPTableCell cells; every row and cell read through Rows and
	/// Cells is cast to these types, so other row or cell types would throw InvalidCastException.
	/// </summary>
	internal class WPTable : BaseTable , ICloneable
    {
        #region CONSTANTS
        /// <summary>
        /// Row justification codes. SetWidthAndLocation switches on the Justification field by its
        /// raw values 1 and 2, not on these names.
        /// </summary>
        internal const int TROWJUST_LEFT = 0;
		internal const int TROWJUST_RIGHT = 1;
		internal const int TROWJUST_CENTER = 2;

		/// <summary>
		/// Indexes for the four sides of a cell border, in the order top, bottom, left, right.
		/// </summary>
		internal const int TCELLBORDER_TOP = 0;
		internal const int TCELLBORDER_BOTTOM = 1;
		internal const int TCELLBORDER_LEFT = 2;
		internal const int TCELLBORDER_RIGHT = 3;

		/// <summary>
		/// Row border indexes: the four outer sides as for cells, plus 4 and 5 for the inner
		/// horizontal and vertical lines.
		/// </summary>
		internal const int TROWBORDER_TOP = 0;
		internal const int TROWBORDER_BOTTOM = 1;
		internal const int TROWBORDER_LEFT = 2;
		internal const int TROWBORDER_RIGHT = 3;
		internal const int TROWBORDER_HORZ = 4;
		internal const int TROWBORDER_VERT = 5;

		/// <summary>
		/// Cell shading pattern codes; 6 through 11 are the dark forms of 0 through 5, in the same
		/// order.
		/// </summary>
		internal const int TCELLPATTERN_HORIZ = 0;
		internal const int TCELLPATTERN_VERT = 1;
		internal const int TCELLPATTERN_FDIAG = 2;
		internal const int TCELLPATTERN_BDIAG = 3;
		internal const int TCELLPATTERN_CROSS = 4;
		internal const int TCELLPATTERN_DCROSS = 5;
		internal const int TCELLPATTERN_DARKHORZ = 6;
		internal const int TCELLPATTERN_DARKVERT = 7;
		internal const int TCELLPATTERN_DARKFDIAG = 8;
		internal const int TCELLPATTERN_DARKBDIAG = 9;
		internal const int TCELLPATTERN_DARKCROSS = 10;
		internal const int TCELLPATTERN_DARKDCROSS = 11;

		/// <summary>
		/// Vertical alignment codes; 3 and up combine a text flow direction with alignment.
		/// </summary>
		internal const int TCELLVERTALIGN_TOP = 0;
		internal const int TCELLVERTALIGN_CENTER = 1;
		internal const int TCELLVERTALIGN_BOTTOM = 2;
		internal const int TCELLVERTALIGN_LRTB = 3;
		internal const int TCELLVERTALIGN_RLTB = 4;
		internal const int TCELLVERTALIGN_LRBT = 5;
		internal const int TCELLVERTALIGN_LRTBV = 6;
		internal const int TCELLVERTALIGN_RLTBV = 7;

		/// <summary>
		/// Padding and spacing side indexes below all share the order top, bottom, left, right;
		/// each U group is the matching unit slot for the group above it.
		/// </summary>
		internal const int TCELLPAD_TOP = 0;
		internal const int TCELLPAD_BOTTOM = 1;
		internal const int TCELLPAD_LEFT = 2;
		internal const int TCELLPAD_RIGHT = 3;

		internal const int TCELLPADU_TOP = 0;
		internal const int TCELLPADU_BOTTOM = 1;
		internal const int TCELLPADU_LEFT = 2;
		internal const int TCELLPADU_RIGHT = 3;

		internal const int TROWPAD_TOP = 0;
		internal const int TROWPAD_BOTTOM = 1;
		internal const int TROWPAD_LEFT = 2;
		internal const int TROWPAD_RIGHT = 3;

		internal const int TROWPADU_TOP = 0;
		internal const int TROWPADU_BOTTOM = 1;
		internal const int TROWPADU_LEFT = 2;
		internal const int TROWPADU_RIGHT = 3;

		internal const int TCELLSPACING_TOP = 0;
		internal const int TCELLSPACING_BOTTOM = 1;
		internal const int TCELLSPACING_LEFT = 2;
		internal const int TCELLSPACING_RIGHT = 3;

		internal const int TCELLSPACINGU_TOP = 0;
		internal const int TCELLSPACINGU_BOTTOM = 1;
		internal const int TCELLSPACINGU_LEFT = 2;
		internal const int TCELLSPACINGU_RIGHT = 3;

        /// <summary>
        /// Markers for table structure boundaries. Their values rise in nesting order (table 1, row
        /// 2, cell 3, cell end 4, row end 5, table end 6), not in the order they are declared here.
        /// </summary>
        internal const int TABLESTART = 1;
		internal const int TABLEEND = 6;
		internal const int TABLECELLSTART = 3;
		internal const int TABLECELLEND = 4;
		internal const int TABLEROWSTART = 2;
		internal const int TABLEROWEND = 5;
		#endregion CONSTANTS

		#region MergedRowColumnInfo structure is a helper structure to manipulate rowSpan and colSpan attributes of the table cell
		/// <summary>
		/// Grid position of a cell that starts a vertical merge: RowIndex picks the row in Rows and
		/// ColIndex the index in that row's Cells. DoRowSpans reads both to find the starting cell.
		/// </summary>
		internal struct MergedRowColumnInfo
		{
			public readonly int RowIndex;
			public readonly int ColIndex;

			internal MergedRowColumnInfo(int rowIndex, int colIndex)
			{
				RowIndex = rowIndex;
				ColIndex = colIndex;
			}
		}
        #endregion MergedRowColumnInfo structure is a helper structure to manipulate rowSpan and colSpan attributes of the table cell

		#region MergedRowColumnList is an ICloneable list of the MergedRowColumnInfo structures
		/// <summary>
		/// Clone copies the entries into a new list. Because the elements are structs, changes to
		/// the copy's list never reach the source.
		/// </summary>
		internal sealed class MergedRowColumnList : System.Collections.Generic.List<MergedRowColumnInfo>, ICloneable
		{
			public MergedRowColumnList()
			{
			}

			private MergedRowColumnList(System.Collections.Generic.IEnumerable<MergedRowColumnInfo> items)
				: base(items)
			{
			}

			/// <summary>
			/// Scans every entry for colIndex and keeps the largest RowIndex strictly below
			/// curRowIndex, or -1 when there is none. Example: entries (1,2), (4,2), (6,2) and
			/// GetRowIndex(5, 2) give 4, while GetRowIndex(1, 2) gives -1.
			/// </summary>
			internal int GetRowIndex(int curRowIndex, int colIndex)
			{
				int result = -1;
				foreach (MergedRowColumnInfo info in this)
				{
					if ((info.ColIndex == colIndex) && (info.RowIndex < curRowIndex) && (info.RowIndex > result))
						result = info.RowIndex;
				}
				return ((result == curRowIndex) ? -1 : result);
			}

			public object Clone()
			{
				return new MergedRowColumnList(this);
			}
		}
		#endregion MergedRowColumnList is an ICloneable list of the MergedRowColumnInfo structures
				
		#region Logic that is responsible for Cells sorting
		/// <summary>
		/// Ascending comparer for boxed int values, used by DoColSpans. It never returns 0: equal
		/// values return 1, and a null first argument returns -1.
		/// </summary>
		internal class AscendingSort : IComparer 
		{
			public int Compare(object obj1, object obj2)
			{
				// Falls through to -1 only when both arguments are null.
				if (!(obj1 == null && obj2 == null))
				{
					if (obj1 == null)
						return -1;

					int x = (int)obj1;
					int y = (int)obj2;

					if (x < y) 
						return -1;

					return 1;
				}
			
				return -1;
			}
		}
        #endregion Logic that is responsible for Cells sorting
		
		#region Fields

        #region Internal fields
        
        /// <summary>
        /// Character position of the table and, below, its end position. Both are printed by
        /// PrintCpAndEndP and carried over by Clone.
        /// </summary>
        internal int CharPosition;
        internal int endPos;

		/// <summary>
		/// When set, ComputePadding pushes CellPadding into cells of an HTML table that have no
		/// padding of their own, then clears the flag.
		/// </summary>
		internal bool m_bUpdateCellPadding;
		/// <summary>
		/// Gates UpdateBordersForCell; without it the table border is not copied into cells.
		/// </summary>
		internal bool updateBorderForCells;
		/// <summary>
		/// Once true, ComputeRowColSpans returns at once, so spans are worked out only once per
		/// table unless this is cleared.
		/// </summary>
		internal bool m_bRowColSpanComputed;
		internal bool NeedsReLayout;
		private readonly bool m_isHtmlTable;
		/// <summary>
		/// In ComputeCellWidthsForRTFTables this makes the table width the sum of the cell widths
		/// and skips subtracting borders from cells and from the table.
		/// </summary>
		internal bool isDesignTime;

		/// <summary>
		/// Border widths in inches; SetWidthAndLocation and ComputeCellWidthsForRTFTables subtract
		/// left plus right from the table width.
		/// </summary>
		private WPBorderWidth m_BorderWidth;

        #endregion Internal fields
        
        #region Private fields

        /// <summary>
        /// Merged-cell start positions read by DoRowSpans; Clone gives the copy its own list.
        /// </summary>
        private MergedRowColumnList m_mrcl = new MergedRowColumnList();
        /// <summary>
        /// Preferred table width. Both width methods convert it with CalculateValue and treat a
        /// value of zero or below as "use all available width".
        /// </summary>
        private NumericUnit realWidth = new NumericUnit();

        #endregion Private fields
        
        #region Protected fields

        /// <summary>
        /// SetWidthAndLocation moves an HTML table only for 1 (centred) and 2 (right edge on the
        /// content edge); the default 6 and any other value keep the current X.
        /// </summary>
        internal byte Justification = 6;

        #endregion Protected fields
        
        #endregion Fields
        
        #region Constructors
        
        /// <summary>
        /// Non-HTML tables start with zero padding and spacing; HTML tables start with 0.01 inch of
        /// each. Both are marked as inches so that later code reading raw values sees inches.
        /// </summary>
        internal WPTable( bool isHtmlTable ) : base( GrapeCity.QuaveRen.Core.Document.DeviceInfo.Default )
        {
            m_isHtmlTable = isHtmlTable;
            this.FixedWidth = false;
            this.TableRender = new WPTableRender();
            m_BorderWidth = new WPBorderWidth();
            this.CalculateOutsideBorder = true;            
            this.Attributes = new TableAttributes();
            this.realWidth = new NumericUnit();                       
			
            if ( m_isHtmlTable )
            {
                CellPadding = 0.01f;
                CellSpacing = 0.01f;
            }
            else
            {
                CellSpacing = 0;
                CellPadding = 0;
            }

            Attributes.CellPadding.Type = UnitType.Inches;
            Attributes.CellSpacing.Type = UnitType.Inches;
        }

		/// <summary>
		/// Defaults to a non-HTML table.
		/// </summary>
		internal WPTable() : this(false)
		{
		}
        #endregion Constructors
        
        #region Public methods
                      
        #region Rendering code
        
        /// <summary>
        /// TableRender gets the first chance to draw; a true result means it drew everything, so
        /// row rendering and border lines are skipped.
        /// </summary>
        internal virtual void Render( IRenderContext context )
        {
            if ( TableRender != null )
                if ( TableRender.TableRender( this, context ) )
                    return;

            foreach ( WPTableRow row in this.Rows )
            {
                if ( row.Visible )
                    row.Render( context );
            }

            // Border lines are drawn only through a GraphicsRenderContext; other contexts get only
            // the rows.
            GraphicsRenderContext renderContext = context as GraphicsRenderContext;

            if ( renderContext != null )
                RenderBorderLines( this.BorderLines, renderContext.Graphics, renderContext.Offset );
        }
        
        /// <summary>
        /// Border line points and the offset are in inches and are scaled by the DPI of each axis.
        /// Example: start point (1, 0.5) with offset (0.25, 0) at 96 DPI lands at (120, 48) pixels.
        /// Thickness is scaled by DpiX alone. Every element is expected to be a BorderLine.
        /// </summary>
        private static void RenderBorderLines( ArrayList borderLines, Graphics graphics, PointF offset )
        {
            float dpiX = graphics.DpiX;
            float dpiY = graphics.DpiY;
            PointF p1 = PointF.Empty;
            PointF p2 = PointF.Empty;

            using ( Pen pen = new Pen( Color.Black ) )
            {
                // Square caps extend each line by half the pen width at both ends, so lines that
                // meet at a corner close the corner.
                pen.SetLineCap( System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat );

                // Saves the caller's smoothing mode so it can be put back after the lines are
                // drawn.
                System.Drawing.Drawing2D.SmoothingMode saveMode = graphics.SmoothingMode;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                int count = borderLines.Count;

                for ( int i = 0; i < count; ++i )
                {
                    GrapeCity.QuaveRen.Core.Document.Utility.BorderLine borderLine = borderLines[ i ] as GrapeCity.QuaveRen.Core.Document.Utility.BorderLine;

                    p1.X = borderLine.StartPoint.X * dpiX;
                    p1.Y = borderLine.StartPoint.Y * dpiY;
                    p1.X += offset.X * dpiX;
                    p1.Y += offset.Y * dpiY;

                    p2.X = borderLine.EndPoint.X * dpiX;
                    p2.Y = borderLine.EndPoint.Y * dpiY;
                    p2.X += offset.X * dpiX;
                    p2.Y += offset.Y * dpiY;

                    pen.Color = borderLine.Color;
                    pen.Width = borderLine.Thickness * dpiX;
                    pen.DashStyle = borderLine.Style;

                    graphics.DrawLine( pen, p1, p2 );
                }

                graphics.SmoothingMode = saveMode;
            }
        }
		#endregion Rendering code

		/// <summary>
		/// Clears the split state of every row after index counter. Example: counter 2 with 5 rows
		/// resets rows 3 and 4 and leaves rows 0 to 2 as they are. A counter at or beyond the row
		/// count does nothing.
		/// </summary>
		internal void ResetComingRows( int counter )
		{
			int rowCounts = this.Rows.Count;

			if ( counter >= rowCounts )
				return;

			for ( int i = counter + 1; i < rowCounts; i++ )
			{
				if ( 1 < rowCounts )
				{
					((WPTableRow)this.Rows[ i ]).hasSplit = false;
					((WPTableRow)this.Rows[ i ]).splitCounter = 0;
				}
			}
		}


        #region Methods that are responsible for width and location computing

        /// <summary>
		/// Sets the bounds of the table.
		/// </summary>
		/// <param name="row">First row of the table.</param>
		/// <param name="totalContentWidth">Width of the page and width of the table bounds</param>
		internal void SetWidthAndLocation( WPTableRow row, float totalContentWidth )
		{
			// Non-HTML path: row geometry is in twips, divided by 1440 to get inches. Example:
			// m_leftOffset 720 gives X = 0.5; a preferred width of 10080 twips (7 in) on a 6.5 in
			// page is capped to 6.5, minus row borders 0.02 + 0.02 gives 6.46, and the table width
			// becomes 5.96; cells then share 6.5 − 0.5 = 6.0.
			float tableWidth;

			if ( !IsHTMLTable ) 
			{
				// The Y from m_trowY is kept; the next line replaces only X, with the row's left
				// offset.
				this.Location = new PointF( row.TableRowInfo.m_trowX / 1440f, row.TableRowInfo.m_trowY / 1440f );
                this.Location = new PointF( row.TableRowInfo.m_leftOffset / 1440f, this.Location.Y );

				// A negative offset is clamped so the table never starts left of the content area.
				if ( this.Location.X <= 0 )
					this.Location = new PointF( 0, this.Location.Y );

                // -1 marks an unknown real width; otherwise RealWidth takes it in twips for the
                // cell width computation.
                if ( row.TableRowInfo.realWidth != -1 )
                {
                    this.RealWidth.Type = UnitType.Twips;
                    this.RealWidth.Value = row.TableRowInfo.realWidth;
                }

                tableWidth = CalculateValue( null, row.TableRowInfo.m_preferredWidth, UnitType.Twips );
                this.TableLayout = TableLayoutType.FixedLayout;

                if ( tableWidth >= totalContentWidth )
                    tableWidth = totalContentWidth;

                tableWidth = tableWidth - ( row.BorderWidth.Left + row.BorderWidth.Right );

				this.Attributes.Width.Type = UnitType.Inches;
                this.Attributes.Width.Value = tableWidth - this.Location.X;

                ComputeCellWidthsForRTFTables( totalContentWidth - this.Location.X );

                return;
			}

			// HTML path: Attributes.Width is read as inches, whatever its stored type, and then
			// marked as inches.
			tableWidth = CalculateValue( null, this.Attributes.Width.Value, UnitType.Inches );
            this.Attributes.Width.Type = UnitType.Inches;

			float borderWidth = this.BorderWidth.Left + this.BorderWidth.Right;

			// A width of zero or below switches to automatic layout and sizes the cells against
			// zero width; wider than the content, the table is clamped to the content width less
			// the table borders.
			if ( tableWidth <= 0 )
			{
				TableLayout = TableLayoutType.AutoLayout;
				tableWidth = 0;
                ComputeCellWidthsForHtmlTables( tableWidth );
			}
			else if ( tableWidth >= totalContentWidth )
			{
				tableWidth = totalContentWidth - borderWidth;
                ComputeCellWidthsForHtmlTables( tableWidth );
			}
			else
			{
				tableWidth = tableWidth - borderWidth;
                ComputeCellWidthsForHtmlTables( tableWidth );
			}

			// The cell width methods overwrite Attributes.Width, so it is read again before
			// justification.
			tableWidth = CalculateValue( null, this.Attributes.Width.Value, UnitType.Inches );

			float newTableWidth = tableWidth;

			switch ( Justification )
			{
				case 1:
					// The width used for alignment adds the table borders and Bounds.Width to the
					// computed width. Example: content 6.5 and a total of 4.5 centres at X = 1.0,
					// or right-aligns at X = 2.0.
					newTableWidth += BorderWidth.Left + BorderWidth.Right + Bounds.Width;
					Location = new PointF( (totalContentWidth - newTableWidth) / 2, Location.Y );
					break;
				case 2:
					newTableWidth += BorderWidth.Left + BorderWidth.Right + Bounds.Width;
					Location = new PointF( totalContentWidth - newTableWidth, Location.Y );
					break;
			}
		}

		/// <summary>
		/// Nothing happens for a table with no rows. In the non-HTML path, table padding comes from
		/// the first visible row; if no row is visible, the loop leaves the last row in rowHasInfo.
		/// </summary>
		internal void ComputePadding()
		{
			if ( this.Rows.Count <= 0 )
				return;

			if ( !IsHTMLTable )
			{
				// Get the first visible row. If first row is not visible.
				int rowCounts = this.Rows.Count;
				WPTableRow rowHasInfo = null;

				for ( int i = 0; i < rowCounts; i++ )
				{
					rowHasInfo = (WPTableRow)Rows[ i ];
					if ( rowHasInfo.Visible )
						break;
				}

				if ( rowHasInfo == null )
					return;

				Attributes.CellPadding.Top.Value = rowHasInfo.CellPadding.Top.Value;
				Attributes.CellPadding.Bottom.Value = rowHasInfo.CellPadding.Bottom.Value;
				Attributes.CellPadding.Left.Value = rowHasInfo.CellPadding.Left.Value;
				Attributes.CellPadding.Right.Value = rowHasInfo.CellPadding.Right.Value;

				// The table's spacing is half the row's spacing value.
				Attributes.CellSpacing.Value = rowHasInfo.CellSpacing.Value / 2;

				System.Collections.IEnumerator enumRows = Rows.GetEnumerator();
				while ( enumRows.MoveNext() )
				{
					WPTableRow row = (WPTableRow)enumRows.Current;
					System.Collections.IEnumerator enumCells = row.Cells.GetEnumerator();
					while ( enumCells.MoveNext() )
					{
						WPTableCell cell = (WPTableCell)enumCells.Current;
						// A negative padding side means "not set" and takes the table value for
						// that side.
						if ( cell.Attributes.Padding.Top.Value < 0 )
							cell.Attributes.Padding.Top.Value = Attributes.CellPadding.Top.Value;

						if ( cell.Attributes.Padding.Right.Value < 0 )
							cell.Attributes.Padding.Right.Value = Attributes.CellPadding.Right.Value;

						if ( cell.Attributes.Padding.Bottom.Value < 0 )
							cell.Attributes.Padding.Bottom.Value = Attributes.CellPadding.Bottom.Value;

						if ( cell.Attributes.Padding.Left.Value < 0 )
							cell.Attributes.Padding.Left.Value = Attributes.CellPadding.Left.Value;

						float topPad = cell.Attributes.Padding.Top.Value;
						float bottomPad = cell.Attributes.Padding.Bottom.Value;
						float leftPad = cell.Attributes.Padding.Left.Value;
						float rightPad = cell.Attributes.Padding.Right.Value;

						// SameAsWholeTable is set when all four sides are equal, even if they
						// differ from the table padding.
						if ( topPad == bottomPad && topPad == leftPad && topPad == rightPad )
							cell.Attributes.Padding.SameAsWholeTable = true;
					}
				}
			}
			else
			{
				// HTML path runs only when m_bUpdateCellPadding is set, and clears it afterwards,
				// so the push into cells happens once per request.
				if ( m_bUpdateCellPadding )
				{
					System.Collections.IEnumerator enumRows = Rows.GetEnumerator();
					while ( enumRows.MoveNext() )
					{
						WPTableRow row = (WPTableRow)enumRows.Current;
						System.Collections.IEnumerator enumCells = row.Cells.GetEnumerator();
						while ( enumCells.MoveNext() )
						{
							WPTableCell cell = (WPTableCell)enumCells.Current;
							if ( !cell.HasOwnPadding )
							{
								cell.Attributes.Padding.Value = CellPadding;
								cell.Attributes.Padding.SameAsWholeTable = true;
							}
						}
					}

					m_bUpdateCellPadding = false;
				}
			}
		}

        /// <summary>
        /// HTML tables only: copies the table border into every row and gives each row the table's
        /// spacing and padding. Non-HTML tables are left as they are.
        /// </summary>
        internal void UpdateRowsForHTMLTables()
        {
            if ( IsHTMLTable )
            {
                foreach ( WPTableRow row in Rows )
                {
                    Attributes.Border.CopyTo( row.Border );
                    row.CellSpacing = Attributes.CellSpacing;
                    row.CellPadding = Attributes.CellPadding;
                }
            }
        }

		/// <summary>
		/// Returns the visible cell with the most lines; ties keep the first. When no visible cell
		/// has any lines, the cell at index 0 comes back even if it is hidden. Returns null for a
		/// null row or a row without cells.
		/// </summary>
		internal static WPTableCell GetCellWithMaxLines( WPTableRow row )
		{
			if ( row == null )
				return null;

			int colNums = row.Cells.Count;

			if ( colNums <= 0 )
				return null;

			int maxIndex = 0;

			int maxValue = 0;

			for ( int j = 0; j < colNums; j++ )
			{
				WPTableCell tempCell = (WPTableCell)row.Cells[ j ];

				if ( ((ITableCell)tempCell).Visible && tempCell.Lines.Count > maxValue )
				{
					maxValue = tempCell.Lines.Count;
					maxIndex = j;
				}
			}
			return (WPTableCell)row.Cells[ maxIndex ];
		}

		/// <summary>
		/// Runs only for HTML tables with updateBorderForCells set. It copies the table border into
		/// each cell of a visible row that asks for it through ShouldUpdateBorder.
		/// </summary>
		internal void UpdateBordersForCell()
		{
			if ( !IsHTMLTable )
				return;

			if ( !updateBorderForCells )
				return;


			int rowCounnts = this.Rows.Count;

			for ( int i = 0; i < rowCounnts; i++ )
			{
				WPTableRow rowInfo = (WPTableRow)this.Rows[ i ];

				if ( !rowInfo.Visible )
					continue;

				int colCounts = rowInfo.Cells.Count;

				for ( int j = 0; j < colCounts; j++ )
				{
					WPTableCell cell = (WPTableCell)rowInfo.Cells[ j ];
					if ( cell.ShouldUpdateBorder )
					{
						this.Attributes.Border.CopyTo( cell.Attributes.Border );
					}
				}
			}
		}
		#endregion Methods that are responsible for width and location computing
		
        #region Methods that are responsible for columns/rows spans

        /// <summary>
        /// Index lookup in a row's Cells; gives null when the row index is too large or the column
        /// index is out of range.
        /// </summary>
        internal WPTableCell GetCellAt(int rowIndex, int colIndex)
		{
			return this.FindTableCellAt(rowIndex, colIndex, -1);
		}

		/// <summary>
		/// Finds the tallest RowSpan in the row and returns the layout row at its last spanned row.
		/// Example: row 3 with a cell of RowSpan 3 returns LayoutRows[5]. Cells marked -1 by
		/// DoRowSpans never raise the span.
		/// </summary>
		internal LayoutRow GetLayoutRow(int rowIndex, out int layoutRowIndex)
		{
			WPTableRow row = (WPTableRow)this.Rows[ rowIndex ];
			int colCounts = row.Cells.Count;
			int rowSpan = 1;
			for ( int j = 0; j < colCounts; j++ )
			{
				WPTableCell cell = (WPTableCell)row.Cells[ j ];

				if ( cell.Attributes.RowSpan > rowSpan )
					rowSpan = cell.Attributes.RowSpan;
			}

			// For a spanning row, the layout row index is rowIndex plus rowSpan - 1.
			int layoutRowNum = rowSpan == 1 ? rowIndex : rowIndex + rowSpan - 1;
			LayoutRow layoutRow = this.LayoutRows[ layoutRowNum ];
			layoutRowIndex = layoutRowNum;
			return layoutRow;
		}

		/// <summary>
		/// Turns percent cell widths into inches by sharing the width left after the non-percent
		/// widths. Example: table 6 with fixed cells 1.5 and 1.5 leaves 3, and percent cells 25 and
		/// 75 become 0.75 and 2.25. The first null or empty row ends the whole method, not just
		/// that row.
		/// </summary>
		internal void UpdateCellWidthsForTable(float totalTableWidth)
		{
			int rowCounnts = this.Rows.Count;

			if (rowCounnts < 0)
				return;

			// realWidth of zero or below, or wider than the given width, falls back to the given
			// width.
			float tableWidth = CalculateValue(null, this.realWidth.Value, this.realWidth.Type);

			if (tableWidth <= 0)
			{
				tableWidth = totalTableWidth;
			}
			else if (tableWidth > totalTableWidth)
			{
				tableWidth = totalTableWidth;
			}

			for (int i = 0; i < rowCounnts; i++)
			{
				WPTableRow rowInfo = (WPTableRow)this.Rows[i];

				if (rowInfo == null || rowInfo.Cells.Count == 0)
				{
					return;
				}

				int colCounts = rowInfo.Cells.Count;
				float totalWidth1 = 0;
				float totalWidth2 = 0;

				for (int j = 0; j < colCounts; ++j)
				{
					WPTableCell cellInfo = (WPTableCell)rowInfo.Cells[j];

					if (cellInfo.Attributes.Width.Type == UnitType.Percent)
					{
						totalWidth1 += cellInfo.Attributes.Width.Value;
					}
					else
					{
						// Non-percent widths are summed as stored values, without unit conversion.
						totalWidth2 += cellInfo.Attributes.Width.Value;
					}
				}
				float maxWidth = tableWidth;
				maxWidth -= totalWidth2;

				// When nothing is left, percent cells keep their percent type and value.
				if (maxWidth > 0)
				{
					for (int j = 0; j < colCounts; ++j)
					{
						WPTableCell cellInfo = (WPTableCell)rowInfo.Cells[j];

						if (cellInfo.Attributes.Width.Type == UnitType.Percent)
						{
							cellInfo.Attributes.Width.Type = UnitType.Inches;

							// The type is switched to inches even when the percent sum is zero, in
							// which case the value stays as it was.
							if (totalWidth1 != 0)
							{
								cellInfo.Attributes.Width.Value = (maxWidth * cellInfo.Attributes.Width.Value / totalWidth1);
							}
						}
						else
						{
							totalWidth2 += cellInfo.Attributes.Width.Value;
						}
					}
				}
			}
		}

        #endregion Methods that are responsible for columns/rows spans

        #region Other public methods

        internal NumericUnit RealWidth
        {
            get { return realWidth; }
            set { realWidth = value; }
        }

        /// <summary>
        /// Diagnostic text listing the character position and end position of the table and of each
        /// WPTableCell, one line per cell.
        /// </summary>
        internal string PrintCpAndEndP()
		{
			StringBuilder message = new StringBuilder();

			message.AppendFormat("table->cp:{0} endPos: {1}", this.CharPosition, this.endPos.ToString() + "\r\n" + "\t");
			int rowCounts = Rows.Count;
			for (int i = 0; i < rowCounts; ++i)
			{
				WPTableRow temrRow = (WPTableRow)Rows[ i ];
				int colCounts = temrRow.Cells.Count;
				for (int j = 0; j < colCounts; ++j)
				{
					WPTableCell temp = temrRow.Cells[ j ] as WPTableCell;
					if (temp != null)
					{
						string message1 = string.Format(CultureInfo.InvariantCulture, "\r\ncell({0},{1})->cp:{2} endPos:{3}", i, j, temp.CurrentPosition, temp.EndPosition);
						message.Append(message1);
					}
				}
			}
			return message.ToString();
		}
       
        /// <summary>
		/// Gets whether this is an HTML table.
		/// </summary>
		internal bool IsHTMLTable
		{
			get
			{
				return m_isHtmlTable;
			}
		}

		/// <summary>
		/// Start positions of vertical merges; DoRowSpans walks down from each entry.
		/// </summary>
		internal MergedRowColumnList MRCL
		{
			get { return m_mrcl; }
			set { m_mrcl = value; }
		}

        internal WPBorderWidth BorderWidth
        {
            get { return m_BorderWidth; }
            set { m_BorderWidth = value; }
        }

        /// <summary>
        /// Casts the row at index to WPTableRow.
        /// </summary>
        internal WPTableRow this[int index]
        {
            get { return( WPTableRow )this.Rows[index]; }
        }

        /// <summary>
        /// Diagnostic text with RowSpan, ColSpan and Visible for every cell; merged continuation
        /// cells show RowSpan -1 after DoRowSpans.
        /// </summary>
        internal string PrintRowColSpans()
		{
			StringBuilder message = new StringBuilder();

			int rowCounts = Rows.Count;
			for (int i = 0; i < rowCounts; ++i)
			{
				WPTableRow temrRow = (WPTableRow)Rows[ i ];
				int colCounts = temrRow.Cells.Count;
				for (int j = 0; j < colCounts; ++j)
				{
					GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.ITableCell temp = temrRow.Cells[ j ];
					string message1 = string.Format(CultureInfo.InvariantCulture, "\r\ncell({0},{1}):RowSpan:{2} ColSpan:{3} Visible:{4}", i, j, temp.Attributes.RowSpan, temp.Attributes.ColSpan, temp.Visible);
					message.Append(message1);
				}
			}
			return message.ToString();
		}
        #endregion Other public methods
        
        #endregion Public methods

        #region Private methods
        
        /// <summary>
        /// Sets every RowSpan back to 1, clearing the -1 continuation marks, so DoRowSpans counts
        /// each merge from 1 again.
        /// </summary>
        private void ResetRowSpans()
		{
			int rowCounts = this.Rows.Count;

			for (int i = 0; i < rowCounts; i++)
			{
				int colCounts = this.Rows[ i ].Cells.Count;

				for (int j = 0; j < colCounts; j++)
				{
					this.Rows[ i ].Cells[ j ].Attributes.RowSpan = 1;
				}
			}
		}

		/// <summary>
		/// Sets every ColSpan to 1 before DoColSpans assigns new spans. RowSpan, including the -1
		/// marks, is left alone.
		/// </summary>
		private void ResetColSpans()
		{
			int rowCounts = this.Rows.Count;

			for (int i = 0; i < rowCounts; i++)
			{
				int colCounts = this.Rows[ i ].Cells.Count;

				for (int j = 0; j < colCounts; j++)
				{
					this.Rows[ i ].Cells[ j ].Attributes.ColSpan = 1;
				}
			}
		}

		/// <summary>
		/// Builds the column grid from the distinct xWidth values of all cells, sorted ascending;
		/// each cell spans the grid edges up to its own xWidth, less those used by earlier cells in
		/// its row. Example: edges [1440, 2880, 4320] and a row with xWidth 1440 and 4320 give
		/// ColSpan 1 (0+1−0) and then 2 (2+1−1).
		/// </summary>
		private void DoColSpans()
		{
			int rowCounts = this.Rows.Count;
			ArrayList list = new ArrayList();

			for (int i = 0; i < rowCounts; i++)
			{
				WPTableRow rowInfo = (WPTableRow)this.Rows[ i ];

				foreach (WPTableCell cellInfo in rowInfo.Cells)
				{
					if (!list.Contains(cellInfo.TableCellInfo.xWidth))
						list.Add(cellInfo.TableCellInfo.xWidth);
				}
			}

			AscendingSort comparer = new AscendingSort();
			list.Sort(comparer);

			int[] array = new int[list.Count];
			int index = 0;

			foreach (int temp in list)
			{
				array[ index ] = temp;
				++index;
			}

			int length = array.GetLength(0);

			for (int i = 0; i < rowCounts; i++)
			{
				WPTableRow rowInfo = (WPTableRow)this.Rows[ i ];

				int cellNums = rowInfo.Cells.Count;

				int totalCount = 0;

				for (int j = 0; j < cellNums; j++)
				{
					WPTableCell cellInfo = (WPTableCell)rowInfo.Cells[ j ];

					int xWidth = cellInfo.TableCellInfo.xWidth;

					for (int k = 0; k < length; ++k)
					{
						// Zero edges are skipped; the first edge at or past the cell's xWidth ends
						// the search.
						if (array[ k ] != 0 && array[ k ] >= xWidth)
						{
							int curColSpan = 0;

							// With no exact edge match, the span stops before edge k instead of
							// including it.
							if (array[ k ] > xWidth)
							{
								if (cellInfo.Attributes.RowSpan != -1)
									cellInfo.Attributes.ColSpan = k - totalCount;
								else
									curColSpan = k - totalCount;
							}
							else
							{
								if (cellInfo.Attributes.RowSpan != -1)
									cellInfo.Attributes.ColSpan = k + 1 - totalCount;
								else
									curColSpan = k + 1 - totalCount;
							}

							// Continuation cells of a vertical merge (RowSpan -1, set by
							// DoRowSpans) still use up their columns in totalCount, but are hidden
							// and reset to spans of 1.
							if (cellInfo.Attributes.RowSpan != -1)
							{
								totalCount = totalCount + cellInfo.Attributes.ColSpan;
								break;
							}
							else
							{
								totalCount = totalCount + curColSpan;
								((ITableCell)cellInfo).Visible = false;
								cellInfo.Attributes.RowSpan = 1;
								cellInfo.Attributes.ColSpan = 1;
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// For each MRCL entry, walks down the later rows while the cell under the start cell's
		/// xWidth is vertically merged. Each match adds 1 to the start cell's RowSpan and becomes a
		/// hidden -1 continuation cell. Example: start at row 1 with merged cells in rows 2 and 3
		/// gives RowSpan 3. The first missing or unmerged cell ends that walk.
		/// </summary>
		private void DoRowSpans()
		{
			int mrclCounts = MRCL.Count;

			for (int i = 0; i < mrclCounts; i++)
			{
				MergedRowColumnInfo info = MRCL[ i ];
				int rowCounts = Rows.Count;

				int Cell_xWidth = ((WPTableCell)Rows[ info.RowIndex ].Cells[ info.ColIndex ]).TableCellInfo.xWidth;

				for (int j = info.RowIndex + 1; j < rowCounts; j++)
				{
					WPTableCell temp = FindTableCellAt(j, info.ColIndex, Cell_xWidth);

					if (temp == null)
						break;

					if (!temp.TableCellInfo.bVMerge)
						break;

					Rows[ info.RowIndex ].Cells[ info.ColIndex ].Attributes.RowSpan++;
					temp.Attributes.RowSpan = -1;
					((ITableCell)temp).Visible = false;
				}
			}
		}

		/// <summary>
		/// With xWidth -1, returns the cell at colIndex directly. Otherwise colIndex only serves as
		/// a bounds check, and the first cell whose xWidth is at or past the given value is
		/// returned. Null when nothing qualifies.
		/// </summary>
		private WPTableCell FindTableCellAt(int rowIndex, int colIndex, int xWidth)
		{
			int rowCounts = Rows.Count;

			if (rowIndex >= rowCounts)
				return null;

			int cellCounts = ((WPTableRow)Rows[ rowIndex ]).Cells.Count;

			if (colIndex < 0 || colIndex >= cellCounts)
				return null;

			if (xWidth == -1)
			{
				return (WPTableCell)Rows[ rowIndex ].Cells[ colIndex ];
			}
			else
			{
				WPTableRow rowInfo = (WPTableRow)Rows[ rowIndex ];
				cellCounts = rowInfo.Cells.Count;

				for (int i = 0; i < cellCounts; i++)
				{
					WPTableCell cellInfo = (WPTableCell)rowInfo.Cells[ i ];

					if (cellInfo.TableCellInfo.xWidth >= xWidth)
						return cellInfo;
				}
			}
			return null;
		}
        #endregion Private methods
        
        #region Internal methods
        
        /// <summary>
        /// Non-HTML tables reset and rebuild row spans before column spans, because DoColSpans
        /// depends on the -1 marks from DoRowSpans. HTML tables only set the flag and keep their
        /// own spans.
        /// </summary>
        internal void ComputeRowColSpans()
		{
			if (!IsHTMLTable)
			{
				if ( m_bRowColSpanComputed )
					return;

				ResetRowSpans();
				DoRowSpans();

				ResetColSpans();
				DoColSpans();
				m_bRowColSpanComputed = true;
			}
			else
			{
				m_bRowColSpanComputed = true;
			}
		}

		/// <summary>
		/// Returns a new row holding clones of the cells at rowIndex. Out of range, empty tables
		/// and null rows give an empty new row. No row-level values are copied.
		/// </summary>
		internal WPTableRow GetRowAt( int rowIndex )
		{
			WPTableRow newRow = new WPTableRow();

			int rowNums = this.Rows.Count;

			if ( rowNums <= 0 )
				return newRow;

			if ( rowIndex < 0 || rowIndex >= rowNums )
				return newRow;

			WPTableRow rowInfo = (WPTableRow)Rows[ rowIndex ];

			if ( rowInfo == null )
				return newRow;

			int cellCounts = rowInfo.Cells.Count;

			for ( int i = 0; i < cellCounts; i++ )
			{
				WPTableCell cell = rowInfo.Cells[ i ].Clone() as WPTableCell;

				if ( cell != null )
					newRow.Cells.Add( cell );
			}

			return newRow;
		}
        #endregion Internal methods

        #region ICloneable methods

        /// <summary>
        /// A new table is built with the same HTML mode and the fields are copied over. MRCL and
        /// BorderLines get their own lists, and Rows and Columns go through their own Clone.
        /// ClonePrivateTo runs last, after every field here has been set.
        /// </summary>
        public object Clone()
        {
            WPTable result = new WPTable( m_isHtmlTable );
            result.Attributes = this.Attributes;
            result.MRCL = (MergedRowColumnList)this.MRCL.Clone();
            result.Justification = this.Justification;
            result.CharPosition = this.CharPosition;
            result.Border = this.Border;
            result.BorderLines = ( ArrayList )this.BorderLines.Clone();
            result.m_BorderWidth = this.m_BorderWidth;
            result.Rows = this.Rows.Clone();
            result.Columns = this.Columns.Clone();
            result.Location = this.Location;
            result.CalculateOutsideBorder = this.CalculateOutsideBorder;
            result.Summary = this.Summary;
            result.Tag = this.Tag;
			result.endPos = this.endPos;
            result.isDesignTime = this.isDesignTime;
            result.m_bRowColSpanComputed = this.m_bRowColSpanComputed;
            result.m_bUpdateCellPadding = this.m_bUpdateCellPadding;
            result.NeedsReLayout = this.NeedsReLayout;
            result.RealWidth = this.RealWidth;
            result.updateBorderForCells = this.updateBorderForCells;
            result.TableRender = this.TableRender;
            result.TableLayout = this.TableLayout;

            this.ClonePrivateTo( result );

            return result;
        }

        #endregion ICloneable methods
        
        #region Compute cell width methods

        /// <summary>
        /// Uses the visible row with the most cells as a template: each column gets a state flag
        /// and a width, which are then applied by column index to every visible row. If no row is
        /// visible, row 0 is the template. Returns false only for a table without rows.
        /// </summary>
        internal bool ComputeCellWidthsForHtmlTables(float totalTableWidth)
        {
            int rowCounnts = Rows.Count;

            if (rowCounnts <= 0)
                return false;

            WPTableRow rowLayoutInfo;

            int index = 0;

            int cellNums = 0;

            for (int i = 0; i < rowCounnts; i++)
            {
                rowLayoutInfo = (WPTableRow)this.Rows[i];

                if (rowLayoutInfo.Visible && rowLayoutInfo.Cells.Count > cellNums)
                {
                    index = i;
                    cellNums = rowLayoutInfo.Cells.Count;
                }
            }

            rowLayoutInfo = (WPTableRow)Rows[index];

            if (rowLayoutInfo == null)
                return false;

            float tableWidth = CalculateValue(null, this.realWidth.Value, this.realWidth.Type);

            if (tableWidth <= 0)
                tableWidth = totalTableWidth;
            else if (tableWidth > totalTableWidth)
                tableWidth = totalTableWidth;

            int nonWidthCellsCount = 0;
            int noWidthUnitCount = 0;
            float totalWidth = 0;
            // Flags: -3 has no width unit, -1 zero width, 0 width given. Template cells that are
            // not visible keep flag 0 and width 0.
            int[] stateFlags = new int[cellNums];
            float[] cellWidths = new float[cellNums];

            for (int i = 0; i < cellNums; ++i)
            {
                WPTableCell cellInfo = (WPTableCell)rowLayoutInfo.Cells[i];

                if (!((ITableCell)cellInfo).Visible)
                    continue;

                float cellWidth = WPTableCell.CalculateValue(null, cellInfo.Attributes.Width.Value, cellInfo.Attributes.Width.Type);

                // Cell borders are added to the cell width only when both are set, meaning not
                // negative.
                if (cellInfo.BorderWidth.Right >= 0 &&
                        cellInfo.BorderWidth.Left >= 0)
                    cellWidth += cellInfo.BorderWidth.Right + cellInfo.BorderWidth.Left;

                if (cellWidth < 0)
                    cellWidth = 0;

                if (cellInfo.HasNoWidthUnit)
                {
                    stateFlags[i] = -3;
                    cellWidths[i] = cellWidth;
                    ++noWidthUnitCount;
                    totalWidth += cellWidth;
                }
                else if (cellWidth == 0)
                {
                    stateFlags[i] = -1; // hidden
                }
                else if (cellWidth < 0)
                {
                    stateFlags[i] = -2;
                }
                else
                {
                    if (cellWidth > 0)
                    {
                        cellWidths[i] = cellWidth;
                        totalWidth += cellWidth;
                    }

                    // Counts cells that have a width, despite the name.
                    ++nonWidthCellsCount;
                }
            }

            if (nonWidthCellsCount != 0)
            {
                // When the table is wider than the given widths, the rest is shared among the
                // remaining columns and goes to every zero slot. Example: table 6 with widths 2,
                // hidden, 1 gives (6−3)/1 = 3 to the hidden slot. Slots flagged -1 are later
                // forced to 0 anyway.
                if (totalWidth != tableWidth)
                {
                    if (tableWidth > totalWidth)
                    {
                        int tempCellNums = cellNums - nonWidthCellsCount;
                        if (tempCellNums == 0) tempCellNums = 1;
                        float adjusted = (tableWidth - totalWidth) / tempCellNums;

                        for (int i = 0; i < cellWidths.Length; ++i)
                        {
                            if (cellWidths[i] == 0)
                                cellWidths[i] = adjusted;
                        }
                    }
                }
            }
            else
            {
                if (noWidthUnitCount != 0)
                {
                    // With only unitless widths, the table shrinks to their sum, or they are
                    // scaled down to fit. Example: sum 8 with table 6 scales each by 0.75.
                    tableWidth = Math.Min(totalWidth, tableWidth);

                    if (totalWidth > tableWidth)
                    {
                        float ratio = tableWidth / totalWidth;

                        for (int i = 0; i < cellWidths.Length; ++i)
                        {
                            if (stateFlags[i] == -3)
                                cellWidths[i] = cellWidths[i] * ratio;
                        }
                    }
                }
                else
                {
                    //
                    // Where there is no style width for all cells, compute the width equally for each cell.
                    //
                    for (int i = 0; i < cellWidths.Length; ++i)
                    {
                        stateFlags[i] = 0;
                        // Example: table 6 with 3 columns gives 2 inches each.
                        cellWidths[i] = tableWidth / cellNums;
                    }
                }
            }

            rowCounnts = Rows.Count;
            float tableCountsWidth = 0;

            for (int i = 0; i < rowCounnts; i++)
            {
                rowLayoutInfo = (WPTableRow)this.Rows[i];

                if (!rowLayoutInfo.Visible)
                    continue;

                cellNums = rowLayoutInfo.Cells.Count;
                // Reset for each row, so the final table width uses the border sum of the last
                // visible row only.
                tableCountsWidth = 0;

                for (int j = 0; j < cellNums; j++)
                {
                    WPTableCell cellInfo = (WPTableCell)rowLayoutInfo.Cells[j];

                    float borderWidth = cellInfo.BorderWidth.Right + cellInfo.BorderWidth.Left;

                    if (borderWidth < 0)
                        borderWidth = 0;

                    if (stateFlags[j] == -1)
                    {
                        // Zero-width columns get width 0 but stay visible here.
                        cellInfo.Attributes.Width.Value = 0;
                        cellInfo.Attributes.Width.Type = UnitType.Inches;
                    }
                    else if (stateFlags[j] == -2)
                    {
                        float cur = cellWidths[j] - borderWidth;

                        if (cur < 0)
                            cur = 0;

                        cellInfo.Attributes.Width.Value = cur;
                        cellInfo.Attributes.Width.Type = UnitType.Inches;
                    }
                    else if (stateFlags[j] == -3)
                    {
                        // A unitless column that ended at zero width is hidden.
                        if (cellWidths[j] == 0)
                            ((ITableCell)cellInfo).Visible = false;

                        float cur = cellWidths[j] - borderWidth;

                        if (cur < 0)
                            cur = 0;

                        cellInfo.Attributes.Width.Value = cur;
                        cellInfo.Attributes.Width.Type = UnitType.Inches;
                    }
                    else
                    {
                        // Cell borders are taken out of the content width, which is clamped at
                        // zero. Example: 2.0 with borders 0.02 + 0.02 gives 1.96.
                        float cur = cellWidths[j] - borderWidth;

                        if (cur < 0)
                            cur = 0;

                        cellInfo.Attributes.Width.Value = cur;
                        cellInfo.Attributes.Width.Type = UnitType.Inches;
                    }

                    tableCountsWidth += borderWidth;

                    // Update the cell width by multiplying the number of cell span.
                    cellInfo.Attributes.Width.Value *= (float)cellInfo.Attributes.ColSpan;
                }
            }

            Attributes.Width.Value = tableWidth - tableCountsWidth;
            
            return true;
        }

        /// <summary>
        /// Same template scheme as the HTML method, with three differences: widths come from
        /// TableCellInfo.prefWidth (falling back to Attributes.Width when zero), invisible template
        /// cells are not skipped, and cell borders are not added in the first pass. Spans are not
        /// multiplied into widths.
        /// </summary>
        internal bool ComputeCellWidthsForRTFTables(float totalTableWidth)
		{
            int rowCounnts = Rows.Count;

            if (rowCounnts <= 0)
                return false;

            int index = 0;
            int cellNums = 0;

            for (int i = 0; i < rowCounnts; i++)
            {
                WPTableRow row = (WPTableRow)Rows[i];

                if (row.Visible && row.Cells.Count > cellNums)
                {
                    index = i;
                    cellNums = row.Cells.Count;
                }
            }

            WPTableRow rowInfo =(WPTableRow)Rows[index];

            if (rowInfo == null)
                return false;

            float tableWidth = CalculateValue(null, this.realWidth.Value, this.realWidth.Type);

            if (tableWidth <= 0)
                tableWidth = totalTableWidth;
            else if (tableWidth > totalTableWidth)
                tableWidth = totalTableWidth;

            int nonWidthCellsCount = 0;
            int noWidthUnitCount = 0;
            float totalWidth = 0;
            int[] stateFlags = new int[cellNums];
            float[] cellWidths = new float[cellNums];

            for (int i = 0; i < cellNums; ++i)
            {
                WPTableCell cellInfo = (WPTableCell)rowInfo.Cells[i];
                float cellWidth = WPTableCell.CalculateValue(null, cellInfo.TableCellInfo.prefWidth.Value, cellInfo.TableCellInfo.prefWidth.Type);

                // Zero means no preferred width was given, so the width attribute is used.
                if (cellWidth == 0)
                    cellWidth = WPTableCell.CalculateValue(null, cellInfo.Attributes.Width.Value, cellInfo.Attributes.Width.Type);

                if (cellInfo.HasNoWidthUnit)
                {
                    stateFlags[i] = -3;
                    cellWidths[i] = cellWidth;
                    ++noWidthUnitCount;
                    totalWidth += cellWidth;
                }
                else if (cellWidth == 0)
                {
                    stateFlags[i] = -1;
                }
                else if (cellWidth < 0)
                {
                    stateFlags[i] = -2;
                }
                else
                {
                    if (cellWidth > 0)
                    {
                        cellWidths[i] = cellWidth;
                        totalWidth += cellWidth;
                    }

                    ++nonWidthCellsCount;
                }
            }

            // At design time the table takes the sum of the cell widths, so no shrinking or
            // sharing happens below.
            if (isDesignTime)
            {
                tableWidth = totalWidth;
            }

            float rate = -1;

            if (nonWidthCellsCount != 0)
            {
                if (totalWidth != tableWidth)
                {
                    // When the cells are wider than the table, the shortfall is split evenly and
                    // added to every column. Example: table 6 with 2, 3, 3 gives −2/3 each, so
                    // 1.33, 2.33, 2.33 sum to 6.
                    if (tableWidth < totalWidth)
                    {
                        float adjusted = 0;
                        int tempNonWidthCellsCount = nonWidthCellsCount;
                        if (tempNonWidthCellsCount == 0)
                        {
                            tempNonWidthCellsCount = 1;
                        }
                        adjusted = (tableWidth - totalWidth) / tempNonWidthCellsCount;

                        // A zero share becomes -1.
                        if (adjusted == 0)
                            adjusted = -1;

                        for (int i = 0; i < cellWidths.Length; ++i)
                        {
                            if (cellWidths[i] == 0)
                                cellWidths[i] = adjusted;
                            else
                                cellWidths[i] = cellWidths[i] + adjusted;
                        }

                    }
                    else if (totalWidth < tableWidth)
                    {
                        // When the cells are narrower than the table, the table shrinks to their
                        // sum instead of widening the cells.
                        tableWidth = totalWidth;
                    }
                    else if (totalWidth > tableWidth)
                    {
                        int tempCellNums = cellNums - nonWidthCellsCount;
                        if (tempCellNums == 0)
                        {
                            tempCellNums = 1;
                        }

                        float adjusted = (tableWidth - totalWidth) / tempCellNums;

                        for (int i = 0; i < cellWidths.Length; ++i)
                        {
                            if (cellWidths[i] == 0)
                            {
                                cellWidths[i] = adjusted;
                            }
                        }
                    }
                }
            }
            else
            {
                if (noWidthUnitCount != 0)
                {
                    // With only unitless widths, the table shrinks to their sum or they are scaled
                    // down to fit, as in the HTML method.
                    tableWidth = Math.Min(totalWidth, tableWidth);

                    if (totalWidth > tableWidth)
                    {
                        float ratio = tableWidth / totalWidth;

                        for (int i = 0; i < cellWidths.Length; ++i)
                        {
                            if (stateFlags[i] == -3)
                                cellWidths[i] = cellWidths[i] * ratio;
                        }
                    }
                }
                else
                {
                    //
                    // Where there is no style width for all cells, compute the width equally for each cell.
                    //
					for ( int i = 0; i < cellWidths.Length; ++i )
					{
						stateFlags[ i ] = 0;
						cellWidths[ i ] = tableWidth / cellNums;
					}
                }
            }

            rowCounnts = Rows.Count;
			float tableCountsWidth = 0;

            for ( int i = 0; i < rowCounnts; i++ )
            {
                rowInfo = (WPTableRow)Rows[i];

                if ( !rowInfo.Visible )
                    continue;

                cellNums = rowInfo.Cells.Count;
                tableCountsWidth = 0;

                for (int j = 0; j < cellNums; j++)
                {
                    float tempfloat = 0;
                    WPTableCell cellInfo = (WPTableCell)rowInfo.Cells[j];

                    // Columns flagged zero width are hidden as well as set to 0.
                    if (stateFlags[j] == -1)
                    {
                        ((ITableCell)cellInfo).Visible = false;
                        cellInfo.Attributes.Width.Value = 0;
                        cellInfo.Attributes.Width.Type = UnitType.Inches;
                    }
                    else if (stateFlags[j] == -2)
                    {
                        // A column with a negative preferred width keeps slot 0 and is therefore
                        // hidden.
                        if (cellWidths[j] == 0)
                            ((ITableCell)cellInfo).Visible = false;

                        // Outside design time, cell borders come out of the content width; unlike
                        // the HTML method, the result is not clamped at zero.
                        if (this.isDesignTime)
                            cellInfo.Attributes.Width.Value = cellWidths[j];
                        else
                            cellInfo.Attributes.Width.Value = cellWidths[j] - (cellInfo.BorderWidth.Right + cellInfo.BorderWidth.Left);

                        cellInfo.Attributes.Width.Type = UnitType.Inches;
                    }
                    else if (stateFlags[j] == -3)
                    {
                        if (cellWidths[j] == 0)
                            ((ITableCell)cellInfo).Visible = false;

                        if (this.isDesignTime)
                            cellInfo.Attributes.Width.Value = cellWidths[j];
                        else
                            cellInfo.Attributes.Width.Value = cellWidths[j] - (cellInfo.BorderWidth.Right + cellInfo.BorderWidth.Left);

                        cellInfo.Attributes.Width.Type = UnitType.Inches;
                    }
                    else
                    {
                        if (this.isDesignTime)
                            cellInfo.Attributes.Width.Value = cellWidths[j];
                        else
                            cellInfo.Attributes.Width.Value = cellWidths[j] - (cellInfo.BorderWidth.Right + cellInfo.BorderWidth.Left);

                        cellInfo.Attributes.Width.Type = UnitType.Inches;
                    }

                    // Cell border sum of the current row; only the last visible row's sum reaches
                    // the table width.
                    tableCountsWidth = tableCountsWidth + cellInfo.BorderWidth.Right + cellInfo.BorderWidth.Left;

                    if (!isDesignTime)
                    {
                        if (rate != -1)
                        {
                            tempfloat = CalculateValue(null, cellInfo.Attributes.Padding.Left.Value + cellInfo.Attributes.Padding.Right.Value, cellInfo.Attributes.Padding.Type);
                            tempfloat = tempfloat * rate;
                            cellInfo.Attributes.Width.Value = cellInfo.Attributes.Width.Value + tempfloat;
                        }
                        tableCountsWidth -= tempfloat;
                    }
                }
            }

            // Negative table borders mean "not set" and count as zero.
            float bordersWidth = BorderWidth.Left + BorderWidth.Right;

            if (bordersWidth < 0)
                bordersWidth = 0;

            if (isDesignTime)
            {
                Attributes.Width.Value = tableWidth;
            }
            else
            {
                // Example: tableWidth 6, last row cell borders 0.08 and table borders 0.04 give
                // 5.88.
                Attributes.Width.Value = tableWidth - tableCountsWidth - bordersWidth;
            }

            return true;
		}
        #endregion Compute cell width methods

        #region Calculation metrics
        
        /// <summary>
        /// Converts to inches: inches pass through, pixels are divided by the DPI of the graphics,
        /// twips by 1440 (2160 twips gives 1.5). Any other unit, percent included, comes back as
        /// the raw value. The pixel case reads graphics.DpiX, so it needs a graphics object.
        /// </summary>
        internal static float CalculateValue(Graphics graphics, float val, UnitType unitType)
		{
			switch (unitType)
			{
				case UnitType.Inches:
					return val; 
				case UnitType.Pixel:
					return val / graphics.DpiX;
				case UnitType.Twips:
					return val / 1440f;
			}

			return val;
		}
        #endregion Calculation metrics
         
        #region Overridden methods
        /// <summary>
        /// Always returns an empty string, so this table adds no text where ToString is used.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
        #endregion Overridden methods
        
        #region Internal helper methods
        
        /// <summary>
        /// Bounds height plus the first row's top and bottom borders; negative border values mean
        /// "not set" and are skipped. With no rows, only the bounds height is returned.
        /// </summary>
        internal float GetHeight()
		{
			if (Rows.Count < 1)
				return Bounds.Height;

			float height = Bounds.Height;

			if (((WPTableRow)(Rows[0])).BorderWidth.Top >= 0)
				height += ((WPTableRow)(Rows[0])).BorderWidth.Top;

			if (((WPTableRow)(Rows[0])).BorderWidth.Bottom >= 0)
				height += ((WPTableRow)(Rows[0])).BorderWidth.Bottom;

			return height;
		}

		/// <summary>
		/// Shrinks a rectangle by the four insets. Example: (0, 0, 6, 2) with left 0.1, right 0.2,
		/// top 0.1, bottom 0.1 gives X 0.1, width 5.7, Y 0.1, height 1.8.
		/// </summary>
		internal static RectangleF OffSet(RectangleF bounds, float left, float right, float top, float bottom)
		{
			RectangleF result = bounds;
			result.X += left;
			result.Width -= left + right;
			result.Y += top;
			result.Height -= top + bottom;
			return result;
		}
        #endregion Internal helper methods
    }
    #endregion WPTable class is responsible for rendering of the QuaveRen <table></table> node
}
