using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a layer in Maps with Bing Tiles as the tile layer.
    /// </summary>
    public sealed class MapTileLayer : MapLayer
    {
        /// <summary>
        /// Specifies the style of map used.
        /// </summary>
        public enum MapTileStyle
        {
            /// <summary>
            /// Specifies the road style.
            /// </summary>
            Road,

            /// <summary>
            /// Specifies the aerial style.
            /// </summary>
            Aerial,

            /// <summary>
            /// Specifies the hybrid style.
            /// </summary>
            Hybrid
        }

        /// <summary>
        /// The tile list is created once and exposed only through a getter. Callers therefore add
        /// and remove tiles in place and can never replace the list or set it to null.
        /// </summary>
        private readonly IList<MapTile> _mapTiles = new List<MapTile>();

        /// <summary>
        /// All three expressions are created from the same constants used in the DefaultValue
        /// attributes. A new layer therefore reports TileStyle, UseSecureConnection and Provider as
        /// being at their defaults: "Road", "False" and "Bing".
        /// </summary>
        public MapTileLayer()
        {
            // FromString is used rather than Parse with a result type, so these values are stored
            // as plain strings. "False" is kept as text even though the property's base type is
            // bool.
            TileStyle = ExpressionInfo.FromString(Defaults.TileStyle);
            UseSecureConnection = ExpressionInfo.FromString(Defaults.UseSecureConnection);
            Provider = ExpressionInfo.FromString(Defaults.TileProvider);
        }

        /// <summary>
        /// Gets or sets the value that specifies the existing instance and style of a map tile.
        /// </summary>
        [DefaultValue(typeof(ExpressionInfo), Defaults.TileStyle)]
        [ExpressionBaseType(typeof(MapTileStyle))]
        public ExpressionInfo TileStyle { get; set; }

        /// <summary>
        /// Gets a collection of <see cref="MapTile"/> objects.
        /// </summary>
        /// <remarks>
        /// This defines a fixed list of map titles to be used to populate a Tile layer. 
        /// Only used if the tile provider is configured to be Bing and the <see cref="GrapeCity.QuaveRen.PageReportModel.MapLayer.Type"/> is <see cref="MapLayer.MapLayerType.Tile"/>.
        /// </remarks>
        public IList<MapTile> MapTiles
        {
            // The same instance is returned on every call, so changes made through one reference
            // are visible to the layer and to every other holder of the list.
            get { return _mapTiles; }
        }

        /// <summary>
        /// Gets or sets the value that specifies whether the connection used to render the Tilelayer uses https or http.
        /// </summary>
        /// <remarks>
        /// The default value is "False".
        /// </remarks>
        [DefaultValue(typeof(ExpressionInfo), Defaults.UseSecureConnection)]
        [ExpressionBaseType(typeof(bool))]
        public ExpressionInfo UseSecureConnection { get; set; }

        /// <summary>
        /// Gets or sets the value that specifies the provider to use to render the map tiles.
        /// This is currently only supported for the Bing provider.
        /// </summary>
        [DefaultValue(typeof(ExpressionInfo), Defaults.TileProvider)]
        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo Provider { get; set; }

        /// <inheritdoc />
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            // The layer's own three expressions are appended after those of the base layer, so the
            // base order is preserved. Each of the three is created in the constructor, but any of
            // them can still be null if a caller assigns null.
            return base.GetExpressions().Concat(new[] {TileStyle, UseSecureConnection, Provider});
        }

        /// <summary>
        /// Defines the default value of the DesignTime properties.
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// Gets the value of the <see cref="TileStyle"/> property.
            /// </summary>
            /// <value>
            /// The value "Road".
            /// </value>
            public const string TileStyle = "Road";

            /// <summary>
            /// Gets the value of the <see cref="UseSecureConnection"/> property.
            /// </summary>
            /// <value>
            /// The value "False".
            /// </value>
            public const string UseSecureConnection = "False";

            /// <summary>
            /// Gets the value of the <see cref="GrapeCity.QuaveRen.PageReportModel.MapTileLayer.Provider"/> property.
            /// </summary>
            /// <value>
            /// The value "Bing".
            /// </value>
            public const string TileProvider = "Bing";
        }
    }
}
