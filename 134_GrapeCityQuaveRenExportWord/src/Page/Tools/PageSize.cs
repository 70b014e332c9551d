using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Export.Word.Page.Tools
{
	/// <summary>
	/// The Word page's size (written from its callers): the settings' PageWidth and PageHeight
	/// where they are set and the layout is not the report's fixed one, else the report's own.
	/// </summary>
	internal struct PageSize
	{
		public PageSize(IReport report, Settings settings)
		{
			var own = settings == null || settings.FixedPageLayout;
			Width = own || string.IsNullOrEmpty(settings.PageWidth) ? report.PageWidth : new Length(settings.PageWidth);
			Height = own || string.IsNullOrEmpty(settings.PageHeight) ? report.PageHeight : new Length(settings.PageHeight);
		}

		public Length Width { get; }

		public Length Height { get; }
	}
}
