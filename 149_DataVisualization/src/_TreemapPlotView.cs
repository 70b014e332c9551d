/*
 * Lays out and draws hierarchical data in two ways: as nested rectangles (a treemap) and as ring
 * segments. _TreemapPlotView passes the root of its _HierarchicalPlotData to TreeMapClassicLayout.
 * That layout recursively packs each region's children into rows of value-sized rectangles, may
 * add a title strip above a parent's children, and records a _TreeMapPointView for each node it
 * places. The plot keeps only the visible views, in reverse order, as the children it renders and
 * hit-tests. _SunburstPointView is one donut segment that picks its fill from style, point colour
 * or palette, grows on hover and detects hits by radius and angle; selection lives on the data
 * nodes and is copied onto views during layout.
 */
using DataVisualization.models;
using DataVisualization.options;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;


namespace DataVisualization
{
    /// <summary>
    /// Draws one ring segment between _innerRadius and _radius that spans _sweep, starting from
    /// _startAngle.
    /// </summary>
    class _SunburstPointView : _PointView
    {
        PointF ___center;
        double ___radius;
        double ___innerRadius;
        /// <summary>
        /// Angles are in radians: onHitted converts them with 180/PI, and _createPoints passes them
        /// straight to Math.Cos and Math.Sin.
        /// </summary>
        double ___startAngle;
        double ___sweep;


        /// <summary>
        /// Stores the geometry and, for hierarchical models, writes the DonutShape built from it
        /// onto the data point, so the model holds the shape as computed at construction; later
        /// property changes do not update that stored copy.
        /// </summary>
        public _SunburstPointView(MultiType model, PointF center, double radius, double innerRadius, double startAngle, double sweep, _PlotView plotview) : base(model.GetValue<_PointData>(), plotview)
        {
            this.___center = center;
            this.___radius = radius;
            this.___innerRadius = innerRadius;
            this.___startAngle = startAngle;
            this.___sweep = sweep;
            if (model != null && model.IsType<_HierarchicalPointData>())
            {
                model.GetValue<_HierarchicalPointData>().Shape = Shape;
            }
        }

        /// <summary>
        /// Builds a new DonutShape from the current geometry on every read, so it reflects any
        /// later change to the properties below.
        /// </summary>
        public override IShape Shape
        {
            get
            {
                return new DonutShape(_center.X, _center.Y, _radius, _innerRadius, _startAngle, _sweep);
            }
        }

        public PointF _center
        {
            get { return ___center; }
            set { ___center = value; }
        }

        public double _radius
        {
            get { return ___radius; }
            set { ___radius = value; }
        }

        public double _innerRadius
        {
            get { return ___innerRadius; }
            set { ___innerRadius = value; }
        }

        public double _startAngle
        {
            get { return ___startAngle; }
            set { ___startAngle = value; }
        }

        public double _sweep
        {
            get { return ___sweep; }
            set { ___sweep = value; }
        }

        /// <summary>
        /// Wraps the base data in a new MultiType on each call, so _renderContent can test which
        /// hierarchical type it holds.
        /// </summary>
        public override MultiType _data()
        {
            return new MultiType(base._data());
        }

