/*
 * Computes the geometry of a table whose rows hold cells that can span several rows and columns,
 * and turns it into cell rectangles, boundary slots and border and rule lines for rendering.
 * PerformLayout drives each pass: PrepareLayout sizes the reusable collections, and
 * AssignCellSlots places every visible cell on a column and row grid. OnAutoLayout or
 * OnFixedLayout then works out the column widths, CalculateRowHeights the row heights, and the
 * bounds and line builders run last. Per-pass metrics live in the LayoutState2 struct, which is
 * reset and initialized at the start of each pass. SuspendLayout and ResumeLayout keep a lock
 * count, so while locked, change notifications from the attributes, rows and columns only record a
 * layout request. Persistence writes and reads the attributes, then the columns (binary forms
 * only), then the rows, in a fixed order.
 */
namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Xml;
    using GrapeCity.QuaveRen.Core.Document.Support;
    using GrapeCity.QuaveRen.Core.Document.Utility;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class BaseTable : IQuickSerializable, IDisposable
    {
        /// <summary>
        /// Device used when a layout is triggered by a property change. PerformLayout and
        /// ResumeLayout(DeviceInfo, bool) overwrite it with the device they are given, so the last
        /// caller's device is the one used.
        /// </summary>
        private DeviceInfo currentDeviceInfo;
        /// <summary>
        /// Created on first use by the Attributes getter, which also subscribes to its change
        /// notifications. SaveState, LoadState, QuickSave, WriteXml, BuildRuleLines and
        /// LayoutState2.Initialize read this field directly, so it must have been created through
        /// the property before any of them runs.
        /// </summary>
        private TableAttributes attributes = null;
        /// <summary>
        /// Boundary nodes between columns; there are ColumnCount + 1 of them after PrepareLayout.
        /// AssignCellSlots puts each cell in the OtherItems of the boundary at its left edge and in
        /// the ChildItems of the boundary at its right edge. CalculateSlotBounds turns each
        /// boundary into a thin rectangle, and the line builders walk these nodes.
        /// </summary>
        private LayoutNodeCollection columnSlots = null;
        /// <summary>
        /// Boundary nodes between row slots; there are RowSlotCount + 1 of them after
        /// PrepareLayout. A cell is listed in Cells of the boundary at the row where it starts, and
        /// in Children of the boundary just past the last row it spans.
        /// </summary>
        private LayoutNodeList rowSlots = null;
        /// <summary>
        /// Number of layout requests not yet carried out. PerformLayout increments it even while
        /// locked and clears it after an unlocked pass; ResumeLayout(DeviceInfo, true) lays out
        /// only when it is above zero.
        /// </summary>
        private int pendingLayoutCount = 0;
        private RowCollection rows = null;
        /// <summary>
        /// One LayoutRow per row slot. Each holds every cell that occupies that slot, so a cell
        /// spanning three rows is listed in three of them.
        /// </summary>
        private LayoutRowCollection layoutRows = null;
        private ColumnCollection columns = null;
        /// <summary>
        /// One ColumnLayout per grid column. Each holds the cells covering that column, the
        /// column's min and max weights (WeightX, WeightY) and the final width, which is stored in
        /// Spacing.
        /// </summary>
        private ColumnLayoutCollection columnLayouts = null;
        /// <summary>
        /// Overall width and height of the laid-out table. Only CalculateCellBounds writes it, and
        /// Bounds pairs it with Location.
        /// </summary>
        private SizeF contentSize = Size.Empty;
        /// <summary>
        /// Metrics of the current pass. Because this is a struct, assignment copies it whole, as
        /// ClonePrivateTo does.
        /// </summary>
        private LayoutState2 layoutState = new LayoutState2();
        private bool disposed = false;
        /// <summary>
        /// Used as the placeholder height of column bounds and the placeholder width of row bounds.
        /// In fixed layout it is also the least width each automatic column must be able to get.
        /// </summary>
        private const float MinimumExtent = 0.25f;
        /// <summary>
        /// Orders cells by their starting row when the column layouts and column slot lists are
        /// sorted at the end of AssignCellSlots.
        /// </summary>
        private CellStartingRowComparer startingRowComparer = new CellStartingRowComparer();
        /// <summary>
        /// Chooses which width algorithm PerformLayout runs. For values other than AutoLayout and
        /// FixedLayout, PerformLayout runs no pass.
        /// </summary>
        private TableLayoutType tableLayout = TableLayoutType.AutoLayout;
        /// <summary>
        /// When true, property changes no longer trigger layout and BuildRuleLines is skipped.
        /// CalculateSlotBounds is also skipped when cell spacing is above zero.
        /// </summary>
        private bool useBorderLayout = false;
        /// <summary>
        /// Nesting depth of SuspendLayout calls. Any value above zero makes PerformLayout only
        /// record the request.
        /// </summary>
        private int layoutLockCount = 0;
        private object tag = null;
        /// <summary>
        /// When true, the outside border thickness from LayoutState2 is added into row bounds,
        /// column bounds and content size, and the outer border lines are added to BorderLines.
        /// </summary>
        private bool calculateOutsideBorder;
        private PointF location = new PointF(0, 0);
        /// <summary>
        /// Width the table may use; the constructor sets it to -1. Relative widths, padding and
        /// spacing are resolved against it, and with an automatic table width it becomes the
        /// resolved width.
        /// </summary>
        private float availableWidth;
        /// <summary>
        /// Height counterpart of availableWidth, also set to -1 by the constructor. Explicit cell,
        /// row and table heights are resolved against it.
        /// </summary>
        private float availableHeight;
        /// <summary>
        /// Read only by OnFixedLayout when the columns do not fit. True spreads the width evenly
        /// over all columns; false gives the automatic ones MinimumExtent. The field starts false,
        /// but the constructor sets it to true.
        /// </summary>
        private bool fixedWidth = false;
        /// <summary>
        /// Interior rule lines, rebuilt by BuildRuleLines on each pass that runs it.
        /// </summary>
        private ArrayList renderedBorderLines;
        /// <summary>
        /// Cell and outer border lines, rebuilt by BuildBorderLines at the end of every completed
        /// pass.
        /// </summary>
        private ArrayList borderLines;
        private ITableRender tableRender;

        /// <summary>
        /// Starts with no usable available size (-1 in both directions) and FixedWidth on. No
        /// layout runs here; the device is only stored for later property-change layouts.
        /// </summary>
        public BaseTable(DeviceInfo deviceInfo)
        {
            currentDeviceInfo = deviceInfo;
            AvailableWidth = -1;
            AvailableHeight = -1;
            FixedWidth = true;
            RenderedBorderLines = new ArrayList();
            BorderLines = new ArrayList();
        }

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public bool CalculateOutsideBorder
        {
            get { return calculateOutsideBorder; }
            set { calculateOutsideBorder = value; }
        }

        public PointF Location
        {
            get { return location; }
            set { location = value; }
        }

        internal bool UseBorderLayout
        {
            get { return useBorderLayout; }
            set { useBorderLayout = value; }
        }

        /// <summary>
        /// True while at least one SuspendLayout is unmatched. A count driven below zero by extra
        /// ResumeLayout calls also reads as false.
        /// </summary>
        internal bool HasLayoutLock
        {
            get { return LayoutLockCount > 0; }
        }

        internal int LayoutLockCount
        {
            get { return layoutLockCount; }
            private set { layoutLockCount = value; }
        }

        internal SizeF ContentSize
        {
            get { return contentSize; }
        }

        /// <summary>
        /// Recomputed on every read from Location and contentSize, so it reflects the last
        /// completed pass. Before any pass it has zero size.
        /// </summary>
        public RectangleF Bounds
        {
            get
            {
                RectangleF rect = new RectangleF(Location, contentSize);
                return rect;
            }
        }

        /// <summary>
        /// This and the padding and spacing getters below report the values LayoutState2.Initialize
        /// resolved in the last pass. When a pass stops because PrepareLayout failed they read
        /// zero, since Reset2 cleared them first.
        /// </summary>
        internal float PaddingLeft
        {
            get { return layoutState.PaddingLeft; }
        }

        internal float PaddingTop
        {
            get { return layoutState.PaddingTop; }
        }

        internal float PaddingRight
        {
            get { return layoutState.PaddingRight; }
        }

        internal float PaddingBottom
        {
            get { return layoutState.PaddingBottom; }
        }

        internal float HorizontalPadding
        {
            get { return layoutState.HorizontalPadding; }
        }

        internal float VerticalPadding
        {
            get { return layoutState.VerticalPadding; }
        }

        public float CellSpacingLeft
        {
            get { return layoutState.CellSpacingLeft2; }
        }

        internal float CellSpacingTop
        {
            get { return layoutState.CellSpacingTop; }
        }

        public float CellSpacingRight
        {
            get { return layoutState.CellSpacingRight2; }
        }

        public float CellSpacingBottom
        {
            get { return layoutState.CellSpacingBottom2; }
        }

        internal float HorizontalCellSpacing
        {
            get { return layoutState.HorizontalCellSpacing; }
        }

        internal float VerticalCellSpacing
        {
            get { return layoutState.VerticalCellSpacing; }
        }

        internal float AvailableWidth
        {
            get { return availableWidth; }
            set { availableWidth = value; }
        }

        internal float AvailableHeight
        {
            get { return availableHeight; }
            set { availableHeight = value; }
        }

        /// <summary>
        /// Created on demand with a small capacity. PrepareLayout replaces or resizes it so that it
        /// holds ColumnCount + 1 nodes.
        /// </summary>
        internal LayoutNodeCollection ColumnSlots
        {
            get
            {
                if (null == columnSlots)
                    columnSlots = new LayoutNodeCollection(3);
                return columnSlots;
            }
        }

        internal LayoutNodeList RowSlots
        {
            get
            {
                if (null == rowSlots)
                    rowSlots = new LayoutNodeList(3);
                return rowSlots;
            }
        }

        internal ColumnLayoutCollection ColumnLayouts
        {
            get
            {
                if (null == columnLayouts)
                    columnLayouts = new ColumnLayoutCollection(5);
                return columnLayouts;
            }
        }

        /// <summary>
        /// Created empty on demand. PrepareLayout resizes it to RowSlotCount entries.
        /// </summary>
        public LayoutRowCollection LayoutRows
        {
            get
            {
                if (null == layoutRows)
                    layoutRows = new LayoutRowCollection(5);
                return layoutRows;
            }
        }

        public bool FixedWidth
        {
            get { return fixedWidth; }
            set { fixedWidth = value; }
        }

        /// <summary>
        /// The setter is private, so only the constructor and Dispose replace the list.
        /// BuildRuleLines clears and refills it in place.
        /// </summary>
        internal ArrayList RenderedBorderLines
        {
            get { return renderedBorderLines; }
            private set { renderedBorderLines = value; }
        }

        /// <summary>
        /// BuildBorderLines clears and refills whatever list is assigned here, so it must not be
        /// null when a pass reaches that step.
        /// </summary>
        public ArrayList BorderLines
        {
            get { return borderLines; }
            set { borderLines = value; }
        }

        public ITableRender TableRender
        {
            get { return tableRender; }
            set { tableRender = value; }
        }

        [Category("Data")]
        public string Summary
        {
            get { return Attributes.Summary; }
            set { Attributes.Summary = value; }
        }

        /// <summary>
        /// The getter returns the stored Value whatever the unit type. Setting -1 only switches the
        /// type to Auto and keeps the old Value, so after setting 0.05 and then -1 the getter still
        /// returns 0.05. Any other value is stored in inches.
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

        /// <summary>
        /// Same rules as CellPadding. The line builders test this getter (CellSpacing &lt;= 0 or
        /// &gt; 0), so they follow the stored Value, not whether the type is Auto.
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

        [Category("Appearance")]
        public Border Rules
        {
            get { return Attributes.Rules; }
            set { Attributes.Rules = value; }
        }

        [Category("Appearance")]
        public Border Border
        {
            get { return Attributes.Border; }
            set { Attributes.Border = value; }
        }

        public TableLayoutType TableLayout
        {
            get { return tableLayout; }
            set { tableLayout = value; }
        }

        /// <summary>
        /// The getter creates the attributes on first use and subscribes
        /// OnContainerPropertyChanged, so attribute edits request a layout. The setter moves the
        /// subscription from the old object to the new one; removing with a fresh delegate works
        /// because delegates compare equal by target and method.
        /// </summary>
        [Category("Appearance")]
        public TableAttributes Attributes
        {
            get
            {
                if (null == attributes)
                {
                    attributes = new TableAttributes(this);
                    attributes.PropertyChangedHandler += new PropertyChangedEventHandler(OnContainerPropertyChanged);
                }
                return attributes;
            }
            set
            {
                if (null != attributes)
                {
                    attributes.PropertyChangedHandler -= new PropertyChangedEventHandler(OnContainerPropertyChanged);
                }
                attributes = value;
                if (null != attributes)
                {
                    attributes.PropertyChangedHandler += new PropertyChangedEventHandler(OnContainerPropertyChanged);
                }
            }
        }

        /// <summary>
        /// Lazy creation also points the collection back to this table and subscribes to its
        /// changes. The setter only moves the change subscription and leaves the new collection's
        /// Table as it is.
        /// </summary>
        [Category("Table")]
        public RowCollection Rows
        {
            get
            {
                if (null == rows)
                {
                    rows = new RowCollection();
                    rows.Table = this;
                    rows.PropertyChangedHandler += new PropertyChangedEventHandler(OnContainerPropertyChanged);
                }
                return rows;
            }
            set
            {
                if (null != rows)
                    rows.PropertyChangedHandler -= new PropertyChangedEventHandler(OnContainerPropertyChanged);
                rows = value;
                if (null != rows)
                    rows.PropertyChangedHandler += new PropertyChangedEventHandler(OnContainerPropertyChanged);
            }
        }

        /// <summary>
        /// Same pattern as Rows; OwningTable is set only when the collection is created here.
        /// </summary>
        [Category("Table")]
        public ColumnCollection Columns
        {
            get
            {
                if (null == columns)
                {
                    columns = new ColumnCollection();
                    columns.OwningTable = this;
                    columns.PropertyChanged += new PropertyChangedEventHandler(OnContainerPropertyChanged);
                }
                return columns;
            }
            set
            {
                if (null != columns)
                    columns.PropertyChanged -= new PropertyChangedEventHandler(OnContainerPropertyChanged);
                columns = value;
                if (null != columns)
                    columns.PropertyChanged += new PropertyChangedEventHandler(OnContainerPropertyChanged);
            }
        }

        #region Event

        /// <summary>
        /// Raised by OnAutoLayout after the cells are placed on the grid and before widths are
        /// measured. OnFixedLayout does not raise it.
        /// </summary>
        internal event LayoutEventHandler LayoutStarting;

        /// <summary>
        /// Raised at the start of CalculateRowHeights, before any cell height is measured.
        /// </summary>
        internal event HeightsCalculatingEventHandler HeightsCalculating;

        /// <summary>
        /// Raised at the start of CalculateCellBounds, after all cell widths and heights are known.
        /// </summary>
        internal event SizeCalculatingEventHandler SizeCalculating;

        /// <summary>
        /// This and the other insertion and removal events are raised only through the matching
        /// internal On... methods.
        /// </summary>
        internal event CellInsertedEventHandler CellInserted;

        internal event CellRemovedEventHandler CellRemoved;

        internal event RowInsertedEventHandler RowInserted;

        internal event RowRemovedEventHandler RowRemoved;

        internal event ColumnInsertedEventHandler ColumnInserted;

        internal event ColumnRemovedEventHandler ColumnRemoved;

        #endregion Event

        #region Method

        /// <summary>
        /// Standard dispose pattern: releases the owned layout objects and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once; later calls are ignored through the disposed flag. It disposes the attributes
        /// and every slot node and drops the line lists, while the rows and columns collections are
        /// left as they are. If used afterwards, the lazy getters would create fresh attributes and
        /// slot collections.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !this.disposed)
            {
                if (null != attributes)
                {
                    attributes.Dispose();
                    attributes = null;
                }
                if (null != columnSlots)
                {
                    // Each node is disposed before the list is cleared, because after Clear the
                    // nodes can no longer be reached from here.
                    columnSlots.ForEach(delegate(LayoutNode2 slot)
                    {
                        slot.Dispose();
                    });
                    columnSlots.Clear();
                    columnSlots = null;
                }
                if (null != rowSlots)
                {
                    rowSlots.ForEach(delegate(LayoutNode slot)
                    {
                        slot.Dispose();
                    });
                    rowSlots.Clear();
                    rowSlots = null;
                }
                if (null != BorderLines)
                {
                    BorderLines.Clear();
                    BorderLines = null;
                }
                if (null != RenderedBorderLines)
                {
                    RenderedBorderLines.Clear();
                    RenderedBorderLines = null;
                }
                startingRowComparer = null;
                disposed = true;
            }
        }

        /// <summary>
        /// Builds diagnostic text from resource format strings: the attributes, the rows, both slot
        /// collections, the border line count and then each border line.
        /// </summary>
        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            text.Append(ResourceStrings.GetString(34405));
            text.Append(Attributes.ToString());
            text.Append(Rows.ToString());
            text.AppendFormat(ResourceStrings.GetString(34384), ColumnSlots.ToString());
            text.AppendFormat(ResourceStrings.GetString(34374), RowSlots.ToString());
            int lineCount = BorderLines.Count;
            text.AppendFormat(ResourceStrings.GetString(34478), lineCount);
            for (int i = 0; i < lineCount; i++)
            {
                text.AppendFormat(ResourceStrings.GetString(34443), BorderLines[i]);
            }
            return text.ToString();
        }

        public void SuspendLayout()
        {
            LayoutLockCount++;
        }

        /// <summary>
        /// Decrements without laying out, even when requests were recorded while locked. Those stay
        /// pending until ResumeLayout(DeviceInfo, true) or PerformLayout runs unlocked.
        /// </summary>
        public void ResumeLayout()
        {
            LayoutLockCount--;
        }

        /// <summary>
        /// Stores the device even when no layout runs. Layout happens only when this call brings
        /// the lock count to zero or below, performLayout is true and a request is pending.
        /// Example: after SuspendLayout twice, one PerformLayout records pending = 1; the first
        /// resume leaves the count at 1 and does nothing, and the second reaches 0 and lays out.
        /// </summary>
        public void ResumeLayout(DeviceInfo deviceInfo, bool performLayout)
        {
            currentDeviceInfo = deviceInfo;
            if (--LayoutLockCount <= 0 && performLayout)
            {
                if (pendingLayoutCount > 0)
                {
                    PerformLayout(deviceInfo);
                }
            }
        }

        public void PerformLayout(DeviceInfo deviceInfo)
        {
            currentDeviceInfo = deviceInfo;
            // The request is counted before the lock test, so a locked call is remembered for the
            // later resume.
            pendingLayoutCount++;
            if (LayoutLockCount > 0)
                return;
            // Only the selected algorithm runs. Each one does its own reset, slot assignment,
            // sizing and line building.
            switch (tableLayout)
            {
                case TableLayoutType.AutoLayout:
                    OnAutoLayout(deviceInfo);
                    break;
                case TableLayoutType.FixedLayout:
                    OnFixedLayout(deviceInfo);
                    break;
            }
            // Cleared after the pass returns, including when the pass stopped early because there
            // were no columns or no visible rows.
            pendingLayoutCount = 0;
        }

        /// <summary>
        /// The column count is the widest visible row, summing the ColSpan of its visible cells; a
        /// ColSpan of 1 counts one column and any other value is added as is. Example: visible
        /// cells with spans 1, 3 and 1 give 5. Cells hanging down from rows above are not counted
        /// in the rows they reach.
        /// </summary>
        internal int GetColumnCount()
        {
            int columnCount = 0;
            int c;
            foreach (Row row in Rows)
            {
                if (!row.Visible)
                    continue;
                c = 0;
                foreach (ITableCell cell in row.Cells)
                {
                    if (!cell.Visible)
                        continue;
                    if (1 == cell.Attributes.ColSpan)
                    {
                        c++;
                    }
                    else
                        c += cell.Attributes.ColSpan;
                }
                if (c > columnCount)
                    columnCount = c;
            }
            return columnCount;
        }

        /// <summary>
        /// Counts the row slots the grid needs: the furthest row any visible cell reaches, so a row
        /// span overhanging the last row adds slots. Example: with three visible rows, a cell at
        /// visible index 1 with RowSpan 4 gives 1 + 4 = 5 slots.
        /// </summary>
        internal int CountRowSlots(ArrayList visibleRows)
        {
            int slotCount = 0;
            int rowEnd = 0;
            // Counts only rows that pass the Visible test, so spans are measured in visible rows.
            int visibleIndex = 0;
            int end, count, h;
            Row row;
            for (count = visibleRows.Count, h = 0; h < count; h++)
            {
                row = visibleRows[h] as Row;
                if (!row.Visible)
                    continue;
                rowEnd = 0;
                if (row.Cells.Count > 0)
                {
                    foreach (ITableCell cell in row.Cells)
                    {
                        if (!cell.Visible)
                            continue;
                        // A RowSpan of -1 is treated as a span of one row.
                        end = (-1 == cell.Attributes.RowSpan) ? visibleIndex + 1 : visibleIndex + cell.Attributes.RowSpan;
                        if (end > rowEnd) rowEnd = end;
                    }
                }
                else
                    rowEnd = h + 1;
                // A row without cells still occupies one slot, measured by its position in the
                // passed list.
                if (rowEnd > slotCount)
                    slotCount = rowEnd;
                visibleIndex++;
            }
            return slotCount;
        }

        /// <summary>
        /// Hit test in table coordinates: Location is subtracted first. Column boundary slots are
        /// tried first (returning a LayoutNode2), then row boundary slots (a LayoutNode), and only
        /// then visible cells. Returns null when nothing contains the point.
        /// </summary>
        internal object FindCellAt(float x, float y)
        {
            PointF point = new PointF();
            point.X = x - Location.X;
            point.Y = y - Location.Y;
            // The slot collections are read through their fields, so they are skipped while null
            // rather than created here.
            if (null != columnSlots)
            {
                foreach (LayoutNode2 slot in columnSlots)
                {
                    if (((RectangleF)slot.Bounds).Contains(point))
                        return slot;
                }
            }
            if (null != rowSlots)
            {
                foreach (LayoutNode slot in rowSlots)
                {
                    if (((RectangleF)slot.Bounds).Contains(point))
                        return slot;
                }
            }
            IInternalTableCell cell;
            foreach (object row in Rows)
            {
                foreach (object item in ((Row)row).Cells)
                {
                    cell = item as IInternalTableCell;
                    if (!((ITableCell)cell).Visible)
                        continue;
                    if (cell.Bounds.Contains(point))
                        return cell;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes the attributes, columns and rows in that order; LoadState reads them back in the
        /// same order with the same version. The fields are used directly, so all three must
        /// already exist.
        /// </summary>
        internal bool SaveState(BinaryWriter writer, short version)
        {
            attributes.WriteData(writer, version);
            columns.Save(writer, version);
            rows.SaveBinary(writer, version);
            return true;
        }

        /// <summary>
        /// Loading is wrapped in a lock, so change notifications raised while reading only count as
        /// pending. The closing ResumeLayout then runs one pass if any were recorded; if loading
        /// raised none, no layout happens here.
        /// </summary>
        internal bool LoadState(DeviceInfo deviceInfo, BinaryReader reader, short version, IImagePersistenceService imageService)
        {
            SuspendLayout();
            attributes.ReadData(reader, version);
            columns.Load(reader, version);
            rows.LoadBinary(reader, version, imageService);
            ResumeLayout(deviceInfo, true);
            return true;
        }

        /// <summary>
        /// Same order as QuickLoad, and both use the same fixed version constant for the attributes
        /// and columns. The rows use their own quick format.
        /// </summary>
        void IQuickSerializable.QuickSave(BinaryWriter writer)
        {
            const short version = 8;
            attributes.WriteData(writer, version);
            columns.Save(writer, version);
            ((IQuickSerializable)rows).QuickSave(writer);
        }

        /// <summary>
        /// Mirrors LoadState with the quick formats, holding layout until every part has been read.
        /// </summary>
        void IQuickSerializable.QuickLoad(DeviceInfo deviceInfo, BinaryReader reader)
        {
            SuspendLayout();
            const short version = 8;
            attributes.ReadData(reader, version);
            columns.Load(reader, version);
            ((IQuickSerializable)rows).QuickLoad(deviceInfo, reader);
            ResumeLayout(deviceInfo, true);
        }

        /// <summary>
        /// Copies layout results to another table. The LayoutState2 copy is by value, but its
        /// VisibleRows list is the same object in both tables. Column layouts and layout rows go
        /// through their Clone methods. The slot collections are not copied, so the clone's hit
        /// test finds no slots until it lays out itself.
        /// </summary>
        protected void ClonePrivateTo(BaseTable clone)
        {
            clone.contentSize = contentSize;
            clone.layoutState = layoutState;

            if (null != columnLayouts)
                clone.columnLayouts = (ColumnLayoutCollection)columnLayouts.Clone();
            if (null != layoutRows)
                clone.layoutRows = (LayoutRowCollection)layoutRows.Clone();
            clone.tableLayout = tableLayout;
        }

        /// <summary>
        /// The attributes are written onto the given element itself and the rows into a new child
        /// element; columns are not written. ReadXml expects that rows element as the first child.
        /// </summary>
        internal bool WriteXml(XmlElement element)
        {
            attributes.WriteXml(element);
            XmlElement rowsElement = element.OwnerDocument.CreateElement(ResourceStrings.GetString(34559));
            element.AppendChild(rowsElement);
            rows.SaveXml(rowsElement);
            return true;
        }

        /// <summary>
        /// Uses the property getters, so missing attributes or rows are created first. No lock is
        /// taken, so change notifications raised while reading can start layouts of their own
        /// before the final PerformLayout.
        /// </summary>
        internal bool ReadXml(DeviceInfo deviceInfo, XmlNode node)
        {
            Attributes.ReadXml(node);
            Rows.LoadXml(node.FirstChild);
            PerformLayout(deviceInfo);
            return true;
        }

        /// <summary>
        /// Searches all rows, hidden ones included, and returns the first that holds the cell, or
        /// null.
        /// </summary>
        internal Row FindRowOf(ITableCell cell)
        {
            foreach (Row r in Rows)
            {
                if (r.Cells.Contains(cell))
                    return r;
            }
            return null;
        }

        /// <summary>
        /// The index is within Rows and counts hidden rows; it is not a visible-row or slot index.
        /// Returns -1 when no row holds the cell.
        /// </summary>
        internal int IndexOfRowWith(ITableCell cell)
        {
            int rowCount = rows.Count;
            for (int i = 0; i < rowCount; i++)
            {
                if (rows[i].Cells.Contains(cell))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Raises the event only when a handler is attached. The On... methods below follow the
        /// same pattern and are virtual, so derived tables can add to them.
        /// </summary>
        internal virtual void OnCellInserted(ITableCell cell)
        {
            if (null != CellInserted)
            {
                CellInserted(this, new TableCellEventArgs(cell));
            }
        }

        internal virtual void OnCellRemoved(ITableCell cell)
        {
            if (null != CellRemoved)
            {
                CellRemoved(this, new TableCellEventArgs(cell));
            }
        }

        internal virtual void OnRowInserted(Row row)
        {
            if (null != RowInserted)
            {
                RowInserted(this, new TableRowEventArgs(row));
            }
        }

        internal virtual void OnRowRemoved(Row row)
        {
            if (null != RowRemoved)
            {
                RowRemoved(this, new TableRowEventArgs(row));
            }
        }

        internal virtual void OnColumnInserted(Column column)
        {
            if (null != ColumnInserted)
            {
                ColumnInserted(this, new TableColumnEventArgs(column));
            }
        }

        internal virtual void OnColumnRemoved(Column column)
        {
            if (null != ColumnRemoved)
            {
                ColumnRemoved(this, new TableColumnEventArgs(column));
            }
        }

        /// <summary>
        /// Reacts to changes from the attributes, rows and columns; under UseBorderLayout nothing
        /// happens. A change on the table's Rules is first copied to every row's border. A layout
        /// then runs with the stored device unless a lock is held.
        /// </summary>
        private void OnContainerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (UseBorderLayout)
                return;
            // Compared by reference, so only the exact Rules object of the current attributes
            // triggers the copy.
            if (sender == (object)attributes.Rules)
            {
                // The lock makes any layout requests raised while the rows change only count.
                // ResumeLayout() then releases it without laying out, which leaves the single pass
                // below.
                SuspendLayout();
                // The changed property is looked up by name on the sender's type, read from Rules
                // and written to each row border. Example: changing Rules.TopStyle sets TopStyle
                // on the border of every row, hidden ones included.
                PropertyDescriptor property = TypeDescriptor.GetProperties(sender.GetType())[e.PropertyName];
                object value = property.GetValue(sender);
                foreach (Row row in Rows)
                {
                    property.SetValue(row.Attributes.Border, value);
                }
                ResumeLayout();
            }
            if (LayoutLockCount > 0)
                return;
            PerformLayout(currentDeviceInfo);
        }

        /// <summary>
        /// Measures each row slot's height and returns the vertical spacing around the slots, which
        /// callers add to TotalRowHeight. Every visible cell in a slot is measured at its content
        /// width, then its padding and vertical border are added. An explicit cell height acts as a
        /// floor, the result is divided by RowSpan, and the largest value wins; an explicit row
        /// height is a further floor. Heights go into ActualHeight and are summed into
        /// TotalRowHeight, which Reset2 zeroed.
        /// </summary>
        private float CalculateRowHeights(DeviceInfo deviceInfo)
        {
            float bottom = 0, width, height, cellHeight, rowHeight;
            if (null != HeightsCalculating)
            {
                HeightsCalculating(this, EventArgs.Empty);
            }
            // The returned spacing is one CellSpacingTop at each end, plus CellSpacingTop for
            // every slot where some cell starts and CellSpacingBottom2 for every slot where some
            // cell ends. Example: two rows of single cells give top + (top + bottom) * 2 + top.
            bottom += layoutState.CellSpacingTop;
            Row row;
            LayoutRow lrow;
            IInternalTableCell cell;
            ITableCell tableCell;
            // Slots past the visible rows exist when spans overhang. They are measured from their
            // cells but get no Row link and no row height floor.
            int visibleRowCount = layoutState.VisibleRows.Count;
            for (int i = 0; i < layoutState.RowSlotCount; i++)
            {
                lrow = layoutRows[i];
                if (i < visibleRowCount)
                {
                    row = layoutState.VisibleRows[i] as Row;
                    lrow.InternalRowInfo = row;
                }
                // AssignCellSlots sets IsHidden on the slot where a cell starts and IsMarked on
                // the slot where one ends.
                if (lrow.IsHidden)
                    bottom += layoutState.CellSpacingTop;
                if (lrow.IsMarked)
                    bottom += layoutState.CellSpacingBottom2;
                rowHeight = 0;
                for (int j = 0; j < lrow.Count; j++)
                {
                    cell = lrow[j] as IInternalTableCell;
                    tableCell = cell as ITableCell;
                    if (!tableCell.Visible)
                        continue;
                    // The content width is the cell's final width, less its padding and its
                    // horizontal border. The padding comes from the table when SameAsWholeTable is
                    // set, and from the cell's own cached pixels otherwise.
                    if (tableCell.Attributes.Padding.SameAsWholeTable)
                    {
                        width = cell.ActualWidth - layoutState.HorizontalPadding - tableCell.Attributes.HorizontalBorderSize;
                    }
                    else
                    {
                        // The cell's padding is resolved against the table's resolved width before
                        // its pixel values are read.
                        tableCell.Attributes.Padding.UpdateCachedPixels(deviceInfo.DpiX, layoutState.ResolvedWidth);
                        width = cell.ActualWidth - (tableCell.Attributes.Padding.LeftPixels + tableCell.Attributes.Padding.RightPixels) - tableCell.Attributes.HorizontalBorderSize;
                    }
                    height = cell.CalculateHeight(deviceInfo, width);
                    if (!tableCell.Attributes.Padding.SameAsWholeTable)
                    {
                        height += tableCell.Attributes.Padding.TopPixels + tableCell.Attributes.Padding.BottomPixels;
                    }
                    else
                    {
                        height += layoutState.VerticalPadding;
                    }
                    height += tableCell.Attributes.VerticalBorderSize;
                    if (tableCell.Attributes.Height.Type != UnitType.Auto)
                    {
                        cellHeight = Math.Max(tableCell.Attributes.Height.ResolveVertical(deviceInfo.DpiY, AvailableHeight), height);
                    }
                    else
                    {
                        cellHeight = height;
                    }
                    // A spanning cell is listed in every slot it covers, so dividing by RowSpan
                    // shares its height evenly. Example: a cell two rows tall that needs 1.2 asks
                    // for 0.6 in each of its slots.
                    rowHeight = Math.Max(cellHeight / tableCell.Attributes.RowSpan, rowHeight);
                }
                if (i < visibleRowCount)
                {
                    row = layoutState.VisibleRows[i] as Row;
                    if (row.Attributes.Height.Type != UnitType.Auto)
                    {
                        rowHeight = Math.Max(row.Attributes.Height.ResolveVertical(deviceInfo.DpiY, AvailableHeight), rowHeight);
                    }
                }
                lrow.ActualHeight = rowHeight;
                layoutState.TotalRowHeight += rowHeight;
            }
            bottom += layoutState.CellSpacingTop;
            return bottom;
        }

        /// <summary>
        /// Clears the flag on every row, hidden ones included; PrepareLayout clears it only on
        /// visible rows.
        /// </summary>
        internal void ClearLastRowFlags()
        {
            int rowCount = rows.Count;
            for (int i = 0; i < rowCount; i++)
            {
                rows[i].LastRowToRender = false;
            }
        }

        /// <summary>
        /// Places every visible cell on the column grid, row by row, and records it in the layout
        /// rows, column layouts and boundary slots. A layout row holds both earlier cells of the
        /// same row and cells hanging down from rows above. The new cell takes the first column gap
        /// before the next placed cell, or the column after the last one. Afterwards the column
        /// layouts and slot lists are sorted so later steps can read them top to bottom.
        /// </summary>
        private void AssignCellSlots(float pageScale)
        {
            for (int i = 0; i < layoutState.VisibleRowCount; i++)
            {
                Row row = layoutState.VisibleRows[i] as Row;
                if (!row.Visible)
                    continue;
                int column, rowEnd, cellCount, colSpan, l, addedCount, u, spanEnd, k;
                IInternalTableCell cell;
                ITableCell cel;
                LayoutRow lrow;
                for (cellCount = row.Cells.Count, l = 0; l < cellCount; l++)
                {
                    cell = row.Cells[l] as IInternalTableCell;
                    // Layout data is reset for every cell, hidden ones too, before the visibility
                    // test.
                    cell.ResetLayoutData();
                    cel = cell as ITableCell;
                    if (!cel.Visible)
                        continue;
                    // Border sizes are refreshed here, so the width and height measuring later in
                    // the pass reads values for this device.
                    cel.Attributes.UpdateBorderSizes(pageScale, layoutState.DpiX, layoutState.DpiY);
                    // rowEnd is the first row slot below the cell, taken from RowSpan before any
                    // trim.
                    rowEnd = i + cel.Attributes.RowSpan;
                    colSpan = cel.Attributes.ColSpan;

                    column = 0;
                    lrow = layoutRows[i];
                    // Scans the cells already placed in this slot in list order; column tracks the
                    // first free column after the cells seen so far. Example: with a cell from the
                    // row above at column 0 with ColSpan 1, column becomes 1 and the new cell
                    // lands at column 1.
                    for (addedCount = lrow.Count, u = 0; u < addedCount; u++)
                    {
                        IInternalTableCell addedCell = lrow[u] as IInternalTableCell;
                        ITableCell addedCel = addedCell as ITableCell;
                        if (!addedCel.Visible)
                            continue;
                        // A placed cell that starts past column leaves a gap, so the new cell goes
                        // there.
                        if (column < addedCell.StartingColumn)
                        {
                            // If the cell already carries a starting column, it is first removed
                            // from the column layouts of that span.
                            if (-1 != cell.StartingColumn)
                            {
                                spanEnd = column + cel.Attributes.ColSpan;
                                for (k = column; k < spanEnd; k++)
                                {
                                    columnLayouts[k].Remove(cell);
                                }
                            }
                            cell.StartingColumn = column;
                            // The span is cut to the gap width, and the attribute itself is
                            // changed. Example: with column 1 free, the next placed cell at column
                            // 3 and ColSpan 4, ColSpan becomes 3 - 1 = 2.
                            if ((cell.StartingColumn + colSpan) > addedCell.StartingColumn)
                            {
                                cel.Attributes.ColSpan = addedCell.StartingColumn - column;
                            }
                            spanEnd = column + cel.Attributes.ColSpan;
                            // Columns are added on demand when the span runs past the current
                            // grid, and ColumnCount is updated to match. The first column of the
                            // span is flagged IsMarked and the last IsHidden; later steps use
                            // these flags to decide where spacing goes.
                            for (k = column; k < spanEnd; k++)
                            {
                                if (k > columnLayouts.Count - 1)
                                {
                                    columnLayouts.Add(new ColumnLayout());
                                    layoutState.ColumnCount = columnLayouts.Count;
                                }
                                if (k == column)
                                {
                                    cell.StartingColumn = column;
                                    columnLayouts[k].IsMarked = true;
                                }
                                if (k == spanEnd - 1)
                                {
                                    columnLayouts[k].IsHidden = true;
                                }
                                columnLayouts[k].AddItem(cell);
                            }
                            rowSlots[i].Cells.Add(cell);

                            // The end boundary is recorded only when it exists among the
                            // RowSlotCount + 1 row boundaries.
                            if (rowEnd < layoutState.RowSlotCount + 1)
                                rowSlots[rowEnd].Children.Add(cell);

                            columnSlots[column].OtherItems.Add(cell);
                            if ((column + colSpan) < layoutState.ColumnCount + 1)
                                columnSlots[column + colSpan].ChildItems.Add(cell);
                            // The cell is placed, so the rest of the scan is skipped and the test
                            // below finds a starting column already set.
                            break;
                        }
                        else
                        {
                            // There is no gap before this placed cell, so the search moves past
                            // its span.
                            column = addedCell.StartingColumn + addedCel.Attributes.ColSpan;
                        }
                    }

                    // A StartingColumn still at -1 means no gap was found, so the cell goes at
                    // column, just past the last placed cell, and columns and slot nodes are
                    // created when needed.
                    if (-1 == cell.StartingColumn)
                    {
                        spanEnd = column + cel.Attributes.ColSpan;
                        for (k = column; k < spanEnd; k++)
                        {
                            if (k > columnLayouts.Count - 1)
                            {
                                columnLayouts.Add(new ColumnLayout());
                                layoutState.ColumnCount = columnLayouts.Count;
                            }

                            if (k == column)
                            {
                                cell.StartingColumn = column;
                                columnLayouts[k].IsMarked = true;
                            }
                            if (k == spanEnd - 1)
                            {
                                columnLayouts[k].IsHidden = true;
                            }
                            columnLayouts[k].AddItem(cell);
                        }
                        // Slot nodes are added if the counts from PrepareLayout fell short.
                        if (i > rowSlots.Count - 1)
                            rowSlots.Add(new LayoutNode());
                        rowSlots[i].Cells.Add(cell);
                        if (rowEnd < layoutState.RowSlotCount + 1)
                            rowSlots[rowEnd].Children.Add(cell);

                        if (column > columnSlots.Count - 1)
                            columnSlots.Add(new LayoutNode2());
                        columnSlots[column].OtherItems.Add(cell);
                        if ((column + colSpan) < layoutState.ColumnCount + 1)
                        {
                            if ((column + colSpan) > columnSlots.Count - 1)
                                columnSlots.Add(new LayoutNode2());
                            columnSlots[column + colSpan].ChildItems.Add(cell);
                        }
                    }

                    // The cell is added to every layout row it covers; the first is flagged
                    // IsHidden and the last IsMarked.
                    cell.StartingRow = i;
                    for (k = i; k < rowEnd; k++)
                    {
                        if (!layoutRows[k].IsHidden && k == i)
                            layoutRows[k].IsHidden = true;
                        if (!layoutRows[k].IsMarked && k == rowEnd - 1)
                            layoutRows[k].IsMarked = true;
                        layoutRows[k].AddItem(cell);
                    }

                    // Row i is re-sorted after each addition, because the gap search for the next
                    // cell reads its cells in list order.
                    if (layoutRows[i].Count > 1)
                    {
                        layoutRows[i].Sort();
                    }
                }
            }
            // Column layouts and column slot lists are put in starting-row order.
            // CalculateSlotBounds and the line builders read their first and last entries as the
            // top and bottom.
            for (int i = 0; i < layoutState.ColumnCount; i++)
            {
                columnLayouts[i].Sort(0, columnLayouts[i].Count, startingRowComparer);
            }

            int slotCount = columnSlots.Count;
            for (int i = 0; i < slotCount; i++)
            {
                LayoutNode2 columnSlot = columnSlots[i];
                columnSlot.ChildItems.Sort(0, columnSlot.ChildItems.Count, startingRowComparer);
                columnSlot.OtherItems.Sort(0, columnSlot.OtherItems.Count, startingRowComparer);
            }

            // Row slot lists are sorted with their own default ordering.
            slotCount = rowSlots.Count;
            for (int i = 0; i < slotCount; i++)
            {
                LayoutNode rowSlot = rowSlots[i];
                rowSlot.Children.Sort();
                rowSlot.Cells.Sort();
            }
        }

        /// <summary>
        /// Turns each boundary into a rectangle between the cells that meet there. A column
        /// boundary runs from the right edge of the first cell ending at it to the left edge of the
        /// first cell starting at it, never narrower than three device pixels. It reaches down to
        /// the bottom of the last starting cell. Row boundaries are built the same way, crosswise.
        /// Neighbouring nodes are also linked to each other.
        /// </summary>
        private void CalculateSlotBounds()
        {
            // Three device pixels in layout units; at 96 DPI that is 3 / 96 = 0.03125.
            float minimumWidth = 3.0f / layoutState.DpiX;
            float minimumHeight = 3.0f / layoutState.DpiY;
            RectangleF rect;
            PointF p = PointF.Empty;
            LayoutNode2 prevColumnSlot = null;
            int slotCount = columnSlots.Count;
            for (int i = 0; i < slotCount; i++)
            {
                LayoutNode2 columnSlot = columnSlots[i];
                rect = RectangleF.Empty;

                // The previous slot's Previous gets this slot, and this slot's Next gets the
                // previous one, so Next points back toward the first slot.
                if (null != prevColumnSlot)
                    prevColumnSlot.Previous = columnSlot;
                columnSlot.Next = prevColumnSlot;
                if (columnSlot.ChildItems.Count > 0)
                {
                    rect.X = ((IInternalTableCell)columnSlot.ChildItems[0]).Bounds.Right;
                    rect.Y = ((IInternalTableCell)columnSlot.ChildItems[0]).Bounds.Y;
                }
                else
                {
                    // A boundary with no cell ending at it starts at the left edge, below the
                    // outside top border and the top spacing.
                    p.X = 0;
                    p.Y = layoutState.OutsideBorderTop + layoutState.CellSpacingTop;
                    rect.Location = p;
                }

                if (columnSlot.OtherItems.Count > 0)
                {
                    rect.Width = Math.Max(((IInternalTableCell)columnSlot.OtherItems[0]).Bounds.X - rect.X, minimumWidth);
                    rect.Height = ((IInternalTableCell)columnSlot.OtherItems[columnSlot.OtherItems.Count - 1]).Bounds.Bottom - rect.Y;
                }
                else
                {
                    // With no cell starting here, the width and height are taken from what remains
                    // of the content size, still no smaller than the minimum width.
                    rect.Width = Math.Max((contentSize.Width - rect.X) / layoutState.DpiX, minimumWidth);

                    int lastCount = columnSlot.ChildItems.Count;
                    if (lastCount > 0)
                    {
                        float bottom = ((IInternalTableCell)columnSlot.ChildItems[lastCount - 1]).Bounds.Bottom;
                        rect.Height = bottom - rect.Y;
                    }
                    else
                        rect.Height = contentSize.Height - layoutState.OutsideBorderBottom - layoutState.CellSpacingBottom2 - rect.Y;
                }
                columnSlot.Bounds = rect;
                prevColumnSlot = columnSlot;
            }

            LayoutNode prevRowSlot = null;
            slotCount = rowSlots.Count;
            for (int i = 0; i < slotCount; i++)
            {
                LayoutNode rowSlot = rowSlots[i];
                rect = RectangleF.Empty;

                // Row slots are linked the same way, through Parent and NextSibling.
                if (null != prevRowSlot)
                    prevRowSlot.Parent = rowSlot;
                rowSlot.NextSibling = prevRowSlot;
                if (rowSlot.Children.Count > 0)
                {
                    rect.X = ((IInternalTableCell)rowSlot.Children[0]).Bounds.X;
                    rect.Y = ((IInternalTableCell)rowSlot.Children[0]).Bounds.Bottom;
                }
                else
                {
                    // A row boundary with no cell ending at it starts after the outside left
                    // border and the left spacing.
                    p.X = layoutState.OutsideBorderLeft + CellSpacingLeft;
                    p.Y = 0;
                    rect.Location = p;
                }
                if (rowSlot.Cells.Count > 0)
                {
                    rect.Width = ((IInternalTableCell)rowSlot.Cells[rowSlot.Cells.Count - 1]).Bounds.Right - rect.Left;
                    rect.Height = Math.Max(((IInternalTableCell)rowSlot.Cells[0]).Bounds.Top - rect.Top, minimumHeight);
                }
                else
                {
                    int lastCount = rowSlot.Children.Count;
                    if (lastCount > 0)
                    {
                        float right = ((IInternalTableCell)rowSlot.Children[lastCount - 1]).Bounds.Right;
                        rect.Width = right - rect.Left;
                    }
                    else
                    {
                        rect.Width = contentSize.Width - rect.Left - layoutState.OutsideBorderRight + CellSpacingRight;
                    }
                    rect.Height = Math.Max((contentSize.Height - rect.Top) / layoutState.DpiY, minimumHeight);
                }
                rowSlot.Bounds = rect;
                prevRowSlot = rowSlot;
            }
        }

        /// <summary>
        /// Builds interior rule lines along the boundaries, skipping the first and last. A line
        /// follows the cells that end at the boundary in top-to-bottom order, and it is closed
        /// whenever the next cell does not start where the previous one ended, so gaps get no line.
        /// Each pass runs only when CellSpacing is at most zero and the Rules styles it names are
        /// None.
        /// </summary>
        private void BuildRuleLines()
        {
            ArrayList ruleLines = RenderedBorderLines;
            ruleLines.Clear();
            PointF point = PointF.Empty;
            int slotCount = columnSlots.Count;
            int lastIndex = slotCount - 1;
            int i, cellCount, k;
            ITableCell cell;
            BorderLine border;
            LayoutNode2 columnSlot;
            LayoutNode rowSlot;
            float nextTop;
            RectangleF rect;
            for (i = 0; i < slotCount; i++)
            {
                columnSlot = columnSlots[i];
                if (0 != i && i != lastIndex && 0 >= CellSpacing && RuleStyle.None == attributes.Rules.RightStyle && RuleStyle.None == attributes.Rules.LeftStyle)
                {
                    border = null;
                    rect = (RectangleF)columnSlot.Bounds;
                    point = rect.Location;
                    nextTop = point.Y;
                    for (cellCount = columnSlot.ChildItems.Count, k = 0; k < cellCount; k++)
                    {
                        cell = columnSlot.ChildItems[k] as ITableCell;
                        if (null == border)
                        {
                            border = new BorderLine();
                            border.StartPoint = point;
                            border.Thickness = cell.Attributes.VerticalRuleWidth;
                            border.Color = attributes.Rules.RightColor;
                            border.Style = attributes.Rules.PenStyle(2);
                        }
                        if (Math.Round(nextTop, 2) == Math.Round(((RectangleF)cell.Bounds).Y, 2))
                        {
                            nextTop = ((RectangleF)cell.Bounds).Bottom;
                        }
                        else
                        {
                            point.Y = nextTop;
                            border.EndPoint = point;
                            ruleLines.Add(border);
                            border = null;
                            point.Y = nextTop = ((RectangleF)cell.Bounds).Y;
                        }
                        // A cell reaching the slot bottom closes the current line there, starting
                        // a new one if the previous line was just closed.
                        if (Math.Round(((RectangleF)cell.Bounds).Bottom, 2) == Math.Round(((RectangleF)columnSlot.Bounds).Bottom, 2))
                        {
                            if (null == border)
                            {
                                border = new BorderLine();
                                border.StartPoint = point;
                                border.Thickness = cell.Attributes.HorizontalRuleWidth;
                                border.Color = attributes.Rules.TopColor;
                                border.Style = attributes.Rules.PenStyle(0);
                            }
                            point.Y = ((RectangleF)cell.Bounds).Bottom;
                            border.EndPoint = point;
                            ruleLines.Add(border);
                        }
                    }
                }
            }

            slotCount = rowSlots.Count;
            lastIndex = slotCount - 1;
            for (i = 0; i < slotCount; i++)
            {
                rowSlot = rowSlots[i];
                // Horizontal pass: the same walk over the cells ending at each interior row
                // boundary, left to right.
                if (0 != i && i != lastIndex && 0 >= CellSpacing && RuleStyle.None == attributes.Rules.TopStyle && RuleStyle.None == attributes.Rules.BottomStyle)
                {
                    border = null;
                    rect = (RectangleF)rowSlot.Bounds;
                    point = rect.Location;
                    float nextLeft = point.X;
                    for (cellCount = rowSlot.Children.Count, k = 0; k < cellCount; k++)
                    {
                        cell = rowSlot.Children[k] as ITableCell;
                        if (null == border)
                        {
                            border = new BorderLine();
                            border.StartPoint = point;
                            border.Thickness = cell.Attributes.HorizontalRuleWidth;
                            border.Color = attributes.Rules.TopColor;
                            border.Style = attributes.Rules.PenStyle(0);
                        }
                        if (Math.Round(nextLeft, 2) == Math.Round(((RectangleF)cell.Bounds).Left, 2))
                        {
                            nextLeft = ((RectangleF)cell.Bounds).Right;
                        }
                        else
                        {
                            point.X = nextLeft;
                            border.EndPoint = point;
                            ruleLines.Add(border);
                            border = null;
                            point.X = nextLeft = ((RectangleF)cell.Bounds).Left;
                        }
                        if (Math.Round(((RectangleF)cell.Bounds).Right, 2) == Math.Round(((RectangleF)rowSlot.Bounds).Right, 2))
                        {
                            if (null == border)
                            {
                                border = new BorderLine();
                                border.StartPoint = point;
                                border.Thickness = cell.Attributes.HorizontalRuleWidth;
                                border.Color = attributes.Rules.TopColor;
                                border.Style = attributes.Rules.PenStyle(0);
                            }
                            point.X = ((RectangleF)cell.Bounds).Right;
                            border.EndPoint = point;
                            ruleLines.Add(border);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds BorderLines. The outer left, right, top and bottom lines come from the table
        /// border along Bounds when CalculateOutsideBorder is set. With no cell spacing, each
        /// interior boundary merges the borders of the cells on both sides into shared lines. With
        /// spacing above zero, every visible cell instead renders its own border.
        /// </summary>
        private void BuildBorderLines(float pageScale)
        {
            BorderLines.Clear();
            int index, startIndex = -1, cellCount, otherCount, maxLen;
            PointF point = PointF.Empty;
            BorderLine border;
            ITableCell cell, adjacentCell;
            PointF startPoint, endPoint;
            int slotCount = columnSlots.Count;
            int lastIndex = slotCount - 1;
            LayoutNode2 columnSlot;
            // First: Render Vertical Line

            for (int i = 0; i < slotCount; i++)
            {
                // Boundary 0 and the last boundary carry only the outer border. Interior
                // boundaries carry cell borders only when CellSpacing is at most zero.
                columnSlot = columnSlots[i];
                if (0 == i)
                {
                    if (RuleStyle.None != attributes.Border.LeftStyle && CalculateOutsideBorder)
                    {
                        border = new BorderLine();
                        point.X = Bounds.X;
                        point.Y = Bounds.Y;
                        border.StartPoint = point;
                        point.Y = Bounds.Bottom;
                        border.EndPoint = point;
                        // The thickness is the outside border width from LayoutState2, already
                        // divided by DpiX.
                        border.Thickness = layoutState.OutsideBorderLeft;
                        border.Color = attributes.Border.LeftColor;
                        border.Style = attributes.Border.PenStyle(1);
                        BorderLines.Add(border);
                    }
                }
                else if (i == lastIndex)
                {
                    if (RuleStyle.None != attributes.Border.RightStyle && CalculateOutsideBorder)
                    {
                        border = new BorderLine();
                        point.X = Bounds.Right;
                        point.Y = Bounds.Y;
                        border.StartPoint = point;
                        point.Y = Bounds.Bottom;
                        border.EndPoint = point;
                        border.Thickness = layoutState.OutsideBorderRight;
                        border.Color = attributes.Border.RightColor;
                        border.Style = attributes.Border.PenStyle(2);
                        BorderLines.Add(border);
                    }
                }
                else if (CellSpacing <= 0)
                {
                    // store start index for find match range
                    startIndex = -1;
                    border = null;
                    startPoint = PointF.Empty;
                    // The -1 values are placeholders; every run overwrites them with a cell's top
                    // and bottom before they are used.
                    startPoint.Y = -1;
                    startPoint.X = ((RectangleF)columnSlot.Bounds).X;
                    endPoint = PointF.Empty;
                    endPoint.Y = -1;
                    endPoint.X = ((RectangleF)columnSlot.Bounds).X;
                    cellCount = columnSlot.ChildItems.Count;
                    otherCount = columnSlot.OtherItems.Count;

                    // First pass: the right borders of cells ending at this boundary, in
                    // top-to-bottom order, are merged into runs. A cell without a right border
                    // ends the current run.
                    for (int k = 0; k < cellCount; k++)
                    {
                        cell = columnSlot.ChildItems[k] as ITableCell;
                        if (RuleStyle.None == cell.Attributes.Border.RightStyle)
                        {
                            if (null != border)
                            {
                                index = BorderLines.Add(border);
                                if (startIndex == -1)
                                    startIndex = index;
                                border = null;
                            }
                            continue;
                        }
                        startPoint.Y = ((RectangleF)cell.Bounds).Y;
                        endPoint.Y = ((RectangleF)cell.Bounds).Bottom;
                        if (null == border)
                        {
                            border = new BorderLine();
                            border.Color = cell.Attributes.Border.RightColor;
                            border.Style = cell.Attributes.Border.PenStyle(1);
                            // The thickness is the margin width divided by DpiX, the same scale as
                            // the outside border.
                            border.Thickness = cell.Attributes.Border.GetMargins(pageScale).Right / layoutState.DpiX;
                            border.StartPoint = startPoint;
                            border.EndPoint = endPoint;
                        }
                        else if (Math.Round(((RectangleF)cell.Bounds).Y, 2) == Math.Round(border.EndPoint.Y, 2))
                        {
                            // same column spans
                            border.EndPoint = endPoint;
                        }
                        else
                        {
                            index = BorderLines.Add(border);
                            if (startIndex == -1)
                                startIndex = index;
                            border = new BorderLine();
                            border.Color = cell.Attributes.Border.RightColor;
                            border.Style = cell.Attributes.Border.PenStyle(2);
                            border.Thickness = cell.Attributes.Border.GetMargins(pageScale).Right / layoutState.DpiX;
                            border.StartPoint = startPoint;
                            border.EndPoint = endPoint;
                        }
                    }
                    if (null != border)
                    {
                        index = BorderLines.Add(border);
                        if (startIndex == -1)
                            startIndex = index;
                        border = null;
                    }
                    // maxLen is taken before the second pass, so lines added by that pass are not
                    // compared against.
                    maxLen = BorderLines.Count;
                    // Second pass: each left border of a cell starting at this boundary is
                    // compared with the first run this boundary produced. Inside that run nothing
                    // changes, touching either end extends it, and otherwise the cell's border is
                    // added as its own line. When the first pass added no runs, these borders are
                    // skipped.
                    for (int l = 0; l < otherCount; l++)
                    {
                        adjacentCell = columnSlot.OtherItems[l] as ITableCell;
                        if (RuleStyle.None == adjacentCell.Attributes.Border.LeftStyle)
                            continue;
                        if (startIndex == -1)
                            continue;
                        for (index = startIndex; index < maxLen; index++)
                        {
                            border = BorderLines[index] as BorderLine;
                            if (((RectangleF)adjacentCell.Bounds).Y >= border.StartPoint.Y && ((RectangleF)adjacentCell.Bounds).Bottom <= border.EndPoint.Y)
                            {
                                // the line already covers the cell bounds
                                break;
                            }
                            else if (((RectangleF)adjacentCell.Bounds).Bottom == border.StartPoint.Y)
                            {
                                startPoint.Y = ((RectangleF)adjacentCell.Bounds).Y;
                                border.StartPoint = startPoint;
                                break;
                            }
                            else if (((RectangleF)adjacentCell.Bounds).Y == border.EndPoint.Y)
                            {
                                endPoint.Y = ((RectangleF)adjacentCell.Bounds).Bottom;
                                border.EndPoint = endPoint;
                                break;
                            }
                            else
                            {
                                border = new BorderLine();
                                border.Color = adjacentCell.Attributes.Border.LeftColor;
                                border.Style = adjacentCell.Attributes.Border.PenStyle(1);
                                border.Thickness = adjacentCell.Attributes.Border.GetMargins(pageScale).Left / layoutState.DpiX;
                                startPoint.Y = ((RectangleF)adjacentCell.Bounds).Y;
                                border.StartPoint = startPoint;
                                endPoint.Y = ((RectangleF)adjacentCell.Bounds).Bottom;
                                border.EndPoint = endPoint;
                                BorderLines.Add(border);
                                break;
                            }
                        }
                    }
                }
            }

            // Second: Render Horizontal Line
            slotCount = rowSlots.Count;
            // Horizontal lines follow the same scheme over the row boundaries: bottom borders of
            // cells ending at a boundary form runs, then top borders of cells starting there are
            // merged in.
            lastIndex = slotCount - 1;
            for (int i = 0; i < slotCount; i++)
            {
                LayoutNode rowSlot = rowSlots[i];

                if (0 == i)
                {
                    if ((RuleStyle.None != attributes.Border.TopStyle) && CalculateOutsideBorder)
                    {
                        border = new BorderLine();
                        point.X = Bounds.X;
                        point.Y = Bounds.Y;
                        border.StartPoint = point;
                        point.X = Bounds.Right;
                        border.EndPoint = point;
                        border.Thickness = layoutState.OutsideBorderTop;
                        border.Style = attributes.Border.PenStyle(0);
                        border.Color = attributes.Border.TopColor;
                        BorderLines.Add(border);
                    }
                }
                else if (i == lastIndex)
                {
                    if ((RuleStyle.None != attributes.Border.BottomStyle) && CalculateOutsideBorder)
                    {
                        border = new BorderLine();
                        point.X = Bounds.X;
                        point.Y = Bounds.Bottom;
                        border.StartPoint = point;
                        point.X = Bounds.Right;
                        border.EndPoint = point;
                        border.Thickness = layoutState.OutsideBorderBottom;
                        border.Style = attributes.Border.PenStyle(1);
                        border.Color = attributes.Border.BottomColor;
                        BorderLines.Add(border);
                    }
                }
                else if (CellSpacing <= 0)
                {
                    // store start index for find match range
                    startIndex = -1;
                    border = null;
                    startPoint = PointF.Empty;
                    startPoint.Y = ((RectangleF)rowSlot.Bounds).Y;
                    startPoint.X = -1;
                    endPoint = PointF.Empty;
                    endPoint.Y = ((RectangleF)rowSlot.Bounds).Y;
                    endPoint.X = -1;
                    cellCount = rowSlot.Children.Count;
                    otherCount = rowSlot.Cells.Count;

                    for (int j = 0; j < cellCount; j++)
                    {
                        cell = rowSlot.Children[j] as ITableCell;
                        if (RuleStyle.None != cell.Attributes.Border.BottomStyle)
                        {
                            startPoint.X = ((RectangleF)cell.Bounds).X;
                            endPoint.X = ((RectangleF)cell.Bounds).Right;
                            if (null == border)
                            {
                                border = new BorderLine();
                                border.Color = cell.Attributes.Border.BottomColor;
                                border.Style = cell.Attributes.Border.PenStyle(3);
                                border.Thickness = cell.Attributes.Border.GetMargins(pageScale).Bottom / layoutState.DpiY;
                                border.StartPoint = startPoint;
                                border.EndPoint = endPoint;
                            }
                            else if (Math.Round(((RectangleF)cell.Bounds).X, 2) == Math.Round(border.EndPoint.X, 2))
                            {
                                // column spans
                                border.EndPoint = endPoint;
                            }
                            else
                            {
                                index = BorderLines.Add(border);
                                if (startIndex == -1)
                                    startIndex = index;
                                border = new BorderLine();
                                border.Color = cell.Attributes.Border.BottomColor;
                                border.Style = cell.Attributes.Border.PenStyle(3);
                                border.Thickness = cell.Attributes.Border.GetMargins(pageScale).Bottom / layoutState.DpiY;
                                border.StartPoint = startPoint;
                                border.EndPoint = endPoint;
                            }
                        }
                        else
                        {
                            if (null != border)
                            {
                                index = BorderLines.Add(border);
                                if (startIndex == -1)
                                    startIndex = index;
                                border = null;
                            }
                        }
                    }
                    if (null != border)
                    {
                        index = BorderLines.Add(border);
                        if (startIndex == -1)
                            startIndex = index;
                        border = null;
                    }
                    // Again captured first, so top-border lines added below are not matched
                    // against.
                    maxLen = BorderLines.Count;
                    for (int j = 0; j < otherCount; j++)
                    {
                        adjacentCell = rowSlot.Cells[j] as ITableCell;
                        if (RuleStyle.None == adjacentCell.Attributes.Border.TopStyle)
                            continue;
                        if (startIndex == -1)
                            continue;
                        for (index = startIndex; index < maxLen; index++)
                        {
                            border = BorderLines[index] as BorderLine;
                            if (((RectangleF)adjacentCell.Bounds).X >= border.StartPoint.X && ((RectangleF)adjacentCell.Bounds).Right <= border.EndPoint.X)
                            {
                                // the line already covers the cell bounds
                                break;
                            }
                            else if (((RectangleF)adjacentCell.Bounds).Right == border.StartPoint.X)
                            {
                                startPoint.X = ((RectangleF)adjacentCell.Bounds).X;
                                border.StartPoint = startPoint;
                                break;
                            }
                            else if (((RectangleF)adjacentCell.Bounds).X == border.EndPoint.X)
                            {
                                endPoint.X = ((RectangleF)adjacentCell.Bounds).Right;
                                border.EndPoint = endPoint;
                                break;
                            }
                            else
                            {
                                border = new BorderLine();
                                border.Color = adjacentCell.Attributes.Border.TopColor;
                                border.Style = adjacentCell.Attributes.Border.PenStyle(0);
                                border.Thickness = adjacentCell.Attributes.Border.GetMargins(pageScale).Top / layoutState.DpiX;
                                startPoint.X = ((RectangleF)adjacentCell.Bounds).X;
                                border.StartPoint = startPoint;
                                endPoint.X = ((RectangleF)adjacentCell.Bounds).Right;
                                border.EndPoint = endPoint;
                                BorderLines.Add(border);
                                break;
                            }
                        }
                    }
                }
            }

            // With cell spacing, each visible cell's border is drawn around its own bounds, so
            // nothing is merged between neighbours.
            if (CellSpacing > 0)
            {
                foreach (Row row in rows)
                {
                    if (row.Visible)
                    {
                        foreach (object item in row.Cells)
                        {
                            cell = item as ITableCell;
                            if (cell.Visible && null != cell.Attributes.Border)
                                cell.Attributes.Border.Render(BorderLines, cell.Bounds, layoutState.DpiX, layoutState.DpiY, layoutState.PageScale);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the grid ready for a pass. Returns false when there are no columns or no visible
        /// rows; the caller then stops, and results from the previous pass, such as contentSize and
        /// the line lists, stay as they were. Otherwise it collects the visible rows, clears their
        /// LastRowToRender flags and sizes the reusable collections.
        /// </summary>
        private bool PrepareLayout()
        {
            layoutState.ColumnCount = GetColumnCount();
            if (layoutState.ColumnCount < 1)
                return false;

            int rowCount = Rows.Count;
            // A new list is made each pass, sized for all rows, and then filled with the visible
            // ones only.
            layoutState.VisibleRows = new ArrayList(rowCount);
            for (int i = 0; i < rowCount; i++)
            {
                Row row = rows[i];
                if (!row.Visible)
                    continue;
                row.LastRowToRender = false;
                layoutState.VisibleRows.Add(row);
            }

            layoutState.VisibleRowCount = layoutState.VisibleRows.Count;
            if (layoutState.VisibleRowCount < 1)
                return false;

            // The collections are rebuilt only when too small; otherwise extra entries are removed
            // and the rest are reset. Example: 3 columns and 2 row slots leave 3 column layouts, 2
            // layout rows, 4 column slots and 3 row slots.
            int c;
            if (null == columnLayouts || layoutState.ColumnCount > columnLayouts.Count)
            {
                columnLayouts = new ColumnLayoutCollection(layoutState.ColumnCount);
                for (c = 0; c < layoutState.ColumnCount; c++)
                {
                    columnLayouts.Add(new ColumnLayout());
                }
            }
            else
            {
                columnLayouts.RemoveRange(layoutState.ColumnCount, columnLayouts.Count - layoutState.ColumnCount);
                for (c = 0; c < layoutState.ColumnCount; c++)
                {
                    columnLayouts[c].Reset();
                }
            }

            // Row slots are counted from the visible rows, so spans that overhang the last row get
            // slots too.
            layoutState.RowSlotCount = CountRowSlots(layoutState.VisibleRows);
            if (null == layoutRows || layoutState.RowSlotCount > layoutRows.Count)
            {
                layoutRows = new LayoutRowCollection(layoutState.RowSlotCount);
                for (c = 0; c < layoutState.RowSlotCount; c++)
                {
                    layoutRows.Add(new LayoutRow());
                }
            }
            else
            {
                layoutRows.RemoveRange(layoutState.RowSlotCount, layoutRows.Count - layoutState.RowSlotCount);
                for (c = 0; c < layoutState.RowSlotCount; c++)
                {
                    layoutRows[c].Reset();
                }
            }

            if (null == columnSlots || layoutState.ColumnCount + 1 > columnSlots.Count)
            {
                columnSlots = new LayoutNodeCollection(layoutState.ColumnCount + 1);
                for (c = 0; c < layoutState.ColumnCount + 1; c++)
                {
                    columnSlots.Add(new LayoutNode2());
                }
            }
            else
            {
                if (columnSlots.Count > layoutState.ColumnCount + 1)
                    columnSlots.RemoveRange(layoutState.ColumnCount + 1, columnSlots.Count - (layoutState.ColumnCount + 1));
                for (c = 0; c < layoutState.ColumnCount + 1; c++)
                {
                    columnSlots[c].Reset();
                }
            }

            if (null == rowSlots || layoutState.RowSlotCount + 1 > rowSlots.Count)
            {
                rowSlots = new LayoutNodeList(layoutState.RowSlotCount + 1);
                for (c = 0; c < layoutState.RowSlotCount + 1; c++)
                {
                    rowSlots.Add(new LayoutNode());
                }
            }
            else
            {
                if (rowSlots.Count > layoutState.RowSlotCount + 1)
                    rowSlots.RemoveRange(layoutState.RowSlotCount + 1, rowSlots.Count - (layoutState.RowSlotCount + 1));
                for (c = 0; c < layoutState.RowSlotCount + 1; c++)
                {
                    rowSlots[c].Reset();
                }
            }
            return true;
        }

        /// <summary>
        /// Positions the cells slot by slot. Each visible cell adds CellSpacingLeft2 before it and
        /// its width plus CellSpacingRight2 after it, and the widest x becomes the content width.
        /// Example: spacing 0.02 on both sides and widths 1 and 2 put the cells at 0.04 and 1.08,
        /// with x reaching 3.10, so the content width is 3.10 + 0.02 = 3.12.
        /// </summary>
        private void CalculateCellBounds()
        {
            RectangleF bound;
            float top = layoutState.CellSpacingBottom2, colPosition, width = 0;
            if (CalculateOutsideBorder)
                top += layoutState.OutsideBorderLeft;
            if (null != SizeCalculating)
            {
                SizeCalculating(this, EventArgs.Empty);
            }
            LayoutRow row;
            for (int r = 0; r < layoutState.RowSlotCount; r++)
            {
                colPosition = layoutState.CellSpacingRight2;
                if (CalculateOutsideBorder)
                    colPosition += layoutState.OutsideBorderLeft;
                top += layoutState.CellSpacingTop;
                row = layoutRows[r];
                for (int i = 0; i < row.Count; i++)
                {
                    IInternalTableCell cel = row[i] as IInternalTableCell;
                    if (((ITableCell)cel).Visible)
                    {
                        colPosition += layoutState.CellSpacingLeft2;
                        // Only cells whose Bounds is still empty are placed, so a spanning cell is
                        // positioned in the first slot it appears in. Later slots just step past
                        // its width.
                        if (cel.Bounds.IsEmpty)
                        {
                            bound = RectangleF.Empty;
                            bound.X = colPosition;
                            bound.Y = top;
                            bound.Width = cel.ActualWidth;
                            bound.Height = cel.ActualHeight;
                            cel.Bounds = bound;
                        }
                        colPosition += cel.Bounds.Width + layoutState.CellSpacingRight2;
                        if (colPosition > width)
                            width = colPosition;
                    }
                }
                // Each slot adds its height and CellSpacingBottom2, after the CellSpacingTop added
                // at its start.
                top += layoutRows[r].ActualHeight + layoutState.CellSpacingBottom2;
            }
            if (CalculateOutsideBorder)
            {
                width += layoutState.OutsideBorderRight;
                top += layoutState.OutsideBorderBottom;
            }
            contentSize = SizeF.Empty;
            contentSize.Width = width + layoutState.CellSpacingLeft2;
            contentSize.Height = top + layoutState.CellSpacingTop;
        }

        /// <summary>
        /// Gives each visible layout row a horizontal strip of its height, MinimumExtent wide.
        /// CellSpacingTop is added before slots where a cell starts, and CellSpacingBottom2 after
        /// slots where one ends. Slots beyond the visible row count are not assigned here.
        /// </summary>
        private void CalculateRowBounds()
        {
            RectangleF rowBounds = RectangleF.Empty;
            rowBounds.Width = MinimumExtent;
            if (CalculateOutsideBorder)
            {
                rowBounds.Y += layoutState.OutsideBorderTop + layoutState.CellSpacingBottom2;
            }
            else
                rowBounds.Y += layoutState.CellSpacingBottom2;
            LayoutRow row;
            for (int i = 0; i < layoutState.VisibleRowCount; i++)
            {
                row = layoutRows[i];
                if (row.IsHidden)
                    rowBounds.Y += layoutState.CellSpacingTop;
                rowBounds.Height = row.ActualHeight;
                row.AssignedBounds = rowBounds;
                rowBounds.Y += row.ActualHeight;
                if (row.IsMarked)
                    rowBounds.Y += layoutState.CellSpacingBottom2;
            }
        }

        /// <summary>
        /// Automatic layout: measures each visible cell's least and greatest width and derives min
        /// and max weights for every column. It then widens columns under spanning cells and
        /// chooses the column widths from the table width or the available width. Row heights,
        /// bounds, slots and lines follow in the same order as in OnFixedLayout.
        /// </summary>
        protected void OnAutoLayout(DeviceInfo deviceInfo)
        {
            try
            {
                layoutState.Reset2();
                if (!PrepareLayout())
                    return;
                // Runs after PrepareLayout, so a pass that stops early leaves the zeros set by
                // Reset2.
                layoutState.Initialize(deviceInfo, this);
                float pageScale = deviceInfo.PageScale;
                AssignCellSlots(pageScale);

                if (null != LayoutStarting)
                {
                    LayoutStarting(this, EventArgs.Empty);
                }
                ColumnLayout columnLayout;
                Column column;
                ITableCell tableCell;
                float minWidth, maxWidth, padding, specifiedWidth, share;
                for (int r = 0; r < layoutState.VisibleRowCount; r++)
                {
                    Row row = layoutState.VisibleRows[r] as Row;
                    if (!row.Visible)
                        continue;
                    foreach (IInternalTableCell cell in row.Cells)
                    {
                        tableCell = cell as ITableCell;
                        if (!tableCell.Visible)
                            continue;
                        // A cell's MinWidth and MaxWidth are its content widths plus padding and
                        // border, and an explicit cell width raises both to at least that width.
                        // Example, leaving padding and border out: content from 0.5 to 2.0 with
                        // width 1.0 gives MinWidth 1.0 and MaxWidth 2.0.
                        minWidth = cell.CalculateMinWidth(deviceInfo, false) + tableCell.Attributes.HorizontalBorderSize;
                        maxWidth = cell.CalculateMaxWidth(deviceInfo, false) + tableCell.Attributes.HorizontalBorderSize;
                        if (!tableCell.Attributes.Padding.SameAsWholeTable)
                        {
                            tableCell.Attributes.Padding.UpdateCachedPixels(deviceInfo.DpiX, AvailableWidth);
                            padding = tableCell.Attributes.Padding.LeftPixels + tableCell.Attributes.Padding.RightPixels;
                            minWidth += padding;
                            maxWidth += padding;
                        }
                        else
                        {
                            minWidth += layoutState.HorizontalPadding;
                            maxWidth += layoutState.HorizontalPadding;
                        }
                        minWidth += tableCell.Attributes.HorizontalBorderSize;
                        maxWidth += tableCell.Attributes.HorizontalBorderSize;
                        if (tableCell.Attributes.Width.Type != UnitType.Auto)
                        {
                            specifiedWidth = tableCell.Attributes.Width.Resolve(deviceInfo.DpiX, AvailableWidth);
                            cell.MinWidth = Math.Max(minWidth, specifiedWidth);
                            cell.MaxWidth = Math.Max(maxWidth, specifiedWidth);
                        }
                        else
                        {
                            cell.MinWidth = minWidth;
                            cell.MaxWidth = maxWidth;
                        }
                    }
                }

                // Column weights come from single-column cells only: WeightX is the largest
                // MinWidth and WeightY the largest MaxWidth. An explicit column width, when the
                // Columns collection has that column, is the starting minimum.
                int layoutCount = columnLayouts.Count;
                int columnCount = Columns.Count;
                for (int m = 0; m < layoutCount; m++)
                {
                    columnLayout = columnLayouts[m];
                    if (m < columnCount)
                        column = columns[m];
                    else
                        column = null;

                    minWidth = 0;
                    maxWidth = 0;
                    if (null != column && column.Attributes.Width.Type != UnitType.Auto)
                    {
                        minWidth = column.Attributes.Width.Resolve(deviceInfo.DpiX, AvailableWidth);
                    }
                    foreach (IInternalTableCell cell in columnLayout)
                    {
                        tableCell = cell as ITableCell;
                        if (tableCell.Visible && tableCell.Attributes.ColSpan <= 1)
                        {
                            minWidth = Math.Max(cell.MinWidth, minWidth);
                            maxWidth = Math.Max(cell.MaxWidth, maxWidth);
                        }
                    }
                    columnLayout.WeightX = minWidth;
                    columnLayout.WeightY = maxWidth;
                }

                float minSum, maxSum;
                int firstColumn, endColumn;
                // A spanning cell whose needs exceed the sum of its columns spreads the shortfall
                // evenly. Example: MinWidth 3 over columns with WeightX 1.0 and 1.2 adds (3 - 2.2)
                // / 2 = 0.4 to each.
                for (int r = 0; r < layoutState.RowSlotCount; r++)
                {
                    LayoutRow layoutRow = layoutRows[r];
                    foreach (IInternalTableCell cell in layoutRow)
                    {
                        tableCell = cell as ITableCell;
                        if (tableCell.Visible && tableCell.Attributes.ColSpan >= 2)
                        {
                            firstColumn = cell.StartingColumn;
                            endColumn = firstColumn + tableCell.Attributes.ColSpan;
                            minSum = 0;
                            maxSum = 0;
                            for (int m = firstColumn; m < endColumn; m++)
                            {
                                columnLayout = columnLayouts[m];
                                minSum += columnLayout.WeightX;
                                maxSum += columnLayout.WeightY;
                            }
                            if (cell.MinWidth > minSum)
                            {
                                share = (cell.MinWidth - minSum) / tableCell.Attributes.ColSpan;
                                for (int m = firstColumn; m < endColumn; m++)
                                {
                                    columnLayout = columnLayouts[m];
                                    columnLayout.WeightX += share;
                                }
                            }
                            if (cell.MaxWidth > maxSum)
                            {
                                share = (cell.MaxWidth - maxSum) / tableCell.Attributes.ColSpan;
                                for (int m = firstColumn; m < endColumn; m++)
                                {
                                    columnLayout = columnLayouts[m];
                                    columnLayout.WeightY += share;
                                }
                            }
                        }
                    }
                }

                float minTotal = 0, maxTotal = 0;
                // Horizontal space that is not column width: outside borders and spacing at the
                // table's right edge, before every column where a cell starts and after every
                // column where one ends, plus HorizontalCellSpacing.
                float spacing = layoutState.CellSpacingRight2 + layoutState.OutsideBorderRight;
                for (int m = 0; m < layoutState.ColumnCount; m++)
                {
                    columnLayout = columnLayouts[m];
                    if (columnLayout.IsMarked)
                    {
                        spacing += layoutState.CellSpacingLeft2 + layoutState.OutsideBorderLeft;
                    }
                    if (columnLayout.IsHidden)
                    {
                        spacing += layoutState.CellSpacingRight2 + layoutState.OutsideBorderRight;
                    }
                    minTotal += columnLayout.WeightX;
                    maxTotal += columnLayout.WeightY;
                }
                spacing += layoutState.HorizontalCellSpacing;
                // An explicit table width spreads any room beyond the minimums evenly over the
                // columns; without room, the columns keep their minimums.
                if (attributes.Width.Type != UnitType.Auto)
                {
                    if (layoutState.ResolvedWidth > (minTotal + spacing))
                    {
                        share = (layoutState.ResolvedWidth - (minTotal + spacing)) / layoutState.ColumnCount;
                        for (int m = 0; m < layoutState.ColumnCount; m++)
                        {
                            columnLayout = columnLayouts[m];
                            columnLayout.Spacing = columnLayout.WeightX + share;
                        }
                    }
                    else
                    {
                        for (int m = 0; m < layoutState.ColumnCount; m++)
                        {
                            columnLayout = columnLayouts[m];
                            columnLayout.Spacing = columnLayout.WeightX;
                        }
                    }
                }
                else if ((maxTotal + spacing) < AvailableWidth)
                {
                    // With an automatic width, every column gets its greatest width when the total
                    // plus spacing fits within AvailableWidth.
                    for (int m = 0; m < layoutState.ColumnCount; m++)
                    {
                        columnLayout = columnLayouts[m];
                        columnLayout.Spacing = columnLayout.WeightY;
                    }
                }
                else
                {
                    // Otherwise the columns get their minimums plus an even share of what is left.
                    // Example: AvailableWidth 6, spacing 0.2 and minimums totalling 3.8 over two
                    // columns give each 1.0 extra. With the default AvailableWidth of -1, neither
                    // test holds and the columns keep their minimums.
                    if (AvailableWidth > (minTotal + spacing))
                    {
                        share = (AvailableWidth - (minTotal + spacing)) / layoutState.ColumnCount;
                        for (int m = 0; m < layoutState.ColumnCount; m++)
                        {
                            columnLayout = columnLayouts[m];
                            columnLayout.Spacing = columnLayout.WeightX + share;
                        }
                    }
                    else
                    {
                        for (int m = 0; m < layoutState.ColumnCount; m++)
                        {
                            columnLayout = columnLayouts[m];
                            columnLayout.Spacing = columnLayout.WeightX;
                        }
                    }
                }

                // Column positions accumulate from the left edge, with HorizontalCellSpacing
                // inserted before each column where a cell starts; the height is only a
                // placeholder.
                RectangleF columnBounds = RectangleF.Empty;
                columnBounds.Height = MinimumExtent;
                if (CalculateOutsideBorder)
                    columnBounds.X += layoutState.OutsideBorderLeft;
                for (int m = 0; m < layoutState.ColumnCount; m++)
                {
                    columnLayout = columnLayouts[m];
                    columnBounds.Width = columnLayout.Spacing;
                    if (columnLayout.IsMarked)
                        columnBounds.X += layoutState.HorizontalCellSpacing;
                    columnLayout.AssignedBounds = columnBounds;
                    columnBounds.X += columnLayout.Spacing;
                }

                for (int r = 0; r < layoutState.VisibleRowCount; r++)
                {
                    LayoutRow layoutRow = layoutRows[r];
                    foreach (IInternalTableCell cell in layoutRow)
                    {
                        // The width is summed only while ActualWidth is still 0, so a cell listed
                        // in several slots is measured once. Example: ColSpan 2 over widths 1.0
                        // and 1.5, with some cell ending at the first column and spacing 0.04,
                        // gives 2.54.
                        if (0 == cell.ActualWidth)
                        {
                            tableCell = cell as ITableCell;
                            if (tableCell.Visible)
                            {
                                float cellWidth = 0;
                                int spanEnd = cell.StartingColumn + tableCell.Attributes.ColSpan;
                                for (int m = cell.StartingColumn; m < spanEnd; m++)
                                {
                                    cellWidth += columnLayouts[m].Spacing;
                                    if (m != spanEnd - 1 && columnLayouts[m].IsHidden)
                                    {
                                        cellWidth += layoutState.HorizontalCellSpacing;
                                    }
                                }
                                cell.ActualWidth = cellWidth;
                            }
                        }
                    }
                }

                float rowSpacing = CalculateRowHeights(deviceInfo);
                // With an automatic table height, the resolved height becomes the total of the row
                // heights.
                if (Attributes.Height.Type == UnitType.Auto)
                {
                    layoutState.ResolvedHeight = layoutState.TotalRowHeight;
                }
                else
                {
                    // A specified table height larger than the total row height plus the row
                    // spacing is spread evenly over the visible rows. A smaller one is ignored, so
                    // rows never shrink below their content.
                    float tableHeight = Attributes.Height.ResolveVertical(deviceInfo.DpiY, AvailableHeight);
                    if (tableHeight > layoutState.TotalRowHeight + rowSpacing)
                    {
                        share = (tableHeight - layoutState.TotalRowHeight - rowSpacing) / layoutState.VisibleRowCount;
                        for (int r = 0; r < layoutState.VisibleRowCount; r++)
                        {
                            LayoutRow layoutRow = layoutRows[r];
                            layoutRow.ActualHeight += share;
                        }
                    }
                }

                // Row bounds are assigned after any extra height has been added, so the strips
                // match the final heights.
                CalculateRowBounds();

                for (int r = 0; r < layoutState.VisibleRowCount; r++)
                {
                    LayoutRow layoutRow = layoutRows[r];
                    for (int k = 0; k < layoutRow.Count; k++)
                    {
                        IInternalTableCell cell = layoutRow[k] as IInternalTableCell;
                        tableCell = cell as ITableCell;
                        // A cell's height is the sum of the heights of the slots it spans, plus
                        // VerticalCellSpacing after each spanned slot where some cell ends, except
                        // the last; a RowSpan of -1 counts as one. Example: slots of 0.5 and 0.7,
                        // the first marked, with spacing 0.04 give 1.24.
                        if (tableCell.Visible && 0 == cell.ActualHeight)
                        {
                            float cellHeight = 0;
                            int rowIndex = cell.StartingRow;
                            int spanEnd = (-1 == tableCell.Attributes.RowSpan) ? rowIndex + 1 : rowIndex + tableCell.Attributes.RowSpan;
                            for (; rowIndex < spanEnd; rowIndex++)
                            {
                                cellHeight += layoutRows[rowIndex].ActualHeight;
                                if (tableCell.Attributes.RowSpan > 1 && rowIndex != spanEnd - 1 && layoutRows[rowIndex].IsMarked)
                                {
                                    cellHeight += layoutState.VerticalCellSpacing;
                                }
                            }
                            cell.ActualHeight = cellHeight;
                        }
                    }
                }

                // Positioning needs every ActualWidth and ActualHeight, so it comes after both
                // loops.
                CalculateCellBounds();

                // Slot rectangles are skipped only when border layout is on and cell spacing is
                // above zero.
                if (!(UseBorderLayout && CellSpacing > 0))
                    CalculateSlotBounds();

                if (!UseBorderLayout)
                    BuildRuleLines();
                // Border lines are rebuilt on every completed pass, whatever the flags above.
                BuildBorderLines(deviceInfo.PageScale);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fixed layout: column widths come from explicit widths only. Each column takes its own
        /// width or, failing that, the width of the first visible row's cell covering it, split
        /// evenly across that cell's span. The remaining width is shared among the other columns.
        /// Unlike OnAutoLayout, it neither measures cell content widths nor raises LayoutStarting.
        /// </summary>
        protected void OnFixedLayout(DeviceInfo deviceInfo)
        {
            try
            {
                layoutState.Reset2();
                if (!PrepareLayout())
                    return;
                layoutState.Initialize(deviceInfo, this);
                float pageScale = deviceInfo.PageScale;
                AssignCellSlots(pageScale);

                int fixedColumnCount = 0;
                int columnCount = Columns.Count;
                float fixedColumnWidth = 0;
                IInternalTableCell cell;
                ITableCell tableCell;
                ColumnLayout columnLayout;
                Column column;
                Row firstRow;
                int c;
                for (c = 0; c < layoutState.ColumnCount; c++)
                {
                    columnLayout = columnLayouts[c];
                    if (c < columnCount)
                    {
                        column = columns[c];
                        columnLayout.AssignedColumn = column;
                    }
                    else
                    {
                        column = null;
                    }
                    // A width set on the column wins over a cell width. Example: a first-row cell
                    // 3.0 wide spanning three columns gives each column 1.0.
                    if (null != column && column.Attributes.Width.Type != UnitType.Auto)
                    {
                        columnLayout.WeightY = columnLayout.WeightX = column.Attributes.Width.Resolve(deviceInfo.DpiX, AvailableWidth);
                        fixedColumnCount++;
                        fixedColumnWidth += columnLayout.WeightY;
                    }
                    else
                    {
                        // Only the first visible row is consulted, so cells in later rows cannot
                        // set widths in this mode.
                        firstRow = (Row)layoutState.VisibleRows[0];
                        for (int k = 0; k < firstRow.Cells.Count; k++)
                        {
                            cell = firstRow.Cells[k] as IInternalTableCell;
                            tableCell = cell as ITableCell;
                            if (tableCell.Visible && c >= cell.StartingColumn && c < (cell.StartingColumn + tableCell.Attributes.ColSpan) && tableCell.Attributes.Width.Type != UnitType.Auto)
                            {
                                columnLayout.WeightY = columnLayout.WeightX = tableCell.Attributes.Width.Resolve(deviceInfo.DpiX, AvailableWidth) / tableCell.Attributes.ColSpan;
                                fixedColumnCount++;
                                fixedColumnWidth += columnLayout.WeightY;
                                break;
                            }
                        }
                    }
                }
                // Non-column space: CellSpacingRight2 and CellSpacingLeft2 once each,
                // CellSpacingLeft2 for each column where a cell starts, CellSpacingRight2 for each
                // column where one ends, and the outside borders when CalculateOutsideBorder is
                // set.
                float spacing = layoutState.CellSpacingRight2;
                for (c = 0; c < layoutState.ColumnCount; c++)
                {
                    columnLayout = columnLayouts[c];
                    if (columnLayout.IsMarked)
                    {
                        spacing += layoutState.CellSpacingLeft2;
                    }
                    if (columnLayout.IsHidden)
                    {
                        spacing += layoutState.CellSpacingRight2;
                    }
                }
                spacing += layoutState.CellSpacingLeft2;
                if (CalculateOutsideBorder)
                    spacing += layoutState.OutsideBorderHorizontal;
                // remaining is what the resolved width leaves for the automatic columns after
                // spacing and fixed widths.
                float remaining = layoutState.ResolvedWidth - spacing - fixedColumnWidth;
                int autoColumnCount = layoutState.ColumnCount - fixedColumnCount;
                float share;
                // Overflow test, rounded to two decimals: every automatic column must be able to
                // get MinimumExtent. Example: resolved width 4, spacing 0.2 and fixed widths of
                // 3.7 leave 0.1, less than 2 * 0.25 for two automatic columns, so this branch
                // runs.
                if (Math.Round(remaining, 2) - autoColumnCount * MinimumExtent < 0)
                {
                    if (FixedWidth)
                    {
                        // With FixedWidth every column, fixed ones included, gets an equal share
                        // of the width less spacing.
                        share = (layoutState.ResolvedWidth - spacing) / layoutState.ColumnCount;
                        for (c = 0; c < layoutState.ColumnCount; c++)
                        {
                            columnLayout = columnLayouts[c];
                            columnLayout.Spacing = columnLayout.WeightX = columnLayout.WeightY = share;
                        }
                    }
                    else
                    {
                        // Otherwise, columns not flagged IsDirty drop to MinimumExtent and the
                        // others keep WeightX, so the columns can add up to more than the resolved
                        // width.
                        for (c = 0; c < layoutState.ColumnCount; c++)
                        {
                            columnLayout = columnLayouts[c];
                            if (!columnLayout.IsDirty)
                            {
                                columnLayout.Spacing = columnLayout.WeightX = columnLayout.WeightY = MinimumExtent;
                            }
                            else
                                columnLayout.Spacing = columnLayout.WeightX;
                        }
                    }
                }
                else if (autoColumnCount > 0)
                {
                    // Automatic columns not flagged IsDirty share remaining evenly. Example:
                    // resolved width 6, spacing 0.2 and one fixed column of 1.8 leave 4.0, so two
                    // automatic columns get 2.0 each.
                    share = remaining / autoColumnCount;
                    for (c = 0; c < layoutState.ColumnCount; c++)
                    {
                        columnLayout = columnLayouts[c];
                        if (!columnLayout.IsDirty)
                            columnLayout.WeightX = columnLayout.WeightY = share;
                        columnLayout.Spacing = columnLayout.WeightX;
                    }
                }
                else
                {
                    // All columns are fixed, and the leftover, not negative after rounding, is
                    // spread over all of them. Example: fixed widths with 0.3 left over add 0.1 to
                    // each of three columns.
                    share = remaining / layoutState.ColumnCount;
                    for (c = 0; c < layoutState.ColumnCount; c++)
                    {
                        columnLayout = columnLayouts[c];
                        columnLayout.WeightX += share;
                        columnLayout.WeightY += share;
                        columnLayout.Spacing = columnLayout.WeightX;
                    }
                }

                float horizontalSpacing = layoutState.HorizontalCellSpacing;
                RectangleF bounds = RectangleF.Empty;
                bounds.X = 0;
                bounds.Height = MinimumExtent;
                if (CalculateOutsideBorder)
                    bounds.X += layoutState.OutsideBorderLeft;
                for (c = 0; c < layoutState.ColumnCount; c++)
                {
                    columnLayout = columnLayouts[c];
                    bounds.Width = columnLayout.Spacing;
                    if (columnLayout.IsMarked)
                    {
                        bounds.X += horizontalSpacing;
                    }
                    columnLayout.AssignedBounds = bounds;
                    bounds.X += columnLayout.Spacing;
                }

                LayoutRow layoutRow;
                int r;
                for (r = 0; r < layoutState.VisibleRowCount; r++)
                {
                    layoutRow = layoutRows[r];
                    for (int k = 0; k < layoutRow.Count; k++)
                    {
                        cell = layoutRow[k] as IInternalTableCell;
                        tableCell = cell as ITableCell;
                        // Same width summing as in OnAutoLayout, done once per cell while
                        // ActualWidth is 0.
                        if (tableCell.Visible && 0 == cell.ActualWidth)
                        {
                            float cellWidth = 0;
                            int spanEnd = (tableCell.Attributes.ColSpan == 1) ? cell.StartingColumn + 1 : cell.StartingColumn + tableCell.Attributes.ColSpan;
                            for (c = cell.StartingColumn; c < spanEnd; c++)
                            {
                                cellWidth += columnLayouts[c].Spacing;
                                if (tableCell.Attributes.ColSpan > 1 && c != spanEnd - 1 && columnLayouts[c].IsHidden)
                                {
                                    cellWidth += layoutState.HorizontalCellSpacing;
                                }
                            }
                            cell.ActualWidth = cellWidth;
                        }
                    }
                }

                float rowSpacing = CalculateRowHeights(deviceInfo);
                float extraHeight = 0.0f;
                // Here an automatic height includes the spacing. An explicit height larger than
                // the rows plus spacing is spread evenly over the visible rows. Example: resolved
                // height 5, rows totalling 3.6 and spacing 0.4 add 0.5 to each of two rows.
                if (Attributes.Height.Type == UnitType.Auto)
                {
                    layoutState.ResolvedHeight = layoutState.TotalRowHeight + rowSpacing;
                }
                else if (layoutState.ResolvedHeight > layoutState.TotalRowHeight + rowSpacing)
                {
                    extraHeight = (layoutState.ResolvedHeight - layoutState.TotalRowHeight - rowSpacing) / layoutState.VisibleRowCount;
                    for (r = 0; r < layoutState.VisibleRowCount; r++)
                    {
                        layoutRow = layoutRows[r];
                        layoutRow.ActualHeight += extraHeight;
                    }
                }

                CalculateRowBounds();
                for (r = 0; r < layoutState.VisibleRowCount; r++)
                {
                    layoutRow = layoutRows[r];
                    for (int k = 0; k < layoutRow.Count; k++)
                    {
                        cell = layoutRow[k] as IInternalTableCell;
                        tableCell = cell as ITableCell;
                        if (tableCell.Visible && 0 == cell.ActualHeight)
                        {
                            float cellHeight = 0;
                            int rowIndex = cell.StartingRow;
                            // RowSpan is used as is here, and the cell's own CellSpacing height is
                            // added to the spanned total.
                            int spanEnd = rowIndex + tableCell.Attributes.RowSpan;
                            for (; rowIndex < spanEnd; rowIndex++)
                            {
                                cellHeight += layoutRows[rowIndex].ActualHeight;
                                if (tableCell.Attributes.RowSpan > 1 && rowIndex != spanEnd - 1 && layoutRows[rowIndex].IsMarked)
                                {
                                    cellHeight += layoutState.VerticalCellSpacing;
                                }
                            }
                            cellHeight += cell.CellSpacing.Height;
                            cell.ActualHeight = cellHeight;
                        }
                    }
                }

                // From here the pass matches OnAutoLayout: cell bounds, slot bounds, rule lines
                // and border lines.
                CalculateCellBounds();

                if (!(UseBorderLayout && CellSpacing > 0))
                    CalculateSlotBounds();

                if (!UseBorderLayout)
                    BuildRuleLines();
                BuildBorderLines(deviceInfo.PageScale);
            }
            catch (Exception)
            {
            }
        }

        #endregion Method

        /// <summary>
        /// Metrics for one layout pass. Reset2 clears them at the start of a pass, and Initialize
        /// fills in the device and resolved table values once PrepareLayout has succeeded. The
        /// counts and TotalRowHeight are filled by PrepareLayout and CalculateRowHeights.
        /// </summary>
        private struct LayoutState2
        {
            public ArrayList VisibleRows;
            public int VisibleRowCount;
            public int ColumnCount;
            public int RowSlotCount;
            public float DpiX;
            public float DpiY;
            public float PageScale;
            public float ResolvedWidth;
            public float ResolvedHeight;
            public float OutsideBorderLeft;
            public float OutsideBorderTop;
            public float OutsideBorderRight;
            public float OutsideBorderBottom;
            public float OutsideBorderHorizontal;
            public float OutsideBorderVertical;
            public float PaddingLeft;
            public float PaddingTop;
            public float PaddingRight;
            public float PaddingBottom;
            public float HorizontalPadding;
            public float VerticalPadding;
            public float CellSpacingLeft2;
            public float CellSpacingTop;
            public float CellSpacingRight2;
            public float CellSpacingBottom2;
            public float HorizontalCellSpacing;
            public float VerticalCellSpacing;
            public float TotalRowHeight;

            /// <summary>
            /// PageScale returns to 1 rather than 0, and the VisibleRows list is kept and cleared
            /// rather than replaced.
            /// </summary>
            public void Reset2()
            {
                DpiX = 0;
                DpiY = 0;
                PageScale = 1;
                if (null == VisibleRows)
                    VisibleRows = new ArrayList();
                else
                    VisibleRows.Clear();
                VisibleRowCount = 0;
                ColumnCount = 0;
                RowSlotCount = 0;
                ResolvedWidth = 0;
                ResolvedHeight = 0;
                OutsideBorderLeft = 0;
                OutsideBorderTop = 0;
                OutsideBorderRight = 0;
                OutsideBorderBottom = 0;
                OutsideBorderHorizontal = 0;
                OutsideBorderVertical = 0;
                PaddingLeft = 0;
                PaddingTop = 0;
                PaddingRight = 0;
                PaddingBottom = 0;
                HorizontalPadding = 0;
                VerticalPadding = 0;
                CellSpacingLeft2 = 0;
                CellSpacingTop = 0;
                CellSpacingRight2 = 0;
                CellSpacingBottom2 = 0;
                HorizontalCellSpacing = 0;
                VerticalCellSpacing = 0;
                TotalRowHeight = 0;
            }

            /// <summary>
            /// Resolves the table's attribute units into layout values for this device. Widths,
            /// padding and spacing are resolved against AvailableWidth, and the outside border
            /// margins are divided by the DPI of their axis. Sums are precomputed for the layout
            /// steps. Example: spacing of 0.02 on the left and 0.03 on the right gives
            /// HorizontalCellSpacing 0.05.
            /// </summary>
            public void Initialize(DeviceInfo deviceInfo, BaseTable table)
            {
                DpiX = deviceInfo.DpiX;
                DpiY = deviceInfo.DpiY;
                PageScale = deviceInfo.PageScale;
                ResolvedWidth = (float)table.attributes.Width.Resolve(DpiX, table.AvailableWidth);
                // An automatic width or height falls back to the available size, which stays -1
                // until it is set.
                if (table.attributes.Width.Type == UnitType.Auto)
                    ResolvedWidth = table.AvailableWidth;
                ResolvedHeight = (float)table.attributes.Height.Resolve(DpiX, table.AvailableHeight);
                if (table.attributes.Height.Type == UnitType.Auto)
                    ResolvedHeight = table.AvailableHeight;
                Border.BorderMargins margins = table.Attributes.Border.GetMargins(deviceInfo.PageScale);
                OutsideBorderLeft = margins.Left / DpiX;
                OutsideBorderTop = margins.Top / DpiY;
                OutsideBorderRight = margins.Right / DpiX;
                OutsideBorderBottom = margins.Bottom / DpiY;
                OutsideBorderHorizontal = OutsideBorderLeft + OutsideBorderRight;
                OutsideBorderVertical = OutsideBorderTop + OutsideBorderBottom;
                PaddingLeft = (float)table.attributes.CellPadding.Left.Resolve(DpiX, table.AvailableWidth);
                PaddingTop = (float)table.attributes.CellPadding.Top.Resolve(DpiX, table.AvailableWidth);
                PaddingRight = (float)table.attributes.CellPadding.Right.Resolve(DpiX, table.AvailableWidth);
                PaddingBottom = (float)table.attributes.CellPadding.Bottom.Resolve(DpiX, table.AvailableWidth);
                HorizontalPadding = PaddingLeft + PaddingRight;
                VerticalPadding = PaddingTop + PaddingBottom;
                CellSpacingLeft2 = (float)table.attributes.CellSpacing.Left.Resolve(DpiX, table.AvailableWidth);
                CellSpacingTop = (float)table.attributes.CellSpacing.Top.Resolve(DpiX, table.AvailableWidth);
                CellSpacingRight2 = (float)table.attributes.CellSpacing.Right.Resolve(DpiX, table.AvailableWidth);
                CellSpacingBottom2 = (float)table.attributes.CellSpacing.Bottom.Resolve(DpiX, table.AvailableWidth);
                HorizontalCellSpacing = CellSpacingLeft2 + CellSpacingRight2;
                VerticalCellSpacing = CellSpacingTop + CellSpacingBottom2;
            }
        }
    }
}
