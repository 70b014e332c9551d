/*
 * Converts shapes between the Design JSON model and the page-report model, with
 * MapHelper.ConvertReportItem copying the shared report-item properties in both directions.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
    internal static class ShapeMapper
    {
        /// <summary>
        /// Missing Design values get defaults: an empty accessible description, Defaults.ShapeStyle
        /// and a new RoundingRadius.
        /// </summary>
        public static Shape Convert(Design.Shape shape)
        {
            var converted = new Shape
            {
                AccessibleDescription = shape.AccessibleDescription ?? ExpressionInfo.EmptyString
            };
            MapHelper.ConvertReportItem(converted, shape);
            converted.ShapeStyle = shape.ShapeStyle ?? Defaults.ShapeStyle;
            converted.RoundingRadius = shape.RoundingRadius ?? new RoundingRadius();
            return converted;
        }

        public static Design.Shape Convert(Shape shape)
        {
            var converted = new Design.Shape
            {
                AccessibleDescription = shape.AccessibleDescription
            };
            MapHelper.ConvertReportItem(converted, shape);
            converted.ShapeStyle = shape.ShapeStyle;
            // Only this direction passes the radius through MapHelper.NormalizeRoundingRadius; the
            // shape style is copied as is.
            converted.RoundingRadius = MapHelper.NormalizeRoundingRadius(shape.RoundingRadius);
            return converted;
        }
    }
}
