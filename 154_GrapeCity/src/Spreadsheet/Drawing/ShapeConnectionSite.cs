using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// One connection site of a shape (the geometry's cxn): the point a connector's end can be
    /// attached to. The location is relative to the shape's top-left corner, in the drawing's
    /// pixels, within its unrotated bounds.
    /// </summary>
    public struct ShapeConnectionSite
    {
        private readonly Shape _shape;
        private readonly int _index;

        internal ShapeConnectionSite(Shape shape, int index)
        {
            _shape = shape;
            _index = index;
        }

        /// <summary>Gets where the site is, from the shape's top-left corner.</summary>
        public Point Location
        {
            get
            {
                var bounds = _shape.Bounds;
                return _shape.GetConnectionSiteLocation(_index, new Rectangle(0, 0, bounds.Width, bounds.Height), false);
            }
        }
    }
}
