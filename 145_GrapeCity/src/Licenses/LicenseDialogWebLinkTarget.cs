/*
 * Web link choices for a license dialog; None means no link.
 */
namespace GrapeCity.Licenses
{
    internal enum LicenseDialogWebLinkTarget
    {
        None,
        GotoWebFAQ,
        GotoWebActivation,
        GotoWebShop
    }
}
