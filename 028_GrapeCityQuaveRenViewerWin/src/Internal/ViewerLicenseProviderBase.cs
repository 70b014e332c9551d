/*
 * Empty base that puts viewer license providers on LicenseHost<ViewerLicenseProvider>.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Internal
{
	internal abstract class ViewerLicenseProviderBase : LicenseHost<ViewerLicenseProvider>
	{
	}
}
