/*
 * Supplies the linear scale policy for Y axes. buildAxisScalePolicy hands out the shared instance
 * only for the LinearAxis scale type on a Y axis. calculateMinMax pads the data range before
 * wrapping it: an empty or single-value range is widened to include zero, and an all-positive or
 * all-negative range is pushed toward zero by a fraction of its span without crossing zero.
 */
using GrapeCity.DataVisualization.TypeScript;
using Math = GrapeCity.DataVisualization.TypeScript.Math;
using GrapeCity.DataVisualization.Chart;
using System;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public class _YLinearAxisScalePolicy : _BaseLinearAxisScalePolicy, IAxisScalePolicyBuilder, IQueryInterface
	{
		public static readonly _YLinearAxisScalePolicy _yLinearAxisScalePolicy = new _YLinearAxisScalePolicy();
		public override IDataDomain calculateMinMax(double? min, double? max)
		{
			double? dataMin;
			if (min == null && max == null)
			{
				min = 0;
				max = 0;
			}
			// Both null becomes 0..0, and a single value 5..5 becomes 0..5.
			if (min == max)
			{
				min = Math.min(0, min);
				max = Math.max(0, max);
			}
			// With min 10 and max 63 the span 53 gives a pad of 1, so min becomes 9; with min 0.5
			// and max 53.5 the min would fall to -0.5 and is clamped to 0.
			dataMin = ((max != null ? max.Value : 0) - (min != null ? min.Value : 0)) / 53;
			if (min != null && min > 0)
			{
				min = min - dataMin;
				if (min < 0)
				{
					min = 0;
				}
			}
			else if (max != null && max < 0)
			{
				// With min -63 and max -10 the pad of 1 moves max to -9.
				max = max + dataMin;
				if (max > 0)
				{
					max = 0;
				}
			}
			return (new _DataDomain(min, max));
		}
		public IAxisScalePolicy buildAxisScalePolicy(IAxisModel owner, Options.ValueScaleType scaleType)
		{
			if (scaleType == Options.ValueScaleType.LinearAxis && owner.axisType == global::GrapeCity.DataVisualization.Options.AxisType.Y)
				return this;
			return null;
		}

		/// <summary>
		/// Answers its own name, otherwise defers to the base class lookup.
		/// </summary>
		public override IQueryInterface queryInterface(string name)
		{
			if (name == ("_YLinearAxisScalePolicy"))
				return this;
			return base.queryInterface(name);
		}
	}
}
