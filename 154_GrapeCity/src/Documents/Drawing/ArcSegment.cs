using System.Drawing;

namespace GrapeCity.Documents.Drawing
{

    /// <summary>
    /// Specifies an arc segment.
    /// </summary>
    public struct ArcSegment
    {
        /// <summary>
        /// The arc size (if the arc angle is less or more than 180 degrees).
        /// </summary>
        public ArcSize ArcSize;

        /// <summary>
        /// Endpoint of the arc.
        /// </summary>
        public PointF Point;

        /// <summary>
        /// The rotation angle of the ellipse, in degrees.
        /// </summary>
        public float RotationAngle;

        /// <summary>
        /// The size of the arc, the x- and y-radii of the ellipse from which the arc is drawn, in device-independent pixels (DIPs).
        /// </summary>
        public SizeF Size;

        /// <summary>
        /// The arc sweep direction.
        /// </summary>
        public SweepDirection SweepDirection;
    }

    /// <summary>
    /// Picks which of the two possible elliptical arcs through the endpoints is drawn.
    /// </summary>
    public enum ArcSize
    {
        Small,
        Large
    }
}
