using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.PageReportModel.Interfaces;
using GrapeCity.Enterprise.Data.Expressions;

using GrapeCity.QuaveRen.PageReportModel.IntellisenseSupport;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Generates a repeating rows and columns based on a query.  Used to repeat information for a result set and to group rows in a result set.
	/// </summary>
	[ResourceDisplayName("ListDisplayName")]
	[ToolboxItem(false)]
	public sealed class List : DataRegion, IRdlContainer, IReportComponentContainer
	{
		#region Fields

		/// <summary>
		/// Cleared whenever a child is added, so SortReportItems knows the collection may no longer
		/// be in ZIndex order.
		/// </summary>
		bool _sorted;
		Grouping _grouping = new Grouping();
		readonly SortByCollection _sorting = new SortByCollection();
		private ReportItemCollection _reportItems = new ReportItemCollection();
		private string _dataInstanceName = string.Empty;
		private DataElementOutput _dataInstanceElementOutput = DataElementOutput.Output; 
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="List"/> class.
		/// </summary>
		public List()
		{
			// Hooked once here; SortReportItems receives the same handler so it can carry the
			// subscription over when it replaces the collection.
			_reportItems.ItemAdded += _reportItems_ItemAdded;
		}

		/// <summary>
		/// Runs for every added child: it marks the list as unsorted and makes this List the
		/// child's parent, so items added through ReportItems never need their Parent set by the
		/// caller.
		/// </summary>
		private void _reportItems_ItemAdded(object sender, ReportItemCollectionEventArgs e)
		{
			_sorted = false;
			e.Value.Parent = this;
		}
		#region List Members

		/// <summary>
		/// Gets or sets the grouping.
		/// </summary>
		public Grouping Grouping
		{
			get { return _grouping; }
			set { _grouping = value; }
		}

		/// <summary>
		/// Gets the collection of SortBy structures used to sort the detail rows.
		/// </summary>
		public SortByCollection Sorting { get { return _sorting; } }

		/// <summary>
		/// Gets the List's child report items.
		/// </summary>
		public ReportItemCollection ReportItems { get { return _reportItems; } }

		/// <summary>
		/// Sorts the report items by their ZIndex property.
		/// </summary>
		public void SortReportItems()
		{
			// The collection and the flag are passed by ref because the helper may swap in a new
			// sorted collection and update the flag; the handler travels with them so adds keep
			// being tracked afterwards.
			RomUtils.SortReportItems(_reportItems_ItemAdded, ref _reportItems, ref _sorted);
		}

		/// <summary>
		/// Gets or sets an expression which identifies that instance name of a specified element in the dataset
		/// </summary>
		public string DataInstanceName
		{
			get { return _dataInstanceName; }
			// Null is stored as an empty string, so readers never need a null check.
			set { _dataInstanceName = value ?? string.Empty; }
		}

		/// <summary>
		/// Gets or sets the data instance xml whitespace consumption state.
		/// </summary>
		public bool ConsumeWhiteSpace { get; set; }
		/// <summary>
		/// Indicates whether DataInstanceElements are included in the report
		/// </summary>
		public DataElementOutput DataInstanceElementOutput
		{
			get { return _dataInstanceElementOutput; }
			set
			{
				// Rejects values that are not defined members of DataElementOutput before the
				// field changes.
				Validator2.ValidateEnum(value, typeof(DataElementOutput));
				_dataInstanceElementOutput = value;
			}
		}
		/// <summary>
		/// Gets collection of report components 
		/// </summary>
		public ReportComponentCollection Components
		{
			get
			{
				// Built fresh on each call from a snapshot of ReportItems, so later changes to the
				// children do not show up in a collection already returned.
				IReportComponent[] nested = ReportItems.ToArray();
				return new ReportComponentCollection(nested);
			}
		}

		#endregion

		#region IScopeDefinition Members
		/// <summary>
		/// Gets the scoped report items that belong to this report item
		/// </summary>
		public override IEnumerable ChildScopes { get { return ReportItemsInScope.OfType<IScopeDefinition>(); } }
		/// <summary>
		/// Gets the report items in the scope
		/// </summary>
		public override IEnumerable ReportItemsInScope { get { return RomUtils.GetReportItemsFromScopeRecursively(ReportItems); } }
		#endregion
		#region IValidateable Members

		/// <summary>
		/// Validates the object.
		/// </summary>
		/// <param name="context">The ValidationContext used to run the validation.</param>
		/// <returns>An array of ValidationEntries containing the results.</returns>
		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			  throw new ArgumentNullException("context");
			var results = new List<ValidationEntry>();
			// A legacy implicit group must carry a group name; an empty name is an error, not a
			// notice.
			if (ExpressionValidator.IsLegacyListImplicitGroup(this))
			{
				if (Grouping.Name.Length == 0)
				{
					string msg = string.Format(AssemblyResources.Resources.LegacyReportRepair_BadGroupNameInImplicitTable, this.Name);
					results.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
				}
			}
			// Page breaks on an empty list only produce an Information entry, so validation still
			// passes.
			if (ReportItems.Count == 0)
			{
				if (this.PageBreakAtEnd || this.PageBreakAtStart)
				{
					string msg = string.Format(AssemblyResources.Resources.LegacyReportRepair_InvalidPageBreakInEmptyReportItem, "List", this.Name);
					results.Add(new ValidationEntry(Rdl.Severity.Information, msg, this));
				}
			}
			bool hasGroupExpressions = Grouping.GroupExpressions.Count > 0;
			// Both NewSection checks only emit Information entries; the second applies only when
			// the grouping has expressions and also starts new sections.
			if (NewSection)
			{
				string suggestedParent = ExpressionValidator.GetSuggestedDataRegionParent(this);
				if (!string.IsNullOrEmpty(suggestedParent))
				{
					string msg = string.Format(AssemblyResources.Resources.LegacyReportConversionError_List_NewSectionAndDetailRows, this.Name, suggestedParent);
					results.Add(new ValidationEntry(Rdl.Severity.Information, msg, this));
				}
				if (hasGroupExpressions && Grouping.NewSection)
				{
					string msg = string.Format(AssemblyResources.Resources.LegacyReportConversionError_List_NewSectionAndNewGroup, this.Name, Grouping.Name);
					results.Add(new ValidationEntry(Rdl.Severity.Information, msg, this));
				}
			}
			if (ExpressionValidator.IsNestedListInsideNonLeafLevelOfListGroup(this))
			{
				if (PageBreakAtEnd || PageBreakAtStart)
				{
					// The type is passed as the item kind here, where the empty-list check above
					// passes the literal "List".
					string msg = string.Format(AssemblyResources.Resources.LegacyReportRepair_InvalidPageBreakInEmptyReportItem, this.GetType(), this.Name);
					results.Add(new ValidationEntry(Severity.Information, msg, this));
				}
			}
			// The grouping is validated only when it has expressions, so a list without grouping
			// never reports an empty group name or missing GroupExpressions.
			if (hasGroupExpressions)
			{
				results.AddRange(Grouping.Validate(context));
			}
			foreach (SortBy sortBy in this.Sorting)
				results.AddRange(sortBy.Validate(context));

			// Entries come in order: List-specific checks, then grouping, then sort entries, then
			// base entries.
			results.AddRange(base.Validate(context));
			
			return results.ToArray();
		}
		#endregion

		#region IExpressionInfoContainer Members
		/// <summary>
		/// Gets the expressions contained in this component
		/// </summary>
		/// <returns> A list of expressions contained by this report item.</returns>
		public override ExpressionInfo[] GetExpressions()
		{
			// Grouping may be null because its setter accepts null; null expressions from any
			// source are filtered out, so callers get only non-null entries.
			return base.GetExpressions()
				.Concat(Sorting.Select(s => s.SortExpression))
				.Concat(Grouping == null ? Enumerable.Empty<ExpressionInfo>() : Grouping.GetExpressions())
			  .Where(x => x != null)
			  .ToArray();
		}
		#endregion
	}
}
