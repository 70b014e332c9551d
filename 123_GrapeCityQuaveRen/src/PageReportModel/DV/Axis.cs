using System;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	/// <summary>
	/// Represents the visual appearance and behavior of a valueScaleType.
	/// </summary>
	public class Axis
	{
		private ILocalizationService _localization;
		private ExpressionInfo _minorUnit;
		private ExpressionInfo _majorUnit;
		private ExpressionInfo _title;
		private double? _height;
		private double? _width;

		internal ExpressionInfo DefaultTitle => _title;

		internal Axis(ILocalizationService localization)
		{
			_localization = localization;
		}

		/// <summary>
		/// Applies the chart's default font size to every axis style and the default padding to the
		/// title only; returns the same axis so calls can be chained.
		/// </summary>
		public Axis SetDefault()
		{
			LineStyle.FontSize = Chart.DefaultFontSize;
			LabelStyle.FontSize = Chart.DefaultFontSize;
			MajorGridStyle.FontSize = Chart.DefaultFontSize;
			MajorTickStyle.FontSize = Chart.DefaultFontSize;
			MinorGridStyle.FontSize = Chart.DefaultFontSize;
			MinorTickStyle.FontSize = Chart.DefaultFontSize;
			Style.FontSize = Chart.DefaultFontSize;
			TextStyle.FontSize = Chart.DefaultFontSize;
			TitleStyle.FontSize = Chart.DefaultFontSize;
			// With a padding of 2 this sets each title padding side to "2pt".
			TitleStyle.SetPaddings(Chart.DefaultPadding);
			
			return this;
		}

		/// <summary>
		/// The angle at which to draw the labels. Specify a value between -90 and 90.
		/// </summary>
		public int LabelAngle { get; set; } = 0;

		/// <summary>
		/// Determines whether labels are displayed along the axis.
		/// </summary>
		public bool Labels { get; set; } = true;

		/// <summary>
		/// Determines whether the axis line appears along the axis.
		/// </summary>
		public bool AxisLine { get; set; } = true;

		/// <summary>
		/// Determines whether major grid lines are displayed on the valueScaleType.
		/// </summary>
		public bool MajorGrid { get; set; } = false;

		/// <summary>
		/// Determines the interval between the major grid lines on the valueScaleType.
		/// </summary>
		public ExpressionInfo MajorUnit
		{
			get { return _majorUnit; }
			set {
				// The unit must be positive; a zero or negative interval is rejected by the
				// validator before it is stored.
				ArgumentValidator.ValidateDouble(value, Double.Epsilon, Double.MaxValue);  
				_majorUnit = value;
			}
		}

		/// <summary>
		/// Determines the formatting of the numbers on the valueScaleType.
		/// </summary>
		[DefaultValue(typeof(ExpressionInfo), "")]
		public ExpressionInfo Format { get; set; } = ExpressionInfo.EmptyString;
		/// <summary>
		/// Determines whether minor grid lines are displayed on the valueScaleType.
		/// </summary>
		public bool MinorGrid { get; set; } = false;
		/// <summary>
		/// Determines the interval between the minor grid lines on the valueScaleType. 
		/// </summary>
		public ExpressionInfo MinorUnit
		{
			get => _minorUnit;
			set {
                ArgumentValidator.ValidateDouble(value, Double.Epsilon, Double.MaxValue);  
                _minorUnit = value;
			}
		}
		/// <summary>
		/// Specifies for the valueScaleType to begin at a particular value. 
		/// </summary>
		public ExpressionInfo Origin { get; set; }

		/// <summary>
		/// When labels cannot fit within allotted space, SSRS uses this property to determine how to deal with them.
		/// </summary>
		public AxisOverlappingLabels OverlappingLabels { get; set; }
		/// <summary>
		/// Specifies whether the valueScaleType goes in reverse order.
		/// </summary>
		public bool Reversed { get; set; } = false;
		/// <summary>
		/// Specifies the scale type of the axis.
		/// </summary>
		public ValueScaleType Scale { get; set; }
		/// <summary>
		/// Specifies the title that appears next to a valueScaleType. 
		/// </summary>
		public ExpressionInfo Title
		{
			// Without a localization service the stored title is returned as is; otherwise the
			// localized value for the current key wins, with the stored title as the fallback.
			get
			{
				if (_localization == null)
					return _title;
				// The localization key is built from the first plot name, or "Plot1" when the axis
				// has no plots, plus the axis type; two axes of the same type on the same first
				// plot share one key.
				return _localization.GetLocalizedValue($"{Plots.FirstOrDefault() ?? "Plot1"}.Axis{Type}.Title", _title);
			}
			set
			{
				// The stored title is kept when there is no localization service, when the
				// localizer does not take the value, or when no title is stored yet, so the first
				// title set always becomes the fallback.
				if (_localization == null || !_localization.SetLocalizedValue($"{Plots.FirstOrDefault() ?? "Plot1"}.Axis{Type}.Title", value) || _title.IsNullOrEmpty())
					_title = value;
			}
		}
		/// <summary>
		/// Specifies the field used for the labels of the axis. 
		/// </summary>
		public ExpressionInfo LabelField { get; set; } = ExpressionInfo.EmptyString;
		/// <summary>
		/// Gets or sets the amount of label rows.
		/// </summary>
		public int LabelRowCount { get; set; } = 1;
		/// <summary>
		/// Determines the style of the major gridlines on the valueScaleType.
		/// </summary>
		public Style MajorGridStyle { get; set; } = new Style();
		/// <summary>
		/// Determines the style of the major tick marks on the valueScaleType.
		/// </summary>
		public Style MajorTickStyle { get; set; } = new Style();
		/// <summary>
		/// Determines the position of the major tick marks on the valueScaleType.
		/// </summary>
		public TickMark MajorTicks { get; set; } = TickMark.Outside;
		/// <summary>
		/// Determines the length of the major tick marks on the valueScaleType.
		/// </summary>
		public ExpressionInfo MajorTickSize { get; set; } = "4pt";
		/// <summary>
		/// Determines the style of the minor gridlines on the valueScaleType.
		/// </summary>
		public Style MinorGridStyle { get; set; } = new Style();
		/// <summary>
		/// Determines the style of the minor tick marks on the valueScaleType.
		/// </summary>
		public Style MinorTickStyle { get; set; } = new Style();
		/// <summary>
		/// Determines the position of the minor tick marks on the valueScaleType.
		/// </summary>
		public TickMark MinorTicks { get; set; } = TickMark.Outside;
		/// <summary>
		/// Determines the length of the minor tick marks on the valueScaleType.
		/// </summary>
		public ExpressionInfo MinorTickSize { get; set; } = "2pt";		
		/// <summary>
		/// Gets or sets the names of the plots that use the axis.
		/// </summary>
		public Collection<string> Plots { get; set; } = new Collection<string>();
		/// <summary>
		/// Determines the position of the valueScaleType. 
		/// </summary>
		public AxisPosition Position { get; set; } = AxisPosition.Near;
		/// <summary>
		/// Determines the style of valueScaleType line.
		/// </summary>
		public Style LineStyle { get; set; } = new Style();
		/// <summary>
		/// Determines the style of labels on the valueScaleType.
		/// </summary>
		public Style LabelStyle { get; set; } = new Style();
		/// <summary>
		/// Determines the style of valueScaleType.
		/// </summary>
		public Style Style { get; set; } = new Style();
		/// <summary>
		/// Determines the font of the non-label text of the valueScaleType.
		/// </summary>
		public Style TextStyle { get; set; } = new Style();
		/// <summary>
		/// Determines the font of the valueScaleType title.
		/// </summary>
		public Style TitleStyle { get; set; } = new Style();
		/// <summary>
		/// Determines the base of the log used for logarithmic charts.
		/// </summary>
		public double LogBase { get; set; } = 10;
		/// <summary>
		/// Determines the type of the axis.
		/// </summary>
		public AxisType Type { get; set; }
		/// <summary>
		/// Has no initializer, so it starts at the first member of AxisDateMode.
		/// </summary>
		public AxisDateMode DateMode { get; set; }
		/// <summary>
		/// Determines the maximum width of the valueAxis.
		/// </summary>
		public double? MaxWidth
		{
			get { return _maxWidth; }
			set
			{
				// Null clears the limit without validation; any other value must lie between 0 and
				// 1.
				if (value.HasValue)
				{
					ArgumentValidator.ValidateDouble(value.Value, 0.0, 1.0);
					_maxWidth = value;
				}
				else
					_maxWidth = value;
			}
		}
		/// <summary>
		/// Defaults to 1.0, the top of the allowed 0 to 1 range, so an unset maximum imposes no
		/// limit.
		/// </summary>
		private double? _maxWidth = 1.0;

		/// <summary>
		/// Determines the relative width of the valueAxis.
		/// </summary>
		public double? Width
		{
			get { return _width; }
			set
			{
				if (value.HasValue)
				{
					ArgumentValidator.ValidateDouble(value.Value, 0.0, 1.0);
					_width = value;
				}
				else
					_width = value;
			}
		}
		/// <summary>
		/// Determines the maximum height of the valueAxis.
		/// </summary>
		public double? MaxHeight
		{
			get { return _maxHeight; }
			set
			{
				if (value.HasValue)
				{
					ArgumentValidator.ValidateDouble(value.Value, 0.0, 1.0);
					_maxHeight = value;
				}
				else
					_maxHeight = value;
			}
		}
		private double? _maxHeight = 1.0;
		/// <summary>
		/// Determines the relative height of the valueAxis.
		/// </summary>
		public double? Height
		{
			get { return _height; }
			set
			{
				if (value.HasValue)
				{
					ArgumentValidator.ValidateDouble(value.Value, 0.0, 1.0);
					_height = value;
				}
				else
					_height = value;
			}
		}
		/// <summary>
		/// Specifies the expression to bind the minimum axis limit.
		/// </summary>
		public ExpressionInfo Min { get; set; }
		/// <summary>
		/// Specifies the expression to bind the maximum axis limit.
		/// </summary>
		public ExpressionInfo Max { get; set; }
		/// <summary>
		/// Kept as an alias that reads and writes LabelRowCount, so both names always hold the same
		/// value.
		/// </summary>
		[System.Obsolete("Use LabelRowCount")]
		public int RowsCount { get => LabelRowCount; set => LabelRowCount = value; }
	}
}
