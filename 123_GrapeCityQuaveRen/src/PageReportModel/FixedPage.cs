using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// This structure handles templated scope.
	/// FixedPage defines sets of objects called template scopes. The value of each referenced object is scoped to one instance of the template. 
	/// Machine generated designs may prefer FixedPage to Group and Grid.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class FixedPage : DataRegion, IReportComponentContainer
	{
		/// <summary>
		/// Every page added to Pages gets this FixedPage as its Parent. Pages is built and
		/// subscribed in the constructor, so this covers all pages added after construction.
		/// </summary>
		private void OnItemAdded(object sender, PageCollectionEventArgs e)
		{
			e.Value.Parent = this;
		}
		/// <summary>
		/// Specifies the grouping of the fixed page. 
		/// </summary>
		public Grouping Grouping { get; set; }

		/// <summary>
		/// Specifies how the top-level items (groups) are to be sorted in the body.
		/// This element must not be specified when Grouping contains no grouping expressions.
		/// </summary>
		public SortByCollection Sorting { get; private set; }

		/// <summary>
		/// A Page defines a set of objects.
		/// <para>A Page is associated with a specific GroupExpressionValue and contains the ReportItems and associated information for the expression </para>
		/// </summary>
		public PageCollection Pages { get; private set; }

		#region IReportComponentContainer

		/// <summary>
		/// Document components - pages for the report.
		/// </summary>
		public ReportComponentCollection Components
		{
			// A new collection is built on each call from a snapshot of Pages. Adding to it does
			// not add a page.
			get { return new ReportComponentCollection(Pages.Cast<IReportComponent>().ToArray()); }
		}

		#endregion

		#region ReportItemsContainer

		// FixedPage can contain items on any of its pages.
		// We need to enumerate declaration of all report items on all pages.
		public IEnumerable<ReportItem> ReportItems
		{
			// The items of all pages are flattened in page order, then in item order within each
			// page.
			get { return Pages.SelectMany(page => page.ReportItems, (page, it) => it); }
		}

		#endregion

		/// <summary>
		/// Child scopes of the current <see cref="DataRegion"/>.
		/// </summary>
		public override IEnumerable ChildScopes
		{
			get
			{
			    return ReportItemsInScope.OfType<IScopeDefinition>().ToList();
			}
		}

		/// <summary>
		/// Report items available in the current scope.
		/// </summary>
		public override IEnumerable ReportItemsInScope
		{
			get
			{
				return RomUtils.GetReportItemsFromScopeRecursively(ReportItems);
			}
		}

		/// <summary>
		/// Constructs an instance of <see cref="FixedPage"/>.
		/// </summary>
		public FixedPage()
		{
			// All three collections are created here and Sorting and Pages have private setters,
			// so Validate can use them without null checks.
			Grouping = new Grouping();
			Sorting = new SortByCollection();
			Pages = new PageCollection();
			Pages.ItemAdded += OnItemAdded;
		}

		#region Overrides of DataRegion

		/// <summary>
		/// Verifies that this instance conforms to constraints in <paramref name="context"/>.
		/// </summary>
		/// <returns>An array of <see cref="ValidationEntry"/> that represents the validation errors.</returns>
		/// <exception cref="ArgumentNullException"></exception>
		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			var retVal = new List<ValidationEntry>();

			// Grouping is validated only when it has group expressions. An empty Grouping adds no
			// entries.
			if (Grouping.GroupExpressions.Count > 0)
			{
				retVal.AddRange(Grouping.Validate(context));
			}

			foreach (var sortBy in Sorting)
			{
				retVal.AddRange(sortBy.Validate(context));
			}
			// These flags are present only while the base DataRegion validation runs, which makes
			// the data set and the name optional for a FixedPage. They are removed right after, so
			// they do not affect items validated later with the same context.
			context.ContextualInformation.Add("DataSetIsOptional", true);
			context.ContextualInformation.Add("NameIsOptional", true);
			retVal.AddRange(base.Validate(context));

			context.ContextualInformation.Remove("NameIsOptional");
			context.ContextualInformation.Remove("DataSetIsOptional");

			return retVal.ToArray();
		}

		/// <summary>
		/// Retrieves expressions used in this report - all expressions in report items (including the groups and subreports),
		/// sorting rules and filter conditions.
		/// </summary>
		/// <returns>An array of <see cref="GrapeCity.Enterprise.Data.Expressions.ExpressionInfo"/> items that represent expressions in this report.</returns>
		public override ExpressionInfo[] GetExpressions()
		{
			// Sort expressions come after the base expressions, and grouping expressions come
			// last. Null entries are dropped, so callers never get null items.
			var expressions = base.GetExpressions().Concat(Sorting.Select(s => s.SortExpression));
			var groupingExpressions = Grouping != null ? Grouping.GetExpressions() : Enumerable.Empty<ExpressionInfo>();
			return expressions.Concat(groupingExpressions).Where(x => x != null).ToArray();
		}

		#endregion
	}

}
