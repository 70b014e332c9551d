/*
 * Numeric helpers that sample a float function at fixed or subdivided steps. Extremums walks
 * consecutive samples, remembers whether the curve last rose or fell, and yields an estimated
 * point each time that direction flips. Min scans for the lowest sample. Range yields evenly
 * spaced abscissas including both ends, and both Length overloads map them through a parametric
 * curve and sum straight segment lengths via LengthPointsList; the adaptive overload keeps halving
 * segments until the total settles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class FunctionSampler
	{
		public static IEnumerable<PointF> Extremums(float rangeStart, float rangeEnd, Func<float, float> func, float step, float precision)
		{
			if (rangeEnd - rangeStart < double.Epsilon)
				throw new ArgumentOutOfRangeException(nameof(rangeEnd));
			if (step < double.Epsilon)
				throw new ArgumentOutOfRangeException(nameof(step));
			if (precision < double.Epsilon)
				throw new ArgumentOutOfRangeException(nameof(precision));

			// Stays null until the first change larger than precision; true means the curve is
			// rising, false means falling.
			bool? lastStatus = null;

			var p1 = func(rangeStart);
			// While consecutive samples differ by at most precision the curve is treated as flat:
			// valuePinned is set and pinX1/pinY1 keep the point where that flat run began.
			var valuePinned = false;

			// With pinned values.
			float pinX1 = 0;
			float pinY1 = 0;

			for (var x2 = rangeStart + step; x2 <= rangeEnd; x2 += step)
			{
				var p2 = func(x2);
				var delta = p2 - p1;
				var absd = Math.Abs(delta);
				if (lastStatus.HasValue)
				{
					if (absd > precision)
					{
						// Example with f(x) = -(x-2)^2, step 1, precision 0.5 from x=0: deltas 3
						// and 1 mark rising, then at x2=3 the delta is -1, the direction flips and
						// (2.5, -0.5) is yielded, the midpoint of the last segment; after a flat
						// run the midpoint is taken from the pinned start instead.
						if (lastStatus.Value != delta > precision)
						{
							yield return valuePinned
								? new PointF((x2 + pinX1) / 2f, (p2 + pinY1) / 2f)
								: new PointF(x2 - step / 2f, (p2 + p1) / 2f);
						}
						valuePinned = false;
					}
					else if (!valuePinned)
					{
						valuePinned = true;
						pinX1 = x2 - step;
						pinY1 = p1;
					}
				}

				// A flat step never changes the stored direction, so a plateau between two rises
				// yields no point.
				if (!valuePinned)
				{
					if (delta > precision)
						lastStatus = true;
					else if (delta < -precision)
						lastStatus = false;
				}

				p1 = p2;
			}
		}

		public static System.Drawing.PointF Min(float rangeStart, float rangeEnd, Func<float, float> f, float step)
		{
			if (rangeEnd - rangeStart < double.Epsilon)
				throw new ArgumentOutOfRangeException(nameof(rangeEnd));
			if (step < double.Epsilon)
				throw new ArgumentOutOfRangeException(nameof(step));

			var min = float.NaN;
			var pos = rangeStart;
			for (float x = rangeStart; x <= rangeEnd; x += step)
			{
				var curY = f(x);
				// min starts as NaN, so the first comparison is false and the first sample is
				// always taken; on ties the earlier x is kept.
				if (curY >= min)
					continue;

				pos = x;
				min = curY;
			}
			return new PointF(pos, min);
		}

		public static float Length(Func<float, PointF> f, float rangeStart, float rangeEnd, int pointsCount)
			=> LengthPointsList(Range(rangeStart, rangeEnd, pointsCount).Select(x => f(x)));

		public static IEnumerable<float> Range(float rangeStart, float rangeEnd, int pointsCount)
		{
			var delta = rangeEnd - rangeStart;
			if (delta < double.Epsilon)
				yield break;

			// pointsCount interior points give pointsCount+1 intervals, e.g. 0..3 with 2 yields 0,
			// 1, 2, 3; the last value is rangeEnd itself so rounding in i*step cannot miss the
			// end.
			var step = (rangeEnd - rangeStart) / (pointsCount + 1);
			for (int i = 0; i <= pointsCount + 1; i++)
				yield return i == pointsCount + 1 ? rangeEnd : rangeStart + i * step;
		}

		static float LengthPointsList(IEnumerable<PointF> points)
		{
			using (var e = points.GetEnumerator())
			{
				// Fewer than two points give length 0.
				if (!e.MoveNext())
					return 0;

				var cur = e.Current;
				var accum = 0f;
				while (e.MoveNext())
				{
					var cur2 = e.Current;
					accum += LengthPoints(cur, cur2);
					cur = cur2;
				}
				return accum;
			}
		}

		public static float Length(Func<float, PointF> f, float rangeStart, float rangeEnd, int startPoinsCount, float maxDelta)
		{
			double diff = rangeEnd - rangeStart;
			if (diff < double.Epsilon)
				throw new ArgumentOutOfRangeException(nameof(rangeEnd));
			if (startPoinsCount < 0)
				throw new ArgumentOutOfRangeException(nameof(startPoinsCount));
			if (maxDelta < double.Epsilon)
				throw new ArgumentOutOfRangeException(nameof(maxDelta));

			var points = new List<PointF>();
			points.AddRange(Range(rangeStart, rangeEnd, startPoinsCount).Select(x => f(x)));
			var curLenght = LengthPointsList(points);
			float delta = 0;
			do
			{
				// Each pass inserts the midpoint of every segment, doubling the segment count (2
				// start points become 3, then 5), and the loop ends once the total changes by no
				// more than maxDelta.
				var points2 = new List<PointF> { points[0] };
				var step = (rangeEnd - rangeStart) / (points.Count - 1);
				var x = rangeStart + step / 2;

				for (int i = 1; i < points.Count; ++i)
				{
					points2.Add(f(x));
					points2.Add(points[i]);
					x += step;
				}
				var curLengthT = LengthPointsList(points2);
				delta = Math.Abs(curLenght - curLengthT);
				curLenght = curLengthT;
				points = points2;
			} while (delta > maxDelta);
			return curLenght;
		}

		static float LengthPoints(PointF p1, PointF p2)
		{
			var xd = p2.X - p1.X;
			var yd = p2.Y - p1.Y;
			return (float)Math.Sqrt(xd * xd + yd * yd);
		}

	}
}
