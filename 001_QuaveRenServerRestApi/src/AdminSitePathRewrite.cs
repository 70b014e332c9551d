using System;
using System.IO;
using Microsoft.Owin;
using Owin;

namespace QuaveRen.Server.RestApi
{
    internal static class AdminSitePathRewrite
    {
        private const string AdminSitePath = "/admin/";

        /// <summary>
        /// The admin site is one page that shows its views by the path (the mails' links point at
        /// "admin/login"): a path under the admin site that names no file is served the site's
        /// page.
        /// </summary>
        public static IAppBuilder UseAdminSitePathRewrite(this IAppBuilder app)
        {
            return app.Use((context, next) =>
            {
                var path = context.Request.Path.Value ?? string.Empty;
                if (path.StartsWith(AdminSitePath, StringComparison.OrdinalIgnoreCase) && path.Length > AdminSitePath.Length
                    && string.IsNullOrEmpty(Path.GetExtension(path)))
                    context.Request.Path = new PathString(AdminSitePath);
                return next();
            });
        }
    }
}
