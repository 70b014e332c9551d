using System.Drawing;

namespace GrapeCity.Framework.Drawing
{
    /// <summary>
    /// The visual side of an element, as its container and scrolling and popup code ask for it
    /// (IChaos.Query): where it stands in its parent, its size, whether it shows, and painting.
    /// </summary>
    internal interface IVisual
    {
        /// <summary>Paints the part of the element that lies inside clipRectangle.</summary>
        void Paint(GraphicsContext context, Rectangle clipRectangle);

        /// <summary>Whether a point of the parent's coordinates lies on the element.</summary>
        bool Contains(Point point);

        Point Location { get; set; }

        Size Size { get; set; }

        bool Visible { get; }
    }
}
