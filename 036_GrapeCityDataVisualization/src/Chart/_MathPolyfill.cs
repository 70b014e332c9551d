/*
 * Wraps an angle in radians into [0, 2π), correcting negative remainders.
 */
using System;



namespace GrapeCity.DataVisualization.Chart
{
	internal class _MathPolyfill
	{
		public static double normalizeAngle(double a)
		{
			var angle = (a + 20d * Math.PI) % (2 * Math.PI);

			if (angle < 0)
			{
				angle += 2 * Math.PI;
			}

			return angle;
		}
	}
}
