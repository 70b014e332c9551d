namespace GrapeCity.QuaveRen.PageReportModel
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// Represents a collection of report sections.
    /// </summary>
    public class ReportSectionsCollection : ObservableCollection<ReportSection>
    {
    }
}
