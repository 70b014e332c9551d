/*
 * Picks the design-model mapper for a page model CustomReportItem from its Type string.
 */
namespace GrapeCity.QuaveRen.Rdl.Json.Mapper.CustomReportItems
{
	using System;
	using ReportItem = Design.ReportItem;
	using CustomReportItemR = PageReportModel.CustomReportItem;

	internal static class CustomReportItemMapper
	{
		internal static ReportItem Convert(CustomReportItemR cri)
		{
			// The match is exact and case-sensitive; a Calendar goes to the generic
			// DefaultReportItemMapper, and any other Type, null included, reaches the exception
			// below with the type in its message.
			switch (cri.Type)
			{
				case "BandedList":
					return BandedListMapper.Convert(cri);
				case "Barcode":
					return BarcodeMapper.Convert(cri);
				case "Bullet":
					return BulletMapper.Convert(cri);
				case "Calendar":
					return DefaultReportItemMapper.Convert(cri);
				case "FormattedText":
					return FormattedTextMapper.Convert(cri);
				case "InputField":
					return InputFieldMapper.Convert(cri);
				case "Sparkline":
					return SparklineMapper.Convert(cri);
				case "ContentPlaceHolder":
					return ContentPlaceHolderMapper.Convert(cri);
			}

			throw new Exception($"CustomReportItem of type '{cri.Type}' is not supported.");
		}
	}
}
