/*
 * Holds one group level of a banded list: its name, page-break, orphan-control, new-section and
 * keep-together flags, and optional header and footer bands. The constructor creates Visibility,
 * so it is non-null, while Header and Footer start null.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
	internal class BandedGroup : ReportComponent
	{
		public BandedGroup()
		{
			Visibility = new GrapeCity.QuaveRen.PageReportModel.Visibility();
		}

		public bool PageBreakAtStart { get; set; }

		public bool PageBreakAtEnd { get; set; }

		public bool PreventOrphanedHeader { get; set; }

		public bool PreventOrphanedFooter { get; set; }

		public bool NewSection { get; set; }

		public bool KeepTogether { get; set; }

		public string Name { get; set; }

		public ReportBand Header { get; set; }

		public ReportBand Footer { get; set; }

		public GrapeCity.QuaveRen.PageReportModel.Visibility Visibility { get; set; }
	}
}
