/*
 * Describes one grouping level of a banded list, with its own header and footer bands and paging
 * flags.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
	internal sealed class BandedListGroup : ReportComponent
	{
		/// <summary>
		/// Only Visibility is created; Header and Footer start null.
		/// </summary>
		public BandedListGroup()
		{
			this.Visibility = new Visibility();
		}

		public bool PageBreakAtStart { get; set; }
		public bool PageBreakAtEnd { get; set; }
		public bool PreventOrphanedHeader { get; set; }
		public bool PreventOrphanedFooter { get; set; }
		public bool NewSection { get; set; }
		public bool KeepTogether { get; set; }

		public string Name { get; set; }
		public Band Header { get; set; }
		public Band Footer { get; set; }
		public Visibility Visibility { get; set; }
	}
}
