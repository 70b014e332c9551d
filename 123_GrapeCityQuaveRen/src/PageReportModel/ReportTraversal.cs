/*
 * Flattens a report's item tree into a lazy, depth-first, pre-order sequence. AllReportItems
 * starts from the page header, body and footer, taken from the report itself or from each section,
 * and hands each one to Container. Container expands every child through SelfAndDescendants.
 * Descendants and ComponentDescendants each pick the first matching kind of container and recurse
 * back through Container, so the methods call one another until they reach the leaves.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
	internal static class ReportTraversal
	{
		public static IEnumerable<ReportItem> AllReportItems(this Report report)
		{
			// The report-level header, body and footer are read only when there are no sections;
			// once sections exist, they are not visited.
			return report.ReportSections.Count == 0
				? Container(report.PageHeader).Concat(Container(report.Body)).Concat(Container(report.PageFooter))
				: report.ReportSections.SelectMany(s => Container(s.Page.PageHeader).Concat(Container(s.Body)).Concat(Container(s.Page.PageFooter)));
		}

		public static IEnumerable<ReportItem> SelfAndDescendants(this ReportItem item)
		{
			if (item == null)
				yield break;

			yield return item;

			foreach (var desc in Descendants(item))
				yield return desc;
		}

		/// <summary>
		/// The first matching branch wins, so a FixedPage is expanded through its pages and never
		/// again as a plain container. An item that matches no branch yields nothing.
		/// </summary>
		static IEnumerable<ReportItem> Descendants(ReportItem item)
		{
			if (item == null)
				yield break;

			FixedPage fixedItem = item as FixedPage;
			if (fixedItem != null)
			{
				foreach (var page in fixedItem.Pages)
				{
					foreach (var it in Container(page))
						yield return it;
				}
				yield break;
			}

			var container = item as IRdlContainer;
			if (container != null)
			{
				foreach (var it in Container(container))
					yield return it;
				yield break;
			}

			var reportComponent = item as IReportComponentContainer;
			if (reportComponent != null)
			{
				foreach (var it in reportComponent.Components.SelectMany(component => ComponentDescendants(component)))
					yield return it;
				yield break;
			}
		}

		/// <summary>
		/// A component that is itself a report item is yielded together with its whole subtree;
		/// otherwise only the items it contains are yielded.
		/// </summary>
		static IEnumerable<ReportItem> ComponentDescendants(IReportComponent item)
		{
			if (item == null)
				yield break;

			var reportItem = item as ReportItem;
			if (reportItem != null)
			{
				 foreach (var child in reportItem.SelfAndDescendants())
					yield return child;
				yield break;
			}

			var container = item as IRdlContainer;
			if (container != null)
			{
				foreach (var it in Container(container))
					yield return it;
				yield break;
			}

			var reportComponent = item as IReportComponentContainer;
			if (reportComponent != null)
			{
				foreach (var it in reportComponent.Components.SelectMany(component => ComponentDescendants(component)))
					yield return it;
				yield break;
			}
		}

		static IEnumerable<ReportItem> Container(IRdlContainer container)
		{
			// A null container or item list gives an empty sequence instead of throwing, which
			// lets callers pass a missing header or footer.
			if (container == null || container.ReportItems == null)
				return Enumerable.Empty<ReportItem>();
			List<ReportItem> criItems = new List<ReportItem>();
			var customReportItem = container as CustomReportItem;
			// Items inside a custom report item's row and column groupings are gathered eagerly
			// into a list at every nesting depth. They are yielded after the container's own
			// items, each followed by its descendants.
			if (customReportItem != null && customReportItem.CustomData != null)
			{
				foreach (var grp in customReportItem.CustomData.DataRowGroupings)
				{
					criItems.AddRange(grp.ReportItems);
					GetReportItemsRecursively(criItems, grp.DataGroupings);
				}
				foreach (var grp in customReportItem.CustomData.DataColumnGroupings)
				{
					criItems.AddRange(grp.ReportItems);
					GetReportItemsRecursively(criItems, grp.DataGroupings);
				}
			}

			return container.ReportItems.SelectMany(item => item.SelfAndDescendants()).Concat(criItems.SelectMany(item => item.SelfAndDescendants()));
		}

		/// <summary>
		/// Works depth-first: each grouping's items are added before those of its nested groupings.
		/// </summary>
		static void GetReportItemsRecursively(List<ReportItem> criItems, DataGroupingCollection dataGrouping)
		{
			foreach (var grp in dataGrouping)
			{
				criItems.AddRange(grp.ReportItems);
				GetReportItemsRecursively(criItems, grp.DataGroupings);
			}
		}
	}
}
