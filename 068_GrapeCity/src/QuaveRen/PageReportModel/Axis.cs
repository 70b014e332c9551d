using System;
using System.Collections;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
    #region Axis

    /// <summary>
    /// Axis defines the axis display properties for the category-axis or value-axis of a Chart.
    /// </summary>
    [Serializable]
    public sealed class Axis : IValidateable
    {
        #region Fields
        /// <summary>
        /// Every bool field starts false, so a new Axis is hidden, unreversed, non-scalar and
        /// linear until the caller sets these flags.
        /// </summary>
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

        #endregion Fields

        #region Constructor
        /// <summary>
        /// Constructs an Axis object.
        /// </summary>
        public Axis()
        {
            // Interval, cross point and range start as the empty expression rather than null, so
            // Validate and serialization can read them without null checks.
            this._majorInterval = ExpressionInfo.EmptyString;
            this._minorInterval = ExpressionInfo.EmptyString;
            this._crossAt = ExpressionInfo.EmptyString;
            this._min = ExpressionInfo.EmptyString;
            this._max = ExpressionInfo.EmptyString;
            // Axis defaults: 8pt text and a thin solid dark-gray border. GridLines and
            // ReferenceLine set their own border defaults in the same way.
            this._style = new Style();
            this._style.FontSize = ExpressionInfo.Parse("8pt");
            this._style.BorderColor.Default = ExpressionInfo.Parse("DarkGray");
            this._style.BorderStyle.Default = ExpressionInfo.Parse("Solid");
            this._style.BorderWidth.Default = ExpressionInfo.Parse("0.25pt");
            // EndCap is built with FromString rather than Parse, so "None" is kept as a plain
            // string value and is not parsed as an expression.
            this._endCap = ExpressionInfo.FromString("None");
            // offset will be set to default value anyway
            Offset = DefaultOffset;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The visibility of the axis. A value of True (default) indicates the axis is visible.
        /// </summary>
        public bool Visible
        {
            get { return this._visible; }
            set { this._visible = value; }
        }

        /// <summary>
        /// The specific style attributes of the axis.
        /// </summary>
        public Style Style
        {
            get { return this._style; }
            set { this._style = value; }
        }

        /// <summary>
        /// Gets or sets the axis title.
        /// </summary>
        /// <value>The axis title.</value>
        /// <returns>The axis title. The axis title instance is LabelArea TextFrame.</returns>
        public ChartAxisTitle Title
        {
            get { return this._title; }
            set { this._title = value; }
        }

        /// <summary>
        /// The location of the value axis.
        /// </summary>
        /// <value></value>
        public AxisLocation Location
        {
            get;
            set;
        }

        /// <summary>
        /// A value of True indicates that the value axis has extra space
        /// at the lower-upper end and the first bar does not start from 0.
        /// </summary>
        public bool Margin
        {
            get { return this._margin; }
            set { this._margin = value; }
        }

        /// <summary>
        /// The position of major tick marks along the axis.
        /// </summary>
        public TickMark MajorTickMarks
        {
            get { return this._majorTickMarks; }
            set
            {
                // Rejects values that are not defined TickMark members, such as a cast integer,
                // before the field is changed.
                Validator2.ValidateEnum(value, typeof(TickMark));
                this._majorTickMarks = value;
            }
        }

        /// <summary>
        /// The position of minor tick marks along the axis.
        /// </summary>
        public TickMark MinorTickMarks
        {
            get { return this._minorTickMarks; }
            set
            {
                Validator2.ValidateEnum(value, typeof(TickMark));
                this._minorTickMarks = value;
            }
        }

        /// <summary>
        /// The position of major gridlines along the axis.
        /// </summary>
        public GridLines MajorGridLines
        {
            get { return this._majorGridLines; }
            set { this._majorGridLines = value; }
        }

        /// <summary>
        /// The position of minor gridlines along the axis.
        /// </summary>
        public GridLines MinorGridLines
        {
            get { return this._minorGridLines; }
            set { this._minorGridLines = value; }
        }

        /// <summary>
        /// Value indicates the interval for major tick marks and gridlines. Interval is double with data point separation as 1.0.
        /// </summary>
        public ExpressionInfo MajorInterval
        {
            get { return this._majorInterval; }
            set
            {
                // The check runs before assignment, so a value that fails leaves the previous
                // interval in place.
                Validator2.ValidateDouble(value, double.MinValue, double.MaxValue);
                this._majorInterval = value;
            }
        }

        /// <summary>
        /// Value indicates the interval for minor tick marks and gridlines. Interval is double with data point separation as 1.0.
        /// </summary>
        public ExpressionInfo MinorInterval
        {
            get { return this._minorInterval; }
            set
            {
                Validator2.ValidateDouble(value, double.MinValue, double.MaxValue);
                this._minorInterval = value;
            }
        }

        /// <summary>
        /// A Boolean value where True indicates that the axis values are rendered
        /// in reverse order and False indicates that they appear as specified.
        /// </summary>
        public bool Reverse
        {
            get { return this._reverse; }
            set { this._reverse = value; }
        }

        /// <summary>
        /// Indicates a specific value at which the perpendicular value axis crosses the category axis.
        /// </summary>
        public ExpressionInfo CrossAt
        {
            get { return this._crossAt; }
            set
            {
                // CrossAt gets the same double check as the other numeric axis expressions.
                Validator2.ValidateDouble(value, double.MinValue, double.MaxValue);
                this._crossAt = value;
            }
        }

        /// <summary>
        /// A value of True indicates that alternating bands are colored between the major tick marks of the axis.
        /// </summary>
        public bool Interlaced
        {
            get { return this._interlaced; }
            set { this._interlaced = value; }
        }

        /// <summary>
        /// A value of False forces the value axis display to begin at zero.
        /// Scalar is always set to True for horizontal valueaxes and all category axes.
        /// </summary>
        public bool Scalar
        {
            get { return this._scalar; }
            set { this._scalar = value; }
        }

        /// <summary>
        /// The Min value that the value axis displays.
        /// </summary>
        public ExpressionInfo Min
        {
            get { return this._min; }
            set
            {
                // Min and Max are each checked on their own. Nothing here requires Min to be below
                // Max.
                Validator2.ValidateDouble(value, double.MinValue, double.MaxValue);
                this._min = value;
            }
        }

        /// <summary>
        /// The Max value that the value axis displays.
        /// </summary>
        public ExpressionInfo Max
        {
            get { return this._max; }
            set
            {
                Validator2.ValidateDouble(value, double.MinValue, double.MaxValue);
                this._max = value;
            }
        }

        /// <summary>
        /// Specifies that the value axis on a chart has a logarithmic scale which, in effect, means that Scalar=False.
        /// </summary>
        public bool LogScale
        {
            get { return this._logScale; }
            set { this._logScale = value; }
        }

        /// <summary>
        /// The orientation of value axis labels.
        /// </summary>
        public AxisLabelOrientation LabelsTextOrientation { get; set; }

        /// <summary>
        /// Return Style capability.
        /// </summary>
        public ExpressionInfo EndCap
        {
            get { return this._endCap; }
            set
            {
                // Unlike the numeric expressions, EndCap is stored without a check. Only Validate
                // looks at it.
                this._endCap = value;
            }
        }
        #endregion Properties

        #region IValidateable Members
        /// <summary>
        /// Returns the validation results.
        /// </summary>
        /// <param name="context">
        /// The context used to determine what validations to make and what data values come from.
        /// </param>
        /// <returns>The validation results.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            // Child parts are validated first, then the axis's own expressions, so results come
            // back in that order.
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList validationEntries = new ArrayList();
            // Style, GridLines and Title can be set to null through their setters, so each one is
            // checked before it is validated.
            if (this.Style != null)
                validationEntries.AddRange(this.Style.Validate(context));
            if (this.MinorGridLines != null)
                validationEntries.AddRange(this.MinorGridLines.Validate(context));
            if (this.MajorGridLines != null)
                validationEntries.AddRange(this.MajorGridLines.Validate(context));
            if (this.Title != null)
                validationEntries.AddRange(this.Title.Validate(context));

            // Every expression is reported under the same "InvalidUnnamedElementExpression" key.
            // The element and property names in the arguments tell the entries apart.
            ExpressionValidator.AddValidateEntry(this._majorInterval, validationEntries, context, "InvalidUnnamedElementExpression", new object[] { "Axis", "MajorInterval", _majorInterval }, this);
            ExpressionValidator.AddValidateEntry(this._minorInterval, validationEntries, context, "InvalidUnnamedElementExpression", new object[] { "Axis", "MinorInterval", _minorInterval }, this);
            ExpressionValidator.AddValidateEntry(this._crossAt, validationEntries, context, "InvalidUnnamedElementExpression", new object[] { "Axis", "CrossAt", _crossAt }, this);
            ExpressionValidator.AddValidateEntry(this._min, validationEntries, context, "InvalidUnnamedElementExpression", new object[] { "Axis", "Min", _min }, this);
            ExpressionValidator.AddValidateEntry(this._max, validationEntries, context, "InvalidUnnamedElementExpression", new object[] { "Axis", "Max", _max }, this);
            ExpressionValidator.AddValidateEntry(this._endCap, validationEntries, context, "InvalidUnnamedElementExpression", new object[] { "Axis", "EndCap", _endCap }, this);

            // If nothing is wrong, this returns an empty array, never null.
            return (ValidationEntry[])validationEntries.ToArray(typeof(ValidationEntry));
        }
        #endregion

        /// <summary>
        /// Axis location.
        /// </summary>
        public enum AxisLocation
        {
            /// <summary>
            /// The axis is located on left side.
            /// </summary>
            Left,
            /// <summary>
            /// The axis is located on right side.
            /// </summary>
            Right,
        }

        #region Chart2010
        /// <summary>
        /// Gets or sets the offset value.
        /// </summary>
        public Length Offset
        {
            get
            {
                return this._offset;
            }

            set
            {
                // Offset must lie between zero and 160 inches. Values outside that range fail
                // before the field is stored.
                Validator2.ValidateLength(value, Length.Zero, new Length("160in"));
                this._offset = value;
            }
        }

        /// <summary>
        /// Default offset value.
        /// </summary>
        public Length DefaultOffset
        {
            get
            {
                // A new Length is returned on each read, and the constructor assigns it through
                // Offset.
                return Length.Zero;
            }
        }

        private Length _offset;

        /// <summary>
        /// Gets or sets the ReferenceLine value.
        /// </summary>
        public ReferenceLine ReferenceLine
        {
            get { return this._referenceLine; }
            set { this._referenceLine = value; }
        }

        /// <summary>
        /// Each Axis starts with its own ReferenceLine, so reading ReferenceLine on a new axis
        /// never gives null.
        /// </summary>
        private ReferenceLine _referenceLine = new ReferenceLine();
        #endregion Chart2010

        /// <summary>
        /// Internal. Gets or sets the axis name.
        /// </summary>
        public string Name { get; set; }
    }
    #endregion Axis
}
