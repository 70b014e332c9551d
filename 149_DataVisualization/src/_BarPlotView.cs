/*
 * Lays out a bar-style plot. Each series' points become rectangle bars, funnel-shaped polygons or,
 * in radial mode, ring segments, and each gets a hit area and a data-label position. Widths start
 * in axis value units, taken from _minWidthInValues, the bar width and overlap options, and the
 * cluster count held by _BarExtension. createRect and createFunnel then convert them to pixels
 * through the axis scales. layoutSeries rebuilds _children on every call: it adds the point views
 * series by series and, when bar lines are on, connector lines between neighbouring points. The
 * field ___barIndexInCluster, set only by _resetClusterCount, decides which cluster slot this
 * view's first clustered series takes, so it needs to be set before layoutSeries runs.
 */
using DataVisualization.models;
using DataVisualization.options;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using _Label = DataVisualization._DataLabelPosition;

namespace DataVisualization
{
    /// <summary>
    /// Works in two stages: widths and positions are first worked out in axis value units from the
    /// options, and pixels come only when createRect or createFunnel pass them through an axis
    /// scale.
    /// </summary>
    class _BarPlotView : _CartesianPlotView
    {
        public _BarPlotView(_LayoutView layoutView, _PlotOption option)
            : base(layoutView, option) { }

        /// <summary>
        /// Bars are drawn as the views built in layoutSeries, so no point symbols are requested for
        /// this plot type.
        /// </summary>
        protected override bool symbols { get { return false; } }

        public override _LegendSymbol _legendSymbol()
        {
            return new _BarLegendSymbol();
        }

        /// <summary>
        /// Plot-level shift of each bar as a fraction of its own size. It can be NaN, which
        /// layoutSeries treats as 0, and a point's own offset overrides it. In a single pie (see
        /// _isPie) a positive value also shrinks the radius by the same fraction.
        /// </summary>
        public double _offset()
        {
            return this._option().config.offset;
        }

        /// <summary>
        /// When true, layoutSeries adds a _BarLineView between each pair of neighbouring bars,
        /// funnels or ring segments of a series.
        /// </summary>
        public bool _barLines()
        {
            return this._option().config.barLines;
        }

        /// <summary>
        /// Width of a bar group as a fraction of the category slot. When both bar.width and
        /// bar.bottomWidth are set the larger wins; when only bottomWidth is set it is used;
        /// otherwise bar.width is taken even if NaN. Example: width 0.5 and bottomWidth 0.8 give
        /// 0.8; width NaN and bottomWidth 1.4 give 1.4, clamped to 1.
        /// </summary>
        public double _barWidth()
        {
            double barWidth = double.NaN;
            if (!double.IsNaN(this._layoutView()._plotAreaView()._dvView()._option().bar.width) &&
               !double.IsNaN(this._layoutView()._plotAreaView()._dvView()._option().bar.bottomWidth))
                barWidth = System.Math.Max(this._layoutView()._plotAreaView()._dvView()._option().bar.width, this._layoutView()._plotAreaView()._dvView()._option().bar.bottomWidth);
            else if (double.IsNaN(this._layoutView()._plotAreaView()._dvView()._option().bar.width) && !double.IsNaN(this._layoutView()._plotAreaView()._dvView()._option().bar.bottomWidth))
                barWidth = this._layoutView()._plotAreaView()._dvView()._option().bar.bottomWidth;
            else barWidth = this._layoutView()._plotAreaView()._dvView()._option().bar.width;
            // NaN can reach here only when both options are unset, so the default fraction of 0.7
            // applies; any other value is clamped to 0..1.
            if (double.IsNaN(barWidth))
                return 0.7;
            if (barWidth > 1)
                barWidth = 1;
            if (barWidth < 0)
                barWidth = 0;
            return barWidth;
        }

        /// <summary>
        /// Same default and clamping as _barWidth but reads only bar.width and ignores bottomWidth.
        /// layoutSeries uses it for the funnel body width and _initAxis for the radial offset, so a
        /// wide bottomWidth does not widen those. Example: width NaN gives 0.7 whatever bottomWidth
        /// is.
        /// </summary>
        public double _trulyBarWidth()
        {
            double barWidth = this._layoutView()._plotAreaView()._dvView()._option().bar.width;
            if (double.IsNaN(barWidth))
                return 0.7;
            if (barWidth > 1)
                barWidth = 1;
            if (barWidth < 0)
                barWidth = 0;
            return barWidth;
        }

        /// <summary>
        /// Overlap between bars of one cluster, limited to -1..1, with NaN meaning 0. Positive
        /// values widen each bar so neighbours overlap; negative values narrow them (see getwidth).
        /// </summary>
        public double _barOverlap()
        {
            double overlap = this._layoutView()._plotAreaView()._dvView()._option().bar.overlap;
            if (double.IsNaN(overlap))
                return 0;

            if (overlap > 1)
                overlap = 1;
            if (overlap < -1)
                overlap = -1;

            return overlap;
        }

        /// <summary>
        /// Counts only this view's series whose group is Cluster; series in other groups share a
        /// slot and add nothing. An empty series list gives 0. getwidth divides by the count from
        /// _BarExtension instead, not by this one.
        /// </summary>
        public double _clusterCount()
        {
            int clusterCount = 0;
            foreach (_CartesianSeries seriesData in Data()._seriesList())
            {
                if (seriesData._group == Group.Cluster)
                    clusterCount++;
            }
            return clusterCount;
        }

        public override void _loadData(_DataSource dataSource)
        {
            base._loadData(dataSource);
        }
        /// <summary>
        /// Public entry that routes to the virtual _loadData, so an override in a derived view
        /// still runs.
        /// </summary>
        public void LoadData(_DataSource dataSource)
        {
            _loadData(dataSource);
        }

        /// <summary>
        /// Runs the data layout first so the y site holds its computed range. Then, for a
        /// percentage value scale, it pulls a positive minimum down to 0 so bars measure from zero.
        /// Example: a percentage axis whose data minimum is 20 gets min 0; a minimum of -5 is left
        /// as is.
        /// </summary>
        protected override void _layoutStack()
        {
            _CartesianPlot data = Data();
            data._layout();
            _BaseAxisView axis = _getAxisY();
            if (axis.scale != null && axis.scale.type == ValueScaleType.Percentage)
            {
                // Only a _YSiteModel exposes the writable ___min, so other site types keep their
                // minimum.
                if (data.ySite is _YSiteModel && data.ySite.min > 0)
                    ((_YSiteModel)data.ySite).___min = 0;
            }
        }

        /// <summary>
        /// Each load builds a _BarPlot bound to this view, its data source and its options.
        /// </summary>
        protected override _PlotData _createData(_DataSource dataSource)
        {
            return new _BarPlot(this, dataSource, this._option());
        }
        /// <summary>
        /// Typed wrapper over _createData; the as-cast yields null if an override returns some
        /// other plot type.
        /// </summary>
        protected _CartesianPlot CreateData(_DataSource dataSource)
        {
            return _createData(dataSource) as _BarPlot;
        }

        /// <summary>
        /// First cluster slot index for this view. layoutSeries starts its counter one below it and
        /// steps it for each clustered series, so the first clustered series lands exactly on this
        /// index.
        /// </summary>
        double ___barIndexInCluster;
        /// <summary>
        /// Takes a running slot count, records it as this view's start index and returns it
        /// advanced by this view's clustered series. Example: called with 2 while the view has 3
        /// clustered series, it stores 2 and returns 5, so those series use slots 2, 3 and 4 and
        /// the next caller can start at 5.
        /// </summary>
        public double _resetClusterCount(double clusterCount)
        {
            this.___barIndexInCluster = clusterCount;
            return clusterCount + _clusterCount();
        }

        /// <summary>
        /// Widths from bar.width alone (_trulyBarWidth). getwidth's own default is _barWidth, which
        /// may follow bottomWidth instead.
        /// </summary>
        private tWidthRadialwidth gettrulywidth(_BarExtension barExtension)
        {
            return getwidth(barExtension, _trulyBarWidth());
        }

