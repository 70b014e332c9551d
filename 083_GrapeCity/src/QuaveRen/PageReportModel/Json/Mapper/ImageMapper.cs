/*
 * Copies image properties between the model Image and the design Image. ConvertReportItem then
 * handles the properties shared by all report items, after the image-specific ones are set.
 */
namespace GrapeCity.QuaveRen.PageReportModel.Json.Mapper
{
	internal static class ImageMapper
	{
		public static Design.Image Convert(Image image)
		{
			var result = new Design.Image
			{
				HorizontalAlignment = image.HorizontalAlignment,
				VerticalAlignment = image.VerticalAlignment,
				MIMEType = image.MIMEType,
				Sizing = image.Sizing,
				Source = image.Source,
				Value = image.Value,
			};
			MapHelper.ConvertReportItem(result, image);
			return result;
		}

		public static Image Convert(Design.Image image)
		{
			// Design-side values may be null. A null alignment, Sizing or Source takes its value
			// from Defaults, and a null MIMEType or Value becomes the empty expression.
			var result = new Image
			{
				HorizontalAlignment = image.HorizontalAlignment ?? Defaults.HorizontalAlignment,
				VerticalAlignment = image.VerticalAlignment ?? Defaults.VerticalAlignment,
				MIMEType = image.MIMEType ?? GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.EmptyString,
				Sizing = image.Sizing ?? Defaults.Sizing,
				Source = image.Source ?? Defaults.Source,
				Value = image.Value ?? GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.EmptyString,
			};
			MapHelper.ConvertReportItem(result, image);
			return result;
		}
	}
}
