using System.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    /// <summary>
    /// Represents a map marker image.
    /// </summary>
    public interface IMapMarkerImage
    {
        /// <summary>
        /// Image drawn for the marker.
        /// </summary>
        ImageInfo Image { get; }
        /// <summary>
        /// Resie mode of map marker image.
        /// </summary>
        MapImageResizeMode ResizeMode { get; }
    }
}
