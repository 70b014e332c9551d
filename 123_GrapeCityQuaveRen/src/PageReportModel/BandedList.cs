using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the banded list report item.
	/// </summary>
	/// <exclude/>
	[ToolboxItem(false)]
	public sealed class BandedList :  ReportItem
	{
		/// <summary>
		/// Gets or sets custom data that can be used to provide rendering extenders, such as special features for maps.
		/// </summary>
		public CustomData CustomData { get; set; }

		/// <summary>
		/// Gets or sets a Boolean value indicating whether subsequent items are rendered on a new page.
		/// </summary>
		public bool PageBreakAtStart { get; set; }

		/// <summary>
		/// Gets or sets a Boolean value indicating whether the renderer inserts a page break after the item.
		/// </summary>
		public bool PageBreakAtEnd { get; set; }

		/// <summary>
		/// Gets or sets a value which determines whether a new page is started for the banded list and all its children.
		/// </summary>
		public StartNewPage NewPage { get; set; }

		/// <summary>
		/// Gets or sets a Boolean value that indicates whether a consumer should seek to prevent scenarios which produce an orphaned header.
		/// </summary>
		public bool PreventOrphanedHeader { get; set; }

		/// <summary>
		/// Gets or sets a Boolean value that indicates whether a consumer should seek to prevent scenarios which produce an orphaned footer.
		/// </summary>
		public bool PreventOrphanedFooter { get; set; }

		/// <summary>
		/// Gets or sets an attribute to denote a new report section for a page.
		/// </summary>
		public bool NewSection { get; set; }

		/// <summary>
		/// Gets or sets the fixed width of the banded list.
		/// </summary>
		public Length FixedWidth { get; set; }

		/// <summary>
		/// Gets or sets the fixed height of the banded list.
		/// </summary>
		public Length FixedHeight { get; set; }

		/// <summary>
		/// Gets or sets the HTML overflow property setting.
		/// </summary>
		public string OverflowName { get; set; }

		/// <summary>
		/// Gets or sets the header of the banded list.
		/// </summary>
		public Band Header { get; set; }

		/// <summary>
		/// Gets or sets the footer of the banded list.
		/// </summary>
		public Band Footer { get; set; }

		/// <summary>
		/// Gets or sets the details of the banded list.
		/// </summary>
		public Band Details { get; set; }

		/// <summary>
		/// Gets list of banded list groups.
		/// </summary>
		public List<BandedListGroup> Groups { get; private set; }

		/// <summary>
		/// Groups starts empty and can't be replaced, only changed in place.
		/// </summary>
		public BandedList()
		{
			Groups = new List<BandedListGroup>();
		}
	}
}
