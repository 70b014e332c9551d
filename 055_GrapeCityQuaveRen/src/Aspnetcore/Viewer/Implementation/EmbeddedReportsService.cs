/*
 * Loads reports embedded as resources of one assembly, each named by the root, a dot and the
 * report id. Ids ending in .rdlx, .rdl or .rdlx-master are parsed as page reports with a locator
 * that looks up referenced resources the same way; any other id is loaded as a section report
 * layout. A missing resource raises ReportNotFoundException.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation.Extensions;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation
{
    internal sealed class EmbeddedReportsService : IReportsService
    {
        private readonly string _root;
        private readonly Assembly _asm;
        public EmbeddedReportsService(string root, Assembly asm)
        {
            _root = root;
            _asm = asm;
        }

        /// <summary>
        /// E.g. root "App.Reports" and id "Sales.rdlx" give "App.Reports.Sales.rdlx".
        /// </summary>
        private string ResourceName(string reportId) => _root + "." + reportId;
        public object GetReport(string reportId)
        {
            // The decoded id is used for the extension check and the section report name, while
            // the resource name is built from the undecoded reportId; only uppercase %2F is
            // replaced.
            var id = reportId.Replace("%2F", "/");
            var resourceName = ResourceName(reportId);

            if (id.EndsWith(".rdlx", StringComparison.InvariantCultureIgnoreCase)
                || id.EndsWith(".rdl", StringComparison.InvariantCultureIgnoreCase)
                || id.EndsWith(".rdlx-master", StringComparison.InvariantCultureIgnoreCase))
            {
                return LoadPageReport(reportId);
            }

            var report = new SectionReport();

            var rawStream = _asm.GetManifestResourceStreamIgnoreCase(resourceName);
            if (rawStream == null)
                throw new ReportNotFoundException();
            report.LoadLayout(new XmlTextReader(rawStream));
            report.Name = id;
            report.ShowParameterUI = false;
            return report;
        }

        private object LoadPageReport(string reportId)
        {
            // Resources the report references are looked up by name under the same root and
            // assembly.
            var rl = new EmbeddedResourceLocator(id=>_asm.GetManifestResourceStreamIgnoreCase(ResourceName(id)));

            var resourceName = ResourceName(reportId);
            var rawStream = _asm.GetManifestResourceStreamIgnoreCase(resourceName);
            if (rawStream == null)
                throw new ReportNotFoundException();

            using (var streamReader = new StreamReader(rawStream))
            {
                var report = Rdl.Persistence.PersistenceFilter.Load(streamReader, rl, true);
                // The site gets the same locator and records the raw id together with the root.
                report.Site = new ReportSite(rl, new ReportInformation(reportId, _root));

                // Falls back to the id when the layout defines no name.
                if (string.IsNullOrEmpty(report.Name))
                {
                    report.Name = reportId;
                }
                return report;
            }
        }

        private class EmbeddedResourceLocator : ResourceLocator
        {
            readonly Func<string, Stream> _resourceStreamFn;

            public EmbeddedResourceLocator(Func<string, Stream> resourceName)
            {
                _resourceStreamFn = resourceName;
            }

            public override Resource GetResource(ResourceInfo resourceInfo)
            {
                var stream = _resourceStreamFn(resourceInfo.Name);

                if (stream!=null)
                {
                    return new Resource(stream, new Uri(resourceInfo.Name, UriKind.RelativeOrAbsolute));
                } 

                return new DefaultResourceLocator(new Uri("file://", UriKind.RelativeOrAbsolute))
                    .GetResource(resourceInfo);
            }
        }
    }
}
