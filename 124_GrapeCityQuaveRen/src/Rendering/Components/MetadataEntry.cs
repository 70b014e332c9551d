/*
 * Base for metadata entries whose id, name and optional visual shape are fixed at construction;
 * the rectangle is derived from the shape, and subclasses may override the default null contents
 * and None type.
 */
using System.Drawing;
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

        public RectangleF VisualRectangle
        {
            get
            {
                // A null shape yields an empty rectangle instead of an exception.
                if (VisualShape !=  null)
                    return VisualShape.GetBounds();

                return RectangleF.Empty;
            }
        }

        public IVisualShape VisualShape { get; private set; }
        public string Name { get; private set; }
        public string ID { get; private set; }

        public virtual object Contents
        {
            get { return null; }
        }

        public virtual MetadataType ContentType
        {
            get { return MetadataType.None; }
        }
    }
}
