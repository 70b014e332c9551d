/*
 * Declares four internal link targets; None is zero, the default value.
 */
namespace GrapeCity.Licenses
{
	internal enum LicenseDialogWebLinkTarget
	{
		None,
		GotoWebFAQ,
		GotoWebActivation,
		GotoWebShop,
	}
}
