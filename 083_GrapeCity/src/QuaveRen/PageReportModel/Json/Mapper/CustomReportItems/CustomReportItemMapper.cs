/*
 * Routes a custom report item to a design-side mapper chosen by its Type string. BandedList and
 * Calendar have no dedicated mapper and go through the generic serializing mapper.
 */
using System;


namespace GrapeCity.QuaveRen.PageReportModel.Json.Mapper.CustomReportItems
{
	internal static class CustomReportItemMapper
	{
		internal static Design.ReportItem Convert(CustomReportItem cri)
		{
			switch (cri.Type)
			{
				case "BandedList": return DefaultReportItemMapper.Convert(cri);
				case "Barcode": return BarcodeMapper.Convert(cri);
				case "Bullet": return BulletMapper.Convert(cri);
				case "Calendar": return DefaultReportItemMapper.Convert(cri);
				case "FormattedText": return FormattedTextMapper.Convert(cri);
				case "Sparkline": return SparklineMapper.Convert(cri);
				// Any other Type, including null, throws rather than returning null.
				default: throw new Exception(string.Format("CustomReportItem of type '{0}' is not supported.", cri.Type));
			}
		}
	}
}
