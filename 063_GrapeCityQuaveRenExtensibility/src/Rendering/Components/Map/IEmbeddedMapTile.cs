using System.Drawing;
using System.IO;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    /// <summary>
    /// Represents an embedded map tile.
    /// </summary>
    public interface IEmbeddedMapTile
    {
        /// <summary>
        /// Name of the tile.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Stream of tile image.
        /// </summary>
        ImageInfo Image { get; }
    }
}
