/*
 * Tests chart colors and derives new ones from them: whether a color is transparent, tinted or
 * alpha-scaled variants, a lightness-ramp linear gradient, and CSS text. Most methods dispatch on
 * the color's interface type in the order CSS, linear gradient, radial gradient, pattern. CSS
 * strings are parsed through _NativeColorFactory, reshaped with _NativeColorUtility and written
 * back with _toCss. Gradients are rebuilt stop by stop, so a single unparseable stop aborts the
 * whole call with a RuntimeError carrying the source color. Pattern colors are never transformed,
 * and the derive methods return null for them.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using JsAdapter = System.Text.Json.JsonElement;
using JsAdapterVoid = System.Object;
using JsAdapterFunction = System.Object;


namespace GrapeCity.DataVisualization.Chart
{
    public class _ColorUtility
    {
        /// <summary>
        /// Null counts as transparent. Only CSS colors are actually inspected, while any gradient
        /// or pattern is treated as visible. An IColor of any other type throws.
        /// </summary>
        public static bool _isTransparent(IColor color)
        {
            if (!(color != null)) { return true; }
            if (color is ICssColor) { return _NativeColorUtility._isStringColorTransparent((color as ICssColor).color); }
            if (color is ILinearGradientColor) { return false; }
            if (color is IRadialGradientColor) { return false; }
            if (color is IPatternColor) { return false; }
            throw new RuntimeError((ErrorCode)5);
        }

        /// <summary>
        /// Builds a two-stop gradient that keeps the CSS color's hue, saturation and alpha and runs
        /// its lightness from minLightness at stop 0 to maxLightness at stop 1. Returns null when
        /// the string cannot be parsed.
        /// </summary>
        public static ILinearGradientColor _buildLinearGradientColorByLightnessRange(ICssColor cssColor, double minLightness, double maxLightness, Orientation orientation)
        {
            INativeColor nativeColor = _NativeColorFactory._buildNativeColorFromCss(cssColor.color);
            if (!(nativeColor != null))
            {
                return null;
            }

            IHslaNativeColor hsla = _NativeColorUtility._toHsla(nativeColor);
            _HslaNativeColor minColor = default(_HslaNativeColor), maxColor = default(_HslaNativeColor);
            minColor = new _HslaNativeColor(hsla._hue, hsla._saturation, minLightness, hsla._alpha);
            maxColor = new _HslaNativeColor(hsla._hue, hsla._saturation, maxLightness, hsla._alpha);

            List<IColorStop> colorStops = new List<IColorStop>
            {
                new _ColorStop(_NativeColorUtility._toRgbaFromHsla(minColor)._toCss(), 0),
                new _ColorStop(_NativeColorUtility._toRgbaFromHsla(maxColor)._toCss(), 1),
            };
            // Horizontal passes 0 degrees and any other orientation passes 90.
            return _LinearGradientColor._fromDegree(orientation == Orientation.Horizontal ? 0 : 90, colorStops);
        }

        /// <summary>
        /// Returns null for null or pattern input. A CSS color that fails to parse is not returned
        /// early; it falls out of the if-else chain to the final throw.
        /// </summary>
        public static IColor _buildColorByTint(IColor color, double tint)
        {
            if (!(color != null))
            {
                return null;
            }

            if (color is ICssColor)
            {
                INativeColor nativeColor = _NativeColorFactory._buildNativeColorFromCss((color as ICssColor).color);
                if (nativeColor != null)
                {
                    return new _CssColor(_NativeColorUtility._tint(nativeColor, tint)._toCss());
                }
            }
            else if (color is ILinearGradientColor)
            {
                ILinearGradientColor linearGradientColor = color as ILinearGradientColor;
                List<IColorStop> colorStops = new List<IColorStop>();
                foreach (var colorStop in linearGradientColor.colorStops)
                {
                    INativeColor nativeColor = _NativeColorFactory._buildNativeColorFromCss(colorStop.color);
                    if (nativeColor != null)
                    {
                        // The tint amount for each stop is scaled by that stop's alpha, e.g. alpha
                        // 0.5 and tint 0.4 give a tint of 0.2, whereas the plain CSS branch above
                        // passes tint unscaled.
                        colorStops.push(new _ColorStop(_NativeColorUtility._tint(nativeColor, nativeColor._alpha * tint)._toCss(), colorStop.stop));
                    }
                    else
                    {
                        throw new RuntimeError((ErrorCode)5, color);
                    }
                }

                return _LinearGradientColor._cloneWithColorStops(color as _LinearGradientColor, colorStops);
            }
            else if (color is IRadialGradientColor)
            {
                IRadialGradientColor radialGradientColor = color as IRadialGradientColor;
                List<IColorStop> colorStops = new List<IColorStop>();
                foreach (var colorStop in radialGradientColor.colorStops)
                {
                    INativeColor nativeColor = _NativeColorFactory._buildNativeColorFromCss(colorStop.color);
                    if (nativeColor != null)
                    {
                        INativeColor resultColor = _NativeColorUtility._tint(nativeColor, nativeColor._alpha * tint);
                        colorStops.push(new _ColorStop(resultColor._toCss(), colorStop.stop));
                    }
                    else
                    {
                        throw new RuntimeError((ErrorCode)5, color);
                    }
                }

                // The radial result copies center, radius, focus and focusRadius into a new
                // instance, so only the stops differ.
                return new _RadialGradientColor(radialGradientColor.center, radialGradientColor.radius, radialGradientColor.focus, radialGradientColor.focusRadius, colorStops);
            }
            else if (color is IPatternColor)
            {
                return null;
            }

            throw new RuntimeError((ErrorCode)5, color);
        }

        /// <summary>
        /// Multiplies the existing alpha rather than replacing it: a color at alpha 0.8 scaled by
        /// 0.5 ends at 0.4. Null and pattern inputs return null, and an unparseable CSS color or
        /// stop throws, as in _buildColorByTint.
        /// </summary>
        public static IColor _buildColorByAlpha(IColor color, double alpha)
        {
            if (!(color != null))
            {
                return null;
            }

            if (color is ICssColor)
            {
                INativeColor nativeColor = _NativeColorFactory._buildNativeColorFromCss((color as ICssColor).color);
                if (nativeColor != null)
                {
                    nativeColor._alpha *= alpha;
                    return new _CssColor(nativeColor._toCss());
                }
            }
            else if (color is ILinearGradientColor)
            {
                ILinearGradientColor linearGradientColor = color as ILinearGradientColor;
                List<IColorStop> colorStops = new List<IColorStop>();
                foreach (var colorStop in linearGradientColor.colorStops)
                {
                    INativeColor nativeColor = _NativeColorFactory._buildNativeColorFromCss(colorStop.color);
                    if (nativeColor != null)
                    {
                        nativeColor._alpha *= alpha;
                        colorStops.push(new _ColorStop(nativeColor._toCss(), colorStop.stop));
                    }
                    else
                    {
                        throw new RuntimeError((ErrorCode)5, color);
                    }
                }

                return _LinearGradientColor._cloneWithColorStops(color as _LinearGradientColor, colorStops);
            }
            else if (color is IRadialGradientColor)
            {
                IRadialGradientColor radialGradientColor = color as IRadialGradientColor;
                List<IColorStop> colorStops = new List<IColorStop>();
                foreach (var colorStop in radialGradientColor.colorStops)
                {
                    INativeColor nativeColor = _NativeColorFactory._buildNativeColorFromCss(colorStop.color);
                    if (nativeColor != null)
                    {
                        nativeColor._alpha *= alpha;
                        colorStops.push(new _ColorStop(nativeColor._toCss(), colorStop.stop));
                    }
                    else
                    {
                        throw new RuntimeError((ErrorCode)5, color);
                    }
                }

                return new _RadialGradientColor(radialGradientColor.center, radialGradientColor.radius, radialGradientColor.focus, radialGradientColor.focusRadius, colorStops);
            }
            else if (color is IPatternColor)
            {
                return null;
            }

            throw new RuntimeError((ErrorCode)5, color);
        }

        /// <summary>
        /// Parses a CSS string and writes it back through _toCss, scaling alpha by alphaFactor only
        /// when one is given. Returns null if the string cannot be parsed.
        /// </summary>
        public static string _toStringColor(string color, double? alphaFactor = null)
        {
            INativeColor nativeColor = _NativeColorFactory._buildNativeColorFromCss(color);
            if (nativeColor != null)
            {
                if (alphaFactor.HasValue)
                {
                    // alphaFactor is known to have a value here, so the fallback of 1 is not
                    // reached.
                    nativeColor._alpha *= _NativeExtension._toNonNullNumber(alphaFactor, 1);
                }

                return nativeColor._toCss();
            }
            return null;
        }

        /// <summary>
        /// Converts a color to CSS gradient or color syntax. CSS colors are returned exactly as
        /// given, without parsing. Null, pattern colors and linear gradients not in
        /// ObjectBoundingBox units return null.
        /// </summary>
        public static string _toCssString(IColor color)
        {
            if (color != null)
            {
                if (color is ICssColor)
                {
                    return (color as ICssColor).color;
                }
                else if (color is ILinearGradientColor)
                {
                    ILinearGradientColor lg = color as ILinearGradientColor;
                    if (lg.gradientUnits == GradientUnits.ObjectBoundingBox)
                    {
                        const int digits = 3;
                        // The angle comes from the x1,y1 to x2,y2 vector and is printed with three
                        // decimals, so an angle of 90 yields "linear-gradient(90.000deg, red 0%,
                        // blue 100%)".
                        double degree = _GradientColorUtility._position2degree(new List<double> { lg.x1, lg.y1, lg.x2, lg.y2 });

                        string colorStopStr = _formatColorStops(lg.colorStops);

                        return $"linear-gradient(" +
                               $"{degree.toFixed(digits)}deg, {colorStopStr}" +
                               $")";
                    }
                    return null;
                }
                else if (color is IRadialGradientColor)
                {
                    IRadialGradientColor rg = color as IRadialGradientColor;

                    string center = _formatPosition(rg.center);
                    string shape = _getRadialShape(rg.center, rg.radius);
                    string colorStopStr = _formatColorStops(rg.colorStops);

                    // When the radius matches no named extent, both the shape and the "at" keyword
                    // are left out, e.g. "radial-gradient(25% 75%, red 0%, blue 100%)".
                    if (shape == null)
                    {
                        return $"radial-gradient(" +
                               $"{center}" +
                               $", {colorStopStr}" +
                               $")";
                    }

                    // Example with a matched shape: "radial-gradient(circle at center, red 0%,
                    // blue 100%)".
                    return $"radial-gradient(" +
                           $"{shape}" +
                           $" at {center}" +
                           $", {colorStopStr}" +
                           $")";
                }
            }

            return null;
        }

        /// <summary>
        /// Joins stops as "color percent" pairs, with stop fractions scaled by 100, so stops (red,
        /// 0) and (blue, 1) give "red 0%, blue 100%". An empty list yields an empty string.
        /// </summary>
        private static string _formatColorStops(List<IColorStop> colorStops)
        {
            string str = "";
            for (int i = 0, count = colorStops.Count; i < count; i++)
            {
                string color = GrapeCity.DataVisualization.TypeScript.ArrayExtension.@get(colorStops, i).color;
                string stop = GrapeCity.DataVisualization.TypeScript.NumberExtension.toString(GrapeCity.DataVisualization.TypeScript.ArrayExtension.@get(colorStops, i).stop * 100) + "%";
                str = str + color + " " + stop + (i != count - 1 ? ", " : "");
            }
            return str;
        }

        /// <summary>
        /// Maps a radius, in the same 0 to 1 box units as center, to a CSS shape keyword by testing
        /// it against four distances in order. The nearest side gives "circle"; the nearest corner,
        /// farthest side and farthest corner give "ellipse"; no match gives null. The first match
        /// wins, so for center (0.5, 0.5) and radius 0.5 the side test returns "circle" even though
        /// the far-side distance is also 0.5.
        /// </summary>
        private static string _getRadialShape(IPoint center, double radius)
        {
            // Distance from center to the nearer left or right edge, e.g. x 0.2 gives 0.2 and x
            // 0.7 gives 0.3.
            double distanceX = GrapeCity.DataVisualization.TypeScript.Math.min(center.x, 1 - center.x);
            double distanceY = GrapeCity.DataVisualization.TypeScript.Math.min(center.y, 1 - center.y);

            double sideDistance = GrapeCity.DataVisualization.TypeScript.Math.min(distanceX, distanceY);
            if (_isNear(radius, sideDistance))
            {
                return "circle";
            }

            double cornerDistance = GrapeCity.DataVisualization.TypeScript.Math.sqrt(distanceX * distanceX + distanceY * distanceY);
            if (_isNear(radius, cornerDistance))
            {
                return "ellipse";
            }

            // 1 - distanceX is the distance to the farther vertical edge, so this picks the larger
            // of the two far-side distances.
            double farSideDistance = GrapeCity.DataVisualization.TypeScript.Math.max(1 - distanceX, 1 - distanceY);
            if (_isNear(radius, farSideDistance))
            {
                return "ellipse";
            }

            double farCornerDistance = GrapeCity.DataVisualization.TypeScript.Math.sqrt((1 - distanceX) * (1 - distanceX) + (1 - distanceY) * (1 - distanceY));
            if (!_isNear(radius, farCornerDistance))
            {
                // For center (0.2, 0.3) the four distances are 0.2, about 0.36, 0.8 and about
                // 1.06, so a radius of 0.6 is near none of them and gets no shape.
                return null;
            }

            return "ellipse";
        }

        /// <summary>
        /// Writes a 0 to 1 point as CSS percentages, e.g. (0.25, 0.75) gives "25% 75%". Only an
        /// exact (0.5, 0.5) becomes the keyword "center".
        /// </summary>
        private static string _formatPosition(IPoint point)
        {
            double x = point.x * 100;
            double y = point.y * 100;

            if (x == 50 && y == 50)
            {
                return "center";
            }

            string percent = GrapeCity.DataVisualization.TypeScript.NumberExtension.toString(x) + "%";
            string percent2 = GrapeCity.DataVisualization.TypeScript.NumberExtension.toString(y) + "%";

            return percent + " " + percent2;
        }

        /// <summary>
        /// Uses a fixed absolute tolerance of 0.1 with a strict comparison, so differences of 0.1
        /// or more are not near.
        /// </summary>
        private static bool _isNear(double value, double target)
        {
            double tolerance = 0.1;
            if (GrapeCity.DataVisualization.TypeScript.Math.abs(value - target) < tolerance)
            {
                return true;
            }
            return false;
        }
    }
}
