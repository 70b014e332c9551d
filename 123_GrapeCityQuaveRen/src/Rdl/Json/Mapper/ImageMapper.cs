/*
 * Converts images both ways between the page report model and the designer model, copying seven
 * properties and leaving the common report-item properties to MapHelper.ConvertReportItem.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using Image = GrapeCity.QuaveRen.PageReportModel.Image;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
	internal static class ImageMapper
	{
		public static Design.Image Convert(Image image)
		{
			var designerImage = new Design.Image()
			{
				AccessibleDescription = image.AccessibleDescription,
				HorizontalAlignment = image.HorizontalAlignment,
				VerticalAlignment = image.VerticalAlignment,
				MIMEType = image.MIMEType,
				Sizing = image.Sizing,
				Source = image.Source,
				Value = image.Value
			};

			MapHelper.ConvertReportItem(designerImage, image);
			return designerImage;
		}
		public static Image Convert(Design.Image image)
		{
			// Toward the model, null alignment, sizing and source fall back to Defaults (Left,
			// Top, AutoSize, External), while null description, MIME type and value become empty
			// expressions.
			var romImage = new Image()
			{
				AccessibleDescription = image.AccessibleDescription ?? ExpressionInfo.EmptyString,
				HorizontalAlignment = image.HorizontalAlignment ?? Defaults.HorizontalAlignment,
				VerticalAlignment = image.VerticalAlignment ?? Defaults.VerticalAlignment,
				MIMEType = image.MIMEType ?? ExpressionInfo.EmptyString,
				Sizing = image.Sizing ?? Defaults.Sizing,
				Source = image.Source ?? Defaults.Source,
				Value = image.Value ?? ExpressionInfo.EmptyString,
			};
			MapHelper.ConvertReportItem(romImage, image);
			return romImage;
		}
	}
}
