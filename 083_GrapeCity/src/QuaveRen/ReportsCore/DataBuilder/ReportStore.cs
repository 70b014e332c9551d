/*
 * Holds the lookup tables that a report build shares: page reports by name, subreports and
 * original report items mapped to their page report or internal definition, plus sort-item and
 * toggle state. The Register calls fill the tables during the build, and the GetPageReport and
 * GetInternalDefinition calls read them back, returning null when nothing was registered. Fork
 * gives a nested report the same three dictionaries, so a registration made through either store
 * is seen by both. Toggle state is shared only when the page report GUID is already known.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
    internal sealed class ReportStore
    {
        /// <summary>
        /// Names compare ordinally, so "Rpt1" and "rpt1" are separate keys.
        /// </summary>
        private readonly IDictionary<string, PageReport> _pageReports = new Dictionary<string, PageReport>(StringComparer.Ordinal);
        private readonly IDictionary<Subreport, PageReport> _subReports = new Dictionary<Subreport, PageReport>(new ObjectRefComparer<Subreport>());
        private readonly IDictionary<ReportItem, object> _internalDefinitions = new Dictionary<ReportItem, object>(new ObjectRefComparer<ReportItem>());

        internal readonly SortItemStore SortItems = new SortItemStore();
        internal readonly ToggleMap ToggleMap = new ToggleMap();

        public ReportStore() { }

        /// <summary>
        /// Field initializers still run here, so a fork gets a fresh SortItemStore and
        /// IsInteractive starts false. Only the three dictionaries and the chosen ToggleMap are
        /// carried over.
        /// </summary>
        private ReportStore(IDictionary<string, PageReport> pageReports, IDictionary<Subreport, PageReport> subReports,
            IDictionary<ReportItem, object> internalDefinitions, ToggleMap toggleMap) {
            _pageReports = pageReports;
            _subReports = subReports;
            _internalDefinitions = internalDefinitions;
            this.ToggleMap = toggleMap;
        }

        public bool IsInteractive { get; set; }

        public ReportStore Fork(Guid pageReportGuid) => new ReportStore(_pageReports, _subReports,
            _internalDefinitions, this.ToggleMap.PageReportExists(pageReportGuid) ? this.ToggleMap : new ToggleMap());

        /// <summary>
        /// The name is derived from how many names are registered: with two page reports it yields
        /// "rpt3".
        /// </summary>
        public string GetNextReportName() => "rpt" + (_pageReports.Count + 1);

        public void Register(string name, PageReport pageReport) {
            if (pageReport == null) throw new ArgumentNullException("pageReport");
            // Add throws on a name that is already registered, unlike the other Register
            // overloads, which overwrite.
            _pageReports.Add(name, pageReport);
        }

        public void Register(Subreport subreport, PageReport pageReport) {
            if (subreport == null) throw new ArgumentNullException("subreport");
            if (pageReport == null) throw new ArgumentNullException("pageReport");
            _subReports[subreport] = pageReport;
        }

        public void Register(ReportItem originalDefinition, object internalDefinition) {
            if (originalDefinition == null) throw new ArgumentNullException("originalDefinition");
            if (internalDefinition == null) throw new ArgumentNullException("internalDefinition");
            _internalDefinitions[originalDefinition] = internalDefinition;
        }

        public PageReport GetPageReport(GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Report def) {
            if (def == null) throw new ArgumentNullException("def");

            PageReport pageReport;
            if (!_pageReports.TryGetValue(def.Name, out pageReport)) return null;
            return pageReport;
        }

        public PageReport GetPageReport(Subreport subreport) {
            if (subreport == null) throw new ArgumentNullException("subreport");

            PageReport pageReport;
            if (!_subReports.TryGetValue(subreport, out pageReport)) return null;
            return pageReport;
        }

        public object GetInternalDefinition(ReportItem reportItem) {
            if (reportItem == null) throw new ArgumentNullException("reportItem");

            object internalDefinition;
            if (!_internalDefinitions.TryGetValue(reportItem, out internalDefinition)) return null;
            return internalDefinition;
        }

        /// <summary>
        /// Serializes each registered subreport's page report to XML text, keyed by the subreport's
        /// ReportName. If two subreports share a ReportName, the later one enumerated replaces the
        /// earlier.
        /// </summary>
        public Dictionary<string, string> GetSubreports() {
            var subreports = new Dictionary<string, string>();
            foreach (var reportItem in _subReports) {
                var sb = new StringBuilder();
                using (var writer = new System.IO.StringWriter(sb)) {
                    using (var xmlWriter = XmlWriter.Create(writer)) {
                        reportItem.Value.Document.PageReport.Save(xmlWriter);
                    }
                }
                subreports[reportItem.Key.ReportName] = sb.ToString();
            }
            return subreports;
        }
    }
}
