/*
 * Defines two enums: one with three dialog kinds, one with web link targets.
 */
using System.Windows.Forms;

using GrapeCity.QuaveRen.Licensing.UI.Resources;

namespace GrapeCity.Licenses.WinForm
{
	enum LicenseDialogKind
	{
		Info,
		Warning,
		Error,
	}

	enum LicenseDialogWebLinkTarget
	{
		/// <summary>
		/// None is zero, so it is the default value of an unset field.
		/// </summary>
		None,
		GotoWebFAQ,
		GotoWebActivation,
		GotoWebShop,
	}
}
