using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a bing map tile layer for map control.
    /// </summary>
    public sealed class MapTileLayer : MapLayer
    {
        /// <summary>
        /// Readonly so the MapTiles property always exposes this one list; it starts empty and is
        /// not part of GetExpressions.
        /// </summary>
        private readonly IList<MapTile> _mapTiles = new List<MapTile>();

        /// <summary>
        /// Create instance of <see cref="MapTileLayer"/>.
        /// </summary>
        public MapTileLayer()
        {
            // These literals must stay equal to the DefaultValue attributes and to the Defaults
            // constants; if they differ, a freshly built layer would not count as holding its
            // defaults.
            TileStyle = ExpressionInfo.FromString("Road");
            UseSecureConnection = ExpressionInfo.FromString("False");
            Provider = ExpressionInfo.FromString("Bing");
        }

        /// <summary>
        /// Defines the tile style indexes based on <see cref="MapTileStyle"/>.
        /// </summary>
        [Rdl.ExpressionBaseType(typeof(MapTileStyle))]
        [System.ComponentModel.DefaultValue(typeof(ExpressionInfo), "Road")]
        public ExpressionInfo TileStyle { get; set; }

        /// <summary>
        /// List of map tile image in inline format.
        /// </summary>
        public IList<MapTile> MapTiles => _mapTiles;


        /// <summary>
        /// Determine whether to use HTTPS or HTTP connection.
        /// </summary>
        [Rdl.ExpressionBaseType(typeof(bool))]
        [System.ComponentModel.DefaultValue(typeof(ExpressionInfo), "False")]
        public ExpressionInfo UseSecureConnection { get; set; }

        /// <summary>
        /// Name of the tile provider.
        /// </summary>
        [Rdl.ExpressionBaseType(typeof(string))]
        [System.ComponentModel.DefaultValue(typeof(ExpressionInfo), "Bing")]
        public ExpressionInfo Provider { get; set; }

        /// <summary>
        /// Default values for <see cref="MapTileLayer"/>.
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// Default value for <see cref="MapTileLayer.TileStyle"/>
            /// </summary>
            public const string TileStyle = "Road";

            /// <summary>
            /// Default value for <see cref="MapTileLayer.UseSecureConnection"/>
            /// </summary>
            public const string UseSecureConnection = "False";

            /// <summary>
            /// Default value for <see cref="MapTileLayer.Provider"/>
            /// </summary>
            public const string TileProvider = "Bing";
        }

        /// <summary>
        /// Specifies an enumeration of possible bing tile style patterns.
        /// </summary>
        public enum MapTileStyle
        {
            /// <summary>
            /// Road Style.
            /// </summary>
            Road = 0,

            /// <summary>
            /// Aerial Style.
            /// </summary>
            Aerial,

            /// <summary>
            /// Hybrid Style (Aerial with labels overlayed).
            /// </summary>
            Hybrid
        }

        /// <summary>
        /// The three tile expressions follow the base layer's expressions, in this fixed order, so
        /// consumers can rely on their position at the end.
        /// </summary>
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            // Unset properties are still included, so the sequence always has three more entries
            // than the base and may contain nulls.
            return base.GetExpressions().Concat(new ExpressionInfo[] { TileStyle, UseSecureConnection, Provider });
        }
    }
}
