using System;
using System.ComponentModel;

using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the top, bottom, and middle portions of a report.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class Band : ReportItem
	{
		/// <summary>
		/// Creates a new instance of the Band class that has default settings.
		/// </summary>
		public Band()
		{
			// Every member starts non-null, so callers can set style, visibility and items without
			// checking for null first.
			Style = new Style();
			this.Visibility = new Visibility();
			// ReportItems has a private setter; items are added to this collection, never swapped
			// for a new one.
			this.ReportItems = new ReportItemCollection();
		}

		/// <summary>
		/// Specifies whether report items in the band can grow to fit the data.
		/// </summary>
		public bool CanGrow { get; set; }
		/// <summary>
		/// Gets or sets a Boolean value that indicates whether a report item in a band can shrink if you decrease the size of the report item or if the data does not require the report item size to remain same size.
		/// </summary>
		public bool CanShrink { get; set; }

		/// <summary>
		/// Gets or sets a Boolean value indicating whether a page break should occur before the band.
		/// </summary>
		public bool PageBreakAtStart { get; set; }

		/// <summary>
		/// Gets or sets a Boolean value that indicates whether a page break should be applied after the band.
		/// </summary>
		public bool PageBreakAtEnd { get; set; }

		/// <summary>
		/// Gets or sets a Boolean value that indicates whether to repeat the contents of the band on a new page if the contents span more than one page.
		/// </summary>
		public bool RepeatOnNewPage { get; set; }

		/// <summary>
		/// Gets or sets a Boolean value that indicates whether the report item is printed only at the bottom of the page.
		/// </summary>
		public bool PrintAtBottom { get; set; }

		/// <summary>
		/// Gets the collection of report items in the band.
		/// </summary>
		public ReportItemCollection ReportItems { get; private set; }
	}
}
