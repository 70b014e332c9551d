using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents band that is part of banded list.
	/// </summary>
	/// <publicapi scope="AROM"/>
	/// <publicapi scope="AROMServer"/>
	[ToolboxItem(false)]
	public sealed class Band :  ReportItem
	{
		/// <summary>
		/// Style, visibility, items and page break are created up front, so the obsolete break
		/// flags can read PageBreak without a null check.
		/// </summary>
		public Band()
		{
			Style = new Style();
			Visibility = new Visibility();
			ReportItems = new ReportItemCollection();
			PageBreak = new PageBreak();
		}

		/// <summary>
		/// Gets or sets the boolean value indicating whether band can expand to accommodate larger items.
		/// </summary>
		/// <publicapi scope="AROM"/>
		/// <publicapi scope="AROMServer"/>
		public bool CanGrow { get; set; }

		/// <summary>
		/// Gets or sets the boolean value indicating whether band can contract to accommodate smaller items.
		/// </summary>
		/// <publicapi scope="AROM"/>
		/// <publicapi scope="AROMServer"/>
		public bool CanShrink { get; set; }

		/// <summary>
		/// Maps onto PageBreak.BreakLocation: setting true keeps an end break by moving to
		/// StartAndEnd, and setting false keeps the end break by dropping back to End.
		/// </summary>
		[Obsolete("Do not use this property, use instead BreakLocation")]
		/// <summary>
		/// Gets or sets the boolean value indicating whether to place each instance of the band on its own page/slide.
		/// </summary>
		/// <publicapi scope="AROM"/>
		/// <publicapi scope="AROMServer"/>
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
					PageBreak.BreakLocation = PageBreak.BreakLocation == BreakLocation.StartAndEnd || PageBreak.BreakLocation == BreakLocation.End ? BreakLocation.End : BreakLocation.None;
			}
		}
		/// <summary>
		/// Mirror of PageBreakAtStart: setting true over Start gives StartAndEnd, and setting false
		/// over StartAndEnd leaves Start.
		/// </summary>
		[Obsolete("Do not use this property, use instead BreakLocation")]
		/// <summary>
		/// Gets or sets the boolean value indicating whether to insert a page/slide break after band.
		/// </summary>
		/// <publicapi scope="AROM"/>
		/// <publicapi scope="AROMServer"/>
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
					PageBreak.BreakLocation = PageBreak.BreakLocation == BreakLocation.StartAndEnd || PageBreak.BreakLocation == BreakLocation.Start ? BreakLocation.Start : BreakLocation.None;
			}
		}

		/// <summary>
		/// Gets or sets properties of page break at the end of band.
		/// </summary>
		/// <publicapi scope="AROM"/>
		/// <publicapi scope="AROMServer"/>
		/// <seealso cref="PageBreak"/>
		public PageBreak PageBreak { get; set; }

		/// <summary>
		/// Gets or sets the boolean value indicating whether report layout renderer should repeat band on new page.
		/// </summary>
		/// <publicapi scope="AROM"/>
		/// <publicapi scope="AROMServer"/>
		public bool RepeatOnNewPage { get; set; }

		/// <summary>
		/// Gets or sets the boolean value indicating whether report layout renderer should place band at the bottom of the page.
		/// </summary>
		/// <publicapi scope="AROM"/>
		/// <publicapi scope="AROMServer"/>
		public bool PrintAtBottom { get; set; }

		/// <summary>
		/// Gets collection of report items that belongs to the band.
		/// </summary>
		public ReportItemCollection ReportItems { get; private set; }
	}
}
