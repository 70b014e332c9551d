/*
 * Turns the report's document map tree into a nested metadata dictionary and adds it to the given
 * metadata. Build gets the map from the report's IDocumentMapProvider service. BuildMetadata makes
 * one dictionary per node and fills it through GetMetadataChild. GetMetadataChild looks up each
 * child's bookmark in the ".Bookmarks" dictionary to find its layout area. A child whose bookmark
 * resolves to no area is dropped together with its whole subtree. Children with no sub-nodes
 * become LayoutAreaEntry leaves, and the others recurse.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using System.Linq;
	using GrapeCity.QuaveRen.Drawing;
	using GrapeCity.QuaveRen.Extensibility.Layout;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.Rendering;
	using GrapeCity.QuaveRen.Rendering.Components;
	using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
	using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
	using GrapeCity.QuaveRen.Rendering.Text;

	internal static class DocumentMapBuilder
	{
		#region Metadata Support

		public static void Build(IReport report, IMetadataDictionary metadata)
		{
			if (report == null)
				return;

			if (metadata == null)
				return;

			var provider = report.GetService(typeof(IDocumentMapProvider)) as IDocumentMapProvider;
			if (provider == null)
				return;

			// The root node gets no layout area, so only its descendants carry one.
			var map = BuildMetadata(metadata, provider.DocumentMap, null);
			// Nothing is added when no child resolved to a layout area.
			if (map != null && map.Any())
				metadata.Add(map);
		}

		private static IMetadataDictionary BuildMetadata(IMetadataDictionary metadata, DocumentMapNode node, ILayoutArea area)
		{
			// Tabs in labels become spaces, and an empty or null label falls back to ".TOC", as a
			// null bookmark does below.
			var name = (node.Label ?? "").Replace('\t', ' ');
			if (string.IsNullOrEmpty(name))
				name = ".TOC";

			var bookmark = node.Bookmark;
			if (bookmark == null)
				bookmark = ".TOC";

			var data = new MetadataDictionary(bookmark, name, area);

			// Children that resolved to no entry are filtered out, so the resulting dictionary can
			// be empty.
			var children = from child in node.Children
						   select new { child, entry = GetMetadataChild(metadata, child) } into f
						   where f.entry != null
						   select f.entry;

			foreach (var child in children)
				data.Add(child);

			return data;
		}

		private static IMetadataDictionaryEntry GetMetadataChild(IMetadataDictionary metadata, DocumentMapNode node)
		{
			var area = GetLayoutArea(metadata, node.Bookmark);
			// The loop body always returns, so it runs at most once and acts as a null check.
			while (area != null)
			{
				int children = node.Children.Count;
				if (children == 0)
				{
					var name = (node.Label ?? "").Replace('\t', ' ');
					var bookmark = node.Bookmark;
					if (bookmark == null)
						bookmark = ".TOC";

					return new LayoutAreaEntry(bookmark, name, area);
				}

				return BuildMetadata(metadata, node, area);
			}

			return null;
		}

		private static ILayoutArea GetLayoutArea(IMetadataDictionary metadata, string bookmark)
		{
			if (string.IsNullOrEmpty(bookmark))
				return null;

			// Returns null when the metadata has no ".Bookmarks" dictionary or it lacks this
			// bookmark.
			var bookmarks = metadata[".Bookmarks"] as IMetadataDictionary;

			while (bookmarks != null)
			{
				var entry = bookmarks[bookmark];
				if (entry != null)
					return entry.LayoutArea;

				return null;
			}

			return null;
		}
		#endregion
	}
}
