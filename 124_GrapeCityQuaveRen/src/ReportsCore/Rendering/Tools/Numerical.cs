using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Tools
{
    internal static class Numerical
    {
        /// <summary>
        /// Finds all extremum points of the <see cref="func"/> on the range from <see cref="rangeStart"/> to <see cref="rangeEnd"/>.
        /// Accuracy depends on <see cref="step"/> and <see cref="precision"/> parameters.
        /// </summary>
        /// <param name="rangeStart">Left border of the range. Can be less then <see cref="rangeEnd"/> or greater - method will adjust for that</param>
        /// <param name="rangeEnd">Right border of the range. Can be less then <see cref="rangeStart"/> or greater - method will adjust for that</param>
        /// <param name="func">Function argument</param>
        /// <param name="step">Small constant to increse range value</param>
        /// <param name="precision">Affects extremum point detection accuracy. Small values may break method from finding extemums on very flat graphs.</param>
        public static IEnumerable<PointF> Extremums(float rangeStart, float rangeEnd, Func<float, float> func, float step, float precision)
        {
            // Because this is an iterator, these checks run at first enumeration, not at the call.
            // Each one requires a strictly positive difference or value.
            if (rangeEnd - rangeStart < Double.Epsilon)
                throw new ArgumentOutOfRangeException("rangeEnd");
            if (step < Double.Epsilon)
                throw new ArgumentOutOfRangeException("step");
            if (precision < Double.Epsilon)
                throw new ArgumentOutOfRangeException("precision");

            // Stays null until the first change larger than precision, so nothing is reported
            // before the curve first rises or falls.
            bool? sign = null;
            var y1 = func(rangeStart);
            var isPeakChecking = false;
            var peakStart = 0f;
            var peakStartFuncValue = 0f;

            for (var x2 = rangeStart + step; x2 <= rangeEnd; x2 += step)
            {
                var y2 = func(x2);
                var deltaY = y2 - y1;
                var deltaYabs = Math.Abs(deltaY);

                if (sign != null)
                {
                    if (deltaYabs > precision)
                    {
                        // When the direction reverses, report the midpoint of the flat run if one
                        // came before, else of the reversing step. Example: -(x-1)² on 0..2 with
                        // step 0.5 and precision 0.1 yields (1.25, -0.125).
                        if (sign.Value != deltaY > precision)
                        {
                            yield return isPeakChecking
                                ? new PointF((x2 + peakStart) / 2, (y2 + peakStartFuncValue) / 2)
                                : new PointF(x2 - step / 2, (y2 + y1) / 2);
                        }
                        isPeakChecking = false;
                    }
                    else
                    {
                        // Distance between points less than precision. Could be peak or flat field
                        if (!isPeakChecking)
                        {
                            // A run of steps that change by at most precision starts here. Its
                            // start is kept so that a plateau or rounded peak is reported at its
                            // middle.
                            isPeakChecking = true;
                            peakStart = x2 - step;
                            peakStartFuncValue = y1;
                        }
                    }
                }

                // The direction is frozen during a flat run. A plateau followed by further
                // movement the same way yields nothing.
                if (!isPeakChecking)
                {
                    if (deltaY > precision)
                    {
                        sign = true;
                    }
                    else if (deltaY < -precision)
                    {
                        sign = false;
                    }
                }
                y1 = y2;
            }
        }

        /// <summary>
        /// Samples from rangeStart in step increments and returns the first sample with the
        /// smallest value, so ties keep the earliest x. The checks throw at the call.
        /// </summary>
        public static PointF Min(float rangeStart, float rangeEnd, Func<float, float> f, float step)
        {
            if (rangeEnd - rangeStart < Double.Epsilon)
                throw new ArgumentOutOfRangeException("rangeEnd");
            if (step < Double.Epsilon)
                throw new ArgumentOutOfRangeException("step");

            // NaN marks "no sample yet", so the first sample is always taken. A NaN returned by f
            // is replaced by the next sample.
            float minX = rangeStart, minY = float.NaN;
            for (var x = rangeStart; x <= rangeEnd; x += step)
            {
                var y = f(x);
                if (float.IsNaN(minY) || y < minY)
                {
                    minX = x;
                    minY = y;
                }
            }
            return new PointF(minX, minY);
        }
        
        /// <summary>
        /// Returns custom parametric function length. This method is trivial, it uses to many points to gain more accuracy.
        /// To reduce points count and memory usage use <see cref="Length(Func{float,PointF}, float, float, int, float)"/> overload.
        /// </summary>
        /// <param name="f">Parametric function</param>
        /// <param name="rangeStart">Left border of function argument</param>
        /// <param name="rangeEnd">Right border of function argument</param>
        /// <param name="pointsCount">Number of points for length calculation</param>
        /// <returns>Length of the function</returns>
        public static float Length(Func<float, PointF> f, float rangeStart, float rangeEnd, int pointsCount)
        {
            // Points are produced lazily, and f is called once per point.
            return Length(Range(rangeStart, rangeEnd, pointsCount).Select(x => f(x)));
        }

        /// <summary>
        /// pointsCount counts interior points, so the spacing is range / (pointsCount + 1).
        /// Example: 0..1 with 3 gives spacing 0.25 and x = 0, 0.25, 0.5, 0.75, 1. The result is
        /// empty when rangeEnd does not exceed rangeStart.
        /// </summary>
        public static IEnumerable<float> Range(float rangeStart, float rangeEnd, int pointsCount)
        {
            if (rangeEnd - rangeStart < Double.Epsilon)
                yield break;

            float deltaX = (rangeEnd - rangeStart) / (pointsCount + 1);
            for (int i = 0; i <= pointsCount + 1; i++)
                yield return i == pointsCount + 1 ? rangeEnd : rangeStart + i * deltaX;
        }

        /// <summary>
        /// Sums the straight segment lengths between consecutive points, and fewer than two points
        /// give 0. The sequence is enumerated once.
        /// </summary>
        private static float Length(IEnumerable<PointF> points)
        {
            using (var e = points.GetEnumerator())
            {
                if (!e.MoveNext())
                    return 0;

                var start = e.Current;
                float length = 0;
                while (e.MoveNext())
                {
                    var end = e.Current;
                    length += GetDistance(start, end);
                    start = end;
                }
                return length;
            }
        }

        /// <summary>
        /// Returns custom parametric function length. Lenth calculation algorithm split the function onto <see cref="startPoinsCount"/> segments,
        /// and if calculation error is greater, then increase <see cref="startPoinsCount"/> by 1 and recalculate, and so on until calculation error is less then <see cref="maxDelta"/>.
        /// </summary>
        /// <param name="f">Parametric function</param>
        /// <param name="rangeStart">Left border of function argument</param>
        /// <param name="rangeEnd">Right border of function argument</param>
        /// <param name="startPoinsCount">Initial number of points for length calculation</param>
        /// <param name="maxDelta">Maximum allowed calculation error</param>
        /// <returns>Length of the function</returns>
        public static float Length(Func<float, PointF> f, float rangeStart, float rangeEnd, int startPoinsCount, float maxDelta)
        {
            if (rangeEnd - rangeStart < Double.Epsilon)
                throw new ArgumentOutOfRangeException("rangeEnd");
            if (startPoinsCount <= 0)
                throw new ArgumentOutOfRangeException("startPoinsCount");
            if (maxDelta < Double.Epsilon)
                throw new ArgumentOutOfRangeException("maxDelta");

            var points = new List<PointF>();
            // Split onto N points
            points.AddRange(Range(rangeStart, rangeEnd, startPoinsCount).Select(x => f(x)));

            float length = Length(points);
            float delta = 0;
            // Each pass inserts a sample midway between every neighbouring pair, so n points
            // become 2n - 1. The loop runs at least once and stops when two successive lengths
            // differ by at most maxDelta.
            do
            {
                var newPoints = new List<PointF> { points[0] };
                // The current points are taken as evenly spread over the whole range, and
                // midpoints start half a spacing in. Example: startPoinsCount 1 on 0..1 gives 0,
                // 0.5, 1, and the first pass adds 0.25 and 0.75.
                float deltaX = (rangeEnd - rangeStart) / (points.Count - 1);
                float lastX = rangeStart + deltaX / 2;
                for (int i = 1; i < points.Count; i++)
                {
                    newPoints.Add(f(lastX));
                    newPoints.Add(points[i]);
                    lastX += deltaX;
                }

                float newLength = Length(newPoints);
                delta = Math.Abs(length - newLength);
                length = newLength;

                points = newPoints;
            } while (delta > maxDelta);

            return length;
        }

        /// <summary>
        /// Euclidean distance, with the square root taken in double and then narrowed to float.
        /// </summary>
        private static float GetDistance(PointF p1, PointF p2)
        {
            float deltaX = p2.X - p1.X, deltaY = p2.Y - p1.Y;
            return (float)Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
        }
    }
}
