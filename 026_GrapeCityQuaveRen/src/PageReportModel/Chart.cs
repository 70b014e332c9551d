/*
 * Models a page report chart as a data region, along with the objects it owns: series and category
 * groupings, static and dynamic members, title, legend and axes. A Chart creates all of its
 * sub-objects up front, so its properties are non-null unless a caller assigns null through a
 * setter. Chart.Validate checks counts across objects: static series against chart series, static
 * categories against data points, and data values per point for each chart type. It then calls
 * Validate on each grouping, series, axis, title, legend and plot area and merges their entries
 * before adding the base class result. GetExpressions walks the title, legend, both axes, plot
 * area and reference line in a fixed order to gather their expressions after the base set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[ToolboxItem(false)]
	[ResourceDisplayName("ChartDisplayName")]
	public sealed class Chart : DataRegion
	{
		/// <summary>
		/// Initial value of the palette string; Enum.Parse maps this name to ChartPalette.Default
		/// in the Palette getter.
		/// </summary>
		internal const string DefaultPaletteName = "Default";

		#region Fields

		/// <summary>
		/// Has no initializer, so a new chart starts at the zero value of ChartType until Type is
		/// set.
		/// </summary>
		private ChartType _chartType;
		/// <summary>
		/// Null means no point width was given; Validate checks the range only when a value is
		/// present.
		/// </summary>
		private Nullable<int> _pointWidth;
		private ChartSubtype _subType = ChartSubtype.Plain;
		/// <summary>
		/// Created per instance and exposed through getter-only properties, so callers change the
		/// contents but never replace the collection.
		/// </summary>
		private SeriesGroupingCollection _seriesGroupings = new SeriesGroupingCollection();
		private CategoryGroupingCollection _categoryGroupings = new CategoryGroupingCollection();
		private ChartSeriesCollection _chartData = new ChartSeriesCollection();
		private Legend _legend = new Legend();
		private ValueCategoryAxis _categoryAxis = new ValueCategoryAxis();
		private ValueCategoryAxis _valueAxis = new ValueCategoryAxis();
		private Title _title = new Title();
		/// <summary>
		/// Kept as a string so that names outside the ChartPalette enum can be stored; the Palette
		/// and ChartPalette properties both read and write this one field.
		/// </summary>
		private string _chartPalette = DefaultPaletteName;
		private ThreeDProperties _threeDProperties = new ThreeDProperties();
		private PlotArea _plotArea = new PlotArea();
		private DataElementOutput _chartElementOutput = DataElementOutput.Output;
		/// <summary>
		/// Readonly and exposed through a getter only, so the chart keeps the same property
		/// collection for its lifetime.
		/// </summary>
		private readonly PropertyCollection _properties = new PropertyCollection();
		private ReferenceLine _referenceLine = new ReferenceLine();
		/// <summary>
		/// Holds the custom palette color expressions; Validate passes each one to the expression
		/// warning helper.
		/// </summary>
		private readonly CustomPaletteColorsCollection _colorsCollection = new CustomPaletteColorsCollection();
		/// <summary>
		/// Extra value axes, separate from the single ValueAxis property; filled with one default
		/// axis by the constructor.
		/// </summary>
		private readonly List<ValueCategoryAxis> _chartValueAxes = new List<ValueCategoryAxis>();

		#endregion

		#region Constructors
		/// <summary>
		/// Every new chart starts with exactly one entry in ChartValueAxes, named "Y1", visible and
		/// captioned "Axis Y1". The ValueAxis property keeps its own separate default
		/// ValueCategoryAxis.
		/// </summary>
		public Chart()
		{
			ChartValueAxes.Add(new ValueCategoryAxis
				{
					Axis ={ Name = "Y1"  ,Title = new ChartAxisTitle{Caption = "Axis Y1" }, Visible = true}
				});
		}
		#endregion

		#region Properties

		public ChartType Type
		{
			get { return _chartType; }
			set
			{
				Validator2.ValidateEnum(value, typeof(ChartType));
				_chartType = value;
			}
		}

		public ChartSubtype Subtype
		{
			get { return _subType; }
			set
			{
				Validator2.ValidateEnum(value, typeof(ChartSubtype));
				_subType = value;
			}
		}

		public SeriesGroupingCollection SeriesGroupings
		{
			get { return _seriesGroupings; }
		}
		public CategoryGroupingCollection CategoryGroupings
		{
			get { return _categoryGroupings; }
		}
		/// <summary>
		/// Data definition for chart.
		/// </summary>
		public ChartSeriesCollection ChartData
		{
			get { return _chartData; }
		}

		public Legend Legend
		{
			get { return _legend; }
			set { _legend = value; }
		}

		public ValueCategoryAxis CategoryAxis
		{
			get { return _categoryAxis; }
			set { _categoryAxis = value; }
		}

		public ValueCategoryAxis ValueAxis
		{
			get { return _valueAxis; }
			set { _valueAxis = value; }
		}

		public Title Title
		{
			get { return _title; }
			set { _title = value; }
		}

		public Nullable<int> PointWidth
		{
			get { return _pointWidth; }
			set
			{
				Validator2.ValidateInteger(value, 0, int.MaxValue);
				_pointWidth = value;
			}
		}

		/// <summary>
		/// Charting palette.
		/// </summary>
		public ChartPalette Palette
		{
			// Parses the stored string back into the enum. Any failure is caught and reported as
			// ChartPalette.Default, including an unknown custom name or a null string. Reading
			// Palette therefore never reveals a custom name; use the ChartPalette string property
			// for that.
			get
			{
				try
				{
					return (ChartPalette)Enum.Parse(typeof(ChartPalette), _chartPalette);
				}
				catch
				{
					// if this is a custom palette, return the default value
					return GrapeCity.QuaveRen.PageReportModel.ChartPalette.Default;
				}
			}

			set
			{
				Validator2.ValidateEnum(value, typeof(ChartPalette));
				// Stores the enum member's name, so for example ChartPalette.Default writes
				// "Default", which the getter parses back to the same member.
				_chartPalette = value.ToString();
			}
		}

		/// <summary>
		/// String value of Chart Palette. Can be used to set a custom palette.
		/// </summary>
		public string ChartPalette
		{
			// The raw palette string, which Palette parses. Unlike Palette, this setter stores any
			// value without checking it, so custom palette names go through here.
			get { return _chartPalette; }
			set { _chartPalette = value; }
		}

		public ThreeDProperties ThreeDProperties
		{
			get { return _threeDProperties; }
			set { _threeDProperties = value; }
		}

		public PlotArea PlotArea
		{
			get { return _plotArea; }
			set { _plotArea = value; }
		}

		/// <summary>
		/// Indicates whether elements of the chart should be output along with the chart.
		/// </summary>
		/// <remarks>
		/// When this value is <see cref="DataElementOutput.Output"/>, the elements
		/// will be rendered.
		/// When this value is <see cref="DataElementOutput.NoOutput"/>, the elements
		/// will not be rendered.
		/// </remarks>
		public DataElementOutput ChartElementOutput
		{
			get
			{
				return _chartElementOutput;
			}
			set
			{
				Validator2.ValidateEnum(value, typeof(DataElementOutput));
				_chartElementOutput = value;
			}
		}

		public PropertyCollection Properties
		{
			get { return _properties; }
		}

		public CustomPaletteColorsCollection ChartCustomPaletteColors
		{
			get { return _colorsCollection; }
		}

		public ReferenceLine ReferenceLine
		{
			get { return _referenceLine; }
			set { _referenceLine = value; }
		}
		#endregion

		#region ReportComponent implementation
		/// <summary>
		/// A chart exposes no child scopes through this property; each read allocates a new empty
		/// array.
		/// </summary>
		public override IEnumerable ChildScopes
		{
			get
			{
				return new IScopeDefinition[] { };
			}
		}
		/// <summary>
		/// Likewise reports no report items inside the chart's scope, returning a fresh empty array
		/// each time.
		/// </summary>
		public override IEnumerable ReportItemsInScope
		{
			get
			{
				return new ReportItem[] { };
			}
		}
		#endregion

		#region DataRegion implementation
		/// <summary>
		/// Starts from the base data region's expressions and appends in order: the chart title
		/// caption and style, and the legend style. Then, for the category axis and after it the
		/// value axis, it adds the axis title caption and style and the major and minor gridline
		/// styles. Last come the plot area style and the reference line value and style. Series
		/// data, groupings, custom palette colors and the axes in ChartValueAxes are not visited
		/// here.
		/// </summary>
		public override ExpressionInfo[] GetExpressions()
		{
			var expressions = new List<ExpressionInfo>(base.GetExpressions());
			extractExpressionsForTitle(Title, expressions);
			extractExpressionForStyle(Legend.Style, expressions);

			extractExpressionsForTitle(CategoryAxis.Axis.Title, expressions);
			extractExpressionForStyle(CategoryAxis.Axis.Style, expressions);
			extractExpressionForStyle(CategoryAxis.Axis.MajorGridLines.Style, expressions);
			extractExpressionForStyle(CategoryAxis.Axis.MinorGridLines.Style, expressions);

			extractExpressionsForTitle(ValueAxis.Axis.Title, expressions);
			extractExpressionForStyle(ValueAxis.Axis.Style, expressions);
			extractExpressionForStyle(ValueAxis.Axis.MajorGridLines.Style, expressions);
			extractExpressionForStyle(ValueAxis.Axis.MinorGridLines.Style, expressions);

			extractExpressionForStyle(PlotArea.Style, expressions);
			extractExpressionsForReferenceLine(ReferenceLine, expressions);

			return expressions.ToArray();
		}

		/// <summary>
		/// Reads the style's expressions through its IExpressionSource view and appends all of them
		/// to result in the order they are returned.
		/// </summary>
		void extractExpressionForStyle(Style style, List<ExpressionInfo> result)
		{
			IExpressionSource expressions = style;
			result.AddRange(expressions.GetExpressions());
		}

		/// <summary>
		/// Adds the caption expression itself first, then every expression of the title's style.
		/// </summary>
		void extractExpressionsForTitle(Title title, List<ExpressionInfo> result)
		{
			result.Add(title.Caption);
			extractExpressionForStyle(title.Style, result);
		}

		/// <summary>
		/// Adds the reference line's value expression, then the expressions of its style.
		/// </summary>
		void extractExpressionsForReferenceLine(ReferenceLine referenceLine, List<ExpressionInfo> result)
		{
			result.Add(referenceLine.Value);
			extractExpressionForStyle(referenceLine.Style, result);
		}


		/// <summary>
		/// Collects every problem rather than stopping at the first: each failed check adds a
		/// ValidationEntry, and the results of nested Validate calls are merged in. Only a null
		/// context throws. The order of entries follows the order of the checks, with base data
		/// region entries last.
		/// </summary>
		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			ArrayList message = new ArrayList();
			// The range check runs only for an explicit point width; a null width skips it
			// entirely.
			if (this.PointWidth != null)
			{
				if (this.PointWidth.Value < 0)
				{
					// Both bounds in the message are formatted with the invariant culture so the
					// text does not vary with the current locale.
					string detail =
						string.Format(
							AssemblyResources.Resources.InvalidIntegerRange,
							(1).ToString(CultureInfo.InvariantCulture),
							int.MaxValue.ToString(CultureInfo.InvariantCulture));
					message.Add(new ValidationEntry(Severity.Error, detail,
													new System.InvalidOperationException(detail),
													this));
				}
			}

			// There should be at least one series and one category
			if (this.SeriesGroupings.Count == 0 && this.CategoryGroupings.Count == 0)
			{
				// Raised only when both collections are empty; a chart with series groupings but
				// no category groupings, or the reverse, passes this check.
				string detail =
					string.Format(AssemblyResources.Resources.InvalidChartMissingGroupings, this.Name);
				message.Add(new ValidationEntry(Severity.Error, detail,
												new System.InvalidOperationException(detail),
												this));
			}

			// Check series count.  Needs to match ChartData.Count
			int nSeries = 0;
			// Each series grouping is validated itself. The first grouping with static series sets
			// nSeries, and any later grouping that also has static series adds an error and leaves
			// nSeries unchanged. Example: groupings with 3 and then 2 static series give one error
			// and nSeries = 3.
			foreach (SeriesGrouping s in this.SeriesGroupings)
			{
				message.AddRange(s.Validate(context));
				if (s.StaticSeries.Count > 0)
				{
					if (nSeries > 0)
					{
						// Can't have more than one static set of series when
						//  we've seen another.
						string detail =
							string.Format(
								AssemblyResources.Resources.InvalidChartMustBeOnlyOneStaticSeriesGrouping,
								this.Name);
						message.Add(
							new ValidationEntry(Severity.Error, detail, this));
					}
					else
						nSeries = s.StaticSeries.Count;
				}
			}
			// With no static series at all, one series is still expected, so a chart whose
			// ChartData is empty still fails the count check below.
			nSeries = Math.Max(nSeries, 1);

			// Check category counts
			int nCategories = 0;
			// Same rule for categories: the first grouping with static categories sets
			// nCategories, and every later grouping with static categories adds an error.
			foreach (CategoryGrouping c in this.CategoryGroupings)
			{
				message.AddRange(c.Validate(context));
				if (c.StaticCategories.Count > 0)
				{
					if (nCategories > 0)
					{
						// Can't have more than one static set of categories when
						//  we've seen another.
						string detail =
							string.Format(
								AssemblyResources.Resources.InvalidChartMustBeOnlyOneStaticCategoryGrouping,
								this.Name);
						message.Add(
							new ValidationEntry(Severity.Error, detail, this));
					}
					else
						nCategories = c.StaticCategories.Count;
				}
			}
			// Defaults to one category when none are static, so each chart series must then carry
			// at least one data point.
			nCategories = Math.Max(nCategories, 1);

			// Make sure the number of series matches
			if (this.ChartData.Count < nSeries)
			{
				// Example: with nSeries = 3 and only two ChartSeries this error is added once.
				// Extra chart series beyond nSeries are not flagged.
				string detail =
					string.Format(
						AssemblyResources.Resources.InvalidChartChartSeriesStaticSeries,
						this.Name);
				message.Add(new ValidationEntry(Severity.Error, detail,
												new System.InvalidOperationException(detail),
												this));
			}
			// Each chart series is validated and must have at least nCategories data points. One
			// error is added for each series that falls short, so several series can produce the
			// same message.
			foreach (ChartSeries cseries in this.ChartData)
			{
				message.AddRange(cseries.Validate(context));
				if (cseries.DataPoints.Count < nCategories)
				{
					// Each ChartSeries needs at least one point per category
					string detail =
						string.Format(
							AssemblyResources.Resources.InvalidChartFewerDataPointsThanStaticCategories,
							this.Name);
					message.Add(new ValidationEntry(Severity.Error, detail,
													new System.InvalidOperationException(detail),
													this));
				}
			}
			// A scalar category axis allows a single category grouping with
			// no static categories and at most one group expression
			if (this.CategoryAxis.Axis.Scalar)
			{
				// A scalar axis passes with no category groupings, or with exactly one that has no
				// static categories and at most one group expression. Two or more category
				// groupings always fail.
				bool bOK = true;
				if (this.CategoryGroupings.Count > 1)
					bOK = false;
				else if (this.CategoryGroupings.Count == 1)
				{
					// if we have 2+ expressions => not scalar
					if (this.CategoryGroupings[0].StaticCategories.Count > 0 ||
						this.CategoryGroupings[0].DynamicCategories.Grouping.GroupExpressions.Count > 1)
					{
						bOK = false;
					}
				}

				if (!bOK)
				{
					string detail =
						string.Format(
							AssemblyResources.Resources.InvalidChartScalarValue,
							this.Name);
					message.Add(new ValidationEntry(Severity.Error, detail,
													new System.InvalidOperationException(detail),
													this));
				}
			}
			// Minimum number of DataValues per data point, chosen by chart type: 2 for Bubble,
			// Gantt and PointAndFigure, 3 for Stock HighLowClose, 4 for Stock Candlestick or
			// OpenHighLowClose, otherwise 1. Example: a Candlestick point with three values is
			// short by one and gets an error.
			int dpRequired = 1;
			if (this.Type == ChartType.Bubble ||
				this.Type == ChartType.Gantt ||
				this.Type == ChartType.PointAndFigure)
				dpRequired = 2;
			else
			{
				if (this.Type == ChartType.Stock &&
					this.Subtype == ChartSubtype.HighLowClose)
					dpRequired = 3;
				else if (this.Type == ChartType.Stock
						&& (this.Subtype == ChartSubtype.Candlestick ||
							this.Subtype == ChartSubtype.OpenHighLowClose))
					dpRequired = 4;
			}
			// Checks every data point of every series, adding one error per short point, so the
			// same message can repeat many times for one chart.
			foreach (ChartSeries s in this.ChartData)
			{
				foreach (DataPoint dp in s.DataPoints)
				{
					if (dp.DataValues.Count < dpRequired)
					{
						string detail =
							string.Format(
								AssemblyResources.Resources.InvalidChartDataValuesCount,
								this.Name);
						message.Add(new ValidationEntry(Severity.Error, detail,
														new System.InvalidOperationException(detail),
														this));
					}
				}
			}
			// These sub-objects can be set to null through their setters, so each one is validated
			// only when present.
			if (this.ValueAxis != null)
				message.AddRange(this.ValueAxis.Validate(context));

			if (this.CategoryAxis != null)
				message.AddRange(this.CategoryAxis.Validate(context));

			if (this.Title != null)
				message.AddRange(this.Title.Validate(context));

			if (this.Legend != null)
				message.AddRange(this.Legend.Validate(context));

			if (this.PlotArea != null)
				message.AddRange(this.PlotArea.Validate(context));

            // Each custom palette color expression is passed to the shared warning helper along
            // with the chart name and the property name, which fill the message arguments.
            foreach (ExpressionInfo customPaletteColor in ChartCustomPaletteColors)
            {
                ReportValidationHelpers.AddExpressionWarning(customPaletteColor, message, context, "InvalidHiddenExpression",
                    new object[] { Name, "ChartCustomPaletteColors", customPaletteColor }, this);
            }
			// Base data region entries are added after all of the chart's own entries.
			message.AddRange(base.Validate(context));
			// ArrayList.ToArray with a type copies the entries into a ValidationEntry[] and would
			// throw InvalidCastException for any other element type. Only ValidationEntry objects
			// and the arrays from child Validate calls are added above.
			return (ValidationEntry[])message.ToArray(typeof(ValidationEntry));
		}
		#endregion

        /// <summary>
        /// Holds the "Y1" axis added by the constructor plus any axes callers add. This class
        /// neither validates these axes nor collects their expressions.
        /// </summary>
        public List<ValueCategoryAxis> ChartValueAxes
        {
            get { return _chartValueAxes; }
        }

    }


    #region SeriesGrouping
    /// <summary>
    /// A single series grouping of a chart: either a dynamic series defined by a grouping and a
    /// label, or a fixed list of static series, plus a style.
    /// </summary>
    [Serializable, ToolboxItem(false)]
    public sealed class SeriesGrouping : ReportComponent, IValidateable
    {
        #region Fields
        /// <summary>
        /// Created up front, so DynamicSeries is non-null unless a caller assigns null; Validate
        /// checks for that.
        /// </summary>
        private DynamicCategoriesSeries _dynamicSeries = new DynamicCategoriesSeries();
        private StaticMemberCollection _staticSeries = new StaticMemberCollection();
        private Style _style = new Style();
        #endregion

        #region Public Constructors
        public SeriesGrouping() : base()
        {
        }
        #endregion

        #region Public Properties
        public DynamicCategoriesSeries DynamicSeries
        {
            get { return _dynamicSeries; }
            set { _dynamicSeries = value; }
        }
        public StaticMemberCollection StaticSeries
        {
            get { return _staticSeries; }
        }
        public Style Style
        {
            get { return _style; }
            set { _style = value; }
        }
        #endregion

        #region IValidateable Members

        /// <summary>
        /// Adds an error when static series coexist with a non-empty dynamic label. It then
        /// validates the dynamic part only when that part has a label or group expressions, and
        /// finally validates each static member.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList message = new ArrayList();
            if (this.DynamicSeries != null)
            {
                // Static series can't be combined with a dynamic series label
                int nStatics = this.StaticSeries.Count;
                if (nStatics > 0)
                {
                    // An empty dynamic label is allowed alongside static series; only a real label
                    // conflicts with them.
                    if (this.DynamicSeries.Label != null && !this.DynamicSeries.Label.IsEmptyString)
                    {
                        string detail = AssemblyResources.Resources.InvalidSeriesGroupingBothSeries;
                        message.Add(new ValidationEntry(Severity.Error, detail,
                            new InvalidOperationException(detail), this));
                    }
                }
                // The dynamic series is checked only when it has a label or group expressions
                if (this.DynamicSeries.Label != null && !this.DynamicSeries.Label.IsEmptyString ||
                    this.DynamicSeries.Grouping != null &&
                    this.DynamicSeries.Grouping.GroupExpressions.Count != 0)
                    message.AddRange(this.DynamicSeries.Validate(context));
            }

            // Static members are validated even when DynamicSeries is null.
            foreach (StaticMember s in this.StaticSeries)
                message.AddRange(s.Validate(context));

            return (ValidationEntry[])message.ToArray(typeof(ValidationEntry));
        }
        #endregion
    }
    #endregion

    #region DynamicCategoriesSeries
    /// <summary>
    /// Serves as the dynamic side of both series and category groupings: a grouping, its sort order
    /// and the label shown in legends and on axes.
    /// </summary>
    [Serializable]
    public sealed class DynamicCategoriesSeries : IValidateable
    {
        //grouping Grouping - Data grouping for dynamic series
        private Grouping _grouping = new Grouping();

        //SortBy Sorting: Sorting for dynamic series
        private SortByCollection _sorting = new SortByCollection();

        //String Label: the label for a dynamic series in legends and on axes
        private ExpressionInfo _label = ExpressionInfo.EmptyString;

        #region Public Constructors
        public DynamicCategoriesSeries()
        {
        }
        #endregion

        #region Public Properties
        public Grouping Grouping
        {
            get { return _grouping; }
            set { _grouping = value; }
        }
        public SortByCollection Sorting
        {
            get { return _sorting; }
        }
        public ExpressionInfo Label
        {
            get { return _label; }
            set { _label = value; }
        }
        #endregion

        #region IValidateable Members

        /// <summary>
        /// Requires both a named grouping and a non-empty label, so a default instance yields two
        /// errors. Both grouping classes therefore call this only when the dynamic part is in use.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList message = new ArrayList();
            // A grouping with an empty Name counts as missing even if it has group expressions.
            if (this.Grouping == null || this.Grouping.Name.Length == 0)
            {
                string detail = string.Format(
                    AssemblyResources.Resources.MissingRequiredElement, "DynamicSeries/Category", "Grouping");
                message.Add(new ValidationEntry(Severity.Error, detail,
                    new System.InvalidOperationException(detail), this));
            }
            if (this.Label == null || this.Label.IsEmptyString)
            {
                string detail = string.Format(AssemblyResources.Resources.MissingRequiredElement,
                    new object[] { "DynamicSeries/Category", "Label" });
                message.Add(new ValidationEntry(Severity.Error, detail,
                       new System.InvalidOperationException(detail), this));
            }
            // The label is still passed to the warning helper, even right after being reported
            // missing.
            ReportValidationHelpers.AddExpressionWarning(this.Label, message, context, "InvalidUnnamedElementExpression",
                new object[] { "DynamicsSeries/Category", "Label", this.Label }, this);
            if (this.Grouping != null)
            {
                // Page breaks on this grouping produce only an Information entry, not an error.
                if (this.Grouping.PageBreakAtEnd || this.Grouping.PageBreakAtStart)
                {
                    message.Add(new ValidationEntry(Severity.Information, AssemblyResources.Resources.DynamicCategorySeriesPageBreaksIgnored, this));
                }
                // The grouping's own checks run only if it has a name or at least one group
                // expression.
                if (this.Grouping.Name.Length > 0 || this.Grouping.GroupExpressions.Count > 0)
                    message.AddRange(this.Grouping.Validate(context));
            }
            return (ValidationEntry[])message.ToArray(typeof(ValidationEntry));
        }
        #endregion
    }
    #endregion

    #region StaticMember
    /// <summary>
    /// A fixed member of a series or category list, identified only by its label expression.
    /// </summary>
    [Serializable]
    public sealed class StaticMember : IValidateable
    {
        //  String Label: Labeling a static member is required
        private ExpressionInfo _label = ExpressionInfo.EmptyString;

        #region Public Constructors
        public StaticMember()
        {
        }
        #endregion

        #region Public Properties
        public ExpressionInfo Label
        {
            get { return _label; }
            set { _label = value; }
        }
        #endregion

        #region IValidateable Members
        /// <summary>
        /// Only a null label is an error here. The default EmptyString label passes, unlike in
        /// DynamicCategoriesSeries, which also rejects empty labels.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList message = new ArrayList();
            if (this.Label == null)
            {
                //Label must be set
                string detail = string.Format(AssemblyResources.Resources.MissingRequiredElement,
                    new object[] { "StaticMember", "Label" });
                message.Add(new ValidationEntry(Severity.Error, detail,
                    new System.InvalidOperationException(detail), this));
            }
            // Called whether or not Label is null, after the missing-label check.
            ReportValidationHelpers.AddExpressionWarning(this.Label, message, context, "InvalidUnnamedElementExpression",
                new object[] { "StaticMember", "Label", this.Label }, this);
            return (ValidationEntry[])message.ToArray(typeof(ValidationEntry));
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// Category counterpart of SeriesGrouping, with dynamic categories and static categories but no
    /// style of its own.
    /// </summary>
    [Serializable, ToolboxItem(false)]
    public sealed class CategoryGrouping : ReportComponent, IValidateable
    {
        #region Fields
        private DynamicCategoriesSeries _dynamicCategories = new DynamicCategoriesSeries();
        private StaticMemberCollection _staticCategories = new StaticMemberCollection();
        #endregion

        #region Public Constructors
        public CategoryGrouping() : base()
        {
        }
        #endregion

        #region Public Properties
        public DynamicCategoriesSeries DynamicCategories
        {
            get { return _dynamicCategories; }
            set { _dynamicCategories = value; }
        }
        public StaticMemberCollection StaticCategories
        {
            get { return _staticCategories; }
        }
        #endregion

        #region IValidateable Members

        /// <summary>
        /// Applies the same rules as SeriesGrouping.Validate, using the category-specific message
        /// for a label that conflicts with static categories.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList message = new ArrayList();
            if (this.DynamicCategories != null)
            {
                // Static categories can't be combined with a dynamic category label
                int nStatics = this.StaticCategories.Count;
                if (nStatics > 0)
                {
                    if (this.DynamicCategories.Label != null && !this.DynamicCategories.Label.IsEmptyString)
                    {
                        string detail = AssemblyResources.Resources.InvalidCategoryGroupingBothCategories;
                        message.Add(new ValidationEntry(Severity.Error, detail,
                            new InvalidOperationException(detail), this));
                    }
                }
                // As in SeriesGrouping, the dynamic categories are validated only when in use.
                if (this.DynamicCategories.Label != null && !this.DynamicCategories.Label.IsEmptyString ||
                    this.DynamicCategories.Grouping != null &&
                    this.DynamicCategories.Grouping.GroupExpressions.Count != 0)
                    message.AddRange(this.DynamicCategories.Validate(context));
            }

            foreach (StaticMember s in this.StaticCategories)
                message.AddRange(s.Validate(context));

            return (ValidationEntry[])message.ToArray(typeof(ValidationEntry));
        }
        #endregion
    }

    #region Title
    /// <summary>
    /// A caption expression with its style, position and orientation; unlike the other classes here
    /// it is not sealed.
    /// </summary>
    [Serializable]
    public class Title : IValidateable
    {
        #region Fields
        private ExpressionInfo _caption = ExpressionInfo.EmptyString;
        private Style _style;
        private TitlePosition _position;
        /// <summary>
        /// True by default, so a new title is vertical until set otherwise.
        /// </summary>
        private bool _vertical = true;
        #endregion

        #region Public Constructors
        /// <summary>
        /// Every new title gets its own Style whose font size expression is 8pt.
        /// </summary>
        public Title()
        {
            _style = new Style();
            _style.FontSize = ExpressionInfo.Parse("8pt");
        }
        #endregion

        #region Public Properties
        public ExpressionInfo Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }
        public Style Style
        {
            get { return _style; }
            set { _style = value; }
        }
        public TitlePosition Position
        {
            get { return _position; }
            set
            {
                Validator2.ValidateEnum(value, typeof(TitlePosition));
                _position = value;
            }
        }
        public bool Vertical
        {
            get { return _vertical; }
            set { _vertical = value; }
        }
        #endregion

        #region IValidateable Members
        /// <summary>
        /// Warns about the caption expression and validates the style when present; Position and
        /// Vertical are not checked.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList message = new ArrayList();
            ReportValidationHelpers.AddExpressionWarning(this.Caption, message, context, "InvalidUnnamedElementExpression",
                new object[] { "Title", "Caption", this.Caption }, this);
            if (this.Style != null)
                message.AddRange(this.Style.Validate(context));
            return (ValidationEntry[])message.ToArray(typeof(ValidationEntry));
        }
        #endregion
    }
    #endregion

    #region Legend
    /// <summary>
    /// Legend settings: visibility, placement, layout and a style.
    /// </summary>
    [Serializable]
    public sealed class Legend : IValidateable
    {
        #region Fields
        /// <summary>
        /// False by default, so a new legend is hidden until Visible is set.
        /// </summary>
        private bool _visible;
        private Style _style;
        private LegendPosition _position;
        private LegendLayout _layout;
        private bool _insidePlotArea;
        /// <summary>
        /// The only legend flag that starts as true.
        /// </summary>
        private bool _useSmartSettings = true;
        #endregion

        #region Public Constructors
        /// <summary>
        /// Same 8pt font size default as Title, here built with ExpressionInfo.FromString.
        /// </summary>
        public Legend()
        {
            _style = new Style();
            _style.FontSize = ExpressionInfo.FromString("8pt");
        }
        #endregion

        #region Public Properties
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }
        public bool UseSmartSettings
        {
            get { return _useSmartSettings; }
            set { _useSmartSettings = value; }
        }
        public Style Style
        {
            get { return _style; }
            set { _style = value; }
        }
        public LegendPosition Position
        {
            get { return _position; }
            set
            {
                Validator2.ValidateEnum(value, typeof(LegendPosition));
                _position = value;
            }
        }
        public LegendLayout Layout
        {
            get { return _layout; }
            set
            {
                Validator2.ValidateEnum(value, typeof(LegendLayout));
                _layout = value;
            }
        }
        public bool InsidePlotArea
        {
            get { return _insidePlotArea; }
            set { _insidePlotArea = value; }
        }
        #endregion

        #region IValidateable Members
        /// <summary>
        /// Only the style is checked; position, layout and the flags are not validated.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList message = new ArrayList();
            if (this.Style != null)
            {
                message.AddRange(this.Style.Validate(context));
            }
            return (ValidationEntry[])message.ToArray(typeof(ValidationEntry));
        }
        #endregion
    }
    #endregion

    #region ValueCategoryAxis
    /// <summary>
    /// Wraps a single Axis; the chart uses it for its category axis, its value axis and each entry
    /// of ChartValueAxes.
    /// </summary>
    [Serializable]
    public sealed class ValueCategoryAxis : IValidateable
    {
        #region Fields
        private Axis _axis = new Axis();
        #endregion

        #region Public Constructors
        public ValueCategoryAxis()
        {
        }
        #endregion

        #region Public Properties
        public Axis Axis
        {
            get { return _axis; }
            set { _axis = value; }
        }
        #endregion

        #region IValidateable Members

        /// <summary>
        /// Delegates to the wrapped axis when present; an axis set to null yields an empty array.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList message = new ArrayList();
            if (this.Axis != null)
                message.AddRange(this.Axis.Validate(context));
            return (ValidationEntry[])message.ToArray(typeof(ValidationEntry));
        }

        #endregion
    }
    #endregion
}
