/*
 * Enumerations for license key kinds, web link targets on the license dialog, and dialog severity.
 */
namespace GrapeCity.Licenses {
	enum KeyType
	{
		Unknown = -1,
		Standard = 0,
		Trial = 1,
		Pro = 2,
		Upgrade = 3
	}

	enum LicenseDialogWebLinkTarget
	{
		None,
		GotoWebFAQ,
		GotoWebActivation,
		GotoWebShop
	}

	enum LicenseDialogKind
	{
		Info,
		Warning,
		Error
	}
}
