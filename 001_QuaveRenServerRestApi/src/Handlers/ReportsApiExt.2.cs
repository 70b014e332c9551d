/*
 * Extension helpers that narrow reports by ReportDomain through the IsTemplate flag: one counts
 * documents in a collection, the other filters a sequence of envelopes.
 */
using System.Collections.Generic;
using System.Linq;
using QuaveRen.Server.Documents;
using TeslaDb.Common;
using TeslaDb.Linq;

namespace QuaveRen.Server.RestApi.Handlers
{
	internal static class ReportsApiExt
	{
		/// <summary>
		/// All reads the collection's Count directly; a domain value outside the three cases yields
		/// 0.
		/// </summary>
		internal static int GetReportsCount(this IDocumentCollection<Report> reports, ReportDomain domain = ReportDomain.All)
		{
			var count = 0;
			switch (domain)
			{
				case ReportDomain.All:
					count = reports.Count;
					break;
				case ReportDomain.Reports:
					count = reports.Where(x => x.IsTemplate == false).Count();
					break;
				case ReportDomain.Templates:
					count = reports.Where(x => x.IsTemplate).Count();
					break;
			}

			return count;
		}

	    /// <summary>
	    /// All, or any unlisted value, returns the sequence unchanged; the other cases add a
	    /// deferred Where.
	    /// </summary>
	    internal static IEnumerable<IDocumentEnvelope<Report>> FilterTemplates(this IEnumerable<IDocumentEnvelope<Report>> reports, ReportDomain domain)
	    {
            switch (domain)
            {
                case ReportDomain.Reports:
                    reports = reports.Where(x => x.Value.IsTemplate == false);
                    break;
                case ReportDomain.Templates:
                    reports = reports.Where(x => x.Value.IsTemplate);
                    break;
            }

	        return reports;
	    }
	}
}
