/*
 * Models a repeating list data region together with its sort keys, grouping and group variables,
 * and checks them into arrays of ValidationEntry. List owns a child item collection whose
 * ItemAdded handler reparents each new item and clears a sorted flag that SortReportItems hands to
 * RomUtils by reference. List.Validate runs its own checks, then calls Grouping.Validate (only
 * when group expressions exist), then each SortBy.Validate, then the base DataRegion.
 * GetExpressions flattens the base, sort, grouping and filter expressions into one array with
 * nulls removed. Setting Grouping.PageBreak also sets the two boolean break flags, but setting the
 * flags does not change PageBreak.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Globalization;
	using System.Linq;
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;
	using GrapeCity.QuaveRen.Core.Rdl.Serialization;
	using GrapeCity.QuaveRen.Rdl.AssemblyResources;
	using GrapeCity.QuaveRen.Rdl.Tools;

		/// <summary>
		/// List describes a list that repeats for each instance of a data region and allows for
		/// single-cell, free-form layout of reports in Report Definition Language (RDL)..
		/// </summary>
	[ResourceDisplayName("ListDisplayName")]
    [ToolboxItem(false)]
	public sealed class List : DataRegion, IRdlContainer, IReportComponent
	{
		/// <summary>Do not create instances of this class.</summary>
		public List()
		{
			// Subscribing here means every item added later gets its Parent set and marks the list
			// unsorted.
			_reportItems.ItemAdded += _reportItems_ItemAdded;
		}

		/// <summary>
		/// Runs once per added item. It clears _sorted so the next SortReportItems call treats the
		/// list as out of order, and makes this List the item's Parent.
		/// </summary>
		private void _reportItems_ItemAdded(object sender, ReportItemCollectionEventArgs e)
		{
			_sorted = false;
			e.Value.Parent = this;
		}

		/// <summary>Grouping element information for List.</summary>
		public Grouping Grouping
		{
			get { return _grouping; }
			set { _grouping = value; }
		}

		/// <summary>
		/// Cleared by every ItemAdded and passed by reference to RomUtils.SortReportItems, which
		/// can read and update it.
		/// </summary>
		private bool _sorted;

		readonly private SortByCollection _sorting = new SortByCollection();

		/// <summary>Collection of SortBy expressions.</summary>
		public SortByCollection Sorting
		{
			get { return _sorting; }
		}

		/// <summary>
		/// Starts as an empty Grouping, but the setter accepts null, so Validate and GetExpressions
		/// both check for null.
		/// </summary>
		private Grouping _grouping = new Grouping();

		/// <summary>
		/// Not readonly because SortReportItems passes it by ref, which lets the helper put a
		/// different collection in its place.
		/// </summary>
		private ReportItemCollection _reportItems = new ReportItemCollection();

		public ReportItemCollection ReportItems
		{
			get { return _reportItems; }
		}

		public void SortReportItems()
		{
			// The handler is passed along with the collection reference so the helper has it
			// whenever it works with the collection.
			RomUtils.SortReportItems(_reportItems_ItemAdded, ref _reportItems, ref _sorted);
		}

		private string _dataInstanceName = String.Empty;

		public string DataInstanceName
		{
			get { return _dataInstanceName; }
			// Null is stored as an empty string, so the getter never returns null. The string
			// setters in Grouping and Variable follow the same rule.
			set { _dataInstanceName = value ?? ""; }
		}

		public bool ConsumeWhiteSpace { get; set; }

		private DataElementOutput _dataInstanceElementOutput = DataElementOutput.Output;

		public DataElementOutput DataInstanceElementOutput
		{
			get { return _dataInstanceElementOutput; }
			set
			{
				// The value is checked against DataElementOutput before it is stored, so the field
				// only takes a value that passes this check.
				Validator2.ValidateEnum(value, typeof(DataElementOutput));
				_dataInstanceElementOutput = value;
			}
		}

		/// <summary>Gets a collection of all child report items.</summary>
		public ReportComponentCollection Components
		{
			get
			{
				// Each get builds a new collection from an array taken from ReportItems at the
				// time of the call.
				IReportComponent[] components = ReportItems.ToArray();
				return new ReportComponentCollection(components);
			}
		}

		public override IEnumerable ChildScopes
		{
			// Narrows the recursive item list to the entries that are scope definitions.
			get { return ReportItemsInScope.OfType<IScopeDefinition>(); }
		}

		public override IEnumerable ReportItemsInScope
		{
			get { return RomUtils.GetReportItemsFromScopeRecursively(ReportItems); }
		}

		/// <summary>
		/// Validates this component for consistency and completeness.
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			List<ValidationEntry> result = new System.Collections.Generic.List<ValidationEntry>();

			// If the helper finds a nested data region or overflow placeholder, the grouping must
			// have a name. A null Grouping or a Name of "" gives an Error; Name itself is never
			// null.
			if (ReportValidationHelpers.ContainsDataRegionOrOverflowPlaceHolder(this))
			{
				bool hasGroupingName = Grouping != null && Grouping.Name.Length != 0;
				if (!hasGroupingName)
				{
					string msg = string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.DataRegionWithNoGrouping, Name);
					result.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
				}
			}

			// Page break flags on a list with no items only produce an Information entry.
			if (ReportItems.Count == 0 && (PageBreakAtEnd || PageBreakAtStart))
			{
				string msg = string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.PageBreaksIgnored, @"List", Name);
				result.Add(new ValidationEntry(Severity.Information, msg, this));
			}

			// Computed once and used twice: for the NewSection check and to decide whether
			// Grouping.Validate runs at all. A named grouping with no expressions is therefore not
			// validated here.
			var hasGroupingExpressions = Grouping != null && Grouping.GroupExpressions.Count > 0;
			if (NewSection)
			{
				// A non-empty name returned by the helper is reported as Information.
				var props = ReportValidationHelpers.GetNewSectionNameFromContainer(this);
				if (!string.IsNullOrEmpty(props))
				{
					string msg = string.Format(CultureInfo.InvariantCulture, Resources.ChildDataRegionHasNewSectionSet, Name, props);
					result.Add(new ValidationEntry(Severity.Information, msg, this));
				}
				if (hasGroupingExpressions && Grouping.NewSection)
				{
					string msg = string.Format(CultureInfo.InvariantCulture, Resources.ChildGroupHasNewSectionSet, Name, Grouping.Name);
					result.Add(new ValidationEntry(Severity.Information, msg, this));
				}
			}
			// This check can fire as well as the empty-list check, giving two entries. This
			// message formats GetType(), which prints the full type name rather than the literal
			// "List".
			if (ReportValidationHelpers.IsInsideFixedPage(this))
			{
				if (PageBreakAtEnd || PageBreakAtStart)
				{
					string msg = string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.PageBreaksIgnored, GetType(), Name);
					result.Add(new ValidationEntry(Severity.Information, msg, this));
				}
			}

			if (hasGroupingExpressions)
			{
				result.AddRange(Grouping.Validate(context));
			}

			foreach (SortBy sort in Sorting)
			{
				result.AddRange(sort.Validate(context));
			}

			// Base entries come last, so the result runs: list checks, grouping, sorts, then base.
			result.AddRange(base.Validate(context));

			return result.ToArray();
		}

		/// <summary>
		/// Gathers all expressions in this component.
		/// </summary>
		/// <returns></returns>
		public override ExpressionInfo[] GetExpressions()
		{
			// Base expressions come first, then one SortExpression per SortBy in collection order.
			var sorts = base.GetExpressions().Concat(Sorting.Select(s => s.SortExpression));
			// A null Grouping adds nothing rather than throwing.
			var groupingExpressions = this.Grouping?.GetExpressions() ?? Enumerable.Empty<ExpressionInfo>();
			// Nulls are filtered here because the SortExpression, Label, Parent and PageName
			// setters all accept null.
			return sorts.Concat(groupingExpressions).Where(x => x != null).ToArray();
		}
	}

    /// <summary>SortBy describes a sort expression and the sort direction.</summary>
    [Serializable]
    public sealed class SortBy : IValidateable
	{
        /// <summary>Do not create instances of this class.</summary>
        public SortBy() : this(ExpressionInfo.EmptyString, SortByDirection.Ascending) { }

        /// <summary>Create a new SortBy.</summary>
        public SortBy(ExpressionInfo sortExpression, SortByDirection direction)
        {
            // Only the constructor rejects null; the SortExpression setter does not, which is why
            // Validate tests for null.
            if (sortExpression == null)
                throw new ArgumentNullException("sortExpression");

            _sortExpression = sortExpression;
            _direction = direction;
        }

        private ExpressionInfo _sortExpression;

        /// <summary>Required expression that represents the value to sort this group by.</summary>
        public ExpressionInfo SortExpression
        {
            get { return _sortExpression; }
            set { _sortExpression = value; }
        }

        private SortByDirection _direction;

        /// <summary>Required. Direction to sort this group.</summary>
        public SortByDirection Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        /// <summary>
        /// Validates this component for consistency and completeness.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            List<ValidationEntry> result = new List<ValidationEntry>();

            // A null or empty expression is an Error, and the checks that follow are skipped.
            if (SortExpression == null || SortExpression == ExpressionInfo.EmptyString)
            {
                string msg = string.Format(CultureInfo.InvariantCulture, Resources.MissingRequiredElement, @"SortBy", @"SortExpression");
                result.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
            }

            // Only a real expression goes on to the expression-warning check and the
            // RunningValue/RowNumber test.
            if (SortExpression != null && SortExpression != ExpressionInfo.EmptyString)
            {
                ReportValidationHelpers.AddExpressionWarning(SortExpression, result, context, @"InvalidUnnamedElementExpression", new object[] {@"SortBy", @"SortExpressions", SortExpression.Expression}, this, false);

                // A sort key that uses RunningValue or RowNumber is an Error.
                if (SortExpression.ContainsRunningValueOrRowNumber())
                {
                    string msg = string.Format(CultureInfo.InvariantCulture, Resources.InvalidSortExpressionReference, SortExpression.Expression);
                    result.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
                }
            }

            return result.ToArray();
		}
	}

	/// <summary>Grouping describes how rows of a data region are grouped.</summary>
    [Serializable]
    public sealed class Grouping : IValidateable
	{
		public Grouping()
		{
		}

		/// <summary>
		/// Label, Parent and PageName default to ExpressionInfo.EmptyString, not null.
		/// </summary>
		private ExpressionInfo _label = ExpressionInfo.EmptyString;

		/// <summary>Expression for a group descriptor for this group.</summary>
		public ExpressionInfo Label
		{
			get { return _label; }
			set { _label = value; }
		}

		private bool _newSection;

		public bool NewSection
		{
			get { return _newSection; }
			set { _newSection = value; }
		}

		readonly private ExpressionInfoCollection _groupExpressions = new ExpressionInfoCollection();
		
		/// <summary>Value expressions to group by.</summary>
		public ExpressionInfoCollection GroupExpressions
		{
			get { return _groupExpressions; }
		}

		private bool _pageBreakAtStart;

		public bool PageBreakAtStart
		{
			get { return _pageBreakAtStart; }
			set { _pageBreakAtStart = value; }
		}

		private bool _pageBreakAtEnd;

		public bool PageBreakAtEnd
		{
			get { return _pageBreakAtEnd; }
			set { _pageBreakAtEnd = value; }
		}

		private Custom _custom = new Custom();

		/// <summary>Element that contains custom data.</summary>
		public Custom Custom
		{
			get { return _custom; }
			set { _custom = value; }
		}

		readonly private IList<Filter> _filters = new List<Filter>();

		/// <summary>Value expressions to filter.</summary>
		public IList<Filter> Filters
		{
			get { return _filters; }
		}

		private string _name = "";

		/// <summary>Required name of this Grouping.</summary>
		public string Name
		{
			get { return _name; }
			set { _name = value ?? ""; }
		}

		private ExpressionInfo _parent = ExpressionInfo.EmptyString;

		/// <summary>Expression for the value to use as the parent (for recursive hierarchies).</summary>
		public ExpressionInfo Parent
		{
			get { return _parent; }
			set { _parent = value; }
		}

		private bool _printFooterAtBottom;

		public bool PrintFooterAtBottom
		{
			get { return _printFooterAtBottom; }
			set { _printFooterAtBottom = value; }
		}

		private string _dataElementName = "";

		public string DataElementName
		{
			get { return _dataElementName; }
			set { _dataElementName = value ?? ""; }
		}

		private string _dataCollectionName = "";

		public string DataCollectionName
		{
			get { return _dataCollectionName; }
			set { _dataCollectionName = value ?? ""; }
		}

		private DataElementOutput _dataElementOutput = DataElementOutput.Output;

		public DataElementOutput DataElementOutput
		{
			get { return _dataElementOutput; }
			set
			{
				Validator2.ValidateEnum(value, typeof(DataElementOutput));
				_dataElementOutput = value;
			}
		}

		private string _domainScope = "";

		public string DomainScope
		{
			get { return _domainScope; }
			set { _domainScope = value ?? ""; }
		}

		private PageBreak _pageBreak = new PageBreak();

		public PageBreak PageBreak
		{
			get { return _pageBreak; }
			set
			{
				if (value != null)
				{
					// For example, StartAndEnd sets both flags, End sets only PageBreakAtEnd, and
					// any other location clears both.
					PageBreakAtStart = value.BreakLocation == BreakLocation.Start || value.BreakLocation == BreakLocation.StartAndEnd;
					PageBreakAtEnd = value.BreakLocation == BreakLocation.End || value.BreakLocation == BreakLocation.StartAndEnd;
				}
				// A null value is stored as given and leaves both flags unchanged.
				_pageBreak = value;
			}
		}

		private ExpressionInfo _pageName = ExpressionInfo.EmptyString;

		public ExpressionInfo PageName
		{
			get { return _pageName; }
			set { _pageName = value; }
		}

		/// <summary>
		/// Exposed as a mutable List. Validate does not check its entries, and GetExpressions does
		/// not include them.
		/// </summary>
		private readonly List<Variable> _variables = new List<Variable>();

		/// <summary>
		/// Custom variables belonging to the Grouping, evaluated on group change
		/// </summary>
		public List<Variable> Variables
		{
			get { return _variables; }
		}

		/// <summary>
		/// Validates this component for consistency and completeness.
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			List<ValidationEntry> result = new System.Collections.Generic.List<ValidationEntry>();

			// The context's NameValidator decides whether Name is acceptable for a grouping.
			if(!context.NameValidator.ValidateName(Name, NameType.Grouping))
			{
				string msg = string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.InvalidGroupingName, Name);
				result.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
			}

			// Counts as missing when the collection is null, empty, or holds exactly one
			// EmptyString. Two empty expressions pass this check, and each is then skipped in the
			// loop below.
			if (GroupExpressions == null || GroupExpressions.Count == 0 || (GroupExpressions.Count == 1 && GroupExpressions[0] == ExpressionInfo.EmptyString))
			{
				string msg = string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.MissingRequiredElement, @"Grouping", @"GroupExpressions");
				result.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
			}

			ReportValidationHelpers.AddExpressionWarning(Label, result, context, @"InvalidGroupingExpression", new object[]{Name, @"Label", Label}, this);
			ReportValidationHelpers.AddExpressionWarning(Parent, result, context, @"InvalidGroupingExpression", new object[]{Name, @"parent", Parent}, this);

			// A recursive Parent may only be used with a single group expression. A Parent with
			// two or more expressions is an Error.
			if (Parent != null && Parent != ExpressionInfo.EmptyString && GroupExpressions != null && GroupExpressions.Count > 1)
			{
				string msg = string.Format(CultureInfo.InvariantCulture, Resources.InvalidGroupingParent, Name);
				result.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
			}

			// The FilterSource key is present only while the filters are validated, so each
			// Filter.Validate can see that it sits under a Grouping.
			context.ContextualInformation.Add(@"FilterSource", @"Grouping");
			foreach (Filter filter in Filters)
			{
				result.AddRange(filter.Validate(context));
			}
			context.ContextualInformation.Remove(@"FilterSource");

			if (GroupExpressions != null)
			{
				foreach (var expr in GroupExpressions)
				{
					// Empty entries are skipped, so they produce no expression warnings.
					if (expr != ExpressionInfo.EmptyString)
					{
						ReportValidationHelpers.AddExpressionWarning(expr, result, context, @"InvalidGroupingExpression", new object[]{Name, @"GroupExpression", expr}, this, false);
						// Any aggregate inside a group expression is an Error, one entry for each
						// such expression.
						if (expr.GetAggregates().Length != 0)
						{
							string msg = string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.InvalidGroupExpressionReference, Name, expr);
							result.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
						}
					}
				}
			}
			return result.ToArray();
		}

		internal ExpressionInfo[] GetExpressions()
		{
			// Order is every group expression, then Label, Parent and PageName, then each filter's
			// FilterExpression. Nulls can appear here, and List.GetExpressions removes them.
			return GroupExpressions.Concat(new [] {Label, Parent, PageName}).Concat(Filters.Select(f => f.FilterExpression)).ToArray();
		}
    }

    /// <summary>Variable describes a custom variable belonging to the Grouping, evaluated on group change</summary>
    public class Variable
    {
        public Variable() {}

        private string _name = "";

        /// <summary>Required name of the variable.</summary>
        public string Name
        {
            get { return _name; }
            set { _name = value ?? ""; }
        }

        /// <summary>
        /// Defaults to EmptyString, and the setter accepts null.
        /// </summary>
        private ExpressionInfo _value = ExpressionInfo.EmptyString;

        public ExpressionInfo Value
        {
            get { return _value; }
            set { _value = value; }
        }

        private bool _writable;

        /// <summary>Whether the value of the variable can be updated.</summary>
        public bool Writable
        {
            get { return _writable; }
            set { _writable = value; }
        }
    }
}
