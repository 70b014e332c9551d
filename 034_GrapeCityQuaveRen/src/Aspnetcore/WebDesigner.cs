/*
 * Each WebDesigner construction runs LicenseManager validation against the provider named in its
 * attribute.
 */
using System.ComponentModel;
using GrapeCity.Licenses.Web;

namespace GrapeCity.QuaveRen.Aspnetcore
{
	[LicenseProvider(typeof(QuaveRenWebDesignerLicenseProvider))]
	public class WebDesigner
	{
		public WebDesigner()
		{
			LicenseManager.Validate(typeof(WebDesigner));
		}
	}
}
