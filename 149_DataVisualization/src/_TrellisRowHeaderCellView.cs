/*
 * Represents one row-header cell of a trellis: a group at one nesting level that covers a run of
 * consecutive rows, built by _TrellisRowsView from a tGroupLevelNodes record. The cell's position
 * comes from the group's start and from how many nodes it covers. Its parent and child headers are
 * found by span containment in the trellis view's per-level header lists. Measuring stores the
 * text size in _measureSize, which _TrellisRowsView then widens so every cell of a level shares
 * one width. Rendering draws the group value centred in the cell, and hit testing reports the cell
 * itself.
 */
using DataVisualization.models;
using DataVisualization.options;
using System.Collections.Generic;
using System.Drawing;

namespace DataVisualization
{
    internal class _TrellisRowHeaderCellView : _RectangleView, ITrellisRowHeaderModel
    {
        private _TrellisRowsView ___parent;
        private tGroupLevelNodes ___dataModel;
        private _TextStyleOption ___textStyle;
        private bool ___selected = false;

        /// <summary>
        /// Set by the measure step to the size of the text. The owning rows view then overwrites
        /// its Width with the widest cell of the same level, and reads that Width to size the
        /// header column.
        /// </summary>
        public System.Drawing.SizeF _measureSize;

        public _TrellisRowHeaderCellView(_TrellisRowsView parent, tGroupLevelNodes dataModel)
        {
            ___parent = parent;
            ___dataModel = dataModel;
        }
        public _TextStyleOption textStyle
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
                return ElementType.TrellisRowHeader;
            }
        }

        object ITrellisRowHeaderModel.parent
        {
            get
            {
                return parent;
            }
        }

        /// <summary>
        /// Looks one level up for the header whose row range encloses this one. Example: a cell at
        /// rowIndex 2 with rowSpan 3 covers rows 2 to 4, and a header above it at rowIndex 0 with
        /// rowSpan 5 matches because 0 &lt;= 2 and 2 + 3 &lt;= 0 + 5. Level 0 cells, and cells with
        /// no enclosing header, report the trellis view instead.
        /// </summary>
        public MultiType parent
        {
            get
            {
                int level = (int)___dataModel.level;
                if (level == 0)
                {
                    return new MultiType(_trellisView());
                }
                var list = _trellisView().rowHeaders[level - 1];
                for (int i = 0; i < list.Count; i++)
                {
                    var item = list[i];
                    if (item.rowIndex <= this.rowIndex && this.rowIndex + this.rowSpan <= item.rowIndex + item.rowSpan)
                    {
                        return new MultiType(item);
                    }
                }
                return new MultiType(_trellisView());
            }
        }

        IModel IModel.parent
        {
            get
            {
                return parent.GetValue<IModel>();
            }

        }

        /// <summary>
        /// Child headers are the cells on the next level whose range lies inside this one. The
        /// deepest level returns null rather than an empty list, while an upper level with no
        /// enclosed cells returns an empty list.
        /// </summary>
        public List<ITrellisRowHeaderModel> rowHeaders
        {
            get
            {
                var headers = _trellisView().rowHeaders;
                int level = (int)___dataModel.level;
                if (level == headers.Count - 1)
                {
                    return null;
                }
                var list = new List<ITrellisRowHeaderModel>();
                var childList = headers[level + 1];
                for (int i = 0; i < childList.Count; i++)
                {
                    var item = childList[i];
                    if (this.rowIndex <= item.rowIndex && item.rowIndex + item.rowSpan <= this.rowIndex + this.rowSpan)
                    {
                        list.Add(item);
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// The first row this group covers, taken from the group's start index. Because rowSpan is
        /// the count of covered nodes, the header spans rows rowIndex up to rowIndex + rowSpan - 1.
        /// </summary>
        public double rowIndex
        {
            get
            {
                tGroupLevelNodes obj = ___dataModel;
                return obj.group._start;
            }
        }

        public double rowSpan
        {
            get
            {
                tGroupLevelNodes obj = ___dataModel;
                return obj.nodes.Count;
            }
        }

        public string text
        {
            get
            {
                tGroupLevelNodes obj = ___dataModel;
                // Concatenating with an empty string turns the group value into text, and yields
                // an empty string when the value is null.
                return obj.group._value + "";
            }
        }

        public _TrellisView _trellisView()
        {
            return _rowsView().parent();
        }

        public _TrellisRowsView _rowsView()
        {
            return ___parent;
        }

        protected override _PaddingOption _paddings()
        {
            // Three units of padding on the left and right keep the text off the column edges;
            // there is no vertical padding.
            return new _PaddingOption() { left = 3, top = 0, right = 3, bottom = 0 };
        }

        /// <summary>
        /// Gathers the plots of every cell in each row the header spans, walking rows rowIndex
        /// through rowIndex + rowSpan - 1 of the rows view.
        /// </summary>
        public List<IPlotModel> relatedPlots()
        {
            var results = new List<IPlotModel>();
            var rows = _rowsView()._rowViews();
            var i = (int)rowIndex;
            for (; i < rowIndex + rowSpan; i++)
            {
                foreach (var j in rows[i].cells)
                {
                    results.AddRange(j.plots);
                }
            }


            return results;
        }

        protected override System.Drawing.SizeF _measureInnerContent(IRender engine, System.Drawing.SizeF suggestedSize)
        {
            return _measureInnerContent(engine, new RectangleF(PointF.Empty, suggestedSize));
        }
        protected System.Drawing.SizeF _measureInnerContent(IRender engine, System.Drawing.RectangleF rect)
        {
            // Merges the trellis-wide text style with this header's own textStyle, the same
            // combination rendering uses, so the measured size matches the drawn text. The
            // transform is restored afterwards so the style does not leak to later drawing.
            engine.beginTransform();
            Utils._applyStyle(engine, DataVisualization.core.Utils.merge(new object[]{
                _trellisView()._config().textStyle,
                textStyle
            }))
            ;
            var result = engine.measureString(text,"","",null);
            engine.restoreTransform();
            this._measureSize = result;
            return result;
        }

        protected override void _renderInnerContent(_RenderContext context, System.Drawing.RectangleF rectangle)
        {
            var render = context._render();
            render.beginTransform();
            Utils._applyStyle(render, DataVisualization.core.Utils.merge(new object[]{
                _trellisView()._config().textStyle,
                textStyle
            }));
            // The hover style is layered on top of the text style only while the pointer is over
            // the cell.
            if (_hover())
            {
                Utils._applyStyle(render, _trellisView()._config().hoverStyle);
            }

            var rc = _rectangle();
            // The text is positioned at the centre point of the cell rectangle.
            _RenderUtils.renderText(render, text, new PointF(rc.Left + rc.Width / 2, rc.Top + rc.Height / 2), 1.0, 1.0,"","",null,null);
            render.restoreTransform();
        }

        internal override DataVisualization.HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            if (mEvent.contains(_rectangle()))
            {
                // A hit passes this cell and the TrellisRowHeader type into the event arguments. A
                // miss returns null, so the rows view goes on to test its other children.
                return new DataVisualization.HitTestEventArgs(new PointF((float)mEvent.x, (float)mEvent.y), this, null, this, new List<ElementType>(new ElementType[] { ElementType.TrellisRowHeader }), null, null);
            }
            return null;
        }
    }
}
