/*
 * Exposes a report map tile layer to rendering. Tile style, secure-connection flag and provider
 * name come from expressions evaluated in the layer's scope, and embedded tiles come from the
 * definition's MapTiles. Each expression is passed as a lambda to Lazy.Expr and read through
 * Lazy.Value, so it is evaluated on first property access rather than in the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal class MapTileLayer : MapLayer, IMapTileLayer
    {
        private readonly PageReportModel.MapTileLayer _definition;
        private readonly Lazy<MapTileStyle> _tileStyle;
        /// <summary>
        /// Filled on the first read of EmbeddedTiles and reused after that.
        /// </summary>
        private IList<IEmbeddedMapTile> _embeddedTiles;
        private readonly Lazy<string> _provider;
        private readonly Lazy<bool> _useSecureConnection;

        public string Provider => _provider.Value;
        public MapTileStyle TileStyle => _tileStyle.Value;
        public bool UseSecureConnection => _useSecureConnection.Value;

        public string TileLanguage { get; private set; }

        public IEnumerable<IEmbeddedMapTile> EmbeddedTiles
        {
            get
            {
                // Once the list exists, later changes to the definition's MapTiles are not
                // reflected.
                if (_embeddedTiles == null)
                {
                    _embeddedTiles = new List<IEmbeddedMapTile>();
                    foreach (var tile in _definition.MapTiles)
                        _embeddedTiles.Add(new EmbeddedTile(tile));
                }
                return _embeddedTiles;
            }
        }

        /// <summary>
        /// Adapts a definition MapTile to IEmbeddedMapTile and decodes its data only when Image is
        /// read.
        /// </summary>
        private class EmbeddedTile : IEmbeddedMapTile
        {
            private readonly MapTile _romTile;
            private Stream _stream;

            public EmbeddedTile(MapTile romTile)
            {
                _romTile = romTile;
            }

            public Stream Image
            {
                get
                {
                    // TileData holds base64 text. Null or empty data yields Stream.Null instead of
                    // an empty MemoryStream. Every later read returns the same stream object, so
                    // readers share its position.
                    if (_stream == null)
                        _stream = string.IsNullOrEmpty(_romTile.TileData)
                            ? Stream.Null
                            : new MemoryStream(Convert.FromBase64String(_romTile.TileData));
                    return _stream;
                }
            }

            public string Name => _romTile.Name;
        }

        public MapTileLayer(PageReportModel.MapTileLayer definition, IExpressionEvaluatorService layerScope, string tileLanguage)
            : base(definition, layerScope)
        {
            _definition = definition;
            // The last argument of each Evaluate call is the default passed in: the default
            // MapTileStyle here, false for the secure flag, and "Bing" for the provider.
            _tileStyle = Lazy.Expr(() => layerScope.Evaluate(definition.TileStyle, default(MapTileStyle)));
            TileLanguage = tileLanguage;
            _useSecureConnection = Lazy.Expr(() => layerScope.Evaluate(definition.UseSecureConnection, false));
            _provider = Lazy.Expr(() => layerScope.Evaluate(definition.Provider, "Bing"));
        }
    }
}
