/*
 * Holds state that is shared while a page report is rendered: the root report and its resource
 * locator, reports registered by name or by subreport item, sort and toggle stores, Tablix clones,
 * and cumulative total expressions. DataBuilderException reports failures while report data is
 * prepared, with a typed code kept in Data and set by its static factories. GetSubreports flattens
 * the subreport registrations into deduplicated RDL strings plus a map indexed by parent. It
 * handles parents before children and throws if no order exists. Subreport lookups use
 * SubreportKey, which identifies an item by its ancestor path, parent report and report name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interactivity;
using Report = GrapeCity.QuaveRen.PageReportModel.Report;
using Subreport = GrapeCity.QuaveRen.PageReportModel.Subreport;

namespace GrapeCity.QuaveRen.Rendering
{
    /// <summary>
    /// Exception thrown during preparing of the <see cref="IDataSet"/> to be used for rendering of the page report.
    /// </summary>
    [Serializable]
    public sealed class DataBuilderException : Exception
    {
        /// <summary>
        /// Specifies the type of the error. <see cref="ErrorCodes"/> enum provides the summary of the errors. 
        /// </summary>
        public ErrorCodes ErrorCode => (ErrorCodes)Enum.Parse(typeof(ErrorCodes), Data["ErrorCode"].ToString());

        /// <summary>
        /// Possible types (values) of the <see cref="ErrorCode" />
        /// </summary>
        public enum ErrorCodes : byte
        {
            /// <summary>
            /// There are no <see cref="DataSet"/> in the report. 
            /// </summary>
            NoDataSets,

            /// <summary>
            /// DataSet was not specified for <see cref="FixedPage"/> in Report Layout. 
            /// </summary>
            DataSetNotSpecified,

            /// <summary>
            /// Specified DataSet definition was not found in the Report. 
            /// </summary>
            DataSetNotFound,

            /// <summary>
            /// Specified Subreport definition was not found in the Report. 
            /// </summary>
            SubreportNotFound,

            /// <summary>
            /// Report cannot be prepared because there is cyclic references.
            /// </summary>
            CyclicSubreportReferences,

            /// <summary>
            /// Subreport name was not assigned for <see cref="Subreport"/> in report layout. 
            /// </summary>
            SubreportNotSpecified
        }

        /// <summary>
        /// Factories that take a name also store it in Data under their own key, so handlers can
        /// read it without parsing the message.
        /// </summary>
        internal static DataBuilderException SubreportNotSpecified(string subreport)
        {
            return new DataBuilderException($"Subreport name is not specified for subreport report item '{subreport}'.", ErrorCodes.SubreportNotSpecified)
            {
                Data = {["Subreport"] = subreport }
            };
        }

        internal static DataBuilderException CyclicSubreportReferences()
        {
            return new DataBuilderException("Cyclic subreport references.", ErrorCodes.CyclicSubreportReferences);
        }

        internal static DataBuilderException NoDataSets()
        {
            return new DataBuilderException("No data sets", ErrorCodes.NoDataSets);
        }

        internal static DataBuilderException DataSetNotSpecified()
        {
            return new DataBuilderException($"DataSet name needs to be specified in the Fixed Page Layout settings.", ErrorCodes.DataSetNotSpecified);
        }

        internal static DataBuilderException DataSetNotFound(string dataSetName)
        {
            return new DataBuilderException($"A DataSet '{dataSetName}' referenced in the report could not be found.", ErrorCodes.DataSetNotFound)
            {
                Data = { ["DataSetName"] = dataSetName }
            };
        }

        /// <summary>
        /// Declared as Exception, but it returns a DataBuilderException, so catch blocks for that
        /// type still match.
        /// </summary>
        internal static Exception SubreportNotFound(string subreportReportName)
        {
            return new DataBuilderException($"Unable to locate subreport '{subreportReportName}'", ErrorCodes.SubreportNotFound)
            {
                Data = { ["SubreportName"] = subreportReportName }
            };
        }

        /// <summary>
        /// DO NOT USE THIS CONSTRUCTOR
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DataBuilderException()
        {
        }

        /// <summary>
        /// The code is kept in Data as the enum member name, and ErrorCode parses it back. Data
        /// belongs to the exception's serialized state, so the code is available again after the
        /// protected constructor runs.
        /// </summary>
        private DataBuilderException(string message, ErrorCodes errorCode) : base(message)
        {
            Data["ErrorCode"] = errorCode.ToString();
        }

        /// <inheritdoc />
        protected DataBuilderException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }


    public sealed class ReportStore
    {
        /// <summary>
        /// Page report names are compared ordinally, so they are case-sensitive.
        /// </summary>
        private readonly IDictionary<string, Report> _pageReports = new Dictionary<string, Report>(StringComparer.Ordinal);
        /// <summary>
        /// Keys hash by ancestor path only. Equality falls back to the default struct comparison of
        /// all three fields, so two items match only when path, parent and report name all agree.
        /// </summary>
        private readonly IDictionary<SubreportKey, Report> _subReports = new Dictionary<SubreportKey, Report>();

        public readonly Report RootReport;
        public readonly ResourceLocator ResourceLocator;

        internal readonly SortItemStore SortItems = new SortItemStore();
        internal readonly ToggleMap ToggleMap = new ToggleMap();
        private List<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo> _cumulativeTotalExpressions = new List<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo>();
        internal readonly Dictionary<Tablix, Tablix> TablixClones = new Dictionary<Tablix, Tablix>();

        /// <summary>
        /// PreSortReport runs on the root report once, before the report is exposed as RootReport.
        /// </summary>
        public ReportStore(Report report, ResourceLocator resourceLocator)
        {
            report.PreSortReport();
            RootReport = report;
            ResourceLocator = resourceLocator;
        }

        public bool IsInteractive { get; set; }

        /// <summary>
        /// Builds the name from the count of registered page reports: after two registrations it
        /// returns "rpt3". Names are unique only if each generated name is registered before the
        /// next call.
        /// </summary>
        public string GetNextReportName()
        {
            return "rpt" + (_pageReports.Count + 1);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate name and ArgumentNullException on
        /// a null name.
        /// </summary>
        public void Register(string name, Report report)
        {
            if (report is null)
                throw new ArgumentNullException(nameof(report));

            _pageReports.Add(name, report);
        }

        /// <summary>
        /// The indexer replaces any report already registered for an equal key; it does not throw.
        /// </summary>
        public void Register(Subreport subreport, Report report)
        {
            if (subreport is null)
                throw new ArgumentNullException(nameof(subreport));
            if (report is null)
                throw new ArgumentNullException(nameof(report));

            _subReports[new SubreportKey(subreport)] = report;
        }

        /// <summary>
        /// A missing name throws ArgumentException whose message is the text "defName".
        /// </summary>
        public Report GetReport(string defName)
        {
            if (!_pageReports.TryGetValue(defName, out var report))
                throw new ArgumentException(nameof(defName));

            return report;
        }

        /// <summary>
        /// Unlike GetReport, an unknown subreport returns null instead of throwing.
        /// </summary>
        public Report GetSubReport(Subreport subreport)
        {
            if (subreport is null)
                throw new ArgumentNullException(nameof(subreport));

            if (!_subReports.TryGetValue(new SubreportKey(subreport), out var report))
                return null;

            return report;
        }

        /// <summary>
        /// Result shape: Subreports holds RDL strings, and Map[p][name] gives the 1-based index of
        /// a child's string. p is 0 for the root report, and n for the report whose string is
        /// Subreports[n-1]. Example: root R's item "A" holds X, and X's item "B" holds Y. Round one
        /// places X, giving Map[0]["A"]=1. Round two places Y, giving Map[1]["B"]=2.
        /// </summary>
        public SubreportsStore GetSubreports(ResourceLocator rootResourceLocator)
        {
            var subreportList = new List<Report>();
            var nodesList = new List<string>();
            var locatorList = new List<ResourceLocator>();
            var mapTree = new Dictionary<int, Dictionary<string, int>>();

            // Work on a copy, so removing handled entries leaves the store's registrations intact.
            var allSubreports = _subReports.ToDictionary(kv => kv.Key, kv => kv.Value);

            while (allSubreports.Count > 0)
            {
                var allSubreportsArray = allSubreports.Select(kv => kv.Value).ToArray();
                // An entry is ready once its parent report is no longer waiting as another entry's
                // value, which places parents before their children.
                var parentNotSubreport = allSubreports.Where(kv => !allSubreportsArray.Contains(kv.Key.Parent)).ToArray(); //this collection should get smaller each iteration
                // No ready entry while entries remain means the parent links form a cycle.
                if (parentNotSubreport.Length == 0)
                {
                    throw new Exception("Unable to build subreports tree.");
                }

                foreach (var node in parentNotSubreport) 
                {
                    // IndexOf returns -1 for a parent that is not in the list, such as the root,
                    // so parentIndex becomes 0.
                    var parentIndex = subreportList.IndexOf(node.Key.Parent) + 1;

                    if (!mapTree.TryGetValue(parentIndex, out var item))
                    {
                        // Names are matched case-insensitively per parent, and the first entry
                        // placed under a name keeps it.
                        mapTree.Add(parentIndex, item = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase));
                    }

                    if (!item.ContainsKey(node.Key.ReportName))
                    {
                        // Deduplicate by report instance first, so a report that is already placed
                        // reuses its index without serializing again.
                        var nodeIndex = subreportList.IndexOf(node.Value);

                        if (nodeIndex < 0)
                        {
                            // Each locator is forked from its parent's locator, or from the root
                            // locator, using the subreport name, so nested resources resolve
                            // relative to their parent.
                            var locator = (parentIndex > 0 ? locatorList[parentIndex - 1] : rootResourceLocator).Fork(node.Key.ReportName);
                            var nodeInfo = node.Value.ToRdlString(locator, ReportComponentFactory.Instance, true);

                            // Then deduplicate by RDL text: distinct report objects that serialize
                            // identically share one entry.
                            nodeIndex = nodesList.IndexOf(nodeInfo);

                            if (nodeIndex < 0)
                            {
                                subreportList.Add(node.Value);
                                nodesList.Add(nodeInfo);
                                locatorList.Add(locator);

                                nodeIndex = subreportList.Count - 1;
                            }
                        }

                        // Stored as a 1-based index into Subreports.
                        item[node.Key.ReportName] = nodeIndex + 1;
                    }

                    allSubreports.Remove(node.Key); //to prevent possible looping
                }
            }

            return new SubreportsStore(nodesList, mapTree);
        }

        /// <summary>
        /// Returns the live list, so expressions registered later also appear to earlier callers.
        /// </summary>
        public IEnumerable<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo> GetCumulativeExpressions()
        {
            return _cumulativeTotalExpressions;
        }

        /// <summary>
        /// Appends without removing duplicates; List.AddRange throws ArgumentNullException for
        /// null.
        /// </summary>
        public void RegisterCumulatives(IEnumerable<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo> expr)
        {
            _cumulativeTotalExpressions.AddRange(expr);
        }

        /// <summary>
        /// Identifies a subreport item by its dotted ancestor path, the report returned for it by
        /// RomUtils.GetReportFromComponent, and its ReportName.
        /// </summary>
        private struct SubreportKey
        {
            private readonly string _reportPath;

            public readonly Report Parent;
            public readonly string ReportName;

            public SubreportKey(Subreport subreport)
            {
                ReportName = subreport.ReportName;
                Parent = RomUtils.GetReportFromComponent(subreport);
                _reportPath = GetSubreportPath(subreport);
            }

            /// <summary>
            /// Walks the ancestors from the outermost first. It keeps Subreport names and Report
            /// DataElementName values, drops other components, and joins the rest with dots; for
            /// example, "Main" followed by "Sub1" gives "Main.Sub1".
            /// </summary>
            private static string GetSubreportPath(Subreport subreport)
            {
                var path =
                    from p in GetAncestorComponents(subreport)
                    let s = p as Subreport
                    let r = p as Report
                    select s?.Name ?? r?.DataElementName;

                return path
                    .Where(p => p != null)
                    .Aggregate((c, n) => $"{c}.{n}");
            }

            /// <summary>
            /// Both operators use Equals, which this struct does not override, so it compares
            /// fields one by one.
            /// </summary>
            public static bool operator ==(SubreportKey key1, SubreportKey key2)
            {
                return key1.Equals(key2);
            }

            public static bool operator !=(SubreportKey key1, SubreportKey key2)
            {
                return !key1.Equals(key2);
            }

            /// <summary>
            /// The hash uses only the path, so keys with the same path land in the same bucket and
            /// are then separated by Equals.
            /// </summary>
            public override int GetHashCode()
            {
                return _reportPath.GetHashCode();
            }

            /// <summary>
            /// Recurses to the top first, so items come out outermost first and end with the
            /// component itself; a null component yields a single null.
            /// </summary>
            internal static IEnumerable<IReportComponent> GetAncestorComponents(IReportComponent reportContainer)
            {
                IReportComponent parent = reportContainer?.Parent;
                if (parent != null)
                {
                    foreach (var nestedParent in GetAncestorComponents(parent))
                    {
                        yield return nestedParent;
                    }
                }

                yield return reportContainer;
            }
        }

        /// <summary>
        /// Return value of GetSubreports; it pairs the RDL strings with the parent-indexed name map
        /// described there.
        /// </summary>
        public struct SubreportsStore
        {
            public List<string> Subreports;
            public Dictionary<int, Dictionary<string, int>> Map;

            public SubreportsStore(List<string> subreports, Dictionary<int, Dictionary<string, int>> map)
            {
                Subreports = subreports;
                Map = map;
            }
        }
    }
}
