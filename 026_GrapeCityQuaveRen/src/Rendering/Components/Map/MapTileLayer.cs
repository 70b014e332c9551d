/*
 * Exposes a map tile layer's settings from the report model. Tile style, the secure-connection
 * flag and the provider are evaluated lazily through the layer's evaluator, while the tile
 * language is passed in ready-made. Embedded tiles from the definition are wrapped on first
 * enumeration, and each wrapper decodes its image only when it is first asked for.
 */
namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.IO;
  using Expressions;
  using Extensibility.Rendering;
  using Extensibility.Rendering.Components.Map;
  using PageReportModel;

  [EditorBrowsable(EditorBrowsableState.Never)]
  public class MapTileLayer : MapLayer, IMapTileLayer
  {
    private readonly PageReportModel.MapTileLayer _definition;
    private readonly Lazy<MapTileStyle> _tileStyle;
    private readonly Lazy<string> _provider;
    private readonly Lazy<bool> _useSecureConnection;
    private IList<IEmbeddedMapTile> _embeddedTiles;

    public string Provider
    {
      get { return _provider.Value; }
    }

    public MapTileStyle TileStyle
    {
      get { return _tileStyle.Value; }
    }

    public bool UseSecureConnection
    {
      get { return _useSecureConnection.Value; }
    }

    public string TileLanguage
    {
      get;
      private set;
    }

    public IEnumerable<IEmbeddedMapTile> EmbeddedTiles
    {
      get
      {
        if (_embeddedTiles != null)
          return _embeddedTiles;

        // The list is built once from the definition's tiles, and later reads return the same
        // instance.
        _embeddedTiles = new List<IEmbeddedMapTile>();
        foreach (var tile in _definition.MapTiles)
          _embeddedTiles.Add(new EmbeddedTile(tile));
        
        return _embeddedTiles;
      }
    }

    public MapTileLayer(PageReportModel.MapTileLayer definition, IExpressionEvaluatorService layerScope, string tileLanguage) : base (definition, layerScope)
    {
      _definition = definition;
      // When an expression gives no value, tile style falls back to Road, the secure flag to false
      // and the provider to "Bing".
      _tileStyle = new Lazy<MapTileStyle>(()=>layerScope.Evaluate(definition.TileStyle, MapTileStyle.Road));
      TileLanguage = tileLanguage;
      _useSecureConnection = new Lazy<bool>(() => layerScope.Evaluate(definition.UseSecureConnection, false));
      _provider = new Lazy<string>(() => layerScope.Evaluate(definition.Provider, "Bing"));
    }

    private class EmbeddedTile : IEmbeddedMapTile
    {
      private readonly MapTile _romTile;
      private ImageInfo _cachedImageInfo;

      public EmbeddedTile(MapTile romTile)
      {
        _romTile = romTile;
      }

      public ImageInfo Image
      {
        get
        {
          if (_cachedImageInfo != null)
            return _cachedImageInfo;

          // Null or empty TileData gives Stream.Null; otherwise the text is decoded as Base64 into
          // a memory stream. The stream is paired with the tile's MIME type and cached, so
          // decoding happens once per tile.
          var stream = string.IsNullOrEmpty(_romTile.TileData) ? Stream.Null :  new MemoryStream(Convert.FromBase64String(_romTile.TileData));
          _cachedImageInfo = new ImageInfo(stream, _romTile.MIMEType);
          return _cachedImageInfo;
        }
      }

      public string Name
      {
        get { return _romTile.Name; }
      }
    }
  }
}
