/*
 * Lays out, measures, renders and hit-tests the entries of an itemized legend. The default content
 * view measures every visible item, then lazily builds either one row of items (horizontal
 * orientation) or one column of items (otherwise), and positions each item inside that structure
 * during layout. When the legend wraps, `_enlarge` snapshots the current row or column list into a
 * layout context, lets the structure enlarge, and adjusts the legend size; `_restore` puts that
 * snapshot back. The calls are meant to run in the order `_init` (drop cached structures),
 * `_measure` (rebuild them), optional `_enlarge`/`_restore`, then layout and render. The abstract
 * base keeps the item views and renders and hit-tests only the visible laid-out ones, and the data
 * model holds the per-item data models.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _DefaultItemizedLegendContentView : _ItemizedLegendContentView
    {
        /// <summary>
        /// Used only when orientation is not horizontal; stays null until `_measure` runs after
        /// `_init`.
        /// </summary>
        private LegendItemLayoutColumns _columns;
        /// <summary>
        /// Used only when orientation is horizontal; stays null until `_measure` runs after
        /// `_init`.
        /// </summary>
        private LegendItemLayoutRows _rows;
        /// <summary>
        /// Holds the row or column list as it was just before the last `_enlarge`, so `_restore`
        /// can return to it.
        /// </summary>
        private readonly LegendItemLayoutContext _layoutContext;
        /// <summary>
        /// Visible items from the last `_measure`; while null, the base class renders nothing and
        /// hit-tests no items.
        /// </summary>
        private System.Collections.Generic.List<ILegendItemView> _layoutedItems;
        public _DefaultItemizedLegendContentView(ILegendView legendView, System.Collections.Generic.List<ILegendItemView> legendItemViews) : base(legendView, legendItemViews)
        {
            this._layoutContext = new LegendItemLayoutContext();
        }
        public override System.Collections.Generic.List<ILegendItemView> _layoutedLegendItemViews()
        {
            return this._layoutedItems;
        }
        /// <summary>
        /// Clears the cached rows, columns and snapshots so the next `_measure` rebuilds them from
        /// the current visible items; `rect` is not read.
        /// </summary>
        public override void _init(ISize rect)
        {
            _columns = null;
            this._layoutContext.rows = null;
            this._layoutContext.cols = null;
            _rows = null;
        }
        /// <summary>
        /// Puts every given item into a single column; any split into more columns happens later
        /// through `enlarge` in `_enlarge`.
        /// </summary>
        private LegendItemLayoutColumns createColumns(System.Collections.Generic.List<ILegendItemView> itemViews)
        {
            LegendItemLayoutColumns columns = default;
            LegendItemLayoutColumn column = default;
            // A legend without a title lays out as if its title position were None.
            GrapeCity.DataVisualization.Options.Position titlePosition = _itemizedLegendView()._titlePosition();
            if (!(_itemizedLegendView()._hasTittle()))
            {
                titlePosition = GrapeCity.DataVisualization.Options.Position.None;
            }
            // True only for a non-horizontal orientation with labels Left or InnerLeft; otherwise
            // each rectangle leaves out the symbol width, e.g. an item 120 wide with a 20-wide
            // symbol gets a 100-wide rectangle.
            bool includeSymbol = _orientation() != Orientation.Horizontal && (_itemizedLegendView()._labelPosition() == GrapeCity.DataVisualization.Options.Position.Left || _itemizedLegendView()._labelPosition() == GrapeCity.DataVisualization.Options.Position.InnerLeft);
            columns = new LegendItemLayoutColumns(includeSymbol, titlePosition);
            column = new LegendItemLayoutColumn(columns);
            columns.push(column);
            foreach (ILegendItemView itemView in itemViews)
            {
                ISize itemSize = itemView.itemSize;
                if (!(includeSymbol))
                {
                    itemSize = new _Size(itemView.itemSize.width - itemView.symbolSize.width, itemView.itemSize.height);
                }
                _LegendItemLayoutRect layoutRect = new _LegendItemLayoutRect(itemSize, itemView);
                column.push(layoutRect);
            }
            return columns;
        }
        /// <summary>
        /// Mirror of `createColumns` for horizontal orientation: all items go into one row.
        /// </summary>
        private LegendItemLayoutRows createRows(System.Collections.Generic.List<ILegendItemView> itemViews)
        {
            LegendItemLayoutRows rows = default;
            LegendItemLayoutRow row = default;
            GrapeCity.DataVisualization.Options.Position titlePosition = _itemizedLegendView()._titlePosition();
            if (!(_itemizedLegendView()._hasTittle()))
            {
                titlePosition = GrapeCity.DataVisualization.Options.Position.None;
            }
            // True only for horizontal orientation with labels Top or Bottom; otherwise the symbol
            // height is taken off, e.g. an item 40 tall with a 16-tall symbol gets a 24-tall
            // rectangle.
            bool includeSymbol = _orientation() == Orientation.Horizontal && (_itemizedLegendView()._labelPosition() == GrapeCity.DataVisualization.Options.Position.Top || _itemizedLegendView()._labelPosition() == GrapeCity.DataVisualization.Options.Position.Bottom);
            rows = new LegendItemLayoutRows(includeSymbol, titlePosition);
            row = new LegendItemLayoutRow(rows);
            rows.push(row);
            foreach (ILegendItemView itemView in itemViews)
            {
                ISize itemSize = itemView.itemSize;
                if (!(includeSymbol))
                {
                    itemSize = new _Size(itemView.itemSize.width, itemView.itemSize.height - itemView.symbolSize.height);
                }
                _LegendItemLayoutRect layoutRect = new _LegendItemLayoutRect(itemSize, itemView);
                row.push(layoutRect);
            }
            return rows;
        }
        /// <summary>
        /// Tries to make the content use less space along the legend's main direction and returns
        /// that saved amount, or null when nothing was saved. Without wrapping the base behaviour
        /// is used.
        /// </summary>
        public override ISize _enlarge()
        {
            if (!(_itemizedLegendView()._wrapping()))
            {
                return base._enlarge();
            }
            if (_itemizedLegendView()._isVertical())
            {
                // A vertical legend with horizontal orientation has rows, not columns, so there is
                // nothing to enlarge here.
                if (_orientation() == Orientation.Horizontal)
                {
                    return null;
                }
                double oldHeight = _columns.height;
                double oldWidth = _columns.width;
                // The snapshot must be taken before `enlarge` changes the list, because `_restore`
                // relies on it.
                this._layoutContext.cols = _columns.copy(_columns.list);
                _columns.enlarge();
                // Example: height 300 before and 160 after gives 140 saved. If a Top or Bottom
                // title is 200 tall, the content cannot be shorter than the title, so the saving
                // is 300 − 200 = 100.
                double reduced = oldHeight - _columns.height;
                if (_columns.height < _itemizedLegendView().titleSize.height && (_itemizedLegendView()._titlePosition() == GrapeCity.DataVisualization.Options.Position.Bottom || _itemizedLegendView()._titlePosition() == GrapeCity.DataVisualization.Options.Position.Top))
                {
                    reduced = oldHeight - _itemizedLegendView().titleSize.height;
                }
                // The legend's width grows in place by however much the columns widened, even when
                // null is returned below.
                _itemizedLegendView().size.width += _columns.width - oldWidth;
                if (reduced <= 0)
                {
                    return null;
                }
                return new _Size(_itemizedLegendView().size.width, reduced);
            }
            // Horizontal legend with horizontal orientation: same steps on rows, saving width and
            // growing height.
            if (_orientation() == Orientation.Horizontal)
            {
                double oldHeight = _rows.height;
                double oldWidth = _rows.width;
                this._layoutContext.rows = _rows.copy(_rows.list);
                _rows.enlarge();
                double reduced = oldWidth - _rows.width;
                if (_rows.width < _itemizedLegendView().titleSize.width && (_itemizedLegendView()._titlePosition() == GrapeCity.DataVisualization.Options.Position.Right || _itemizedLegendView()._titlePosition() == GrapeCity.DataVisualization.Options.Position.Left))
                {
                    // A Left or Right title sets the minimum width, just as a Top or Bottom title
                    // sets the minimum height above.
                    reduced = oldWidth - _itemizedLegendView().titleSize.width;
                }
                _itemizedLegendView().size.height += _rows.height - oldHeight;
                if (reduced <= 0)
                {
                    return null;
                }
                return new _Size(reduced, _itemizedLegendView().size.height);
            }
            // Reached by a non-vertical legend whose orientation is not horizontal; no rows exist
            // to enlarge.
            return null;
        }
        /// <summary>
        /// Undoes `_enlarge`. It puts back the snapshot list, lets the structure recompute its
        /// size, and takes back the size change from the legend by adding the difference. Nothing
        /// happens when no snapshot was taken. The snapshot is not cleared afterwards.
        /// </summary>
        public override void _restore()
        {
            if (_itemizedLegendView()._isVertical())
            {
                if (_orientation() != Orientation.Horizontal)
                {
                    if (this._layoutContext.cols != null)
                    {
                        double oldWidth = _columns.width;
                        _columns.list = this._layoutContext.cols;
                        _columns.onColumChange();
                        _itemizedLegendView().size.width += _columns.width - oldWidth;
                    }
                }
            }
            else
            {
                if (_orientation() == Orientation.Horizontal)
                {
                    if (this._layoutContext.rows != null)
                    {
                        double oldHeight = _rows.height;
                        _rows.list = this._layoutContext.rows;
                        _rows.onRowChange();
                        _itemizedLegendView().size.height += _rows.height - oldHeight;
                    }
                }
            }
        }
        /// <summary>
        /// Requires `_measure` to have built the structure that matches the current orientation,
        /// since the size is read straight from it.
        /// </summary>
        public override ISize calcInnerContentSize()
        {
            ISize size;
            if (_orientation() == Orientation.Horizontal)
            {
                size = new _Size(_rows.width, _rows.height);
            }
            else
            {
                size = new _Size(_columns.width, _columns.height);
            }
            return size;
        }
        /// <summary>
        /// Measures each visible item against a width chosen from the group settings or the plot
        /// area. It records the visible items as the laid-out list, then reports the size of the
        /// row or column structure.
        /// </summary>
        public override IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize)
        {
            // `measureWidth` stays null for non-vertical legends and for vertical ones with
            // neither group width set.
            double? groupWidth = default, groupMaxWidth = default;
            double? measureWidth = null;
            if (_itemizedLegendView()._isVertical())
            {
                groupWidth = _itemizedLegendView()._legendListView()._groupWidth();
                groupMaxWidth = _itemizedLegendView()._legendListView()._groupMaxWidth();
                // With a maximum group width set, the measuring width is the maximum group width capped by
                // the suggested width; with only a group width, that width is used as it is.
                if (groupMaxWidth != null)
                {
                    measureWidth = GrapeCity.DataVisualization.TypeScript.Math.min(groupMaxWidth.Value, suggestedSize.width);
                }
                else if (groupWidth != null)
                {
                    measureWidth = groupWidth;
                }
            }
            ISize size = new _Size(0, 0);
            System.Collections.Generic.List<ILegendItemView> visibleItems = new System.Collections.Generic.List<ILegendItemView>();
            foreach (ILegendItemView itemView in _legendItemViews())
            {
                if (itemView._isVisible())
                {
                    GrapeCity.DataVisualization.TypeScript.ArrayExtension.push(visibleItems, itemView);
                    // Items whose overflow mode is Overflow are measured against a fixed 38 by 38
                    // suggestion instead of the available space.
                    ISize itemSize = new _Size(38, 38);
                    if (itemView._textOverflow() != GrapeCity.DataVisualization.Options.TextOverflow.Overflow)
                    {
                        itemSize = suggestedSize.clone();
                        // Without a group width the plot area's width bounds the item's text.
                        itemSize.width = measureWidth != null ? measureWidth.Value : _itemizedLegendView()._getPlotAreaView()._getRectangle().width;
                        itemSize = _itemizedLegendView()._calculateMeasureSize(render, itemSize, itemView._textOverflow());
                    }
                    itemView._measure(render, itemSize);
                }
            }
            this._layoutedItems = visibleItems;
            if (_orientation() == Orientation.Horizontal)
            {
                // Rows are built only when absent, so later `_measure` calls keep any enlargement
                // until `_init` clears them; item sizes re-measured meanwhile are not fed back
                // into the existing rows.
                if (_rows == null)
                {
                    _rows = this.createRows(visibleItems);
                }
                size.width = _rows.width;
                size.height = _rows.height;
                return new _RectangleViewMetricsResult(size);
            }
            if (_columns == null)
            {
                _columns = this.createColumns(visibleItems);
            }
            size.width = _columns.width;
            size.height = _columns.height;
            return new _RectangleViewMetricsResult(size);
        }
        /// <summary>
        /// Places each item row by row (horizontal) or column by column. It publishes the row's
        /// tallest symbol or the column's widest symbol through the context, so items in one line
        /// align their symbols.
        /// </summary>
        protected override void _layoutInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            double x = default;
            IMargin rowMargin = default, columnMargin = default;
            base._layoutInnerContent(render, rectangle, context);
            double left = rectangle.left;
            double top = rectangle.top;
            if (_orientation() == Orientation.Horizontal)
            {
                if (_rows != null)
                {
                    foreach (LegendItemLayoutRow row in _rows.list)
                    {
                        x = left;
                        context._legendSymbolSize = new _Size(0, row.maxSymbolHeight);
                        foreach (_LegendItemLayoutRect item in row.items)
                        {
                            rowMargin = row.margin(item);
                            // Each item gets its own width and the row height minus its vertical
                            // margins. For example, width 50 with margins left 4 and right 6 moves
                            // x on by 60.
                            item.view._layout(render, new _Rectangle(x + rowMargin.left, top + rowMargin.top, item.width, row._height() - rowMargin.top - rowMargin.bottom), context);
                            x += item.width + rowMargin.left + rowMargin.right;
                        }
                        // Rows stack downward, each starting again at the left edge.
                        top += row._height();
                    }
                }
            }
            else
            {
                if (_columns != null)
                {
                    foreach (var column in _columns.list)
                    {
                        context._legendSymbolSize = new _Size(column.maxSymbolWidth, 0);
                        double y = top;
                        foreach (var item in column.items)
                        {
                            columnMargin = column.margin(item);
                            // Column items get the column width minus horizontal margins and their
                            // own height, stacking downward; columns then advance to the right.
                            item.view._layout(render, new _Rectangle(left + columnMargin.left, y + columnMargin.top, column._width() - columnMargin.left - columnMargin.right, item.height), context);
                            y += item.height + columnMargin.top + columnMargin.bottom;
                        }
                        left += column._width();
                    }
                }
            }
            // Cleared so the symbol size does not stay on the shared context after this legend's
            // layout.
            context._legendSymbolSize = null;
        }
    }

    /// <summary>
    /// Base for itemized legend content; holds the item views given at construction and drives
    /// rendering and hit testing over the laid-out visible ones.
    /// </summary>
    public abstract class _ItemizedLegendContentView: _LegendContentView, IItemizedLegendContentView
    {
        private readonly System.Collections.Generic.List<ILegendItemView> _itemViews;
        public _ItemizedLegendContentView(ILegendView legendView, System.Collections.Generic.List<ILegendItemView> legendItemViews) : base(legendView)
        {
            this._itemViews = legendItemViews;
        }
        public virtual void _init(ISize rect)
        {
        }
        public virtual ISize calcInnerContentSize()
        {
            return null;
        }
        /// <summary>
        /// Returns null when the owner view is not an `_ItemizedLegendView`.
        /// </summary>
        public _ItemizedLegendView _itemizedLegendView()
        {
            return _ownerView as _ItemizedLegendView;
        }
        public System.Collections.Generic.List<ILegendItemView> _legendItemViews()
        {
            return this._itemViews;
        }
        /// <summary>
        /// By default all items count as laid out; the default view overrides this with the visible
        /// items from `_measure`.
        /// </summary>
        public virtual System.Collections.Generic.List<ILegendItemView> _layoutedLegendItemViews()
        {
            return _legendItemViews();
        }
        /// <summary>
        /// Returns true as soon as any corner of the rotated rectangle lies inside a visible item's
        /// rectangle. Overlaps where no corner falls inside any item are not detected here.
        /// </summary>
        public override bool _intersectWith(_RectangleShape rotatedRectangle)
        {
            System.Collections.Generic.List<ILegendItemView> itemViews = _layoutedLegendItemViews();
            if (itemViews == null)
            {
                return false;
            }
            foreach (ILegendItemView itemView in itemViews)
            {
                if (itemView._isVisible())
                {
                    IRectangle itemRectangle = itemView._rectangle();
                    if (itemRectangle.contains(rotatedRectangle.leftTop) || itemRectangle.contains(rotatedRectangle.leftBottom) || itemRectangle.contains(rotatedRectangle.rightTop) || itemRectangle.contains(rotatedRectangle.rightBottom))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Draws the base content first, then each visible item on top in list order.
        /// </summary>
        protected override void _renderInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            base._renderInnerContent(render, rectangle, context);
            System.Collections.Generic.List<ILegendItemView> itemViews = _layoutedLegendItemViews();
            if (itemViews == null)
            {
                return;
            }
            foreach (ILegendItemView itemView in itemViews)
            {
                if (itemView._isVisible())
                {
                    itemView._render(render, context);
                }
            }
        }
        /// <summary>
        /// Items are tried in list order and the first non-null result wins; only when no item
        /// matches does the base content get hit-tested.
        /// </summary>
        protected override HitTestResult _hitTestContent(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            System.Collections.Generic.List<ILegendItemView> itemViews = _layoutedLegendItemViews();
            if (itemViews != null)
            {
                foreach (ILegendItemView itemView in itemViews)
                {
                    if (itemView._isVisible())
                    {
                        HitTestResult result = itemView._hitTest(point, currentZLevel, prediction);
                        if (result != null)
                        {
                            return result;
                        }
                    }
                }
            }
            return base._hitTestContent(point, currentZLevel, prediction);
        }
    }

    public abstract class _ItemizedLegendDataModel: _SingleLegendDataModel, IItemizedLegendDataModel
    {
        private System.Collections.Generic.List<_ItemizedLegendItemDataModel> _itemList;
        public System.Collections.Generic.List<_ItemizedLegendItemDataModel> __items
        {
            get
            {
                return this._itemList;
            }
            set
            {
                this._itemList = value;
            }
        }
        /// <summary>
        /// Starts with an empty item list, so `_items()` returns a list until the setter assigns
        /// something else.
        /// </summary>
        public _ItemizedLegendDataModel(ILegendDefinition encodingDefinition, GrapeCity.DataVisualization.Options.ILegendOption legendOption, ILegendAdopter adopter = null) : base(encodingDefinition, legendOption, adopter)
        {
            __items = new System.Collections.Generic.List<_ItemizedLegendItemDataModel>();
        }
        public System.Collections.Generic.List<_ItemizedLegendItemDataModel> _items()
        {
            return __items;
        }
    }
}
