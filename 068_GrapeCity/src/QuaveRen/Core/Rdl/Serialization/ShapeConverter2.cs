/*
 * Converts shapes between the JSON design and page models, leaving the common report item fields
 * to CustomReportItemConverter and then handling the shape's style and rounding radius. Reading
 * JSON, a missing style falls back to ReportDefaults.ShapeStyle and a missing radius to a new
 * RoundingRadius; writing JSON passes the radius through NormalizeRoundingRadius.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal static class ShapeConverter2
	{
		public static GrapeCity.QuaveRen.PageReportModel.Shape Convert(GrapeCity.QuaveRen.Rdl.Json.Design.Shape shape)
		{
			var pageShape = new GrapeCity.QuaveRen.PageReportModel.Shape();
			CustomReportItemConverter.ConvertReportItem(pageShape, shape);
			pageShape.ShapeStyle = shape.ShapeStyle ?? ReportDefaults.ShapeStyle;
			pageShape.RoundingRadius = shape.RoundingRadius ?? new GrapeCity.QuaveRen.PageReportModel.RoundingRadius();
			return pageShape;
		}

		public static GrapeCity.QuaveRen.Rdl.Json.Design.Shape Convert(GrapeCity.QuaveRen.PageReportModel.Shape shape)
		{
			var jsonShape = new GrapeCity.QuaveRen.Rdl.Json.Design.Shape();
			CustomReportItemConverter.ConvertReportItem(jsonShape, shape);
			jsonShape.ShapeStyle = shape.ShapeStyle;
			jsonShape.RoundingRadius = CustomReportItemConverter.NormalizeRoundingRadius(shape.RoundingRadius);
			return jsonShape;
		}
	}
}