        /// <summary>
        /// Layers styles onto the engine in order: the point's own style, then its colour or a
        /// palette colour as a fallback fill, then the selected or unselected style, then the hover
        /// style, then opacity. Each later step overrides the earlier ones, so reordering them
        /// changes which style wins.
        /// </summary>
        protected override void _renderContent(_RenderContext context)
        {
            IRender render = context._render();
            _HierarchicalRootPointData rootPoint = null;
            IDataPointStyleOption style = null;
            _PointData point = null;
            // The root type is checked first; data of neither type leaves rootPoint null and
            // nothing is drawn.
            if (_data().IsType<_HierarchicalRootPointData>())
            {
                var dataPoint = _data().GetValue<_HierarchicalRootPointData>();
                point = dataPoint;
                rootPoint = dataPoint._root();
                style = dataPoint._style();
            }
            else if (_data().IsType<_HierarchicalPointData>())
            {
                var dataPoint = _data().GetValue<_HierarchicalPointData>();
                point = dataPoint;
                rootPoint = dataPoint._root();
                style = dataPoint._style();
            }

            // Returning here, before beginTransform, keeps beginTransform and restoreTransform
            // paired.
            if (rootPoint == null)
            {
                return;
            }
            render.beginTransform();

            _applyStyle(render, style);
            // A fill that is absent or the string "none" is replaced by the point's own color, but
            // only for _HierarchicalPointData.
            if (render.fill == null || render.fill.ToString() == "none")
            {

                var d = _data();
                if (d.IsType<_HierarchicalPointData>())
                {
                    var point2 = d.GetValue<_HierarchicalPointData>();

                    _DataPointStyleOption dps = new _DataPointStyleOption();
                    dps.fill = point2.color;
                    Utils._applyStyle(render, dps);

                }
            }
            // If the fill is still unset, the first colour from the chart's colour provider is
            // used.
            if (render.fill == null)
            {
                _DataPointStyleOption dps = new _DataPointStyleOption();
                dps.fill = rootPoint.parent._plotView()._plotAreaView()._dvView()._colorProvider().getColor(0);

                Utils._applyStyle(render, dps);
            }
            // Selected and unselected styles apply only while something in the plot area is
            // selected, so with no selection every segment keeps its normal look.
            if (context._hasSelectionInPlotArea()) {
    
                if(point._selected())
                {
                    _applyStyle(render, rootPoint.parent._plotView()._plotAreaView()._dvView()._option().selectedStyle);
                }else{
                          _applyStyle(render, rootPoint.parent._plotView()._plotAreaView()._dvView()._option().unselectedStyle);

                }
            }
           

            // Hovering sets _scale to 1.05, which the draw call uses to pull the inner edge
            // inward; otherwise _scale goes back to 1.
            if (_hover())
            {
                _scale = 1.05;
                _applyStyle(render, rootPoint.parent._option().config.hoverStyle);

            }
            else
            {
                _scale = 1;
            }
            if (!Double.IsNaN(opacity))
            {
                render.opacity = opacity;
            }

            // The inner radius is multiplied by 1 - (_scale - 1) / 2. At _scale 1 it stays the
            // same; at 1.05 it becomes 0.975 of itself (40 becomes 39), so the hovered segment
            // thickens inward while the outer radius stays put.
            render.drawDonutSegment(
              _center.X,
              _center.Y,
              _radius,
              _innerRadius * (1 - (_scale - 1) / 2),
              _startAngle,
              _sweep,
              "",
              null,
              "");




            render.restoreTransform();


        }

        private void _applyStyle(IRender engine, IDataPointStyleOption style)
        {
            Utils._applyStyle(engine, style);
        }
        public override void refresh()
        {
            base.refresh();
        }

        /// <summary>
        /// A point is a hit when it lies inside the ring and within half the sweep of the segment's
        /// middle angle; comparing squared distances avoids a square root. Example: start 0 and
        /// sweep PI/2 give a half sweep of 45 and a middle of clampAngle(45); a pointer at 30
        /// degrees leads to the test abs(clampAngle(45 - 30)) &lt;= 45.
        /// </summary>
        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            double X = mEvent.x - _center.X;
            double Y = mEvent.y - _center.Y;

            var dist = X * X + Y * Y;

            var r1 = _innerRadius * _innerRadius;
            var r2 = _radius * _radius;
            if (dist >= r1 && dist <= r2)
            {
                // Half the sweep in degrees: radians times 180/PI, then halved, which is why the
                // factor is 90/PI.
                var angle = _sweep * 90 / Math.PI;

                var startAngle = _Math.clampAngle(_startAngle * 180 / Math.PI + angle);

                var Angle = Math.Atan2(Y, X) * 180 / Math.PI;

                if (Math.Abs(_Math.clampAngle(startAngle - Angle)) <= angle)
                {
                    // A hit also fills the selection adorner's outline from _createPoints before
                    // the view and its data are reported.
                    _selection.points = _createPoints();
                    return new HitTestEventArgs(
                       new PointF(
                           (float)mEvent.x,
                           (float)mEvent.y
                       ),
                       Data(),
                       null,
                       this,
                      new List<ElementType>() { ElementType.Shape },
                      _selection
                   );
                }

            }
            return null;
        }

