/*
 * Starts traversals: turns an area into a tree item through the shared factory and visits a page's
 * header, body and footer, in that order.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Traversal
{
	internal static class TraversalExtensions
	{
		public static ILayoutTreeItem ToLayoutTreeItem(this ILayoutArea area)
		{
			return LayoutTreeTraversal.LayoutTreeItemsFactory.Instance.GetLayoutTreeItem(area);
		}

		private static void Traverse(this LayoutTreeTraversal traverser, ILayoutArea area)
		{
			// A null header, body or footer is skipped here, because the factory throws on null.
			if (area == null)
			{
				return;
			}

			var item = area.ToLayoutTreeItem();
			item.Accept(traverser.Visitor);
		}

		public static void Traverse(this LayoutTreeTraversal traverser, ILayoutPage page)
		{
			if (page == null)
				return;

			traverser.Traverse(page.Header);
			traverser.Traverse(page.BodyArea);
			traverser.Traverse(page.Footer);
		}
	}
}
