using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;
	/// <summary>
	/// Configuration options.
	/// </summary>
	public class PlotConfig
	{
		/// <summary>
		/// Apply style for bar, line combination chart.
		/// </summary>
		public bool BarLines { get; set; }

		/// <summary>
		/// Indicates how to treat parts of the chart that exceed the chart's bounding box.
		/// </summary>
		public ClippingMode ClippingMode { get; set; }

		/// <summary>
		/// Action of series.
		/// </summary>
		public Action Action { get; set; } = new Action();

		/// <summary>
		/// Style of series for bar chart.
		/// </summary>
		public Style BarLineStyle { get; set; } = new Style() { Border = new Border() { Style = "Solid" } };

		/// <summary>
		/// Bar configurations.
		/// </summary>
		public BarOption Bar { get; set; } = new BarOption() { TopWidth = null, BottomWidth = null, NeckHeight = null, Overlap = null, Width = null };
		private double _offset;
		private double _innerRadius;
		private bool radial;
		/// <summary>
		/// Determines how nulls are handled for some plots.
		/// <para>
		/// For example,the line type specifies whether to show the null as a gap or zero.
		/// </para>
		/// </summary>
		public ShowNulls ShowNulls { get; set; } = ShowNulls.Gaps;

		/// <summary>
		/// Axis mode of the plot.
		/// </summary>
		public AxisMode AxisMode { get; set; } = AxisMode.Cartesian;

		/// <summary>
		/// The number of degrees in a pie chart to “sweep” over.
		/// </summary>
		public int Sweep { get; set; } = 360;

		/// <summary>
		/// That is, the first values for the inner circle of a donut chart, or for the first half of a funnel chart.
		/// </summary>
		[DefaultValue(0d)]
		public double Offset
		{
			get { return _offset; }
			set
			{
				// Offset is a fraction in the range 0 to 1 inclusive; anything outside it throws
				// and leaves the old value.
				if (value < 0 || value > 1)
					throw new ArgumentOutOfRangeException(string.Format(Resources.Chart_NumericPropertyOutOfRange, 0, 1));
				_offset = value;
			}
		}
		/// <summary>
		/// The Chart orientation.
		/// </summary>
		[Obsolete("This property is obsolete. Use AxisMode instead.")]
		public bool Radial
		{
			get { return radial; }
			set
			{
				radial = value;
				// Setting this obsolete flag also overwrites AxisMode, so whichever of the two is
				// set last wins; setting AxisMode directly does not update this flag.
				AxisMode = value ? AxisMode.Radial : AxisMode.Cartesian;
			}
		}

		/// <summary>
		/// The Angle designating the sweep start clockwise from straight ahead.
		/// </summary>
		public int StartAngle { get; set; }

		/// <summary>
		/// Defines the "hole" in a donut chart or the percent of the total radius for the center of the chart.
		/// </summary>
		public double InnerRadius
		{
			get { return _innerRadius; }
			set
			{
				// The upper bound is 0.99 rather than 1, so the inner radius can never take up the
				// whole radius.
				if (value < 0 || value > 0.99)
					throw new ArgumentOutOfRangeException(string.Format(Resources.Chart_NumericPropertyOutOfRange, 0, 0.99));
				_innerRadius = value;
			}
		}

		/// <summary>
		/// Style of details data point.
		/// </summary>
		public Style Style { get; set; } = new Style();

		/// <summary>
		/// Style of symbol.
		/// </summary>
		public Style SymbolStyle { get; set; } = new Style();

		/// <summary>
		/// The shape of a data point drawn in XY chart and Bubble Chart.
		/// </summary>
		public SymbolShape SymbolShape { get; set; }

		/// <summary>
		/// Swap axis.
		/// </summary>
		public bool SwapAxes { get; set; }

		/// <summary>
		/// Plot symbol or not.
		/// </summary>
		public bool Symbols { get; set; }

		/// <summary>
		/// Text configuration.
		/// </summary>
		public TextConfig Text { get; set; } = new TextConfig();

		/// <summary>
		/// Tooltip configuration.
		/// </summary> 
		public TooltipConfig Tooltip { get; set; } = new TooltipConfig();

		/// <summary>
		/// Line aspect.
		/// </summary>
		public LineAspect LineAspect { get; set; }

		/// <summary>
		/// Opacity of the data point.
		/// </summary>
		public double Opacity { get; set; } = 1;

		/// <summary>
		/// Opacity of the symbol.
		/// </summary>
		public double SymbolOpacity { get; set; } = 1;
		private int symbolSize = 10;

		/// <summary>
		/// Size of the symbol.
		/// </summary>
		public int SymbolSize
		{
			get { return symbolSize; }
			set
			{
				// Zero is allowed; only negative sizes throw.
				if (value < 0)
					throw new ArgumentOutOfRangeException(Resources.Chart_NumericPropertyLessThanZero);
				symbolSize = value;
			}
		}

		/// <summary>
		/// Conditional rules of the plot.
		/// </summary>
		public Collection<Rule> Rules { get; set; } = new Collection<Rule>();

		/// <summary>
		/// Overlay list.
		/// </summary>
		public Collection<Overlay> Overlays { get; set; } = new Collection<Overlay>();

		/// <summary>
		/// Pointer list.
		/// </summary>
		public Collection<Pointer> Pointers { get; set; } = new Collection<Pointer>();

		/// <summary>
		/// Custom labels.
		/// </summary>
		public Collection<CustomLabel> CustomLabels { get; set; } = new Collection<CustomLabel>();

		/// <summary>
		/// Indicates whether to years are unpivot.
		/// </summary>
		public bool UnpivotData { get; set; }

		/// <summary>
		/// Set default values.
		/// </summary>
		public PlotConfig SetDefault()
		{
			// Font sizes on both styles, and on the text and tooltip settings, are reset to the
			// chart default; other style values are kept.
			Style.FontSize = Chart.DefaultFontSize;
			SymbolStyle.FontSize = Chart.DefaultFontSize;
			Tooltip.SetDefault();
			Text.SetDefault();
			return this;
		}
	}

	/// <summary>
	/// Text configuration.
	/// </summary>
	public class TextConfig
	{
		/// <summary>
		/// Template of the text.
		/// </summary>
		public string Template { get; set; } = string.Empty;

		/// <summary>
		/// Line position pie chart, funnel chart.
		/// </summary>
		public LinePosition LinePosition { get; set; }

		/// <summary>
		/// Offset value.
		/// </summary>
		[DefaultValue(0d)]
		public double Offset { get; set; }

		/// <summary>
		/// The overlapping labels.
		/// </summary>
		public OverlappingLabels OverlappingLabels { get; set; }

		/// <summary>
		/// Text position in bar, line, point.
		/// </summary>
		public TextPosition TextPosition { get; set; }

		/// <summary>
		/// Style of the line connecting the lables and point.
		/// </summary>
		public Style ConnectingLine { get; set; } = new Style();

		/// <summary>
		/// Style of the text.
		/// </summary>
		public Style Style { get; set; } = new Style();
		
		/// <summary>
		/// Sets default values.
		/// </summary>
		public TextConfig SetDefault()
		{
			Style.FontSize = Chart.DefaultFontSize;
			ConnectingLine.FontSize = Chart.DefaultFontSize;
			return this;
		}
	}

	/// <summary>
	/// Tooltip configuration.
	/// </summary>
	public class TooltipConfig
	{
		/// <summary>
		/// Template of the Tooltip.
		/// </summary>
		public string Template { get; set; } = string.Empty;

		/// <summary>
		/// Sets default values.
		/// </summary>
		public TooltipConfig SetDefault()
		{
			return this;
		}
	}

	/// <summary>
	/// Provides information about a rule.
	/// </summary>
	public class Rule
	{
		/// <summary>
		/// Rule name.
		/// </summary>
		public string Name { get; set; } = "";

		/// <summary>
		/// Rules condition.
		/// </summary>
		public ExpressionInfo Condition { get; set; } = (ExpressionInfo)string.Empty;

		/// <summary>
		/// Rule property list.
		/// </summary>
		public Collection<RuleProperty> RuleProperties = new Collection<RuleProperty>();
	}

	/// <summary>
	/// Provides information about a rule property.
	/// </summary>
	public class RuleProperty
	{
		/// <summary>
		/// Target property of the rule.
		/// </summary>
		public TargetProperty TargetProperty { get; set; }
		/// <summary>
		/// Value of the target property.
		/// </summary>
		public ExpressionInfo Value { get; set; } = ExpressionInfo.EmptyString;
	}

	/// <summary>
	/// Provides information about an overlay.
	/// </summary>
	public class Overlay
	{
		/// <summary>
		/// Default value of the overlay order.
		/// </summary>
		public int Order { get; set; } = 2;

		private OverlayType _type;
		/// <summary>
		/// Overlay type.
		/// </summary>
		public OverlayType Type
		{
			get { return _type; }
			set
			{
				_type = value;
				// Setting the type always resets Order, so a Fourier trendline gets 1 and every
				// other type gets 2, and any order set earlier is lost.
				Order = _type == OverlayType.FourierTrendline ? 1 : 2;
			}
		}

		/// <summary>
		/// Display type.
		/// </summary>
		public DisplayType Display { get; set; }

		/// <summary>
		/// Overlay value.
		/// </summary>
		public object Value { get; set; }

		/// <summary>
		/// Overlay name.
		/// </summary>
		public string Name { get; set; } = "";

		/// <summary>
		/// Legend label.
		/// </summary>
		public string LegendLabel { get; set; }

		/// <summary>
		/// Start value.
		/// </summary>
		public double Start { get; set; }

		/// <summary>
		/// End value.
		/// </summary>
		public double End { get; set; }

		/// <summary>
		/// Style of the overlay.
		/// </summary>
		public Style Style { get; set; } = new Style();

		/// <summary>
		/// Field of the overlay.
		/// </summary>
		public string Field { get; set; } = string.Empty;

		/// <summary>
		/// Detail level of the overlay.
		/// </summary>
		public DetailLevel DetailLevel { get; set; } = DetailLevel.Total;

		/// <summary>
		/// Axis type of the overlay.
		/// </summary>
		public AxisType Axis { get; set; } = AxisType.Y;

		/// <summary>
		/// Aggreate type of the overlay.
		/// </summary>
		public ReferenceLineAggregateType AggregateType { get; set; } = ReferenceLineAggregateType.Average;
		private int _period = 2;

		/// <summary>
		/// The number of values calculated for each computation of the average. 
		/// </summary>
		public int Period
		{
			get { return _period; } 
			set
			{
				// Zero is accepted as a period; only negative values throw.
				if (value < 0)
					throw new ArgumentOutOfRangeException(string.Format(Resources.Chart_NumericPropertyLessThanZero));
				_period = value;
			}
		}

		/// <summary>
		/// Forward forecast period.
		/// </summary>
		public int ForwardForecastPeriod
		{
			get { return _fwdPeriod; }
			set
			{
				// As with Period, zero is allowed and negatives throw; the two forecast periods
				// follow the same rule.
				if (value < 0)
					throw new ArgumentOutOfRangeException(string.Format(Resources.Chart_NumericPropertyLessThanZero));
				_fwdPeriod = value;
			}
		}
		private int _fwdPeriod;

		/// <summary>
		/// Backward forecast period.
		/// </summary>
		public int BackwardForecastPeriod
		{
			get { return _bwdPeriod; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException(string.Format(Resources.Chart_NumericPropertyLessThanZero));
				_bwdPeriod = value;
			}
		}
		private int _bwdPeriod;

		/// <summary>
		/// The value which the regression line should pass through.
		/// </summary>
		public double? Intercept { get; set; }
	}

	/// <summary>
	/// Provides information about pointer.
	/// </summary>
	public class Pointer
	{
		/// <summary>
		/// Style of the pointer.
		/// </summary>
		public Style Style { get; set; } = new Style() { BackgroundColor = "Black" };

		/// <summary>
		/// Width of the needle.
		/// </summary>
		public Length NeedleWidth { get; set; }

		/// <summary>
		/// Width of the needle pin.
		/// </summary>
		public Length NeedlePinWidth { get; set; }

		/// <summary>
		/// End value of the pointer.
		/// </summary>
		public ExpressionInfo End { get; set; } = ExpressionInfo.EmptyString;
	}

	/// <summary>
	/// Provides information about a custom label.
	/// </summary>
	public class CustomLabel
	{
		/// <summary>
		/// Text of the custom label.
		/// </summary>
		public ExpressionInfo Text { get; set; } = ExpressionInfo.EmptyString;

		/// <summary>
		/// Style of the custom label.
		/// </summary>
		public Style Style { get; set; } = new Style();

		/// <summary>
		/// Specifies the custom label's offset in the horizontal axis.
		/// </summary>
		public Length OffsetX { get; set; }

		/// <summary>
		/// Specifies the custom label's offset in the vertical axis.
		/// </summary>
		public Length OffsetY { get; set; }
	}
}
