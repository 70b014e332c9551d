using GrapeCity.QuaveRen.ArsClient.Resources;
using GrapeCity.QuaveRen.Viewer.Win.Ars;

namespace GrapeCity.QuaveRen.ArsClient
{
    /// <summary>
    /// Thrown when a requested report was not found on the server
    /// </summary>
    public class ArsReportNotFoundException : ArsException
    {
        public ArsReportNotFoundException()
            : base(ArsErrors.ReportNotFound)
        {
        }
    }
}
