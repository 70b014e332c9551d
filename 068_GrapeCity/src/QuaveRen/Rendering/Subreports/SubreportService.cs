/*
 * Finds, loads and caches the report definitions behind subreport items during rendering.
 * ResolveSubreport first asks the ReportStore. When serialized templates were supplied, it picks
 * the definition text matching the subreport's name within its owning report; otherwise it looks
 * the name up through the ResourceLocator with no extension, then .rdl, then .rdlx. A freshly
 * loaded report takes theme, style sheet and code classes from the main report as the item
 * requests. It is then registered in the store and the template slot, so later requests get the
 * same instance.
 */
using System.IO;
using System.Linq;
using System;
using GrapeCity.QuaveRen.Rendering.Properties;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.CommonElements;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rendering.Subreports
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class SubreportService
    {
        private readonly Report _report;
        private readonly SubreportsInfo _templates;
        /// <summary>
        /// Parallel to _templates.Definitions and holds each definition once it is loaded. It is
        /// null when no templates were given.
        /// </summary>
        private readonly Report[] _subreports;
        private readonly ReportStore _reportStore;

        /// <summary>
        /// Every resolution runs under this lock, so a subreport is loaded and registered once even
        /// with concurrent callers.
        /// </summary>
        private readonly object _syncRoot = new object();

        public SubreportService(Report report, ReportStore reportStore, SubreportsInfo templates = null)
        {
            _report = report ?? throw new ArgumentNullException(nameof(report));
            _reportStore = reportStore ?? throw new ArgumentNullException(nameof(reportStore));
            _templates = templates;
            if (_templates?.Definitions != null)
                _subreports = new Report[_templates.Definitions.Length];
        }

        internal Report ResolveSubreport(Subreport subreportItem, ResourceLocator resourceLocator)
        {
            Resource resource = default;
            Report req;
            lock (_syncRoot)
            {
                req = _reportStore.GetSubReport(subreportItem);
                if (req != null)
                    return req;
                string subreportName = subreportItem.ReportName;
                int num = -1;
                if (_templates != null)
                {
                    Report report = RomUtils.GetReportFromComponent(subreportItem);
                    // Index 0 of the template map stands for items not found in any loaded
                    // template report, and index i + 1 for items inside _subreports[i].
                    int num2 = 0;
                    for (int i = 0; i < _subreports.Length; i++)
                    {
                        if ((object)_subreports[i] == report)
                        {
                            num2 = i + 1;
                            break;
                        }
                    }

                    // The map stores 1-based definition indexes. For example, if Map[0]["Sales"]
                    // is 2, num is 1 and Definitions[1] is used.
                    num = _templates.Map[num2][subreportName] - 1;
                    req = _subreports[num];
                    if (req != null)
                        return req;
                    resource = new Resource(new MemoryStream(Encoding.UTF8.GetBytes(_templates.Definitions[num])),
                        resource.ParentUri);
                }

                if (resource.Value == null)
                    resource = LocateSubreportResource(subreportItem.Name, subreportName, resourceLocator);
                if (resource.Value == null)
                    resource = LocateSubreportResource(subreportItem.Name, subreportName + ".rdl", resourceLocator);
                if (resource.Value == null)
                    resource = LocateSubreportResource(subreportItem.Name, subreportName + ".rdlx", resourceLocator);
                // No name matched, so the method returns null, since req is still null from the
                // store check.
                if (resource.Value == null)
                    return req;
                // The locator passed in is changed in place, so its new BaseUri also applies to
                // later calls made with it.
                if ((resource.ParentUri ?? resourceLocator.BaseUri) != (Uri)null)
                    resourceLocator.BaseUri = resource.ParentUri ?? resourceLocator.BaseUri;
                req = PersistenceFilter.Load(new StreamReader(resource.Value), resourceLocator, true);
                if (subreportItem.SubstituteThemeOnSubreport)
                    req.ThemeUri = _report.ThemeUri;
                if (subreportItem.InheritStyleSheet)
                {
                    req.StyleSheetSource = _report.StyleSheetSource;
                    req.StyleSheetValue = _report.StyleSheetValue;
                    req.EmbeddedStyleSheets.Clear();
                    req.EmbeddedStyleSheets.AddRange(_report.EmbeddedStyleSheets);
                }

                req.Name = subreportName;
                // Copies only main-report code classes whose name the subreport lacks, so the
                // subreport's own classes take precedence.
                foreach (CodeClass @class in _report.Classes.Where((CodeClass reportClass)
                    => req.Classes.All((CodeClass c) => c.ClassName != reportClass.ClassName)))
                {
                    req.Classes.Add(@class);
                }

                DataSourceCollection dataSources = req.DataSources;
                if (dataSources != null
                    && dataSources.Any((DataSource ds) => ds.ConnectionProperties != null
                                                          && ds.ConnectionProperties.DataProvider == "SemanticDP"))
                {
                    throw new Exception(Resources.unsupportedSemanticDataProvider);
                }

                _reportStore.Register(subreportItem, req);
                if (num >= 0)
                    _subreports[num] = req;
            }

            return req;
        }

        private Resource LocateSubreportResource(string subreportItem, string subreportName,
            ResourceLocator resourceLocator)
        {
            // An empty name throws before any lookup, so the first of the three lookups ends the
            // whole resolution.
            if (string.IsNullOrEmpty(subreportName))
                throw DataBuilderException.SubreportNotSpecified(subreportItem);
            var resourceInfo = new ResourceInfo(subreportName);
            return resourceLocator.GetResource(resourceInfo);
        }
    }
}
