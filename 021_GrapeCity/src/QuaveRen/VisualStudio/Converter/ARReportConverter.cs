/*
 * Converts legacy report files, and the project items that refer to them, in the supported
 * projects of the open Visual Studio solution, backing the files up first. RunConverter gathers
 * supported projects by recursing through solution folders and sub-projects, makes sure an editor
 * document is open, and builds a conversion list for each project. Each list starts with a
 * project-level task, followed by report, web, XAML, RDL-style or code items whose encodings come
 * from their byte order marks. The combined list goes to a dialog along with ConvertProjectItems
 * as its conversion callback. ConvertProjectItems backs up, modifies each item through one shared
 * context, saves documents and raises the completion event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using EnvDTE;
using EnvDTE80;
using GrapeCity.QuaveRen.VisualStudio.Converter.Properties;
using GrapeCity.QuaveRen.VisualStudio.HtmViewer;
using GrapeCity.QuaveRen.Web.Design;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    /// <summary>
    /// Main class encapsulating the sequence of actions to convert legacy reports
    /// and related project items
    /// </summary>
    internal class ARReportConverter : IDisposable
    {
        /// <summary>
        /// Base name of the per-project backup folder; CreateUniqueBackupFolder appends a counter
        /// when a folder of this name already exists.
        /// </summary>
        private const string BackupFolder = "ARConverterBackup";
        private const bool _withAliases = false;
        private const bool _replaceRpxReports = false;
        /// <summary>
        /// Fully qualified handler type name, exposed to other converter classes in the assembly.
        /// </summary>
        internal const string StrykerHandler = "DataDynamics.Reports.Web.CoreHandler";
        private readonly _DTE _dte;
        private readonly IUIService _uiService;
        /// <summary>
        /// Shared service container passed to every Report item created in PopulateConversionList.
        /// </summary>
        private readonly ServiceContainer _svc;
        /// <summary>
        /// Encoding.UTF8 writes a BOM; this is the fallback when the files of one project item
        /// disagree on encoding, and it is also the encoding handed to the conversion context.
        /// </summary>
        private readonly Encoding _encodingToWrite = Encoding.UTF8;
        /// <summary>
        /// Passed to the web, XAML and code file factories so they can choose how to convert web
        /// handler registrations.
        /// </summary>
        private readonly ProcessingMode _processingMode;
        /// <summary>
        /// State shared by all items during one ConvertProjectItems run: UI access, the output
        /// encoding, a completion event, and a registry of the projects already processed, each
        /// with its own CodeProcessor.
        /// </summary>
        private class ConvertationContext : IConvertationContext
        {
            private readonly IUIService _uiService;
            public Encoding EncodingToWrite { get; private set; }

            /// <summary>
            /// Raised by Complete after every item has been modified and every open document saved,
            /// so subscribers can do final work once the whole run has finished.
            /// </summary>
            public event EventHandler ConversionCompleting;
            /// <summary>
            /// Keyed by project instance, so an item can ask whether its project was already
            /// handled and reuse the CodeProcessor built for it.
            /// </summary>
            private readonly Dictionary<Project, CodeProcessor> _processedProjects = new Dictionary<Project, CodeProcessor>();

            public ConvertationContext(Encoding encodingToWrite, IUIService uiService)
            {
                EncodingToWrite = encodingToWrite;
                _uiService = uiService;
            }

            /// <summary>
            /// Dictionary.Add throws ArgumentException if the same project is registered twice, so
            /// callers must check IsReportProcessed first.
            /// </summary>
            public void RegisterProcessedProject(Project project, HashSet<Assembly> assemblies)
            {
                // The CodeProcessor is built once per project from the assemblies the caller
                // collected, and FindCodeProcessor returns it later.
                _processedProjects.Add(project, new CodeProcessor(assemblies, false));
            }

            public bool IsReportProcessed(Project project)
            {
                return _processedProjects.ContainsKey(project);
            }

            /// <summary>
            /// Returns null rather than throwing when the project was never registered.
            /// </summary>
            public CodeProcessor FindCodeProcessor(Project project)
            {
                CodeProcessor processor;
                return _processedProjects.TryGetValue(project, out processor) ? processor : null;
            }

            public void ShowError(string message)
            {
                _uiService.ShowError(message);
            }

            public void ShowMessage(string message, string caption)
            {
                _uiService.ShowMessage(message, caption);
            }

            /// <summary>
            /// Called once by ConvertProjectItems, after the item loop and the document save pass.
            /// </summary>
            public void Complete()
            {
                ConversionCompleting(this, null);
            }
        }

        #region Implementation

        /// <summary>
        /// Constructs converter
        /// </summary>
        /// <param name="dte">DTE interface</param>
        /// <param name="uiService">UI services</param>
        /// <param name="processingMode">Web handler processing mode</param>
        public ARReportConverter(DTE dte, IUIService uiService, ProcessingMode processingMode)
        {
            // Both services are needed throughout the run; an early check fails at construction
            // instead of partway through a conversion.
            if (dte == null)
            {
                throw new ArgumentNullException("dte");
            }

            if (uiService == null)
            {
                throw new ArgumentNullException("uiService");
            }

            // A fresh container per converter instance, so Report items created by different
            // converter instances do not share services.
            _svc = new ServiceContainer();
            _dte = dte;
            _uiService = uiService;
            _processingMode = processingMode;
        }

        /// <summary>
        /// Performs main logic
        /// </summary>
        public void RunConverter()
        {
            // The previous cursor is restored in finally, so the wait cursor is reset even after
            // the early return for an empty solution or an exception.
            Cursor oldCursor = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // Null is returned when no solution is open, and an empty array when the solution
                // holds no supported project; both show the same message.
                Project[] projects = GetAllSolutionProjects(_dte.Solution);
                if (projects == null || projects.Length == 0)
                {
                    _uiService.ShowMessage(Resources.CONVERTERNOSOLUTION, Resources.ARCONVERTER);
                    return;
                }
                // Project files are opened before items are gathered and converted.
                PrepareVS(projects);
                ProcessProjects(projects);
            }
            finally
            {
                Cursor.Current = oldCursor;
            }
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are removed at compile time
        /// unless the NUNIT symbol is defined.
        /// </summary>
        [Conditional("NUNIT")]
        private static void Log(string message, params object[] args)
        {
            Console.WriteLine(message, args);
        }

        /// <summary>
        /// Opens the first physical file found, in text view, so at least one editor document
        /// exists. It does nothing when a document is already open.
        /// </summary>
        private void PrepareVS(Project[] projects)
        {
            try
            {
                foreach (Project project in projects)
                {
                    // Checked before each project and each item, so the loops stop as soon as one
                    // document is open rather than opening every file.
                    if (_dte.Documents.Count > 0)
                    {
                        break;
                    }

                    foreach (ProjectItem item in project.ProjectItems)
                    {
                        if (_dte.Documents.Count > 0)
                        {
                            break;
                        }

                        if (item.Kind == Constants.vsProjectItemKindPhysicalFile)
                        {
                            Window window = item.Open(Constants.vsViewKindTextView);
                            window.Activate();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Supported projects at the top level are taken as they are. Any other top-level entry,
        /// such as a solution folder, is searched recursively through its items.
        /// </summary>
        internal static Project[] GetAllSolutionProjects(Solution solution)
        {
            if (solution == null)
            {
                return null;
            }

            var list = new List<Project>();
            foreach (Project project in solution.Projects)
            {
                // Project.Kind is a GUID string; the string overload returns false when it is
                // empty.
                if (IsSupportedProject(project.Kind))
                {
                    list.Add(project);
                }
                else
                {
                    Project[] subProjects = GetAllVsProjects(project.ProjectItems);
                    if (subProjects != null && subProjects.Length > 0)
                    {
                        list.AddRange(subProjects);
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Returns all supported visual studio projects found among the given project items
        /// </summary>
        private static Project[] GetAllVsProjects(ProjectItems items)
        {
            if (items == null)
            {
                return null;
            }

            var list = new List<Project>();
            foreach (ProjectItem item in items)
            {
                if (IsSupportedProject(item.Kind))
                {
                    // The as cast yields null when the item's Object is not a Project, so a null
                    // entry can end up in the list.
                    list.Add(item.Object as Project);
                }
                else if (item.SubProject != null)
                {
                    if (IsSupportedProject(item.SubProject.Kind))
                    {
                        list.Add(item.SubProject);
                    }
                    else
                    {
                        // A sub-project of an unsupported kind, such as a nested solution folder,
                        // is searched further through its own items.
                        Project[] subProjects = GetAllVsProjects(item.SubProject.ProjectItems);
                        if (subProjects != null && subProjects.Length > 0)
                        {
                            list.AddRange(subProjects);
                        }
                    }
                }
                else
                {
                    Project[] subProjects = GetAllVsProjects(item.ProjectItems);
                    if (subProjects != null && subProjects.Length > 0)
                    {
                        list.AddRange(subProjects);
                    }
                }
            }
            return list.ToArray();
        }

        private static bool IsSupportedProject(Guid projectKind)
        {
            // The accepted project-kind GUIDs; an exact GUID match on any one of them marks the
            // project as supported.
            Guid[] supportedKinds = new[] { new Guid("{E24C65DC-7377-472B-9ABA-BC803B73C61A}"), new Guid("{349c5851-65df-11da-9384-00065b846f21}"), new Guid("{F184B08F-C81C-45F6-A57F-5ABD9991F28F}"), new Guid("{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}") };
            foreach (Guid kind in supportedKinds)
            {
                if (kind.Equals(projectKind))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsSupportedProject(string projectKind)
        {
            if (string.IsNullOrEmpty(projectKind))
            {
                return false;
            }
            // The Guid constructor throws FormatException for a non-empty string that is not a
            // valid GUID.
            return IsSupportedProject(new Guid(projectKind));
        }

        /// <summary>
        /// Builds every project's conversion list first, then saves pending edits to items that
        /// will not be converted, then opens the dialog with all the lists merged.
        /// </summary>
        private void ProcessProjects(IEnumerable<Project> projects)
        {
            List<IConvertableProjectItem> convertableItems = new List<IConvertableProjectItem>();
            List<ProjectItem> unsavedItems = new List<ProjectItem>();

            foreach (Project project in projects)
            {
                ProjectItems projectItems = project.ProjectItems;
                // Projects with no item collection, or whose items report no containing project,
                // are skipped without a message.
                if (projectItems == null || projectItems.ContainingProject == null)
                {
                    continue;
                }

                var projectConvertationList = GetProjectConvertionList(project, unsavedItems);

                // All returns true for an empty list as well, so a project with nothing to convert
                // also gets the "no files" message and adds nothing.
                if (projectConvertationList.All(report => report.CanBeSkipped))
                {
                    _uiService.ShowMessage(string.Format(Resources.CONVERTERNOFILES, project.Name), Resources.ARCONVERTER);
                    continue;
                }
                convertableItems.AddRange(projectConvertationList);
            }

            if (convertableItems.Count <= 0)
            {
                return;
            }

            // Only the items that will really be converted are shown by name; skippable items stay
            // in the list but are not displayed.
            IEnumerable<string> names = convertableItems.Where(item => item.CanBeSkipped == false).Select(item => item.GetDisplayName());
            foreach (ProjectItem item in unsavedItems)
            {
                if (!item.Saved)
                {
                    // Unsaved items that are not converted are saved here, before conversion
                    // begins; passing an empty string saves them under their existing names.
                    item.Save(string.Empty);
                }
            }
            // The dialog receives ConvertProjectItems as a delegate together with the dialog's
            // progress bar, so it can run the conversion and track progress.
            _uiService.ShowDialog(new Dialogs.RpxForm(names.ToArray(), progressBar => ConvertProjectItems(convertableItems, progressBar)));
        }

        /// <summary>
        /// Finds the code file that belongs to a report item. A nested child with a code model is
        /// taken first. Otherwise, in web site projects only, the sibling whose relative path
        /// equals the report's path plus ".cs" or ".vb", in any case, is used. For example,
        /// "Reports\r.rpx" pairs with "Reports\r.rpx.cs". Returns null when neither is found.
        /// </summary>
        private ProjectItem GetNestedCodeItems(ProjectItem item, ProjectItems projectItems)
        {
            if (item.ProjectItems != null)
            {
                foreach (ProjectItem nestedItem in item.ProjectItems)
                {
                    if (nestedItem.FileCodeModel != null)
                    {
                        return nestedItem;
                    }
                }
            }

            if (ProjectReferenceHelper.IsWebSiteProject(item))
            {
                if (projectItems != null)
                {
                    string currentItemFilename = item.get_FileNames(0);
                    // The relative path is made by removing the project directory and one
                    // separator character from the full file name.
                    string currentRelativeFilename = currentItemFilename.Substring(System.IO.Path.GetDirectoryName(item.ContainingProject.FileName).Length + 1);
                    foreach (ProjectItem nestedItem in projectItems)
                    {
                        // The item itself, and any sibling with the same file name, is excluded,
                        // so a report is never paired with itself.
                        if (nestedItem != null && nestedItem != item)
                        {
                            string nestedItemFilename = nestedItem.get_FileNames(0);
                            if (nestedItemFilename != currentItemFilename)
                            {
                                string nestedRelativeFilename = nestedItemFilename.Substring(System.IO.Path.GetDirectoryName(nestedItem.ContainingProject.FileName).Length + 1);
                                if (nestedRelativeFilename.Equals(currentRelativeFilename + ".CS", StringComparison.InvariantCultureIgnoreCase)
                                    || nestedRelativeFilename.Equals(currentRelativeFilename + ".VB", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    return nestedItem;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        private bool IsConvertableReport(ProjectItem item, ProjectItems projectItems)
        {
            string filename = item.get_FileNames(0);
            // A project entry whose file is missing on disk is never treated as a report.
            if (!File.Exists(filename))
            {
                return false;
            }

            try
            {
                // A file counts as a report when it has the .rpx extension, or when Report finds
                // report content or resources in it that need converting.
                return (File.Exists(filename) && filename.EndsWith(".RPX", StringComparison.InvariantCultureIgnoreCase)) || Report.ContainsReportToConvert(item) || Report.ContainsResourceToConvert(item);
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// Recursively adds visual studio project items to convertable project items list
        /// </summary>
        private void PopulateConversionList(ProjectItems projectItems, List<IConvertableProjectItem> convertableProjectItems, List<ProjectItem> unsavedItems)
        {
            if (projectItems == null)
            {
                return;
            }

            foreach (ProjectItem item in projectItems)
            {
                // Items without properties are skipped.
                if (item.Properties == null)
                {
                    continue;
                }

                // Folders are not converted themselves; their contents join the same lists through
                // recursion.
                if (IsFolderKind(item.Kind))
                {
                    PopulateConversionList(item.ProjectItems, convertableProjectItems, unsavedItems);
                    continue;
                }

                string filename = item.get_FileNames(0);
                bool matches = false;
                // Linear search over the child files of every item collected so far; a match means
                // this file will be converted as part of another item.
                foreach (IConvertableProjectItem p in convertableProjectItems)
                {
                    foreach (string file in p.ChildFiles)
                    {
                        if (file == filename)
                        {
                            matches = true;
                            break;
                        }
                    }
                    if (matches)
                        break;
                }
                if (!matches)
                {
                    IConvertableProjectItem convertableItem;
                    if (IsConvertableReport(item, projectItems))
                    {
                        // In web site projects a report's code file is a sibling rather than a
                        // nested item, so GetNestedCodeItems is used to pair them when it finds
                        // one.
                        if (ProjectReferenceHelper.IsWebSiteProject(item))
                        {
                            ProjectItem codeProjectItem = GetNestedCodeItems(item, projectItems);
                            convertableItem = codeProjectItem != null
                                                  ? Report.CreateReport(item, false, codeProjectItem, _svc, _uiService,
                                                                        GetProjectItemEncoding(item, _encodingToWrite))
                                                  : Report.CreateReport(item, false, _svc, _uiService, GetProjectItemEncoding(item, _encodingToWrite));
                        }
                        else
                        {
                            convertableItem = Report.CreateReport(item, false, _svc, _uiService, GetProjectItemEncoding(item, _encodingToWrite));
                        }
                    }
                    else
                    {
                        try
                        {
                            // Non-report files are passed to the typed factories; a null result
                            // means the file needs no conversion.
                            convertableItem = CreateConvertableItem(item, GetProjectItemEncoding(item, _encodingToWrite));
                        }
                        catch (IOException)
                        {
                            // This may occur if entry in project points to missing file
                            convertableItem = null;
                        }
                    }

                    if (convertableItem == null)
                    {
                        // Items that yield nothing to convert but have unsaved edits are
                        // remembered, so ProcessProjects can save them before conversion.
                        if (!item.Saved)
                        {
                            unsavedItems.Add(item);
                        }
                    }
                    else
                    {
                        // remove report items, that already were added as child items
                        foreach (string childFile in convertableItem.ChildFiles)
                        {
                            foreach (IConvertableProjectItem p in convertableProjectItems)
                            {
                                // Only the first item whose main file matches a given child file
                                // is removed; the break is also needed because the list cannot
                                // change while it is being enumerated.
                                if (p.MainFile == childFile)
                                {
                                    convertableProjectItems.Remove(p);
                                    break;
                                }
                            }
                        }

                        convertableProjectItems.Add(convertableItem);
                    }
                }
            }
        }

        /// <summary>
        /// Tries the factories in a fixed order and returns the first one that accepts the item:
        /// web file, then XAML, then RDL, RDLX or RDLX-MASTER by extension, then code file. The
        /// code file factory's result, possibly null, is returned as it is.
        /// </summary>
        private IConvertableProjectItem CreateConvertableItem(ProjectItem item, Encoding itemEncoding)
        {
            try
            {
                WebFile file = WebFile.CreateWebFile(_processingMode, item, _uiService, itemEncoding);
                if (file != null)
                {
                    return file;
                }

                XamlFile xaml = XamlFile.CreateXamlFile(_processingMode, item, _uiService, itemEncoding);
                if (xaml != null)
                {
                    return xaml;
                }

                string filename = item.get_FileNames(0);
                // The extensions are compared case-insensitively, so "Report.RDLX" and
                // "report.rdlx" both become RdlxReport items.
                if (filename.EndsWith(".RDL", StringComparison.InvariantCultureIgnoreCase) || filename.EndsWith(".RDLX", StringComparison.InvariantCultureIgnoreCase) || filename.EndsWith(".RDLX-MASTER", StringComparison.InvariantCultureIgnoreCase))
                {
                    return new RdlxReport(item, _uiService, itemEncoding);
                }

                return CodeFile.CreateCodeFile(_processingMode, item, _uiService, itemEncoding);
            }
            catch (IOException)
            {
                // This may occur if entry in project points to missing file, just return null
                // and display error later in viewer
            }

            return null;
        }

        /// <summary>
        /// Finds the encoding of each file the item owns. UTF-8 without a BOM is reported as UTF-8
        /// with a BOM, because forceBOM is true. If two files disagree, defaultEncoding is
        /// returned; if the item has no files, the result is null.
        /// </summary>
        private static Encoding GetProjectItemEncoding(ProjectItem projectItem, Encoding defaultEncoding)
        {
            Encoding encoding = null;
            for (short index = 0; index < projectItem.FileCount; index++)
            {
                string itemFilename = projectItem.get_FileNames(index);
                Encoding fileEncoding = GetEncodingForFile(itemFilename, true);
                if (encoding == null)
                {
                    encoding = fileEncoding;
                }
                else if (!encoding.Equals(fileEncoding))
                {
                    return defaultEncoding;
                }
            }
            return encoding;
        }

        /// <summary>
        /// Checks whether a specified kind is a folder for this project type.
        /// </summary>
        /// <param name="itemKind">The kind of the project item.</param>
        /// <returns>true if project item is a folder</returns>
        private static bool IsFolderKind(string itemKind)
        {
            // Physical and virtual folders are both treated as folders, so PopulateConversionList
            // recurses into either kind.
            return (itemKind == Constants.vsProjectItemKindPhysicalFolder || itemKind == Constants.vsProjectItemKindVirtualFolder);
        }

        /// <summary>
        /// Gets the converting item list for a specified project
        /// </summary>
        /// <param name="project">Project.</param>
        /// <param name="unsavedItems">Report items that have modifications that are not saved.</param>
        /// <returns>Converting item list.</returns>
        private IList<IConvertableProjectItem> GetProjectConvertionList(Project project, List<ProjectItem> unsavedItems)
        {
            try
            {
                // The refreshed project object replaces the parameter, so the items listed below
                // come from the latest state of the project.
                project = RefreshProject(project);
            }
            catch (FileNotFoundException)
            {
                // It's a WSP web site and it hasn't yet been converted. The project will be refreshed later in the process.
            }
            var projectConvertationList = new List<IConvertableProjectItem>();
            PopulateConversionList(project.ProjectItems, projectConvertationList, unsavedItems);
            // Conver project if there are report files or it's a WSP web site
            if (projectConvertationList.Any(x => x.CanBeSkipped == false) || ConvertProjectTask.IsProjectShouldBeConverted(project))
            {
                // The project-level task is placed first, so it runs before that project's items
                // in ConvertProjectItems.
                projectConvertationList.Insert(0, new ConvertProjectTask(project));
            }
            return projectConvertationList;
        }

        /// <summary>
        /// Refreshes the project.
        /// Necessary for converting from WSP web site to MSBuild web site because item added to project after the project was converted.
        /// Tthe project is refreshed after it's converted and all the items in the latest version of the project need to be iterated.
        /// </summary>
        /// <param name="project">Project to refresh.</param>
        /// <returns>Refreshed project.</returns>
        private static Project RefreshProject(Project project)
        {
            VsWebSite.VSWebSite vsWebSite = project.Object as VsWebSite.VSWebSite;
            if (vsWebSite != null)
            {
                // The refresh must finish before the project is read again; WaitUntilReady blocks
                // until it has.
                vsWebSite.Refresh();
                vsWebSite.WaitUntilReady();
                // The Project is fetched again from the web site object instead of keeping the one
                // that was passed in.
                project = vsWebSite.Project;
            }
            return project;
        }

        /// <summary>
        /// Creates stream reader for a file
        /// and checks exist BOM or not.
        /// </summary>
        /// <param name="file">file to open</param>
        /// <returns>instance of StreamReader</returns>
        internal static StreamReader CreateStreamReader(FileStream file)
        {
            StreamReader sr = null;
            if (IsFileBOMExist(file.Name))
            {
                sr = new StreamReader(file, Encoding.UTF8, true);
            }
            else
            {
                sr = new StreamReader(file, new UTF8Encoding(false), false);
            }
            return sr;
        }

        /// <summary>
        /// Gets encoding for specified file
        /// </summary>
        /// <param name="fileName">Path to file</param>
        /// <param name="forceBOM">Should UTF8 without BOM be replaced with UTF8 with BOM</param>
        /// <returns>Encoding used in the file</returns>
        internal static Encoding GetEncodingForFile(string fileName, bool forceBOM)
        {
            Encoding encoding;
            if (!IsFileBOMExist(fileName, out encoding))
                encoding = new UTF8Encoding(forceBOM);
            return encoding;
        }

        /// <summary>
        /// Example: for a project at C:\P\a.csproj, the folder C:\P\ARConverterBackup is used if
        /// free, otherwise ARConverterBackup1, ARConverterBackup2 and so on, whichever number is
        /// free first.
        /// </summary>
        private static string CreateUniqueBackupFolder(string path)
        {
            string folder = Path.GetDirectoryName(path);
            string backupFolder = Path.Combine(folder, BackupFolder);

            if (Directory.Exists(backupFolder))
            {
                int i = 1;
                while (Directory.Exists(backupFolder + i))
                {
                    i++;
                }

                backupFolder = backupFolder + i;
            }
            // The trailing separator makes Path.GetDirectoryName return the backup folder itself,
            // which CreateBackupFiles relies on when it checks for the folder.
            backupFolder += Path.DirectorySeparatorChar;
            Directory.CreateDirectory(backupFolder);
            return backupFolder;
        }

        /// <summary>
        /// Returns false as soon as any item's project file name passes Uri.IsWellFormedUriString.
        /// CreateBackupFiles skips such projects, so the user is asked first whether to continue
        /// without a full backup.
        /// </summary>
        private static bool CanBackupAll(IEnumerable<IConvertableProjectItem> projectItems)
        {
            foreach (IConvertableProjectItem item in projectItems)
            {
                Project project = item.ContainingProject;
                string projectName = project.FileName;
                bool wellFormed = Uri.IsWellFormedUriString(projectName, UriKind.RelativeOrAbsolute);
                if (wellFormed)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Copies each item's main and child files into one backup folder per project, created when
        /// the project is first seen. Files inside the project folder keep their relative path.
        /// Other files go to the backup root under their file name. Web site project backups get a
        /// ".bak" suffix.
        /// </summary>
        private void CreateBackupFiles(IEnumerable<IConvertableProjectItem> projectItems)
        {
            Dictionary<Project, string> backupProjects = new Dictionary<Project, string>();
            foreach (IConvertableProjectItem item in projectItems)
            {
                Project project = item.ContainingProject;
                string backupExt = ProjectReferenceHelper.IsWebSiteProject(project) ? ".bak" : string.Empty;
                string projectName = project.FileName;
                string backupFolder;
                if (!backupProjects.TryGetValue(project, out backupFolder))
                {
                    bool wellFormed = Uri.IsWellFormedUriString(projectName, UriKind.RelativeOrAbsolute);
                    if (wellFormed)
                    {
                        // Projects whose file name passes the URI check get no folder and are not
                        // added to backupProjects, so every one of their items comes back here and
                        // is skipped.
                        continue;
                    }
                    backupFolder = CreateUniqueBackupFolder(projectName);
                    backupProjects.Add(project, backupFolder);
                }

                string projectFolder = Path.GetDirectoryName(projectName);
                if (!Directory.Exists(Path.GetDirectoryName(backupFolder)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(backupFolder));
                }

                foreach (string filename in GetBackupFiles(item))
                {
                    // Entries with no file name part, such as a path ending in a separator, are
                    // not copied.
                    if (!string.IsNullOrEmpty(Path.GetFileName(filename)))
                    {
                        string backupFilename = filename;
                        if (backupFilename.Contains(projectFolder))
                        {
                            // Example: with project folder C:\P, the file C:\P\Reports\r.rpx is
                            // copied to <backup>\Reports\r.rpx.
                            backupFilename = Path.Combine(backupFolder, backupFilename.Substring(projectFolder.Length + 1));
                        }
                        else
                        {
                            backupFilename = Path.Combine(backupFolder, Path.GetFileName(backupFilename));
                        }

                        if (!Directory.Exists(Path.GetDirectoryName(backupFilename)))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(backupFilename));
                        }
                        try
                        {
                            // copy only non-existed files
                            File.Copy(filename, backupFilename + backupExt, /*overwrite*/false);
                        }
                        catch (IOException ex)
                        {
                            _uiService.ShowError(ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Yields the main file first and then each child file, lazily, so it reflects the item's
        /// ChildFiles at the time of enumeration.
        /// </summary>
        private IEnumerable<string> GetBackupFiles(IConvertableProjectItem item)
        {
            yield return item.MainFile;
            foreach (string filename in item.ChildFiles)
            {
                yield return filename;
            }
        }

        /// <summary>
        /// Performs conversion
        /// </summary>
        internal bool ConvertProjectItems(IList<IConvertableProjectItem> projectItems, ProgressBar progressBar)
        {
            if (projectItems == null)
            {
                throw new ArgumentNullException("projectItems");
            }

            if (!CanBackupAll(projectItems))
            {
                var result = _uiService.ShowMessage(Resources.MessageCannotBackup, Resources.ARCONVERTER, MessageBoxButtons.OKCancel);
                if (result == DialogResult.Cancel)
                    return false;
            }

            // Checked after the backup prompt, so the user may be asked about backups even when
            // nothing will be converted.
            if (projectItems.All(report => report.CanBeSkipped))
            {
                return false;
            }

            try
            {
                // Backups are made before any Modify call, so the files are copied in their
                // unconverted state.
                CreateBackupFiles(projectItems);

                // One context is shared by all items, so later items can see the projects that
                // earlier items registered.
                ConvertationContext context = new ConvertationContext(_encodingToWrite, _uiService);
                foreach (IConvertableProjectItem item in projectItems)
                {
                    CodeModel model = null;
                    try
                    {
                        model = item.ContainingProject.CodeModel;
                        if (model == null)
                            Trace.TraceWarning("Cannot load code model for report: " + item.ContainingProject.UniqueName);
                        // Items run in list order, so a project's ConvertProjectTask at index 0 of
                        // its list runs before that project's report and file items.
                        if (!item.Modify(context))
                            break;
                    }
                    catch (Exception ex)
                    {
                        // The code model is read before Modify, so a null model here means the
                        // failure came from the project's code model or from Modify on a project
                        // without one.
                        if (model == null)
                            Trace.TraceError("Cannot load code model for report: " + item.ContainingProject.UniqueName);
                        _uiService.ShowError(ex, string.Format(Resources.REPORTFAILEDTOCONVERT, item, ex.Message));
                    }
                    finally
                    {
                        if (progressBar != null)
                            progressBar.PerformStep();
                        // Lets the dialog repaint and show progress between items, because the
                        // conversion runs on the UI thread.
                        Application.DoEvents();
                    }
                }

                // Documents left unsaved after Modify, including the ones left open by earlier
                // steps, are saved under their own names before completion is signalled.
                foreach (Document doc in _dte.Documents)
                    if (!doc.Saved)
                        doc.Save(string.Empty);

                context.Complete();
            }
            catch (Exception ex)
            {
                _uiService.ShowError(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Performs conversion
        /// </summary>
        internal bool ConvertProjectItems(IList<IConvertableProjectItem> projectItems)
        {
            // Used when there is no dialog; the progress bar steps are skipped because the bar is
            // null.
            return ConvertProjectItems(projectItems, null);
        }

        #endregion Implementation

        #region AR3Conversion

        /// <summary>
        /// Uses only the text before the first comma, trimmed and lower-cased, as the type name.
        /// Known old names and the current type names map to current assembly-qualified names.
        /// Example: "Viewer3, SomeAssembly" becomes "viewer3" and returns Viewer.Win.Viewer's
        /// assembly-qualified name. Unknown names return originalString unchanged, not trimmed.
        /// </summary>
        internal static string GetUpdatedReferenceString(string originalString)
        {
            string classNameString = originalString.Split(',')[0].Trim().ToLowerInvariant();

            switch (classNameString)
            {
                case "datadynamics.quaveren.activereport3":
                case "datadynamics.quaveren.activereport":
                case "activereport3":
                case "activereport":
                    return typeof(SectionReport).AssemblyQualifiedName;
                case "datadynamics.reports.reportdefinition":
                    return typeof(PageReport).AssemblyQualifiedName;
                case "datadynamics.quaveren.design.designer":
                case "designer":
                case "activereport.designer":
                case "datadynamics.reports.design.user.userdesignercontrol":
                    return typeof(Design.Designer).AssemblyQualifiedName;
                case "viewer":
                case "viewer3":
                case "datadynamics.quaveren.viewer.viewer":
                case "datadynamics.quaveren.viewer3":
                case "datadynamics.quaveren.viewer.viewer3":
                case "quaveren.viewer":
                case "datadynamics.reports.windows.forms.coreviewer":
                case "datadynamics.reports.windows.forms.reportpreview":
                    return typeof(Viewer.Win.Viewer).AssemblyQualifiedName;
                case "datadynamics.reports.web.coreviewer":
                case "datadynamics.reports.web.webreportviewer":
                case "datadynamics.quaveren.webviewer":
                case "datadynamics.quaveren.web.webviewer":
                    // Types outside this assembly's references are written as a type name plus the
                    // assembly full name looked up by AssemblyNames, instead of using typeof.
                    return "GrapeCity.QuaveRen.Web.WebViewer, " + global::AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Web.v12");
                case "datadynamics.quaveren.export.pdf.pdfexport":
                    return "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport, " + global::AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Pdf.v12");
            }

            // Current type names are checked after the legacy switch, so a reference that already
            // names a current type is also rewritten with its current assembly name.
            if (classNameString == typeof(SectionReport).FullName.ToLowerInvariant())
            {
                return typeof(SectionReport).AssemblyQualifiedName;
            }

            if (classNameString == typeof(PageReport).FullName.ToLowerInvariant())
            {
                return typeof(PageReport).AssemblyQualifiedName;
            }

            if (classNameString == typeof(Design.Designer).FullName.ToLowerInvariant())
            {
                return typeof(Design.Designer).AssemblyQualifiedName;
            }

            if (classNameString == typeof(Viewer.Win.Viewer).FullName.ToLowerInvariant())
            {
                return typeof(Viewer.Win.Viewer).AssemblyQualifiedName;
            }

            if (classNameString == "GrapeCity.QuaveRen.Viewer.Wpf.Viewer".ToLowerInvariant())
            {
                return "GrapeCity.QuaveRen.Viewer.Wpf.Viewer, " + global::AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Viewer.Wpf.v12");
            }

            if (classNameString == "GrapeCity.QuaveRen.Web.WebViewer".ToLowerInvariant())
            {
                return "GrapeCity.QuaveRen.Web.WebViewer, " + global::AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Web.v12");
            }

            if (classNameString == "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport".ToLowerInvariant())
            {
                return "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport, " + global::AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Pdf.v12");
            }
            return originalString;
        }

        /// <summary>
        /// Blank entries are dropped. Because a HashSet is used, two old names that map to the same
        /// new name give one entry.
        /// </summary>
        internal static string[] GetUpdatedReferencesStrings(string[] oldRefs)
        {
            HashSet<string> refs = new HashSet<string>();
            foreach (string str in oldRefs)
            {
                if (str.Trim().Length != 0)
                {
                    refs.Add(GetUpdatedReferenceString(str));
                }
            }
            return refs.ToArray();
        }

        /// <summary>
        /// Only the first four bytes are read, since no BOM is longer than that; a shorter file
        /// gives fewer bytes, which IsArrayBOMExist handles.
        /// </summary>
        internal static bool IsFileBOMExist(string fileName)
        {
            bool hasByteOrderMark = false;
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            using (BinaryReader br = new BinaryReader(fs, Encoding.Default))
            {
                byte[] preamble = br.ReadBytes(4);
                Encoding encoding;
                hasByteOrderMark = IsArrayBOMExist(preamble, out encoding);
            }
            return hasByteOrderMark;
        }

        internal static bool IsFileBOMExist(string fileName, out Encoding encoding)
        {
            bool hasByteOrderMark = false;
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            using (BinaryReader br = new BinaryReader(fs, Encoding.Default))
            {
                byte[] preamble = br.ReadBytes(4);
                hasByteOrderMark = IsArrayBOMExist(preamble, out encoding);
            }
            return hasByteOrderMark;
        }

        /// <summary>
        /// Checks the UTF-16, UTF-8 and UTF-32 marks in that order, and a later match overwrites an
        /// earlier one. A UTF-32 mark starts with the same two bytes as the UTF-16 one, so it must
        /// be tested last to win. With no match, encoding is Encoding.Default and the result is
        /// false; arrays under two bytes always give false.
        /// </summary>
        internal static bool IsArrayBOMExist(byte[] preamble, out Encoding encoding)
        {
            bool hasbom = false;
            encoding = Encoding.Default;

            byte[] unicode = Encoding.Unicode.GetPreamble();
            byte[] utf8 = Encoding.UTF8.GetPreamble();
            byte[] utf32 = Encoding.UTF32.GetPreamble();

            if (preamble.Length >= 2)
            {
                // Both byte orders of the two-byte mark are accepted, so big-endian and
                // little-endian UTF-16 files both count as having a BOM.
                if ((preamble[0] == unicode[0] && preamble[1] == unicode[1])
                || (preamble[0] == unicode[1] && preamble[1] == unicode[0]))
                {
                    encoding = Encoding.Unicode;
                    hasbom = true;
                }
            }

            if (preamble.Length >= 3)
            {
                if ((preamble[0] == utf8[0] && preamble[1] == utf8[1] && preamble[2] == utf8[2]))
                {
                    encoding = Encoding.UTF8;
                    hasbom = true;
                }
            }

            if (preamble.Length >= 4)
            {
                // The second condition accepts the four-byte mark with its bytes reversed.
                if ((preamble[0] == utf32[0] && preamble[1] == utf32[1] && preamble[2] == utf32[2] && preamble[3] == utf32[3])
                    || (preamble[0] == utf32[3] && preamble[1] == utf32[2] && preamble[2] == utf32[1] && preamble[3] == utf32[0]))
                {
                    encoding = Encoding.UTF32;
                    hasbom = true;
                }
            }
            return hasbom;
        }

        /// <summary>
        /// Checks that the whole file is well-formed UTF-8: i counts the bytes still expected in
        /// the current sequence. A lead byte of 0x80 or more gives the sequence length from its
        /// leading 1 bits. Each continuation byte must match 10xxxxxx. The file fails if it ends
        /// partway through a sequence. An empty or pure ASCII file returns true.
        /// </summary>
        internal static bool IsUTF8Encoding(string fileName)
        {
            int i = 1;
            foreach (var byt in File.ReadAllBytes(fileName))
            {
                var b = byt;
                if (i == 1)
                {
                    if (b >= 0x80)
                    {
                        // Example: lead byte 0xC3 (11000011) shifts once to 0x86, so i becomes 2,
                        // and then to 0x0C, so the loop stops; exactly one continuation byte is
                        // expected.
                        while (((b <<= 1) & 0x80) != 0)
                        {
                            i++;
                        }

                        // i == 1 means a stray continuation byte (10xxxxxx) was found where a lead
                        // byte should be; more than 6 leading ones, as in 0xFE or 0xFF, is not a
                        // valid lead.
                        if (i == 1 || i > 6)
                            return false;
                    }
                }
                else
                {
                    // Here b is promoted to int before the shift, so the test reads the original
                    // second-highest bit; it must be 0 for a 10xxxxxx continuation byte.
                    if ((b & 0x80) == 0 || (b << 1 & 0x80) != 0)
                        return false;
                    i--;
                }
            }

            // Leftover expected bytes mean the file ends in the middle of a multi-byte sequence.
            if (i > 1)
                return false;

            return true;
        }

        #endregion AR3Conversion


        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
