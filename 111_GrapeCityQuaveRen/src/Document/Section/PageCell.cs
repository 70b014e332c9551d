using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;
using System.Drawing;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Table cell with <see cref="Page"/> as content.
    /// </summary>
    public class PageCell : ITableCell, IDisposable, IInternalTableCell, IComparable
    {
        /// <summary>
        /// Cell attributes are created up front, so Align, ColSpan, Padding and the other
        /// pass-through properties never see a null attributes object.
        /// </summary>
        private TableCellAttributes attributes = new TableCellAttributes();
        private string tagName = "TD";
        private float minWidth = 1f;
        private float maxWidth = 1f;
        private float height = 1f;
        private int startingColumn = -1;
        private int startingRow = -1;
        private Page page;
        private float actualWidth;
        private float actualHeight;
        private bool visible = true;
        private SizeF cellSpacing;
        private SizeF cellPadding;
        private SizeF cellRule;
        private RectangleF bounds;
        private Color backColor = Color.White;
        private Color foreColor = Color.Black;
        private TableSite site;
        private short fileVersion;
        private bool disposed;

        /// <summary>
        /// Occurs when a property of the cell or of its attributes changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Initializes class.
        /// </summary>
        public PageCell()
        {
            // Attribute changes are re-raised as this cell's PropertyChanged, with the attributes
            // object as sender.
            attributes.PropertyChanged += PropertyChangedHandler;
        }

        /// <summary>
        /// Sets resource for any PageCell in Table.
        /// </summary>
        /// <param name="existPage"> Instance Page which resource will assign for others.</param>
        public void SetResource(Core.Document.Page existPage)
        {
            // The page takes the other page's Resources object itself, so cells of one table can
            // share a single resource set.
            Page.Resources = existPage.Resources;
        }

        /// <summary>
        /// Sets resource for any PageCell in Table.
        /// </summary>
        /// <param name="canvas"> Instance Page which resource will assign for others.</param>
        public void SetResource(DrawCanvas canvas)
        {
            Page.Resources = canvas.Resources;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The disposed flag makes a second Dispose call a no-op, so the handler is not
                // detached twice and the attributes are not disposed twice.
                if (!disposed)
                {
                    // detach events
                    if (attributes != null)
                    {
                        // The handler is detached before the attributes are disposed, so nothing
                        // disposing them can raise into this cell.
                        attributes.PropertyChanged -= PropertyChangedHandler;
                        attributes.Dispose();
                    }
                    disposed = true;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region Public Interface

        /// <summary>
        /// Table that owns this cell
        /// </summary>
        public ICellSite Site => site;

        /// <summary>
        /// Page that will be actually printed as cell's content.
        /// </summary>
        [Category("Data")]
        public Page Page => page ?? (page = new Page());

        /// <summary>
        /// Used internally to reload a cached file version.
        /// </summary>
        internal short FileVersion
        {
            get => fileVersion;
            set => fileVersion = value;
        }

        /// <summary>
        /// Physical size of table cell.
        /// </summary>
        [Category("Location")]
        public RectangleF Bounds
        {
            get => bounds;
            set => bounds = value;
        }

        /// <summary>
        ///  Horizontal alignment of data in a cell.
        /// </summary>
        [Category("Appearance")]
        public CellAlignmentTypes Align
        {
            get => attributes.Align;
            set => attributes.Align = value;
        }


        /// <summary>
        /// Vertical alignment of data in a cell.
        /// </summary>
        [Category("Appearance")]
        public CellAlignmentTypes VAlign
        {
            get => attributes.VAlign;
            set => attributes.VAlign = value;
        }


        /// <summary>
        /// How many columns should cell span.
        /// Value 1 will span only one column.
        /// Value 2 will span two columns.
        /// Value 0 means cell spans all left columns
        /// </summary>
        [Category("Appearance")]
        public int ColSpan
        {
            get => attributes.ColSpan;
            set => attributes.ColSpan = value;
        }


        /// <summary>
        /// How many rows should cell span.
        /// Value 1 will span only one row.
        /// Value 2 will span two rows.
        /// Value 0 means cell spans all left rows
        /// </summary>
        [Category("Appearance")]
        public int RowSpan
        {
            get => attributes.RowSpan;
            set => attributes.RowSpan = value;
        }

        /// <summary>
        /// Innner padding of the cell. When not set, or equals to -1 padding from containing table will be used.
        /// In both cell and table padding is not set (-1 value) then default padding (1pt) is used.
        /// </summary>
        [Category("Appearance")]
        public float Padding
        {
            get => attributes.Padding.Value;
            set
            {
                // -1 switches the padding to Auto, which falls back to table padding and then to
                // the default; any other value only changes the number and keeps the current unit
                // type.
                if (value == -1f)
                {
                    attributes.Padding.Type = UnitType.Auto;
                    attributes.Padding.Value = -1f;
                }
                else
                    attributes.Padding.Value = value;
            }
        }

        /// <summary>
        /// Size to which containing it column is forced
        /// </summary>
        [Category("Appearance"), DefaultValue(-1)]
        public float Width
        {
            get => attributes.Width.Value;
            set
            {
                // -1 means Auto, and any other value is taken as inches. For example, 1.5 gives a
                // 1.5 inch fixed column width.
                attributes.Width.Value = value;
                if (value == -1f)
                    attributes.Width.Type = UnitType.Auto;
                else
                    attributes.Width.Type = UnitType.Inches;
            }
        }

        /// <summary>
        /// Height of the cell
        /// </summary>
        [Category("Appearance"), DefaultValue(-1)]
        public float Height
        {
            get => attributes.Height.Value;
            set
            {
                attributes.Height.Value = value;
                if (value == -1f)
                    attributes.Height.Type = UnitType.Auto;
                else
                    attributes.Height.Type = UnitType.Inches;
            }
        }

        /// <summary>
        /// Attributes of table cell, like border, background color, etc
        /// </summary>
        [Category("Appearance")]
        public TableCellAttributes Attributes
        {
            get => attributes;
            set
            {
                // The event fires only when a different instance is assigned. The handler is
                // detached from the old attributes object and attached to the new one.
                if (!ReferenceEquals(attributes, value))
                {
                    if (attributes != null)
                        attributes.PropertyChanged -= PropertyChangedHandler;
                    attributes = value;
                    if (attributes != null)
                        attributes.PropertyChanged += PropertyChangedHandler;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(attributes)));
                }
            }
        }

        /// <summary>
        /// Tag name of the HTML generated when exporting this table cell
        /// </summary>
        [Category("Data")]
        public string TagName => tagName;


        /// <summary>
        /// Returns clone of current instance.
        /// </summary>
        public ITableCell Clone()
        {
            PageCell copy = new PageCell();
            if (attributes != null)
                copy.Attributes = attributes.Clone();
            return copy;
        }

        #endregion

        #region IInternalTableCell Members

        /// <summary>
        /// Table that owns this cell
        /// </summary>
        ICellSite IInternalTableCell.Site
		{
            get => site;
            set
            {
                // Any site that is not a TableSite is stored as null, and the same value is also
                // set on the attributes.
                site = value as TableSite;
                // propagate invalidation to inner attributes
                attributes.Site = site;
            }
        }

        /// <summary>
        /// Gets or sets whether to show this cell or not
        /// </summary>
        bool ITableCell.Visible
        {
            get => visible;
            set => visible = value;
        }

        /// <summary>
        /// Starting column index for this cell. 0 means first column.
        /// Starting column index will change if column spanning is changed.
        /// </summary>
        int IInternalTableCell.StartingColumn
        {
            get => startingColumn;
            set => startingColumn = value;
        }

        /// <summary>
        /// Starting row index for this cell. 0 means first column.
        /// Starting row index will change if row spanning is changed.
        /// </summary>
        int IInternalTableCell.StartingRow
        {
            get => startingRow;
            set => startingRow = value;
        }

        /// <summary>
        /// Spacing between cells in a table
        /// </summary>
        SizeF IInternalTableCell.CellSpacing
        {
            get => cellSpacing;
            set => cellSpacing = value;
        }

        /// <summary>
        /// Actual cell width, after the whole table has been layouted
        /// </summary>
        float IInternalTableCell.ActualWidth
        {
            get => actualWidth;
            set => actualWidth = value;
        }

        /// <summary>
        /// Actual cell height, after the whole table has been layouted
        /// </summary>
        float IInternalTableCell.ActualHeight
        {
            get => actualHeight;
            set => actualHeight = value;
        }

        /// <summary>
        /// Minimal cell width, after calling CalculateLayout
        /// </summary>
        float IInternalTableCell.MinWidth
        {
            get => minWidth;
            set => minWidth = value;
        }

        /// <summary>
        /// Maximal cell width, after calling CalculateLayout
        /// </summary>
        float IInternalTableCell.MaxWidth
        {
            get => maxWidth;
            set => maxWidth = value;
        }

        /// <summary>
        /// Cell height, after calling CalculateLayout
        /// </summary>
        float IInternalTableCell.Height => height;

        /// <summary>
        /// Resets cell location to 0,0 in order to support table layout
        /// </summary>
        RectangleF IInternalTableCell.Bounds
		{
            get => bounds;
            set => bounds = value;
        }

        /// <summary>
        /// Resets all internal temporary data, after layout has finished
        /// </summary>
        void IInternalTableCell.ResetLayoutData()
        {
            // Layout data returns to the pre-layout values: no position, start indexes of -1, and
            // zero sizes.
            bounds = RectangleF.Empty;
            startingColumn = -1;
            startingRow = -1;
            cellPadding = SizeF.Empty;
            cellSpacing = SizeF.Empty;
            cellRule = SizeF.Empty;
            actualWidth = 0;
            actualHeight = 0;
        }

        /// <summary>
        /// Compares two objects starting from the LEFT column
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            IInternalTableCell otherCell = (IInternalTableCell)obj;
            // Cells are ordered by starting column only, so cells in different rows that share a
            // column compare equal. The cast throws if obj is not an IInternalTableCell.
            return (startingColumn - otherCell.StartingColumn);
        }

        #endregion

        #region Cell Layout Members


        /// <summary>
        /// Calculates minimal width that cell needs.
        /// </summary>
        /// <param name="deviceInfo">Device information.</param>
        /// <param name="noWrap">Indicates whether to break line when wrap if necessary.</param>
        /// <returns>Minimal width.</returns>
        float IInternalTableCell.CalculateMinWidth(DeviceInfo deviceInfo, bool noWrap)
        {
            // The minimum width is the page's content bounds minus horizontal padding and border
            // thickness. For example, a 3 inch page with 0.1 inch padding on each side and 0.05
            // border gives 2.75.
            minWidth = 0;

            RectangleF bounds = Page.CalculateBounds();
            minWidth = bounds.Width;

            // With SameAsWholeTable, the table's padding is used, which needs site to be set.
            // Otherwise the cell's own calculated padding is used.
            if (Attributes.Padding.SameAsWholeTable)
                minWidth -= site.Table.CellPaddingLeft + site.Table.CellPaddingRight;
            else
                minWidth -= attributes.Padding.CalculatedLeft + attributes.Padding.CalculatedRight;

            // Correct the width to consider the borders
            minWidth -= attributes.borderWidthThickness;

            return minWidth;
        }

        /// <summary>
        /// Calculates maximal width that cell needs
        /// </summary>
        /// <param name="deviceInfo">Output device information</param>
        /// <param name="noWrap">If true, forces cell not to wrap text (line break) when calculating maximal width</param>
        /// <returns></returns>
        float IInternalTableCell.CalculateMaxWidth(DeviceInfo deviceInfo, bool noWrap)
        {
            maxWidth = 0;

            // This gives the same value as CalculateMinWidth, because the page content has a fixed
            // size and so has no wrap range.
            RectangleF bounds = Page.CalculateBounds();
            maxWidth = bounds.Width;

            if (Attributes.Padding.SameAsWholeTable)
                maxWidth -= site.Table.CellPaddingLeft + site.Table.CellPaddingRight;
            else
                maxWidth -= attributes.Padding.CalculatedLeft + attributes.Padding.CalculatedRight;

            // Correct the width to consider the borders
            maxWidth -= attributes.borderWidthThickness;

            return maxWidth;
        }


        /// <summary>
        /// Calculates height that cell needs in order to contain the whole data
        /// </summary>
        /// <param name="deviceInfo">Output device information</param>
        /// <param name="width">Width used to calculate height</param>
        /// <returns>Height of the cell</returns>
        float IInternalTableCell.CalculateHeight(DeviceInfo deviceInfo, float width)
        {
            height = 0;

            // The width argument is ignored, because the page's own bounds fix the height.
            RectangleF bounds = Page.CalculateBounds();
            height = bounds.Height;

            if (Attributes.Padding.SameAsWholeTable)
                height -= site.Table.CellPaddingTop + site.Table.CellPaddingBottom;
            else
                height -= attributes.Padding.CalculatedTop + attributes.Padding.CalculatedBottom;

            // Correct the height to consider the borders
            height -= attributes.borderHeightThickness;

            return height;
        }


        #endregion

        void IInternalTableCell.Save(BinaryWriter writer, short fileVersion)
        {
            // The binary layout is attributes, then bounds as X, Y, Width, Height, then item
            // count, fonts, an optional byte length, and the item bytes. Load reads the same order
            // back.
            Attributes.Save(writer, fileVersion);
            writer.Write(bounds.X);
            writer.Write(bounds.Y);
            writer.Write(bounds.Width);
            writer.Write(bounds.Height);

            var headerImages = new Dictionary<int, int>();
            // This uses the Page property, so the page is created if it has never been read.
            // Header images are collected into headerImages while the stream is
            // built.
            MemoryStream image = Page.CreateCanvasItemStream(fileVersion, headerImages);

            int itemCount = Page.CanvasItemsInternal.Count;
            // From version 3 onward, the count also includes the header images written into the
            // stream, and no byte length is written.
            if (fileVersion < 3)
            {
                writer.Write(itemCount);
            }
            else
            {
                writer.Write(itemCount + headerImages.Count);
            }

            Page.Fonts.Save(writer, fileVersion);
            if (fileVersion < 3)
                writer.Write((int)image.Length);
            writer.Write(image.ToArray());
        }

        void IInternalTableCell.Load(BinaryReader reader, short fileVersion, IImageConverterService imageConverterService)
        {
            Attributes.Load(reader, fileVersion);
            bounds.X = reader.ReadSingle();
            bounds.Y = reader.ReadSingle();
            bounds.Width = reader.ReadSingle();
            bounds.Height = reader.ReadSingle();
            // Existing items are cleared so that loading replaces the page contents instead of
            // adding to them.
            Page.CanvasItemsInternal.Clear();

            int objectCount = reader.ReadInt32();
            Page.Fonts.Load(reader);
            int imageSize;
            // Files before version 3 keep the canvas as one stream with a length prefix. Newer
            // files are read item by item, using the count read above.
            if (fileVersion < 3)
            {
                imageSize = reader.ReadInt32();
                page.ReadCanvasStream(reader, imageSize, imageConverterService);
                return;
            }

            for (int i = 0; i < objectCount; i++)
            {
                CanvasItemReader.ReadCanvasItem(page.CanvasItemsInternal, reader, fileVersion, page.IsEval, imageConverterService);
            }
        }

        bool IInternalTableCell.ReadXml(XmlNode cellNode)
        {
            bool hasAttributes = false;

            Attributes.ReadXml(cellNode);

            return hasAttributes;
        }

        bool IInternalTableCell.WriteXml(XmlElement cellNode)
        {
            Attributes.WriteXml(cellNode);
            return true;
        }

        IInternalTableCell IInternalTableCell.ShallowClone()
        {
            // The shallow clone shares this cell's attributes object and copies none of the page
            // or layout state.
            return new PageCell { attributes = attributes };
        }

        #region ToString Support

        /// <summary>
        /// Returns a text description of the cell layout and its page.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder output = new StringBuilder();
            output.AppendFormat("Table Cell\r\n\t\t\tAttributes:\r\n{0}\t\t\tBounds: {1}\r\n\t\t\tMinWidth: {2}\r\n\t\t\tMaxWidth: {3}\r\n\t\t\tHeight: {4}\r\n\t\t\tActual Width: {5}\r\n\t\t\tActual Height: {6}\r\n",
                Attributes.ToString(), bounds.ToString(), minWidth.ToString(), maxWidth.ToString(), height.ToString(), actualWidth.ToString(), actualHeight.ToString());
            output.AppendFormat("\t\t\t{0}\r\n", page.ToString());
            return output.ToString();
        }

        #endregion

        private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Split current cell into {splitColumnIntoColumns} cells in horizontal way
        /// </summary>
        public void SplitHorizontally(Core.Document.DeviceInfo deviceInfo, int splitColumnIntoColumns)
        {
            int insertColumnCount = 0;
            int columnCountAddToCellsOnRightBottom = 0;
            // The new span is the old span divided by the number of parts, rounded up. For
            // example, a span of 5 split 2 ways gives 3 each, which covers 6 columns, so 1 extra
            // column must be added to neighbouring cells.
            int columnSpanValue = Attributes.ColSpan / splitColumnIntoColumns;
            if (Attributes.ColSpan % splitColumnIntoColumns != 0)
                columnSpanValue++;

            columnCountAddToCellsOnRightBottom = columnSpanValue * splitColumnIntoColumns - Attributes.ColSpan;
            insertColumnCount = splitColumnIntoColumns - 1;

            Attributes.ColSpan = columnSpanValue;

            //Add the remaining cells at the end of a row
            PageCell cell;
            Row row = site.Table.FindCellRow(this);
            int cellIndexInRow = row.Cells.IndexOf(this);
            // splitColumnIntoColumns - 1 new cells are placed right after this cell, or added to
            // the end if the row is too short.
            for (int i = cellIndexInRow + 1; i < insertColumnCount + cellIndexInRow + 1; i++)
            {
                cell = new PageCell();
                if (i < row.Cells.Count)
                    row.Cells.Insert(i, cell);
                else
                    row.Cells.Add(cell);
                cell.Attributes.ColSpan = columnSpanValue;
            }

            //Calculate layout
            if (columnCountAddToCellsOnRightBottom != 0)
            {
                ArrayList collChangedCells = new ArrayList();
                // This cell's span here is already the reduced one, so maxColumn marks the end of
                // the new span.
                int maxColumn = startingColumn + Attributes.ColSpan;
                //Process the rows above
                if (startingRow > 0)
                {
                    for (int i = 0; i < startingRow; i++)
                    {
                        LayoutRow rowLayout = site.Table.LayoutRows[i];
                        int layoutCount = rowLayout.Count;
                        for (int j = 0; j < layoutCount; j++)
                        {
                            var changedCell = rowLayout[j] as IInternalTableCell;
                            if (changedCell.StartingColumn >= startingColumn)
                            {
                                if (changedCell.StartingColumn > maxColumn)
                                    break;
                                if (!collChangedCells.Contains(changedCell))
                                    collChangedCells.Add(changedCell);
                            }
                        }
                    }
                    if (collChangedCells.Count > 0)
                        ((ITableCell)collChangedCells[0]).Attributes.ColSpan += columnCountAddToCellsOnRightBottom;
                    collChangedCells.Clear();
                }

                //Process the cells below
                LayoutRowCollection layoutRows = site.Table.LayoutRows;
                if (startingRow + Attributes.RowSpan < layoutRows.Count)
                {
                    // The rows after this cell's row span get the same widening, so the columns
                    // stay aligned below it.
                    for (int i = layoutRows.Count, j = startingRow + Attributes.RowSpan; j < i; ++j)
                    {
                        LayoutRow rowLayout = site.Table.LayoutRows[j];
                        int layoutCount = rowLayout.Count;
                        for (int k = 0; k < layoutCount; k++)
                        {
                            var changedCell = rowLayout[k] as IInternalTableCell;
                            if (changedCell.StartingColumn >= startingColumn)
                            {
                                if (changedCell.StartingColumn > maxColumn)
                                    break;
                                if (!collChangedCells.Contains(changedCell))
                                    collChangedCells.Add(changedCell);
                            }
                        }
                    }
                    if (collChangedCells.Count > 0)
                        ((ITableCell)collChangedCells[0]).Attributes.ColSpan += columnCountAddToCellsOnRightBottom;
                    collChangedCells.Clear();
                }
            }
            site.Table.PerformLayout(deviceInfo);
        }

        /// <summary>
        /// Split current cell into {splitRowIntoRows} cells in vertical way
        /// </summary>
        public void SplitVertically(Core.Document.DeviceInfo deviceInfo, int splitRowIntoRows)
        {
            int insertRowCount = 0;
            int rowCountAddToCellsOnRightBottom = 0; //For processing last cell in a row
            // The row span is split with rounding up, in the same way as the column split.
            int rowSpanValue = Attributes.RowSpan / splitRowIntoRows;
            if (Attributes.RowSpan % splitRowIntoRows != 0)
                rowSpanValue++;

            // The extra count uses the original RowSpan, before it is reduced.
            rowCountAddToCellsOnRightBottom = rowSpanValue * splitRowIntoRows - Attributes.RowSpan;

            Attributes.RowSpan = rowSpanValue;
            insertRowCount = splitRowIntoRows - 1;

            //Add the remaining cells below this cell
            Row row;
            PageCell cell;
            int cellRowIndex = site.Table.FindCellRowIndex(this);
            // splitRowIntoRows - 1 new rows, each with one new cell, are inserted right after this
            // cell's row.
            for (int i = cellRowIndex + 1; i < insertRowCount + cellRowIndex + 1; i++)
            {
                row = new Row();
                if (i < site.Table.Rows.Count)
                    site.Table.Rows.Insert(i, row);
                else
                    site.Table.Rows.Add(row);

                cell = new PageCell();
                cell.Attributes.RowSpan = rowSpanValue;
                row.Cells.Add(cell);
            }

            //Calculate layout
            if (rowCountAddToCellsOnRightBottom != 0)
            {
                // The other cells in this cell's layout row get their row span extended by the
                // extra count.
                var rowLayout = site.Table.LayoutRows[startingRow];
                IInternalTableCell cellInternal;
                int layoutCount = rowLayout.Count;
                for (int j = 0; j < layoutCount; j++)
                {
                    cellInternal = rowLayout[j] as IInternalTableCell;
                    if (this != cellInternal)
                        ((ITableCell)cellInternal).Attributes.RowSpan += rowCountAddToCellsOnRightBottom;
                }
            }
            site.Table.PerformLayout(deviceInfo);
        }

        public void Delete(Core.Document.DeviceInfo deviceInfo)
        {
            // A cell that is not in any row is left alone, and no layout is run.
            Row row = site.Table.FindCellRow(this);
            if (row != null)
            {
                row.Cells.Remove(this);
                site.Table.PerformLayout(deviceInfo);
            }
        }
    }
}
