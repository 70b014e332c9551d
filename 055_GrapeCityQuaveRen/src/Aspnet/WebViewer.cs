using System.ComponentModel;
using GrapeCity.Licenses;
using GrapeCity.Licenses.Web;

namespace GrapeCity.QuaveRen.Aspnet
{
	/// <summary>
	/// Displays a report in web browser.
	/// </summary>
	[LicenseProvider(typeof(QuaveRenWebViewerLicenseProvider))]
	public class WebViewer
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="WebViewer" /> class.
		/// </summary>
		public WebViewer()
		{
			// Fails construction unless a valid licence is found through the provider named in the
			// LicenseProvider attribute on this class.
			LicenseManager.Validate(typeof(WebViewer));
		}
	}
}
