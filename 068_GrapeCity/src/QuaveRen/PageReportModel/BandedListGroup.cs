using System;
using System.Collections.Generic;

using GrapeCity.QuaveRen.PageReportModel;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Group of a banded list; the loader builds one for each child element of Groups in the config
	/// XML.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class BandedListGroup : ReportComponent
	{
		/// <summary>
		/// Initializes an instance of the List group class.
		/// </summary>
		public BandedListGroup()
		{
			// Starts with an empty Visibility so the group is never left without one; the loader
			// replaces it when the config has a Visibility element.
			this.Visibility = new Visibility();
		}

		/// <summary>
		/// Gets or sets a Boolean value indicating whether a page break occurs
		/// before each group instance. The default is False.
		/// </summary>
		public bool PageBreakAtStart { get; set; }
		/// <summary>
		/// Gets or sets a Boolean value indicating whether a page break occurs after each group instance.
		/// The default is False.
		/// </summary>
		public bool PageBreakAtEnd { get; set; }

		/// <summary>
		/// Gets or sets a Boolean value indicating whether the group header must
		/// print with at least one row of the group. The default is False.
		/// </summary>
		public bool PreventOrphanedHeader { get; set; }
		/// <summary>
		/// Gets or sets a Boolean value indicating whether the group footer must
		/// print with at least one row of the group. The default value is False.
		/// </summary>
		public bool PreventOrphanedFooter { get; set; }

		public bool NewSection { get; set; }

		public bool KeepTogether { get; set; }

		public string Name { get; set; }

		/// <summary>
		/// Null when the config has no HeaderBand or FooterBand element; when present, the loader
		/// names these bands "header" and "footer".
		/// </summary>
		public Band Header { get; set; }
		public Band Footer { get; set; }

		/// <summary>
		/// Specifies the conditions under which the group header and detail row
		/// are hidden.
		/// </summary>
		public Visibility Visibility { get; set; }
	}
}
