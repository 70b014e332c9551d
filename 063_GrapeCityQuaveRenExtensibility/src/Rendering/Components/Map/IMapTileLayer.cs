using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    /// <summary>
    /// Represents a map tile layer.
    /// </summary>
    public interface IMapTileLayer : IMapLayer
    {
        /// <summary>
        /// Gets language for place names and road signs in generated images.
        /// </summary>
        string TileLanguage { get; }

        /// <summary>
        /// Gets type of map to display.
        /// </summary>
        MapTileStyle TileStyle { get; }

        /// <summary>
        /// Gets type of API that supplies data.
        /// </summary>
        string Provider { get; }

        /// <summary>
        /// Gets a flag that indicates whether to use a secure (SSL) or unsecure connection.
        /// </summary>
        bool UseSecureConnection { get; }

        /// <summary>
        /// Gets embedded tiles in the layer.
        /// </summary>
        IEnumerable<IEmbeddedMapTile> EmbeddedTiles { get; }
    }
}
