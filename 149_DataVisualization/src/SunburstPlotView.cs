/*
 * Turns a hierarchical data tree into a sunburst: concentric rings in which each node is an
 * annular slice whose angle is proportional to its value. _SunburstPlotView._layout reads the
 * angle, radius and offset settings, and SunburstLayout walks the tree depth-first, emitting one
 * _SunburstPointView per node into layoutList with its centre, ring radii, start angle and sweep.
 * Analysis carries the parameters of one sibling group down that recursion. The plot view then
 * adopts those point views as children and registers a DonutArea hit region for each. The label
 * methods read the layout's centre, so they depend on _layout having run first.
 */
using DataVisualization.models;
using DataVisualization.options;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DataVisualization
{
    internal class _SunburstPlotView : _PlotView
    {
        /// <summary>
        /// Replaced on every _layout call; getLabelPosition and fittingLabels read its _cx and _cy.
        /// </summary>
        private SunburstLayout ___layout;

        /// <summary>
        /// The geometry settings below pass config values through unchanged; _layout replaces a NaN
        /// with a default for each one.
        /// </summary>
        public double offset
        {
            get
            {
                return this._option().config.offset;
            }
        }

        protected double innerRadius
        {
            get
            {
                return this._option().config.innerRadius;
            }
        }

        protected double sweep
        {
            get
            {
                return this._option().config.sweep;
            }
        }

        protected double startAngle
        {
            get
            {
                return this._option().config.startAngle;
            }
        }
        public string name
        {
            get
            {
                return "Sunburst";
            }
        }
        public _SunburstPlotView(_LayoutView layoutView, _PlotOption option) : base(layoutView, option)
        {
        }
        public override _PlotData _data()
        {
            return base._data();
        }
        public _HierarchicalPlotData Data()
        {
            return this._data() as _HierarchicalPlotData;
        }
        /// <summary>
        /// Collects the selection adorners of every selected child. Each child is cast to
        /// _SunburstPointView, which holds because _layout fills _children only with the layout's
        /// point views.
        /// </summary>
        public override List<_SelectionAdorners> _getSelections()
        {
            var selections = new List<_SelectionAdorners>();
            foreach (var pt in this._children)
            {
                if ((pt as _SunburstPointView)._selected())
                {
                    selections.Add((pt as _SunburstPointView)._selection);
                }
            }
            return selections;
        }
        public override void setSelected(_BaseData dataPoint, SelectionMode selectionMode)
        {
            // Clears the flag on the whole tree first, so afterwards at most the given node and
            // its subtree are selected; a null or non-hierarchical point leaves nothing selected.
            traversal(this.Data().root, (dp) => { dp._selected(false); });
            if (dataPoint != null && dataPoint is _HierarchicalPointData)
            {
                var dp = dataPoint as IHierarchicalPointModel;
                traversal(dp, (_dp) => { _dp._selected(true); });
            }
        }
        public override List<_PointData> Query(string query)
        {
            return new List<_PointData>();
        }
        /// <summary>
        /// Depth-first pre-order walk: the callback sees a node before any of its descendants, and
        /// a null node ends that branch.
        /// </summary>
        public void traversal(IHierarchicalPointModel dataPoint, Action<_HierarchicalBasePointData> callback)
        {
            if (dataPoint != null)
            {
                callback(dataPoint as _HierarchicalBasePointData);
                if(dataPoint.children != null && dataPoint.children.Count > 0)
                {
                    foreach(var item in dataPoint.children)
                    {
                        this.traversal(item, callback);
                    }
                }
            }
        }
        public override void _layout(IRender engine, RectangleF rectangle)
        {
            // A fresh layout on each pass, so layoutList never carries point views from an earlier
            // pass.
            ___layout = new SunburstLayout(this);

            engine.beginTransform();
            Utils._applyStyle(engine, this._option().config.style);
            Utils._applyStyle(engine, this._option().config.textStyle);

            double cx = rectangle.Left + rectangle.Width / 2f;
            double cy = rectangle.Top + rectangle.Height / 2f;
            // Defaults are start 0, a full circle of 2π, no hole and no offset. The sweep option
            // is in degrees and is converted to radians, while the start angle is passed on as
            // given; a sweep of 180 becomes π.
            double start = double.IsNaN(startAngle) ? 0 : startAngle;
            double sweepAngle = double.IsNaN(sweep) ? 2 * Math.PI : sweep / 180d * Math.PI;
            // The outer radius fits the smaller side, so a 400×300 rectangle gives 150.
            // innerRadius is a fraction of that radius, so 0.3 gives a hole of radius 45.
            float radius = rectangle.Width < rectangle.Height ? rectangle.Width / 2f : rectangle.Height / 2f;
            double inner = double.IsNaN(innerRadius) ? 0 : innerRadius * radius;
            double off = double.IsNaN(offset) ? 0 : offset;
            ___layout.covert(Data().root, cx, cy, start, sweepAngle, inner, radius, off, engine);
            engine.restoreTransform();

            _children = new List<_View>();
            _hitTester.clear();
            // Walks layoutList backwards. Because layoutList is in pre-order, every descendant
            // lands in _children before its ancestors, which sets both the order in which onHitted
            // tests children and the order in which _renderContent draws them.
            for (int i=___layout.layoutList.Count-1;i>=0;i--)
            {
                var point = (_SunburstPointView)___layout.layoutList[i];
                point.refresh();
                _children.Add(point);
                // Each hit area is built from the point view's own geometry, so hit testing uses
                // the same slice shape as drawing.
                _hitTester.add(new DonutArea(point._center, point._radius, point._innerRadius, point._startAngle, point._sweep, point._data()));
            }
            // The base layout runs last, after _children and the hit tester are filled.
            base._layout(engine, rectangle);
        }
        protected override void _renderContent(_RenderContext context)
        {
            var render = context._render();
            render.beginTransform();
            Utils._applyStyle(render, this._option().config.style);
            Utils._applyStyle(render, this._option().config.textStyle);
            // Children are drawn only when the plot belongs to a plot area view; the style scope
            // is opened and restored either way.
            if (this._plotAreaView() != null)
            {
                for(int i=0;i<_children.Count;i++)
                {
                    var item = _children[i];
                    ___renderChild(context, item);
                }
            }
            render.restoreTransform();
        }

        protected override _PlotData _createData(_DataSource dataSource)
        {
            return new _HierarchicalPlotData(this, dataSource, _option());
        }
        protected _HierarchicalPlotData CreateData(_DataSource dataSource)
        {
            return _createData(dataSource) as _HierarchicalPlotData;
        }
        /// <summary>
        /// With LinePosition.Center the leader line starts at the middle of the slice's ring on its
        /// bisecting angle: an inner radius of 40 and an outer radius of 80 give a distance of 60
        /// from the slice's centre. Otherwise the given point is returned unchanged.
        /// </summary>
        public override PointF getLineStartPoint(_ILabelPoint lpt, PointF pt)
        {
            if (this._option().config.text.linePosition == LinePosition.Center)
            {
                var doount = (DonutArea)lpt;
                var angle = doount.angle + doount.sweep / 2;
                var r = doount.radius + doount.innerRadius;
                return new PointF((float)(doount.center.X + Math.Cos(angle) * r / 2), (float)(doount.center.Y + Math.Sin(angle) * r / 2));
            }
            return pt;
        }

        /// <summary>
        /// Places the label of one slice and returns its box (rect) and the leader line ends pt1
        /// and pt2. The box starts on the slice's bisecting angle, either at the outer radius or,
        /// for TextPosition.Center, at the middle of the ring, pushed out by text.offset. It is
        /// then shifted by text position and side of centre and clamped into the plot area.
        /// Positions are measured from the layout centre, not from the slice's own offset centre.
        /// </summary>
        public override _DataLabelPosition getLabelPosition(IRender engine, _ILabelPoint lpt, List<string> lines)
        {
            double padding = 2;
            DonutArea area = (DonutArea)lpt;
            var size = new SizeF(0, 0);
            //Measure the width and height(max line width, lines height) of the text box
            foreach (var item in lines)
            {
                var s = engine.measureString(item, "", "", null);
                if (s.Width > size.Width)
                {
                    size.Width = s.Width;
                }
                size.Height += s.Height;

            }
            var pHandlePosition = new _DataLabelPosition();
            TextPosition textPosition = this._option().config.text.position;
            // Defaults to the 2-unit padding and doubles as the inset from the plot area edge used
            // for clamping and as the gap before pt2.
            double strokeWidth = padding;
            if (this._option().config.text.style != null && !Double.IsNaN(this._option().config.text.style.strokeWidth))
            {
                strokeWidth = this._option().config.text.style.strokeWidth;
            }
            double offset = 0;
            if (this._option().config != null && this._option().config.text != null &&
                !Double.IsNaN(this._option().config.text.offset))
            {
                offset = this._option().config.text.offset;
            }

            var cx = this.___layout._cx;
            var cy = this.___layout._cy;
            double x = 0;
            double y = 0;
            var angle = area.angle + area.sweep / 2;
            var tr = area.radius;
            if (textPosition == TextPosition.Center)
            {
                tr = (area.innerRadius + area.radius) / 2;
            }
            tr += offset;
            x = this.___layout._cx + Math.Cos(angle) * tr - 0;
            y = this.___layout._cy + Math.Sin(angle) * tr - 0;
            pHandlePosition.rect = new RectangleF((float)x, (float)y, size.Width, size.Height);
            // pt1 sits on the outer arc at the bisecting angle unless getLineStartPoint moves it
            // to the middle of the ring.
            pHandlePosition.pt1 = new PointF((float)(cx + Math.Cos(angle) * area.radius)
                , (float)(cy + Math.Sin(angle) * area.radius));
            pHandlePosition.pt1 = this.getLineStartPoint(lpt, pHandlePosition.pt1);
            // Outside: below the centre the box drops 1.5 heights, above it the box rises half a
            // height. Right of centre X moves by -width/2 + height/2, left of it by -width/2 -
            // height/2, so a 40×10 box moves 15 left on the right side and 25 left on the left
            // side.
            if (textPosition == TextPosition.Outside)
            {
                if (pHandlePosition.rect.Top > this.___layout._cy)
                {
                    pHandlePosition.rect.Y += pHandlePosition.rect.Height;
                    pHandlePosition.rect.Y += pHandlePosition.rect.Height / 2;
                }
                else
                {
                    pHandlePosition.rect.Y -= pHandlePosition.rect.Height / 2;
                }
                if (pHandlePosition.rect.X > this.___layout._cx)
                {
                    pHandlePosition.rect.X -= pHandlePosition.rect.Width / 2;
                    pHandlePosition.rect.X += pHandlePosition.rect.Height / 2;
                }
                else
                {
                    pHandlePosition.rect.X += pHandlePosition.rect.Width / 2;
                    pHandlePosition.rect.X -= pHandlePosition.rect.Width;
                    pHandlePosition.rect.X -= pHandlePosition.rect.Height / 2;
                }
            }
            else if (textPosition == TextPosition.Inside)
            {
                if (pHandlePosition.rect.Y > this.___layout._cy)
                {
                    pHandlePosition.rect.Y += pHandlePosition.rect.Height;
                    pHandlePosition.rect.Y -= pHandlePosition.rect.Height/2;
                }
                else
                {
                    pHandlePosition.rect.Y += pHandlePosition.rect.Height/2 ;
                }
                if (pHandlePosition.rect.X > this.___layout._cx)
                {
                    pHandlePosition.rect.X -= pHandlePosition.rect.Width / 2;
                    pHandlePosition.rect.X -= pHandlePosition.rect.Height / 2;
                }
                else
                {
                    pHandlePosition.rect.X += pHandlePosition.rect.Width/2;
                    pHandlePosition.rect.X -= pHandlePosition.rect.Width;
                    pHandlePosition.rect.X += pHandlePosition.rect.Height / 2;
                }
            }
            else if (textPosition == TextPosition.Center)
            {
                x = this.___layout._cx + Math.Cos(angle) * tr - 0;
                y = this.___layout._cy + Math.Sin(angle) * tr - 0;
                x -= size.Width / 2;
                y += size.Height / 2;
                pHandlePosition.rect = new RectangleF((float)x, (float)y, size.Width, size.Height);
            }
            var edge = this._plotAreaView()._rectangle();
            // fittingLabels gets a copy of the struct and returns the fitted rectangle.
            pHandlePosition.rect = this.fittingLabels(pHandlePosition.rect, new RectangleF((float)(edge.Left + strokeWidth), (float)(edge.Top + strokeWidth), (float)(edge.Width - 2 * strokeWidth), (float)(edge.Height - 2 * strokeWidth)));
            // pt2 is the end of the leader line at the box. Its X goes to the box's middle when
            // the text style has a stroke colour; otherwise it goes to the side facing the centre,
            // which is the right edge for boxes left of centre and the left edge for the rest.
            pHandlePosition.pt2 = new PointF(pHandlePosition.rect.Left + pHandlePosition.rect.Width / 2, pHandlePosition.rect.Bottom);
            if (this._option().config != null && this._option().config.text != null && !string.IsNullOrEmpty(this._option().config.text.style?.stroke))
            {
                pHandlePosition.pt2.X =  pHandlePosition.rect.Left + pHandlePosition.rect.Width / 2;
            }
            else if ((pHandlePosition.rect.Left + pHandlePosition.rect.Width / 2) < this.___layout._cx)
            {
                pHandlePosition.pt2.X =  pHandlePosition.rect.Right;
            }
            else if ((pHandlePosition.rect.Left + pHandlePosition.rect.Width / 2) >= this.___layout._cx)
            {
                pHandlePosition.pt2.X =  pHandlePosition.rect.Left;
            }

            // Y is set one strokeWidth below the bottom for boxes above the centre and one
            // strokeWidth above the top otherwise, and is then lifted by the box height.
            if ((pHandlePosition.rect.Top + pHandlePosition.rect.Height / 2) < this.___layout._cy)
            {
                pHandlePosition.pt2.Y = pHandlePosition.rect.Bottom + (float)strokeWidth;
            }
            else if ((pHandlePosition.rect.Top + pHandlePosition.rect.Height / 2) >= this.___layout._cy)
            {
                pHandlePosition.pt2.Y = pHandlePosition.rect.Top - (float)strokeWidth;
            }
            pHandlePosition.pt2.Y -= pHandlePosition.rect.Height;
            return pHandlePosition;
        }
        /// <summary>
        /// Slides an out-of-bounds label along the ray from the centre until it meets the edge it
        /// crosses. rect is a struct copy; the fitted rectangle is returned.
        /// </summary>
        protected RectangleF fittingLabels(RectangleF rect, RectangleF parentRect)
        {
            // The four checks run in order on the updated copy, so a box past two edges is moved
            // twice. Each projection scales the box's offset from the layout centre by the ratio
            // of edge distance to box distance. With cx 100, the left edge at 0 and the box's left
            // at -20, the factor is -100/-120, so a bottom 60 below the centre ends 50 below it
            // before the height is added.
            if (rect.Left < parentRect.Left)
            {
                rect.Y = (float)((rect.Bottom - this.___layout._cy) * (parentRect.Left - this.___layout._cx) / (rect.Left - this.___layout._cx) + this.___layout._cy + rect.Height);
                rect.X = (float)parentRect.Left;
            }
            if (rect.Right > parentRect.Right)
            {
                rect.Y = (float)((rect.Bottom - this.___layout._cy) * (parentRect.Right - this.___layout._cx) / (rect.Right - this.___layout._cx) + this.___layout._cy + rect.Height);
                rect.X = (float)parentRect.Right - rect.Width;
            }
            // The top test subtracts the height from Y, and the clamp sets Y one height below the
            // edge, so this check treats Y as the text's lower line.
            if (rect.Top - rect.Height < parentRect.Top)
            {
                rect.X = (float)((rect.Left - this.___layout._cx) * (parentRect.Top - this.___layout._cy) / (rect.Top - this.___layout._cy) + this.___layout._cx);
                rect.Y = (float)parentRect.Top + rect.Height;
            }
            if (rect.Bottom > parentRect.Bottom)
            {
                rect.X = (float)((rect.Left - this.___layout._cx) * (parentRect.Bottom - this.___layout._cy) / (rect.Bottom - this.___layout._cy) + this.___layout._cx);
                rect.Y = (float)parentRect.Bottom;
            }
            return rect;
        }
        /// <summary>
        /// Tests children only when the event lies inside the plot rectangle. The first child that
        /// reports a hit wins, and its result is tagged with this plot and ElementType.Plot; null
        /// is returned when nothing is hit.
        /// </summary>
        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            HitTestEventArgs args = null;
            if (mEvent.contains(this._rectangle()))
            {
                foreach (var child in this._children)
                {
                    args = child.onHitted(mEvent);
                    if (args != null)
                    {
                        args.plot = this;
                        args.elementType.Add(ElementType.Plot);
                        return args;
                    }
                }
            }
            return args;
        }
    }

    /// <summary>
    /// Parameters for one group of siblings: the angle range they share, the ring between
    /// innerRadius and radius, the centre they are drawn around, and their depth, which is 0 for
    /// the root's children.
    /// </summary>
    internal class Analysis
    {
        public double startAngle;
        public double endAngle;
        public double radius;
        public double innerRadius;
        public List<IHierarchicalPointModel> vs;
        /// <summary>
        /// The constructor stores its max argument here, but calcSum overwrites it with the total
        /// of the values in vs.
        /// </summary>
        public double sum;
        public double cx;
        public double cy;
        public double depth;
        public Analysis(List<IHierarchicalPointModel> vs, double cx, double cy, double startAngle, double endAngle, double innerRadius, double radius, double max, double depth)
        {
            this.vs = vs;
            this.startAngle = startAngle;
            this.endAngle = endAngle;
            this.innerRadius = innerRadius;
            this.radius = radius;
            this.sum = max;
            this.depth = depth;
            this.cx = cx;
            this.cy = cy;
        }
        public double sweep
        {
            get
            {
                return this.endAngle - this.startAngle;
            }
        }
        /// <summary>
        /// Ring thickness; it equals _radiusUnit for every Analysis that SunburstLayout builds.
        /// </summary>
        public double h
        {
            get
            {
                return this.radius - this.innerRadius;
            }
        }
    }
    /// <summary>
    /// Computes the geometry of every slice from the tree root. A single angle-per-value ratio,
    /// taken from the root's children, is used at every depth, so a child's slice fits inside its
    /// parent's angle when the children's values add up to the parent's value.
    /// </summary>
    internal class SunburstLayout
    {
        private double _radius;
        private double _innerRadius;

        private IHierarchicalPointModel value;

        private List<_View> _layoutList;

        protected double maxDepth;
        public _StyleOption textStyle;
        public _StyleOption titleStyle;
        public bool showtitle = true;
        /// <summary>
        /// Starts as a fraction; covert replaces it with that fraction times the ring span (radius
        /// - innerRadius).
        /// </summary>
        public double offset = 0.1;
        public List<_View> layoutList
        {
            get
            {
                return this._layoutList;
            }
        }
        private double _depth;
        private _PlotView ___plotview;
        public SunburstLayout(_PlotView plotview)
        {
            ___plotview = plotview;
        }
        /// <summary>
        /// Centre of the whole chart as passed to covert; the label code measures from this point.
        /// </summary>
        public double _cx;
        public double _cy;
        /// <summary>
        /// Order matters here: calcDeep sets _depth, and offset is turned into a distance before
        /// _radiusUnit is computed from both. With radius 100, innerRadius 0, offset 0.1 and two
        /// levels below the root, _depth is 3, offset is 10 and _radiusUnit is (100 - 0 - 10) / 2 =
        /// 45. The rings then span 0-45 and 45-90, and the offset brings the outer edge to 100. The
        /// root itself gets no slice; only its descendants are laid out.
        /// </summary>
        public void covert(
            IHierarchicalPointModel value, double cx, double cy, 
            double startAngle, double sweep, double innerRadius, double radius, double offset, IRender engine)
        {
            this._layoutList = new List<_View>();

            calcDeep(value.children);

            this.offset = offset * (radius - innerRadius);
            // _depth - 1 is the number of levels below the root.
            this._radiusUnit = (radius - innerRadius - this.offset) / (_depth - 1);

            this._cx = cx;
            this._cy = cy;
            this.value = value;
            this._innerRadius = innerRadius;
            this._radius = radius;
            var analysis = new Analysis(value.children, this._cx, this._cy,  startAngle, startAngle + sweep, innerRadius, innerRadius + this._radiusUnit, value.value, 0);
            calcSum(analysis);
            // Angle per unit of value: a full circle over children valued 1 and 3 gives π/2, so
            // their slices get π/2 and 3π/2.
            this._preangle = analysis.sweep / analysis.sum;
            layoutItems(analysis, engine);
        }
        private double _preangle;
        double _radiusUnit;

        /// <summary>
        /// _calcDeep counts levels: a list of leaves gives 1, and a list whose deepest member has
        /// only leaf children gives 2. An empty or null list gives 0.
        /// </summary>
        private void calcDeep(List<IHierarchicalPointModel> values)
        {
            _depth = 0;
            _depth  = _calcDeep(values) + 1;
        }
        private double _calcDeep(List<IHierarchicalPointModel> vs)
        {
            if (vs != null && vs.Count > 0)
            {
                var target = 0.0;
                for (var i = 0; i < vs.Count; i++)
                {
                    var current = _calcDeep(vs[i].children);
                    if (target < current)
                    {
                        target = current;
                    }
                }
                return target = target + 1;
            }
            return 0;
        }
        /// <summary>
        /// Places siblings one after another from analysis.startAngle, each sweeping its value
        /// times _preangle. It recurses into each node right after adding it, so layoutList ends up
        /// in pre-order.
        /// </summary>
        private void layoutItems(Analysis analysis, IRender engine)
        {
            var angle = analysis.startAngle;
            for (var i = 0; i < analysis.vs.Count; i++)
            {
                var item = analysis.vs[i];
                var sweep = item.value * this._preangle;
                double _cx = analysis.cx;
                double _cy = analysis.cy;
                // Only top-level slices are pushed out along their bisecting angle by offset.
                // Their descendants receive the shifted centre, so a whole branch moves together.
                if (analysis.depth == 0)
                {
                    _cx = analysis.cx + this.offset * Math.Cos(angle + sweep / 2);
                    _cy = analysis.cy + this.offset * Math.Sin(angle + sweep / 2);
                }

                var layoutItem = new _SunburstPointView(new MultiType(item), new PointF((float)_cx, (float)_cy), analysis.radius, analysis.innerRadius, angle, sweep, this.___plotview);
                this._layoutList.Add(layoutItem);
                if (item.children != null && item.children.Count > 0)
                {
                    // Children occupy the next ring outward and start at their parent's start
                    // angle.
                    var analysisChild = new Analysis(item.children, _cx, _cy, angle, angle + sweep, analysis.radius, analysis.radius + this._radiusUnit, 0, analysis.depth + 1);
                    calcSum(analysisChild);
                    layoutItems(analysisChild, engine);
                }
                angle += sweep;
            }
        }
        private void calcSum(Analysis analysis)
        {
            var t = 0d;
            for (var i = 0; i < analysis.vs.Count; i++)
            {
                t += analysis.vs[i].value;
            }
            analysis.sum = t;
        }
    }
}
