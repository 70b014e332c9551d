/*
 * Builds and tests trapezoid shapes and supplies two plugins: one builds a trapezoid legend view
 * for available contour legends that carry linear size data, the other turns trendline text
 * options into equation labels. _TrapezoidShape._from derives four corners from a center, two
 * baselines, a height and the bottom-left angle. _inverse and _rotate then change those corners in
 * place and return the same instance, so calls can be chained. _contains and _rotate both rely on
 * the corner order given by _points. _EquationLabelView is placed at a fixed left/top when both
 * are set and otherwise falls back to the base layout.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{

    public class _TrapezoidShape : _BaseShape
    {
        private IPoint _leftTop;
        private IPoint _leftBottom;
        private IPoint _rightTop;
        private IPoint _rightBottom;

        /// <summary>
        /// The bottom edge is maxBaseline wide and centered on center.x; the top edge is
        /// minBaseline wide and shifted by the angle at the bottom-left corner. Example: center
        /// (0,0), maxBaseline 10, minBaseline 4, height 2, degree 45 gives topY -1, bottomY 1, left
        /// -5, offset 2/tan 45 = 2, so leftTop.x is -3 and rightTop.x is 1.
        /// </summary>
        public static _TrapezoidShape _from(IPoint center, double maxBaseline, double minBaseline, double height, double leftBottomDegree)
        {
            double topY = center.y - height / 2.0d;
            double bottomY = center.y + height / 2.0d;
            double left = center.x - maxBaseline / 2.0d;
            IPoint leftBottom = new _Point(left, bottomY);
            IPoint rightBottom = new _Point(left + maxBaseline, bottomY);
            IPoint leftTop = new _Point(0.0d, 0.0d);
            IPoint rightTop = new _Point(0.0d, 0.0d);
            leftTop.y = topY;
            rightTop.y = topY;
            // For acute angles the top edge starts right of the bottom-left corner by
            // height/tan(angle).
            if (leftBottomDegree > 0.0d && leftBottomDegree < 90.0d)
            {
                double offset = height / Math.tan(leftBottomDegree * Math.PI / 180.0d);
                leftTop.x = left + offset;
                rightTop.x = left + offset + minBaseline;
            }
            else if (leftBottomDegree == 90.0d)
            {
                leftTop.x = left;
                rightTop.x = left + minBaseline;
            }
            else
            {
                // Any angle outside (90,180) throws here, including 0, negatives, 180 and NaN.
                if (!(leftBottomDegree > 90.0d && leftBottomDegree < 180.0d))
                {
                    throw new RuntimeError(ErrorCode._Trendline_TrapezoidShapeAreaExceeds180Degree);
                }
                // For obtuse angles the top edge starts left of the bottom-left corner; 135
                // degrees with height 2 gives offset 2·tan 45 = 2.
                double offset = height * Math.tan((leftBottomDegree - 90.0d) * Math.PI / 180.0d);
                leftTop.x = left - offset;
                rightTop.x = left - offset + minBaseline;
            }
            return new _TrapezoidShape(leftTop, rightTop, rightBottom, leftBottom);
        }

        /// <summary>
        /// The points are stored without cloning, so _inverse writes into the very point objects
        /// passed here.
        /// </summary>
        public _TrapezoidShape(IPoint leftTop, IPoint rightTop, IPoint rightBottom, IPoint leftBottom)
        {
            this._leftTop = leftTop;
            this._rightTop = rightTop;
            this._leftBottom = leftBottom;
            this._rightBottom = rightBottom;
        }

        public override string type => "trapezoid";

        /// <summary>
        /// The order leftTop, rightTop, rightBottom, leftBottom is relied on by the index
        /// assignments in _rotate and the edge walk in _contains.
        /// </summary>
        public List<IPoint> _points()
        {
            return new List<IPoint>() { _leftTop, _rightTop, _rightBottom, _leftBottom };
        }

        /// <summary>
        /// x is the midpoint of the top edge, not of the whole shape, so rotation pivots there
        /// horizontally; y is halfway between top and bottom.
        /// </summary>
        private IPoint _getCenter()
        {
            return new _Point((_leftTop.x + _rightTop.x) / 2d, (_leftTop.y + _leftBottom.y) / 2d);
        }

        /// <summary>
        /// Swaps the x of top and bottom corners on each side while keeping y, so the wide base
        /// moves to the top; in the _from example leftTop.x becomes -5 and leftBottom.x becomes -3.
        /// </summary>
        public _TrapezoidShape _inverse()
        {
            double x = _leftTop.x;
            _leftTop.x = _leftBottom.x;
            _leftBottom.x = x;
            x = _rightTop.x;
            _rightTop.x = _rightBottom.x;
            _rightBottom.x = x;
            return this;
        }

        /// <summary>
        /// Degrees are converted to radians, and the transformed points replace the corners in the
        /// same order as _points.
        /// </summary>
        public _TrapezoidShape _rotate(double degree)
        {
            Matrix mat = new Matrix();
            mat.rotate((degree * Math.PI) / 180, _getCenter());
            List<IPoint> _ = _MatrixUtility._transformPoints(mat, _points());
            _leftTop = _[(0)];
            _rightTop = _[(1)];
            _rightBottom = _[(2)];
            _leftBottom = _[(3)];
            return this;
        }

        /// <summary>
        /// Each edge is taken in corner order, wrapping from the last corner to the first. A
        /// negative cross product of the edge with the vector to the point on any edge rejects it.
        /// A point on an edge gives zero and is not rejected.
        /// </summary>
        public override bool _contains(IPoint point)
        {
            List<IPoint> _ = _points();
            for (int z = 0; z < _.Count; z++)
            {
                IPoint O = _[(z)];
                IPoint S = _[((z + 1) % _.Count)];
                Vector2d OS = new Vector2d(S.x - O.x, S.y - O.y);
                Vector2d _1 = new Vector2d(point.x - O.x, point.y - O.y);
                if (OS.cross(_1) < 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Null and non-trapezoid shapes are unequal and the same reference is equal; otherwise the
        /// four corners are compared in corner order by the point array comparer.
        /// </summary>
        public override bool equalsWith(IShape other)
        {
            if (other == null)
            {
                return false;
            }
            if (this == other)
            {
                return true;
            }
            if (!(other is _TrapezoidShape))
            {
                return false;
            }
            List<IPoint> e = new List<IPoint>() { _leftTop, _rightTop, _rightBottom, _leftBottom };
            List<IPoint> f = new List<IPoint>() { (other as _TrapezoidShape)._leftTop, (other as _TrapezoidShape)._rightTop, (other as _TrapezoidShape)._rightBottom, (other as _TrapezoidShape)._leftBottom };
            return _PointEqualityComparer._pointArrayEqualityComparer._equalsWith(e, f);
        }

        /// <summary>
        /// Each corner is cloned, so in-place changes to the copy do not reach this shape's corner
        /// objects.
        /// </summary>
        public override IShape clone()
        {
            return new _TrapezoidShape(_leftTop.clone(), _rightTop.clone(), _rightBottom.clone(), _leftBottom.clone());
        }
    }

    public class TrapezoidLegendViewPlugin : ILegendViewBuilder, IQueryInterface, IPlugin
    {
        public static readonly TrapezoidLegendViewPlugin defaultPlugin = new TrapezoidLegendViewPlugin();

        public TrapezoidLegendViewPlugin()
        {
            name = "TrapezoidLegendView";
            priority = 1;
            type = "TrapezoidLegend";
        }

        public ILegendView _buildLegendView(IPlotAreaView plotAreaView, ILegendDataModel legend)
        {
            // All three checks must pass; otherwise this builder returns null and builds no view.
            if (legend._getAvailable() && _LegendUtility._isType(legend, LegendType.contour) && legend is ILinearSizeLegendDataModel)
            {
                return new _TrapezoidLegendView(plotAreaView, legend as ILinearSizeLegendDataModel);
            }
            return null;
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        /// <summary>
        /// Only these two names return the plugin; any other name, IQueryInterface included, gives
        /// null.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if (name == "IPlugin" || name == "ILegendViewBuilder")
            {
                return this;
            }
            return null;
        }
    }

    public class _EquationLabelView : _ExpressionsLabelView
    {
        /// <summary>
        /// Together with _y, set from the option's left and top; both must have a value for fixed
        /// placement.
        /// </summary>
        private double? _x;

        private double? _y;

        private IStyleOption _style;

        /// <summary>
        /// An equation label placed at the option's left and top, when both are given, and drawn
        /// with the option's style.
        /// </summary>
        public _EquationLabelView(ITrendlineCartesianOverlayItemView ownerView, List<Expression> expressions, ITrendlineEquationOption option) : base(ownerView, expressions, option)
        {
            _x = option.left;
            _y = option.top;
            _style = option.style;
        }

        /// <summary>
        /// With both coordinates set, the rectangle is measured once and cached, moved to the fixed
        /// position, then adjusted against the plot area rectangle. If either coordinate is
        /// missing, the base layout is used.
        /// </summary>
        public override void _layout(IRender render, List<IPoint> line, List<double> xs, List<double> ys)
        {
            if (_x.HasValue && _y.HasValue)
            {
                if (_rectangle == null)
                {
                    _rectangle = _calculateRectangle(render, _expressions);
                }
                _translate(_x.Value, _y.Value);
                ICartesianGroupView _ = _ownerView._getCartesianGroupView();
                _DefaultLabelAdjustmentPolicy._defaultLabelAdjustmentPolicy().adjustLabel(this, _rectangle, _._getCartesianPlotView()._getLayoutView()._getPlotAreaView()._getRectangle());
                return;
            }
            base._layout(render, line, xs, ys);
        }

        /// <summary>
        /// The border is drawn inside its own transform scope before the base draws the text; fill
        /// none and the default border come first, so the option style applied after them takes
        /// precedence.
        /// </summary>
        protected override void _drawView(IRender render, IRenderContext context)
        {
            render.beginTransform();

            _StyleUtility._applyFill(render, _CssColor._none());
            _StyleUtility._applyStyle(render, _ViewUtility._defaultBorderStyle());
            _OptionUtility._applyStyleOption(render, _style);
            render.drawRect(_rectangle.left, _rectangle.top, _rectangle.width, _rectangle.height);

            render.restoreTransform();

            base._drawView(render, context);
        }
    }

    public class TrendlineExpressionPlugin : IOverlayTrendlineExpressionPlugin, IQueryInterface, IPlugin
    {
        public static readonly TrendlineExpressionPlugin defaultPlugin = new TrendlineExpressionPlugin();

        public TrendlineExpressionPlugin()
        {
            name = "DefaultTrendlineExpression";
            priority = 34;
            type = "TrendlineExpression";
        }

        /// <summary>
        /// Equation options are used directly. Other text options are rewrapped as equation
        /// options, and a label is built only if the wrapper has text, a style with an option, a
        /// left or a top; otherwise null.
        /// </summary>
        public IExpressionsLabelView buildTrendlineExpression(ITrendlineCartesianOverlayItemView ownerView, List<Expression> expressions, ITrendlineTextOption option)
        {
            if (option is ITrendlineEquationOption)
            {
                return new _EquationLabelView(ownerView, expressions, option as ITrendlineEquationOption);
            }
            else
            {
                // Options without strict mode pass null.
                bool? strict = (option is IOptionStrictMode) ? ((option as IOptionStrictMode)._strictMode) : null;
                _TrendlineEquationOption _ = new _TrendlineEquationOption(option.option(), strict);
                if (_.equationText != null || (_.style != null && _.style.option() != null) || _.left != null || _.top != null)
                {
                    return new _EquationLabelView(ownerView, expressions, _);
                }
            }
            return null;
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            if (name == "IPlugin" || name == "IOverlayTrendlineExpressionPlugin")
                return this;
            return null;
        }
    }
}
