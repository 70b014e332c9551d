namespace GrapeCity.QuaveRen.PageReportModel.Json.Mapper
{
	/// <summary>
	/// Maps the Shape report item of the Design namespace
	/// to the one of the report definition
	/// and vice versa.
	/// </summary>
	internal static class ShapeMapper
	{
		/// <summary>
		/// An unset shape style falls back to the default, and an unset radius falls back to a new
		/// RoundingRadius.
		/// </summary>
		public static Shape Convert(Design.Shape shape)
		{
			var result = new Shape();
			MapHelper.ConvertReportItem(result, shape);
			result.ShapeStyle = shape.ShapeStyle ?? Defaults.ShapeStyle;
			result.RoundingRadius = shape.RoundingRadius ?? new RoundingRadius();
			return result;
		}

		public static Design.Shape Convert(Shape shape)
		{
			var result = new Design.Shape();
			MapHelper.ConvertReportItem(result, shape);
			result.ShapeStyle = shape.ShapeStyle;
			// Normalized so that an empty radius maps back the same way as the other items.
			result.RoundingRadius = MapHelper.NormalizeRoundingRadius(shape.RoundingRadius);
			return result;
		}
	}
}
