/*
 * Reads a fonts configuration section into a FontsConfiguration. Create runs six independent
 * readers over the section element, one each for folders, font links, substitutes, fallback fonts,
 * default EUDC files and per-font EUDC files. Each reader uses GetElementsByTagName, so matching
 * elements are found at any depth and not only as direct children. Entries with a missing or empty
 * attribute are skipped, and for duplicates the first occurrence wins. File and folder paths
 * containing '%' are expanded from environment variables before use.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.Configuration;

namespace GrapeCity.QuaveRen.Internal
{
    internal class FontsConfigSectionHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            // A node that is not an XmlElement, such as a comment, makes Create return null
            // instead of an empty configuration.
            return !(section is XmlElement xml)
                ? null
                : new FontsConfiguration(GetFolders(xml), GetFontLinks(xml), GetSubstitutes(xml),
                    GetFallbackFonts(xml), GetDefaultEudc(xml), GetEudc(xml));
        }

        /// <summary>
        /// Maps a font name to an EUDC file path. Keys use the default case-sensitive comparer, and
        /// the file is not checked for existence.
        /// </summary>
        private static IDictionary<string, string> GetEudc(XmlElement xml)
        {
            var eudc = new Dictionary<string, string>();
            var fonts = xml.GetElementsByTagName("AddEudcFont");
            for (var i = 0; i < fonts.Count; i++)
            {
                var node = fonts[i];
                var fontName = node?.Attributes["Font"]?.Value;
                var path = node?.Attributes["File"]?.Value;
                if (string.IsNullOrEmpty(path))
                    continue;
                try
                {
                    // Expansion runs only when a '%' is present, and an exception drops the entry.
                    // Undefined variables stay as written, so "%NOPE%\a.tte" is kept unchanged.
                    if (path.Contains('%'))
                        path = Environment.ExpandEnvironmentVariables(path);
                }
                catch
                {
                    continue;
                }
                // The font name is only checked here, after expansion, so an entry missing Font is
                // also skipped at this point.
                if (string.IsNullOrEmpty(fontName) || string.IsNullOrEmpty(path) || eudc.ContainsKey(fontName))
                    continue;
                eudc.Add(fontName, path);
            }
            return eudc;
        }

        /// <summary>
        /// Builds an ordered list of distinct file paths, comparing each path after expansion with
        /// case-sensitive string equality.
        /// </summary>
        private static IList<string> GetDefaultEudc(XmlElement xml)
        {
            var result = new List<string>();
            var nodes = xml.GetElementsByTagName("DefaultEudcFont");
            for (var i = 0; i < nodes.Count; i++)
            {
                var node = nodes[i];
                var path = node?.Attributes["File"]?.Value;
                if (string.IsNullOrEmpty(path))
                    continue;
                try
                {
                    if (path.Contains('%'))
                        path = Environment.ExpandEnvironmentVariables(path);
                }
                catch
                {
                    continue;
                }
                if (string.IsNullOrEmpty(path) || result.Contains(path))
                    continue;
                result.Add(path);
            }
            return result;
        }

        /// <summary>
        /// Maps a font to its linked fonts in listed order. For List="Arial,,MS Gothic" the result
        /// is ["Arial", "MS Gothic"]. Because the empty filter runs before Trim, a whitespace-only
        /// item such as " " is kept as an empty string.
        /// </summary>
        private static IDictionary<string, IEnumerable<string>> GetFontLinks(XmlElement xml)
        {
            var dictionary = new Dictionary<string, IEnumerable<string>>();
            var nodeList = xml.GetElementsByTagName("AddFontLink");
            for (var i = 0; i < nodeList.Count; i++)
            {
                var node = nodeList[i];
                var fontName = node?.Attributes["Font"]?.Value;
                var fontList = node?.Attributes["List"]?.Value;
                if (string.IsNullOrEmpty(fontName) || string.IsNullOrEmpty(fontList) || dictionary.ContainsKey(fontName))
                    continue;
                dictionary.Add(fontName, fontList
                    .Split(',')
                    .Where(f => !string.IsNullOrEmpty(f))
                    .Select(f => f.Trim())
                    .ToList());
            }
            return dictionary;
        }

        /// <summary>
        /// Keeps distinct fallback font names in the order they are declared.
        /// </summary>
        private static IList<string> GetFallbackFonts(XmlElement xml)
        {
            var result = new List<string>();
            var nodeList = xml.GetElementsByTagName("SetFallbackFont");
            for (var i = 0; i < nodeList.Count; i++)
            {
                var node = nodeList[i];
                var fallback = node?.Attributes["Font"]?.Value;
                if (string.IsNullOrEmpty(fallback) || result.Contains(fallback))
                    continue;
                result.Add(fallback);
            }
            return result;
        }

        private static IDictionary<string, string> GetSubstitutes(XmlElement xml)
        {
            // Keys ignore case, so "arial" and "Arial" are the same font and only the first
            // Substitute for it is kept.
            var dictionary = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            var nodeList = xml.GetElementsByTagName("Substitute");
            for (var i = 0; i < nodeList.Count; i++)
            {
                var node = nodeList[i];
                var fontName = node?.Attributes["Font"]?.Value;
                var newFont = node?.Attributes["To"]?.Value;
                if (string.IsNullOrEmpty(fontName) || string.IsNullOrEmpty(newFont) || dictionary.ContainsKey(fontName))
                    continue;
                dictionary.Add(fontName, newFont);
            }
            return dictionary;
        }

        /// <summary>
        /// Builds an ordered list of distinct existing directories, optionally including every
        /// subfolder beneath each one.
        /// </summary>
        private static IList<string> GetFolders(XmlElement xml)
        {
            var result = new List<string>();
            var nodeList = xml.GetElementsByTagName("AddFolder");
            for (var i = 0; i < nodeList.Count; i++)
            {
                var node = nodeList[i];
                var path = node?.Attributes["Path"]?.Value;
                var recurse = node?.Attributes["Recurse"]?.Value;
                if (string.IsNullOrEmpty(path))
                    continue;
                try
                {
                    if (path.Contains('%'))
                        path = Environment.ExpandEnvironmentVariables(path);
                }
                catch
                {
                    continue;
                }
                // The path is normalised through Uri, which accepts both "file:" URIs and absolute
                // local paths. A relative path cannot be parsed this way, and the entry is
                // skipped.
                if (!Uri.TryCreate(path, UriKind.Absolute, out var uri))
                    continue;
                path = uri.LocalPath;
                // The duplicate check compares the normalised local path, so a path and its
                // "file:" URI form count as one folder.
                if (!Directory.Exists(path) || result.Contains(path))
                    continue;
                result.Add(path);
                // Recursion happens only when Recurse equals "true", ignoring case; a missing
                // attribute means no subfolders.
                if (recurse?.ToLowerInvariant() != "true")
                    continue;
                // This walks the whole subtree at once. An unreadable subfolder skips the
                // subfolders of this folder.
                string[] directories;
                try
                {
                    directories = Directory.GetDirectories(path, "*", SearchOption.AllDirectories);
                }
                catch (UnauthorizedAccessException)
                {
                    continue;
                }
                for (var j = 0; j < directories.Length; j++)
                {
                    string folder = directories[j];
                    // A subfolder already in the list is not added again, and a later AddFolder
                    // naming it is skipped as a duplicate.
                    if (!result.Contains(folder))
                        result.Add(folder);
                }
            }
            return result;
        }
    }
}
