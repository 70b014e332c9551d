using System;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Definition;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Serializes the report body contents of a report definition or a subreport on a report page. Contains the binding to the data source, filtering within the report dataset
	/// </summary>
	public abstract class DataRegion:ReportItem,IScopeDefinition
	{
		private bool _pageBreakAtStart=false;
		private bool _pageBreakAtEnd=false;
		private bool _newSection=false;
		private string _dataSetName= string.Empty;
		private ExpressionInfo _noRows=ExpressionInfo.EmptyString;
		private readonly IList<Filter> _filters = new List<Filter>();
		private ParameterCollection _dataSetParameters=new ParameterCollection();
		private Length _fixedWidth;
		private Length _fixedHeight;

		/// <summary>
		/// Gets the child scopes of the data region.
		/// </summary>
		public abstract IEnumerable ChildScopes
		{
			get;
		}

		/// <summary>
		/// Gets the report items contained in the scope of the data region.
		/// </summary>
		public abstract IEnumerable ReportItemsInScope
		{
			get;
		}

		/// <summary>
		///  Initializes a new instance of the <see cref="DataRegion"/> class. 
		/// </summary>
		protected DataRegion():base()
		{
			OverflowName=string.Empty;
		}

		/// <summary>
		/// Gets or Sets the template text for a data region when no rows are present in the result set.
		/// </summary>
		public ExpressionInfo NoRows
		{
			get { return _noRows; }
			set{ _noRows = value; }
		}

		/// <summary>
		/// Gets or sets the string name of the active semantic query associated with the data region.
		/// </summary>
		public string DataSetName
		{
			get{ return _dataSetName; }
			set
			{
				// A null name is stored as an empty string, so callers may use DataSetName.Length
				// without a null check.
				if(value == null) 
					value = "";
				_dataSetName = value;
			}
		}
		
		/// <summary>
		/// Gets a collection of parameter bindings to be passed to the report query.
		/// </summary>
		public ParameterCollection DataSetParameters
		{
			get{ return _dataSetParameters;}
		}

		/// <summary>
		/// Gets or sets the value indicating whether data region should be rendered to new page before.
		/// </summary>
		public bool PageBreakAtStart
		{
			get{return _pageBreakAtStart;}
			set{_pageBreakAtStart=value;}
		}

		/// <summary>
		/// Gets or sets the value indicating whether data region should be rendered to new page after.
		/// </summary>
		public bool PageBreakAtEnd
		{
			get{return _pageBreakAtEnd;}
			set{_pageBreakAtEnd=value;}
		}

		/// <summary>
		/// Gets or sets the value indicating whether data region should be rendered to new section.
		/// </summary>
		public bool NewSection
		{
			get{return _newSection;}
			set{_newSection=value;}
		}

		/// <summary>
		/// Specifies the width of the control.
		/// </summary>
		public Length FixedWidth 
		{
			get { return _fixedWidth;}
			set 
			{
				// The length is checked before it is stored, so a value that fails the check
				// leaves the previous length in place.
				ValidationUtils.ValidateLength(value);
				_fixedWidth = value;
			}
		}
		/// <summary>
		/// Specifies the height of the control.
		/// </summary>
		public Length FixedHeight 
		{
			get { return _fixedHeight;}
			set 
			{
				ValidationUtils.ValidateLength(value);
				_fixedHeight = value;
			}
		}

		/// <summary>
		/// Specifies the name of the overflow placeholder control.
		/// </summary> 
		public string OverflowName
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the filters which narrow which records of the report dataset are displayed.
		/// </summary>
		public IList<Filter> Filters
		{
			get { return _filters; }
		}

		#region IScopeDefinition Implementation

		string IScopeDefinition.ScopeName
		{
			get { return this.Name; }
		}

		/// <summary>
		/// Returns the nearest ancestor that is itself a scope and skips containers that are not.
		/// The result is null when no such ancestor exists.
		/// </summary>
		IScopeDefinition IScopeDefinition.ParentScope
		{
			get
			{
				IScopeDefinition iParentScopeDefinition = null;
				IReportComponent irc = this.Parent;
				while(irc != null) 
				{
					iParentScopeDefinition = irc as IScopeDefinition;
					if(iParentScopeDefinition != null) 
					{
						break;
					}
					irc = irc.Parent;
				}
				return iParentScopeDefinition;
			}
		}

		#endregion

		/// <summary>
		/// Validates the DataRegion component
		/// </summary>
		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			var validationEntries = new List<ValidationEntry>();

			// Check that the data set name exists, if specified
			if (DataSetName.Length > 0 && context.ContextualInformation.Contains("DataSetNames"))
			{
				var datasetNames = context.ContextualInformation["DataSetNames"] as StringCollection;
				if (datasetNames == null || !datasetNames.Contains(DataSetName))
				{
					string msg = DdrResources.GetString(DdrResources.ResourceKey.DataRegionInvalidDataSet, Name, DataSetName);
					validationEntries.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
				}
			}

			// Check for reserved words
			if (!context.NameValidator.ValidateName(Name, NameType.DataRegion))
			{
				string msg = DdrResources.GetString(DdrResources.ResourceKey.DataRegionBadName, Name);
				validationEntries.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
			}

			// Only a non-empty RepeatWith reaches the nesting check; a null or an empty
			// string skips it.
			if (!String.IsNullOrEmpty(RepeatWith))
			{
				// A DY may not belong to a dataset, if it's nested in a Subreport or another DataRegion
				if (ContextualValidationTools.ContainsSubreportOrDataRegion(this as IReportComponentContainer))
				{
					string msg = DdrResources.GetString(DdrResources.ResourceKey.RepeatWithInSubreportDataRegion, RepeatWith, Name);
					validationEntries.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
				}
			}

			// Is the reportsection empty?
			if (Parent is PageHeaderFooter || Parent is Body)
			{
				object scratch = context.ContextualInformation["DataSetIsOptional"];
				// "DataSetIsOptional" counts as set only when it is present and is a boxed true; a
				// missing key or a value of another type leaves the dataset required.
				bool datasetOptional = scratch != null && (scratch is bool) && (bool)scratch;
				// Custom reports will not have plugins and hence cannot be checked. We therefore mark "BlankDataSource" as prohibitive
				bool supportsDataBinding = (bool)context.ContextualInformation["MultipleDataSets"];
				if (!datasetOptional && supportsDataBinding && DataSetName.Length==0)
				{
					String msg = DdrResources.GetString(DdrResources.ResourceKey.DataRegionDataSetNameEmpty, Name);
					validationEntries.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
				}
			}				

			// Check that this (Fpl dataregion) is not placed on fixed page [18067]:
			// check all the children: can only be fixed page layouting item 
			Report report = RomUtils.GetReportFromComponent(this);
			if (report != null && report.IsFixedPageReport)
			{
				// Overflow-related issues:
				// 1. Placing a DataRegion on a child- files fixed page layout
				var parentPage = Parent as FixedPage;
				// The overflow size check applies only when this region sits directly on a
				// FixedPage, and the placeholder is looked up only among that page's items.
				if (parentPage != null && !String.IsNullOrEmpty(OverflowName))
				{
					var overflowPlaceHolder = ContextualValidationTools.FindReportItem(OverflowName, parentPage.ReportItems) as OverflowPlaceHolder;
					if (overflowPlaceHolder != null)
					{
						// The check is skipped when either side is undefined. For example, a 2in
						// placeholder for a region with a FixedWidth of 3in is reported, and so is
						// a placeholder as tall as or taller than nothing.
						if (!overflowPlaceHolder.Width.IsUndefined)
							if (!FixedWidth.IsUndefined && overflowPlaceHolder.Width < FixedWidth)
							{
								string msg = DdrResources.GetString(DdrResources.ResourceKey.FplOverflowWalletTooSmall, OverflowName);
								// These overflow entries carry no exception, unlike the other
								// errors in this method.
								validationEntries.Add(new ValidationEntry(Severity.Error, msg, this));
							}
						if (!overflowPlaceHolder.Height.IsUndefined)
							if (!FixedHeight.IsUndefined && overflowPlaceHolder.Height < FixedHeight)
							{
								string msg = DdrResources.GetString(DdrResources.ResourceKey.FplOverflowWalletHeightTooSmall, OverflowName);
								validationEntries.Add(new ValidationEntry(Severity.Error, msg, this));
							}
					}
				}

				IReportComponentContainer parent = Parent;
				// The walk stops at the enclosing FixedPage, so a DataRegion above that page is
				// not reported. The break keeps a region nested several levels deep from being
				// reported more than once.
				while (parent != null && !(parent is FixedPage))
				{
					// Should also check the fact that there are data regions inside of the other datarregions [18076]
					if (parent is DataRegion)
					{
						string msg = DdrResources.GetString(DdrResources.ResourceKey.FplNestedDataRegions);
						validationEntries.Add(new ValidationEntry(Severity.Error, msg, this));
						break;
					}
					parent = parent.Parent;
				}
			}

			// Check the noRows expression
			ContextualValidationTools.CheckIfExpressionIsBad(NoRows, validationEntries, context,
															 DdrResources.ResourceKey.BadRegionNoRowExpression,
															 new object[] { "DataRegion", Name, NoRows }, this);

			// Validate filters
			context.ContextualInformation.Add("FilterSource", "DataRegion");
			foreach (Filter f in Filters)
				validationEntries.AddRange(f.Validate(context));
			context.ContextualInformation.Remove("FilterSource");

			// Validate base components
			validationEntries.AddRange(base.Validate(context));

			return validationEntries.ToArray();
		}
	}

	/// <summary>
	/// A charting sub-component that defines a set of chart series and their 
	/// grouping. A type of chart data region.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
	[Serializable]
	public sealed class SeriesGrouping : ReportComponent,IValidateable
	{
		private DynamicCategoriesSeries _dynamicSeries=new DynamicCategoriesSeries();
		private StaticMemberCollection _staticSeries=new StaticMemberCollection();
		private Style _style=new Style();

		/// <summary>
		/// Initializes a new instance of the SeriesGrouping class.
		/// </summary>
		public SeriesGrouping() : base(){}

		/// <summary>
		/// Adds the ability to group by expressions to create multiple chart categories. You can use nested groups
		/// as well. Optionally also contains Sorting metadata to help produce sorted chart data.
		/// </summary>
		public DynamicCategoriesSeries DynamicSeries
		{
			get {return _dynamicSeries;}
			set {_dynamicSeries=value;}
		}

		/// <summary>
		/// Connects static member controls for displaying labeled charting categories with
		/// static data, such as Year 1 and Year 2.
		/// </summary>
		public StaticMemberCollection StaticSeries
		{
			get{return _staticSeries;}
		}

		/// <summary>
		/// Stores formatting information for the chart series.
		/// </summary>
		public Style Style
		{
			get{return _style;}
			set{_style=value;}
		}

		/// <summary>
		/// Validates the chart series and all sub-components.
		/// </summary>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			ArrayList validationEntries=new ArrayList();

			// When DynamicSeries is null, the static members are still validated.
			if (DynamicSeries != null)
			{
				// Can only have dynamic *or* static
				if (StaticSeries.Count > 0 && DynamicSeries.Label != null && !DynamicSeries.Label.IsEmptyString)
				{
					String msg = DdrResources.GetString(DdrResources.ResourceKey.InvalidSeriesGroupingBothSeries);
						validationEntries.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
				}


				// A DynamicCategoriesSeries left at its defaults is not validated. It is validated
				// only when it has a label or at least one group expression, so an unused dynamic
				// series produces no "missing property" errors.
				if ((DynamicSeries.Label != null && !DynamicSeries.Label.IsEmptyString) || (DynamicSeries.Grouping != null && DynamicSeries.Grouping.GroupExpressions.Count != 0))
				{
					// Validate the Dynamic Category
					validationEntries.AddRange(DynamicSeries.Validate(context));
				}
			}

			foreach (StaticMember staticMember in StaticSeries)
				validationEntries.AddRange(staticMember.Validate(context));

			return (ValidationEntry[]) validationEntries.ToArray(typeof(ValidationEntry));
		}
	}

	/// <summary>
	/// Provides a place to hold a single category grouping for charts. Optionally can
	/// contain a Grouping element, which can provide more advanced grouping. Also
	/// can contain a "Sorting" element to sort categories.
	/// </summary>
	[Serializable]
	public sealed class DynamicCategoriesSeries : IValidateable
	{
		private Grouping _grouping=new Grouping();
		private SortByCollection _sorting=new SortByCollection();
		private ExpressionInfo _label=ExpressionInfo.EmptyString;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public DynamicCategoriesSeries(){}

		/// <summary>
		/// Provides the ability to group by expressions to create multiple categories. You can use nested groups
		/// as well. Optionally also contains Sorting metadata to help produce sorted chart data.
		/// </summary>
		public Grouping Grouping
		{
			get {return _grouping;}
			set {_grouping=value;}
		}

		/// <summary>
		/// Use to specify a sort order and direction for this DynamicCategory.
		/// </summary>
		public SortByCollection Sorting
		{
			get{return _sorting;}
		}

		/// <summary>
		/// Provides descriptive labels for category elements and provides a place 
		/// to insert the value of a dataset field or a report expression.
		/// </summary>
		public ExpressionInfo Label
		{
			get {return _label;}
			set {_label=value;}
		}

		

		/// <summary>
		/// Validates the values in this category series and all sub-components.
		/// </summary>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			ArrayList validationEntries=new ArrayList();

			// A grouping without a name is reported as missing even when it has group expressions.
			if (this.Grouping == null || this.Grouping.Name.Length == 0)
			{
				string msg= DdrResources.GetString(DdrResources.ResourceKey.MissingDynamicSeriesProperty,"DynamicSeries/Category","Grouping");
				validationEntries.Add(new ValidationEntry(Severity.Error,msg,new InvalidOperationException(msg),this));
			}

			// Check the Label
			if(Label == null || Label.IsEmptyString)
			{
				string msg= DdrResources.GetString(DdrResources.ResourceKey.MissingDynamicSeriesProperty,"DynamicSeries/Category","Label");
				validationEntries.Add(new ValidationEntry(Severity.Error,msg,new InvalidOperationException(msg),this));
			}

			// This check runs even after a missing label has been reported, so an empty label can
			// produce two entries.
			ContextualValidationTools.CheckIfExpressionIsBad(Label, validationEntries, context, DdrResources.ResourceKey.BadSeriesGroupingLabelExpression, new object[] { "DynamicsSeries/Category", "Label", Label }, this);

			// Check the page breaks
			if(Grouping!=null && (Grouping.PageBreakAtEnd || Grouping.PageBreakAtStart))
			{
				String msg = DdrResources.GetString(DdrResources.ResourceKey.DynamicCategorySeriesPageBreaksIgnored);
				validationEntries.Add(new ValidationEntry(Severity.Information,msg,this));
			}

			if (this.Grouping != null)
			{
				// The grouping's own checks run only when it has a name or at least one
				// expression. Otherwise only the missing-property error above is reported.
				if (this.Grouping.Name.Length > 0 || this.Grouping.GroupExpressions.Count > 0)
					validationEntries.AddRange(this.Grouping.Validate(context));
			}

			return (ValidationEntry[]) validationEntries.ToArray(typeof(ValidationEntry));
		}
	}

	/// <summary>
	/// Defines a static category member as part of a static chart category. For example, Year 1 and Year 2.
	/// </summary>
	[Serializable]
	public sealed class StaticMember : IValidateable
	{
		private ExpressionInfo _label=ExpressionInfo.EmptyString;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public StaticMember(){}

		/// <summary>
		/// Provides a place to provide the dataset's row value.
		/// </summary>
		public ExpressionInfo Label
		{
			get {return _label;}
			set {_label=value;}
		}

		/// <summary>
		/// Validates the values in this static member and its sub-components.
		/// </summary>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			
			ArrayList validationEntries=new ArrayList();

			// Only a null label is reported here. An empty-string label passes, unlike the dynamic
			// series, which also rejects an empty label.
			if (Label == null)
			{
				string msg= DdrResources.GetString(DdrResources.ResourceKey.MissingDynamicSeriesProperty,"StaticMember","Label");
				validationEntries.Add(new ValidationEntry(Severity.Error,msg,new InvalidOperationException(msg),this));
			}

			
			ContextualValidationTools.CheckIfExpressionIsBad(Label, validationEntries, context, DdrResources.ResourceKey.BadSeriesGroupingLabelExpression, new object[] { "StaticMember", "Label", Label }, this);

			return (ValidationEntry[]) validationEntries.ToArray(typeof(ValidationEntry));
		}
	}
}
