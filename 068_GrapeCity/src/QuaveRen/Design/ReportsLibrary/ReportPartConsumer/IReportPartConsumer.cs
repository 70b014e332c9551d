/*
 * Declares a receiver that accepts report parts from the reports library.
 */
namespace GrapeCity.QuaveRen.Design.ReportsLibrary.ReportPartConsumer
{
    internal interface IReportPartConsumer
    {
        void AddReportPart(ReportsLibraryReportItem reportPart);
    }
}
