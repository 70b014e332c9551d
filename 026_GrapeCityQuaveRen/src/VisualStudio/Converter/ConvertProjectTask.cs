/*
 * Converts a whole project. It decides whether a project uses old assemblies or packages, maps old
 * assembly names to current ones for other converters, and updates the project itself. Modify
 * renames the old samples namespace in project settings, registers the project with the context,
 * rewrites licenses.licx and subscribes CompleteConversion to the context's ConversionCompleting
 * event. When that event is raised, the handler unsubscribes, saves the project, prepares Visual
 * Studio and raises the target framework and web.config settings, then finds the project again by
 * full name and saves it. Modify must run before the event is raised, and a project the context
 * reports as processed is skipped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Versioning;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using EnvDTE;
using GrapeCity.QuaveRen.General;
using GrapeCity.QuaveRen.Viewer.Win;
using GrapeCity.QuaveRen.Web.Design;
using GrapeCity.QuaveRen.Web.Design.Tools;
using Project = EnvDTE.Project;
using ProjectItem = EnvDTE.ProjectItem;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    internal class ConvertProjectTask : IConvertableProjectItem, IDisposable
    {
        /// <summary>
        /// Matched as a substring in RootNamespace and StartupObject and replaced there by the new
        /// samples namespace.
        /// </summary>
        private const string OldSamplesNamespace = "DataDynamics.QuaveRen.Samples";
        private const string NewSamplesNamespace = "GrapeCity.QuaveRen.Samples";
        /// <summary>
        /// Project kinds are compared as strings in UpdateProjectSettings. Projects of these two
        /// kinds are walked as containers, and the real projects are reached through SubProject.
        /// </summary>
        private const string SolutionFolderKind = "{66A26720-8FB5-11D2-AA7E-00C04F688DDE}";
        private const string MiscellaneousFilesKind = "{66A2671D-8FB5-11D2-AA7E-00C04F688DDE}";
        /// <summary>
        /// Assembly name used when a licx entry for the PDF export is added.
        /// </summary>
        private const string PdfExportAssemblyName = "GrapeCity.QuaveRen.Export.Pdf";

        /// <summary>
        /// Built once when the type loads.
        /// </summary>
        private static readonly IDictionary<string, string> _oldToNewRefsMap = MakeOldToNewRefsMap();
        /// <summary>
        /// Keys are the version suffixes ".v7" to ".v12". Each key's pattern matches an assembly
        /// name under the library prefix that ends in that suffix, with or without ".dll".
        /// </summary>
        private static readonly IDictionary<string, Regex> _oldReferencePatterns = new Dictionary<string, Regex>();
        private static readonly Regex _dvChartReferencePattern = new Regex(@"^Grapecity\.DataVisualization(.dll)?$", RegexOptions.Compiled);
        private static readonly Regex _renriNoReferencePattern = new Regex(@"^GrapeCity\.Documents\.[\S]*(.dll)?$", RegexOptions.Compiled);
        /// <summary>
        /// Used in IsProjectShouldBeConverted for core assemblies with any suffix after the core
        /// prefix.
        /// </summary>
        private static readonly Regex _arCoreReferencePattern = new Regex(@"^GrapeCity\.QuaveRen\.Core\.[\S]*(.dll)?$", RegexOptions.Compiled);
        private static readonly Regex _fennetixReferencePattern = new Regex(@"^Fennetix\.Data\.[\S]*(.dll)?$", RegexOptions.Compiled);

        /// <summary>
        /// The loop runs to 13, but only 7 through 12 get a pattern, six in all. Example: v = 10
        /// adds the key ".v10" with a pattern ending in "v10(.dll)?".
        /// </summary>
        static ConvertProjectTask()
        {
            for (int v = 7; v <= 13; v++)
            {
                string versionString = v.ToString(CultureInfo.InvariantCulture);
                if (v <= 12)
                    _oldReferencePatterns.Add(".v" + versionString,
                        new Regex("^GrapeCity\\.QuaveRen\\.[\\S]*v" + versionString + "(.dll)?$", RegexOptions.Compiled));
            }
        }

        private readonly EnvDTE.Project _project;

        /// <summary>
        /// Throws ArgumentNullException for a null project; the project is kept for the life of the
        /// task.
        /// </summary>
        public ConvertProjectTask(EnvDTE.Project project)
        {
            if (project == null)
            {
                throw new ArgumentNullException(nameof(project));
            }
            _project = project;
        }

        public string GetDisplayName()
        {
            return _project.FileName;
        }

        /// <summary>
        /// A project task is never skipped.
        /// </summary>
        public bool CanBeSkipped { get { return false; } }

        public EnvDTE.Project ContainingProject
        {
            get { return _project; }
        }

        public string MainFile
        {
            get { return _project.FileName; }
        }

        /// <summary>
        /// Returns a new empty list on every call.
        /// </summary>
        public IList<string> ChildFiles
        {
            get { return new List<string>(); }
        }

        /// <summary>
        /// Returns true whether or not any work was done. The handler is subscribed before any
        /// update so that the completion step runs for this project. If the settings update,
        /// registration or licx editing throws, the handler is removed and the exception rethrown,
        /// so a failed project gets no completion step. A failure inside UpdateLicenseFile alone is
        /// shown to the user, and conversion goes on.
        /// </summary>
        public bool Modify(IConvertationContext context)
        {
            if (!context.IsReportProcessed(_project))
            {
                context.ConversionCompleting += CompleteConversion;
                try
                {
                    UpdateProjectSettings(_project);
                    context.RegisterProcessedProject(_project, null);
                    try
                    {
                        UpdateLicenseFile(_project);
                    }
                    catch (Exception e)
                    {
                        context.ShowMessage(String.Format(Resources.FailedToUpdateLicensesLicxFile, e.Message), Resources.ARCONVERTER);
                    }

                    if (ProjectReferenceHelper.IsWebSiteProject(_project) || ProjectReferenceHelper.IsWebApplicationProject(_project))
                    {
                        LicensesLicxEditor.EditLicx(_project);
                    }
                }
                catch
                {
                    context.ConversionCompleting -= CompleteConversion;
                    throw;
                }
            }
            return true;
        }

        /// <summary>
        /// Removes itself first, so a second raise of the event doesn't run it again. The full name
        /// and DTE are read before the framework change. Afterwards the project is looked up by
        /// full name among the solution's top-level projects and saved if needed; when no entry
        /// matches, the method ends without that second save.
        /// </summary>
        private void CompleteConversion(object sender, EventArgs args)
        {
            IConvertationContext context = (IConvertationContext)sender;
            context.ConversionCompleting -= CompleteConversion;

            if (!_project.Saved)
            {
                _project.Save();
            }

            string projectName = _project.FullName;
            DTE dte = _project.DTE;

            ProjectHelper.PrepareVS(dte, new[] { _project });

            UpdateTargetFramework(_project, context.EncodingToWrite);

            Project updatedProject = null;
            foreach (Project updatedProj in dte.Solution.Projects)
            {
                if (projectName == updatedProj.FullName)
                {
                    updatedProject = updatedProj;
                    break;
                }
            }

            if (updatedProject == null)
                return;

            if (!updatedProject.Saved)
                updatedProject.Save();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Returns false when the project's Object is not a VSLangProj project. A reference counts
        /// when its name starts with either library prefix (ignoring case), is a key of the rename
        /// map, or matches the core pattern or any version pattern. Installed package names are
        /// checked for the same two prefixes only when no reference qualifies.
        /// </summary>
        public static bool IsProjectShouldBeConverted(Project project, PackageManager packageManager)
        {
            var vsProject = project.Object as VSLangProj.VSProject;
            if (null == vsProject)
                return false;

            IDictionary<string, string> referencesMap = _oldToNewRefsMap;
            bool result = vsProject.References.Cast<VSLangProj.Reference>().Any(
                    reference => reference.Name.StartsWith("Fennetix.Data.", StringComparison.InvariantCultureIgnoreCase) ||
                                 reference.Name.StartsWith("GrapeCity.QuaveRen.", StringComparison.InvariantCultureIgnoreCase) ||
                                 referencesMap.ContainsKey(reference.Name) ||
                                 _arCoreReferencePattern.IsMatch(reference.Name) ||
                                 _oldReferencePatterns.Any(pattern => pattern.Value.IsMatch(reference.Name)));

            if (!result)
            {
                result = packageManager.GetInstalledPackagesNames(project).Where(name =>
                    name.StartsWith("Fennetix.Data.", StringComparison.InvariantCultureIgnoreCase) ||
                    name.StartsWith("GrapeCity.QuaveRen.", StringComparison.InvariantCultureIgnoreCase)).Any();
            }
            return result;
        }

        /// <summary>
        /// Names starting with System. or Microsoft. are returned untouched. Any other name has its
        /// version suffix stripped and is then looked up; a name missing from the map comes back as
        /// it stands after stripping. Example: "QuaveRen.PdfExport" maps to the PDF export
        /// assembly, and "Foo.Bar" is returned unchanged.
        /// </summary>
        internal static string MapAssembly(string name)
        {
            if (name.StartsWith("System.", StringComparison.InvariantCultureIgnoreCase) ||
                name.StartsWith("Microsoft.", StringComparison.InvariantCultureIgnoreCase))
            {
                return name;
            }

            // Only the first matching version pattern applies. For example
            // "GrapeCity.QuaveRen.Chart.v10" becomes "GrapeCity.QuaveRen.Chart", which
            // is then looked up in the map.
            foreach (var pattern in _oldReferencePatterns)
            {
                if (pattern.Value.IsMatch(name))
                {
                    // Replace removes every occurrence of the key, not only the trailing one.
                    name = name.Replace(pattern.Key, string.Empty);
                    break;
                }
            }

            if (!_oldToNewRefsMap.TryGetValue(name, out var updatedName))
                return name;

            return updatedName;
        }

        /// <summary>
        /// Several old names may map to the same new name. A key that appears twice, even when the
        /// two differ only in case, makes the initializer throw when the type loads.
        /// </summary>
        private static IDictionary<string, string> MakeOldToNewRefsMap()
        {
            // Lookups ignore case, so "quaveren.viewer" maps too.
            return new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
            {
                // document-related
                {"QuaveRen.Interop", "GrapeCity.QuaveRen.Interop"},
                {"QuaveRen.Interop64", "GrapeCity.QuaveRen.Interop"},
                {"GrapeCity.QuaveRen.Interop64", "GrapeCity.QuaveRen.Interop"},
                {"QuaveRen.Chart", "GrapeCity.QuaveRen.Chart"},
                {"QuaveRen.Document", "GrapeCity.QuaveRen.Document"},
                {"QuaveRen", "GrapeCity.QuaveRen"},
                {"QuaveRen3", "GrapeCity.QuaveRen"},
                {"QuaveRen6", "GrapeCity.QuaveRen"},

                // viewer-related
                {"QuaveRen.Viewer", "GrapeCity.QuaveRen.Viewer.Win"},
                {"QuaveRen.Viewer3", "GrapeCity.QuaveRen.Viewer.Win"},
                {"QuaveRen.Viewer6", "GrapeCity.QuaveRen.Viewer.Win"},

                // design-related
                {"QuaveRen.Design", "GrapeCity.QuaveRen.Design.Win"},
                {"QuaveRen.Design2", "GrapeCity.QuaveRen.Design.Win"},
                {"QuaveRen.Design3", "GrapeCity.QuaveRen.Design.Win"},
                {"QuaveRen.Design6", "GrapeCity.QuaveRen.Design.Win"},

                // export-related
                {"QuaveRen.PdfExport", "GrapeCity.QuaveRen.Export.Pdf"},
                {"QuaveRen.HtmlExport", "GrapeCity.QuaveRen.Export.Html"},
                {"QuaveRen.RtfExport", "GrapeCity.QuaveRen.Export.Word"},
                {"QuaveRen.TextExport", "GrapeCity.QuaveRen.Export.Xml"},
                {"QuaveRen.TiffExport", "GrapeCity.QuaveRen.Export.Image"},
                {"QuaveRen.XlsExport", "GrapeCity.QuaveRen.Export.Excel"},
                {"QuaveRen.Web", "GrapeCity.QuaveRen.Web"},

                // stryker assemblies
                {"DataDynamics.Reports", "GrapeCity.QuaveRen"},
                {"DataDynamics.Reports.Calendar", "GrapeCity.QuaveRen.Design.Win"},
                {"DataDynamics.Reports.Dashboard", "GrapeCity.QuaveRen.Design.Win"},
                {"DataDynamics.Reports.Design", "GrapeCity.QuaveRen.Design.Win"},
                {"DataDynamics.Reports.OracleClient", "GrapeCity.QuaveRen"},
                {"DataDynamics.Reports.Diagnostics", "GrapeCity.QuaveRen"},
                {"DataDynamics.Reports.Extensibility", "GrapeCity.QuaveRen"},
                {"DataDynamics.Reports.Rendering.Excel", "GrapeCity.QuaveRen.Export.Excel"},
                {"DataDynamics.Reports.Rendering.Graphics", "GrapeCity.QuaveRen.Export.Image"},
                {"DataDynamics.Reports.Rendering.Graphics.Unsafe", "GrapeCity.QuaveRen.Export.Image"},
                {"DataDynamics.Reports.Rendering.Html", "GrapeCity.QuaveRen.Export.Html"},
                {"DataDynamics.Reports.Rendering.Pdf", "GrapeCity.QuaveRen.Export.Pdf"},
                {"DataDynamics.Reports.Rendering.Word", "GrapeCity.QuaveRen.Export.Word"},
                {"DataDynamics.Reports.Rendering.Xml", "GrapeCity.QuaveRen.Export.Xml"},
                {"DataDynamics.Reports.Web", "GrapeCity.QuaveRen.Web"},
                {"DataDynamics.Reports.Windows.Forms", "GrapeCity.QuaveRen.Viewer.Win"},

                // stryker assemblies renamed within previous versions
                {"GrapeCity.QuaveRen.Calendar", "GrapeCity.QuaveRen.Design.Win"},
                {"GrapeCity.QuaveRen.Dashboard", "GrapeCity.QuaveRen.Design.Win"},
                {"GrapeCity.QuaveRen.ArsClient", "GrapeCity.QuaveRen.Viewer.Win"},
                {"GrapeCity.QuaveRen.OracleClient", "GrapeCity.QuaveRen"},
                {"GrapeCity.QuaveRen.Extensibility", "GrapeCity.QuaveRen"},
                {"GrapeCity.QuaveRen.Diagnostics", "GrapeCity.QuaveRen"},
                {"GrapeCity.QuaveRen.Export.Xaml", "GrapeCity.QuaveRen"},
                {"GrapeCity.QuaveRen.Export.Svg", "GrapeCity.QuaveRen"},
                {"GrapeCity.QuaveRen.Export.Document", "GrapeCity.QuaveRen"},
                {"GrapeCity.QuaveRen.Export.Image.Unsafe", "GrapeCity.QuaveRen.Export.Image"}
            };
        }

        /// <summary>
        /// Applied to every real project reached from project. Web applications and web sites get
        /// their web.config attributes raised to 4.6.2, using the web.config that is taken or added
        /// through the outer project, and their TargetFramework property is set when DTEHelper
        /// reports the need. Other projects get only TargetFrameworkMoniker, written as
        /// ".NETFramework,Version=v4.6.2", and only when needed. A web project for which no
        /// web.config comes back is left unchanged.
        /// </summary>
        private static void UpdateTargetFramework(Project project, Encoding encodingToWrite)
        {
            UpdateProjectSettings(project, foundProject =>
            {
                var isWebApplication = ProjectReferenceHelper.IsWebApplicationProject(foundProject);
                var needUpdateTargetFramework = DTEHelper.NeedUpdateTargetFramework(foundProject);
                if (isWebApplication || ProjectReferenceHelper.IsWebSiteProject(foundProject))
                {
                    var webConfig = ProjectHelper.GetOrAddNewWebConfig(project);
                    if (webConfig == null)
                        return;

                    string webConfigPath = webConfig.FileNames[0];

                    //http://msdn.microsoft.com/en-us/library/kwc7hbz6(v=vs.100).aspx
                    SetWebConfigFramework(webConfigPath, encodingToWrite, "4.6.2");

                    if (needUpdateTargetFramework)
                    {
                        //http://msdn.microsoft.com/en-us/library/microsoft.build.constants.targetframeworkidentifiers.aspx
                        foundProject.Properties.Item("TargetFramework").Value = 262662;
                    }

                    SetWebConfigFramework(webConfigPath, encodingToWrite, "4.6.2");
                }
                else if (needUpdateTargetFramework)
                {
                    //http://msdn.microsoft.com/en-us/library/microsoft.build.constants.targetframeworkidentifiers.aspx
                    foundProject.Properties.Item("TargetFrameworkMoniker").Value = new FrameworkName(".NETFramework", new Version(4, 6, 2)).FullName;
                }
            });
        }

        /// <summary>
        /// Loads web.config and updates three attributes: targetFramework on compilation,
        /// targetFramework on httpRuntime, and controlRenderingCompatibilityVersion on pages. It
        /// then writes the file back indented in the given encoding. Each attribute is added if
        /// missing, and set to version when it is empty, lower than version, or has a major version
        /// of 5 or more. Example with 4.6.2: "4.5" becomes 4.6.2, "4.7.2" stays, and "5.0" becomes
        /// 4.6.2. A value that Version can't parse throws FormatException.
        /// </summary>
        private static void SetWebConfigFramework(string webConfigPath, Encoding encodingToWrite, string version)
        {
            var xDoc = new XmlDocument();
            using (FileStream fileStream = new FileStream(webConfigPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (StreamReader sr = ARReportConverter.CreateStreamReader(fileStream))
                xDoc.Load(sr);

            XmlNamespaceManager nsManager = null;
            bool useNs = false;
            string documentNs = xDoc.DocumentElement.NamespaceURI;
            // When the root element has a namespace, XPath names without a prefix would match
            // nothing. So the namespace is bound to the prefix bs and used in each query.
            if (!String.IsNullOrEmpty(documentNs))
            {
                useNs = true;
                nsManager = new XmlNamespaceManager(xDoc.NameTable);
                nsManager.AddNamespace("bs", documentNs);
            }

            // Only the first matching compilation element is changed; the same holds for
            // httpRuntime and pages below.
            XmlNode compilationNode = useNs
                ? xDoc.SelectSingleNode("//bs:system.web/bs:compilation", nsManager)
                : xDoc.SelectSingleNode("//system.web/compilation", nsManager);
            if (compilationNode != null && compilationNode.Attributes != null)
            {
                XmlAttribute compilationNodeTargetFrameworkAttribute = compilationNode.Attributes["targetFramework"];
                if (compilationNodeTargetFrameworkAttribute == null)
                {
                    compilationNodeTargetFrameworkAttribute = xDoc.CreateAttribute("targetFramework");
                    compilationNode.Attributes.Append(compilationNodeTargetFrameworkAttribute);
                }
                if (String.IsNullOrEmpty(compilationNodeTargetFrameworkAttribute.Value) ||
                    new Version(compilationNodeTargetFrameworkAttribute.Value) < new Version(version) ||
                    new Version(compilationNodeTargetFrameworkAttribute.Value).Major >= 5)  // http://msdn.microsoft.com/en-us/library/system.web.compilation.framework40.aspx
                {
                    compilationNodeTargetFrameworkAttribute.Value = version;
                }
            }

            XmlNode httpRuntimeNode = useNs ? xDoc.SelectSingleNode("//bs:system.web/bs:httpRuntime", nsManager) : xDoc.SelectSingleNode("//system.web/httpRuntime", nsManager);
            if (httpRuntimeNode != null && httpRuntimeNode.Attributes != null)
            {
                XmlAttribute httpRuntimeNodeTargetFrameworkAttribute = httpRuntimeNode.Attributes["targetFramework"];
                if (httpRuntimeNodeTargetFrameworkAttribute == null)
                {
                    httpRuntimeNodeTargetFrameworkAttribute = xDoc.CreateAttribute("targetFramework");
                    httpRuntimeNode.Attributes.Append(httpRuntimeNodeTargetFrameworkAttribute);
                }
                if (String.IsNullOrEmpty(httpRuntimeNodeTargetFrameworkAttribute.Value) ||
                    new Version(httpRuntimeNodeTargetFrameworkAttribute.Value) < new Version(version) ||
                    new Version(httpRuntimeNodeTargetFrameworkAttribute.Value).Major >= 5)  // http://msdn.microsoft.com/en-us/library/system.web.compilation.framework40.aspx
                {
                    httpRuntimeNodeTargetFrameworkAttribute.Value = version;
                }
            }

            XmlNode pagesNode = useNs
                ? xDoc.SelectSingleNode("//bs:system.web/bs:pages", nsManager)
                : xDoc.SelectSingleNode("//system.web/pages", nsManager);
            if (pagesNode != null && pagesNode.Attributes != null)
            {
                XmlAttribute pagesNodeTargetFrameworkAttribute = pagesNode.Attributes["controlRenderingCompatibilityVersion"];
                if (pagesNodeTargetFrameworkAttribute == null)
                {
                    pagesNodeTargetFrameworkAttribute = xDoc.CreateAttribute("controlRenderingCompatibilityVersion");
                    pagesNode.Attributes.Append(pagesNodeTargetFrameworkAttribute);
                }

                if (String.IsNullOrEmpty(pagesNodeTargetFrameworkAttribute.Value) ||
                    new Version(pagesNodeTargetFrameworkAttribute.Value) < new Version(version) ||
                    new Version(pagesNodeTargetFrameworkAttribute.Value).Major >= 5)  // http://msdn.microsoft.com/en-us/library/system.web.compilation.framework40.aspx
                {
                    pagesNodeTargetFrameworkAttribute.Value = version;
                }
            }

            string fileName = webConfigPath;
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // Entitize keeps new lines inside attribute values as character references, so they
            // come back when the file is read again.
            settings.NewLineHandling = NewLineHandling.Entitize;
            settings.Encoding = encodingToWrite;
            // XmlWriter.Create overwrites the same file that was read.
            using (XmlWriter xw = XmlWriter.Create(fileName, settings))
            {
                xDoc.Save(xw);
            }
        }

        /// <summary>
        /// Web site projects are skipped. In other projects, RootNamespace and StartupObject have
        /// the old samples namespace replaced wherever it occurs. A property that Item returns as
        /// null is passed over. An ArgumentException ends the loop for that project, so a failing
        /// RootNamespace lookup also leaves StartupObject unchanged.
        /// </summary>
        private static void UpdateProjectSettings(Project project)
        {
            if (ProjectReferenceHelper.IsWebSiteProject(project))
                return;

            UpdateProjectSettings(project, foundProject =>
            {
                try
                {
                    foreach (var propertyName in new[] { "RootNamespace", "StartupObject" })
                    {
                        var property = foundProject.Properties.Item(propertyName);
                        if (property == null)
                            continue;

                        var value = (string)property.Value;
                        if (value.Contains(OldSamplesNamespace))
                            property.Value = value.Replace(OldSamplesNamespace, NewSamplesNamespace);
                    }
                }
                catch (ArgumentException)
                {
                }
            });
        }

        /// <summary>
        /// Containers of the two listed kinds are not updated themselves. Their items are walked,
        /// and each SubProject is handled recursively, which also reaches projects in nested
        /// folders. Every other project gets the action directly.
        /// </summary>
        private static void UpdateProjectSettings(Project project, Action<Project> updateAction)
        {
            if (project.Kind == SolutionFolderKind || project.Kind == MiscellaneousFilesKind)
            {
                foreach (ProjectItem item in project.ProjectItems)
                {
                    if (item.SubProject != null)
                        UpdateProjectSettings(item.SubProject, updateAction);
                }
            }
            else
            {
                updateAction(project);
            }
        }

        /// <summary>
        /// Does nothing when the project has no licenses.licx. A read that fails with IOException
        /// is treated as an empty file, and the rewritten entries are written back, replacing the
        /// file's content. Afterwards, entries for the Windows viewer and the PDF export are added
        /// through LicensesLicxEditor unless their exact assembly-qualified names are already among
        /// the updated entries.
        /// </summary>
        private void UpdateLicenseFile(EnvDTE.Project project)
        {
            var licxFileName = ProjectExtensions.FindFile(project, "licenses.licx");
            if (licxFileName == null)
                return;

            string[] licxEntries;
            try
            {
                licxEntries = File.ReadAllLines(licxFileName);
            }
            catch (IOException)
            {
                licxEntries = new string[0];
            }

            var updatedEntries = ARReportConverter.GetUpdatedReferencesStrings(licxEntries);

            File.WriteAllLines(licxFileName, updatedEntries);

            var viewerFullName = typeof(Viewer.Win.Viewer).AssemblyQualifiedName;
            if (!updatedEntries.Contains(viewerFullName))
                LicensesLicxEditor.AddLicxEntry(project, licxFileName, typeof(Viewer.Win.Viewer).Assembly.GetName().Name,
                    typeof(Viewer.Win.Viewer).AssemblyQualifiedName, true);
            // Built from the type name and the full assembly name that AssemblyNames3 returns, so
            // only an entry written with that same full name counts as present.
            var pdfExportFullName = "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport, " + AssemblyNames3.GetAssemblyFullName(PdfExportAssemblyName);
            if (!updatedEntries.Contains(pdfExportFullName))
                LicensesLicxEditor.AddLicxEntry(project, licxFileName, PdfExportAssemblyName,
                    pdfExportFullName, true);
        }
    }
}
