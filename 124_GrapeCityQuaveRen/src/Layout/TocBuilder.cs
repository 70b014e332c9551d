/*
 * Builds a table of contents from the report's document map and adds it to the metadata. Each map
 * node whose bookmark resolves to a layout area in the ".Bookmarks" metadata becomes an entry.
 * Nodes with children become nested dictionaries. Nodes whose bookmark cannot be resolved are
 * dropped with their whole subtree.
 */
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// Generates Toc for the given document map
	/// </summary>
	internal static class TocBuilder
	{
		public static void Build(IReport report, IMetadataDictionary metadata)
		{
			if( report == null || metadata == null )
				return;

			var documentMapProvider = report.GetService( typeof( IDocumentMapProvider ) ) as IDocumentMapProvider;
			if( documentMapProvider == null )
				return;

			var toc = CreateToc( metadata, documentMapProvider.DocumentMap, null );
			// An empty table of contents is not added.
			if( toc != null && toc.Any() )
			{
				metadata.Add( toc );
			}
		}

		private static IMetadataDictionary CreateToc(IMetadataDictionary metadata, GrapeCity.QuaveRen.Rendering.DocumentMapNode node, ILayoutArea area)
		{
			// A null or empty label falls back to ".TOC"; a non-empty label is kept as given, tabs
			// included.
			var label = string.IsNullOrEmpty( node.Label?.Replace( '\t', ' ' ) ) ? ".TOC" : node.Label;
			var toc = new MetadataDictionary( node.Bookmark ?? ".TOC", label, area );

			// Children that cannot be mapped are skipped.
			var entries = node.Children.Select( child => new { child, entry = MapNode( metadata, child ) } )
				.Where( a => a.entry != null ).Select( a => a.entry );

			foreach( var entry in entries )
			{
				toc.Add( entry );
			}

			return toc;
		}

		private static IMetadataDictionaryEntry MapNode(IMetadataDictionary metadata, GrapeCity.QuaveRen.Rendering.DocumentMapNode node)
		{
			var area = FindArea( metadata, node.Bookmark );
			if( area == null )
				return null;

			// Leaf nodes become plain entries with tabs in the label replaced by spaces.
			if( node.Children.Count == 0 )
			{
				var label = (node.Label ?? string.Empty ).Replace( '\t', ' ' );
				return new MetadataDictionaryEntry( node.Bookmark ?? ".TOC", label, area );
			}

			return CreateToc( metadata, node, area );
		}

		/// <summary>
		/// Finds area for the bookmark
		/// </summary>
		private static ILayoutArea FindArea(IMetadataDictionary metadata, string bookmark)
		{
			if( string.IsNullOrEmpty( bookmark ) )
				return null;

			if( !( metadata[ ".Bookmarks" ] is IMetadataDictionary bookmarks ) )
				return null;

			var entry = bookmarks[ bookmark ];
			if( entry == null )
				return null;

			return entry.LayoutArea;
		}
	}
}
