using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map
{
    /// <summary>
    /// Used for maps with embedded tiles.
    /// </summary>
    [DoNotObfuscateType]
    internal sealed class EmbeddedTileProvider : IMapTileProviderInternal
    {
        #region Private fields, properties and methods

        /// <summary>
        /// Converts the key into a string that can be used to retrieve the associated resource.
        /// </summary>
        /// <returns>A string representation.</returns>
        public static string EncodeTileKey(MapTileKey key, IMapTileLayer layer)
        {
            // The name is style + quadkey + language. A style rendering as "Road", quadkey "0231"
            // and language "en-US" give "Road0231en-US". A null language adds nothing.
            var result = key.ToQuadKey();
            return layer.TileStyle + result + (layer.TileLanguage ?? "");
        }

        private readonly IEnumerable<IEmbeddedMapTile> _tiles;
        private readonly IMapTileLayer _layer;

        #endregion // Private methods

        #region Constructor

        /// <summary>
        /// The constructor takes as a parameter a collection of IEmbeddedMapTiles.
        /// </summary>
        public EmbeddedTileProvider(IMapTileLayer layer)
        {
            Settings = new NameValueCollection();
            // The tile collection is taken from the layer once, when the provider is built.
            _tiles = layer.EmbeddedTiles;
            _layer = layer;
        }

        #endregion // Constructor

        #region Public methods and properties

        /// <summary>
        /// Gets this provider settings.
        ///</summary>
        public NameValueCollection Settings { get; private set; }

        /// <summary>
        /// Gets the tile corresponding to the specified tile key. May return null if no tile was found.
        /// </summary>
        /// <param name="key">The tile key.</param>
        /// <returns>The tile associated with the specified key.</returns>
        public IMapTile GetTile(MapTileKey key)
        {
            var embeddedTileName = EncodeTileKey(key, _layer);
            // The comparison is exact and case-sensitive. With duplicate names, only the first
            // match is used.
            var match = _tiles.FirstOrDefault(x => x.Name == embeddedTileName);
            // Null means this layer embeds no tile for the key.
            if (match == null) return null;
            var result = new MapTile(key, match.Image);
            return result;
        }

        #endregion // Public methods
    }
}
