using System;
using System.Collections;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Describes an axis on Chart.
    /// </summary>
    [Serializable]
    public sealed class Axis : IValidateable
    {
        /// <summary>
        /// Specifies location of the axis.
        /// </summary>
        public enum AxisLocation
        {
            /// <summary>
            /// The axis is placed on left.
            /// </summary> 
            Left,
            /// <summary>
            /// The axis is placed on right.
            /// </summary>
            Right,
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Axis"/> class.
        /// </summary>
        public Axis()
        {
            // Every interval, crossing and range expression starts as the empty-string expression
            // rather than null, so Validate can pass them to the expression checker without a null
            // guard.
            _majorInterval = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.EmptyString;
            _minorInterval = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.EmptyString;
            _crossAt = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.EmptyString;
            _min = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.EmptyString;
            _max = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.EmptyString;
            _style = new Style();
            // Default axis look: 8pt font and a thin solid dark gray border. These are set on the
            // default slot of each border part, so per-side settings stay unset.
            _style.FontSize = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse("8pt");
            _style.BorderColor.Default = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse("DarkGray");
            _style.BorderStyle.Default = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse("Solid");
            _style.BorderWidth.Default = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse("0.25pt");
            // EndCap is a free expression and is not checked against the listed marker names here.
            // Only Validate reports it if the expression is invalid.
            _endCap = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.FromString("None");
            // Goes through the Offset setter, so the default also passes the 0 to 160in range
            // check.
            Offset = DefaultOffset;
        }

        #region Properties

        private bool _visible;

        /// <summary>
        /// Specifies whether axis is visible.
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        private Style _style;

        /// <summary>
        /// Style of axis.
        /// </summary>
        public Style Style
        {
            get { return _style; }
            set { _style = value; }
        }

        private ChartAxisTitle _title = new ChartAxisTitle();

        /// <summary>
        /// Axis title.
        /// </summary> 
        public ChartAxisTitle Title
        {
            get { return _title; }
            set { _title = value; }
        }

        private bool _margin;

        /// <summary>
        /// Whether space is added between chart border and data.
        /// </summary>
        public bool Margin
        {
            get { return _margin; }
            set { _margin = value; }
        }

        private TickMark _majorTickMarks;

        /// <summary>
        /// Defines how major tick marks appear on axis.
        /// </summary>
        public TickMark MajorTickMarks
        {
            get { return _majorTickMarks; }
            // Rejects values that are not defined TickMark members before storing, so a cast
            // integer cannot reach the model.
            set
            {
                Validator2.ValidateEnum(value, typeof(TickMark));
                _majorTickMarks = value;
            }
        }

        private TickMark _minorTickMarks;

        /// <summary>
        /// Defines how minor tick marks appear on axis.
        /// </summary>
        public TickMark MinorTickMarks
        {
            get { return _minorTickMarks; }
            set
            {
                Validator2.ValidateEnum(value, typeof(TickMark));
                _minorTickMarks = value;
            }
        }

        private GridLines _majorGridLines = new GridLines();

        /// <summary>
        /// Major gridlines on chart axis.
        /// </summary>
        public GridLines MajorGridLines
        {
            get { return _majorGridLines; }
            set { _majorGridLines = value; }
        }

        private GridLines _minorGridLines = new GridLines();

        /// <summary>
        /// Minor gridlines on chart axis.
        /// </summary>
        public GridLines MinorGridLines
        {
            get { return _minorGridLines; }
            set { _minorGridLines = value; }
        }

        private GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo _majorInterval;

        /// <summary>
        /// Expression which controls the location of major plot lines, tick marks, and gridlines on the axis.
        /// </summary>
        public GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo MajorInterval
        {
            get { return _majorInterval; }
            // The check is on the whole double range, so it accepts any numeric value. Its effect
            // depends on how Validator2 treats non-constant expressions.
            set
            {
                Validator2.ValidateDouble(value, double.MinValue, double.MaxValue);
                _majorInterval = value;
            }
        }

        private GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo _minorInterval;

        /// <summary>
        /// Expression which controls the location of minor plot lines, tick marks, and gridlines on the axis.
        /// </summary>
        public GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo MinorInterval
        {
            get { return _minorInterval; }
            set
            {
                Validator2.ValidateDouble(value, double.MinValue, double.MaxValue);
                _minorInterval = value;
            }
        }

        private bool _reverse;

        /// <summary>
        /// Specifies whether values on axis should be laid out from larger to smaller or smaller to larger.
        /// </summary>
        public bool Reverse
        {
            get { return _reverse; }
            set { _reverse = value; }
        }

        private GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo _crossAt;

        /// <summary>
        /// The axis value at which the perpendicular axis crosses.
        /// </summary>
        public GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo CrossAt
        {
            get { return _crossAt; }
            // The same full double range check is used for Min, Max, MajorInterval and
            // MinorInterval.
            set
            {
                Validator2.ValidateDouble(value, double.MinValue, double.MaxValue);
                _crossAt = value;
            }
        }

        private bool _interlaced;

        /// <summary>
        /// Specifies whether there is a light color box behind alternating categories.
        /// </summary>
        public bool Interlaced
        {
            get { return _interlaced; }
            set { _interlaced = value; }
        }

        private bool _scalar;

        /// <summary>
        /// Whether axis should do proportianal layout of data points or layout all data points with same gap.
        /// </summary>
        public bool Scalar
        {
            get { return _scalar; }
            set { _scalar = value; }
        }

        private GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo _min;

        /// <summary>
        /// Overrides default minimum value of axis.
        /// </summary>
        public GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo Min
        {
            get { return _min; }
            set
            {
                Validator2.ValidateDouble(value, double.MinValue, double.MaxValue);
                _min = value;
            }
        }

        private GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo _max;

        /// <summary>
        /// Overrides default maximum of axis.
        /// </summary>
        public GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo Max
        {
            get { return _max; }
            set
            {
                Validator2.ValidateDouble(value, double.MinValue, double.MaxValue);
                _max = value;
            }
        }

        private bool _logScale;

        /// <summary>
        /// Indicates whether this axis will use a logarithmic scale.
        /// </summary>
        public bool LogScale
        {
            get { return _logScale; }
            set { _logScale = value; }
        }

        /// <summary>
        /// Specifies orientation of labels text of axis.
        /// </summary>
        public AxisLabelOrientation LabelsTextOrientation
        {
            get;
            set;
        }

        private GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo _endCap;

        /// <summary>
        /// Specifies the markers around the chart axes.
        /// Possible values are:
        /// None, Arrow, Arrow45, Flat, Round, Square, Ball.
        /// </summary>
        public GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo EndCap
        {
            get { return _endCap; }
            set { _endCap = value; }
        }

        /// <summary>
        /// Gathers entries from the style, both gridline sets and the title, then adds warnings for
        /// each expression property. Null child objects are skipped, not reported. Entry order
        /// follows the order of these steps.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList entries = new ArrayList();
            // Style
            if (Style != null)
            {
                ValidationEntry[] entriesSub = Style.Validate(context);
                entries.AddRange(entriesSub);
            }
            // Grid lines
            if (MinorGridLines != null)
            {
                entries.AddRange(MinorGridLines.Validate(context));
            }
            if (MajorGridLines != null)
            {
                entries.AddRange(MajorGridLines.Validate(context));
            }
            // Title
            if (this.Title != null)
            {
                entries.AddRange(Title.Validate(context));
            }
            // Expressions
            ReportValidationHelpers.AddExpressionWarning(_majorInterval, entries, context, "InvalidUnnamedElementExpression", new object[] { "Axis", "MajorInterval", _majorInterval }, this);
            ReportValidationHelpers.AddExpressionWarning(_minorInterval, entries, context, "InvalidUnnamedElementExpression", new object[] { "Axis", "MinorInterval", _minorInterval }, this);
            ReportValidationHelpers.AddExpressionWarning(_crossAt, entries, context, "InvalidUnnamedElementExpression", new object[] { "Axis", "CrossAt", _crossAt }, this);
            ReportValidationHelpers.AddExpressionWarning(_min, entries, context, "InvalidUnnamedElementExpression", new object[] { "Axis", "Min", _min }, this);
            ReportValidationHelpers.AddExpressionWarning(_max, entries, context, "InvalidUnnamedElementExpression", new object[] { "Axis", "Max", _max }, this);
            ReportValidationHelpers.AddExpressionWarning(_endCap, entries, context, "InvalidUnnamedElementExpression", new object[] { "Axis", "EndCap", _endCap }, this);
            return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
        }
        #endregion

        /// <summary>
        /// Specifies the location of the axis.
        /// </summary>
        public AxisLocation Location { get; set; }

        /// <summary>
        /// Name of the axis.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Specifies the location of the axis line
        /// </summary>
        private Length _offset;
        /// <summary>
        /// Allowed range is 0 to 160in inclusive. Negative offsets are rejected by the setter.
        /// </summary>
        public Length Offset
        {
            get { return _offset; }
            set
            {
                Validator2.ValidateLength(value, Length.Zero, new Length("160in"));
                _offset = value;
            }
        }
        /// <summary>
        /// Default value of the offset property
        /// </summary>
        public Length DefaultOffset { get { return Length.Zero; } }
        
        /// <summary>
        /// The axis always starts with a reference line, but Validate does not check it.
        /// </summary>
        private ReferenceLine _referenceLine = new ReferenceLine();
        public ReferenceLine ReferenceLine { get => _referenceLine; set => _referenceLine = value; }
    }
}
