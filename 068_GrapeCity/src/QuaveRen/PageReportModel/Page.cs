/*
 * A page container with its own style, whose Site falls back to the parent's; assigning Site does
 * nothing.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[ToolboxItem(false)]
	public sealed class Page : ReportComponentContainer, IRdlContainer
	{
		public Page()
		{
			Style = new Style();
		}

		public Style Style { get; set; }

		public new ISite Site
		{
			get { return base.Site ?? Parent?.Site; }
			set { }
		}

		public bool ThrowIfPlaceHoldersEmpty { get; set; }
	}
}
