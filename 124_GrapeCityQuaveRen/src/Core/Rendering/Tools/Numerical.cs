using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Tools
{
	/// <summary>
	/// Numeric scans over float functions with a fixed step. Accumulating x by repeated addition
	/// can drift, so the last sample may fall just short of rangeEnd.
	/// </summary>
	internal static class Numerical
	{
		/// <summary>
		/// Only the built-in integral and floating types and decimal count; char, bool, enums and
		/// numeric strings are no numbers.
		/// </summary>
		internal static bool IsNumber(this object value)
		{
			return value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint
				|| value is long || value is ulong || value is float || value is double || value is decimal;
		}

		#region Find Local Extremums

		/// <summary>
		/// Search for local Minimums and Maximums of the function on set range.
		/// Find points where function's monotonitics changes.
		/// like square parabolae has single extrimum - minimum in (0,0):
		/// y = x^2
		/// more complex function could have many extremums:
		/// y = 0.01x^3 - x^2 - 10x - 10
		/// </summary>
		/// <param name="rangeStart">start x coordinate of the range</param>
		/// <param name="rangeEnd">end x coordinate of the range</param>
		/// <param name="func">function</param>
		/// <param name="step">argument(x) step for scanning function</param>
		/// <param name="precision">presict distance between y-s function can have</param>
		public static IEnumerable<PointF> Extremums(float rangeStart, float rangeEnd, Func<float, float> func, float step, float precision)
		{
			if (rangeEnd - rangeStart < double.Epsilon)
				throw new ArgumentOutOfRangeException(nameof(rangeEnd));

			if (step < double.Epsilon)
				throw new ArgumentOutOfRangeException(nameof(step));

			if (precision < double.Epsilon)
				throw new ArgumentOutOfRangeException(nameof(precision));

			// isGrowth stays null until the first change larger than precision, so a flat start
			// reports no extremum.
			bool? isGrowth = null;
			float prevY = func(rangeStart);
			bool isPlain = false;
			float plainStartX = 0;
			float plainStartY = 0;
			for (float x = rangeStart + step; x <= rangeEnd; x += step)
			{
				float y = func(x);
				var deltaY = y - prevY;
				var deltaYAbs = Math.Abs(deltaY);
				if (isGrowth != null)
				{
					if (deltaYAbs > precision)                                      // is it extremum or plain?
					{
						// The direction flips when a large change opposes the last known trend.
						// After a plain, the reported point is the middle of the flat stretch, for
						// example a plain from x=2 to a rise at x=5 gives x=3.5.
						if (isGrowth.Value != deltaY > precision)
						{
							yield return isPlain
								// for plains - return middle point of the segments
								? new PointF((x + plainStartX) / 2, (y + plainStartY) / 2)
								// for extremums - point x - step/2 (in the middle of scanning), y = middle between prevY and y
								: new PointF(x - step / 2, (y + prevY) / 2);
						}

						isPlain = false;
					}
					else
					{
						// A plain starts at the previous sample, because that is where the changes
						// first fell within precision.
						if (!isPlain)   // beginning of plain
						{
							isPlain = true;
							plainStartX = x - step;
							plainStartY = prevY;
						}
					}
				}

				// The trend is frozen across a plain, so a rise-plain-rise shape reports nothing
				// and a rise-plain-fall shape reports one point.
				if (!isPlain)	// do not change growth on plain
				{
					if (deltaY > precision)
						isGrowth = true;
					else if (deltaY < -precision)
						isGrowth = false;
				}

				prevY = y;
			}
		}

		#endregion

		#region Find Min

		/// <summary>
		/// Find Minimum value in specified range.
		/// If there are multiple minimum values, the first will be returned.
		/// </summary>
		/// <param name="rangeStart">start x coordinate of the range</param>
		/// <param name="rangeEnd">end x coordinate of the range</param>
		/// <param name="f">function</param>
		/// <param name="step">argument(x) step for scanning function</param>
		public static PointF Min(float rangeStart, float rangeEnd, Func<float, float> f, float step)
		{
			if (rangeEnd - rangeStart < double.Epsilon)
				throw new ArgumentOutOfRangeException(nameof(rangeEnd));

			if (step < double.Epsilon)
				throw new ArgumentOutOfRangeException(nameof(step));

			var xRes = rangeStart;
			// Starting from NaN makes !(y >= yRes) true on the first sample. A NaN y also replaces
			// the current result, and the sample after it always wins.
			var yRes = float.NaN;
			for (var x = rangeStart; x <= rangeEnd; x += step)
			{
				var y = f(x);
				// Only strictly smaller values replace the result, so the first of several equal
				// minimums is kept.
				if (!(y >= yRes))
				{
					xRes = x;
					yRes = y;
				}
			}

			return new PointF(xRes, yRes);
		}

		#endregion

		#region Count Curve Length

		/// <summary>
		/// Sum length of lines with known points p1,p2 .. pn on curve f
		/// </summary>
		/// <param name="f">curve function</param>
		/// <param name="rangeStart">start range</param>
		/// <param name="rangeEnd">end range</param>
		/// <param name="pointsCount">points number that devide curve</param>
		public static float Length(Func<float, PointF> f, float rangeStart, float rangeEnd, int pointsCount)
		{
			return Length(Range(rangeStart, rangeEnd, pointsCount).Select(x => f(x)));
		}

		/// <summary>
		/// Returns x coordinates that split the range into pointsCount + 1 equal steps.
		/// </summary>
		/// <param name="rangeStart">start range</param>
		/// <param name="rangeEnd">end range</param>
		/// <param name="pointsCount">points number that devide curve</param>
		public static IEnumerable<float> Range(float rangeStart, float rangeEnd, int pointsCount)
		{
			if (rangeEnd - rangeStart < double.Epsilon)
				yield break;

			// pointsCount + 1 intervals. For example 0..10 with 4 points gives step 2 and yields
			// 0, 2, 4, 6, 8, 10, which is the end points plus pointsCount inner points.
			float step = (rangeEnd - rangeStart) / (pointsCount + 1);
			for (int i = 0; i <= pointsCount + 1; i++)
				yield return i == pointsCount + 1 ? rangeEnd : rangeStart + i * step;
		}


		/// <summary>
		/// Sums length of segments of path, that consists of points.
		/// </summary>
		private static float Length(IEnumerable<PointF> points)
		{
			// Fewer than two points give length 0.
			using (var enumerator = points.GetEnumerator())
			{
				if (!enumerator.MoveNext())
					return 0;

				var prevPoint = enumerator.Current;
				var length = 0f;
				while (enumerator.MoveNext())
				{
					var point = enumerator.Current;
					length += GetDistance(prevPoint, point);

					prevPoint = point;
				}

				return length;
			}
		}


		/// <summary>
		/// Counts length of the curve f on the range, refining points until the length changes by no more than maxDelta.
		/// </summary>
		/// <remarks>
		/// The algorithm takes number of points on function: startPointsCount(more is better).
		/// After that it devides the curve to segments and adds middle points, count number length, compares it
		/// with previous length(on first itteration previous is startPoinsCount).
		/// If the difference between them more than maxDelta, repeat the procedure.
		/// The cavitets of algorithm: Judder appears when to many points already added(just remove them, or reduce maxDelta argument).
		/// Cyclic appears if function is vary stiff and function is not continious.
		/// </remarks>
		public static float Length(Func<float, PointF> f, float rangeStart, float rangeEnd, int startPoinsCount, float maxDelta)
		{
			// Each pass halves every segment. For example 3 points become 5, then 9. The loop
			// stops when the length changes by no more than maxDelta.
			if (rangeEnd - rangeStart < double.Epsilon)
				throw new ArgumentOutOfRangeException(nameof(rangeEnd));

			if (startPoinsCount < 0)
				throw new ArgumentOutOfRangeException(nameof(startPoinsCount));

			if (maxDelta < double.Epsilon)
				throw new ArgumentOutOfRangeException(nameof(maxDelta));

			var lastPoints = new List<PointF>();
			lastPoints.AddRange(Range(rangeStart, rangeEnd, startPoinsCount).Select(x => f(x)));
			var lastLength = Length(lastPoints);
			float delta = 0;
			do
			{
				var currentPoints = new List<PointF> { lastPoints[0] };
				// Assumes the previous points are evenly spaced from rangeStart to rangeEnd. If
				// Range lost its last sample to rounding, the new midpoints drift.
				var step = (rangeEnd - rangeStart) / (lastPoints.Count - 1);
				// Midpoints are placed between consecutive old points, interleaved with them, so
				// the point order stays sorted by x.
				var x = rangeStart + step / 2;
				for (int i = 1; i < lastPoints.Count; i++)
				{
					currentPoints.Add(f(x));
					currentPoints.Add(lastPoints[i]);
					x += step;
				}

				var newLength = Length(currentPoints);
				delta = Math.Abs(lastLength - newLength);
				lastLength = newLength;
				lastPoints = currentPoints;
			}
			while (delta > maxDelta);

			return lastLength;
		}

		#endregion

		#region Helpers

		private static float GetDistance(PointF p1, PointF p2)
		{
			float dy = p2.Y - p1.Y;
			float dx = p2.X - p1.X;
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}

		#endregion

	}
}
