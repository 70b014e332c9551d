/*
 * Adds the settings this report web library needs to an EnvDTE project's Web.config, creating the
 * file from a template when the project has none. EditConfig loads the file into an XmlDocument,
 * and ModifyWebConfig runs four independent edits on it: the settings section, assembly
 * references, handlers under system.web, and handlers under system.webServer. Each edit finds its
 * parent element or creates the missing chain beneath the configuration root, then adds or
 * overwrites only what is absent or different and reports whether it changed anything. The
 * document is saved only when at least one edit reports a change, so running it again on a
 * complete file leaves the file untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using EnvDTE;

namespace GrapeCity.QuaveRen.Web.Design
{
    /// <summary>
    /// Stateless helper; the only shared data is the read-only handler table and constant, which
    /// both handler sections read.
    /// </summary>
    internal static class WebConfigEditor
    {
        /// <summary>
        /// Reports errors through the project instead of throwing; any exception from loading,
        /// editing or saving ends in the catch at the bottom with a pointer to manual setup.
        /// </summary>
        public static void EditConfig(EnvDTE.Project project)
        {
            try
            {
                // The name match ignores case, so "web.config" and "WEB.CONFIG" are found too;
                // only top-level project items are searched.
                var webConfigItem = project.ProjectItems.Cast<ProjectItem>().FirstOrDefault(item => "Web.config".Equals(item.Name, StringComparison.InvariantCultureIgnoreCase));
                if (webConfigItem == null)
                {
                    try
                    {
                        // When the project has no config file, one is created from the named item
                        // template; if that fails the method reports and stops without touching
                        // anything else.
                        webConfigItem = project.ProjectItems.AddFromTemplate("web.config", "webconfig.vstemplate");
                    }
                    catch (Exception)
                    {
                        project.ReportError(GrapeCity.QuaveRen.VisualStudio.WebDesign.Resources.CouldNotAddWebConfig);
                        return;
                    }
                    // Guards the case where the template call returns without an item rather than
                    // throwing.
                    if (webConfigItem == null)
                    {
                        project.ReportError(GrapeCity.QuaveRen.VisualStudio.WebDesign.Resources.CouldNotFindWebConfig);
                        return;
                    }
                }
                // The path on disk is taken from the project item so the same file that was loaded
                // is later saved.
                string filename = webConfigItem.FileNames[0];
                var xmlDocWebConfig = new XmlDocument();
                xmlDocWebConfig.Load(filename);
                bool changed = ModifyWebConfig(project, xmlDocWebConfig);
                // Skipping the save when nothing changed keeps an already-configured file
                // byte-for-byte as it was.
                if (changed)
                {
                    xmlDocWebConfig.Save(filename);
                }
            }
            catch (Exception ex)
            {
                project.ReportError("QuaveRen could not edit your web.config file. Please search for \"Manually Configuring Web Samples\" in the help file for information on making the changes manually.\n" + ex.Message);
            }
        }

        /// <summary>
        /// Runs the four edits in a fixed order, each in its own try block so a failure in one is
        /// reported and the remaining edits still run. Returns true if any edit reported a change;
        /// returns false without editing when the document has no root element.
        /// </summary>
        private static bool ModifyWebConfig(EnvDTE.Project project, XmlDocument xmlDocWebConfig)
        {
            if (xmlDocWebConfig == null || xmlDocWebConfig.DocumentElement == null)
            {
                return false;
            }
            XmlNamespaceManager xmlNS = null;
            bool nameSpaceUsed = false;
            // A root element with an xmlns attribute puts every element in that namespace, and
            // XPath 1.0 cannot match such elements without a prefix, so the namespace is bound to
            // the prefix "bs" and every query below takes one of two forms depending on
            // nameSpaceUsed.
            string xmlNameSpace = xmlDocWebConfig.DocumentElement.NamespaceURI;
            if (!string.IsNullOrEmpty(xmlNameSpace))
            {
                nameSpaceUsed = true;
                xmlNS = new XmlNamespaceManager(xmlDocWebConfig.NameTable);
                xmlNS.AddNamespace("bs", xmlNameSpace);
            }

            // Stays false only if every edit either failed or found nothing to do, which tells
            // EditConfig to skip the save.
            bool changed = false;
            try
            {
                if (AddWebServices(xmlDocWebConfig, nameSpaceUsed, xmlNS))
                {
                    changed = true;
                }
            }
            catch (Exception ex)
            {
                project.ReportError("There was an error adding WebService to your Web.config file. Additional Information:\n" + ex.Message);
            }
            try
            {
                if (AddAssemblyReferences(project, xmlDocWebConfig, nameSpaceUsed, xmlNS))
                {
                    changed = true;
                }
            }
            catch (Exception ex)
            {
                project.ReportError("There was an error adding assembly references to your web.config file. Additional Information:\n" + ex.Message);
            }

            try
            {
                if (AddHttpHandlers(xmlDocWebConfig, nameSpaceUsed, xmlNS))
                {
                    changed = true;
                }
            }
            catch (Exception ex)
            {
                project.ReportError("There was an error adding HttpHandlers to your Web.config file. Additional Information:\n" + ex.Message);
            }

            try
            {
                if (AddHandlersToSystemWebServer(xmlDocWebConfig, nameSpaceUsed, xmlNS))
                {
                    changed = true;
                }
            }
            catch (Exception ex)
            {
                project.ReportError("There was an error adding HttpHandlers to your Web.config file. Additional Information:\n" + ex.Message);
            }

            return changed;
        }

        /// <summary>
        /// Registers the settings section under configSections and makes sure the matching
        /// QuaveRen11 element exists with a WebService child. The section name and the element
        /// name must stay the same string.
        /// </summary>
        private static bool AddWebServices(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr)
        {
            // Used both as the section name registered under configSections and as the element
            // name of the section itself.
            const string serviceNameAR11 = "QuaveRen11";

            const string serviceTypeAR4 = "GrapeCity.QuaveRen.Web.QuaveRenSettingsSection";

            // Both calls are made before combining the results; folding them into a single
            // short-circuit expression would skip the element edit whenever the section edit
            // changed something.
            bool retVal = AddSectionNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, serviceNameAR11, serviceTypeAR4);
            bool ar11Added = AddQuaveRenNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, serviceNameAR11);
            return retVal || ar11Added;
        }

        /// <summary>
        /// Finds the settings element directly under configuration, creating it when missing, then
        /// makes sure it has a WebService child. Existing WebService children only receive the
        /// reportsFolder and assemblyFolder attributes they lack, each set to "~/"; values already
        /// present are kept.
        /// </summary>
        private static bool AddQuaveRenNode(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr, string serviceName)
        {
            if (xmlDocWebConfig == null || xmlDocWebConfig.DocumentElement == null)
            {
                return false;
            }
            bool changed = false;

            string xmlNameSpace = xmlDocWebConfig.DocumentElement.NamespaceURI;
            // Looks only for a direct child of configuration, so an element with the same name
            // elsewhere in the file is not reused.
            XmlNode xmlNodeQuaveRen = nameSpaceUsed ? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:" + serviceName, nsMgr) : xmlDocWebConfig.SelectSingleNode("//configuration/" + serviceName);
            if (xmlNodeQuaveRen == null)
            {
                xmlNodeQuaveRen = CreateQuaveRenNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, xmlNameSpace, serviceName);
                changed = true;
            }
            bool reportsFolderExists = false;
            // Every WebService child is patched, not just the first, and the loop sets
            // reportsFolderExists whether or not attributes were added.
            foreach (XmlNode childNode in xmlNodeQuaveRen.ChildNodes)
            {
                if ("WebService".Equals(childNode.Name, StringComparison.InvariantCultureIgnoreCase) && childNode.Attributes != null)
                {
                    XmlAttribute reportsFolderAttribute = childNode.Attributes["reportsFolder"];
                    if (reportsFolderAttribute == null)
                    {
                        // Attributes are created with no namespace, which is how configuration
                        // attributes are read even when the elements are namespaced.
                        reportsFolderAttribute = xmlDocWebConfig.CreateAttribute(string.Empty, "reportsFolder", string.Empty);
                        childNode.Attributes.Append(reportsFolderAttribute);
                        reportsFolderAttribute.Value = "~/";
                    }
                    XmlAttribute assemblyFolderAttribute = childNode.Attributes["assemblyFolder"];
                    if (assemblyFolderAttribute == null)
                    {
                        assemblyFolderAttribute = xmlDocWebConfig.CreateAttribute(string.Empty, "assemblyFolder", string.Empty);
                        childNode.Attributes.Append(assemblyFolderAttribute);
                        assemblyFolderAttribute.Value = "~/";
                    }
                    reportsFolderExists = true;
                }
            }
            // A new child is appended only when no WebService element of any letter case exists,
            // so repeated runs do not duplicate it.
            if (!reportsFolderExists)
            {
                // The element takes the root's namespace so it belongs to the same namespace as
                // its siblings and is found by the prefixed queries on the next run.
                XmlNode xmlReportProps = xmlNodeQuaveRen.AppendChild(xmlDocWebConfig.CreateElement(string.Empty, "WebService", xmlNameSpace));
                if (xmlReportProps != null && xmlReportProps.Attributes != null)
                {
                    XmlAttribute att = xmlDocWebConfig.CreateAttribute(string.Empty, "reportsFolder", string.Empty);
                    xmlReportProps.Attributes.Append(att);
                    var att1 = xmlDocWebConfig.CreateAttribute(string.Empty, "assemblyFolder", string.Empty);
                    xmlReportProps.Attributes.Append(att1);
                    att.Value = "~/";
                    att1.Value = "~/";
                    changed = true;
                }
            }
            return changed;
        }

        /// <summary>
        /// Ensures configSections contains a section entry whose name is serviceName and whose type
        /// is serviceType. The element name "section" is compared ignoring case, but the name
        /// attribute must match exactly, so name="quaveren11" would not count and a second entry
        /// would be appended.
        /// </summary>
        private static bool AddSectionNode(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr, string serviceName, string serviceType)
        {
            if (xmlDocWebConfig == null || xmlDocWebConfig.DocumentElement == null)
            {
                return false;
            }
            string xmlNameSpace = xmlDocWebConfig.DocumentElement.NamespaceURI;

            bool changed = false;
            // The variable holds the configSections element, not the settings element, despite its
            // name.
            XmlNode xmlNodeQuaveRen = nameSpaceUsed ? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:configSections", nsMgr) : xmlDocWebConfig.SelectSingleNode("//configuration/configSections");
            // A missing configSections is created as the first child of configuration by
            // CreateConfigSectionNode.
            if (xmlNodeQuaveRen == null)
            {
                xmlNodeQuaveRen = CreateConfigSectionNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, xmlNameSpace);
                changed = true;
            }
            bool webServiceExists = false;
            foreach (XmlNode childNode in xmlNodeQuaveRen.ChildNodes)
            {
                if ("section".Equals(childNode.Name, StringComparison.InvariantCultureIgnoreCase) && childNode.Attributes != null)
                {
                    XmlAttribute nameAttribute = childNode.Attributes["name"];
                    // Only entries with the exact name are updated; other registered sections are
                    // left alone.
                    if (nameAttribute != null && nameAttribute.Value == serviceName)
                    {
                        XmlAttribute typeAttribute = childNode.Attributes["type"];
                        if (typeAttribute == null)
                        {
                            typeAttribute = xmlDocWebConfig.CreateAttribute(string.Empty, "type", string.Empty);
                            childNode.Attributes.Append(typeAttribute);
                            changed = true;
                        }
                        // The type is overwritten on each matching entry, so an entry pointing at
                        // another type is redirected to serviceType.
                        typeAttribute.Value = serviceType;
                        webServiceExists = true;
                    }
                }
            }
            // Reached when configSections had no entry with this name, including when it was just
            // created empty.
            if (!webServiceExists)
            {
                XmlNode xmlWebService = xmlNodeQuaveRen.AppendChild(xmlDocWebConfig.CreateElement(string.Empty, "section", xmlNameSpace));
                if (xmlWebService != null && xmlWebService.Attributes != null)
                {
                    XmlAttribute nameAttribute = xmlDocWebConfig.CreateAttribute(string.Empty, "name", string.Empty);
                    xmlWebService.Attributes.Append(nameAttribute);
                    XmlAttribute typeAttribute = xmlDocWebConfig.CreateAttribute(string.Empty, "type", string.Empty);
                    xmlWebService.Attributes.Append(typeAttribute);
                    nameAttribute.Value = serviceName;
                    typeAttribute.Value = serviceType;
                    changed = true;
                }
            }
            return changed;
        }

        /// <summary>
        /// Builds the verb="*" and path=extension pair that serves as the pattern handed to Matches
        /// when looking for an existing entry for a handler; type and other attributes are not part
        /// of it.
        /// </summary>
        private static XmlNodeDescription HandlerToNode(HttpHandlerDescription handler)
        {
            return new XmlNodeDescription("add",
                new Dictionary<string, string>
                {
                    { "verb", "*"}, 
                    { "path", handler.Extension }
                });
        }

        /// <summary>
        /// Marks the one handler entry that receives validate="false" when written to the
        /// system.web section.
        /// </summary>
        internal const string AsmxHandler = "AsmxHandler";

        /// <summary>
        /// Six handler entries, each given as handler name, path pattern and type name; five build
        /// the type name from a fixed class name plus the full assembly name from AssemblyNames.
        /// One entry covers two extensions with a single comma-separated path.
        /// </summary>
        internal static readonly HttpHandlerDescription[] ArHttpHandlers =
            {
                new HttpHandlerDescription(AsmxHandler, "*.asmx", "System.Web.Script.Services.ScriptHandlerFactory, System.Web.Extensions, Version=3.5.0.0, Culture=neutral, PublicKeyToken=31BF3856AD364E35"),
                new HttpHandlerDescription("AR11_ReportBinariesStreamer", "*.ar11", "GrapeCity.QuaveRen.Web.Handlers.ReportBinariesStreamer, " + AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Web.v11")),
                new HttpHandlerDescription("AR11_CompiledReportHandler", "*.ActiveReport", "GrapeCity.QuaveRen.Web.Handlers.CompiledReportHandler, " + AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Web.v11")),
                new HttpHandlerDescription("AR11_RpxHandler", "*.rpx", "GrapeCity.QuaveRen.Web.Handlers.RpxHandler, " + AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Web.v11")),
                new HttpHandlerDescription("AR11_RdlxHandler", "*.rdl,*.rdlx", "GrapeCity.QuaveRen.Web.Handlers.RdlxHandler, " + AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Web.v11")),
                new HttpHandlerDescription("AR11_WebCacheAccessHandler", "*.ar11Web", "GrapeCity.QuaveRen.Web.Handlers.WebCacheAccessHandler, " + AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Web.v11")),
            };

        /// <summary>
        /// Writes the handler table into system.web/httpHandlers, creating system.web and
        /// httpHandlers as needed, without the extra attributes the system.webServer section
        /// requires.
        /// </summary>
        internal static bool AddHttpHandlers(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr)
        {
            if (xmlDocWebConfig == null || xmlDocWebConfig.DocumentElement == null)
            {
                return false;
            }
            string xmlNameSpace = xmlDocWebConfig.DocumentElement.NamespaceURI;
            // Whether found or created, the returned node is the parent to which missing add
            // entries are appended.
            var xmlNodeHttpHandlersIn = FindOrCreateHttpHandlersNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, xmlNameSpace);

            return AddHttpHandlersImpl(xmlDocWebConfig, xmlNameSpace, xmlNodeHttpHandlersIn, false);
        }

        /// <summary>
        /// Writes the handler table into system.webServer/handlers and sets validation to allow the
        /// system.web handlers to coexist. Each missing element along the path is appended and
        /// counted as a change.
        /// </summary>
        internal static bool AddHandlersToSystemWebServer(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr)
        {
            if (xmlDocWebConfig == null || xmlDocWebConfig.DocumentElement == null)
            {
                return false;
            }

            bool changed = false;
            string xmlNameSpace = xmlDocWebConfig.DocumentElement.NamespaceURI;
            var xmlNodeSystemWebServer = FindOrCreateSystemWebServerNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, xmlNameSpace);
            // The validation element is searched for on its own path, so an existing one is reused
            // rather than duplicated.
            var xmlNodeValidation = nameSpaceUsed ? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:system.webServer/bs:validation", nsMgr) : xmlDocWebConfig.SelectSingleNode("//configuration/system.webServer/validation");
            if (xmlNodeValidation == null)
            {
                xmlNodeValidation = xmlNodeSystemWebServer.AppendChild(
                    xmlDocWebConfig.CreateElement(string.Empty, "validation", xmlNameSpace));
                changed = true;
            }
            // With validateIntegratedModeConfiguration set to false, IIS in integrated mode does
            // not reject the file for also containing system.web/httpHandlers, which
            // AddHttpHandlers writes.
            if (AddOrSetXmlNodeAttribute(xmlNodeValidation, "validateIntegratedModeConfiguration", "false"))
            {
                changed = true;
            }
            
            // Created empty when missing; AddHttpHandlersImpl then fills it with one add entry per
            // handler.
            var xmlNodeHandlers = nameSpaceUsed ? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:system.webServer/bs:handlers", nsMgr) : xmlDocWebConfig.SelectSingleNode("//configuration/system.webServer/handlers");
            if (xmlNodeHandlers == null)
            {
                xmlNodeHandlers = xmlNodeSystemWebServer.AppendChild(
                    xmlDocWebConfig.CreateElement(string.Empty, "handlers", xmlNameSpace));
                changed = true;
            }

            // Passing true adds the name, resourceType and preCondition attributes that entries in
            // this section carry.
            if (AddHttpHandlersImpl(xmlDocWebConfig, xmlNameSpace, xmlNodeHandlers, true))
            {
                changed = true;
            }

            return changed;
        }

        /// <summary>
        /// For each handler in the table, finds an existing child matching its verb and path,
        /// updates that entry's attributes in place, or queues the handler to be appended. Returns
        /// true if anything was appended or any attribute was added or changed; an entry already
        /// holding all the right values yields false.
        /// </summary>
        private static bool AddHttpHandlersImpl(XmlDocument xmlDocWebConfig, string nameSpace, XmlNode httpHandlersNode, bool withAdditionalAttributes)
        {
            bool retVal = false;

            // The children are copied to a list before any appends, so entries added below are not
            // matched against handlers later in the loop.
            var existingNodes = httpHandlersNode.ChildNodes.Cast<XmlNode>().ToList();

            // New entries are gathered here and appended after the scan, which keeps the scan
            // working on the original children only.
            var handlersToAdd = new List<HttpHandlerDescription>();
            foreach (var handlerDesc in ArHttpHandlers)
            {
                var pathAndVerb = HandlerToNode(handlerDesc);
                // The first matching child wins; further children with the same verb and path are
                // left unchanged.
                var xmlNode = existingNodes.FirstOrDefault(n => n.Matches(pathAndVerb));

                if (xmlNode == null)
                {
                    handlersToAdd.Add(handlerDesc);
                    retVal = true;
                    continue;
                }

                // The type is always overwritten, so an entry for the same extension pointing at
                // another type is redirected to the table's type.
                if (AddOrSetXmlNodeAttribute(xmlNode, "type", handlerDesc.TypeName))
                {
                    retVal = true;
                }
                // With the flag set, the entry receives the system.webServer attributes; without
                // it, only the asmx entry gets validate="false", and the other entries receive
                // nothing beyond the type.
                if (withAdditionalAttributes)
                {
                    if (AddOrSetXmlNodeAttribute(xmlNode, "resourceType", "Unspecified"))
                    {
                        retVal = true;
                    }
                    if (AddOrSetXmlNodeAttribute(xmlNode, "preCondition", "integratedMode"))
                    {
                        retVal = true;
                    }
                    if (AddOrSetXmlNodeAttribute(xmlNode, "name", handlerDesc.HandlerName))
                    {
                        retVal = true;
                    }
                }
                else if (handlerDesc.HandlerName == AsmxHandler && AddOrSetXmlNodeAttribute(xmlNode, "validate", "false"))
                {
                    retVal = true;
                }
            }

            // Each new entry is built with verb, path and type first, then the section-specific
            // attributes in the same combinations as the update branch above.
            foreach (var desc in handlersToAdd)
            {
                var attributes = new Dictionary<string, string>
                {   { "verb", "*" },
                    { "path", desc.Extension },
                    { "type", desc.TypeName }
                };
                if (withAdditionalAttributes)
                {
                    attributes.Add("name", desc.HandlerName);
                    attributes.Add("resourceType", "Unspecified");
                    attributes.Add("preCondition", "integratedMode");
                }
                else if (desc.HandlerName == AsmxHandler)
                {
                    attributes.Add("validate", "false");
                }
                // The description constructor requires a non-empty name and at least one
                // attribute, both always true here.
                var nodeDescription = new XmlNodeDescription("add", attributes);
                httpHandlersNode.AppendChild(xmlDocWebConfig.CreateFromDescription(nodeDescription, nameSpace));
            }
            return retVal;
        }

        /// <summary>
        /// Sets one attribute and returns true only when it was added or its value differed.
        /// Example: a node with type="A" and a call with "A" returns false and leaves the node as
        /// is; with "B" it overwrites and returns true. A null node, or a node without an attribute
        /// collection, returns false with no change.
        /// </summary>
        private static bool AddOrSetXmlNodeAttribute(XmlNode node, string attributeName, string attributeValue)
        {
            if (node == null || node.Attributes == null)
            {
                return false;
            }
            // The lookup by name is case-sensitive, as XML attribute names are.
            XmlAttribute attr = node.Attributes[attributeName];
            if (attr == null)
            {
                node.Attributes.Append(node.OwnerDocument.CreateAttributeSimple(attributeName, attributeValue));
                return true;
            }
            // The plain string comparison is ordinal, so a value that differs only in letter case
            // is rewritten.
            if (attr.Value != attributeValue)
            {
                attr.Value = attributeValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Makes sure system.web/compilation/assemblies holds an add entry for each required
        /// assembly, keyed by short name so that an entry for another version is rewritten rather
        /// than duplicated. Returns false when every required assembly was already listed;
        /// otherwise appends the missing ones and returns true.
        /// </summary>
        private static bool AddAssemblyReferences(EnvDTE.Project project, XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr)
        {
            if (xmlDocWebConfig == null || xmlDocWebConfig.DocumentElement == null)
            {
                return false;
            }
            string xmlNameSpace = xmlDocWebConfig.DocumentElement.NamespaceURI;
            // Because different versions of assemblies may be referenced in web.config, 
            // we should work with assembly names instead of full names.
            Func<string, KeyValuePair<string, string>> toPair = 
                fullName => new KeyValuePair<string, string>(fullName.Split(new[]{','}, 2, StringSplitOptions.RemoveEmptyEntries)[0], fullName);
            IDictionary<string, string> mainReferences = new Dictionary<string, string>
            {
                toPair(AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Extensibility.v11")),
                toPair(AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Diagnostics.v11")),
                toPair(AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Chart.v11")),
                toPair(AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Document.v11")),
                toPair(AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Html.v11")),
                toPair(AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Pdf.v11")),
                toPair(AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Image.v11")),
                toPair(AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.v11")),
                toPair(AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Web.v11")),
                toPair("System.Web.Extensions, Version=3.5.0.0, Culture=neutral, PublicKeyToken=31BF3856AD364E35")
            };

            // Starts as a copy of every required reference; entries found in the file are removed,
            // and whatever is left is appended.
            IDictionary<string, string> referencesDontExists = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in mainReferences)
            {
                referencesDontExists.Add(pair);
            }
            // Selects only the assemblies element under compilation under system.web, the place
            // where references are listed.
            XmlNode xmlNodeAssemblies = nameSpaceUsed ? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:system.web/bs:compilation/bs:assemblies", nsMgr) : xmlDocWebConfig.SelectSingleNode("//configuration/system.web/compilation/assemblies", nsMgr);
            if (xmlNodeAssemblies == null)
            {
                // A freshly created assemblies element is empty, so the existence check is skipped
                // and every required reference is appended.
                xmlNodeAssemblies = CreateAssembliesNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, xmlNameSpace);

            }
            else
            {
                // Also rewrites matching entries to the required full names, which can change the
                // file even when this method returns false below.
                CheckAssemblyReferencesExists(xmlNodeAssemblies, mainReferences, referencesDontExists);
            }
            // An early return here leaves the result to the other edits in ModifyWebConfig.
            if (referencesDontExists.Count == 0)
            {
                return false;
            }
            foreach (var assemblyReference in referencesDontExists)
            {
                XmlAttribute newAttribute = xmlDocWebConfig.CreateAttribute(string.Empty, "assembly", string.Empty);
                try
                {
                    // Loading the assembly by full name only serves to report a reference that
                    // cannot be resolved; the entry is appended below in every case, whether or
                    // not the load succeeds.
                    var assembly = Assembly.Load(assemblyReference.Value);
                    if (assembly == null)
                    {
                        project.ReportError("There was an error adding assembly references to your web.config file. Additional Information:\nCannot load assembly: " + assemblyReference.Value);
                    }
                }
                catch (Exception ex)
                {
                    project.ReportError("There was an error adding assembly references to your web.config file. Additional Information:\n" + ex.Message);
                }

                // Entries are appended in dictionary enumeration order and take the root's
                // namespace like their siblings.
                XmlElement newEntry = xmlDocWebConfig.CreateElement(string.Empty, "add", xmlNameSpace);
                newAttribute.Value = assemblyReference.Value;
                newEntry.Attributes.Append(newAttribute);
                xmlNodeAssemblies.AppendChild(newEntry);
            }
            return referencesDontExists.Count > 0;
        }

        /// <summary>
        /// An "add" entry counts as present when the short name in its assembly attribute (the part
        /// before the first comma) equals the required short name, using a case-sensitive
        /// comparison. The attribute is then overwritten with the required full name. So an entry
        /// for another version of the same assembly is upgraded rather than duplicated.
        /// </summary>
        private static void CheckAssemblyReferencesExists(XmlNode asmNode, IDictionary<string, string> referencesRequired, IDictionary<string, string> referencesDontExists)
        {
            foreach (XmlNode childNode in asmNode.ChildNodes)
            {
                if ("add".Equals(childNode.Name, StringComparison.InvariantCultureIgnoreCase) && childNode.Attributes != null)
                {
                    XmlAttribute asmAttrib = childNode.Attributes["assembly"];
                    // Check Grapecity for all versions and update all of them with the newest version
                    if (asmAttrib != null && asmAttrib.Value != null)
                    {
                        // The short name is the text before the first comma, trimmed; because keys
                        // are unique, at most one required reference matches a given entry.
                        foreach (var reference in referencesRequired.Where(reference => string.Equals(asmAttrib.Value.Split(',')[0].Trim(), reference.Key, StringComparison.Ordinal)))
                        {
                            // Removal is from referencesDontExists, not from the dictionary being
                            // enumerated, so the Where enumeration stays valid.
                            referencesDontExists.Remove(reference.Key);
                            asmAttrib.Value = reference.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ensures the configuration element exists, then returns the child named serviceName,
        /// appending it in the root's namespace when the lookup finds nothing.
        /// </summary>
        private static XmlNode CreateQuaveRenNode(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr, string nameSpace, string serviceName)
        {
            XmlNode xmlNodeConfiguration = CreateConfigurationNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, nameSpace);
            XmlNode nodeQuaveRen = nameSpaceUsed ? xmlDocWebConfig.SelectSingleNode("//bs:configuration/" + serviceName, nsMgr) : xmlDocWebConfig.SelectSingleNode("//configuration/" + serviceName);
            if (nodeQuaveRen == null)
            {
                nodeQuaveRen = xmlNodeConfiguration.AppendChild(xmlDocWebConfig.CreateElement(string.Empty, serviceName, nameSpace));
            }
            return nodeQuaveRen;
        }

        /// <summary>
        /// Returns the existing httpHandlers element under system.web, or creates system.web as
        /// needed and appends an empty httpHandlers to it.
        /// </summary>
        private static XmlNode FindOrCreateHttpHandlersNode(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr, string nameSpace)
        {
            var httpHandlersNode = nameSpaceUsed ? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:system.web/bs:httpHandlers", nsMgr) : xmlDocWebConfig.SelectSingleNode("//configuration/system.web/httpHandlers");
            if (httpHandlersNode != null)
            {
                return httpHandlersNode;
            }
            //Create system.web node if it doesn't exist
            var nodeSystemWeb = FindOrCreateSystemWebNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, nameSpace);
            return nodeSystemWeb.AppendChild(xmlDocWebConfig.CreateElement(string.Empty, "httpHandlers", nameSpace));
        }

        /// <summary>
        /// Creates system.web and compilation only where missing, then always appends a new
        /// assemblies element; AddAssemblyReferences calls it only after finding none.
        /// </summary>
        private static XmlNode CreateAssembliesNode(XmlDocument xmlDocWebConfig, bool nameSpaceUsed,
                                                    XmlNamespaceManager nsMgr, string nameSpace)
        {
            //Create system.web node if it doesn't exist
            var nodeSystemWeb = FindOrCreateSystemWebNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, nameSpace);
            var nodeCompilation = nameSpaceUsed
                ? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:system.web/bs:compilation", nsMgr)
                : xmlDocWebConfig.SelectSingleNode("//configuration/system.web/compilation");
            if (nodeCompilation == null)
            {
                nodeCompilation = nodeSystemWeb.AppendChild(xmlDocWebConfig.CreateElement(string.Empty, "compilation", nameSpace));
            }
            // The new assemblies element is empty, so the caller appends every required reference
            // to it.
            return nodeCompilation.AppendChild(xmlDocWebConfig.CreateElement(string.Empty, "assemblies", nameSpace));
        }

        /// <summary>
        /// Returns system.web directly under configuration, appending it to configuration when
        /// absent; three other helpers build their paths on this.
        /// </summary>
        private static XmlNode FindOrCreateSystemWebNode(XmlDocument xmlDocWebConfig, bool nameSpaceUsed,
                                                XmlNamespaceManager nsMgr, string nameSpace)
        {
            var nodeConfiguration = CreateConfigurationNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, nameSpace);
            var nodeSystemWeb = nameSpaceUsed ? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:system.web", nsMgr) : xmlDocWebConfig.SelectSingleNode("//configuration/system.web");
            if (nodeSystemWeb == null)
            {
                nodeSystemWeb = nodeConfiguration.AppendChild(xmlDocWebConfig.CreateElement(string.Empty, "system.web", nameSpace));
            }
            return nodeSystemWeb;
        }

        /// <summary>
        /// Same find-or-append pattern as FindOrCreateSystemWebNode, for system.webServer under
        /// configuration.
        /// </summary>
        private static XmlNode FindOrCreateSystemWebServerNode(XmlDocument xmlDocWebConfig, bool nameSpaceUsed,
                                                               XmlNamespaceManager nsMgr, string nameSpace)
        {
            var nodeConfiguration = CreateConfigurationNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, nameSpace);
            var nodeSystemWeb = nameSpaceUsed ? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:system.webServer", nsMgr) : xmlDocWebConfig.SelectSingleNode("//configuration/system.webServer");
            if (nodeSystemWeb == null)
            {
                nodeSystemWeb = nodeConfiguration.AppendChild(xmlDocWebConfig.CreateElement(
                    string.Empty, "system.webServer", nameSpace));
            }
            return nodeSystemWeb;
        }

        /// <summary>
        /// Returns configSections under configuration, creating it when absent.
        /// </summary>
        private static XmlNode CreateConfigSectionNode(XmlDocument xmlDocWebConfig, bool nameSpaceUsed,
                                                       XmlNamespaceManager nsMgr, string nameSpace)
        {
            var nodeConfiguration = CreateConfigurationNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, nameSpace);
            var nodeConfigSections = nameSpaceUsed ? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:configSections", nsMgr) : xmlDocWebConfig.SelectSingleNode("//configuration/configSections");
            if (nodeConfigSections == null)
            {
                // Prepended rather than appended because the .NET configuration system requires
                // configSections to be the first child of configuration.
                nodeConfigSections = nodeConfiguration.PrependChild(xmlDocWebConfig.CreateElement(string.Empty, "configSections", nameSpace));
            }
            return nodeConfigSections;
        }

        /// <summary>
        /// Every find-or-create helper starts here. The query matches a configuration element at
        /// any depth; when none exists one is appended to the document itself, which throws if the
        /// document already has a different root element, and that exception surfaces in the
        /// caller's try block.
        /// </summary>
        private static XmlNode CreateConfigurationNode(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr, string nameSpace)
        {
            var nodeConfiguration = nameSpaceUsed ? xmlDocWebConfig.SelectSingleNode("//bs:configuration", nsMgr) : xmlDocWebConfig.SelectSingleNode("//configuration");
            if (nodeConfiguration == null)
            {
                nodeConfiguration = xmlDocWebConfig.AppendChild(xmlDocWebConfig.CreateElement(string.Empty, "configuration", nameSpace));
            }
            return nodeConfiguration;
        }
    }

    /// <summary>
    /// Holds an element name and its attributes for building or describing an XML element; used
    /// both as a match pattern and as the source of new handler entries.
    /// </summary>
    internal class XmlNodeDescription : IXmlNodeDescription
    {
        /// <summary>
        /// Rejects a null or empty name and a null or empty attribute dictionary, so every instance
        /// has a name and at least one attribute.
        /// </summary>
        public XmlNodeDescription(string name, IDictionary<string, string> attributes)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("xml node name can't be null or empty");
            }
            if (attributes == null)
            {
                throw new ArgumentNullException("attributes");
            }
            // An empty dictionary is rejected, as would be the bare element "<name />".
            if (attributes.Count < 1)
            {
                throw new ArgumentException("attributes dictionary is empty");
            }
            Name = name;
            Attributes = attributes;
        }

        /// <summary>
        /// Both properties are set only by the constructor; the dictionary is kept as passed, not
        /// copied.
        /// </summary>
        public string Name { get; private set; }

        public IDictionary<string, string> Attributes { get; private set; }

        /// <summary>
        /// Renders a self-closing tag for display. Example: Name "add" with verb="*" and
        /// path="*.asmx" gives &lt;add verb="*" path="*.asmx" /&gt;; values are written as they
        /// are, without escaping.
        /// </summary>
        public override string ToString()
        {
            Func<KeyValuePair<string, string>, string> keyPairToString =
                kvp => string.Format("{0}=\"{1}\" ", kvp.Key, kvp.Value);

            // Each pair is appended followed by a space, so the last space sits right before "/>"
            // and no space is added elsewhere.
            return string.Format("<{0} {1}/>", Name, Attributes.Aggregate(new StringBuilder(),
                (bld, pair) => bld.Append(keyPairToString(pair))));
        }
    }
}
