using System.ComponentModel;
using System.Web;

namespace GrapeCity.QuaveRen.Web
{
	/// <summary>
	/// What the report handlers ask of the WebViewer server control (the control itself is in no part).
	/// </summary>
	[LicenseProvider(typeof(GrapeCity.Licenses.Web.QuaveRenWebViewerLicenseProvider))]
	internal static class WebViewer
	{
		/// <summary>
		/// Whether the handler serves the request in the licensed web viewer's context; outside it the handlers
		/// mark their pages as needing the professional edition.
		/// </summary>
		internal static bool IsExtendedContext(HttpContext context, IHttpHandler handler)
		{
			return LicenseManager.IsValid(typeof(WebViewer));
		}
	}
}
