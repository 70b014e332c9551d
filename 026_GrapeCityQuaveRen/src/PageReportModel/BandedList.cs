using System.ComponentModel;
using System.Collections.Generic;


namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Kept out of the Visual Studio toolbox.
	/// </summary>
	[ToolboxItem( false )]
	public sealed class BandedList : ReportItem
	{

	  /// <summary>
	  /// Groups and CustomProperties are created here and have private setters, so callers fill the
	  /// existing collections instead of replacing them.
	  /// </summary>
	  public BandedList()
		{
			this.Groups = new List<BandedListGroup>();
			this.CustomProperties = new CustomPropertyDefinitionCollection();
		}

		/// <summary>
		/// Data element for report item styling properties
		/// </summary>
		/// <remarks>
		/// https://msdn.microsoft.com/en-us/library/ms153551(v=sql.120).aspx
		/// </remarks>
		public CustomData CustomData { get; set; }

		/// <summary>
		/// Collection of customized report item properties
		/// </summary>
		/// <remarks>
		/// https://msdn.microsoft.com/en-us/library/ms155907(v=sql.120).aspx
		/// </remarks>
		public CustomPropertyDefinitionCollection CustomProperties { get; private set; }

		/// <summary>
		/// Indicates whether there is a page break at the beginning of each instance of this element in the report
		/// </summary>
		/// <remarks>
		/// https://msdn.microsoft.com/en-us/library/ms155870(v=sql.120).aspx
		/// </remarks>
		public bool PageBreakAtStart { get; set; }

		/// <summary>
		/// Indicates whether there is a page break at the end of each instance of this element in the report
		/// </summary>
		/// <remarks>
		/// https://msdn.microsoft.com/en-us/library/ms155766(v=sql.120).aspx
		/// </remarks>
		public bool PageBreakAtEnd { get; set; }

		/// <summary>
		/// Indicates whether the header will always be on the same page with details.
		/// </summary>
		/// <remarks>
		/// https://msdn.microsoft.com/en-us/library/ms154761(v=sql.120).aspx
		/// </remarks>
		public bool PreventOrphanedHeader { get; set; }

		/// <summary>
		/// Indicates whether the footer will always be on the same page with details.
		/// </summary>
		/// <remarks>
		/// https://msdn.microsoft.com/en-us/library/ms154963(v=sql.120).aspx
		/// </remarks>
		public bool PreventOrphanedFooter { get; set; }

		/// <summary>
		/// Specifies whether headers and footers should apply to semantic groups
		/// </summary>
		public bool NewSection { get; set; }

		public Length FixedWidth { get; set; }
		public Length FixedHeight { get; set; }

		/// <summary>
		/// Global name of this item’s overflow sibling.
		/// </summary>
		/// <remarks>
		/// https://msdn.microsoft.com/en-us/library/ms155694(v=sql.120).aspx
		/// </remarks>
		public string OverflowName { get; set; }

		/// <summary>
		/// Report Item's header.
		/// </summary>
		public Band Header { get; set; }

		/// <summary>
		/// Report Item's footer.
		/// </summary>
		public Band Footer { get; set; }

		/// <summary>
		/// Report item details or actual data.
		/// </summary>
		public Band Details { get; set; }

		/// <summary>
		/// Report Item's groups collection
		/// </summary>
		public List<BandedListGroup> Groups { get; private set; }
	}
}
