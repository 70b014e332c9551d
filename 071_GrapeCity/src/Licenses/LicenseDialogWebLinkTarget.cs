/*
 * Web link targets for a license dialog; None is the zero value.
 */
namespace GrapeCity.Licenses
{
    enum LicenseDialogWebLinkTarget
    {
        None, GotoWebFAQ, GotoWebActivation, GotoWebShop
    }
}
