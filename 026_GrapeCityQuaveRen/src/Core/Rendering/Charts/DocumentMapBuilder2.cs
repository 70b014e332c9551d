using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Builds the report's document map from its render tree: every item that resolves a label
	/// becomes a node, and items without one pass their labelled descendants up to the nearest
	/// labelled ancestor. Children are built only as the map is walked, and each node is registered
	/// with the provider for its report item as it is built.
	/// </summary>
	internal static class DocumentMapBuilder2
	{
		public static DocumentMapNode Build(DocumentMapProvider provider, IReport report)
		{
			if (provider == null)
				throw new ArgumentNullException(nameof(provider));

			var source = report.GetDocumentMap().Source;
			if (report?.Body == null || source == DocumentMapSource.None)
				return DocumentMapNode.Empty;

			var items = report.Body.ReportItems.Select(RenderTreeExtensions.ToRenderTreeItem);
			return new DocumentMapNode(report.Name, null, null, null, () => BuildNodes(provider, source, items, new int[0], new int[0], 0));
		}

		/// <summary>
		/// A label set on the item wins when labels are a source; a text box with a heading level is
		/// labelled by its value when headings are. Anything else has no label (null).
		/// </summary>
		public static string ResolveLabel(object item, DocumentMapSource source)
		{
			if ((source & DocumentMapSource.Labels) != 0 && item is IDocumentMapItem mapItem && !string.IsNullOrEmpty(mapItem.Label))
				return mapItem.Label;

			if ((source & DocumentMapSource.Headings) != 0 && HeadingLevel(item) > 0)
				return Convert.ToString(((ITextBox)item).Value, CultureInfo.CurrentCulture);

			return null;
		}

		/// <summary>
		/// The report item that carries the bookmark of a render tree node: the item itself, a tablix
		/// member's header item, or else the first report item found under the node.
		/// </summary>
		public static IReportItem GetContentItem(IRenderTreeItem renderItem)
		{
			if (renderItem == null)
				return null;

			switch (renderItem.Item)
			{
				case IReportItem reportItem:
					return reportItem;
				case ITablixMember member when member.TablixHeader?.CellContents?.ReportItem != null:
					return member.TablixHeader.CellContents.ReportItem;
			}

			return renderItem.Children().Select(GetContentItem).FirstOrDefault(x => x != null);
		}

		private static IEnumerable<DocumentMapNode> BuildNodes(DocumentMapProvider provider, DocumentMapSource source,
			IEnumerable<IRenderTreeItem> items, int[] levels, int[] numerics, int level)
		{
			int number = 0;
			foreach (var entry in LabelledItems(items, source))
			{
				// A heading sits at its own level; every other entry one level below its parent.
				int step = Math.Max(1, HeadingLevel(entry.Key.Item) - level);
				var nodeLevels = levels.Concat(new[] { step }).ToArray();
				var nodeNumerics = numerics.Concat(new[] { ++number }).ToArray();
				var renderItem = entry.Key;

				string bookmark = null;
				if (renderItem.Item is IFixedPageContent content)
					bookmark = provider.Anchors.CreateBookmark(content);
				else
				{
					var contentItem = GetContentItem(renderItem);
					if (contentItem != null)
						bookmark = provider.Anchors.CreateBookmark(contentItem);
				}

				var node = new DocumentMapNode(entry.Value, bookmark, nodeLevels, nodeNumerics,
					() => BuildNodes(provider, source, renderItem.Children(), nodeLevels, nodeNumerics, level + step));
				if (renderItem.Item is IReportItem reportItem)
					provider.RegisterNode(reportItem, node);
				yield return node;
			}
		}

		private static IEnumerable<KeyValuePair<IRenderTreeItem, string>> LabelledItems(IEnumerable<IRenderTreeItem> items, DocumentMapSource source)
		{
			foreach (var item in items)
			{
				if (item == null)
					continue;

				var label = ResolveLabel(item.Item, source);
				if (!string.IsNullOrEmpty(label))
				{
					yield return new KeyValuePair<IRenderTreeItem, string>(item, label);
					continue;
				}

				foreach (var child in LabelledItems(item.Children(), source))
					yield return child;
			}
		}

		private static int HeadingLevel(object item)
		{
			return item is ITextBox textBox && textBox.Style != null ? textBox.Style.HeadingLevel : 0;
		}
	}
}
