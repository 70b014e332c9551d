/*
 * Lays a legend's item views out in wrapping rows when the orientation is Vertical and in wrapping
 * columns otherwise. Item views are built once in the constructor from the legend data.
 * _measureLegendContent sizes the content against a suggested size, and _layoutLegendContent then
 * places the items inside a rectangle using the same wrapping rule; rendering and hit testing walk
 * the items in list order. Within each row or column, every item is laid out with the row's height
 * or the column's width and with the largest symbol size found in that group.
 */
using DataVisualization.models;
using DataVisualization.options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace DataVisualization
{
    internal class _ItemizedLegendView : _LegendView, IItemizedLegendModel
    {
        private List<_LegendItemView> ___itemViews = new List<_LegendItemView>();
        /// <summary>
        /// Gap added between one row and the next, or one column and the next, when content wraps.
        /// </summary>
        private static double ___COLUMN_ROW_SPACE = 10;
        /// <summary>
        /// Gap added between neighbouring items inside a single row or column.
        /// </summary>
        private static double ___ITEM_SPACE = 10;
        public _ItemizedLegendView(_PlotAreaView plotAreaView,_ItemizedLegend data) : base(plotAreaView, data)
        {
            ___itemViews = _createItemViews(data);
        }

        /// <summary>
        /// Builds a new list on each get; an item view that is not an ILegendItemModel appears as
        /// null.
        /// </summary>
        public List<ILegendItemModel> items
        {
            get
            {
                return _itemViews().Select((_LegendItemView item) => { return item as ILegendItemModel; }).ToList();
            }
        }

        public override _Legend _data()
        {
            return this.Data();
        }
        /// <summary>
        /// Null when the base legend data is not an _ItemizedLegend.
        /// </summary>
        public _ItemizedLegend Data()
        {
            return base._data() as _ItemizedLegend;
        }
        public Position _labelPosition()
        {
            return Position.Right;
        }

        protected List<_LegendItemView> _itemViews()
        {
            return ___itemViews;
        }

        /// <summary>
        /// Always true here, so both measuring and layout wrap whenever the next item would
        /// overflow.
        /// </summary>
        protected bool _wrapping()
        {
            return true;
        }

        /// <summary>
        /// Null views are skipped, so the view list can be shorter than the data's item list but
        /// keeps its order.
        /// </summary>
        protected List<_LegendItemView> _createItemViews(_ItemizedLegend data)
        {
            List<_LegendItemView> views = new List<_LegendItemView>();
            foreach(var itemData in data._items())
            {
                _LegendItemView view = _createItemView(itemData);
                if(view != null)
                {
                    views.Add(view);
                }
            }
            return views;
        }

        protected _LegendItemView _createItemView(_LegendItem data)
        { 
            return new _LegendItemView(this, data);
        }

        /// <summary>
        /// Both branches follow one pattern. Vertical example: suggested width 100 and three items
        /// 40 wide and 20 high. The first item starts the row at 40x20. The second fits because
        /// 40+40+10=90 &lt;= 100, so the row width grows by ceil(40+10)=50 to 90. The third would
        /// give 90+40+10=140 &gt; 100, so the finished row adds ceil(20+10)=30 to the height, the
        /// width becomes 90, and the third item starts a new row. After the loop the last row adds
        /// 20, giving 90x50. With no items the result is 0x0.
        /// </summary>
        protected override SizeF _measureLegendContent(IRender engine, SizeF suggestedSize)
        {
            SizeF legendContentSize = new SizeF(0, 0);
            Orientation layoutOrientation = _orientation();
            if (layoutOrientation == Orientation.Vertical)
            {
                SizeF rowSize = new SizeF(0, 0);
                foreach(var item in ___itemViews)
                {
                    SizeF size = item._measure(engine, suggestedSize);
                    // A row counts as empty while its height is zero or less, so an item measured
                    // with zero height is replaced by the next item instead of being added to.
                    if (rowSize.Height <= 0)
                    {
                        rowSize = size;
                    }
                    else if (this._wrapping() && rowSize.Width + size.Width + ___ITEM_SPACE > suggestedSize.Width)
                    {
                        // A finished row adds its height plus the row gap, rounded up, and can
                        // only widen the content; no row gap follows the last row.
                        legendContentSize.Height += (float)Math.Ceiling(rowSize.Height + ___COLUMN_ROW_SPACE);
                        if (legendContentSize.Width < rowSize.Width)
                        {
                            legendContentSize.Width = rowSize.Width;
                        }
                        rowSize = size;
                    }
                    else
                    {
                        if(rowSize.Height < size.Height)
                        {
                            rowSize.Height = size.Height;
                        }
                        // Width grows by the item plus the item gap, rounded up; the row's first
                        // item adds no gap, so a row of n items holds n-1 gaps.
                        rowSize.Width += (float)Math.Ceiling(size.Width + ___ITEM_SPACE);
                    }
                }
                
                // Flushes the last row, which the loop never closes, without a trailing row gap.
                if(rowSize.Height > 0)
                {
                    legendContentSize.Height += rowSize.Height;
                    if(legendContentSize.Width < rowSize.Width)
                    {
                        legendContentSize.Width = rowSize.Width;
                    }

                }
            }
            else
            {
                // Mirrors the row logic with width and height swapped: items stack downward, and a
                // new column starts when the next item plus the item gap would pass
                // suggestedSize.Height.
                SizeF columnSize    = new SizeF(0, 0);
                foreach (var item in ___itemViews)
                {
                    SizeF size = item._measure(engine, suggestedSize);
                    if (columnSize.Width <= 0)
                    {
                        columnSize = size;
                    }
                    else if (this._wrapping() && columnSize.Height + size.Height + ___ITEM_SPACE > suggestedSize.Height)
                    {
                        legendContentSize.Width += (float)(Math.Ceiling(columnSize.Width + ___COLUMN_ROW_SPACE));
                        if (legendContentSize.Height < columnSize.Height)
                        {
                            legendContentSize.Height = columnSize.Height;
                        }
                        columnSize = size;
                    }
                    else
                    {
                        if (columnSize.Width < size.Width)
                        {
                            columnSize.Width = size.Width;
                        }
                        columnSize.Height += (float)Math.Ceiling(size.Height + ___ITEM_SPACE);
                    }
                }

                // Flushes the last column; the column gap is only added between columns.
                if (columnSize.Width > 0)
                {
                    legendContentSize.Width += columnSize.Width;
                    if (legendContentSize.Height < columnSize.Height)
                    {
                        legendContentSize.Height = columnSize.Height;
                    }

                }
            }
            return legendContentSize;
        }

        protected override void _layoutLegendContent(IRender engine, RectangleF oriRectangle)
        {
            RectangleF rectangle        = oriRectangle;
            Orientation legendOrientation = this._orientation();
            if (legendOrientation == Orientation.Vertical)
            {
                // Tracks the current row's box and its items; the box starts at the rectangle's
                // top-left corner, and its Width and Height are overwritten by the first item.
                tRectangleItems rowRectanlgeItems = new tRectangleItems()
                {
                    rectangle = new tRectangleF(rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height),
                    items = new List<tLegenditemviewRectangle>()
                };
                foreach (var item in _itemViews())
                {
                    // Items are measured against float.MaxValue in both directions, not against
                    // the layout rectangle.
                    var itemSize = item._measure(engine, new SizeF(float.MaxValue, float.MaxValue));

                    if (rowRectanlgeItems.items.Count <= 0)
                    {
                        rowRectanlgeItems.rectangle.Width = itemSize.Width;
                        rowRectanlgeItems.rectangle.Height = itemSize.Height;
                        rowRectanlgeItems.items.Add(new tLegenditemviewRectangle()
                        {
                            legendItemView = item,
                            rectangle = rowRectanlgeItems.rectangle
                        });
                    }
                    else if (this._wrapping() && rowRectanlgeItems.rectangle.Right + itemSize.Width + ___ITEM_SPACE > oriRectangle.Right)
                    {
                        // The wrap test compares the row's absolute Right edge with
                        // oriRectangle.Right. Example: a rectangle from x 0 to 100 with items 40
                        // wide. The second item goes at x 50 (40+10), so the row spans 0 to 90.
                        // The third would reach 90+40+10=140 > 100, so the current row is closed
                        // here.
                        SizeF maxSymbolSize = new SizeF(0, 0);
                        foreach(var itemRect in rowRectanlgeItems.items)
                        {
                            var symbolSize = itemRect.legendItemView._measureSymbolSize(engine, new SizeF(itemRect.rectangle.Width, rowRectanlgeItems.rectangle.Height));
                            if(maxSymbolSize.Width < symbolSize.Width)
                            {
                                maxSymbolSize.Width = symbolSize.Width;
                            } 
                            if(maxSymbolSize.Height < symbolSize.Height)
                            {
                                maxSymbolSize.Height = symbolSize.Height;
                            }
                        }
                        // Every item in the closed row is laid out at its own left and width, but
                        // with the full row height and the same maximum symbol size measured
                        // across the row.
                        foreach(var itemRect in rowRectanlgeItems.items)
                        {
                            itemRect.legendItemView._layout(engine, new RectangleF(itemRect.rectangle.Left, itemRect.rectangle.Top, itemRect.rectangle.Width, rowRectanlgeItems.rectangle.Height), maxSymbolSize);
                        }
                        // The next row returns to the left edge and starts one row gap below the
                        // closed row's bottom; the Height and Width set here are replaced by the
                        // new item's size just below.
                        rowRectanlgeItems.rectangle.Left = oriRectangle.Left;
                        rowRectanlgeItems.rectangle.Top = (float)(rowRectanlgeItems.rectangle.Bottom + ___COLUMN_ROW_SPACE);
                        rowRectanlgeItems.rectangle.Height = rectangle.Bottom - rowRectanlgeItems.rectangle.Top;
                        rowRectanlgeItems.rectangle.Width = rectangle.Width;
                        rowRectanlgeItems.items.Clear();

                        rowRectanlgeItems.rectangle.Width = itemSize.Width;
                        rowRectanlgeItems.rectangle.Height = itemSize.Height;
                        rowRectanlgeItems.items.Add(new tLegenditemviewRectangle()
                        {
                            legendItemView = item,
                            rectangle = rowRectanlgeItems.rectangle
                        });
                    }
                    else
                    {
                        // Later items sit one item gap to the right of the row's current Right
                        // edge and stretch the row to fit; layout later uses the row's final
                        // height, not the height stored here.
                        rowRectanlgeItems.items.Add(new tLegenditemviewRectangle()
                        {
                            legendItemView = item,
                            rectangle = new tRectangleF((float)(rowRectanlgeItems.rectangle.Right + ___ITEM_SPACE), rowRectanlgeItems.rectangle.Top, itemSize.Width, rowRectanlgeItems.rectangle.Height)
                        });
                        if(rowRectanlgeItems.rectangle.Height < itemSize.Height)
                        {
                            rowRectanlgeItems.rectangle.Height = itemSize.Height;
                        }
                        rowRectanlgeItems.rectangle.Width += (float)(itemSize.Width + ___ITEM_SPACE);
                    }
                }
                // Lays out the last row, which the loop leaves open; with no items, both loops do
                // nothing.
                SizeF maxSymbol = new SizeF(0, 0);
                foreach (var itemRect in rowRectanlgeItems.items)
                {
                    var symbolSize = itemRect.legendItemView._measureSymbolSize(engine, new SizeF(itemRect.rectangle.Width, rowRectanlgeItems.rectangle.Height));
                    if (maxSymbol.Width < symbolSize.Width)
                    {
                        maxSymbol.Width = symbolSize.Width;
                    }
                    if (maxSymbol.Height < symbolSize.Height)
                    {
                        maxSymbol.Height = symbolSize.Height;
                    }
                }
                foreach (var itemRect in rowRectanlgeItems.items)
                {
                    itemRect.legendItemView._layout(engine, new RectangleF(itemRect.rectangle.Left, itemRect.rectangle.Top, itemRect.rectangle.Width, rowRectanlgeItems.rectangle.Height),maxSymbol);
                }
            }
            else
            {
                // Column mode mirrors the row branch. Items stack downward with the item gap, and
                // a column closes when its Bottom plus the next item and gap would pass
                // oriRectangle.Bottom. The next column starts at the top, one column gap to the
                // right of the closed column.
                tRectangleItems columnRectanlgeItems = new tRectangleItems()
                {
                    rectangle = new tRectangleF(rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height),
                    items = new List<tLegenditemviewRectangle>()
                };
                foreach (var item in _itemViews())
                {
                    var itemSize = item._measure(engine, new SizeF(float.MaxValue, float.MaxValue));

                    if (columnRectanlgeItems.items.Count <= 0)
                    {
                        columnRectanlgeItems.rectangle.Width = itemSize.Width;
                        columnRectanlgeItems.rectangle.Height = itemSize.Height;
                        columnRectanlgeItems.items.Add(new tLegenditemviewRectangle()
                        {
                            legendItemView = item,
                            rectangle = columnRectanlgeItems.rectangle
                        });
                    }
                    else if (this._wrapping() && columnRectanlgeItems.rectangle.Bottom + itemSize.Height + ___ITEM_SPACE > oriRectangle.Bottom)
                    {
                        SizeF maxSymbolSize = new SizeF(0, 0);
                        foreach (var itemRect in columnRectanlgeItems.items)
                        {
                            var symbolSize = itemRect.legendItemView._measureSymbolSize(engine, new SizeF(columnRectanlgeItems.rectangle.Width, itemRect.rectangle.Height));
                            if (maxSymbolSize.Width < symbolSize.Width)
                            {
                                maxSymbolSize.Width = symbolSize.Width;
                            }
                            if (maxSymbolSize.Height < symbolSize.Height)
                            {
                                maxSymbolSize.Height = symbolSize.Height;
                            }
                        }
                        foreach (var itemRect in columnRectanlgeItems.items)
                        {
                            // Items in a closed column keep their own top and height, but all get
                            // the column's width and the column's largest symbol size.
                            itemRect.legendItemView._layout(engine, new RectangleF(itemRect.rectangle.Left, itemRect.rectangle.Top, columnRectanlgeItems.rectangle.Width, itemRect.rectangle.Height), maxSymbolSize);
                        }
                        columnRectanlgeItems.rectangle.Top = oriRectangle.Top;
                        columnRectanlgeItems.rectangle.Left = (float)(columnRectanlgeItems.rectangle.Right + ___COLUMN_ROW_SPACE);
                        columnRectanlgeItems.rectangle.Width = rectangle.Right - columnRectanlgeItems.rectangle.Left;
                        columnRectanlgeItems.rectangle.Height = rectangle.Height;
                        columnRectanlgeItems.items.Clear();

                        columnRectanlgeItems.rectangle.Width = itemSize.Width;
                        columnRectanlgeItems.rectangle.Height = itemSize.Height;
                        columnRectanlgeItems.items.Add(new tLegenditemviewRectangle()
                        {
                            legendItemView = item,
                            rectangle = columnRectanlgeItems.rectangle
                        });
                    }
                    else
                    {
                        columnRectanlgeItems.items.Add(new tLegenditemviewRectangle()
                        {
                            legendItemView = item,
                            rectangle = new tRectangleF(columnRectanlgeItems.rectangle.Left, (float)(columnRectanlgeItems.rectangle.Bottom + ___ITEM_SPACE), columnRectanlgeItems.rectangle.Width, itemSize.Height)
                        });
                        if (columnRectanlgeItems.rectangle.Width < itemSize.Width)
                        {
                            columnRectanlgeItems.rectangle.Width = itemSize.Width;
                        }
                        columnRectanlgeItems.rectangle.Height += (float)(itemSize.Height + ___ITEM_SPACE);
                    }
                }
                {
                    // Lays out the final column, which the loop leaves open.
                    SizeF maxSymbol = new SizeF(0, 0);
                    foreach (var itemRect in columnRectanlgeItems.items)
                    {
                        var symbolSize = itemRect.legendItemView._measureSymbolSize(engine, new SizeF(columnRectanlgeItems.rectangle.Width, itemRect.rectangle.Height));
                        if (maxSymbol.Width < symbolSize.Width)
                        {
                            maxSymbol.Width = symbolSize.Width;
                        }
                        if (maxSymbol.Height < symbolSize.Height)
                        {
                            maxSymbol.Height = symbolSize.Height;
                        }
                    }
                    foreach (var itemRect in columnRectanlgeItems.items)
                    {
                        itemRect.legendItemView._layout(engine, new RectangleF(itemRect.rectangle.Left, itemRect.rectangle.Top, columnRectanlgeItems.rectangle.Width, itemRect.rectangle.Height), maxSymbol);
                    }
                }
            }
        }

        protected override void _renderLegendContent(_RenderContext context, RectangleF rectangle)
        {
            foreach(var v in _itemViews())
            {
                v._render(context);
            }
        }

        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            var rect = _rectangle();
            if(mEvent.contains(rect))
            {

                // The title is tested before any item, and among items the first hit in list order
                // wins.
                HitTestEventArgs def = _titleView().onHitted(mEvent);

                if (def == null)
                {
                    foreach(var item in ___itemViews)
                    {
                        def = item.onHitted(mEvent);
                        if (def != null) break;
                    }
                }

                if (def != null)
                {
                    // A hit on the title or an item keeps that result and adds Legend to its
                    // element types.
                    def.elementType.Add(ElementType.Legend);
                    return def;
                }
                // A point inside the legend that hits neither the title nor an item still yields a
                // result at the event point that refers to this legend and carries only the Legend
                // type; points outside return null.
                return new HitTestEventArgs(new PointF((float)mEvent.x, (float)mEvent.y), this, null,this, new List<ElementType>() { ElementType.Legend});
            }
            return null;
        }
    }
}
