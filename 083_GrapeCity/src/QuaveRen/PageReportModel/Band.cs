/*
 * Describes a band of report items with growth, page-break, repeat and print-at-bottom flags; the
 * constructor creates Style, Visibility and the item collection, so a new band starts with none of
 * them null.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	internal sealed class Band : ReportItem
	{
		public Band()
		{
			this.Style = new Style();
			this.Visibility = new Visibility();
			ReportItems = new ReportItemCollection();
		}

		public bool CanGrow { get; set; }
		public bool CanShrink { get; set; }
		public bool PageBreakAtStart { get; set; }
		public bool PageBreakAtEnd { get; set; }
		public bool RepeatOnNewPage { get; set; }
		public bool PrintAtBottom { get; set; }

		/// <summary>
		/// Assigned only in the constructor.
		/// </summary>
		public ReportItemCollection ReportItems { get; private set; }
	}
}
