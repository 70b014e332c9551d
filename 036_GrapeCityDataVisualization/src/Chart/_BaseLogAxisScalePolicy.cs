/*
 * Computes data domains and tick positions for a logarithmic value axis. Domain methods wrap the
 * given bounds in a _DataDomain: custom bounds overwrite the computed ones, and an origin
 * stretches the range so that it is included. Nice min and max are rounded to powers of the base.
 * Major ticks are built for each integer exponent between the floored log of the minimum and the
 * ceiled log of the maximum. Minor ticks are empty here. The virtual min/max, tick and interface
 * lookup methods let subclasses replace those steps.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using Math = GrapeCity.DataVisualization.TypeScript.Math;
using GrapeCity.DataVisualization.Chart;

using System;
using System.Text;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public class _BaseLogAxisScalePolicy : ILogAxisScalePolicy, IAxisScalePolicy, IQueryInterface
	{

		public virtual IDataDomain calculateMinMax(double? min, double? max)
		{
			return new _DataDomain(min, max);
		}

		/// <summary>
		/// Goes through the virtual calculateMinMax first, so a subclass's padding still applies.
		/// Then each non-null custom bound overwrites its side; for example, data 3..50 with
		/// customMax 100 gives 3..100.
		/// </summary>
		public IDataDomain calculateCustomMinMax(double? min, double? max, double? customMin, double? customMax)
		{
			var dataDomain = calculateMinMax(min, max);
			if (customMin != null)
				dataDomain._min = customMin;
			if (customMax != null)
				dataDomain._max = customMax;
			return dataDomain;
		}

		/// <summary>
		/// A NaN origin leaves the range as it is, and so does an origin inside it; origin 0 with a
		/// range of 2..10 gives 0..10.
		/// </summary>
		public IDataDomain adjustMinMaxByOrigin(double min, double max, double origin)
		{
			if (!Functions.isNaN(origin))
			{
				if (origin < min)
					min = origin;
				else if (origin > max)
					max = origin;
			}
			return new _DataDomain(min, max);
		}
		//the logic follows EXCEL chart
		public double? calculateNiceMax(double max, double logBase)
		{
			double niceMax;
			double adjustment = Math.log(logBase);
			 //Excel compatiable
			if (logBase>1)
			{
				var logValue = Math.log(max) / adjustment - 80;;
				niceMax=Math.ceil(logValue);
				return Math.pow(logBase, niceMax);
			} else if (logBase<1)
			{
				//Excel compatiable
				var logValue = Math.floor(Math.log(max) / adjustment - 80);
				if (max <= 1)
					logValue = logValue<0 ? 0: logValue;//it is not nice, but Excel defines so.
				return Math.ceil(Math.pow(logBase, logValue));
			} 
			// A base of exactly 1, or NaN, takes neither branch and yields null.
			return null;
		}

		//the logic follows EXCEL chart
		public double? calculateNiceMin(double min, double logBase)
		{
			var adjustment = Math.log(logBase);
			if (logBase>1)
			{
				var logValue = Math.floor( Math.log(min) / adjustment + 80);
				return Math.pow(logBase, logValue);
			} else if (logBase<1)
			{
				var logValue = Math.abs(Math.ceil( Math.log(min) / adjustment - 80));
				return Math.pow(logBase, logValue);
			}
			return null;
		}
		public virtual List<double> generateMajorTicks(double min, double max, double logBase, double majorUnit)
		{
			var ticks = new List<double>();

			var adjustment = Math.log(logBase);
			// With base 10, min 3 and max 500, the exponents run from floor(0.48)=0 to
			// ceil(2.7)=3, so the candidates 1, 10, 100 and 1000 are tried and filtered to the
			// range.
			var logMin = (int)Math.floor(Math.log(min) / adjustment);
			var logMax = (int)Math.ceil(Math.log(max) / adjustment);
			double majorUnitValue = logBase;
			bool isDefaultMajorUnit = true;
			// Zero or a negative unit keeps the default mode; a positive unit below the base is
			// then raised to the base.
			if (majorUnit > 0)
			{
				isDefaultMajorUnit = false;
				majorUnitValue = majorUnit;
			}
			if (majorUnitValue < logBase)
			{
				majorUnitValue = logBase;
			}

			const int step = 1;
			for (int log = logMin; log <= logMax; log += step)
			{
				if (isDefaultMajorUnit)
				{
					double logValue = Math.pow(logBase, log);
					// In default mode the unit equals the base, so for a base above 1 only index 0
					// passes the test index*base < base-1; each exponent therefore emits just the
					// plain power.
					for (int customMajorTickIndex = 0; customMajorTickIndex * majorUnitValue < logBase - 1; customMajorTickIndex += 1)
					{
						var value = logValue * (1 + customMajorTickIndex * majorUnitValue);
						if (value >= min && value <= max)
						{
							if (customMajorTickIndex == 0)
								ticks.unshift(value);
							else
								ticks.push(value);
						}
					}
				}
				else
				{
					// Raises the custom unit, not the base, to the exponent; base 10 with unit 100
					// and exponents 0..3 tries 1, 100, 10000 and 1000000.
					double niceTick = Math.pow(majorUnitValue, log);
					if (niceTick >= min && niceTick <= max)
					{
						ticks.push(niceTick);
					}
				}
			}

			return ticks;
		}

		public virtual List<double> generateMinorTicks(double min, double max, double logBase, double minorUnit)
		{
			return new List<double>();
		}

		public IDataDomain calculateValueRange(double min, double max)
		{
			return new _DataDomain(min, max);
		}

		/// <summary>
		/// Matches only this class's own name; any other name gives null.
		/// </summary>
		public virtual IQueryInterface queryInterface(string name)
		{
			if (name == ("_BaseLogAxisScalePolicy"))
				return this;
			return null;
		}
	}
}
