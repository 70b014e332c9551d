using System;
using System.ComponentModel;
using System.Globalization;
using System.Collections;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.Enterprise.Data.Expressions;
using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Implements the chart report item.
	/// </summary>
	[DisplayNameKey("ChartDisplayName")]
	[System.ComponentModel.ToolboxItem(false)]
	public sealed class Chart : DataRegion
	{
		internal const string DefaultPaletteName = "Default";

		private ChartType _chartType;
		private ChartSubtype _subType = ChartSubtype.Plain;
		private int? _pointWidth;
		private SeriesGroupingCollection _seriesGroupings = new SeriesGroupingCollection();
		private CategoryGroupingCollection _categoryGroupings = new CategoryGroupingCollection();
		private ChartSeriesCollection _chartData = new ChartSeriesCollection();
		private Legend _legend = new Legend();
		private ValueCategoryAxis _categoryAxis = new ValueCategoryAxis();
		private ValueCategoryAxis _valueAxis = new ValueCategoryAxis();
		private Title _title = new Title();
		private string _chartPalette = DefaultPaletteName;
		private ThreeDProperties _threeDProperties = new ThreeDProperties();
		private PlotArea _plotArea = new PlotArea();
		private DataElementOutput _chartElementOutput = DataElementOutput.Output;
		private PropertyCollection _properties = new PropertyCollection();
		private ReferenceLine _referenceLine = new ReferenceLine();
		private readonly System.Collections.Generic.List<ValueCategoryAxis> _chartValueAxes = new System.Collections.Generic.List<ValueCategoryAxis>();

		/// <summary>
		/// A description that can be read by accessibility software.
		/// </summary>
		public ExpressionInfo AccessibleDescription { get; set; } = ExpressionInfo.EmptyString;


		/// <summary>
		/// Initializes a new instance of the Chart class.
		/// </summary>
		public Chart()
		{
			// Every new chart starts with one visible value axis named Y1, so ChartValueAxes is
			// never empty on a fresh instance.
			ChartValueAxes.Add(new ValueCategoryAxis()
			{
				Axis = { Name = "Y1", Title = new ChartAxisTitle() { Caption = "Axis Y1" }, Visible = true }
			});
		}

		/// <summary>
		/// Gets or sets a value that specifies  type of ChartDefn element.
		/// </summary>
		public ChartType Type
		{
			get
			{
				return _chartType;
			}
			set
			{
				ArgumentValidator.ValidateEnum(value, typeof(ChartType));
				this._chartType = value;
			}
		}


		/// <summary>
		/// Gets or sets a value that specifies subtype of ChartDefinition element.
		/// </summary>
		public ChartSubtype Subtype
		{
			get
			{
				return _subType;
			}
			set
			{
				ArgumentValidator.ValidateEnum(value, typeof(ChartSubtype));
				_subType = value;
			}
		}


		/// <summary>
		/// Gets a collection of SeriesGroupingCollection instance.
		/// </summary>
		public SeriesGroupingCollection SeriesGroupings
		{
			get
			{
				return this._seriesGroupings;
			}
		}


		/// <summary>
		/// Gets a collection of CategoryGroupingCollection instance.
		/// </summary>
		public CategoryGroupingCollection CategoryGroupings
		{
			get
			{
				return this._categoryGroupings;
			}
		}


		/// <summary>
		/// Gets a collection of ChartSeriesCollection instances.
		/// </summary>
		public ChartSeriesCollection ChartData
		{
			get
			{
				return this._chartData;
			}
		}

		/// <summary>
		/// Gets or sets a Legend instance.
		/// </summary>
		public Legend Legend
		{
			get
			{
				return this._legend;
			}
			set { _legend = value; }
		}


		/// <summary>
		/// Gets or sets a ValueCategoryAxis instance.
		/// </summary>
		public ValueCategoryAxis CategoryAxis
		{
			get
			{
				return this._categoryAxis;
			}
			set { _categoryAxis = value; }
		}


		/// <summary>
		/// Gets or sets a ValueCategoryAxis instance.
		/// </summary>
		public ValueCategoryAxis ValueAxis
		{
			get
			{
				return this._valueAxis;
			}
			set { _valueAxis = value; }
		}


		/// <summary>
		/// Gets or sets a Title instance.
		/// </summary>
		public Title Title
		{
			get
			{
				return this._title;
			}
			set { _title = value; }
		}


		/// <summary>
		/// Determines the width of data point.
		/// </summary>
		public int? PointWidth
		{
			get
			{
				return this._pointWidth;
			}
			set
			{
				// Rejects negative widths; null clears the setting.
				ArgumentValidator.ValidateInteger(value, 0, int.MaxValue);
				_pointWidth = value;
			}
		}

		/// <summary>
		/// Gets or sets a palette of chart.
		/// </summary>
		/// <remarks>
		/// Expected values: Light, GrayScale, Excel, Pastel, EarthTones, SemiTransparent, Default.
		/// </remarks>
		public ChartPalette Palette
		{
			get
			{
				try
				{
					// The palette is kept as a string so ChartPalette can hold custom or
					// expression names; any name that does not parse as a ChartPalette member
					// reads back here as Default rather than throwing.
					return (ChartPalette)Enum.Parse(typeof(ChartPalette), _chartPalette);
				}
				catch
				{
					return PageReportModel.ChartPalette.Default;
				}
			}
			set
			{
				ArgumentValidator.ValidateEnum(value, typeof(ChartPalette));
				// Stores the enum name, so the string property and this one always agree after a
				// typed set.
				this._chartPalette = value.ToString();
			}
		}


		/// <summary>
		/// Gets or sets a palette of chart. It can be predefined, custom or expression.
		/// If setting this property to custom, use the ChartCustomPaletteColors collection.
		/// </summary>
		public string ChartPalette
		{
			get
			{
				return this._chartPalette;
			}
			set
			{
				// No check is made here, so any text is accepted; Palette then maps unrecognised
				// names to Default.
				this._chartPalette = value;
			}
		}

		/// <summary>
		/// Gets or sets a ThreeDProperties instance.
		/// </summary>
		public ThreeDProperties ThreeDProperties
		{
			get
			{
				return this._threeDProperties;
			}
			set { _threeDProperties = value; }
		}


		/// <summary>
		/// Gets or sets a PlotArea instance.
		/// </summary>
		public PlotArea PlotArea
		{
			get
			{
				return this._plotArea;
			}
			set { _plotArea = value; }
		}

		/// <summary>
		/// Indicates whether the chart gets exported as image or not.
		/// </summary>
		public DataElementOutput ChartElementOutput
		{
			get
			{
				return this._chartElementOutput;
			}
			set
			{
				ArgumentValidator.ValidateEnum(value, typeof(DataElementOutput));
				this._chartElementOutput = value;
			}
		}

		/// <summary>
		/// Gets a PropertyCollection instance.
		/// </summary>
		public PropertyCollection Properties
		{
			get
			{
				return this._properties;
			}
		}

		private readonly CustomPaletteColorsCollection _colorsCollection = new CustomPaletteColorsCollection();
		/// <summary>
		/// Gets a collection of expressions for custom palette colors.
		/// </summary>
		public CustomPaletteColorsCollection ChartCustomPaletteColors
		{
			get
			{
				return _colorsCollection;
			}
		}

		/// <summary>
		/// Gets or sets a ReferenceLine instance.
		/// </summary>
		public ReferenceLine ReferenceLine
		{
			get
			{
				return this._referenceLine;
			}
			set { _referenceLine = value; }
		}


		/// <summary>
		/// Gets an IEnumerable object that has all child scopes defined in given report item.
		/// These child scope can be accessed from Aggregate functions defined in the report item
		/// </summary>
		public override IEnumerable ChildScopes
		{
			get
			{
				// A chart exposes no child scopes to aggregates, so an empty array is always
				// returned.
				return new IScopeDefinition[] { };
			}
		}

		/// <summary>
		/// Gets an IEnumerable collection of report items defined in the scope of this Chart.
		/// </summary>
		public override IEnumerable ReportItemsInScope
		{
			get
			{
				// A chart contains no nested report items, so this is always empty.
				return new ReportItem[] { };
			}
		}

		/// <summary>
		/// Implementation of BaseClass method.
		/// </summary>
		public override ExpressionInfo[] GetExpressions()
		{
			// Base expressions come first, then the chart parts in a fixed order; only the primary
			// category and value axes are walked, not the extra axes in ChartValueAxes.
			var result = new System.Collections.Generic.List<ExpressionInfo>();
			result.AddRange(base.GetExpressions());
			extractExpressionsForTitle(this.Title, result);
			extractExpressionForStyle(this.Legend.Style, result);
			extractExpressionsForTitle(this.CategoryAxis.Axis.Title, result);
			extractExpressionForStyle(this.CategoryAxis.Axis.Style, result);
			extractExpressionForStyle(this.CategoryAxis.Axis.MajorGridLines.Style, result);
			extractExpressionForStyle(this.CategoryAxis.Axis.MinorGridLines.Style, result);
			extractExpressionsForTitle(this.ValueAxis.Axis.Title, result);
			extractExpressionForStyle(this.ValueAxis.Axis.Style, result);
			extractExpressionForStyle(this.ValueAxis.Axis.MajorGridLines.Style, result);
			extractExpressionForStyle(this.ValueAxis.Axis.MinorGridLines.Style, result);
			extractExpressionForStyle(this.PlotArea.Style, result);
			extractExpressionsForReferenceLine(this.ReferenceLine, result);
			// Captions, values and style entries may be null, so nulls are dropped before
			// returning.
			return result.Where(x => !ReferenceEquals(x, null)).ToArray();
		}
		private void extractExpressionForStyle(Style style, System.Collections.Generic.List<ExpressionInfo> result)
		{
			// The implicit conversion from Style to ExpressionSource is what supplies the style's
			// expressions.
			ExpressionSource source = style;
			var items = source.GetExpressions();
			result.AddRange(items);
		}
		private void extractExpressionsForTitle(Title title, System.Collections.Generic.List<ExpressionInfo> result)
		{
			result.Add(title.Caption);
			extractExpressionForStyle(title.Style, result);
		}
		private void extractExpressionsForReferenceLine(ReferenceLine referenceLine, System.Collections.Generic.List<ExpressionInfo> result)
		{
			result.Add(referenceLine.Value);
			extractExpressionForStyle(referenceLine.Style, result);
		}

		/// <summary>
		/// Implementation of IValidateable interfaces method.
		/// </summary>
		/// <param name="context">
		/// context
		/// </param>
		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			var entries = new System.Collections.ArrayList();
			if (this.PointWidth != null)
			{
				// PointWidth's setter already restricts values to 0 and above, so this mainly
				// catches values set by other means. The message quotes 1 as the lower bound, but
				// 0 itself passes this check.
				if (this.PointWidth.Value < 0)
				{
					var message = string.Format(AssemblyResources.Resources.PointWidthExpectedRange, (1).ToString(CultureInfo.InvariantCulture), (int.MaxValue).ToString(CultureInfo.InvariantCulture));
					entries.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
				}
			}

			// A chart needs at least one series or category grouping; both empty is an error, but
			// either alone is accepted.
			if (this.SeriesGroupings.Count == 0 && this.CategoryGroupings.Count == 0)
			{
				var message = string.Format(AssemblyResources.Resources.SeriesGroupingsCategoryGroupingsCanNotBeEmpty, Name);
				entries.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
			}

			// verify only one series group has static series
			int series = 0;
			foreach (SeriesGrouping sg in this.SeriesGroupings)
			{
				entries.AddRange(sg.Validate(context));
				if (sg.StaticSeries.Count > 0)
				{
					if (series > 0)
					{
						var message = string.Format(AssemblyResources.Resources.ChartOnlyOneSeriesGroupStaticCanBeSpecified, Name);
						entries.Add(new ValidationEntry(Severity.Error, message, this));
					}
					else
						series = sg.StaticSeries.Count;
				}
			}
			// With no static series the chart still needs one series, so the minimum is 1. For
			// example, 3 static series require ChartData to hold at least 3 series, and none
			// requires 1.
			series = Math.Max(series, 1);

			int category = 0;
			foreach (CategoryGrouping cg in this.CategoryGroupings)
			{
				entries.AddRange(cg.Validate(context));
				if (cg.StaticCategories.Count > 0)
				{
					if (category > 0)
					{
						var message = string.Format(AssemblyResources.Resources.ChartOnlyOneCategoryGroupStaticCanBeSpecified, Name);
						entries.Add(new ValidationEntry(Severity.Error, message, this));
					}
					else
						category = cg.StaticCategories.Count;
				}
			}
			// Same floor as for series: each series must carry at least one data point per static
			// category, or one when there are no static categories.
			category = Math.Max(category, 1);

			// Compares against the static series count (at least 1), not against the number of
			// groupings.
			if (this.ChartData.Count < series)
			{
				var message = string.Format(AssemblyResources.Resources.TooFewSeriesSpecified, Name);
				entries.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
			}

			foreach (ChartSeries cs in this.ChartData)
			{
				entries.AddRange(cs.Validate(context));
				// Each series is checked on its own, so one error is added per short series.
				if (cs.DataPoints.Count < category)
				{
					var message = string.Format(AssemblyResources.Resources.ChartCategoryGroupTooManyValues, Name);
					entries.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
				}
			}

			// A scalar category axis is allowed with no category grouping, or with exactly one
			// grouping that has no static categories and at most one group expression; anything
			// else is an error.
			if (this.CategoryAxis.Axis.Scalar)
			{
				bool ok = true;
				if (this.CategoryGroupings.Count > 1)
					ok = false;
				else if (this.CategoryGroupings.Count == 1)
				{
					// check for 1 group that has only 1 expr with no static list 
					if (this.CategoryGroupings[0].StaticCategories.Count > 0 ||
						this.CategoryGroupings[0].DynamicCategories.Grouping.GroupExpressions.Count > 1)
						ok = false;
				}
				if (!ok)
				{
					var message = string.Format(AssemblyResources.Resources.ChartCategoryAxisCanNotHaveScaleIfMultipleCatogories, Name);
					entries.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
				}
			}

			// Bubble, Gantt and point-and-figure charts need 2 values
			// Stock Charts need 3 or 4 values
			int valuesNeeded = 1;
			if (this.Type == ChartType.Bubble ||
				this.Type == ChartType.Gantt ||
				this.Type == ChartType.PointAndFigure)
				valuesNeeded = 2;
			else if (this.Type == ChartType.Stock)
			{
				if (this.Subtype == ChartSubtype.HighLowClose)
					valuesNeeded = 3;
				else if (this.Subtype == ChartSubtype.Candlestick ||
				 this.Subtype == ChartSubtype.OpenHighLowClose)
					valuesNeeded = 4;
			}
			// One error is added per data point that is short of values, so a large chart can
			// yield many identical entries.
			foreach (ChartSeries cs in this.ChartData)
			{
				foreach (DataPoint dp in cs.DataPoints)
				{
					if (dp.DataValues.Count < valuesNeeded)
					{
						var message = string.Format(AssemblyResources.Resources.TooFewValuesSpecified, Name);
						entries.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
					}
				}
			}

			if (this.ValueAxis != null)
			{
				entries.AddRange(this.ValueAxis.Validate(context));
			}

			if (this.CategoryAxis != null)
			{
				entries.AddRange(this.CategoryAxis.Validate(context));
			}

			if (this.Title != null)
			{
				entries.AddRange(this.Title.Validate(context));
			}

			if (this.Legend != null)
			{
				entries.AddRange(this.Legend.Validate(context));
			}

			if (this.PlotArea != null)
			{
				entries.AddRange(this.PlotArea.Validate(context));
			}

			// Each custom palette colour expression is checked and may add a warning; it never
			// adds an error here.
			foreach (ExpressionInfo expressionInfo in ChartCustomPaletteColors)
			{
				ReportComponentChecks.AddWarning(expressionInfo, entries, context, "InvalidHiddenExpression", new object[3]
				{
					Name,
					nameof(ChartCustomPaletteColors),
					expressionInfo,
				}, this);
			}
			// Base checks run last, so chart-specific entries come before the inherited ones in
			// the result.
			entries.AddRange(base.Validate(context));

			return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
		}

		/// <summary>
		/// Gets a value of total chart value axes.
		/// </summary>
		public System.Collections.Generic.List<ValueCategoryAxis> ChartValueAxes
		{
			get
			{
				return _chartValueAxes;
			}
		}
	}

	#region Series Grouping


	/// <summary>
	/// <para>For each grouping of series you supply, a row of series data should be produced by each
	/// grouping of categories.</para>
	/// <para>The process is much like a matrix data region - there will be
	/// an intersection for each pairs of row and column. That is, within each grouping of series is
	/// similar to row groups.</para>
	/// </summary>
	[System.Serializable]
	[System.ComponentModel.ToolboxItem(false)]
	public sealed class SeriesGrouping : ReportComponent, IValidateable
	{
		private DynamicCategoriesSeries _dynamicSeries = new DynamicCategoriesSeries();
		private StaticMemberCollection _staticSeries = new StaticMemberCollection();
		private Style _style = new Style();


		/// <summary>
		/// Initializes a new instance of the SeriesGrouping class.
		/// </summary>
		public SeriesGrouping()
		{
		}


		/// <summary>
		/// Gets or sets a DynamicCategoriesSeries instance.
		/// </summary>
		public DynamicCategoriesSeries DynamicSeries
		{
			get
			{
				return this._dynamicSeries;
			}
			set { _dynamicSeries = value; }
		}


		/// <summary>
		/// Gets a array of StaticMember instance.
		/// </summary>
		public StaticMemberCollection StaticSeries
		{
			get
			{
				return this._staticSeries;
			}
		}


		/// <summary>
		/// Gets or sets a Style instance.
		/// </summary>
		public Style Style
		{
			get
			{
				return this._style;
			}
			set { _style = value; }
		}

		/// <summary>
		/// Implementation of IValidateable interface's Validate method.
		/// </summary>
		/// <param name="context">Context</param>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			ArrayList entries = new ArrayList();

			if (this.DynamicSeries != null)
			{
				// A grouping may not combine static series with a non-empty dynamic label. A
				// dynamic grouping with no label is not caught here.
				if (this.StaticSeries.Count > 0 && this.DynamicSeries.Label != null && !this.DynamicSeries.Label.IsEmptyString)
				{
					var message = AssemblyResources.Resources.SeriesGroupingOnlyEitherDynamicOrStaticSeriesCanBeSpecified;
					entries.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
				}

				// The dynamic part is validated only when it is in use, meaning it has a label or
				// group expressions; an untouched default one adds no missing-element errors.
				if ((this.DynamicSeries.Label != null && !this.DynamicSeries.Label.IsEmptyString) || (this.DynamicSeries.Grouping != null && this.DynamicSeries.Grouping.GroupExpressions.Count > 0))
				{
					entries.AddRange(this.DynamicSeries.Validate(context));
				}
			}

			foreach (StaticMember sm in this.StaticSeries)
			{
				entries.AddRange(sm.Validate(context));
			}
			return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
		}
	}




	/// <summary>
	/// Implements the DynamicCategoriesSeries class.
	/// </summary>
	[System.Serializable]
	public sealed class DynamicCategoriesSeries : IValidateable
	{
		private Grouping _grouping = new Grouping();
		private SortByCollection _sorting = new SortByCollection();
		private ExpressionInfo _label = ExpressionInfo.EmptyString;


		/// <summary>
		/// Initializes a new instance of the DynamicCategoriesSeries class.
		/// </summary>
		public DynamicCategoriesSeries()
		{
		}


		/// <summary>
		/// Gets or sets a Grouping instance.
		/// </summary>
		public Grouping Grouping
		{
			get
			{
				return this._grouping;
			}
			set { _grouping = value; }
		}


		/// <summary>
		/// Gets a SortingCollection instance.
		/// </summary>
		public SortByCollection Sorting
		{
			get
			{
				return this._sorting;
			}
		}


		/// <summary>
		/// Gets or sets a string value that is used for values within the category instance.
		/// </summary>
		public ExpressionInfo Label
		{
			get
			{
				return this._label;
			}
			set { _label = value; }
		}

		/// <summary>
		/// Implementation of IValidateable interface's Validate method.
		/// </summary>
		/// <param name="context">Context</param>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			ArrayList entries = new ArrayList();

			// Make sure the Grouping and Label elements are specified
			if (this.Grouping == null || this.Grouping.Name.Length == 0)
			{
				ValidationReportException exception = ValidationReportException.MissingRequiredElement("DynamicSeries/Category", "Grouping");
				entries.Add(new ValidationEntry(Severity.Error, exception.Message, exception, this));
			}
			if (this.Label == null || this.Label.IsEmptyString)
			{
				ValidationReportException exception = ValidationReportException.MissingRequiredElement("DynamicSeries/Category", "Label");
				entries.Add(new ValidationEntry(Severity.Error, exception.Message, exception, this));
			}

			ReportComponentChecks.AddWarning(Label, entries, context, "InvalidUnnamedElementExpression", new object[]
			{
						"DynamicsSeries/Category",
						"Label",
						Label
			}, this);

			// Chart groups do not break pages, so a page break setting only adds an informational
			// entry, not an error.
			if (this.Grouping != null)
			{
				// Raise an info warning if a page break location is set
				if (this.Grouping.PageBreak.BreakLocation != BreakLocation.None)
				{
					var message = AssemblyResources.Resources.PageBreaksIgnoredInChartGroups;
					entries.Add(new ValidationEntry(Severity.Information, message, this));
				}

				// The grouping is validated only if it has a name or expressions, so an empty
				// default grouping adds no nested entries.
				if (this.Grouping.Name.Length > 0 || this.Grouping.GroupExpressions.Count > 0)
					entries.AddRange(this.Grouping.Validate(context));
			}

			return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
		}
	}




	/// <summary>
	/// Implements the StaticMember class.
	/// </summary>
	[System.Serializable]
	public sealed class StaticMember : IValidateable
	{
		private ExpressionInfo _label = ExpressionInfo.EmptyString;


		/// <summary>
		/// Initializes a new instance of the StaticMember class.
		/// </summary>
		public StaticMember()
		{
		}


		/// <summary>
		/// Gets or sets a string value that is used for values within the category instance.
		/// </summary>
		public ExpressionInfo Label
		{
			get
			{
				return this._label;
			}
			set { _label = value; }
		}

		/// <summary>
		/// Implementation of IValidateable interface's Validate method.
		/// </summary>
		/// <param name="context">Context</param>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			ArrayList entries = new ArrayList();

			// Make sure the Label element is specified
			if (this.Label == null)
			{
				ValidationReportException exception = ValidationReportException.MissingRequiredElement("StaticMember", "Label");
				entries.Add(new ValidationEntry(Severity.Error, exception.Message, exception, this));
			}
			ReportComponentChecks.AddWarning(Label, entries, context, "InvalidUnnamedElementExpression", new object[]
			{
						"StaticMember",
						"Label",
						Label
			}, this);
			return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
		}
	}

	#endregion Series Grouping




	#region Category Grouping

	/// <summary>
	/// <para>For each grouping of categories you supply, a column of data should be produced by
	/// each grouping of series.</para>
	/// <para>The process is much like a matrix data region - there will be an intersection for
	/// each pairs of row and column. That is, within each grouping of categories is
	/// similar to column groups.</para>
	/// </summary>
	[System.Serializable]
	[System.ComponentModel.ToolboxItem(false)]
	public sealed class CategoryGrouping : ReportComponent, IValidateable
	{
		private DynamicCategoriesSeries _dynamicCategories = new DynamicCategoriesSeries();
		private StaticMemberCollection _staticCategories = new StaticMemberCollection();


		/// <summary>
		/// Initializes a new instance of the CategoryGrouping class.
		/// </summary>
		public CategoryGrouping()
		{
		}


		/// <summary>
		/// Gets or sets a DynamicCategoriesSeries instance.
		/// </summary>
		public DynamicCategoriesSeries DynamicCategories
		{
			get
			{
				return this._dynamicCategories;
			}
			set { _dynamicCategories = value; }
		}


		/// <summary>
		/// Gets a array of StaticMember instance.
		/// </summary>
		public StaticMemberCollection StaticCategories
		{
			get
			{
				return this._staticCategories;
			}
		}

		/// <summary>
		/// Implementation of IValidateable interface's Validate method.
		/// </summary>
		/// <param name="context">Context</param>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			ArrayList entries = new ArrayList();

			if (this.DynamicCategories != null)
			{
				// Same rule as for series groupings; as there, the dynamic categories are
				// validated below only when in use, so an empty default one adds no errors.
				if (this.StaticCategories.Count > 0 && this.DynamicCategories.Label != null && !this.DynamicCategories.Label.IsEmptyString)
				{
					var message = AssemblyResources.Resources.CategoryGroupingOnlyEitherDynamicOrStaticCategoriesCanBeSpecified;
					entries.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
				}
			}

			if (this.DynamicCategories != null && ((this.DynamicCategories.Label != null && !this.DynamicCategories.Label.IsEmptyString) || (this.DynamicCategories.Grouping != null && this.DynamicCategories.Grouping.GroupExpressions.Count > 0)))
			{
				entries.AddRange(this.DynamicCategories.Validate(context));
			}

			foreach (StaticMember sm in this.StaticCategories)
			{
				entries.AddRange((sm.Validate(context)));
			}
			return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
		}
	}


	#endregion Category Grouping





	#region Title

	/// <summary>
	/// Drawn element offers a textual description for the charting data.
	/// </summary>
	[System.Serializable]
	public class Title : IValidateable
	{
		private Style _style;
		private TitlePosition _position;
		private ExpressionInfo _caption = ExpressionInfo.EmptyString;
		private bool _vertical = true;

		/// <summary>
		/// Initializes a new instance of the Title class.
		/// </summary>
		public Title()
		{
			_style = new Style();
			// Titles default to an 8pt font; callers that replace Style lose this default.
			_style.FontSize = ExpressionInfo.Parse("8pt");
		}


		/// <summary>
		/// Gets or sets a string describing title of the chart.
		/// </summary>
		public ExpressionInfo Caption
		{
			get
			{
				return this._caption;
			}
			set { _caption = value; }
		}


		/// <summary>
		/// Gets or sets a Style instance.
		/// </summary>
		public Style Style
		{
			get
			{
				return this._style;
			}
			set { _style = value; }
		}


		/// <summary>
		/// Gets or sets a value that indicates the position of the chart Title.
		/// </summary>
		public TitlePosition Position
		{
			get
			{
				return this._position;
			}
			set
			{
				ArgumentValidator.ValidateEnum(value, typeof(TitlePosition));
				this._position = value;
			}
		}


		/// <summary>
		/// Gets or sets a value that indicates whether the text is vertical or horizontal.
		/// </summary>
		/// <remarks>Set to true if the text is vertical.</remarks>
		public bool Vertical
		{
			get
			{
				return this._vertical;
			}
			set
			{
				this._vertical = value;
			}
		}

		/// <summary>
		/// Implementation of IValidateable interfaces method.
		/// </summary>
		/// <param name="context">
		/// context
		/// </param>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			var entries = new System.Collections.ArrayList();
			ReportComponentChecks.AddWarning(Caption, entries, context, "InvalidUnnamedElementExpression", new object[]
			{
					"Title",
					"Caption",
					Caption
			}, this);

			// Validate nested elements
			if (this.Style != null)
			{
				entries.AddRange(this.Style.Validate(context));
			}

			return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
		}
	} // End of Title

	#endregion Title





	#region Legend

	/// <summary>
	/// Drawn element usually offers a visual marker for legend's entries, which would be series or category, along with a textual description.
	/// </summary>
	[System.Serializable]
	public sealed class Legend : IValidateable
	{
		private bool _visible;
		/// <summary>
		/// Smart settings start enabled, while Visible starts false.
		/// </summary>
		private bool _useSmartSettings = true;
		private Style _style;
		private LegendPosition _position;
		private LegendLayout _layout;
		private bool _insidePlotArea;


		/// <summary>
		/// Initializes a new instance of the Legend class.
		/// </summary>
		public Legend()
		{
			_style = new Style();
			// Legends also default to 8pt. This uses FromString where Title uses Parse, so the two
			// defaults may not be stored the same way.
			_style.FontSize = ExpressionInfo.FromString("8pt");
		}


		/// <summary>
		/// Gets or sets a value that indicates whether the legend is shown or not.
		/// </summary>
		/// <remarks>Set to true if the legend is shown.</remarks>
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
		/// Determines whether to show or hide legend if there is only one series without name
		/// or category without label or legend positioned on left or right side.
		/// </summary>
		public bool UseSmartSettings
		{
			get => _useSmartSettings;
			set => _useSmartSettings = value;
		}

		/// <summary>
		/// Gets or sets a Style instance.
		/// </summary>
		public Style Style
		{
			get
			{
				return this._style;
			}
			set { _style = value; }
		}


		/// <summary>
		/// Gets or sets a value that indicates the position of the legend.
		/// </summary>
		public LegendPosition Position
		{
			get
			{
				return this._position;
			}
			set
			{
				ArgumentValidator.ValidateEnum(value, typeof(LegendPosition));
				this._position = value;
			}
		}


		/// <summary>
		/// Gets or sets a value that indicates the layout of the legend.
		/// </summary>
		public LegendLayout Layout
		{
			get
			{
				return this._layout;
			}
			set
			{
				ArgumentValidator.ValidateEnum(value, typeof(LegendLayout));
				this._layout = value;
			}
		}


		/// <summary>
		/// Gets or sets a value that indicates whether the legend displays inside the plot area or beside it.
		/// </summary>
		public bool InsidePlotArea
		{
			get
			{
				return this._insidePlotArea;
			}
			set
			{
				this._insidePlotArea = value;
			}
		}

		/// <summary>
		/// Implementation of IValidateable interfaces method.
		/// </summary>
		/// <param name="context">
		/// context
		/// </param>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			var entries = new System.Collections.ArrayList();

			// Validate nested elements
			if (this.Style != null)
			{
				entries.AddRange(this.Style.Validate(context));
			}

			return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
		}
	} // End of Legend

	#endregion Legend





	#region ValueCategoryAxis

	/// <summary>
	/// Implements the ValueCategoryAxis class.
	/// </summary>
	[System.Serializable]
	public sealed class ValueCategoryAxis : IValidateable
	{
		private Axis _axis = new Axis();


		/// <summary>
		/// Initializes a new instance of the ValueCategoryAxis class.
		/// </summary>
		public ValueCategoryAxis()
		{
		}


		/// <summary>
		/// Gets or sets an Axis instance.
		/// </summary>
		public Axis Axis
		{
			get
			{
				return this._axis;
			}
			set { _axis = value; }
		}

		/// <summary>
		/// Implementation of IValidateable interface's Validate method.
		/// </summary>
		/// <param name="context">Context</param>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			ArrayList entries = new ArrayList();

			// Validate nested elements
			if (this.Axis != null)
			{
				entries.AddRange(this.Axis.Validate(context));
			}

			return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
		}
	}
	#endregion ValueCategoryAxis

}
