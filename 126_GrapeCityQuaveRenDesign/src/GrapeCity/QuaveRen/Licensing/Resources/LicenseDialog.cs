/*
 * Two enums: the severity of a license dialog, and the web target it links to, with None meaning
 * no link.
 */
namespace GrapeCity.QuaveRen.Licensing.Resources
{
    internal enum LicenseDialogKind
    {
        Info,
        Warning,
        Error
    }

    internal enum LicenseDialogWebLinkTarget
    {
        None,
        GotoWebFAQ,
        GotoWebActivation,
        GotoWebShop
    }
}
