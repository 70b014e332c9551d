using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Represents a custom report item that references images.
    /// </summary>
    public interface ICustomReportItemWithImages
    {
        /// <summary>
        /// Returns the collection of image-resource name/byte array pairs for custom report item properties and subcontents.
        /// </summary>
        /// <remarks>
        /// An image-resource name is used by <see cref="FormattedText"/> to obtain images via the handler's callback.
        /// </remarks>
        IEnumerable<KeyValuePair<string, byte[]>> ReferencedImages { get; }

        /// <summary>
        /// Sets the collection of referenced images.
        /// </summary>
        /// <remarks>
        /// Call this method on custom report items which contain properties of type <see cref="ImageReference"/>
        /// and from the <see cref="ICustomReportItem.GetRenderItem"/> implementation.
        /// </remarks>
        void SetReferencedImages(IEnumerable<KeyValuePair<string, byte[]>> referencedImages);
    }
}