        /// <summary>
        /// Approximates the segment outline with points along the outer arc from _startAngle to
        /// _startAngle + _sweep. It then adds either the centre, when the inner radius is 0, or
        /// points along the inner arc, walked again from the start angle. The step is the whole
        /// sweep up to 2 rad, half of it up to 4, and a third above that; a sweep of 3 gives angles
        /// s, s+1.5 and s+3, though float rounding can drop the last one.
        /// </summary>
        internal override List<PointF> _createPoints()
        {
            List<PointF> points = new List<PointF>();
            double startAngle = _startAngle;
            double sweep = _sweep;
            // A zero sweep becomes 1 rad so the step is nonzero and the loops below end.
            if (sweep == 0)
            {
                sweep = 1;
            }
            double offset = sweep;
            if (sweep > 4)
            {
                offset = sweep / 3;
            }
            else if (sweep > 2)
            {
                offset = sweep / 2;
            }

            var p = _center;

            var r = _radius;
            for (double i = startAngle; i <= startAngle + sweep; i += offset)
            {
                points.Add(new PointF((float)(p.X + Math.Cos(i) * r), (float)(p.Y + Math.Sin(i) * r)));
            }
            r = _innerRadius;
            if (r == 0)
            {
                points.Add(
                   _center);
            }
            else
            {
                for (double i = startAngle; i <= startAngle + sweep; i += offset)
                {
                    points.Add(new PointF((float)(p.X + Math.Cos(i) * r), (float)(p.Y + Math.Sin(i) * r)));
                }
            }

            return points;

        }


    }
    /// <summary>
    /// Treemap plot: turns hierarchical data into _TreeMapPointView children, renders them, and
    /// routes hits and selection through them.
    /// </summary>
    class _TreemapPlotView : _PlotView
    {
        public string name
        {
            get
            {
                return "TreeMap";
            }
        }

        TreeMapClassicLayout ___layout;
        _HierarchicalPlotData ___dataModel;

        public _TreemapPlotView(_LayoutView layoutView, _PlotOption option) : base(layoutView, option)
        {
        }

        public override _PlotData _data()
        {
            return base._data();
        }

        /// <summary>
        /// Returns null when the plot data is not hierarchical; setSelected and _layout dereference
        /// the result directly, so both require hierarchical data.
        /// </summary>
        _HierarchicalPlotData Data()
        {
            return _data() as _HierarchicalPlotData;
        }

        /// <summary>
        /// Returns an empty list for every query string.
        /// </summary>
        public override List<_PointData> Query(string query)
        {
            return new List<_PointData>();
        }
        /// <summary>
        /// Collects the adorners of selected point views and cartesian series children, in child
        /// order; views of other types are skipped.
        /// </summary>
        public override List<_SelectionAdorners> _getSelections()
        {
            List<_SelectionAdorners> selections = new List<_SelectionAdorners>();
            foreach (_View view in _children)
            {
                if (view is _PointView)
                {
                    var _pointView = (view) as _PointView;
                    if (_pointView._selected())
                    {
                        selections.Add(_pointView._selection);
                    }
                }else if(view is _CartesianSeriesView)
                {
                    var _series = (view) as _CartesianSeriesView;
                    if (_series._selected())
                    {
                        selections.Add(_series._selection);
                    }
                }
            }
            return selections;
        }

        /// <summary>
        /// Clears selection across the whole tree from the root, then marks the given node and all
        /// its descendants as selected. A null or non-hierarchical dataPoint leaves the whole tree
        /// cleared.
        /// </summary>
        public override void setSelected(_BaseData dataPoint, SelectionMode selectionMode)
        {
            traversal(Data().root, (dp) =>
            {
                dp._selected(false);
            });
            if (dataPoint != null)
            {
                if (dataPoint is _HierarchicalPointData)
                {
                    traversal(dataPoint as _HierarchicalPointData, p =>
                    {

                        p._selected(true);
                    });
                }
            }
        }

        /// <summary>
        /// Walks depth-first in pre-order, so the callback sees a node before its children. Each
        /// node is passed cast as _HierarchicalBasePointData, which gives null for a node of
        /// another type.
        /// </summary>
        public void traversal(IHierarchicalPointModel dataPoint, Action<_HierarchicalBasePointData> callback)
        {
            if (dataPoint != null)
            {
                callback(dataPoint as _HierarchicalBasePointData);
                if (dataPoint.children != null && dataPoint.children.Count > 0)
                {
                    foreach (var child in dataPoint.children)
                    {
                        traversal(child, callback);
                    }
                }
            }
        }


        /// <summary>
        /// Applies the plot style and text style around the layout pass so that text measured
        /// during layout uses them. It then rebuilds the child list from scratch and clears the hit
        /// tester before the base layout runs.
        /// </summary>
        public override void _layout(IRender engine, RectangleF rectangle)
        {
            engine.beginTransform();

            Utils._applyStyle(engine, _option().config.style);
            Utils._applyStyle(engine, _option().config.textStyle);


            ___layout = new TreeMapClassicLayout(this);
            ___layout.covert(Data().root, rectangle, engine);
            engine.restoreTransform();

            _children = new List<_View>();


            _hitTester.clear();
            // Walking the list backwards puts views recorded later first in _children, so they are
            // rendered first and tried first in onHitted. Hidden views, such as parents whose
            // children were laid out, are dropped.
            for (var i = ___layout.layoutList.Count - 1; i >= 0; i--)
            {

                var item = (_TreeMapPointView)___layout.layoutList[i];

                if (item._visible())
                {
                    item.refresh();
                    _children.Add(item);
                }




            }
            base._layout(engine, rectangle);
        }

        /// <summary>
        /// Children are drawn in list order, so a later child paints over an earlier one.
        /// </summary>
        protected override void _renderContent(_RenderContext context)
        {
            IRender engine = context._render();

            engine.beginTransform();

            Utils._applyStyle(engine, _option().config.style);
            Utils._applyStyle(engine, _option().config.textStyle);

            for (var i = 0; i < _children.Count; i++)
            {
                var child = _children[i];
                ___renderChild(context, child);
            }
            engine.restoreTransform();

        }
        /// <summary>
        /// Wraps the data source in hierarchical plot data bound to this plot and its options;
        /// _createData routes the base class through this method.
        /// </summary>
        protected _HierarchicalPlotData CreateData(_DataSource dataSource)
        {
            return new _HierarchicalPlotData(this, dataSource, _option());
        }
        protected override _PlotData _createData(_DataSource dataSource)
        {
            return CreateData(dataSource);
        }

        /// <summary>
        /// Only events inside the plot rectangle are tested. The first child that reports a hit
        /// wins, and its result is stamped with this plot and given ElementType.Plot alongside the
        /// child's element types.
        /// </summary>
        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {

            HitTestEventArgs hitTestResults = null;
            if (mEvent.contains(_rectangle()))
            {

                foreach (_View child in _children)
                {

                    hitTestResults = child.onHitted(mEvent);
                    if (hitTestResults != null)
                    {
                        hitTestResults.plot = this;
                        hitTestResults.elementType.Add(ElementType.Plot);

                        break;
                    }

                }
            }
            return hitTestResults;
        }


        /// <summary>
        /// Working region for one layout step: bounds as left, top, right and bottom, the values to
        /// place, the value total the region stands for, and the nesting depth.
        /// </summary>
        class Analysis
        {

            public double l;
            public double t;
            public double r;
            public double b;
            public double w
            {
                get { return r - l; }
            }
            public double h
            {
                get { return b - t; }
            }
            public List<IHierarchicalPointModel> vs;
            public double sum;
            public double area
            {
                get { return w * h; }
            }

            public double depth;

            /// <summary>
            /// The max argument becomes sum; calcSum and hideSmallNode may overwrite it later.
            /// </summary>
            public Analysis(List<IHierarchicalPointModel> vs, double l, double t, double r, double b, double max, double depth)
            {
                this.vs = vs;
                this.l = l;
                this.t = t;
                this.r = r;
                this.b = b;
                sum = max;
                this.depth = depth;

            }

        }


        /// <summary>
        /// Squarified-style layout: children are sorted largest first and packed into rows along
        /// the shorter side of the remaining space. A row keeps growing while its first rectangle's
        /// aspect ratio gets closer to 1. Parents are inset, given an optional title strip and laid
        /// out recursively, and hidden views stay in layoutList for the caller to filter.
        /// </summary>
        class TreeMapClassicLayout
        {
            protected double _maxDepth;

            public _StyleOption _textStyle;

            public _StyleOption _titleStyle;
            public bool _showtitle = true;


            /// <summary>
            /// Largest inset in pixels between a parent's rectangle and its children's area; it
            /// applies at the top level and shrinks with depth.
            /// </summary>
            double ___offset = 2;
            private RectangleF ___rect;
            private IHierarchicalPointModel ___value;
            private List<_View> ___layoutList;
            private double ___depth;
            private _PlotView ___plotview;

            public TreeMapClassicLayout(_PlotView plotview)
            {
                this.___plotview = plotview;
            }

            public List<_View> layoutList
            {
                get { return ___layoutList; }
            }

            /// <summary>
            /// Starts a fresh layoutList, records the tree depth and lays the root's children into
            /// rect, using the root's value as the total. The root's own child list is passed in,
            /// so the sorts below reorder it in place.
            /// </summary>
            public void covert(IHierarchicalPointModel value, RectangleF rect, IRender engine)
            {

                ___layoutList = new List<_View>();
                calcDeep(value.children);





                this.___rect = RectangleFExtension.clone(rect);
                this.___value = value;
                Analysis analysis = new Analysis(value.children, rect.Left, rect.Top, rect.Left + rect.Width, rect.Top + rect.Height, value.value, 0);

                hideSmallNode(analysis);

                layoutItems(analysis, engine);

            }
            /// <summary>
            /// Sets ___depth to the number of child levels below the root plus one; a root whose
            /// children are all leaves gets 1 from _calcDeep and so a ___depth of 2.
            /// </summary>
            private void calcDeep(List<IHierarchicalPointModel> values)
            {
                ___depth = 0;
                ___depth = _calcDeep(values) + 1;
            }
            /// <summary>
            /// Returns 0 for a null or empty list, otherwise 1 plus the largest result among the
            /// children.
            /// </summary>
            private double _calcDeep(List<IHierarchicalPointModel> vs)
            {
                if (vs != null && vs.Count > 0)
                {
                    double max = 0;
                    for (var i = 0; i < vs.Count; i++)
                    {
                        double deep = _calcDeep(vs[i].children);
                        if (max < deep)
                        {
                            max = deep;
                        }
                    }
                    max = max + 1;
                    return max;
                }
                return 0;
            }

            /// <summary>
            /// Lowers sum so that values whose area would be under 1000 square pixels stop
            /// counting, which enlarges the area per unit for every other value; the nodes stay in
            /// vs. Sorting ascending drops the smallest first, and each drop raises the unit area
            /// for the next test. Example: area 10000 and sum 100 give 100 per unit; value 5 (500)
            /// is dropped, leaving 95; value 9 (about 947) is dropped, leaving 86; value 10 (about
            /// 1163) stays.
            /// </summary>
            private void hideSmallNode(Analysis analysis)
            {
                if (analysis != null)
                {
                    if (analysis.vs != null && analysis.vs.Count > 0)
                    {
                        double unitArea = analysis.area / analysis.sum;
                        analysis.vs.Sort((a, b) =>
                        {
                            return a.value - b.value > 0 ? 1 : (a.value - b.value == 0 ? 0 : -1);
                        });
                        double minVisibleArea = 1000;
                        for (var i = 0; i < analysis.vs.Count; i++)
                        {
                            var item = analysis.vs[i];
                            if (item.value * unitArea < minVisibleArea)
                            {
                                analysis.sum -= item.value;
                                unitArea = analysis.area / analysis.sum;
                            }
                        }
                    }


                }
            }
            /// <summary>
            /// Replaces sum with the total of the values actually present, so a parent's stated
            /// value need not match its children's total.
            /// </summary>
            private void calcSum(Analysis analysis)
            {
                double sum = 0;
                for (var i = 0; i < analysis.vs.Count; i++)
                {
                    sum += analysis.vs[i].value;
                }

                analysis.sum = sum;
            }

            /// <summary>
            /// Places one region's values, largest first, one row at a time: locationRects chooses
            /// the row and clipRect keeps the unused remainder for the next row. Each rectangle in
            /// a row pairs with vs[index] in turn. Parents get an inset, an optional title strip
            /// and a recursive layout; leaves, and parents whose children take no area, keep their
            /// own view and a label.
            /// </summary>
            private void layoutItems(Analysis analysis, IRender engine)
            {
                // Nothing is placed when the total is zero or negative, which also prevents
                // dividing by it for preSize.
                if (analysis.sum <= 0)
                {
                    return;
                }
                RectangleF rect = new RectangleF((float)analysis.l, (float)analysis.t, (float)analysis.r - (float)analysis.l,
                    (float)analysis.b - (float)analysis.t);
                // preSize is pixels of area per unit of value.
                double preSize = analysis.area / analysis.sum;
                analysis.vs.Sort((a, b) =>
                {
                    return b.value - a.value > 0 ? 1 : (b.value - a.value == 0 ? 0 : -1);
                });
                int index = 0;
                while (index < analysis.vs.Count)
                {
                    // Stops once _Util.isNil reports the remaining rectangle, which leaves any
                    // later values without views.
                    if (_Util.isNil(rect))
                    {
                        break;
                    }
                    List<RectangleF> rects = locationRects(analysis.vs, index, preSize, rect);
                    RectangleF totalrect = _Util.mergeRect(rects);
                    rect = clipRect(totalrect, rect);
                    for (int j = 0; j < rects.Count; j++)
                    {
                        RectangleF item = rects[j];
                        _HierarchicalBasePointData pt = (analysis.vs[index]) as _HierarchicalBasePointData;

                        _TreeMapPointView p = new _TreeMapPointView(
                                 pt,
                                 ___plotview

                             );
                        p._rectangle(item);
                        p._visible(true);
                        p._selected(pt._selected());


                        if (pt.children != null && pt.children.Count > 0)
                        {
                            // The inset shrinks with depth: with ___depth 3 it is 2 pixels at
                            // depth 0, about 1.33 at depth 1 and about 0.67 at depth 2, taken off
                            // all four sides.
                            double offset = (___depth - analysis.depth) / ___depth * ___offset;
                            item = new RectangleF((float)(item.Left + offset), (float)(item.Top + offset),
                                (float)((item.Width - offset * 2)), (float)((item.Height - offset * 2)));
                            Analysis childrenAnalysis = new Analysis(pt.children.Select(x => x).ToList(), item.Left, item.Top,
                            item.Left + item.Width, item.Top + item.Height, pt.value, analysis.depth + 1);

                            // A second view for the same node serves as the title strip above its
                            // children.
                            _TreeMapPointView p2 = new _TreeMapPointView(
                                pt,
                                ___plotview);
                            p2.istitle = true;
                            p2.title = pt.name;
                            p2._selected(pt._selected());
                            if (_showtitle && !String.IsNullOrEmpty(pt.name))
                            {

                                // Titles wider than the inset rectangle are cut by
                                // _Util.getTextByMaxLength to its width minus 15, then measured
                                // again.
                                SizeF titleSize = engine.measureString(pt.name, null, null, _titleStyle);
                                if (titleSize.Width > item.Width)
                                {
                                    p2.title = _Util.getTextByMaxLength(engine, pt.name, item.Width - 15,
                                        _titleStyle);
                                    titleSize = engine.measureString(p2.title, null, null, _titleStyle);
                                }
                                // The strip is 1.5 times the text height, with the title centred
                                // inside it.
                                p2._rectangle(
                                    new RectangleF(item.Left, item.Top, item.Width, titleSize.Height * 1.5f));

                                p2.titlerect = new RectangleF(
                                    item.Left + (p2._rectangle().Width - titleSize.Width) / 2,
                                    item.Top + (p2._rectangle().Height - titleSize.Height) / 2,
                                     titleSize.Width, titleSize.Height
                                );
                                // A strip is kept only if it fits within the parent's height. The
                                // children's region then starts below it, and the title view joins
                                // layoutList ahead of the children's views.
                                if (p2._rectangle().Height <= item.Height)
                                {

                                    p2.titlestyle = _titleStyle;
                                    childrenAnalysis = new Analysis(pt.children.Select(x => x).ToList(), item.Left,
                                        item.Top + titleSize.Height * 1.5, item.Left + item.Width,
                                        item.Top + item.Height, pt.value, analysis.depth + 1);

                                    layoutList.Add(p2);
                                }

                            }
                            // Recomputing the total from the children and then hiding small ones
                            // decides whether anything is left to draw inside the parent.
                            calcSum(childrenAnalysis);
                            hideSmallNode(childrenAnalysis);
                            // When children will be drawn, the parent's own view is hidden and
                            // unlabelled; otherwise the title view is made visible and the parent
                            // stays as a plain rectangle.
                            if (childrenAnalysis.sum > 0)
                            {
                                p._visible(false);
                                p.hidelabel = true;
                                layoutItems(childrenAnalysis, engine);
                            }
                            else
                            {
                                p2._visible(true);
                            }
                        }



                        // Labels are truncated to width minus 15 like titles, and their
                        // rectangle's top edge is the item's bottom edge, starting at its left.
                        if (!p.hidelabel)
                        {
                            p.label = pt.name;
                            SizeF t = engine.measureString(p.label, null, null, _textStyle);
                            if (t.Width > item.Width)
                            {
                                p.label = _Util.getTextByMaxLength(engine, p.label, item.Width - 15,
                                        _textStyle);
                                t = engine.measureString(p.label, null, null, _textStyle);
                            }
                            p.labelstyle = _textStyle;
                            p.labelrect = new RectangleF(item.Left, item.Bottom, t.Width, t.Height);

                        }
                        // Every placed node reaches layoutList here, hidden or not; _layout
                        // filters by visibility.
                        layoutList.Add(p);
                        index++;
                    }
                }
            }
            /// <summary>
            /// Builds the next row starting at index. In an area wider than tall, the row is a
            /// column at the left edge, as wide as the running sum's area divided by the height,
            /// with items stacked downward. Otherwise it is a strip along the top with items side
            /// by side. The first item that worsens the first rectangle's aspect ratio ends the row
            /// and is left for the next call.
            /// </summary>
            private List<RectangleF> locationRects(List<IHierarchicalPointModel> vs, int index, double preSize,
                RectangleF rect)
            {
                List<RectangleF> rects = new List<RectangleF>();
                double minRatio = 0;
                double sum = 0;
                // Negative values are filtered out of the list walked here.
                List<IHierarchicalPointModel> _vs = vs.Where(i => i.value >= 0).ToList();
                for (int j = index; j < _vs.Count; j++)
                {
                    IHierarchicalPointModel item = _vs[j];
                    double hheight;
                    double hwidth = 0;
                    if (item.value < 0)
                    {
                        vs.RemoveAt(j);
                        item = vs[j];
                    }
                    // Example: a 100 by 50 area holding 6 and 4 gives preSize 500. With 6 alone
                    // the column is 6*500/50 = 60 wide and its first item 3000/60 = 50 tall, a
                    // ratio of 1.2. Adding 4 makes it 100 wide with the first item 30 tall, a
                    // ratio of about 3.33, so the row stays a single 60 by 50 rectangle.
                    if (rect.Height < rect.Width)
                    {
                        sum += item.value;
                        hheight = sum * preSize / rect.Height;
                        hwidth = vs[index].value * preSize / hheight;
                        if (minRatio != 0)
                        {
                            double _minRatio = hwidth > hheight ? hwidth / hheight : hheight / hwidth;
                            // A ratio nearer 1 means a squarer first rectangle; accepting it
                            // rebuilds the whole row using the new column width.
                            if (Math.Abs(_minRatio - 1) < Math.Abs(minRatio - 1))
                            {
                                minRatio = _minRatio;
                                rects.Clear();
                            }
                            else
                            {
                                return rects;
                            }
                        }
                        else
                        {
                            minRatio = (hwidth > hheight ? hwidth / hheight : hheight / hwidth);
                        }
                        rects.Clear();
                        for (int i = index; i <= j; i++)
                        {
                            RectangleF _rect;

                            double _hwidth = vs[i].value * preSize / hheight;

                            if (i == index)
                            {
                                _rect = new RectangleF(rect.Left, rect.Top, (float)hheight, (float)hwidth);
                            }
                            else
                            {
                                // Each following item is stacked directly below the previous one,
                                // as tall as its value's area divided by the shared column width.
                                _rect = new RectangleF(rects[i - index - 1].Left, rects[i - index - 1].Bottom, (float)hheight,
                                    (float)_hwidth);
                            }

                            rects.Add(_rect);
                        }
                    }
                    else
                    {
                        // For a taller or square area the row is a strip across the top: its
                        // height is the running sum's area divided by the width, and items run
                        // left to right.
                        sum += item.value;
                        hwidth = sum * preSize / rect.Width;
                        hheight = vs[index].value * preSize / hwidth;
                        if (minRatio != 0)
                        {
                            double _minRatio = hwidth > hheight ? hwidth / hheight : hheight / hwidth;
                            if (Math.Abs(_minRatio - 1) < Math.Abs(minRatio - 1))
                            {
                                minRatio = _minRatio;
                                rects.Clear();
                            }
                            else
                            {
                                return rects;
                            }
                        }
                        else
                        {
                            minRatio = (hwidth > hheight ? hwidth / hheight : hheight / hwidth);
                        }
                        rects.Clear();
                        for (int i = index; i <= j; i++)
                        {
                            RectangleF _rect;
                            var _hheight = vs[i].value * preSize / hwidth;
                            if (i == index)
                            {
                                _rect = new RectangleF(rect.Left, rect.Top, (float)hheight, (float)hwidth);
                            }
                            else
                            {
                                // Each following item sits right of the previous one, as wide as
                                // its value's area divided by the shared strip height.
                                _rect = new RectangleF(rects[i - index - 1].Right, rects[i - index - 1].Top, (float)_hheight,
                                    (float)hwidth);
                            }

                            rects.Add(_rect);
                        }
                    }
                }
                return rects;
            }

            /// <summary>
            /// Returns what remains of recttotal after row r: the part below r if r spans the full
            /// width (within 0.0001), otherwise the part to its right. Continuing the example, a 60
            /// by 50 column in a 100 by 50 area leaves a 40 by 50 area at x 60. That area is taller
            /// than wide, so value 4 becomes a strip 4*500/40 = 50 high that fills it.
            /// </summary>
            private RectangleF clipRect(RectangleF r, RectangleF recttotal)
            {
                RectangleF r2;

                if (Math.Abs(r.Width - recttotal.Width) <= 0.0001)
                {
                    r2 = new RectangleF((float)r.Left, (float)r.Bottom, (float)r.Width, (float)(recttotal.Bottom - r.Bottom));

                }
                else
                {
                    r2 = new RectangleF((float)r.Right, (float)r.Top, (float)(recttotal.Right - r.Right), (float)r.Height);
                }

                return r2;
            }
        }

        /// <summary>
        /// Alternative layout that recursively splits a region's values into two groups and gives
        /// each group a band of the area in proportion to its total, cut along the region's longer
        /// side.
        /// </summary>
        class TreeMapSplitRatioLayout
        {
            protected double maxDepth;

            protected _StyleOption textStyle;

            protected _StyleOption titleStyle;

            protected bool showtitle = true;

            private RectangleF _rect;
            private IHierarchicalPointModel value;
            private List<_View> _layoutList;

            protected double splitRate = 0.5;
            public IRender testengine;
            public TreeMapSplitRatioLayout()
            {
            }

            public List<_View> layoutList
            {
                get { return _layoutList; }
            }

            /// <summary>
            /// Uses the root's children and rect as the first region, with the total recomputed
            /// from the children instead of taken from the root's value.
            /// </summary>
            public void covert(IHierarchicalPointModel value, RectangleF rect, IRender engine)
            {
                this._rect = RectangleFExtension.clone(rect);
                this.value = value;
                Analysis analysis = new Analysis(value.children, rect.Left, rect.Top, rect.Left + rect.Width, rect.Top + rect.Height, value.value, 0);
                calcSum(analysis);
                layoutItems(analysis, engine);
            }



            /// <summary>
            /// Recomputes the total, splits the region and recurses into each part; a region with
            /// at most one value comes back unsplit, which ends the recursion.
            /// </summary>
            private void layoutItems(Analysis analysis, IRender engine)
            {
                calcSum(analysis);
                List<Analysis> analysises = divideValues(analysis);
                if (analysises != null && analysises.Count > 1)
                {
                    for (var i = 0; i < analysises.Count; i++)
                    {
                        layoutItems(analysises[i], engine);
                    }
                }

            }

            private void calcSum(Analysis analysis)
            {
                double sum = 0;
                for (var i = 0; i < analysis.vs.Count; i++)
                {
                    sum += analysis.vs[i].value;
                }

                analysis.sum = sum;
            }
            /// <summary>
            /// Accumulates a running sum over the values. With splitRate 0.5 and rateGap 1, the
            /// test splitRate - rate &lt; splitRate - rateGap reduces to rate &gt; 1: the first
            /// point where the running sum exceeds what remains. The values are then split into
            /// left and right lists at i - 1.
            /// </summary>
            private List<Analysis> divideValues(Analysis analysis)
            {
                int rateGap = 1;
                double sum = 0;
                List<IHierarchicalPointModel> left = null;
                List<IHierarchicalPointModel> right = null;
                double totalSum = analysis.sum;
                List<IHierarchicalPointModel> vs = analysis.vs;
                double totalUnitArea = analysis.area / analysis.sum;

                RectangleF totalRect = new RectangleF((float)analysis.l, (float)analysis.t, (float)(analysis.r - analysis.l), (float)(analysis.b - analysis.t));
                if (vs.Count <= 1)
                {
                    return new List<Analysis>() { analysis };
                }


                double rightSum = 0;



                for (int i = 0; i < vs.Count; i++)
                {
                    var pt = (vs[i]);



                    sum = sum + pt.value;
                    rightSum = totalSum - sum;

                    double rate = sum / rightSum;

                    if (splitRate - rate < splitRate - rateGap)
                    {
                        left = vs.Take(i - 1).ToList();
                        right = vs.Skip(i - 1).ToList();
                        break;

                    }

                }
                // The left group's area is the running sum times the area per unit. In a taller
                // region it takes the full width and a top band of height area/width; in a wider
                // one it takes the full height and a left band of width area/height.
                double leftUnitArea = totalUnitArea * sum;
                bool isHeight = totalRect.Width < totalRect.Height;
                double rightRight = isHeight ? totalRect.Width : leftUnitArea / totalRect.Height;
                double rightBottom = isHeight ? leftUnitArea / totalRect.Width : totalRect.Height;

                Analysis leftAnalysis = new Analysis(left, totalRect.Left, totalRect.Top, rightRight + totalRect.Left, rightBottom + totalRect.Top, sum, analysis.depth);
                double rightUnitArea = totalUnitArea * rightSum;
                double leftWidth = isHeight ? totalRect.Width : rightUnitArea / totalRect.Height;
                double leftHeight = isHeight ? rightUnitArea / totalRect.Width : totalRect.Height;

                // The right group starts where the left band ends, below it or to its right, and
                // its size follows the same rule applied to its own total.
                Analysis rightAnalysis = new Analysis(right, isHeight ? totalRect.Left : totalRect.Left + rightRight, isHeight ? totalRect.Top + rightBottom : totalRect.Top, 0, 0, rightSum, analysis.depth);
                rightAnalysis.r = rightAnalysis.l + leftWidth;
                rightAnalysis.b = rightAnalysis.t + leftHeight;

                return new List<Analysis>() {leftAnalysis,rightAnalysis};

            }
        }
    }
}