        /// <summary>
        /// Returns the width of one bar and of its radial slot, both in axis value units, or null
        /// when the plot has no series. The category span from _minWidthInValues is split evenly
        /// among barExtension's cluster count, which is reset first. width also scales by the
        /// bar-width fraction, while radialwidth uses the full slot. A NaN barWidth falls back to
        /// _barWidth.
        /// </summary>
        private tWidthRadialwidth getwidth(_BarExtension barExtension, double barWidth = double.NaN)
        {
            if (barExtension != null)
                barExtension._resetClusterCount();

            if (Data()._seriesList() == null || Data()._seriesList().Count <= 0)
                return null;

            if (double.IsNaN(barWidth))
                barWidth = this._barWidth();

            // Example: span 1, barWidth 0.6 and 3 clusters give width 0.2 and radialwidth 1/3.
            double width = _minWidthInValues() * barWidth / barExtension._clusterCount();

            double radialwidth = _minWidthInValues() * 1 / barExtension._clusterCount();

            // Positive overlap widens each value by (clusters - 1) * overlap of itself. With
            // overlap 0.5 and 3 clusters, 0.2 becomes 0.2 + 0.2*2*0.5 = 0.4 and 1/3 becomes 2/3.
            if (_barOverlap() > 0)
            {
                width = width + width * (barExtension._clusterCount() - 1) * _barOverlap();
                radialwidth = radialwidth + radialwidth * (barExtension._clusterCount() - 1) * _barOverlap();
            }
            else if (_barOverlap() < 0)
            {
                // Negative overlap narrows by half its size whatever the cluster count: overlap -1
                // halves 0.2 to 0.1.
                width = width + width * _barOverlap() * 0.5;
                radialwidth = radialwidth + radialwidth * _barOverlap() * 0.5;
            }

            return new tWidthRadialwidth() { width = width, radialwidth = radialwidth };
        }

        /// <summary>
        /// Once the base axes exist, shifts the radial x axis by half the difference between bar
        /// width and slot width, using the bar.width-only widths. width is radialwidth times a
        /// fraction of at most 1, so the shift is zero or negative. Example: slot 0.5 with width
        /// fraction 0.7 gives width 0.35 and a shift of -0.075. Nothing is shifted when there are
        /// no series, when the plot is not radial, or when axes are swapped.
        /// </summary>
        public override void _initAxis(IRender engine, RectangleF rect)
        {
            base._initAxis(engine, rect);

            _BarExtension barExtension = _BarExtension._barExtension(_layoutView());

            tWidthRadialwidth widthRadialwidth = gettrulywidth(barExtension);

            if (widthRadialwidth == null)
                return;

            double width = widthRadialwidth.width;
            double radialwidth = widthRadialwidth.radialwidth;

            if (this._option().config.radial && !this.swapAxes)
                ((_RadialAxis)this._getAxisX())._radiusOffset(
                    new double[] {
                        (width-radialwidth) / 2
                    }
                );

        }

        /// <summary>
        /// Tells whether the radial layout is a single full pie: radial mode, one cluster in
        /// barExtension, and one x value. layoutSeries uses this to shrink the radius by the plot
        /// offset.
        /// </summary>
        private bool _isPie()
        {
            var radial = this._option().config.radial;

            if (!radial)
                return false;

            int valueCount = 0;
            // An empty x site has no values but still counts as one category here.
            if (Data().xSite is _EmptySiteModel)
                valueCount = 1;
            else
                valueCount = (int)Data().xSite.valueCount;

            var barExtension = _BarExtension._barExtension(this._layoutView());
            return radial && barExtension._clusterCount() == 1 && valueCount == 1;
        }

