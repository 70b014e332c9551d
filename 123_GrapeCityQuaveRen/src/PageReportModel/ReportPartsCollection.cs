using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a collection of <see cref="ReportPart"/> instances.
    /// </summary>
    public sealed class ReportPartsCollection : Collection<ReportPart>
    {
    }
}
