/*
 * A data region whose content is a collection of pages. Subscribing to Pages.ItemAdded sets this
 * region as the Parent of each page added. Report items come from flattening every page's
 * ReportItems, and the scope properties are derived from that flattened sequence. Validation
 * gathers grouping, sort and base checks, and base validation runs with a context flag that marks
 * the data set as optional. Expressions from base, sort and grouping are merged with nulls
 * dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[ToolboxItem(false)]
	public sealed class FixedPage : DataRegion, IReportComponentContainer
	{
		public FixedPage()
		{
			Grouping = new Grouping();
			Sorting = new SortByCollection();
			Pages = new PageCollection();
			// The handler is attached once here, and Pages has a private setter, so pages added
			// later through this collection get their Parent set.
			Pages.ItemAdded += OnItemAdded;
		}

		private void OnItemAdded(object sender, PageCollectionEventArgs e) => e.Value.Parent = this;

		public Grouping Grouping { get; set; }

		public SortByCollection Sorting { get; private set; }

		public PageCollection Pages { get; private set; }

		/// <summary>
		/// A new collection is built from the current pages on every read.
		/// </summary>
		public ReportComponentCollection Components => new ReportComponentCollection(Pages.Cast<IReportComponent>().ToArray());

		public IEnumerable<ReportItem> ReportItems => Pages.SelectMany(page => page.ReportItems, (page, it) => it);


		/// <summary>
		/// Gets the report items that are immediately scoped by this data region. 
		/// </summary>
		public override IEnumerable ChildScopes => ReportItemsInScope.OfType<IScopeDefinition>().ToList();

		/// <summary>
		/// Gets all report items that are scoped by this data region.
		/// </summary>
		public override IEnumerable ReportItemsInScope => RomUtils.GetReportItemsFromScopeRecursively(ReportItems);

		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));

			var result = new List<ValidationEntry>();

			// Grouping is only validated when it has at least one group expression.
			if (Grouping.GroupExpressions.Count > 0)
			{
				result.AddRange(Grouping.Validate(context));
			}

			foreach (var sortBy in Sorting)
			{
				result.AddRange(sortBy.Validate(context));
			}

			//validate expecting that the data set of this item is optional
			context.ContextualInformation.Add("DataSetIsOptional", true);
			// The flag is added just before base validation and removed right after, so it applies
			// only to that call.
			result.AddRange(base.Validate(context));
			context.ContextualInformation.Remove("DataSetIsOptional");

			return result.ToArray();
		}

		public override ExpressionInfo[] GetExpressions()
		{
			// A null grouping or null sort expressions add nothing, because the Where clause drops
			// null entries.
			return base.GetExpressions()
				.Concat(Sorting.Select(s => s.SortExpression))
				.Concat(Grouping == null ? Enumerable.Empty<ExpressionInfo>() : Grouping.GetExpressions())
				.Where(x => x != null)
				.ToArray();
		}
	}
}
