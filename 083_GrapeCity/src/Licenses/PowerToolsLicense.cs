/*
 * Defines the dialog severity levels and web link targets that LicenseResource picks from a
 * license's state.
 */
namespace GrapeCity.Licenses {
    using SmartAssembly.Attributes;
    using System.Runtime.Serialization.Json;

    enum LicenseDialogKind {
        Info = 0,
        Warning = 1,
        Error = 2
    }

    enum LicenseDialogWebLinkTarget {
        None = 0,
        GotoWebFAQ = 1,
        GotoWebActivation = 2,
        GotoWebShop = 3
    }
}
