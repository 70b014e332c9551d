namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	/// <summary>
	/// Base of a license of product T; ProductLicense holds the license data and its checks.
	/// </summary>
	internal abstract class LicenseComponent<T> where T : LicensedProduct, new()
	{
	}
}
