/*
 * Base for metadata entries that stores an id, a name and a visual shape fixed at construction,
 * and derives the entry's rectangle from that shape. Subclasses may override the contents and
 * content type, which default to null and MetadataType.None.
 */
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal abstract class MetadataEntry : IMetadataEntry
    {
        internal MetadataEntry(string id, string name, IVisualShape bounds)
        {
            ID = id;
            Name = name;
            VisualShape = bounds;
        }

        /// <summary>
        /// the area bounds in the layout coordinate system.
        /// </summary>
        public RectangleFEx VisualRectangle
        {
            // A null shape gives RectangleFEx.Empty instead of an exception.
            get { return VisualShape != null ? VisualShape.GetBounds() : RectangleFEx.Empty; }
        }

        public IVisualShape VisualShape { get; private set; }

        public string Name { get; private set; }

        public string ID { get; private set; }

        public virtual object Contents => null;

        public virtual MetadataType ContentType
        {
            get { return MetadataType.None; }
        }
    }
}
