/*
 * Resolves the report definition behind a Subreport item and caches it in a ReportStore. Lookup
 * runs under one lock: first the store, then an optional set of in-memory template texts, then the
 * resource locator by bare name, ".rdl" and ".rdlx". A loaded definition takes the parent's theme
 * and style sheets when the item asks for them, and gains the parent code classes it lacks. It is
 * rejected if a data source uses the SemanticDP provider, and is otherwise registered in the
 * store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rendering.Properties;

namespace GrapeCity.QuaveRen.Rendering.Subreports
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class SubreportService
    {
        private readonly Report _report;
        /// <summary>
        /// Item1 holds template report texts. Item2 maps an owner position (0 for the main report,
        /// i+1 for the template at i) to report names and one-based indexes into Item1.
        /// </summary>
        private readonly Tuple<List<string>, Dictionary<int, Dictionary<string, int>>> _templates;
        /// <summary>
        /// Parallel to Item1: slot i caches the definition loaded from template i.
        /// </summary>
        private readonly Report[] _subreports;
        private readonly ReportStore _reportStore;
        private readonly object _syncRoot = new object();

        public SubreportService(Report report, ReportStore reportStore, Tuple<List<string>, Dictionary<int, Dictionary<string, int>>> templates = null)
        {
            _report = report ?? throw new ArgumentNullException(nameof(report));
            _reportStore = reportStore ?? throw new ArgumentNullException(nameof(reportStore));
            _templates = templates;
            if (_templates != null)
                _subreports = new Report[_templates.Item1.Count];
        }

        internal Report ResolveSubreport(Subreport subreportItem, ResourceLocator resourceLocator)
        {
            Resource resource = new Resource();

            // The lock makes the store check, template cache update and registration one step
            // across threads.
            lock (_syncRoot)
            {
                Report subreportDef = _reportStore.GetSubReport(subreportItem);

                if (subreportDef == null)
                {
                    var reportName = subreportItem.ReportName;
                    var index = -1;
                    if (_templates != null)
                    {
                        Report report = subreportItem.GetReportFromComponent();
                        int j = 0;
                        // Finds which cached template report owns this item; j stays 0 when it is
                        // none of them.
                        for (int i = 0; i < _subreports.Length; i++)
                        {
                            if (_subreports[i] == report)
                            {
                                j = i + 1;
                                break;
                            }
                        }

                        // Example: Item2[0]["Sub"] = 2 gives index 1, so template text 1 is used;
                        // a name missing from the map throws KeyNotFoundException.
                        index = _templates.Item2[j][reportName] - 1;
                        subreportDef = _subreports[index];
                        // An already loaded template is returned directly, without being
                        // registered again for this item; otherwise its text is read as a UTF-8
                        // stream.
                        if (subreportDef == null)
                            resource = new Resource(new MemoryStream(Encoding.UTF8.GetBytes(_templates.Item1[index])), resource.ParentUri);
                        else
                            return subreportDef;
                    }
                    if (resource.Value == null)
                    {
                        // Try one with the report name as the file name
                        resource = this.LocateSubreportResource(subreportItem.Name, reportName, resourceLocator);
                    }
                    if (resource.Value == null)
                    {
                        // Try one with the report name as the file name with .rdl extension
                        resource = this.LocateSubreportResource(subreportItem.Name, reportName + ".rdl", resourceLocator);
                    }
                    if (resource.Value == null)
                    {
                        // Try one with the report name as the file name with .rdlx extension
                        resource = this.LocateSubreportResource(subreportItem.Name, reportName + ".rdlx", resourceLocator);
                    }

                    if (resource.Value != null)
                    {
                        // Rebasing the locator on the found resource's parent makes later relative
                        // lookups through it resolve there; a null parent keeps the old base.
                        if ((resource.ParentUri ?? resourceLocator.BaseUri) != null)
                        {
                            resourceLocator.BaseUri = resource.ParentUri ?? resourceLocator.BaseUri;
                        }

                        subreportDef = PersistenceFilter.Load(new StreamReader(resource.Value), resourceLocator);
                        if (subreportItem.SubstituteThemeOnSubreport)
                            subreportDef.ThemeUri = _report.ThemeUri;
                        if (subreportItem.InheritStyleSheet)
                        {
                            subreportDef.StyleSheetSource = _report.StyleSheetSource;
                            subreportDef.StyleSheetValue = _report.StyleSheetValue;
                            subreportDef.EmbeddedStyleSheets.Clear();
                            subreportDef.EmbeddedStyleSheets.AddRange(_report.EmbeddedStyleSheets);
                        }

                        subreportDef.Name = reportName;

                        // Parent classes are copied only when the subreport has no class of the
                        // same name, so the subreport's own code wins.
                        foreach (CodeClass reportClass in _report.Classes.Where(reportClass => subreportDef.Classes.All(c => c.ClassName != reportClass.ClassName)))
                            subreportDef.Classes.Add(reportClass);

                        var dataSources = subreportDef.DataSources;
                        // This check runs after loading but before registration, so a rejected
                        // definition is neither stored nor cached.
                        if (dataSources != null && dataSources.Any(ds => ds.ConnectionProperties != null 
                        && ds.ConnectionProperties.DataProvider == "SemanticDP"))
                            throw new Exception(Properties.Resources.SemanticSubreportNotSupported);

                        _reportStore.Register(subreportItem, subreportDef);

                        // index is non-negative only on the template path.
                        if (index >= 0)
                            _subreports[index] = subreportDef;
                    }
                }

                // Null when no source yielded a resource.
                return subreportDef;
            }
        }

        private Resource LocateSubreportResource(string subreportItem, string subreportName, ResourceLocator resourceLocator)
        {
            // An empty report name fails here, on the first locator fallback, before the locator
            // is called.
            if (string.IsNullOrEmpty(subreportName))
                throw DataBuilderException.SubreportNotSpecified(subreportItem);

            ResourceInfo r = new ResourceInfo(subreportName, ResourceType.Report);
            return resourceLocator.GetResource(r);
        }
    }
}
