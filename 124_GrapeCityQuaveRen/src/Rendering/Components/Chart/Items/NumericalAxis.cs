/*
 * Maps numbers, logarithmic values and OLE Automation dates onto a chart axis on top of the base
 * Axis. In logarithmic mode, non-positive bounds are clamped to a small positive floor, positions
 * come from ratios of natural logarithms, and ticks step by powers of ten. Otherwise the work is
 * left to the base class. ApplySmartAutoScale picks a "nice" tick step with GetNiceNumber, snaps
 * ActualMin and ActualMax to multiples of that step, and can reset NTicks and LabelFormat. Labels
 * are divided by LabelScale and formatted through the chart's ITextLayoutService.
 */
using System;
using System.Text;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Text;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal class NumericalAxis : Axis
	{
		private double _labelScale = 1;
		private bool _isDisplayScale = true;
		private bool _isLogarithmic;
		private bool _isDatetime;

		public NumericalAxis( ChartObject parent, AxisDirection axisDirection )
			: base(parent, axisDirection)
		{
		}

		/// <summary>
		/// Positive floor used in place of zero or negative bounds on a logarithmic axis, where the
		/// logarithm is undefined.
		/// </summary>
		private const double MIN_LOG_VALUE = 0.0001;

		public bool IsLogarithmic
		{
			get
			{
				return _isLogarithmic;
			}
			set
			{
				_isLogarithmic = value;
				// Turning the mode on re-clamps the bounds already set. Turning it off does not
				// restore the earlier values.
				if (_isLogarithmic && ActualMin <= 0)
					ActualMin = MIN_LOG_VALUE;
				if (_isLogarithmic && ActualMax <= 0)
					ActualMax = MIN_LOG_VALUE;
			}
		}

		public bool IsDateTime
		{
			get
			{
				return _isDatetime;
			}
			set
			{
				_isDatetime = value;
			}
		}

		public override double HoleValue
		{
			get
			{
				// An unset (NaN) hole value becomes 1 on a logarithmic axis and is stored through
				// the setter, so later reads go straight through the base.
				if (_isLogarithmic && Double.IsNaN(_holeValue))
					return HoleValue = 1;
				return base.HoleValue;
			}
			set { base.HoleValue = value; }
		}

		public double LabelScale
		{
			get
			{
				if (!IsDateTime)
					return _labelScale;
				return 1.0;
			}
			set
			{
				// 1000 gives exactly 3 and is accepted, while 500 gives 2.69 and throws. Negative
				// input gives NaN, which never equals itself, so it throws. Zero gives negative
				// infinity and passes.
				double scale = Math.Log10(value);
				if (Math.Round(scale, 0) != scale)
					throw new ArgumentException("LabelScale should be a whole degree of 10");

				_labelScale = value;
			}
		}

		public bool IsDisplayScale
		{
			get
			{
				return !IsDateTime && _isDisplayScale;
			}
			set
			{
				_isDisplayScale = value;
			}
		}

		public override double ActualMin
		{
			get { return base.ActualMin; }
			set
			{
				// Same clamp as IsLogarithmic applies, so any assignment on a logarithmic axis
				// keeps the minimum positive.
				if (IsLogarithmic && value <= 0)
				{
					base.ActualMin = MIN_LOG_VALUE;
					return;
				}
				base.ActualMin = value;
			}
		}

		public override double ActualMax
		{
			get { return base.ActualMax; }
			set
			{
				if (IsLogarithmic && value <= 0)
				{
					base.ActualMax = MIN_LOG_VALUE;
					return;
				}
				base.ActualMax = value;
			}
		}

		public override float ToWorldFromValue(double val, bool isClipped)
		{
			if (this.IsLogarithmic)
			{
				if (isClipped)
				{
					// Clipping clamps val into [Min, Max], with the lower end kept at least
					// double.Epsilon so the logarithm below stays defined.
					var min = Math.Max(Min, double.Epsilon);
					var max = Math.Max(Max, min);
					val = Math.Max(min, Math.Min(val, max));
				}

				float pos = 0.0f;

				// Values at or below Min stay at offset 0. Example: Min 1, Max 100, val 10 gives
				// ln10/ln100 = 0.5 of _scaleFactor.
				if (val > Min)
					pos = (float)((Math.Log(val) - Math.Log(Min)) / (Math.Log(Max) - Math.Log(Min)) * _scaleFactor);

				if (!Reversed)
					return _worldX1 + pos;
				return _worldX2 - pos;
			}

			return base.ToWorldFromValue(val, isClipped);
		}

		/// <summary>
		/// Linear mode splits x into a fraction f in [1,10) times a power of ten. With round false
		/// it takes the smallest listed fraction at or above f, otherwise it buckets f by the
		/// thresholds. Example: 37 has f 3.7, which gives 5 and so 50.
		/// </summary>
		private double GetNiceNumber(double x, bool round)
		{
			// calculate exponent of x
			int exp = (int)Math.Floor(Math.Log10(x));
			double f = x / Math.Pow(10, exp);  // between 1 and 10
			double niceFrac;

			if (!IsLogarithmic)
			{
				if (round)
				{
					if (f < 1.5)
						niceFrac = 1;
					else if (f < 2.5)
						niceFrac = 2.5;
					else if (f < 3)
						niceFrac = 2;
					else if (f < 7)
						niceFrac = 5;
					else
						niceFrac = 10;
				}
				else
				{
					if (f <= 1)
						niceFrac = 1;
					else if (f <= 1.5)
						niceFrac = 1.5;
					else if (f <= 2)
						niceFrac = 2;
					else if (f <= 2.5)
						niceFrac = 2.5;
					else if (f <= 5)
						niceFrac = 5;
					else
						niceFrac = 10;
				}
			}
			else
			{
				// Logarithmic mode returns the power of ten at or below x, so 350 gives 100.
				var num = GetNumberOfDigits(x);
				return Math.Pow(10, num);
			}

			return niceFrac * Math.Pow(10, exp);
		}

		/// <summary>
		/// Calculates ActualMin, ActualMax values, number of ticks and labels format by min, max and AutoScale
		/// </summary>
		/// <param name="min">Min value of the chart's series</param>
		/// <param name="max">Max value of the chart's series</param>
		public void ApplySmartAutoScale(double min, double max)
		{
			AutoScaleType autoScaleType = AutoScale;
			bool isAutoScaleMin = (autoScaleType & AutoScaleType.Min) != 0;
			bool isAutoScaleMax = (autoScaleType & AutoScaleType.Max) != 0;
			bool isAutoScaleMajorTick = (autoScaleType & AutoScaleType.MajorTick) != 0;

			var minMax = Math.Abs(max - min);

			// If only the maximum is automatic and the fixed minimum lies above the data, the
			// minimum drops to the data maximum so the range is not inverted.
			if (!isAutoScaleMin && isAutoScaleMax && ActualMin > max)
				ActualMin = max;

			if (!isAutoScaleMax && isAutoScaleMin && ActualMax < min)
				ActualMax = min;

			double majorTickStep;
			if (isAutoScaleMajorTick)
			{
				if (isAutoScaleMin && isAutoScaleMax)
				{
					if (min < max)
					{
						// Example: min 0, max 87, NTicks 5. The range rounds up to 100, and 100/4
						// = 25 has f 2.5, which falls in the below-3 bucket and gives a step of
						// 20.
						var range = GetNiceNumber(minMax, false);
						majorTickStep = GetNiceNumber(range / (NTicks - 1), true);
					}
					else
					{
						// fixed series
						isAutoScaleMin = isAutoScaleMax = false;
						// Equal data bounds: with min = max = 5 and NTicks 5, the axis runs from 4
						// to 8. The cleared flags skip the snapping below.
						majorTickStep = 1;
						ActualMin = min - majorTickStep;
						ActualMax = ActualMin + majorTickStep * (NTicks - 1);
					}
				}
				else if (isAutoScaleMax)
				{
					// The fixed minimum serves as the lower end of the span. Otherwise the data
					// spread is used, and failing that a step of 1.
					if (ActualMin < max)
					{
						var range = GetNiceNumber(max - ActualMin, false);
						majorTickStep = GetNiceNumber(range / (NTicks - 1), true);
					}
					else if (minMax > 0)
					{
						var range = GetNiceNumber(minMax, false);
						majorTickStep = GetNiceNumber(range / (NTicks - 1), true);
					}
					else
					{
						majorTickStep = 1;
					}
				}
				else if (isAutoScaleMin)
				{
					if (ActualMax > min)
					{
						var range = GetNiceNumber(ActualMax - min, false);
						majorTickStep = GetNiceNumber(range / (NTicks - 1), true);
					}
					else if (minMax > 0)
					{
						var range = GetNiceNumber(minMax, false);
						majorTickStep = GetNiceNumber(range / (NTicks - 1), true);
					}
					else
					{
						majorTickStep = 1;
					}
				}
				else
				{
					majorTickStep = ActualMin < ActualMax ? GetNiceNumber((ActualMax - ActualMin) / (NTicks - 1), true) : 1;
				}
			}
			else
			{
				// Without automatic ticks, the existing major step is reused unchanged.
				majorTickStep = MajorTick.Step;
			}

			var initialMajorTickStep = majorTickStep;

			if (MajorTick != null && (autoScaleType & AutoScaleType.MajorTick) != 0)
				MajorTick.Step = majorTickStep;

			// Minor ticks split each major interval into five.
			if (MinorTick != null && (autoScaleType & AutoScaleType.MinorTick) != 0)
				MinorTick.Step = majorTickStep / 5.0;

			if (isAutoScaleMin && !IsLogarithmic)
			{
				double actualMin = min;
				if (!isAutoScaleMax && actualMin != 0 && Math.Abs(ActualMax - actualMin) <= double.Epsilon)
				{
					// Fill all intervals from the single value towards zero with labels
					bool isPositive = actualMin > 0;
					// Fixed maximum equal to a single data value: the minimum extends NTicks-1
					// steps down, stopping at zero for positive data. For example, value 50 with
					// step 10 and 5 ticks gives 10.
					actualMin -= (NTicks - 1) * majorTickStep;
					if (isPositive && actualMin <= 0)
						actualMin = 0;
				}
				// Floors to a step multiple. Example: min 23, step 20 gives 20, which lies within
				// 10% of the spread 64 and so drops once more to 0.
				ActualMin = Math.Floor(actualMin / majorTickStep) * majorTickStep;

				// leave one tick of room below the data when the minimum lies close to the axis start
				if (!IsLogarithmic && ActualMin != 0 && Math.Abs(ActualMin - min) <= minMax * 0.1)
					ActualMin -= initialMajorTickStep;
			}

			if (IsLogarithmic)
			{
				if (Max > 0)
				{
					// Rounds the larger of the data minimum and the current minimum down to a
					// power of ten.
					ActualMin = GetNiceNumber(Math.Max(min, ActualMin), true);

					// the number of ticks equals the number of powers of 10 stretching from Min to Max
					// we'll add abs log(min) ticks to include the lower limit
					double x = 0;
					if (Min > 0)
						x = Math.Abs(Math.Log(Min));

					// small log charts look awkward with only 1 tick - lets force at least 10 ticks
					NTicks = (int)Math.Floor(Math.Log10(Max) + x);
					NTicks = NTicks <= 1 ? 10 : NTicks;
				}
			}

			if (isAutoScaleMax)
			{
				var actualMax = max;
				if (Math.Abs(ActualMin - actualMax) <= double.Epsilon)
				{
					actualMax += (NTicks - 1) * majorTickStep;
				}

				// Ceils to a step multiple. Example: max 87, step 20 gives 100, and 13 exceeds 10%
				// of 87, so no padding step is added.
				ActualMax = Math.Ceiling(actualMax / majorTickStep) * majorTickStep;

				// when min & max are equal: set ActualMax = ActualMin + majorTickStep 
				if (Math.Abs(ActualMax - ActualMin) <= majorTickStep)
					ActualMax += majorTickStep;

				// leave one tick of room above the data when the maximum lies close to the axis end
				if (!IsLogarithmic && Math.Abs(ActualMax - max) <= minMax * 0.1)
					ActualMax += initialMajorTickStep;
			}

			var labelScale = 1.0;
			if ((autoScaleType & AutoScaleType.SmartLabelFormat) != 0 && !IsDateTime)
			{
				// Get the number of decimal digits to be rounded up to 
				int count = (int)Math.Max(-Math.Floor(Math.Log10((majorTickStep % 1) / labelScale)), 0);

				var sb = new StringBuilder("0");
				if (count > 0)
				{
					sb.Append('.');
					sb.Append('#', Math.Min(count, 9));
				}
				LabelFormat = sb.ToString();
			}
		}

		protected override void recalcScaleFactor()
		{
			if (!IsLogarithmic)
			{
				base.recalcScaleFactor();
				return;
			}

			// The log mapping already yields a 0..1 ratio, so the factor is simply the world
			// length.
			_scaleFactor = _worldX2 - _worldX1;
		}

		protected override string getPointLabel(int tickNumber, double tickValue)
		{
			if (IsDateTime)
			{
				// On a date axis, tick values are read as OLE Automation dates.
				DateTime dt = DateTime.FromOADate(tickValue);
				return FormatString(dt, LabelFormat);
			}
			// Example: with a scale of 1000, a tick of 5000 is labelled 5.
			if (_labelScale != 1 && _labelScale != 0)
				tickValue = tickValue / _labelScale;

			return FormatString(tickValue, LabelFormat);
		}

		protected override string getAxisTitle()
		{
			string title = base.getAxisTitle();
			// The title shows the scale, e.g. "Sales, *1000".
			if (_labelScale != 1 && IsDisplayScale)
				return title + ", *" + _labelScale.ToString();
			return title;
		}

		internal override double GetNextTickValue(double prevTickValue, int tickIndex, double tickStep)
		{
			if (!IsLogarithmic)
				return base.GetNextTickValue(prevTickValue, tickIndex, tickStep);

			// The first log tick snaps down to a power of ten (350 gives 100), and each later tick
			// is ten times the previous one.
			if (tickIndex > 0)
				return prevTickValue * 10;

			var num = GetNumberOfDigits(prevTickValue);
			return Math.Pow(10, num);
		}

		internal override double GetNextMinorTickValue(double tickValue, double tickStep)
		{
			if (!IsLogarithmic)
				return base.GetNextMinorTickValue(tickValue, tickStep);

			var num = GetNumberOfDigits(tickValue);
			// Minor log steps equal the current decade's power, e.g. steps of 100 between 100 and
			// 1000.
			return base.GetNextMinorTickValue(tickValue, Math.Pow(10, num));
		}

		internal override double GetNextMarkTickValue(double tickValue, double tickStep)
		{
			if (!IsLogarithmic)
				return base.GetNextMarkTickValue(tickValue, tickStep);

			var num = GetNumberOfDigits(tickValue);
			// Mark ticks use a fifth of that decade step but go through the base minor-tick
			// stepping.
			return base.GetNextMinorTickValue(tickValue, Math.Pow(10, num) / 5);
		}

		private static int GetNumberOfDigits(double value)
		{
			// Zero is mapped to exponent 0 instead of taking the logarithm.
			if (value == 0)
				return 0;

			return (int)Math.Floor(Math.Log10(value));
		}

		/// <summary>
		/// Format <see cref="object"/> by formatting service (<see cref="ITextLayoutService"/>).
		/// If formatting service does not exists returns <see cref="object.ToString"/> result.
		/// </summary>
		/// <param name="value">Object to format.</param>
		/// <param name="format">The format string.</param>
		/// <returns>Formatted <see langword="string"/>.</returns>
		protected string FormatString( object value, string format )
		{
			// The service is looked up on every call. When it is absent, plain ToString is used;
			// otherwise the chart-specific service is cast to IFormattingService.
			var textLayoutService = (ITextLayoutService)CoreChart.ServiceProvider.GetService( typeof( ITextLayoutService ) );
			if (textLayoutService == null)
				return value.ToString();
			textLayoutService = textLayoutService.GetTextLayoutService(CoreChart.Chart);
			return ((IFormattingService)textLayoutService).Format( value, format );
		}
	}
}
