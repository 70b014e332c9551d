/*
 * Lays out and draws the row area of a trellis: one column of nested row-header cells per grouping
 * level, and one _TrellisRowView per data row beside them. _update must run before measuring,
 * layout, rendering or hit testing, because it builds both view lists, which are null until then.
 * Measuring gives all header cells of a level the same width and then measures the rows. Layout
 * stacks header cells and rows using the cell heights from the trellis view's first column, then
 * aligns every row's near and far axes to common widths. The width and height helpers read results
 * from measuring and layout, so they are meaningful only afterwards.
 */
using DataVisualization.models;
using DataVisualization.options;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DataVisualization
{
    internal class _TrellisRowsView : _ScrollableView
    {

        private _TrellisView ___parent;
        private List<_TrellisRowView> ___rowViews=null;

        /// <summary>
        /// The outer list holds one entry per grouping level, from the root down; each inner list
        /// holds that level's header cells in creation order. No level is empty, because a level is
        /// only added while groups remain.
        /// </summary>
        private List<List<_TrellisRowHeaderCellView>> ___headerCellViews = null;



        public _TrellisRowsView(_TrellisView parent)
        {
            this.___parent = parent;
        }
        public _TrellisView parent()
        {
            return ___parent;
        }
        public _TrellisRowsData _dataModel()
        {
            return parent()._dataModel()._rowsData();
        }
        public double _rowCount()
        {
            return _dataModel()._rowCount();
        }
        public List<_TrellisRowView> _rowViews()
        {
            return ___rowViews;
        }
        public List<List<_TrellisRowHeaderCellView>> _headerCellViews()
        {
            return ___headerCellViews;
        }
        /// <summary>
        /// Adds one width per level, read from the level's first cell. This works because measuring
        /// gives every cell of a level the same width.
        /// </summary>
        public double _headerWidth()
        {
            var w = 0.0;
            var lst = _headerCellViews();
            for (int i = 0; i < lst.Count; i++)
            {
                w += lst[i][0]._measureSize.Width;
            }
            return w;
        }
        /// <summary>
        /// The widest measured near-side axis across all rows, or 0 when no row has one;
        /// _axisFarWidth does the same for far-side axes.
        /// </summary>
        public double _axisNearWidth()
        {
            var w = 0.0;
            var rows = _rowViews();
            for (int i = 0; i < rows.Count; i++)
            {
                var axes = rows[i]._axes();
                for (int j = 0; j < axes.Count; j++)
                {
                    if (axes[j].position == AxisPosition.Near)
                    {
                        w = Math.Max(w, axes[j]._measureSize);
                    }
                }
            }

            return w;
        }
        public double _axisFarWidth()
        {
            var w = 0.0;
            var rows = _rowViews();
            for (int i = 0; i < rows.Count; i++)
            {
                var axes = rows[i]._axes();
                for (int j = 0; j < axes.Count; j++)
                {
                    if (axes[j].position == AxisPosition.Far)
                    {
                        w = Math.Max(w, axes[j]._measureSize);
                    }
                }
            }

            return w;
        }

        /// <summary>
        /// The total height of the laid-out rows; _getLogicSize uses it as the scrollable content
        /// height.
        /// </summary>
        public double _rowsHeight()
        {
            var w = 0.0;
            var rows = _rowViews();
            for (int i = 0; i < rows.Count; i++)
            {
                w += rows[i]._rectangle().Height;
            }
            return w;
        }

        protected override string _className()
        {
            return Utils.___Constant_Core_Trellis_Rows_ClassName;
        }


        public _TrellisRowView _getRowView(int row)
        {
            return _rowViews()[row];
        }
        public _TrellisNode _getRowData(int row)
        {
            return _dataModel()._nodes()[row];
        }
        /// <summary>
        /// Rebuilds both view lists from the current row data, replacing any earlier views along
        /// with their cached state, such as each row's data source.
        /// </summary>
        public void _update()
        {
            ___rowViews = _createRowViews();
            ___headerCellViews = _createHeaderCellViews();
        }

        protected override System.Drawing.SizeF _measureInnerContent(IRender engine, System.Drawing.SizeF size)
        {
            return _measureInnerContent(engine, new RectangleF(PointF.Empty, size));
        }
        protected System.Drawing.SizeF _measureInnerContent(IRender engine, System.Drawing.RectangleF rectangle)
        {
            var lst = _headerCellViews();
            // Each level forms a column: its cells are measured against the full area, then every
            // cell takes the widest cell's width. Example: cells measuring 40, 65 and 52 wide all
            // end up 65 wide.
            for (int i = 0; i < lst.Count; i++)
            {
                var group = lst[i];
                var width = 0.0f;
                for (int j = 0; j < group.Count; j++)
                {
                    var cell = group[j];
                    var cs = cell._measure(engine, new SizeF(rectangle.Width, rectangle.Height));
                    width = (float)Math.Max(width, cs.Width);
                }

                for (int j = 0; j < group.Count; j++)
                {
                    group[j]._measureSize.Width = width;
                }
            }

            var rows = _rowViews();
            for (int i = 0; i < rows.Count; i++)
            {
                rows[i]._measure(engine, new SizeF(rectangle.Width, rectangle.Height));
            }
            return new RectangleF(0, 0, rectangle.Width, rectangle.Height).Size;
        }



        protected override void _layoutInnerContent(IRender engine, System.Drawing.RectangleF rectangle)
        {

            // Row heights come from the first cell of each row in the trellis cell grid, so this
            // list is indexed by row and reflects the heights measured for the cells.
            var rowsHeight = parent()._getCellViews().Select(rowCells => rowCells[0]._measureSize.Height).ToList();


            var pt = new System.Drawing.PointF(rectangle.Left, 0);
            var pb = 0.0f;

            var cg = _headerCellViews();
            for (int i = 0; i < cg.Count; i++)
            {
                var group = cg[i];
                var ws = group[0]._measureSize.Width;
                pb = rectangle.Top;
                for (int j = 0; j < group.Count; j++)
                {
                    var cell = group[j];
                    // A header cell is as tall as the rows it spans. With row heights 20, 30 and
                    // 40, a cell at rowIndex 1 spanning 2 rows gets 30 + 40 = 70.
                    var cheight = rowsHeight.GetRange((int)cell.rowIndex, (int)cell.rowSpan).Sum();
                    cell._layout(engine, new RectangleF(pt.X, pb, ws, cheight));
                    pb += cheight;
                }
                // Each level's column sits to the right of the previous one, so after this loop
                // pt.X is the left edge of the rows.
                pt.X += ws;
            }


            pb = rectangle.Top;
            var rowsView = _rowViews();
            // Rows fill the width left over after all the header columns.
            var rowWidth = rectangle.Width - (float)_headerWidth();
            for (int i = 0; i < rowsView.Count; i++)
            {
                rowsView[i]._layout(engine, new RectangleF(pt.X, pb, rowWidth, rowsHeight[i]));
                pb += rowsHeight[i];
            }

            // Axes are aligned across rows so every row's plot area starts and ends at the same x.
            // Each near axis is widened to the widest near axis, and its plot rectangle shrinks
            // from the left by the difference. Far axes widen leftward, and their plot shrinks on
            // the right. Example: near axes 30 and 45 wide both become 45, and the plot beside the
            // 30-wide axis moves right by 15 and loses 15 of its width.
            var axesNear = new List<_LineAxis>();
            var axesFar = new List<_LineAxis>();
            var nearWidth = 0.0f;
            var farWidth = 0.0f;
            for (int i = 0; i < rowsView.Count; i++)
            {
                var axes = rowsView[i]._axes();
                for (int j = 0; j < axes.Count; j++)
                {
                    var axis = axes[j];
                    if (axis.position == AxisPosition.Near)
                    {
                        axesNear.Add(axis);
                        nearWidth = Math.Max(nearWidth, axis._axrect.Width);
                    }
                    else if (axis.position == AxisPosition.Far)
                    {
                        axesFar.Add(axis);
                        farWidth = Math.Max(farWidth, axis._axrect.Width);
                    }
                }
            }
            for (int i = 0; i < axesNear.Count; i++)
            {
                var axis = axesNear[i];
                var axrect = axis._axrect;
                var plotrect = axis._plotrect;
                var off = nearWidth - axrect.Width;
                axis._layout(engine, new RectangleF(axrect.Left, axrect.Top, nearWidth, axrect.Height), new RectangleF(plotrect.Left + off, plotrect.Top, plotrect.Width - off, plotrect.Height));
            }
            for (int i = 0; i < axesFar.Count; i++)
            {
                var axis = axesFar[i];
                var axrect = axis._axrect;
                var plotrect = axis._plotrect;
                var off = farWidth - axrect.Width;
                axis._layout(engine, new RectangleF(axrect.Left - off, axrect.Top, farWidth, axrect.Height), new RectangleF(plotrect.Left, plotrect.Top, plotrect.Width - off, plotrect.Height));
            }

        }

        protected System.Drawing.SizeF _getLogicSize()
        {
            return new System.Drawing.SizeF(_rectangle().Width, (float)_rowsHeight());
        }

        protected override void _renderInnerContent(_RenderContext context, System.Drawing.RectangleF rectangle)
        {
            var render = context._render();
            // Grid lines are drawn in their own group, with a stroke width of 1 merged with the
            // trellis style. They are drawn before the header text and row content, which render
            // over them.
            render.startGroup(Utils.___Constant_Core_Trellis_Rows_Gridline_ClassName, "", false);
            render.beginTransform();
            Utils._applyStyle(render, DataVisualization.core.Utils.merge(new object[]{

                new _DataPointStyleOption{ strokeWidth=1 }, parent()._config().style
            }))
            ;


            var hg = _headerCellViews();
            for (int i = 0; i < hg.Count; i++)
            {
                var group = hg[i];
                for (int j = 0; j < group.Count; j++)
                {
                    var rc = group[j]._rectangle();
                    render.drawLine(rc.Left, rc.Top, rc.Right, rc.Top, "", null);
                    // Each cell gets a line along its top. The last cell of a level, and likewise
                    // the last row, also gets a line along its bottom, floored to a whole pixel.
                    if (j == group.Count - 1)
                    {
                        render.drawLine(rc.Left, Math.Floor(rc.Bottom), rc.Right, Math.Floor(rc.Bottom), "", null);
                    }
                }
            }

            var rows = _rowViews();
            for (int j = 0; j < rows.Count; j++)
            {
                var rc = rows[j]._rectangle();
                render.drawLine(rc.Left, rc.Top, rc.Right, rc.Top, "", null);
                if (j == rows.Count - 1)
                {
                    render.drawLine(rc.Left, Math.Floor(rc.Bottom), rc.Right, Math.Floor(rc.Bottom), "", null);
                }
            }

            render.restoreTransform();
            render.endGroup();


            // Header cells render inside their own group; rows render afterwards, outside any
            // group.
            render.startGroup(Utils.___Constant_Core_Trellis_Rows_Header_ClassName, "", false);
            var columns = _headerCellViews();
            for (int i = 0; i < columns.Count; i++)
            {
                var group = columns[i];
                for (int j = 0; j < group.Count; j++)
                {
                    group[j]._render(context);
                }
            }

            render.endGroup();

            for (int j = 0; j < rows.Count; j++)
            {
                rows[j]._render(context);
            }
        }

        private List<_TrellisRowView> _createRowViews()
        {
            var views = new List<_TrellisRowView>();
            var rows = _rowCount();
            // _rowCount returns a double, so the loop runs once for each whole index below it.
            for (int i = 0; i < rows; i++)
            {
                views.Add(new _TrellisRowView(this, _getRowData(i)));
            }
            return views;
        }
        /// <summary>
        /// Walks the group tree breadth first. Each pass consumes exactly the groups queued at its
        /// start, which form one level, and queues their children for the next pass, so level idx
        /// holds every group at depth idx.
        /// </summary>
        private List<List<_TrellisRowHeaderCellView>> _createHeaderCellViews()
        {
            var views = new List<List<_TrellisRowHeaderCellView>>();
            var ds = _dataModel();
            var rootGroups = ds._groups();
            var nodes = ds._nodes();
            var groups = rootGroups.ToList();
            while (groups.Count > 0)
            {
                var idx = views.Count;
                var list = new List<_TrellisRowHeaderCellView>();
                views.Add(list);

                for (int i = groups.Count; i > 0; i--)
                {
                    var g = groups.First();
                    groups.Remove(g);
                    // A group's nodes are the inclusive range _start through _end; for example,
                    // start 2 and end 4 gives 3 nodes.
                    list.Add(new _TrellisRowHeaderCellView(this, new tGroupLevelNodes { group = g, level = idx, nodes = nodes.GetRange((int)g._start, (int)(g._end + 1 - g._start)) }));
                    var ch = g._children;
                    if (ch != null && ch.Count > 0)
                    {
                        groups.AddRange(ch);
                    }
                }
            }
            return views;
        }

        /// <summary>
        /// Header cells are tested before rows, and the first child that reports a hit wins. A
        /// point outside the rows area returns null without testing any children.
        /// </summary>
        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {


            if (mEvent.contains(_rectangle()))
            {


                foreach (var h in _headerCellViews())
                {
                    foreach (var i in h)
                    {
                        var rc = i.onHitted(mEvent);
                        if (rc != null)
                        {
                            return rc;
                        }
                    }
                }

                foreach (var i in _rowViews())
                {
                    var rc = i.onHitted(mEvent);
                    if (rc != null)
                    {
                        return rc;
                    }
                }
            }
            return null;
        }
    }
}
