using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents properties of banded list group.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class BandedListGroup :  ReportComponent
	{
		/// <summary>
		/// PageBreak is created here because the obsolete break flags read it directly.
		/// </summary>
		public BandedListGroup()
		{
			Visibility = new Visibility();
			PageBreak = new PageBreak();
		}

		/// <summary>
		/// Setting this true keeps an end break by using StartAndEnd; setting it false drops only
		/// the start side.
		/// </summary>
		[Obsolete("Do not use this property, use instead BreakLocation")]
		/// <summary>
		/// Gets or sets the boolean value indicating whether to place each instance of the banded list on its own page/slide.
		/// </summary>
		public bool PageBreakAtStart
		{
			get
			{
				return PageBreak.BreakLocation == BreakLocation.Start || PageBreak.BreakLocation == BreakLocation.StartAndEnd;
			}
			set
			{
				if (value)
					PageBreak.BreakLocation = PageBreak.BreakLocation == BreakLocation.End ? BreakLocation.StartAndEnd : BreakLocation.Start;
				else
					PageBreak.BreakLocation = PageBreak.BreakLocation == BreakLocation.StartAndEnd ? BreakLocation.End : PageBreak.BreakLocation == BreakLocation.Start ? BreakLocation.None : PageBreak.BreakLocation;
			}
		}
		/// <summary>
		/// Setting this true keeps a start break by using StartAndEnd; setting it false drops only
		/// the end side.
		/// </summary>
		[Obsolete("Do not use this property, use instead BreakLocation")]
		/// <summary>
		/// Gets or sets the boolean value indicating whether to insert a page/slide break after banded list.
		/// </summary>
		public bool PageBreakAtEnd
		{
			get
			{
				return PageBreak.BreakLocation == BreakLocation.End || PageBreak.BreakLocation == BreakLocation.StartAndEnd;
			}
			set
			{
				if (value)
					PageBreak.BreakLocation = PageBreak.BreakLocation == BreakLocation.Start ? BreakLocation.StartAndEnd : BreakLocation.End;
				else
					PageBreak.BreakLocation = PageBreak.BreakLocation == BreakLocation.StartAndEnd ? BreakLocation.Start : PageBreak.BreakLocation == BreakLocation.End ? BreakLocation.None : PageBreak.BreakLocation;
			}
		}

		/// <summary>
		/// Gets or sets properties of page break at the banded list.
		/// </summary>
		public PageBreak PageBreak { get; set; }

		/// <summary>
		/// Gets or sets the boolean value that indicates whether a consumer should seek to prevent scenarios which produce an orphaned header.
		/// </summary>
		public bool PreventOrphanedHeader { get; set; }

		/// <summary>
		/// Gets or sets the boolean value that indicates whether a consumer should seek to prevent scenarios which produce an orphaned footer.
		/// </summary>
		public bool PreventOrphanedFooter { get; set; }

		/// <summary>
		/// Gets or sets the boolean value indicating whether banded list group denotes a new report section for a page.
		/// </summary>
		public bool NewSection { get; set; }

		/// <summary>
		/// Gets or sets the boolean value indicating whether to keep the group together on one page.
		/// </summary>
		public bool KeepTogether { get; set; }
		/// <summary>
		/// Gets or sets the name of banded list group.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the header of the banded list group.
		/// </summary>
		public Band Header { get; set; }

		/// <summary>
		/// Gets or sets the footer of the banded list group.
		/// </summary>
		public Band Footer { get; set; }

		/// <summary>
		/// Gets or sets properties of visibility of banded list group.
		/// </summary>
		public Visibility Visibility { get; set; }
	}
}
