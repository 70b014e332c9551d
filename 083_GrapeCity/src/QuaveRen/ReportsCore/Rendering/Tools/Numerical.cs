/*
 * Sampling-based numeric helpers over float functions. Extremums walks a function at a fixed step
 * and yields estimated turning points. Min returns the lowest sample on a grid. The Length
 * overloads approximate a parametric curve's length by summing chord lengths between sampled
 * points; the adaptive overload keeps halving the spacing until successive estimates differ by no
 * more than maxDelta.
 */
using GrapeCity.QuaveRen.Extensibility.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Tools
{
	internal static class Numerical
	{
		public static IEnumerable<PointFEx> Extremums(float rangeStart, float rangeEnd, Func<float, float> func, float step, float precision)
		{
			if (rangeEnd - rangeStart < Double.Epsilon) throw new ArgumentOutOfRangeException("rangeEnd");
			if (step < Double.Epsilon) throw new ArgumentOutOfRangeException("step");
			if (precision < Double.Epsilon) throw new ArgumentOutOfRangeException("precision");

			PointFEx lastExtremum;

			// Direction is first set by the first step that moves by more than precision, so no
			// extremum can be yielded before that.
			bool? lastDirection = null; // null - unknown, false - down, true - up
			float prevY = func(rangeStart);
			// set while consecutive values stay within precision of each other
			bool prevEquals = false;
			float prevEqualsStart = 0;
			float prevEqualsY = 0;

			for (var x = rangeStart + step; x <= rangeEnd; x += step)
			{
				var y = func(x);
				var delta = y - prevY;
				var deltaAbs = Math.Abs(delta);

				bool isUp;
				if (lastDirection != null)
				{
					// Only steps larger than precision can change direction; smaller steps start
					// or extend a flat run.
					if (deltaAbs > precision)
					{
						// Since |delta| > precision here, this is just the sign of delta.
						isUp = delta > precision;
						var isUpDirectionSwitch = lastDirection != isUp;
						if (isUpDirectionSwitch)
						{
							// output extremum
							lastExtremum = new PointFEx(
								prevEquals ? (x + prevEqualsStart) / 2 : x - step / 2,
								(prevEquals ? y + prevEqualsY : y + prevY) / 2);
							yield return lastExtremum;
						}
						prevEquals = false;
					}
					else if (!prevEquals)
					{
						prevEquals = true;
						// Records where the flat run began and its y value, which the next
						// extremum uses.
						prevEqualsStart = x - step;
						prevEqualsY = prevY;
					}
				}

				if (!prevEquals)
				{
					if (delta > precision) lastDirection = true;
					else if (delta < -precision) lastDirection = false;
				}

				prevY = y;
			}
		}

		public static PointFEx Min(float rangeStart, float rangeEnd, Func<float, float> f, float step)
		{
			if (rangeEnd - rangeStart < Double.Epsilon) throw new ArgumentOutOfRangeException("rangeEnd");
			if (step < Double.Epsilon) throw new ArgumentOutOfRangeException("step");

			var rmin = rangeStart;
			var min = float.NaN;
			for (var r = rangeStart; r <= rangeEnd; r += step)
			{
				var f1 = f(r);
				// Equal values keep the earlier r, so ties return the first position.
				if (!(f1 >= min)) // also true while min or f1 is NaN
				{
					rmin = r;
					min = f1;
				}
			}

			return new PointFEx(rmin, min);
		}

		public static float Length(Func<float, PointFEx> f, float rangeStart, float rangeEnd, int pointsCount)
		{
			return Length(Range(rangeStart, rangeEnd, pointsCount).Select(x => f(x)));
		}

		/// <summary>
		/// Returns evenly spaced values from the specified range, starting with its start point.
		/// </summary>
		/// <param name="rangeStart">Start of range</param>
		/// <param name="rangeEnd">End of range</param>
		/// <param name="pointsCount">Quantity of points between the start and the end of range</param>
		/// <returns>Values from range</returns>
		public static IEnumerable<float> Range(float rangeStart, float rangeEnd, int pointsCount)
		{
			if (rangeEnd - rangeStart < Double.Epsilon) yield break;

			// Example: Range(0, 1, 3) gives deltaX 0.25 and yields 0, 0.25, 0.5, 0.75, 1, which is
			// pointsCount + 2 values.
			var deltaX = (rangeEnd - rangeStart) / (pointsCount + 1);

			for (var x = rangeStart; x <= rangeEnd; x += deltaX) yield return x;
		}

		private static float Length(IEnumerable<PointFEx> points)
		{
			using (var e = points.GetEnumerator())
			{
				// An empty or single-point sequence has length 0.
				if (!e.MoveNext())
					return 0;
				var prev = e.Current;
				var length = 0f;
				while (e.MoveNext())
				{
					var curr = e.Current;
					length += GetDistance(prev, curr);
					prev = curr;
				}
				return length;
            }
        }

		public static float Length(Func<float, PointFEx> f, float rangeStart, float rangeEnd, int startPoinsCount, float maxDelta)
		{
			if (rangeEnd - rangeStart < Double.Epsilon) throw new ArgumentOutOfRangeException("rangeEnd");
			if (startPoinsCount < 0) throw new ArgumentOutOfRangeException("startPoinsCount");
			if (maxDelta < Double.Epsilon) throw new ArgumentOutOfRangeException("maxDelta");

			var points = new List<PointFEx>();
			// With startPoinsCount 0 this samples only the two ends of the range.
			points.AddRange(Range(rangeStart, rangeEnd, startPoinsCount).Select(x => f(x)));

			var len = Length(points);
			var delta = 0f;
			do
			{
				// Each pass turns n points into 2n - 1 by inserting a point between each existing
				// pair. It assumes the points are evenly spaced from rangeStart to rangeEnd.
				var newPoints = new List<PointFEx> { points[0] };
				
				var deltaX = (rangeEnd - rangeStart) / (points.Count - 1);

				// Здесь вычисляем не интеграл по X, а "интеграл" по линии, то есть просто длину

				var x = rangeStart + deltaX / 2.0f;
				// The first midpoint is at rangeStart + deltaX / 2; for example, points at 0 and 1
				// give a new sample at 0.5.
				for (var i = 1; i < points.Count; i++)
				{
					newPoints.Add(f(x));
					newPoints.Add(points[i]);

					x += deltaX;
				}

				var newLen = Length(newPoints);
				// The loop always runs at least once and stops when one refinement changes the
				// length by no more than maxDelta.
				delta = Math.Abs(len - newLen);
				len = newLen;
				points = newPoints;
			} while (delta > maxDelta);

			return len;
		}

		private static float GetDistance(PointFEx p1, PointFEx p2)
		{
			var dx = p2.X - p1.X;
			var dy = p2.Y - p1.Y;
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}
	}
}
