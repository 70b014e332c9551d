/*
 * Builds the drawable pieces of line series. Three segment classes keep only the symbol points
 * whose x and y are both non-null and not NaN, pass those coordinates to a radial step, spline or
 * step curve generator, and store the generator's points and per-segment coordinate lists.
 * _SeriesCurve splits a series' point views into runs of equal stroke style and asks a callback
 * for one segment per run. The line group and plot views create line series views in a Cartesian
 * plot, turn nulls and NaNs into zero when stacked, and add half a unit of x padding in some
 * ordinal-axis cases.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Chart;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Step-line segment laid out around the radial center point given to the constructor; the line
    /// aspect chooses the step shape.
    /// </summary>
    public class _RadialStepSeriesCurveSegment<TSymbolPoint> : _BaseSeriesCurveSegment<ISeriesCurve, TSymbolPoint>, ILineAspectSeriesCurveSegment where TSymbolPoint : ISymbolPoint
    {
        public _RadialStepSeriesCurveSegment(ISeriesCurve owner, List<TSymbolPoint> pointViews, IStyle style, LineAspect lineAspect, bool swapAxes, double radialCenterX, double radialCenterY)
            : base(owner, pointViews, style)
        {
            List<double> xValues = new List<double>();
            List<double> yValues = new List<double>();

            // A point with either coordinate null or NaN is skipped as a whole, so xValues and
            // yValues stay the same length and stay paired by index.
            this._symbolPoints.forEach(a =>
            {
                double? x = a._getX();
                double? y = a._getY();

                if (x != null && y != null
                    && !Functions.isNaN(x) && !Functions.isNaN(y))
                {
                    xValues.push(x.Value);
                    yValues.push(y.Value);
                }
            });

            // If the aspect maps to no step line type, the segment gets empty point and coordinate
            // lists rather than null fields.
            string lineType = this._lineAspectToStepLineType(lineAspect);
            if (lineType != null)
            {
                _RadialStepLine curve = new _RadialStepLine(xValues, yValues, lineType, swapAxes, radialCenterX, radialCenterY);

                // Points are made from the generator's _xs/_ys, not from xValues/yValues, so they
                // hold whatever coordinates the curve produced.
                this._points = this._createPoints(curve._xs, curve._ys);

                this._segmentXs = curve._getSegmentXs();
                this._segmentYs = curve._getSegmentYs();
            }
            else
            {
                this._points = new List<IPoint>();

                this._segmentXs = new List<List<double>>();
                this._segmentYs = new List<List<double>>();
            }
        }
    }

    /// <summary>
    /// Spline segment whose ends are shaped using the owner's neighbouring points outside this
    /// segment.
    /// </summary>
    public class _SplineSeriesCurveSegment<TSymbolPoint> : _BaseSeriesCurveSegment<ISeriesCurve, TSymbolPoint>, ILineAspectSeriesCurveSegment where TSymbolPoint : ISymbolPoint {
        public _SplineSeriesCurveSegment(ISeriesCurve owner, List<TSymbolPoint> pointViews, IStyle style) : base(owner, pointViews, style) {
            List<double> xValues = new List<double>();
            List<double> yValues = new List<double>();

            this._symbolPoints.forEach(a => {
                double? x = a._getX();
                double? y = a._getY();

                if (x != null && y != null
                    && !Functions.isNaN(x) && !Functions.isNaN(y)) {
                    xValues.push(x.Value);
                    yValues.push(y.Value);
                }
            });

            // pointViews must be non-empty, since both its first and last items are read. The
            // neighbours are looked up from the unfiltered first and last views, even if their own
            // coordinates were dropped above.
            IPoint prevPoint = this._fromLocation(this._owner._getPrePoint(pointViews.get(0), false));
            IPoint nextPoint = this._fromLocation(this._owner._getNextPoint(pointViews.get(pointViews.Count - 1), false));

            _SplineCurve curve = new _SplineCurve(xValues, yValues, prevPoint, nextPoint);

            this._points = this._createPoints(curve._xs, curve._ys);
            this._segmentXs = curve._getSegmentXs();
            this._segmentYs = curve._getSegmentYs();
        }
    }

    /// <summary>
    /// Cartesian step-line segment; swapAxes is passed through to the step generator.
    /// </summary>
    public class _StepSeriesCurveSegment<TSymbolPoint> : _BaseSeriesCurveSegment<ISeriesCurve, TSymbolPoint>, ILineAspectSeriesCurveSegment where TSymbolPoint : ISymbolPoint {

        public _StepSeriesCurveSegment(ISeriesCurve owner, List<TSymbolPoint> pointViews, IStyle style, LineAspect lineAspect, bool swapAxes) : base(owner, pointViews, style) {
            List<double> xValues = new List<double>();
            List<double> yValues = new List<double>();

            this._symbolPoints.forEach(a => {
                double? x = a._getX();
                double? y = a._getY();

                if (x != null && y != null
                    && !Functions.isNaN(x) && !Functions.isNaN(y)) {
                    xValues.push(x.Value);
                    yValues.push(y.Value);
                }
            });

            string lineType = this._lineAspectToStepLineType(lineAspect);
            if (lineType != null) {
                _StepLine curve = new _StepLine(xValues, yValues, lineType, swapAxes);

                this._points = this._createPoints(curve._xs, curve._ys);

                this._segmentXs = curve._getSegmentXs();
                this._segmentYs = curve._getSegmentYs();
            }
            else {
                this._points = new List<IPoint>();

                this._segmentXs = new List<List<double>>();
                this._segmentYs = new List<List<double>>();
            }
        }
    }

    /// <summary>
    /// Series curve that starts a new segment wherever the stroke style changes between
    /// neighbouring points.
    /// </summary>
    public class _SeriesCurve<TOwnerView, TSymbolPoint, TSeriesCurveSegment> : _BaseSeriesCurve<TOwnerView, TSymbolPoint, TSeriesCurveSegment>, IStyleSplitSeriesCurve
        where TOwnerView : ILineSeriesGraphicShapeView
        where TSymbolPoint : ISymbolPoint
        where TSeriesCurveSegment : ISeriesCurveSegment {
        /// <summary>
        /// Called once per style run to build that run's segment.
        /// </summary>
        private ICreateSeriesCurveSegmentCallback<TSymbolPoint, TSeriesCurveSegment> _callback;

        public _SeriesCurve(TOwnerView owner, List<TSymbolPoint> pointViews, ICreateSeriesCurveSegmentCallback<TSymbolPoint, TSeriesCurveSegment> callback) : base(owner, pointViews) {
            this._callback = callback;
        }

        /// <summary>
        /// Styles at i and i+1 are compared for i from 1 to len-2, and each segment ends at the
        /// point whose style differs from the next one. Example with styles A,A,B,B: at i=1, A
        /// differs from B, so points 0..1 form an A segment and startIndex becomes 1. The final
        /// slice is points 1..3 with the last point's style B. Each new run starts at the previous
        /// run's last point, so neighbouring segments share one point. Index 0 is never compared,
        /// so styles A,B,B give a single B segment.
        /// </summary>
        protected override List<TSeriesCurveSegment> _createCurveSegments(List<TSymbolPoint> pointViews) {
            List<TSeriesCurveSegment> segments = new List<TSeriesCurveSegment>();

            int len = pointViews.Count;

            List<IStyle> styles = pointViews.map(a => a._getStyle());

            int startIndex = 0;
            IStyle currStyle = null;
            TSeriesCurveSegment segment = default(TSeriesCurveSegment);

            for (int i = 1; i < len - 1; i += 1) {
                IStyle styleA = styles.get(i);
                IStyle styleB = styles.get(i + 1);

                if (!this._isSymbolPointStyleEquals(styleB, styleA)) {
                    // slice's end is exclusive, so i + 1 keeps point i, the last point of this
                    // style.
                    List<TSymbolPoint> symbolPoints = pointViews.slice(startIndex, i + 1);

                    currStyle = styleA;
                    segment = this._createCurveSegment(symbolPoints, currStyle);

                    segments.push(segment);

                    startIndex = i;
                }
            }

            List<TSymbolPoint> lastSymbolPoints = pointViews.slice(startIndex);

            // The trailing segment always takes the style of the very last point, whatever style
            // its first points have.
            currStyle = styles.get(len - 1);
            segment = this._createCurveSegment(lastSymbolPoints, currStyle);

            segments.push(segment);

            return segments;
        }

        protected TSeriesCurveSegment _createCurveSegment(List<TSymbolPoint> symbolPoints, IStyle style) {
            return this._callback(this, symbolPoints, style);
        }

        /// <summary>
        /// Two null styles are equal. A null paired with a non-null style is unequal. Two styles
        /// that both lack a stroke, strokeOpacity or strokeWidth are also unequal, so such points
        /// split into separate segments.
        /// </summary>
        protected virtual bool _isSymbolPointStyleEquals(IStyle style1, IStyle style2) {
            if (style1 == null && style2 == null) {
                return true;
            }

            if (style1 != null && style2 != null
                && style1.stroke != null && style1.strokeOpacity != null && style1.strokeWidth != null
                && style2.stroke != null && style2.strokeOpacity != null && style2.strokeWidth != null
                && this._colorEquals(style1.stroke, style2.stroke)
                && style1.strokeOpacity == style2.strokeOpacity
                && style1.strokeWidth == style2.strokeWidth
                && style1.strokeDasharray == style2.strokeDasharray) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Two null colors count as equal; otherwise the comparison uses equalsWith. The caller has
        /// already ruled out null strokes.
        /// </summary>
        protected bool _colorEquals(IColor stroke1, IColor stroke2) {
            if (stroke1 == null && stroke2 == null) {
                return true;
            }

            if (stroke1 != null && stroke2 != null && stroke1.equalsWith(stroke2)) {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Group view whose series views are all line series views; the series index is not used.
    /// </summary>
    public class _LineCartesianGroupView : _BaseCartesianGroupView<ICartesianPlotView, ILineCartesianSeriesView>
    {
        public _LineCartesianGroupView(ICartesianPlotView ownerView, ICartesianGroupDataModel dataModel) : base(ownerView, dataModel) {
        }

        protected override ILineCartesianSeriesView _createCartesianSeriesView(ICartesianSeriesDataModel data, int index) {
            return new _LineCartesianSeriesView(this, data);
        }
    }

    /// <summary>
    /// Cartesian plot view for line series that uses symbol-based data labels and lets the symbol
    /// setting decide padding.
    /// </summary>
    public class _LineCartesianPlotView<TOwnerView> : _BaseCartesianPlotView<TOwnerView, ICartesianGroupView, ICartesianSeriesView, ICartesianPointView>, ILineCartesianPlotView where TOwnerView : IPlotListLayoutView {

        public _LineCartesianPlotView(TOwnerView layoutView, ICartesianPlotDefinition definition, ICartesianPlotDataModel plotData) : base(layoutView, definition, plotData) {
        }

        protected override ICartesianGroupView _createCartesianGroupView(ICartesianGroupDataModel data, int index) {
            return new _LineCartesianGroupView(this, data);
        }

        public override IDataLabelsRender _getDataLabelsRender() {
          return new _CartesianSymbolDataLabelsRender(this);
        }

        /// <summary>
        /// A stacked plot shows nulls as zero, whatever the base setting; NaNs are handled the same
        /// way below.
        /// </summary>
        public override ShowNulls _showNulls() {
            if (this._isStack()) {
                return ShowNulls.Zero;
            }

            return base._showNulls();
        }

        public override ShowNulls _showNaNs() {
            if (this._isStack()) {
                return ShowNulls.Zero;
            }

            return base._showNaNs();
        }

        /// <summary>
        /// Padding for the fit range is analysed only when symbols are shown, because without
        /// symbols there is nothing to make room for.
        /// </summary>
        protected override void _analysisFitRangePadding() {
            if (this.showSymbol()) {
                base._analysisFitRangePadding();
            }
        }

        /// <summary>
        /// Every series view of every group is added to _visualViews before the base layout runs.
        /// </summary>
        protected override void _layoutGroupViews(IRender render, IRectangle rectangle, IRenderContext context) {
            this._getGroupViews().forEach(groupView => {
                groupView._traverseCartesianSeriesView<ITraverseContext>(new ITraverseViewCallBack<ICartesianSeriesView, ITraverseContext>((a, b) => {
                    this._visualViews.push(a);
                }), null);
            });

            base._layoutGroupViews(render, rectangle, context);
        }

        /// <summary>
        /// Category data on an ordinal x axis gets 0.5 padding when the axis mode is Center or the
        /// axes are not swapped. With swapped axes in any other mode, the base padding applies.
        /// </summary>
        protected override double _xPadding() {
            if (this._dataModel is ICartesianCategoryPlotDataModel) {
                if (this._xAxisView() != null
                    && this._xAxisView()._scaleModel._scale is IOrdinalAxisScale) {
                    if ((this._getAxisMode() == global::GrapeCity.DataVisualization.Options.AxisMode.Center)

                        || !this._isSwapedAxes()) {
                        return 0.5;
                    }
                }

            }

            return base._xPadding();
        }

        /// <summary>
        /// Without symbols, the outline is returned unchanged instead of being adjusted by the base
        /// class.
        /// </summary>
        protected override IRectangle _getModifiedOutlineRectangle(IRectangle outlineRect) {

            if (this.showSymbol()) {
                return base._getModifiedOutlineRectangle(outlineRect);
            }
            else {
                //exclude symbol width & symbol height
                return outlineRect;
            }
        }
    }

}
