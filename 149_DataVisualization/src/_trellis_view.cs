/*
 * Builds the column side of a trellis chart: rows of group header cells, one body view per data
 * column with its own line Cartesian coordinate system, and a corner view.
 * `_TrellisColumnsView._update` must run first, because it creates the column views and header
 * cell views that every later step reads. Measuring sizes each header row to its tallest cell and
 * measures each column's axes. Layout takes column widths from the first row of the trellis cell
 * views, stacks the header rows, puts the column bodies underneath and stretches near and far axes
 * to a shared height. Rendering draws gridlines, then headers, then columns, and hit testing
 * checks headers before columns. Header cells find their parent and children by comparing column
 * ranges between adjacent header rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization
{
    /// <summary>
    /// One header cell, covering the contiguous columns from `group._start` for as many columns as
    /// its node slice holds.
    /// </summary>
    internal class _TrellisColumnHeaderCellView : _RectangleView, models.ITrellisColumnHeaderModel
    {
        private _TrellisColumnsView ___parent;
        /// <summary>
        /// Holds the group, its header row (`level`) and the column nodes the group spans, as built
        /// by `_TrellisColumnsView._createHeaderCellViews`.
        /// </summary>
        private tGroupLevelNodes ___dataModel;
        private options._TextStyleOption ___textStyle;
        private bool ___selected;
        /// <summary>
        /// Set to the text size by measuring. The columns view then overwrites its height with the
        /// row's tallest height, and layout and `_headerHeight` read that stored value.
        /// </summary>
        public System.Drawing.SizeF _measureSize;
        public _TrellisColumnHeaderCellView(_TrellisColumnsView parent, tGroupLevelNodes dataModel)
        {
            ___parent = parent;
            ___dataModel = dataModel;
        }
        public options._TextStyleOption textStyle
        {
            get
            {
                return ___textStyle;
            }

            set
            {
                ___textStyle = value;
            }
        }
        public bool selected
        {
            get
            {
                return ___selected;
            }

            set
            {
                // Only stores the flag; assigning the value it already has changes nothing.
                if (___selected != value)
                {
                    ___selected = value;
                }
            }
        }
        public bool hover
        {
            get
            {
                return _hover();
            }

            set
            {
                _hover(value);
            }
        }
        public ElementType type
        {
            get
            {
                return ElementType.TrellisColumnHeader;
            }
        }

        object models.ITrellisColumnHeaderModel.parent
        {
            get
            {
                return parent;
            }
        }

        /// <summary>
        /// A level 0 cell returns the trellis view. Otherwise it returns the first header in the
        /// row above whose range encloses this one. For example, with this cell at index 2, span 1,
        /// a header at index 0, span 3 matches because 0 &lt;= 2 and 2+1 &lt;= 0+3. If nothing
        /// matches, it falls back to the trellis view.
        /// </summary>
        public models.IModel parent
        {
            get
            {
                int rowIndex = (int)___dataModel.level;
                if (rowIndex == 0)
                {
                    return _trellisView();
                }
                List<models.ITrellisColumnHeaderModel> headers = _trellisView().columnHeaders[rowIndex - 1];
                for (int i = 0; i < headers.Count; i++)
                {
                    models.ITrellisColumnHeaderModel header = headers[i];
                    if (header.columnIndex <= this.columnIndex && this.columnIndex + this.columnSpan <= header.columnIndex + header.columnSpan)
                    {
                        return header;
                    }
                }
                return _trellisView();
            }
        }

        /// <summary>
        /// Returns null for the deepest header row. Otherwise it returns the next-row headers lying
        /// fully inside this range. For example, with this cell at index 0, span 3, a child at
        /// index 1, span 1 qualifies since 0 &lt;= 1 and 2 &lt;= 3. A range with no children gives
        /// an empty list, not null.
        /// </summary>
        public List<models.ITrellisColumnHeaderModel> columnHeaders
        {
            get
            {
                List<List<models.ITrellisColumnHeaderModel>> headers = _trellisView().columnHeaders;
                int rowIndex = (int)___dataModel.level;
                if (rowIndex == headers.Count - 1)
                {
                    return null;
                }
                List<models.ITrellisColumnHeaderModel> children = new List<models.ITrellisColumnHeaderModel>();
                List<models.ITrellisColumnHeaderModel> nextLevelHeaders = headers[rowIndex + 1];
                for (int i = 0; i < nextLevelHeaders.Count; i++)
                {
                    models.ITrellisColumnHeaderModel nextLevelHeader = nextLevelHeaders[i];
                    if (this.columnIndex <= nextLevelHeader.columnIndex && nextLevelHeader.columnIndex + nextLevelHeader.columnSpan <= this.columnIndex + this.columnSpan)
                    {
                        children.Add(nextLevelHeader);
                    }
                }
                return children;
            }
        }

        /// <summary>
        /// The first column this cell covers, taken from the group's start.
        /// </summary>
        public double columnIndex
        {
            get
            {
                return ___dataModel.group._start;
            }
        }

        /// <summary>
        /// The span equals the node slice length, `_end + 1 - _start`; for example, start 2 and end
        /// 4 give a span of 3.
        /// </summary>
        public double columnSpan
        {
            get
            {
                return ___dataModel.nodes.Count;
            }
        }

        public string text
        {
            get
            {
                // `string.Concat(object)` returns the value's `ToString()`, or an empty string
                // when the value is null.
                return string.Concat((object)___dataModel.group._value);
            }
        }

        public _TrellisView _trellisView()
        {
            return _columnsView().parent();
        }

        public _TrellisColumnsView _columnsView()
        {
            return ___parent;
        }

        protected override options._PaddingOption _paddings()
        {
            return new options._PaddingOption()
            {
                left = 0,
                top = 3,
                right = 0,
                bottom = 3
            };
        }

        /// <summary>
        /// Walks every column in this cell's span and gathers the plots of all cells in each of
        /// those columns. For example, index 1, span 2 reads columns 1 and 2.
        /// </summary>
        public List<models.IPlotModel> relatedPlots()
        {
            List<models.IPlotModel> plots = new List<models.IPlotModel>();
            List<_TrellisColumnView> columns = _columnsView()._columnViews();
            for (int i = (int)this.columnIndex; i < this.columnIndex + this.columnSpan; i++)
            {
                foreach (models.ITrellisCellModel cell in columns[i].cells)
                {
                    plots.AddRange(cell.plots);
                }
            }
            return plots;
        }

        protected override System.Drawing.SizeF _measureInnerContent(IRender engine, System.Drawing.SizeF suggestedSize)
        {
            return _measureInnerContent(engine, new System.Drawing.RectangleF(new System.Drawing.PointF(), suggestedSize));
        }

        /// <summary>
        /// The style changes are bracketed by `beginTransform` and `restoreTransform` so that they
        /// do not carry over to later drawing. The trellis-wide text style is merged with this
        /// cell's own style before measuring, and the size is kept in `_measureSize` for layout.
        /// </summary>
        protected System.Drawing.SizeF _measureInnerContent(IRender engine, System.Drawing.RectangleF rect)
        {
            engine.beginTransform();
            Utils._applyStyle(engine, core.Utils.merge(_trellisView()._config().textStyle, this.textStyle));
            System.Drawing.SizeF size = engine.measureString(this.text, "", "", null);
            engine.restoreTransform();
            _measureSize = size;
            return size;
        }

        /// <summary>
        /// Uses the same merged text style as measuring, adds the configured hover style while
        /// hovered, and anchors the text at the centre of the cell's laid-out rectangle.
        /// </summary>
        protected override void _renderInnerContent(_RenderContext context, System.Drawing.RectangleF rectangle)
        {
            IRender engine = context._render();
            engine.beginTransform();
            Utils._applyStyle(engine, core.Utils.merge(_trellisView()._config().textStyle, this.textStyle));
            if (_hover())
            {
                Utils._applyStyle(engine, _trellisView()._config().hoverStyle);
            }
            System.Drawing.RectangleF rect = _rectangle();
            _RenderUtils.renderText(engine, this.text, new System.Drawing.PointF(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2), 1, 1, "", "", null, null);
            engine.restoreTransform();
        }

        /// <summary>
        /// Reports this cell as both the hit element and its model, with the single type
        /// `TrellisColumnHeader`. Returns null when the event lies outside the cell.
        /// </summary>
        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            if (mEvent.contains(_rectangle()))
            {
                return new HitTestEventArgs(new System.Drawing.PointF((float)mEvent.x, (float)mEvent.y), this, null, this, new ElementType[] { ElementType.TrellisColumnHeader }.ToList(), null, null);
            }
            return null;
        }
    }

    /// <summary>
    /// Container for all header rows and column bodies. It owns their creation, measuring, layout,
    /// drawing order and hit testing.
    /// </summary>
    internal class _TrellisColumnsView : _ScrollableView
    {
        private _TrellisView ___parent;
        /// <summary>
        /// Null until `_update` runs; holds one view per data column, in column order.
        /// </summary>
        private List<_TrellisColumnView> ___columnViews;
        /// <summary>
        /// Null until `_update` runs; the outer list is the header rows from top to bottom, and the
        /// inner lists are the cells left to right.
        /// </summary>
        private List<List<_TrellisColumnHeaderCellView>> ___headerCellViews;
        public _TrellisColumnsView(_TrellisView parent)
        {
            ___parent = parent;
        }
        public _TrellisView parent()
        {
            return ___parent;
        }
        public models._TrellisColumnsData _dataModel()
        {
            return ___parent._dataModel()._columnsData();
        }
        /// <summary>
        /// Concatenates the items of every column node in column order.
        /// </summary>
        public List<object> _items()
        {
            List<object> items = new List<object>();
            List<models._TrellisNode> columns = _dataModel()._nodes();
            for (int i = 0; i < columns.Count; i++)
            {
                items.AddRange(columns[i]._items());
            }
            return items;
        }

        public double _columnCount()
        {
            return _dataModel()._columnCount();
        }
        public List<_TrellisColumnView> _columnViews()
        {
            return ___columnViews;
        }

        public List<List<_TrellisColumnHeaderCellView>> _headerCellViews()
        {
            return ___headerCellViews;
        }
        /// <summary>
        /// Adds the first cell's height from each row. This works because measuring sets every cell
        /// in a row to the same height, and `_createHeaderCellViews` only creates a row when it has
        /// at least one cell.
        /// </summary>
        public double _headerHeight()
        {
            List<List<_TrellisColumnHeaderCellView>> headerCellViews = _headerCellViews();
            double height = 0;
            for (int i = 0; i < headerCellViews.Count; i++)
            {
                height += headerCellViews[i][0]._measureSize.Height;
            }
            return height;
        }
        /// <summary>
        /// Returns the tallest measured near-positioned axis across all columns, or 0 when there is
        /// none.
        /// </summary>
        public double _axisNearHeight()
        {
            double height = 0;
            List<_TrellisColumnView> columns = _columnViews();
            for (int i = 0; i < columns.Count; i++)
            {
                List<_LineAxis> axes = columns[i]._axes();
                for (int j = 0; j < axes.Count; j++)
                {
                    if (axes[j].position == AxisPosition.Near)
                    {
                        height = Math.Max(height, axes[j]._measureSize);
                    }
                }
            }
            return height;
        }
        public double _axisFarHeight()
        {
            double height = 0;
            List<_TrellisColumnView> columns = _columnViews();
            for (int i = 0; i < columns.Count; i++)
            {
                List<_LineAxis> axes = columns[i]._axes();
                for (int j = 0; j < axes.Count; j++)
                {
                    if (axes[j].position == AxisPosition.Far)
                    {
                        height = Math.Max(height, axes[j]._measureSize);
                    }
                }
            }
            return height;
        }
        /// <summary>
        /// Sum of the columns' laid-out widths, so it is meaningful only after layout;
        /// `_getLogicSize` uses it as the content width.
        /// </summary>
        public double _columnsWidth()
        {
            double width = 0;
            List<_TrellisColumnView> columns = _columnViews();
            for (int i = 0; i < columns.Count; i++)
            {
                width += columns[i]._rectangle().Width;
            }
            return width;
        }
        protected override string _className()
        {
            return Utils.___Constant_Core_Trellis_Columns_ClassName;
        }
        /// <summary>
        /// Indexes the list directly, so an index outside 0..count-1 throws.
        /// </summary>
        public _TrellisColumnView _getColumnView(int column)
        {
            return _columnViews()[column];
        }

        public models._TrellisNode _getColumnData(int column)
        {
            return _dataModel()._nodes()[column];
        }

        /// <summary>
        /// Rebuilds both lists from the current data model. Measure, layout, render and hit testing
        /// all read these lists, so this must run before them.
        /// </summary>
        public void _update()
        {
            ___columnViews = _createColumnViews();
            ___headerCellViews = _createHeaderCellViews();
        }

        protected override System.Drawing.SizeF _measureInnerContent(IRender engine, System.Drawing.SizeF suggestedSize)
        {
            return _measureInnerContent(engine, new System.Drawing.RectangleF(new System.Drawing.PointF(), suggestedSize));
        }

        /// <summary>
        /// Each header cell is measured against the full available size, then every cell in the row
        /// gets the row's maximum height. For example, cell heights 14 and 18 both become 18. Each
        /// column is measured afterwards, and the full given size is returned unchanged.
        /// </summary>
        protected System.Drawing.SizeF _measureInnerContent(IRender engine, System.Drawing.RectangleF rectangle)
        {
            List<List<_TrellisColumnHeaderCellView>> headerRows = _headerCellViews();
            for (int i = 0; i < headerRows.Count; i++)
            {
                List<_TrellisColumnHeaderCellView> row = headerRows[i];
                double height = 0;
                for (int j = 0; j < row.Count; j++)
                {
                    System.Drawing.SizeF size = row[j]._measure(engine, new System.Drawing.SizeF(rectangle.Width, rectangle.Height));
                    height = Math.Max(height, size.Height);
                }
                for (int k = 0; k < row.Count; k++)
                {
                    row[k]._measureSize.Height = (float)height;
                }
            }
            List<_TrellisColumnView> columns = _columnViews();
            for (int i = 0; i < columns.Count; i++)
            {
                columns[i]._measure(engine, new System.Drawing.SizeF(rectangle.Width, rectangle.Height));
            }

            return new System.Drawing.SizeF(rectangle.Width, rectangle.Height);
        }

        /// <summary>
        /// Column widths come from the measured widths of the trellis's first row of cell views,
        /// one entry per column. A header cell's width is the sum over its span; for example,
        /// widths [100, 120, 80] give a cell at index 1, span 2 a width of 200. Rows stack downward
        /// by their stored heights.
        /// </summary>
        protected override void _layoutInnerContent(IRender engine, System.Drawing.RectangleF rectangle)
        {
            List<float> cellWidth = parent()._getCellViews()[0].Select((cell) => { return cell._measureSize.Width; }).ToList();
            float left, top = rectangle.Top;
            List<List<_TrellisColumnHeaderCellView>> headerRows = _headerCellViews();
            for (int i = 0; i < headerRows.Count; i++)
            {
                List<_TrellisColumnHeaderCellView> row = headerRows[i];
                float height = row[0]._measureSize.Height;
                left = rectangle.Left;
                for (int j = 0; j < row.Count; j++)
                {
                    _TrellisColumnHeaderCellView cell = row[j];
                    float width = cellWidth.GetRange((int)cell.columnIndex, (int)cell.columnSpan).Sum();
                    cell._layout(engine, new System.Drawing.RectangleF(left, top, width, height));
                    left += width;
                }
                top += height;
            }

            // The column bodies start where the header rows ended (`top`), and together they fill
            // the height left below the headers.
            left = rectangle.Left;
            float bodyHeight = rectangle.Height - (float)_headerHeight();
            List<_TrellisColumnView> columns = _columnViews();
            for (int i = 0; i < columns.Count; i++)
            {
                columns[i]._layout(engine, new System.Drawing.RectangleF(left, top, cellWidth[i], bodyHeight));
                left += cellWidth[i];
            }

            // Reads each axis's rectangle from the layout just done, grouping the axes by position
            // and tracking the tallest height in each group.
            List<_LineAxis> nearAxes = new List<_LineAxis>();
            List<_LineAxis> farAxes = new List<_LineAxis>();
            float nearAxesMaxHeight = 0;
            float farAxesMaxHeight = 0;
            for (int i = 0; i < columns.Count; i++)
            {
                List<_LineAxis> axes = columns[i]._axes();
                for (int j = 0; j < axes.Count; j++)
                {
                    _LineAxis axis = axes[j];
                    if (axis.position == AxisPosition.Near)
                    {
                        nearAxes.Add(axis);
                        nearAxesMaxHeight = Math.Max(nearAxesMaxHeight, axis._axrect.Height);
                    }
                    else if (axis.position == AxisPosition.Far)
                    {
                        farAxes.Add(axis);
                        farAxesMaxHeight = Math.Max(farAxesMaxHeight, axis._axrect.Height);
                    }
                }
            }

            // A near axis is grown upward to the shared height, and its plot area loses the same
            // amount at the bottom. For example, with a maximum of 30 and an axis height of 20,
            // the difference is 10: the axis top moves up by 10 and the plot height shrinks by 10.
            for (int i = 0; i < nearAxes.Count; i++)
            {
                _LineAxis nearAxis = nearAxes[i];
                System.Drawing.RectangleF oAxRect = nearAxis._axrect;
                System.Drawing.RectangleF oPlotRect = nearAxis._plotrect;
                float deltaHeight = nearAxesMaxHeight - oAxRect.Height;
                nearAxis._layout(engine, new System.Drawing.RectangleF(oAxRect.Left, oAxRect.Top - deltaHeight, oAxRect.Width, nearAxesMaxHeight), new System.Drawing.RectangleF(oPlotRect.Left, oPlotRect.Top, oPlotRect.Width, oPlotRect.Height - deltaHeight));
            }
            // A far axis keeps its top and grows downward to the shared height, while its plot
            // area's top moves down and its height shrinks by the same difference.
            for (int i = 0; i < farAxes.Count; i++)
            {
                _LineAxis farAxis = farAxes[i];
                System.Drawing.RectangleF oAxRect = farAxis._axrect;
                System.Drawing.RectangleF oPlotRect = farAxis._plotrect;
                float deltaHeight = farAxesMaxHeight - oAxRect.Height;
                farAxis._layout(engine, new System.Drawing.RectangleF(oAxRect.Left, oAxRect.Top, oAxRect.Width, farAxesMaxHeight), new System.Drawing.RectangleF(oPlotRect.Left, oPlotRect.Top + deltaHeight, oPlotRect.Width, oPlotRect.Height - deltaHeight));
            }
        }

        /// <summary>
        /// The content width is the total width of the columns rather than this view's own width;
        /// the height is the view's own height.
        /// </summary>
        protected override System.Drawing.SizeF _getLogicSize()
        {
            System.Drawing.RectangleF rect = _rectangle();
            return new System.Drawing.SizeF((float)_columnsWidth(), rect.Height);
        }

        /// <summary>
        /// Gridlines come first, using stroke width 1 merged with the configured style. A vertical
        /// line is drawn at each header cell's and each column's left edge. The last one in each
        /// row also gets a right-edge line at the floored x position.
        /// </summary>
        protected override void _renderInnerContent(_RenderContext context, System.Drawing.RectangleF rectangle)
        {
            IRender engine = context._render();
            engine.startGroup(Utils.___Constant_Core_Trellis_Columns_Gridline_ClassName, "", false);
            engine.beginTransform();
            Utils._applyStyle(engine, core.Utils.merge(new options._DataPointStyleOption() { strokeWidth = 1 }, parent()._config().style));
            List<List<_TrellisColumnHeaderCellView>> headerRows = _headerCellViews();
            for (int i = 0; i < headerRows.Count; i++)
            {
                List<_TrellisColumnHeaderCellView> row = headerRows[i];
                for (int j = 0; j < row.Count; j++)
                {
                    System.Drawing.RectangleF rect = row[j]._rectangle();
                    engine.drawLine(rect.Left, rect.Top, rect.Left, rect.Bottom, "", null);
                    if (j == row.Count - 1)
                    {
                        engine.drawLine(Math.Floor(rect.Right), rect.Top, Math.Floor(rect.Right), rect.Bottom, "", null);
                    }
                }
            }
            List<_TrellisColumnView> columns = _columnViews();
            for (int i = 0; i < columns.Count; i++)
            {
                System.Drawing.RectangleF rect = columns[i]._rectangle();
                engine.drawLine(rect.Left, rect.Top, rect.Left, rect.Bottom, "", null);
                if (i == columns.Count - 1)
                {
                    engine.drawLine(Math.Floor(rect.Right), rect.Top, Math.Floor(rect.Right), rect.Bottom, "", null);
                }
            }
            engine.restoreTransform();
            engine.endGroup();
            // Headers are rendered in their own group after the gridlines, and the columns are
            // rendered last, so columns draw over earlier output.
            engine.startGroup(Utils.___Constant_Core_Trellis_Columns_Header_ClassName, "", false);
            for (int i = 0; i < headerRows.Count; i++)
            {
                List<_TrellisColumnHeaderCellView> row = headerRows[i];
                for (int j = 0; j < row.Count; j++)
                {
                    row[j]._render(context);
                }
            }

            engine.endGroup();

            for (int i = 0; i < columns.Count; i++)
            {
                columns[i]._render(context);
            }
        }

        /// <summary>
        /// Creates one column view per counted column. Each constructor builds that column's
        /// coordinate system immediately.
        /// </summary>
        private List<_TrellisColumnView> _createColumnViews()
        {
            List<_TrellisColumnView> columnViews = new List<_TrellisColumnView>();
            double columnCount = _columnCount();
            for (int i = 0; i < columnCount; i++)
            {
                columnViews.Add(new _TrellisColumnView(this, _getColumnData(i)));
            }
            return columnViews;
        }
        /// <summary>
        /// Builds header rows breadth-first, using `tmpGroupArray` as a queue. Each pass of the
        /// while loop turns exactly the groups queued at its start into one row and queues their
        /// children for the next row. For example, groups A (with children A1, A2) and B give row 0
        /// = [A, B] and row 1 = [A1, A2].
        /// </summary>
        private List<List<_TrellisColumnHeaderCellView>> _createHeaderCellViews()
        {
            List<List<_TrellisColumnHeaderCellView>> headerCellViews = new List<List<_TrellisColumnHeaderCellView>>();
            models._TrellisColumnsData dataModel = _dataModel();
            List<models._TrellisGroup> groups = dataModel._groups();
            List<models._TrellisNode> columns = dataModel._nodes();
            List<models._TrellisGroup> tmpGroupArray = groups.ToList();
            while (tmpGroupArray.Count > 0)
            {
                int rowIndex = headerCellViews.Count;
                List<_TrellisColumnHeaderCellView> currRow = new List<_TrellisColumnHeaderCellView>();
                headerCellViews.Add(currRow);
                // The counter is fixed at the queue size when the pass starts, so children added
                // during the pass wait for the next row.
                for (int i = tmpGroupArray.Count; i > 0; i--)
                {
                    models._TrellisGroup group = tmpGroupArray.First();
                    tmpGroupArray.Remove(group);
                    currRow.Add(new _TrellisColumnHeaderCellView(this, new tGroupLevelNodes()
                    {
                        group = group,
                        level = rowIndex,
                        nodes = columns.GetRange((int)group._start, (int)(group._end + 1 - group._start))
                    }));
                    List<models._TrellisGroup> children = group._children;
                    if (children != null && children.Count > 0)
                    {
                        tmpGroupArray.AddRange(children);
                    }
                }
            }

            return headerCellViews;
        }

        /// <summary>
        /// Only checks children when the event falls inside this view. Headers are checked before
        /// columns, and the first non-null result wins, so a header hit shadows any column
        /// underneath it.
        /// </summary>
        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            if (mEvent.contains(_rectangle()))
            {
                List<List<_TrellisColumnHeaderCellView>> headerRows = _headerCellViews();
                for (int i = 0; i < headerRows.Count; i++)
                {
                    List<_TrellisColumnHeaderCellView> row = headerRows[i];
                    for (int j = 0; j < row.Count; j++)
                    {
                        _TrellisColumnHeaderCellView cell = row[j];
                        HitTestEventArgs res = cell.onHitted(mEvent);
                        if (res != null)
                        {
                            return res;
                        }
                    }
                }
                List<_TrellisColumnView> columns = _columnViews();
                for (int i = 0; i < columns.Count; i++)
                {
                    HitTestEventArgs res = columns[i].onHitted(mEvent);
                    if (res != null)
                    {
                        return res;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// One trellis column body: its slice of items, a lazily created data source and its own line
    /// Cartesian coordinate system.
    /// </summary>
    internal class _TrellisColumnView : _RectangleView, models.ITrellisColumnModel
    {
        private _TrellisColumnsView ___parent;
        private models._TrellisNode ___dataModel;
        private models._DataSource ___dataSource;
        private _LineCartesianCoordinateSystemView ___coordinateSystemView;
        public _TrellisColumnView(_TrellisColumnsView parent, models._TrellisNode dataModel)
        {
            ___parent = parent;
            ___dataModel = dataModel;
            // Building the coordinate system here reaches the trellis view through the parent, so
            // the parent chain must be usable at construction time.
            _prepareCoordinateSystems();
        }

        public ElementType type
        {
            get
            {
                return ElementType.TrellisColumn;
            }
        }

        models.ITrellisModel models.ITrellisColumnModel.parent
        {
            get
            {
                return parent as models.ITrellisModel;
            }
        }

        public models.IModel parent
        {
            get
            {
                return _trellisView();
            }
        }

        public int columnIndex
        {
            get
            {
                return (int)___dataModel._index();
            }
        }

        /// <summary>
        /// Returns the cell at this column's position in the last (deepest) header row.
        /// </summary>
        public models.ITrellisColumnHeaderModel columnHeader
        {
            get
            {
                List<List<models.ITrellisColumnHeaderModel>> headers = _trellisView().columnHeaders;
                return headers[headers.Count - 1][this.columnIndex];
            }
        }

        /// <summary>
        /// Collects this column's cell from every row of trellis cell views, giving one entry per
        /// row.
        /// </summary>
        public List<models.ITrellisCellModel> cells
        {
            get
            {
                List<List<_TrellisCellView>> cells = _trellisView()._getCellViews();
                List<models.ITrellisCellModel> res = new List<models.ITrellisCellModel>();
                for (int i = 0; i < cells.Count; i++)
                {
                    res.Add((models.ITrellisCellModel)(cells[i][this.columnIndex]));
                }
                return res;
            }
        }

        public List<object> items
        {
            get
            {
                return ___dataModel._items();
            }
        }

        public _TrellisView _trellisView()
        {
            return ___parent.parent();
        }
        public _PlotAreaView _plotAreaView()
        {
            return _trellisView().parent;
        }
        public _LineCartesianCoordinateSystemView _coordinateSystemView()
        {
            return ___coordinateSystemView;
        }
        public List<_LineAxis> _axes()
        {
            _LineCartesianCoordinateSystemView coord = _coordinateSystemView();
            if (coord == null)
            {
                return new List<_LineAxis>();
            }
            return coord.Axes();
        }
        /// <summary>
        /// Created from this column's items on first call and cached, so later calls return the
        /// same instance.
        /// </summary>
        public models._DataSource _dataSource()
        {
            if (___dataSource == null)
            {
                ___dataSource = _trellisView()._createDataSource(items);
            }
            return ___dataSource;
        }
        protected override string _className()
        {
            // Appends the column index to the class name; for example, column 2 gives the constant
            // followed by "-2".
            return Utils.___Constant_Core_Trellis_Column_ClassName + "-" + columnIndex;
        }
        /// <summary>
        /// Gathers the X-axis options of LineCartesian plots, skipping any option already in the
        /// list. The coordinate system comes from the plugin registry by the name "LineCartesian".
        /// The `as` cast leaves the field null when the result is not a
        /// `_LineCartesianCoordinateSystemView`, and `_axes`, layout, render and hit testing all
        /// handle that null.
        /// </summary>
        private void _prepareCoordinateSystems()
        {
            List<tPlotoptionAxisoptions> plotOptions = _trellisView()._plotOptionWithAxisOptions();
            List<options._AxisOption> axisXOptions = new List<options._AxisOption>();
            for (int i = 0; i < plotOptions.Count; i++)
            {
                if (_trellisView()._getPlotCoordinateSystemType(plotOptions[i].plotOption) == "LineCartesian")
                {
                    axisXOptions.AddRange(plotOptions[i].axisOptions.Where((ax) => { return ax.type == AxisType.X && axisXOptions.IndexOf(ax) == -1; }));
                }
            }
            if (axisXOptions != null)
            {
                _LineCartesianCoordinateSystemView coordinateSystem = plugins._Plugins._coordinateSystem("LineCartesian", _trellisView()) as _LineCartesianCoordinateSystemView;
                ___coordinateSystemView = coordinateSystem;
            }
        }

        protected override System.Drawing.SizeF _measureInnerContent(IRender engine, System.Drawing.SizeF suggestedSize)
        {
            return _measureInnerContent(engine, new System.Drawing.RectangleF(new System.Drawing.PointF(), suggestedSize));
        }

        /// <summary>
        /// Initialises axes through the LineCartesian plots of the trellis cell at row 0 in this
        /// column, then measures each axis of this column's coordinate system against the rectangle
        /// width. The columns view later reads those measured sizes.
        /// </summary>
        protected System.Drawing.SizeF _measureInnerContent(IRender engine, System.Drawing.RectangleF rectangle)
        {
            List<_PlotView> plots = ___parent.parent()._getCellView(0, columnIndex)._plotViews();
            for (int i = 0; i < plots.Count; i++)
            {
                if (plots[i]._coordinateSystemType() == "LineCartesian")
                {
                    (plots[i] as _CartesianPlotView)._initAxis(engine, rectangle);
                }
            }
            List<_LineAxis> axes = _axes();
            for (int i = 0; i < axes.Count; i++)
            {
                axes[i]._measure(engine, rectangle.Width);
            }
            return new System.Drawing.SizeF(rectangle.Width, rectangle.Height);
        }

        /// <summary>
        /// Hands the whole column rectangle to the coordinate system, whose axis rectangles the
        /// columns view then equalises.
        /// </summary>
        protected override void _layoutInnerContent(IRender engine, System.Drawing.RectangleF rectangle)
        {
            _LineCartesianCoordinateSystemView coord = _coordinateSystemView();
            if (coord != null)
            {
                coord._layout(engine, rectangle);
            }
        }

        protected override void _renderInnerContent(_RenderContext context, System.Drawing.RectangleF rectangle)
        {
            _LineCartesianCoordinateSystemView coord = _coordinateSystemView();
            if (coord != null)
            {
                coord._render(context);
            }
        }

        /// <summary>
        /// The coordinate system gets the first chance to claim the hit. Otherwise any point inside
        /// the column reports the column itself with type `TrellisColumn`.
        /// </summary>
        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            if (mEvent.contains(_rectangle()))
            {
                if (_coordinateSystemView() != null)
                {
                    HitTestEventArgs res = _coordinateSystemView().onHitted(mEvent);
                    if (res != null)
                    {
                        return res;
                    }
                }
                return new HitTestEventArgs(new System.Drawing.PointF((float)mEvent.x, (float)mEvent.y), this, null, this, new ElementType[] { ElementType.TrellisColumn }.ToList(), null, null);
            }
            return null;
        }
    }

    /// <summary>
    /// Corner view: measuring does nothing, and layout only records the given rectangle.
    /// </summary>
    internal class _TrellisCornerView : _View
    {
        private _TrellisView ___parent;
        public _TrellisCornerView(_TrellisView parent)
        {
            ___parent = parent;
        }
        public _TrellisView parent()
        {
            return ___parent;
        }

        public void _measure(IRender engine, System.Drawing.RectangleF rect)
        {
        }

        public override void _layout(IRender engine, System.Drawing.RectangleF rectangle)
        {
            _rectangle(rectangle);
        }
    }

}
