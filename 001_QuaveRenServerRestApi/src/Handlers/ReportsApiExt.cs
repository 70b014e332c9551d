/*
 * Counts or filters report documents by whether they are templates, chosen by a ReportDomain
 * value. GetReportsCount works on the document collection, while FilterTemplates narrows a
 * sequence of envelopes already fetched. Both apply no filter for ReportDomain.All.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeslaDb.Common;
using TeslaDb.Linq;

namespace QuaveRen.Server.RestApi.Handlers
{
    internal static class ReportsApiExt
    {
        internal static int GetReportsCount(this IDocumentCollection<Documents.Report> reports, ReportDomain domain = ReportDomain.All)
        {
            // Stays 0 for any domain value not matched below.
            var count = 0;
            switch (domain)
            {
                case ReportDomain.All:
                    // Uses the collection's own Count rather than enumerating documents.
                    count = reports.Count;
                    break;
                case ReportDomain.Reports:
                    count = reports.Where(x => !x.IsTemplate).Count();
                    break;
                case ReportDomain.Templates:
                    count = reports.Where(x => x.IsTemplate).Count();
                    break;
            }

            return count;
        }

        internal static IEnumerable<IDocumentEnvelope<Documents.Report>> FilterTemplates(this IEnumerable<IDocumentEnvelope<Documents.Report>> reports, ReportDomain domain)
        {
            switch (domain)
            {
                case ReportDomain.Reports:
                    // Deferred: the predicate runs only when the caller enumerates the result.
                    reports = reports.Where(x => !x.Value.IsTemplate);
                    break;
                case ReportDomain.Templates:
                    reports = reports.Where(x => x.Value.IsTemplate);
                    break;
            }

            // For All or any unmatched value, the input sequence is returned unchanged.
            return reports;
        }
    }
}
