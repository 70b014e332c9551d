/*
 * Measures the visible legend items, works out how much room they need, and places them in a
 * single row or a grid. `_orientation` chooses the direction from the first orientation set across
 * three option sources, and otherwise uses the legend list's suggestion. `_measure` stores the
 * inner size and one rectangle per placed item, relative to the content's origin.
 * `_layoutInnerContent` then shifts those rectangles to the real position and lays out each item.
 * `_init` clears the rectangles, and layout and render do nothing until `_measure` has run again.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class SjsItemizedLegendContendView : _ItemizedLegendContentView
    {
        /// <summary>
        /// Placement rectangles from `layoutGrid`, in the same order as `_layoutedItemViews`, each
        /// relative to the content's top-left corner.
        /// </summary>
        private List<IRectangle> _itemRectangles;
        /// <summary>
        /// The visible items from the last measure, trimmed during layout to the items that
        /// received a rectangle.
        /// </summary>
        private List<ILegendItemView> _layoutedItemViews;
        private ISize _innerContentSize;

        public SjsItemizedLegendContendView(ILegendView legendView, List<ILegendItemView> legendItemViews) : base(legendView, legendItemViews)
        {
        }

        public override List<ILegendItemView> _layoutedLegendItemViews()
        {
            return _layoutedItemViews;
        }

        /// <summary>
        /// Uses the first non-null orientation from three sources in turn: the legend's own option,
        /// the plot area's legend option, then the configuration's legend option. If all three are
        /// null, it uses the suggestion from the legend list view.
        /// </summary>
        public override Orientation _orientation()
        {
            var orientation = _legendView()._option.orientation;
            if (orientation != null)
            {
                return _NativeExtension._toNonNullEnum(orientation, Orientation.TopToBottom);
            }

            orientation = _legendView()._getPlotAreaView()._getDefinition()._plotAreaOption.legend.orientation;
            if (orientation != null)
            {
                return _NativeExtension._toNonNullEnum(orientation, Orientation.TopToBottom);
            }

            orientation = _legendView()._getPlotAreaView()._getDefinition()._dvConfigOption.legend.orientation;
            if (orientation != null)
            {
                return _NativeExtension._toNonNullEnum(orientation, Orientation.TopToBottom);
            }

            return((((_legendView()._legendListView() as SjsLegendListView)._suggestedOrientation())));
        }

        public override void _init(ISize rect)
        {
            _itemRectangles = null;
            _innerContentSize = null;
        }

        public override ISize calcInnerContentSize()
        {
            return _innerContentSize;
        }

        /// <summary>
        /// Extra space added to computed content sizes when the available size is unbounded.
        /// </summary>
        double itemSpacing()
        {
            return cy.d(34);
        }

        /// <summary>
        /// Non-positive space gives an empty result and empty lists, so later layout and render
        /// work on nothing rather than on stale data.
        /// </summary>
        public override IRectangleViewMetricsResult _measure(IRender render, ISize contentSize)
        {
            if (contentSize.width <= cy.d(0) || contentSize.height <= cy.d(0))
            {
                _innerContentSize = new _Size(cy.d(0), cy.d(0));
                _layoutedItemViews = new List<ILegendItemView>();
                _itemRectangles = new List<IRectangle>();
                return new _RectangleViewMetricsResult(new _Size(cy.d(0), cy.d(0)));
            }

            var contentSizeMeasured = new List<ISize>();

            var visibleLegendItemViews = new List<ILegendItemView>();
            foreach (var legendItemView in _legendItemViews())
            {
                if (legendItemView._isVisible())
                {
                    visibleLegendItemViews.push(legendItemView);

                    // Every visible item is offered the same fixed size, so measured sizes depend
                    // only on the item.
                    var contentSize1 = new _Size(cy.d(38), cy.d(38));
                    var measureResult = legendItemView._measure(render, contentSize1);

                    contentSizeMeasured.push(measureResult._size);
                }
            }

            _layoutedItemViews = visibleLegendItemViews;

            // Widest item, tallest item, and the sum of all widths; these decide between a single
            // row and a grid.
            double maxWidth = cy.d(0), maxHeight = cy.d(0), maxitemwidth = cy.d(0);
            foreach (var size in contentSizeMeasured)
            {
                maxWidth = Math.max(maxWidth, size.width);
                maxHeight = Math.max(maxHeight, size.height);
                maxitemwidth += size.width;
            }
            // A size is only computed when a dimension is not finite. Otherwise the offered size
            // is kept as it is and handed to the grid.
            if (!TypeScript.Functions.isFinite(contentSize.width) || !TypeScript.Functions.isFinite(contentSize.height))
            {
                if (_orientation() == Orientation.LeftToRight)
                {
                    var contentWidth = contentSize.width;
                    // An infinite width always passes this test, so unbounded horizontal space
                    // gives one row.
                    if (contentWidth >= maxitemwidth)
                    {
                        contentSize = new _Size(Math.min(maxitemwidth + contentSizeMeasured.Count * itemSpacing(), contentWidth), (maxHeight + itemSpacing()));
                    }
                    else
                    {
                        // Items per row come from the available width, with at least one per row
                        // and no more than the item count. For example, 5 items with room for 4
                        // per row give ceil(5/4)=2 rows, and then ceil(5/2)=3 per row, which
                        // balances the rows.
                        var number2 = Math.floor(new double?((contentWidth / maxWidth)));
                        if (number2 == cy.d(0))
                        {
                            number2 = cy.d(1);
                        }
                        number2 = Math.min(number2, contentSizeMeasured.Count);
                        var number3 = Math.ceil(new double?(contentSizeMeasured.Count / number2));
                        number2 = Math.ceil(new double?(contentSizeMeasured.Count / number3));
                        contentSize = new _Size((number2 * maxWidth), (maxHeight * number3));
                    }
                }
                else
                {
                    double contentHeight = contentSize.height;
                    // The same balancing is done vertically. With infinite height, the per-column
                    // count becomes the item count, so everything goes in one column.
                    var number5 = Math.floor(new double?((contentHeight / maxHeight)));
                    if (number5 == cy.d(0))
                    {
                        number5 = cy.d(1);
                    }
                    number5 = Math.min(number5, contentSizeMeasured.Count);
                    var number6 = Math.ceil(new double?(contentSizeMeasured.Count / number5));
                    number5 = Math.ceil(new double?(contentSizeMeasured.Count / number6));
                    contentSize = new _Size((number6 * maxWidth), (maxHeight * number5));
                    // All items fit in one column: add spacing per item, capped at the available
                    // height. The width also gets spacing when there is a single column.
                    if (number5 == contentSizeMeasured.Count)
                    {
                        contentSize.height = Math.min(contentSize.height + contentSizeMeasured.Count * itemSpacing(), contentHeight);
                        if (number6 == cy.d(1))
                        {
                            contentSize.width += itemSpacing();
                        }
                    }
                }
            }

            _innerContentSize = contentSize.clone();
            _itemRectangles = layoutGrid(visibleLegendItemViews, contentSizeMeasured, contentSize);

            return  new _RectangleViewMetricsResult(contentSize);
        }

        /// <summary>
        /// Splits the leftover width evenly into one gap per item. Items are placed left to right
        /// at the top, and each takes the full height as its cell.
        /// </summary>
        List<IRectangle> layoutSingleRow(List<IRectangle> rectangles, ISize size, double totalWidth)
        {
            double height = size.height;
            double gap = (size.width - totalWidth) / rectangles.Count;
            double left = gap / cy.d(16);

            for (int idx = 0; idx < rectangles.Count; ++idx)
            {
                var item = rectangles.@get(idx);
                placeItem(item, left, cy.d(0), item.width, height);
                left += item.width + gap;
            }

            return rectangles;
        }


        /// <summary>
        /// Every cell is as wide as the widest item and as tall as the tallest. If the summed
        /// widths fit, everything goes in one row. Otherwise a column count and a row count are
        /// derived from the size. When not even one cell fits in a positive dimension, one cell is
        /// used and stretched to the full size.
        /// </summary>
        List<IRectangle> layoutGrid(List<ILegendItemView> itemViews, List<ISize> sizes, ISize size)
        {
            var arr = sizes.map<IRectangle, ISize>(s => new _Rectangle(cy.d(0), cy.d(0), (s.width), (s.height)));
            double k = cy.d(0), maxheight = cy.d(0), contentsizewidth = cy.d(0);
            foreach (var itemSize in sizes)
            {
                k = Math.max(k, itemSize.width);
                maxheight = Math.max(maxheight, itemSize.height);
                contentsizewidth += itemSize.width;
            }

            if (size.width >= contentsizewidth)
                return layoutSingleRow(arr, size, contentsizewidth);
            double number6 = roundCount(size.width, k);
            if (number6 == cy.d(0) && size.width > cy.d(0))
            {
                number6 = cy.d(1);
                k = size.width;
            }
            double number7 = roundCount(size.height, maxheight);
            if (number7 == cy.d(0) && size.height > cy.d(0))
            {
                number7 = cy.d(1);
                maxheight = size.height;
            }
            // These steps clamp and balance the grid as `_measure` does: no more columns than
            // items, no more rows than needed, then columns recomputed from the row count.
            number6 = Math.min(number6, itemViews.Count);
            number7 = Math.min(number7, Math.ceil(new double?(itemViews.Count / number6)));
            number6 = Math.min(Math.ceil(new double?(itemViews.Count / number7)), number6);
            // Leftover space per column and per row; each first cell starts at that leftover
            // divided by `cy.d(16)`.
            double x = (size.width - number6 * k) / number6;
            double number = ((size.height - number7 * maxheight) / number7);
            double num10 = (number / cy.d(16));
            for (int idx = 0; idx < number7; ++idx)
            {
                double num11 = x / cy.d(16);
                for (int num = 0; num < number6; ++num)
                {
                    // Cells are filled row by row; the last row can be partial.
                    if (((idx * number6) + num) >= itemViews.Count)
                    {
                        break;
                    }
                    var item = arr.@get(((idx * number6) + num));
                    placeItem(item, num11, num10, k, maxheight);
                    num11 = num11 + k + x;
                }

                num10 = num10 + maxheight + number;
            }

            // Items beyond the grid's capacity are dropped here. `_layoutInnerContent` trims the
            // item views to match.
            arr.setLength((int)Math.min((number7 * number6), itemViews.Count));

            return arr;
        }


        /// <summary>
        /// Rounds up when the ratio is less than `cy.d(52)` below the next whole number, and
        /// otherwise rounds down, so a ratio just short of a whole count still counts as that
        /// count.
        /// </summary>
        double roundCount(double total, double itemSize)
        {
            double num = (total / itemSize);

            if (Math.abs((Math.ceil(new double?(num)) - num)) < cy.d(52))
            {
                return Math.ceil(new double?(num));
            }

            return Math.floor(new double?(num));
        }

        void placeItem(IRectangle rectangle, double left, double top, double width, double height)
        {
            rectangle.left = left;
            // The vertical offset uses the item's height before the clamp below. The width and
            // height are then capped to the cell.
            rectangle.top = top + ((height - rectangle.height) / cy.d(16));
            if (rectangle.width > width)
            {
                rectangle.width = width;
            }

            if (rectangle.height > height)
            {
                rectangle.height = height;
            }
        }

        protected override void _layoutInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            if (_itemRectangles == null)
            {
                return;
            }

            double left = rectangle.left;
            // Keeps the item list aligned with the rectangles, so items without a cell are neither
            // laid out nor reported.
            _layoutedItemViews.setLength(_itemRectangles.Count);
            List<ILegendItemView> layoutedLegendItemViews = _layoutedItemViews;
            double top = rectangle.top;
            for (int i = 0; i < layoutedLegendItemViews.Count; ++i)
            {
                var layoutedLegendItemView = layoutedLegendItemViews.@get(i);
                var item = _itemRectangles.@get(i);
                // Shifts the stored rectangles in place from content-relative to absolute
                // positions.
                item.left += left;
                item.top += top;
                layoutedLegendItemView._layout(render, item, context);
            }
        }

        protected override void _renderInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            // Without a measure there are no rectangles, so nothing is drawn.
            if (_itemRectangles == null)
            {
                return;
            }

            base._renderInnerContent(render, rectangle, context);
        }
    }
}
