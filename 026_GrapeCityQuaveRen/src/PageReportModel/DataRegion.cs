using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// DataRegion is an abstract implemenatation for report items that create
	/// tiled regions of repeating data.
	/// </summary>
	public abstract class DataRegion: ReportItem, IScopeDefinition
	{
		#region Fields
		private ExpressionInfo _noRows = ExpressionInfo.EmptyString;
		private string _dataSetName = string.Empty;
		private ExpressionInfo _pageName = ExpressionInfo.EmptyString;
		private readonly IList<Filter> _filters = new List<Filter>();
		private ParameterCollection _dataSetParameters = new ParameterCollection();
		private bool _pageBreakAtStart;
		private bool _pageBreakAtEnd;
		private bool _newSection;
		
		private Length _fixedWidth;
		private Length _fixedHeight;
		#endregion
		
		#region Constructor
		/// <summary>
		/// Base class constructor
		/// </summary>
		protected DataRegion()
		{
			// Starts empty, so a new region names no overflow item. The setter still accepts null,
			// and Validate treats null the same as empty.
			OverflowName = string.Empty;
		}
		#endregion

		/// <summary>
		/// Child scopes of the data region.
		/// </summary>
		public abstract IEnumerable ChildScopes { get; }

		/// <inheritdoc/>
		public abstract global::System.Collections.IEnumerable ReportItemsInScope { get; }

		/// <summary>
		/// Optional. Text to display when no data is matched.
		/// </summary>
		public ExpressionInfo NoRows
		{
			set => _noRows = value;

			get => _noRows;
		}

		/// <summary>
		/// Name of the DataSet
		/// </summary>
		public string DataSetName
		{
			// Null is stored as empty so Validate can read DataSetName.Length without a null
			// check. Empty means no data set is named.
			set => _dataSetName = (value == null ? "" : value);

			get => _dataSetName;
		}

		/// <summary>
		/// Set of parameter values to be passed through to the DataSet as defined in the <see cref="DataSetName"/> property.
		/// </summary>
		public ParameterCollection DataSetParameters => _dataSetParameters;

		/// <summary>
		/// Optional. Name for the matching Page in a paginated report.
		/// </summary>
		public ExpressionInfo PageName
		{
			get => _pageName;
			set => _pageName = value;
		}

		/// <summary>
		/// Optional boolean. True to break the page at the start of the data region.
		/// </summary>
		public bool PageBreakAtStart
		{
			set => _pageBreakAtStart = value;

			get => _pageBreakAtStart;
		}

		/// <summary>
		/// Optional boolean. True to break the page at the end of the data region.
		/// </summary>
		public bool PageBreakAtEnd
		{
			set => _pageBreakAtEnd = value;

			get => _pageBreakAtEnd;
		}

		/// <summary>
		/// Optional boolean. True to use a new section.
		/// </summary>
		public bool NewSection
		{
			set => _newSection = value;

			get => _newSection;
		}

		/// <summary>
		/// Optional. Overrides the width of the data region when in fixed page mode.
		/// </summary>
		public Length FixedWidth
		{
			get => _fixedWidth;
			set
			{
				// The value is validated before it is stored, so if ValidateLength throws, the
				// previous width is kept.
				value.ValidateLength();
				_fixedWidth = value;
			}
		}

		/// <summary>
		/// Optional. Overrides the height of the data region when in fixed page mode.
		/// </summary>
		public Length FixedHeight
		{
			get => _fixedHeight;
			set
			{
				value.ValidateLength();
				_fixedHeight = value;
			}
		}

		/// <summary>
		/// Optional string. OverflowName value. If the report is paginated then this property refers to the name of an overflow item. The data region will continue to render in the overflow item after reaching its bottom on the page.
		/// </summary>
		/// <remarks>
		/// This property is used only for reports of fixed page layout.
		/// </remarks>
		public string OverflowName
		{
			get;
			set;
		}

		/// <summary>
		/// List of filters 
		/// </summary>
		public IList<Filter> Filters => _filters;

		#region IScopeDefinition Members
		string IScopeDefinition.ScopeName => Name;

		IScopeDefinition IScopeDefinition.ParentScope
		{
			get
			{
				// Returns the nearest ancestor that is itself a scope and skips those that are
				// not. Returns null when no ancestor is a scope.
				for (IReportComponent parent = this.Parent; parent != null; parent = parent.Parent)
				{
					if (parent is IScopeDefinition)
						return (IScopeDefinition)parent;
				}
				return null;
			}
		}
		#endregion

		/// <inheritdoc/>
		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			List<ValidationEntry> entries = new List<ValidationEntry>();

			// Check DataSetName
			if (DataSetName.Length > 0)
			{
				// The name is checked only when the context supplies "DataSetNames". Without that
				// entry any name passes. An entry that is not a StringCollection counts as a
				// mismatch.
				if (context.ContextualInformation.Contains("DataSetNames"))
				{
					StringCollection ds = context.ContextualInformation["DataSetNames"] as StringCollection;
					if (ds == null || !ds.Contains(DataSetName))
					{
						string err = string.Format(Resources.InvalidDataRegionDataSetName, Name, DataSetName);
						entries.Add(new ValidationEntry(Severity.Error, err, new InvalidOperationException(err), this));
					}
				}
			}

			if (!context.NameValidator.ValidateName(Name, NameType.DataRegion))
			{
				string err = string.Format(Resources.InvalidDataRegionName, Name);
				entries.Add(new ValidationEntry(Severity.Error, err, new InvalidOperationException(err), this));
			}

			// Check for multiple Datasets when within the page header or footer
			if (this.Parent is PageHeaderFooter || this.Parent is Body)
			{
				// Only a boxed true skips the multiple-data-set check. A missing or non-bool entry
				// leaves the check on.
				object dsIsOptional = context.ContextualInformation["DataSetIsOptional"];
				if (!(dsIsOptional != null && dsIsOptional is bool && (bool)dsIsOptional))
				{
					// This is a direct cast, so in this branch the context must hold a bool under
					// "MultipleDataSets" or validation throws.
					bool multipleDs = (bool)context.ContextualInformation["MultipleDataSets"];
					if (multipleDs && DataSetName.Length == 0)
					{
						string err = string.Format(Resources.DataRegionMissingDataSetName, Name);
						entries.Add(new ValidationEntry(Severity.Error, err, new InvalidOperationException(err), this));
					}
				}
			}

			Report report = RomUtils.GetReportFromComponent(this);


			//overflow and paginated
			if (report != null && report.IsFixedPageReport)
			{
				// The overflow size check runs only when this region sits directly on a FixedPage.
				// The overflow item is looked up only among that page's items. A name that matches
				// nothing, or matches an item that is not an OverflowPlaceHolder, is skipped
				// without an entry.
				FixedPage rfp = Parent as FixedPage;
				//we found owner, check the overflow item size against the fixed size.
				if (rfp != null && !string.IsNullOrEmpty(OverflowName))
				{
					OverflowPlaceHolder overflow = ReportValidationHelpers.FindReportItemInCollection(OverflowName, rfp.ReportItems) as OverflowPlaceHolder;
					if (overflow != null)
					{
						if (!overflow.Width.IsUndefined)
						{
							if (!FixedWidth.IsUndefined)
							{
								// Each dimension is compared only when both sizes are defined. The
								// overflow may equal the fixed size but not be smaller. For
								// example, a 4in overflow against a 5in FixedWidth is an error,
								// and a 5in overflow passes.
								if (overflow.Width < FixedWidth)
								{
									string err = string.Format(Resources.OverflowWidthTooSmall, OverflowName);
									entries.Add(new ValidationEntry(Severity.Error, err, this));
								}
							}
						}
						if (!overflow.Height.IsUndefined)
						{
							if (!FixedHeight.IsUndefined)
							{
								if (overflow.Height < FixedHeight)
								{
									string err = string.Format(Resources.OverflowHeightTooSmall, OverflowName);
									entries.Add(new ValidationEntry(Severity.Error, err, this));
								}
							}
						}
					}
				}
				// Climbs as far as the owning FixedPage. The loop stops at the first enclosing
				// data region, so at most one nesting error is added.
				IReportComponentContainer p = Parent;
				while (p != null && !(p is FixedPage))
				{
					if (p is DataRegion)
					{
						string err = Resources.FplNestedDataRegions;   //The data region cannot be nested inside another data region.
						entries.Add(new ValidationEntry(Severity.Error, err, this));
						break;
					}
					p = p.Parent;
				}
			}

			// Check NoRows expression 
			ReportValidationHelpers.AddExpressionWarning(NoRows, entries, context, "InvalidDataRegionNoRowsExpression", new object[] { "DataRegion", Name, NoRows }, this);

			// Check PageName expression 
			ReportValidationHelpers.AddExpressionWarning(PageName, entries, context, "InvalidDataRegionPageNameExpression", new object[] { "DataRegion", Name, PageName }, this);

			// Filters read "FilterSource" to learn that they belong to a data region. The key is
			// removed afterwards so items validated later do not see it. If a filter's Validate
			// throws, the key stays in the context.
			context.ContextualInformation.Add("FilterSource", "DataRegion");
			// Check the Filters
			foreach (Filter filter in this.Filters)
			{
				entries.AddRange(filter.Validate(context));
			}
			context.ContextualInformation.Remove("FilterSource");

			// Check the base report item
			entries.AddRange(base.Validate(context));

			// This region's own entries come first, followed by those of the base report item.
			return entries.ToArray();
		}
	}
}
