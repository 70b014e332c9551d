using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Base for report items bound to rows of a dataset. As a scope definition its scope name is
	/// the item Name, and its parent scope is the nearest scoped ancestor.
	/// </summary>
	public abstract class DataRegion : ReportItem, IScopeDefinition
	{
		private bool _pageBreakAtStart;
		private bool _pageBreakAtEnd;
		private bool _newSection;
		private Length _fixedWidth;
		private Length _fixedHeight;

		public abstract IEnumerable ChildScopes { get; }

		public abstract IEnumerable ReportItemsInScope { get; }

		private ExpressionInfo _noRows = ExpressionInfo.EmptyString;

		/// <summary>
		/// The DataSet name to associate with the data region (optional)
		/// </summary>
		private string _dataSetName = string.Empty;

		/// <summary>
		/// Expression to use as page name when page report renders to a multi-sheet
		/// format (Excel, ODP)
		/// </summary>
		public ExpressionInfo PageName { get; set; } = ExpressionInfo.EmptyString;

		private readonly IList<Filter> _filters = new List<Filter>();

		private ParameterCollection _dataSetParameters = new ParameterCollection();

		protected DataRegion()
		{
			// Starts empty rather than null. The setter still accepts null, so Validate tests it
			// with IsNullOrEmpty.
			OverflowName = string.Empty;
		}

		/// <summary>
		/// What should be rendered if there are no rows in the data region
		/// </summary>
		public ExpressionInfo NoRows
		{
			get => _noRows;
			set => _noRows = value;
		}

		/// <summary>
		/// The DataSet name to associate with the data region (optional)
		/// </summary>
		public string DataSetName
		{
			get => _dataSetName;
			// Null is stored as an empty string, so an unset name and an empty name are the same,
			// and Length checks never see null.
			set => _dataSetName = value ?? "";
		}

		/// <summary>
		///  Definition of parameters used when querying the rows. Matches number of parameters in DataQuery of
		/// DataSet referred to by this data region. (optional) 
		/// </summary>
		public ParameterCollection DataSetParameters => _dataSetParameters;

		/// <summary>
		/// True indicates the renderer must create a page break at the start of the data region.
		/// Can't be true for second and following data regions in a section
		/// </summary>
		public bool PageBreakAtStart { get => _pageBreakAtStart; set => _pageBreakAtStart = value; }

		/// <summary>
		/// True indicates the renderer must create a page break at the end of the data region.
		/// </summary>
		public bool PageBreakAtEnd { get => _pageBreakAtEnd; set => _pageBreakAtEnd = value; }

		/// <summary>
		/// Controls the layout of the data region. When false, the data region is laid out horizontally to 
		/// fill an entire printed page width, then wraps to the next line, and so forth,
		/// within the space of a single page.
		/// When true any data regions following the data region start a new section.
		/// </summary>
		public bool NewSection { get => _newSection; set => _newSection = value; }

		/// <summary>
		/// Fixed width of the dataregion. This is only effective for non-overflowing 
		/// dataregions in fixedpages and should be used when overflow functionality is turned off. 
		/// If the rows in the dataregion are wider than the specified width, the extra 
		/// area on the right is left blank. This element is ignored if OverflowName is also specified.
		/// Otherwise it should be checked when rendering/laying out the dataregion.
		/// This enables designers to have more controlled layout for the
		/// dataregions by preventing report processors from laying out the dataregion larger than 
		/// what the designers intended.
		/// </summary>
		public Length FixedWidth
		{
			get => _fixedWidth;
			set
			{
				// The length is checked before it is stored, so FixedWidth only ever holds a value
				// that passed ValidateLength.
				Validator2.ValidateLength(value);
				_fixedWidth = value;
			}
		}

		/// <summary>
		/// Fixed height of the dataregion. This is only effective in fixedpages and should be used when 
		/// when overflow functionality is turned off. 
		/// If the dataset contains more rows than fits into the height then the rows will be lost - 
		/// or more precisely the rows drawn outside the bottom edge will be simply clipped without 
		/// drawing them partially.
		/// </summary>
		public Length FixedHeight
		{
			get => _fixedHeight;
			set
			{
				// The length is checked before it is stored, as FixedWidth is.
				Validator2.ValidateLength(value);
				_fixedHeight = value;
			}
		}
		/// <summary>
		/// Name of the OverFlowPlaceHolder that specifies the limits of the region where the dataregion, 
		/// including all its groups are allowed to grow. If not specified, then 
		/// the width and height of the dataregion are not allowed to grow.
		/// This is only effective in fixed page 
		/// </summary>
		public string OverflowName { get; set; }

		public IList<Filter> Filters => _filters;

		string IScopeDefinition.ScopeName => Name;

		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
		IScopeDefinition IScopeDefinition.ParentScope
		{
			// Ancestors that are not scope definitions are skipped. The result is null when no
			// ancestor defines a scope.
			get
			{
				IScopeDefinition scope = null;
				for (IReportComponent parent = Parent;
				     parent != null;
				     parent = parent.Parent)
				{
					if (!(parent is IScopeDefinition scopeDefinition))
						continue;
					scope = scopeDefinition;
					break;
				}
				return scope;
			}
		}

		[SuppressMessage("Reliability", "CA2000")]
		/// <summary>
		/// Validates this instance.
		/// </summary>
		/// <param name="context">validation context information</param>
		[SuppressMessage("Microsoft.Reliability", "CA2000")]
		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException(nameof(context));
			}

			List<ValidationEntry> entries = new List<ValidationEntry>();
			// The dataset name is checked only when it is set and the context lists
			// "DataSetNames". If that entry is not a StringCollection, the name is reported as
			// unknown.
			if (DataSetName.Length > 0)
			{
				if (context.ContextualInformation.Contains("DataSetNames"))
				{
					if (!(context.ContextualInformation["DataSetNames"] is System.Collections.Specialized.StringCollection stringCollection) || !stringCollection.Contains(DataSetName))
					{
						string error = string.Format(AssemblyResources.Resources.bcdv, Name, DataSetName);
						entries.Add(new ValidationEntry(Severity.Error, error, new InvalidOperationException(error), this));
					}
				}
			}
			if (!context.NameValidator.ValidateName(Name, NameType.DataRegion))
			{
				string error = string.Format(AssemblyResources.Resources.bcdw, Name);
				entries.Add(new ValidationEntry(Severity.Error, error, new InvalidOperationException(error), this));
			}

			// Only regions placed directly in the body or a page header or footer must name a
			// dataset. That applies when the report has several datasets, unless
			// "DataSetIsOptional" is true. The context must hold a bool under "MultipleDataSets"
			// when this branch is reached.
			if (Parent is PageHeaderFooter || Parent is Body)
			{
				const string key = "DataSetIsOptional";
				object value = context.ContextualInformation[key];
				if ((value == null ||
				     !(value is bool) ||
				     !(bool)value) &&
				    (bool)context.ContextualInformation["MultipleDataSets"] &&
				    DataSetName.Length == 0)
				{
					string error = string.Format(AssemblyResources.Resources.bcca, Name);
					entries.Add(new ValidationEntry(Severity.Error, error,
						new InvalidOperationException(error), this));
				}
			}

			var report = RomUtils.GetReportFromComponent(this);
			// The size and nesting rules apply only to fixed page reports. A component with no
			// report skips them.
			if (report?.IsFixedPageReport??false)
			{
				// The limits are compared only when the parent is the FixedPage itself and
				// OverflowName names an OverflowPlaceHolder on that page.
				if (Parent is FixedPage rc && !string.IsNullOrEmpty(OverflowName) && ExpressionValidator.FindReportItem(OverflowName, rc.ReportItems) is OverflowPlaceHolder ph)
				{
					// An undefined size on either side skips the check. Example: a 3in wide
					// placeholder with a FixedWidth of 4in is an error, and with 5in it passes.
					if (!ph.Width.IsUndefined)
					{
						if (!FixedWidth.IsUndefined && ph.Width < FixedWidth)
						{
							var error = string.Format(AssemblyResources.Resources.bciz, OverflowName);
							entries.Add(new ValidationEntry(Severity.Error, error, this));
						}
					}
					if (!ph.Height.IsUndefined)
					{
						if (!FixedHeight.IsUndefined && ph.Height < FixedHeight)
						{
							var error = string.Format(AssemblyResources.Resources.bcix, OverflowName);
							entries.Add(new ValidationEntry(Severity.Error, error, this));
						}
					}
				}
				// Walks up to the enclosing FixedPage. Any data region met on the way means this
				// region is nested, which is reported once.
				for (var temp = Parent; temp != null && !(temp is FixedPage); temp = temp.Parent)
					if (temp is DataRegion)
					{
						var error = AssemblyResources.Resources.bccu;
						entries.Add(new ValidationEntry(Severity.Error, error, this));
						break;
					}
			}

			ExpressionValidator.ValidateExpression(NoRows, entries, context, "InvalidDataRegionNoRowsExpression", new object[] { "DataRegion", Name, NoRows }, this);
			ExpressionValidator.ValidateExpression(PageName, entries, context, "InvalidDataRegionPageNameExpression", new object[] { "DataRegion", Name, PageName }, this);
            
			// Tells filter validation that the filters belong to a data region. The key is removed
			// afterwards so it does not carry over to other elements.
			context.ContextualInformation.Add("FilterSource", "DataRegion");
			foreach (var filter in Filters)
			{
				entries.AddRange(filter.Validate(context));
			}
			context.ContextualInformation.Remove("FilterSource");
			// Entries from the base item come after the region's own entries.
			entries.AddRange(base.Validate(context)); 

			return entries.ToArray();
		}
	}
}
