/*
 * Supplies VB-specific paths and text for GlobalAsaxEditor. Global.asax lives in the project
 * folder, and its Global.asax.vb code-behind lives there too or under App_Code for websites. For a
 * new pair, the markup comes from a format string and the code-behind from a fixed class template.
 * Existing and new code-behind lines are edited the same way: missing Imports are added first,
 * then the UseReporting block goes under the Application_Start line.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Web.Design
{
    internal class VBGlobalAsaxEditor : IGlobalAsaxEditor
    {
        private static readonly string _globalAsaxCodeBehindFileName
            = "Global.asax.vb";
        /// <summary>
        /// The doubled braces leave a {0} placeholder for string.Format, so the namespace "MyApp"
        /// gives Inherits="MyApp.Global_asax".
        /// </summary>
        private static readonly string _newGlobalAsax
            = $"<%@ Application Codebehind=\"{_globalAsaxCodeBehindFileName}\" Inherits=\"{{0}}.Global_asax\" Language=\"vb\" %>";
        /// <summary>
        /// Inserted directly after the Application_Start line, so in the template it lands before
        /// End Sub; DirectoryInfo relies on the System.IO import.
        /// </summary>
        private static readonly string[] _codeForBackendInit
            = new string[] {
                     "Me.UseReporting(Sub(settings)",
                    $"\tsettings.UseFileStore(New DirectoryInfo(\"{Resources.AsaxEditor_SpecifyPath}\"))",
                     "\tsettings.UseCompression = True",
                     "End Sub)"
          };
        private static readonly string[] _imports
            = new[] { "System.IO", "GrapeCity.QuaveRen.Web" };
        private static readonly string[] _newGlobalAsaxCodeBehind = new string[] {
            "",
            "Public Class Global_asax",
            "\tInherits HttpApplication",
            "\tSub Application_Start(sender As Object, e As EventArgs)",
            "\tEnd Sub",
            "End Class",
        };

        private readonly string _projectDir;
        private readonly string _asaxCodeBehindDir;

        public VBGlobalAsaxEditor(string projectDir, bool isWebSite = false)
        {
            _projectDir = projectDir;
            _asaxCodeBehindDir = projectDir;
            if (isWebSite)
                _asaxCodeBehindDir = Path.Combine(_projectDir, "App_Code");
        }

        public void AddBackEndInit(List<string> file)
        {
            // Imports go in first, so InjectBackendInitCode searches the list after it has
            // shifted.
            InjectImports(file);
            InjectBackendInitCode(file);

        }

        public IEnumerable<string> GetNewGlobalAsaxCodeBehind(string projectNamespace)
        {
            var asaxCodeBehind = _newGlobalAsaxCodeBehind.ToList();
            AddBackEndInit(asaxCodeBehind);
            return asaxCodeBehind;
        }

        public string GetNewGlobalAsax(string projectNamespace)
        {
            return string.Format(_newGlobalAsax, projectNamespace);
        }

        public bool ExistsGlobalAsax { get { return File.Exists(FullPathToGlobalAsax) && File.Exists(FullPathToGlobalAsaxCodeBehind); } }
        public string FullPathToGlobalAsax { get { return Path.Combine(_projectDir, GlobalAsaxEditor.GlobalAsax); } }
        public string FullPathToGlobalAsaxCodeBehind { get { return Path.Combine(_asaxCodeBehindDir, _globalAsaxCodeBehindFileName); } }

        /// <summary>
        /// Puts missing Imports lines at the end of the leading Option and Imports block, or at the top of the
        /// file when it has none. Leading blank lines are counted so the list index matches the
        /// real position. An import is skipped when any existing Imports line already contains its
        /// name.
        /// </summary>
        private static void InjectImports(List<string> file)
        {
            int newImportsPos = 0;
            // Where counts blank lines while TakeWhile collects leading Imports and Option lines.
            // For the template, the leading "" is counted (position 1), no imports are found, the
            // loop then steps back over the blank to 0, and the imports land at the top.
            var oldImports = file.Where(s => { var b = string.IsNullOrWhiteSpace(s); if (b) newImportsPos++; return !b; }).TakeWhile(s => s.StartsWith("Imports ") || s.StartsWith("Option ")).ToArray();
            newImportsPos += oldImports.Length != 0 ? oldImports.Length - 1 : 0;
            while (newImportsPos > 0)
            {
                if (!string.IsNullOrWhiteSpace(file[newImportsPos - 1]))
                {
                    break;
                }
                newImportsPos--;
            }
            IEnumerable<string> CodeForImports = _imports.Where(import => oldImports.All(s => !s.Contains(import))).Select(import => "Imports " + import);
            file.InsertRange(newImportsPos, CodeForImports);

        }

        private static void InjectBackendInitCode(List<string> file)
        {

            // If no line contains Application_Start, FindIndex returns -1 and the block is
            // inserted at index 0.
            int contextOfApplicationStartIndex = file.FindIndex(s => s.Contains("Application_Start"));
            file.InsertRange(contextOfApplicationStartIndex + 1, _codeForBackendInit);
        }
    }
}
