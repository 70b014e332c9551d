using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using Math = GrapeCity.DataVisualization.TypeScript.Math;
using System;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public class _ExcelLogAxisScalePolicy : _BaseLogAxisScalePolicy, IAxisScalePolicyBuilder, IQueryInterface
	{
		public static readonly _ExcelLogAxisScalePolicy _excelLogAxisScalePolicy = new _ExcelLogAxisScalePolicy();

		public override IDataDomain calculateMinMax(double? min, double? max)
		{
			if (min == null && max == null)
			{
				min = 1;
				max = 1;
			}

			if (min == max)
			{
				min = Math.min(1, min);
				max = Math.max(1, max);
			}
			if (min != null && min > 1)
			{
				//the log scale starts at 1
				min = 1;
			}
			else if (max == null || max < 1)
			{
				max = 1;
			}
			return (new _DataDomain(min, max));
		}
		public override List<double> generateMajorTicks(double min, double max, double logBase, double majorUnit)
		{
			var ticks = new List<double>();
			double majorUnitValue = logBase;
			if (!double.IsNaN(majorUnit) && majorUnit > 0 && majorUnit != 1 &&
				majorUnit >= logBase) 
			{
				majorUnitValue = majorUnit;
			}
			if (majorUnitValue > 1)
			{
				double excelTickMark = min;
				while (excelTickMark <= max)
				{
					ticks.push(excelTickMark);
					excelTickMark *= majorUnitValue;
				}
			}else if(majorUnitValue<1)//not support log base < 1 Excel bug. when defining base<1 (some number between 0 and 1),  excel errors out when creating the chart.
			{
				double excelTickMark = min;
				while (excelTickMark <= max)
				{
					ticks.push(excelTickMark);
					excelTickMark /= majorUnitValue;
				}
				ticks.reverse();
			}
			return ticks;
		}

		public override List<double> generateMinorTicks(double min, double max, double logBase, double minorUnit)
		{
			var ticks = new List<double>();
			double adjustedMinorUnit = logBase;
			if (!double.IsNaN(minorUnit) && minorUnit > 0 && minorUnit != 1 && minorUnit >= logBase)
				adjustedMinorUnit = minorUnit;
			if (logBase > 1)
			{
				double minorStep;
				//Excel Bug, when the minor unit is larger than logbase, Excel uses Math.pow(logBase,3) to adjust, does not make sense. here we make it consistent.
				for (minorStep = Math.pow(logBase, 3); adjustedMinorUnit > minorStep; adjustedMinorUnit /= logBase) ;
				double excelDnaMinorTicks = min / logBase * adjustedMinorUnit;
				while (excelDnaMinorTicks <= max)
				{
					for (var j = 1; j < logBase; j += 1)
					{
						var tick = j * excelDnaMinorTicks;
						if (tick <= max && tick >= min)
						{
							ticks.push(j * excelDnaMinorTicks);
						}
						
					}
					excelDnaMinorTicks *= adjustedMinorUnit;
				}
			}//there is an excel bug when creating log bases <1, such as 0.5, we ignore here.
			return ticks;
		}
		public IAxisScalePolicy buildAxisScalePolicy(IAxisModel owner, GrapeCity.DataVisualization.Options.ValueScaleType scaleType)
		{
			if (scaleType == (Options.ValueScaleType.ExcelScale))
				return this;
			return null;
		}
		public override IQueryInterface queryInterface(string name)
		{
			if (name == ("_ExcelLogAxisScalePolicy"))
				return this;
			return base.queryInterface(name);
		}
	}
}
