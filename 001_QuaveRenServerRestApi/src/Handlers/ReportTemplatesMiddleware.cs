/*
 * Rewrites OWIN requests aimed at api/reporttemplates so later middleware serves them as
 * api/reports requests. The registered middleware runs three checks in order: count and collection
 * paths gain a domain query value, a POST to the content path gains an isTemplate value, and any
 * path under the common prefix is renamed. The query additions must come before the rename,
 * because the renamed path no longer matches the reporttemplates patterns. Every request is then
 * passed to the next middleware.
 */
using System;
using System.Text.RegularExpressions;
using QuaveRen.Server.RestApi;
using Microsoft.Owin;
using Owin;

namespace QuaveRen.Server.RestApi.Handlers
{
    internal static class ReportTemplatesMiddleware
    {
        /// <summary>
        /// Also matches paths that merely start with the prefix, such as api/reporttemplatesX, so
        /// those are renamed as well.
        /// </summary>
        private static readonly Regex PathRegExCommon = new Regex("^/?api/reporttemplates(.*)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex PathRegExCollection = new Regex("^/?api/reporttemplates/?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex PathRegExCount = new Regex("^/?api/reporttemplates/count/?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex PathRegExContent = new Regex("^/?api/reporttemplates/content/?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public static IAppBuilder UseReportTemplatesRequestHandler(this IAppBuilder app)
        {
            if (app == null)
                throw new ArgumentNullException(nameof(app));
            app.Use((ctx, next) =>
            {
                if (IsReportTemplatesCountRequest(ctx.Request) ||
                     IsReportTemplatesCollectionRequest(ctx.Request))
                {
                    AddDomainToQueryString(ctx.Request);
                }

                if (IsReportTemplatesContentUploadRequest(ctx.Request))
                {
                    AddIsTemplateSettingToQueryString(ctx.Request);
                }

                if (IsReportTemplatesRequest(ctx.Request))
                {
                    ReplaceRequestPath(ctx.Request);
                }

                return next();
            });

            return app;
        }

        private static void ReplaceRequestPath(IOwinRequest request)
        {
            // The whole path is lowercased before the replace, so "/API/ReportTemplates/Count"
            // becomes "/api/reports/count" and any other segments lose their casing too.
            request.Path = new PathString(request.Path.Value.ToLower().Replace("reporttemplates", "reports"));
        }

        private static void AddDomainToQueryString(IOwinRequest request)
        {
            AddQueryString(request, "domain", 1.ToString());
        }

        private static void AddIsTemplateSettingToQueryString(IOwinRequest request)
        {
            // bool.ToString() yields "True", so the query gains isTemplate=True.
            AddQueryString(request, "isTemplate", true.ToString());
        }

        /// <summary>
        /// With query "top=5" adding domain gives "top=5&amp;domain=1"; with "domain=2" the query
        /// is left unchanged; with no query it becomes just "domain=1". A key present with an empty
        /// value, as in "domain=", gets a second copy appended.
        /// </summary>
        private static void AddQueryString(IOwinRequest request, string queryKey, string queryValue)
        {
            string queryString = string.Empty;

            if (request.QueryString.HasValue)
            {
                queryString =
                    $"{(string.IsNullOrEmpty(request.Query[queryKey]) ? $"{request.QueryString.Value}&{queryKey}={queryValue}" : $"{request.QueryString.Value}")}";
            }
            else
            {
                queryString = $"{queryKey}={queryValue}";
            }

            request.QueryString = new QueryString(queryString);
        }

        private static bool IsReportTemplatesRequest(IOwinRequest request)
        {
            var path = request.Path.Value;
            return PathRegExCommon.IsMatch(path);
        }

        private static bool IsReportTemplatesCountRequest(IOwinRequest request)
        {
            var path = request.Path.Value;
            return PathRegExCount.IsMatch(path);
        }

        private static bool IsReportTemplatesCollectionRequest(IOwinRequest request)
        {
            var path = request.Path.Value;
            return PathRegExCollection.IsMatch(path);
        }

        private static bool IsReportTemplatesContentUploadRequest(IOwinRequest request)
        {
            var path = request.Path.Value;
            // Only POST counts as an upload, compared case-insensitively, so a GET to the content
            // path keeps its query untouched.
            return PathRegExContent.IsMatch(path) && string.Equals(request.Method, "POST", StringComparison.OrdinalIgnoreCase);
        }
    }
}
