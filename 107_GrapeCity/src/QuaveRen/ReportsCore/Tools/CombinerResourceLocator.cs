using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
    /// <summary>
    /// Serves resources for a combined report: a name of a registered report yields that report's
    /// RDL, otherwise each report's own locator is tried in order.
    /// </summary>
    internal class CombinerResourceLocator : ResourceLocator
    {
        private readonly Dictionary<string, PageReport> _reports = new Dictionary<string, PageReport>();

        public override Resource GetResource(ResourceInfo resourceInfo)
        {
            if (_reports.TryGetValue(resourceInfo.Name, out var report))
            {
                return new Resource(new MemoryStream(Encoding.UTF8.GetBytes(report.ToRdlString())));
            }

            foreach (var pageReport in _reports.Values)
            {
                if (pageReport.ResourceLocator == null)
                {
                    continue;
                }
                var result = pageReport.ResourceLocator.GetResource(resourceInfo);
                if (result.Value != null)
                {
                    return result;
                }
            }

            // Not found is a Resource with a null value, never null itself.
            return new Resource(null);
        }

        internal void AddReport(string reportName, PageReport report)
        {
            // The first report registered under a name wins; later ones are ignored.
            if (!_reports.ContainsKey(reportName))
            {
                _reports.Add(reportName, report);
            }

            // root report BaseUri could be broken because of how uris are joined (part of path is always lost):
            // "http://domain/reports/Invoices.rdlx" + "xyz/qwerty" => "http://domain/reports/qwerty"
            // for the sake of consistency it is preferred to take BaseUri from a subreport without wasting it on
            // unused "external" part.
            if (BaseUri == null)
            {
                if (report.ResourceLocator?.BaseUri != null)
                {
                    BaseUri = report.ResourceLocator.BaseUri;
                }
            }
        }

        /// <summary>
        /// Subreports resolve against their own report's locator when it has one, otherwise against
        /// this combiner.
        /// </summary>
        public override ResourceLocator Fork(string subreportName)
        {
            if (_reports.TryGetValue(subreportName, out var report) && report.ResourceLocator != null)
            {
                return report.ResourceLocator;
            }
            return this;
        }
    }
}
