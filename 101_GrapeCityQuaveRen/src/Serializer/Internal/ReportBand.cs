/*
 * Models one band of a banded list: a report item with grow, shrink, page-break, repeat and
 * print-at-bottom flags, plus the report items it contains. The constructor creates Style,
 * Visibility and an empty ReportItems collection, so Visibility, which BandedListConverter reads
 * without a null check, is set on every new band.
 */
using GrapeCity.QuaveRen.Serializer.Internal;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
	internal class ReportBand : GrapeCity.QuaveRen.PageReportModel.ReportItem
	{
		public ReportBand()
		{
			Style = new GrapeCity.QuaveRen.PageReportModel.Style();
			Visibility = new GrapeCity.QuaveRen.PageReportModel.Visibility();
			ReportItems = new GrapeCity.QuaveRen.PageReportModel.ReportItemCollection();
		}

		public bool CanGrow { get; set; }

		public bool CanShrink { get; set; }

		public bool PageBreakAtStart { get; set; }

		public bool PageBreakAtEnd { get; set; }

		public bool RepeatOnNewPage { get; set; }

		public bool PrintAtBottom { get; set; }

		public GrapeCity.QuaveRen.PageReportModel.ReportItemCollection ReportItems { get; private set; }
	}
}
