/*
 * Declares three internal kinds, Info, Warning and Error, valued zero to two.
 */
namespace GrapeCity.Licenses
{
	internal enum LicenseDialogKind
	{
		Info,
		Warning,
		Error,
	}
}
