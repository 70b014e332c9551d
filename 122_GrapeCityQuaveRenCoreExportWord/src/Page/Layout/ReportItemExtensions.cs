/*
 * Collects the non-container report items under a container, depth-first. Flatten yields each item
 * before its descendants. GetChilds supplies the children: a container's ReportItems, or for a
 * fixed page the items on every page of its contents that is not hidden. A null root or a null
 * item list gives an empty sequence.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	internal static class ReportItemExtensions
	{
		#region AllReportItems

		public static IEnumerable<IReportItem> AllReportItems(this IReportItemContainer rootContainer)
		{
			if (rootContainer == null)
			{
				return Enumerable.Empty<IReportItem>();
			}
			else
			{
				var reportItems = rootContainer.ReportItems;
				if (reportItems != null)
				{
					IEnumerable<IReportItem> GetChilds(IReportItem i)
					{
						if (i is IFixedPage page)
						{
							return from c in page.Contents
								   from p in c.Pages
								   where !((IToggleReceiver)p).Hidden
								   from r in p.ReportItems
								   select r;
						}

						if (!(i is IReportItemContainer container))
						{
							return Enumerable.Empty<IReportItem>();
						}

						return container.ReportItems;
					}

					// Containers are walked so their children appear, then dropped from the
					// result.
					return reportItems
						.Flatten(GetChilds)
						.Where(i => !(i is IReportItemContainer));
				}
				else
					return Enumerable.Empty<IReportItem>();
			}
		}

		#endregion

		#region Flatten

		public static IEnumerable<T> Flatten<T>(
			this IEnumerable<T> source,
			System.Func<T, IEnumerable<T>> childSelector)
		{
			foreach (var item in source)
			{
				yield return item;
				foreach (var child in childSelector(item).Flatten(childSelector))
					yield return child;
			}
		}

		#endregion
	}
}
