/*
 * String names of the design and PDF export assemblies, the viewer namespaces and the PDF export
 * class.
 */
namespace GrapeCity.QuaveRen.Web.Internal
{
	internal static class ViewerConstants
	{
		public const string WebDesignAssemblyName = "GrapeCity.QuaveRen.Web.Design";

		public const string PdfAssemblyName = "GrapeCity.QuaveRen.Export.Pdf";

		public const string WebViewerDesignNs = "GrapeCity.QuaveRen.Web.Design";

		public const string WebViewerNs = "GrapeCity.QuaveRen.Web";
		public const string PdfExportClass = "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport";

	}
}
