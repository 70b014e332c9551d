namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
	/// <summary>
	/// Base of a product's licence; the licence data and its checks are in ProductLicense.
	/// </summary>
	internal abstract class LicenseBase<T>
		where T : LicensedProduct, new()
	{
	}
}
