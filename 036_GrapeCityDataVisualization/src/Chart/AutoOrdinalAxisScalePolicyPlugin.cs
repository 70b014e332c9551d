/*
 * Picks the major tick spacing for ordinal axes so the number of ticks stays near a cap, and also
 * acts as the builder that supplies this policy. buildAxisScalePolicy hands back the instance
 * itself only for the Ordinal scale type. queryInterface answers for the builder and plugin names
 * and passes other names to the base class. The shared default instance caps ticks at 115.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.TypeScript;
using static GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
	public class AutoOrdinalAxisScalePolicyPlugin : _BaseOrdinalAxisScalePolicy, IAxisScalePolicyBuilder
	{
		public static readonly AutoOrdinalAxisScalePolicyPlugin defaultPlugin = new AutoOrdinalAxisScalePolicyPlugin(115);
		private readonly double maxTickNumber;

		public AutoOrdinalAxisScalePolicyPlugin(double maxTickNumber)
		{
			name = "auto";
			type = "ordinal";
			priority = 0;
			this.maxTickNumber = maxTickNumber;
		}

		public override double calculateMajorUnit(double min, double max)
		{
			//这里是按照刻度间隔为1来计算时的刻度个数
			var count = max - min + 1;

			var unit = 1D;
			// A cap of zero or less turns thinning off. For example, min 0 and max 299 with a cap
			// of 115 give a count of 300; 300/115 ≈ 2.6, which floors to a unit of 2.
			if(maxTickNumber > 0 && count > maxTickNumber)
			{
				unit = System.Math.Max(1, floor(new double?(count / maxTickNumber)));
			}
			
			return unit;
		}

		public string name { get; private set; }
		public string type { get; private set; }

		public double priority { get; private set; }

		public IAxisScalePolicy buildAxisScalePolicy(IAxisModel owner, GrapeCity.DataVisualization.Options.ValueScaleType scaleType)
		{
			return scaleType == GrapeCity.DataVisualization.Options.ValueScaleType.Ordinal? this: null;
		}

		public override IQueryInterface queryInterface(string name)
		{
			if(name == "IAxisScalePolicyBuilder" || name=="IPlugin")
			{
				return this;
			}

			return base.queryInterface(name);
		}
	}
}
