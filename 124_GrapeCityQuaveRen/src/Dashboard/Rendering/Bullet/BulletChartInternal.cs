using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Bullet;
using GrapeCity.QuaveRen.Rendering.Components.Dashboard;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Dashboard.Rendering.Bullet
{
	internal class BulletChartInternal
	{
		#region private constants
		private static readonly PageReportModel.Length DefaultTickLength = new PageReportModel.Length("3pt");
		private const int DefaultTicksCount = 6;
		private const float DefaultInterval = 1f;
		#endregion

		#region private members

		private bool _isLimitsCalculated;
		private double _min;
		private double _max;
		private double _interval;
		private Direction _direction;

		private readonly IBulletChart _chart;
		#endregion

		#region constructors
		/// <summary>
		/// Initializes a new instance of the <c>BulletChartInternal</c> class.
		/// </summary>
		public BulletChartInternal(IBulletChart chart)
		{
			if (chart == null)
				throw new ArgumentNullException("chart");

			_chart = chart;
		}
		#endregion

		#region public properties

		/// <summary>
		/// Determine is the rendering chart is horizontal.
		/// </summary>
		public bool IsHorizontal
		{
			get { return _chart.BulletType == BulletType.Horizontal; }
		}

		/// <summary>
		/// Gets the value represented by the chart.
		/// </summary>
		public double Value
		{
			get { return _chart.Value; }
		}

		/// <summary>
		/// Determines whether a value is assigned to this chart.
		/// </summary>
		public bool HasValue
		{
			get { return _chart.HasValue; }
		}

		/// <summary>
		/// Gets the marker value represented by the chart.
		/// </summary>
		public double? MarkerValue
		{
			get { return _chart.MarkerValue; }
		}

		/// <summary>
		/// Gets the range collection of the chart.
		/// </summary>
		public RangeCollection Ranges
		{
			get { return _chart.Ranges; }
		}

		/// <summary>
		/// Gets the marker shape of the chart.
		/// </summary>
		public MarkerShape MarkerShape
		{
			get { return _chart.MarkerShape; }
		}

		/// <summary>
		/// Gets the value color of a chart.
		/// </summary>
		public Color ValueColor
		{
			get { return _chart.ValueColor; }
		}

		public Color BackgroundColor
		{
			get { return _chart.BackgroundColor; }
		}

		/// <summary>
		/// Gets the marker style of the chart.
		/// </summary>
		public LineStyle MarkerStyle
		{
			get { return _chart.MarkerStyle; }
		}

		#endregion

		#region private methods

		/// <summary>
		/// Works out the axis min, max, tick interval and direction once, combining user limits
		/// with the value and marker; the public getters run it lazily.
		/// </summary>
		private void CalculateLimits()
		{
			var valueMin = 0.0;
			var valueMax = 0.0;
			if (_chart.MarkerValue != null)
			{
				valueMin = Math.Min(_chart.Value, _chart.MarkerValue.Value);
				valueMax = Math.Max(_chart.Value, _chart.MarkerValue.Value);
			}
			else
			{
				valueMin = valueMax = _chart.Value;
			}

			var valueDelta = valueMax - valueMin;

			_min = _chart.Min.GetValueOrDefault();
			_max = _chart.Max.GetValueOrDefault();
			_interval = _chart.Interval.GetValueOrDefault();

			// Despite the names these flags are true when the user did NOT set the limit, meaning
			// it must be computed.
			var hasMin = !_chart.Min.HasValue;
			var hasMax = !_chart.Max.HasValue;
			var hasInterval = !_chart.Interval.HasValue;

			// Only two explicit limits with min above max give a reversed axis; they are swapped
			// so _min <= _max from here on.
			if (hasMin || hasMax || _min <= _max)
			{
				_direction = Direction.Forward;
			}
			else
			{
				_direction = Direction.Backward;

				var temp = _min;
				_min = _max;
				_max = temp;
			}

			// A fixed min above the data is lowered to valueMax so the data stays on the axis.
			if (!hasMin && hasMax && _min > valueMax)
				_min = valueMax;

			if (!hasMax && hasMin && _max < valueMin)
				_max = valueMin;

			// An automatic interval aims at about 6 ticks (5 gaps) over a rounded span, e.g. a
			// span of 37 rounds to 50, giving an interval of 10.
			if (hasInterval)
			{
				if (hasMin && hasMax)
				{
					if (valueMin < valueMax)
					{
						var range = RenderUtils.CalculateNiceNumber(valueDelta, false);
						_interval = RenderUtils.CalculateNiceNumber(range / (DefaultTicksCount - 1), true);
					}
					else
					{
						// A single value with no limits gets a fixed five-unit axis starting one
						// unit below it; the flags are cleared so the steps below keep these
						// limits.
						hasMin = hasMax = false;

						_interval = DefaultInterval;
						_min = valueMin - _interval;
						_max = _min + _interval * (DefaultTicksCount - 1);
					}
				}
				else if (hasMax)
				{
					if (_min < valueMax)
					{
						var range = RenderUtils.CalculateNiceNumber(valueMax - _min, false);
						_interval = RenderUtils.CalculateNiceNumber(range / (DefaultTicksCount - 1), true);
					}
					else if (valueDelta > 0)
					{
						var range = RenderUtils.CalculateNiceNumber(valueDelta, false);
						_interval = RenderUtils.CalculateNiceNumber(range / (DefaultTicksCount - 1), true);
					}
					else
					{
						_interval = DefaultInterval;
					}
				}
				else if (hasMin)
				{
					if (_max > valueMin)
					{
						var range = RenderUtils.CalculateNiceNumber(_max - valueMin, false);
						_interval = RenderUtils.CalculateNiceNumber(range / (DefaultTicksCount - 1), true);
					}
					else if (valueDelta > 0)
					{
						var range = RenderUtils.CalculateNiceNumber(valueDelta, false);
						_interval = RenderUtils.CalculateNiceNumber(range / (DefaultTicksCount - 1), true);
					}
					else
					{
						_interval = DefaultInterval;
					}
				}
				else
				{
					_interval = _min < _max
						? RenderUtils.CalculateNiceNumber((_max - _min) / (DefaultTicksCount - 1), true)
						: DefaultInterval;
				}
			}

			// Copy of the interval used to push the limits out by one more tick.
			var interval = _interval;

			if (hasMin)
			{
				var newMin = valueMin;
				// Min matching a fixed max would leave no span, so it steps back five intervals,
				// stopping at zero for positive values.
				if (!hasMax && newMin != 0 && Math.Abs(_max - newMin) <= double.Epsilon)
				{
					var isPositive = newMin > 0;
					newMin -= (DefaultTicksCount - 1)*_interval;
					if (isPositive && newMin <= 0)
						newMin = 0;
				}

				// Rounded down to a multiple of the interval, e.g. 23 with interval 10 gives 20.
				_min = Math.Floor(newMin/_interval)*_interval;

				// If the value is too close to the limit, try to extend min.
				if (_min != 0 && Math.Abs(_min - valueMin) <= valueDelta*0.1)
					_min -= interval;
			}

			// Calculate max/min without user defined values
			if (hasMax)
			{
				var newMax = valueMax;
				// Max matching the min leaves no span, so it is pushed five intervals up.
				if (Math.Abs(_min - newMax) <= double.Epsilon)
					newMax += (DefaultTicksCount - 1)*_interval;

				_max = Math.Ceiling(newMax / _interval) * _interval;

				// Keeps at least two intervals between the limits.
				if (Math.Abs(_max - _min) <= _interval)
					_max += _interval;

				// If the value is too close to the limit, try to extend max.
				if (Math.Abs(_max - valueMax) <= valueDelta*0.1)
					_max += interval;
			}

			_isLimitsCalculated = true;
		}

		#endregion

		#region internal properties

		/// <summary>
		/// Gets the minimal value of the chart.
		/// </summary>
		public double Min
		{
			get
			{
				if (!_isLimitsCalculated)
					CalculateLimits();

				return _min;
			}
		}

		/// <summary>
		/// Gets the maximal value of the chart.
		/// </summary>
		public double Max
		{
			get
			{
				if (!_isLimitsCalculated)
					CalculateLimits();

				return _max;
			}
		}

		/// <summary>
		/// Gets the intervals for the coordinate axis.
		/// </summary>
		public double Interval
		{
			get
			{
				if (!_isLimitsCalculated)
					CalculateLimits();

				return _interval;
			}
		}

		/// <summary>
		/// Gets the chart drawing direction.
		/// </summary>
		public Direction Direction
		{
			get
			{
				if (!_isLimitsCalculated)
					CalculateLimits();

				return _direction;
			}
		}
		#endregion

		#region internal properties that define the 'ticks'

		/// <summary>
		/// Determines whether 'ticks' are visible.
		/// </summary>
		public bool ShowTicks
		{
			get { return _chart.TickMark != TickMark.None; }
		}

		/// <summary>
		/// Gets the length tick mark.
		/// </summary>
		public PageReportModel.Length TickLength
		{
			get
			{
				return DefaultTickLength;
			}
		}

		/// <summary>
		/// Gets the <c>LineStyle</c> of a chart's tick mark.
		/// </summary>
		public LineStyle TickStyle
		{
			get { return _chart.TickLineStyle; }
		}

		/// <summary>
		/// Gets the shape of a chart's range tick mark.
		/// </summary>
		public TickMark TickMark
		{
			get { return _chart.TickMark; }
		}
		#endregion

		#region public properties that define the 'labels'


		/// <summary>
		/// Determines whether labels are visible in a chart.
		/// </summary>
		public bool ShowLabels
		{
			get { return _chart.ShowLabels; }
		}

		/// <summary>
		/// Gets the format used to display range values in a gauge.
		/// </summary>
		public string LabelFormat
		{
			get
			{
				// F0 is swapped for a G format long enough for the integer digits of the limits
				// plus digits for a hundredth of the span.
				if (_chart.LabelFormat.Equals("F0", StringComparison.InvariantCultureIgnoreCase))
				{
					int minSymbolLength = 0;

					// Makes sure _min and _max are calculated before they are read.
					if (!_isLimitsCalculated)
						CalculateLimits();
					var value = Math.Abs(_min);
					if (value > 1)
						minSymbolLength = Math.Max(minSymbolLength, (int)Math.Ceiling(Math.Log10(value)));

					value = Math.Abs(_max);
					if (value > 1)
						minSymbolLength = Math.Max(minSymbolLength, (int)Math.Ceiling(Math.Log10(value)));

					//Add a space for the delimiter , to the mark length. 
					minSymbolLength++;

					// E.g. limits 0..250 give 3 digits plus 1, and 250/100 = 2.5 adds 1, giving
					// "G5".
					var interval = Math.Abs(_max - _min)/100;
					var muntiplyer = interval > 0 ? (int)Math.Ceiling(Math.Abs(Math.Log10(interval))) : 0;

					return "G" + (minSymbolLength + muntiplyer);
				}

				return _chart.LabelFormat;
			}
		}

		/// <summary>
		/// Gets the <c>TextStyle</c> of a chart's labels.
		/// </summary>
		public TextStyle LabelStyle
		{
			get { return _chart.LabelStyle; }
		}

		/// <summary>
		/// Determines a <c>Color</c> of a chart's labels.
		/// </summary>
		public Color LabelColor
		{
			get { return _chart.LabelStyle.FontColor; }
		}
		#endregion
	}
}
