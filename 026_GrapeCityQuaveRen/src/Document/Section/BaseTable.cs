/*
 * Holds a table's rows, columns and attributes, lays its cells out on a grid and draws it.
 * PerformLayout runs one of two passes, picked by TableLayout: OnAutoLayout sizes columns from
 * measured cell content, and OnFixedLayout sizes them from explicit widths. Both passes follow the
 * same order: reset the layoutInfo scratch struct, rebuild the layout rows, columns and boundary
 * lines, assign each visible cell to grid slots, compute widths and then heights, position the
 * cells, and build the hit-test, design-time and border lines that HitTest and Render use. Changes
 * raised by the attributes, rows and columns come in through OnPropertyChanged, which lays out at
 * once or records a pending layout while SuspendLayout is in effect. Binary, quick and XML
 * persistence read back in the same order they write: attributes, then columns, then rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using System.Xml;
using Control = System.Windows.Forms.Control;
using BorderSide = GrapeCity.QuaveRen.BorderEdges;
using BorderStyle = GrapeCity.QuaveRen.BorderLineStyle;

namespace GrapeCity.QuaveRen.Document.Section
{
	#region EditorBrowsable(EditorBrowsableState.Never)
	// The class implements IQuickSaveAndLoad explicitly, so QuickSave and QuickLoad can only be
	// called through that interface. Dispose releases the attributes and the boundary lines that
	// layout builds.
	[EditorBrowsable(EditorBrowsableState.Never)]
	#endregion
	public class BaseTable : IQuickSaveAndLoad, IDisposable
	{
		/// <summary>
		/// Created on first use by the Attributes getter, which also subscribes OnPropertyChanged.
		/// Save, QuickSave, WriteXml and CalculateCommonTableValues read this field directly, so
		/// something must touch Attributes or load it before they run.
		/// </summary>
		private TableAttributes attributes;
		/// <summary>
		/// After InitializeTableLayout there is one entry per column boundary (numberOfColumns +
		/// 1). Each entry lists the cells to its left and to its right, and its Bounds holds the
		/// hit-test strip.
		/// </summary>
		private VerticalLineCollection verticalLines;
		/// <summary>
		/// One entry per row boundary (numberOfLayoutRows + 1). Each entry lists the cells that end
		/// above it and the cells that start below it.
		/// </summary>
		private HorizontalLineCollection horizontalLines;
		/// <summary>
		/// Counts layout requests that have not been carried out yet. PerformLayout and
		/// OnPropertyChanged increment it, and a completed PerformLayout sets it back to zero.
		/// ResumeLayout(true) only lays out when it is above zero.
		/// </summary>
		private int pendingLayout;
		private RowCollection rows;
		/// <summary>
		/// The computed grid rows. A cell that spans several rows is listed in each of them, so a
		/// layout row can be longer than its source row.
		/// </summary>
		private LayoutRowCollection layoutRows;
		private ColumnCollection columns;
		/// <summary>
		/// The computed grid columns. Each column lists every cell that covers it and caches the
		/// min, max and actual widths for the pass.
		/// </summary>
		private LayoutColumnCollection layoutColumns;
		/// <summary>
		/// Set by LayoutCells. Uses the same units as cell bounds, which RenderBorderLines
		/// multiplies by DPI to get device pixels.
		/// </summary>
		private SizeF size;
		/// <summary>
		/// A mutable struct held by value. The layout code updates it in place through the field,
		/// and ClonePrivateTo copies it whole, so the clone shares the same visibleRows list
		/// reference.
		/// </summary>
		private LayoutInfo layoutInfo;
		private bool disposed;
		/// <summary>
		/// Used as the height of each layout column strip and the width of each layout row strip.
		/// Fixed layout also uses it as the width it falls back to for columns with no width.
		/// </summary>
		private const float columnDefaultThickness = 0.25f;

		/// <summary>
		/// Selects which pass PerformLayout runs. Any other value runs no pass, but PerformLayout
		/// still clears pendingLayout.
		/// </summary>
		private TableLayoutType tableLayoutType;

		#region Events Definitions
		/// <summary>
		/// The three Before events are raised once per layout pass, with empty arguments, just
		/// before width measurement, height measurement and placement of cell bounds respectively.
		/// </summary>
		internal event BeforeCellCalculateWidthEventHandler BeforeCellCalculateWidth;
		internal event BeforeCellCalculateHeightEventHandler BeforeCellCalculateHeight;
		internal event BeforeCellSetBoundsEventHandler BeforeCellSetBounds;
		/// <summary>
		/// The add and remove events are raised only through the matching internal On methods
		/// further down.
		/// </summary>
		internal event CellAddedEventHandler CellAdded;
		internal event CellRemovedEventHandler CellRemoved;
		internal event RowAddedEventHandler RowAdded;
		internal event RowRemovedEventHandler RowRemoved;
		internal event ColumnAddedEventHandler ColumnAdded;
		internal event ColumnRemovedEventHandler ColumnRemoved;
		#endregion

		/// <summary>
		/// Comparer used to sort the cell lists of each layout column and each vertical line at the
		/// end of AssignCellsToColumnsAndRows. Dispose sets it to null.
		/// </summary>
		private CompareRowCells compare = new CompareRowCells();

		#region Constructor
		/// <summary>
		/// ContainersWidth and ContainersHeight start at -1. With Auto table sizes,
		/// CalculateCommonTableValues copies them into tableWidth and tableHeight, so the host is
		/// expected to set them before layout.
		/// </summary>
		public BaseTable()
		{
			ContainersWidth = -1;
			ContainersHeight = -1;
			FixedWidth = true;
			DesignTimeLines = new ArrayList();
			BorderLines = new ArrayList();
		}
		#endregion
		#region IDisposable
		/// <summary>
		/// Standard dispose pattern. No finalizer is declared here, so the SuppressFinalize call
		/// only matters for a subclass that adds one.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Runs once, guarded by disposed. It disposes the attributes and every boundary line, then
		/// drops the line lists and comparer. Rows, columns and layout rows and columns are not
		/// disposed here. The VerticalLines and HorizontalLines getters would build empty lists
		/// again if called afterwards.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing && !this.disposed)
			{
				if (null != this.attributes)
				{
					this.attributes.Dispose();
					this.attributes = null;
				}
				if (null != this.verticalLines)
				{
					this.verticalLines.ForEach(delegate(VerticalLine vl) {
						vl.Dispose();
					});

					this.verticalLines.Clear();
					this.verticalLines = null;
				}
				if (null != this.horizontalLines)
				{
					this.horizontalLines.ForEach(delegate(HorizontalLine vl) {
						vl.Dispose();
					});

					this.horizontalLines.Clear();
					this.horizontalLines = null;
				}
				if (null != this.BorderLines)
				{
					this.BorderLines.Clear();
					this.BorderLines = null;
				}
				if (null != this.DesignTimeLines)
				{
					this.DesignTimeLines.Clear();
					this.DesignTimeLines = null;
				}
				this.compare = null;

				this.disposed = true;
			}
		}
		#endregion
		/// <summary>
		/// Builds a text dump for diagnostics. The getters it calls create the attributes, rows and
		/// line lists if they do not exist yet. BorderLines must still be non-null, so this cannot
		/// run after Dispose.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("Base Table\r\n");
			sb.Append(this.Attributes.ToString());
			sb.Append(this.Rows.ToString());
			sb.AppendFormat("Vertical Lines\r\n{0}\r\n", this.VerticalLines.ToString());
			sb.AppendFormat("Horizontal Lines\r\n{0}\r\n", this.HorizontalLines.ToString());
			int count = this.BorderLines.Count;
			sb.AppendFormat("Border Lines\r\nCount: {0}\r\n", count);
			for (int i = 0; i < count; i++)
			{
				sb.AppendFormat("\tBorder Line: {0}\r\n", this.BorderLines[i]);
			}
			return sb.ToString();
		}

		#region Properties
		/// <summary>
		/// False means design mode. In that mode OnPropertyChanged triggers layout, and each pass
		/// also builds design-time lines. When true, hit-test lines are built only if CellSpacing
		/// is zero or less.
		/// </summary>
		internal bool RunTime
		{
			get;
			set;
		}
		internal bool IsLayoutSuspended
		{
			get { return this.SuspendLayoutCount > 0; }
		}

		/// <summary>
		/// Nesting depth of SuspendLayout calls. ResumeLayout decrements it without a floor, so
		/// extra resumes drive it negative. Every check here treats zero or below as "not
		/// suspended".
		/// </summary>
		internal int SuspendLayoutCount
		{
			get;
			private set;
		}
		
		public object Tag
		{
			get;
			set;
		}

		/// <summary>
		/// Measurement surface for layout. If it is null when a pass starts, the pass creates one
		/// from a temporary control, then disposes it and sets this back to null once measuring is
		/// done.
		/// </summary>
		internal Graphics Graphics
		{
			get;
			set;
		}

		/// <summary>
		/// When true, the table border thickness is added to cell offsets and to the table size,
		/// and the outer border lines are generated. When false, only inner lines are produced.
		/// </summary>
		public bool CalculateOutsideBorder
		{
			get;
			set;
		}

		/// <summary>
		/// HitTest subtracts this to convert a point to table coordinates, so line and cell bounds
		/// are relative to the table. The outer border lines are the exception: they are built from
		/// Bounds, which includes Location.
		/// </summary>
		public PointF Location
		{
			get;
			set;
		}

		internal SizeF Size
		{
			get
			{
				return this.size;
			}
		}
		public RectangleF Bounds
		{
			get
			{
				RectangleF bounds = RectangleF.Empty;
				bounds.Location = this.Location;
				bounds.Size = this.size;
				return bounds;
			}
		}

		/// <summary>
		/// The padding and spacing getters return values from the most recent layout pass. They
		/// read zero after layoutInfo.Initialize until CalculateCommonTableValues fills them.
		/// </summary>
		internal float CellPaddingLeft
		{
			get
			{
				return this.layoutInfo.cellPaddingLeft;
			}
		}
		internal float CellPaddingTop
		{
			get
			{
				return this.layoutInfo.cellPaddingTop;
			}
		}
		internal float CellPaddingRight
		{
			get
			{
				return this.layoutInfo.cellPaddingRight;
			}
		}
		internal float CellPaddingBottom
		{
			get
			{
				return this.layoutInfo.cellPaddingBottom;
			}
		}
		internal float CellPaddingWidth
		{
			get
			{
				return this.layoutInfo.cellPaddingWidth;
			}
		}
		internal float CellPaddingHeight
		{
			get
			{
				return this.layoutInfo.cellPaddingHeight;
			}
		}
		public float CellSpacingLeft
		{
			get
			{
				return this.layoutInfo.cellSpacingLeft;
			}
		}
		internal float CellSpacingTop
		{
			get
			{
				return this.layoutInfo.cellSpacingTop;
			}
		}
		public float CellSpacingRight
		{
			get
			{
				return this.layoutInfo.cellSpacingRight;
			}
		}
		public float CellSpacingBottom
		{
			get
			{
				return this.layoutInfo.cellSpacingBottom;
			}
		}
		internal float CellSpacingWidth
		{
			get
			{
				return this.layoutInfo.cellSpacingWidth;
			}
		}
		internal float CellSpacingHeight
		{
			get
			{
				return this.layoutInfo.cellSpacingHeight;
			}
		}
		/// <summary>
		/// The available width from the host. It is the reference size for the width, padding and
		/// spacing values calculated during layout, and it becomes the table width when the table's
		/// Width is Auto.
		/// </summary>
		internal float ContainersWidth
		{
			get;
			set;
		}
		internal float ContainersHeight
		{
			get;
			set;
		}
		/// <summary>
		/// Created empty with capacity 3 if accessed before any layout. InitializeTableLayout
		/// replaces or resizes it to match the grid on every pass.
		/// </summary>
		internal VerticalLineCollection VerticalLines
		{
			get
			{
				if (null == this.verticalLines)
				{
					this.verticalLines = new VerticalLineCollection(3);
				}
				return this.verticalLines;
			}
		}

		internal HorizontalLineCollection HorizontalLines
		{
			get
			{
				if (null == this.horizontalLines)
				{
					this.horizontalLines = new HorizontalLineCollection(3);
				}
				return this.horizontalLines;
			}
		}
		/// <summary>
		/// Like the line getters, this creates an empty placeholder. The real contents come from
		/// InitializeTableLayout and AssignCellsToColumnsAndRows.
		/// </summary>
		internal LayoutColumnCollection LayoutColumns
		{
			get
			{
				if (null == this.layoutColumns)
				{
					this.layoutColumns = new LayoutColumnCollection(5);
				}
				return this.layoutColumns;
			}
		}
		public LayoutRowCollection LayoutRows
		{
			get
			{
				if (null == this.layoutRows)
				{
					this.layoutRows = new LayoutRowCollection(5);
				}
				return this.layoutRows;
			}
		}

		/// <summary>
		/// Only OnFixedLayout reads this. When the set widths do not leave room for every column,
		/// true gives all columns an equal share of the table width, and false gives unset columns
		/// the default thickness.
		/// </summary>
		public bool FixedWidth
		{
			get;
			set;
		}
		#region Attributes Table
		#region Category("Data")
		/// <summary>
		/// Forwards to Attributes, creating it if needed.
		/// </summary>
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
		#endregion
		#region Category("Data")
		/// <summary>
		/// The getter always returns the stored Value, whatever the unit type. Setting -1 switches
		/// the type to Auto but keeps the old Value: after setting 0.1 and then -1, the getter
		/// still returns 0.1. Any other value is stored in inches.
		/// </summary>
		[Category("Data")]
		public float CellPadding
		{
			get
			{
				return Attributes.CellPadding.Value;
			}
			set
			{
				if (-1 == value)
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
		#endregion
		#region Category("Data")
		/// <summary>
		/// Same -1 handling as CellPadding. Layout also reads this getter: a value above zero makes
		/// GenerateBorderLines let each cell draw its own borders, and it suppresses design-time
		/// lines.
		/// </summary>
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
				if (-1 == value)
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
		#endregion
		#region Category("Appearance")
		/// <summary>
		/// In design mode, OnPropertyChanged copies each property change on this Rules object to
		/// every row's Border.
		/// </summary>
		[Category("Appearance")]
		public Border Rules
		{
			get
			{
				return this.Attributes.Rules;
			}
			set
			{
				this.Attributes.Rules = value;
			}
		}
		#endregion
		#region Category("Appearance")
		[Category("Appearance")]
		public Border Border
		{
			get
			{
				return this.Attributes.Border;
			}
			set
			{
				this.Attributes.Border = value;
			}
		}
		#endregion
		#endregion
		/// <summary>
		/// Setting this does not trigger a layout. The next PerformLayout uses the new value.
		/// </summary>
		public TableLayoutType TableLayout
		{
			get
			{
				return this.tableLayoutType;
			}
			set
			{
				this.tableLayoutType = value;
			}
		}
		#region TableAttributes
		#region Category("Appearance")
		/// <summary>
		/// The getter creates attributes bound to this table on first access. The setter moves the
		/// PropertyChanged subscription from the old object to the new one, so only the current
		/// attributes can start a layout.
		/// </summary>
		[Category("Appearance")]
		public TableAttributes Attributes
		{
			get
			{
				if (null == this.attributes)
				{
					this.attributes = new TableAttributes(this);
					this.attributes.PropertyChanged += new PropertyChangedEventHandler(this.OnPropertyChanged);
				}
				return this.attributes;
			}
			set
			{
				if (null != this.attributes)
				{
					this.attributes.PropertyChanged -= new PropertyChangedEventHandler(this.OnPropertyChanged);
				}
				this.attributes = value;
				if (null != this.attributes)
				{
					this.attributes.PropertyChanged += new PropertyChangedEventHandler(this.OnPropertyChanged);
				}
			}
		}
		#endregion
		#region Category("Table")
		/// <summary>
		/// The first access creates the collection, sets its Table to this and subscribes
		/// OnPropertyChanged. The setter only moves the subscription.
		/// </summary>
		[Category("Table")]
		public RowCollection Rows
		{
			get
			{
				if (null == this.rows)
				{
					this.rows = new RowCollection();
					this.rows.Table = this;
					this.rows.PropertyChanged += new PropertyChangedEventHandler(this.OnPropertyChanged);
				}
				return this.rows;
			}
			set
			{
				if (null != this.rows)
				{
					this.rows.PropertyChanged -= new PropertyChangedEventHandler(this.OnPropertyChanged);
				}
				this.rows = value;
				if (null != this.rows)
				{
					this.rows.PropertyChanged += new PropertyChangedEventHandler(this.OnPropertyChanged);
				}
			}
		}
		#endregion
		#region Category("Table")
		/// <summary>
		/// Same lazy creation and subscription handling as Rows. Column widths here feed both
		/// layout passes by column index.
		/// </summary>
		[Category("Table")]
		public ColumnCollection Columns
		{
			get
			{
				if (null == this.columns)
				{
					this.columns = new ColumnCollection();
					this.columns.Table = this;
					this.columns.PropertyChanged += new PropertyChangedEventHandler(this.OnPropertyChanged);
				}
				return this.columns;
			}
			set
			{
				if (null != this.columns)
				{
					this.columns.PropertyChanged -= new PropertyChangedEventHandler(this.OnPropertyChanged);
				}
				this.columns = value;
				if (null != this.columns)
				{
					this.columns.PropertyChanged += new PropertyChangedEventHandler(this.OnPropertyChanged);
				}
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// Rebuilt on every design-mode layout pass. It holds the line segments drawn between
		/// adjacent cells when neither the rules nor the spacing would show a separator.
		/// </summary>
		internal ArrayList DesignTimeLines
		{
			get;
			private set;
		}
		/// <summary>
		/// Rebuilt on every layout pass by GenerateBorderLines and drawn at the end of Render. Each
		/// entry must be a BorderLine.
		/// </summary>
		public ArrayList BorderLines
		{
			get;
			set;
		}
		/// <summary>
		/// Optional override for drawing. When set and its TableRender returns true, Render skips
		/// row rendering and border drawing completely.
		/// </summary>
		public ITableRender TableRender
		{
			get;
			set;
		}
		#endregion
		#region Methods
		public void SuspendLayout()
		{
			this.SuspendLayoutCount++;
		}

		public void ResumeLayout()
		{
			this.SuspendLayoutCount--;
		}

		/// <summary>
		/// The layout runs only when this call brings the count to zero or below and a request was
		/// recorded while suspended. For example, Suspend, then an attribute change (pendingLayout
		/// becomes 1), then ResumeLayout(true) runs one PerformLayout.
		/// </summary>
		public void ResumeLayout(bool performLayout)
		{
			this.SuspendLayoutCount--;
			if (performLayout && this.SuspendLayoutCount <= 0)
			{
				if (this.pendingLayout > 0)
				{
					this.PerformLayout();
				}
			}
		}

		/// <summary>
		/// The counter is incremented before the suspension check so a call made while suspended is
		/// remembered for ResumeLayout(true). A completed pass clears the counter.
		/// </summary>
		public void PerformLayout()
		{
			this.pendingLayout++;
			if (this.SuspendLayoutCount <= 0)
			{
				switch (this.tableLayoutType)
				{
					case TableLayoutType.AutoLayout: { this.OnAutoLayout(); } break;
					case TableLayoutType.FixedLayout: { this.OnFixedLayout(); } break;
				}
				this.pendingLayout = 0;
			}
		}

		/// <summary>
		/// Returns the column count of the widest visible row, adding each visible cell's ColSpan.
		/// For example, cells with spans 1 and 3 give 4. A span other than 1 is added as it is, so
		/// a span of 0 adds nothing. AssignCellsToColumnsAndRows can still add columns beyond this
		/// count.
		/// </summary>
		internal int CalculateNumberOfColumns()
		{
			int rowColumns;
			int numberOfColumns = 0;

			foreach (Row rowToCheck in this.Rows)
			{
				if (rowToCheck.Visible)
				{
					rowColumns = 0;

					foreach (ITableCell cell in rowToCheck.Cells)
					{
						if (cell.Visible)
						{
							if (1 == cell.Attributes.ColSpan)
							{
								rowColumns++;
							}
							else
							{
								rowColumns += cell.Attributes.ColSpan;
							}
						}
					}
					if (rowColumns > numberOfColumns)
					{
						numberOfColumns = rowColumns;
					}
				}
			}
			return numberOfColumns;
		}
		/// <summary>
		/// Returns the number of grid rows needed once row spans are counted. rowNumber counts only
		/// visible rows, and a RowSpan of -1 counts as 1. For example, three visible rows whose
		/// first row has a cell with RowSpan 4 need 4 layout rows, one more than the source rows. A
		/// row with no cells needs i + 1 rows.
		/// </summary>
		internal int CalculateNumberOfRows(ArrayList visibleRows)
		{
			int visibleRowCount = visibleRows.Count;
			int numberOfRows = 0;
			int rows;
			int rowSpan;
			int rowNumber = 0;

			for (int i = 0; i < visibleRowCount; i++)
			{
				Row tmpRow = visibleRows[i] as Row;

				if (tmpRow.Visible)
				{
					rows = 0;
					if (tmpRow.Cells.Count > 0)
					{
						foreach (ITableCell cell in tmpRow.Cells)
						{
							if (cell.Visible)
							{
								rowSpan = (-1 == cell.Attributes.RowSpan) ? rowNumber + 1 : rowNumber + cell.Attributes.RowSpan;
								if (rowSpan > rows)
								{
									rows = rowSpan;
								}
							}
						}
					}
					else
					{
						rows = i + 1;
					}

					if (rows > numberOfRows)
					{
						numberOfRows = rows;
					}
					rowNumber++;
				}
			}
			return numberOfRows;
		}

		/// <summary>
		/// Converts the point to table coordinates, then checks vertical line strips, then
		/// horizontal strips, then visible cells, and returns the first match. Lines take priority
		/// over cells where they overlap. The line lists are skipped if they were never created,
		/// and the result is null when nothing matches.
		/// </summary>
		internal object HitTest(float x, float y)
		{
			PointF loc = Point.Empty;
			loc.X = x;
			loc.Y = y;
			loc.X -= this.Location.X;
			loc.Y -= this.Location.Y;
			RectangleF bounds;

			if (null != this.verticalLines)
			{
				foreach (VerticalLine line in this.verticalLines)
				{
					bounds = line.Bounds;
					if (bounds.Contains(loc))
					{
						return line;
					}
				}
			}

			if (null != this.horizontalLines)
			{
				foreach (HorizontalLine line in this.horizontalLines)
				{
					bounds = line.Bounds;
					if (bounds.Contains(loc))
					{
						return line;
					}
				}
			}

			foreach (Row row in this.Rows)
			{
				foreach (IInternalTableCell cell in row.Cells)
				{
					if (((ITableCell)cell).Visible)
					{
						bounds = cell.Bounds;
						if (bounds.Contains(loc))
						{
							return cell;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Writes attributes, columns and rows in the order Load reads them. It uses the fields
		/// directly, so all three must already exist.
		/// </summary>
		internal bool Save(BinaryWriter writer, short fileVersion)
		{
			this.attributes.Save(writer, fileVersion);
			this.columns.Save(writer, fileVersion);
			this.rows.Save(writer, fileVersion);

			return true;
		}

		/// <summary>
		/// Suspends layout so the changes raised while loading only add to pendingLayout.
		/// ResumeLayout(true) then runs a single layout, provided at least one change was recorded
		/// and no outer suspension is active.
		/// </summary>
		internal bool Load(BinaryReader reader, short fileVersion)
		{
			this.SuspendLayout();
			this.Attributes.Load(reader, fileVersion);
			this.Columns.Load(reader, fileVersion);
			this.Rows.Load(reader, fileVersion);
			this.ResumeLayout(true);
			return true;
		}
		/// <summary>
		/// Uses the same fixed version number (8) that QuickLoad uses for attributes and columns.
		/// Rows are written in their own quick format, which QuickLoad reads back in the same
		/// place.
		/// </summary>
		void IQuickSaveAndLoad.QuickSave(BinaryWriter writer)
		{
			short fileVersion = 8;
			this.attributes.Save(writer, fileVersion);
			this.columns.Save(writer, fileVersion);
			((IQuickSaveAndLoad)this.rows).QuickSave(writer);
		}

		/// <summary>
		/// Mirrors QuickSave's order and version, wrapped in the same suspend and resume as Load.
		/// </summary>
		void IQuickSaveAndLoad.QuickLoad(BinaryReader reader)
		{
			this.SuspendLayout();

			short fileVersion = 8;
			this.Attributes.Load(reader, fileVersion);
			this.Columns.Load(reader, fileVersion);
			((IQuickSaveAndLoad)this.Rows).QuickLoad(reader);
			this.ResumeLayout(true);
		}
		/// <summary>
		/// Copies the results of the last layout (size, layoutInfo, cloned layout rows and columns,
		/// and the layout mode) so a clone can be positioned without running layout again. Boundary
		/// lines and border lines are not copied here.
		/// </summary>
		protected void ClonePrivateTo(BaseTable clone)
		{
			clone.size = this.size;
			clone.layoutInfo = this.layoutInfo;
			if (null != this.layoutColumns)
			{
				clone.layoutColumns = (LayoutColumnCollection)this.layoutColumns.Clone();
			}
			if (null != this.layoutRows)
			{
				clone.layoutRows = (LayoutRowCollection)this.layoutRows.Clone();
			}
			clone.tableLayoutType = this.tableLayoutType;
		}
		/// <summary>
		/// Writes the table attributes into the node, then appends a Rows child holding the rows.
		/// Columns are not written here.
		/// </summary>
		internal bool WriteXml(XmlElement controlNode)
		{
			this.attributes.WriteXml(controlNode);

			XmlElement rowsNode = controlNode.OwnerDocument.CreateElement("Rows");
			controlNode.AppendChild(rowsNode);
			this.rows.WriteXml(rowsNode);

			return true;
		}

		internal bool ReadXml(XmlNode controlNode)
		{
			//TableAttributes
			this.Attributes.ReadXml(controlNode);

			// Reads the first child of the node as the rows element. Unlike Load, no suspension is
			// in place, and a PerformLayout runs explicitly after reading.
			XmlNode rowsNode = controlNode.FirstChild;
			this.Rows.ReadXml(rowsNode);

			this.PerformLayout();

			return true;
		}
		/// <summary>
		/// Searches every row, hidden ones included, and returns the first row whose Cells contains
		/// the cell, or null.
		/// </summary>
		internal Row FindCellRow(ITableCell cell)
		{
			foreach (Row rowToCheck in this.Rows)
			{
				if (rowToCheck.Cells.Contains(cell))
				{
					return rowToCheck;
				}
			}
			return null;
		}
		/// <summary>
		/// The returned index is a position in Rows, not in the visible rows or the layout rows. It
		/// reads the rows field directly, so Rows must have been created.
		/// </summary>
		internal int FindCellRowIndex(ITableCell cell)
		{
			int rowCount = this.rows.Count;
			for (int i = 0; i < rowCount; i++)
			{
				if (this.rows[i].Cells.Contains(cell))
				{
					return i;
				}
			}
			return -1;
		}
		
		/// <summary>
		/// The add and remove notifications all follow this pattern. Each one raises its event
		/// synchronously, only when a handler is attached, and subclasses can override it.
		/// </summary>
		internal virtual void OnCellAdded(ITableCell cell)
		{
			if (null != this.CellAdded)
			{
				this.CellAdded(this, new CellEventArgs(cell));
			}
		}

		internal virtual void OnCellRemoved(ITableCell cell)
		{
			if (null != this.CellRemoved)
			{
				this.CellRemoved(this, new CellEventArgs(cell));
			}
		}

		internal virtual void OnRowAdded(Row row)
		{
			if (null != this.RowAdded)
			{
				this.RowAdded(this, new RowEventArgs(row));
			}
		}

		internal virtual void OnRowRemoved(Row row)
		{
			if (null != this.RowRemoved)
			{
				this.RowRemoved(this, new RowEventArgs(row));
			}
		}

		internal virtual void OnColumnAdded(Column column)
		{
			if (null != this.ColumnAdded)
			{
				this.ColumnAdded(this, new ColumnEventArgs(column));
			}
		}

		internal virtual void OnColumnRemoved(Column column)
		{
			if (null != this.ColumnRemoved)
			{
				this.ColumnRemoved(this, new ColumnEventArgs(column));
			}
		}

		/// <summary>
		/// Lets TableRender take over first. Otherwise it renders the visible rows in order and
		/// then draws BorderLines over them, but the border lines are drawn only for a
		/// GraphicsRenderContext, because drawing needs its Graphics and Offset.
		/// </summary>
		public virtual void Render(IRenderContext context)
		{
			if(this.TableRender != null && this.TableRender.TableRender(this, context))
			{
				return;
			}

			foreach (Row row in this.rows)
			{
				if (row.Visible)
				{
					row.Render(context);
				}
			}

			GraphicsRenderContext drawContext = context as GraphicsRenderContext;
			if (drawContext != null)
			{
				RenderBorderLines(this.BorderLines, drawContext.Graphics, drawContext.Offset);
			}
		}

		/// <summary>
		/// Scales table coordinates to device pixels by multiplying by DPI, with offset applied the
		/// same way. For example, at 96 DPI a line from (1,0) to (1,2) with offset (0.5,0) is drawn
		/// from (144,0) to (144,192), and a thickness of 1/96 gives a 1-pixel pen. Pen width uses
		/// DpiX for both orientations. The caller's smoothing mode is restored afterwards.
		/// </summary>
		internal static void RenderBorderLines(ArrayList borderLines, Graphics graphics, PointF offset)
		{
			float xRatio = graphics.DpiX;
			float yRatio = graphics.DpiY;
			PointF startPoint = PointF.Empty;
			PointF endPoint = PointF.Empty;
			Pen pen = new Pen(Color.Black);
			pen.SetLineCap(LineCap.Square, LineCap.Square, DashCap.Flat);
			SmoothingMode oldSmoothingMode = graphics.SmoothingMode;
			graphics.SmoothingMode = SmoothingMode.HighQuality;
			int count = borderLines.Count;
			for (int i = 0; i < count; i++)
			{
				BorderLine line = borderLines[i] as BorderLine;
				startPoint.X = line.StartPoint.X * xRatio;
				startPoint.Y = line.StartPoint.Y * yRatio;
				startPoint.X += offset.X * xRatio;
				startPoint.Y += offset.Y * yRatio;
				endPoint.X = line.EndPoint.X * xRatio;
				endPoint.Y = line.EndPoint.Y * yRatio;
				endPoint.X += offset.X * xRatio;
				endPoint.Y += offset.Y * yRatio;
				pen.Color = line.Color;
				pen.Width = line.Thickness * xRatio;
				pen.DashStyle = line.Style;
				graphics.DrawLine(pen, startPoint, endPoint);
			}
			pen.Dispose();
			graphics.SmoothingMode = oldSmoothingMode;
		}

		#region Light Method
		/// <summary>
		/// Only acts in design mode. A change on the Rules border is copied by reflection, through
		/// the property named in the event, onto every row's Border. That copy is wrapped in
		/// Suspend and a plain Resume, so any changes it raises only add to pendingLayout.
		/// Afterwards a single layout runs now, or is recorded if an outer suspension is active.
		/// </summary>
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!this.RunTime)
			{
				if (sender == this.attributes.Rules)
				{
					this.SuspendLayout();
					PropertyDescriptor descriptor = TypeDescriptor.GetProperties(sender.GetType())[e.PropertyName];
					object value = descriptor.GetValue(sender);
					foreach (Row row in this.Rows)
					{
						descriptor.SetValue(row.Attributes.Border, value);
					}
					this.ResumeLayout();
				}

				if(this.SuspendLayoutCount <= 0)
				{
					this.PerformLayout();
				}
				else
				{
					this.pendingLayout++;
				}
			}
		}
		#endregion
		#region Heavy Method
		/// <summary>
		/// Sets each layout row's ActualHeight to its tallest visible cell share, adds those
		/// heights into minContentHeightTable, and returns only the total vertical spacing. The
		/// spacing starts and ends with cellSpacingTop, and each row adds top spacing if cells
		/// begin in it and bottom spacing if cells end in it. For example, two rows that both begin
		/// and end cells, with 0.02 on each side, give 0.02 + 0.04 + 0.04 + 0.02 = 0.12.
		/// </summary>
		private float CalculateRowAndTableHeight(Graphics graphics)
		{
			float maxRowHeight = 0f;
			float actualCellHeight = 0f;
			float cellHeight = 0f;

			if (this.BeforeCellCalculateHeight != null)
			{
				this.BeforeCellCalculateHeight(this, EventArgs.Empty);
			}

			float actualTableHeight = this.layoutInfo.cellSpacingTop;

			Row row;
			LayoutRow layoutRow;
			ITableCell cell;
			int visibleRowCount = this.layoutInfo.visibleRows.Count;
			for (int i = 0; i < this.layoutInfo.numberOfLayoutRows; i++)
			{
				layoutRow = this.layoutRows[i];

				// Layout rows beyond the visible source rows exist only because of row spans. They
				// have no Row attached and take their height from cells alone.
				if (i < visibleRowCount)
				{
					row = this.layoutInfo.visibleRows[i] as Row;
					layoutRow.InternalRowInfo = row;
				}
				else
				{
					row = null;
				}

				#region Current Rows Cell Height Calculation
				if (layoutRow.AreThereCellsThatBeginInThisRow)
				{
					actualTableHeight += this.layoutInfo.cellSpacingTop;
				}
				if (layoutRow.AreThereCellsThatEndInThisRow)
				{
					actualTableHeight += this.layoutInfo.cellSpacingBottom;
				}

				maxRowHeight = 0;

				IInternalTableCell cellToMeasure;
				for (int j = 0; j < layoutRow.Count; j++)
				{
					cellToMeasure = layoutRow[j] as IInternalTableCell;
					cell = (ITableCell)cellToMeasure;

					if (cell.Visible)
					{
						actualCellHeight = 0;

						// cellHeight first holds the width left for content, which is the cell
						// width minus horizontal padding and border. CalculateHeight then turns
						// that width into a content height, and the vertical padding and border
						// are added back.
						if (cell.Attributes.Padding.SameAsWholeTable)
						{
							cellHeight = cellToMeasure.ActualWidth - this.layoutInfo.cellPaddingWidth - cell.Attributes.borderWidthThickness;
						}
						else
						{
							cell.Attributes.Padding.CalculateValues(graphics, this.layoutInfo.tableWidth);
							cellHeight = cellToMeasure.ActualWidth - (cell.Attributes.Padding.CalculatedLeft + cell.Attributes.Padding.CalculatedRight) - cell.Attributes.borderWidthThickness;
						}
						cellHeight = cellToMeasure.CalculateHeight(graphics, cellHeight);
						if (cell.Attributes.Padding.SameAsWholeTable)
						{
							cellHeight += this.layoutInfo.cellPaddingHeight;
						}
						else
						{
							cellHeight += cell.Attributes.Padding.CalculatedTop + cell.Attributes.Padding.CalculatedBottom;
						}
						cellHeight += cell.Attributes.borderHeightThickness;
						if (UnitType.Auto != cell.Attributes.Height.Type)
						{
							actualCellHeight = Math.Max(cell.Attributes.Height.CalculateValueY(graphics, this.ContainersHeight), cellHeight);
						}
						else
						{
							actualCellHeight = cellHeight;
						}
						// A spanning cell's height is spread evenly over its rows. For example, a
						// cell 2 units tall with RowSpan 2 asks for 1 in each row. A RowSpan of -1
						// gives a negative share, which the Max ignores.
						maxRowHeight = Math.Max((actualCellHeight / cell.Attributes.RowSpan), maxRowHeight);
					}
				}

				// An explicit row height acts only as a minimum: content taller than it still
				// wins.
				if (i < visibleRowCount)
				{
					row = this.layoutInfo.visibleRows[i] as Row;
					if (UnitType.Auto != row.Attributes.Height.Type)
					{
						maxRowHeight = Math.Max(row.Attributes.Height.CalculateValueY(graphics, this.ContainersHeight), maxRowHeight);
					}
				}
				#endregion

				layoutRow.ActualHeight = maxRowHeight;
				this.layoutInfo.minContentHeightTable += maxRowHeight;
			}
			actualTableHeight += this.layoutInfo.cellSpacingTop;

			return actualTableHeight;
		}
		/// <summary>
		/// Clears the LastRowToRender flag on every source row, visible or not.
		/// </summary>
		internal void ClearLastRow()
		{
			int rowCount = this.rows.Count;
			for (int i = 0; i < rowCount; i++)
			{
				this.rows[i].LastRowToRender = false;
			}
		}
		/// <summary>
		/// Places each visible cell on the grid. For each visible source row, its layout row at the
		/// same index already holds cells spanning down from earlier rows, and the new cell goes
		/// into the first free column found by walking them. The cell is then recorded in every
		/// layout column and layout row it covers, as the lower cell of the line at its top, the
		/// upper cell of the line below its last row, and on the vertical lines at its left and
		/// right edges. All lists are sorted at the end.
		/// </summary>
		private void AssignCellsToColumnsAndRows()
		{
			LayoutRow newLayoutRow;
			Row tmpRow;
			int endingRow, endingColumn, numberCellsInThisRow, colSpan, layoutCellIndex;
			IInternalTableCell cellInThisRow;
			ITableCell rowCell, cellToPass;
			#region Assign Cells to Columns and Rows
			int maxNumberOfCells = 0;
			VerticalLine newVerticalLine;
			int count;

			for (int maxRows = 0; maxRows < this.layoutInfo.numberOfRows; maxRows++)
			{
				tmpRow = this.layoutInfo.visibleRows[maxRows] as Row;
				if (tmpRow.Visible)
				{
					if (tmpRow.Cells.Count > maxNumberOfCells)
					{
						maxNumberOfCells = tmpRow.Cells.Count;
					}
					for (int cellCount = 0, rowCellCount = tmpRow.Cells.Count; cellCount < rowCellCount; cellCount++)
					{
						IInternalTableCell internalCell = tmpRow.Cells[cellCount] as IInternalTableCell;
						//Clear the internalCells StartingColumn incase this is not the first time here.
						internalCell.ResetLayoutData();
						cellToPass = internalCell as ITableCell;

						if (cellToPass.Visible)
						{
							// Border thickness is calculated here, after
							// CalculateCommonTableValues has set the DPI, because later width and
							// height sums include it.
							cellToPass.Attributes.calculateBorderThickness(this.layoutInfo.dpiX, this.layoutInfo.dpiY);
							endingRow = maxRows + cellToPass.Attributes.RowSpan;
							int colSpanOfPassedCell = cellToPass.Attributes.ColSpan;
							numberCellsInThisRow = 0;
							newLayoutRow = this.layoutRows[maxRows];
							// numberCellsInThisRow is the next free column. For example, if row 0
							// has A with RowSpan 2 at column 0, layout row 1 already contains A,
							// so a cell C from row 1 skips past A's span and lands in column 1.
							for (count = newLayoutRow.Count, layoutCellIndex = 0; layoutCellIndex < count; layoutCellIndex++)
							{
								cellInThisRow = newLayoutRow[layoutCellIndex] as IInternalTableCell;
								rowCell = cellInThisRow as ITableCell;
								if (rowCell.Visible)
								{
									// A gap exists before a cell that is already placed. The new
									// cell takes the gap. If it spans too far, its ColSpan
									// attribute itself is reduced so it ends where that cell
									// starts. For example, a gap of one column and ColSpan 2 gives
									// ColSpan 1.
									if (numberCellsInThisRow < cellInThisRow.StartingColumn)
									{
										//This deals with the situation when there are less cells in a row initially and a later row adds a column to it
										if (-1 != internalCell.StartingColumn)
										{
											endingColumn = numberCellsInThisRow + cellToPass.Attributes.ColSpan;

											for (int columnNumber = numberCellsInThisRow; columnNumber < endingColumn; columnNumber++)
											{
												this.layoutColumns[columnNumber].Remove(internalCell);
											}
										}

										internalCell.StartingColumn = numberCellsInThisRow;
										if (internalCell.StartingColumn + colSpanOfPassedCell > cellInThisRow.StartingColumn)
										{
											cellToPass.Attributes.ColSpan = cellInThisRow.StartingColumn - numberCellsInThisRow;
										}

										endingColumn = numberCellsInThisRow + cellToPass.Attributes.ColSpan;
										for (int columnNumber = numberCellsInThisRow; columnNumber < endingColumn; columnNumber++)
										{
											if (columnNumber > this.layoutColumns.Count - 1)
											{
												// Layout columns grow here when placement goes past
												// the count from CalculateNumberOfColumns.
												// numberOfColumns is updated so that later loops
												// cover the new columns.
												this.layoutColumns.Add(new LayoutColumn());
												this.layoutInfo.numberOfColumns = this.layoutColumns.Count;
											}
											if (columnNumber == numberCellsInThisRow)
											{
												internalCell.StartingColumn = numberCellsInThisRow;
												this.layoutColumns[columnNumber].AreThereCellsThatBeginInThisColumn = true;
											}
											if (columnNumber == endingColumn - 1)
											{
												this.layoutColumns[columnNumber].AreThereCellsThatEndInThisColumn = true;
											}
											this.layoutColumns[columnNumber].Add(internalCell);
										}

										this.horizontalLines[maxRows].LowerCells.Add(internalCell);
										if (endingRow < this.layoutInfo.numberOfLayoutRows + 1)
										{
											this.horizontalLines[endingRow].UpperCells.Add(internalCell);
										}

										this.verticalLines[numberCellsInThisRow].RightCells.Add(internalCell);
										// A right boundary is only recorded when it falls within
										// the vertical line list. Otherwise the loop ends without
										// it.
										if (numberCellsInThisRow + colSpanOfPassedCell >= this.layoutInfo.numberOfColumns + 1)
										{
											break;
										}
										this.verticalLines[numberCellsInThisRow + colSpanOfPassedCell].LeftCells.Add(internalCell);
										break;
									}
									// No gap before this occupied cell, so the free position moves
									// past its span.
									numberCellsInThisRow = cellInThisRow.StartingColumn + rowCell.Attributes.ColSpan;
								}
							}

							///Add the cell to the Columns it spans if not yet taken care of
							if (-1 == internalCell.StartingColumn)
							{
								// Reached when no gap was found: the cell goes after every cell
								// already in the layout row.
								endingColumn = numberCellsInThisRow + cellToPass.Attributes.ColSpan;

								for (int columnNumber = numberCellsInThisRow; columnNumber < endingColumn; columnNumber++)
								{
									if (columnNumber > this.layoutColumns.Count - 1)
									{
										this.layoutColumns.Add(new LayoutColumn());
										this.layoutInfo.numberOfColumns = this.layoutColumns.Count;
									}
									if (columnNumber == numberCellsInThisRow)
									{
										internalCell.StartingColumn = numberCellsInThisRow;
										this.layoutColumns[columnNumber].AreThereCellsThatBeginInThisColumn = true;
									}
									if (columnNumber == endingColumn - 1)
									{
										this.layoutColumns[columnNumber].AreThereCellsThatEndInThisColumn = true;
									}
									this.layoutColumns[columnNumber].Add(internalCell);
								}

								///Setup Horizontal Lines
								if (maxRows > this.horizontalLines.Count - 1)
								{
									// Boundary lists grow here if this placement needs a line that
									// InitializeTableLayout did not create.
									this.horizontalLines.Add(new HorizontalLine());
								}
								this.horizontalLines[maxRows].LowerCells.Add(internalCell);
								if (endingRow < this.layoutInfo.numberOfLayoutRows + 1)
								{
									this.horizontalLines[endingRow].UpperCells.Add(internalCell);
								}
								///Setup Vertical Lines
								if (numberCellsInThisRow > this.verticalLines.Count - 1)
								{
									this.verticalLines.Add(new VerticalLine());
								}
								this.verticalLines[numberCellsInThisRow].RightCells.Add(internalCell);
								if (numberCellsInThisRow + colSpanOfPassedCell < this.layoutInfo.numberOfColumns + 1)
								{
									if (numberCellsInThisRow + colSpanOfPassedCell > this.verticalLines.Count - 1)
									{
										this.verticalLines.Add(new VerticalLine());
									}
									this.verticalLines[numberCellsInThisRow + colSpanOfPassedCell].LeftCells.Add(internalCell);
								}
							}

							///Add the reference to the cell to the Rows it spans
							internalCell.StartingRow = maxRows;

							// The begin and end flags mark rows where vertical cell spacing
							// applies. The height calculation, row bounds and cell height code all
							// read them.
							for (int rowNum = maxRows; rowNum < endingRow; rowNum++)
							{
								if (!this.layoutRows[rowNum].AreThereCellsThatBeginInThisRow && rowNum == maxRows)
								{
									this.layoutRows[rowNum].AreThereCellsThatBeginInThisRow = true;
								}
								if (!this.layoutRows[rowNum].AreThereCellsThatEndInThisRow && rowNum == endingRow - 1)
								{
									this.layoutRows[rowNum].AreThereCellsThatEndInThisRow = true;
								}
								this.layoutRows[rowNum].Add(internalCell);
							}
							// The starting row is sorted after each addition, and the gap search
							// for the next cell walks the row in that order.
							if (this.layoutRows[maxRows].Count > 1)
							{
								this.layoutRows[maxRows].Sort();
							}
						}
					}
				}
			}

			// Layout columns and vertical lines use the compare field for sorting. Horizontal
			// lines use their lists' own sort. GenerateHitTestLines relies on the first and last
			// entries of these lists.
			for (numberCellsInThisRow = 0; numberCellsInThisRow < this.layoutInfo.numberOfColumns; numberCellsInThisRow++)
			{
				this.layoutColumns[numberCellsInThisRow].Sort(0, this.layoutColumns[numberCellsInThisRow].Count, this.compare);
			}
			count = this.verticalLines.Count;
			for (int i = 0; i < count; i++)
			{
				newVerticalLine = this.verticalLines[i];
				newVerticalLine.LeftCells.Sort(0, newVerticalLine.LeftCells.Count, this.compare);
				newVerticalLine.RightCells.Sort(0, newVerticalLine.RightCells.Count, this.compare);
			}
			count = this.horizontalLines.Count;
			for (int i = 0; i < count; i++)
			{
				HorizontalLine tmpHLine = this.horizontalLines[i];
				tmpHLine.UpperCells.Sort();
				tmpHLine.LowerCells.Sort();
			}
			#endregion
		}
		/// <summary>
		/// Builds a thin clickable strip for each boundary line from the final cell bounds and the
		/// table size, so it must run after LayoutCells. It also links the lines into a chain
		/// through PrevLine and NextLine. The minimum strip thickness is 3 device pixels in table
		/// units: at 96 DPI, 3/96 = 0.03125.
		/// </summary>
		private void GenerateHitTestLines()
		{
			float minWidthPixels = 3.0f / this.layoutInfo.dpiX;
			float minHeightPixels = 3.0f / this.layoutInfo.dpiY;

			RectangleF hitTestBounds;
			PointF location = PointF.Empty;
			float tmpHeight;
			#region Setup verticalLines
			VerticalLine prevLine = null;
			VerticalLine currLine;
			int count = this.verticalLines.Count;
			for (int i = 0; i < count; i++)
			{
				currLine = this.verticalLines[i];
				hitTestBounds = RectangleF.Empty;

				if (null != prevLine)
				{
					prevLine.NextLine = currLine;
				}
				currLine.PrevLine = prevLine;

				// The strip starts at the right edge and top of the first cell on the left. The
				// first boundary has no left cells, so it starts at X 0, just below the table
				// border and top spacing.
				if (currLine.LeftCells.Count > 0)
				{
					hitTestBounds.X = ((IInternalTableCell)currLine.LeftCells[0]).Bounds.Right;
					hitTestBounds.Y = ((IInternalTableCell)currLine.LeftCells[0]).Bounds.Y;
				}
				else
				{
					location.X = 0;
					location.Y = this.layoutInfo.tableBorderTop + this.layoutInfo.cellSpacingTop;
					hitTestBounds.Location = location;
				}

				if (currLine.RightCells.Count > 0)
				{
					// The width is the gap up to the first right-hand cell, never less than the
					// 3-pixel minimum. The height runs to the bottom of the last right-hand cell.
					hitTestBounds.Width = Math.Max(((IInternalTableCell)currLine.RightCells[0]).Bounds.X - hitTestBounds.X, minWidthPixels);
					hitTestBounds.Height = ((IInternalTableCell)currLine.RightCells[currLine.RightCells.Count - 1]).Bounds.Bottom - hitTestBounds.Y;
				}
				else
				{
					// For the last boundary there are no right-hand cells. The remaining table
					// width is divided by dpiX and floored at the minimum, and the height comes
					// from the left cells or from the table height.
					hitTestBounds.Width = Math.Max((this.size.Width - hitTestBounds.X) / this.layoutInfo.dpiX, minWidthPixels);
					int count2 = currLine.LeftCells.Count;
					if (count2 > 0)
					{
						tmpHeight = ((IInternalTableCell)currLine.LeftCells[count2 - 1]).Bounds.Bottom;
						hitTestBounds.Height = tmpHeight - hitTestBounds.Y;
					}
					else
					{
						hitTestBounds.Height = this.size.Height - this.layoutInfo.tableBorderBottom - this.layoutInfo.cellSpacingBottom - hitTestBounds.Y;
					}
				}
				currLine.Bounds = hitTestBounds;
				prevLine = currLine;
			}
			#endregion
			#region Setup horizontalLines
			HorizontalLine prevHorzLine = null;
			HorizontalLine currHorzLine;
			count = this.horizontalLines.Count;
			for (int i = 0; i < count; i++)
			{
				currHorzLine = this.horizontalLines[i];
				hitTestBounds = RectangleF.Empty;

				if (null != prevHorzLine)
				{
					prevHorzLine.NextLine = currHorzLine;
				}
				currHorzLine.PrevLine = prevHorzLine;

				// Horizontal strips follow the same scheme on the other axis: they start at the
				// left and bottom of the first upper cell, or below the left border and spacing
				// for the top boundary.
				if (currHorzLine.UpperCells.Count > 0)
				{
					hitTestBounds.X = ((IInternalTableCell)currHorzLine.UpperCells[0]).Bounds.X;
					hitTestBounds.Y = ((IInternalTableCell)currHorzLine.UpperCells[0]).Bounds.Bottom;
				}
				else
				{
					location.X = this.layoutInfo.tableBorderLeft + this.CellSpacingLeft;
					location.Y = 0;
					hitTestBounds.Location = location;
				}

				if (currHorzLine.LowerCells.Count > 0)
				{
					// The width spans to the right edge of the last lower cell, and the height is
					// the gap to the top of the first lower cell, never less than the minimum.
					hitTestBounds.Width = ((IInternalTableCell)currHorzLine.LowerCells[currHorzLine.LowerCells.Count - 1]).Bounds.Right - hitTestBounds.Left;
					hitTestBounds.Height = Math.Max(((IInternalTableCell)currHorzLine.LowerCells[0]).Bounds.Top - hitTestBounds.Top, minHeightPixels);
				}
				else
				{
					int count2 = currHorzLine.UpperCells.Count;
					if (count2 > 0)
					{
						float tmpWidth = ((IInternalTableCell)currHorzLine.UpperCells[count2 - 1]).Bounds.Right;
						hitTestBounds.Width = tmpWidth - hitTestBounds.Left;
					}
					else
					{
						hitTestBounds.Width = this.size.Width - hitTestBounds.Left - this.layoutInfo.tableBorderRight + this.CellSpacingRight;
					}
					hitTestBounds.Height = Math.Max((this.size.Height - hitTestBounds.Top) / this.layoutInfo.dpiY, minHeightPixels);
				}
				currHorzLine.Bounds = hitTestBounds;
				prevHorzLine = currHorzLine;
			}
			#endregion
		}
		/// <summary>
		/// Rebuilds DesignTimeLines for interior boundaries only. It skips them all when
		/// CellSpacing is positive, and skips an axis when Rules set a style on either of its
		/// sides. Along each boundary it walks the cells on one side, extending a segment while
		/// each cell starts where the previous one ended, with positions compared after rounding to
		/// two decimals. It emits a segment at each break and at the boundary's end.
		/// </summary>
		private void GenerateDesignTimeLines()
		{
			this.DesignTimeLines.Clear();

			PointF location = PointF.Empty;

			#region Setup verticalLines
			int count = this.verticalLines.Count;
			int max = count - 1;
			BorderLine borderLine;
			ITableCell cell;
			VerticalLine currLine;
			int i, j, k;
			for (i = 0; i < count; i++)
			{
				currLine = this.verticalLines[i];

				if (0 == i || max == i || 0 < this.CellSpacing)
				{
					continue;
				}

				if (BorderStyle.NotSet != this.attributes.Rules.RightStyle || BorderStyle.NotSet != this.attributes.Rules.LeftStyle)
				{
					continue;
				}

				borderLine = null;
				location = currLine.Bounds.Location;
				float ySendLocation = location.Y;

				//We go down the left side of the line.
				k = currLine.LeftCells.Count;
				// For example, left cells covering 0 to 1 and 1 to 2 on a line whose bounds run
				// from 0 to 2 give one segment from 0 to 2. If the second cell instead started at
				// 1.5, the segment would end at 1 and a new one would start at 1.5.
				for (j = 0; j < k; j++)
				{
					cell = currLine.LeftCells[j] as ITableCell;

					if (null == borderLine)
					{
						borderLine = new BorderLine();
						borderLine.StartPoint = location;
						borderLine.Thickness = cell.Attributes.borderRightThickness;
						borderLine.Color = this.attributes.Rules.RightColor;
						borderLine.Style = this.attributes.Rules.PenStyle((int)BorderSide.Right);
					}
					//We are still traversing a consecutive list of cells
					if (Math.Round(ySendLocation, 2) == Math.Round(cell.Bounds.Y, 2))
					{
						// The cell continues the current run, so the expected next start moves to
						// its bottom.
						ySendLocation = cell.Bounds.Bottom;
					}
					//We need a break in the DesignTimeLine unless this is the first cell
					else
					{
						location.Y = ySendLocation;
						borderLine.EndPoint = location;
						this.DesignTimeLines.Add(borderLine);
						borderLine = null;

						location.Y = ySendLocation = cell.Bounds.Top;
					}
					//This is the last time through adding any lines so do designtime lines for the cells that have no border lines
					if (Math.Round(cell.Bounds.Bottom, 2) == Math.Round(currLine.Bounds.Bottom, 2))
					{
						// The cell reaching the line's bottom closes the run. A new segment starts
						// here if the previous one was just emitted.
						if (null == borderLine)
						{
							borderLine = new BorderLine();
							borderLine.StartPoint = location;
							borderLine.Thickness = cell.Attributes.borderTopThickness;
							borderLine.Color = this.attributes.Rules.TopColor;
							borderLine.Style = this.attributes.Rules.PenStyle((int)BorderSide.Top);
						}

						location.Y = cell.Bounds.Bottom;
						borderLine.EndPoint = location;
						this.DesignTimeLines.Add(borderLine);
					}
				}
			}
			#endregion
			#region Setup horizontalLines
			// Horizontal boundaries work the same way, walking the upper cells left to right and
			// comparing left and right edges.
			count = this.horizontalLines.Count;
			max = count - 1;
			HorizontalLine currHorzLine;
			for (i = 0; i < count; i++)
			{
				currHorzLine = this.horizontalLines[i];

				if (0 == i || max == i || 0 < this.CellSpacing)
				{
					continue;
				}

				if (BorderStyle.NotSet != this.attributes.Rules.TopStyle || BorderStyle.NotSet != this.attributes.Rules.BottomStyle)
				{
					continue;
				}

				borderLine = null;
				location = currHorzLine.Bounds.Location;
				float xSendLocation = location.X;

				k = currHorzLine.UpperCells.Count;
				for (j = 0; j < k; j++)
				{
					cell = currHorzLine.UpperCells[j] as ITableCell;

					if (null == borderLine)
					{
						borderLine = new BorderLine();
						borderLine.StartPoint = location;
						borderLine.Thickness = cell.Attributes.borderTopThickness;
						borderLine.Color = this.attributes.Rules.TopColor;
						borderLine.Style = this.attributes.Rules.PenStyle((int)BorderSide.Top);
					}
					//We are still traversing a consecutive list of cells
					if (Math.Round(xSendLocation, 2) == Math.Round(cell.Bounds.Left, 2))
					{
						xSendLocation = cell.Bounds.Right;
					}
					//We need a break in the DesignTimeLine unless this is the first cell
					else
					{
						location.X = xSendLocation;
						borderLine.EndPoint = location;
						this.DesignTimeLines.Add(borderLine);
						borderLine = null;

						location.X = xSendLocation = cell.Bounds.Left;
					}
					//This is the last time through adding any lines so do designtime lines for the cells that have no border lines
					if (Math.Round(cell.Bounds.Right, 2) == Math.Round(currHorzLine.Bounds.Right, 2))
					{
						if (null == borderLine)
						{
							borderLine = new BorderLine();
							borderLine.StartPoint = location;
							borderLine.Thickness = cell.Attributes.borderTopThickness;
							borderLine.Color = this.attributes.Rules.TopColor;
							borderLine.Style = this.attributes.Rules.PenStyle((int)BorderSide.Top);
						}

						location.X = cell.Bounds.Right;
						borderLine.EndPoint = location;
						this.DesignTimeLines.Add(borderLine);
					}
				}
			}
			#endregion
		}
		/// <summary>
		/// Rebuilds BorderLines from scratch on every pass. The first and last boundaries give the
		/// outer table edges, built from Bounds, when the matching Border style is set and
		/// CalculateOutsideBorder is true. Interior boundaries are only processed when CellSpacing
		/// is zero or less, merging neighbouring cell borders into shared segments. With positive
		/// spacing, every visible cell renders its own border instead.
		/// </summary>
		private void GenerateBorderLines()
		{
			this.BorderLines.Clear();
			PointF location = PointF.Empty;

			#region Border Lines
			#region Setup verticalLines
			int count = this.verticalLines.Count;
			int max = count - 1;
			BorderLine borderLine;
			ITableCell cell;
			VerticalLine currLine;
			int i, j, k;
			for (i = 0; i < count; i++)
			{
				currLine = this.verticalLines[i];
				if (0 == i)
				{
					if (BorderStyle.NotSet != this.attributes.Border.LeftStyle && this.CalculateOutsideBorder)
					{
						borderLine = new BorderLine();
						location.X = this.Bounds.X;
						location.Y = this.Bounds.Y;
						borderLine.StartPoint = location;
						location.Y = this.Bounds.Bottom;
						borderLine.EndPoint = location;
						borderLine.Thickness = this.layoutInfo.tableBorderLeft;
						borderLine.Color = this.attributes.Border.LeftColor;
						borderLine.Style = this.attributes.Border.PenStyle((int)BorderSide.Left);
						this.BorderLines.Add(borderLine);
					}
				}
				else if (max == i)
				{
					if (BorderStyle.NotSet != this.attributes.Border.RightStyle && this.CalculateOutsideBorder)
					{
						borderLine = new BorderLine();
						location.X = this.Bounds.Right;
						location.Y = this.Bounds.Y;
						borderLine.StartPoint = location;
						location.Y = this.Bounds.Bottom;
						borderLine.EndPoint = location;
						borderLine.Thickness = this.layoutInfo.tableBorderRight;
						borderLine.Color = this.attributes.Border.RightColor;
						borderLine.Style = this.attributes.Border.PenStyle((int)BorderSide.Right);
						this.BorderLines.Add(borderLine);
					}
				}
				else if (0 >= this.CellSpacing)
				{
					// lastBorderLineIndex records where this boundary's segments begin in
					// BorderLines, so the right-hand cells below are compared only with them. It
					// stays -1 if no left cell has a right border, and then the right-hand cells'
					// left borders are not added.
					int newIndex, lastBorderLineIndex = -1;
					borderLine = null;
					PointF tmpSPointLeft = PointF.Empty;
					tmpSPointLeft.Y = -1;
					tmpSPointLeft.X = currLine.Bounds.X;

					PointF tmpEPointLeft = PointF.Empty;
					tmpEPointLeft.Y = -1;
					tmpEPointLeft.X = currLine.Bounds.X;

					int count2 = currLine.LeftCells.Count;
					int count3 = currLine.RightCells.Count;
					int count4 = 0;
					int count5 = 0;

					count4 = 0;

					for (count4 = 0; count4 < count2; count4++)
					{
						cell = currLine.LeftCells[count4] as ITableCell;
						// The right borders of left-hand cells are merged: a cell starting where
						// the current segment ends (rounded to two decimals) extends it, any other
						// cell starts a new segment, and a cell without a border closes the
						// current one. Thickness is the border margin divided by dpiX, to convert
						// to table units.
						if (BorderStyle.NotSet != cell.Attributes.Border.RightStyle)
						{
							tmpSPointLeft.Y = cell.Bounds.Y;
							tmpEPointLeft.Y = cell.Bounds.Bottom;
							if (null == borderLine)
							{
								borderLine = new BorderLine();
								borderLine.Color = cell.Attributes.Border.RightColor;
								borderLine.Style = cell.Attributes.Border.PenStyle((int)BorderSide.Left);
								borderLine.Thickness = cell.Attributes.Border.Margins.Right / this.layoutInfo.dpiX;
								borderLine.StartPoint = tmpSPointLeft;
								borderLine.EndPoint = tmpEPointLeft;
							}
							else
							{
								if (Math.Round(cell.Bounds.Y, 2) == Math.Round(borderLine.EndPoint.Y, 2))
								{
									borderLine.EndPoint = tmpEPointLeft;
								}
								else
								{
									newIndex = this.BorderLines.Add(borderLine);
									if (-1 == lastBorderLineIndex)
									{
										lastBorderLineIndex = newIndex;
									}

									borderLine = new BorderLine();
									borderLine.Color = cell.Attributes.Border.RightColor;
									borderLine.Style = cell.Attributes.Border.PenStyle((int)BorderSide.Right);
									borderLine.Thickness = cell.Attributes.Border.Margins.Right / this.layoutInfo.dpiX;
									borderLine.StartPoint = tmpSPointLeft;
									borderLine.EndPoint = tmpEPointLeft;
								}
							}
						}
						else
						{
							if (null != borderLine)
							{
								newIndex = this.BorderLines.Add(borderLine);
								if (-1 == lastBorderLineIndex)
								{
									lastBorderLineIndex = newIndex;
								}
								borderLine = null;
							}
						}
					}
					if (null != borderLine)
					{
						newIndex = this.BorderLines.Add(borderLine);
						if (-1 == lastBorderLineIndex)
						{
							lastBorderLineIndex = newIndex;
						}
						borderLine = null;
					}

					int lastBorderLineCount = BorderLines.Count;

					count5 = 0;

					// Each right-hand cell with a left border is checked against the first segment
					// recorded for this boundary. A cell inside it adds nothing, a cell touching
					// either end extends it, and any other cell adds its own segment. Every path
					// through the while body ends in break, so only that first segment is
					// consulted.
					for (count5 = 0; count5 < count3; count5++)
					{
						cell = currLine.RightCells[count5] as ITableCell;
						if (BorderStyle.NotSet != cell.Attributes.Border.LeftStyle && lastBorderLineIndex != -1)
						{
							newIndex = lastBorderLineIndex;
							while (newIndex < lastBorderLineCount)
							{
								//grab border line
								borderLine = BorderLines[newIndex] as BorderLine;

								//keep moving to the right
								if (cell.Bounds.Y >= borderLine.StartPoint.Y)
								{
									if (cell.Bounds.Bottom <= borderLine.EndPoint.Y)
									{
										break;
									}
								}

								//line up ends do the extra calculations here
								#region Line up ends keep line contiguous
								if (cell.Bounds.Bottom == borderLine.StartPoint.Y)
								{
									tmpSPointLeft.Y = cell.Bounds.Y;
									borderLine.StartPoint = tmpSPointLeft;
									break;
								}
								else if (cell.Bounds.Y == borderLine.EndPoint.Y)
								{
									tmpEPointLeft.Y = cell.Bounds.Bottom;
									borderLine.EndPoint = tmpEPointLeft;
									break;
								}
								#endregion
								borderLine = new BorderLine();
								borderLine.Color = cell.Attributes.Border.LeftColor;
								borderLine.Style = cell.Attributes.Border.PenStyle((int)BorderSide.Left);
								borderLine.Thickness = cell.Attributes.Border.Margins.Left / this.layoutInfo.dpiX;
								tmpSPointLeft.Y = cell.Bounds.Y;
								borderLine.StartPoint = tmpSPointLeft;
								tmpEPointLeft.Y = cell.Bounds.Bottom;
								borderLine.EndPoint = tmpEPointLeft;
								this.BorderLines.Add(borderLine);
								break;
							}
						}
					}
				}
			}
			#endregion
			#region Setup horizontalLines
			// Horizontal boundaries mirror the vertical case: the bottom borders of upper cells
			// are merged first, then the top borders of lower cells are checked against the first
			// merged segment.
			count = this.horizontalLines.Count;
			max = count - 1;
			HorizontalLine currHorzLine;
			for (i = 0; i < count; i++)
			{
				currHorzLine = this.horizontalLines[i];
				if (0 == i)
				{
					if (BorderStyle.NotSet != this.attributes.Border.TopStyle && this.CalculateOutsideBorder)
					{
						borderLine = new BorderLine();
						location.X = this.Bounds.X;
						location.Y = this.Bounds.Y;
						borderLine.StartPoint = location;
						location.X = this.Bounds.Right;
						borderLine.EndPoint = location;
						borderLine.Thickness = this.layoutInfo.tableBorderTop;
						borderLine.Style = this.attributes.Border.PenStyle((int)BorderSide.Top);
						borderLine.Color = this.attributes.Border.TopColor;
						this.BorderLines.Add(borderLine);
					}
				}
				else if (max == i)
				{
					if (BorderStyle.NotSet != this.attributes.Border.BottomStyle && this.CalculateOutsideBorder)
					{
						borderLine = new BorderLine();
						location.X = this.Bounds.X;
						location.Y = this.Bounds.Bottom;
						borderLine.StartPoint = location;
						location.X = this.Bounds.Right;
						borderLine.EndPoint = location;
						borderLine.Thickness = this.layoutInfo.tableBorderBottom;
						borderLine.Style = this.attributes.Border.PenStyle((int)BorderSide.Left);
						borderLine.Color = this.attributes.Border.BottomColor;
						this.BorderLines.Add(borderLine);
					}
				}
				else if (0 >= this.CellSpacing)
				{
					int newIndex, lastBorderLineIndex = -1;
					borderLine = null;

					PointF tmpSPointBottom = PointF.Empty;
					tmpSPointBottom.Y = currHorzLine.Bounds.Y;
					tmpSPointBottom.X = -1;

					PointF tmpEPointBottom = PointF.Empty;
					tmpEPointBottom.Y = currHorzLine.Bounds.Y;
					tmpEPointBottom.X = -1;

					int count2 = 0;
					int count3 = currHorzLine.UpperCells.Count;
					int count4 = 0;
					int count5 = currHorzLine.LowerCells.Count;

					count2 = 0;

					for (count2 = 0; count2 < count3; count2++)
					{
						cell = currHorzLine.UpperCells[count2] as ITableCell;
						if (BorderStyle.NotSet != cell.Attributes.Border.BottomStyle)
						{
							tmpSPointBottom.X = cell.Bounds.X;
							tmpEPointBottom.X = cell.Bounds.Right;
							if (null == borderLine)
							{
								borderLine = new BorderLine();
								borderLine.Color = cell.Attributes.Border.BottomColor;
								borderLine.Style = cell.Attributes.Border.PenStyle((int)BorderSide.Bottom);
								borderLine.Thickness = cell.Attributes.Border.Margins.Bottom / this.layoutInfo.dpiY;
								borderLine.StartPoint = tmpSPointBottom;
								borderLine.EndPoint = tmpEPointBottom;
							}
							else
							{
								if (Math.Round(cell.Bounds.X, 2) == Math.Round(borderLine.EndPoint.X, 2))
								{
									borderLine.EndPoint = tmpEPointBottom;
								}
								else
								{
									newIndex = this.BorderLines.Add(borderLine);
									if (-1 == lastBorderLineIndex)
									{
										lastBorderLineIndex = newIndex;
									}

									borderLine = new BorderLine();
									borderLine.Color = cell.Attributes.Border.BottomColor;
									borderLine.Style = cell.Attributes.Border.PenStyle((int)BorderSide.Bottom);
									borderLine.Thickness = cell.Attributes.Border.Margins.Bottom / this.layoutInfo.dpiY;
									borderLine.StartPoint = tmpSPointBottom;
									borderLine.EndPoint = tmpEPointBottom;
								}
							}
						}
						else
						{
							if (null != borderLine)
							{
								newIndex = this.BorderLines.Add(borderLine);
								if (-1 == lastBorderLineIndex)
								{
									lastBorderLineIndex = newIndex;
								}
								borderLine = null;
							}
						}
					}
					if (null != borderLine)
					{
						newIndex = this.BorderLines.Add(borderLine);
						if (-1 == lastBorderLineIndex)
						{
							lastBorderLineIndex = newIndex;
						}
						borderLine = null;
					}

					int lastBorderLineCount = BorderLines.Count;

					count4 = 0;

					for (count4 = 0; count4 < count5; count4++)
					{
						cell = currHorzLine.LowerCells[count4] as ITableCell;
						if (BorderStyle.NotSet != cell.Attributes.Border.TopStyle && lastBorderLineIndex != -1)
						{
							newIndex = lastBorderLineIndex;
							while (newIndex < lastBorderLineCount)
							{
								//grab border line
								borderLine = BorderLines[newIndex] as BorderLine;

								//keep moving to the right
								if (cell.Bounds.X >= borderLine.StartPoint.X)
								{
									if (cell.Bounds.Right <= borderLine.EndPoint.X)
									{
										break;
									}
								}

								//line up ends do the extra calculations here
								#region Line up ends keep line contiguous
								if (cell.Bounds.Right == borderLine.StartPoint.X)
								{
									tmpSPointBottom.X = cell.Bounds.X;
									borderLine.StartPoint = tmpSPointBottom;
									break;
								}
								else if (cell.Bounds.X == borderLine.EndPoint.X)
								{
									tmpEPointBottom.X = cell.Bounds.Right;
									borderLine.EndPoint = tmpEPointBottom;
									break;
								}
								#endregion
								borderLine = new BorderLine();
								borderLine.Color = cell.Attributes.Border.TopColor;
								borderLine.Style = cell.Attributes.Border.PenStyle((int)BorderSide.Top);
								borderLine.Thickness = cell.Attributes.Border.Margins.Top / this.layoutInfo.dpiX;
								tmpSPointBottom.X = cell.Bounds.X;
								borderLine.StartPoint = tmpSPointBottom;
								tmpEPointBottom.X = cell.Bounds.Right;
								borderLine.EndPoint = tmpEPointBottom;
								this.BorderLines.Add(borderLine);
								break;
							}
						}
					}
				}
			}
			#endregion
			#region Setup Insider Lines
			// With positive spacing, cells do not share edges, so each visible cell's
			// Border.Render appends its own four sides to BorderLines, scaled by the pass's DPI
			// and page scale.
			if (0 < this.CellSpacing)
			{
				foreach (Row row in this.rows)
				{
					if (row.Visible)
					{
						foreach (IInternalTableCell internalCell in row.Cells)
						{
							cell = internalCell as ITableCell;
							if (cell.Visible && null != cell.Attributes.Border)
							{
								cell.Attributes.Border.Render(this.BorderLines, cell.Bounds, this.layoutInfo.dpiX, this.layoutInfo.dpiY, this.layoutInfo.pageScale);
							}
						}
					}
				}
			}
			#endregion
			#endregion
		}
		#endregion

		#region OnLayout
		#region InitializeTableLayout
		/// <summary>
		/// Sizes the grid for this pass. It returns false, stopping layout and leaving the previous
		/// results in place, when no visible row has columns or no row is visible. Existing layout
		/// and line collections are reused: they are trimmed and reset when big enough and rebuilt
		/// when too small. The end state is numberOfColumns layout columns, numberOfLayoutRows
		/// layout rows, and one more line than each on its axis.
		/// </summary>
		private bool InitializeTableLayout()
		{
			#region Find Numer of Columns and Number of Rows and 
			this.layoutInfo.numberOfColumns = this.CalculateNumberOfColumns();
			if (this.layoutInfo.numberOfColumns < 1)
			{
				return false;
			}

			Row row;
			int rowCount = this.Rows.Count;
			// visibleRows is the list every later step indexes by layout row. Visible rows also
			// have LastRowToRender cleared here.
			this.layoutInfo.visibleRows = new ArrayList(rowCount);
			for (int i = 0; i < rowCount; i++)
			{
				row = this.rows[i];
				if (row.Visible)
				{
					row.LastRowToRender = false;
					this.layoutInfo.visibleRows.Add(row);
				}
			}
			this.layoutInfo.numberOfRows = this.layoutInfo.visibleRows.Count;
			if (this.layoutInfo.numberOfRows < 1)
			{
				return false;
			}

			///If our column collection is not null means that this table has had
			//	this method called on it maybe it is no longer in the same state as before
			if (null == this.layoutColumns || this.layoutInfo.numberOfColumns > this.layoutColumns.Count)
			{
				// Rebuilt when it has never been created or is too small. Otherwise the extra
				// entries are removed and the rest are reset.
				this.layoutColumns = new LayoutColumnCollection(this.layoutInfo.numberOfColumns);
				for (int i = 0; i < this.layoutInfo.numberOfColumns; i++)
				{
					this.layoutColumns.Add(new LayoutColumn());
				}
			}
			else
			{
				this.layoutColumns.RemoveRange(this.layoutInfo.numberOfColumns, this.layoutColumns.Count - this.layoutInfo.numberOfColumns);
				for (int i = 0; i < this.layoutInfo.numberOfColumns; i++)
				{
					this.layoutColumns[i].Reset();
				}
			}

			this.layoutInfo.numberOfLayoutRows = this.CalculateNumberOfRows(this.layoutInfo.visibleRows);
			if (null == this.layoutRows || this.layoutInfo.numberOfLayoutRows > this.layoutRows.Count)
			{
				this.layoutRows = new LayoutRowCollection(this.layoutInfo.numberOfLayoutRows);
				for (int i = 0; i < this.layoutInfo.numberOfLayoutRows; i++)
				{
					this.layoutRows.Add(new LayoutRow());
				}
			}
			else
			{
				this.layoutRows.RemoveRange(this.layoutInfo.numberOfLayoutRows, this.layoutRows.Count - this.layoutInfo.numberOfLayoutRows);
				for (int i = 0; i < this.layoutInfo.numberOfLayoutRows; i++)
				{
					this.layoutRows[i].Reset();
				}
			}

			if (null == this.verticalLines || this.layoutInfo.numberOfColumns + 1 > this.verticalLines.Count)
			{
				this.verticalLines = new VerticalLineCollection(this.layoutInfo.numberOfColumns + 1);
				for (int i = 0; i < this.layoutInfo.numberOfColumns + 1; i++)
				{
					this.verticalLines.Add(new VerticalLine());
				}
			}
			else
			{
				if (this.verticalLines.Count > this.layoutInfo.numberOfColumns + 1)
				{
					this.verticalLines.RemoveRange(this.layoutInfo.numberOfColumns + 1, this.verticalLines.Count - (this.layoutInfo.numberOfColumns + 1));
				}
				for (int i = 0; i < this.layoutInfo.numberOfColumns + 1; i++)
				{
					this.verticalLines[i].Reset();
				}
			}

			if (null == this.horizontalLines || this.layoutInfo.numberOfLayoutRows + 1 > this.horizontalLines.Count)
			{
				this.horizontalLines = new HorizontalLineCollection(this.layoutInfo.numberOfLayoutRows + 1);
				for (int i = 0; i < this.layoutInfo.numberOfLayoutRows + 1; i++)
				{
					this.horizontalLines.Add(new HorizontalLine());
				}
			}
			else
			{
				if (this.horizontalLines.Count > this.layoutInfo.numberOfLayoutRows + 1)
				{
					this.horizontalLines.RemoveRange(this.layoutInfo.numberOfLayoutRows + 1, this.horizontalLines.Count - (this.layoutInfo.numberOfLayoutRows + 1));
				}
				for (int i = 0; i < this.layoutInfo.numberOfLayoutRows + 1; i++)
				{
					this.horizontalLines[i].Reset();
				}
			}
			#endregion
			return true;
		}
		#endregion
		/// <summary>
		/// Places each cell row by row: a cell's X is the running startX plus left spacing, and its
		/// Y is the running startY. Only cells whose Bounds is still empty are placed, so a cell
		/// spanning several rows keeps its first-row position, yet its width still advances startX
		/// in each row, which keeps later cells past it. startY begins at cellSpacingBottom, plus
		/// tableBorderLeft when CalculateOutsideBorder is set. The table size is set from the
		/// furthest X and final Y.
		/// </summary>
		private void LayoutCells()
		{
			LayoutRow newLayoutRow;
			RectangleF cellBounds = RectangleF.Empty;
			float maxX = 0, maxY = 0, startX = 0, startY = 0, maxContentWidthLocT = 0;

			startY = this.layoutInfo.cellSpacingBottom;
			if (this.CalculateOutsideBorder)
			{
				startY += this.layoutInfo.tableBorderLeft;
			}

			#region Set the cells position in the table
			if (this.BeforeCellSetBounds != null)
			{
				this.BeforeCellSetBounds(this, EventArgs.Empty);
			}
			for (int i = 0; i < this.layoutInfo.numberOfLayoutRows; i++)
			{
				startX = this.layoutInfo.cellSpacingRight;
				if (this.CalculateOutsideBorder)
				{
					startX += this.layoutInfo.tableBorderLeft;
				}
				startY += this.layoutInfo.cellSpacingTop;
				newLayoutRow = this.layoutRows[i];

				IInternalTableCell cell;
				for (int j = 0; j < newLayoutRow.Count; j++)
				{
					cell = newLayoutRow[j] as IInternalTableCell;
					if (((ITableCell)cell).Visible)
					{
						startX += this.layoutInfo.cellSpacingLeft;

						if (cell.Bounds.IsEmpty)
						{
							cellBounds = RectangleF.Empty;
							cellBounds.X = startX;
							cellBounds.Y = startY;
							cellBounds.Width = cell.ActualWidth;
							cellBounds.Height = cell.ActualHeight;
							cell.Bounds = cellBounds;

							if (cellBounds.Right > maxContentWidthLocT)
							{
								maxContentWidthLocT = cellBounds.Right;
							}
						}
						// For example, with 0.1 spacing on each side and no border, cells 1 and 2
						// wide sit at X 0.2 and 1.4. startX ends at 3.5, so the table width is
						// 3.6.
						startX += cell.Bounds.Width + this.layoutInfo.cellSpacingRight;

						if (startX > maxX)
						{
							maxX = startX;
						}
					}
				}
				startY += this.layoutRows[i].ActualHeight + this.layoutInfo.cellSpacingBottom;
			}
			#endregion
			if (this.CalculateOutsideBorder)
			{
				maxX += this.layoutInfo.tableBorderRight;
				startY += this.layoutInfo.tableBorderBottom;
			}
			this.size = SizeF.Empty;
			this.size.Width = maxX + this.layoutInfo.cellSpacingLeft;
			this.size.Height = startY + this.layoutInfo.cellSpacingTop;
		}

		/// <summary>
		/// Stores a thin vertical strip for each layout row, with width columnDefaultThickness and
		/// height equal to the row's final height. Spacing is added above rows where cells begin
		/// and below rows where they end. It iterates numberOfRows, the visible source row count,
		/// and must run after the row heights are final.
		/// </summary>
		private void CalculateRowBounds()
		{
			RectangleF rect = RectangleF.Empty;
			rect.Width = columnDefaultThickness;

			if (this.CalculateOutsideBorder)
			{
				rect.Y += this.layoutInfo.tableBorderTop;
			}

			rect.Y += this.layoutInfo.cellSpacingBottom;
			LayoutRow layoutRow;
			for (int i = 0; i < this.layoutInfo.numberOfRows; i++)
			{
				layoutRow = this.layoutRows[i];

				if (layoutRow.AreThereCellsThatBeginInThisRow)
				{
					rect.Y += this.layoutInfo.cellSpacingTop;
				}
				rect.Height = layoutRow.ActualHeight;
				layoutRow.InternalBounds = rect;
				rect.Y += layoutRow.ActualHeight;
				if (layoutRow.AreThereCellsThatEndInThisRow)
				{
					rect.Y += this.layoutInfo.cellSpacingBottom;
				}
			}
		}
		#region OnAutoLayout
		/// <summary>
		/// Content-driven layout. Cells are measured for minimum and maximum widths, spanning cells
		/// push up the columns they cover, the table or container width is shared out, cell widths
		/// and row heights follow, and then bounds and line lists are generated. The whole pass is
		/// in a try whose catch discards the exception, so a failure ends the pass silently with
		/// whatever the earlier steps had already set.
		/// </summary>
		protected void OnAutoLayout()
		{
			try
			{
				this.layoutInfo.Initialize();
				if (false == this.InitializeTableLayout())
				{
					return;
				}

				#region Layout Rows and Columns
				#region Initialize
				#endregion
				Control control = null;
				bool createGraphics = false;
				if (null == this.Graphics)
				{
					control = new Control("Temp");
					if (null == control)
					{
						throw (new ApplicationException("Failed to create a control object."));
					}
					createGraphics = true;
					this.Graphics = control.CreateGraphics();
					if (null == this.Graphics)
					{
						throw (new ApplicationException("Failed to create a graphics object."));
					}
				}

				// Must come before cell assignment: border thickness there, and every later width
				// and spacing, depend on the DPI, borders and spacing computed here.
				this.layoutInfo.CalculateCommonTableValues(this.Graphics, this);

				#region Assign Cells to Columns and Rows
				this.AssignCellsToColumnsAndRows();
				#endregion

				#region More Initialization
				#endregion
				#region Width Calculation
				#region Cell Level Calculations
				//For all cell's that don't span columns.
				if (null != this.BeforeCellCalculateWidth)
				{
					this.BeforeCellCalculateWidth(this, EventArgs.Empty);
				}
				Row row;
				LayoutRow newLayoutRow;
				ITableCell cell;
				int numberOfCells, i, j, globalcolumnwidthloc;
				float tmpWidthHolder = 0, tmpMinWidth = 0, tmpMaxWidth = 0, tmpCellSpacingHolder = 0;
				float tmpMinWidthLL = 0, tmpMaxWidthLL = 0;
				// Per cell, the minimum and maximum widths are content width plus padding plus
				// border thickness, with borderWidthThickness added once with the content and once
				// more after padding. For example, content minimum 1.0, border 0.02 and table
				// padding 0.1 give 1.0 + 0.02 + 0.1 + 0.02 = 1.14. An explicit cell width raises
				// both values to at least that width.
				for (i = 0; i < this.layoutInfo.numberOfRows; ++i)
				{
					row = (Row)this.layoutInfo.visibleRows[i];

					if (row.Visible)
					{
						foreach (IInternalTableCell internalCell in row.Cells)
						{
							if (((ITableCell)internalCell).Visible)
							{
								tmpMinWidth = internalCell.CalculateMinWidth(this.Graphics, false) + ((ITableCell)internalCell).Attributes.borderWidthThickness;
								tmpMaxWidth = internalCell.CalculateMaxWidth(this.Graphics, false) + ((ITableCell)internalCell).Attributes.borderWidthThickness;
								if (!((ITableCell)internalCell).Attributes.Padding.SameAsWholeTable)
								{
									((ITableCell)internalCell).Attributes.Padding.CalculateValues(this.Graphics, this.ContainersWidth);
									tmpCellSpacingHolder = ((ITableCell)internalCell).Attributes.Padding.CalculatedLeft + ((ITableCell)internalCell).Attributes.Padding.CalculatedRight;
									tmpMinWidth += tmpCellSpacingHolder;
									tmpMaxWidth += tmpCellSpacingHolder;
								}
								else
								{
									tmpMinWidth += this.layoutInfo.cellPaddingWidth;
									tmpMaxWidth += this.layoutInfo.cellPaddingWidth;
								}
								tmpMinWidth += ((ITableCell)internalCell).Attributes.borderWidthThickness;
								tmpMaxWidth += ((ITableCell)internalCell).Attributes.borderWidthThickness;
								if (UnitType.Auto != ((ITableCell)internalCell).Attributes.Width.Type)
								{
									tmpWidthHolder = ((ITableCell)internalCell).Attributes.Width.CalculateValue(this.Graphics, this.ContainersWidth);
									tmpMinWidthLL = Math.Max(tmpMinWidth, tmpWidthHolder);
									tmpMaxWidthLL = Math.Max(tmpMaxWidth, tmpWidthHolder);
								}
								else
								{
									tmpMinWidthLL = tmpMinWidth;
									tmpMaxWidthLL = tmpMaxWidth;
								}

								internalCell.MinWidth = tmpMinWidthLL;
								internalCell.MaxWidth = tmpMaxWidthLL;
							}
						}
					}
				}
				#endregion
				#region Global level calculations.
				#region For Each Column cache the smallest pref. and max. width
				LayoutColumn layoutColumn;
				Column column;
				numberOfCells = this.layoutColumns.Count;
				globalcolumnwidthloc = this.Columns.Count;
				float columnMinWidth = 0;
				float columnMaxWidth = 0;

				for (i = 0; i < numberOfCells; i++)
				{
					layoutColumn = this.layoutColumns[i];
					if (i < globalcolumnwidthloc)
					{
						column = this.columns[i];
					}
					else
					{
						column = null;
					}

					// A column's minimum starts at its explicit Column width, if any, and is
					// raised by its single-column cells. Its maximum comes only from those cells.
					// Spanning cells are handled next.
					columnMinWidth = 0;
					columnMaxWidth = 0;
					if ((null != column) && (UnitType.Auto != ((Column)column).Attributes.Width.Type))
					{
						columnMinWidth = ((Column)column).Attributes.Width.CalculateValue(this.Graphics, this.ContainersWidth);
					}
					//Calculate the minimum preferred width of a single cell in a column that doesn't span a column.
					foreach (IInternalTableCell internalCell in layoutColumn)
					{
						cell = (ITableCell)internalCell;
						if (cell.Visible)
						{
							if (cell.Attributes.ColSpan <= 1)
							{
								columnMinWidth = Math.Max(internalCell.MinWidth, columnMinWidth);
								columnMaxWidth = Math.Max(internalCell.MaxWidth, columnMaxWidth);
							}
						}
					}

					layoutColumn.MinWidth = columnMinWidth;
					layoutColumn.MaxWidth = columnMaxWidth;
				}


				#endregion
				#region Evaluate any spanning cells
				//for all cells that span columns
				//ActualWidth now contains any width set explicitly on the cell.
				float divideCellWidth = 0;
				// A spanning cell whose minimum or maximum exceeds the sum over its columns
				// spreads the shortfall evenly across them. For example, a 2-column cell with
				// minimum 3 over columns with minimum 1 each adds 0.5 to each, giving 1.5 and 1.5.
				float tmpWidthCalcHolderLL = 0;
				float tmpWidthCalcHolderLLMax = 0;
				int columnStart, columnEnd;

				#region For Cell
				for (i = 0; i < this.layoutInfo.numberOfLayoutRows; i++)
				{
					j = 0;
					newLayoutRow = this.layoutRows[i];
					foreach (IInternalTableCell internalCell in newLayoutRow)
					{
						cell = (ITableCell)internalCell;
						if (cell.Visible)
						{
							if (cell.Attributes.ColSpan >= 2)
							{
								columnStart = internalCell.StartingColumn;
								columnEnd = columnStart + cell.Attributes.ColSpan;
								tmpMinWidthLL = 0;
								tmpMaxWidthLL = 0;

								for (globalcolumnwidthloc = columnStart; globalcolumnwidthloc < columnEnd; globalcolumnwidthloc++)
								{
									layoutColumn = this.layoutColumns[globalcolumnwidthloc];
									tmpMinWidthLL += layoutColumn.MinWidth;
									tmpMaxWidthLL += layoutColumn.MaxWidth;
								}
								if (internalCell.MinWidth > tmpMinWidthLL)
								{
									tmpWidthCalcHolderLL = (internalCell.MinWidth - tmpMinWidthLL) / cell.Attributes.ColSpan;
									for (globalcolumnwidthloc = columnStart; globalcolumnwidthloc < columnEnd; globalcolumnwidthloc++)
									{
										layoutColumn = this.layoutColumns[globalcolumnwidthloc];
										layoutColumn.MinWidth += tmpWidthCalcHolderLL;
									}
								}
								if (internalCell.MaxWidth > tmpMaxWidthLL)
								{
									tmpWidthCalcHolderLLMax = (internalCell.MaxWidth - tmpMaxWidthLL) / cell.Attributes.ColSpan;
									for (globalcolumnwidthloc = columnStart; globalcolumnwidthloc < columnEnd; globalcolumnwidthloc++)
									{
										layoutColumn = this.layoutColumns[globalcolumnwidthloc];
										layoutColumn.MaxWidth += tmpWidthCalcHolderLLMax;
									}
								}
							}
						}
					}
				}
				#endregion
				#endregion
				#endregion
				#region Global Width Calculation
				tmpWidthCalcHolderLL = 0;
				tmpWidthCalcHolderLLMax = 0;
				// tmpCellSpacingHolder totals the horizontal overhead: right spacing and border
				// once, left spacing and border for each column where cells begin, right spacing
				// and border for each column where cells end, and finally cellSpacingWidth.
				tmpCellSpacingHolder = this.layoutInfo.cellSpacingRight + this.layoutInfo.tableBorderRight;

				//Add up the preferred widths and store in the tmpWidths
				for (globalcolumnwidthloc = 0; globalcolumnwidthloc < this.layoutInfo.numberOfColumns; globalcolumnwidthloc++)
				{
					layoutColumn = this.layoutColumns[globalcolumnwidthloc];
					if (layoutColumn.AreThereCellsThatBeginInThisColumn)
					{
						tmpCellSpacingHolder += this.layoutInfo.cellSpacingLeft + this.layoutInfo.tableBorderLeft;
					}

					if (layoutColumn.AreThereCellsThatEndInThisColumn)
					{
						tmpCellSpacingHolder += this.layoutInfo.cellSpacingRight + this.layoutInfo.tableBorderRight;
					}
					tmpWidthCalcHolderLL += layoutColumn.MinWidth;
					tmpWidthCalcHolderLLMax += layoutColumn.MaxWidth;
				}
				tmpCellSpacingHolder += this.layoutInfo.cellSpacingWidth;
				// For a set table width, extra width over the minimums is shared equally,
				// otherwise columns get their minimum. For example, width 6, minimums 1 and 2 and
				// overhead 1 give (6 - 4) / 2 = 1 extra each, for widths 2 and 3. For an Auto
				// table, columns get their maximum if everything fits in the container, and
				// otherwise the container width is shared over the minimums in the same way.
				if (UnitType.Auto != this.attributes.Width.Type)
				{
					if (this.layoutInfo.tableWidth > (tmpWidthCalcHolderLL + tmpCellSpacingHolder))
					{
						tmpWidthCalcHolderLL = (this.layoutInfo.tableWidth - (tmpWidthCalcHolderLL + tmpCellSpacingHolder)) / this.layoutInfo.numberOfColumns;
						for (globalcolumnwidthloc = 0; globalcolumnwidthloc < this.layoutInfo.numberOfColumns; globalcolumnwidthloc++)
						{
							layoutColumn = this.layoutColumns[globalcolumnwidthloc];
							layoutColumn.ActualWidth = layoutColumn.MinWidth + tmpWidthCalcHolderLL;
						}
					}
					else
					{
						for (globalcolumnwidthloc = 0; globalcolumnwidthloc < this.layoutInfo.numberOfColumns; globalcolumnwidthloc++)
						{
							layoutColumn = this.layoutColumns[globalcolumnwidthloc];
							layoutColumn.ActualWidth = layoutColumn.MinWidth;
						}
					}
				}
				//There is more room than any cell wants because we know that the table was set to auto.
				else if ((tmpWidthCalcHolderLLMax + tmpCellSpacingHolder) < this.ContainersWidth)
				{
					for (globalcolumnwidthloc = 0; globalcolumnwidthloc < this.layoutInfo.numberOfColumns; globalcolumnwidthloc++)
					{
						layoutColumn = this.layoutColumns[globalcolumnwidthloc];
						layoutColumn.ActualWidth = layoutColumn.MaxWidth;
					}
				}
				else
				{
					if (this.ContainersWidth > (tmpWidthCalcHolderLL + tmpCellSpacingHolder))
					{
						tmpWidthCalcHolderLL = (this.ContainersWidth - (tmpWidthCalcHolderLL + tmpCellSpacingHolder)) / this.layoutInfo.numberOfColumns;
						for (globalcolumnwidthloc = 0; globalcolumnwidthloc < this.layoutInfo.numberOfColumns; globalcolumnwidthloc++)
						{
							layoutColumn = this.layoutColumns[globalcolumnwidthloc];
							layoutColumn.ActualWidth = layoutColumn.MinWidth + tmpWidthCalcHolderLL;
						}
					}
					else
					{
						for (globalcolumnwidthloc = 0; globalcolumnwidthloc < this.layoutInfo.numberOfColumns; globalcolumnwidthloc++)
						{
							layoutColumn = this.layoutColumns[globalcolumnwidthloc];
							layoutColumn.ActualWidth = layoutColumn.MinWidth;
						}
					}
				}
				#endregion
				#endregion
				#region Height Calculation
				#region Setup Column Bounds
				// Column strips are placed left to right with height columnDefaultThickness.
				// cellSpacingWidth is inserted before each column where cells begin.
				RectangleF layoutColumnBounds = RectangleF.Empty;
				layoutColumnBounds.Height = columnDefaultThickness;

				if (this.CalculateOutsideBorder)
				{
					layoutColumnBounds.X += this.layoutInfo.tableBorderLeft;
				}
				for (globalcolumnwidthloc = 0; globalcolumnwidthloc < this.layoutInfo.numberOfColumns; globalcolumnwidthloc++)
				{
					layoutColumn = this.layoutColumns[globalcolumnwidthloc];
					layoutColumnBounds.Width = layoutColumn.ActualWidth;

					if (layoutColumn.AreThereCellsThatBeginInThisColumn)
					{
						layoutColumnBounds.X += this.layoutInfo.cellSpacingWidth;
					}
					layoutColumn.InternalBounds = layoutColumnBounds;
					layoutColumnBounds.X += layoutColumn.ActualWidth;
				}
				#endregion
				#region Set Cell Widths and Calc Cell Heights
				//Add Up the Actual Widths that were set on each cell
				for (i = 0; i < this.layoutInfo.numberOfRows; i++)
				{
					// Only cells with ActualWidth still at zero are handled, so a cell listed in
					// several layout rows gets its width once. The width is the sum of its columns
					// plus cellSpacingWidth after each inner column where cells end. Every cell
					// starts in a visible source row, so looping over numberOfRows reaches all of
					// them.
					j = 0;
					newLayoutRow = this.layoutRows[i];
					foreach (IInternalTableCell internalCell in newLayoutRow)
					{
						if (0 == internalCell.ActualWidth)
						{
							cell = (ITableCell)internalCell;
							if (cell.Visible)
							{
								float width = 0;
								int k = internalCell.StartingColumn + cell.Attributes.ColSpan;
								for (globalcolumnwidthloc = internalCell.StartingColumn; globalcolumnwidthloc < k; globalcolumnwidthloc++)
								{
									layoutColumn = this.layoutColumns[globalcolumnwidthloc];
									width += layoutColumn.ActualWidth;
									if (globalcolumnwidthloc != k - 1 && layoutColumn.AreThereCellsThatEndInThisColumn)
									{
										width += this.layoutInfo.cellSpacingWidth;
									}
								}

								internalCell.ActualWidth = width;
							}
						}
					}
				}
				#endregion
				#endregion
				#region Height Calculation
				//Loop through
				float availableHeight = this.CalculateRowAndTableHeight(this.Graphics);

				#region Adjustments if there is height set or available
				// availableHeight holds only the spacing total from CalculateRowAndTableHeight,
				// and row heights are already stored. With Auto height the table height becomes
				// the content height alone. With a set height, rows grow only when that height
				// exceeds content plus spacing.
				if (UnitType.Auto == this.Attributes.Height.Type)
				{
					this.layoutInfo.tableHeight = this.layoutInfo.minContentHeightTable;
				}
				else
				{
					float tmpHeightHolder = this.Attributes.Height.CalculateValueY(this.Graphics, this.ContainersHeight);
					if (tmpHeightHolder > this.layoutInfo.minContentHeightTable + availableHeight)
					{
						// Height beyond the content and spacing is shared evenly across rows. For
						// example, set height 12, content 6 and spacing 1 over 5 rows adds 1 to each row.
						tmpCellSpacingHolder = (tmpHeightHolder - this.layoutInfo.minContentHeightTable - availableHeight) / this.layoutInfo.numberOfRows;
						for (i = 0; i < this.layoutInfo.numberOfRows; i++)
						{
							newLayoutRow = this.layoutRows[i];
							newLayoutRow.ActualHeight += tmpCellSpacingHolder;
						}
					}
				}
				#endregion
				#endregion

				#region Setup Row Bounds
				// Row strips are placed only now, after any extra height from a set table height
				// has been added to the rows.
				this.CalculateRowBounds();
				#endregion
				#region Calculate Cell Heights
				// A cell's height is the sum of the rows it spans plus cellSpacingHeight after
				// each inner row where cells end. A RowSpan of -1 counts as one row, and the zero
				// check stops cells listed in several rows from being summed again.
				for (i = 0; i < this.layoutInfo.numberOfRows; i++)
				{
					j = 0;
					newLayoutRow = this.layoutRows[i];
					foreach (IInternalTableCell internalCell in newLayoutRow)
					{
						if (((ITableCell)internalCell).Visible && 0 == internalCell.ActualHeight)
						{
							tmpWidthCalcHolderLL = 0;
							j = internalCell.StartingRow;
							int end = ((ITableCell)internalCell).Attributes.RowSpan == -1 ? j + 1 : j + ((ITableCell)internalCell).Attributes.RowSpan;

							for (; j < end; j++)
							{
								tmpWidthCalcHolderLL += this.layoutRows[j].ActualHeight;
								if (((ITableCell)internalCell).Attributes.RowSpan > 1 && j != end - 1 && this.layoutRows[j].AreThereCellsThatEndInThisRow)
								{
									tmpWidthCalcHolderLL += this.layoutInfo.cellSpacingHeight;
								}
							}
							internalCell.ActualHeight = tmpWidthCalcHolderLL;
						}
					}
				}
				// The temporary Graphics is released here, because the remaining steps use only
				// stored sizes and DPI values.
				if (createGraphics)
				{
					if (null != this.Graphics)
					{
						this.Graphics.Dispose();
						this.Graphics = null;
					}
					control.Dispose();
					control = null;
				}
				#endregion
				#endregion
				#region Finish Layout Components
				#region Set Cell Bounds so that other can calculations can be made
				// Cell bounds are set before any line generation, because hit-test, design-time
				// and border lines are all derived from them.
				this.LayoutCells();
				#endregion

				#region Generate All HitTest Lines
				// Hit-test strips are built in design mode, or at run time when cells have no
				// spacing between them.
				if (!this.RunTime || 0f >= this.CellSpacing)
				{
					this.GenerateHitTestLines();
				}

				#region Generate All DesignTime Lines
				//In Design Time. Generate these lines for hittesting for the adorners
				if (false == this.RunTime)
				{
					this.GenerateDesignTimeLines();
				}
				#endregion
				#endregion

				#region Generate Border Lines for the Table
				// Border lines are rebuilt on every pass whatever the mode, because Render draws
				// them.
				this.GenerateBorderLines();
				#endregion
				#endregion
			}
			catch (Exception)
			{
			}
		}
		#endregion
		#region OnFixedLayout
		/// <summary>
		/// Width-driven layout that does not measure content. Column widths come from explicit
		/// column widths, or from explicit widths on the first visible row's cells, and the
		/// remaining table width is shared among the other columns. Heights are still measured per
		/// cell, and the steps after widths match the auto pass. As there, any exception is caught
		/// and discarded.
		/// </summary>
		protected void OnFixedLayout()
		{
			try
			{
				this.layoutInfo.Initialize();
				if (false == this.InitializeTableLayout())
				{
					return;
				}

				#region Layout Rows and Columns
				#region Initialize
				#endregion
				Control control = null;
				bool createGraphics = false;
				if (null == this.Graphics)
				{
					control = new Control("Temp");
					if (null == control)
					{
						throw (new ApplicationException("Failed to create a control object."));
					}
					createGraphics = true;
					this.Graphics = control.CreateGraphics();
					if (null == this.Graphics)
					{
						throw (new ApplicationException("Failed to create a graphics object."));
					}
				}

				this.layoutInfo.CalculateCommonTableValues(this.Graphics, this);

				#region Assign Cells to Columns and Rows
				this.AssignCellsToColumnsAndRows();
				#endregion

				#region Column Width Evaluation
				#region Fill in Columns if they are specified explicitly specified on the table
				LayoutColumn layoutColumn;
				ITableCell cell;
				Column column;
				Row tmpRow;
				int columnwidthlocCount = 0;
				int globalcolumnwidthlocCount = this.Columns.Count;
				int globalcolumnwidthloc = 0;
				float totalAvailableColumnWidth = 0;
				// A set Column width fixes both the minimum and the maximum. Otherwise the first
				// visible row's cell covering this column can supply its explicit width split by
				// its span: a cell 2 wide spanning 2 columns gives each column 1.
				// columnwidthlocCount counts the columns that got a width, and
				// totalAvailableColumnWidth adds up those widths.
				for (globalcolumnwidthloc = 0; globalcolumnwidthloc < this.layoutInfo.numberOfColumns; globalcolumnwidthloc++)
				{
					layoutColumn = this.layoutColumns[globalcolumnwidthloc];
					if (globalcolumnwidthloc < globalcolumnwidthlocCount)
					{
						column = this.columns[globalcolumnwidthloc];
						layoutColumn.InternalColumnInfo = column;
					}
					else
					{
						column = null;
					}

					if ((null != column) && (column.Attributes.Width.Type != UnitType.Auto))
					{
						layoutColumn.MaxWidth = layoutColumn.MinWidth = column.Attributes.Width.CalculateValue(this.Graphics, this.ContainersWidth);
						columnwidthlocCount++;
						totalAvailableColumnWidth += layoutColumn.MaxWidth;
					}
					else
					{
						// Only the first visible row is consulted. Explicit widths on cells in
						// later rows do not affect fixed column widths.
						tmpRow = this.layoutInfo.visibleRows[0] as Row;
						for (int i = 0; i < tmpRow.Cells.Count; i++)
						{
							IInternalTableCell internalCell = tmpRow.Cells[i] as IInternalTableCell;
							cell = internalCell as ITableCell;
							if (cell.Visible &&
								globalcolumnwidthloc >= internalCell.StartingColumn &&
								globalcolumnwidthloc < internalCell.StartingColumn + cell.Attributes.ColSpan &&
								((UnitType.Auto != cell.Attributes.Width.Type) ))
							{
								layoutColumn.MaxWidth = layoutColumn.MinWidth = cell.Attributes.Width.CalculateValue(this.Graphics, this.ContainersWidth) / cell.Attributes.ColSpan;
								columnwidthlocCount++;
								totalAvailableColumnWidth += layoutColumn.MaxWidth;
								break;
							}
						}
					}
				}

				#endregion
				#region Attempt to Calculate the Width of Auto Columns and custom sizes
				// totalLeftSide is the horizontal overhead: right spacing once, left and right
				// spacing for each column where cells begin or end, left spacing once more, and
				// the table border when CalculateOutsideBorder is set.
				float totalLeftSide = this.layoutInfo.cellSpacingRight;
				for (globalcolumnwidthloc = 0; globalcolumnwidthloc < this.layoutInfo.numberOfColumns; globalcolumnwidthloc++)
				{
					layoutColumn = this.layoutColumns[globalcolumnwidthloc];
					if (layoutColumn.AreThereCellsThatBeginInThisColumn)
					{
						totalLeftSide += this.layoutInfo.cellSpacingLeft;
					}
					if (layoutColumn.AreThereCellsThatEndInThisColumn)
					{
						totalLeftSide += this.layoutInfo.cellSpacingRight;
					}
				}
				totalLeftSide += this.layoutInfo.cellSpacingLeft;
				if (this.CalculateOutsideBorder)
				{
					totalLeftSide += this.layoutInfo.tableBorderWidth;
				}
				float portion = 0, tmpWidthHolder2 = columnDefaultThickness;
				float widthLeftInTable = this.layoutInfo.tableWidth - totalLeftSide - totalAvailableColumnWidth;
				// If the width left over cannot give every unset column the default thickness,
				// there are two outcomes. FixedWidth shares the table width minus overhead equally
				// over all columns. Otherwise unset columns get columnDefaultThickness and set
				// ones keep their minimum. For example, width 6, overhead 1, set columns totalling
				// 2 and two unset columns leave 3, so each unset column gets 1.5.
				int numberOfColumnsWithOutWidthOnCell = this.layoutInfo.numberOfColumns - columnwidthlocCount;
				//In case table width is less than container width
				if (Math.Round(widthLeftInTable, 2) - (numberOfColumnsWithOutWidthOnCell * tmpWidthHolder2) < 0)
				{
					//Spread lack of space to all columns, whatever they have
					if (this.FixedWidth)
					{
						portion = (this.layoutInfo.tableWidth - totalLeftSide) / this.layoutInfo.numberOfColumns;
						for (globalcolumnwidthloc = 0; globalcolumnwidthloc < this.layoutInfo.numberOfColumns; globalcolumnwidthloc++)
						{
							layoutColumn = this.layoutColumns[globalcolumnwidthloc];
							layoutColumn.ActualWidth = layoutColumn.MinWidth = layoutColumn.MaxWidth = portion;
						}
					}
					//Leave some columns as 0 width, add default width to available columns (which have no specified width)
					else
					{
						for (globalcolumnwidthloc = 0; globalcolumnwidthloc < this.layoutInfo.numberOfColumns; globalcolumnwidthloc++)
						{
							layoutColumn = this.layoutColumns[globalcolumnwidthloc];
							if (!layoutColumn.IsWidthSet)
							{
								layoutColumn.ActualWidth = layoutColumn.MinWidth = layoutColumn.MaxWidth = tmpWidthHolder2;
							}
							else
							{
								layoutColumn.ActualWidth = layoutColumn.MinWidth;
							}
						}
					}
				}
				//Spread the remaining available width to all columns minus the columns with specific width
				else if (numberOfColumnsWithOutWidthOnCell > 0)
				{
					float tmpWidth = widthLeftInTable / numberOfColumnsWithOutWidthOnCell;
					for (globalcolumnwidthloc = 0; globalcolumnwidthloc < this.layoutInfo.numberOfColumns; globalcolumnwidthloc++)
					{
						layoutColumn = this.layoutColumns[globalcolumnwidthloc];
						if (!layoutColumn.IsWidthSet)
						{
							layoutColumn.MinWidth = layoutColumn.MaxWidth = tmpWidth;
						}
						layoutColumn.ActualWidth = layoutColumn.MinWidth;
					}
				}
				//Spread the remaining allowed width to all columns
				else
				{
					// Every column has a width here, so the leftover, positive or negative, is
					// shared equally and added to each column.
					portion = widthLeftInTable / this.layoutInfo.numberOfColumns;
					for (globalcolumnwidthloc = 0; globalcolumnwidthloc < this.layoutInfo.numberOfColumns; globalcolumnwidthloc++)
					{
						layoutColumn = this.layoutColumns[globalcolumnwidthloc];
						layoutColumn.MinWidth += portion;
						layoutColumn.MaxWidth += portion;
						layoutColumn.ActualWidth = layoutColumn.MinWidth;
					}
				}
				#endregion
				#endregion
				#region Row Height Evaluation
				#region Setup Column Bounds
				// Column strips are built as in the auto pass: cellSpacingWidth is added before
				// each column where cells begin.
				float layoutSpacingWCalcLoc = this.layoutInfo.cellSpacingWidth;
				RectangleF layoutColumnBounds = RectangleF.Empty;
				layoutColumnBounds.X = 0;
				layoutColumnBounds.Height = columnDefaultThickness;

				if (this.CalculateOutsideBorder)
				{
					layoutColumnBounds.X += this.layoutInfo.tableBorderLeft;
				}
				for (globalcolumnwidthloc = 0; globalcolumnwidthloc < this.layoutInfo.numberOfColumns; globalcolumnwidthloc++)
				{
					layoutColumn = this.layoutColumns[globalcolumnwidthloc];
					layoutColumnBounds.Width = layoutColumn.ActualWidth;

					if (layoutColumn.AreThereCellsThatBeginInThisColumn)
					{
						layoutColumnBounds.X += layoutSpacingWCalcLoc;
					}
					layoutColumn.InternalBounds = layoutColumnBounds;
					layoutColumnBounds.X += layoutColumn.ActualWidth;
				}
				#endregion
				#region Set Cell Widths and Calc Cell Heights
				//Add Up the Actual Widths that were set on each cell
				int numberOfLayoutRows;
				// Cell widths are summed from their columns as in the auto pass. ColSpan 1 is
				// handled as exactly one column, and spacing is added only inside spans greater
				// than 1.
				LayoutRow row;
				for (numberOfLayoutRows = 0; numberOfLayoutRows < this.layoutInfo.numberOfRows; numberOfLayoutRows++)
				{
					globalcolumnwidthloc = 0;
					row = this.layoutRows[numberOfLayoutRows];
					foreach (IInternalTableCell internalCell in row)
					{
						if (0 == internalCell.ActualWidth)
						{
							cell = (ITableCell)internalCell;
							if (cell.Visible)
							{
								float width = 0;
								globalcolumnwidthlocCount = cell.Attributes.ColSpan == 1 ? internalCell.StartingColumn + 1 : internalCell.StartingColumn + cell.Attributes.ColSpan;
								for (globalcolumnwidthloc = internalCell.StartingColumn; globalcolumnwidthloc < globalcolumnwidthlocCount; globalcolumnwidthloc++)
								{
									width += this.layoutColumns[globalcolumnwidthloc].ActualWidth;
									if (cell.Attributes.ColSpan > 1 && globalcolumnwidthloc != globalcolumnwidthlocCount - 1 && this.layoutColumns[globalcolumnwidthloc].AreThereCellsThatEndInThisColumn)
									{
										width += this.layoutInfo.cellSpacingWidth;
									}
								}

								internalCell.ActualWidth = width;
							}
						}
					}
				}
				#endregion
				#endregion
				#region Height Calculation
				//Loop through
				float availableHeight = this.CalculateRowAndTableHeight(this.Graphics);

				#region Adjustments if there is height set or available
				// Unlike the auto pass, an Auto height here becomes content plus spacing. A set
				// height uses the tableHeight from CalculateCommonTableValues, and only its excess
				// over content plus spacing is shared among the rows.
				if (UnitType.Auto == this.Attributes.Height.Type)
				{
					this.layoutInfo.tableHeight = this.layoutInfo.minContentHeightTable + availableHeight;
				}
				else
				{
					if (layoutInfo.tableHeight > layoutInfo.minContentHeightTable + availableHeight)
					{
						float tmpCellSpacingHolder = (layoutInfo.tableHeight - layoutInfo.minContentHeightTable - availableHeight) / this.layoutInfo.numberOfRows;
						for (int i = 0; i < this.layoutInfo.numberOfRows; i++)
						{
							LayoutRow newLayoutRow = this.layoutRows[i];
							newLayoutRow.ActualHeight += tmpCellSpacingHolder;
						}
					}
				}
				#endregion
				#endregion

				this.CalculateRowBounds();

				if (createGraphics)
				{
					if (null != this.Graphics)
					{
						this.Graphics.Dispose();
						this.Graphics = null;
					}
					control.Dispose();
					control = null;
				}

				#region Calculate Cell Heights
				// The same row-span sum as the auto pass, but RowSpan is used exactly as stored,
				// and the cell's own CellSpacing.Height is added on top. For example, rows of 0.5
				// and 0.7 with spacing 0.04 between them and a cell spacing height of 0.02 give
				// 1.26.
				for (numberOfLayoutRows = 0; numberOfLayoutRows < this.layoutInfo.numberOfRows; numberOfLayoutRows++)
				{
					globalcolumnwidthloc = 0;
					row = this.layoutRows[numberOfLayoutRows];
					int rowNum;
					foreach (IInternalTableCell internalCell in row)
					{
						if (((ITableCell)internalCell).Visible && 0 == internalCell.ActualHeight)
						{
							float tmpHeightLocR = 0;
							rowNum = internalCell.StartingRow;
							columnwidthlocCount = rowNum + ((ITableCell)internalCell).Attributes.RowSpan;
							for (; rowNum < columnwidthlocCount; rowNum++)
							{
								tmpHeightLocR += this.layoutRows[rowNum].ActualHeight;
								if (((ITableCell)internalCell).Attributes.RowSpan > 1 && rowNum != columnwidthlocCount - 1 && this.layoutRows[rowNum].AreThereCellsThatEndInThisRow)
								{
									tmpHeightLocR += this.layoutInfo.cellSpacingHeight;
								}
							}
							tmpHeightLocR += internalCell.CellSpacing.Height;
							internalCell.ActualHeight = tmpHeightLocR;
						}
					}
				}
				#endregion
				#endregion
				#region Finish Layout Components
				#region Set Cell Bounds so that other can calculations can be made
				this.LayoutCells();
				#endregion

				#region Generate All HitTest Lines
				if (!this.RunTime || 0f >= this.CellSpacing)
				{
					this.GenerateHitTestLines();
				}

				#region Generate All DesignTime Lines
				//In Design Time. Generate these lines for hittesting for the adorners
				if (false == this.RunTime)
				{
					this.GenerateDesignTimeLines();
				}
				#endregion
				#endregion

				#region Generate Border Lines for the Table
				this.GenerateBorderLines();
				#endregion
				#endregion
			}
			catch (Exception)
			{
			}
		}
        #endregion
        #endregion
        #endregion
        #region Private Members
        /// <summary>
        /// Scratch values for one layout pass. It is reset by Initialize, filled by
        /// CalculateCommonTableValues and the counting steps, and read by every later step. All
        /// sizes are in table units, with border pixels already divided by DPI.
        /// </summary>
        private struct LayoutInfo
		{
			#region Fun Fun
			/// <summary>
			/// Filled by InitializeTableLayout with the visible rows in order. Index i corresponds
			/// to layout row i for the rows that exist in the source.
			/// </summary>
			public ArrayList visibleRows;

			/// <summary>
			/// numberOfRows counts visible source rows. numberOfLayoutRows also counts rows added
			/// by spans. numberOfColumns is the grid width, and cell assignment can increase it.
			/// </summary>
			public int numberOfRows;
			public int numberOfColumns;
			public int numberOfLayoutRows;
			#endregion
			#region Useful Worthless Variables
			/// <summary>
			/// Zero after Initialize. Every conversion from pixels to table units divides by these
			/// values, so CalculateCommonTableValues must run first.
			/// </summary>
			public float dpiX, dpiY, pageScale;
			public float tableWidth, tableHeight;
			public float tableBorderLeft, tableBorderTop, tableBorderRight, tableBorderBottom, tableBorderWidth, tableBorderHeight;
			public float cellPaddingLeft, cellPaddingTop, cellPaddingRight, cellPaddingBottom, cellPaddingWidth, cellPaddingHeight;
			/// <summary>
			/// The Width and Height totals are left plus right and top plus bottom. Both layout
			/// passes use them as the spacing between adjacent cells.
			/// </summary>
			public float cellSpacingLeft, cellSpacingTop, cellSpacingRight, cellSpacingBottom, cellSpacingWidth, cellSpacingHeight;
			/// <summary>
			/// Sum of the final row heights, built up by CalculateRowAndTableHeight. It excludes
			/// spacing, which that method returns separately.
			/// </summary>
			public float minContentHeightTable;

			#endregion

			/// <summary>
			/// Clears all counts and sizes to zero, except pageScale, which is set to 1. The
			/// existing visibleRows list is emptied rather than replaced, but InitializeTableLayout
			/// assigns a new list right after.
			/// </summary>
			public void Initialize()
			{
				this.dpiX = 0F;
				this.dpiY = 0F;
				this.pageScale = 1;
				if (null == this.visibleRows)
				{
					this.visibleRows = new ArrayList();
				}
				else
				{
					this.visibleRows.Clear();
				}

				this.numberOfRows = 0;
				this.numberOfColumns = 0;
				this.numberOfLayoutRows = 0;
				this.tableWidth = 0;
				this.tableHeight = 0;
				this.tableBorderLeft = 0;
				this.tableBorderTop = 0;
				this.tableBorderRight = 0;
				this.tableBorderBottom = 0;
				this.tableBorderWidth = 0;
				this.tableBorderHeight = 0;
				this.cellPaddingLeft = 0;
				this.cellPaddingTop = 0;
				this.cellPaddingRight = 0;
				this.cellPaddingBottom = 0;
				this.cellPaddingWidth = 0;
				this.cellPaddingHeight = 0;
				this.cellSpacingLeft = 0;
				this.cellSpacingTop = 0;
				this.cellSpacingRight = 0;
				this.cellSpacingBottom = 0;
				this.cellSpacingWidth = 0;
				this.cellSpacingHeight = 0;
				this.minContentHeightTable = 0;
			}
			/// <summary>
			/// Reads the DPI and page scale from the Graphics and resolves the table's width and
			/// height. An Auto size falls back to the container size. It converts the border
			/// margins from pixels to table units by dividing by DPI: a 2-pixel margin at 96 DPI
			/// becomes about 0.0208. Every padding and spacing side is calculated against
			/// ContainersWidth, including top and bottom. It reads table.attributes directly, so
			/// the attributes must already exist.
			/// </summary>
			public void CalculateCommonTableValues(Graphics graphics, BaseTable table)
			{
				#region Commonly Used Variables
				this.dpiX = graphics.DpiX;
				this.dpiY = graphics.DpiY;
				this.pageScale = graphics.PageScale;
				this.tableWidth = table.attributes.Width.CalculateValue(graphics, table.ContainersWidth);
				if (UnitType.Auto == table.attributes.Width.Type)
				{
					this.tableWidth = table.ContainersWidth;
				}
				this.tableHeight = table.attributes.Height.CalculateValue(graphics, table.ContainersHeight);
				if (UnitType.Auto == table.attributes.Height.Type)
				{
					this.tableHeight = table.ContainersHeight;
				}

				Border.BorderMargins margins = table.Attributes.Border.Margins;
				this.tableBorderLeft = margins.Left / this.dpiX;
				this.tableBorderTop = margins.Top / this.dpiY;
				this.tableBorderRight = margins.Right / this.dpiX;
				this.tableBorderBottom = margins.Bottom / this.dpiY;
				this.tableBorderWidth = this.tableBorderLeft + this.tableBorderRight;
				this.tableBorderHeight = this.tableBorderTop + this.tableBorderBottom;

				this.cellPaddingLeft = table.attributes.CellPadding.Left.CalculateValue(graphics, table.ContainersWidth);
				this.cellPaddingTop = table.attributes.CellPadding.Top.CalculateValue(graphics, table.ContainersWidth);
				this.cellPaddingRight = table.attributes.CellPadding.Right.CalculateValue(graphics, table.ContainersWidth);
				this.cellPaddingBottom = table.attributes.CellPadding.Bottom.CalculateValue(graphics, table.ContainersWidth);
				this.cellPaddingWidth = this.cellPaddingLeft + this.cellPaddingRight;
				this.cellPaddingHeight = this.cellPaddingTop + this.cellPaddingBottom;

				this.cellSpacingLeft = table.attributes.CellSpacing.Left.CalculateValue(graphics, table.ContainersWidth);
				this.cellSpacingTop = table.attributes.CellSpacing.Top.CalculateValue(graphics, table.ContainersWidth);
				this.cellSpacingRight = table.attributes.CellSpacing.Right.CalculateValue(graphics, table.ContainersWidth);
				this.cellSpacingBottom = table.attributes.CellSpacing.Bottom.CalculateValue(graphics, table.ContainersWidth);
				this.cellSpacingWidth = this.cellSpacingLeft + this.cellSpacingRight;
				this.cellSpacingHeight = this.cellSpacingTop + this.cellSpacingBottom;
				#endregion
			}
		}
		#endregion
	}
}
