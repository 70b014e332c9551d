/*
 * Lays out and draws one axis of a radial parallel plot as a ray from a center point. The scale
 * maps values to distances from 0 to radius, and the direction is the plot's start angle plus this
 * axis's degree, less 180, normalized by _axisDegree. _toLocation, tick drawing and label
 * placement all project along that direction. Label positions are computed in _layout and stored
 * on the label views, then _drawAxis draws the line, ticks and those labels. center, radius and
 * degree are public fields read by _initScale, _layout and the drawing methods.
 */
using System;
using System.Drawing;
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization
{
    class _RadialParallelAxisView : _ParallelAxisView
    {
        /// <summary>
        /// Point where the axis starts; every projected location is offset from it.
        /// </summary>
        public PointF center;
        /// <summary>
        /// Length of the axis: the end of the scale range set by _initScale and the length of the
        /// drawn axis line.
        /// </summary>
        public double radius;
        /// <summary>
        /// Angle of this axis in degrees, added to the plot's start angle in _axisDegree.
        /// </summary>
        public double degree;
        public _RadialParallelAxisView(_ParallelPlotView plotView, _AxisOption option, _ParallelDimension dimension) : base(plotView, option, dimension)
        { }

        /// <summary>
        /// 将指定的数据转换为对应的坐标.
        /// </summary>
        /// <param name="value">
        /// 要转换的数据。
        /// </param>
        /// <returns>
        /// 返回转换后的坐标值。
        /// </returns>
        public override PointF _toLocation(object value)
        {
            var scale = _scale();
            object data = null;
            MultiType multiType;
            // A MultiType is unwrapped to its object value before scaling, so wrapped and plain
            // values map the same way.
            if ((multiType = value as MultiType) != null)
            {
                data = scale.value(multiType.GetValue<object>());
            }
            else
            {
                data = scale.value(value);
            }
            // The scaled value is a distance along the ray. Example: center (100,100), axis angle
            // 90 and a scaled value of 50 give slope (0,1) and the point (100,150).
            var radian = _axisDegree() * Math.PI / 180;
            var slope = new SizeF((float)Math.Cos(radian), (float)Math.Sin(radian));
            return new PointF(center.X + Convert.ToSingle(data) * slope.Width, center.Y + Convert.ToSingle(data) * slope.Height);
        }
        /// <summary>
        /// 布局视图。
        /// </summary>
        /// <param name="engine">
        /// 度量字符串的渲染引擎。
        /// </param>
        /// <param name="rectangle">
        /// 指定的矩形。
        /// </param>
        public override void _layout(IRender engine, RectangleF rectangle)
        {
            base._layout(engine, rectangle);
            var option = _option();
            var scale = _scale();
            var radian = this._axisDegree() * Math.PI / 180;
            var slope = new SizeF((float)Math.Cos(radian), (float)Math.Sin(radian));
            // A NaN tick size means the default of 4.
            double size = double.IsNaN(option.majorTickSize) ? 4 : option.majorTickSize;
            var cyTickSize = size * slope.Height;
            var cxTickSize = size * slope.Width;
            engine.beginTransform();
            Utils._applyStyle(engine, _defaultMajorTickStyle());
            Utils._applyStyle(engine, option.majorTickStyle);
            // Label positions, centers and rotation are worked out here and stored on each label
            // view; _drawAxis later only renders them, so layout must come before drawing.
            foreach (var axisLabelView in _axisLabelViews())
            {
                // Each label's tick value is scaled to its distance from center, and its title is
                // measured with the engine state set just above.
                var ds = (double)scale.value(axisLabelView._tick());
                var sizeTitle = engine.measureString(axisLabelView._title(), "", "", null);
                // The size·sin value fills the cxTickSize parameter and size·cos fills cyTickSize,
                // so the offset (cxTickSize, −cyTickSize) used for ticks and labels is
                // perpendicular to the axis direction (cos, sin).
                var labelLocation = _calculateMajorLabelLocation(option, slope, cyTickSize, cxTickSize, ds, sizeTitle);
                axisLabelView._location(labelLocation.location);
                axisLabelView._center(labelLocation.center);
                axisLabelView._degree(labelLocation.degree);
            }
            engine.restoreTransform();
        }

        /// <summary>
        /// Normalizes startAngle + degree − 180 into 0..360. Example: start angle 90 and degree 30
        /// give −60, and −60 % 360 + 360 = 300; 500 becomes 140. A negative multiple of 360 such as
        /// −360 ends at 360.
        /// </summary>
        protected double _axisDegree()
        {
            var angle = _plotView()._option().config.startAngle + degree - 180;
            if (angle < 0)
            {
                angle = angle % 360 + 360;

            }
            else
            {
                angle = angle % 360;
            }
            return angle;
        }
        /// <summary>
        /// 初始化度量带。
        /// </summary>
        public override void _initScale()
        {
            // The base sets the domain from the dimension and option; the range 0..radius then
            // makes scaled values distances from center, so radius must already hold the axis
            // length.
            base._initScale();
            _scale().range(new System.Collections.Generic.List<double>() { 0, radius });
        }
        /// <summary>
        /// 绘制轴。
        /// </summary>
        /// <param name="context">
        /// 渲染引擎。
        /// </param>
        protected override void _drawAxis(_RenderContext context)
        {
            var engine = context._render();
            var option = _option();
            var labelAngle = double.IsNaN(option.labelAngle) ? 0 : Math.Round(option.labelAngle);
            var radian = this._axisDegree() * Math.PI / 180;
            var slope = new SizeF((float)Math.Cos(radian), (float)Math.Sin(radian));

            // Drawing order is axis line, one major tick per scale tick, then the label views
            // positioned by _layout.
            _drawAxisLine(engine, slope);
            double size = double.IsNaN(option.majorTickSize) ? 4 : option.majorTickSize;
            var cyTickSize = size * slope.Height;
            var cxTickSize = size * slope.Width;

            var scale = _scale();
            var ticks = scale.ticks;
            for (int i = 0; i < ticks.Count; i++)
            {
                var value = ticks[i];
                var ds = (double)scale.value(value);
                // As in _layout, the sin-scaled size is passed first, so each tick stands
                // perpendicular to the axis at its scaled distance.
                _drawMajorTick(engine, ds, cyTickSize, cxTickSize, slope);
            }
            foreach (var axisLabelView in _axisLabelViews())
            {
                axisLabelView._render(context);
            }
       }

        protected void _drawAxisLine(IRender engine, SizeF axisSlope)
        {
            var option = _option();
            // Nothing is drawn when the axis line is turned off; otherwise the line runs from
            // center to center + radius × slope with the default and then the option line styles.
            if (option.axisLine)
            {
                engine.beginTransform();
                Utils._applyStyle(engine, _defaultLineStyle());
                Utils._applyStyle(engine, option.lineStyle);
                engine.drawLine(center.X, center.Y, center.X + radius * axisSlope.Width, center.Y + radius * axisSlope.Height, "", null);
                engine.restoreTransform();
            }
        }

        protected void _drawMajorTick(IRender engine, double ds, double cxTickSize, double cyTickSize, SizeF axisSlope)
        {
            var option = _option();
            // Returns before touching the engine for TickMark.None; other marks are drawn from the
            // segment _calculateMajorTickLocation returns.
            if (option.majorTicks == TickMark.None) return;
            engine.beginTransform();
            Utils._applyStyle(engine, _defaultMajorTickStyle());
            Utils._applyStyle(engine, option.majorTickStyle);
            var r = _calculateMajorTickLocation(option, axisSlope, cxTickSize, cyTickSize, ds);
            engine.drawLine(r.start.X, r.start.Y, r.end.X, r.end.Y, "", null);
            engine.restoreTransform();
        }

        /// <summary>
        /// Draws one formatted value as rotated text using the angle, slope and location carried in
        /// context; it mirrors the zero and non-zero labelAngle cases of
        /// _calculateMajorLabelLocation, but reads context.angle as radians for the perpendicular
        /// offset.
        /// </summary>
        protected void _drawMajorLabel(IRender engine, double value, tAxisoptionAngleDegreeLabelslopeStringformattingLocation context)
        {
            // Nothing is drawn when labels are turned off in the option.
            if (context.option.labels)
            {
                engine.beginTransform();
                Utils._applyStyle(engine, context.option.labelStyle);
                var title = context.stringFormatting.format(_format(), value);
                var sizeTitle = engine.measureString(title, "", "", null);
                var labelAngle = double.IsNaN(context.option.labelAngle) ? 0 : Math.Round(context.option.labelAngle);
                double angle = context.degree;
                if (labelAngle == 0)
                {
                    PointF center;
                    if (angle >= 270)
                    {
                        angle -= (270);
                        center = new PointF(context.location.X + sizeTitle.Width / 2 * context.labelSlope.Height,
                        context.location.Y - sizeTitle.Width / 2 * context.labelSlope.Width);
                    }
                    else if (angle >= 180)
                    {
                        angle -= (180);
                        center = new PointF(context.location.X + sizeTitle.Height / 2 * context.labelSlope.Height,
                        context.location.Y - sizeTitle.Height / 2 * context.labelSlope.Width);
                    }
                    else if (angle >= 90)
                    {
                        angle -= (90);
                        center = new PointF(context.location.X + sizeTitle.Width / 2 * context.labelSlope.Height,
                        context.location.Y - sizeTitle.Width / 2 * context.labelSlope.Width);
                    }
                    else
                    {
                        center = new PointF(context.location.X + sizeTitle.Height / 2 * context.labelSlope.Height,
                        context.location.Y - sizeTitle.Height / 2 * context.labelSlope.Width);
                    }
                    var text = title;
                    var x = center.X;
                    var y = center.Y;
                    engine.drawStringRotated(text,
                        new PointF(x - sizeTitle.Width / 2, y + sizeTitle.Height / 2),
                        new PointF(x, y), angle, "", null);
                }
                else
                {

                    if (labelAngle > 0)
                    {
                        angle += labelAngle;
                    }
                    else
                    {
                        angle = (angle + 180 + labelAngle);
                    }
                    var radian = context.angle - Math.PI / 2;
                    var addX = sizeTitle.Height * Math.Cos(labelAngle * Math.PI / 180) / 2 * Math.Cos(radian);
                    var addY = sizeTitle.Height * Math.Cos(labelAngle * Math.PI / 180) / 2 * Math.Sin(radian);
                    var center = new PointF((float)(context.location.X + addX), (float)(context.location.Y + addY));
                    angle -= 180;
                    if (Math.Cos(angle * Math.PI / 180) > 0)
                    {
                        engine.drawStringRotated(title, new PointF(center.X, center.Y + sizeTitle.Height / 2), center, angle, "", null);
                    }
                    else
                    {
                        engine.drawStringRotated(title, new PointF(center.X, center.Y + sizeTitle.Height / 2), center, angle, "", null);
                    }
                }
                engine.restoreTransform();
            }
        }
        /// <summary>
        /// Returns the tick segment at distance ds along the axis. Example with axis angle 0 and
        /// size 4 (so cxTickSize 0, cyTickSize 4): Outside runs from origin + (0,−4) to origin,
        /// Cross from (0,−2) to (0,+2) around it, Inside from origin to (0,+4), and any other mark
        /// gives a zero-length segment at origin.
        /// </summary>
        private tPoint_StartEnd _calculateMajorTickLocation(_AxisOption option, SizeF axisSlope, double cxTickSize, double cyTickSize, double ds)
        {

            var origin = new PointF((float)(center.X + ds * axisSlope.Width), (float)(center.Y + ds * axisSlope.Height));

            if (option.majorTicks == TickMark.Cross)
            {
                var rflocation = new tPoint_StartEnd()
                {
                    start = new PointF((float)(origin.X + cxTickSize / 2), (float)(origin.Y - cyTickSize / 2)),
                    end = new PointF((float)(origin.X - cxTickSize / 2), (float)(origin.Y + cyTickSize / 2))
                };
                return rflocation;
            }
            else if (option.majorTicks == TickMark.Outside)
            {
                var rflocation = new tPoint_StartEnd()
                {
                    start = new PointF((float)(origin.X + cxTickSize), (float)(origin.Y - cyTickSize)),
                    end = new PointF((float)(origin.X), (float)(origin.Y))
                };
                return rflocation;
            }
            else if (option.majorTicks == TickMark.Inside)
            {
                var rflocation = new tPoint_StartEnd()
                {
                    start = new PointF((float)(origin.X), (float)(origin.Y)),
                    end = new PointF((float)(origin.X - cxTickSize), (float)(origin.Y + cyTickSize))
                };
                return rflocation;
            }
            else
            {
                var rflocation = new tPoint_StartEnd()
                {
                    start = new PointF((float)(origin.X), (float)(origin.Y)),
                    end = new PointF((float)(origin.X), (float)(origin.Y))
                };
                return rflocation;
            }
        }
        private tLocationCenterDegree _calculateMajorLabelLocation(_AxisOption option, SizeF axisSlope,
            double cxTickSize, double cyTickSize, double ds, SizeF sizeTitle)
        {
            // Labels anchor at the tick segment's start, which for an Outside tick is its end away
            // from the axis.
            var origin = this._calculateMajorTickLocation(option, axisSlope, cxTickSize, cyTickSize, ds).start;

            // The label angle is rounded to whole degrees and NaN counts as 0.
            var labelAngle = double.IsNaN(option.labelAngle) ? 0f : Math.Round(option.labelAngle);
            var angle = this._axisDegree();
            // With no label angle, the axis angle is reduced into 0..90 by subtracting 270, 180 or
            // 90, and the center is pushed perpendicular to the axis by half the title width (from
            // 90 and from 270) or half its height (the other two). Example: axis angle 300 and a
            // 40×10 title give degree 30 and a 20-unit offset.
            if (labelAngle == 0)
            {
                PointF center;

                if (angle >= 270)
                {
                    angle -= (270);
                    center = new PointF(origin.X + (sizeTitle.Width / 2) * axisSlope.Height,
                    origin.Y - (sizeTitle.Width / 2) * axisSlope.Width);
                }
                else if (angle >= 180)
                {
                    angle -= (180);
                    center = new PointF(origin.X + (sizeTitle.Height / 2) * axisSlope.Height,
                    origin.Y - (sizeTitle.Height / 2) * axisSlope.Width);
                }
                else if (angle >= 90)
                {
                    angle -= (90);
                    center = new PointF(origin.X + (sizeTitle.Width / 2) * axisSlope.Height,
                    origin.Y - (sizeTitle.Width / 2) * axisSlope.Width);
                }
                else
                {
                    center = new PointF(origin.X + (sizeTitle.Height / 2) * axisSlope.Height,
                    origin.Y - (sizeTitle.Height / 2) * axisSlope.Width);
                }

                // location is the text start: half the width left of and half the height below the
                // center.
                var rflocation = new tLocationCenterDegree()
                {
                    location = new PointF(center.X - sizeTitle.Width / 2, center.Y + sizeTitle.Height / 2),
                    center = center,
                    degree = angle
                };
                return rflocation;
            }
            else
            {
                // A positive label angle adds to the axis angle; a negative one is added to axis
                // angle + 180. Example: axis angle 0 with labelAngle 30 gives 30, with −30 gives
                // 150.
                if (labelAngle > 0)
                {
                    angle += labelAngle;
                }
                else
                {
                    angle = (angle + 180 + labelAngle);
                }
                // The center moves half the title height, shortened by cos(labelAngle), along the
                // direction 90° behind the combined angle.
                double addX = sizeTitle.Height * Math.Cos(labelAngle * Math.PI / 180) / 2 * Math.Cos((angle) * Math.PI / 180 - Math.PI / 2);
                double addY = sizeTitle.Height * Math.Cos(labelAngle * Math.PI / 180) / 2 * Math.Sin((angle) * Math.PI / 180 - Math.PI / 2);
                var center = new PointF((float)(origin.X + addX), (float)(origin.Y + addY));

                // Normalized like _axisDegree, then angles above 90 up to 270 are reduced by 180:
                // 150 gives −30 and 200 gives 20, while 300 and 30 stay; in every branch location
                // is the center shifted down by half the title height.
                if (angle < 0)
                {
                    angle = angle % 360 + 360;
                }
                else
                {
                    angle = angle % 360;
                }
                if (angle > 270)
                {
                    var rflocation = new tLocationCenterDegree()
                    {
                        location = new PointF(center.X, center.Y + sizeTitle.Height / 2),
                        center = center,
                        degree = angle
                    };
                    return rflocation;
                }
                else if (angle > 180)
                {
                    var rflocation = new tLocationCenterDegree()
                    {
                        location = new PointF(center.X, center.Y + sizeTitle.Height / 2),
                        center = center,
                        degree = angle - 180
                    };
                    return rflocation;
                }
                else if (angle > 90)
                {
                    var rflocation = new tLocationCenterDegree()
                    {
                        location = new PointF(center.X, center.Y + sizeTitle.Height / 2),
                        center = center,
                        degree = angle - 180
                    };
                    return rflocation;
                }
                else
                {
                    var rflocation = new tLocationCenterDegree()
                    {
                        location = new PointF(center.X, center.Y + sizeTitle.Height / 2),
                        center = center,
                        degree = angle
                    };
                    return rflocation;
                }
            }
        }
    }
}
