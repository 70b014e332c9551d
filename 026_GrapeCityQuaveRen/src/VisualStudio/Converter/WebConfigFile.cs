/*
 * Updates a web project's web.config during conversion. Modify checks whether the project uses a
 * known web assembly, through its references or, for a web site without a VSProject object, a text
 * search of web.config. For web site and web application projects ModifyWebConfig then parses the
 * file and runs edit helpers: assembly entries removed (outside web sites), report handlers
 * rewritten or removed, one old settings section dropped, and for web sites a netstandard entry
 * added. The file is rewritten only when a helper reports a change; two external editors run
 * afterwards. The static name sets are built once and only read later.
 */
namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms.Design;
    using System.Xml;
    using EnvDTE;
    using GrapeCity.QuaveRen.Web.Design;
    using VSLangProj;

    internal class WebConfigFile : WebFile
    {
        /// <summary>
        /// Old handler paths, stored in lower case, and old settings section names; the static
        /// constructor fills both.
        /// </summary>
        private static readonly HashSet<string> _oldHandlers = new HashSet<string>();
        private static readonly HashSet<string> _oldSections = new HashSet<string>();
        private const string QuaveRenSettingsSectionClass = "GrapeCity.QuaveRen.Web.QuaveRenSettingsSection";
        /// <summary>
        /// Searched for with Contains inside the type of *.ashx handler entries; a match removes
        /// the entry.
        /// </summary>
        private const string StrykerHandler = "DataDynamics.Reports.Web.CoreHandler";
        /// <summary>
        /// Assembly names that mark a project as using the web components; with the versioned names
        /// added by the static constructor the set holds ten.
        /// </summary>
        private static HashSet<string> webAssmeblyNames = new HashSet<string> { "GrapeCity.QuaveRen.Web", "DataDynamics.Reports.Web", "QuaveRen.Web" };
        /// <summary>
        /// Handler classes kept during handler rewriting; compared ordinally and case-sensitively
        /// with the part of a type attribute before its first comma, spaces trimmed.
        /// </summary>
        private static string[] supportedHandlers = new[]
        {
            "GrapeCity.QuaveRen.Web.Handlers.CompiledReportHandler",
            "GrapeCity.QuaveRen.Web.Handlers.RpxHandler",
            "GrapeCity.QuaveRen.Web.Handlers.RdlxHandler",
            "GrapeCity.QuaveRen.Web.Handlers.WebCacheAccessHandler"
        };

        static WebConfigFile()
        {
            // Old handler paths and section names are generated for versions 7 through 13, for
            // example "*.ar7", "*.ar7web" and "QuaveRen7".
            for (var i = 7; i <= 13; i++)
            {
                var version = i.ToString(CultureInfo.InvariantCulture);
                _oldHandlers.Add("*.ar" + version);
                _oldHandlers.Add("*.ar" + version + "web");
                _oldSections.Add("QuaveRen" + version);
                // The assembly name set gains one name per version with a .v suffix, e.g. .v7.
                webAssmeblyNames.Add("GrapeCity.QuaveRen.Web.v" + i);
            }
        }

        public WebConfigFile(ProcessingMode processingMode, ProjectItem item, IUIService uiService, Encoding encodingToWrite)
            : base(processingMode, item, uiService, encodingToWrite)
        {
        }

        /// <summary>web.config is rewritten as XML by Modify, never as text.</summary>
        protected override string ProcessContent(string content, string assemblyAlias)
        {
            return content;
        }

        public override bool Modify(IConvertationContext context)
        {
            // With a VSProject object the references are matched by name; one match is enough,
            // although the loop visits the rest.
            var vsProject = ContainingProject.Object as VSProject;
            var hasReferences = false;

            if (vsProject != null)
            {
                foreach (Reference reference in vsProject.References)
                {
                    if (reference != null && webAssmeblyNames.Contains(reference.Name))
                    {
                        hasReferences = true;
                    }
                }
            }
            else if (ProjectReferenceHelper.IsWebSiteProject(ContainingProject))          
                hasReferences = HasReferencesInWebConfig(ContainingProject);

            // Without a match, or for any other project kind, web.config is left untouched; Modify
            // returns true in every case.
            if (hasReferences)
            {
                if (ProjectReferenceHelper.IsWebSiteProject(ContainingProject) || ProjectReferenceHelper.IsWebApplicationProject(ContainingProject))
                {
                    ModifyWebConfig(ContainingProject, context.EncodingToWrite, true);
                }
            }

            return true;
        }

        public static bool HasReferencesInWebConfig(Project project)
        {
            var configFileItem = DTEHelper.GetProjectItem(project.ProjectItems, "web.config");
            var configFullPath = string.Empty;
            // An item that reports being open is closed with a save prompt before the file is read
            // from disk.
            if (configFileItem != null)
            {
                if (configFileItem.IsOpen["{FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF}"])
                {
                    configFileItem.Document?.Close(vsSaveChanges.vsSaveChangesPrompt);
                }

                configFullPath = configFileItem.FileNames[0];
            }

            if (!string.IsNullOrEmpty(configFullPath))
            {
                // This is a plain substring search over the whole file, so a listed name anywhere,
                // even in a comment or inside a longer name, counts as a reference.
                var xmlText = File.ReadAllText(configFullPath);
                foreach (var assembly in webAssmeblyNames)
                {
                    // Quick check to see if the assembly exists...
                    if (xmlText.Contains(assembly))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        internal static void ModifyWebConfig(Project project, Encoding encodingToWrite, bool removeGcAssemblies)
        {
            // Find the web.config
            var configFileItem = ProjectHelper.GetOrAddNewWebConfig(project);
            var configFullPath = string.Empty;
            // GetOrAddNewWebConfig may create the file; when no path results, the conversion stops
            // with an ApplicationException.
            if (configFileItem != null)
            {
                if (configFileItem.IsOpen["{FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF}"])
                {
                    configFileItem.Document?.Close(vsSaveChanges.vsSaveChangesPrompt);
                }

                configFullPath = configFileItem.FileNames[0];
            }

            if (string.IsNullOrEmpty(configFullPath))
            {
                throw new ApplicationException("Couldn't find or create the web.config file.");
            }

            // Load the web.config
            var doc = new XmlDocument();
            // The file is parsed completely and its stream closed before the same path is
            // rewritten below.
            using (var configFileStream = new FileStream(
                configFullPath, FileMode.Open,
                FileAccess.Read, FileShare.Read))
            {
                using (var configStreamReader = ARReportConverter.CreateStreamReader(configFileStream))
                {
                    doc.Load(configStreamReader);
                }
            }

            var hasDocModified = false;

            // remove assemblies only for non web site projects..
            if (!DTEHelper.IsWebSite(project))
            {
                // Assembly entries are stripped only outside web sites, while the netstandard
                // entry is added only for web sites.
                hasDocModified = RemoveWebConfigAssemblyReferences(doc, removeGcAssemblies);
            }

            // |= always evaluates its right side, so every helper runs even after an earlier one
            // has reported a change.
            hasDocModified |= ModifyWebConfigHandlers(doc);
            hasDocModified |= RemoveWebConfigCustomSections(doc);

            if (DTEHelper.IsWebSite(project))
            {
                hasDocModified |= AddRequiredCompilationAssemblies(doc);
            }

            if (hasDocModified)
            {
                var fileName = configFullPath;
                // The document is saved only after a change: indented, with new-line characters
                // written as character entities, in the caller's encoding.
                var settings = new XmlWriterSettings
                {
                    Indent = true,
                    NewLineHandling = NewLineHandling.Entitize,
                    Encoding = encodingToWrite
                };
                using (XmlWriter writer = XmlWriter.Create(fileName, settings))
                {
                    doc.Save(writer);
                }
            }

            // Both editors run whether or not the document was rewritten; the first receives
            // whether the report library's assembly is loaded from the global assembly cache and
            // the name-to-version map.
            GrapeCity.QuaveRen.Web.Design.WebConfigEditor.EditConfig(project, typeof(PageReport).Assembly.GlobalAssemblyCache, GetAssembliesVersion());
            GrapeCity.QuaveRen.Web.Design.GlobalAsaxEditor.AddBackendInitialization(project, new global::GrapeCity.QuaveRen.Web.Design.FileSystem());

            if (!project.Saved)
            {
                project.Save(string.Empty);
            }
        }

        // used for remove a reference of assembly
        internal static void RemoveWebConfigAssemblyReferences(Project project, Encoding encodingToWrite)
        {
            // Find the web.config
            var configFileItem = DTEHelper.GetProjectItem(project.ProjectItems, "web.config");
            var configFullPath = string.Empty;
            if (configFileItem != null)
            {
                if (configFileItem.IsOpen["{FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF}"])
                {
                    configFileItem.Document?.Close(vsSaveChanges.vsSaveChangesPrompt);
                }

                configFullPath = configFileItem.FileNames[0];
            }

            // Without a web.config there is nothing to remove, so the method returns without
            // creating one.
            if (string.IsNullOrEmpty(configFullPath))
            {
                return;
            }

            // Load the web.config
            var doc = new XmlDocument();
            using (var configFileStream = new FileStream(
                configFullPath, FileMode.Open,
                FileAccess.Read, FileShare.Read))
            {
                using (var configStreamReader = ARReportConverter.CreateStreamReader(configFileStream))
                {
                    doc.Load(configStreamReader);
                }
            }

            // Prefix-based removal is always requested here; the file and the project are saved
            // only when an entry was removed.
            var hasDocModified = RemoveWebConfigAssemblyReferences(doc, true);
            if (hasDocModified)
            {
                var fileName = configFullPath;
                var settings = new XmlWriterSettings
                {
                    Indent = true,
                    NewLineHandling = NewLineHandling.Entitize,
                    Encoding = encodingToWrite
                };
                using (XmlWriter writer = XmlWriter.Create(fileName, settings))
                {
                    doc.Save(writer);
                }

                if (!project.Saved)
                {
                    project.Save(string.Empty);
                }
            }
        }

        private static bool AddRequiredCompilationAssemblies(XmlDocument doc)
        {
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }

            // When the root declares a default namespace, XPath needs a prefix bound to it,
            // because unprefixed XPath names match only elements without a namespace; bs is that
            // prefix, and otherwise nsMgr stays null and plain paths are used.
            XmlNamespaceManager nsMgr = null;
            var useNamespace = false;
            var defaultNamespace = doc.DocumentElement.NamespaceURI;
            if (!string.IsNullOrEmpty(defaultNamespace))
            {
                useNamespace = true;
                nsMgr = new XmlNamespaceManager(doc.NameTable);
                nsMgr.AddNamespace("bs", defaultNamespace);
            }

            var assembliesNode = useNamespace
                ? doc.SelectSingleNode(@"//bs:system.web/bs:compilation/bs:assemblies", nsMgr)
                : doc.SelectSingleNode(@"//system.web/compilation/assemblies", nsMgr);

            var addLine = doc.CreateElement("add");

            var assemblyAttribute = doc.CreateAttribute("assembly");
            assemblyAttribute.Value = "netstandard, Version=2.0.0.0, Culture=neutral, PublicKeyToken=cc7b13ffcd2ddd51";
            addLine.Attributes.SetNamedItem(assemblyAttribute);
            if (assembliesNode != null)
            {
                var needAppend = true;
                foreach (XmlNode node in assembliesNode.ChildNodes)
                {
                    if (node.Attributes != null)
                    {
                        var typeAttrib = node.Attributes["assembly"];
                        if (typeAttrib != null && typeAttrib.Value != null)
                        {
                            var temp = typeAttrib.Value.Split(new[] { ',' })[0];
                            if (temp == "netstandard")
                            {
                                needAppend = false;
                            }
                        }
                    }
                }

                if (needAppend)
                {
                    assembliesNode.AppendChild(addLine);
                    return true;
                }
            }

            return false;
        }

        private static bool RemoveWebConfigAssemblyReferences(XmlDocument doc, bool removeGcAssemblies)
        {
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }

            XmlNamespaceManager nsMgr = null;
            var useNamespace = false;
            var defaultNamespace = doc.DocumentElement.NamespaceURI;
            if (!string.IsNullOrEmpty(defaultNamespace))
            {
                useNamespace = true;
                nsMgr = new XmlNamespaceManager(doc.NameTable);
                nsMgr.AddNamespace("bs", defaultNamespace);
            }

            // Matching nodes are collected and removed after the loop, since removing children
            // while enumerating ChildNodes would disturb the enumeration.
            var lst = new List<XmlNode>();

            var assembliesNode = useNamespace
                                     ? doc.SelectSingleNode(@"//bs:system.web/bs:compilation/bs:assemblies", nsMgr)
                                     : doc.SelectSingleNode(@"//system.web/compilation/assemblies", nsMgr);
            if (assembliesNode != null)
            {
                foreach (XmlNode node in assembliesNode.ChildNodes)
                {
                    if (node.Attributes != null)
                    {
                        var typeAttrib = node.Attributes["assembly"];
                        if (typeAttrib != null && typeAttrib.Value != null)
                        {
                            var temp = typeAttrib.Value.Split(new[] { ',' })[0];

                            // An entry is removed when MapAssembly returns a different name for
                            // it, or when the prefix condition below holds.
                            if (ConvertProjectTask.MapAssembly(temp) != temp)
                            {
                                lst.Add(node);
                            }
                            else if (removeGcAssemblies && temp.StartsWith("Gcef", StringComparison.InvariantCultureIgnoreCase) ||
                                     temp.StartsWith("GrapeCity", StringComparison.InvariantCultureIgnoreCase))
                            {
                                lst.Add(node);
                            }
                        }
                    }
                }

                foreach (var node1 in lst)
                {
                    assembliesNode.RemoveChild(node1);
                }
            }

            // True when at least one entry was removed; without an assemblies element nothing
            // changes.
            return lst.Count > 0;
        }

        private static bool ModifyWebConfigHandlers(XmlDocument doc)
        {
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }

            XmlNamespaceManager nsMgr = null;
            var useNamespace = false;
            var defaultNamespace = doc.DocumentElement.NamespaceURI;
            if (!string.IsNullOrEmpty(defaultNamespace))
            {
                useNamespace = true;
                nsMgr = new XmlNamespaceManager(doc.NameTable);
                nsMgr.AddNamespace("bs", defaultNamespace);
            }

            // Handlers may be registered under system.web/httpHandlers and under
            // system.webServer/handlers; both lists are processed, and the result is true if
            // either changed.
            var handlersNode = useNamespace
                ? doc.SelectSingleNode(@"//bs:system.web/bs:httpHandlers", nsMgr)
                : doc.SelectSingleNode(@"//system.web/httpHandlers", nsMgr);

            var modified = false;
            if (handlersNode != null)
            {
                modified = ModifyWebHandlers(handlersNode);
            }

            handlersNode = useNamespace
                ? doc.SelectSingleNode(@"//bs:system.webServer/bs:handlers", nsMgr)
                : doc.SelectSingleNode(@"//system.webServer/handlers", nsMgr);
            if (handlersNode != null)
            {
                modified |= ModifyWebHandlers(handlersNode);
            }

            return modified;
        }

        private static bool ModifyWebHandlers(XmlNode handlersNode)
        {
            var modified = false;
            var lst = new List<XmlNode>();

            foreach (XmlNode node in handlersNode.ChildNodes)
            {
                if (node.Attributes != null)
                {
                    var pathAttribute = node.Attributes["path"];
                    var handlerAttribute = node.Attributes["type"];
                    if (pathAttribute != null && pathAttribute.Value != null)
                    {
                        // Paths are lower-cased first, so *.RPX matches *.rpx, and old versioned
                        // paths such as *.ar7web match the lower-case static set.
                        var path = pathAttribute.Value.ToLowerInvariant();
                        if (path == "*.rpx" ||
                            path == "*.activereport" ||
                            path == "*.arcacheitem" ||
                            path == "*.rdf.rdfitem" ||
                            path == "*.rdl" ||
                            path == "*.rdlx" ||
                            path == "*.rdl,*.rdlx" ||
                            _oldHandlers.Contains(path))
                        {
                            // Report paths served by a supported handler are kept and updated;
                            // report paths with any other type, or none, are removed.
                            if (handlerAttribute != null && handlerAttribute.Value != null &&
                                supportedHandlers.Contains(handlerAttribute.Value.Split(new[] { ',' })[0].Trim(new[] { ' ' })))
                            {
                                var rgx = new Regex("Version=.*?,");
                                var m = rgx.Match(handlerAttribute.Value);
                                if (m.Success)
                                {
                                    handlerAttribute.Value = handlerAttribute.Value.Replace(m.Value, "");
                                    modified = true;
                                }

                                // The cache access handler moves to *.ar14Web, which is not among
                                // the matched paths, so a later run leaves that entry alone.
                                if (handlerAttribute.Value.IndexOf("GrapeCity.QuaveRen.Web.Handlers.WebCacheAccessHandler") >= 0)
                                {
                                    pathAttribute.Value = "*.ar14Web";
                                    modified = true;
                                }
                            }
                            else
                            {
                                lst.Add(node);
                            }
                        }
                        else if (path == "*.ashx")
                        {
                            // Only *.ashx entries whose type contains the StrykerHandler text are
                            // removed; other .ashx handlers stay.
                            var typeAttrib = node.Attributes["type"];
                            if (typeAttrib != null && typeAttrib.Value != null && typeAttrib.Value.Contains(StrykerHandler))
                            {
                                lst.Add(node);
                            }
                        }
                    }
                }
            }

            // Any removal counts as a change; nodes are removed after the loop for the same
            // enumeration reason as above.
            modified |= lst.Count > 0;
            foreach (var node in lst)
            {
                handlersNode.RemoveChild(node);
            }

            return modified;
        }

        private static bool RemoveWebConfigCustomSections(XmlDocument doc)
        {
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }

            XmlNamespaceManager nsMgr = null;
            var useNamespace = false;
            // A document without a root element is reported as unchanged.
            if (doc.DocumentElement == null)
            {
                return false;
            }

            var defaultNamespace = doc.DocumentElement.NamespaceURI;
            if (!string.IsNullOrEmpty(defaultNamespace))
            {
                useNamespace = true;
                nsMgr = new XmlNamespaceManager(doc.NameTable);
                nsMgr.AddNamespace("bs", defaultNamespace);
            }

            var configNode = useNamespace
                ? doc.SelectSingleNode(@"//bs:configuration", nsMgr)
                : doc.SelectSingleNode(@"//configuration", nsMgr);

            if (configNode == null)
            {
                return false;
            }

            // Section declarations sit under configuration/configSections; without that element
            // nothing changes.
            var configSectionsNode = useNamespace
                ? doc.SelectSingleNode(@"//bs:configuration/bs:configSections", nsMgr)
                : doc.SelectSingleNode(@"//configuration/configSections", nsMgr);
            if (configSectionsNode == null)
            {
                return false;
            }

            var modified = false;
            foreach (XmlNode node in configSectionsNode.ChildNodes)
            {
                if (node.Attributes != null)
                {
                    var typeAttrib = node.Attributes["type"];
                    // A declaration qualifies when its type is exactly the settings section class
                    // and its name is one of the old section names; it and the configuration child
                    // of that name are removed together, and the loop then stops, so one old
                    // section goes per call and the changed child list is not enumerated further.
                    if (typeAttrib != null && typeAttrib.Value != null && typeAttrib.Value == QuaveRenSettingsSectionClass)
                    {
                        var nameAttrib = node.Attributes["name"];
                        if (nameAttrib != null
                            && !string.IsNullOrEmpty(nameAttrib.Value)
                            && _oldSections.Contains(nameAttrib.Value))
                        {
                            // modified turns true as soon as a declaration qualifies, even when no
                            // matching section element exists; then nothing is removed and the
                            // loop goes on.
                            modified = true;
                            var newNode = useNamespace
                                ? doc.SelectSingleNode(@"//bs:configuration/bs:" + nameAttrib.Value, nsMgr)
                                : doc.SelectSingleNode(@"//configuration/" + nameAttrib.Value, nsMgr);

                            if (newNode != null)
                            {
                                configSectionsNode.RemoveChild(node);
                                configNode.RemoveChild(newNode);
                                break;
                            }
                        }
                    }
                }
            }

            return modified;
        }

        private static IDictionary<string, string> GetAssembliesVersion()
        {
            // Assembly-name to version map for the config editor; the core, data-provider and
            // page-export entries take versions from InstallationPack, the rest a fixed version
            // string. Add throws on a duplicate key, so each name may appear only once.
            var vers = new Dictionary<string, string>();
            vers.Add("GrapeCity.QuaveRen.Core.Rdl", InstallationPack.ArCoreVersion);
            vers.Add("GrapeCity.QuaveRen.Core.DataProviders", InstallationPack.DataProvidersVersion);
            vers.Add("GrapeCity.QuaveRen.Core.Drawing.Gdi", InstallationPack.ArCoreVersion);
            vers.Add("GrapeCity.QuaveRen.Core.Drawing.Gc", InstallationPack.ArCoreVersion);
            vers.Add("GrapeCity.QuaveRen.Core.Rendering", InstallationPack.ArCoreVersion);
            vers.Add("GrapeCity.QuaveRen.Core.Export.Pdf.Page", InstallationPack.ArCoreVersion);
            vers.Add("GrapeCity.QuaveRen.Core.Export.Svg.Page", InstallationPack.ArCoreVersion);
            vers.Add("GrapeCity.QuaveRen.Core.Export.Html.Page", InstallationPack.ArCoreVersion);
            vers.Add("GrapeCity.QuaveRen.Core.Export.Text.Page", InstallationPack.ArCoreVersion);
            vers.Add("GrapeCity.QuaveRen.Core.Export.Excel.Page", InstallationPack.ArCoreVersion);
            vers.Add("GrapeCity.QuaveRen.Core.Export.Word.Page", InstallationPack.ArCoreVersion);
            vers.Add("GrapeCity.QuaveRen.Core.Export.Image.Page", InstallationPack.ArCoreVersion);
            vers.Add("GrapeCity.QuaveRen.Export.Excel", "14.2.20743.0");
            vers.Add("GrapeCity.QuaveRen.Document", "14.2.20743.0");
            vers.Add("GrapeCity.QuaveRen.Export.Image", "14.2.20743.0");
            vers.Add("GrapeCity.QuaveRen.Export.Html", "14.2.20743.0");
            vers.Add("GrapeCity.QuaveRen.Export.Pdf", "14.2.20743.0");
            vers.Add("GrapeCity.QuaveRen.Export.Word", "14.2.20743.0");
            vers.Add("GrapeCity.QuaveRen.Export.Xml", "14.2.20743.0");
            vers.Add("GrapeCity.QuaveRen", "14.2.20743.0");
            return vers;
        }
    }
}
