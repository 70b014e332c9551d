using System;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer
{
    /// <summary>
    /// Reports service couldn't locate the report. Handled by <see cref="ReportingApi"/>(automatically);
    /// </summary>
    public class ReportNotFoundException : Exception { }
}
