/*
 * Returns the translation file for a UI module, picked from the languages in the request's
 * Accept-Language header, with English as the last fallback. The locale folder is a "Site"
 * directory beside the program's folder, or the configured site directory if there is none. The
 * module name from the query string, and each language tried, are kept inside the locale folder by
 * IsUnderDirectory. The reply is plain text: a "locale = xx" line followed by the file, or a
 * comment line when nothing matches.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Owin;
using Owin.Routing;
using QuaveRen.Server.Extensibility;

namespace QuaveRen.Server.RestApi.SiteHandlers
{
    sealed class I18nHandler
    {
        public RestApiServer.Config RestApiConfig { get; set; }

        [Route("i18n")]
        [HttpGet]
        public void ProcessRequest(IOwinContext context)
        {
            try
            {
                const string acceptLanguageHeader = "Accept-Language";
                const char delimiter = ',';
                const string defaultAcceptLanguage = "en";
                // The header is split on ',' and each piece is cut at the first ';' and '-', so
                // "fr-CH,fr;q=0.9" yields "fr" then "fr". The order follows the header text,
                // not the q weights.
                var languageList = (context.Request.Headers[acceptLanguageHeader] ?? "")
                        .Split(delimiter)
                        .Select(s =>
                        {
                            var value = s;
                            value = value.ToLowerInvariant().Split(';')[0].Trim();
                            value = value.Split(',')[0];
                            value = value.Split('-')[0];
                            return new {full = s, lang = value};
                        })
                        .Select(a => a.lang)
                        .Concat(new[] {defaultAcceptLanguage});

                var module = context.Request.Query["module"];
                if (string.IsNullOrEmpty(module))
                    module = "portal";

                // The Site folder is looked for next to the folder that holds the folder of this
                // assembly.
                var currentDir = new DirectoryInfo(Assembly.GetExecutingAssembly().Location).Parent;
                var siteDir = new DirectoryInfo(currentDir.Parent.FullName + @"\Site");
                var siteExist = siteDir.Exists;

                var rootDir = siteExist ? siteDir.FullName : RestApiConfig.IfNotNull(c => c.SiteDirectory, SiteConfig.SiteDir).FullName;

                var localeRoot = Path.Combine(rootDir, "i18n");
                var dir = Path.Combine(localeRoot, module);

                // A module such as "../x" resolves outside localeRoot and is refused, even when
                // that directory exists.
                if (!Directory.Exists(dir) || !IsUnderDirectory(localeRoot, dir))
                {
                    context.Response.ContentType = "text/plain";
                    context.Response.Write($"# error: no locales for module '{module}'");
                    return;
                }

                // The first language whose .properties file exists inside the module folder wins.
                var targetFile = languageList
                    .Select(lang => new {Path = Path.Combine(dir, lang + ".properties"), Language = lang})
                    .FirstOrDefault(p => File.Exists(p.Path) && IsUnderDirectory(dir, p.Path));

                context.Response.ContentType = "text/plain";

                if (targetFile == null)
                {
                    context.Response.Write("# no locales");
                    return;
                }

                context.Response.Write($"locale = {targetFile.Language}\r\n");
                context.Response.Write(File.ReadAllText(targetFile.Path));
            }
            catch (Exception ex)
            {
                context.Response.ContentType = "text/plain";
                context.Response.Write(ex.Message);
            }
        }

        /// <summary>
        /// A separator is added to the base path so that sibling names don't match: with
        /// "C:\Site\i18n" as the base, "C:\Site\i18n2\x" fails the test. The comparison ignores
        /// case.
        /// </summary>
        private static bool IsUnderDirectory(string baseDir, string path)
        {
            var root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
