/*
 * Base for metadata entries: stores an ID, a name and an optional visual shape, and derives
 * VisualRectangle from the shape's bounds, or RectangleF.Empty when there is no shape. Contents
 * and ContentType default to null and None.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	internal abstract class MetadataEntry : IMetadataEntry
	{
		public RectangleF VisualRectangle
		{
			get
			{
				if (VisualShape != null)
				{
					return VisualShape.GetBounds();
				}
				return RectangleF.Empty;
			}
		}

		public IVisualShape VisualShape { get; private set; }

		public string Name { get; private set; }

		public string ID { get; private set; }

		public virtual object Contents => null;

		public virtual MetadataType ContentType => MetadataType.None;

		internal MetadataEntry(string id, string name, IVisualShape bounds)
		{
			ID = id;
			Name = name;
			VisualShape = bounds;
		}
	}
}
