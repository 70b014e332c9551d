/*
 * Converts a shape between the JSON design model and the page report model, using ReportConverter2
 * for the common report-item properties; the JSON-to-model direction substitutes the default style
 * and a new rounding radius when those are absent.
 */
using GrapeCity.QuaveRen.PageReportModel;
using ReportItemTypes = GrapeCity.QuaveRen.Rdl.Json.Design;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class ShapeConverter2
    {
        public static Shape Convert(ReportItemTypes.Shape shape)
        {
            var pageShape = new Shape();
            ReportConverter2.ConvertReportItem(pageShape, shape);
            pageShape.ShapeStyle = shape.ShapeStyle ?? DefaultValues3.ShapeStyle;
            pageShape.RoundingRadius = shape.RoundingRadius ?? new RoundingRadius();
            return pageShape;
        }

        public static ReportItemTypes.Shape Convert(Shape shape)
        {
            var jsonShape = new ReportItemTypes.Shape();
            ReportConverter2.ConvertReportItem(jsonShape, shape);
            jsonShape.ShapeStyle = shape.ShapeStyle ;
            // The rounding radius goes through the shared normalizer rather than being copied
            // directly.
            jsonShape.RoundingRadius = ReportConverter2.NormalizeRoundingRadius(shape.RoundingRadius);
            return jsonShape;
        }
    }
}
