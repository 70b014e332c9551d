/*
 * Turns piecewise color ranges into one gradient per Cartesian series. The plugin reads its
 * arguments, resolves the out-of-range color and, for normal-axis Cartesian plots, creates
 * _PiecewiseXyCartesianPlotColorPolicy. _buildColor reads the y axis minimum and maximum,
 * _buildColorStops maps each range end onto a 0–1 fraction between them, and
 * convertToLinearGradientColor fills each fraction with the range's color. Parts no range covers
 * get the out-of-range color.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using System.Text.Json;
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PiecewiseXyCartesianPlotColorPolicy : IPlotColorPolicy
    {
        readonly List<IColorRangeOption> _ranges;
        /// <summary>
        /// A single CSS color, since normalizeColor reduces a gradient to its first stop; null when
        /// the given color was neither kind, which makes _buildColor give up.
        /// </summary>
        readonly ICssColor _outOfRangeColor;

        public _PiecewiseXyCartesianPlotColorPolicy(List<IColorRangeOption> ranges, IColor outOfRangeColor)
        {
            _ranges = ranges;
            _outOfRangeColor = this.normalizeColor(outOfRangeColor);
        }

        ICssColor? normalizeColor(IColor a)
        {
            if (a is ILinearGradientColor)
            {
                return new _CssColor((a as ILinearGradientColor).colorStops.get(0).color);
            }
            else if (a is ICssColor)
            {
                return a as ICssColor;
            }
            return null;
        }


        /// <summary>
        /// Returns null when there are no ranges, the out-of-range color could not be normalized,
        /// the view is not a Cartesian series, the y values use a range encoding, or the axis gives
        /// no minimum or maximum.
        /// </summary>
        public IColor? _buildColor(IView view)
        {
            if (_ranges.Count == 0 || _outOfRangeColor == null)
            {
                return null;
            }
            if (!(view is ICartesianSeriesView))
            {
                return null;
            }
            var seriesView = view as ICartesianSeriesView;
            var groupView = seriesView._getCartesianGroupView();
            if (groupView._getCartesianGroupDataModel()._yValueDefinition() is IRangeValueEncodingDefinition)
            {
                return null;
            }


            var plot = (seriesView._getPlotView() as ICartesianPlotView);
            var axis = groupView._yAxisView()._scaleModel;
            double? maxValue = null;
            double? minValue = null;
            maxValue = axis._value(axis._maximum);
            minValue = axis._value(axis._minimum);
            if (maxValue == null || minValue == null)
            {
                return null;
            }
            // A flat axis makes end - start zero, so the series gets one solid out-of-range color
            // instead, with the endpoints pushed apart by Constants.PIECEWISE_COLOR on each side
            // so they do not coincide.
            if (minValue == maxValue)
            {
                var stops = new List<IColorStop>() {
                    new _ColorStop(_outOfRangeColor.color, 0),
                    new _ColorStop(_outOfRangeColor.color, 1)
                };

                if (!plot._isSwapedAxes())
                {
                    return new _LinearGradientColor(GradientUnits.userSpaceOnUse, 0,
                        minValue.Value - Constants.PIECEWISE_COLOR,
                        0,
                        maxValue.Value + Constants.PIECEWISE_COLOR,
                        stops);
                }
                else
                {
                    return new _LinearGradientColor(GradientUnits.userSpaceOnUse,
                        minValue.Value - Constants.PIECEWISE_COLOR,
                        0,
                        maxValue.Value + Constants.PIECEWISE_COLOR,
                        0,
                        stops);
                }
            }
            // The axis min and max take the second and fourth coordinate arguments normally, and
            // the first and third when axes are swapped.
            var colorStops = this._buildColorStops(axis, minValue.Value, maxValue.Value, _ranges);
            if (!plot._isSwapedAxes())
            {
                return new _LinearGradientColor(GradientUnits.userSpaceOnUse, 0, minValue.Value, 0, maxValue.Value, colorStops);
            }
            else
            {
                return new _LinearGradientColor(GradientUnits.userSpaceOnUse, minValue.Value, 0, maxValue.Value, 0, colorStops);
            }
        }

        /// <summary>
        /// Ranges are read in order, each starting where the last accepted one ended, so nextStart
        /// only moves forward. Example with start 0, end 100, ranges to 30 red and to 60 blue:
        /// out-of-range at 0, red at 0 and 0.3, blue at 0.3 and 0.6, then out-of-range from 0.6 to
        /// 1.
        /// </summary>
        public List<IColorStop> _buildColorStops(IAxisScaleModel scaleModel, double start, double end, List<IColorRangeOption> ranges)
        {
            double endStop;
            var stops = new List<IColorStop>() { new _ColorStop(_outOfRangeColor.color, 0) };
            var nextStart = start;

            foreach (IColorRangeOption range in ranges)
            {
                var value = scaleModel._value(range.to);
                if (value == null)
                {
                    continue;
                }
                var startStop = (nextStart - start) / (end - start);
                endStop = (value.Value - start) / (end - start);
                // Reached once an earlier range ended past the axis maximum, so no later range can
                // show.
                if (startStop > 1)
                {
                    break;
                }
                if (endStop > 1)
                {
                    endStop = 1;
                }

                // Skips ranges ending at or before the current start, such as one out of order or
                // below the axis minimum.
                if (endStop <= startStop)
                {
                    continue;
                }

                var color = this.toColor(range.color);
                stops.push(this.convertToLinearGradientColor(color, startStop, endStop).toArray());
                // Keeps the unclamped value, so a range ending at 150 on a 0–100 axis moves
                // nextStart to 150.
                nextStart = value.Value;
            }

            // The min clamps that case: 150 gives 1.5, so the last out-of-range segment shrinks to
            // zero width at 1.
            stops.push(this.convertToLinearGradientColor(_outOfRangeColor, TypeScript.Math.min((nextStart - start) / (end - start), 1), 1).toArray());

            return stops;
        }

        /// <summary>
        /// Falls back to the out-of-range color for a missing option or one that converts to
        /// neither a CSS color nor a gradient.
        /// </summary>
        IColor toColor(IColorOption? a)
        {
            var color = a == null ? _outOfRangeColor : _OptionUtility._colorFromOption(a);
            if (!(color is ICssColor) && !(color is ILinearGradientColor))
            {
                color = _outOfRangeColor;
            }
            return color;
        }

        /// <summary>
        /// Fits a color into the stop interval b to c: a CSS color gives two stops at b and c, and
        /// a gradient's stops are rescaled, so stop 0.5 with b 0.3 and c 0.6 lands at 0.45. Any
        /// other color kind gives no stops.
        /// </summary>
        List<IColorStop> convertToLinearGradientColor(IColor a, double b, double c)
        {
            var stops = new List<IColorStop>();

            if (a is ICssColor)
            {
                var c1 = a as ICssColor;
                stops.push(new _ColorStop(c1.color, b));
                stops.push(new _ColorStop(c1.color, c));
            }
            else if (a is ILinearGradientColor)
            {
                foreach (var stop in (a as ILinearGradientColor).colorStops)
                {
                    stops.push(new _ColorStop(stop.color, stop.stop * (c - b) + b));
                }
            }

            return stops;
        }
    }

    public class PiecewiseXyCartesianPlotColorPolicyPlugin : IPlotColorPolicyBuilder, IQueryInterface, IPlugin
    {
        public static readonly PiecewiseXyCartesianPlotColorPolicyPlugin defaultPlugin = new PiecewiseXyCartesianPlotColorPolicyPlugin();

        string _name;
        public string name { get { return this._name; } private set { this._name = value; } }
        string _type;
        public string type { get { return this._type; } private set { this._type = value; } }
        double _priority;
        public double priority { get { return this._priority; } private set { this._priority = value; } }
        
        public PiecewiseXyCartesianPlotColorPolicyPlugin()
        {
            _name = "";
            _type = "plotColorPolicy/piecewise-xy";
            _priority = 0;
        }

        /// <summary>
        /// Returns null for non-Cartesian plots, axis modes other than Normal, and a missing or
        /// unconvertible outOfRangeColor. Arguments that already are IPiecewisePlotColorOption are
        /// used as given; otherwise their option() is wrapped in _PiecewisePlotColorOption, with a
        /// strict mode only when the arguments carry one.
        /// </summary>
        public IPlotColorPolicy? _buildPlotColorPolicy(IPlotView plotView, IConfigPluginOption pluginOption)
        {
            if (plotView is ICartesianPlotView)
            {
                if (((ICartesianPlotView)plotView)._getCartesianPlotDefinition()._getAxisMode() != AxisMode.Normal)
                {
                    return null;
                }

                var options = pluginOption?.arguments;
                bool? strictMode = options is IOptionStrictMode ? ((IOptionStrictMode)options)._strictMode : null;
                var option = options is IPiecewisePlotColorOption ? (IPiecewisePlotColorOption)options! :
                    new _PiecewisePlotColorOption(options?.option(), strictMode);
                if (option.outOfRangeColor != null)
                {
                    var outOfRangeColor = _OptionUtility._colorFromOption(option.outOfRangeColor!);
                    if (outOfRangeColor != null)
                    {
                        return new _PiecewiseXyCartesianPlotColorPolicy(option.ranges, outOfRangeColor);
                    }
                }
            }
            return null;
        }

        public IQueryInterface? queryInterface(string name)
        {
            if (name == "IPlugin" || name == "IPlotColorPolicyBuilder")
            {
                return this;
            }
            return null;
        }
    }
}
