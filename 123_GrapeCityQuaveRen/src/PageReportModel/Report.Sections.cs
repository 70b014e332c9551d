namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// The parts of a report that this version of the report definition adds to the report of
	/// 026's Report.cs: report sections (pages laid out one after another), libraries of shared
	/// report parts, the parts themselves, slicers and the order fixed pages are laid out in.
	/// </summary>
	public sealed partial class Report
	{
		private ReportSectionsCollection _reportSections = new ReportSectionsCollection();

		/// <summary>The report's sections; a report without sections has one body and page.</summary>
		public ReportSectionsCollection ReportSections { get => _reportSections; set => _reportSections = value; }

		/// <summary>The libraries the report takes shared report parts from.</summary>
		public LibrariesCollection Libraries { get; set; } = new LibrariesCollection();

		/// <summary>The report parts the report offers.</summary>
		public ReportPartsCollection ReportParts { get; set; } = new ReportPartsCollection();

		/// <summary>The slicers of the report.</summary>
		public ReportSlicersCollection ReportSlicers { get; set; } = new ReportSlicersCollection();

		/// <summary>The order the items of a fixed page are laid out in.</summary>
		public PagesLayoutOrder LayoutOrder { get; set; }
	}

	/// <summary>The order the items of a fixed page are laid out in.</summary>
	public enum PagesLayoutOrder
	{
		ZOrder,
		Across
	}
}
