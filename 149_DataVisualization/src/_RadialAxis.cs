/*
 * Lays out and draws the two axes of a polar chart: the X type is a straight ray from the inner
 * ring out to the outer radius at the start angle, and the Y type is an arc around the centre from
 * the start angle through the sweep. The chart sets centre, radius, inner radius, start angle and
 * sweep. Measure then pushes the limits into the scale and adds up the space that labels, ticks
 * and title need. _layout sets the scale range in pixels (X) or radians (Y) and builds one view
 * model per tick, holding its label box, major tick and the minor ticks up to the next tick;
 * overlapping labels are hidden unless overlap mode is Show. _render draws grid, ticks, labels,
 * line and title from those models and records the title box, so rectangle includes the title only
 * after a render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using DataVisualization.core;
using DataVisualization.models;
using DateTime = DataVisualization.core.DateTime;

namespace DataVisualization
{
    internal class _RadialAxis : _BaseAxisView
    {
        private _CartesianCoordinateSystemView _coordinateSystem;
        public double _axisPosition = 0;
        public double _axisSize = 0;
        private double _cx = 0;
        private double _cy = 0;
        private double _radius = 0;
        /// <summary>
        /// Fraction of radius, not a pixel length: every use multiplies it by _radius, so 0.25 with
        /// radius 80 puts the inner ring at 20 pixels.
        /// </summary>
        private double _innerRadius = 0;
        /// <summary>
        /// Stored as given; the startAngle property adds π when read, so the drawn start direction
        /// is this value plus π.
        /// </summary>
        private double _startAngle = 0;
        /// <summary>
        /// Sweep in radians; the default 2π makes the angular axis a full circle.
        /// </summary>
        private double _sweep = 2 * Math.PI;
        /// <summary>
        /// Added to each tick value before the X scale maps it to a distance from the centre.
        /// </summary>
        private double _radiusoffset;
        /// <summary>
        /// Set only while rendering the line and title, and read by rectangle to include the title
        /// in the bounds.
        /// </summary>
        private RectangleF _titleRect;
        public _RadialAxis(_CartesianCoordinateSystemView cartesianCoordinateSystemView, AxisType type, options._AxisOption option) : base(cartesianCoordinateSystemView, type, option)
        {
            // Starts at zero, so the radial axis reaches the centre until an inner radius is set.
            _innerRadius = 0;
        }
        /// <summary>
        /// Bounding box of all label boxes, the axis geometry and the last rendered title box, each
        /// converted to an axis-aligned RectangleF and merged by taking minimum and maximum edges.
        /// </summary>
        public override RectangleF rectangle
        {
            get
            {
                List<RectangleF> list = new List<RectangleF>();
                foreach (var layoutview in _layoutList)
                {
                    if (layoutview is _RadialAxisViewModel viewmodel)
                    {
                        RotateRect rotateRect = viewmodel.labelRect;
                        list.Add(new RectangleF((float)rotateRect.leftTop.X, (float)rotateRect.leftTop.Y, (float)rotateRect.width, (float)rotateRect.height));
                    }
                }
                // NaN seeds let the first label box set each edge directly; later boxes only widen
                // it.
                double left = double.NaN, right = double.NaN, top = double.NaN, bottom = double.NaN;
                foreach (var item in list)
                {
                    left = double.IsNaN(left) ? item.Left : Math.Min(left, item.Left);
                    right = double.IsNaN(right) ? item.Right : Math.Max(right, item.Right);
                    top = double.IsNaN(top) ? item.Top : Math.Min(top, item.Top);
                    bottom = double.IsNaN(bottom) ? item.Bottom : Math.Max(bottom, item.Bottom);
                }
                List<double> x = new List<double>();
                List<double> y = new List<double>();
                // The radial axis is a single segment, so its inner and outer end points bound it;
                // with cx=100, radius=50, innerRadius=0.2 and startAngle π, the x values are 50
                // and 90.
                if (_type() == AxisType.X)
                {
                    x.Add(cx + Math.Cos(startAngle) * _radius);
                    x.Add(cx + Math.Cos(startAngle) * _radius * _innerRadius);
                    y.Add(cy + Math.Sin(startAngle) * _radius);
                    y.Add(cy + Math.Sin(startAngle) * _radius * _innerRadius);
                }
                else
                {
                    // Angles where a circle reaches its leftmost, rightmost, top or bottom point;
                    // any that pass the range test below can stretch the bounds beyond the arc's
                    // end points.
                    double[] keyPoints = new double[] { 0, Math.PI / 2, Math.PI, 3 * Math.PI / 2 };
                    List<double> tempArray = new List<double>();
                    foreach (var keypoint in keyPoints)
                    {
                        if (_sweep > 0)
                        {
                            if ((keypoint % (2 * Math.PI)) > (_startAngle - Math.PI) && (keypoint % (2 * Math.PI)) < ((_startAngle % (2 * Math.PI)) + sweep))
                            {
                                tempArray.Add(keypoint);
                            }
                        }
                        else
                        {
                            if ((keypoint % (2 * Math.PI)) > ((_startAngle % (2 * Math.PI)) + sweep) && (keypoint % (2 * Math.PI)) < (_startAngle % (2 * Math.PI)))
                            {
                                tempArray.Add(keypoint);
                            }
                        }
                    }
                    // The arc's own two end angles are always added, so a sweep that contains no
                    // cardinal angle is still bounded.
                    tempArray.Add(_startAngle);
                    tempArray.Add(_startAngle + sweep);
                    foreach (var angle in tempArray)
                    {
                        // Subtracting cos and sin of the raw angle gives the same point as adding
                        // them at the angle plus π, which matches the π offset of the startAngle
                        // property.
                        x.Add(cx - Math.Cos(angle) * _radius);
                        x.Add(cx - Math.Cos(angle) * _innerRadius * _radius);
                        y.Add(cy - Math.Sin(angle) * _radius);
                        y.Add(cy - Math.Sin(angle) * _innerRadius * _radius);
                    }
                    // With no hole the shape reaches the centre, so the centre point belongs in
                    // the bounds.
                    if (_innerRadius <= 0)
                    {
                        x.Add(cx);
                        y.Add(cy);
                    }
                }
                // Before the first render _titleRect is still its default empty rectangle.
                x.Add(_titleRect.Left);
                x.Add(_titleRect.Right);
                y.Add(_titleRect.Top);
                y.Add(_titleRect.Bottom);
                left = Math.Min(left, x.Min());
                right = Math.Max(right, x.Max());
                top = Math.Min(top, y.Min());
                bottom = Math.Max(bottom, y.Max());
                return new RectangleF((float)left, (float)top, (float)(right - left), (float)(bottom - top));
            }
        }
        public double cx
        {
            set { _cx = value; }
            get { return _cx; }
        }
        public double cy
        {
            set { _cy = value; }
            get { return _cy; }
        }
        public double innerRadius
        {
            set { _innerRadius = value; }
            get { return _innerRadius; }
        }
        /// <summary>
        /// Negative values are clamped to 0 so the scale range and circle geometry never get a
        /// negative radius.
        /// </summary>
        public double radius
        {
            set
            {
                if (value < 0)
                    _radius = 0;
                else _radius = value;
            }
            get { return _radius; }
        }
        /// <summary>
        /// Not a round trip: the getter returns the stored value plus π, so writing back a value
        /// read here turns the axis by half a circle.
        /// </summary>
        public double startAngle
        {
            set { _startAngle = value; }
            get { return _startAngle + Math.PI; }
        }
        public double sweep
        {
            set { _sweep = value; }
            get { return _sweep; }
        }
        /// <summary>
        /// Combined getter and setter: with no arguments it returns the stored offset; otherwise it
        /// stores and returns the first argument and ignores the rest.
        /// </summary>
        public double _radiusOffset(params double[] value)
        {
            if (value.Length == 0)
            {
                return _radiusoffset;
            }
            _radiusoffset = value.FirstOrDefault();
            return value.FirstOrDefault();
        }
        /// <summary>
        /// Maps the near/far setting to a side per axis type: X gives Left or Right, Y gives Top or
        /// Bottom. Returns null for AxisPosition.None or any other type, and the layout and render
        /// methods then skip the axis.
        /// </summary>
        public override Position? getPosition()
        {
            if (this.position == AxisPosition.None)
            {
                return null;
            }
            if (_type() == AxisType.X)
            {
                return this.position == AxisPosition.Near ? Position.Left : Position.Right;
            }
            if (_type() == AxisType.Y)
            {
                return this.position == AxisPosition.Near ? Position.Top : Position.Bottom;
            }
            return null;
        }
        /// <summary>
        /// Greedy overlap pass in tick order: each visible label hides the labels that follow it
        /// for as long as their boxes overlap its box, stopping at the first one that does not.
        /// </summary>
        protected override void _overlapAxis()
        {
            int len = _layoutList.Count;
            for (int i = 0; i < len; i++)
            {
                if (!(_layoutList[i] is _RadialAxisViewModel pre) || pre.hidden)
                {
                    continue;
                }
                for (int j = i + 1; j < len; j++)
                {
                    if (!(_layoutList[j] is _RadialAxisViewModel next) || !_Util.isMixedRotatedRect(pre.labelRect, next.labelRect))
                    {
                        break;
                    }
                    next.hidden = true;
                }
            }
            // The angular axis closes on itself, so the last label can collide with the first;
            // when they overlap, the last one is hidden.
            if (len >= 2 && _Util.isMixedRotatedRect((_layoutList[0] as _RadialAxisViewModel).labelRect, (_layoutList[len - 1] as _RadialAxisViewModel).labelRect))
            {
                (_layoutList[len - 1] as _RadialAxisViewModel).hidden = true;
            }
        }
        public override MultiType _measure(IRender engine, double maxw)
        {
            return new MultiType(Measure(engine, maxw));
        }
        /// <summary>
        /// Returns the thickness the axis needs across its line (0 when position is None) and
        /// stores it in _measureSize.
        /// </summary>
        public double Measure(IRender engine, double maxw)
        {
            // Two transforms are begun and both are restored at the end.
            engine.beginTransform();
            Utils._applyStyle(engine, style);
            Utils._applyStyle(engine, textStyle);
            double height = 0;
            // Reset so _getCorrectAngle cannot reuse an angle left over from an earlier measure.
            _actualAngle = double.NaN;
            double labelAngle = this.labelAngle;
            // On a time axis the limits may be DateTime values, converted with getTime, or plain
            // numbers; a NaN limit is not pushed, so the scale keeps its own.
            if (_isTimeAxis)
            {
                if (min.IsType<DateTime>())
                {
                    _scale().min = min.GetValue<DateTime>().getTime();
                }
                else if (min.IsType<double>() && !double.IsNaN(min.GetValue<double>()))
                {
                    _scale().min = min.GetValue<double>();
                }
                if (max.IsType<DateTime>())
                {
                    _scale().max = max.GetValue<DateTime>().getTime();
                }
                else if (max.IsType<double>() && !double.IsNaN(max.GetValue<double>()))
                {
                    _scale().max = max.GetValue<double>();
                }
            }
            else
            {
                if (min.IsType<double>() && !double.IsNaN(min.GetValue<double>()))
                {
                    _scale().min = min.GetValue<double>();
                }
                if (max.IsType<double>() && !double.IsNaN(max.GetValue<double>()))
                {
                    _scale().max = max.GetValue<double>();
                }
            }
            // Format and limits must reach the scale before refresh, since the label sizes
            // measured next come from the scale's ticks.
            _scale().format = _getformat();
            _scale().refresh();
            _annoSize = getMaxLabelSize(engine);
            if (!double.IsNaN(labelAngle))
            {
                // Rotated bounding box: width' = w·|cos| + h·|sin| and height' = w·|sin| +
                // h·|cos|; a 40×10 label at 30° becomes about 39.6×28.7, and at 90° becomes 10×40.
                double radian = labelAngle * Math.PI / 180.0;
                var temp = _annoSize.Width;
                _annoSize.Width = (float)(temp * Math.Abs(Math.Cos(radian)) + _annoSize.Height * Math.Abs(Math.Sin(radian)));
                _annoSize.Height = (float)(temp * Math.Abs(Math.Sin(radian)) + _annoSize.Height * Math.Abs(Math.Cos(radian)));
            }
            // When no major unit is set, or all labels are to be shown, the X scale's unit is
            // raised to at least the widest label so ticks are spaced no closer than a label's
            // width.
            if (double.IsNaN(majorUnit) || overlappingLabels == AxisOverlappingLabels.Show)
            {
                if (_type() == AxisType.X)
                {
                    if (double.IsNaN(_scale().unit) || _scale().unit < _annoSize.Width)
                    {
                        _scale().unit = _annoSize.Width;
                    }
                }
            }
            // The label height counts only when labels are shown; tick height, title height and
            // both paddings are always added, and an empty padding falls back to the default
            // constant.
            if (labels)
            {
                height += _annoSize.Height;
            }
            engine.beginTransform();
            Utils._applyStyle(engine, titleStyle);
            // The taller of major and minor ticks decides, since both are drawn below the axis at
            // once.
            height += Math.Max(_getTickHeightBelowAxis(engine, majorTicks, majorTickSize), _getTickHeightBelowAxis(engine, minorTicks, minorTickSize));
            height += _getTitleHeight(engine);
            height += titleStyle.padding._isEmpty() ? Utils.___AXIS_TITLE_PADDING : titleStyle.padding.top + titleStyle.padding.bottom;
            height += labelStyle.padding._isEmpty() ? Utils.___AXIS_LABEL_PADDING : labelStyle.padding.top + labelStyle.padding.bottom;
            engine.restoreTransform();
            engine.restoreTransform();
            return _measureSize = (position == AxisPosition.None ? 0 : height);
        }
        /// <summary>
        /// Rebuilds the per-tick view models from scratch; Measure is expected to have run first,
        /// since the tick count uses the label size it stored.
        /// </summary>
        public override void _layout(IRender engine, RectangleF axisRect, RectangleF plotRect)
        {
            bool isVert = _type() == AxisType.Y;
            _layoutList.Clear();
            _plotrect = plotRect;
            if (isVert)
            {
                // For the angular axis the stored rectangle has width and height swapped, so the
                // "Height" that _getAnnoNumber reads is the incoming width.
                _axrect = new RectangleF(axisRect.Left, axisRect.Top, axisRect.Height, axisRect.Width);
            }
            else
            {
                _axrect = axisRect;
            }
            _scale().reversed = reversed;
            // Overrides any unit Measure set with majorUnit, which may be NaN.
            _scale().unit = majorUnit;
            if (!(_scale() is _OrdinalOldAxisScale))
            {
                // Ordinal scales are left to choose their own tick count.
                _scale().tickNumber = _getAnnoNumber(_type() == AxisType.Y);
            }
            if (_type() == AxisType.X)
            {
                // Radial values map to pixel distances from the centre, from the inner ring to the
                // outer radius.
                _scale().range(new List<double>() { innerRadius * radius, radius });
                _layoutXAxis(engine);
            }
            else if (_type() == AxisType.Y)
            {
                // Angular values map to radians, starting at the start angle (stored value plus π)
                // and running through the sweep.
                double rangeStart = startAngle;
                double rangeEnd = startAngle + sweep;
                _scale().range(new List<double>() { rangeStart, rangeEnd});
                _layoutYAxis(engine);
            }
            if (overlappingLabels != AxisOverlappingLabels.Show)
            {
                _overlapAxis();
            }
        }
        /// <summary>
        /// Widest and tallest tick label, taken separately, so width and height may come from
        /// different labels; no ticks gives 0×0.
        /// </summary>
        protected SizeF getMaxLabelSize(IRender engine)
        {
            engine.beginTransform();
            Utils._applyStyle(engine, labelStyle);
            string labelClassName = Utils.___Constant_Core_Label_ClassName;
            var isordinal = _site.isOrdinal;
            SizeF size = new SizeF(0, 0);
            for (var i = 0; i < _scale().ticks.Count; i++)
            {
                var tick = _scale().ticks[i];
                string label = _site.labelFromValue(_isTimeAxis && !isordinal ? new DateTime((double)tick) : tick, _scale().format);
                var textsize = engine.measureString(label, labelClassName, _styleClassName());
                if (size.Width < textsize.Width)
                {
                    size.Width = textsize.Width;
                }
                if (size.Height < textsize.Height)
                {
                    size.Height = textsize.Height;
                }
            }
            engine.restoreTransform();
            return size;
        }
        /// <summary>
        /// Builds one view model per tick along the ray at startAngle: label centre, major tick,
        /// and the minor ticks between this tick and the next.
        /// </summary>
        protected void _layoutXAxis(IRender engine)
        {
            string labelClassName = Utils.___Constant_Core_Label_ClassName;
            if (getPosition() == null)
            {
                return;
            }
            _layoutList.Clear();
            Utils._applyStyle(engine, labelStyle);
            var correctAngle = _getCorrectAngle();
            var isordinal = _site.isOrdinal;
            var tickList = _scale().ticks;
            var tickHeight = _getTickHeightBelowAxis(engine, majorTicks, majorTickSize);
            var majorTickSizeValue = majorTickSize;
            var minorTickSizeValue = minorTickSize;
            var minorTickHeight = _getTickHeightBelowAxis(engine, minorTicks, minorTickSize);
            var labelPaddding = labelStyle.padding;
            double minorUnitValue = double.NaN;
            for (var i = 0; tickList != null && i < tickList.Count; i++)
            {
                var tick = (double)tickList[i];
                // NaN for the last tick, which makes the minor tick loop below draw nothing after
                // it.
                var tick2 = i + 1 >= tickList.Count ? double.NaN : (double)tickList[i + 1];
                string label = _site.labelFromValue(_isTimeAxis && !isordinal ? new DateTime(tick) : (object)tick, _scale().format);
                var textSize = engine.measureString(label, labelClassName, _styleClassName());
                // Zero size keeps tick and label placement right when labels are turned off.
                if (!labels)
                {
                    textSize.Width = 0;
                    textSize.Height = 0;
                }
                // The scale gives the distance from the centre, and cos/sin of startAngle turn it
                // into a point on the ray.
                var value = (double)_scale().value(tick + _radiusoffset);
                var axisX = Math.Cos(startAngle) * value + cx;
                var axisY = Math.Sin(startAngle) * value + cy;
                var axisTickPadding = labelPaddding._isEmpty() ? Utils.___AXIS_LABEL_PADDING : labelPaddding.top;
                // (sin, −cos) is perpendicular to the ray direction (cos, sin), so the label
                // centre moves sideways by the tallest tick, the padding and half the text height,
                // enough to clear the ticks.
                var x = axisX + Math.Sin(startAngle) * (Math.Max(tickHeight, minorTickHeight) + axisTickPadding + textSize.Height / 2);
                var y = axisY - Math.Cos(startAngle) * (Math.Max(tickHeight, minorTickHeight) + axisTickPadding + textSize.Height / 2);
                var labelviewModel = new _RadialAxisViewModel(majorTicks, minorTicks, labelStyle, style, majorTickStyle, minorTickStyle);
                labelviewModel.hidden = false;
                labelviewModel.label = label;
                // startAngle − π is the stored start angle, so labels follow the ray; a correction
                // angle in degrees is added in radians, while π/2 is added instead only when it is
                // NaN.
                labelviewModel.labelRect = new RotateRect((float)x, (float)y, textSize.Width, textSize.Height, (float)(startAngle - Math.PI + (double.IsNaN(correctAngle) ? 0 : correctAngle * Math.PI / 180) + (double.IsNaN(correctAngle)?Math.PI/2:0)));
                labelviewModel.majorTickLine = new RotateLine((float)axisX, (float)axisY, (float)(majorTickSizeValue - tickHeight), (float)tickHeight, (float)startAngle);
                var minorunit = minorUnit;
                // Without an explicit minor unit there is one minor tick halfway to the next major
                // tick.
                if (double.IsNaN(minorunit))
                {
                    if (!double.IsNaN(tick2))
                    {
                        minorunit = (tick2 - tick) / 2;
                    }
                }
                // The minor cursor is set only once, at the first tick, and then runs on across
                // all ticks. With ticks 0, 10, 20: the cursor starts at 5, adds a minor at 5, then
                // at tick 10 it skips 10 because it falls on the major tick and adds 15.
                if (double.IsNaN(minorUnitValue))
                {
                    minorUnitValue = tick + minorunit;
                }
                // A NaN next tick or NaN cursor makes this comparison false, so no minor ticks
                // follow the last major tick.
                while (minorUnitValue < tick2)
                {
                    var value2 = (double)_scale().value(minorUnitValue + _radiusoffset);
                    var x2 = Math.Cos(startAngle) * value2 + cx;
                    var y2 = Math.Sin(startAngle) * value2 + cy;
                    minorUnitValue += minorunit;
                    // A minor position that lands exactly on the major tick is skipped to avoid
                    // drawing it twice.
                    if (x2 != axisX || y2 != axisY)
                        labelviewModel.minorTickLines.Add(new RotateLine((float)x2, (float)y2, (float)(minorTickSizeValue - minorTickHeight), (float)minorTickHeight, (float)startAngle));
                }
                _layoutList.Add(labelviewModel);
            }
        }
        /// <summary>
        /// Builds one view model per tick around the arc: the tick value maps to an angle, the
        /// label sits outside the circle along that angle, and minor ticks fill the gap to the next
        /// tick.
        /// </summary>
        protected void _layoutYAxis(IRender engine)
        {
            string labelClassName = Utils.___Constant_Core_Label_ClassName;
            if (getPosition() == null)
            {
                return;
            }
            var rightAngle = _getCorrectAngle();
            var isordinal = _site.isOrdinal;
            var tickList = _scale().ticks;
            var tickHeight = _getTickHeightBelowAxis(engine, majorTicks, majorTickSize);
            var majorTickSizeValue = majorTickSize;
            var minorTickSizeValue = minorTickSize;
            var minorTickHeight = _getTickHeightBelowAxis(engine, minorTicks, minorTickSize);
            double minorUnitValue = double.NaN;
            var labelPadding = labelStyle.padding;
            for (var i = 0; tickList != null && i < tickList.Count; i++)
            {
                object tick = (double)tickList[i];
                var tick2 = i + 1 >= tickList.Count ? double.NaN : (double)tickList[i + 1];
                // On a non-ordinal time axis the tick becomes a DateTime both for its label and
                // for the minor unit arithmetic below.
                if (_isTimeAxis && !isordinal)
                {
                    tick = new DateTime((double)tick);
                }
                string label = _site.labelFromValue(tick, _scale().format);
                var textSize = engine.measureString(label, labelClassName, _styleClassName());
                if (!labels)
                {
                    textSize.Width = 0;
                    textSize.Height = 0;
                }
                // The scale range is in radians, so this value is the tick's angle and the point
                // on the circle is centre plus radius times cos/sin of it.
                var value = (double)_scale().value(tick);
                var axisX = cx + Math.Cos(value) * radius;
                var axisY = cy + Math.Sin(value) * radius;
                var axisTickPadding = labelPadding._isEmpty() ? Utils.___AXIS_LABEL_PADDING : labelPadding.bottom;
                // The label centre moves outward along the same angle; with a nonzero label angle
                // half the width is used, otherwise half the height, so the text clears the ring
                // and its ticks.
                var x = cx + Math.Cos(value) * (radius + Math.Max(tickHeight, minorTickHeight) + axisTickPadding + (rightAngle != 0 ? (textSize.Width / 2) : (textSize.Height / 2)));
                var y = cy + Math.Sin(value) * (radius + Math.Max(tickHeight, minorTickHeight) + axisTickPadding + (rightAngle != 0 ? (textSize.Width / 2) : (textSize.Height / 2)));
                var labelviewModel = new _RadialAxisViewModel(majorTicks, minorTicks, labelStyle, style, majorTickStyle, minorTickStyle);
                labelviewModel.hidden = false;
                labelviewModel.label = label;
                // value + π/2 turns the label tangent to the circle; the correction angle is added
                // after converting degrees to radians.
                labelviewModel.labelRect = new RotateRect((float)x, (float)y, textSize.Width, textSize.Height, (float)(value + Math.PI / 2 + rightAngle * Math.PI / 180));
                // The tick angle is value − π/2; the grid code relies on this to recover the
                // radial direction.
                labelviewModel.majorTickLine = new RotateLine((float)axisX, (float)axisY, (float)tickHeight, (float)(majorTickSizeValue - tickHeight), (float)(value - Math.PI / 2));
                var minorunit = minorUnit;
                // For dates the default minor unit is half the gap to the next tick, computed by
                // DateTime subtraction; for numbers it is half the numeric gap.
                if (double.IsNaN(minorunit))
                {
                    if (tick is double)
                    {
                        if (!double.IsNaN(tick2))
                        {
                            minorunit = (tick2 - (double)tick) / 2;
                        }
                    }
                    else if (tick is DateTime tickDate && !double.IsNaN(tick2))
                    {
                        minorunit = (new DateTime(tick2) - tickDate) / 2d;
                    }
                }
                // As on the radial axis, the cursor is set only at the first tick and then carried
                // across ticks; a DateTime tick seeds it through valueOf.
                if (double.IsNaN(minorUnitValue))
                {
                    if (tick is DateTime dt)
                    {
                        minorUnitValue = dt.valueOf() + minorunit;
                    }
                    else
                    {
                        minorUnitValue = (double)tick + minorunit;
                    }
                }
                // Stops at the next major tick; after the last tick tick2 is NaN and nothing is
                // added.
                while (minorUnitValue < tick2)
                {
                    var valueMinor = (double)_scale().value(minorUnitValue);
                    var minorX = cx + Math.Cos(valueMinor) * radius;
                    var minorY = cy + Math.Sin(valueMinor) * radius;
                    minorUnitValue += minorunit;
                    if (minorX != axisX || minorY != axisY)
                        labelviewModel.minorTickLines.Add(new RotateLine((float)minorX, (float)minorY, (float)minorTickHeight, (float)(minorTickSizeValue - minorTickHeight), (float)(valueMinor - Math.PI / 2)));
                }
                _layoutList.Add(labelviewModel);
            }
        }
        /// <summary>
        /// An empty format string becomes null, so the scale and site fall back to their own
        /// formatting.
        /// </summary>
        protected override string _getformat(double? value = null)
        {
            if (string.IsNullOrEmpty(format))
            {
                return null;
            }
            return format;
        }
        /// <summary>
        /// Once the axis is a time axis it stays one; otherwise it follows the site's data type
        /// each time limits are updated.
        /// </summary>
        public override void _updateActualLimits(ISiteModel site)
        {
            _site = site;
            if (!_isTimeAxis)
            {
                _isTimeAxis = _site.dataType == DataType.DateTime ? true : false;
            }
        }
        /// <summary>
        /// A set labelAngle is clamped to [−90, 90], so 120 gives 90; when it is unset, the
        /// measured _actualAngle is used if present, else 0.
        /// </summary>
        protected double _getCorrectAngle()
        {
            double angle = 0;
            if (!double.IsNaN(labelAngle))
            {
                angle = labelAngle;
                if (angle > 90)
                    angle = 90;
                else if (angle < -90)
                    angle = -90;
            }
            if (double.IsNaN(labelAngle) && !double.IsNaN(_actualAngle))
            {
                angle = _actualAngle;
            }
            return angle;
        }
        /// <summary>
        /// Draws per tick the grid, major and minor ticks and the label, then the axis line and
        /// title, all inside one style group so the shared style and class name apply to
        /// everything.
        /// </summary>
        public override void _render(_RenderContext context)
        {
            if (position == AxisPosition.None)
                return;
            var engine = context._render();
            engine.beginTransform();
            Utils._applyStyle(engine, style);
            Utils._applyStyle(engine, textStyle);
            string tickMajorClassName = Utils.___Constant_Core_Tick_Major_ClassName;
            string tickMinorClassName = Utils.___Constant_Core_Tick_Minor_ClassName;
            string majorLineClassName = Utils.___Constant_Core_Grid_Line_Major_ClassName;
            if (getPosition() == null)
            {
                return;
            }
            engine.startGroup(_styleClassName(), "", false);
            for (var i = 0; i < _layoutList.Count; i++)
            {
                if (!(_layoutList[i] is _RadialAxisViewModel item))
                {
                    continue;
                }
                // 网格线
                if (majorGrid == true)
                {
                    engine.beginTransform();
                    Utils._applyStyle(engine, _defaultMajorGridStyle());
                    Utils._applyStyle(engine, majorGridStyle);
                    // Angular grid line: since the tick angle is value − π/2, −sin and cos of it
                    // equal cos(value) and sin(value), so the line runs from the tick inward along
                    // the radius to the inner ring.
                    if (_type() == AxisType.Y)
                    {
                        var endX = cx - Math.Sin(item.majorTickLine.angle) * innerRadius * radius;
                        var endY = cy + Math.Cos(item.majorTickLine.angle) * innerRadius * radius;
                        engine.drawLine(item.majorTickLine.cx, item.majorTickLine.cy, endX, endY, majorLineClassName);
                    }
                    else if (_type() == AxisType.X)
                    {
                        // This converts this.startAngle and this.sweep to degrees, using 0 and 360
                        // when they are NaN; the values are then treated as degrees.
                        var startAngle = double.IsNaN(this.startAngle) ? 0 : this.startAngle * 180 / Math.PI;
                        var sweep = double.IsNaN(this.sweep) ? 360 : this.sweep * 180 / Math.PI;
                        // Radial grid: a circle arc through the tick, its radius being the tick
                        // point's distance from the centre, drawn across the same start angle and
                        // sweep as the axis.
                        var radius = Math.Sqrt(Math.Pow(item.majorTickLine.startPoint.X - cx, 2) + Math.Pow(item.majorTickLine.startPoint.Y - cy, 2));
                        engine.drawPieSegment(cx, cy, radius, startAngle * Math.PI / 180, sweep * Math.PI / 180, Utils.___Constant_Core_Grid_Line_Major_ClassName, new options._DataPointStyleOption { fill = "none" });
                    }
                    engine.restoreTransform();
                }
                if (minorGrid)
                {
                    engine.beginTransform();
                    Utils._applyStyle(engine, _defaultMinorGridStyle());
                    Utils._applyStyle(engine, minorGridStyle);
                    // Minor grid lines follow the same geometry as the major ones, one per minor
                    // tick stored on this view model.
                    if (_type() == AxisType.Y)
                    {
                        for (var j = 0; j < item.minorTickLines.Count; j++)
                        {
                            var line = item.minorTickLines[j];
                            var endX = cx - Math.Sin(line.angle) * innerRadius * radius;
                            var endY = cy + Math.Cos(line.angle) * innerRadius * radius;
                            engine.drawLine(line.startPoint.X, line.startPoint.Y, endX, endY, majorLineClassName);
                        }
                    }
                    else if (_type() == AxisType.X)
                    {
                        for (var j = 0; j < item.minorTickLines.Count; j++)
                        {
                            var line = item.minorTickLines[j];
                            var startAngle = double.IsNaN(this.startAngle) ? 0 : this.startAngle * 180 / Math.PI;
                            var sweep = double.IsNaN(this.sweep) ? 360 : this.sweep * 180 / Math.PI;
                            var radius = Math.Sqrt(Math.Pow(line.startPoint.X - cx, 2) + Math.Pow(line.startPoint.Y - cy, 2));
                            engine.drawPieSegment(cx, cy, radius, startAngle * Math.PI / 180, sweep * Math.PI / 180, Utils.___Constant_Core_Grid_Line_Minor_ClassName, new options._DataPointStyleOption { fill = "none" });
                        }
                    }
                    engine.restoreTransform();
                }
                // Default tick style first, then the user's style, so user settings win; the same
                // order is used for grid and line styles.
                if (majorTicks != TickMark.None)
                {
                    engine.beginTransform();
                    Utils._applyStyle(engine, _defaultMajorTickStyle());
                    Utils._applyStyle(engine, majorTickStyle);
                    engine.drawLine(item.majorTickLine.startPoint.X, item.majorTickLine.startPoint.Y, item.majorTickLine.endPoint.X, item.majorTickLine.endPoint.Y, tickMajorClassName);
                    engine.restoreTransform();
                }
                if (minorTicks != TickMark.None)
                {
                    engine.beginTransform();
                    Utils._applyStyle(engine, _defaultMinorTickStyle());
                    Utils._applyStyle(engine, minorTickStyle);
                    for (var j = 0; j < item.minorTickLines.Count; j++)
                    {
                        var line = item.minorTickLines[j];
                        engine.drawLine(line.startPoint.X, line.startPoint.Y, line.endPoint.X, line.endPoint.Y, tickMinorClassName);
                    }
                    engine.restoreTransform();

                }
                // Labels hidden by the overlap pass are skipped, while their ticks and grid lines
                // are still drawn.
                if (!item.hidden && labels && item.label != null)
                {
                    item._render(context);
                }
            }
            // Drawn after all ticks, so the axis line and title lie on top of them.
            _renderLineAndTitle(engine);
            engine.endGroup();
            engine.restoreTransform();
        }
        /// <summary>
        /// Draws the axis line (a straight segment for X, an arc for Y) and the title, and stores
        /// the title's box in _titleRect for rectangle.
        /// </summary>
        public void _renderLineAndTitle(IRender engine)
        {
            var title = _title();
            engine.beginTransform();
            var titlePadding = titleStyle.padding;
            Utils._applyStyle(engine, titleStyle);
            var titleClassName = Utils.___Constant_Core_Title_ClassName;
            var lineClassName = Utils.___Constant_Core_Line_ClassName;
            if (_type() == AxisType.X)
            {
                // Outer and inner ends of the radial line at startAngle; the inner end sits at
                // innerRadius·radius from the centre.
                var outerX = cx + Math.Cos(startAngle) * radius;
                var outerY = cy + Math.Sin(startAngle) * radius;
                var innerX = cx + Math.Cos(startAngle) * innerRadius * radius;
                var innerY = cy + Math.Sin(startAngle) * innerRadius * radius;
                engine.beginTransform();
                Utils._applyStyle(engine, _defaultLineStyle());
                Utils._applyStyle(engine, lineStyle);
                engine.drawLine(innerX, innerY, outerX, outerY, lineClassName, lineStyle);
                engine.restoreTransform();
                // Midpoint of the radial line, where the title is anchored before it is moved
                // sideways.
                var x = Math.Cos(startAngle) * (radius + innerRadius * radius) / 2 + cx;
                var y = Math.Sin(startAngle) * (radius + innerRadius * radius) / 2 + cy;
                var tickHeight = _getTickHeightBelowAxis(engine, majorTicks, majorTickSize);
                var titleSize = engine.measureString(title, titleClassName, "");
                var titlePaddingValue = titlePadding._isEmpty() ? 0 : (titlePadding.top);
                // Moves the title perpendicular to the ray by twice the tick height, padding and
                // title height, so it lies clear of the labels on that side.
                var titleX = x + Math.Sin(startAngle) * (2 * (tickHeight + titlePaddingValue + titleSize.Height));
                var titleY = y - Math.Cos(startAngle) * (2 * (tickHeight + titlePaddingValue + titleSize.Height));
                // Rotation in degrees: startAngle in degrees − 180 equals the stored start angle,
                // so the title runs along the ray.
                var temp = new RotateRect((float)titleX, (float)titleY, titleSize.Width, titleSize.Height, (float)(startAngle * 180 / Math.PI - 180));
                _titleRect = new RectangleF((float)temp.leftTop.X, (float)temp.leftTop.Y, (float)temp.width, (float)temp.height);
                engine.drawStringRotated(_title(), new PointF((float)titleX, (float)titleY), new PointF((float)titleX, (float)titleY), startAngle * 180 / Math.PI - 180, titleClassName);
            }
            else
            {
                engine.beginTransform();
                Utils._applyStyle(engine, _defaultLineStyle());
                Utils._applyStyle(engine, lineStyle);
                // Angles go to drawPieSegment in radians here, as in the radial grid code.
                engine.drawPieSegment(cx, cy, radius, startAngle, sweep, lineClassName, new options._DataPointStyleOption { fill = "none" });
                engine.restoreTransform();
                var titleSize = engine.measureString(title, titleClassName, "");
                var titlePaddingValue = titlePadding._isEmpty() ? Utils.___AXIS_TITLE_PADDING : (titlePadding.bottom);
                // Title is centred across the axis rectangle; its box ends the padding above the
                // bottom edge, and the string is drawn at that bottom-minus-padding point.
                _titleRect = new RectangleF(_axrect.Left + _axrect.Width / 2 - titleSize.Width / 2, (float)(_axrect.Bottom - titlePaddingValue - titleSize.Height), titleSize.Width, titleSize.Height);
                engine.drawString(_title(), new PointF(_axrect.Left + _axrect.Width / 2 - titleSize.Width / 2, (float)(_axrect.Bottom - titlePaddingValue)), titleClassName);
            }
            engine.restoreTransform();
        }
        public override double convert(double val, double maxValue = double.NaN, double minValue = double.NaN)
        {
            return Convert(val, maxValue, minValue);
        }
        /// <summary>
        /// maxValue and minValue are ignored; the scale alone maps the value to a pixel distance
        /// (X) or an angle (Y).
        /// </summary>
        public double Convert(double val, double maxValue, double minValue)
        {
            return (double)_scale().value(val);
        }
        public override double _getMinNum()
        {
            return _scale().min;
        }
        public override double _getMaxNum()
        {
            return _scale().max;
        }
        protected void _invalidate()
        {
        }
        /// <summary>
        /// Number of labels that fit along the axis, each taking its size plus 6 pixels: a
        /// 300-pixel zone with 44-pixel labels gives floor(300 / 50) = 6. A zero label size or zone
        /// gives 10, and a result below 1 is raised to 1.
        /// </summary>
        protected double _getAnnoNumber(bool isVert)
        {
            float annoUnit = isVert ? _annoSize.Height : _annoSize.Width;
            float annoZone = isVert ? _axrect.Height : _axrect.Width;
            if (annoUnit > 0 && annoZone > 0)
            {
                var len = Math.Floor(annoZone / (annoUnit + 6));
                if (len <= 0)
                {
                    len = 1;//defensive process
                }
                return len;
            }
            return 10;
        }
    }
}
