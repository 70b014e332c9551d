/*
 * Turns a report stored on the server into a loaded report object, looked up either by id or by
 * name. Both public methods first fetch the report's metadata to learn its type, and throw
 * ArsReportNotFoundException when none comes back. They then fetch the content stream and hand it,
 * with the type, to ReportDefFromStream. The result is typed as object because it is either a
 * PageReport or a SectionReport.
 */
using System.IO;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.ArsClient.Resources;
using GrapeCity.QuaveRen.Viewer.Win.Ars;

namespace GrapeCity.QuaveRen.ArsClient
{
    public static class ArsRestClientReportingExtenisons
    {
        public static object GetReportDef(this ArsRestClient client, string reportId, int? revisionNumber = null)
        {
            var report = client.GetDocument<ArsReport>(reportId, revisionNumber);
            if (report == null)
                throw new ArsReportNotFoundException();

            var stream = client.GetDocumentContentStream<ArsReport>(reportId);
            return ReportDefFromStream(stream, report.Type);
        }

        /// <summary>
        /// Page reports are read as UTF-8 text and section reports are parsed as XML; any other
        /// report type throws ArsException.
        /// </summary>
        private static object ReportDefFromStream(Stream stream, ArsReportType arsReportType)
        {
            switch (arsReportType)
            {
                case ArsReportType.PageReport:
                    {
                        var report = new PageReport();
                        // ArsResourceLocator.Set is applied before Load, and only page reports
                        // receive it.
                        ArsResourceLocator.Set(report);
                        report.Load(new StreamReader(stream, Encoding.UTF8));
                        return report;
                    }
                case ArsReportType.SectionReport:
                    {
                        var report = new SectionReport();
                        report.LoadLayout(new XmlTextReader(stream));
                        return report;
                    }
                default:
                    throw new ArsException("Unsupported report format");
            }
        }

        public static object GetReportDefByName(this ArsRestClient client, string reportName, int? revisionNumber = null)
        {
            var report = client.GetDocumentByName<ArsReport>(reportName, revisionNumber);
            if (report == null)
                throw new ArsReportNotFoundException();

            // The content is requested by the id that the name lookup returned.
            var stream = client.GetDocumentContentStream<ArsReport>(report.Id);
            return ReportDefFromStream(stream, report.Type);
        }
    }
}
