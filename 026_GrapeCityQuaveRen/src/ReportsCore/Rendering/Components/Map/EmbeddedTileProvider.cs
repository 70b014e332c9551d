namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map
{
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Linq;
	using GrapeCity.QuaveRen.Core.Rendering.Charts;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

	/// <summary>
	/// Embedded tile provider for MapTile
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class EmbeddedTileProvider : IMapTileProviderInternal
	{
		public NameValueCollection Settings { get; private set; }

		private readonly IEnumerable<IEmbeddedMapTile> _tiles;
		private readonly IMapTileLayer _layer;

		/// <summary>
		/// The name is style + quad key + language. Embedded tile names must use exactly this
		/// concatenation.
		/// </summary>
		public static string EncodeTileKey(MapTileKey key, IMapTileLayer layer) => layer.TileStyle + key.ToQuadKey() + layer.TileLanguage;

		/// <summary>
		/// Initializes a new instance of the <see cref="EmbeddedTileProvider" /> class.
		/// </summary>
		/// <param name="layer">
		/// The layer.
		/// </param>
		/// <param name="copyright">
		/// The copyright.
		/// </param>
		public EmbeddedTileProvider(IMapTileLayer layer, string copyright)
		{
			Settings = new NameValueCollection();
			// Keeps the layer's sequence unmaterialized, so GetTile enumerates it again on every
			// call.
			_tiles = layer.EmbeddedTiles;
			_layer = layer;
			Copyright = copyright;
		}

		public IMapTile GetTile(MapTileKey key)
		{
			string embeddedTileName = EncodeTileKey(key, _layer);
			// Names are matched by ordinal equality. With duplicates, the first one wins.
			IEmbeddedMapTile tile = _tiles.FirstOrDefault(x => x.Name == embeddedTileName);
			if (tile == null)
			{
				// Null lets a composite provider move on to the next provider.
				return null;
			}

			return new EmbeddedMapTile(key, tile.Image);
		}
		/// <summary>
		/// Gets the copyright of the map.
		/// </summary>
		public string Copyright { get; }
	}
}
