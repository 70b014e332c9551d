/*
 * Serves a module's translation file as plain text for GET i18n: it picks the first language from
 * the Accept-Language header that has a .properties file, falling back to English, and writes a
 * locale line followed by the file's contents. Errors end in a short plain-text message instead,
 * and any exception's message is written as the body.
 */
using QuaveRen.Server.RestApi.Handlers;
using Microsoft.Owin;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Owin.Routing;

namespace QuaveRen.Server.RestApi.SiteHandlers
{
    internal sealed class I18nHandler
    {
        public RestApiServer.Config RestApiConfig { get; set; }

        [HttpGet]
        [Route("i18n")]
        public void ProcessRequest(IOwinContext context)
        {
            try
            {
                // For example "de-CH,fr;q=0.8" becomes de, fr, then en: quality values are ignored
                // and header order is kept, and an absent header yields one empty entry before en.
                var language = ((context.Request.Headers["Accept-Language"] ?? "").Split(',')
                    .Select(s => new { lang = s.ToLowerInvariant().Split(';')[0].Split(',')[0].Split('-')[0] })
                    .Select(a => a.lang)).Concat(new[] { "en" });

                var module = context.Request.Query["module"];
                if (string.IsNullOrEmpty(module)) module = "portal";

                // Prefers a Site folder beside the assembly's folder, e.g. C:\app\bin\x.dll gives
                // C:\app\Site; otherwise the configured or default site directory is used.
                var relDir = new DirectoryInfo(new DirectoryInfo(Assembly.GetExecutingAssembly().Location).Parent.Parent.FullName + "\\Site");
                var i18nDir = Path.Combine(
                    relDir.Exists ? relDir.FullName :
                    RestApiConfig.IfNotNull(e => e.SiteDirectory, SiteConfig.SiteDir).FullName,
                    "i18n");

                var moduleDir = Path.Combine(i18nDir, module);
                // Rejects module names such as ../x that resolve outside i18n, as well as modules
                // with no folder.
                if (!IsInsideDirectory(i18nDir, moduleDir) || !Directory.Exists(moduleDir))
                {
                    context.Response.ContentType = "text/plain";
                    context.Response.Write($"# error: no locales for module '{module}'");
                    return;
                }

                // Languages are tried lazily in order, so the first one with an existing file
                // inside the module folder wins.
                var propFile = language
                    .Select(lang => new { Path = Path.Combine(moduleDir, lang + ".properties"), Language = lang })
                    .FirstOrDefault(p => IsInsideDirectory(moduleDir, p.Path) && File.Exists(p.Path));

                context.Response.ContentType = "text/plain";
                if (propFile == null)
                {
                    context.Response.Write("# no locales");
                    return;
                }
                context.Response.Write($"locale = {propFile.Language}\r\n");
                context.Response.Write(File.ReadAllText(propFile.Path));
            }
            catch (Exception ex)
            {
                context.Response.ContentType = "text/plain";
                context.Response.Write(ex.Message);
            }
        }

        private static bool IsInsideDirectory(string baseDir, string path)
        {
            // The trailing separator stops a sibling like i18nX from matching i18n; comparison
            // ignores case.
            var basePath = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
    }
}
