namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// Defines the supported shape types of shape control.
    /// </summary>
    public enum ShapeType
    {
        /// <summary>
        /// Defines a rectangle with square corners shape.
        /// </summary>
        Rectangle,

        /// <summary>
        /// Defines an ellipse shape with a circle center of the defined bounds.
        /// </summary>
        Ellipse,

        /// <summary>
        /// Defines a rectangle shape with round corners. You can set radius using <see cref="Shape.RoundRadius"/> property.
        /// </summary>
        RoundRect,
    }
}
