/*
 * Two enums for a license dialog, both hidden from IntelliSense: its severity kind, and which web
 * destination it targets, with None as 0.
 */
using System.ComponentModel;

namespace GrapeCity.Common.Resources
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum LicenseDialogKind
    {
        Info = 0,
        Warning = 1,
        Error = 2
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum LicenseDialogWebLinkTarget
    {
        None = 0,
        GotoWebFAQ = 1,
        GotoWebActivation = 2,
        GotoWebShop = 3
    }
}
