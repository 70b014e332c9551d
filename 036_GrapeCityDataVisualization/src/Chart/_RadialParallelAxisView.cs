/*
 * Places one axis of a radial parallel plot as a spoke out of a shared center point and draws it.
 * The spoke's angle comes from the plot's start angle plus this axis's _degree, and the scale maps
 * data values onto distances from 0 to _radius along that spoke. _toLocation, tick drawing and
 * label layout all turn a scaled distance into a point with the cosine and sine of that angle.
 * _center, _radius and _degree must be set before _initScale and layout run, since every
 * calculation reads them.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public partial class _RadialParallelAxisView : _ParallelAxisView, IRadialParallelAxisView
    {
        #region constructor
        public _RadialParallelAxisView(IParallelPlotView plotView, IAxisOption option, IParallelCategoryValueModel categoryValue, IDimension dimension) : base(plotView, option, categoryValue, dimension)
        {

        }
        #endregion

        #region IRadialParallelAxisView
        /// <summary>
        /// Origin of the spoke; every point computed here is this point plus a distance times the
        /// axis direction.
        /// </summary>
        private IPoint _center_field;

        public IPoint _center
        {
            get { return this._center_field; }
            set { this._center_field = value; }
        }

        /// <summary>
        /// Outer end of the scale range; it is read only in _initScale, so a later change needs
        /// _initScale to run again.
        /// </summary>
        private double _radius_field;

        public double _radius
        {
            get { return this._radius_field; }
            set { this._radius_field = value; }
        }

        /// <summary>
        /// This axis's angular position, added to the plot's start angle in _axisDegree.
        /// </summary>
        private double _degree_field;

        public double _degree
        {
            get { return this._degree_field; }
            set { this._degree_field = value; }
        }
        #endregion


        /// <summary>
        /// Projects a data value onto the spoke, or returns null when the scale gives null or NaN.
        /// Example: center (100,100), axis angle 0 and a scaled distance of 50 give (150,100).
        /// </summary>
        public override IPoint _toLocation(DataValueType value)
        {
            double axisDegree;
            ISize slope;
            double? point = _scale().value((double)value);
            if (point != null && !Functions.isNaN(point))
            {
                axisDegree = _axisDegree() * Math.PI / 180;
                slope = new _Size(Math.cos(axisDegree), Math.sin(axisDegree));
                return new _Point(_center.x + (double)point * slope.width, _center.y + (double)point * slope.height);
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// After the base layout, measures each label's title and stores the position, anchor and
        /// rotation from _calculateTickWithTitleLocation, using the same tick geometry as
        /// _renderAxis. Labels whose tick scales to null or NaN are left unchanged.
        /// </summary>
        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            base._layoutContent(render, rectangle, context);
            IAxisOption option = _option();
            IAxisScale scale = _scale();
            double radian = _axisDegree() * Math.PI / 180;
            ISize slope = new _Size(Math.cos(radian), Math.sin(radian));
            double size = _majorTickSize();
            // These are passed to the cx and cy parameters in swapped order, so the tick offset
            // (+cx, -cy) becomes (size·sin, -size·cos), perpendicular to the spoke. Example: angle
            // 0 and size 5 give (0,-5).
            double cyTickSize = size * slope.height;
            double cxTickSize = size * slope.width;
            // The begin and restore pair keeps the tick style applied here from leaking into later
            // drawing.
            render.beginTransform();
            _StyleUtility._applyStyle(render, _defaultMajorTickStyle());
            _OptionUtility._applyLineStyleFromStyleOption(render, option.majorTickStyle);
            foreach (var item in _axisLabelViews())
            {
                // The cast relies on _createAxisLabelView producing radial label views.
                IRadialParallelAxisLabelView axisLabelView = item as IRadialParallelAxisLabelView;
                double? labelv = scale.value(axisLabelView._tick());
                if (labelv != null && !Functions.isNaN(labelv))
                {
                    ISize labelSize = render.measureSingleLineString(axisLabelView._title());
                    var r = _calculateTickWithTitleLocation(option, slope, cyTickSize, cxTickSize, (double)labelv, labelSize);
                    IPoint location = (IPoint)r[0];
                    IPoint center = (IPoint)r[1];
                    double degree = (double)r[2];
                    axisLabelView._setLocation(location);
                    axisLabelView._setCenter(center);
                    axisLabelView._setDegree(degree);
                }
            }
            render.restoreTransform();
        }


        protected override IParallelAxisLabelView _createAxisLabelView(string title, double tick)
        {
            return new _RadialParallelAxisLabelView(this, title, tick);
        }


        /// <summary>
        /// Adds the plot start angle and _degree, subtracts 180, then brings a negative result back
        /// into one turn by adding 360 after the remainder. Example: start 0 and _degree 90 give
        /// -90, which becomes 270.
        /// </summary>
        protected double _axisDegree()
        {
            double axisDegree = _plotView()._getDefinition()._plotConfigOption.startAngle + _degree - 180;
            axisDegree = axisDegree < 0 ? axisDegree % 360 + 360 : axisDegree % 360;
            return axisDegree;
        }

        /// <summary>
        /// The base scale is set up first, then its output range is fixed to 0.._radius, so the
        /// lowest value sits at the center.
        /// </summary>
        public override void _initScale()
        {
            base._initScale();
            IAxisScale scale = _scale();
            List<double> range = new List<double> { 0, _radius };
            scale._setRange(range);
        }


        /// <summary>
        /// Draws the axis line, then one major tick for each scale tick that maps to a number, then
        /// lets each label view render itself.
        /// </summary>
        protected override void _renderAxis(IRender render, IRenderContext context)
        {
            double radian = _axisDegree() * Math.PI / 180;
            ISize axisSlope = new _Size(Math.cos(radian), Math.sin(radian));
            _renderAxisLine(render, axisSlope);
            // Same swapped argument order as in _layoutContent, which keeps the ticks
            // perpendicular to the spoke.
            double cyTickSize = _majorTickSize() * axisSlope.height;
            double cxTickSize = _majorTickSize() * axisSlope.width;
            IAxisScale scale = _scale();
            foreach (double tick in scale.ticks())
            {
                double? point = scale.value(tick);
                if (point != null && !Functions.isNaN(point))
                {
                    _drawMajorTick(render, (double)point, cyTickSize, cxTickSize, axisSlope);
                }
            }
            foreach (var item in _axisLabelViews())
            {
                item._render(render, context);
            }
        }

        /// <summary>
        /// Does nothing when major ticks are None. A null setting is not None, so it is drawn as
        /// Outside by _calculateTickLocation.
        /// </summary>
        protected void _drawMajorTick(IRender render, double dist, double cxTickSize, double cyTickSize, ISize axisSlope)
        {
            IAxisOption option = _option();
            if (option.majorTicks == TickMark.None)
            {
                return;
            }
            render.beginTransform();
            _StyleUtility._applyStyle(render, _defaultMajorTickStyle());
            _OptionUtility._applyLineStyleFromStyleOption(render, option.majorTickStyle);
            var r = _calculateTickLocation(option, axisSlope, cxTickSize, cyTickSize, dist);
            IPoint location1 = (IPoint)r[0];
            IPoint location2 = (IPoint)r[1];
            render.drawLine(location1.x, location1.y, location2.x, location2.y);
            render.restoreTransform();
        }

        /// <summary>
        /// Returns the two end points of a tick at distance dist along the spoke. Cross spans half
        /// the offset on each side, Outside runs from the offset point to the spoke, Inside runs
        /// from the spoke to the opposite side, and any other mark gives a zero-length line.
        /// </summary>
        List<IPoint> _calculateTickLocation(IAxisOption option, ISize slope, double cx, double cy, double dist)
        {
            IPoint location = new _Point(_center.x + dist * slope.width, _center.y + dist * slope.height);
            TickMark ticks = option.majorTicks == null ? TickMark.Outside : (TickMark)option.majorTicks;
            switch (ticks)
            {
                case TickMark.Cross:
                    return new List<IPoint>
                    {
                    new _Point(location.x+cx/2, location.y-cy/2),
                    new _Point(location.x-cx/2,location.y+cy/2)
                    };
                case TickMark.Outside:
                    return new List<IPoint>
                    {
                    new _Point(location.x+cx, location.y-cy),
                    location
                    };
                case TickMark.Inside:
                    return new List<IPoint>
                    {
                        location,
                        new _Point(location.x-cx, location.y+cy)
                    };
                default:
                    return new List<IPoint>
                    {
                        location,
                        location
                    };
            }
        }

        /// <summary>
        /// Returns a list of the label position, its anchor point and its rotation in degrees. The
        /// anchor starts at the first end point of the tick.
        /// </summary>
        List<object> _calculateTickWithTitleLocation(IAxisOption option, ISize slope, double cx, double cy, double dist, ISize titleSize)
        {
            double degree;
            IPoint center = _calculateTickLocation(option, slope, cx, cy, dist)[0];
            // Only the first label angle is used, rounded; when it is missing or empty the angle
            // is 0.
            double axisLabelAnglev = option.labelAngle != null && option.labelAngle.Count > 0 ? Math.round(option.labelAngle[0]) : 0;
            double axisdegree = _axisDegree();
            IPoint result;
            if (axisLabelAnglev == 0)
            {
                // For an unrotated label, the quadrant of the axis angle chooses whether the
                // anchor moves out by half the title's width or by half its height, along the
                // perpendicular (sin, -cos). The returned rotation is reduced by 90, 180 or 270.
                // Example: axis 120 takes the 90 branch, moves by half the width and returns 30.
                if (axisdegree >= 270)
                {
                    axisdegree -= 270;
                    result = new _Point(center.x + titleSize.width / 2 * slope.height, center.y - titleSize.width / 2 * slope.width);
                }
                else if (axisdegree >= 180)
                {
                    axisdegree -= 180;
                    result = new _Point(center.x + titleSize.height / 2 * slope.height, center.y - titleSize.height / 2 * slope.width);
                }
                else if (axisdegree >= 90)
                {
                    axisdegree -= 90;
                    result = new _Point(center.x + titleSize.width / 2 * slope.height, center.y - titleSize.width / 2 * slope.width);
                }
                else
                {
                    result = new _Point(center.x + titleSize.height / 2 * slope.height, center.y - titleSize.height / 2 * slope.width);
                }
                // The position is the anchor moved left by half the width and down by half the
                // height.
                return new List<object>
                {
                    new _Point(result.x-titleSize.width/2,result.y+titleSize.height/2),
                    result,
                    axisdegree
                };
            }
            else if (axisLabelAnglev > 0)
            {
                // A positive label angle is added to the axis angle, and a negative one is added
                // with an extra 180. The offset is half the title height times the cosine of the
                // label angle, taken along the direction rotated 90 degrees back from that sum.
                axisdegree = axisdegree + axisLabelAnglev;
                degree = titleSize.height * Math.cos(axisLabelAnglev * Math.PI / 180) / 2 * Math.cos(axisdegree * Math.PI / 180 - Math.PI / 2);
            }
            else
            {
                axisdegree = axisdegree + 180 + axisLabelAnglev;
                degree = titleSize.height * Math.cos(axisLabelAnglev * Math.PI / 180) / 2 * Math.cos(axisdegree * Math.PI / 180 - Math.PI / 2);
            }
            IPoint point = new _Point(center.x + degree, center.y + (titleSize.height * Math.cos(axisLabelAnglev * Math.PI / 180) / 2) * Math.sin(axisdegree * Math.PI / 180 - Math.PI / 2));
            // After folding the angle back into one turn, values above 90 up to 270 get 180
            // subtracted. Example: 200 returns 20 and 120 returns -60. The position is always the
            // anchor moved down by half the height.
            axisdegree = axisdegree < 0 ? axisdegree % 360 + 360 : axisdegree % 360;
            if (axisdegree > 270)
            {
                return new List<object>
                {
                    new _Point(point.x,point.y+titleSize.height/2),
                    point,
                    axisdegree
                };
            }
            else if (axisdegree > 180)
            {
                return new List<object>
                {
                    new _Point(point.x,point.y+titleSize.height/2),
                    point,
                    axisdegree-180
                };
            }
            else if (axisdegree > 90)
            {
                return new List<object>
                {
                    new _Point(point.x,point.y+titleSize.height/2),
                    point,
                    axisdegree-180
                };
            }
            else
            {
                return new List<object>
                {
                    new _Point(point.x,point.y+titleSize.height/2),
                    point,
                    axisdegree
                };
            }
        }

    }
}
