using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SnapLines
{
    /// <summary>
    /// Represents a snap point with a reference to a surface:
    /// section or page.
    /// </summary>
    internal sealed class SurfaceSnapPoint : SnapPoint
    {
        private readonly SectionSurface _sectionSurface;

        /// <summary>
        /// Initializes a new instance of a <see cref="SurfaceSnapPoint"/> class.
        /// </summary>
        public SurfaceSnapPoint(SnapPoint point, SectionSurface surface) :
            base(point.SnapLineType, point.SnapDirection, point.ToPointF())
        {
            // The surface is kept as given and is needed later by ToDesignerPoint.
            _sectionSurface = surface;
        }

        /// <summary>
        /// Gets <see cref="SectionSurface"/> that contain current snap point.
        /// </summary>
        public SectionSurface Surface => _sectionSurface;

        /// <summary>
        /// Gets new <see cref="SurfaceSnapPoint"/> that obtained from a current one
        /// by moving it by <paramref name="delta"/> specified in report units.
        /// </summary>
        public static SurfaceSnapPoint Move(SizeF delta, SurfaceSnapPoint movingPoint)
        {
            // The result keeps the original type, direction and surface; with delta (0.1, 0) a
            // point at (1, 2) becomes (1.1, 2).
            return new SurfaceSnapPoint(new SnapPoint(movingPoint.SnapLineType,
                movingPoint.SnapDirection, movingPoint.ToPointF() + delta), movingPoint.Surface);
        }

        /// <summary>
        /// Converts <see cref="SnapPoint"/> in report coordinates to the designer coordinates
        /// for current <see cref="SectionSurface"/> object.
        /// </summary>
        public Point ToDesignerPoint()
        {
            // Report units are converted through the owning section, so the same report point maps
            // to different designer pixels in different sections.
            return _sectionSurface.ToDesigner(ToPointF());
        }
    }
}
