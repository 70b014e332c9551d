/*
 * Lays out a table of rows and cells, then builds the line lists used for hit testing, design-time
 * guides and drawn borders. Changes raised by the attributes, rows or columns reach
 * OnPropertyChanged, which calls PerformLayout unless RunTime is set. SuspendLayout and
 * ResumeLayout(true) batch those calls through a counter and a pending count. PerformLayout runs
 * OnAutoLayout or OnFixedLayout, and both follow one order: reset layoutInfo, size the layout
 * collections, read DPI, padding and spacing, assign cells to layout columns and rows, size
 * columns and rows, stack row bounds, place cells, then generate lines. Render draws the visible
 * rows and then BorderLines, and each save and load pair handles its parts in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using GrapeCity.QuaveRen.VisualStudio.Internal;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class BaseTable : IQuickSave, IDisposable
	{
		#region structure

		/// <summary>
		/// Scratch values for one layout pass. Initialize clears them at the start of every pass
		/// and CalculateCommonTableValues fills them from the current Graphics and the table
		/// attributes. Being a struct, it is copied field by field on assignment, so a copy still
		/// shares the same visibleRows list object.
		/// </summary>
		private struct LayoutInfo
		{
			/// <summary>
			/// Rows whose Visible flag was true when InitializeTableLayout ran, in Rows order;
			/// position i in this list is paired with layout row i.
			/// </summary>
			public ArrayList visibleRows;
			/// <summary>
			/// Count of visibleRows, so this excludes hidden rows and, unlike numberOfLayoutRows,
			/// never counts rows that exist only because a RowSpan reaches past the last visible
			/// row.
			/// </summary>
			public int numberOfRows;
			/// <summary>
			/// Widest visible row measured in ColSpan units; AssignCellsToColumnsAndRows raises it
			/// whenever it has to append extra layout columns.
			/// </summary>
			public int numberOfColumns;
			/// <summary>
			/// Result of CalculateNumberOfRows. It can exceed numberOfRows: three visible rows
			/// whose first cell has RowSpan 4 give four layout rows.
			/// </summary>
			public int numberOfLayoutRows;
			/// <summary>
			/// Copied from Graphics.DpiX; the border margins and line minimums are divided by it,
			/// so it must be set before those are computed.
			/// </summary>
			public float dpiX;
			public float dpiY;
			/// <summary>
			/// Stays 1 until a Graphics supplies its PageScale; it is handed to the cell border
			/// renderer when cell spacing is positive.
			/// </summary>
			public float pageScale;
			/// <summary>
			/// Width available to the table; for an Auto width this is ContainersWidth, which is -1
			/// until a container sets it.
			/// </summary>
			public float tableWidth;
			public float tableHeight;
			/// <summary>
			/// Table border margin divided by the DPI of its axis, so a margin of 96 at 96 DPI
			/// gives 1.0.
			/// </summary>
			public float tableBorderLeft;
			public float tableBorderTop;
			public float tableBorderRight;
			public float tableBorderBottom;
			/// <summary>
			/// Sum of the left and right table border values, added to the horizontal overhead in
			/// the fixed layout when CalculateOutsideBorder is on.
			/// </summary>
			public float tableBorderWidth;
			public float tableBorderHeight;
			public float cellPaddingLeft;
			public float cellPaddingTop;
			public float cellPaddingRight;
			public float cellPaddingBottom;
			/// <summary>
			/// Left plus right table padding, subtracted from a cell's width to get the width its
			/// content is measured at.
			/// </summary>
			public float cellPaddingWidth;
			public float cellPaddingHeight;
			public float cellSpacingLeft;
			public float cellSpacingTop;
			public float cellSpacingRight;
			public float cellSpacingBottom;
			/// <summary>
			/// Left plus right cell spacing; the layouts add it between adjoining columns inside a
			/// spanning cell and when column bounds start a new column.
			/// </summary>
			public float cellSpacingWidth;
			public float cellSpacingHeight;
			/// <summary>
			/// Running sum of every layout row's content height, filled in by
			/// CalculateRowAndTableHeight; it does not include any spacing.
			/// </summary>
			public float minContentHeightTable;

			/// <summary>
			/// Brings every value back to its starting state; the visibleRows list is cleared and
			/// kept rather than replaced when it already exists.
			/// </summary>
			public void Initialize()
			{
				dpiX = 0;
				dpiY = 0;
				// A neutral scale of 1 rather than 0, so a scale read before any Graphics is known
				// does not collapse sizes.
				pageScale = 1.0f;
				if (visibleRows == null)
				{
					visibleRows = new ArrayList();
				}
				else
				{
					visibleRows.Clear();
				}
				numberOfRows = 0;
				numberOfColumns = 0;
				numberOfLayoutRows = 0;
				tableWidth = 0f;
				tableHeight = 0;
				tableBorderLeft = 0;
				tableBorderTop = 0;
				tableBorderRight = 0;
				tableBorderBottom = 0;
				tableBorderWidth = 0;
				tableBorderHeight = 0;
				cellPaddingLeft = 0;
				cellPaddingTop = 0;
				cellPaddingRight = 0;
				cellPaddingBottom = 0;
				cellPaddingWidth = 0;
				cellPaddingHeight = 0;
				cellSpacingLeft = 0;
				cellSpacingTop = 0;
				cellSpacingRight = 0;
				cellSpacingBottom = 0;
				cellSpacingWidth = 0;
				cellSpacingHeight = 0;
				minContentHeightTable = 0;
			}

			/// <summary>
			/// Reads the device and attribute values every later layout step depends on, so it must
			/// run after Initialize and before any cell is measured.
			/// </summary>
			public void CalculateCommonTableValues(Graphics graphics, BaseTable table)
			{
				dpiX = graphics.DpiX;
				dpiY = graphics.DpiY;
				pageScale = graphics.PageScale;

				// The width is calculated first and then replaced when its type is Auto, so an
				// Auto width always equals ContainersWidth (for example -1 when no container width
				// was set).
				tableWidth = table.attributes.Width.CalculateValue(graphics, table.ContainersWidth);
				if (table.attributes.Width.Type == UnitType.Auto)
				{
					tableWidth = table.ContainersWidth;
				}
				// Same rule for height: an Auto height takes ContainersHeight, which defaults to
				// -1 from the constructor.
				tableHeight = table.attributes.Height.CalculateValue(graphics, table.ContainersHeight);
				if (table.attributes.Height.Type == UnitType.Auto)
				{
					tableHeight = table.ContainersHeight;
				}

				// Border margins are divided by the DPI of their own axis: left and right by DpiX,
				// top and bottom by DpiY.
				Border.BorderMargins margins = table.Attributes.Border.Margins;

				tableBorderLeft = margins.Left / dpiX;
				tableBorderTop = margins.Top / dpiY;
				tableBorderRight = margins.Right / dpiX;
				tableBorderBottom = margins.Bottom / dpiY;
				tableBorderWidth = tableBorderLeft + tableBorderRight;
				tableBorderHeight = tableBorderTop + tableBorderBottom;

				// All four padding sides, including top and bottom, are resolved against
				// ContainersWidth, so a percentage-style padding scales with the container width
				// for vertical sides too.
				cellPaddingLeft = table.attributes.CellPadding.Left.CalculateValue(graphics, table.ContainersWidth);
				cellPaddingTop = table.attributes.CellPadding.Top.CalculateValue(graphics, table.ContainersWidth);
				cellPaddingRight = table.attributes.CellPadding.Right.CalculateValue(graphics, table.ContainersWidth);
				cellPaddingBottom = table.attributes.CellPadding.Bottom.CalculateValue(graphics, table.ContainersWidth);
				cellPaddingWidth = cellPaddingLeft + cellPaddingRight;
				cellPaddingHeight = cellPaddingTop + cellPaddingBottom;

				// Spacing follows the same rule as padding: each side is resolved against
				// ContainersWidth.
				cellSpacingLeft = table.attributes.CellSpacing.Left.CalculateValue(graphics, table.ContainersWidth);
				cellSpacingTop = table.attributes.CellSpacing.Top.CalculateValue(graphics, table.ContainersWidth);
				cellSpacingRight = table.attributes.CellSpacing.Right.CalculateValue(graphics, table.ContainersWidth);
				cellSpacingBottom = table.attributes.CellSpacing.Bottom.CalculateValue(graphics, table.ContainersWidth);
				cellSpacingWidth = cellSpacingLeft + cellSpacingRight;
				cellSpacingHeight = cellSpacingTop + cellSpacingBottom;
			}
		}

		#endregion

		#region events

		/// <summary>
		/// Raised by OnAutoLayout after cells are assigned to layout columns and before any width
		/// is measured; OnFixedLayout does not raise it.
		/// </summary>
		internal event BeforeUnifiedTableCellCalculateWidthEventHandler BeforeCellCalculateWidth;

		/// <summary>
		/// Raised at the start of CalculateRowAndTableHeight, before any cell height is measured,
		/// in both layout modes.
		/// </summary>
		internal event BeforeUnifiedTableCellCalculateHeightEventHandler BeforeCellCalculateHeight;

		/// <summary>
		/// Raised by LayoutCells before positions are assigned; LayoutCells only fills in empty
		/// cell Bounds, so bounds a subscriber sets here are kept.
		/// </summary>
		internal event BeforeUnifiedTableCellSetBoundsEventHandler BeforeCellSetBounds;

		/// <summary>
		/// Raised through OnCellAdded; the On methods below are the only raisers of these add and
		/// remove events.
		/// </summary>
		internal event TableCellAddedEventHandler CellAdded;

		internal event TableCellRemovedEventHandler CellRemoved;

		internal event TableRowAddedEventHandler RowAdded;

		internal event TableRowRemovedEventHandler RowRemoved;

		internal event TableColumnAddedEventHandler ColumnAdded;

		internal event TableColumnRemovedEventHandler ColumnRemoved;

		#endregion

		#region constants

		/// <summary>
		/// Used as the drawn thickness of column and row bounds and, in the fixed layout, as the
		/// smallest width an unsized column gets.
		/// </summary>
		private const float columnDefaultThickness = 0.25f; //pt

		#endregion

		#region members

		/// <summary>
		/// Comparer used to order the cell lists of layout columns and vertical lines after cells
		/// are assigned.
		/// </summary>
		private GrapeCity.QuaveRen.VisualStudio.Internal.CellCompare compare = new GrapeCity.QuaveRen.VisualStudio.Internal.CellCompare();

		private TableAttributes attributes = null;
		private TableLines verticalLines = null;
		private TableDividerLines horizontalLines = null;
		/// <summary>
		/// Counts PerformLayout calls since the last completed layout; a call made while suspended
		/// leaves it above zero, and ResumeLayout(true) runs a layout only in that case.
		/// </summary>
		private int pendingLayout = 0;

		private RowCollection rows = null;
		private LayoutRowCollection layoutRows = null;
		private ColumnCollection columns = null;
		private TableColumns layoutColumns = null;

		/// <summary>
		/// Overall drawing size written by LayoutCells at the end of each layout; Bounds and the
		/// hit-test line widths read it.
		/// </summary>
		private SizeF size;
		private LayoutInfo layoutInfo;

		private bool disposed;

		private TableLayoutType tableLayoutType;

		#endregion

		#region constructors & destructor

		/// <exclude/>
		public BaseTable()
		{
			// -1 marks a container size that has not been given; an Auto table width or height
			// then becomes -1 as well.
			ContainersWidth = -1f;
			ContainersHeight = -1f;
			// With FixedWidth on, the fixed layout shares the width equally among all columns when
			// there is not enough room for every column.
			FixedWidth = true;

			DesignTimeLines = new ArrayList();
			BorderLines = new ArrayList();
		}

		/// <exclude/>
		public void Dispose()
		{
			// Runs the shared cleanup and tells the runtime that no finalizer call is needed for
			// this object.
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <exclude/>
		protected virtual void Dispose(bool disposing)
		{
			// Work happens only on an explicit Dispose, and the disposed flag makes a second call
			// do nothing.
			if (disposing)
			{
				if (!disposed)
				{
					// Explicitly set root references to null to expedite garbage collection.
					// In small applications this might not be necessary, but for large applications
					// this can make a lot of difference.

					if (attributes != null)
					{
						attributes.Dispose();
						attributes = null;
					}
					if (verticalLines != null)
					{
						// Each line is disposed before the list is cleared, so the lines release
						// their own resources and not only the references to them.
						verticalLines.ForEach(vl =>
						{
							vl.Dispose();
						});
						verticalLines.Clear();
						verticalLines = null;
					}
					if (horizontalLines != null)
					{
						horizontalLines.ForEach(vl =>
						{
							vl.Dispose();
						});
						horizontalLines.Clear();
						horizontalLines = null;
					}
					if (BorderLines != null)
					{
						BorderLines.Clear();
						BorderLines = null;
					}
					if (DesignTimeLines != null)
					{
						DesignTimeLines.Clear();
						DesignTimeLines = null;
					}

					// The comparer is dropped too; any layout after Dispose would fail when the
					// sorting step uses it.
					compare = null;

					disposed = true;
				}
			}
		}

		/// <exclude/>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public override string ToString()
		{
			// Reads the public properties rather than the fields, so calling it on a fresh table
			// creates the attributes, rows and line lists as a side effect.
			StringBuilder builder = new StringBuilder();
			builder.Append("Base Table\r\n");
			builder.Append(Attributes.ToString());
			builder.Append(Rows.ToString());
			builder.AppendFormat("Vertical Lines\r\n{0}\r\n", VerticalLines.ToString());
			builder.AppendFormat("Horizontal Lines\r\n{0}\r\n", HorizontalLines.ToString());

			// Border lines are listed one per line with a tab, using each line's own ToString.
			int bc = BorderLines.Count;
			builder.AppendFormat("Border Lines\r\nCount: {0}\r\n", bc);
			for (int i = 0; i < bc; i++)
			{
				builder.AppendFormat("\tBorder Line: {0}\r\n", BorderLines[i]);
			}

			return builder.ToString();
		}

		#endregion

		#region properties

		/// <exclude/>
		internal bool RunTime
		{
			// When true, property changes no longer trigger layouts, design-time lines are not
			// built, and hit-test lines are built only when CellSpacing is zero or less.
			get;
			set;
		}

		/// <exclude/>
		internal bool IsLayoutSuspended
		{
			get
			{
				// True while at least one SuspendLayout call has not been matched by a
				// ResumeLayout.
				return SuspendLayoutCount > 0;
			}
		}

		/// <exclude/>
		internal int SuspendLayoutCount //Propertie's setters can not use this property
		{
			// Changed only by SuspendLayout and the ResumeLayout overloads; property setters
			// elsewhere may not depend on it.
			get;
			private set;
		}

		/// <exclude/>
		public object Tag
		{
			get;
			set;
		}

		/// <exclude/>
		internal Graphics Graphics
		{
			// When this is null at layout time, a temporary control's Graphics is created, used
			// for measuring, disposed and set back to null before cells are placed.
			get;
			set;
		}

		/// <exclude/>
		public bool CalculateOutsideBorder
		{
			// When true, the table border thickness is added to cell and column positions and the
			// outer border lines are generated.
			get;
			set;
		}

		/// <exclude/>
		public PointF Location
		{
			get;
			set;
		}

		/// <exclude/>
		internal SizeF Size
		{
			// Only valid after a layout; until then it is an empty size.
			get
			{
				return size;
			}
		}

		/// <exclude/>
		public RectangleF Bounds
		{
			get
			{
				// Combines the externally set Location with the size computed by the last layout.
				RectangleF bounds = RectangleF.Empty;
				bounds.Location = this.Location;
				bounds.Size = size;

				return bounds;
			}
		}

		/// <exclude/>
		internal float CellPaddingLeft
		{
			get
			{
				// The cell padding and spacing getters return values from the last layout pass;
				// before any layout they are zero.
				return layoutInfo.cellPaddingLeft;
			}
		}

		/// <exclude/>
		internal float CellPaddingTop
		{
			get
			{
				return layoutInfo.cellPaddingTop;
			}
		}

		/// <exclude/>
		internal float CellPaddingRight
		{
			get
			{
				return layoutInfo.cellPaddingRight;
			}
		}

		/// <exclude/>
		internal float CellPaddingBottom
		{
			get
			{
				return layoutInfo.cellPaddingBottom;
			}
		}

		/// <exclude/>
		internal float CellPaddingWidth
		{
			get
			{
				return layoutInfo.cellPaddingWidth;
			}
		}

		/// <exclude/>
		internal float CellPaddingHeight
		{
			get
			{
				return layoutInfo.cellPaddingHeight;
			}
		}

		/// <exclude/>
		public float CellSpacingLeft
		{
			get
			{
				return layoutInfo.cellSpacingLeft;
			}
		}

		/// <exclude/>
		internal float CellSpacingTop
		{
			get
			{
				return layoutInfo.cellSpacingTop;
			}
		}

		/// <exclude/>
		public float CellSpacingRight
		{
			get
			{
				return layoutInfo.cellSpacingRight;
			}
		}

		/// <exclude/>
		public float CellSpacingBottom
		{
			get
			{
				return layoutInfo.cellSpacingBottom;
			}
		}

		/// <exclude/>
		internal float CellSpacingWidth
		{
			get
			{
				return layoutInfo.cellSpacingWidth;
			}
		}

		/// <exclude/>
		internal float CellSpacingHeight
		{
			get
			{
				return layoutInfo.cellSpacingHeight;
			}
		}

		/// <exclude/>
		internal float ContainersWidth
		{
			// -1 until set; used as the reference length for padding, spacing and widths, and as
			// the Auto table width.
			get;
			set;
		}

		/// <exclude/>
		internal float ContainersHeight
		{
			get;
			set;
		}

		/// <exclude/>
		internal TableLines VerticalLines
		{
			get
			{
				// Lazily created with room for three lines; InitializeTableLayout replaces or
				// trims this list to one more line than there are columns.
				if (verticalLines == null)
				{
					verticalLines = new TableLines(3);
				}
				return verticalLines;
			}
		}

		/// <exclude/>
		internal TableDividerLines HorizontalLines
		{
			get
			{
				// Lazily created; InitializeTableLayout keeps exactly one more divider line than
				// there are layout rows.
				if (horizontalLines == null)
				{
					horizontalLines = new TableDividerLines(3);
				}
				return horizontalLines;
			}
		}

		/// <exclude/>
		internal TableColumns LayoutColumns
		{
			get
			{
				// Lazily created; each layout resizes it to the column count and
				// AssignCellsToColumnsAndRows may append more.
				if (layoutColumns == null)
				{
					layoutColumns = new TableColumns(5);
				}
				return layoutColumns;
			}
		}

		/// <exclude/>
		public LayoutRowCollection LayoutRows
		{
			get
			{
				if (layoutRows == null)
				{
					// Lazily created; each layout resizes it to numberOfLayoutRows.
					layoutRows = new LayoutRowCollection(5);
				}
				return layoutRows;
			}
		}

		/// <exclude/>
		public bool FixedWidth
		{
			get;
			set;
		}

		#endregion

		#region public properties

		/// <exclude/>
		[Category("Data")]
		public string Summary
		{
			get
			{
				return Attributes.Summary;
			}
			set
			{
				Attributes.Summary = value;
			}
		}

		/// <exclude/>
		[Category("Data")]
		public float CellPadding
		{
			// Returns the stored Value even when the type is Auto, so the getter does not reveal
			// whether padding is automatic.
			get
			{
				return Attributes.CellPadding.Value;
			}
			set
			{
				// -1 switches the padding to Auto and leaves Value untouched; any other number,
				// for example 0.1, is stored as 0.1 inches.
				if (value == -1)
				{
					Attributes.CellPadding.Type = UnitType.Auto;
				}
				else
				{
					Attributes.CellPadding.Value = value;
					Attributes.CellPadding.Type = UnitType.Inches;
				}
			}
		}

		/// <exclude/>
		[Category("Data")]
		[DefaultValue(-1)]
		public float CellSpacing
		{
			get
			{
				return Attributes.CellSpacing.Value;
			}
			set
			{
				// Same rule as CellPadding: -1 means Auto with the old Value kept, otherwise the
				// value is stored in inches.
				if (value == -1)
				{
					Attributes.CellSpacing.Type = UnitType.Auto;
				}
				else
				{
					Attributes.CellSpacing.Value = value;
					Attributes.CellSpacing.Type = UnitType.Inches;
				}
			}
		}

		/// <exclude/>
		[Category("Appearance")]
		public Border Rules
		{
			// Rules changes are copied onto every row's border by OnPropertyChanged, as long as
			// RunTime is false.
			get
			{
				return Attributes.Rules;
			}
			set
			{
				Attributes.Rules = value;
			}
		}

		/// <exclude/>
		[Category("Appearance")]
		public Border Border
		{
			get
			{
				return Attributes.Border;
			}
			set
			{
				Attributes.Border = value;
			}
		}

		/// <exclude/>
		public TableLayoutType TableLayout
		{
			get
			{
				return tableLayoutType;
			}
			set
			{
				// Only stored; the next PerformLayout reads it to pick the layout routine.
				tableLayoutType = value;
			}
		}

		/// <exclude/>
		[Category("Appearance")]
		public TableAttributes Attributes
		{
			get
			{
				// Creating the attributes on first access also subscribes to their changes, so any
				// later edit can trigger a layout.
				if (attributes == null)
				{
					attributes = new TableAttributes(this);
					attributes.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
				return attributes;
			}
			set
			{
				// Unsubscribing with a new delegate instance works because delegates with the same
				// target and method compare equal; the old object therefore stops triggering
				// layouts.
				if (attributes != null)
				{
					attributes.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
				}
				attributes = value;
				if (attributes != null)
				{
					attributes.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
			}
		}

		/// <exclude/>
		[Category("Table")]
		public RowCollection Rows
		{
			get
			{
				if (rows == null)
				{
					// A lazily created collection is given this table as owner and hooked to
					// OnPropertyChanged.
					rows = new RowCollection();
					rows.Table = this;
					rows.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
				return rows;
			}
			set
			{
				// Swapping the collection moves the change subscription from the old collection to
				// the new one.
				if (rows != null)
				{
					rows.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
				}
				rows = value;
				if (rows != null)
				{
					rows.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
			}
		}

		/// <exclude/>
		[Category("Table")]
		public ColumnCollection Columns
		{
			get
			{
				if (columns == null)
				{
					// Columns are created the same way as rows: owner set and change events
					// subscribed.
					columns = new ColumnCollection();
					columns.Table = this;
					columns.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
				return columns;
			}
			set
			{
				if (columns != null)
				{
					columns.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
				}
				columns = value;
				if (columns != null)
				{
					columns.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
			}
		}

		/// <exclude/>
		public ArrayList BorderLines
		{
			// Filled by GenerateBorderLines at the end of each layout and drawn by Render through
			// RenderBorderLines.
			get;
			set;
		}

		/// <exclude/>
		public ITableRender TableRender
		{
			get;
			set;
		}

		/// <exclude/>
		internal ArrayList DesignTimeLines
		{
			// Guides for inner divisions that have no visible rule, rebuilt by
			// GenerateDesignTimeLines while RunTime is false.
			get;
			private set;
		}

		#endregion

		#region methods

		/// <exclude/>
		public void SuspendLayout()
		{
			// Calls nest: each SuspendLayout needs its own ResumeLayout before layouts run again.
			SuspendLayoutCount++;
		}

		/// <exclude/>
		public void ResumeLayout()
		{
			// Only lowers the count; a layout requested while suspended stays pending until
			// ResumeLayout(true) or PerformLayout is called.
			SuspendLayoutCount--;
		}

		/// <exclude/>
		public void ResumeLayout(bool performLayout)
		{
			// Lays out only when asked to, when this was the outermost resume, and when a layout
			// was requested meanwhile. Example: two SuspendLayout calls, a PerformLayout (pending
			// 1, returns), then ResumeLayout(true) leaves the count at 1 and returns; the second
			// ResumeLayout(true) reaches 0 and lays out.
			int newCount = --SuspendLayoutCount;
			if (!performLayout || SuspendLayoutCount > 0)
			{
				return;
			}
			if (pendingLayout > 0)
			{
				PerformLayout();
			}
		}

		/// <exclude/>
		public void PerformLayout()
		{
			// The request is counted before the suspension check, so a call made while suspended
			// is remembered for ResumeLayout(true).
			pendingLayout++;
			if (SuspendLayoutCount > 0)
			{
				return;
			}
			// A layout type other than the two handled here does no layout, but the pending count
			// is still cleared below.
			switch (tableLayoutType)
			{
				case TableLayoutType.AutoLayout:
					OnAutoLayout();
					break;
				case TableLayoutType.FixedLayout:
					OnFixedLayout();
					break;
			}
			pendingLayout = 0;
		}

		/// <summary>
		/// Counts columns as the largest sum of ColSpan values over the visible cells of any
		/// visible row. Example: a row with spans 1 and 2 and a row with three single cells both
		/// give 3.
		/// </summary>
		internal int CalculateNumberOfColumns()
		{
			int maxNumberOfColumns = 0;

			foreach (Row row in Rows)
			{
				if (row.Visible)
				{
					int count = 0;
					foreach (ITableCell cell in row.Cells)
					{
						if (cell.Visible)
						{
							if (1 == cell.Attributes.ColSpan)
							{
								count++;
							}
							else
							{
								count += cell.Attributes.ColSpan;
							}
						}
					}
					if (count > maxNumberOfColumns)
					{
						maxNumberOfColumns = count;
					}
				}
			}

			return maxNumberOfColumns;
		}

		/// <summary>
		/// Counts layout rows as the furthest row any visible cell reaches: for the k-th visible
		/// row a cell reaches k plus its RowSpan, and a RowSpan of -1 counts as 1. A row with no
		/// cells reaches its own position plus one.
		/// </summary>
		internal int CalculateNumberOfRows(ArrayList visibleRows)
		{
			int numberOfRows = 0;
			int maxNumberOfRows = 0;
			for (int i = 0; i < visibleRows.Count; i++)
			{
				Row visibleRow = visibleRows[i] as Row;
				if (visibleRow.Visible)
				{
					int localNumberOfRows = 0;
					if (visibleRow.Cells.Count > 0)
					{
						foreach (ITableCell cell in visibleRow.Cells)
						{
							if (cell.Visible)
							{
								// maxNumberOfRows is the number of visible rows already passed, so
								// a cell in the second visible row with RowSpan 3 reaches row 1 +
								// 3 = 4.
								int newRowNumber = (-1 == cell.Attributes.RowSpan) ? maxNumberOfRows + 1 : maxNumberOfRows + cell.Attributes.RowSpan;
								if (newRowNumber > localNumberOfRows)
								{
									localNumberOfRows = newRowNumber;
								}
							}
						}
					}
					else
					{
						localNumberOfRows = i + 1;
					}
					if (localNumberOfRows > numberOfRows)
					{
						numberOfRows = localNumberOfRows;
					}
					// Only visible rows advance the count, so hidden rows do not shift the rows
					// below them.
					maxNumberOfRows++;
				}
			}
			return numberOfRows;
		}

		/// <summary>
		/// Tests a point given in the same coordinates as Location: vertical lines first, then
		/// horizontal lines, then visible cells, and the first hit is returned. A line therefore
		/// wins over a cell it overlaps; null means nothing was hit.
		/// </summary>
		internal object HitTest(float x, float y)
		{
			PointF p = PointF.Empty;
			p.X = x;
			p.Y = y;
			// Line and cell bounds are relative to the table, so the table's Location is
			// subtracted first.
			p.X -= Location.X;
			p.Y -= Location.Y;

			// The line lists are checked for null because they exist only after a layout or a
			// property access created them.
			if (verticalLines != null)
			{
				foreach (TableLine vl in verticalLines)
				{
					RectangleF bounds = vl.Bounds;
					if (bounds.Contains(p))
					{
						return vl;
					}
				}
			}

			if (horizontalLines != null)
			{
				foreach (TableDividerLine hdl in horizontalLines)
				{
					RectangleF bounds = hdl.Bounds;
					if (bounds.Contains(p))
					{
						return hdl;
					}
				}
			}

			foreach (Row row in this.Rows)
			{
				foreach (IInternalTableCell cell in row.Cells)
				{
					if (((ITableCell)cell).Visible)
					{
						RectangleF bounds = cell.Bounds;
						if (bounds.Contains(p))
						{
							return cell;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Writes attributes, columns and rows in that order, which Load reads back in the same
		/// order. It uses the fields directly, so all three must already exist, and it always
		/// returns true.
		/// </summary>
		internal bool Save(BinaryWriter writer, short fileVersion)
		{
			attributes.Save(writer, fileVersion);
			columns.Save(writer, fileVersion);
			rows.Save(writer, fileVersion);
			return true;
		}

		internal bool Load(BinaryReader reader, short fileVersion)
		{
			// Loading raises change events; suspending turns them into one pending layout that
			// ResumeLayout(true) runs after all three parts are read.
			SuspendLayout();

			attributes.Load(reader, fileVersion);
			columns.Load(reader, fileVersion);
			rows.Load(reader, fileVersion);

			ResumeLayout(true);

			return true;
		}

		#endregion

		#region iqucksave implementation

		void IQuickSave.QuickSave(BinaryWriter writer)
		{
			// The same fixed version number is used here and in QuickLoad, which keeps the two
			// formats paired; rows use their own quick format.
			short fVer = 8;
			attributes.Save(writer, fVer);
			columns.Save(writer, fVer);
			((IQuickSave)rows).QuickSave(writer);
		}

		void IQuickSave.QuickLoad(BinaryReader reader)
		{
			// Same suspend-then-resume pattern as Load, so the reads cause at most one layout.
			SuspendLayout();

			short fVer = 8;
			attributes.Load(reader, fVer);
			columns.Load(reader, fVer);
			((IQuickSave)rows).QuickLoad(reader);

			ResumeLayout(true);
		}

		#endregion

		#region private methods

		/// <summary>
		/// Copies the last layout state into a clone. The struct copy of layoutInfo shares its
		/// visibleRows list object with this table, while the layout column and row collections are
		/// cloned.
		/// </summary>
		protected void ClonePrivateTo(BaseTable clone)
		{
			clone.size = size;
			clone.layoutInfo = layoutInfo;
			if (layoutColumns != null)
			{
				clone.layoutColumns = (TableColumns)layoutColumns.Clone();
			}
			if (layoutRows != null)
			{
				clone.layoutRows = (LayoutRowCollection)layoutRows.Clone();
			}
			clone.tableLayoutType = tableLayoutType;
			//No need to clone layout result
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		internal bool WriteXml(XmlElement controlNode)
		{
			// Writes the attributes onto the given node and the rows into a new Rows child
			// element; the method returns true whatever the attribute writer reports.
			bool status = attributes.WriteXml(controlNode);
			{
				XmlElement rowsElement = controlNode.OwnerDocument.CreateElement("Rows");
				controlNode.AppendChild(rowsElement);
				rows.WriteXml(rowsElement);
			}
			return true;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		internal bool ReadXml(System.Xml.XmlNode controlNode)
		{
			// Reads attributes and then hands the node's first child to the rows reader, which
			// matches the Rows element WriteXml appends; a layout follows immediately.
			bool status = Attributes.ReadXml(controlNode);
			{
				// Get a pointer to the first subnode in the node
				System.Xml.XmlNode nNode = controlNode.FirstChild;

				Rows.ReadXml(nNode);
				PerformLayout();
			}
			return true;
		}

		/// <summary>
		/// Linear search over all rows, hidden ones included; the first row whose cells contain the
		/// cell is returned, or null.
		/// </summary>
		internal Row FindCellRow(ITableCell cell)
		{
			foreach (Row row in Rows)
			{
				if (row.Cells.Contains(cell))
				{
					return row;
				}
			}
			return null;
		}

		/// <exclude/>
		internal int FindCellRowIndex(ITableCell cell)
		{
			// Index into the full Rows collection, hidden rows counted, or -1 when no row contains
			// the cell.
			for (int i = 0, icount = rows.Count; i < icount; i++)
			{
				if (rows[i].Cells.Contains(cell))
				{
					return i;
				}
			}
			return -1;
		}

		internal virtual void OnCellAdded(ITableCell cell)
		{
			// The null-conditional call raises the event only when there are subscribers.
			CellAdded?.Invoke(this, new TableCellEventArgs(cell));
		}

		internal virtual void OnCellRemoved(ITableCell cell)
		{
			CellRemoved?.Invoke(this, new TableCellEventArgs(cell));
		}

		internal virtual void OnRowAdded(Row row)
		{
			RowAdded?.Invoke(this, new TableRowEventArgs(row));
		}

		internal virtual void OnRowRemoved(Row row)
		{
			RowRemoved?.Invoke(this, new TableRowEventArgs(row));
		}

		internal virtual void OnColumnAdded(Column column)
		{
			ColumnAdded?.Invoke(this, new TableColumnEventArgs(column));
		}

		internal virtual void OnColumnRemoved(Column column)
		{
			ColumnRemoved?.Invoke(this, new TableColumnEventArgs(column));
		}

		/// <exclude/>
		public virtual void Render(IRenderContext context)
		{
			if (TableRender != null)
			{
				if (TableRender.TableRender(this, context))
				{
					return;
				}
			}

			// Rows are drawn first so the border lines drawn afterwards lie on top of cell
			// content.
			foreach (Row row in rows)
			{
				if (row.Visible)
				{
					row.Render(context);
				}
			}

			// Border lines are drawn only for a Graphics-based context; other contexts get rows
			// without these lines.
			GraphicsRenderContext gc = (context as GraphicsRenderContext);
			if (gc != null)
				RenderBorderLines(BorderLines, gc.Graphics, gc.Offset);
		}

		/// <summary>
		/// Draws line segments whose points and thickness are multiplied by the Graphics DPI.
		/// Example: an X of 1.5 at 96 DPI, with an offset of 0.5, is drawn at (1.5 + 0.5) × 96 =
		/// 192. The thickness uses DpiX for every line.
		/// </summary>
		internal static void RenderBorderLines(ArrayList borderLines, Graphics graphics, PointF offset)
		{
			float pagescaleX = graphics.DpiX;
			float pagescaleY = graphics.DpiY;

			PointF start = new PointF();
			PointF end = new PointF();
			Pen pen = new Pen(Color.Black);
			// Square caps stretch each segment by half its width at both ends, so segments that
			// meet at a corner join without a gap.
			pen.SetLineCap(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);

			// The caller's smoothing mode is saved here and restored after the loop, so drawing
			// lines does not change it for later drawing.
			SmoothingMode previousSmoothingMode = graphics.SmoothingMode;
			graphics.SmoothingMode = SmoothingMode.HighQuality;

			BorderLine borderLine;
			int borderLinesCount = borderLines.Count;
			for (int i = 0; i < borderLinesCount; i++)
			{
				borderLine = borderLines[i] as BorderLine;

				start.X = borderLine.StartPoint.X * pagescaleX;
				start.Y = borderLine.StartPoint.Y * pagescaleY;
				//This is client coords so get current offset values
				start.X += offset.X * pagescaleX;
				start.Y += offset.Y * pagescaleY;

				end.X = borderLine.EndPoint.X * pagescaleX;
				end.Y = borderLine.EndPoint.Y * pagescaleY;
				//This is client coords so get current offset values
				end.X += offset.X * pagescaleX;
				end.Y += offset.Y * pagescaleY;

				pen.Color = borderLine.Color;
				pen.Width = borderLine.Thickness * pagescaleX;
				pen.DashStyle = borderLine.Style;

				graphics.DrawLine(pen, start, end);
			}

			// The single pen is reused for every line and disposed once after the loop.
			pen.Dispose();

			graphics.SmoothingMode = previousSmoothingMode;
		}

		#endregion

		#region private event handlers

		/// <summary>
		/// Reacts to any attribute, row or column change while RunTime is false. A change to Rules
		/// is first copied to every row's border, then a layout runs unless a suspension is active.
		/// </summary>
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!RunTime)
			{
				if (sender == attributes.Rules)
				{
					// The copy happens under suspension so the row border changes it causes do not
					// each trigger a layout.
					SuspendLayout();
					// The changed property is found by name on the sender's type and its new value
					// is written to the same property of each row border.
					PropertyDescriptor pd = TypeDescriptor.GetProperties(sender.GetType())[e.PropertyName];
					object value = pd.GetValue(sender);
					foreach (Row row in Rows)
					{
						pd.SetValue(row.Attributes.Border, value);
					}
					// Resuming without a layout is enough here because PerformLayout below runs
					// once for the whole change.
					ResumeLayout();
				}

				if (SuspendLayoutCount > 0)
				{
					return;
				}
				PerformLayout();
			}
		}

		#endregion

		#region private layout methods

		/// <summary>
		/// Gives each layout row a height and returns the vertical spacing total. It needs cell
		/// ActualWidth values first, because content height is measured at the cell's inner width.
		/// Example: a cell needing 60 units with RowSpan 3 adds at least 20 to each of its rows.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private float CalculateRowAndTableHeight(Graphics graphics)
		{
			if (BeforeCellCalculateHeight != null)
			{
				BeforeCellCalculateHeight(this, EventArgs.Empty);
			}

			float height;
			float localContentHeight;
			// The returned spacing starts with one top spacing, adds top spacing for each row
			// where cells begin and bottom spacing for each row where cells end, then adds one
			// more top spacing. With both spacings 2 and two rows that both begin and end cells: 2
			// + 8 + 2 = 12.
			float padding = layoutInfo.cellSpacingTop;

			int numberOfVisibleRows = layoutInfo.visibleRows.Count;
			for (int layoutRowIndex = 0; layoutRowIndex < layoutInfo.numberOfLayoutRows; layoutRowIndex++)
			{
				LayoutRow layoutRow = layoutRows[layoutRowIndex];

				Row row;
				if (layoutRowIndex < numberOfVisibleRows)
				{
					row = layoutInfo.visibleRows[layoutRowIndex] as Row;

					// Layout rows beyond the visible rows have no source row, so only the first
					// numberOfVisibleRows are linked to one.
					layoutRow.InternalRowInfo = row;
				}
				else
				{
					row = null;
				}

				if (layoutRow.AreThereCellsThatBeginInThisRow)
				{
					padding += layoutInfo.cellSpacingTop;
				}
				if (layoutRow.AreThereCellsThatEndInThisRow)
				{
					padding += layoutInfo.cellSpacingBottom;
				}

				localContentHeight = 0;
				foreach (IInternalTableCell cell in layoutRow)
				{
					ITableCell tCell = cell as ITableCell;
					if (tCell.Visible)
					{
						height = 0;
						float p;
						if (tCell.Attributes.Padding.SameAsWholeTable)
						{
							// A cell using the table padding is measured at its width minus the
							// table padding sum and its own border widths.
							p = cell.ActualWidth - (layoutInfo.cellPaddingWidth + tCell.Attributes.borderWidthThickness);
						}
						else
						{
							// A cell with its own padding resolves it against the table width
							// before subtracting it.
							tCell.Attributes.Padding.CalculateValues(graphics, layoutInfo.tableWidth);
							p = cell.ActualWidth - (tCell.Attributes.Padding.CalculatedLeft + tCell.Attributes.Padding.CalculatedRight + tCell.Attributes.borderWidthThickness);
						}
						float rowContentHeight = cell.CalculateHeight(graphics, p);

						if (tCell.Attributes.Padding.SameAsWholeTable)
						{
							rowContentHeight += layoutInfo.cellPaddingHeight;
						}
						else
						{
							rowContentHeight += tCell.Attributes.Padding.CalculatedTop + tCell.Attributes.Padding.CalculatedBottom;
						}
						// The measured content height grows by the vertical padding and the cell's
						// border heights, so the row height covers the whole cell.
						rowContentHeight += tCell.Attributes.borderHeightThickness;
						if ((UnitType.Auto) != tCell.Attributes.Height.Type)
						{
							// An explicit cell height acts as a minimum: the larger of it and the
							// content height is used.
							height = Math.Max(tCell.Attributes.Height.CalculateValueY(graphics, ContainersHeight), rowContentHeight);
						}
						else
						{
							height = rowContentHeight;
						}
						// A spanning cell spreads its height evenly over the rows it covers, and
						// each row keeps the largest share any of its cells needs.
						localContentHeight = Math.Max(height / tCell.Attributes.RowSpan, localContentHeight);
					}
				}

				if (layoutRowIndex < numberOfVisibleRows)
				{
					row = layoutInfo.visibleRows[layoutRowIndex] as Row;
					if ((UnitType.Auto) != row.Attributes.Height.Type)
					{
						// An explicit row height is also a minimum over the cell-derived height.
						localContentHeight = Math.Max(row.Attributes.Height.CalculateValueY(graphics, ContainersHeight), localContentHeight);
					}
				}

				layoutRow.ActualHeight = localContentHeight;
				// The table's content height is the plain sum of row heights; spacing is returned
				// separately.
				layoutInfo.minContentHeightTable += localContentHeight;
			}

			padding += layoutInfo.cellSpacingTop;

			return padding;
		}

		/// <summary>
		/// Clears the LastRowToRender flag on every row, hidden rows included.
		/// </summary>
		internal void ClearLastRow()
		{
			int icount = rows.Count;
			for (int i = 0; i < icount; i++)
			{
				rows[i].LastRowToRender = false;
			}
		}

		/// <summary>
		/// Places every visible cell into the layout grid. Each cell takes the first free column
		/// gap in its layout row, trimming its ColSpan to the gap, or else goes after the last
		/// occupied column, adding columns as needed. The cell is then added to every layout column
		/// and layout row it covers and recorded as a neighbour of the grid lines around it, and
		/// all lists are sorted at the end.
		/// </summary>
		private void AssignCellsToColumnsAndRows()
		{
			Row visibleRow;
			LayoutRow layoutRow;
			bool visibility;
			int startCol, endRow;
			int layoutColEndRow;
			for (int idxRow = 0; idxRow < layoutInfo.numberOfRows; idxRow++)
			{
				visibleRow = layoutInfo.visibleRows[idxRow] as Row;
				visibility = visibleRow.Visible;
				if (!visibility)
					continue;
				IInternalTableCell tCell;
				ITableCell cell;
				int countLoop;
				int idxLoop;
				int newStartColLoop = 0;
				for (countLoop = visibleRow.Cells.Count, idxLoop = 0; idxLoop < countLoop; idxLoop++)
				{
					tCell = visibleRow.Cells[idxLoop] as IInternalTableCell;
					// After the reset, a StartingColumn of -1 is what the code below treats as a
					// cell not yet placed.
					tCell.ResetLayoutData();
					cell = tCell as ITableCell;
					if (cell.Visible)
					{
						// Border thicknesses are computed here, before the width and height passes
						// read them.
						cell.Attributes.calculateBorderThickness(layoutInfo.dpiX, layoutInfo.dpiY);
						// endRow is exclusive: a cell in row 2 with RowSpan 2 covers rows 2 and 3
						// and has the divider line at index 4 below it.
						endRow = (idxRow + cell.Attributes.RowSpan);
						int colCount = cell.Attributes.ColSpan;
						newStartColLoop = 0;
						// The layout row already holds cells from earlier rows that span into it
						// and cells of this row placed before, sorted by column, so the scan sees
						// every occupied column.
						layoutRow = layoutRows[idxRow];
						int layoutCellsCount;
						int idxLayoutCellsLoop;
						IInternalTableCell layoutTableCell;
						ITableCell layoutCell;
						for (layoutCellsCount = layoutRow.Count, idxLayoutCellsLoop = 0; idxLayoutCellsLoop < layoutCellsCount; idxLayoutCellsLoop++)
						{
							layoutTableCell = layoutRow[idxLayoutCellsLoop] as IInternalTableCell;
							layoutCell = layoutTableCell as ITableCell;
							if (layoutCell.Visible)
							{
								// A gap exists when the next occupied cell starts right of the
								// scan position. Example: occupied cells at columns 0 and 3; the
								// scan moves to 1, finds the gap 1–2, and a cell with ColSpan 3 is
								// placed at 1 and trimmed to ColSpan 2.
								if (newStartColLoop < layoutTableCell.StartingColumn)
								{
									// A cell that already has a column is taken out of the columns
									// it was in before being placed again.
									if ((-1) != tCell.StartingColumn)
									{
										startCol = newStartColLoop + cell.Attributes.ColSpan;
										for (int removeIdx = newStartColLoop; removeIdx < startCol; removeIdx++)
										{
											layoutColumns[removeIdx].Remove(tCell);
										}
									}

									tCell.StartingColumn = newStartColLoop;

									if ((tCell.StartingColumn + colCount) > layoutTableCell.StartingColumn)
									{
										// The trim changes the cell's ColSpan attribute itself,
										// not only a layout copy.
										cell.Attributes.ColSpan = ((layoutTableCell.StartingColumn) - (newStartColLoop));
									}

									startCol = newStartColLoop + cell.Attributes.ColSpan;
									for (int iIndex = newStartColLoop; iIndex < startCol; iIndex++)
									{
										if (iIndex > (layoutColumns.Count - 1))
										{
											layoutColumns.Add(new TableColumn());
											layoutInfo.numberOfColumns = layoutColumns.Count;
										}
										if (iIndex == newStartColLoop)
										{
											tCell.StartingColumn = newStartColLoop;
											layoutColumns[iIndex].AreThereCellsThatBeginInThisColumn = true;
										}
										if (iIndex == (startCol - 1))
										{
											layoutColumns[iIndex].AreThereCellsThatEndInThisColumn = true;
										}
										layoutColumns[iIndex].Add(tCell);
									}
									horizontalLines[idxRow].LowerCells.Add(tCell);
									// The cell sits above the divider line at its end row only
									// when that line exists; there is one line more than layout
									// rows.
									if (endRow < (layoutInfo.numberOfLayoutRows + 1))
									{
										horizontalLines[endRow].UpperCells.Add(tCell);
									}

									verticalLines[newStartColLoop].RightCells.Add(tCell);
									// A cell that reaches the right edge has no vertical line to
									// its right within the grid, so only its left line records it.
									if ((newStartColLoop + colCount) >= (layoutInfo.numberOfColumns + 1))
										break;
									verticalLines[newStartColLoop + colCount].LeftCells.Add(tCell);
									// Placement is done, so the scan stops at the first gap.
									break;
								}
								else
								{
									// The scan position jumps past the occupied cell's columns.
									newStartColLoop = layoutTableCell.StartingColumn + layoutCell.Attributes.ColSpan;
								}
							}
						}
						// No gap fit the cell, so it is appended at the scan position, which is
						// after the last occupied column of this layout row.
						if ((-1) == tCell.StartingColumn)
						{
							startCol = newStartColLoop + cell.Attributes.ColSpan;
							for (int iIndex = newStartColLoop; iIndex < startCol; iIndex++)
							{
								// Columns beyond the current count are created on demand and
								// numberOfColumns follows the new count.
								if (iIndex > (layoutColumns.Count - 1))
								{
									layoutColumns.Add(new TableColumn());
									layoutInfo.numberOfColumns = layoutColumns.Count;
								}
								if (iIndex == newStartColLoop)
								{
									tCell.StartingColumn = newStartColLoop;
									layoutColumns[iIndex].AreThereCellsThatBeginInThisColumn = true;
								}
								if (iIndex == (startCol - 1))
								{
									layoutColumns[iIndex].AreThereCellsThatEndInThisColumn = true;
								}
								layoutColumns[iIndex].Add(tCell);
							}

							// The line lists grow as well when the cell sits past the last
							// existing line.
							if (idxRow > (horizontalLines.Count - 1))
							{
								horizontalLines.Add(new GrapeCity.QuaveRen.VisualStudio.Internal.TableDividerLine());
							}
							horizontalLines[idxRow].LowerCells.Add(tCell);
							if (endRow < layoutInfo.numberOfLayoutRows + 1)
							{
								horizontalLines[endRow].UpperCells.Add(tCell);
							}
							if (newStartColLoop > (verticalLines.Count - 1))
							{
								verticalLines.Add(new GrapeCity.QuaveRen.VisualStudio.Internal.TableLine());
							}
							verticalLines[newStartColLoop].RightCells.Add(tCell);
							if ((newStartColLoop + colCount) < (layoutInfo.numberOfColumns + 1))
							{
								if ((newStartColLoop + colCount) > (verticalLines.Count - 1))
								{
									verticalLines.Add(new GrapeCity.QuaveRen.VisualStudio.Internal.TableLine());
								}
								verticalLines[newStartColLoop + colCount].LeftCells.Add(tCell);
							}
						}
						tCell.StartingRow = idxRow;
						// The cell is added to every layout row it spans; the first row is flagged
						// as one where cells begin and the last as one where cells end.
						for (layoutColEndRow = idxRow; layoutColEndRow < endRow; layoutColEndRow++)
						{
							if (!layoutRows[layoutColEndRow].AreThereCellsThatBeginInThisRow)
							{
								if (layoutColEndRow == idxRow)
								{
									layoutRows[layoutColEndRow].AreThereCellsThatBeginInThisRow = true;
								}
							}

							if (!layoutRows[layoutColEndRow].AreThereCellsThatEndInThisRow)
							{
								if (layoutColEndRow == (endRow - 1))
								{
									layoutRows[layoutColEndRow].AreThereCellsThatEndInThisRow = true;
								}
							}

							layoutRows[layoutColEndRow].Add(tCell);
						}
						// Keeping the row sorted by column lets the gap scan for the next cell
						// walk the columns left to right.
						if (layoutRows[idxRow].Count > 1)
						{
							layoutRows[idxRow].Sort();
						}
					}
				}
			}

			// Column lists are ordered with the shared comparer; vertical line neighbours use it
			// too, and divider line lists use their own default order.
			for (int i = 0; i < layoutInfo.numberOfColumns; i++)
			{
				layoutColumns[i].Sort(0, layoutColumns[i].Count, compare);
			}

			int vlCount = verticalLines.Count;
			for (int i = 0; i < vlCount; i++)
			{
				GrapeCity.QuaveRen.VisualStudio.Internal.TableLine vl = verticalLines[i];
				vl.LeftCells.Sort(0, vl.LeftCells.Count, compare);
				vl.RightCells.Sort(0, vl.RightCells.Count, compare);
			}

			vlCount = horizontalLines.Count;
			for (int i = 0; i < vlCount; i++)
			{
				GrapeCity.QuaveRen.VisualStudio.Internal.TableDividerLine vl = horizontalLines[i];
				vl.UpperCells.Sort();
				vl.LowerCells.Sort();
			}
		}

        /// <summary>
        /// Gives every grid line a rectangle for hit testing and links each line to its neighbours.
        /// A vertical line spans from the right edge of its first left cell to the left edge of its
        /// first right cell, never narrower than 3 pixels. Horizontal lines mirror this vertically.
        /// </summary>
        private void GenerateHitTestLines()
        {
            // Three pixels in table units: at 96 DPI this is 3 / 96 = 0.03125.
            float minimalHorizontalLength = 3.0f / layoutInfo.dpiX; // 3 pixels
            float minimalVerticalLength = 3.0f / layoutInfo.dpiY; // 3 pixels

            PointF location = PointF.Empty;
            // Vertical lines

            GrapeCity.QuaveRen.VisualStudio.Internal.TableLine previousLine = null;
            GrapeCity.QuaveRen.VisualStudio.Internal.TableLine line;
            int linesCount = verticalLines.Count;
            for (int i = 0; i < linesCount; i++)
            {
                line = verticalLines[i];
                RectangleF bounds = RectangleF.Empty;

                if (previousLine != null)
                {
                    // Lines are chained in list order so a line can reach the one before and after
                    // it.
                    previousLine.NextLine = line;
                }
                line.PrevLine = previousLine;

                if (line.LeftCells.Count > 0)
                {
                    RectangleF leftCell = ((IInternalTableCell)line.LeftCells[0]).Bounds;
                    bounds.X = leftCell.Right;
                    leftCell = ((IInternalTableCell)line.LeftCells[0]).Bounds;
                    bounds.Y = leftCell.Y;
                }
                else
                {
                    // The first line has no cells to its left, so it starts at the left edge, just
                    // below the top border and top spacing.
                    location.X = 0;
                    location.Y = layoutInfo.tableBorderTop + layoutInfo.cellSpacingTop;
                    bounds.Location = location;
                }
                if (line.RightCells.Count > 0)
                {
                    RectangleF rightCell = ((IInternalTableCell)line.RightCells[0]).Bounds;
                    // The gap between neighbouring cells can be zero when there is no spacing, so
                    // the minimum keeps the line hittable.
                    bounds.Width = Math.Max(rightCell.X - bounds.X, minimalHorizontalLength);
                    RectangleF leftOrRightCell = ((IInternalTableCell)line.RightCells[line.RightCells.Count - 1]).Bounds;
                    // The height runs down to the bottom of the last cell on the right side, which
                    // is the lowest one after sorting.
                    bounds.Height = leftOrRightCell.Bottom - bounds.Y;
                }
                else
                {
                    // The last line has no cells to its right, so its width is taken from the
                    // table's size instead, kept at least the minimum.
                    bounds.Width = Math.Max((size.Width - bounds.X) / layoutInfo.dpiX, minimalHorizontalLength);
                    int index = line.LeftCells.Count;
                    if (index > 0)
                    {
                        RectangleF leftOrRightCell = ((IInternalTableCell)line.LeftCells[index - 1]).Bounds;
                        float rightBorder = leftOrRightCell.Bottom;
                        bounds.Height = rightBorder - bounds.Y;
                    }
                    else
                    {
                        // A line with no cells on either side runs from its top down to the table
                        // bottom, less the bottom border and spacing.
                        bounds.Height = size.Height - layoutInfo.tableBorderBottom - layoutInfo.cellSpacingBottom - bounds.Y;
                    }
                }
                line.Bounds = bounds;
                previousLine = line;
            }

            // Horizontal lines

            GrapeCity.QuaveRen.VisualStudio.Internal.TableDividerLine previousHorizontalDividerLine = null;
            GrapeCity.QuaveRen.VisualStudio.Internal.TableDividerLine horizontalDividerLine;
            linesCount = horizontalLines.Count;
            for (int i = 0; i < linesCount; i++)
            {
                horizontalDividerLine = horizontalLines[i];
                RectangleF bounds = RectangleF.Empty;

                if (previousHorizontalDividerLine != null)
                {
                    previousHorizontalDividerLine.NextLine = horizontalDividerLine;
                }
                horizontalDividerLine.PrevLine = previousHorizontalDividerLine;

                if (horizontalDividerLine.UpperCells.Count > 0)
                {
                    // A divider line starts at the left edge of its first upper cell and at that
                    // cell's bottom.
                    RectangleF topCell = ((IInternalTableCell)horizontalDividerLine.UpperCells[0]).Bounds;
                    bounds.X = topCell.X;
                    topCell = ((IInternalTableCell)horizontalDividerLine.UpperCells[0]).Bounds;
                    bounds.Y = topCell.Bottom;
                }
                else
                {
                    // The top line has no upper cells, so it starts at the top, just right of the
                    // left border and left spacing.
                    location.X = layoutInfo.tableBorderLeft + CellSpacingLeft;
                    location.Y = 0;
                    bounds.Location = location;
                }
                if (horizontalDividerLine.LowerCells.Count > 0)
                {
                    RectangleF lowerCell = ((IInternalTableCell)horizontalDividerLine.LowerCells[horizontalDividerLine.LowerCells.Count - 1]).Bounds;
                    bounds.Width = lowerCell.Right - bounds.Left;
                    lowerCell = ((IInternalTableCell)horizontalDividerLine.LowerCells[0]).Bounds;
                    // The height is the gap down to the first lower cell, never less than three
                    // pixels.
                    bounds.Height = Math.Max(lowerCell.Top - bounds.Top, minimalVerticalLength);
                }
                else
                {
                    int index = horizontalDividerLine.UpperCells.Count;
                    if (index > 0)
                    {
                        RectangleF topCell = ((IInternalTableCell)horizontalDividerLine.UpperCells[index - 1]).Bounds;
                        float rightBorder = topCell.Right;
                        bounds.Width = rightBorder - bounds.Left;
                    }
                    else
                    {
                        bounds.Width = size.Width - bounds.Left - layoutInfo.tableBorderRight + CellSpacingRight;
                    }
                    bounds.Height = Math.Max((size.Height - bounds.Top) / layoutInfo.dpiY, minimalVerticalLength);
                }
                horizontalDividerLine.Bounds = bounds;
                previousHorizontalDividerLine = horizontalDividerLine;
            }
        }

        /// <summary>
        /// Builds guides for inner grid lines that would otherwise show nothing: only when
        /// CellSpacing is zero or less and the Rules have no style on the relevant sides.
        /// Neighbouring cells whose edges meet are merged into one segment, and the first and last
        /// lines, which carry the outer border, are skipped.
        /// </summary>
        private void GenerateDesignTimeLines()
		{
			ArrayList designTimeLines = DesignTimeLines;
			designTimeLines.Clear();

			PointF startPoint = PointF.Empty;
			BorderLine bl;
			ITableCell cell;
			RectangleF bounds;
			// Vertical lines (design time)
			float start;
			int cellCount;
			int idx;
			int verticalLinesCount = verticalLines.Count;
			int lastVerticalLinesCountIdx = verticalLinesCount - 1;
			for (int i = 0; i < verticalLinesCount; i++)
			{
				var verticalLine = verticalLines[i];
				// CellSpacing here is the stored attribute value, not the value computed for the
				// last layout.
				if ((i != 0) && (i != lastVerticalLinesCountIdx) && (CellSpacing <= 0) && (attributes.Rules.RightStyle == BorderLineStyle.None) && (attributes.Rules.LeftStyle == BorderLineStyle.None))
				{
					bl = null;
					bounds = verticalLine.Bounds;
					startPoint = bounds.Location;
					start = startPoint.Y;
					cellCount = verticalLine.LeftCells.Count;
					for (idx = 0; idx < cellCount; idx++)
					{
						cell = verticalLine.LeftCells[idx] as ITableCell;
						if (bl == null)
						{
							bl = new BorderLine();
							bl.StartPoint = startPoint;
							bl.Thickness = cell.Attributes.borderRightThickness;
							bl.Color = attributes.Rules.RightColor;
							bl.Style = attributes.Rules.PenStyle(BorderLineStyle.RightBorder);
						}
						// Edges are compared after rounding to two decimals, so tiny float
						// differences still count as touching.
						if (Math.Round(start, 2) == Math.Round(cell.Bounds.Y, 2))
						{
							start = cell.Bounds.Bottom;
						}
						else
						{
							// New line
							startPoint.Y = start;
							// A gap between cells ends the current segment at the last touching
							// edge; the next segment starts at the new cell's top.
							bl.EndPoint = startPoint;
							designTimeLines.Add(bl);
							bl = null;


							startPoint.Y = start = cell.Bounds.Top;
						}
						// Reaching the bottom of the line closes the open segment at that cell's
						// bottom.
						if (Math.Round(cell.Bounds.Bottom, 2) == Math.Round(verticalLine.Bounds.Bottom, 2))
						{
							// New line

							if (bl == null)
							{
								bl = new BorderLine();
								bl.StartPoint = startPoint;
								bl.Thickness = cell.Attributes.borderTopThickness;
								bl.Color = attributes.Rules.TopColor;
								bl.Style = attributes.Rules.PenStyle(BorderLineStyle.TopBorder);
							}
							startPoint.Y = cell.Bounds.Bottom;
							bl.EndPoint = startPoint;
							designTimeLines.Add(bl);
						}
					}
				}
			}
			// Horizontal divider lines get the same treatment, walking their upper cells left to
			// right.
			verticalLinesCount = horizontalLines.Count;
			lastVerticalLinesCountIdx = verticalLinesCount - 1;
			float t;
			for (int i = 0; i < verticalLinesCount; i++)
			{
				var line = horizontalLines[i];
				if ((i != 0) && (i != lastVerticalLinesCountIdx) && (CellSpacing <= 0) && (attributes.Rules.TopStyle == BorderLineStyle.None) && (attributes.Rules.BottomStyle == BorderLineStyle.None))
				{
					bl = null;
					bounds = line.Bounds;
					startPoint = bounds.Location;
					t = startPoint.X;
					cellCount = line.UpperCells.Count;
					for (idx = 0; idx < cellCount; idx++)
					{
						cell = line.UpperCells[idx] as ITableCell;
						if (bl == null)
						{
							bl = new BorderLine();
							bl.StartPoint = startPoint;
							bl.Thickness = cell.Attributes.borderTopThickness;
							bl.Color = attributes.Rules.TopColor;
							bl.Style = attributes.Rules.PenStyle(BorderLineStyle.TopBorder);
						}
						if (Math.Round(t, 2) == Math.Round(cell.Bounds.Left, 2))
						{
							t = cell.Bounds.Right;
						}
						else
						{
							// New line
							startPoint.X = t;
							bl.EndPoint = startPoint;
							designTimeLines.Add(bl);
							bl = null;

							startPoint.X = t = cell.Bounds.Left;
						}
						if (Math.Round(cell.Bounds.Right, 2) == Math.Round(line.Bounds.Right, 2))
						{
							// New line
							if (bl == null)
							{
								bl = new BorderLine();
								bl.StartPoint = startPoint;
								bl.Thickness = cell.Attributes.borderTopThickness;
								bl.Color = attributes.Rules.TopColor;
								bl.Style = attributes.Rules.PenStyle(BorderLineStyle.TopBorder);
							}
							startPoint.X = cell.Bounds.Right;
							bl.EndPoint = startPoint;
							designTimeLines.Add(bl);
						}
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds BorderLines. The first and last grid lines get the outer table border when
		/// CalculateOutsideBorder is on. With no cell spacing, inner lines merge neighbouring cell
		/// borders into shared segments; with positive spacing, each visible cell draws its own
		/// full border.
		/// </summary>
		private void GenerateBorderLines()
		{
			ArrayList borderLines = BorderLines;
			borderLines.Clear();
			PointF startPoint = PointF.Empty;
			BorderLine bl;
			ITableCell cell;
			RectangleF bounds;
			// Vertical lines (render time)
			int verticalLinesCount = verticalLines.Count;
			int lastVerticalLinesCountIdx = verticalLinesCount - 1;
			for (int i = 0; i < verticalLinesCount; i++)
			{
				TableLine verticalLine = verticalLines[i] as TableLine;
				// Special case left border
				if (i == 0)
				{
					// The outer left border runs the full height of Bounds, with the table border
					// thickness.
					if (attributes.Border.LeftStyle != BorderLineStyle.None)
					{
						if (CalculateOutsideBorder)
						{
							bl = new BorderLine();
							bounds = Bounds;
							startPoint.X = bounds.X;
							startPoint.Y = bounds.Y;
							bl.StartPoint = startPoint;
							bounds = Bounds;
							startPoint.Y = bounds.Bottom;
							bl.EndPoint = startPoint;
							bl.Thickness = layoutInfo.tableBorderLeft;
							bl.Color = attributes.Border.LeftColor;
							bl.Style = attributes.Border.PenStyle(BorderLineStyle.LeftBorder);
							BorderLines.Add(bl);
						}
					}
				}
				else if (i == lastVerticalLinesCountIdx)
				{
					if (attributes.Border.RightStyle != BorderLineStyle.None)
					{
						if (CalculateOutsideBorder)
						{
							bl = new BorderLine();
							bounds = Bounds;
							startPoint.X = bounds.Right;
							startPoint.Y = bounds.Y;
							bl.StartPoint = startPoint;
							bounds = Bounds;
							startPoint.Y = bounds.Bottom;
							bl.EndPoint = startPoint;
							bl.Thickness = layoutInfo.tableBorderRight;
							bl.Color = attributes.Border.RightColor;
							bl.Style = attributes.Border.PenStyle(BorderLineStyle.RightBorder);
							BorderLines.Add(bl);
						}
					}
				}
				else if (CellSpacing <= 0f)
				{
					// Index of the first segment this line adds; the right-side cells are matched
					// only against segments of this same line.
					int rightBorderStarts = -1;
					bl = null;
					PointF blStartPoint = PointF.Empty;
					blStartPoint.Y = -1f;
					blStartPoint.X = verticalLine.Bounds.X;
					PointF blEndPoint = PointF.Empty;
					blEndPoint.Y = -1f;
					blEndPoint.X = verticalLine.Bounds.X;
					int leftCellCount = verticalLine.LeftCells.Count;
					int rightCellCount = verticalLine.RightCells.Count;

					// Right borders of the cells left of the line are joined into runs from top to
					// bottom.
					for (int j = 0; j < leftCellCount; j++)
					{
						cell = verticalLine.LeftCells[j] as ITableCell;
						if (cell.Attributes.Border.RightStyle != BorderLineStyle.None)
						{
							RectangleF cellBounds = cell.Bounds;
							blStartPoint.Y = cellBounds.Y;
							cellBounds = cell.Bounds;
							blEndPoint.Y = cellBounds.Bottom;
							if (bl == null)
							{
								bl = new BorderLine();
								bl.Color = cell.Attributes.Border.RightColor;
								bl.Style = cell.Attributes.Border.PenStyle(BorderLineStyle.RightBorder);
								bl.Thickness = cell.Attributes.Border.Margins.Right / layoutInfo.dpiX;

								bl.StartPoint = blStartPoint;
								bl.EndPoint = blEndPoint;
							}
							else
							{
								cellBounds = cell.Bounds;
								// A cell whose top meets the current segment's end extends it.
								// Example: cells covering 0–1 and 1–2.5 give one segment 0–2.5,
								// and a cell starting at 3 starts a new one.
								if (Math.Round(cellBounds.Y, 2) == Math.Round(bl.EndPoint.Y, 2))
								{
									bl.EndPoint = blEndPoint;
								}
								else
								{
									// New line
									int retVal = borderLines.Add(bl);
									if (rightBorderStarts == -1)
									{
										rightBorderStarts = retVal;
									}
									bl = new BorderLine();
									bl.Color = cell.Attributes.Border.RightColor;
									bl.Style = cell.Attributes.Border.PenStyle(BorderLineStyle.RightBorder);
									bl.Thickness = cell.Attributes.Border.Margins.Right / layoutInfo.dpiX;

									bl.StartPoint = blStartPoint;
									bl.EndPoint = blEndPoint;
								}
							}
						}
						else
						{
							// A cell without a right border breaks the run, so the open segment is
							// stored.
							if (bl != null)
							{
								int retVal = borderLines.Add(bl);
								if (rightBorderStarts == -1)
								{
									rightBorderStarts = retVal;
								}
								bl = null;
							}
						}
					}
					if (bl != null)
					{
						int retVal = borderLines.Add(bl);
						if (rightBorderStarts == -1)
						{
							rightBorderStarts = retVal;
						}
						bl = null;
					}

					// The end index is taken now so segments added for right-side cells below are
					// not compared again.
					int rightBorderEnds = borderLines.Count;
					for (int j = 0; j < rightCellCount; j++)
					{
						cell = verticalLine.RightCells[j] as ITableCell;
						// Left borders of the cells right of the line are compared with the
						// collected segments; a covered cell adds nothing, an adjoining cell
						// extends the segment, any other adds a new one.
						if (cell.Attributes.Border.LeftStyle != BorderLineStyle.None)
						{
							if (rightBorderStarts != -1)
							{
								// Every branch breaks, so each cell is compared with the first
								// collected segment only.
								for (int k = rightBorderStarts; k < rightBorderEnds; k++)
								{
									bl = borderLines[k] as BorderLine;
									if ((cell.Bounds.Y >= bl.StartPoint.Y) && (cell.Bounds.Bottom <= bl.EndPoint.Y))
									{
										// Inside
										break;
									}
									if (cell.Bounds.Bottom == bl.StartPoint.Y)
									{
										blStartPoint.Y = cell.Bounds.Y;
										bl.StartPoint = blStartPoint;
										break;
									}
									if (cell.Bounds.Y == bl.EndPoint.Y)
									{
										blEndPoint.Y = cell.Bounds.Bottom;
										bl.EndPoint = blEndPoint;
										break;
									}
									// New
									bl = new BorderLine();
									bl.Color = cell.Attributes.Border.LeftColor;
									bl.Style = cell.Attributes.Border.PenStyle(BorderLineStyle.LeftBorder);
									bl.Thickness = cell.Attributes.Border.Margins.Left / layoutInfo.dpiX;

									blStartPoint.Y = cell.Bounds.Y;
									bl.StartPoint = blStartPoint;

									blEndPoint.Y = cell.Bounds.Bottom;
									bl.EndPoint = blEndPoint;
									borderLines.Add(bl);

									break;
								}
							}
						}
					}
				}
			}
			// Horizontal lines (render time)
			int dividerLinesCount = horizontalLines.Count;
			int lastDividerLinesCountIdx = dividerLinesCount - 1;
			for (int i = 0; i < dividerLinesCount; i++)
			{
				TableDividerLine horizontalLine = horizontalLines[i] as TableDividerLine;
				// Special case top border
				if (i == 0)
				{
					// The outer top border runs the full width of Bounds with the top border
					// thickness.
					if (attributes.Border.TopStyle != BorderLineStyle.None)
					{
						if (CalculateOutsideBorder)
						{
							bl = new BorderLine();
							bounds = Bounds;
							startPoint.X = bounds.X;
							startPoint.Y = bounds.Y;
							bl.StartPoint = startPoint;
							bounds = Bounds;
							startPoint.X = bounds.Right;
							bl.EndPoint = startPoint;
							bl.Thickness = layoutInfo.tableBorderTop;
							bl.Style = attributes.Border.PenStyle(BorderLineStyle.TopBorder);
							bl.Color = attributes.Border.TopColor;
							BorderLines.Add(bl);
						}
					}
				}
				else if (i == lastDividerLinesCountIdx)
				{
					if (attributes.Border.BottomStyle != BorderLineStyle.None)
					{
						if (CalculateOutsideBorder)
						{
							bl = new BorderLine();
							bounds = Bounds;
							startPoint.X = bounds.X;
							startPoint.Y = bounds.Bottom;
							bl.StartPoint = startPoint;
							bounds = Bounds;
							startPoint.X = bounds.Right;
							bl.EndPoint = startPoint;
							bl.Thickness = layoutInfo.tableBorderBottom;
							bl.Style = attributes.Border.PenStyle(BorderLineStyle.BottomBorder);
							bl.Color = attributes.Border.BottomColor;
							BorderLines.Add(bl);
						}
					}
				}
				else if (CellSpacing <= 0f)
				{
					int bottomBorderStarts = -1;
					bl = null;
					PointF blStartPoint = PointF.Empty;
					RectangleF cellBounds = horizontalLine.Bounds;
					blStartPoint.Y = cellBounds.Y;
					blStartPoint.X = -1f;
					PointF blEndPoint = PointF.Empty;
					cellBounds = horizontalLine.Bounds;
					blEndPoint.Y = cellBounds.Y;
					blEndPoint.X = -1f;
					int upperCellCount = horizontalLine.UpperCells.Count;
					int lowerCellCount = horizontalLine.LowerCells.Count;

					// Bottom borders of the cells above the divider line are joined into runs from
					// left to right, using the same rounding rule as the vertical case.
					for (int j = 0; j < upperCellCount; j++)
					{
						cell = horizontalLine.UpperCells[j] as ITableCell;
						if (cell.Attributes.Border.BottomStyle != BorderLineStyle.None)
						{
							cellBounds = cell.Bounds;
							blStartPoint.X = cellBounds.X;
							cellBounds = cell.Bounds;
							blEndPoint.X = cellBounds.Right;
							if (bl == null)
							{
								bl = new BorderLine();
								bl.Color = cell.Attributes.Border.BottomColor;
								bl.Style = cell.Attributes.Border.PenStyle(BorderLineStyle.BottomBorder);
								bl.Thickness = cell.Attributes.Border.Margins.Bottom / layoutInfo.dpiY;

								bl.StartPoint = blStartPoint;
								bl.EndPoint = blEndPoint;
							}
							else
							{
								cellBounds = cell.Bounds;
								if (Math.Round(cellBounds.X, 2) == Math.Round(bl.EndPoint.X, 2))
								{
									bl.EndPoint = blEndPoint;
								}
								else
								{
									// New line
									int retVal = BorderLines.Add(bl);
									if (bottomBorderStarts == -1)
									{
										bottomBorderStarts = retVal;
									}
									bl = new BorderLine();
									bl.Color = cell.Attributes.Border.BottomColor;
									bl.Style = cell.Attributes.Border.PenStyle(BorderLineStyle.BottomBorder);
									bl.Thickness = cell.Attributes.Border.Margins.Bottom / layoutInfo.dpiY;

									bl.StartPoint = blStartPoint;
									bl.EndPoint = blEndPoint;
								}
							}
						}
						else
						{
							if (bl != null)
							{
								int retVal = BorderLines.Add(bl);
								if (bottomBorderStarts == -1)
								{
									bottomBorderStarts = retVal;
								}
								bl = null;
							}
						}
					}
					if (bl != null)
					{
						int retVal = BorderLines.Add(bl);
						if (bottomBorderStarts == -1)
						{
							bottomBorderStarts = retVal;
						}
						bl = null;
					}

					// The end index is fixed before the lower cells are compared, as for vertical
					// lines.
					int bottomBorderEnds = BorderLines.Count;
					for (int j = 0; j < lowerCellCount; j++)
					{
						cell = horizontalLine.LowerCells[j] as ITableCell;
						if (cell.Attributes.Border.TopStyle != BorderLineStyle.None)
						{
							if (bottomBorderStarts != -1)
							{
								for (int k = bottomBorderStarts; k < bottomBorderEnds; k++)
								{
									bl = BorderLines[k] as BorderLine;
									if ((cell.Bounds.X >= bl.StartPoint.X) && (cell.Bounds.Right <= bl.EndPoint.X))
									{
										// Inside
										break;
									}
									if (cell.Bounds.Right == bl.StartPoint.X)
									{
										blStartPoint.X = cell.Bounds.X;
										bl.StartPoint = blStartPoint;
										break;
									}

									if (cell.Bounds.X == bl.EndPoint.X)
									{
										blEndPoint.X = cell.Bounds.Right;
										bl.EndPoint = blEndPoint;
										break;
									}

									// New
									bl = new BorderLine();
									bl.Color = cell.Attributes.Border.TopColor;
									bl.Style = cell.Attributes.Border.PenStyle(BorderLineStyle.TopBorder);
									bl.Thickness = cell.Attributes.Border.Margins.Top / layoutInfo.dpiX;

									cellBounds = cell.Bounds;
									blStartPoint.X = cellBounds.X;
									bl.StartPoint = blStartPoint;

									cellBounds = cell.Bounds;
									blEndPoint.X = cellBounds.Right;
									bl.EndPoint = blEndPoint;
									BorderLines.Add(bl);

									break;
								}
							}
						}
					}
				}
			}

			// With positive spacing cells stand apart, so each visible cell with a border adds its
			// own four sides to BorderLines.
			if (CellSpacing > 0.0f)
			{
				foreach (Row row in rows)
				{
					if (row.Visible)
					{
						foreach (IInternalTableCell internalCell in row.Cells)
						{
							cell = internalCell as ITableCell;
							if (cell.Visible)
							{
								if (cell.Attributes.Border != null)
								{
									cell.Attributes.Border.Render(BorderLines, cell.Bounds, layoutInfo.dpiX, layoutInfo.dpiY, layoutInfo.pageScale);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Prepares a layout pass. It returns false when there are no columns or no visible rows,
		/// so the caller stops and the previous results stay. Otherwise the layout collections are
		/// resized and reset. Example: 3 columns and 2 layout rows give 4 vertical lines and 3
		/// divider lines.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private bool InitializeTableLayout()
		{
			int numberOfColumns = CalculateNumberOfColumns();
			layoutInfo.numberOfColumns = numberOfColumns;
			if (layoutInfo.numberOfColumns < 1)
			{
				return false;
			}

			int numberOfRows = Rows.Count;
			// A new visibleRows list is built every pass, and each visible row has its
			// LastRowToRender flag cleared.
			layoutInfo.visibleRows = new ArrayList(numberOfRows);

			for (int idx = 0; idx < numberOfRows; idx++)
			{
				Row row = rows[idx];
				if (row.Visible)
				{
					row.LastRowToRender = false;
					layoutInfo.visibleRows.Add(row);
				}
			}
			layoutInfo.numberOfRows = layoutInfo.visibleRows.Count;

			if (0 == layoutInfo.numberOfRows)
			{
				return false;
			}

			// Initialize layout and internal datas
			if ((layoutColumns == null) || (layoutInfo.numberOfColumns > layoutColumns.Count))
			{
				layoutColumns = new TableColumns(layoutInfo.numberOfColumns);
				for (int idx = 0; idx < layoutInfo.numberOfColumns; idx++)
				{
					layoutColumns.Add(new TableColumn());
				}
			}
			else
			{
				layoutColumns.RemoveRange(layoutInfo.numberOfColumns, layoutColumns.Count - layoutInfo.numberOfColumns);
				for (int idx = 0; idx < layoutInfo.numberOfColumns; idx++)
				{
					layoutColumns[idx].Reset();
				}
			}

			// Layout rows are counted from the visible rows only, after they have been collected
			// above.
			layoutInfo.numberOfLayoutRows = CalculateNumberOfRows(layoutInfo.visibleRows);
			if ((layoutRows == null) || (layoutInfo.numberOfLayoutRows > layoutRows.Count))
			{
				layoutRows = new LayoutRowCollection(layoutInfo.numberOfLayoutRows);
				for (int idx = 0; idx < layoutInfo.numberOfLayoutRows; idx++)
				{
					layoutRows.Add(new LayoutRow());
				}
			}
			else
			{
				layoutRows.RemoveRange(layoutInfo.numberOfLayoutRows, layoutRows.Count - layoutInfo.numberOfLayoutRows);
				for (int idx = 0; idx < layoutInfo.numberOfLayoutRows; idx++)
				{
					layoutRows[idx].Reset();
				}
			}

			if ((verticalLines == null) || (layoutInfo.numberOfColumns + 1) > verticalLines.Count)
			{
				verticalLines = new TableLines(layoutInfo.numberOfColumns + 1);
				for (int idx = 0; idx < layoutInfo.numberOfColumns + 1; idx++)
				{
					verticalLines.Add(new TableLine());
				}
			}
			else
			{
				if (verticalLines.Count > (layoutInfo.numberOfColumns + 1))
				{
					verticalLines.RemoveRange(layoutInfo.numberOfColumns + 1, verticalLines.Count - (layoutInfo.numberOfColumns + 1));
				}
				for (int idx = 0; idx < layoutInfo.numberOfColumns + 1; idx++)
				{
					verticalLines[idx].Reset();
				}
			}

			if ((horizontalLines == null) || ((layoutInfo.numberOfLayoutRows + 1) > horizontalLines.Count))
			{
				horizontalLines = new TableDividerLines(layoutInfo.numberOfLayoutRows + 1);
				for (int idx = 0; idx < layoutInfo.numberOfLayoutRows + 1; idx++)
				{
					horizontalLines.Add(new TableDividerLine());
				}
			}
			else
			{
				if (horizontalLines.Count > (layoutInfo.numberOfLayoutRows + 1))
				{
					horizontalLines.RemoveRange(layoutInfo.numberOfLayoutRows + 1, horizontalLines.Count - (layoutInfo.numberOfLayoutRows + 1));
				}
				for (int idx = 0; idx < layoutInfo.numberOfLayoutRows + 1; idx++)
				{
					horizontalLines[idx].Reset();
				}
			}

			return true;
		}

		/// <summary>
		/// Places visible cells row by row with spacing and computes the table size. Only cells
		/// with empty Bounds are assigned a position, so a cell spanning several layout rows keeps
		/// the position from its first row. Its width still advances the horizontal position in the
		/// later rows it covers.
		/// </summary>
		private void LayoutCells()
		{
			RectangleF cellBounds = RectangleF.Empty;
			float width = 0f;
			// leftSide is used as the running vertical position and rightSide as the running
			// horizontal position within a row.
			float leftSide = layoutInfo.cellSpacingBottom;
			if (CalculateOutsideBorder)
			{
				leftSide += layoutInfo.tableBorderLeft;
			}
			if (BeforeCellSetBounds != null)
			{
				//There are subscribers
				BeforeCellSetBounds(this, EventArgs.Empty);
			}
			float rightSide;
			for (int i = 0; i < layoutInfo.numberOfLayoutRows; i++)
			{
				rightSide = layoutInfo.cellSpacingRight;
				if (CalculateOutsideBorder)
				{
					rightSide += layoutInfo.tableBorderLeft;
				}
				leftSide += layoutInfo.cellSpacingTop;
				LayoutRow layoutRow = layoutRows[i];
				foreach (IInternalTableCell cell in layoutRow)
				{
					ITableCell tableCell = cell as ITableCell;
					if (tableCell.Visible)
					{
						rightSide += layoutInfo.cellSpacingLeft;
						if (cell.Bounds.IsEmpty)
						{
							cellBounds = RectangleF.Empty;
							cellBounds.X = rightSide;
							cellBounds.Y = leftSide;
							cellBounds.Width = cell.ActualWidth;
							cellBounds.Height = cell.ActualHeight;
							cell.Bounds = cellBounds;
						}
						// The widest row found, including spacing, becomes the table width.
						rightSide += cell.Bounds.Width + layoutInfo.cellSpacingRight;
						if (rightSide > width)
						{
							width = rightSide;
						}
					}
				}
				// The vertical position moves past the row's height and the bottom spacing.
				leftSide += layoutRows[i].ActualHeight + layoutInfo.cellSpacingBottom;
			}
			if (CalculateOutsideBorder)
			{
				width += layoutInfo.tableBorderRight;
				leftSide += layoutInfo.tableBorderBottom;
			}
			// SizeF size is size of Graphic drawing area
			size = SizeF.Empty;
			// Final size adds one more spacing on each axis, after the optional outer border.
			size.Width = width + layoutInfo.cellSpacingLeft;
			size.Height = leftSide + layoutInfo.cellSpacingTop;
		}

		/// <summary>
		/// Stacks the layout row rectangles from the top, adding top spacing before rows where
		/// cells begin and bottom spacing after rows where cells end; the widths are the default
		/// thickness.
		/// </summary>
		private void CalculateRowBounds()
		{
			RectangleF bounds = RectangleF.Empty;
			bounds.Width = columnDefaultThickness;
			if (CalculateOutsideBorder)
			{
				bounds.Y += layoutInfo.tableBorderTop;
			}
			bounds.Y += layoutInfo.cellSpacingBottom;
			LayoutRow layoutRow;
			for (int i = 0; i < layoutInfo.numberOfRows; i++)
			{
				layoutRow = layoutRows[i];
				if (layoutRow.AreThereCellsThatBeginInThisRow)
				{
					bounds.Y += layoutInfo.cellSpacingTop;
				}
				bounds.Height = layoutRow.ActualHeight;
				layoutRow.InternalBounds = bounds;
				bounds.Y += layoutRow.ActualHeight;
				if (layoutRow.AreThereCellsThatEndInThisRow)
				{
					bounds.Y += layoutInfo.cellSpacingBottom;
				}
			}
		}

		/// <summary>
		/// Content-driven layout. Each cell gets a minimum and maximum width from its content,
		/// padding, borders and any explicit width; columns take the largest single-span values;
		/// spanning cells spread any shortfall. The table then picks column widths, derives cell
		/// widths and heights, stacks rows, places cells and builds the line lists.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		protected void OnAutoLayout()
		{
			try
			{
				layoutInfo.Initialize();

				if (!InitializeTableLayout())
				{
					return;
				}
				Control newControl = null;

				bool newGraphicsCreated = false;
				// Without a caller-supplied Graphics, a temporary control supplies one for
				// measuring; it is released before cells are placed.
				if (Graphics == null)
				{
					newControl = new Control("Temp");
					if (newControl == null)
					{
						throw new ApplicationException("Failed to create a control object.");
					}
					newGraphicsCreated = true;
					Graphics = newControl.CreateGraphics();
					if (Graphics == null)
					{
						throw new ApplicationException("Failed to create a graphics object.");
					}
				}

				layoutInfo.CalculateCommonTableValues(Graphics, this);

				AssignCellsToColumnsAndRows();

				if (BeforeCellCalculateWidth != null)
				{
					BeforeCellCalculateWidth(this, EventArgs.Empty);
				}

				Row visibleRow;
				ITableCell cell;
				float width = 0f;
				float minWidth = 0f;
				float maxWidth = 0f;
				float padding = 0f;
				float localContentWidth = 0f;

				// Calculate MinWidth and MaxWidth of Cell (with CellWidth) #CALCULATE_CELLS_MIN_WIDTH#CALCULATE_CELLS_MAX_WIDTH
				for (int rowIdx = 0; rowIdx < layoutInfo.numberOfRows; rowIdx++)
				{
					visibleRow = layoutInfo.visibleRows[rowIdx] as Row;
					if (visibleRow.Visible)
					{
						foreach (IInternalTableCell tCell in visibleRow.Cells)
						{
							cell = tCell as ITableCell;
							if (cell.Visible)
							{
								minWidth = tCell.CalculateMinWidth(Graphics, false) + cell.Attributes.borderWidthThickness;
								maxWidth = tCell.CalculateMaxWidth(Graphics, false) + cell.Attributes.borderWidthThickness;
								if (!cell.Attributes.Padding.SameAsWholeTable)
								{
									cell.Attributes.Padding.CalculateValues(Graphics, ContainersWidth);
									padding = cell.Attributes.Padding.CalculatedLeft + cell.Attributes.Padding.CalculatedRight;
									minWidth += padding;
									maxWidth += padding;
								}
								else
								{
									minWidth += layoutInfo.cellPaddingWidth;
									maxWidth += layoutInfo.cellPaddingWidth;
								}
								minWidth += cell.Attributes.borderWidthThickness;
								maxWidth += cell.Attributes.borderWidthThickness;

								// An explicit cell width raises both limits: a minimum of 1.2 with
								// width 2 becomes 2, and the maximum becomes at least 2.
								if ((UnitType.Auto) != cell.Attributes.Width.Type)
								{
									width = cell.Attributes.Width.CalculateValue(Graphics, ContainersWidth);
									localContentWidth = Math.Max(minWidth, width);
									maxWidth = Math.Max(maxWidth, width);
								}
								else
								{
									localContentWidth = minWidth;
								}
								// Set local width
								tCell.MinWidth = localContentWidth;
								tCell.MaxWidth = maxWidth;
							}
						}
					}
				}
				// Calculate width of each layout column
				int lColumnCount = layoutColumns.Count;
				int columnCount = Columns.Count;
				float columnWidth = 0f;
				TableColumn layoutColumn;
				Column column;
				for (int columnIdx = 0; columnIdx < lColumnCount; columnIdx++)
				{
					layoutColumn = layoutColumns[columnIdx] as TableColumn;
					if (columnIdx < columnCount)
					{
						// Only the first Columns.Count layout columns have a defined column; the
						// rest take their widths from cells alone.
						column = columns[columnIdx] as Column;
					}
					else
					{
						column = null;
					}
					columnWidth = 0f;
					maxWidth = 0f;
					if (column != null)
					{
						// An explicit column width is the starting minimum, which wider
						// single-span cells can still raise.
						if ((UnitType.Auto) != column.Attributes.Width.Type)
						{
							columnWidth = column.Attributes.Width.CalculateValue(Graphics, ContainersWidth);
						}
					}

					foreach (IInternalTableCell tCell in layoutColumn)
					{
						cell = tCell as ITableCell;
						// Spanning cells are left out here; the next pass spreads their widths
						// over their columns.
						if ((cell.Visible) && (cell.Attributes.ColSpan <= 1))
						{
							columnWidth = Math.Max(tCell.MinWidth, columnWidth);
							maxWidth = Math.Max(tCell.MaxWidth, maxWidth);
						}
					}
					layoutColumn.MinWidth = columnWidth;
					layoutColumn.MaxWidth = maxWidth;
				}

				// Calculate width for a cell that has a cell span (ColSpan > 1)
				float divideValue;
				LayoutRow layoutRow;
				int idx;
				int maxIdx;
				float minWidthOfSpan;
				float maxWidthOfSpan;
				for (int rowIdx = 0; rowIdx < layoutInfo.numberOfLayoutRows; rowIdx++)
				{
					idx = 0;
					layoutRow = layoutRows[rowIdx];
					foreach (IInternalTableCell tCell in layoutRow)
					{
						cell = tCell as ITableCell;
						if ((cell.Visible) && (cell.Attributes.ColSpan >= 2))
						{
							int startIdx = tCell.StartingColumn;
							maxIdx = startIdx + cell.Attributes.ColSpan;
							minWidthOfSpan = 0f;
							maxWidthOfSpan = 0f;
							// Calculate old value
							for (int lColIdx = startIdx; lColIdx < maxIdx; lColIdx++)
							{
								layoutColumn = layoutColumns[lColIdx];
								minWidthOfSpan += layoutColumn.MinWidth;
								maxWidthOfSpan += layoutColumn.MaxWidth;
							}
							// A shortfall is spread evenly: columns of minimum 1 and 1.5 under a
							// spanning cell with minimum 3.5 each grow by (3.5 - 2.5) / 2 = 0.5.
							if (tCell.MinWidth > minWidthOfSpan)
							{
								divideValue = (tCell.MinWidth - minWidthOfSpan) / cell.Attributes.ColSpan;
								for (int lColIdx = startIdx; lColIdx < maxIdx; lColIdx++)
								{
									layoutColumn = layoutColumns[lColIdx];
									layoutColumn.MinWidth += divideValue;
								}
							}
							if (tCell.MaxWidth > maxWidthOfSpan)
							{
								divideValue = (tCell.MaxWidth - maxWidthOfSpan) / cell.Attributes.ColSpan;
								for (int lColIdx = startIdx; lColIdx < maxIdx; lColIdx++)
								{
									layoutColumn = layoutColumns[lColIdx];
									layoutColumn.MaxWidth += divideValue;
								}
							}
						}
					}
				}
				float minWidthTable = 0;
				float maxWidthTable = 0;
				// Horizontal overhead that column widths must leave room for: spacing and table
				// border amounts added for columns where cells begin or end, plus one spacing
				// width.
				float currentBorderThickness = layoutInfo.cellSpacingRight + layoutInfo.tableBorderRight;
				for (int columnIdx = 0; columnIdx < layoutInfo.numberOfColumns; columnIdx++)
				{
					layoutColumn = layoutColumns[columnIdx] as TableColumn;
					if (layoutColumn.AreThereCellsThatBeginInThisColumn)
					{
						currentBorderThickness += layoutInfo.cellSpacingLeft + layoutInfo.tableBorderLeft;
					}
					if (layoutColumn.AreThereCellsThatEndInThisColumn)
					{
						currentBorderThickness += layoutInfo.cellSpacingRight + layoutInfo.tableBorderRight;
					}
					minWidthTable += layoutColumn.MinWidth;
					maxWidthTable += layoutColumn.MaxWidth;
				}
				currentBorderThickness += layoutInfo.cellSpacingWidth;
				// Set up ActualWidth of layout column
				if (UnitType.Auto != attributes.Width.Type)
				{
					// An explicit table width shares the surplus over minimum widths evenly: width
					// 6, minimum total 4, overhead 1, two columns gives each column its minimum
					// plus 0.5.
					if (layoutInfo.tableWidth > (minWidthTable + currentBorderThickness))
					{
						divideValue = (layoutInfo.tableWidth - (minWidthTable + currentBorderThickness)) / layoutInfo.numberOfColumns;
						for (int columnIdx = 0; columnIdx < layoutInfo.numberOfColumns; columnIdx++)
						{
							layoutColumn = layoutColumns[columnIdx] as TableColumn;
							layoutColumn.ActualWidth = layoutColumn.MinWidth + divideValue;
						}
					}
					else
					{
						for (int columnIdx = 0; columnIdx < layoutInfo.numberOfColumns; columnIdx++)
						{
							layoutColumn = layoutColumns[columnIdx] as TableColumn;
							layoutColumn.ActualWidth = layoutColumn.MinWidth;
						}
					}
				}
				else if ((maxWidthTable + currentBorderThickness) < (ContainersWidth))
				{
					for (int columnIdx = 0; columnIdx < layoutInfo.numberOfColumns; columnIdx++)
					{
						layoutColumn = layoutColumns[columnIdx] as TableColumn;
						layoutColumn.ActualWidth = layoutColumn.MaxWidth;
					}
				}
				else
				{
					// Otherwise the container's surplus over minimum widths is shared evenly, and
					// with no surplus each column gets its minimum.
					if (ContainersWidth > (minWidthTable + currentBorderThickness))
					{
						divideValue = (ContainersWidth - (minWidthTable + currentBorderThickness)) / (layoutInfo.numberOfColumns);
						for (int columnIdx = 0; columnIdx < layoutInfo.numberOfColumns; columnIdx++)
						{
							layoutColumn = layoutColumns[columnIdx] as TableColumn;
							layoutColumn.ActualWidth = layoutColumn.MinWidth + divideValue;
						}
					}
					else
					{
						for (int columnIdx = 0; columnIdx < layoutInfo.numberOfColumns; columnIdx++)
						{
							layoutColumn = layoutColumns[columnIdx] as TableColumn;
							layoutColumn.ActualWidth = layoutColumn.MinWidth;
						}
					}
				}

				// Set up table width
				RectangleF bounds = RectangleF.Empty;
				bounds.Height = columnDefaultThickness;
				if (CalculateOutsideBorder)
				{
					bounds.X += layoutInfo.tableBorderLeft;
				}
				for (int columnIdx = 0; columnIdx < layoutInfo.numberOfColumns; columnIdx++)
				{
					layoutColumn = layoutColumns[columnIdx] as TableColumn;
					bounds.Width = layoutColumn.ActualWidth;
					if (layoutColumn.AreThereCellsThatBeginInThisColumn)
					{
						bounds.X += layoutInfo.cellSpacingWidth;
					}
					layoutColumn.InternalBounds = bounds;
					bounds.X += layoutColumn.ActualWidth;
				}

				// Calculate width of cell
				for (int rowIdx = 0; rowIdx < layoutInfo.numberOfRows; rowIdx++)
				{
					idx = 0;
					layoutRow = layoutRows[rowIdx];
					foreach (IInternalTableCell tCell in layoutRow)
					{
						cell = tCell as ITableCell;
						if (cell.Visible)
						{
							// A cell's width is computed once: columns 1.0 and 1.5 spanned by a
							// cell, with cells ending in the first and spacing width 0.1, give 1.0
							// + 0.1 + 1.5 = 2.6.
							if (0 == tCell.ActualWidth)
							{
								localContentWidth = 0.0f;
								idx = tCell.StartingColumn;
								maxIdx = tCell.StartingColumn + cell.Attributes.ColSpan;
								for (int lColIdx = idx; lColIdx < maxIdx; lColIdx++)
								{
									layoutColumn = layoutColumns[lColIdx];
									localContentWidth += layoutColumn.ActualWidth;
									if ((cell.Attributes.ColSpan > 1) && (lColIdx != (maxIdx - 1)) && (true == layoutColumn.AreThereCellsThatEndInThisColumn))
									{
										localContentWidth += layoutInfo.cellSpacingWidth;
									}
								}
								tCell.ActualWidth = localContentWidth;
							}
						}
					}
				}
				// Heights need the cell widths set above, since content is measured at those
				// widths.
				float rowHeightTotal = CalculateRowAndTableHeight(Graphics);
				if ((UnitType.Auto) == Attributes.Height.Type)
				{
					// An Auto table height is the sum of row content heights, without the spacing
					// total.
					layoutInfo.tableHeight = layoutInfo.minContentHeightTable;
				}
				else
				{
					float tableHeight = Attributes.Height.CalculateValueY(Graphics, ContainersHeight);
					if ((tableHeight) > (layoutInfo.minContentHeightTable + rowHeightTotal))
					{
						// The extra height divided across the rows leaves out rowHeightTotal, the
						// spacing, as the fixed layout does.
						divideValue = tableHeight - layoutInfo.minContentHeightTable - rowHeightTotal;
						divideValue = divideValue / layoutInfo.numberOfRows;
						for (int rowIdx = 0; rowIdx < layoutInfo.numberOfRows; rowIdx++)
						{
							layoutRow = layoutRows[rowIdx];
							layoutRow.ActualHeight += divideValue;
						}
					}
				}
				CalculateRowBounds();

				for (int rowIdx = 0; rowIdx < layoutInfo.numberOfRows; rowIdx++)
				{
					idx = 0;
					layoutRow = layoutRows[rowIdx];
					foreach (IInternalTableCell tCell in layoutRow)
					{
						cell = tCell as ITableCell;
						// A cell's height is the sum of the rows it spans plus spacing between
						// them; a RowSpan of -1 counts as one row.
						if ((cell.Visible) && (0 == tCell.ActualHeight))
						{
							localContentWidth = 0f;
							idx = tCell.StartingRow;
							int sx = cell.Attributes.RowSpan == -1 ? idx + 1 : idx + cell.Attributes.RowSpan;
							for (; idx < sx; idx++)
							{
								layoutRow = layoutRows[idx];
								localContentWidth += layoutRow.ActualHeight;
								if ((cell.Attributes.RowSpan > 1) && (idx != (sx - 1)) && (true == layoutRow.AreThereCellsThatEndInThisRow))
								{
									localContentWidth += layoutInfo.cellSpacingHeight;
								}
							}
							tCell.ActualHeight = localContentWidth;
						}
					}
				}

				// The temporary Graphics and control are released here; placement and line
				// generation do not measure text.
				if (true == newGraphicsCreated)
				{
					if (Graphics != null)
					{
						Graphics.Dispose();
					Graphics = null;
					}
					if (newControl != null)
					{
						newControl.Dispose();
					newControl = null;
					}
				}

				LayoutCells();

				// Hit-test lines are needed while designing, and at run time only when cells
				// touch.
				if ((!RunTime) || (true == (CellSpacing <= 0)))
					GenerateHitTestLines();

				if (!RunTime)
				{
					GenerateDesignTimeLines();
				}

				// Border lines are rebuilt on every layout, at run time as well.
				GenerateBorderLines();
			}
			catch (Exception e)
			{
			}
		}

        /// <summary>
        /// Definition-driven layout: column widths come from explicit column widths or from
        /// explicit widths of first-row cells, not from content. The remaining width goes to
        /// unsized columns. After that it follows the same steps as the content-driven layout: cell
        /// widths, row heights, row bounds, cell heights, placement and lines.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected void OnFixedLayout()
        {
            try
            {
                layoutInfo.Initialize();

                if (!InitializeTableLayout())
                {
                    return;
                }

                Control newControl = null;

                bool newGraphicsCreated = false;
                if (Graphics == null)
                {
                    newControl = new Control("Temp");
                    if (newControl == null)
                    {
                        throw new ApplicationException("Failed to create a control object.");
                    }
                    newGraphicsCreated = true;
                    Graphics = newControl.CreateGraphics();
                    if (Graphics == null)
                    {
                        throw new ApplicationException("Failed to create a graphics object.");
                    }
                }

                layoutInfo.CalculateCommonTableValues(Graphics, this);

                AssignCellsToColumnsAndRows();

                // Calculate width of each layout column
                IInternalTableCell cell;
                ITableCell tableCell;
                TableColumn layoutColumn;
                int specifiedWidthColsCount = 0;
                int columnCount = this.Columns.Count;
                float specifiedWidthColsTotalWidth = 0;
                for (int columnIdx = 0; columnIdx < layoutInfo.numberOfColumns; columnIdx++)
                {
                    layoutColumn = layoutColumns[columnIdx];
                    Column tableColumn;
                    if (columnIdx < columnCount)
                    {
                        tableColumn = columns[columnIdx];
                        layoutColumn.InternalColumnInfo = tableColumn;

                    }
                    else
                    {
                        tableColumn = null;
                    }
                    if (tableColumn != null && (UnitType.Auto) != tableColumn.Attributes.Width.Type)
                    {
                        // An explicit column width fixes both limits and counts toward the
                        // specified total.
                        layoutColumn.MaxWidth = layoutColumn.MinWidth = tableColumn.Attributes.Width.CalculateValue(Graphics, ContainersWidth);
                        specifiedWidthColsCount++;
                        specifiedWidthColsTotalWidth += layoutColumn.MaxWidth;
                    }
                    else
                    {
                        // The first visible row always exists here, because InitializeTableLayout
                        // returned false when there was none.
                        Row visibleRow = layoutInfo.visibleRows[0] as Row;
                        for (int i = 0; i < visibleRow.Cells.Count; i++)
                        {
                            cell = visibleRow.Cells[i] as IInternalTableCell;
                            tableCell = cell as ITableCell;
                            if (tableCell.Visible)
                            {
                                if (columnIdx >= cell.StartingColumn && (columnIdx < cell.StartingColumn + tableCell.Attributes.ColSpan) && (UnitType.Auto) != tableCell.Attributes.Width.Type)
                                {
                                    // A first-row cell with an explicit width shares it evenly
                                    // over its columns: width 3 with ColSpan 3 gives each column
                                    // 1.
                                    layoutColumn.MaxWidth = layoutColumn.MinWidth = tableCell.Attributes.Width.CalculateValue(Graphics, ContainersWidth) / tableCell.Attributes.ColSpan;
                                    specifiedWidthColsCount++;
                                    specifiedWidthColsTotalWidth += layoutColumn.MaxWidth;
                                    break;
                                }
                            }
                        }
                    }
                }

                // Calculate border widths
                float layoutInfoBorderThickness = layoutInfo.cellSpacingRight; // A dirty hack for left border
                // Horizontal overhead is the right spacing once, left and right spacing for
                // columns where cells begin or end, one more left spacing and, optionally, the
                // table border.
                for (int columnIdx = 0; columnIdx < layoutInfo.numberOfColumns; columnIdx++)
                {
                    layoutColumn = layoutColumns[columnIdx];
                    if (layoutColumn.AreThereCellsThatBeginInThisColumn)
                    {
                        layoutInfoBorderThickness += layoutInfo.cellSpacingLeft;
                    }
                    if (layoutColumn.AreThereCellsThatEndInThisColumn)
                    {
                        layoutInfoBorderThickness += layoutInfo.cellSpacingRight;
                    }
                }
                layoutInfoBorderThickness += layoutInfo.cellSpacingLeft;

                if (CalculateOutsideBorder)
                {
                    layoutInfoBorderThickness += layoutInfo.tableBorderWidth;
                }

                float divideValue = 0;
                float columnWidth = columnDefaultThickness;

                // Width left for unsized columns. Example: table width 6, overhead 0.5, one column
                // fixed at 1.5 leaves 4, so two unsized columns get 2 each.
                float remainingAreaSize = layoutInfo.tableWidth - layoutInfoBorderThickness - specifiedWidthColsTotalWidth;
                int nonSpecifiedWidthColsCount = layoutInfo.numberOfColumns - specifiedWidthColsCount;
                // The remaining width is rounded to two decimals and compared with what all
                // unsized columns need at the default thickness.
                if (Math.Round(remainingAreaSize, 2) - (nonSpecifiedWidthColsCount * columnWidth) < 0) // Slacken slightly the right part of the expression.
                {// Zero or not enough space for all columns - resizing set of columns
                    #region need recalculating sizes

                    if (FixedWidth)
                    {
                        #region equal width
                        // With FixedWidth, every column, sized or not, gets an equal share of the
                        // width left after the overhead.
                        divideValue = (layoutInfo.tableWidth - layoutInfoBorderThickness) / layoutInfo.numberOfColumns;
                        for (int columnIdx = 0; columnIdx < layoutInfo.numberOfColumns; columnIdx++)
                        {
                            layoutColumn = layoutColumns[columnIdx];
                            layoutColumn.MaxWidth = layoutColumn.MinWidth = divideValue;
                            layoutColumn.ActualWidth = divideValue;
                        }
                        #endregion
                    }
                    else
                    {
                        #region default width to non-specified columns
                        for (int columnIdx = 0; columnIdx < layoutInfo.numberOfColumns; columnIdx++)
                        {
                            layoutColumn = layoutColumns[columnIdx];
                            if (!layoutColumn.IsWidthSet)
                            {// not specified width
                                // Without FixedWidth, unsized columns shrink to the default
                                // thickness and sized columns keep their widths, so the table may
                                // grow wider than requested.
                                layoutColumn.MaxWidth = layoutColumn.MinWidth = layoutColumn.ActualWidth = columnWidth;
                            }
                            else
                            {
                                layoutColumn.ActualWidth = layoutColumn.MinWidth;
                            }
                        }
                        #endregion
                    }
                    #endregion
                }
                else
                {
                    if (nonSpecifiedWidthColsCount > 0)
                    {
                        divideValue = remainingAreaSize / nonSpecifiedWidthColsCount;
                        for (int columnIdx = 0; columnIdx < layoutInfo.numberOfColumns; columnIdx++)
                        {
                            layoutColumn = layoutColumns[columnIdx];
                            if (!layoutColumn.IsWidthSet)
                            {
                                layoutColumn.MinWidth = layoutColumn.MaxWidth = divideValue;
                            }
                            layoutColumn.ActualWidth = layoutColumn.MinWidth;
                        }
                    }
                    else
                    {
                        // When every column is sized, any remaining width, positive or negative,
                        // is spread evenly over all columns.
                        divideValue = (remainingAreaSize) / (layoutInfo.numberOfColumns);
                        for (int columnIdx = 0; columnIdx < layoutInfo.numberOfColumns; columnIdx++)
                        {
                            layoutColumn = layoutColumns[columnIdx];
                            layoutColumn.MinWidth += divideValue;
                            layoutColumn.MaxWidth += divideValue;
                            layoutColumn.ActualWidth = layoutColumn.MinWidth;
                        }
                    }
                }

                // Set up table width
                float currentCellSpacingWidth = layoutInfo.cellSpacingWidth;
                RectangleF bounds = RectangleF.Empty;
                bounds.X = 0;
                bounds.Height = columnDefaultThickness;
                if (CalculateOutsideBorder)
                {
                    bounds.X += layoutInfo.tableBorderLeft;
                }

                for (int columnIdx = 0; columnIdx < layoutInfo.numberOfColumns; columnIdx++)
                {
                    layoutColumn = layoutColumns[columnIdx];
                    bounds.Width = layoutColumn.ActualWidth;
                    if (layoutColumn.AreThereCellsThatBeginInThisColumn)
                    {
                        bounds.X += currentCellSpacingWidth;
                    }
                    layoutColumn.InternalBounds = bounds;
                    bounds.X += layoutColumn.ActualWidth;
                }

                // Calculate width of cell & rows
                LayoutRow layoutRow;
                int idx;
                for (int rowIdx = 0; rowIdx < layoutInfo.numberOfRows; rowIdx++)
                {
                    idx = 0;
                    layoutRow = layoutRows[rowIdx];
                    foreach (IInternalTableCell tCell in layoutRow)
                    {
                        tableCell = tCell as ITableCell;
                        if (tableCell.Visible)
                        {
                            if (0 == tCell.ActualWidth)
                            {
                                float totalWidth = 0.0f;
                                idx = tCell.StartingColumn;
                                // A ColSpan of 1 covers only the starting column; wider spans add
                                // the spacing width between columns where cells end.
                                int splitRowCount = (tableCell.Attributes.ColSpan == 1) ? tCell.StartingColumn + 1 : tCell.StartingColumn + tableCell.Attributes.ColSpan;
                                for (int lColIdx = idx; lColIdx < splitRowCount; lColIdx++)
                                {
                                    layoutColumn = layoutColumns[lColIdx];
                                    totalWidth += layoutColumn.ActualWidth;
                                    if ((tableCell.Attributes.ColSpan > 1) && (lColIdx != (splitRowCount - 1)) && (true == layoutColumn.AreThereCellsThatEndInThisColumn))
                                    {
                                        totalWidth += layoutInfo.cellSpacingWidth;
                                    }
                                }
                                tCell.ActualWidth = totalWidth;
                            }
                        }
                    }
                }

                // Recalculate Content Height
                float numberToSubtractFromTableHeight = CalculateRowAndTableHeight(Graphics);

                divideValue = 0.0f;
                if ((UnitType.Auto) == Attributes.Height.Type)
                {
                    // An Auto table height here includes the spacing total, unlike in the
                    // content-driven layout.
                    layoutInfo.tableHeight = layoutInfo.minContentHeightTable + numberToSubtractFromTableHeight;
                }
                else
                {
                    // Extra explicit height is spread evenly over the visible rows.
                    if ((layoutInfo.tableHeight) > (layoutInfo.minContentHeightTable + numberToSubtractFromTableHeight))
                    {
                        divideValue = layoutInfo.tableHeight - layoutInfo.minContentHeightTable - numberToSubtractFromTableHeight;
                        divideValue = divideValue / layoutInfo.numberOfRows;
                        for (int rowIdx = 0; rowIdx < layoutInfo.numberOfRows; rowIdx++)
                        {
                            layoutRow = layoutRows[rowIdx];
                            layoutRow.ActualHeight += divideValue;
                        }
                    }
                }

                CalculateRowBounds();

                if (true == newGraphicsCreated)
                {
                    if (Graphics != null)
                    {
                        Graphics.Dispose();
                    Graphics = null;
                    }
                    if (newControl != null)
                    {
                        newControl.Dispose();
                    newControl = null;
                    }
                }

                // Calculate height of cell
                for (int rowIdx = 0; rowIdx < layoutInfo.numberOfRows; rowIdx++)
                {
                    idx = 0;
                    layoutRow = layoutRows[rowIdx];
                    foreach (IInternalTableCell tCell in layoutRow)
                    {
                        tableCell = tCell as ITableCell;
                        if (tableCell.Visible)
                        {
                            if (0 == tCell.ActualHeight)
                            {
                                divideValue = 0;
                                idx = tCell.StartingRow;
                                // A cell's height sums the rows it spans and the spacing between
                                // them, then adds the cell's own spacing height.
                                for (int maxIdx = idx + tableCell.Attributes.RowSpan; idx < maxIdx; idx++)
                                {
                                    layoutRow = layoutRows[idx];
                                    divideValue += layoutRow.ActualHeight;
                                    if ((tableCell.Attributes.RowSpan > 1) && (idx != (maxIdx - 1)) && (true == layoutRow.AreThereCellsThatEndInThisRow))
                                    {
                                        divideValue += layoutInfo.cellSpacingHeight;
                                    }
                                }
                                divideValue += tCell.CellSpacing.Height;
                                tCell.ActualHeight = divideValue;
                            }
                        }
                    }
                }

                // Placement and line building follow the same rules as in the content-driven
                // layout.
                LayoutCells();

                if ((!RunTime) || (true == (CellSpacing <= 0)))
                    GenerateHitTestLines();

                if (!RunTime)
                {
                    GenerateDesignTimeLines();
                }

                GenerateBorderLines();
            }
            catch (Exception e)
            {
            }
        }

        #endregion
    }
}
