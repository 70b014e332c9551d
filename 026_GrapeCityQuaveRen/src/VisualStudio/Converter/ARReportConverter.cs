/*
 * Finds the supported projects in the open Visual Studio solution, collects from each the items
 * that can be converted (reports, web, XAML and code files, and a project-level task), and shows a
 * dialog that is handed callbacks for converting those items and for updating packages. Control
 * runs from RunConverter through GetAllSolutionProjects to ProcessProjects, which calls
 * GetProjectConvertionList and PopulateConversionList per project. ConvertProjectItems backs up
 * every file first, then calls Modify on each item in list order with one shared
 * ConvertationContext and raises progress events for the dialog. Static helpers rewrite old
 * assembly-qualified reference strings and pick a file's encoding from its byte order mark or a
 * UTF-8 byte-pattern check. The symbol defined here makes the Conditional Log calls compile into
 * this file.
 */
#define NUNIT

using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using EnvDTE;
using GrapeCity.QuaveRen.VisualStudio.Dialogs;
using Microsoft.VisualStudio.ComponentModelHost;
using Project = EnvDTE.Project;
using GrapeCity.QuaveRen.Web.Design;
using VsWebSite;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    /// <summary>
    /// Dispose has an empty body, so wrapping an instance in a using block releases nothing; the
    /// instance only holds the DTE, the UI service, the optional component model and the processing
    /// mode.
    /// </summary>
    internal class ARReportConverter : IDisposable
    {
        #region Readonly and static fields

        /// <summary>
        /// Serves two purposes: it is the base name of the backup directory created beside each
        /// project file, and ProcessProjects drops any item whose main file path contains it, so
        /// files copied into an earlier backup are not collected for conversion again.
        /// </summary>
        private const string BackupFolder = "ARConverterBackup";
        private readonly DTE _dte;
        private readonly IUIService _uiService;
        private readonly IComponentModel _componentModel;

        /// <summary>
        /// Created once per converter and passed to every Report.CreateReport call, so all reports
        /// built by one converter share this container.
        /// </summary>
        private readonly ServiceContainer _svc;
        /// <summary>
        /// A constant false, so HasAliases always returns false.
        /// </summary>
        private const bool _withAliases = false;
        private const bool _replaceRpxReports = false;

        /// <summary>
        /// Passed to the WebFile, XamlFile and CodeFile factories; the two-argument constructor
        /// defaults it to FullUpdate.
        /// </summary>
        private readonly ProcessingMode _processingMode;

        #endregion
        #region Events
        /// <summary>
        /// Raised in ConvertProjectItems after an item's Modify returns true; ProcessProjects
        /// subscribes the dialog's log handler before showing the dialog.
        /// </summary>
        public event EventHandler<ReportConverterEventArgs> OnItemProccessed;
        /// <summary>
        /// Raised before each item's Modify, with a 1-based index and the total item count.
        /// </summary>
        public event EventHandler<ReportConverterEventArgs> OnItemProccessing;
        /// <summary>
        /// Raised when Modify throws for an item; the event args carry the exception in Error and
        /// the loop goes on to the next item.
        /// </summary>
        public event EventHandler<ReportConverterEventArgs> OnFail;
        #endregion

        #region Construtors

        /// <summary>
        /// Both internal constructors pass a null component model, so GetComponentService on the
        /// conversion context returns null for every service type.
        /// </summary>
        internal ARReportConverter(DTE dte, IUIService uiService) : this(dte, uiService, null, ProcessingMode.FullUpdate) { }

        internal ARReportConverter(DTE dte, IUIService uiService, ProcessingMode processingMode) : this(dte, uiService, null, processingMode) { }
        #endregion

        #region Ctor
        /// <summary>
        /// Fallback used when the files of one project item disagree on encoding, and the
        /// EncodingToWrite of every conversion context.
        /// </summary>
        private readonly Encoding _encodingToWrite = Encoding.UTF8;

        /// <summary>
        /// dte and uiService are required; componentModel may be null.
        /// </summary>
        public ARReportConverter(DTE dte, IUIService uiService, IComponentModel componentModel, ProcessingMode processingMode)
        {
            if (dte == null)
            {
                throw new ArgumentNullException(nameof(dte));
            }

            if (uiService == null)
            {
                throw new ArgumentNullException(nameof(uiService));
            }

            _svc = new ServiceContainer();
            _dte = dte;
            _uiService = uiService;
            _componentModel = componentModel;
            _processingMode = processingMode;
        }

        /// <summary>
        /// Converter free resources method
        /// </summary>
        public void Dispose()
        {

        }
        #endregion

        #region Properties
        internal bool HasAliases => _withAliases;
        #endregion Properties

        /// <summary>
        /// Main converter function
        /// </summary>
        public void RunConverter()
        {
            // The current cursor is saved so the finally block restores it even after the early
            // return or an exception.
            Cursor cur = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // Load solution projects list
                Project[] projects = GetAllSolutionProjects(_dte.Solution);
                // Check for solution is not empty
                if (projects == null || projects.Length == 0)
                {
                    // A null result (no solution) and an empty array take this same path.
                    _uiService.ShowMessage(Resources.CONVERTERNOSOLUTION, Resources.ARCONVERTER);
                    // No need to go any further
                    return;
                }
                // Reached only when at least one supported project was found.
                ProjectHelper.PrepareVS(_dte, projects);
                ProcessProjects(projects);
            }
            finally
            {
                Cursor.Current = cur;
            }
        }

        /// <summary>
        /// Calls to this method are compiled only where the NUNIT symbol is defined, which the
        /// directive at the top of this file does; the message is a composite format string written
        /// to the console.
        /// </summary>
        [Conditional("NUNIT")]
        private static void Log(string message, params object[] args)
        {
            Console.WriteLine(message, args);
        }

        /// <summary>
        /// Returns project list for full solution
        /// </summary>
        /// <param name="solution">processing solution</param>
        /// <returns>project list</returns>
        internal static Project[] GetAllSolutionProjects(Solution solution)
        {
            // RunConverter treats this null the same as an empty project list.
            if (solution == null)
            {
                return null;
            }
            List<Project> projects = new List<Project>();
            // The project could be a website or another type of project

            foreach (Project project in solution.Projects)
            {
                // A top-level project of a supported kind is taken as is; any other top-level
                // entry is searched through its items for nested supported projects.
                if (IsSupportedProject(project.Kind))
                {
                    projects.Add(project);
                }
                else
                {
                    // GetAllVsProjects returns null only for null items, so the null check guards
                    // that case and the length check skips empty results.
                    Project[] subProjects = GetAllVsProjects(project.ProjectItems);
                    if (subProjects != null && subProjects.Length > 0)
                    {
                        projects.AddRange(subProjects);
                    }
                }
            }

            return projects.ToArray();
        }

        /// <summary>
        /// Recursively gather all supported projects
        /// </summary>
        /// <param name="items">project items</param>
        /// <returns>project list</returns>
        private static Project[] GetAllVsProjects(ProjectItems items)
        {
            if (items == null)
            {
                return null;
            }
            List<Project> projects = new List<Project>();
            foreach (ProjectItem item in items)
            {
                if (IsSupportedProject(item.Kind))
                {
                    projects.Add(item.Object as Project);
                }
                else if (item.SubProject != null)
                {
                    if (IsSupportedProject(item.SubProject.Kind))
                    {
                        projects.Add(item.SubProject);
                    }
                    else
                    {
                        Project[] subProjects = GetAllVsProjects(item.SubProject.ProjectItems);
                        if (subProjects != null && subProjects.Length > 0)
                        {
                            projects.AddRange(subProjects);
                        }
                    }
                }
                else
                {
                    Project[] subProjects = GetAllVsProjects(item.ProjectItems);
                    if (subProjects != null && subProjects.Length > 0)
                    {
                        projects.AddRange(subProjects);
                    }
                }
            }

            return projects.ToArray();
        }

        #region Checks support for projects
        /// <summary>
        /// Check project kind is supported
        /// </summary>
        /// <param name="projectKind">project kind</param>
        /// <returns><c>true</c> if supported</returns>
        private static bool IsSupportedProject(Guid projectKind)
        {
            // The kind is parsed to a Guid before comparison, so letter case and braces in the
            // kind string do not affect the match.
            Guid[] supportedKinds = new Guid[] {
                new Guid("{E24C65DC-7377-472B-9ABA-BC803B73C61A}"),
                new Guid("{349c5851-65df-11da-9384-00065b846f21}"),
                new Guid("{F184B08F-C81C-45F6-A57F-5ABD9991F28F}"),
                new Guid("{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}")
            };
            foreach (Guid skind in supportedKinds)
            {
                if (skind.Equals(projectKind))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check project kind is supported
        /// </summary>
        /// <param name="projectKind">project kind</param>
        /// <returns><c>true</c> if supported</returns>
        private static bool IsSupportedProject(string projectKind)
        {
            // Null or empty kinds are rejected here; a non-empty string that is not a GUID makes
            // the Guid constructor throw instead.
            if (string.IsNullOrEmpty(projectKind))
            {
                return false;
            }
            return IsSupportedProject(new Guid(projectKind));
        }
        #endregion

        #region Reports processing
        /// <summary>
        /// Process projects for converting.
        /// </summary>
        /// <param name="projects">project list</param>
        private void ProcessProjects(IEnumerable<Project> projects)
        {
            // Receives items that produced no convertable entry and were unsaved at collection
            // time; they are saved before the dialog opens.
            List<IConvertableProjectItem> convertableItems = new List<IConvertableProjectItem>();
            List<ProjectItem> unsavedItems = new List<ProjectItem>();
            foreach (Project project in projects)
            {
                ProjectItems items = project.ProjectItems;
                // Projects without items or without a containing project are ignored and produce
                // no message.
                if (items == null || items.ContainingProject == null)
                {
                    continue;
                }
                IList<IConvertableProjectItem> reportItems = GetProjectConvertionList(project, unsavedItems);
                // All returns true for an empty list, so a project that yields nothing at all also
                // gets the no-files message.
                if (reportItems.All((report) => report.CanBeSkipped))
                {
                    _uiService.ShowMessage(string.Format(Resources.CONVERTERNOFILES, project.Name), Resources.ARCONVERTER);
                    continue;
                }

                // The match is a plain substring test, so a main file under "ARConverterBackup1"
                // is dropped as well.
                convertableItems.AddRange(reportItems.Where(item => !item.MainFile.Contains(BackupFolder)));
            }
            // No dialog is shown when every project was skipped or every item sat under a backup
            // folder.
            if (convertableItems.Count <= 0)
            {
                return;
            }

            // Show Migration Wizard
            var projectItems = convertableItems.Where(item => !item.CanBeSkipped).Select(item => item.GetDisplayName());
            // Saving these first makes the files on disk match the editor state before conversion
            // reads them.
            foreach (var item in unsavedItems)
            {
                if (!item.Saved)
                {
                    item.Save(string.Empty);
                }
            }

            // The dialog's directory is the solution file's folder, or the first project's folder
            // when the solution has no file name; projects is not empty here because
            // convertableItems is not.
            var fileInfo = new FileInfo(string.IsNullOrEmpty(projects.FirstOrDefault().DTE.Solution.FullName) ? projects.FirstOrDefault().FullName : projects.FirstOrDefault().DTE.Solution.FullName);
            var pkgManager = new PackageManager(this._componentModel);
            // The dialog receives two closures: one runs ConvertProjectItems over the full
            // collected list, the other runs UpdatePackages with the same package manager whose
            // events are wired below.
            var form = new RpxForm(projectItems.ToArray(), () => this.ConvertProjectItems(convertableItems), () => this.UpdatePackages(pkgManager), fileInfo.Directory.FullName);

            // Package and conversion events are subscribed before ShowDialog so anything raised
            // while the dialog is open reaches its log.
            pkgManager.OnPackageUninstalling += form.LogNugetUninstalling;
            pkgManager.OnPackageUninstalled += form.LogNugetUinstallSuccess;
            pkgManager.OnPackageInstalling += form.LogNugetInstalling;
            pkgManager.OnPackageInstalled += form.LogNugetInstallSuccess;
            pkgManager.OnFail += form.LogNugetFailure;
            this.OnItemProccessed += form.LogItemConverted;
            this.OnFail += form.LogItemFail;
            this.OnItemProccessing += form.LogItemConverting;
            _uiService.ShowDialog(form);
        }

        /// <summary>
        /// Looks first for a nested child that has a code model and returns the first one found;
        /// for web site projects it then looks among the sibling items for a file whose
        /// project-relative path is the item's path plus ".cs" or ".vb", ignoring case. For
        /// example, "Reports\Sales.rpx" pairs with "Reports\Sales.rpx.cs". Returns null when
        /// neither search matches.
        /// </summary>
        private ProjectItem GetNestedCodeItems(ProjectItem item, ProjectItems projectItems)
        {
            if (item.ProjectItems != null)
            {
                foreach (ProjectItem nested in item.ProjectItems)
                {
                    if (nested.FileCodeModel != null)
                    {
                        return nested;
                    }
                }
            }

            if (ProjectReferenceHelper.IsWebSiteProject(item) && projectItems != null)
            {
                var itemFullPath = item.get_FileNames(0);
                // The relative path is made by cutting off the project directory and one separator
                // character, e.g. "C:\Site\Reports\A.rpx" under project folder "C:\Site" gives
                // "Reports\A.rpx".
                var relativePath = itemFullPath.Substring(Path.GetDirectoryName(item.ContainingProject.FileName).Length + 1);

                foreach (ProjectItem projectItem in projectItems)
                {
                    if (projectItem != null && projectItem != item)
                    {
                        string fileName = projectItem.get_FileNames(0);
                        if (fileName == itemFullPath)
                        {
                            // A sibling with the same full path as the item itself is never taken
                            // as its code file.
                            continue;
                        }
                        string nameOfFileWithCode = fileName.Substring(Path.GetDirectoryName(projectItem.ContainingProject.FileName).Length + 1);
                        if (nameOfFileWithCode.Equals(relativePath + ".CS", StringComparison.InvariantCultureIgnoreCase) || nameOfFileWithCode.Equals(relativePath + ".VB", StringComparison.InvariantCultureIgnoreCase))
                        {
                            return projectItem;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// True for an existing file with an .rpx extension in any letter case, or when the Report
        /// helpers find a report or a resource to convert in the item; a missing file or an
        /// IOException gives false.
        /// </summary>
        private bool IsConvertableReport(ProjectItem item, ProjectItems projectItems)
        {
            var actionFile = item.get_FileNames(0);
            if (!File.Exists(actionFile))
            {
                return false;
            }
            try
            {
                return (File.Exists(actionFile) && actionFile.EndsWith(".RPX", StringComparison.InvariantCultureIgnoreCase)) || Report.ContainsReportToConvert(item) || Report.ContainsResourceToConvert(item);
            }
            catch (IOException)
            {
            }
            return false;
        }

        /// <summary>
        /// Walks the items recursively, descending into folders, and appends one convertable entry
        /// per item. Entries are de-duplicated through ChildFiles: an item already listed as a
        /// child of a collected entry is skipped, and a new entry that lists an earlier entry's
        /// main file as a child replaces it. So if A with main file "a.cs" is collected and B later
        /// lists "a.cs" as a child, A is removed and B added; if B came first, A is skipped.
        /// </summary>
        private void PopulateConversionList(ProjectItems projectItems, List<IConvertableProjectItem> convertableProjectItems, List<ProjectItem> unsavedItems)
        {
            Log("Gather conversion list.");
            if (projectItems == null)
            {
                return;
            }
            foreach (ProjectItem item in projectItems)
            {
                // Items without properties are passed over entirely and never reach the unsaved
                // list.
                if (item.Properties == null)
                {
                    continue;
                }
                if (IsFolderKind(item.Kind))
                {
                    PopulateConversionList(item.ProjectItems, convertableProjectItems, unsavedItems);
                    continue;
                }
                IConvertableProjectItem convertableItem;
                var itemFullName = item.get_FileNames(0);
                Log("Process item: {0}.", itemFullName);

                var alreadyConvertable = false;

                // Paths are compared with exact, case-sensitive string equality against every
                // child file of every entry collected so far.
                foreach (var convertedItem in convertableProjectItems)
                {
                    foreach (var childFile in convertedItem.ChildFiles)
                    {
                        if (childFile == itemFullName)
                        {
                            alreadyConvertable = true;
                            break;
                        }
                    }
                }

                if (alreadyConvertable)
                {
                    continue;
                }

                if (IsConvertableReport(item, projectItems))
                {
                    // In web site projects the report is paired with its code file when
                    // GetNestedCodeItems finds one; otherwise the single-file overload is used.
                    if(ProjectReferenceHelper.IsWebSiteProject(item))
                    {
                        var codeItem = GetNestedCodeItems(item, projectItems);
                        // Each report is read with the encoding its own files agree on, or UTF-8
                        // when they differ.
                        convertableItem = codeItem != null ? Report.CreateReport(item, false, codeItem, _svc, _uiService, GetProjectItemEncoding(item, _encodingToWrite)) :
                             Report.CreateReport(item, false, _svc, _uiService, GetProjectItemEncoding(item, _encodingToWrite));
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
                        // Non-report items go through the factory chain in CreateConvertableItem.
                        convertableItem = CreateConvertableItem(item, GetProjectItemEncoding(item, _encodingToWrite));
                    }
                    catch (IOException)
                    {
                        // This may occur if entry in project points to missing file
                        convertableItem = null;
                    }
                }

                // A null entry means the item is not convertable; only unsaved items among these
                // are recorded, for saving before the dialog.
                if (convertableItem == null)
                {
                    if (!item.Saved)
                    {
                        unsavedItems.Add(item);
                    }
                    continue;
                }

                // Each child file removes at most one earlier entry, and the break stops
                // enumeration of the list right after it is changed.
                foreach (var childFile in convertableItem.ChildFiles)
                {
                    foreach (var convertedItem in convertableProjectItems)
                    {
                        if (convertedItem.MainFile == childFile)
                        {
                            convertableProjectItems.Remove(convertedItem);
                            break;
                        }
                    }
                }

                convertableProjectItems.Add(convertableItem);
            }
            Log("Finish gathering.");
        }

        /// <summary>
        /// Tries the factories in a fixed order and returns the first non-null result: web file,
        /// XAML file, a page report chosen by extension, then a code file. An IOException from any
        /// step gives null.
        /// </summary>
        private IConvertableProjectItem CreateConvertableItem(ProjectItem item, Encoding itemEncoding)
        {
            try
            {
                var webFile = WebFile.CreateWebFile(_processingMode, item, _uiService, itemEncoding);
                if (webFile != null)
                {
                    return webFile;
                }

                var xamlFile = XamlFile.CreateXamlFile(_processingMode, item, _uiService, itemEncoding);
                if (xamlFile != null)
                {
                    return xamlFile;
                }
                // we should create report for page report here before checking if we can create code file from this project item
                // because in case of page report from embedded resource whole check for report fails(check is based on findig class declarations)
                var itemPath = item.get_FileNames(0);
                // The extension check ignores case, so "Invoice.rdlx-master" matches the third
                // test and becomes an RdlxReport.
                if(itemPath != null &&
                        (itemPath.EndsWith(".RDL", StringComparison.InvariantCultureIgnoreCase)
                        || itemPath.EndsWith(".RDLX", StringComparison.InvariantCultureIgnoreCase)
                        || itemPath.EndsWith(".RDLX-MASTER", StringComparison.InvariantCultureIgnoreCase)))
                {
                    return new RdlxReport(item, _uiService, itemEncoding);
                }
                return CodeFile.CreateCodeFile(_processingMode, item, _uiService, itemEncoding);
            }
            catch (IOException) { }
            return null;
        }

        /// <summary>
        /// Detects every file of the item with forceBOM set and returns the shared encoding when
        /// all agree; the first disagreement returns defaultEncoding. For example, a UTF-16 report
        /// with a UTF-8 code file gives UTF-8. An item with no files returns null.
        /// </summary>
        private static Encoding GetProjectItemEncoding(ProjectItem projectItem, Encoding defaultEncoding)
        {
            Encoding itemEncoding = null;
            for (short i = 0; i < projectItem.FileCount; i++)
            {
                var currentEncoding = GetEncodingForFile(projectItem.get_FileNames(i), true);
                if (itemEncoding == null)
                {
                    itemEncoding = currentEncoding;
                    continue;
                }

                if (!itemEncoding.Equals(currentEncoding))
                {
                    return defaultEncoding;
                }
            }
            return itemEncoding;
        }

        /// <summary>
        /// A case-sensitive comparison of the whole kind string, braces included, against two kind
        /// values.
        /// </summary>
        private static bool IsFolderKind(string itemKind)
        {
            return itemKind == "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}"
                   || itemKind == "{6BB5F8F0-4483-11D3-8BCF-00C04F8EC28C}";
        }

        /// <summary>
        /// Same collection as used by ProcessProjects, with the list of unsaved items thrown away.
        /// </summary>
        internal IList<IConvertableProjectItem> GetProjectConvertionList(Project project)
        {
            return GetProjectConvertionList(project, new List<ProjectItem>());
        }

        /// <summary>
        /// A FileNotFoundException while refreshing is ignored and the project passed in is used
        /// unchanged.
        /// </summary>
        private IList<IConvertableProjectItem> GetProjectConvertionList(Project project, List<ProjectItem> unsavedItems)
        {
            try
            {
                project = RefreshProject(project);
            }
            catch (FileNotFoundException) { }

            List<IConvertableProjectItem> convertableItems = new List<IConvertableProjectItem>();
            PopulateConversionList(project.ProjectItems, convertableItems, unsavedItems);

            // The project-level task is inserted at index 0, so in ConvertProjectItems it runs
            // before the project's items; it is added when any item needs converting or the
            // project itself should be converted.
            if (convertableItems.Any(x => !x.CanBeSkipped) || ConvertProjectTask.IsProjectShouldBeConverted(project, new PackageManager(_componentModel)))
            {
                convertableItems.Insert(0, new ConvertProjectTask(project));
            }

            return convertableItems;
        }

        /// <summary>
        /// Only web site projects are refreshed; after waiting until the site is ready, its Project
        /// object replaces the one passed in.
        /// </summary>
        private static Project RefreshProject(Project project)
        {
            if (project.Object is VSWebSite webSite)
            {
                Log("Try to refresh web site.");
                webSite.Refresh();
                webSite.WaitUntilReady();
                project = webSite.Project;
            }
            return project;
        }

        /// <summary>
        /// Parsed from a resource string; when the value is not an integer, the UTF-8 code page
        /// (65001) is used.
        /// </summary>
        private static int DefaultConverterCodepage
        {
            get
            {
                int defaultConverterCodepage;
                if (int.TryParse(Resources.DefaultConverterCodepage, out defaultConverterCodepage))
                {
                    return defaultConverterCodepage;
                }
                return Encoding.UTF8.CodePage;
            }
        }

        /// <summary>
        /// Picks the reader's encoding in three steps: a byte order mark gives UTF-8 with detection
        /// on, so the reader can switch to the encoding the mark names; valid UTF-8 without a mark
        /// gives UTF-8 with detection off; anything else uses the default converter code page. Both
        /// checks reopen the file by name while the given stream is open.
        /// </summary>
        internal static StreamReader CreateStreamReader(FileStream file)
        {
            StreamReader result = null;
            if (IsFileBOMExist(file.Name))
            {
                result = new StreamReader(file, Encoding.UTF8, true);
            }
            else
            {
                if (IsUTF8Encoding(file.Name))
                {
                    result = new StreamReader(file, new UTF8Encoding(false), false);
                }
                else
                {
                    result = new StreamReader(file, Encoding.GetEncoding(DefaultConverterCodepage), false);
                }
            }
            return result;
        }

        /// <summary>
        /// A byte order mark decides the encoding when present; otherwise valid UTF-8 gives a
        /// UTF8Encoding that writes a mark only when forceBOM is true, and anything else falls back
        /// to the default converter code page.
        /// </summary>
        internal static Encoding GetEncodingForFile(string fileName, bool forceBOM)
        {
            Encoding encoding;
            if (!IsFileBOMExist(fileName, out encoding))
            {
                if (IsUTF8Encoding(fileName))
                {
                    encoding = new UTF8Encoding(forceBOM);
                }
                else
                {
                    encoding = Encoding.GetEncoding(DefaultConverterCodepage);
                }
            }
            return encoding;
        }


        /// <summary>
        /// For "C:\Src\App\App.csproj" this creates "C:\Src\App\ARConverterBackup\"; if that exists
        /// it tries ARConverterBackup1, ARConverterBackup2 and so on and takes the first missing
        /// one. The trailing separator makes Path.GetDirectoryName of the result return the folder
        /// itself.
        /// </summary>
        private static string CreateUniqueBackupFolder(string path)
        {
            var projectDir = Path.GetDirectoryName(path);
            var backupFolder = Path.Combine(projectDir, BackupFolder);
            if (Directory.Exists(backupFolder))
            {
                var i = 1;
                for (; Directory.Exists(backupFolder + i);) i++;
                backupFolder += i;
            }
            backupFolder += Path.DirectorySeparatorChar;
            Directory.CreateDirectory(backupFolder);
            return backupFolder;
        }

        /// <summary>
        /// Applies the same URI test that CreateBackupFiles uses to skip a project; one such
        /// project makes the whole set count as not fully backed up.
        /// </summary>
        private static bool CanBackupAll(IEnumerable<IConvertableProjectItem> projectItems)
        {
            foreach (var item in projectItems)
            {
                var projectFilePath = item.ContainingProject.FileName;
                if (Uri.IsWellFormedUriString(projectFilePath, UriKind.RelativeOrAbsolute))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Creates one backup folder per project, cached by Project object, and copies each item's
        /// main file and child files into it. Files under the project folder keep their relative
        /// path, e.g. "C:\P\Reports\A.rpx" goes to "&lt;backup&gt;\Reports\A.rpx"; other files go
        /// directly into the backup folder by name. Web site copies get ".bak" appended.
        /// </summary>
        private void CreateBackupFiles(IEnumerable<IConvertableProjectItem> projectItems)
        {
            var dir2path = new Dictionary<object, string>();
            foreach (var item in projectItems)
            {
                var project = item.ContainingProject;
                var fileExt = ProjectReferenceHelper.IsWebSiteProject(project) ? ".bak" : string.Empty;
                var projectFilePath = project.FileName;
                string backupFolder;
                if (!dir2path.TryGetValue(project, out backupFolder))
                {
                    // check if projectFilePath is a valid path that can be backed up
                    if (Uri.IsWellFormedUriString(projectFilePath, System.UriKind.RelativeOrAbsolute))
                    {
                        // This project is not cached, so the test repeats for each of its items
                        // and none of them is backed up.
                        continue; // URI, can't write backup files
                    }
                    backupFolder = CreateUniqueBackupFolder(projectFilePath);
                    dir2path.Add(project, backupFolder);
                }

                var projectDir = Path.GetDirectoryName(projectFilePath);
                if (!Directory.Exists(Path.GetDirectoryName(backupFolder)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(backupFolder));
                }

                foreach (var file in GetBackupFiles(item))
                {
                    // Paths without a file name part, such as one ending in a separator, are not
                    // copied.
                    if (string.IsNullOrEmpty(Path.GetFileName(file)))
                    {
                        continue;
                    }
                    var backupFileName = file;
                    // Check if file not in project dir 
                    if (backupFileName.Contains(projectDir))
                    {
                        // The check is a substring test on the full path; the Substring call takes
                        // the text after the project folder and its separator.
                        backupFileName = Path.Combine(backupFolder, backupFileName.Substring(projectDir.Length + 1));
                    }
                    else
                    {
                        backupFileName = Path.Combine(backupFolder, Path.GetFileName(backupFileName));
                    }
                    if (!Directory.Exists(Path.GetDirectoryName(backupFileName)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(backupFileName));
                    }
                    try
                    {
                        // Copies never overwrite; an existing target or any other IOException is
                        // shown to the user and the remaining files are still copied.
                        File.Copy(file, backupFileName + fileExt, false);
                    }
                    catch (IOException ex)
                    {
                        _uiService.ShowError(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Yields the main file first, then each child file in order.
        /// </summary>
        private IEnumerable<string> GetBackupFiles(IConvertableProjectItem item)
        {
            yield return item.MainFile;
            foreach (var file in item.ChildFiles)
            {
                yield return file;
            }
        }

        /// <summary>
        /// Runs in a fixed order: null check, an OK/Cancel prompt when some project cannot be
        /// backed up, false when every item can be skipped, backups, then conversion. Items are
        /// modified in list order with one shared context. When Modify returns false the loop
        /// stops, but open documents are still saved, the context completed and true returned. An
        /// exception from one item is reported and the loop continues; an exception outside the
        /// loop returns false.
        /// </summary>
        internal bool ConvertProjectItems(IList<IConvertableProjectItem> projectItems)
        {
            if (projectItems == null)
            {
                throw new ArgumentNullException(nameof(projectItems));
            }
            if (!CanBackupAll(projectItems))
            {
                if (_uiService.ShowMessage(Resources.MessageCannotBackup, Resources.ARCONVERTER, MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                {
                    return false;
                }
            }
            if (projectItems.All(report => report.CanBeSkipped))
            {
                return false;
            }

            try
            {
                CreateBackupFiles(projectItems);

                // One context is shared by every item, so state an item registers in it is visible
                // to the items after it.
                var context = new ConvertationContext(_encodingToWrite, _uiService, _componentModel);

                for (var index = 0; index < projectItems.Count; index++)
                {
                    // ItemIndex is 1-based, so the third of five items reports 3 of 5; a separate
                    // args object is built for the result so the Error set on failure is not
                    // shared with the processing event.
                    var reportConverterEventArgs = new ReportConverterEventArgs { ProjectName = projectItems[index].ContainingProject.Name, ItemName = projectItems[index].GetDisplayName(), ItemIndex = index + 1, ItemsCount = projectItems.Count };
                    OnItemProccessing(this, reportConverterEventArgs);
                    CodeModel codeModel = null;
                    var resultEventArgs = new ReportConverterEventArgs { ProjectName = projectItems[index].ContainingProject.Name, ItemName = projectItems[index].GetDisplayName(), ItemIndex = index + 1, ItemsCount = projectItems.Count };
                    try
                    {
                        try
                        {
                            // A null code model is only traced as a warning and conversion of the
                            // item still goes ahead.
                            codeModel = projectItems[index].ContainingProject.CodeModel;
                            if (codeModel == null)
                            {
                                // if code model is null most likely the project is web site, not web application
                                // because of this we should still be able to proceed with converting
                                Trace.TraceWarning("Cannot load code model for report: " + projectItems[index].ContainingProject.UniqueName);
                            }
                            if (!projectItems[index].Modify(context))
                            {
                                break;
                            }
                            OnItemProccessed(this, resultEventArgs);
                        }
                        catch (Exception ex)
                        {
                            if (codeModel == null)
                            {
                                // Traced as an error only when the failure came after the code
                                // model could not be loaded.
                                Trace.TraceError("Cannot load code model for report: " + projectItems[index].ContainingProject.UniqueName);
                            }
                            _uiService.ShowError(ex, string.Format(Resources.REPORTFAILEDTOCONVERT, projectItems[index], ex.Message));
                            resultEventArgs.Error = ex;
                            OnFail(this, resultEventArgs);
                        }
                    }
                    finally
                    {
                        // Lets the UI process pending messages after every item, whether it
                        // succeeded, failed or stopped the loop, so the dialog's log can update
                        // during a long run.
                        Application.DoEvents();
                    }
                }
                // Every unsaved open document is saved once after the loop, before the context
                // raises its completion event.
                foreach (EnvDTE.Document document in _dte.Documents)
                {
                    if (!document.Saved)
                    {
                        document.Save(string.Empty);
                    }
                }
                context.Complete();
            }
            catch (Exception e)
            {
                _uiService.ShowError(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Walks the solution's top-level Projects collection and runs one UpdatePackagesTask per
        /// project in turn.
        /// </summary>
        internal void UpdatePackages(PackageManager pkgManager)
        {
            foreach (Project project in _dte.Solution.Projects)
            {
                var task = new UpdatePackagesTask(project, pkgManager);
                task.Run();
            }
        }

        #endregion

        #region Convert References to Unified one
        /// <summary>
        /// Get Updated ARNET (v2 ARv2.x v3 ARv3-7.0.x, v4 ARv7.1.x and up) package references to unified v5 one
        /// </summary>
        /// <param name="originalString">original string</param>
        /// <returns>updated string</returns>
        internal static string GetUpdatedReferenceString(string originalString)
        {
            var reference = originalString.Split(',')[0].Trim().ToLowerInvariant();
            switch (reference)
            {
                // Case labels must be written in lowercase because the reference was lowercased
                // before the switch.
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
                    // Composed from the type name plus the full assembly name that
                    // AssemblyNames3.GetAssemblyFullName returns for the given assembly.
                    return "GrapeCity.QuaveRen.Web.WebViewer, " + AssemblyNames3.GetAssemblyFullName("GrapeCity.QuaveRen.Web");

                case "datadynamics.quaveren.export.pdf.pdfexport":
                    return "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport, " + AssemblyNames3.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Pdf");
            }
            // Current type names reach these checks only after missing every legacy case above.
            if (reference == typeof(SectionReport).FullName.ToLowerInvariant())
            {
                return "GrapeCity.QuaveRen.SectionReport, " + AssemblyNames3.GetAssemblyFullName("GrapeCity.QuaveRen");
            }
            if (reference == typeof(PageReport).FullName.ToLowerInvariant())
            {
                return "GrapeCity.QuaveRen.PageReport, " + AssemblyNames3.GetAssemblyFullName("GrapeCity.QuaveRen");
            }

            if (reference == typeof(Design.Designer).FullName.ToLowerInvariant())
            {
                return "GrapeCity.QuaveRen.Design.Designer, " + AssemblyNames3.GetAssemblyFullName("GrapeCity.QuaveRen.Design.Win");
            }

            if (reference == typeof(Viewer.Win.Viewer).FullName.ToLowerInvariant())
            {
                return "GrapeCity.QuaveRen.Viewer.Win.Viewer, " + AssemblyNames3.GetAssemblyFullName("GrapeCity.QuaveRen.Viewer.Win");
            }

            if (reference == "GrapeCity.QuaveRen.Viewer.Wpf.Viewer".ToLowerInvariant())
            {
                return "GrapeCity.QuaveRen.Viewer.Wpf.Viewer, " + AssemblyNames3.GetAssemblyFullName("GrapeCity.QuaveRen.Viewer.Wpf");
            }

            if (reference == "GrapeCity.QuaveRen.Web.WebViewer".ToLowerInvariant())
            {
                // When the package name is null this check falls through and the original string
                // is returned.
                if (Packages.WebViewer.Name != null)
                {
                    return "GrapeCity.QuaveRen.Web.WebViewer, " +
                        AssemblyNames3.GetAssemblyFullName(Packages.WebViewer.Name, Packages.WebViewer.AssemblyVersion);
                }
            }

            if (reference == "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport".ToLowerInvariant())
            {
                return "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport, " + AssemblyNames3.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Pdf");
            }


            // Unmatched references are returned exactly as given, version and all.
            return originalString;
        }

        /// <summary>
        /// Get references array from reference string collection
        /// to compile code unit for scriptprocessor. 
        /// </summary>
        /// <param name="oldRefs">AR3 part reference collection as string list</param>
        /// <returns>ARv4 part usings array</returns>
        internal static string[] GetUpdatedReferencesStrings(string[] oldRefs)
        {
            // The HashSet keeps one copy of each result, so two old names that map to the same new
            // string yield a single entry; blank entries are skipped, and HashSet does not
            // guarantee the order of the returned array.
            var results = new HashSet<string>();
            foreach (var r in oldRefs)
            {
                if (r.Trim().Length == 0)
                {
                    continue;
                }
                var nr = GetUpdatedReferenceString(r);
                results.Add(nr);
            }
            return results.ToArray();
        }





        #endregion

        #region Encoding helper

        /// <summary>
        /// Check up file for UTF and UTF unified encoding
        /// </summary>
        /// <param name="fileName">path to file</param>
        /// <returns>exist or not Byte Order Mark</returns>
        internal static bool IsFileBOMExist(string fileName)
        {
            // Only the first four bytes are read; a shorter file yields a shorter array, which the
            // length checks in IsArrayBOMExist handle.
            var result = false;
            using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                using (var reader = new BinaryReader(fs, Encoding.Default))
                {
                    Encoding enc;
                    result = IsArrayBOMExist(reader.ReadBytes(4), out enc);
                }
            }
            return result;
        }

        /// <summary>
        /// Determine encoding of file according by Byte Order Mark
        /// </summary>
        /// <param name="fileName">path to file</param>
        /// <param name="encoding">determined encoding</param>
        /// <returns>exist or not Byte Order Mark</returns>
        internal static bool IsFileBOMExist(string fileName, out Encoding encoding)
        {
            var result = false;
            using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                using (var reader = new BinaryReader(fs, Encoding.Default))
                {
                    result = IsArrayBOMExist(reader.ReadBytes(4), out encoding);
                }
            }
            return result;
        }

        /// <summary>
        /// Determine encoding according by Byte Order Mark
        /// </summary>
        /// <param name="preamble">array of premamble</param>
        /// <param name="encoding">determined encoding</param>
        /// <returns>exist or not Byte Order Mark</returns>
        internal static bool IsArrayBOMExist(byte[] preamble, out Encoding encoding)
        {
            // Checks two-, three- and four-byte marks in that order, and a later match overwrites
            // an earlier one: the UTF-32 little-endian mark begins with the UTF-16 little-endian
            // mark, so a full four-byte match reports UTF32. Byte-swapped marks are accepted too
            // and reported as Encoding.Unicode or Encoding.UTF32. Without a match it returns false
            // with Encoding.Default.
            var result = false;
            encoding = Encoding.Default;

            var unicode = Encoding.Unicode.GetPreamble();
            var utf8 = Encoding.UTF8.GetPreamble();
            var utf32 = Encoding.UTF32.GetPreamble();

            if (preamble.Length >= 2)
            {
                if ((preamble[0] == unicode[0] && preamble[1] == unicode[1]) ||
                    (preamble[0] == unicode[1] && preamble[1] == unicode[0]))
                {
                    encoding = Encoding.Unicode;
                    result = true;
                }
            }
            if (preamble.Length >= 3 &&
                        preamble[0] == utf8[0] && preamble[1] == utf8[1] && preamble[2] == utf8[2])
            {
                encoding = Encoding.UTF8;
                result = true;
            }
            if (preamble.Length >= 4)
            {
                if ((preamble[0] == utf32[0] && preamble[1] == utf32[1] && preamble[2] == utf32[2] && preamble[3] == utf32[3]) ||
                    (preamble[0] == utf32[3] && preamble[1] == utf32[2] && preamble[2] == utf32[1] && preamble[3] == utf32[0]))
                {
                    encoding = Encoding.UTF32;
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Method for determine if file encoding is UTF-8 unified encoding
        /// </summary>
        /// <param name="fileName">path to file</param>
        /// <returns><c>true</c> if encoding is UTF-8</returns>
        internal static bool IsUTF8Encoding(string fileName)
        {
            // Reads the whole file; count is how many bytes the current sequence still expects, 1
            // meaning a new character. A lead byte's leading one bits are counted by shifting:
            // 0xE2 gives 3, so the next two bytes must have the form 10xxxxxx, bringing count to 2
            // and then 1. A continuation byte as lead (0x80 gives 1) or a run over six bytes (0xFF
            // gives 8) fails. Empty or plain ASCII files return true.
            byte b;
            var count = 1;
            var bytes = File.ReadAllBytes(fileName);
            foreach (var t in bytes)
            {
                b = t;
                if (count == 1)
                {
                    if (b >= 0x80)
                    {
                        while (((b <<= 1) & 0x80) != 0)
                        {
                            count++;
                        }
                        if (count == 1 || count > 6)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    // A byte inside a sequence must have its top bit set and the next bit clear;
                    // anything else ends the check with false.
                    if ((b & 0x80) == 0 || ((b << 1) & 0x80) != 0)
                    {
                        return false;
                    }
                    count--;
                }
            }
            // A file that ends partway through a multi-byte sequence is not valid UTF-8.
            if (count > 1)
            {
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Holds the state shared by all items in one ConvertProjectItems run: the encoding for
        /// writing, the optional component model, the UI service, and one code processor per
        /// registered project. Complete raises ConversionCompleting once the loop and the saving of
        /// documents are done.
        /// </summary>
        private class ConvertationContext : IConvertationContext
        {
            private readonly IUIService _uiService;
            private readonly IComponentModel _componentModel;
            public Encoding EncodingToWrite { get; private set; }

            public event EventHandler ConversionCompleting;
            public T GetComponentService<T>() where T : class
            {
                // With a null component model every lookup returns null.
                return _componentModel?.GetService<T>();
            }

            private readonly Dictionary<Project, CodeProcessor> _processedProjects = new Dictionary<Project, CodeProcessor>();

            public ConvertationContext(Encoding encodingToWrite, IUIService uiService, IComponentModel componentModel)
            {
                this.EncodingToWrite = encodingToWrite;
                _uiService = uiService;
                _componentModel = componentModel;
            }

            public void RegisterProcessedProject(Project project, HashSet<Assembly> assemblies)
            {
                // Dictionary.Add throws when the same project is registered twice, so callers are
                // expected to check IsReportProcessed first.
                this._processedProjects.Add(project, new CodeProcessor(assemblies, false));
            }

            public bool IsReportProcessed(Project project)
            {
                return this._processedProjects.ContainsKey(project);
            }

            public CodeProcessor FindCodeProcessor(Project project)
            {
                // An unregistered project gives null rather than an exception.
                if (!this._processedProjects.TryGetValue(project, out CodeProcessor codeProcessor))
                {
                    return null;
                }
                return codeProcessor;
            }

            public void ShowError(string message)
            {
                _uiService.ShowError(message);
            }

            public void ShowMessage(string message, string caption)
            {
                _uiService.ShowMessage(message, caption);
            }

            public void Complete()
            {
                // With no subscribers nothing happens; subscribers receive null as the event args.
                this.ConversionCompleting?.Invoke(this, null);
            }
        }
    }
}
