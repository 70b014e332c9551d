using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents an axis of a chart.
	/// </summary>
	[System.Serializable]
	public sealed class Axis : IValidateable
	{
		#region Public constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="Axis"/> class.
		/// </summary>
		public Axis() {
			// Interval, cross and range expressions start as the empty string expression rather
			// than null, so Validate can pass them to AddWarning without a null check.
			_majorInterval = ExpressionInfo.EmptyString;
			_minorInterval = ExpressionInfo.EmptyString;
			_crossAt = ExpressionInfo.EmptyString;

			_min = ExpressionInfo.EmptyString;
			_max = ExpressionInfo.EmptyString;

			// The style is created here so the defaults below can be set on its border members;
			// the font size replaces the style's own default.
			_style = new Style();

			_style.FontSize = ExpressionInfo.Parse("8pt");

			// Axis lines default to a thin solid dark gray border; GridLines and ReferenceLine set
			// their own border defaults in the same way.
			_style.BorderColor.Default = ExpressionInfo.Parse("DarkGray");
			_style.BorderStyle.Default = ExpressionInfo.Parse("Solid");
			_style.BorderWidth.Default = ExpressionInfo.Parse("0.25pt");

			// FromString keeps "None" as literal text rather than parsing it as an expression.
			_endCap = ExpressionInfo.FromString("None");

			// Goes through the setter, so the default also passes the 0 to 160in range check.
			Offset = DefaultOffset;
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Gets or sets a Boolean indicating whether the axis is to be visible.
		/// </summary>
		public bool Visible {
			get { return _visible; }
			set { _visible = value; }
		}

		/// <summary>
		/// Gets or sets the style of the axis.
		/// </summary>
		public Style Style {
			get { return _style; }
			set { _style = value; }
		}

		/// <summary>
		/// Gets or sets the title of the axis.
		/// </summary>
		public ChartAxisTitle Title {
			get { return _title; }
			set { _title = value; }
		}

		/// <summary>
		/// Gets or sets a Boolean indicating whether there is a margin at the ends of the axis.
		/// </summary>
		/// <remarks>The location of these gaps in the rendered axis depends on the type of chart that uses the axis.</remarks>
		public bool Margin {
			get { return _margin; }
			set { _margin = value; }
		}

		/// <summary>
		/// Gets or sets the style of the major tickmarks. 
		/// All tick marks are 2pt long by default. 
		/// For the charts on the X and Y axis (but not on a smith chart) 
		/// this will be outside on the left side of Y axis and beneath 
		/// the bottom (Z axis) of the chart on all other sides.
		/// </summary>
		public TickMark MajorTickMarks {
			get { return _majorTickMarks; }
			set {
				// Rejects values that are not defined members of TickMark, such as a cast integer.
				ArgumentValidator.ValidateEnum(value, typeof(TickMark));
				_majorTickMarks = value;
			}
		}

		/// <summary>
		/// Gets or sets the style of the minor tickmarks. 
		/// All tick marks are 2pt long by default. For the charts 
		/// on the X and Y axis (but not on a smith chart) this will 
		/// be outside on the left side of Y axis and beneath the 
		/// bottom (Z axis) of the chart on all other sides.
		/// </summary>
		public TickMark MinorTickMarks {
			get { return _minorTickMarks; }
			set {
				ArgumentValidator.ValidateEnum(value, typeof(TickMark));
				_minorTickMarks = value;
			}
		}

		/// <summary>
		/// Gets or sets the major gridlines of the axis.
		/// </summary>
		public GridLines MajorGridLines {
			get { return _majorGridLines; }
			set { _majorGridLines = value; }
		}

		/// <summary>
		/// Gets or sets the minor gridlines of the axis.
		/// </summary>
		public GridLines MinorGridLines {
			get { return _minorGridLines; }
			set { _minorGridLines = value; }
		}

		/// <summary>
		/// Gets or sets a constant indicating the numerical interval to separate major divisions of the axis.
		/// </summary>
		public ExpressionInfo MajorInterval {
			get { return _majorInterval; }
			set {
				// The same double check guards MinorInterval, CrossAt, Min and Max, so each of
				// these holds an expression that passes ValidateDouble.
				ArgumentValidator.ValidateDouble(value);
				_majorInterval = value;
			}
		}

		/// <summary>
		/// Gets or sets a constant indicating the numerical interval to separate minor divisions of the axis.
		/// </summary>
		public ExpressionInfo MinorInterval {
			get { return _minorInterval; }
			set {
				ArgumentValidator.ValidateDouble(value);
				_minorInterval = value;
			}
		}

		/// <summary>
		/// Gets or sets a Boolean indicating the rises of the axis are to be reversed.
		/// </summary>
		public bool Reverse {
			get { return _reverse; }
			set { _reverse = value; }
		}

		/// <summary>
		/// Gets or sets an expression for the value at which the axis crosses the other axis.
		/// </summary>
		public ExpressionInfo CrossAt {
			get { return _crossAt; }
			set {
				ArgumentValidator.ValidateDouble(value);
				_crossAt = value;
			}
		}

		/// <summary>
		/// Gets or sets a Boolean indicating that axis intervals should differ in color.
		/// </summary>
		public bool Interlaced {
			get { return _interlaced; }
			set { _interlaced = value; }
		}

		/// <summary>
		/// Gets or sets a Boolean indicating that non-grouped data must be plotted along this axis.
		/// </summary>
		public bool Scalar {
			get { return _scalar; }
			set { _scalar = value; }
		}

		/// <summary>
		/// Gets or sets the minimum value of the data to display on the axis.
		/// </summary>
		public ExpressionInfo Min {
			get { return _min; }
			set {
				ArgumentValidator.ValidateDouble(value);
				_min = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum value of the data to display on the axis.
		/// </summary>
		public ExpressionInfo Max {
			get { return _max; }
			set {
				ArgumentValidator.ValidateDouble(value);
				_max = value;
			}
		}

		/// <summary>
		/// Gets or sets a Boolean indicating that a logarithmic scale is to be used for the axis; that is, major tickmarks
		/// are appropriately spaced logarithmically.
		/// </summary>
		public bool LogScale {
			get { return _logScale; }
			set { _logScale = value; }
		}

		/// <summary>
		/// Gets or sets an expression for a a value of <see cref="AxisLabelOrientation"/>. In a circular chart such as pie charts, gauges, or 
		/// smith charts, labels on Radius axes are radial; labels on Angular axes are circular. Labels in circular charts can be 
		/// rotated to any angle, but can't be oriented any other way.
		/// </summary>
		public AxisLabelOrientation LabelsTextOrientation { get; set; }

		/// <summary>
		/// Gets or sets an expression for a value of <c>EndCap</c> which specifies whether to display arrows on 
		/// the ends of this axis.
		/// </summary>
		public ExpressionInfo EndCap {
			get { return _endCap; }
			set { _endCap = value; }
		}

		/// <inheritdoc/>
		public ValidationEntry[] Validate(ValidationContext context) {
			// Every Validate in these parts throws on a null context instead of returning an empty
			// result.
			if (context == null) {
				throw new System.ArgumentNullException( nameof( context ) );
			}

			// Children are checked first, then the expressions; entries keep that order in the
			// returned array.
			var entries = new System.Collections.ArrayList();

			// Style, grid lines and title are replaceable through setters, so each is skipped when
			// set to null.
			if( Style != null ) {
				entries.AddRange( Style.Validate( context ) );
			}

			if( MinorGridLines != null ) {
				entries.AddRange( MinorGridLines.Validate( context ) );
			}

			if( MajorGridLines != null ) {
				entries.AddRange( MajorGridLines.Validate( context ) );
			}

			if( Title != null ) {
				entries.AddRange( Title.Validate( context ) );
			}

			// expressions
			ReportComponentChecks.AddWarning( _majorInterval, entries, context, "InvalidUnnamedElementExpression", new object[]{ "Axis", "MajorInterval", _majorInterval }, this );
			ReportComponentChecks.AddWarning( _minorInterval, entries, context, "InvalidUnnamedElementExpression", new object[]{ "Axis", "MinorInterval", _minorInterval }, this );
			ReportComponentChecks.AddWarning( _crossAt, entries, context, "InvalidUnnamedElementExpression", new object[]{ "Axis", "CrossAt", _crossAt }, this );

			ReportComponentChecks.AddWarning( _min, entries, context, "InvalidUnnamedElementExpression", new object[]{ "Axis", "Min", _min }, this );
			ReportComponentChecks.AddWarning( _max, entries, context, "InvalidUnnamedElementExpression", new object[]{ "Axis", "Max", _max }, this );

			ReportComponentChecks.AddWarning( _endCap, entries, context, "InvalidUnnamedElementExpression", new object[]{ "Axis", "EndCap", _endCap }, this );

			return (ValidationEntry[])entries.ToArray( typeof(ValidationEntry) );
		}

		#endregion

		/// <summary>
		/// Specifies where you want to place the axis relative to its parent axis.
		/// </summary>
		public enum AxisLocation
		{
			/// <summary>
			/// The axis is to the left of its parent axis.
			/// </summary>
			Left,

			/// <summary>
			/// The axis is to the right of its parent axis.
			/// </summary>
			Right
		};

		/// <summary>
		/// Gets or sets a constant specifying where you want to place the axis relative to its parent axis.
		/// </summary>
		/// <remarks>
		/// If set to Left (Bottom), the axis is positioned before the plot area. 
		/// If set to Right (Top), the axis is placed after the plot area.
		/// </remarks>
		public AxisLocation Location { get; set; }

		/// <summary>
		/// Gets or sets the name of the axis.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets an expression for a value specifying the distance between the plotting area and the label of each data point.
		/// </summary>
		public Length Offset
		{
			get { return _offset; }
			set
			{
				// Accepts only lengths from zero up to 160in.
				ArgumentValidator.ValidateLength(value, Length.Zero, new Length("160in"));
				_offset = value;
			}
		}

		/// <summary>
		/// Gets the default value of the <see cref="Offset"/> value.
		/// </summary>
		public Length DefaultOffset
		{
			// Returns a fixed zero length; it does not track the current Offset.
			get { return Length.Zero; }
		}

		/// <summary>
		/// Gets or sets a ReferenceLine object representing the style of the reference lines
		/// rendered across the plot area at the value of the axis.
		/// </summary>
		public ReferenceLine ReferenceLine
		{
			get { return _referenceLine; }
			set { _referenceLine = value; }
		}

		#region Fields

		private bool _visible;
		private Style _style;
		private ChartAxisTitle _title = new ChartAxisTitle();
		private bool _margin;
		private TickMark _majorTickMarks;
		private TickMark _minorTickMarks;
		private GridLines _majorGridLines = new GridLines();
		private GridLines _minorGridLines = new GridLines();

		private ExpressionInfo _majorInterval;
		private ExpressionInfo _minorInterval;

		private bool _reverse;

		private ExpressionInfo _crossAt;

		private bool _interlaced;

		private bool _scalar;

		private ExpressionInfo _min;
		private ExpressionInfo _max;

		private bool _logScale;

		private ExpressionInfo _endCap;

		private Length _offset;

		private ReferenceLine _referenceLine = new ReferenceLine();
		#endregion
	}
}
