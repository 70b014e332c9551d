/*
 * Holds the object model of a chart report item and its parts (series and category groupings,
 * static and dynamic members, titles, legend and axes) and checks it for consistency. Chart is the
 * root. Its get-only collections and settable sub-objects are created eagerly, so a new chart is
 * already populated. Its Validate adds cross-part rules, then appends the results of the
 * groupings, series, axes, title, legend and plot area, and finally the base region's.
 * GetExpressions gathers caption, reference-line and style expressions into one array. Both
 * grouping kinds reuse DynamicCategoriesSeries and StaticMember, so the same member rules apply to
 * series and categories.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// A data region whose sub-objects are all created in field initializers, so none starts null
	/// unless a caller assigns null through a setter. ChildScopes and ReportItemsInScope expose
	/// nothing nested.
	/// </summary>
	[ResourceDisplayName("ChartDisplayName")]
	[System.ComponentModel.ToolboxItem(false)]
	public sealed class Chart : DataRegion
	{
		#region Internal Data Members
		/// <summary>
		/// Initial value of the stored palette name; the Palette getter falls back to
		/// ChartPalette.Default when the stored name cannot be parsed.
		/// </summary>
		internal const string DefaultPaletteName = "Default";
		#endregion Internal Data Members

		#region Private Data Members
		/// <summary>
		/// No initializer, so a new chart holds the zero value of ChartType until Type is set.
		/// </summary>
		private ChartType _chartType;
		private ChartSubtype _subType = ChartSubtype.Plain;
		/// <summary>
		/// Null means no width was given; Validate checks only a non-null value.
		/// </summary>
		private int? _pointWidth = null;
		private SeriesGroupingCollection _seriesGroupings = new SeriesGroupingCollection();
		private CategoryGroupingCollection _categoryGroupings = new CategoryGroupingCollection();
		private ChartSeriesCollection _chartData = new ChartSeriesCollection();
		private Legend _legend = new Legend();
		private ValueCategoryAxis _categoryAxis = new ValueCategoryAxis();
		private ValueCategoryAxis _valueAxis = new ValueCategoryAxis();
		private Title _title = new Title();
		/// <summary>
		/// Kept as a name rather than an enum, so the ChartPalette string property can hold any
		/// text; Palette converts it on each read.
		/// </summary>
		private string _chartPalette = Chart.DefaultPaletteName;
		private ThreeDProperties _threeDProperties = new ThreeDProperties();
		private PlotArea _plotArea = new PlotArea();
		private DataElementOutput _chartElementOutput = DataElementOutput.Output;
		private PropertyCollection _properties = new PropertyCollection();
		private ReferenceLine _referenceLine = new ReferenceLine();
		/// <summary>
		/// Readonly with a get-only property: callers add and remove colors in place, and Validate
		/// checks each entry as an expression.
		/// </summary>
		private readonly CustomPaletteColorsCollection _colorsCollection = new CustomPaletteColorsCollection();
		/// <summary>
		/// Readonly; the constructor seeds it with one axis, so a new chart's list has exactly one
		/// entry, separate from the ValueAxis property.
		/// </summary>
		private readonly List<ValueCategoryAxis> _chartValueAxes = new List<ValueCategoryAxis>();
		#endregion Private Data Members

		#region Constructors and Destructor.
		public Chart()
		{
			// The nested initializer Axis = { ... } sets members on the Axis object that
			// ValueCategoryAxis already created rather than replacing it, giving the default axis
			// the name Y1, a caption and visibility.
			ChartValueAxes.Add(new ValueCategoryAxis
			{
				Axis =
				{
					Name = "Y1",
					Title = new ChartAxisTitle {Caption = "Axis Y1"},
					Visible = true
				}
			});
		}
		#endregion Constructors and Destructor.

		#region Public Properties
		public ChartType Type
		{
			get { return _chartType; }
			set
			{
				// Enum setters pass the value through Validator2.ValidateEnum before storing; the
				// same pattern recurs for Subtype, ChartElementOutput, Title.Position and the
				// Legend enums.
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

		/// <summary>
		/// Get-only, like CategoryGroupings, ChartData and Properties: these collections are
		/// created with the chart and edited in place, so Validate never sees them null.
		/// </summary>
		public SeriesGroupingCollection SeriesGroupings
		{
			get { return _seriesGroupings; }
		}

		public CategoryGroupingCollection CategoryGroupings
		{
			get { return _categoryGroupings; }
		}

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

		public int? PointWidth
		{
			get { return _pointWidth; }
			set
			{
				// Passes the range 0 to Int32.MaxValue to Validator2.ValidateInteger before
				// storing; a null value is passed along too.
				Validator2.ValidateInteger(value, 0, Int32.MaxValue);
				_pointWidth = value;
			}
		}

		/// <summary>
		/// The palette to use for this chart.
		/// </summary>
		public ChartPalette Palette
		{
			get
			{
				// Enum.Parse throws on a null or unknown name, for example a stored "Foo". The
				// catch turns any such failure into ChartPalette.Default, so this getter does not
				// throw for a bad stored string. Parsing is case-sensitive.
				try
				{
					return (ChartPalette)Enum.Parse(typeof(ChartPalette), _chartPalette);
				}
				catch
				{
					// Qualified with the namespace because inside Chart the bare name ChartPalette
					// binds to the string property below, which has no Default member.
					return PageReportModel.ChartPalette.Default;
				}
			}
			set
			{
				Validator2.ValidateEnum(value, typeof(ChartPalette));

				// Stores the enum's name, so reading ChartPalette afterwards yields text such as
				// "Default", and a later Palette read parses it back.
				_chartPalette = value.ToString();
			}

		}

		public string ChartPalette
		{
			get { return _chartPalette; }
			// No validation: any string is kept as is, and only Palette's getter interprets it.
			set { _chartPalette = value; }
		}

		/// <summary>
		/// 3D properties.
		/// </summary>
		public ThreeDProperties ThreeDProperties
		{
			get { return _threeDProperties; }
			set { _threeDProperties = value; }
		}
		/// <summary>
		/// Area in which chart is plotted.
		/// </summary>
		public PlotArea PlotArea
		{
			get { return _plotArea; }
			set { _plotArea = value; }
		}

		public DataElementOutput ChartElementOutput
		{
			get { return _chartElementOutput; }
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
		#endregion Public Properties

		#region Storage Properties
		/// <summary>
		/// Data structures contained in a Chart() section.
		/// </summary>
		/// <value></value>
		public override IEnumerable ChildScopes
		{
			// A new empty array on each read, so scope walkers see no nested scopes under a chart.
			get
			{
				// No direct children.
				return new IScopeDefinition[0];
			}
		}

		/// <summary>
		/// ReportItem structures contained in a Chart() section.
		/// </summary>
		/// <value></value>
		public override IEnumerable ReportItemsInScope
		{
			// Likewise empty: a chart exposes no report items of its own.
			get
			{
				// No direct children.
				return new ReportItem[0];
			}
		}
		#endregion Storage Properties

		#region Public Methods
		/// <summary>
		/// Creates an array of Express() strings in the Chart.
		/// </summary>
		/// <returns>Array of Express() strings, or an empty
		/// array if there are no Express() strings in the Chart.
		/// </returns>
		public override GrapeCity.Enterprise.Data.Expressions.ExpressionInfo[] GetExpressions()
		{
			// Start with a list of expressions from child declarations
			var returnList = new List<ExpressionInfo>(base.GetExpressions());

			// Add Title info
			extractExpressionsForTitle(Title, returnList);

			// Add Legend style info
			extractExpressionForStyle(Legend.Style, returnList);

			// Add CategoryAxis info
			extractExpressionsForTitle(CategoryAxis.Axis.Title, returnList);
			// These parts are read without null checks, so CategoryAxis, its Axis and the grid
			// line objects must be non-null or this throws NullReferenceException; the value axis
			// below is read the same way.
			extractExpressionForStyle(CategoryAxis.Axis.Style, returnList);
			extractExpressionForStyle(CategoryAxis.Axis.MajorGridLines.Style, returnList);
			extractExpressionForStyle(CategoryAxis.Axis.MinorGridLines.Style, returnList);

			// Add ValueAxis info
			extractExpressionsForTitle(ValueAxis.Axis.Title, returnList);
			extractExpressionForStyle(ValueAxis.Axis.Style, returnList);
			extractExpressionForStyle(ValueAxis.Axis.MajorGridLines.Style, returnList);
			extractExpressionForStyle(ValueAxis.Axis.MinorGridLines.Style, returnList);

			// Add PlotArea info
			extractExpressionForStyle(PlotArea.Style, returnList);

			// Add ReferenceLine Info
			extractExpressionsForReferenceLine(ReferenceLine, returnList);

			// The array follows the order of the calls above: base expressions first, then title,
			// legend, category axis, value axis, plot area and reference line. Nothing is
			// filtered, so duplicates and empty captions stay in.
			return returnList.ToArray();
		}

		private void extractExpressionForStyle(Style style, List<ExpressionInfo> result)
		{
			// Going through the IExpressionProvider interface reaches GetExpressions even if Style
			// implements it explicitly; a null style throws here.
			IExpressionProvider provider = style;
			result.AddRange(provider.GetExpressions());
		}

		private void extractExpressionsForTitle(Title title, List<ExpressionInfo> result)
		{
			// The caption is added as one entry even when it is ExpressionInfo.EmptyString or
			// null; only the style is expanded into its expressions.
			result.Add(title.Caption);
			extractExpressionForStyle(title.Style, result);
		}

		private void extractExpressionsForReferenceLine(ReferenceLine referenceLine, List<ExpressionInfo> result)
		{
			// As with titles, the reference line's Value goes in as a single entry ahead of its
			// style expressions.
			result.Add(referenceLine.Value);
			extractExpressionForStyle(referenceLine.Style, result);
		}

		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			// Entries are collected in an untyped ArrayList and converted to ValidationEntry[] at
			// the end. Each check appends rather than stopping, so one call reports every problem
			// it finds.
			ArrayList list = new ArrayList();
			// Validate PointWidth.
			if (PointWidth != null)
			{
				// Only a negative width is flagged; a null width skips the check entirely.
				if (PointWidth.Value < 0)
				{
					string msg = String.Format(AssemblyResources.Resources.PointWidthMustBeInRange,
						1.ToString(CultureInfo.InvariantCulture), Int32.MaxValue.ToString(CultureInfo.InvariantCulture));
					list.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
				}
			}

			// Validate that series groupings and category groupings are not both 0.
			if (SeriesGroupings.Count == 0 && CategoryGroupings.Count == 0)
			{
				// Reported when both collections are empty. The checks below still run, with both
				// minimums falling back to 1.
				string msg = string.Format(AssemblyResources.Resources.NeitherSeriesNorCategoryGroupingsAreDefinedInTheChart, Name);
				list.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
			}

			// Make sure we have at least the number of series we need with only one static series defined.
			// Valid possibilities:
			// 1) SeriesGroupings.Count = 0, Any StaticSeries
			// 2) SeriesGroupings.Count = 1, SeriesGroupings[0].StaticSeries.Count can be anything >= 0
			// 3) SeriesGroupings.Count > 1, No StaticSeries in any grouping
			int minSeries = 0;
			// minSeries takes the static-series count of the first grouping that has any. A later
			// grouping with static series adds an error but leaves minSeries unchanged: groupings
			// with 3 and then 2 static series give one error and minSeries 3. Each grouping's own
			// results are added first.
			foreach (SeriesGrouping sg in this.SeriesGroupings)
			{
				list.AddRange(sg.Validate(context));
				if (sg.StaticSeries.Count > 0)
				{
					if (minSeries > 0)
					{	// already one grouping with a static series
						string msg = string.Format(AssemblyResources.Resources.OnlyOneSeriesGroupingCanDefineStaticSeries, Name);
						// Built without an exception object, unlike most other error entries in
						// this method.
						list.Add(new ValidationEntry(Severity.Error, msg, this));
					}
					else
						minSeries = sg.StaticSeries.Count;
				}
			}
			// With no static series anywhere, at least one ChartSeries is still required, so the
			// minimum becomes 1.
			if (minSeries == 0)
				minSeries++;
			// Make sure we have at least the number of categories we need with only one static category defined.
			// Valid possibilities:
			// 1) CategoryGroupings.Count = 0, Any StaticCategories
			// 2) CategoryGroupings.Count = 1, CategoryGroupings[0].StaticCategories.Count can be anything >= 0
			// 3) CategoryGroupings.Count > 1, No StaticCategories in any grouping
			int minCategories = 0;
			// Same rule as for series: the first grouping with static categories sets
			// minCategories, so 4 static categories require every series to have at least 4 data
			// points.
			foreach (CategoryGrouping cg in this.CategoryGroupings)
			{
				list.AddRange(cg.Validate(context));
				if (cg.StaticCategories.Count > 0)
				{
					if (minCategories > 0)
					{	// already one grouping with a static category
						string msg = string.Format(AssemblyResources.Resources.OnlyOneCategoryGroupingCanDefineStaticCategories, Name);
						list.Add(new ValidationEntry(Severity.Error, msg, this));
					}
					else
						minCategories = cg.StaticCategories.Count;
				}
			}
			// With no static categories, each series still needs at least one data point.
			if (minCategories == 0)
				minCategories++;

			// Verify number of ChartSeries is >= minSeries
			if (ChartData.Count < minSeries)
			{
				// One grouping with 3 static series but only 2 ChartSeries adds this error once.
				string msg = string.Format(AssemblyResources.Resources.TooFewSeriesForTheSeriesGroupingsInPlace, Name);
				list.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
			}
			// Verify each ChartSeries has number of DataPoints >= minCategories
			foreach (ChartSeries chartSeries in ChartData)
			{
				// Each series is validated on its own, and one error is added per series that is
				// short of data points, so three short series give three entries.
				list.AddRange(chartSeries.Validate(context));
				if (chartSeries.DataPoints.Count < minCategories)
				{
					string msg = string.Format(AssemblyResources.Resources.ChartDataHasTooFewPoints, Name);
					list.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
				}
			}

			// If CategoryAxis.Scalar = true, only one category is possible
			if (CategoryAxis.Axis.Scalar)
			{
				// The flag is cleared when more than one category could exist: several groupings,
				// static categories, or one dynamic grouping with more than one group expression.
				// Zero groupings, or a single dynamic grouping with at most one expression, pass.
				bool scalar = true;
				if (CategoryGroupings.Count > 1)
					scalar = false;	// More than one grouping
				else if (CategoryGroupings.Count == 1)
				{
					// DynamicCategories and its Grouping are read without null checks, so a
					// grouping whose dynamic part was set to null throws here.
					if (CategoryGroupings[0].StaticCategories.Count > 0 ||
						CategoryGroupings[0].DynamicCategories.Grouping.GroupExpressions.Count > 1)
						scalar = false;
				}
				if (!scalar)
				{
					string msg = string.Format(AssemblyResources.Resources.CategoryAxisIsScalarButMoreThanOneCategoryIsDefined, Name);
					list.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
				}
			}

			// Verify number of DataValues >= expected amount
			int minDataValues = 1;
			// Minimum values per data point by chart type: Bubble, Gantt and PointAndFigure need
			// 2. Stock needs 3 for HighLowClose and 4 for Candlestick or OpenHighLowClose. Any
			// other Stock subtype keeps 1, as do all other types.
			if (Type == ChartType.Bubble ||
				Type == ChartType.Gantt ||
				Type == ChartType.PointAndFigure)
				minDataValues = 2;
			else if (Type == ChartType.Stock)
			{
				if (Subtype == ChartSubtype.HighLowClose)
					minDataValues = 3;
				else if (Subtype == ChartSubtype.Candlestick ||
						 Subtype == ChartSubtype.OpenHighLowClose)
					minDataValues = 4;
			}
			foreach (ChartSeries chartSeries in ChartData)
			{
				foreach (DataPoint dp in chartSeries.DataPoints)
				{
					// One error per short data point, so a Candlestick series with five points of
					// 3 values each adds five entries.
					if (dp.DataValues.Count < minDataValues)
					{
						string msg = string.Format(AssemblyResources.Resources.MoreDataValuesRequiredForChart, Name);
						list.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
					}
				}
			}

			// These parts are skipped when a setter has set them to null; their results follow the
			// chart's own checks in this order.
			if (ValueAxis != null)
				list.AddRange(ValueAxis.Validate(context));

			if (CategoryAxis != null)
				list.AddRange(CategoryAxis.Validate(context));

			if (Title != null)
			{
				list.AddRange(Title.Validate(context));
			}

			if (Legend != null)
			{
				list.AddRange(Legend.Validate(context));
			}

			if (PlotArea != null)
			{
				list.AddRange(PlotArea.Validate(context));
			}

			// Each custom palette color is checked as an expression, with the chart name and the
			// property name as message arguments.
			foreach (ExpressionInfo expr in ChartCustomPaletteColors)
			{
				ExpressionValidator.Validate(expr, list, context, "InvalidHiddenExpression", new object[] { Name, "ChartCustomPaletteColors", expr}, this);
			}

			// Base region results come last, so callers see chart-specific entries first.
			list.AddRange(base.Validate(context));

			return (ValidationEntry[])list.ToArray(typeof(ValidationEntry));
		}
		#endregion Public Methods

		public List<ValueCategoryAxis> ChartValueAxes { get { return _chartValueAxes; } }

	}

	/*
<!ELEMENT SeriesGrouping				((DynamicSeries | StaticSeries), Style?, rom:ToolTip?)>
<!ATTLIST SeriesGrouping id				ID					#IMPLIED>
	*/
	[Serializable]
	[System.ComponentModel.ToolboxItem(false)]
	public sealed class SeriesGrouping : ReportComponent, IValidateable
	{
		#region Private Data Members.
		/// <summary>
		/// Both the dynamic part and the static collection exist from construction. Validate
		/// decides whether the dynamic part is in use from its label and group expressions, and
		/// treats the static collection by its count.
		/// </summary>
		private DynamicCategoriesSeries _dynamicSeries = new DynamicCategoriesSeries();
		private StaticMemberCollection _staticSeries = new StaticMemberCollection();
		private Style _style = new Style();
		#endregion Private Data Members.

		public SeriesGrouping()
		{
		}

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
		#endregion Public Properties

		#region Public Methods
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			ArrayList list = new ArrayList();
			if (DynamicSeries != null)
			{
				// Having static series together with a non-empty dynamic label is an error; the
				// matching check in CategoryGrouping states the reason.
				if (StaticSeries.Count > 0)
				{
					if (DynamicSeries.Label != null && !DynamicSeries.Label.IsEmptyString)
					{
						string msg = AssemblyResources.Resources.ChartSeriesGroupingDefinesBothOverallLabelAndStaticMembersLabelCreatesStayIgnored;
						list.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
					}
				}
				// DynamicSeries is validated only when it has a label or a grouping
				if ((DynamicSeries.Label != null && !DynamicSeries.Label.IsEmptyString) ||
					(DynamicSeries.Grouping != null && DynamicSeries.Grouping.GroupExpressions.Count != 0))
					list.AddRange(DynamicSeries.Validate(context));
			}
			// Every static member is validated whether or not the dynamic part is in use.
			foreach (StaticMember staticMember in StaticSeries)
				list.AddRange(staticMember.Validate(context));

			return (ValidationEntry[])list.ToArray(typeof(ValidationEntry));
		}
		#endregion Public Methods
	}

	/// <summary>
	/// Shared by SeriesGrouping and CategoryGrouping, which is why its messages name the element
	/// DynamicSeries/Category. Its Validate requires both a named grouping and a label, so the
	/// groupings call it only when the part is in use.
	/// </summary>
	[Serializable]
	public sealed class DynamicCategoriesSeries : IValidateable
	{
		#region Private Data Members
		private Grouping _grouping = new Grouping();
		private SortByCollection _sorting = new SortByCollection();
		/// <summary>
		/// Starts as ExpressionInfo.EmptyString, which the groupings' checks treat as no label.
		/// </summary>
		private ExpressionInfo _label = ExpressionInfo.EmptyString;
		#endregion Private Data Members

		public DynamicCategoriesSeries()
		{
		}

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
		#endregion Public Properties

		#region Public Methods
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			ArrayList list = new ArrayList();

			// The null test comes first, so Grouping.Name is read only on a non-null grouping; a
			// missing grouping and an empty name give the same error.
			if (Grouping == null || Grouping.Name.Length == 0)
			{
				string msg = string.Format(AssemblyResources.Resources.ElementHasNoName, "DynamicSeries/Category", "Grouping");
				list.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
			}
			// Null and empty labels are both errors here, unlike StaticMember, which rejects only
			// null.
			if (Label == null || Label.IsEmptyString)
			{
				string msg = string.Format(AssemblyResources.Resources.ElementHasNoName, "DynamicSeries/Category", "Label");
				list.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
			}
			ExpressionValidator.Validate(Label, list, context, "InvalidUnnamedElementExpression", new object[] { "DynamicsSeries/Category", "Label", Label }, this);
			if (Grouping != null &&
				(Grouping.PageBreakAtEnd || Grouping.PageBreakAtStart))
			{
				// Page breaks on the grouping produce only an Information entry, not an error.
				string msg = AssemblyResources.Resources.PageBreaksAreNotAllowedByTheGroupingSpecification;
				list.Add(new ValidationEntry(Severity.Information, msg, this));
			}
			// The grouping's own rules run only when it has a name or group expressions, so a null
			// or blank grouping yields just the missing-name error above.
			if (Grouping != null &&
				(Grouping.Name.Length > 0 || Grouping.GroupExpressions.Count > 0))
				list.AddRange(Grouping.Validate(context));

			return (ValidationEntry[])list.ToArray(typeof(ValidationEntry));
		}
		#endregion Public Methods
	}

	[Serializable]
	public sealed class StaticMember : IValidateable
	{
		#region Private Data Members
		/// <summary>
		/// Starts empty rather than null, so a new member passes the missing-label check.
		/// </summary>
		private ExpressionInfo _label = ExpressionInfo.EmptyString;
		#endregion Private Data Members

		public StaticMember()
		{
		}

		#region Public Properties
		public ExpressionInfo Label
		{
			get { return _label; }
			set { _label = value; }
		}
		#endregion Public Properties

		#region Public Methods
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			ArrayList list = new ArrayList();
			// Only null counts as missing; an empty label passes here and goes on to the
			// expression check.
			if (Label == null)
			{
				string msg = string.Format(AssemblyResources.Resources.ElementHasNoName, "StaticMember", "Label");
				list.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
			}
			ExpressionValidator.Validate(Label, list, context, "InvalidUnnamedElementExpression", new object[] { "StaticMember", "Label", Label }, this);

			return (ValidationEntry[])list.ToArray(typeof(ValidationEntry));
		}
		#endregion Public Methods
	}

	/*
<!ELEMENT CategoryGrouping			((Dynamic | Static)Categories, Subtotal?)>
<!ATTLIST CategoryGrouping id			ID				#IMPLIED>
	*/
	[Serializable]
	[System.ComponentModel.ToolboxItem(false)]
	public sealed class CategoryGrouping : ReportComponent, IValidateable
	{
		#region Private Data Members.
		/// <summary>
		/// Unlike SeriesGrouping, there is no Style; the dynamic and static parts are created
		/// eagerly in the same way.
		/// </summary>
		private DynamicCategoriesSeries _dynamicCategories = new DynamicCategoriesSeries();
		private StaticMemberCollection _staticCategories = new StaticMemberCollection();
		#endregion Private Data Members.

		public CategoryGrouping()
		{
		}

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
		#endregion Public Properties

		#region Public Methods
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			ArrayList list = new ArrayList();
			// As in SeriesGrouping, DynamicCategories is validated only when it has a label or
			// group expressions, so an untouched default adds no errors.
			if (DynamicCategories != null)
			{
				if (StaticCategories.Count > 0 &&
					DynamicCategories.Label != null && !DynamicCategories.Label.IsEmptyString)
				{	// User shouldn't provide overall category label if static labels are provided for each category
					// this is because static category label will override any label, so the overial label is ignored.
					string msg = AssemblyResources.Resources.CategoryGroupingDefinesOverallLabelAndPerCategoryCreatesStayIgnored;
					list.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
				}
				if ((DynamicCategories.Label != null && !DynamicCategories.Label.IsEmptyString) ||
					(DynamicCategories.Grouping != null && DynamicCategories.Grouping.GroupExpressions.Count != 0))
					list.AddRange(DynamicCategories.Validate(context));
			}

			// As with series, every static category is validated regardless of the dynamic part.
			foreach (StaticMember staticMember in StaticCategories)
				list.AddRange(staticMember.Validate(context));

			return (ValidationEntry[])list.ToArray(typeof(ValidationEntry));
		}
		#endregion Public Methods
	}

	/*
<!ELEMENT Title						((ReportExpression | Token), Style?)>
	*/
	[Serializable]
	public class Title : IValidateable
	{
		#region Private Data Members
		/// <summary>
		/// Created in the constructor with an 8pt font size, so a new title's style is not empty.
		/// </summary>
		private Style _style;
		private ExpressionInfo _caption = ExpressionInfo.EmptyString;
		/// <summary>
		/// No initializer: starts at TitlePosition's zero value, while Vertical starts true.
		/// </summary>
		private TitlePosition _position;
		private bool _vertical = true;
		#endregion Private Data Members

		public Title()
		{
			_style = new Style();
			_style.FontSize = ExpressionInfo.Parse("8pt");
		}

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

		#endregion Public Properties

		#region Public Methods
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			ArrayList list = new ArrayList();

			// The caption goes to ExpressionValidator with Title and Caption as message arguments;
			// a null style is skipped.
			ExpressionValidator.Validate(Caption, list, context, "InvalidUnnamedElementExpression", new object[] { "Title", "Caption", Caption }, this);

			if (this.Style != null)
				list.AddRange(this.Style.Validate(context));

			return (ValidationEntry[])list.ToArray(typeof(ValidationEntry));
		}
		#endregion Public Methods
	}

	/************************************************************
	<!ELEMENT Legend					(Style?)>
	<!ATTLIST Legend
		Visible						Boolean			"false"
		Position					(LeftCenter |
									TopCenter |
									TopLeft |
									TopRight |
									RightCenter |
									RightTop |
									BottomCenter |
									RightBottom |
									BottomLeft|
									BottomRight |
									LeftTop |
									LeftBottom)		"RightCenter"
		Layout						(Column|Row)		"Column"
		InsidePlotArea				Boolean				"false"
		>
	 * ********************************************************/
	[Serializable]
	public sealed class Legend : IValidateable
	{
		#region Private Data Members
		/// <summary>
		/// Defaults are hidden, smart settings on and outside the plot area. Position and Layout
		/// have no initializer and start at their enums' zero values.
		/// </summary>
		private bool _visible = false;
		private Style _style;
		private LegendPosition _position;
		private LegendLayout _layout;
		private bool _insidePlotArea;
		private bool _useSmartSettings = true;
		#endregion Private Data Members

		public Legend()
		{
			_style = new Style();
			_style.FontSize = ExpressionInfo.FromString("8pt");
		}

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
			get
			{
				return _style;
			}
			set
			{
				_style = value;
			}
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
		#endregion Public Properties

		#region Public Methods
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			ArrayList list = new ArrayList();
			// Only the style is checked; visibility, position and layout have no rules here.
			if (this.Style != null)
				list.AddRange(this.Style.Validate(context));

			return (ValidationEntry[])list.ToArray(typeof(ValidationEntry));
		}
		#endregion Public Methods
	}

	/*******************************************
	 *	<!ELEMENT CategoryAxis				(Axis)>
		*******************************************/
	[Serializable]
	public sealed class ValueCategoryAxis : IValidateable
	{
		#region Private Data Members.
		/// <summary>
		/// A thin holder used for CategoryAxis, ValueAxis and each ChartValueAxes entry; all
		/// settings live on the wrapped Axis.
		/// </summary>
		private Axis _axis = new Axis();
		#endregion Private Data Members.

		public ValueCategoryAxis()
		{
		}

		#region Public Properties
		public Axis Axis
		{
			get { return _axis; }
			set
			{
				_axis = value;
			}
		}
		#endregion Public Properties

		#region Public Methods
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			ArrayList list = new ArrayList();
			// A null Axis yields an empty result instead of an exception.
			if (Axis != null)
				list.AddRange(Axis.Validate(context));

			return (ValidationEntry[])list.ToArray(typeof(ValidationEntry));
		}
		#endregion Public Methods
	}
}
