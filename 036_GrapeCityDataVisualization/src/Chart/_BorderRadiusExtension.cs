using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;


using GrapeCity.DataVisualization.Options;
using static GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Static helpers that turn a rectangle and its border-radius options into the outline points
    /// of a rounded rectangle. Corner radii are scaled down together when they do not fit the
    /// sides.
    /// </summary>
    public class _BorderRadiusExtension
    {
        /// <summary>
        /// A percentage is applied to the side length `pixel`; any other type is taken as pixels.
        /// Either result is then divided by the overlap ratio from
        /// `_ratioOfConvertPercentageToPixel`. For example, a percentage of 0.2 on a width of 100
        /// with ratio 1 gives 20.
        /// </summary>
        public static double _getCssPixelValueWithRatio(IValueOption option, double pixel, double ratio)
        {
            if (option.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Percentage) return option.value * pixel / ratio;
            return option.value / ratio;
        }

        /// <summary>
        /// The radius counts as empty unless at least one of its two axes has a nonzero corner.
        /// </summary>
        public static bool _isEmpty(IBorderRadiusOption borderRadius)
        {
            if (borderRadius.horizontalRadius != null && !_isValueEmpty(borderRadius.horizontalRadius)) return false;
            if (borderRadius.verticalRadius != null && !_isValueEmpty(borderRadius.verticalRadius)) return false;
            return true;
        }

        /// <summary>
        /// Only an exact zero counts as empty, so a negative corner value makes the radius
        /// non-empty. The four corner options are dereferenced without null checks.
        /// </summary>
        public static bool _isValueEmpty(IBorderRadiusValueOption value)
        {
            if (value == null) return true;
            if (value.topLeft.value == 0 && value.topRight.value == 0 && value.bottomRight.value == 0
            && value.bottomLeft.value == 0) return true;
            return false;
        }

        /// <summary>
        /// Returns the factor every corner radius is divided by so that adjacent radii never
        /// overlap along a side. The result is never below 1.
        /// </summary>
        public static double _ratioOfConvertPercentageToPixel(IBorderRadiusOption value, double width, double height)
        {
            // Zero sides would divide by zero in the ratio below, so they are rejected together
            // with a null option.
            if (value == null || width == 0 || height == 0) throw new RuntimeError(ErrorCode._invalidParameterValue, value, width, height);
            if (_isValueEmpty(value.horizontalRadius) && _isValueEmpty(value.verticalRadius)) throw new RuntimeError(ErrorCode._invalidParameterValue, value);
            // Adds the two horizontal radii that share the top edge, and likewise for the bottom
            // edge. Left and right edges add the vertical radii against the height.
            double sizeX = _getSizeOnAxisX(value.horizontalRadius.topLeft, width) +
            _getSizeOnAxisX(value.horizontalRadius.topRight, width);
            double sizeBottom = _getSizeOnAxisX(value.horizontalRadius.bottomLeft, width) +
            _getSizeOnAxisX(value.horizontalRadius.bottomRight, width);
            double sizeLeft = _getSizeOnAxisX(value.verticalRadius.topLeft, height) +
            _getSizeOnAxisX(value.verticalRadius.bottomLeft, height);
            double sizeRight = _getSizeOnAxisX(value.verticalRadius.topRight, height) +
            _getSizeOnAxisX(value.verticalRadius.bottomRight, height);
            // Each side's requirement is at least the side itself, so sums that fit give a ratio
            // of exactly 1.
            double asize = System.Math.Max(height, System.Math.Max(sizeLeft, sizeRight));
            double lasize = System.Math.Max(width, System.Math.Max(sizeX, sizeBottom));
            // Worked example: width 100, top-left 60 px and top-right 50% (50 px) sum to 110. This
            // gives 110/100 = 1.1, and every radius is then divided by 1.1.
            return System.Math.Max(1, System.Math.Max(lasize / width, asize / height));
        }

        /// <summary>
        /// Builds the outline clockwise in eight segments: top edge, top-right corner, right edge,
        /// bottom-right corner, bottom edge, bottom-left corner, left edge, top-left corner. `size`
        /// is the total number of samples to spread over them.
        /// </summary>
        public static IPolyline _createPtsFromBorderRadiusRect(double x, double y, double w, double h,
            IBorderRadiusOption borderRadius, double size)
        {
            // Invalid or empty input yields an empty polyline instead of the exception
            // `_ratioOfConvertPercentageToPixel` would throw.
            if (borderRadius == null || w == 0 || h == 0) return new _Polyline(new List<double>(), new List<double>());
            if (_isValueEmpty(borderRadius.horizontalRadius) && _isValueEmpty(borderRadius.verticalRadius)) return new _Polyline(new List<double>(), new List<double>());
            double r = _ratioOfConvertPercentageToPixel(borderRadius, w, h);
            // Horizontal radii are measured against the width `w`.
            double tlr = _getCssPixelValueWithRatio(borderRadius.horizontalRadius.topLeft, w, r);
            double trr = _getCssPixelValueWithRatio(borderRadius.horizontalRadius.topRight, w, r);
            double brr = _getCssPixelValueWithRatio(borderRadius.horizontalRadius.bottomRight, w, r);
            double blr = _getCssPixelValueWithRatio(borderRadius.horizontalRadius.bottomLeft, w, r);
            // Vertical radii are measured against the height `h`.
            double tlub = _getCssPixelValueWithRatio(borderRadius.verticalRadius.topLeft, h, r);
            double trub = _getCssPixelValueWithRatio(borderRadius.verticalRadius.topRight, h, r);
            double brub = _getCssPixelValueWithRatio(borderRadius.verticalRadius.bottomRight, h, r);
            double blub = _getCssPixelValueWithRatio(borderRadius.verticalRadius.bottomLeft, h, r);
            // The weights give each corner 16 times the samples of a straight edge. With `size`
            // 68, each edge gets 1 sample and each corner gets 16.
            List<double> lerpSizes = _CurveLerp._getAppropriateLerpSizes(size,
            new List<double>()
            {
            1, 16,
           1, 16,
           1, 16,
           1, 16
            });
            // X and y curves are paired by index. Each corner is a quadratic curve whose control
            // point is the rectangle's own corner.
            List<ICurveLerp> xLerps = new List<ICurveLerp>()
            {
            new _LinearCurveLerp(x + tlr, x + w - trr),
            new _QuadBezierCurveLerp(x + w - trr, x + w, x + w),
            new _LinearCurveLerp(x + w, x + w),
            new _QuadBezierCurveLerp(x + w, x + w, x + w - brr),
            new _LinearCurveLerp(x + w - brr, x + blr),
            new _QuadBezierCurveLerp(x + blr, x, x),
            new _LinearCurveLerp(x, x),
            new _QuadBezierCurveLerp(x, x, x + tlr)
            };
            List<ICurveLerp> yLerps = new List<ICurveLerp>()
            {
            new _LinearCurveLerp(y, y),
            new _QuadBezierCurveLerp(y, y, y + trub),
            new _LinearCurveLerp(y + trub, y + h - brub),
            new _QuadBezierCurveLerp(y + h - brub, y + h, y + h),
            new _LinearCurveLerp(y + h, y + h),
            new _QuadBezierCurveLerp(y + h, y + h, y + h - blub),
            new _LinearCurveLerp(y + h - blub, y + tlub),
            new _QuadBezierCurveLerp(y + tlub, y, y)
            };
            List<double> xPts = new List<double>();
            List<double> yPts = new List<double>();
            // Both lists use the same sample count per segment, and `_lerpBy`'s output length
            // depends only on that count, so xPts and yPts stay index-aligned. Each segment's end
            // point is sampled again as the next segment's start.
            for (var i = 0; i < 8; i += 1)
            {
                xPts.push(_CurveLerp._lerpBy(xLerps[i], lerpSizes[i]).toArray());
                yPts.push(_CurveLerp._lerpBy(yLerps[i], lerpSizes[i]).toArray());
            }
            return new _Polyline(xPts, yPts);
        }

        /// <summary>
        /// Same percentage-or-pixel conversion as `_getCssPixelValueWithRatio` without the ratio,
        /// and it is used for both axes.
        /// </summary>
        private static double _getSizeOnAxisX(IValueOption a, double b)
        {
            if (a.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Percentage) return a.value * b;
            return a.value;
        }
    }
}

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// One-axis cubic Bézier. X and y are interpolated by separate instances.
    /// </summary>
    public class _CubicBezierCurveLerp : ICurveLerp
    {
        public double p1 { get; private set; }
        public double p2 { get; private set; }
        public double p3 { get; private set; }
        public double p4 { get; private set; }

        public _CubicBezierCurveLerp(double p1, double p2, double p3, double p4)
        {
            this.p1 = p1;
            this.p2 = p2;
            this.p3 = p3;
            this.p4 = p4;
        }

        public double _lerp(double t)
        {
            return _CurveLerp._cubicBezier(this.p1, this.p2, this.p3, this.p4, t);
        }
    }
}

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Scalar interpolation helpers built by de Casteljau's nesting of linear interpolation.
    /// </summary>
    public class _CurveLerp
    {
        public static double _linear(double p1, double p2, double t)
        {
            return p1 + (p2 - p1) * t;
        }

        /// <summary>
        /// Example: `_quadBezier(0, 10, 10, 0.5)` gives `_linear(5, 10, 0.5)`, which is 7.5.
        /// </summary>
        public static double _quadBezier(double p1, double p2, double p3, double t)
        {
            return _linear(_linear(p1, p2, t), _linear(p2, p3, t), t);
        }

        public static double _cubicBezier(double p1, double p2, double p3, double p4, double t)
        {
            return _quadBezier(_linear(p1, p2, t), _linear(p2, p3, t), _linear(p3, p4, t), t);
        }

        /// <summary>
        /// Splits `total` samples across segments in proportion to `weights`. Each share is
        /// floored, and the leftover samples are handed out one at a time to random segments, so
        /// repeated calls can return different lists.
        /// </summary>
        public static List<double> _getAppropriateLerpSizes(double total, List<double> weights)
        {
            double sum = weights.reduce((a, b) => a + b, 0);
            List<double> sizes = weights.map(a => a / sum);
            List<double> sampleCounts = new List<double>();
            foreach (double size in sizes)
            {
                // Example: total 100 with weights 1,16 ×4 floors to 1 and 23 per pair, a sum of
                // 96, which leaves 4 for the loop below.
                sampleCounts.push(floor(size * total));
            }
            double remain = total - sampleCounts.reduce((a, b) => a + b, 0);
            int dist = sampleCounts.Count;
            while (remain > 0)
            {
                double r = floor(random() * dist);
                sampleCounts.set(r, sampleCounts.get(r) + 1);
                remain -= 1;
            }
            return sampleCounts;
        }

        /// <summary>
        /// Samples the curve from t=0 towards t=1 with evenly spaced steps until `size` values
        /// exist. At least one value is always returned, even for `size` 0.
        /// </summary>
        public static List<double> _lerpBy(ICurveLerp lerp, double size)
        {
            double step = _CurveLerp._getStep(size);
            List<double> samples = new List<double>();
            double t = 0;
            do
            {
                samples.push(lerp._lerp(t));
                // Stopping here keeps the count at `size` even when floating-point error would
                // allow one more step.
                if (!(samples.Count < size)) return samples;
                t += step;
            } while (t <= 1);
            // Reached only when accumulated steps overshoot 1 before the count is met, so the
            // curve's end point is still included. For example, `size` 2.5 returns three samples.
            samples.push(lerp._lerp(1));
            return samples;
        }

        private static double _getStep(double a)
        {
            // Below 2 samples the step covers the whole curve in one jump, so at most the two
            // endpoints are produced.
            if (a < 2) return 1;
            return 1 / (a - 1);
        }
    }
}
