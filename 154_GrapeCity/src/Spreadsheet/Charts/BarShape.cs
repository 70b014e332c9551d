namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the shape type of Bar3d, Column3D.
    /// </summary>
    public enum BarShape
    {
        /// <summary>
        /// Specifies the box shape.
        /// </summary>
        Box,
        /// <summary>
        /// Specifies the pyramid to point shape.
        /// </summary>
        PyramidToPoint,
        /// <summary>
        /// Specifies the pyramid to max shape.
        /// </summary>
        PyramidToMax,
        /// <summary>
        /// Specifies the cylinder shape.
        /// </summary>
        Cylinder,
        /// <summary>
        /// Specifies the cone to point shape.
        /// </summary>
        ConeToPoint,
        /// <summary>
        /// Specifies the cone to max shape.
        /// </summary>
        ConeToMax,
        /// <summary>
        /// Specifies the unspecified shape.
        /// </summary>
        Unspecified,
    }
}
