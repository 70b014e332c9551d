/*
 * Picks and builds a resolver for a report name or a JSON source, mainly by its file, resource or
 * link prefix.
 */
using System;
using System.Reflection;
using System.Web;
using GrapeCity.QuaveRen.Web.Tools;

namespace GrapeCity.QuaveRen.Web.Internal
{
    internal static class ResolverFactory
    {
        public static bool TryCreateJsonResolver(WebViewer webViewer, string jsonUri, out JsonReportResolver resolver)
        {
            resolver = null;
            // Prefixed strings go through prefix dispatch, with the page's assembly or the current
            // handler's used for resources; no match returns false.
            if (jsonUri.IsSpecialUriString())
            {
                var assembly = webViewer.Page?.GetType().Assembly ?? HttpContext.Current.Handler?.GetType().Assembly;
                if (TryCreateResolver(jsonUri, null, assembly, out var specialResolver))
                {
                    resolver = new JsonReportResolver(specialResolver);
                }
                return resolver != null;
            }
            // Unprefixed strings that are not well-formed URIs are refused.
            if (!System.Uri.IsWellFormedUriString(jsonUri, System.UriKind.RelativeOrAbsolute)) return false;

            if (System.Uri.IsWellFormedUriString(jsonUri, System.UriKind.Absolute))
            {
                // Absolute URIs always succeed without any existence check: file paths get a
                // FileResolver, and everything else is fetched as a link.
                ResolverBase resolverBase = !jsonUri.IsFilePath() ? (ResolverBase)CreateLinkResolver() : CreateFileResolver();
                resolver = new JsonReportResolver(resolverBase);
                return true;
            }

            // A relative URI is tried first as a file under the application root and falls back to
            // a link when no such file exists.
            var fileResolver = CreateFileResolver();
            if (fileResolver.IsFileExist())
            {
                resolver = new JsonReportResolver(fileResolver);
                return true;
            }
            resolver = new JsonReportResolver(CreateLinkResolver());
            return true;

            // The prefix is prepended only so CleanPath can strip it again; the null root means
            // the application root.
            FileResolver CreateFileResolver() => new FileResolver(UriPrefixes.File + jsonUri, null);
            LinkResolver CreateLinkResolver() => new LinkResolver(UriPrefixes.Link + jsonUri);
        }

        public static bool TryCreateReportResolver(WebViewer webViewer, out ReportResolver resolver)
        {
            resolver = null;
            var assembly = webViewer.Page?.GetType().Assembly ?? HttpContext.Current.Handler?.GetType().Assembly;
            // Report names without a known prefix produce no resolver, and the method then returns
            // false.
            if (TryCreateResolver(webViewer.ReportName, webViewer.ReportsFolder, assembly, out var resolverBase))
            {
                resolver = new ReportResolver(resolverBase);
            }
            return resolver != null;
        }

        private static bool TryCreateResolver(string uri, string path, Assembly assembly, out ResolverBase resolver)
        {
            if (StartsWithPrefix(UriPrefixes.File))
            {
                resolver = new FileResolver(uri, path);
                return true;
            }
            if (StartsWithPrefix(UriPrefixes.Resource))
            {
                // With no page or handler assembly, this library's own assembly is searched.
                resolver = new ResourceResolver(uri, assembly ?? typeof(ResolverFactory).Assembly);
                return true;
            }
            if (StartsWithPrefix(UriPrefixes.Link))
            {
                resolver = new LinkResolver(uri);
                return true;
            }
            resolver = null;
            return false;

            // Prefixes match ignoring case, and a null uri matches none.
            bool StartsWithPrefix(string prefix) => uri?.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase) ?? false;
        }
    }
}
