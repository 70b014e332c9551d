/*
 * Adapts an ImageSegment to ILayoutBox by forwarding its corners, bounds and Order as the box
 * geometry and minimum offset, so image regions can sit in layouts beside text lines.
 */
using System.Drawing;

using GrapeCity.Documents;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.OpenType
{
    internal class SnapshotBox : ILayoutBox
    {
        public readonly ImageSegment Source;

        public SnapshotBox(ImageSegment source)
        {
            this.Source = source;
        }


        public Quadrilateral GetQuadrilateral()
        {
            return Source.Corners;
        }

        public RectangleF GetBounds()
        {
            return Source.Bounds;
        }

        public int GetMinOffset()
        {
            return Source.Order;
        }

        /// <summary>
        /// Copies through the shared map so one box yields one copy, and the new box reuses the
        /// same Source.
        /// </summary>
        public ILayoutBox Copy(LayoutAnalyzer.PropertyBag2 map)
        {
            if (map.TryGetValueAs(this, out ILayoutBox ret))
            {
                return ret;
            }

            ret = new SnapshotBox(this.Source);
            map.Add(this, ret);
            return ret;
        }
    }
}
