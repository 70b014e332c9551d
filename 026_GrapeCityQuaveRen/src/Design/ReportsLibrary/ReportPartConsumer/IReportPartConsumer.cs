
namespace GrapeCity.QuaveRen.Design.ReportsLibrary.ReportPartConsumer
{
    /// <summary>
    /// Receives report parts from the reports library.
    /// </summary>
    internal interface IReportPartConsumer
    {
        /// <summary>
        /// Consume a report part item
        /// </summary>
        /// <param name="reportPart">The report part.</param>
        void AddReportPart(ReportsLibraryReportItem reportPart);
    }
}
