namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	using GrapeCity.QuaveRen.Core.Rdl.Serialization;
	using GrapeCity.Enterprise.Data.Expressions;
	using System.Collections.ObjectModel;
	using System.ComponentModel;

	/// <summary>
	/// Represnets axis options in a chart control.
	/// </summary>
	public class Axis
	{
		#region Constructors (1) 

		/// <summary>
		/// 	Initializes a new instance of the Axis class.
		/// </summary>
		public Axis()
		{
		}

		#endregion Constructors 

		#region Properties (32) 

		/// <summary>
		/// 	Gets or sets a value indicating whether to display the axis line.
		/// </summary>
		/// <value>
		/// 	true if dispaly the axis line; false if do not display the axis line.
		/// </value>
		public bool AxisLine
		{
			get;
			set;
		} = true;

		/// <summary>
		/// 	Gets or sets the series labels angle.
		/// </summary>
		/// <value>
		/// 	The series labels angle, in degrees.
		/// </value>
		public int LabelAngle
		{
			get;
			set;
		}

		/// <summary>
		/// 	Gets or sets the series labels style.
		/// </summary>
		/// <value>
		/// 	The series labels style.
		/// </value>
		public Style LabelStyle
		{
			get;
			set;
		} = new Style();

		/// <summary>
		/// 	Gets or sets a value indicating whether to show labels of values on the axis.
		/// </summary>
		/// <value>
		/// 	true to displays series labels; false do not dispaly labels.
		/// </value>
		public bool Labels
		{
			get;
			set;
		} = true;

		/// <summary>
		/// 	Gets or sets the axis line style.
		/// </summary>
		/// <value>
		/// 	The axis line style.
		/// </value>
		public Style LineStyle
		{
			get;
			set;
		} = new Style();

		/// <summary>
		/// 	Gets or sets the logarithmic scale base.
		/// </summary>
		/// <value>The logarithmic scale base.</value>
		public double LogBase
		{
			get;
			// Default base 10. The value is not range-checked here.
			set;
		} = 10.0;

		/// <summary>
		/// 	Gets or sets a value indicating whether to show major grid lines.
		/// </summary>
		/// <value>
		/// 	true to show major grid lines; false - do not dipslay major grid lines.
		/// </value>
		public bool MajorGrid
		{
			get;
			set;
		}

		/// <summary>
		/// 	Gets or sets the major grid lines style.
		/// </summary>
		/// <value>
		/// 	The major grid lines style.
		/// </value>
		public Style MajorGridStyle
		{
			get;
			set;
		} = new Style();

		/// <summary>
		/// 	Gets or sets the interval on the axis between major tick marks.
		/// </summary>
		/// <value>The interval on the axis between major tick marks.</value>
		public ExpressionInfo MajorUnit
		{
			get;
			set;
		}

		/// <summary>
		/// 	Gets or sets the major tick mark size.
		/// </summary>
		/// <value>The major tick mark size.</value>
		public ExpressionInfo MajorTickSize
		{
			get;
			set;
		} = (ExpressionInfo)"4pt";

		/// <summary>
		/// 	Gets or sets the major tick mark style.
		/// </summary>
		/// <value>
		/// 	The major tick marks style.
		/// </value>
		public Style MajorTickStyle
		{
			get;
			set;
		} = new Style();

		/// <summary>
		/// 	Gets or sets the position of major tick marks.
		/// </summary>
		/// <value>The position of major tick marks.</value>
		public TickMark MajorTicks
		{
			get;
			set;
		} = TickMark.Outside;

		/// <summary>
		/// 	Gets or sets the maximum value of axis.
		/// </summary>
		/// <value>The maximum value of axis.</value>
		public ExpressionInfo Max
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the minimum value of axis.
		/// </summary>
		/// <value>
		/// The minimum value of axis.
		/// </value>
		public ExpressionInfo Min
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether to show minor grid lines.
		/// </summary>
		/// <value>
		/// true to show minor grid lines; false - do not show minor grid lines.
		/// </value>
		public bool MinorGrid
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the minor grid lines style.
		/// </summary>
		/// <value>
		/// The minor grid lines style.
		/// </value>
		public Style MinorGridStyle
		{
			get;
			set;
		} = new Style();

		/// <summary>
		/// Gets or sets the interval on the axis between minor tick marks.
		/// </summary>
		/// <value>The interval on the axis between minor tick marks.</value>
		public ExpressionInfo MinorUnit
		{
			get;
			set;
		}

		/// <summary>
		/// 	Gets or sets the minor tick mark size.
		/// </summary>
		/// <value>The minor tick mark size.</value>
		public ExpressionInfo MinorTickSize
		{
			get;
			set;
		} = (ExpressionInfo)"2pt";

		/// <summary>
		/// 	Gets or sets the minor tick mark style.
		/// </summary>
		/// <value>
		/// 	The minor tick marks style.
		/// </value>
		public Style MinorTickStyle
		{
			get;
			set;
		} = new Style();

		/// <summary>
		/// 	Gets or sets the position of minor tick marks.
		/// </summary>
		/// <value>The position of minor tick marks.</value>
		public TickMark MinorTicks
		{
			get;
			set;
		} = TickMark.Outside;

		/// <summary>
		/// 	Gets or sets the starting value of the linear axis from which series are drawn.
		/// </summary>
		/// <value>The starting value of the linear axis from which series are drawn.</value>
		public ExpressionInfo Origin
		{
			get;
			set;
		}

		/// <summary>
		/// 	Gets or sets a value indicating how to overlap labels on an axis.
		/// </summary>
		/// <value>A value indicating how to overlap labels on an axis.</value>
		public AxisOverlappingLabels OverlappingLabels
		{
			get;
			set;
		}

		/// <summary>
		/// 	Gets or sets the collection of series of the chart drawn on the axis.
		/// </summary>
		/// <value>
		/// 	The collection of series of the chart drawn over the axis.
		/// </value>
		public Collection<string> Plots
		{
			get;
			// Holds the series of the chart drawn on this axis, as strings.
			set;
		} = new Collection<string>();

		/// <summary>
		/// 	Gets or sets the default position of the axis.
		/// </summary>
		/// <value>
		/// 	The default position of the axis.
		/// </value>
		public AxisPosition Position
		{
			get;
			set;
		} = AxisPosition.Near;

		/// <summary>
		/// Gets or sets a value indicating whether the order of values on the axis is reversed.
		/// </summary>
		/// <value>
		/// true if the order of values is reversed; otherwise - false.
		/// </value>
		public bool Reversed
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the axis scale.
		/// </summary>
		/// <value>The axis scale.</value>
		public ValueScaleType Scale
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the display format of axis labels.
		/// </summary>
		/// <value>
		/// The display format of labels over the axis.
		/// </value>
		[DefaultValue(typeof(ExpressionInfo), "")]
		public ExpressionInfo Format
		{
			get;
			// Starts with the shared empty expression, which matches the DefaultValue attribute,
			// so an unset format counts as the default.
			set;
		} = ExpressionInfo.EmptyString;

		/// <summary>
		/// Gets or sets the style of the axis.
		/// </summary>
		/// <value>The style of the axis.</value>
		public Style Style
		{
			get;
			set;
		} = new Style();

		/// <summary>
		/// Gets or sets the text style.
		/// </summary>
		/// <value>
		/// The text style.
		/// </value>
		public Style TextStyle
		{
			get;
			set;
		} = new Style();

		/// <summary>
		/// Gets or sets the caption title string of the axis.
		/// </summary>
		/// <value>The caption title string of the axis.</value>
		public ExpressionInfo Title
		{
			get;
			set;
		} = ExpressionInfo.EmptyString;

		/// <summary>
		/// Gets or sets the font of title text.
		/// </summary>
		/// <value> The font of title text.</value>
		public Style TitleStyle
		{
			get;
			set;
		} = new Style();

		/// <summary>
		/// Gets or sets the axis type.
		/// </summary>
		/// <value>The type of the axis.</value>
		public AxisType Type
		{
			get;
			set;
		}

		#endregion Properties

		#region Methods (1) 

		/// <summary>
		/// Set default value.<para>
		/// - 8pt FontSize for all itmes.</para>
		/// - 2px Padding for TitleStyle.<para></para>
		/// </summary>
		/// <returns>Current object itself.</returns>
		public Axis SetDefault()
		{
			// Sets the same 8pt font size on all nine styles. If a style is added to Axis, it must
			// be added here and also in Chart.GetExpressions.
			this.LineStyle.FontSize = Chart.DefaultFontSize;
			this.LabelStyle.FontSize = Chart.DefaultFontSize;
			this.MajorGridStyle.FontSize = Chart.DefaultFontSize;
			this.MajorTickStyle.FontSize = Chart.DefaultFontSize;
			this.MinorGridStyle.FontSize = Chart.DefaultFontSize;
			this.MinorTickStyle.FontSize = Chart.DefaultFontSize;
			this.Style.FontSize = Chart.DefaultFontSize;
			this.TextStyle.FontSize = Chart.DefaultFontSize;
			this.TitleStyle.FontSize = Chart.DefaultFontSize;
			// The title gets 2 on every side, since SetPaddings is called with a single value.
			this.TitleStyle.SetPaddings(Chart.DefaultPadding);
			return this;
		}

		#endregion Methods 
	}
}
