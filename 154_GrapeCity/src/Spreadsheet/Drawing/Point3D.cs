using System.Diagnostics;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// A point in the 3-D space of a chart's plot area: X and Y in the plane of the chart, Z along
    /// its depth.
    /// </summary>
    [DebuggerDisplay("{X}, {Y}, {Z}")]
    public struct Point3D
    {
        /// <summary>
        /// The point that stands for "no point found" (every coordinate NaN); callers that may get
        /// it check before projecting it.
        /// </summary>
        internal static readonly Point3D Invalid = new Point3D(double.NaN, double.NaN, double.NaN);

        public double X;
        public double Y;
        public double Z;

        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Moves the point in the plane of the chart; Z stays.
        /// </summary>
        internal void Offset(double dx, double dy)
        {
            X += dx;
            Y += dy;
        }

        /// <summary>
        /// Moves the point by the coordinates of <paramref name="offset"/> (e.g. to the plot area's
        /// location); Z stays.
        /// </summary>
        internal void Offset(GrapeCity.Drawing.Point offset) => Offset(offset.X, offset.Y);
    }
}
