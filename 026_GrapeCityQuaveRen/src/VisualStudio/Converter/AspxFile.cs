/*
 * Rewrites the markup of a web page during conversion. It marks the head tag to run on the server
 * when the page holds a viewer tag. It rewrites Register directives so that their Assembly,
 * Version, public key token and Namespace point at the mapped names. Only in full update does it
 * also rename old viewer tags and pass the text to the script updater. Each step works on the text
 * the step before returned, and every rewrite is a plain replacement over the whole page, so
 * rewriting one directive also changes any identical copy of it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms.Design;
using EnvDTE;
using GrapeCity.QuaveRen.General;
using GrapeCity.QuaveRen.Web.Design;
using static GrapeCity.QuaveRen.Web.Design.Packages;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    class AspxFile : WebFile
    {
        /// <summary>
        /// All arguments go to WebFile unchanged; this class keeps no state of its own.
        /// </summary>
        public AspxFile(ProcessingMode processingMode, ProjectItem item, IUIService uiService, Encoding encodingToWrite) : base(processingMode, item, uiService, encodingToWrite)
        {
        }

        /// <summary>
        /// Returns the converted text. assemblyAlias is used only in the final full-update call, so
        /// in other modes it has no effect.
        /// </summary>
        protected override string ProcessContent(string content, string assemblyAlias)
        {
            int headPos = content.IndexOf("<head>", StringComparison.InvariantCultureIgnoreCase);
            // Only a page that uses a WebViewer tag (in full update also a WebReportViewer tag,
            // renamed to WebViewer below) gets its head marked runat="server". A position of zero
            // is skipped, so a file that starts with the head tag stays unchanged.
            if (headPos > 0 && new Regex(ProcessingMode == ProcessingMode.FullUpdate ? @"<[^>]*:Web(?:Report)?Viewer\s" : @"<[^>]*:WebViewer\s").Match(content).Success)
            {
                // The search ignored case, so "<HEAD>" is also replaced, by the lowercase tag with
                // runat. Only the first head tag is touched.
                content = content.Remove(headPos, "<head>".Length);
                content = content.Insert(headPos, "<head runat=\"server\">");
            }

            // The patterns are tried in this order: directives carrying the first known public key
            // token, then the second, then any directive with a quoted Assembly value. Only the
            // first two capture the version that follows the assembly name.
            string[] registerDirectiveRegex =
            {
                @"(?:<%@)\s(?:Register)[^>]+(?:Assembly="")(?<assembly>.*?)(?:,)\s(?:Version=)(?<version>.*?)(?:,)\s(?:Culture=neutral,)\s(?:PublicKeyToken=cc3b692c8fd27fdb"")[^>]+(?:%>)",
                @"(?:<%@)\s(?:Register)[^>]+(?:Assembly="")(?<assembly>.*?)(?:,)\s(?:Version=)(?<version>.*?)(?:,)\s(?:Culture=neutral,)\s(?:PublicKeyToken=d557f2f30a260da2"")[^>]+(?:%>)",
                @"(?:<%@)\s(?:Register)[^>]+(?:Assembly="")(?<assembly>.*?)(?:"")[^>]+(?:%>)"
            };

            foreach (string registerRegex in registerDirectiveRegex)
            {
                // Matches are taken from the text as it stood when this pattern started, so
                // replacements made inside the loop don't feed back into the same pass.
                foreach (Match match in new Regex(registerRegex, RegexOptions.IgnoreCase).Matches(content))
                {
                    if (match.Success)
                    {
                        var assemblyFullName = match.Result("${assembly}");
                        var oldAssemblyVersion = match.Result("${version}");
                        var newAssemblyFullName = ConvertProjectTask.MapAssembly(assemblyFullName);
                        // An empty mapping leaves the directive unchanged. MapAssembly returns the
                        // input for names it doesn't know, so such a name is rewritten to itself.
                        if (!string.IsNullOrEmpty(newAssemblyFullName))
                        {
                            var oldRefItem = match.ToString();
                            var newRefItem = ReplaceCaseInsensitive(oldRefItem, "Assembly=\"" + assemblyFullName,
                                "Assembly=\"" + newAssemblyFullName);
                            // The version is swapped only when an old version was captured and the
                            // viewer reports a version of its own.
                            if (!string.IsNullOrEmpty(oldAssemblyVersion) &&
                                WebViewer.AssemblyVersion != null)
                            {
                                newRefItem = newRefItem.Replace("Version=" + oldAssemblyVersion,
                                    "Version=" + WebViewer.AssemblyVersion);
                            }

                            // These are plain string swaps, so either old token anywhere inside
                            // the directive text becomes the same new token.
                            newRefItem = newRefItem.Replace("d557f2f30a260da2", "cc3b692c8fd27fdb").Replace("cc3b692c8fd27fdb", "cc3b692c8fd27fdb");
                            content = content.Replace(oldRefItem, newRefItem);
                        }
                    }
                }
            }

            const string namespaceName = "namespace";
            Regex registerByNamespcaceRegex =
                new Regex(@"(?:<%@)\s(?:Register)[^>]+(?:Namespace="")(?<" + namespaceName + @">.*?)(?:"")[^>]+(?:%>)",
                    RegexOptions.IgnoreCase);

            foreach (Match match in registerByNamespcaceRegex.Matches(content))
            {
                if (match.Success)
                {
                    string namespaceValue = match.Result("${" + namespaceName + "}");
                    // Only the first namespace in the mapped list is written; a null or empty list
                    // leaves the directive alone.
                    IList<string> newNamespaces = CodeProcessor.MapNamespace(namespaceValue);
                    if (newNamespaces != null && newNamespaces.Count != 0)
                    {
                        string newNamespace = newNamespaces[0];
                        string oldRefItem = match.ToString();
                        // The search includes the closing quote, so rewriting Namespace="A"
                        // doesn't also rewrite Namespace="AB".
                        string newRefItem = ReplaceCaseInsensitive(oldRefItem, "Namespace=\"" + namespaceValue + "\"", "Namespace=\"" + newNamespace + "\"");
                        content = content.Replace(oldRefItem, newRefItem);
                    }
                }
            }

            // Outside full update the page keeps its tag names and skips the script updater.
            if (ProcessingMode != ProcessingMode.FullUpdate)
                return content;

            const string tagPrefix = @"prefix";
            // Unlike the earlier patterns this one is case-sensitive, so a directive that spells
            // TagPrefix in another case is not picked up.
            Regex reg = new Regex(@"(?:<%@)\s(?:Register)[^>]+(?:TagPrefix="")(?<" + tagPrefix + @">.*?)(?:"")[^>]+(?:%>)");
            foreach (Match m in reg.Matches(content))
            {
                if (m.Success)
                {
                    string currentTagPrefix = m.Result("${" + tagPrefix + "}");
                    if (!string.IsNullOrEmpty(currentTagPrefix))
                    {
                        // Example: with the prefix uc, "<uc:WebReportViewer ID=..." becomes
                        // "<uc:WebViewer ID=..." and the matching end tag is renamed too. A
                        // self-closing tag needs only the first replacement.
                        content = content.Replace("<" + currentTagPrefix + ":WebReportViewer", "<" + currentTagPrefix + ":WebViewer");
                        content = content.Replace("</" + currentTagPrefix + ":WebReportViewer>", "</" + currentTagPrefix + ":WebViewer>");
                    }
                }
            }

            return ScriptUpdater.ReplaceDataDynamicsNames(content, String.Empty, assemblyAlias);
        }

        #region private methods
        private static string ReplaceCaseInsensitive(String input, String search, String replacement)
        {
            // Escaping makes the search literal. Doubling each $ stops the replacement from being
            // read as a group reference, so "a$1" is written as "a$1" and not replaced by the
            // first group.
            return Regex.Replace(input, Regex.Escape(search), replacement.Replace("$", "$$"),
                                 RegexOptions.IgnoreCase);
        }
        #endregion

    }
}
