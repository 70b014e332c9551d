/*
 * Generates tick positions for numeric axes: one class handles logarithmic axes and the other
 * linear axes. Each class keeps its bounds from the constructor and caches the tick list on the
 * first call to _ticks. The logarithmic generator places one tick per power of the base plus minor
 * ticks between powers. The linear generator steps by a rounded interval and can add one tick at
 * each end to enclose the bounds.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using static System.Math;
using DataVisualization.plugins;
namespace DataVisualization.models
{
	/// <summary>
	/// 对数刻度生成器
	/// </summary>
	internal class _LogNumberTicksGenerator
	{
		private double ___logBase;
		private double ___minimum;
		private double ___maximum;
		private bool ___round;
		private double ___count;
		private double ___unit;
		List<double> ___ticks;

		public _LogNumberTicksGenerator(double logBase, double minimum, double maximum, bool round, double count)
		{
			___logBase = logBase;
			___minimum = minimum;
			___maximum = maximum;
			___round = round;
			___count = count;
		}
		/// <summary>
		/// With no argument this reads the unit. With an argument it stores the first value and
		/// clears the cached ticks when the value differs, so the next _ticks call recomputes.
		/// </summary>
		public double _unit(params double[] value)
		{
			if (value.Length == 0) { return ___unit; }
			if (___unit != value.FirstOrDefault())
			{
                ___unit = value.FirstOrDefault();
                ___ticks = null;
                return value.FirstOrDefault();
			}
			return value.FirstOrDefault();
		}
		public List<double> _ticks()
		{
			if (___ticks == null)
			{
				___ticks = _calculateTicks(_minimum(), _maximum());
			}
			return ___ticks;
		}

		protected double _logBase()
		{
			return ___logBase;
		}
		protected double _minimum()
		{
			return ___minimum;
		}
		protected double _maximum()
		{
			return ___maximum;
		}
		protected bool _round()
		{
			return ___round;
		}
		protected double _count()
		{
			return ___count;
		}
		/// <summary>
		/// Both bounds must be positive for the logarithms to be finite, and a unit of zero or less
		/// means steps of one. For base 10, bounds 1 to 100 and the default unit, powers 0 to 2 are
		/// walked with multipliers 1 to 9. This gives 100, 10, 1 first, because each power's j == 0
		/// tick is inserted at the front, followed by 2..9 and 20..90.
		/// </summary>
		protected List<double> _calculateTicks(double minimum, double maximum)
		{
			var result = new List<double>();
			var logBase = _logBase();
			var logBaseLog = Log(logBase);
			var st = Floor(Math.Log(_minimum()) / logBaseLog);
			var end = Ceiling(Math.Log(_maximum()) / logBaseLog);
			var unit = 1.0;
			if (_unit() > 0) {
				unit = _unit();
				// A unit above the base is lowered to the base.
				if (unit > logBase) {
					unit = logBase;
				}
			}
			var step = 1;
			for (var log = st; log <= end; log += step) {
				var minorBase = Math.Pow(logBase, log);
				for (var j = 0; j * unit < logBase - 1; j++) {
					var v = minorBase * (1 + j * unit);
					if (v >= _minimum() && v <= _maximum())
					{
						if (j == 0)
						{
							result.Insert(0, v);
						}
						else
						{
							result.Add(v);
						}
					}
				}
			}
			return result;
		}
	}
	internal class _NumberTicksGenerator 
	{
		private double ___minimum;
		private double ___maximum;
		private bool ___round;
		private double ___count;
		private double ___unit = double.NaN;
		List<double> ___ticks;
		public _NumberTicksGenerator(double minimum, double maximum, bool round, double count)
		{
			___minimum = minimum;
			___maximum = maximum;
			___round = round;
			___count = count;
		}
		/// <summary>
		/// Setting a unit here does not clear cached ticks, so set it before the first _ticks call.
		/// NaN means the unit is derived from the bounds and the count.
		/// </summary>
		public double _unit(params double[] value)
		{
			if (value.Length == 0) { return ___unit; }
			if (___unit != value.FirstOrDefault())
			{
				___unit = value.FirstOrDefault();
			}
			return value.FirstOrDefault();
		}
		public List<double> _ticks()
		{
			if (___ticks == null)
			{
				___ticks = _calculateTicks(_minimum(), _maximum());
			}
			return ___ticks;
		}

		protected double _minimum()
        {
            return ___minimum;
        }
        protected double _maximum()
        {
            return ___maximum;
        }
        protected bool _round()
        {
            return ___round;
        }
		protected double _count()
		{
			return ___count;
		}
		/// <summary>
		/// Equal bounds give a single tick. Otherwise the ticks are the unit's multiples from the
		/// first one at or above the minimum up to the maximum. With rounding on, one extra
		/// multiple is added below or above when a bound is not itself a tick. Example: minimum 3,
		/// maximum 27 and count 5 give unit 5 and ticks 0, 5, ..., 30.
		/// </summary>
		protected List<double> _calculateTicks(double minimum , double maximum)
		{
			List<double> result = new List<double>();
			if (minimum == maximum) { result.Add(minimum); }
			else
			{
				var unit = _unit();
				if (double.IsNaN(unit)) { unit = _calculateUnit(minimum, maximum, _count()); }
				var start = Ceiling(minimum / unit) * unit;
				if (_round() && start > minimum) { result.Add(start - unit); }
				while (start <= maximum)
				{
					result.Add(start);
					start += unit;
				}
				if (_round() && start - unit < maximum) { result.Add(start); }
			}
			return result;
		}

		private static string ___e10 = Sqrt(50).ToString();
		private static string ___e5 = Sqrt(10).ToString();
		private static string ___e2 = Sqrt(2).ToString();
		/// <summary>
		/// Rounds range / count to 1, 2, 5 or 10 times a power of ten by comparing its ratio to
		/// that power with sqrt(50), sqrt(10) and sqrt(2). For a range of 24 and a count of 5 the
		/// raw step is 4.8, which lies between sqrt(10) and sqrt(50), so the step is 5.
		/// </summary>
		private double _calculateUnit( double minimum,  double maximum,  double count)
		{
			var step0 = (maximum - minimum) / count;
			var step1 = Pow(10, Floor(Math.Log(step0) / Utils.LN10));
			var error = step0 / step1;
			if (error >= double.Parse(___e10)) { step1 *= 10; }
			else if (error >= double.Parse(___e5)) { step1 *= 5; }
			else if (error >= double.Parse(___e2)) { step1 *= 2; }
			return step1;
		}
	}
}
