using System;
using System.Drawing;
using GrapeCity.QuaveRen.Dashboard.Rendering.Bullet;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Bullet;
using GrapeCity.QuaveRen.Rendering.Components.Dashboard;
using Direction = GrapeCity.QuaveRen.Dashboard.Rendering.Bullet.Direction;
using TickMark = GrapeCity.QuaveRen.Rendering.Components.Bullet.TickMark;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	// Provides a convenient wrapper around the initial <see cref="IBulletChart"/> implementation
    // to work with it in more appropriate way.
    internal class BulletScale
	{
		/// <summary>
		///     Initializes a new instance of the <see cref="BulletScale"/> class for the specified
		///     underlying instance of a Bullet chart.
		/// </summary>
		/// <param name="chart">
		///     The initial instance of a Bullet the <see cref="BulletScale"/> should be created for.
		/// </param>
		/// <exception cref="ArgumentNullException">
		///     The <paramref name="chart"/> argument is null.
		/// </exception>
		public BulletScale(IBulletChart chart)
		{
			if (chart == null)
				throw new ArgumentNullException("chart");

			bulletChart = chart;
		}

        // Gets a value that indicates whether the Bullet chart type is horizontal or not.
		public bool IsHorizontal
		{
			get { return bulletChart.BulletType == BulletType.Horizontal; }
		}

		// Gets the actual value that the bullet chart should generate.
		public double Value
		{
			get { return bulletChart.Value; }
		}

		// Gets a boolean value that indicates whether the value has been explicitly settled up or not.
		public bool HasValue
		{
			get { return bulletChart.HasValue; }
		}

		// Gets the value of the marker that the bullet chart should generate.
        // Marker may but not needes to be <see cref="Value"/>. Marker is used to display
        // the value level that should not be crossed (for example, plan).
		public double? MarkerValue
		{
			get { return bulletChart.MarkerValue; }
		}

		// Gets a collection of ranges that should be rendered for the Bullet.
		public RangeCollection Ranges
		{
			get { return bulletChart.Ranges; }
		}

		// Gets the marker shape that has been set for this Bullet chart instance.
		public MarkerShape MarkerShape
		{
			get { return bulletChart.MarkerShape; }
		}

		// Gets the value color that should be used for rendering this Bullet chart instance.
		public System.Drawing.Color ValueColor
		{
			get { return bulletChart.ValueColor; }
		}

		// Gets the color of the background (*the bar* in the cource terminology) for this 
        // Bullet chart instance.
		public System.Drawing.Color BackgroundColor
		{
			get { return bulletChart.BackgroundColor; }
		}

		// Gets the line style of the marker for this Bullet chart instance.
		public LineStyle MarkerStyle
		{
			get { return bulletChart.MarkerStyle; }
		}

        #region Scale-related properties

		#region Scale-related code

		private void CalculateScale()
		{
			double minValue;
			double maxValue;

            if (bulletChart.MarkerValue.HasValue)
			{
				minValue = Math.Min(bulletChart.Value, bulletChart.MarkerValue.Value);
				maxValue = Math.Max(bulletChart.Value, bulletChart.MarkerValue.Value);
			}
			else
			{
				minValue = maxValue = bulletChart.Value;
			}

			double sourceInterval = maxValue - minValue;

			scaleMin = bulletChart.Min.GetValueOrDefault();
			scaleMax = bulletChart.Max.GetValueOrDefault();
			scaleInterval = bulletChart.Interval.GetValueOrDefault();

			bool isMinAutoComputationRequired = !bulletChart.Min.HasValue;
			bool isMaxAutoComputationRequired = !bulletChart.Max.HasValue;
			bool isIntervalAutoComputationRequired = !bulletChart.Interval.HasValue;

			// Explicit min and max given in reverse order are swapped, and the scale is marked as
			// running backward.
			if (isMinAutoComputationRequired || isMaxAutoComputationRequired || scaleMin <= scaleMax)
			{
				scaleDirection = Direction.Forward;
			}
			else
			{
				scaleDirection = Direction.Backward;
				var tmp = scaleMin;
				scaleMin = scaleMax;
				scaleMax = tmp;
			}

			// An explicit min above every value is pulled down to the largest value, so the
			// automatic max still has a span to cover.
			if (!isMinAutoComputationRequired && isMaxAutoComputationRequired && scaleMin > maxValue)
			{
				scaleMin = maxValue;
			}

			if (!isMaxAutoComputationRequired && isMinAutoComputationRequired && scaleMax < minValue)
			{
				scaleMax = minValue;
			}

			if (isIntervalAutoComputationRequired)
			{
				if (isMinAutoComputationRequired && isMaxAutoComputationRequired)
				{
					if (minValue < maxValue)
					{
						var useful = RenderHelpers.CalculateNiceNumber(sourceInterval, false);
						// The span is rounded to a nice number and then split into about five
						// ticks: a span of 37 might round to 50, giving an interval of 10.
						scaleInterval = RenderHelpers.CalculateNiceNumber(useful/DEFAULT_TICKS_CNT, true);
					}
					else
					{
						// With a single value, both ends are fixed around it: value 7 gives 6..11
						// with interval 1, and the alignment below is skipped.
						isMinAutoComputationRequired = isMaxAutoComputationRequired = false;

						scaleInterval = 1;
						scaleMin = minValue - scaleInterval;
						scaleMax = scaleMin + scaleInterval*DEFAULT_TICKS_CNT;
					}
				}
				else if (isMaxAutoComputationRequired)
				{
					if (scaleMin < maxValue)
					{
						var useful = RenderHelpers.CalculateNiceNumber(maxValue - scaleMin, false);
						scaleInterval = RenderHelpers.CalculateNiceNumber(useful/DEFAULT_TICKS_CNT, true);
					}
					else if (sourceInterval > 0)
					{
						var useful = RenderHelpers.CalculateNiceNumber(sourceInterval, false);
						scaleInterval = RenderHelpers.CalculateNiceNumber(useful/DEFAULT_TICKS_CNT, true);
					}
					else
					{
						scaleInterval = 1;
					}
				}
				else if (isMinAutoComputationRequired)
				{
					if (scaleMax > minValue)
					{
						var useful = RenderHelpers.CalculateNiceNumber(scaleMax - minValue, false);
						scaleInterval = RenderHelpers.CalculateNiceNumber(useful/DEFAULT_TICKS_CNT, true);
					}
					else if (sourceInterval > 0)
					{
						var useful = RenderHelpers.CalculateNiceNumber(sourceInterval, false);
						scaleInterval = RenderHelpers.CalculateNiceNumber(useful/DEFAULT_TICKS_CNT, true);
					}
					else
					{
						scaleInterval = 1;
					}
				}
				else
				{
					scaleInterval = scaleMin < scaleMax
						? RenderHelpers.CalculateNiceNumber((scaleMax - scaleMin)/DEFAULT_TICKS_CNT, true)
						: 1;
				}
			}

			double tickStart = scaleInterval;

			if (isMinAutoComputationRequired)
			{
				var alignMin = minValue;
				// A fixed max that equals the value gets its min moved five intervals lower, but
				// never below zero when the value is positive.
				if (!isMaxAutoComputationRequired && alignMin != 0 && Math.Abs(scaleMax - alignMin) <= double.Epsilon)
				{
					bool positive = alignMin > 0;

					alignMin -= DEFAULT_TICKS_CNT*scaleInterval;
					if (positive && alignMin <= 0)
					{
						alignMin = 0;
					}
				}

				// The min is snapped down to a multiple of the interval.
				scaleMin = Math.Floor(alignMin/scaleInterval)*scaleInterval;

				if (scaleMin != 0)
				{
					// A min within 10% of the data span of the smallest value is moved one more
					// tick lower, so that value does not sit on the edge.
					if (Math.Abs(scaleMin - minValue) <= sourceInterval*0.1)
					{
						scaleMin -= tickStart;
					}
				}
			}

			if (isMaxAutoComputationRequired)
			{
				double alignMax = maxValue;
				if (Math.Abs(scaleMin - alignMax) <= double.Epsilon)
				{
					alignMax += DEFAULT_TICKS_CNT*scaleInterval;
				}

				scaleMax = Math.Ceiling(alignMax/scaleInterval)*scaleInterval;

				// At least two ticks are guaranteed between min and max.
				if (Math.Abs(scaleMax - scaleMin) <= scaleInterval)
				{
					scaleMax += scaleInterval;
				}

				// Like the min, a max too close to the largest value is moved one tick higher.
				if (Math.Abs(scaleMax - maxValue) <= sourceInterval*0.1)
				{
					scaleMax += tickStart;
				}
			}

			isScaleCalculated = true;
		}

		#endregion

        public double Min
		{
			get
			{
				// The scale is computed on first access and then cached; later changes to the
				// chart are not picked up.
				if (!isScaleCalculated)
				{
					CalculateScale();
				}

				return scaleMin;
			}
		}

		public double Max
		{
			get
			{
				if (!isScaleCalculated)
				{
					CalculateScale();
				}

				return scaleMax;
			}
		}

		public double Interval
		{
			get 
			{ 
				if (!isScaleCalculated)
				{
					CalculateScale();
				}

				return scaleInterval;
			}
		}

		public Direction Direction
		{
			get 
			{ 
				if (!isScaleCalculated)
				{
					CalculateScale();
				}

				return scaleDirection;
			}
		}

		public bool ShowTicks
		{
			get { return bulletChart.TickMark != TickMark.None; }
		}

        public Length TickLength
        {
            get { return DefaultTickLength; }
        }

		public LineStyle TickStyle
		{
			get { return bulletChart.TickLineStyle; }
		}

		public TickMark TickMark
		{
			get { return bulletChart.TickMark; }
		}

		// Gets a value that indicates whether label should be displayed or not.
		public bool ShowLabels
		{
			get { return bulletChart.ShowLabels; }
		}

		// Get the label format that has been set for this Bullet chart instance.
		public string LabelFormat
		{
			get
			{
				// "F0" is replaced by a G format with enough significant digits for the integer
				// part, a sign, and 1% of the scale span: scale 0..250 gives G5 (3 + 1 + 1).
				if (bulletChart.LabelFormat.Equals("F0", StringComparison.InvariantCultureIgnoreCase))
				{
					int sourceWordLength = 0;
					{
						// Makes sure scaleMin and scaleMax are calculated before they are read.
						if (!isScaleCalculated)
						{
							CalculateScale();
						}
						double absMin = Math.Abs(scaleMin);

						double value;

						if ((value = absMin) > 1)
						{
							sourceWordLength = Math.Max(sourceWordLength, (int)Math.Ceiling(Math.Log10(value)));
						}

						if ((value = Math.Abs(scaleMax)) > 1)
						{
							sourceWordLength = Math.Max(sourceWordLength, (int)Math.Ceiling(Math.Log10(value)));
						}

						++sourceWordLength; // reflect a possible minus sign.
					}

					int targetWordLength = 0;
					{
						double resolution = (Math.Abs(scaleMax - scaleMin)/100);
						if (resolution > 0)
						{
							targetWordLength = (int)Math.Ceiling(Math.Abs(Math.Log10(resolution)));
						}
					}

					var format = "G" + (sourceWordLength + targetWordLength);

					return format;
				}

				return bulletChart.LabelFormat;
			}
		}
		#endregion

		public TextStyle LabelStyle
		{
			get { return bulletChart.LabelStyle; }
		}

		public System.Drawing.Color LabelColor
		{
			get { return bulletChart.LabelStyle.FontColor; }
		}

        private static readonly Length DefaultTickLength = new Length("3pt");
		private const int LABEL_SPACING = 6;
		private const float LINE_WIDTH = 1;
		private const int DEFAULT_TICKS_CNT = 5;

		private bool isScaleCalculated;
		private double scaleMin;
		private double scaleMax;
		private double scaleInterval;
        private Direction scaleDirection;

		private readonly IBulletChart bulletChart;
	}

}
