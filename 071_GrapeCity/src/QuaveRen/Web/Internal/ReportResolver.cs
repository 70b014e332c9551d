/*
 * Builds a report object from a resolver. The extension of CleanPath, or FileName when CleanPath
 * is null, picks the loader: .rdl and .rdlx load as page reports with a resource locator matching
 * the resolver kind, and .rpx loads a SectionReport layout. With no stream or another extension,
 * FileName is taken as a type name, and an instance of it is returned if it is a SectionReport.
 * Otherwise a WebViewerException naming the item is thrown.
 */
using System;
using System.Text.Json;
using System.IO;
using System.Reflection;
using System.Web.Compilation;

namespace GrapeCity.QuaveRen.Web.Internal
{
    internal class ReportResolver
    {
        private readonly ResolverBase resolver;

        public ReportResolver(ResolverBase streamResolver) => resolver = streamResolver;

        public object ResolveReport()
        {
            var reportStream = resolver.GetStream();
            // The same item feeds both the extension check and the error message.
            var item = resolver.CleanPath ?? resolver.FileName;
            if (reportStream != null)
            {
                // Lowercasing lets ".RDLX" match; a null item gives a null extension, which falls
                // through to the type lookup.
                switch (Path.GetExtension(item)?.ToLowerInvariant())
                {
                    case ".rdl":
                    case ".rdlx":
                        using (var doc = new StreamReader(reportStream))
                        {
                            // Null for resolvers other than file, resource and link ones, so such
                            // reports load with no locator.
                            var locator = GetUriResolver(resolver);
                            var report = GrapeCity.QuaveRen.Rdl.Persistence.PersistenceFilter.Load(doc, locator, true);
#pragma warning disable CS0618 // Type or member is obsolete
                            // The site gives the loaded report the locator and the report's file
                            // and folder names.
                            var site = new Viewer.Internal.ReportSite(locator, new Viewer.Internal.ReportInformationService(resolver.FileName, resolver.FolderName));
#pragma warning restore CS0618 // Type or member is obsolete
                            report.Site = site;
                            return report;
                        }
                    case ".rpx":
                        var sectionReport = new SectionReport();
                        using (var reader = new System.Xml.XmlTextReader(reportStream))
                            sectionReport.LoadLayout(reader);
                        return sectionReport;
                }
            }
            // Reached when there is no stream or the extension is not handled.
            var reportType = ResolveType(resolver.FileName);
            if (reportType != null && Activator.CreateInstance(reportType) is SectionReport sr)
                return sr;
            throw new WebViewerException(string.Format(Resources.Errors_ReportNotAvailable, item));
        }

        private static Type ResolveType(string typeName)
        {
            // The build manager is searched first, then every loaded assembly, ignoring case and
            // returning null rather than throwing.
            var result = BuildManager.GetType(typeName,false, true);
            if (result != null)
                return result;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                result = assembly.GetType(typeName, false, true);
                if (result != null)
                    return result;
            }
            return null;
        }

        private static ResourceLocator GetUriResolver(ResolverBase streamResolver)
        {
            if (streamResolver is FileResolver file)
                return new DefaultResourceLocator(new Uri(Path.GetDirectoryName(file.FullPath) + "/"));
            if (streamResolver is ResourceResolver resx)
                return new AssemblyResourceLocator(resx.AssemblyWithResource);
            if (streamResolver is LinkResolver net)
                return new FolderResourceLocator(net.FolderName);
            return null;
        }
        #region ResourceLocator implementations

        private class AssemblyResourceLocator : ResourceLocator
        {
            private readonly Assembly assembly;

            public AssemblyResourceLocator(Assembly assemblyWithResource)
            {
                assembly = assemblyWithResource;
            }

            public override Resource GetResource(ResourceInfo resourceInfo)
            {
                // The manifest name is the assembly's short name plus the resource name, so
                // assembly Reports and logo.png give Reports.logo.png.
                var stream = new ResourceResolver($"{assembly.GetName().Name}.{resourceInfo.Name}", assembly).GetStream();
                if (stream != null)
                    return new Resource(stream, new Uri(resourceInfo.Name, UriKind.RelativeOrAbsolute));
                return new DefaultResourceLocator(new Uri("file://", UriKind.RelativeOrAbsolute)).GetResource(resourceInfo);
            }
        }

        private class FolderResourceLocator : ResourceLocator
        {
            private readonly string baseUri;

            public FolderResourceLocator(string baseUri)
            {
                this.baseUri = baseUri;
            }

            public override Resource GetResource(ResourceInfo resourceInfo)
            {
                // The name is appended to the folder as is, with no separator added between them.
                var stream = new LinkResolver(baseUri + resourceInfo.Name).GetStream();
                if (stream != null)
                    return new Resource(stream, new Uri(resourceInfo.Name, UriKind.RelativeOrAbsolute));
                return new DefaultResourceLocator(new Uri("file://", UriKind.RelativeOrAbsolute)).GetResource(resourceInfo);
            }
        }
        #endregion
    }
}