        /// <summary>
        /// Rebuilds this view's children and adds hit areas. Two width sets are used. width, from
        /// bar.width only, sizes funnel bodies. width1 and radialwidth1, from _barWidth, size
        /// rectangles, ring segments, neck widths and cluster spacing. Each series becomes a list
        /// of point views kept per series, so the second pass can add them to _children and join
        /// neighbours with bar lines.
        /// </summary>
        public override void layoutSeries(IRender engine, RectangleF rect)
        {
            // Old views are dropped first so repeated layouts do not pile up; hit areas are only
            // added here, not cleared. With no series the method returns right after this, leaving
            // no children.
            this._children.Clear();
            _BarExtension barExtension = _BarExtension._barExtension(_layoutView());

            tWidthRadialwidth widthRadialwidth = gettrulywidth(barExtension);

            if (widthRadialwidth == null)
                return;

            double width = widthRadialwidth.width;

            // Passing NaN makes getwidth fall back to _barWidth, which may follow bottomWidth.
            tWidthRadialwidth widthRadialwidth1 = getwidth(barExtension,double.NaN);

            if (widthRadialwidth1 == null)
                return;

            double width1 = widthRadialwidth1.width;
            double radialwidth1 = widthRadialwidth1.radialwidth;

            // Starts one below this view's first slot so the first clustered series steps onto it.
            // The value comes from the last _resetClusterCount call.
            double j = ___barIndexInCluster - 1;

            _BarOption barOption = _layoutView()._plotAreaView()._dvView()._option().bar;
            ShowNulls showNull = _option().config.showNulls;
            var ptsList = new List<List<_View>>();

            #region
            foreach (_CartesianSeries s in Data()._seriesList())
            {
                var pts = new List<_View>();
                ptsList.Add(pts);

                double neckHeight = double.NaN;
                double neckWidth = double.NaN;
                var neckHeightRatio = barOption.neckHeight;
                var topWidth = barOption.topWidth;
                var bottomWidth = barOption.bottomWidth;

                // The neck height is a fraction of the value range in data units: the ratio times
                // (site max minus the series minimum when the site dips below zero, else max minus
                // 0). Example: ratio 0.5 and max 100 with no negatives put the neck at value 50.
                // Ratios outside 0..1 leave it NaN.
                if (!double.IsNaN(barOption.neckHeight) && barOption.neckHeight <= 1 && barOption.neckHeight >= 0)
                {
                    neckHeight = barOption.neckHeight * (Data().ySite.max - (Data().ySite.min < 0 ? s.ySite.min : 0));
                }
                // bottomWidth is turned into value units relative to the bar by scaling it by
                // width1 per unit of _barWidth. Example: bottomWidth 0.4 with width1 0.3 and
                // _barWidth 0.6 gives 0.2. A non-positive _barWidth passes bottomWidth through
                // unscaled.
                if (!double.IsNaN(barOption.bottomWidth) && barOption.bottomWidth <= 1 && barOption.bottomWidth >= 0)
                {
                    if (this._barWidth() <= 0)
                    {
                        neckWidth = barOption.bottomWidth;
                    }
                    else
                    {
                        neckWidth = barOption.bottomWidth * width1 / this._barWidth();
                    }
                }
                // Converts the neck width from value units to pixels using the category axis'
                // pixels per value; with swapped axes and an ordinal x site that axis is the y
                // axis. Example: a scale of 0..10 over 500 pixels turns 0.2 into 10 pixels.
                if (!double.IsNaN(neckWidth))
                {
                    if (this._option().config.swapAxes && Data().xSite.isOrdinal)
                    {
                        var axis = this._getAxisY()._scale();
                        neckWidth = neckWidth * (axis.endPosition - axis.startPosition) / (axis.max - axis.min);
                    }
                    else
                    {
                        var axis = this._getAxisX()._scale();
                        neckWidth = neckWidth * (axis.endPosition - axis.startPosition) / (axis.max - axis.min);
                    }
                }

                // Only clustered series take a new slot; other series reuse the slot of the last
                // clustered series before them.
                if (s._group == Group.Cluster)
                {
                    j++;
                }

                // With one cluster, bars sit centred on the category. Otherwise componentWidth is
                // the gap left between neighbouring bars once the group width (span * _barWidth)
                // is shared out, and offsetWidth centres bar j within the group. Example: span 1,
                // _barWidth 0.6, 3 clusters and width1 0.2 give a gap of 0 and offsets -0.2, 0 and
                // 0.2. With overlap 0.5, width1 is 0.4, the gap is -0.3 and the offsets are -0.1,
                // 0 and 0.1, so the bars overlap.
                double offsetWidth = 0;
                if (barExtension._clusterCount() > 1)
                {
                    double componentWidth = (_minWidthInValues() * _barWidth() - width1 * barExtension._clusterCount()) / (barExtension._clusterCount() - 1);
                    offsetWidth = (width1 - _minWidthInValues() * _barWidth()) * 0.5 + (width1 + componentWidth) * j;
                }
                if (s != null && s._points().Count > 0)
                {

                    foreach (_CartesianPoint dataPoint in s._points())
                    {
                        // Category position in axis value units; edges and offsets are added to it
                        // before createRect converts to pixels.
                        double categoryPos = this._getAxisXValue(dataPoint.dimension);
                        // A point's own offset beats the plot offset, which counts as 0 when NaN.
                        double offset = double.IsNaN(_offset()) ? 0 : _offset();
                        offset = double.IsNaN(dataPoint.offset) ? offset : dataPoint.offset;
                        // In radial mode createRect's fields mean inner radius, start angle, outer
                        // radius and sweep. The ring runs from half radialwidth1 below the slot
                        // centre c to a point width1 further out, so it is width1 thick and starts
                        // at the inner edge of its slot. Example: width1 0.2 and radialwidth1 1/3
                        // give c - 0.167 to c + 0.033.
                        if (_option().config.radial)
                        {
                            var rt = createRect(dataPoint, categoryPos + offsetWidth - radialwidth1 * 0.5, categoryPos + offsetWidth + (width1 - (radialwidth1 - width1)) * 0.5, true);

                            if (rt != null)
                            {
                                var pie = new tInnerRadiusStartangleRadiusSweep() { innerRadius = rt.left, startAngle = rt.top, radius = rt.width, sweep = rt.height };

                                // The centre moves outward along the segment's mid-angle by offset
                                // times the ring thickness, which pulls the segment away from the
                                // others; offset 0 keeps the plot centre.
                                double xp = this._cx() + offset * System.Math.Cos(pie.startAngle + pie.sweep / 2) * (pie.radius - pie.innerRadius);
                                double yp = this._cy() + offset * System.Math.Sin(pie.startAngle + pie.sweep / 2) * (pie.radius - pie.innerRadius);

                                var isPie = this._isPie();

                                var radius = pie.radius;

                                // A single full pie shrinks by the plot offset: offset 0.2 leaves
                                // 80% of the radius.
                                if (!double.IsNaN(this._offset()) && this._offset() > 0 && isPie)
                                {
                                    radius = radius * (1 - this._offset());
                                }

                                var p = new _RadialBarPointView(dataPoint, new PointF((float)xp, (float)yp), radius, pie.innerRadius, pie.startAngle, pie.sweep, this);
                                p.refresh();

                                pts.Add(p);

                                // The hit area reads radius, inner radius, start angle and sweep
                                // back from the view after refresh.
                                this._hitTester.add(new DonutArea(new PointF((float)xp, (float)yp), (float)p._radius(), p._innerRadius(), p._startAngle(), p._sweep(), dataPoint));
                            }
                        }
                        else
                        {
                            // A funnel is drawn when a neck width and bottomWidth exist and the
                            // shape is not a plain bar, that is, a neck ratio other than 0 or 1 or
                            // top and bottom widths that differ. A NaN ratio or topWidth compares
                            // unequal, so it also selects the funnel. Funnels use width, the
                            // bar.width-only size, while neckWidth came from width1.
                            if (!double.IsNaN(neckWidth) && !double.IsNaN(bottomWidth) && ((neckHeightRatio != 0 && neckHeightRatio != 1) || topWidth != bottomWidth))
                            {
                                var points = createFunnel(dataPoint, categoryPos + offsetWidth - width * 0.5,
                                    categoryPos + offsetWidth + width * 0.5, neckHeight, neckWidth);

                                List<double> xPoints = new List<double>();
                                List<double> yPoints = new List<double>();

                                foreach (var point in points)
                                {
                                    xPoints.Add(point.X);
                                    yPoints.Add(point.Y);
                                }

                                // The whole polygon is shifted along the category direction by
                                // offset times its extent in that direction: offset 0.5 on a
                                // 40-pixel-wide funnel moves it 20 pixels.
                                if (this.swapAxes)
                                {
                                    var barOffset = (float)offset
                                  * ((float)yPoints.Max() - (float)yPoints.Min());
                                    yPoints = yPoints.Select(y => y + barOffset).ToList();
                                }
                                else
                                {
                                    var barOffset = (float)offset
                                  * ((float)xPoints.Max() - (float)xPoints.Min());
                                    xPoints = xPoints.Select(x => x + barOffset).ToList();
                                };

                                var p = new _FunnelPointView(dataPoint, xPoints, yPoints, this);

                                p.refresh();

                                pts.Add(p);

                                // Hit testing uses the polygon's bounding box, so the cut-away
                                // corners beside a narrow neck still hit the point.
                                var hitRect = new RectangleF((float)xPoints.Min(), (float)yPoints.Min(), (float)xPoints.Max() - (float)xPoints.Min(),
                                    (float)yPoints.Max() - (float)yPoints.Min());

                                _hitTester.add(new _RectArea(hitRect, dataPoint));
                            }
                            else
                            {
                                // Plain bars use width1. A null rectangle means some coordinate
                                // was NaN, such as a missing value outside ShowNulls.Zeros.
                                var rt = this.createRect(dataPoint, categoryPos + offsetWidth - width1 * 0.5,
                                     categoryPos + offsetWidth + width1 * 0.5, false);
                                if (rt != null)
                                {
                                    var pox = new _BarPointView(dataPoint, this);
                                    var rectAngle = rt;
                                    pox._rectangle(new RectangleF((float)rectAngle.left, (float)rectAngle.top, (float)rectAngle.width, (float)rectAngle.height));

                                    // The bar moves by offset times its own size across the
                                    // category direction: its height with swapped axes, its width
                                    // otherwise.
                                    if (this.swapAxes)
                                    {
                                        var barRect = pox._rectangle();
                                        _Util.translateRectY(ref barRect, (float)offset * pox._rectangle().Height);
                                        pox._rectangle(barRect);
                                    }
                                    else
                                    {
                                        var barRect = pox._rectangle();
                                        _Util.translateRectX(ref barRect, (float)offset * pox._rectangle().Width);
                                        pox._rectangle(barRect);
                                    };

                                    pox.refresh();

                                    pts.Add(pox);

                                    this._hitTester.add(new _RectArea(pox._rectangle(), dataPoint));
                                }
                                else if (showNull != ShowNulls.Connected)
                                {
                                    pts.Add(null);
                                }
                            }
                        }
                    }
                }
                // Hit areas are reordered by sweep with _Util.sort after each series; the
                // comparator casts every area to DonutArea, so radial mode expects only donut
                // areas in the tester.
                if (this._option().config.radial)
                {
                    _Util.sort(this._hitTester._areas, (a, b) => (a as DonutArea).sweep > (b as DonutArea).sweep);
                }
            }
            #endregion

            // Views are added series by series, and each series' bar lines follow right after its
            // own views.
            foreach (var ptss in ptsList)
            {
                foreach (var pt in ptss)
                {
                    this._children.Add((_View)pt);
                }

                if (this._barLines())
                {
                    int size = ptss.Count;

                    // Each view is joined only to the next one in the same series, and only when
                    // both are the same kind; a null entry or a mixed pair gets no line.
                    for (int i = 0; i < size; i++)
                    {
                        var pt = ptss[i];
                        var nextPoint = ptss.Count > i + 1 ? ptss[i + 1] : null;

                        // Rectangle lines join the value end of one bar to the value end of the
                        // next. Without swapped axes, the line runs from the right edge of the
                        // first bar to the left edge of the second: at the top for values at or
                        // above zero, at the bottom for negative values. With swapped axes the
                        // right or left edge is picked by the same sign test, at the top of the
                        // first bar and the bottom of the next.
                        if (pt is _BarPointView && nextPoint is _BarPointView)
                        {
                            _BarLineView l = null;

                            if (this.swapAxes)
                            {
                                var p1 = ((_BarPointView)pt).Data().value >= 0 ? new PointF((float)pt._rectangle().Right,
                                            (float)pt._rectangle().Top) : new PointF((float)pt._rectangle().Left,
                                            (float)pt._rectangle().Top);

                                var p2 = ((_BarPointView)nextPoint).Data().value >= 0 ? new PointF((float)nextPoint._rectangle().Right,
                                           (float)nextPoint._rectangle().Bottom) : new PointF((float)nextPoint._rectangle().Left,
                                           (float)nextPoint._rectangle().Bottom);

                                l = new _BarLineView(p1, p2);
                            }
                            else
                            {
                                var p1 = ((_BarPointView)pt).Data().value >= 0 ? new PointF((float)pt._rectangle().Right,
                                    (float)pt._rectangle().Top) : new PointF((float)pt._rectangle().Right,
                                    (float)pt._rectangle().Bottom);

                                var p2 = ((_BarPointView)nextPoint).Data().value >= 0 ? new PointF((float)nextPoint._rectangle().Left,
                                           (float)nextPoint._rectangle().Top) : new PointF((float)nextPoint._rectangle().Left,
                                           (float)nextPoint._rectangle().Bottom);

                                l = new _BarLineView(p1, p2);
                            }

                            this._children.Add(l);
                        }
                        else if (pt is _FunnelPointView && nextPoint is _FunnelPointView)
                        {
                            // Funnels with fewer than 4 x or y vertices are skipped. Polygons with
                            // 6 or more vertices have a neck, so different vertex indices are read
                            // from them.
                            if (((_FunnelPointView)pt)._xs().Count < 4 || ((_FunnelPointView)nextPoint)._xs().Count < 4
                                ||((_FunnelPointView)pt)._ys().Count < 4 || ((_FunnelPointView)nextPoint)._ys().Count < 4)
                            {
                                continue;
                            }

                            _BarLineView l = null;

                            if (this.swapAxes)
                            {
                                var p1 = ((_FunnelPointView)pt)._xs().Count >= 6 ? new PointF((float)((_FunnelPointView)pt)._xs()[2],
                                            (float)((_FunnelPointView)pt)._ys()[2]) : new PointF((float)((_FunnelPointView)pt)._xs()[2],
                                            (float)((_FunnelPointView)pt)._ys()[2]);

                                var p2 = ((_FunnelPointView)nextPoint)._xs().Count >= 6 ? new PointF((float)((_FunnelPointView)nextPoint)._xs()[3],
                                           (float)((_FunnelPointView)nextPoint)._ys()[3]) : new PointF((float)((_FunnelPointView)nextPoint)._xs()[1],
                                           (float)((_FunnelPointView)nextPoint)._ys()[1]);

                                l = new _BarLineView(p1, p2);
                            }
                            else
                            {
                                var p1 = ((_FunnelPointView)pt)._xs().Count >= 6 ? new PointF((float)((_FunnelPointView)pt)._xs()[5],
                                    (float)((_FunnelPointView)pt)._ys()[5]) : new PointF((float)((_FunnelPointView)pt)._xs()[2],
                                    (float)((_FunnelPointView)pt)._ys()[2]);

                                var p2 = ((_FunnelPointView)nextPoint)._xs().Count >= 6 ? new PointF((float)((_FunnelPointView)nextPoint)._xs()[0],
                                           (float)((_FunnelPointView)nextPoint)._ys()[0]) : new PointF((float)((_FunnelPointView)nextPoint)._xs()[3],
                                           (float)((_FunnelPointView)nextPoint)._ys()[3]);

                                l = new _BarLineView(p1, p2);
                            }

                            this._children.Add(l);
                        }
                        else if (pt is _RadialBarPointView && nextPoint is _RadialBarPointView)
                        {
                            // Ring segments are joined from the end angle (start plus sweep) of
                            // one at its outer radius to the end angle of the next at its inner
                            // radius.
                            var p1 = ((_RadialBarPointView)pt);
                            var x1 = System.Math.Cos(p1._startAngle() + p1._sweep()) * p1._radius() + p1._center().X;
                            var y1 = System.Math.Sin(p1._startAngle() + p1._sweep()) * p1._radius() + p1._center().Y;

                            var p2 = ((_RadialBarPointView)nextPoint);
                            var x2 = System.Math.Cos(p2._startAngle() + p2._sweep()) * p2._innerRadius() + p2._center().X;
                            var y2 = System.Math.Sin(p2._startAngle() + p2._sweep()) * p2._innerRadius() + p2._center().Y;

                            var l = new _BarLineView(new PointF((float)x1, (float)y1), new PointF((float)x2, (float)y2));
                            this._children.Add(l);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a funnel polygon in pixels for one point. The category edges become pixel x
        /// positions at least 1 pixel apart, the base and value ends become y1 and y2, and the neck
        /// value becomes y. The shape depends on where y falls against y1 and y2 and on whether it
        /// equals the pixel of the site maximum. It can be a neck-width rectangle, a trapezoid, or
        /// a tapered body with a straight neck. With swapped axes each PointF is built as (value,
        /// category), so the same math yields a sideways funnel.
        /// </summary>
        private List<PointF> createFunnel(ICartesianPointModel dataPoint, double leftValue, double rightValue, double neckHeightValue, double neckWidrh)
        {
            var xAxis = this._getAxisX();
            var yAxis = this._getAxisY();
            double x1 = double.NaN;
            double x2 = double.NaN;
            double y1 = double.NaN;
            double y2 = double.NaN;
            if (this.swapAxes)
            {
                x1 = (double)yAxis._scale().value(leftValue);
                x2 = (double)yAxis._scale().value(rightValue);
                // Keeps at least one pixel of width so a very narrow funnel still has an area.
                if (System.Math.Abs(x1 - x2) < 1)
                {
                    x2 = x1 + 1;
                }
                if (dataPoint is _XyValuePointData)
                {
                    // A point with a previous value starts there; NaN means it starts at the site
                    // minimum. Range points use their lower and upper values instead.
                    if (double.IsNaN(((_XyValuePointData)dataPoint)._yPreviousValue()))
                    {
                        y1 = (double)xAxis._scale().value(Data().ySite.min);
                    }
                    else
                    {
                        y1 = (double)xAxis._scale().value(((_XyValuePointData)dataPoint)._yPreviousValue());
                    }
                    y2 = (double)xAxis._scale().value(((_XyValuePointData)dataPoint)._yValue());
                }
                else if (dataPoint is _XyRangeValuePointData)
                {
                    y1 = (double)xAxis._scale().value((((_XyRangeValuePointData)dataPoint)._yLowerValue()));
                    y2 = (double)xAxis._scale().value((((_XyRangeValuePointData)dataPoint)._yUpperValue()));
                }
                // The neck is a value, so with swapped axes it maps through the x axis, which
                // carries values here.
                var y = (double)xAxis._scale().value(neckHeightValue);

                var xWidth = x2 - x1;
                double zeroLeft = x1;
                double zeroRight = x2;
                double commondropLeft = x1;
                double commondropRight = x2;
                List<PointF> points = new List<PointF>();
                // Neck past the larger end. At exactly the site maximum, the shape tapers from
                // full width at y2 to neck width at y1; anywhere else the body is a plain
                // rectangle of neck width. Example: 40 pixels wide with a 10-pixel neck insets
                // each side by 15.
                if (y > System.Math.Max(y1, y2))
                {
                    if (y == Convert.ToDouble(xAxis._scale().value(Data().ySite.max)))
                    {
                        zeroLeft = (double)x1 + (xWidth - neckWidrh) / 2;
                        zeroRight = (double)x2 - (xWidth - neckWidrh) / 2;
                        points.Add(new PointF((float)y2, (float)x1));
                        points.Add(new PointF((float)y2, (float)x2));
                        points.Add(new PointF((float)y1, (float)zeroRight));
                        points.Add(new PointF((float)y1, (float)zeroLeft));
                    }
                    else
                    {
                        x1 = (double)x1 + (xWidth - neckWidrh) / 2;
                        x2 = (double)x2 - (xWidth - neckWidrh) / 2;
                        commondropLeft = x1;
                        commondropRight = x2;
                        points.Add(new PointF((float)y1, (float)x1));
                        points.Add(new PointF((float)y2, (float)commondropLeft));
                        points.Add(new PointF((float)y2, (float)commondropRight));
                        points.Add(new PointF((float)y1, (float)x2));
                    }
                }
                else if (y < System.Math.Min(y1, y2))
                {
                    // Neck past the smaller end: each end is inset in proportion to its distance
                    // from the maximum's pixel, reaching the full inset at the neck. Example: max
                    // at 0, neck at 100, y1 at 80, y2 at 40 and a half-difference of 15 give
                    // insets of 12 at y1 and 6 at y2.
                    var max = (double)xAxis._scale().value(Data().ySite.max);
                    var yLeft = (y1 - max) / (y - max) * (xWidth - neckWidrh) / 2;
                    var yRight = (y2 - max) / (y - max) * (xWidth - neckWidrh) / 2;
                    var tempx1 = x1;
                    var tempx2 = x2;
                    x1 = (double)tempx1 + yLeft;
                    x2 = (double)tempx2 - yLeft;
                    commondropLeft = (double)tempx1 + yRight;
                    commondropRight = (double)tempx2 - yRight;
                    points.Add(new PointF((float)y1, (float)x2));
                    points.Add(new PointF((float)y2, (float)commondropRight));
                    points.Add(new PointF((float)y2, (float)commondropLeft));
                    points.Add(new PointF((float)y1, (float)x1));
                }
                else
                {
                    // Neck between the ends. At the maximum this is the same trapezoid. Otherwise
                    // six points describe a neck-width section from y1 to y that widens linearly
                    // toward y2.
                    var max = (double)xAxis._scale().value(Data().ySite.max);
                    if (y == max)
                    {
                        zeroLeft = (double)x1 + (xWidth - neckWidrh) / 2;
                        zeroRight = (double)x2 - (xWidth - neckWidrh) / 2;
                        points.Add(new PointF((float)y2, (float)x1));
                        points.Add(new PointF((float)y2, (float)x2));
                        points.Add(new PointF((float)y1, (float)zeroRight));
                        points.Add(new PointF((float)y1, (float)zeroLeft));
                    }
                    else
                    {
                        var tmp = (y2 - max) / (y - max) * (xWidth - neckWidrh) / 2;
                        // A NaN ratio is replaced by no inset, leaving full width at y2.
                        if (double.IsNaN(tmp) == true)
                        {
                            tmp = 0;
                        }
                        commondropLeft = (double)x1 + tmp;
                        commondropRight = (double)x2 - tmp;
                        x1 = zeroLeft = (double)x1 + (xWidth - neckWidrh) / 2;
                        x2 = zeroRight = (double)x2 - (xWidth - neckWidrh) / 2;
                        points.Add(new PointF((float)y1, (float)x2));
                        points.Add(new PointF((float)y, (float)zeroRight));
                        points.Add(new PointF((float)y2, (float)commondropRight));
                        points.Add(new PointF((float)y2, (float)commondropLeft));
                        points.Add(new PointF((float)y, (float)zeroLeft));
                        points.Add(new PointF((float)y1, (float)x1));
                    }
                }
                return points;
            }
            else
            {
                x1 = (double)xAxis._scale().value(leftValue);
                x2 = (double)xAxis._scale().value(rightValue);
                if (System.Math.Abs(x1 - x2) < 1)
                {
                    x2 = x1 + 1;
                }
                if (dataPoint is _XyValuePointData)
                {
                    if (double.IsNaN(((_XyValuePointData)dataPoint)._yPreviousValue()))
                    {
                        y1 = (double)yAxis._scale().value(Data().ySite.min);
                    }
                    else
                    {
                        y1 = (double)yAxis._scale().value(((_XyValuePointData)dataPoint)._yPreviousValue());
                    }
                    y2 = (double)yAxis._scale().value(((_XyValuePointData)dataPoint)._yValue());
                }
                else if (dataPoint is _XyRangeValuePointData)
                {
                    y1 = (double)yAxis._scale().value((((_XyRangeValuePointData)dataPoint)._yLowerValue()));
                    y2 = (double)yAxis._scale().value((((_XyRangeValuePointData)dataPoint)._yUpperValue()));
                }
                // The neck position is kept at double precision here, so the equality tests
                // against the maximum below compare values of the same precision.
                var y = Convert.ToDouble(yAxis._scale().value(neckHeightValue));

                var xWidth = x2 - x1;
                double zeroLeft = x1;
                double zeroRight = x2;
                double commondropLeft = x1;
                double commondropRight = x2;
                List<PointF> points = new List<PointF>();
                // Unswapped layout: a neck smaller than both ends gives a plain rectangle of neck
                // width.
                if (y < System.Math.Min(y1, y2))
                {
                    x1 = (double)x1 + (xWidth - neckWidrh) / 2;
                    x2 = (double)x2 - (xWidth - neckWidrh) / 2;
                    commondropLeft = x1;
                    commondropRight = x2;
                    points.Add(new PointF((float)commondropLeft, (float)y1));
                    points.Add(new PointF((float)commondropRight, (float)y1));
                    points.Add(new PointF((float)x2, (float)y2));
                    points.Add(new PointF((float)x1, (float)y2));
                }
                else if (y > System.Math.Max(y1, y2))
                {
                    // Neck larger than both ends. On a reversed axis the result is the trapezoid
                    // at the maximum or a neck-width rectangle otherwise, as in the swapped
                    // layout.
                    if (yAxis.reversed)
                    {
                        var tempx1 = x1;
                        var tempx2 = x2;
                        var yMax = Convert.ToDouble(yAxis._scale().value(Data().ySite.max));
                        if (y == yMax)
                        {
                            x1 = (double)tempx1;
                            x2 = (double)tempx2;
                            zeroLeft = (double)tempx1 + (xWidth - neckWidrh) / 2;
                            zeroRight = (double)tempx2 - (xWidth - neckWidrh) / 2;
                            points.Add(new PointF((float)x1, (float)y2));
                            points.Add(new PointF((float)x2, (float)y2));
                            points.Add(new PointF((float)zeroRight, (float)y1));
                            points.Add(new PointF((float)zeroLeft, (float)y1));
                        }
                        else
                        {
                            x1 = (double)x1 + (xWidth - neckWidrh) / 2;
                            x2 = (double)x2 - (xWidth - neckWidrh) / 2;
                            points.Add(new PointF((float)x1, (float)y1));
                            points.Add(new PointF((float)x2, (float)y1));
                            points.Add(new PointF((float)x2, (float)y2));
                            points.Add(new PointF((float)x1, (float)y2));
                        }
                    }
                    else
                    {
                        // On a normal axis each end is inset by its distance from the maximum's
                        // pixel relative to the neck's, with NaN ratios counting as no inset. Five
                        // points are emitted, the last repeating the first. Example: max at 0,
                        // neck at 100, y1 at 50, y2 at 20 and a half-difference of 15 give insets
                        // of 7.5 at y1 and 3 at y2.
                        var yMax = (double)yAxis._scale().value(Data().ySite.max);
                        var xLeft = (y1 - yMax) / (y - yMax) * (xWidth - neckWidrh) / 2;
                        var xRight = (y2 - yMax) / (y - yMax) * (xWidth - neckWidrh) / 2;
                        if (double.IsNaN(xLeft))
                        {
                            xLeft = 0;
                        }
                        if (double.IsNaN(xRight))
                        {
                            xRight = 0;
                        }
                        var tempx1 = x1;
                        var tempx2 = x2;
                        x1 = (double)tempx1 + xRight;
                        x2 = (double)tempx2 - xRight;
                        zeroLeft = (double)tempx1 + xLeft;
                        zeroRight = (double)tempx2 - xLeft;
                        points.Add(new PointF((float)x1, (float)y2));
                        points.Add(new PointF((float)zeroLeft, (float)y1));
                        points.Add(new PointF((float)zeroRight, (float)y1));
                        points.Add(new PointF((float)x2, (float)y2));
                        points.Add(new PointF((float)x1, (float)y2));
                    }
                }
                else
                {
                    var yMax = (double)yAxis._scale().value(Data().ySite.max);
                    var tempx1 = x1;
                    var tempx2 = x2;
                    // At the maximum, the shape is a trapezoid from full width at y2 to neck width
                    // at y1. Otherwise seven points trace a taper from y2 to the neck and a
                    // straight neck-width section to y1, closing on the first point.
                    if (y == yMax)
                    {
                        x1 = (double)tempx1;
                        x2 = (double)tempx2;
                        zeroLeft = (double)tempx1 + (xWidth - neckWidrh) / 2;
                        zeroRight = (double)tempx2 - (xWidth - neckWidrh) / 2;
                        points.Add(new PointF((float)x1, (float)y2));
                        points.Add(new PointF((float)x2, (float)y2));
                        points.Add(new PointF((float)zeroRight, (float)y1));
                        points.Add(new PointF((float)zeroLeft, (float)y1));
                    }
                    else
                    {
                        // xScreen is the inset at y2, scaled by its distance from the maximum; NaN
                        // becomes 0, which means full width.
                        var xScreen = (y2 - yMax) / (y - yMax) * (xWidth - neckWidrh) / 2;
                        if (double.IsNaN(xScreen))
                        {
                            xScreen = 0;
                        }
                        x1 = (double)tempx1 + xScreen;
                        x2 = (double)tempx2 - xScreen;
                        zeroLeft = (double)tempx1 + (xWidth - neckWidrh) / 2;
                        zeroRight = (double)tempx2 - (xWidth - neckWidrh) / 2;
                        commondropLeft = zeroLeft;
                        commondropRight = zeroRight;
                        points.Add(new PointF((float)x1, (float)y2));
                        points.Add(new PointF((float)zeroLeft, (float)y));
                        points.Add(new PointF((float)commondropLeft, (float)y1));
                        points.Add(new PointF((float)commondropRight, (float)y1));
                        points.Add(new PointF((float)zeroRight, (float)y));
                        points.Add(new PointF((float)x2, (float)y2));
                        points.Add(new PointF((float)x1, (float)y2));
                    }
                }

                return points;
            }
        }


        /// <summary>
        /// Maps a point to a pixel rectangle between two category edges, given in value units, and
        /// the point's base and value. With swapped axes the edges go through _getAxisY and the
        /// values through _getAxisX, and the 1-pixel minimum width applies only in the unswapped
        /// branch. Returns null if any coordinate is NaN, which layoutSeries treats as a missing
        /// point.
        /// </summary>
        private tRectangle createRect(ICartesianPointModel dataPoint, double x1, double x2, bool isradial = false)
        {
            ShowNulls showNull = this._option().config.showNulls;

            _BaseAxisView verticalAxis = this._getAxisX();
            _BaseAxisView horizontalAxis = this._getAxisY();

            double y1 = double.NaN;
            double y2 = double.NaN;

            if (this.swapAxes)
            {
                y1 = (double)horizontalAxis._scale().value(x1);
                y2 = (double)horizontalAxis._scale().value(x2);

                x1 = double.NaN;
                x2 = double.NaN;

                if (dataPoint is _XyValuePointData)
                {
                    if (double.IsNaN(((_XyValuePointData)dataPoint)._yPreviousValue()))
                    {
                        // Without a previous value, the bar starts at 0 when the axis minimum is
                        // negative and at the axis minimum otherwise. Example: an axis from -10 to
                        // 50 starts bars at 0, and one from 20 to 80 starts them at 20.
                        x1 = (double)verticalAxis._scale().value(verticalAxis._scale().min < 0 ? 0 : verticalAxis._scale().min);
                    }
                    else
                    {
                        x1 = (double)verticalAxis._scale().value(((_XyValuePointData)dataPoint)._yPreviousValue());
                    }
                    switch (showNull)
                    {
                        // Only Zeros draws a missing value, as a bar ending at 0; the other modes
                        // pass the NaN on, so the rectangle comes back null.
                        case ShowNulls.Zeros:
                            if (double.IsNaN(((_XyValuePointData)dataPoint)._yValue()))
                            {
                                x2 = (double)verticalAxis._scale().value(0);
                            }
                            else
                            {
                                x2 = (double)verticalAxis._scale().value(((_XyValuePointData)dataPoint)._yValue());
                            }
                            break;
                        case ShowNulls.Gaps:
                        case ShowNulls.Connected:
                        default:
                            x2 = (double)verticalAxis._scale().value(((_XyValuePointData)dataPoint)._yValue());
                            break;
                    }
                }
                else if (dataPoint is _XyRangeValuePointData)
                {
                    x1 = (double)verticalAxis._scale().value((((_XyRangeValuePointData)dataPoint)._yLowerValue()));
                    x2 = (double)verticalAxis._scale().value((((_XyRangeValuePointData)dataPoint)._yUpperValue()));
                }
            }
            else
            {
                x1 = (double)verticalAxis._scale().value(x1);
                x2 = (double)verticalAxis._scale().value(x2);
                if (System.Math.Abs(x1 - x2) < 1)
                {
                    x2 = x1 + 1;
                }

                if (dataPoint is _XyValuePointData)
                {
                    if (double.IsNaN(((_XyValuePointData)dataPoint)._yPreviousValue()))
                    {
                        // Same baseline rule as the swapped branch, applied through the y axis.
                        y1 = (double)horizontalAxis._scale().value(horizontalAxis._scale().min < 0 ? 0 : horizontalAxis._scale().min);
                    }
                    else
                    {
                        y1 = (double)horizontalAxis._scale().value(((_XyValuePointData)dataPoint)._yPreviousValue());
                    }
                    switch (showNull)
                    {
                        case ShowNulls.Zeros:
                            if (double.IsNaN(((_XyValuePointData)dataPoint)._yValue()))
                            {
                                y2 = (double)horizontalAxis._scale().value(0);
                            }
                            else
                            {
                                y2 = (double)horizontalAxis._scale().value(((_XyValuePointData)dataPoint)._yValue());
                            }
                            break;
                        case ShowNulls.Gaps:
                        case ShowNulls.Connected:
                        default:
                            y2 = (double)horizontalAxis._scale().value(((_XyValuePointData)dataPoint)._yValue());
                            break;
                    }
                }
                else if (dataPoint is _XyRangeValuePointData)
                {
                    y1 = (double)horizontalAxis._scale().value((((_XyRangeValuePointData)dataPoint)._yLowerValue()));
                    y2 = (double)horizontalAxis._scale().value((((_XyRangeValuePointData)dataPoint)._yUpperValue()));
                }
            }

            if (double.IsNaN(x1) || double.IsNaN(x2) || double.IsNaN(y1) || double.IsNaN(y2)
               || double.IsNaN(x1) || double.IsNaN(x2) || double.IsNaN(y1) || double.IsNaN(y2))
            {
                return null;
            }

            // For radial use, width holds the larger x coordinate, which layoutSeries reads as the
            // outer radius, not the span. Example: x from 30 to 50 gives left 30 and width 50
            // rather than 20.
            if (isradial)
            {
                return new tRectangle()
                {
                    left = System.Math.Min(x1, x2),
                    top = System.Math.Min(y1, y2),
                    width = System.Math.Min(x1, x2) + System.Math.Abs(x2 - x1),
                    height = System.Math.Abs(y2 - y1)
                };
            }
            else
            {
                return new tRectangle()
                {
                    left = System.Math.Min(x1, x2),
                    top = System.Math.Min(y1, y2),
                    width = System.Math.Abs(x2 - x1),
                    height = System.Math.Abs(y2 - y1)
                };
            }
        }

        /// <summary>
        /// With the Center line position the connector starts mid-segment. On a ring that is the
        /// mid-angle at the average of inner and outer radius; on a bar it is the rectangle centre.
        /// Any other setting returns pt unchanged. The cast follows the radial flag, assuming
        /// DonutArea hit areas in radial mode and _RectArea otherwise.
        /// </summary>
        public override PointF getLineStartPoint(_ILabelPoint lpt, PointF pt)
        {
            if (this._option().config.text.linePosition == LinePosition.Center)
            {
                if (this._option().config.radial)
                {
                    var _lpt = (DonutArea)lpt;
                    var angle = _lpt.angle + _lpt.sweep / 2;
                    var radius = _lpt.radius + _lpt.innerRadius;

                    return new PointF((float)(_lpt.center.X + Math.Cos(angle) * radius / 2),
                      (float)(_lpt.center.Y + Math.Sin(angle) * radius / 2));
                }
                else
                {
                    var rt = ((_RectArea)lpt).rect;

                    pt.X = rt.Left + rt.Width / 2;
                    pt.Y = rt.Top + rt.Height / 2;

                    return pt;
                }
            }

            return pt;
        }


        /// <summary>
        /// The branch follows config.radial, the same flag that picked the hit-area type in
        /// layoutSeries.
        /// </summary>
        public override _Label getLabelPosition(IRender engine, _ILabelPoint lpt, List<string> lines)
        {
            if (this._option().config.radial)
            {
                return this.getLabelPositionRadial(engine, lpt, lines);
            }
            else
            {
                return this.getLabelPositionCartesian(engine, lpt, lines);
            }

        }


        /// <summary>
        /// Places a label for a ring segment. The label box is as wide as the widest line and as
        /// tall as all lines together. It is anchored on the segment's mid-angle at a radius that
        /// depends on the text position, then nudged by side and fitted into the plot area minus
        /// the border. pt1 and pt2 become the connector ends on the segment and on the box.
        /// </summary>
        public override _Label getLabelPositionRadial(IRender engine, _ILabelPoint lpt, List<string> lines)
        {
            int strokeWidth = 2;

            var pt = (DonutArea)lpt;
            var xAxis = this._getAxisX();
            var yAxis = this._getAxisY();

            var size = new SizeF(0, 0);

            foreach (var line in lines)
            {
                var textSize = engine.measureString(line, "", "", null);
                if (textSize.Width > size.Width) size.Width = textSize.Width;

                size.Height += textSize.Height;
            }

            var ret = new _Label();

            TextPosition textPosition = this._option().config.text.position;
            double borderWidth = strokeWidth;
            // The border margin is 2 pixels unless the text style sets its own stroke width.
            if (this._option().config.text.style != null && !double.IsNaN(this._option().config.text.style.strokeWidth))
            {
                borderWidth = this._option().config.text.style.strokeWidth;
            }

            // Half the shorter side of this view's rectangle. Outside or Auto labels with a
            // connecting line and a non-negative offset sit on a circle of this radius.
            var metric = this._rectangle().Width < this._rectangle().Height ? this._rectangle().Width / 2 : this._rectangle().Height / 2;

            double offset = 0;
            if (!double.IsNaN(this._option().config.text.offset))
            {
                offset = this._option().config.text.offset;
            }

            var connectingLine = (_LineStyleOption)null;
            if (this._option().config.text.connectingLine != null)
            {
                connectingLine = this._option().config.text.connectingLine;
            }

            double left = this._cx();
            double top = this._cy();

            double x = 0;
            double y = 0;

            var middleAngle = pt.angle + pt.sweep / 2;
            var radius = pt.radius;
            if (textPosition == TextPosition.Outside || textPosition == TextPosition.Auto)
            {
                //External labels
                if (offset >= 0 && connectingLine != null)
                {
                    radius = metric;
                }
            }

            // Center labels sit midway through the ring thickness; other positions start from the
            // outer radius.
            if (textPosition == TextPosition.Center)
            {
                radius = (pt.innerRadius + pt.radius) / 2;
            }

            // The text offset is added last, so it also moves Center labels outward.
            radius += offset;

            x = left + Math.Cos(middleAngle) * radius;
            y = top + Math.Sin(middleAngle) * radius;

            ret.rect = new RectangleF((float)x, (float)y, size.Width, size.Height);
            // pt1 starts on the outer edge at the mid-angle; getLineStartPoint may then move it to
            // the segment's middle.
            ret.pt1 = new PointF((float)(pt.center.X + Math.Cos(middleAngle) * pt.radius), (float)(pt.center.Y + Math.Sin(middleAngle) * pt.radius));
            ret.pt1 = this.getLineStartPoint(lpt, ret.pt1);

            // Outside labels are pushed away from the centre. Below it, Y grows by one and a half
            // heights; above it, Y drops by half a height. Right of it, X moves by half the height
            // minus half the width; left of it, by minus half the width and half the height.
            // Example: a 40 by 10 box on the right moves 15 pixels left.
            if (textPosition == TextPosition.Outside)
            {
                if (ret.rect.Top > this._cy())
                {
                    ret.rect.Y += ret.rect.Height;
                    ret.rect.Y += ret.rect.Height / 2;
                }
                else
                {
                    ret.rect.Y -= ret.rect.Height / 2;
                }

                if (ret.rect.Left > this._cx())
                {
                    ret.rect.X -= ret.rect.Width / 2;
                    ret.rect.X += ret.rect.Height / 2;
                }
                else
                {
                    ret.rect.X += ret.rect.Width / 2;
                    ret.rect.X -= ret.rect.Width;
                    ret.rect.X -= ret.rect.Height / 2;
                }
            }
            else if (textPosition == TextPosition.Inside)
            {
                // Inside labels get Y grown by half a height on either side. On the right of the
                // centre, X moves left by half the width plus half the height; on the left, by
                // half the width minus half the height.
                if (ret.rect.Top > this._cy())
                {
                    ret.rect.Y += ret.rect.Height;
                    ret.rect.Y -= ret.rect.Height / 2;
                }
                else
                {
                    ret.rect.Y += ret.rect.Height / 2;
                }

                if (ret.rect.Left > this._cx())
                {
                    ret.rect.X -= ret.rect.Width / 2;
                    ret.rect.X -= ret.rect.Height / 2;
                }
                else
                {
                    ret.rect.X += ret.rect.Width / 2;
                    ret.rect.X -= ret.rect.Width;
                    ret.rect.X += ret.rect.Height / 2;
                }
            }
            else if (textPosition == TextPosition.Center)
            {
                // Center labels are recomputed from the mid-ring point, moved left by half the
                // width and with Y grown by half the height.
                x = left + Math.Cos(middleAngle) * radius;
                y = top + Math.Sin(middleAngle) * radius;

                x = x - size.Width / 2;
                y = y + size.Height / 2;

                ret.rect = new RectangleF((float)x, (float)y, size.Width, size.Height);
            }

            var r = this._layoutView()._plotAreaView()._rectangle();
            // fittingLabels keeps the box within the plot area shrunk by the border width on every
            // side.
            ret.rect = this.fittingLabels(ret.rect, new RectangleF(r.Left + (float)borderWidth, r.Top + (float)borderWidth, r.Width - 2 * (float)borderWidth, r.Height - 2 * (float)borderWidth));

            ret.pt2 = new PointF(ret.rect.Left + ret.rect.Width / 2, ret.rect.Bottom);

            // With a text stroke the connector ends at the box's horizontal middle. Without one it
            // ends at the box edge facing the centre: the right edge for boxes left of the centre,
            // the left edge otherwise.
            if (this._option().config != null && this._option().config.text != null && !string.IsNullOrEmpty(this._option().config.text.style?.stroke))
            {
                ret.pt2.X = ret.rect.Left + ret.rect.Width / 2;
            }
            else
            {
                if (ret.rect.Left + ret.rect.Width / 2 < this._cx())
                {
                    ret.pt2.X = ret.rect.Right;
                }
                else if (ret.rect.Left + ret.rect.Width / 2 >= this._cx())
                {
                    ret.pt2.X = ret.rect.Left;
                }
            }

            // pt2 is set past the bottom or top edge by the border, depending on which side of the
            // centre the box lies, then reduced by one box height.
            if (ret.rect.Top + ret.rect.Height / 2 < this._cy())
            {
                ret.pt2.Y = ret.rect.Bottom + (float)borderWidth;
            }
            else if (ret.rect.Top + ret.rect.Height / 2 >= this._cy())
            {
                ret.pt2.Y = ret.rect.Top - (float)borderWidth;
            }

            ret.pt2.Y -= ret.rect.Height;

            // A Center label whose middle falls inside the outer radius gets pt2 at the corner of
            // its bordered box farthest from the plot centre, compared by squared distance.
            if (textPosition == TextPosition.Center)
            {
                double ltx = ret.rect.Left + ret.rect.Width / 2;
                double lty = ret.rect.Top + ret.rect.Height / 2;
                if (Math.Sqrt((ltx - this._cx()) * (ltx - this._cx()) + (lty - this._cy()) * (lty - this._cy())) < pt.radius)
                {
                    var bor = ret.rect.clone();
                    bor.X -= (float)borderWidth;
                    bor.Y -= (float)borderWidth + (float)bor.Height;
                    bor.Width += (float)borderWidth * 2;
                    bor.Height += (float)borderWidth * 2;

                    var ps = new List<PointF>();

                    ps.Add(new PointF(bor.Left, bor.Top));
                    ps.Add(new PointF(bor.Left, bor.Bottom));
                    ps.Add(new PointF(bor.Right, bor.Top));
                    ps.Add(new PointF(bor.Right, bor.Bottom));

                    var distance = double.NaN;

                    foreach (var s in ps)
                    {
                        if (double.IsNaN(distance))
                        {
                            distance = (s.X - this._cx()) * (s.X - this._cx()) + (s.Y - this._cy()) * (s.Y - this._cy());
                            ret.pt2 = s;
                        }
                        else if ((s.X - this._cx()) * (s.X - this._cx()) + (s.Y - this._cy()) * (s.Y - this._cy()) > distance)
                        {
                            ret.pt2 = s;
                            distance = (s.X - this._cx()) * (s.X - this._cx()) + (s.Y - this._cy()) * (s.Y - this._cy());
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Places a label for a bar. The anchor (x0, y0) is the pixel of the category and of the
        /// value, or of the range's upper value, with the axes exchanged when swapped. A negative
        /// value flags the label to flip to the other side. The box starts from lpt.getPoint and is
        /// then offset by the position rule and the gap, flipped for negatives and clamped against
        /// the plot area; pt1 and pt2 are the connector ends.
        /// </summary>
        public override _Label getLabelPositionCartesian(IRender engine, _ILabelPoint lpt, List<string> lines)
        {
            int strokeWidth = 2;
            var dataPoint = lpt.item;
            _BaseAxisView x_Axis = this._getAxisX();
            _BaseAxisView y_Axis = this._getAxisY();

            var isNegative = false;

            double x0 = 0;
            double y0 = 0;

            if (swapAxes)
            {
                if (dataPoint is _XyValuePointData)
                {
                    if (((_XyValuePointData)dataPoint)._yValue() < 0) isNegative = true;

                    x0 = (double)x_Axis._scale().value(((_XyValuePointData)dataPoint)._yValue());
                    y0 = (double)y_Axis._scale().value(this._getAxisXValue(((_XyValuePointData)dataPoint).dimension));
                }
                else if (dataPoint is _XyRangeValuePointData)
                {
                    x0 = (double)x_Axis._scale().value((((_XyRangeValuePointData)dataPoint)._yUpperValue()));
                    if (((_XyRangeValuePointData)dataPoint)._yUpperValue() < 0) isNegative = true;

                    y0 = (double)y_Axis._scale().value(this._getAxisXValue(((_XyRangeValuePointData)dataPoint).dimension));
                }
            }
            else
            {
                if (dataPoint is _XyValuePointData)
                {
                    x0 = (double)x_Axis._scale().value(this._getAxisXValue(((_XyValuePointData)dataPoint).dimension));
                    y0 = (double)y_Axis._scale().value(((_XyValuePointData)dataPoint)._yValue());
                    if (((_XyValuePointData)dataPoint)._yValue() < 0) isNegative = true;
                }
                else if (dataPoint is _XyRangeValuePointData)
                {
                    x0 = (double)x_Axis._scale().value((this._getAxisXValue(((_XyRangeValuePointData)dataPoint).dimension)));
                    y0 = (double)y_Axis._scale().value(((_XyRangeValuePointData)dataPoint)._yUpperValue());
                    if (((_XyRangeValuePointData)dataPoint)._yUpperValue() < 0) isNegative = true;
                }
            }

            var size = new SizeF(0, 0);

            // Lines are measured one by one: the box takes the widest width and the summed height.
            foreach (var line in lines)
            {
                var textSzie = engine.measureString(line, "", "", null);
                if (textSzie.Width > size.Width)
                {
                    size.Width = textSzie.Width;
                }
                size.Height += textSzie.Height;
            }

            var rect = new RectangleF((float)x0, (float)y0, size.Width, size.Height);

            double offsetX = 0;
            double offsetY = 0;
            var gap = (double)0;
            if (!double.IsNaN(this._option().config.text.offset))
            {
                gap = this._option().config.text.offset;
            }
            // gap1 is the gap used for the connector end, reduced by the 2-pixel stroke width when
            // a text stroke is set.
            var gap1 = (double)gap;
            if (!string.IsNullOrEmpty(this._option().config.text.style?.stroke))
            {
                gap1 = gap - strokeWidth;
            }
            var ret = new _Label();

            ret.pt1 = new PointF((float)x0, (float)y0);
            ret.pt2 = new PointF((float)x0, (float)y0);
            var position = TextPosition.Auto;
            // Any explicit position is kept; Auto resolves to Outside just below.
            position = this._option().config.text.position == TextPosition.Auto ? position : this._option().config.text.position;

            if (position == TextPosition.Auto)
                position = TextPosition.Outside;
            var pt = lpt.getPoint();
            // Outside with swapped axes puts the box gap to the right of the point with Y grown by
            // half a height. Unswapped, the box is centred on the point's X and moved up by gap,
            // and pt2 moves gap1 toward it.
            if (position == TextPosition.Outside)
            {
                if (swapAxes)
                {
                    rect.Y = pt.Y;

                    offsetX = offsetX + gap;
                    offsetY = offsetY + 0.5 * size.Height;
                    ret.pt2.X = ret.pt2.X + (float)gap1;

                    ret.pt1.Y = ret.pt2.Y = pt.Y;
                }
                else
                {
                    rect.X = pt.X;
                    offsetX = offsetX - 0.5 * size.Width;
                    offsetY = offsetY - 0 - gap;

                    ret.pt1.X = ret.pt2.X = pt.X;
                    ret.pt2.Y = ret.pt2.Y - (float)gap1;
                }
            }
            else if (position == TextPosition.Inside)
            {
                // Inside with swapped axes ends the box gap before the point (X minus width and
                // gap). Unswapped, it is centred on X with Y grown by height plus gap. pt2 moves
                // by gap when swapped and by gap1 when unswapped.
                if (swapAxes)
                {
                    rect.Y = pt.Y;
                    offsetX = offsetX - size.Width - gap;
                    offsetY = offsetY + 0.5 * size.Height;

                    ret.pt2.X = ret.pt2.X - (float)gap;

                    ret.pt1.Y = ret.pt2.Y = rect.Top;
                }
                else
                {
                    rect.X = pt.X;
                    offsetX = offsetX - 0.5 * size.Width;
                    offsetY = offsetY + size.Height + gap;

                    ret.pt1.X = ret.pt2.X = pt.X;
                    ret.pt2.Y = ret.pt2.Y + (float)gap1;
                }
            }
            else if (position == TextPosition.Center)
            {
                // Center puts the box on the point's X centred horizontally, with Y grown by half
                // a height; pt2 stays at the anchor.
                rect.X = pt.X;
                rect.Y = pt.Y;
                offsetX = offsetX - 0.5 * size.Width;
                offsetY = offsetY + 0.5 * size.Height;
            }

            rect.X += (float)offsetX;
            rect.Y += (float)offsetY;
            // Negative values flip the label across the point: with swapped axes X drops by width
            // plus twice the gap, otherwise Y grows by height plus twice the gap. Example:
            // unswapped Outside with gap 5 and height 12 moves Y by -5 and then by +22, a net +17.
            if (isNegative)
            {
                if (this.swapAxes)
                {
                    rect.X -= (float)(size.Width + gap * 2);
                    ret.pt2.X -= (float)(gap * 2);
                }
                else
                {
                    rect.Y += (float)(size.Height + gap * 2);
                    ret.pt2.Y += (float)(gap * 2);
                }
            }


            var r = this._layoutView()._plotAreaView()._rectangle();
            // Outside labels that cross the plot area are pulled back inside with a stroke-width
            // margin, and pt2 is moved to the box edge nearer the bar. The unswapped tests
            // subtract the box height from Top and Bottom.
            if (position == TextPosition.Outside)
            {
                if (this.swapAxes)
                {
                    if (rect.Right + strokeWidth + 1 > r.Right)
                    {
                        rect.X = r.Right - strokeWidth - rect.Width - 1;
                        ret.pt2.X = rect.Left - strokeWidth;
                    }
                    else if (rect.Left + strokeWidth < r.Left)
                    {
                        rect.X = r.Left + strokeWidth;
                        ret.pt2.X = rect.Right + strokeWidth;
                    }
                }
                else
                {
                    if (rect.Top - strokeWidth - rect.Height < r.Top)
                    {
                        rect.Y = r.Top + strokeWidth + rect.Height;
                        ret.pt2.Y = rect.Top + strokeWidth;
                    }
                    else if (rect.Bottom + strokeWidth - rect.Height > r.Bottom)
                    {
                        rect.Y = r.Bottom - strokeWidth;
                        ret.pt2.Y = rect.Top + strokeWidth - rect.Height;
                    }
                }
            }
            else if (position == TextPosition.Inside)
            {
                // Inside labels are clamped on one side only: the left edge with swapped axes, the
                // bottom edge otherwise.
                if (this.swapAxes)
                {
                    if (rect.Left - strokeWidth - 1 < r.Left)
                    {
                        rect.X = r.Left + strokeWidth + 1;
                        ret.pt2.X = rect.Right - strokeWidth;
                    }
                }
                else
                {
                    if (rect.Bottom + strokeWidth > r.Bottom)
                    {
                        rect.Y = r.Bottom + strokeWidth - rect.Height;
                        ret.pt2.Y = rect.Top - strokeWidth;
                    }
                }
            }
            // This runs after all adjustments, so a Center line position can still move pt1 to the
            // bar's middle.
            ret.pt1 = this.getLineStartPoint(lpt, ret.pt1);
            ret.rect = rect;

            return ret;
        }
    }
}
