/*
 * Report kinds passed to NewReport; Rdl is obsolete, so any reference to it produces a warning.
 */
using System;

namespace GrapeCity.QuaveRen.Design
{
    public enum DesignerReportType
    {
        Section,
        Page,
        [Obsolete("This DesignerReportType should not be used and will be removed in a future release.")]
        Rdl,
        RdlMultiSection,
        RdlDashboard
    }
}
