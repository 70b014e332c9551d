/*
 * Adds background report initialization to a project's Global.asax code-behind, and creates the
 * Global.asax pair when it is missing. AddBackendInitialization resolves the project folder and
 * picks a C# or VB IGlobalAsaxEditor from GetLanguage. It then sends the project to
 * ModifyGlobalAsax, which injects code into the existing code-behind, or to AddNewGlobalAsax,
 * which writes both files and adds them to the project. File contents go through the IFileSystem
 * argument, while directory creation and language detection use System.IO directly. Failures are
 * reported through project.ReportError rather than thrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using EnvDTE;
using GrapeCity.QuaveRen.Web.Design.Tools;

namespace GrapeCity.QuaveRen.Web.Design
{
    /// <summary>
    /// A simple class for modifying and creating Global.asax and it's code-behind file in order to initialize background report processing.
    /// </summary>
    public static class GlobalAsaxEditor
    {
        /// <summary>
        /// The name of the Global.asax file.
        /// </summary>
        internal static readonly string GlobalAsax = "Global.asax";

        /// <summary>
        /// Compared with the upper-cased project.Kind to tell website projects apart; that choice
        /// drives both language detection and where the editor puts the code-behind.
        /// </summary>
        private static readonly string WebSiteUniqueGuid = "{E24C65DC-7377-472B-9ABA-BC803B73C61A}";

        /// <summary>
        /// Modifies, or if it's nonexistent in the current location, creates new Global.asax file and it's code-behind file.
        /// </summary>
        /// <param name="project">Current <see cref="EnvDTE._Project"/> object.</param>
        /// <param name="fs">Instance of an object derived from <see cref="IFileSystem"/> interface</param>
        public static void AddBackendInitialization(EnvDTE.Project project, IFileSystem fs)
        {
            string projectDir = project.Properties.GetPropertyValueSafe("FullPath");
            // If the FullPath property does not name an existing directory, the project is left
            // untouched.
            if (!fs.DirectoryExists(projectDir))
                return;
            IGlobalAsaxEditor editor = GetAsaxEditor(project, projectDir);
            // For the VB editor this is true only when both Global.asax and its code-behind exist,
            // so either file missing leads to the create path.
            if (editor.ExistsGlobalAsax)
                ModifyGlobalAsax(project, editor, fs);
            else
                AddNewGlobalAsax(project, editor, fs);
        }

        private static IGlobalAsaxEditor GetAsaxEditor(Project project, string projectDir)
        {
            Language lang = GetLanguage(project, projectDir);
            switch (lang)
            {
                case Language.CSharp:
                    return new CSGlobalAsaxEditor(projectDir, isWebSite: (project.Kind.ToUpper() == WebSiteUniqueGuid));
                case Language.VisualBasic:
                    return new VBGlobalAsaxEditor(projectDir, isWebSite: (project.Kind.ToUpper() == WebSiteUniqueGuid));
                // Any language other than VB falls back to the C# editor.
                default:
                    return new CSGlobalAsaxEditor(projectDir, isWebSite: (project.Kind.ToUpper() == WebSiteUniqueGuid));
            }
        }

        private static void AddNewGlobalAsax(Project project, IGlobalAsaxEditor editor, IFileSystem fs)
        {
            // The code-behind folder may differ from the project folder (the VB editor uses
            // App_Code for websites), so it is created before any file is written.
            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(editor.FullPathToGlobalAsaxCodeBehind)))
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(editor.FullPathToGlobalAsaxCodeBehind));
            }
            try
            {
                string projectNamespace = project.GetLocalNamespace();
                IEnumerable<string> codeBehindCode = editor.GetNewGlobalAsaxCodeBehind(projectNamespace);
                string content = editor.GetNewGlobalAsax(projectNamespace);
                // The code-behind is written before Global.asax, and an exception from either is
                // reported while the finally block still runs.
                fs.WriteAllLines(editor.FullPathToGlobalAsaxCodeBehind, codeBehindCode);
                fs.WriteAllText(editor.FullPathToGlobalAsax, content);
            }
            catch (Exception)
            {
                project.ReportError(Resources.CouldNotAddGlobalAsax);
            }
            finally
            {
                if (editor.ExistsGlobalAsax) //Have to do this to even if throwing exception File pair will appear in solution explorer.
                {
                    FormatDocument(project.ProjectItems?.AddFromFile(editor.FullPathToGlobalAsaxCodeBehind));
                    project.ProjectItems?.AddFromFile(editor.FullPathToGlobalAsax);
                }
            }
        }

        private static void ModifyGlobalAsax(Project project, IGlobalAsaxEditor editor, IFileSystem fs)
        {
            try
            {
                // Only top-level items are searched, case-insensitively; if Global.asax is not
                // found there, the method ends with no change and no error.
                ProjectItem globalAsax = project.ProjectItems?
                  .Cast<ProjectItem>()
                  .FirstOrDefault(item => GlobalAsax.Equals(item.Name, StringComparison.InvariantCultureIgnoreCase));
                if (globalAsax != null)
                {
                    // The first item nested under Global.asax is taken as its code-behind.
                    ProjectItem item = globalAsax.ProjectItems
                     ?.Cast<ProjectItem>()
                     .FirstOrDefault();
                    ProjectItem fileCodeBehindItem = item;
                    if (fileCodeBehindItem == null)
                    {
                        project.ReportError(Resources.CouldNotFindGlobalAsax);
                        return;
                    }
                    string pathToCodeBehind = fileCodeBehindItem.get_FileNames(0);
                    var data = fs.ReadAllLines(pathToCodeBehind).ToList();
                    // don't edit if reportinghelper has been already injected.
                    if (data.Any(s => s.Contains("UseReporting")))
                        return;
                    // AddBackEndInit edits the line list in place, and the file is rewritten only
                    // after the UseReporting check has passed.
                    editor.AddBackEndInit(data);
                    fs.WriteAllLines(pathToCodeBehind, data);
                    FormatDocument(fileCodeBehindItem);
                }
            }
            catch (Exception)
            {
                project.ReportError(Resources.CouldNotEditGlobalAsax);
            }
        }

        private static void FormatDocument(ProjectItem item)
        {
            // If the item cannot be opened in a window, it is neither formatted nor saved;
            // otherwise the whole text from start point to end point is smart-formatted and then
            // saved.
            Window wnd = item.Open();
            if (wnd == null)
                return;
            TextDocument doc = wnd.Document.Object() as TextDocument;
            if (doc != null)
            {
                var start = doc.StartPoint.CreateEditPoint();
                var end = doc.EndPoint.CreateEditPoint();
                start.SmartFormat(end);
            }
            wnd.ProjectItem.Save();
        }

        private static Language GetLanguage(EnvDTE.Project project, string projectDir)
        {
            if (project.Kind.ToUpper() == WebSiteUniqueGuid)
            {
                // Website projects are judged by Global.asax with spaces removed. The VB editor's
                // own template becomes ApplicationCodebehind="Global.asax.vb", which matches the
                // case-sensitive pattern, so a file it created is detected as VB later.
                if (File.Exists(Path.Combine(projectDir, GlobalAsax)))
                    if (System.Text.RegularExpressions.Regex.IsMatch(File.ReadAllText(Path.Combine(projectDir, GlobalAsax)).Replace(" ", ""), "Codebehind=.*.vb\""))
                        return Language.VisualBasic;
            }
            else
            {
                // Non-website projects are judged only by comparing the code model's language
                // identifier with this constant.
                if (project.CodeModel.Language == "{B5E9BD33-6D3E-4B5D-925E-8A43B79820B4}")
                    return Language.VisualBasic;
            }
            // Every case not matched above, including a website with no Global.asax yet, is
            // treated as C#.
            return Language.CSharp;
        }

        private enum Language
        {
            /// <summary>
            /// A constant representing C# language.
            /// </summary>
            CSharp,
            /// <summary>
            /// A constant representing VisualBasic language.
            /// </summary>
            VisualBasic,
        }
    }
}
