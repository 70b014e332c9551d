using System;
using System.Collections;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.QuaveRen.Expressions.Internal;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.PageReportModel.Chart;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a set of settings for the axis in a chart data region. Includes axis title, line color, fonts, 
	/// number options, value interval, a reverse option, major and minor tick marks settings and major and minor grid lines settings.
	/// </summary>
	[Serializable()]
	public sealed class Axis : IValidateable
	{
		/// <summary>
		/// Axes start hidden, as legends do.
		/// </summary>
		private bool _visible = false;
		private Style _style;
		private ChartAxisTitle _title = new ChartAxisTitle();
		private bool _margin = false;
		private TickMark _majorTickMarks;
		private TickMark _minorTickMarks;
		private GridLines _majorGridLines = new GridLines();
		private GridLines _minorGridLines = new GridLines();
		/// <summary>
		/// These expression fields are set to the empty string in the constructor, so the getters
		/// never return null for a new axis.
		/// </summary>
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

		public enum AxisLocation
		{
			/// <summary>
			/// Specifies to display on left side.
			/// </summary>
			Left,
			
			/// <summary>
			/// Specifies to display on right side.
			/// </summary>
			Right
		}

		public Axis()
		{	
			// Empty expressions mean "not set" and let the chart choose intervals, the crossing
			// point and the bounds itself.
			this._majorInterval = ExpressionInfo.EmptyString;
			this._minorInterval = ExpressionInfo.EmptyString;
			this._crossAt = ExpressionInfo.EmptyString;
			this._min = ExpressionInfo.EmptyString;
			this._max = ExpressionInfo.EmptyString;

			//Init Default properties
			this._style = new Style();
			// Parse is used for the style defaults, while EndCap uses FromString, so the two are
			// read through different paths.
			this._style.FontSize = ExpressionInfo.Parse("8pt");
			this._style.BorderColor.Default = ExpressionInfo.Parse("DarkGray");
			this._style.BorderStyle.Default = ExpressionInfo.Parse("Solid");
			this._style.BorderWidth.Default = ExpressionInfo.Parse("0.25pt");
			// "None" is stored as a plain string value rather than parsed as an expression.
			this._endCap = ExpressionInfo.FromString("None");
			// Goes through the setter, so the default also passes the 0 to 160in range check.
			this.Offset = this.DefaultOffset;
		}
		
        /// <summary>
		/// Gets or sets a indicating whether an axis is visible.
		/// </summary>
		public bool Visible
		{
			get
			{
				return this._visible;
			}
			set
			{
				this._visible = value;
			}
		}

		/// <summary>
		/// Gets or sets style information for the axis range. Changes are local: this property only changes the axis range.
		/// </summary>
		public Style Style
		{
			get
			{
				return this._style;
			}
			set
			{
				this._style = value;
			}
		}

		/// <summary>
		/// Gets or sets the title for the axis.
		/// </summary>
		public ChartAxisTitle Title
		{
			get
			{
				return this._title;
			}
			set
			{
				this._title = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether or not there should be white space between the axis 
		/// at the base of the chart and the beginning of the axis labels.
		/// </summary>
		public bool Margin
		{
			get
			{
				return this._margin;
			}
			set
			{
				this._margin = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether major tick marks are drawn on the axis.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// MajorTickMarks value is not a member of the <see cref="GrapeCity.QuaveRen.PageReportModel.TickMark"/> enumeration.
		/// </exception>
		public TickMark MajorTickMarks
		{
			get
			{
				return this._majorTickMarks;
			}
			set
			{
				ValidationUtils.ValidateEnum(value, typeof(TickMark));
				this._majorTickMarks = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether minor tick marks are drawn on the axis.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// MinorTickMarks value is not a member of the <see cref="GrapeCity.QuaveRen.PageReportModel.TickMark"/> enumeration.
		/// </exception>
		public TickMark MinorTickMarks
		{
			get
			{
				return this._minorTickMarks;
			}
			set
			{
				ValidationUtils.ValidateEnum(value, typeof(TickMark));
				this._minorTickMarks = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether major grid lines are drawn on the axis.
		/// </summary>
		public GridLines MajorGridLines
		{
			get
			{
				return this._majorGridLines;
			}
			set
			{
				this._majorGridLines = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether minor grid lines are drawn on the axis.
		/// </summary>
		public GridLines MinorGridLines
		{
			get
			{
				return this._minorGridLines;
			}
			set
			{
				this._minorGridLines = value;
			}
		}

		/// <summary>
		/// Gets or sets the interval for major tick marks and labels.
		/// </summary>
		public ExpressionInfo MajorInterval
		{
			get
			{
				return this._majorInterval;
			}
			set
			{               
				// The full double range is passed, so only values that do not read as a double are
				// rejected; negative and zero intervals pass.
				ValidationUtils.ValidateDouble(value, Double.MinValue, Double.MaxValue);
				this._majorInterval = value;
			}
		}

		/// <summary>
		/// Gets or sets the interval for minor tick marks.
		/// </summary>
		public ExpressionInfo MinorInterval
		{
			get
			{
				return this._minorInterval;
			}
			set
			{
				ValidationUtils.ValidateDouble(value, Double.MinValue, Double.MaxValue);
				this._minorInterval = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the axis direction is reversed.
		/// </summary>
		public bool Reverse
		{
			get
			{
				return this._reverse;
			}
			set
			{
				this._reverse = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating where to cross the axis.
		/// </summary>
		public ExpressionInfo CrossAt
		{
			get
			{
				return this._crossAt;
			}
			set
			{
				// Checked in the same way as the intervals: any double is accepted.
				ValidationUtils.ValidateDouble(value, Double.MinValue, Double.MaxValue);
				this._crossAt = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether an interlaced is enabled.
		/// </summary>
		public bool Interlaced
		{
			get
			{
				return this._interlaced;
			}
			set
			{
				this._interlaced = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether an automatic ordinal scale is applied.
		/// </summary>
		public bool Scalar
		{
			get
			{
				return this._scalar;
			}
			set
			{
				this._scalar = value;
			}
		}

		/// <summary>
		/// Gets or sets the minimum value for the axis.
		/// </summary>
		public ExpressionInfo Min
		{
			get
			{
				return this._min;
			}
			set
			{
				// Min and Max are checked separately; nothing here requires Min to be below Max.
				ValidationUtils.ValidateDouble(value, Double.MinValue, Double.MaxValue);
				this._min = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum value for the axis.
		/// </summary>
		public ExpressionInfo Max
		{
			get
			{
				return this._max;
			}
			set
			{
				ValidationUtils.ValidateDouble(value, Double.MinValue, Double.MaxValue);
				this._max = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether a logarithmic scale is applied.
		/// </summary>
		public bool LogScale
		{
			get 
			{
				return this._logScale;
			}
			set
			{
				this._logScale = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates how to orient the labels of the axis.
		/// </summary>
		[Obsolete("This property has been deprecated. Please, use LabelsTextOrientation instead.")]
		public bool AngledLabels
		{
			get
			{
				// Reads as true only when the newer orientation property is set to Angled.
				return LabelsTextOrientation == AxisLabelOrientation.Angled;
			}
			set
			{
				// Setting true selects Angled; setting false leaves the current orientation as it
				// is.
				LabelsTextOrientation = value ? AxisLabelOrientation.Angled : LabelsTextOrientation;
			}
		}

		/// <summary>
		///  Gets or sets a value that indicates how to orient the labels of the axis.
		/// </summary>
		public AxisLabelOrientation LabelsTextOrientation{ get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether an ends of a value axis.
		/// </summary>
		public ExpressionInfo EndCap
		{
			get
			{
				return this._endCap;
			}
			set
			{
				this._endCap = value;
			}
		}

		/// <summary>
		/// Validates the component and returns a list of ReportEntry instances describing validation errors and warnings
		/// </summary>
		/// <param name="context"><see cref="ValidationContext" /> instance containing information related to the parent report</param>
		/// <returns>Array of <see cref="ValidationEntry" /> instances describing validation errors</returns>
		/// <remarks>
		/// Derived classes can override this method to customize validation of an instance of the class, e.g. to add extra checks of property values or do some other customization. Custom validation code should first call the base implementation of the method and then validate any specific conditions related to the custom object.
		/// </remarks>
		/// <exception cref="System.ArgumentNullException">
		/// Thrown if the passed context value is null
		/// </exception>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList results = new ArrayList();

            // Each child is validated only when present; a null child adds no entries.
            if (this.Style != null)
                results.AddRange(this.Style.Validate(context));
            if (this.MinorGridLines != null)
                results.AddRange(MinorGridLines.Validate(context));
            if (this.MajorGridLines != null)
                results.AddRange(MajorGridLines.Validate(context));

            if (this.Title != null)
                results.AddRange(this.Title.Validate(context));
               
            // The three arguments fill the expression-error message with the owner name, the
            // property name and the bad value.
            ContextualValidationTools.CheckIfExpressionIsBad(
                this._majorInterval, results,
                context, DdrResources.ResourceKey.DdlcErrInExpressionProperty,
                new object[] { "Axis", "MajorInterval", this._majorInterval }, this);
            ContextualValidationTools.CheckIfExpressionIsBad(
                this._minorInterval, results,
                context, DdrResources.ResourceKey.DdlcErrInExpressionProperty,
                new object[] { "Axis", "MinorInterval", this._minorInterval }, this);
            ContextualValidationTools.CheckIfExpressionIsBad(
                this._crossAt, results,
                context, DdrResources.ResourceKey.DdlcErrInExpressionProperty,
                new object[] { "Axis", "CrossAt", this._crossAt }, this);
            ContextualValidationTools.CheckIfExpressionIsBad(
                this._min, results,
                context, DdrResources.ResourceKey.DdlcErrInExpressionProperty,
                new object[] { "Axis", "Min", this._min }, this);
            ContextualValidationTools.CheckIfExpressionIsBad(
                this._max, results,
                context, DdrResources.ResourceKey.DdlcErrInExpressionProperty,
                new object[] { "Axis", "Max", this._max }, this);
            // EndCap gets the same expression check as the numeric properties, even though it has
            // no range check when set.
            ContextualValidationTools.CheckIfExpressionIsBad(
                this._endCap, results,
                context, DdrResources.ResourceKey.DdlcErrInExpressionProperty,
                new object[] { "Axis", "EndCap", this._endCap }, this);

            return (ValidationEntry[])results.ToArray(typeof(ValidationEntry));
        }

		/// <summary>
		/// Specifies what axis will be located.
		/// </summary>
		public AxisLocation Location { get; set; }

        /// <summary>
        /// Identifies axis by name and relate series with axes.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Axis offset.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Thrown if Offset value is less than <see cref="DefaultOffset"/> or greater than <see cref="GrapeCity.QuaveRen.Extensibility.Definition.Components.Length"/>(" 160in").
        /// </exception>
        public Length Offset
        {
            get
            {
                return this._offset;
            }
            set
            {
                // Inclusive bounds: 0in and 160in are both accepted, and a negative offset throws.
                ValidationUtils.ValidateLength(value, Length.Zero, new Length("160in"));
                this._offset = value;
            }
        }

        /// <summary>
        /// Default value for <see cref="Offset"/>.
        /// </summary>
        public Length DefaultOffset { get { return Length.Zero; } }

        /// <summary>
        /// <see cref="ReferenceLine" /> object which can put on the plot area.
        /// </summary>
        /// <remarks>
        /// Reference line allows highlighting some value from axis tick marks range. 
        /// Reference line will be shown only for dynamic axis.
        /// </remarks>
        public ReferenceLine ReferenceLine
        {
            get
            {
                return _referenceLine;
            }
            set
            {
                _referenceLine = value;
            }
        }

        /// <summary>
        /// Each axis gets its own reference line, so axes never share line styles.
        /// </summary>
        private ReferenceLine _referenceLine = new ReferenceLine();
	}
}
