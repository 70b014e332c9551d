/*
 * Turns numeric values into colors taken from a list of color stops. _updateDomain sets the value
 * interval, and _map normalizes a value within it to a 0..1 position. _scaleValue finds the two
 * stops around that position and blends their RGBA channels. _calculateColorStopsOfRange turns the
 * stops inside a sub-interval into a gradient of their own. _updateRange must supply the stops
 * before either scaling method runs, since both read _range.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LinearGradientColorScale : ILinearGradientColorScale
    {
        public _LinearGradientColorScale(double? defaultMinimum = null, double? defaultMaximum = null)
        {
            _updateDomain(defaultMinimum, defaultMaximum);
            _reversed = false;
        }

        /// <summary>
        /// Normalizes against the current domain and clamps to 0..1, and a null value maps to 0.
        /// With domain 10..20, 15 gives 0.5 and 25 is clamped to 1. _updateDomain always leaves
        /// maximum above minimum, so the divisor is never zero.
        /// </summary>
        private double _map(double? value)
        {
            var mappedValue = 0.0;

            if (value != null)
            {
                var val = value.Value - _getMinimum();

                mappedValue = val / (_getMaximum() - _getMinimum());

                if (mappedValue > 1)
                {
                    mappedValue = 1;
                }
                else if (mappedValue < 0)
                {
                    mappedValue = 0;
                }
            }

            return mappedValue;
        }

        public bool _reversed { get; set; }

        private double _minimum;
        private double _maximum;

        /// <summary>
        /// Reversed bounds are swapped. Equal bounds, or a single given bound, become a width-one
        /// interval centred on that value, so 3 gives 2.5..3.5. No bounds give -0.5..0.5.
        /// </summary>
        public void _updateDomain(double? minimum, double? maximum)
        {
            if (minimum != null && maximum != null)
            {
                var min = _NativeExtension._toNonNullNumber(minimum, -0.5);
                var max = _NativeExtension._toNonNullNumber(maximum, 0.5);

                if (min < max)
                {
                    _minimum = min;
                    _maximum = max;
                }
                else if (min > max)
                {
                    _minimum = max;
                    _maximum = min;
                }
                else
                {
                    _minimum = min - 0.5;
                    _maximum = min + 0.5;
                }
            }
            else if (minimum != null)
            {
                var min = _NativeExtension._toNonNullNumber(minimum, -0.5);
                _minimum = min - 0.5;
                _maximum = min + 0.5;
            }
            else if (maximum != null)
            {
                var max = _NativeExtension._toNonNullNumber(maximum, 0.5);
                _minimum = max - 0.5;
                _maximum = max + 0.5;
            }
            else
            {
                _minimum = -0.5;
                _maximum = 0.5;
            }
        }

        public double _getMinimum()
        {
            return _minimum;
        }

        public double _getMaximum()
        {
            return _maximum;
        }

        private List<IColorStop> _range;

        public List<IColorStop> _getRange()
        {
            return _range;
        }

        public void _updateRange(List<IColorStop> value)
        {
            _range = value;
        }

        /// <summary>
        /// The search assumes stops are in ascending order. It stops at the first stop above the
        /// mapped position and takes the stop before it as the segment start, or takes an exactly
        /// matching stop itself.
        /// </summary>
        public IColorStop _scaleValue(double value)
        {
            var mappedValue = _map(value);

            var result = new _ColorStop(null, mappedValue);

            var increaseIndex = 0;

            for (var i = 0; i < _range.Count; i++)
            {
                var range = _range[i];
                var stop = range.stop;

                if (result.stop < stop)
                {
                    increaseIndex = i - 1;
                    break;
                }
                else if (mappedValue == stop)
                {
                    increaseIndex = i;
                    break;
                }
            }

            var percentage = 0.0;

            if (increaseIndex == _range.Count - 1)
            {
                result.color = _range[1].color;
                return result;
            }

            // The percentage is the position inside the segment, and coincident stops leave it at
            // 0. With stops at 0 and 0.5 and a mapped position of 0.25, it is 0.5.
            if (_range[increaseIndex + 1].stop != _range[increaseIndex].stop)
            {
                percentage = (result.stop - _range[increaseIndex].stop) / (_range[increaseIndex + 1].stop - _range[increaseIndex].stop);
            }

            // When reversed, the two segment colors swap roles, so the blend runs from the upper
            // stop's color toward the lower one's while the position stays the same.
            var startRgb = _reversed ? _NativeColorUtility._toRgba(_NativeColorFactory._buildNativeColorFromCss(_range[increaseIndex + 1].color)) : _NativeColorUtility._toRgba(_NativeColorFactory._buildNativeColorFromCss(_range[increaseIndex].color));
            var endRgb = _reversed ? _NativeColorUtility._toRgba(_NativeColorFactory._buildNativeColorFromCss(_range[increaseIndex].color)) : _NativeColorUtility._toRgba(_NativeColorFactory._buildNativeColorFromCss(_range[increaseIndex + 1].color));

            var red = startRgb._red;
            var startR = endRgb._red;
            var green = startRgb._green;
            var startG = endRgb._green;
            var blue = startRgb._blue;
            var startB = endRgb._blue;
            var alpha = startRgb._alpha;

            var startA = endRgb._alpha;
            var diffR = (startR - red) * percentage;
            var diffG = (startG - green) * percentage;
            var diffB = (startB - blue) * percentage;
            var diffA = (startA - alpha) * percentage;

            // Red, green and blue are floored to integers, while alpha keeps its fractional blend.
            result.color = new _RgbaNativeColor(TypeScript.Math.floor(diffR + red), TypeScript.Math.floor(diffG + green), TypeScript.Math.floor(diffB + blue), diffA + alpha)._toCss();

            return result;
        }

        /// <summary>
        /// The result always begins at 0 with the color at start and ends at 1 with the color at
        /// end. Each interior stop is mapped back to a data value and renormalized to start..end.
        /// With domain 0..100, a stop at 0.5 is 50, so for start 20 and end 70 it becomes 0.6. When
        /// start equals end, no stop passes the strict bounds test.
        /// </summary>
        public List<IColorStop> _calculateColorStopsOfRange(double start, double end)
        {
            var result = new List<IColorStop>();

            var lowerStop = _map(start);
            var upperStop = _map(end);

            var lowerColorStop = _scaleValue(start);
            var upperColorStop = _scaleValue(end);

            result.Add(new _ColorStop(lowerColorStop.color, 0));

            foreach (var colorStop in _range)
            {
                if (colorStop.stop < upperStop && colorStop.stop > lowerStop)
                {
                    var minimum = _getMinimum();
                    var maximum = _getMaximum();

                    var stop = ((colorStop.stop * (maximum - minimum) + minimum) - start) / (end - start);

                    result.Add(new _ColorStop(colorStop.color, stop));
                }
            }

            result.Add(new _ColorStop(upperColorStop.color, 1));

            return result;
        }
    }
}
