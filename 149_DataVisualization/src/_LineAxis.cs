/*
 * Lays out and draws a straight chart axis, either horizontal (X) or vertical (Y). Measure runs
 * first: from the available length it works out the axis thickness, the tick count and the label
 * angle. _layout then maps the scale onto the axis rectangle and builds one _AxisLabelViewModel
 * per tick in _layoutList; each holds the label's rotated rectangle and its major and minor tick
 * lines. _render then draws from that list: grid lines, ticks, labels, category group lines and
 * labels, the axis line and the title. _annoSize, _actualAngle, _axrect and _plotrect are written
 * by earlier steps and read by later ones, so the calls must come in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using DataVisualization.core;
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization
{
	/// <summary>
	/// Axis view for a Cartesian coordinate system. Every pixel position comes from the scale
	/// returned by _scale(), whose range this class sets in Measure and again in _layout.
	/// </summary>
	internal class _LineAxis : _BaseAxisView
    {
        private _CartesianCoordinateSystemView ___coordinateSystem;

        public _LineAxis(_CartesianCoordinateSystemView cartesianCoordinateSystemView, AxisType type, _AxisOption option)
				: base(cartesianCoordinateSystemView, type, option) { }

        /// <summary>
        /// Maps Near/Far to a screen side. For X, Near is Bottom and Far is Top; for Y, Near is
        /// Left and Far is Right. AxisPosition.None or any other axis type gives null, which makes
        /// both layout methods return without building anything.
        /// </summary>
        public override Position? getPosition()
        {
						if (this.position == AxisPosition.None)
						{
							return null;
						}
						if (this._type() == AxisType.X)
						{
							return this.position == AxisPosition.Near ? Position.Bottom : Position.Top;
						}
						if (this._type() == AxisType.Y)
						{
							return this.position == AxisPosition.Near ? Position.Left : Position.Right;
						}
						return null;
        }

        /// <summary>
        /// Hides overlapping labels greedily. Each visible label acts as an anchor and hides the
        /// labels after it whose rotated rectangles meet it (with ___LABEL_PADDING), stopping at
        /// the first one that does not. Hidden labels are skipped as anchors, so the next anchor is
        /// the first label clear of the previous one. Example: if labels 1 and 2 touch label 0 but
        /// 3 does not, 1 and 2 are hidden and 3 becomes the next anchor.
        /// </summary>
        protected override  void _overlapAxis()
        {
						_AxisLabelViewModel current = null;
						for (int i = 0; i < this._layoutList.Count; i++)
						{
							current = this._layoutList[i] as _AxisLabelViewModel;
							if (current == null)
							{
								continue;
							}

							if (current.hidden)
							{
								continue;
							}
							for (int j = i + 1; j < this._layoutList.Count; j++)
							{
								// overlapped, hide
								var tempCurrent = this._layoutList[j] as _AxisLabelViewModel;
								// A layout entry that is not a label view model ends the scan for
								// the current anchor.
								if (tempCurrent == null)
								{
									break;
								}
								if (_Util.isMixedRotatedRect(current.labelRect, tempCurrent.labelRect, ___LABEL_PADDING))
								{
									tempCurrent.hidden = true;
								}
								else
								{
									break;
								}
							}
						}
        }

        /// <summary>
        /// Decides whether flat labels would collide at the current tick spacing; Measure uses it
        /// to choose between 0 and -45 degrees. Each adjacent tick pair whose first value lies
        /// within the site's min..max is mapped to pixels, and both labels are measured. The pair
        /// collides when the pixel distance is below the mean of the two widths plus
        /// ___LABEL_PADDING. Example: widths 40 and 30 give a limit of 35 + 6 = 41, so ticks 38 px
        /// apart collide. The comparison runs only for pairs after the first (i &gt; 0).
        /// </summary>
        public bool _isOverlapped(IRender engine, double w, string lblClass)
        {
						var ticks = this._scale().ticks;
						if (ticks != null && ticks.Count > 0)
						{
							double len = ticks.Count;
							for (int i = 0; i < len - 1; i++)
							{
								object from = (double)ticks[i];
								var to = ticks[i + 1];
								if ((double)from >= _site.min && (double)from <= _site.max)
								{
									double fromVal = (double)this._scale().value(from);
									double toVal = (double)this._scale().value(to);
									// Pixel positions are taken from the raw numeric ticks first.
									// For a non-ordinal time axis the values are then wrapped in
									// DateTime before being turned into label text.
									if (this._isTimeAxis && !_site.isOrdinal)
									{
										from = new DataVisualization.core.DateTime((double)from);
										to = new DataVisualization.core.DateTime((double)to);
									}
									string fromLabel = _site.labelFromValue(from, this._scale().format);
									string toLabel = _site.labelFromValue(to, this._scale().format);
									var fromSize = engine.measureString(fromLabel, lblClass, this._styleClassName());
									var toSize = engine.measureString(toLabel, lblClass, this._styleClassName());
									if (i > 0 && Math.Abs(fromVal - toVal) < (fromSize.Width + toSize.Width) / 2 + ___LABEL_PADDING)
									{
										return true;
									}
								}
							}
						}
						return false;
        }

        /// <summary>
        /// Wraps the thickness computed by Measure in a MultiType; maxw is the length available
        /// along the axis.
        /// </summary>
        public override MultiType _measure(IRender engine, double maxw)
        {
            // width for vertical axis
            // height for horizontal axis
            return new MultiType(Measure(engine, maxw));
        }

				/// <summary>
				/// Computes the thickness of the axis: label extent, tick extent outside the axis,
				/// title and paddings. As side effects it pushes min, max, unit and format into the
				/// scale, sets the scale's range and tick count, stores _annoSize and picks
				/// _actualAngle. A negative maxw is treated as 0.
				/// </summary>
				public double Measure(IRender engine, double maxw)
				{
					if (maxw < 0)
					{
						maxw = 0;
					}
                    this._option();

						// set selector for current axis
						engine.beginTransform();
						Utils._applyStyle(engine, this.style);
						Utils._applyStyle(engine, style: this.textStyle);
						var lblClass = Utils.___Constant_Core_Label_ClassName;
						// reset actual angle

						this._actualAngle = double.NaN;
						// compute the size
						float szTitle = 0f;

						// Local copy of the configured angle. It may become -45 below without
						// changing the labelAngle option, and its final value drives the size
						// rotation and the ordinal height.
						var labelangle = this.labelAngle;
						// Explicit limits override the scale only when set. A DateTime limit is
						// converted with getTime(); a number is used unless it is NaN; otherwise
						// the scale keeps its own min or max.
						if (this._isTimeAxis)
						{
							if (this.min.IsType<DataVisualization.core.DateTime>())
							{
								this._scale().min = this.min.GetValue<DataVisualization.core.DateTime>().getTime();
							}
							else if (this.min.IsNumber() && !double.IsNaN(this.min.GetValue<double>()))
							{
								this._scale().min = this.min.GetValue<double>();
							}
							if (this.max.IsType<DataVisualization.core.DateTime>())
							{
								this._scale().max = this.max.GetValue<DataVisualization.core.DateTime>().getTime();
							}
							else if (this.max.IsNumber() && !double.IsNaN(this.max.GetValue<double>()))
							{
								this._scale().max = this.max.GetValue<double>();
							}
						}
						else
						{

							if (this.min.IsNumber() && !double.IsNaN(this.min.GetValue<double>()))
							{
								this._scale().min = this.min.GetValue<double>();
							}
							if (this.max.IsNumber() && !double.IsNaN(this.max.GetValue<double>()))
							{
								this._scale().max = this.max.GetValue<double>();
							}
						}

						if (!double.IsNaN(this.majorUnit))
						{
							this._scale().unit = this.majorUnit;
						}

						this._scale().format = this._getformat();
						// First measurement of the widest and tallest label over the current
						// ticks; the range inset below depends on it.
						this._annoSize = this.getMaxLabelSize(engine);
						if (this._type() == AxisType.X)
						{
							// Example: maxw 400 with a widest label of 30 gives the range 15..385.
							this._scale().range(new List<double>() { this._annoSize.Width / 2, (double)maxw - this._annoSize.Width / 2 }); // exclude half of left & right most label;
						}
						else if (this._type() == AxisType.Y)
						{
							// A vertical axis insets by label height instead, because its labels
							// sit one above another along the axis.
							this._scale().range(new List<double>() { this._annoSize.Height / 2, (double)maxw - this._annoSize.Height / 2 }); // exclude half of left & right most label;
						}
						// Recalculate annoSize because the scale range changed.
						this._annoSize = this.getMaxLabelSize(engine);
						// If major unit is not specified, then we should compute the tick number
						if (double.IsNaN(this.majorUnit))
						{
							// When no major unit is set, the tick count is the available length
							// divided by one label's extent plus 6, never below 1 and not rounded
							// here. Example: maxw 400 and label width 30 give 400 / 36 ≈ 11.1. For
							// a rotated X label the extent is its projection on the axis, w·|cos|
							// + h·|sin|; a 30 by 12 label at -45 degrees gives about 29.7.
							double newNum = this._scale().tickNumber;
							if (this._type() == AxisType.X)
							{
								var len = this._annoSize.Width;
								if (!double.IsNaN(labelangle))
								{
									var angle = labelangle * Math.PI / 180;
									len = (float)(this._annoSize.Width * Math.Abs(Math.Cos(angle)) + this._annoSize.Height * Math.Abs(Math.Sin(angle)));
								}
								newNum = maxw / ((len) + 6);
								this._scale().tickNumber = newNum < 1 ? 1 : newNum;
							}
							else if (this._type() == AxisType.Y)
							{
								newNum = maxw / (this._annoSize.Height + 6);
								this._scale().tickNumber = newNum < 1 ? 1 : newNum;
							}

						}

						// With no configured angle on X, labels stay flat unless _isOverlapped
						// reports a collision, in which case they tilt to -45. _actualAngle keeps
						// the choice for _getCorrectAngle during layout. A Y axis leaves
						// _actualAngle at NaN.
						if (double.IsNaN(labelangle) && this._type() == AxisType.X)
						{
							if (this._isOverlapped(engine, maxw, lblClass))
							{
								labelangle = this._actualAngle = -45;
							}
							else
							{
								this._actualAngle = 0;
							}
						}

						// Replaces _annoSize with the bounding box of the rotated label. Example:
						// 30 by 12 at -45 degrees becomes about 29.7 by 29.7.
						if (!double.IsNaN(labelangle))
						{
							var angle = labelangle * Math.PI / 180;
							var tempWidth = this._annoSize.Width;
							var tempHeight = this._annoSize.Height;

							// update annoSize
							this._annoSize.Width = (float)(tempWidth * Math.Abs(Math.Cos(angle)) + tempHeight * Math.Abs(Math.Sin(angle)));
							this._annoSize.Height = (float)(tempWidth * Math.Abs(Math.Sin(angle)) + tempHeight * Math.Abs(Math.Cos(angle)));
						}
						var ticks = this._scale().ticks;
						// Labels add their extent across the axis: height for X, width for Y.
						if (this.labels)
						{
							if (this._type() == AxisType.X)
							{
								szTitle += this._annoSize.Height;
							}
							else
							{
								szTitle += (this._annoSize.Width);
							}

						}
						// This transform is nested inside the first one; both are restored at the
						// end of Measure, inner first.
						engine.beginTransform();
						Utils._applyStyle(engine, this.titleStyle);

						// Only the larger of the major and minor tick extents below the axis is
						// counted.
						szTitle += (float)Math.Max(this._getTickHeightBelowAxis(engine, this.majorTicks, this.majorTickSize), this._getTickHeightBelowAxis(engine, this.minorTicks, this.minorTickSize));

						// title height
						szTitle += (float)this._getTitleHeight(engine);

						// Paddings are taken across the axis: left plus right for a vertical axis,
						// top plus bottom for a horizontal one. When a padding is empty, the Utils
						// default is used instead.
						if (this._type() == AxisType.Y)
						{
							var titlePadding = this.titleStyle.padding;
							var labelPadding = this.labelStyle.padding;
							szTitle += titlePadding._isEmpty() ? (float)Utils.___AXIS_TITLE_PADDING : (float)(titlePadding.left + titlePadding.right); // little padding

							szTitle += labelPadding._isEmpty() ? (float)Utils.___AXIS_LABEL_PADDING : (float)(labelPadding.left + labelPadding.right); // little padding
						}
						else if (this._type() == AxisType.X)
						{
							var titlePadding = this.titleStyle.padding;
							var labelPadding = this.labelStyle.padding;
							szTitle += titlePadding._isEmpty() ? (float)Utils.___AXIS_TITLE_PADDING : (float)(titlePadding.top + titlePadding.bottom); // little padding

							szTitle += labelPadding._isEmpty() ? (float)Utils.___AXIS_LABEL_PADDING : (float)(labelPadding.top + labelPadding.bottom); // little padding

						}

						// Category axes add the extra height from _getHeightOrdinal for the final
						// label angle, measured with the label style applied.
						if (this._site.isOrdinal)
						{
							Utils._applyStyle(engine, this.labelStyle);
							szTitle += (float)this._getHeightOrdinal(engine, labelangle);
						}
						engine.restoreTransform();

						engine.restoreTransform();

						// With AxisPosition.None the scale is still configured above, but the axis
						// reports and stores a thickness of 0.
						this._measureSize = szTitle = this.position == AxisPosition.None ? 0 : szTitle;
						return szTitle;
				}

        /* get size of label with max width */
        protected SizeF getMaxLabelSize(IRender engine)
				{
						// Width and height are maximised separately over all ticks, so the result
						// can pair one label's width with another label's height. It is (0, 0)
						// when there are no ticks. labelStyle is applied for the measuring and
						// restored afterwards.
						engine.beginTransform();
						Utils._applyStyle(engine, this.labelStyle);
						var lblClass = Utils.___Constant_Core_Label_ClassName;
						var titleClass = Utils.___Constant_Core_Title_ClassName;
						var isOrdinal = this._site.isOrdinal;
						var labelSize = new SizeF(0, 0);
						for (var i = 0; i < this._scale().ticks.Count; i++)
						{
							var val = this._scale().ticks[i];
							if (this._isTimeAxis && !this._site.isOrdinal)
							{
								val = new DataVisualization.core.DateTime((double)val);
							}
							var text = this._site.labelFromValue(val, this._scale().format);
							var textSize = engine.measureString(text, lblClass, this._styleClassName());
							if (labelSize.Width < textSize.Width)
							{
								labelSize.Width = textSize.Width;
							}

							if (labelSize.Height < textSize.Height)
							{
								labelSize.Height = textSize.Height;
							}
						}
						engine.restoreTransform();
						return labelSize;
				}

        /* used by _layout */
        protected  void _layoutXAxis(IRender engine)
        {
						// Builds one _AxisLabelViewModel per tick for a horizontal axis and
						// appends it to _layoutList. Each holds the label text, its rotated
						// rectangle, its major tick line and the minor tick lines up to the next
						// tick. The scale range must already have been set by _layout.
						var lblClass = Utils.___Constant_Core_Label_ClassName;
						// Returns before the clear below, so _layoutList stays as _layout left it.
						if (this.getPosition() == null)
						{
							return;
						}
						this._layoutList.Clear();
						engine.beginTransform();
						Utils._applyStyle(engine, this.textStyle);
						Utils._applyStyle(engine, this.labelStyle);
						var angle = this._getCorrectAngle();
						var top = this.position == AxisPosition.Near;
						var ordinal = this._site.isOrdinal;
						// An empty site model yields no ticks, and the loop below then does
						// nothing.
						var ticks = this._site is _EmptySiteModel ? null : this._scale().ticks;
						var isBottom = this.position == AxisPosition.Far;
						var majorTickHeight = this._getTickHeightBelowAxis(engine, this.majorTicks, this.majorTickSize);
						var majorTickSize = this.majorTickSize;
						var minorTickSize = this.minorTickSize;
						var minorTickHeight = this._getTickHeightBelowAxis(engine, this.minorTicks, this.minorTickSize);
						// v walks the minor tick values from the scale minimum and carries over
						// between iterations. Each tick's view model therefore gets the minor
						// ticks from where the previous tick stopped up to its own next tick.
						var v = this._scale().min;
						var ypad = this.labelStyle.padding._isEmpty() ? Utils.___AXIS_LABEL_PADDING : this.labelStyle.padding.top; // padding top
						for (int i = 0; ticks != null && i < ticks.Count; i++)
						{
							var tempVal = ticks[i];
							var nextVal = i + 1 >= ticks.Count ? double.NaN : (double)ticks[i + 1];
							if (this._isTimeAxis && !this._site.isOrdinal)
							{
								tempVal = new DataVisualization.core.DateTime((double)tempVal);
							}
							var text = this._site.labelFromValue(tempVal, this._scale().format);
							var textSize = engine.measureString(text, lblClass, this._styleClassName());

							// With labels turned off, the label keeps its text but gets a zero
							// size.
							if (!this.labels)
							{
								textSize.Width = 0;
								textSize.Height = 0;
							}

							var r = (double)this._scale().value(tempVal);
							var r1 = double.NaN;

							// Near placement: the label point sits below the top edge by the
							// longer tick extent plus the padding, and tick lines start on the top
							// edge. Far placement mirrors this from the bottom edge, with bottom
							// padding and the tick rotation set to π.
							var ynum = this._axrect.Top + Math.Max(majorTickHeight, minorTickHeight) + ypad;
							var ynum2 = this._axrect.Top;
							if (isBottom)
							{
								ypad = this.labelStyle.padding._isEmpty() ? Utils.___AXIS_LABEL_PADDING : this.labelStyle.padding.bottom; // padding
																																		 // bottom
								ynum = this._axrect.Bottom - Math.Max(majorTickHeight, minorTickHeight) - ypad;
								ynum2 = this._axrect.Bottom;

							}

							var lineViewmode = new _AxisLabelViewModel(this, this.majorTicks,
							this.minorTicks, this.labelStyle, this.style,
							this.majorTickStyle, this.minorTickStyle);

							lineViewmode.hidden = false;
							lineViewmode.label = text;
							// Set the label placemnt for each label
							var ppt = new PointF((float)r, (float)ynum);
							// The label rectangle is built from its top connecting point for Near
							// and its bottom one otherwise, rotated by the corrected angle
							// converted to radians.
							if (!top)
							{
								lineViewmode.labelRect = RotateRect._fromBottomConnectingPoint(ppt, textSize, angle * Math.PI / 180);
							}
							else
							{
								lineViewmode.labelRect = RotateRect._fromTopConnectingPoint(ppt, textSize, angle * Math.PI / 180);
							}

							// The major tick starts on the axis edge. RotateLine receives the
							// extent below the axis (majorTickHeight) and the remainder of the
							// tick size as separate lengths.
							lineViewmode.majorTickLine = new RotateLine((float)r, (float)ynum2, (float)majorTickHeight, (float)(majorTickSize - majorTickHeight), (float)(isBottom ? Math.PI : 0));

							// On a time axis the minor unit is converted from days to
							// milliseconds. A unit under 1% of the scale span is dropped to NaN;
							// for example, 0.5 on a 0..100 scale would otherwise mean 200 minor
							// steps.
							var mu = this._isTimeAxis ? (_timeSpan.fromDays(this.minorUnit).TotalSeconds * 1000) : this.minorUnit;
							if (Math.Abs(mu) < Math.Abs(this._scale().max - this._scale().min) / 100)
							{
								mu = double.NaN;
							}


							// Without a usable unit, the step is half the gap to the next tick,
							// giving one minor tick midway. Example: ticks 10 and 20 give 5. At
							// the last tick nextVal is NaN, so the step stays NaN.
							if (double.IsNaN(mu))
							{
								if (tempVal is double)
								{
									mu = ((double)nextVal - (double)tempVal) / 2; // default by 2
								}
								else if (tempVal is DataVisualization.core.DateTime && !double.IsNaN(nextVal))
								{
									var d1 = new DataVisualization.core.DateTime((double)nextVal);
									var d2 = (DataVisualization.core.DateTime)tempVal;
									mu = (d1 - d2) / 2;
								}

							}


							// Adds a minor tick at v while v is before the next tick, or before
							// the scale max for the last tick, skipping a value that lands on this
							// major tick's pixel. Example: scale 0..20, ticks 0, 10, 20, step 5:
							// tick 0 gets 5 and tick 10 gets 15. With a NaN step, v becomes NaN
							// after one pass and the loop ends.
							while (v < (i == ticks.Count - 1 ? this._scale().max : nextVal))
							{
								r1 = (double)this._scale().value(v);
								var minorValueX = ynum2;
								v += mu;
								if (r1 != r)
								{
									lineViewmode.minorTickLines.Add(new RotateLine((float)r1, (float)minorValueX, (float)minorTickHeight, (float)(minorTickSize - minorTickHeight), (float)(isBottom ? Math.PI : 0)));
								}
							}
							this._layoutList.Add(lineViewmode);
						}
						engine.restoreTransform();

				}

        /// <summary>
        /// Vertical counterpart of _layoutXAxis. Labels sit beside the tick at the scale's pixel y,
        /// joined at their right point for Near and their left point for Far. Tick lines are
        /// rotated by ±π/2. This method does not clear _layoutList itself; it relies on _layout
        /// having done so.
        /// </summary>
        protected void _layoutYAxis(IRender engine)
        {
					var lblClass = Utils.___Constant_Core_Label_ClassName;
					if (this.getPosition() == null)
					{
						return;
					}
					var angle = this._getCorrectAngle();
						engine.beginTransform();
						Utils._applyStyle(engine, this.textStyle);
						Utils._applyStyle(engine, this.labelStyle);
						var left = this.position == AxisPosition.Near;
					var ticks = this._site is _EmptySiteModel ? null : this._scale().ticks;
						var isLeft = this.position == AxisPosition.Far;
						var majorTickHeight = this._getTickHeightBelowAxis(engine, this.majorTicks, this.majorTickSize);
						var majorTickSize = this.majorTickSize;
						var minorTickSize = this.minorTickSize;
						var minorTickHeight = this._getTickHeightBelowAxis(engine, this.minorTicks, this.minorTickSize);
						var v = this._scale().min;
						var xpad = this.labelStyle.padding._isEmpty() ? Utils.___AXIS_LABEL_PADDING : this.labelStyle.padding.right; // padding right
						for (int i = 0; ticks != null && i < ticks.Count; i++)
						{
							var tempVal = ticks[i];
						var nextVal = i + 1 >= ticks.Count ? double.NaN : (double)ticks[i + 1];
							if (this._isTimeAxis && !this._site.isOrdinal)
							{
								tempVal = new DataVisualization.core.DateTime((double)tempVal);
							}
						var text = this._site.labelFromValue(tempVal, this._scale().format);
						var textSize = engine.measureString(text, lblClass, this._styleClassName());
						if (!this.labels)
						{
							textSize.Width = 0;
							textSize.Height = 0;
						}
						var maxlblw = textSize.Width;
						var r = (double)this._scale().value(tempVal);
						var xpad2 = this.labelStyle.padding._isEmpty() ? Utils.___AXIS_LABEL_PADDING : this.labelStyle.padding.right; // padding right
						// Near: the label point lies left of the right edge by the longer tick
						// extent plus the right padding, and ticks start on the right edge. Far
						// mirrors this from the left edge using the left padding.
						var xnum = this._axrect.Right - Math.Max(majorTickHeight, minorTickHeight) - xpad2;
						var xnum2 = this._axrect.Right;
						if (isLeft)
						{
							xpad = this.labelStyle.padding._isEmpty() ? Utils.___AXIS_LABEL_PADDING : this.labelStyle.padding.left; // padding
																																   // left
							xnum = this._axrect.Left + Math.Max(majorTickHeight, minorTickHeight) + xpad;
							xnum2 = this._axrect.Left;

						}

						var lineViewmode = new _AxisLabelViewModel(this, this.majorTicks,
							this.minorTicks, this.labelStyle, this.style,
							this.majorTickStyle, this.minorTickStyle);
						lineViewmode.hidden = false;
						lineViewmode.label = text;

						// Set the connecting point of the label
						var point = new PointF((float)xnum, (float)r);
						if (isLeft)
						{
							lineViewmode.labelRect = RotateRect._fromLeftConnectingPoint(point, textSize, angle * Math.PI / 180);
						}
						else
						{
							lineViewmode.labelRect = RotateRect._fromRightConnectingPoint(point, textSize, angle * Math.PI / 180);
						}

						lineViewmode.majorTickLine = new RotateLine((float)xnum2, (float)r, (float)majorTickHeight, (float)(majorTickSize - majorTickHeight), (float)(double)Convert.ToSingle((Math.PI / 2) * (isLeft ? -1 : 1)));

						// Same minor-step rules as the horizontal axis: days to milliseconds on a
						// time axis, dropped under 1% of the span, otherwise half the gap to the
						// next tick.
						var mu = this._isTimeAxis ? (_timeSpan.fromDays(this.minorUnit).TotalSeconds * 1000) : this.minorUnit;
						if (Math.Abs(mu) < Math.Abs(this._scale().max - this._scale().min) / 100)
						{
							mu = double.NaN;
						}


						if (double.IsNaN(mu))
						{
							if (tempVal is double)
							{
								mu = ((double)nextVal - (double)tempVal) / 2; // default by 2
							}
							else if (tempVal is DataVisualization.core.DateTime && !double.IsNaN(nextVal))
							{
								var d1 = new DataVisualization.core.DateTime((double)nextVal);
								var d2 = (DataVisualization.core.DateTime)tempVal;
								mu = (d1 - d2) / 2;
							}

						}
						// Same carried-over walk of v as in _layoutXAxis; here the tick's pixel
						// coordinate is y and minor ticks start on xnum2.
						while (v < (i == ticks.Count - 1 ? this._scale().max : nextVal))
						{
							var nextX = (double)this._scale().value(v);
							var minorValueX = xnum2;
							v += mu;
							if (nextX != r)
							{
								lineViewmode.minorTickLines.Add(new RotateLine((float)minorValueX, (float)nextX, (float)minorTickHeight, (float)(minorTickSize - minorTickHeight), (float)(double)Convert.ToSingle((Math.PI / 2) * (isLeft ? -1 : 1))));
							}
						}
						this._layoutList.Add(lineViewmode);
						}
						engine.restoreTransform();
				}

		/// <summary>
		/// A null or empty format is returned as null; the value argument is ignored.
		/// </summary>
		protected override string _getformat(double? value = null)
        {
            if (string.IsNullOrEmpty(this.format)) return null;
            else return this.format;
        }

        /// <summary>
        /// Stores the site that supplies label text and limits. The time-axis flag is switched on
        /// when the site's data type is DateTime; nothing here switches it off again.
        /// </summary>
        public override void _updateActualLimits(ISiteModel site)
        {
            this._site = site;
            if (!this._isTimeAxis) this._isTimeAxis = this._site.dataType == core.DataType.DateTime;
        }

        /// <summary>
        /// Places the axis and plot rectangles, maps the scale onto the axis and rebuilds the
        /// layout list. Negative plot sizes are clamped to 0, and a vertical axis stores axisRect
        /// with width and height swapped. Offsets shrink the range at both ends: X runs left to
        /// right, and Y from bottom to top so larger values get smaller y. Example: _axrect top 10,
        /// height 200 and offsets 5 and 5 give a Y range of 205..15.
        /// </summary>
        public override void _layout(IRender engine, RectangleF axisRect, RectangleF plotRect)
				{
					if (plotRect.Width < 0)
					{
						plotRect.Width = 0;
					}
					if (plotRect.Height < 0)
					{
						plotRect.Height = 0;
					}
					bool vert = this._type() == AxisType.Y;
						this._layoutList.Clear();

						this._plotrect = plotRect;
						if (vert)
						{
							this._axrect = new RectangleF(axisRect.Left, axisRect.Top, axisRect.Height, axisRect.Width);
						}
						else
						{
            				this._axrect = axisRect;
						}
						double axisOffsetLeft = this._axrect.Left + this.offset.left;
						double axisOffsetWidth = this._axrect.Width - (this.offset.left + this.offset.right);
						double axisOffsetTop = this._axrect.Top + this.offset.top;
						double axisOffsetHeight = this._axrect.Height - (this.offset.top + this.offset.bottom);
						// Reversal and unit are reapplied on every layout. Unlike in Measure, the
						// unit is set here even when it is NaN.
						this._scale().reversed = this.reversed;
						this._scale().unit = this.majorUnit;
            if (this._type() == AxisType.X)
            {
                this._scale().range(new List<double>() { axisOffsetLeft, axisOffsetLeft + axisOffsetWidth });
                this._layoutXAxis(engine);

            }
            else if (this._type() == AxisType.Y)
            {
                this._scale().range(new List<double>() { axisOffsetTop + axisOffsetHeight, axisOffsetTop });
                this._layoutYAxis(engine);

            }

            // Overlapping labels are hidden unless the option is Show; the axis line position is
            // recorded after that.
            if (this.overlappingLabels != AxisOverlappingLabels.Show)
            {
                this._overlapAxis();
            }
            this._checkAxisline(engine);
        }
        /// <summary>
        /// Records in _axisLinePosition the edge that _renderLine draws on, but only when the line
        /// style gives a visible stroke: a positive width and a colour other than the three
        /// transparent spellings listed. Otherwise the previous value is kept.
        /// </summary>
        private void _checkAxisline(IRender engine)
        {
            engine.beginTransform();
            Utils._applyStyle(engine, this._defaultLineStyle());
            Utils._applyStyle(engine, this.lineStyle);
            bool top = this.position == AxisPosition.Near;
            bool vert = this._type() == AxisType.Y;
            if (engine.strokeWidth > 0 && engine.stroke != "transparent" && engine.stroke != "#00000000" &&
                    engine.stroke != "rgba(0,0,0,0)")
            {
                if (vert)
                {
                    if (top) this._axisLinePosition = this._axrect.Right;
                    else this._axisLinePosition = this._axrect.Left;
                }
                else
                {
                    if (top) this._axisLinePosition = this._axrect.Top;
                    else this._axisLinePosition = this._axrect.Bottom;
                }
            }
            engine.restoreTransform();
        }

        /// <summary>
        /// Returns the angle used for label rectangles and group labels. It is the configured
        /// labelAngle clamped to -90..90 (120 becomes 90); when that is unset, the angle Measure
        /// chose in _actualAngle; and 0 when neither is set.
        /// </summary>
        protected double _getCorrectAngle()
				{
						double angle = 0; // default: 0
						if (!double.IsNaN(this.labelAngle))
						{
							angle = this.labelAngle;
							if (angle > 90)
							{
								angle = 90;
							}
							else if (angle < -90)
							{
								angle = -90;
							}
						}
						if (double.IsNaN(this.labelAngle) && !double.IsNaN(this._actualAngle))
						{
							angle = this._actualAngle;
						}
						return angle;
				}

        /// <summary>
        /// Draws from the layout built by _layout, inside one group named by the style class. Each
        /// view model gets grid lines and ticks, plus its label unless the label is hidden or
        /// labels are off. Then come category group labels and lines, the axis line and the title.
        /// </summary>
        public override void _render(_RenderContext context)
        {
            if (_Util.isNil(this._axrect)) return;

            if (this.position == AxisPosition.None)
            {
                return;
            }

            var engine = context._render();
            engine.beginTransform();
            Utils._applyStyle(engine, this.style);
            Utils._applyStyle(engine, this.textStyle);
            var GRIDLINE_WIDTH = this._GRIDLINE_WIDTH;
            if (this.getPosition() == null) return;
            // The group opened here is closed by endGroup just before the final restore.
            engine.startGroup(this._styleClassName(), "", false);
            var angle = this._getCorrectAngle();

            var vert = this._type() == AxisType.Y;

            var left = this.position == AxisPosition.Near;
            // Loops over a copy of _layoutList, so the loop is not affected if the list changes
            // while drawing.
            foreach (var layoutData in _layoutList.ToList())
            {
							if (layoutData == null)
							{
								continue;
							}
							var currentViewModel = layoutData as _AxisLabelViewModel;
							if (this.majorGrid == true || this.minorGrid)
							{
								this._renderGridLines(engine, currentViewModel);
							}

							this._renderTicks(engine, currentViewModel);

							if (!currentViewModel.hidden && this.labels)
							{
								currentViewModel._render(context);
							}
            }




            // group rendering
            if (this._site != null && this._site.isOrdinal)
            {
                // Hierarchical category groups are drawn only for an ordinal site that is an
                // _XCategorySiteModel with at least one group.
                var categorySite = this._site as _XCategorySiteModel;
                if (categorySite != null && categorySite.groups != null && categorySite.groups.Count > 0)
                {
                    double tickSize = this.majorTickSize;
                    int TICK_OVERLAP = this._TICK_OVERLAP;
                    var majorTicks = this.majorTicks;
                    // The tick mark type sets how far ticks reach out: halfLength = 0.5·(1 +
                    // overlap)·tickSize. With tickSize 6 that is 6 for Outside, 0 for Inside and 3
                    // for Cross; other types keep _TICK_OVERLAP.
                    if (majorTicks == TickMark.Outside) TICK_OVERLAP = 1;
                    else if (majorTicks == TickMark.Inside) TICK_OVERLAP = -1;
                    else if (majorTicks == TickMark.Cross) TICK_OVERLAP = 0;
                    double halfLength = 0.5 * (1 + TICK_OVERLAP) * tickSize;
                    if (left)
                    {
                        // parentleft is used by a vertical axis and parenttop by a horizontal one.
                        // Each starts at the axis edge (right/top for Near, left/bottom otherwise)
                        // and moves outward by the tick reach, the label gap, 2 and the tick label
                        // size.
                        this._renderGroupLbs(engine, categorySite.groups, 0, this._axrect.Right - halfLength - _TICK_LABEL_DISTANCE - 2 - this._annoSize.Width, this._axrect.Top + halfLength + this._annoSize.Height, angle);
                        if (categorySite.groupLevels >= 1) this._renderGroupLines(engine, categorySite.groups, new List<double>(), 0, this._axrect.Right, this._axrect.Top);
                    }
                    else
                    {
                        this._renderGroupLbs(engine, categorySite.groups, 0, this._axrect.Left + halfLength + _TICK_LABEL_DISTANCE + 2 + this._annoSize.Width, this._axrect.Bottom - halfLength - this._annoSize.Height, angle);
                        if (categorySite.groupLevels >= 1) this._renderGroupLines(engine, categorySite.groups, new List<double>(), 0, this._axrect.Left, this._axrect.Bottom);
                    }
                }
            }
            this._renderLine(engine, vert, left);
            this._renderTitle(engine, vert, left);

            engine.endGroup();
            engine.restoreTransform();
        }
        /// <summary>
        /// Draws major and minor grid lines across _plotrect through the start points of the tick
        /// lines: horizontal lines for Y, vertical ones for X. A coordinate already in
        /// _allAxisLinePosition is skipped, so no grid line is drawn there; the match is exact
        /// equality.
        /// </summary>
        public void _renderGridLines(IRender engine, _AxisLabelViewModel viewmode)
				{
						if (this.majorGrid == true)
						{
							engine.beginTransform();

							Utils._applyStyle(engine, this._defaultMajorGridStyle());
							Utils._applyStyle(engine, this.majorGridStyle);
							if (this._type() == AxisType.Y)
							{
								if (this._allAxisLinePosition.IndexOf(viewmode.majorTickLine.startPoint.Y) == -1)
								{
									engine.drawLine(this._plotrect.Left, viewmode.majorTickLine.startPoint.Y, this._plotrect.Right, viewmode.majorTickLine.startPoint.Y, Utils.___Constant_Core_Grid_Line_Major_ClassName);
								}
							}
							else
							{
								if (this._allAxisLinePosition.IndexOf(viewmode.majorTickLine.startPoint.X) == -1)
								{
									engine.drawLine(viewmode.majorTickLine.startPoint.X, this._plotrect.Top, viewmode.majorTickLine.startPoint.X, this._plotrect.Bottom, Utils.___Constant_Core_Grid_Line_Major_ClassName);
								}

							}
							engine.restoreTransform();
						}
						if (this.minorGrid)
						{
							engine.beginTransform();
							Utils._applyStyle(engine, this._defaultMinorGridStyle());
							Utils._applyStyle(engine, this.minorGridStyle);
							foreach (var rotateLine in viewmode.minorTickLines)
							{
								if (this._type() == AxisType.Y)
								{
									if (this._allAxisLinePosition.IndexOf(rotateLine.startPoint.Y) == -1)
									{
										engine.drawLine(this._plotrect.Left, rotateLine.startPoint.Y, this._plotrect.Right, rotateLine.startPoint.Y, Utils.___Constant_Core_Grid_Line_Minor_ClassName);
									}
								}
								else
								{
									if (this._allAxisLinePosition.IndexOf(rotateLine.startPoint.X) == -1)
									{
										engine.drawLine(rotateLine.startPoint.X, this._plotrect.Top, rotateLine.startPoint.X, this._plotrect.Bottom, Utils.___Constant_Core_Grid_Line_Minor_ClassName);
									}

								}
							}
							engine.restoreTransform();
						}
				}

				/// <summary>
				/// Recursively draws the boundary lines of category groups. Boundaries lie half a
				/// category outside each group, at _start - 0.5 and _end + 0.5, so group 2..4 gives
				/// 1.5 and 4.5. renderedvalues is shared through the recursion, so a boundary
				/// shared by neighbouring or nested groups is drawn once. Each line runs from the
				/// axis edge outward past the tick labels and the label rows from its depth on, so
				/// deeper groups get shorter lines.
				/// </summary>
				public void _renderGroupLines(IRender engine, List<_CategoriedDimensionGroup> group, List<double> renderedvalues, double depth, double parentleft, double parenttop)
				{
						engine.beginTransform();

						Utils._applyStyle(engine, this._defaultMajorGridStyle());
						Utils._applyStyle(engine, this.majorGridStyle);

						bool vert = this._type() == AxisType.Y;
						var lineClass = Utils.___Constant_Core_Tick_Major_ClassName;
						bool left = this.position == AxisPosition.Near;

						if (vert)
						{
							var startStartX = parentleft;
							if (left)
							{
								startStartX -= this._annoSize.Width + _TICK_LABEL_DISTANCE;
								for (int i = (int)depth; i < this._axisLabelLineheightlist.Count; i++)
								{
									startStartX -= this._axisLabelLineheightlist[(int)i];
								}
							}
							else
							{
								startStartX += this._annoSize.Width + _TICK_LABEL_DISTANCE;
								for (int i = (int)depth; i < this._axisLabelLineheightlist.Count; i++)
								{
									startStartX += this._axisLabelLineheightlist[(int)i];
								}
							}

							for (int i = 0; i < group.Count; i += 1)
							{
								var gp = group[i];
								var childGP = gp._children;
								var startval = gp._start - 0.5;

								if (renderedvalues.IndexOf(startval) < 0)
								{
									var startY = this.convert(startval);
									engine.drawLine(startStartX, startY, parentleft, startY, lineClass, majorTickStyle);
									renderedvalues.Add(startval);
								}

								var endVal = gp._end + 0.5;

								if (renderedvalues.IndexOf(endVal) < 0)
								{
									var endY = this.convert(endVal);
									engine.drawLine(startStartX, endY, parentleft, endY, lineClass, majorTickStyle);
									renderedvalues.Add(endVal);
								}

								if (childGP != null && childGP.Count > 0)
								{
									this._renderGroupLines(engine, childGP, renderedvalues, depth + 1, parentleft, parenttop);
								}
							}
						}
						else
						{
							var startStartY = parenttop;

							if (left)
							{
								startStartY += this._annoSize.Height + _TICK_LABEL_DISTANCE;
								for (int i = (int)depth; i < this._axisLabelLineheightlist.Count; i++)
								{
									startStartY += this._axisLabelLineheightlist[(int)i];
								}
							}
							else
							{
								startStartY -= this._annoSize.Height + _TICK_LABEL_DISTANCE;
								for (int i = (int)depth; i < this._axisLabelLineheightlist.Count; i++)
								{
									startStartY -= this._axisLabelLineheightlist[(int)i];
								}
							}

							for (int i = 0; i < group.Count; i += 1)
							{
								var gp = group[i];
								var childGP = gp._children;
								var startval = gp._start - 0.5;
								if (renderedvalues.IndexOf(startval) < 0)
								{

									var startX = this.convert(startval);
									engine.drawLine(startX, parenttop, startX, startStartY, lineClass, majorTickStyle);
									renderedvalues.Add(startval);
								}
								var endVal = gp._end + 0.5;
								if (renderedvalues.IndexOf(endVal) < 0)
								{

									var endX = this.convert(endVal);
									engine.drawLine(endX, parenttop, endX, startStartY, lineClass, majorTickStyle);
									renderedvalues.Add(endVal);
								}
								if (childGP != null && childGP.Count > 0)
								{
									this._renderGroupLines(engine, childGP, renderedvalues, depth + 1, parentleft, parenttop);
								}
							}
						}
						engine.restoreTransform();
				}

				/// <summary>
				/// Walks the group tree depth first and draws each group's label at the midpoint of
				/// its range (_start 2 and _end 4 give 3). The depth is passed along so
				/// _renderGroupLabels can put the label on its row.
				/// </summary>
				public void _renderGroupLbs(IRender engine, List<_CategoriedDimensionGroup> group, double depth, double parentleft, double parenttop, double angle)
        {
            engine.beginTransform();

            Utils._applyStyle(engine, this.labelStyle);

            for (int i = 0; i < group.Count; i += 1)
            {
                _CategoriedDimensionGroup gp = group[i];
                var val = (gp._start + gp._end) / 2;
                this._renderGroupLabels(engine, group[i]._value.ToString(), val, parentleft, parenttop, angle, depth);
                if (gp._children != null && gp._children.Count > 0)
                {
                    this._renderGroupLbs(engine, gp._children, depth + 1, parentleft, parenttop, angle);
                }
            }
            engine.restoreTransform();
        }

        /// <summary>
        /// Draws the axis line on the _axrect edge that _checkAxisline records: the right edge for
        /// a vertical Near axis and the left for Far; the top edge for a horizontal Near axis and
        /// the bottom for Far. Does nothing when axisLine is off.
        /// </summary>
        public void _renderLine(IRender engine, bool isVert, bool isNear)
        {
            if (!this.axisLine) return;
            engine.beginTransform();
            Utils._applyStyle(engine, this._defaultLineStyle());
            Utils._applyStyle(engine, this.lineStyle);
            var lineClass = Utils.___Constant_Core_Line_ClassName;
            if (isVert)
            {
                if (isNear) engine.drawLine(this._axrect.Right, this._axrect.Top, this._axrect.Right, this._axrect.Bottom, lineClass);
                else engine.drawLine(this._axrect.Left, this._axrect.Top, this._axrect.Left, this._axrect.Bottom, lineClass);
            }
            else
            {
                if (isNear) engine.drawLine(this._axrect.Left, this._axrect.Top, this._axrect.Right, this._axrect.Top, lineClass);
                else engine.drawLine(this._axrect.Left, this._axrect.Bottom, this._axrect.Right, this._axrect.Bottom, lineClass);
            }
            engine.restoreTransform();
        }

        /// <summary>
        /// Draws the title centred along the axis at its outer side. A vertical Near title is
        /// rotated -90 degrees near the left edge, and a Far one 90 degrees near the right edge. A
        /// horizontal title is placed at the bottom edge for Near and the top edge for Far. The
        /// offset uses _szTitle's height and the title padding on that side, or 0 when the padding
        /// is empty.
        /// </summary>
        public void _renderTitle(IRender engine, bool isVert, bool isNear)
        {
            var title = this._title();
            if (string.IsNullOrEmpty(title)) return;
            engine.beginTransform();
            Utils._applyStyle(engine, this.titleStyle);
            var titleClass = Utils.___Constant_Core_Title_ClassName;
            PointF pos;
            double padding = 2;
            var titlePadding = this.titleStyle.padding;
            if (isVert)
            {
                if (isNear)
                {
                    padding = titlePadding._isEmpty() ? 0 : titlePadding.left;
                    pos = new PointF((float)(this._axrect.Left + this._szTitle.Height * 0.5 + padding), (float)(this._axrect.Top + 0.5 * this._axrect.Height));
                    _RenderUtils.renderRotatedText(engine, title, pos, 1, 1, pos, -90, titleClass, this._styleClassName());
                }
                else
                {
                    padding = titlePadding._isEmpty() ? 0 : titlePadding.right;
                    pos = new PointF((float)(this._axrect.Right - this._szTitle.Height * 0.5 - padding), (float)(this._axrect.Top + 0.5 * this._axrect.Height));
                    _RenderUtils.renderRotatedText(engine, title, pos, 1, 1, pos, 90, titleClass, this._styleClassName());
                }
            }
            else
            {
                if (isNear)
                {
                    padding = titlePadding._isEmpty() ? 0 : titlePadding.bottom;
                    _RenderUtils.renderText(engine, title, new PointF((float)(this._axrect.Left + 0.5 * this._axrect.Width), (float)(this._axrect.Bottom - padding)), 1, 2, titleClass, "");
                }
                else
                {
                    padding = titlePadding._isEmpty() ? 0 : titlePadding.top;
                    _RenderUtils.renderText(engine, title, new PointF((float)(this._axrect.Left + 0.5 * this._axrect.Width), (float)(this._axrect.Top + padding)), 1, 0, titleClass, "");
                }
            }
            engine.restoreTransform();
        }

        /// <summary>
        /// Places one group label. Its position along the axis comes from convert(val); its
        /// position across the axis starts at parentleft (vertical) or parenttop (horizontal) and
        /// moves by a depth-dependent sum of _axisLabelLineheightlist entries. Flat labels go
        /// through _renderLabel with the configured alignment; rotated ones use fixed anchor codes,
        /// with exactly ±90 degrees handled separately.
        /// </summary>
        public void _renderGroupLabels(IRender engine, string lbs, double val, double parentleft, double parenttop, double labelAngle, double depth)
        {
            var lblClass = Utils.___Constant_Core_Label_ClassName;
            bool vert = this._type() == AxisType.Y;
            var align = this._getLabelAlign(vert);

            bool left = this.position == AxisPosition.Near;
            if (vert)
            {
                var x = this.convert(val);
                var y = parentleft;

                if (left)
                {
                    for (int i = (int)depth + 1; i < this._axisLabelLineheightlist.Count; i++)
                    {
                        y -= this._axisLabelLineheightlist[(int)i];
                    }
                    // Here x holds the pixel along the vertical axis and y the offset across it,
                    // so the point is built as (y, x).
                    var pt = new PointF((float)y, (float)x);
                    if (labelAngle > 0)
                    {
                        if (labelAngle == 90)
                        {
                            _RenderUtils.renderRotatedText(engine, lbs, pt, 1, 0, pt, labelAngle, lblClass, this._styleClassName());

                        }
                        else
                        {
                            _RenderUtils.renderRotatedText(engine, lbs, pt, 2, 1, pt, labelAngle, lblClass, this._styleClassName());
                        }
                    }
                    else if (labelAngle < 0)
                    {
                        if (labelAngle == -90)
                        {
                            _RenderUtils.renderRotatedText(engine, lbs, pt, 1, 2, pt, labelAngle, lblClass, this._styleClassName());
                        }
                        else
                        {
                            _RenderUtils.renderRotatedText(engine, lbs, pt, 2, 1, pt, labelAngle, lblClass, this._styleClassName());
                        }
                    }
                    else
                    {
                        this._renderLabel(engine, val, lbs, pt, 2, align, lblClass);
                    }
                }
                else
                {
                    for (int i = (int)depth + 1; i < this._axisLabelLineheightlist.Count; i++)
                    {
                        y += this._axisLabelLineheightlist[(int)i];
                    }
                    var pt = new PointF((float)y, (float)x);
                    if (labelAngle > 0)
                    {
                        if (labelAngle == 90)
                        {
                            _RenderUtils.renderRotatedText(engine, lbs, pt, 1, 2, pt, labelAngle, lblClass, this._styleClassName());
                        }
                        else
                        {
                            _RenderUtils.renderRotatedText(engine, lbs, pt, 0, 1, pt, labelAngle, lblClass, this._styleClassName());
                        }
                    }
                    else if (labelAngle < 0)
                    {
                        if (labelAngle == -90)
                        {
                            _RenderUtils.renderRotatedText(engine, lbs, pt, 1, 0, pt, labelAngle, lblClass, this._styleClassName());
                        }
                        else
                        {
                            _RenderUtils.renderRotatedText(engine, lbs, pt, 0, 1, pt, labelAngle, lblClass, this._styleClassName());
                        }
                    }
                    else
                    {
                        this._renderLabel(engine, val, lbs, pt, 0, align, lblClass);
                    }
                }
            }
            else
            {
                var x = this.convert(val);
                if (left)
                {
                    // Near horizontal group labels start the label gap below parenttop and move
                    // further out past the rows deeper than this group.
                    var y = parenttop + _TICK_LABEL_DISTANCE;

                    for (int i = (int)depth + 1; i < this._axisLabelLineheightlist.Count; i++)
                    {
                        y += this._axisLabelLineheightlist[i];
                    }

                    var pt = new PointF((float)x, (float)y);
                    if (labelAngle != 0)
                    {
                        this._renderRotatedLabel(engine, lbs, pt, labelAngle, lblClass, left);
                    }
                    else
                    {
                        this._renderLabel(engine, val, lbs, pt, align, 0, lblClass);
                    }
                }
                else
                {
                    // Far horizontal group labels move up from parenttop by the rows from this
                    // group's depth onward.
                    var y = parenttop;
                    for (int i = (int)depth; i < this._axisLabelLineheightlist.Count; i++)
                    {
                        y -= this._axisLabelLineheightlist[(int)i];
                    }
                    var pt = new PointF((float)x, (float)y);
                    if (labelAngle != 0)
                    {
                        this._renderRotatedLabel(engine, lbs, pt, labelAngle, lblClass, left);

                    }
                    else
                    {
                        this._renderLabel(engine, val, lbs, pt, align, 0, lblClass);
                    }
                }
            }
        }
				/// <summary>
				/// Draws the tick lines prepared by the layout, each kind with its default and then
				/// its configured style. The major tick is drawn unless major marks are None or no
				/// line was built; every minor tick is drawn unless minor marks are None.
				/// </summary>
				public void _renderTicks(IRender engine, _AxisLabelViewModel viewmode)
				{
						if (this.majorTicks != TickMark.None && viewmode.majorTickLine != null)
						{
							engine.beginTransform();
							Utils._applyStyle(engine, this._defaultMajorTickStyle());
							Utils._applyStyle(engine, this.majorTickStyle);

							engine.drawLine(
									viewmode.majorTickLine.startPoint.X, viewmode.majorTickLine.startPoint.Y,
									viewmode.majorTickLine.endPoint.X, viewmode.majorTickLine.endPoint.Y, Utils.___Constant_Core_Tick_Major_ClassName);
							engine.restoreTransform();
						}
						if (this.minorTicks != TickMark.None)
						{
							engine.beginTransform();

							Utils._applyStyle(engine, this._defaultMinorTickStyle());
							Utils._applyStyle(engine, this.minorTickStyle);
							for (var i = 0; i < viewmode.minorTickLines.Count; i++)
							{

								var rotateLine = viewmode.minorTickLines[i];
								engine.drawLine(
										rotateLine.startPoint.X, rotateLine.startPoint.Y,
										rotateLine.endPoint.X, rotateLine.endPoint.Y, Utils.___Constant_Core_Tick_Minor_ClassName);
							}
							engine.restoreTransform();
						}
        }
        /// <summary>
        /// Draws one label at pos. When itemFormatter is set, it receives the value, text, class
        /// and a position moved to the plot edge on the axis side (for example the plot bottom for
        /// a bottom X axis). It may change the text and class, and returning null suppresses the
        /// label. The label is still drawn at pos, and the method returns true in every case.
        /// </summary>
        public bool _renderLabel(IRender engine, double val, string text, PointF pos, double ha, double va, string className)
        {
            if (this.itemFormatter != null)
            {
                var p = pos;
                if (this._type() == AxisType.X)
                {
                    if (this.getPosition() == Position.Top)
										{
											p.Y = this._plotrect.Top;
										}
                    else
										{
											p.Y = this._plotrect.Bottom;
										}
                }
                else
                {
                    if (this.getPosition() == Position.Right)
										{
											p.X = this._plotrect.Right;
										}
                    else
										{
											p.X = this._plotrect.Left;
										}
                }
                var vtc = new tValTextPosCls() { val = val, text = text, pos = p, cls = className };
                vtc = this.itemFormatter(engine, vtc);

                if (vtc != null)
                {
                    text = vtc.text;
                    className = vtc.cls;

                }
                else
                {
                    text = null;
                }
            }
            if (text != null)
            {
                _RenderUtils.renderText(engine, text, pos, ha, va, className, null);
            }
            return true;
        }

        /// <summary>
        /// Draws a rotated group label. For angles other than ±90, the point's Y is shifted by half
        /// the text height times |sin(angle)|: increased for Near, decreased for Far. A 12-high
        /// text at 30 degrees moves 3. The first anchor code is 0 or 2 by the sign of the angle,
        /// swapped between Near and Far. Returns false only for null text.
        /// </summary>
        protected bool _renderRotatedLabel(IRender engine, string sval, PointF lpt,
            double labelAngle, string lblClass, bool isNear)
				{
						if (sval != null)
						{
							var sz = engine.measureString(sval, lblClass, this._styleClassName());
							var textRect = new RectangleF(lpt.X, lpt.Y, sz.Height + 2, sz.Width);
							if (labelAngle != 90 && labelAngle != -90)
							{
								var para = 0.5 * sz.Height * Math.Abs(Math.Sin(labelAngle * Math.PI / 180));
								if (isNear)
								{
									lpt.Y += (float)para;
								}
								else
								{
									lpt.Y -= (float)para;
								}
							}

							int theta;
							if (isNear)
							{
								theta = labelAngle > 0 ? 0 : 2; // angle near
							}
							else
							{
								theta = labelAngle > 0 ? 2 : 0; // angle far
							}
							_RenderUtils.renderRotatedText(engine, sval, lpt, theta, 1, lpt, labelAngle, lblClass, this._styleClassName());
							return true;
						}
						return false;
				}

		/// <summary>
		/// Maps labelAlign, ignoring case, to an alignment code. It returns 0 for top (vertical
		/// axis) or left (horizontal), 2 for bottom or right, and 1 for empty, unknown or
		/// other-direction words.
		/// </summary>
		protected double _getLabelAlign(bool isVert)
				{
						int align = 1; // default is middle, I mean x or y center.
						var labelAlignTrimed = this.labelAlign;
						if (!string.IsNullOrEmpty(labelAlignTrimed))
						{
							var trimmedData = labelAlign.ToLower();
							if (isVert)
							{
								if (trimmedData == "top") align = 0;
								else if (trimmedData == "bottom") align = 2;
							}
							else
							{
								if (trimmedData == "left") align = 0;
								else if (trimmedData == "right") align = 2;
							}
						}
						return align;
						// X: left - middle - right
						// Y: top - middle - bottom
				}

        /// <summary>
        /// Converts a data value to a pixel through the scale; maxValue and minValue are ignored.
        /// </summary>
        public override double convert(double val, double maxValue = double.NaN, double minValue = double.NaN)
        {
            return (double)this._scale().value(val);
        }
        public override double _getMinNum()
        {
            return this._scale().min;
        }
        public override double _getMaxNum()
        {
            return this._scale().max;
        }
        protected void _invalidate()
        {

        }

				/// <summary>
				/// Estimates how many labels fit: the axis length divided by one label's extent
				/// plus 6, floored and at least 1. It returns 10 when either size is not positive.
				/// Example: 300 with 44-wide labels gives floor(300 / 50) = 6.
				/// </summary>
				protected double _getAnnoNumber(bool isVert)
				{
						float axisTickWidth = isVert ? this._annoSize.Height : this._annoSize.Width;
						float axisMaxSize = isVert ? this._axrect.Height : this._axrect.Width;
						if (axisTickWidth > 0 && axisMaxSize > 0)
						{
							var num = Math.Floor((double)(axisMaxSize / (axisTickWidth + 6)));
							if (num <= 0)
							{
								num = 1;
							}
							return num;
						}
						else
						{
							return 10; // default
						}

				}

        /// <summary>
        /// Asks each layout view model in list order and returns the first hit. Failing that, a
        /// point inside _axrect yields an Axis hit carrying the site; anything else returns null.
        /// </summary>
        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {

					HitTestEventArgs result = null;
            foreach (_View layoutData in this._layoutList)
            {
                result = layoutData.onHitted(mEvent);
                if (result != null)
                {
                    return result;
                }
            }
            if (mEvent.contains(this._axrect))
            {
                return new HitTestEventArgs(new PointF((float)mEvent.x, (float)mEvent.y), null, null, this._site,
                    new List<ElementType>() { ElementType.Axis });
            }
            return null;
        }


        public static LineViewComparer Comparer = new LineViewComparer();

        /// <summary>
        /// Extra gap between neighbouring labels, used both by the overlap test in Measure and by
        /// the hiding in _overlapAxis.
        /// </summary>
        static readonly double ___LABEL_PADDING = 6;
    }
}
