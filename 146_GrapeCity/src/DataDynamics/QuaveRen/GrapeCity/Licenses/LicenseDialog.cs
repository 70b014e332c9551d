/*
 * Two enums describe a license dialog: the web link target, None included, and the severity level
 * (information, warning or error).
 */
using System.Windows;
using GrapeCity.QuaveRen;
using GrapeCity.Licenses;

namespace DataDynamics.QuaveRen.GrapeCity.Licenses
{
    enum LicenseDialogWebLinkTarget
    {
        None,
        GotoWebFAQ,
        GotoWebActivation,
        GotoWebShop,
        GoForRuntimeLicense
    };

    enum LicenseDialogKind
    {
        Info,
        Warning,
        Error
    }
}
