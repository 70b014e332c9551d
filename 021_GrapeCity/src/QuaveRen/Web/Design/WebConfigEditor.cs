/*
 * Updates a web project's Web.config so it can host the report web handlers. EditConfig finds the
 * file among the project's items, or adds it from a template, loads it into an XmlDocument and
 * passes it to ModifyWebConfig. ModifyWebConfig runs four independent steps: it registers the
 * settings section and its WebService element, adds assembly references under
 * system.web/compilation, and registers the ArHttpHandlers entries under both
 * system.web/httpHandlers and system.webServer/handlers. Each step finds or creates the elements
 * it needs through a chain of find-or-create helpers and reports whether it changed the document.
 * The file is saved only when some step reports a change, and exceptions are caught and passed to
 * the project's ReportError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using EnvDTE;
using Resources = GrapeCity.QuaveRen.VisualStudio.WebDesign.Resources;

namespace GrapeCity.QuaveRen.Web.Design
{
	static class WebConfigEditor
	{
		/// <summary>
		/// Handler name that AddHttpHandlersImpl compares against; under system.web only the entry
		/// with this name also gets validate="false".
		/// </summary>
		internal const string AsmxHandler = "AsmxHandler";

		/// <summary>
		/// The six handlers that both handler sections are filled with, in this order; each carries
		/// a name, one or more comma-separated path patterns and an assembly-qualified type. The
		/// static constructor fills it once.
		/// </summary>
		internal static readonly HttpHandlerDescription[] ArHttpHandlers;

		static WebConfigEditor()
		{
			// Builds an assembly-qualified type name, e.g. "RpxHandler" gives
			// "GrapeCity.QuaveRen.Web.Handlers.RpxHandler, " followed by the full name of the
			// Web assembly.
			Func<string, string> handlerType = shortName => string.Concat("GrapeCity.QuaveRen.Web.Handlers", ".", shortName, ", ", AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Web.v12"));

			// The .asmx entry points at a fixed System.Web.Extensions type, while the other
			// entries get their type in the Web assembly through handlerType; the Rdlx entry
			// covers two extensions in one path value.
			ArHttpHandlers = new[]
			{
				new HttpHandlerDescription(AsmxHandler,	 "*.asmx", "System.Web.Script.Services.ScriptHandlerFactory, System.Web.Extensions, Version=3.5.0.0, Culture=neutral, PublicKeyToken=31BF3856AD364E35"),
				new HttpHandlerDescription("AR12_ReportBinariesStreamer", "*.ar12", handlerType("ReportBinariesStreamer")),
				new HttpHandlerDescription("AR12_CompiledReportHandler", "*.ActiveReport", handlerType("CompiledReportHandler")),
				new HttpHandlerDescription("AR12_RpxHandler", "*.rpx", handlerType("RpxHandler")),
				new HttpHandlerDescription("AR12_RdlxHandler", "*.rdl,*.rdlx", handlerType("RdlxHandler")),
				new HttpHandlerDescription("AR12_WebCacheAccessHandler", "*.ar12Web", handlerType("WebCacheAccessHandler")),
			};
		}

		/// <summary>
		/// Only the project's top-level items are searched, with a case-insensitive name match, so
		/// a Web.config kept in a subfolder is not found and a new one is added from the template.
		/// </summary>
		public static void EditConfig(Project project)
		{
			try
			{
				ProjectItem item =
					project.ProjectItems.Cast<ProjectItem>().FirstOrDefault(
						i => "Web.config".Equals(i.Name, StringComparison.InvariantCultureIgnoreCase));

				// A thrown exception and a null result from the template are reported with
				// different messages, and both end the edit before any XML is read.
				if (item == null)
				{
					try
					{
						item = project.ProjectItems.AddFromTemplate("web.config", "webconfig.vstemplate");
					}
					catch (Exception)
					{
						project.ReportError(Resources.CouldNotAddWebConfig);
						return;
					}
					if (item == null)
					{
						project.ReportError(Resources.CouldNotFindWebConfig);
						return;
					}
				}

				string webConfigPath = item.FileNames[0];
				XmlDocument xmlDocWebConfig = new XmlDocument();
				// With no resolver, Load does not fetch external DTDs or entities that the file
				// references.
				xmlDocWebConfig.XmlResolver = null;
				xmlDocWebConfig.Load(webConfigPath);

				// An already configured file makes every step return false, so the file on disk is
				// left untouched.
				bool changed = ModifyWebConfig(project, xmlDocWebConfig);

				if (changed)
					xmlDocWebConfig.Save(webConfigPath);
			}
			catch (Exception e)
			{
				// Any failure while loading, editing or saving ends up here and is reported with
				// the exception message appended.
				project.ReportError(string.Concat("QuaveRen could not edit your web.config file. Please search for \"Manually Configuring Web Samples\" in the help file for information on making the changes manually.\n", e.Message));
			}
		}

		/// <summary>
		/// Returns true if any step changed the document. Each step has its own try block, so an
		/// exception in one is reported and the later steps still run. Edits made before a failure
		/// stay in the document.
		/// </summary>
		static bool ModifyWebConfig(Project project, XmlDocument xmlDocWebConfig)
		{
			if (xmlDocWebConfig == null || xmlDocWebConfig.DocumentElement == null)
				return false;

			XmlNamespaceManager nsmgr = null;
			bool nameSpaceUsed = false;

			// Check for namespace usage
			string ns = xmlDocWebConfig.DocumentElement.NamespaceURI;

			// XPath 1.0 has no default namespace, so when the root declares one, every query must
			// name elements through the "bs" prefix. nameSpaceUsed and nsmgr are passed together
			// into each step for that reason.
			if (!string.IsNullOrEmpty(ns))
			{
				nameSpaceUsed = true;
				nsmgr = new XmlNamespaceManager(xmlDocWebConfig.NameTable);
				nsmgr.AddNamespace("bs", ns);
			}

			bool nodeInserted = false;

			try
			{
				if (AddWebServices(xmlDocWebConfig, nameSpaceUsed, nsmgr))
				{
					nodeInserted = true;
				}
			}
			catch (Exception e)
			{
				project.ReportError("There was an error adding WebService to your Web.config file. Additional Information:\n" + e.Message);
			}

			try
			{
				if (AddAssemblyReferences(project, xmlDocWebConfig, nameSpaceUsed, nsmgr))
					nodeInserted = true;
			}
			catch (Exception e)
			{
				project.ReportError("There was an error adding assembly references to your web.config file. Additional Information:\n" + e.Message);
			}

			try
			{
				if (AddHttpHandlers(xmlDocWebConfig, nameSpaceUsed, nsmgr))
					nodeInserted = true;
			}
			catch (Exception e)
			{
				project.ReportError("There was an error adding HttpHandlers to your Web.config file. Additional Information:\n" + e.Message);
			}

			try
			{
				if (AddHandlersToSystemWebServer(xmlDocWebConfig, nameSpaceUsed, nsmgr))
					nodeInserted = true;
			}
			catch (Exception e)
			{
				project.ReportError("There was an error adding HttpHandlers to your Web.config file. Additional Information:\n" + e.Message);
			}

			return nodeInserted;
		}

		/// <summary>
		/// AddQuaveRenNode sits on the left of ||, so it runs even when the section step has
		/// already returned true.
		/// </summary>
		static bool AddWebServices(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr)
		{
			bool needsSave1 = AddSectionNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, "QuaveRen12", "GrapeCity.QuaveRen.Web.QuaveRenSettingsSection");
			return AddQuaveRenNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, "QuaveRen12") || needsSave1;
		}

		/// <summary>
		/// Finds the configuration child named serviceName or creates it. Every WebService child
		/// (matched case-insensitively) gets a reportsFolder and an assemblyFolder of "~/" wherever
		/// one is absent; existing values are kept. When there is no WebService child, one is
		/// appended with both attributes set to "~/". Returns true when the settings element or a
		/// new WebService child was created.
		/// </summary>
		private static bool AddQuaveRenNode(XmlDocument xmlDocWebConfig, bool nameSpaceUsed,
			XmlNamespaceManager nsMgr, string serviceName)
		{
			if (xmlDocWebConfig == null || xmlDocWebConfig.DocumentElement == null)
				return false;

			bool needsSave = false;

			string ns = xmlDocWebConfig.DocumentElement.NamespaceURI;

			XmlNode webService = nameSpaceUsed
													 ? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:" + serviceName,
																															nsMgr)
													 : xmlDocWebConfig.SelectSingleNode("//configuration/" + serviceName);

			// We didn't find the settings node so create it now
			if (webService == null)
			{
				webService = CreateQuaveRenNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, ns, serviceName);
				needsSave = true;
			}

			// We have to add reportsFolder and assemblyFolder
			bool webServicesFound = false;

			foreach (XmlNode child in webService.ChildNodes)
			{
				if ("WebService".Equals(child.Name, StringComparison.InvariantCultureIgnoreCase) &&
						child.Attributes != null)
				{
					XmlAttribute repPath = child.Attributes["reportsFolder"];
					if (repPath == null)
					{
						// Unprefixed attributes never belong to the default namespace, so they are
						// created with an empty namespace URI in both namespace modes.
						repPath = xmlDocWebConfig.CreateAttribute(string.Empty, "reportsFolder", string.Empty);
						child.Attributes.Append(repPath);
						repPath.Value = "~/";
					}
					XmlAttribute asmPath = child.Attributes["assemblyFolder"];
					if (asmPath == null)
					{
						asmPath = xmlDocWebConfig.CreateAttribute(string.Empty, "assemblyFolder", string.Empty);
						child.Attributes.Append(asmPath);
						asmPath.Value = "~/";
					}

					webServicesFound = true;
				}
			}

			if (webServicesFound)
				return needsSave;

			// The element takes the document's namespace so that the bs-prefixed queries still
			// find it later in a namespaced file.
			XmlNode addElement = webService.AppendChild(xmlDocWebConfig.CreateElement(string.Empty, "WebService", ns));

			if (addElement != null && addElement.Attributes != null)
			{
				XmlAttribute repPath = xmlDocWebConfig.CreateAttribute(string.Empty, "reportsFolder", string.Empty);
				addElement.Attributes.Append(repPath);
				XmlAttribute asmPath = xmlDocWebConfig.CreateAttribute(string.Empty, "assemblyFolder", string.Empty);
				addElement.Attributes.Append(asmPath);
				repPath.Value = "~/";
				asmPath.Value = "~/";

				needsSave = true;
			}

			return needsSave;
		}

		/// <summary>
		/// Ensures that configSections holds a section whose name equals serviceName (ordinal,
		/// case-sensitive) and whose type is serviceType. Every matching section has its type
		/// overwritten; if none matches, a new section is appended at the end. Example: an existing
		/// section name="QuaveRen12" with no type attribute gets one, and the method returns true.
		/// </summary>
		private static bool AddSectionNode(XmlDocument xmlDocWebConfig, bool nameSpaceUsed,
			XmlNamespaceManager nsMgr, string serviceName, string serviceType)
		{
			if (xmlDocWebConfig == null || xmlDocWebConfig.DocumentElement == null)
				return false;

			string ns = xmlDocWebConfig.DocumentElement.NamespaceURI;
			bool needsSave = false;

			XmlNode configSections = nameSpaceUsed
															 ? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:configSections", nsMgr)
															 : xmlDocWebConfig.SelectSingleNode("//configuration/configSections");

			// We didn't find the configSections section so create it now
			if (configSections == null)
			{
				configSections = CreateConfigSectionNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, ns);
				needsSave = true;
			}

			bool serviceFound = false;

			foreach (XmlNode section in configSections.ChildNodes)
			{
				if ("section".Equals(section.Name, StringComparison.InvariantCultureIgnoreCase) &&
						section.Attributes != null)
				{
					XmlAttribute nameAttr = section.Attributes["name"];
					if (nameAttr != null && nameAttr.Value == serviceName)
					{
						XmlAttribute typeAttr = section.Attributes["type"];
						if (typeAttr == null)
						{
							typeAttr = xmlDocWebConfig.CreateAttribute(string.Empty, "type", string.Empty);
							section.Attributes.Append(typeAttr);

							needsSave = true;
						}

						typeAttr.Value = serviceType;
						serviceFound = true;
					}
				}
			}

			if (serviceFound)
				return needsSave;

			XmlNode addElement = configSections.AppendChild(xmlDocWebConfig.CreateElement(string.Empty, "section", ns));

			if (addElement != null && addElement.Attributes != null)
			{
				XmlAttribute nameAttr = xmlDocWebConfig.CreateAttribute(string.Empty, "name", string.Empty);
				addElement.Attributes.Append(nameAttr);
				XmlAttribute typeAttr = xmlDocWebConfig.CreateAttribute(string.Empty, "type", string.Empty);
				addElement.Attributes.Append(typeAttr);

				nameAttr.Value = serviceName;
				typeAttr.Value = serviceType;

				needsSave = true;
			}

			return needsSave;
		}

		/// <summary>
		/// Builds the lookup description for an existing handler entry: an add element with verb
		/// "*" and the handler's path, for example path "*.rdl,*.rdlx" for the Rdlx handler. The
		/// type is not part of it; AddHttpHandlersImpl sets the type separately on the matched
		/// node.
		/// </summary>
		static XmlNodeDescription HandlerToNode(HttpHandlerDescription handler)
		{
			return new XmlNodeDescription("add",
																		new Dictionary<string, string>
																		{
																			{"verb", "*"},
																			{"path", handler.Extension},
																		});
		}

		/// <summary>
		/// Handles the system.web/httpHandlers section and creates it, and system.web, when absent.
		/// Entries here get no name, resourceType or preCondition.
		/// </summary>
		internal static bool AddHttpHandlers(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr)
		{
			if (xmlDocWebConfig == null || xmlDocWebConfig.DocumentElement == null)
				return false;

			// Find or create "httpHandlers" node
			string ns = xmlDocWebConfig.DocumentElement.NamespaceURI;
			XmlNode httpHandlersNode = FindOrCreateHttpHandlersNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, ns);

			return AddHttpHandlersImpl(xmlDocWebConfig, ns, httpHandlersNode, false);
		}

		/// <summary>
		/// Handles system.webServer. It sets validateIntegratedModeConfiguration="false" on
		/// validation, so IIS in integrated mode does not reject the system.web handler entries. It
		/// then fills handlers with the same ArHttpHandlers entries, each also carrying name,
		/// resourceType and preCondition.
		/// </summary>
		internal static bool AddHandlersToSystemWebServer(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr)
		{
			if (xmlDocWebConfig == null || xmlDocWebConfig.DocumentElement == null)
				return false;

			bool needsSave = false;
			string ns = xmlDocWebConfig.DocumentElement.NamespaceURI;

			// validation = system.webServer/validation
			XmlNode miscValidationNode = FindOrCreateSystemWebServerNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, ns);

			XmlNode validationNode = nameSpaceUsed
															 ? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:system.webServer/bs:validation", nsMgr)
															 : xmlDocWebConfig.SelectSingleNode("//configuration/system.webServer/validation");

			if (validationNode == null)
			{
				validationNode = miscValidationNode.AppendChild(xmlDocWebConfig.CreateElement(string.Empty, "validation", ns));
				needsSave = true;
			}

			if (AddOrSetXmlNodeAttribute(validationNode, "validateIntegratedModeConfiguration", "false"))
				needsSave = true;

			// httpHandlers = system.webServer/handlers
			XmlNode handlerNode = nameSpaceUsed
															 ? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:system.webServer/bs:handlers", nsMgr)
															 : xmlDocWebConfig.SelectSingleNode("//configuration/system.webServer/handlers");

			if (handlerNode == null)
			{
				handlerNode = miscValidationNode.AppendChild(xmlDocWebConfig.CreateElement(string.Empty, "handlers", ns));
				needsSave = true;
			}

			if (AddHttpHandlersImpl(xmlDocWebConfig, ns, handlerNode, true))
				needsSave = true;

			return needsSave;
		}

		/// <summary>
		/// For each handler, it looks for a child matching verb "*" and the handler's path in a
		/// snapshot of the current children. A match has its attributes overwritten where they
		/// differ. A miss is queued and appended after the loop, in ArHttpHandlers order.
		/// withAdditionalAttributes picks the system.webServer attribute set (name, resourceType,
		/// preCondition); otherwise only the .asmx entry gets validate="false". Children matching
		/// no handler are left alone. Returns true if anything was added or changed.
		/// </summary>
		static bool AddHttpHandlersImpl(XmlDocument xmlDocWebConfig, string nameSpace, XmlNode httpHandlersNode, bool withAdditionalAttributes)
		{
			var needsSave = false;
			var addList = httpHandlersNode.ChildNodes.Cast<XmlNode>().ToList();
			var toAdd = new List<HttpHandlerDescription>();
			foreach (HttpHandlerDescription handler in ArHttpHandlers)
			{
				XmlNodeDescription pathAndVerb = HandlerToNode(handler);
				var node = addList.FirstOrDefault(n => n.Matches(pathAndVerb));
				if (node == null)
				{
					// Child doesn't exist.  Add it.
					toAdd.Add(handler);
					needsSave = true;
				}
				else
				{
					if (AddOrSetXmlNodeAttribute(node, "type", handler.TypeName))
						needsSave = true;

					if (withAdditionalAttributes)
					{
						if (AddOrSetXmlNodeAttribute(node, "resourceType", "Unspecified"))
							needsSave = true;
						if (AddOrSetXmlNodeAttribute(node, "preCondition", "integratedMode"))
							needsSave = true;
						if (AddOrSetXmlNodeAttribute(node, "name", handler.HandlerName))
							needsSave = true;
					}
					else if (handler.HandlerName == AsmxHandler &&
									 AddOrSetXmlNodeAttribute(node, "validate", "false"))
						needsSave = true;
				}
			}

			foreach (var http in toAdd)
			{
				var addAttributes = new Dictionary<string, string>
														{
															{"verb", "*"},
															{"path", http.Extension},
															{"type", http.TypeName}
														};

				if (withAdditionalAttributes)
				{
					addAttributes.Add("name", http.HandlerName);
					addAttributes.Add("resourceType", "Unspecified");
					addAttributes.Add("preCondition", "integratedMode");
				}
				else if (http.HandlerName == AsmxHandler)
				{
					addAttributes.Add("validate", "false");
				}

				XmlNodeDescription add = new XmlNodeDescription("add", addAttributes);

				httpHandlersNode.AppendChild(xmlDocWebConfig.CreateFromDescription(add, nameSpace));
			}
			return needsSave;
		}

		/// <summary>
		/// Returns true only when the node changed. A missing attribute is appended with the value,
		/// and a differing value is overwritten. An equal value, compared ordinally, leaves the
		/// node alone. A null node, or one without attributes, gives false. Example: a type already
		/// equal to handler.TypeName gives false, so a configured file is not saved again.
		/// </summary>
		private static bool AddOrSetXmlNodeAttribute(XmlNode node, string attributeName, string attributeValue)
		{
			if (node == null || node.Attributes == null)
				return false;

			XmlAttribute attrib = node.Attributes[attributeName];

			if (attrib == null)
			{
				node.Attributes.Append(node.OwnerDocument.CreateAttributeSimple(attributeName, attributeValue));
				return true;
			}

			if (attrib.Value != attributeValue)
			{
				attrib.Value = attributeValue;
				return true;
			}

			return false;
		}

		static bool AddAssemblyReferences(Project project, XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr)
		{
			if (xmlDocWebConfig == null || xmlDocWebConfig.DocumentElement == null)
				return false;

			string ns = xmlDocWebConfig.DocumentElement.NamespaceURI;

			// A split count of 2 stops after the first comma, and a name with no comma becomes its
			// own key. A duplicate key would make Dictionary.Add throw, and the caller reports
			// that.
			Func< string, KeyValuePair< string, string > > addRef = fullName => new KeyValuePair< string, string >(fullName.Split( new[] {','}, 2, StringSplitOptions.RemoveEmptyEntries)[ 0 ], fullName);

			IDictionary<string, string> requiredReferences = new Dictionary< string, string >();
			requiredReferences.Add( addRef( AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Extensibility.v12") ) );
			requiredReferences.Add( addRef( AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Diagnostics.v12") ) );
			requiredReferences.Add( addRef( AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Chart.v12") ) );
			requiredReferences.Add( addRef( AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Document.v12") ) );
			requiredReferences.Add( addRef( AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Html.v12") ) );
			requiredReferences.Add( addRef( AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Pdf.v12") ) );
			requiredReferences.Add( addRef( AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Image.v12") ) );
			requiredReferences.Add( addRef( AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.v12")));
			requiredReferences.Add( addRef( AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Web.v12")));
			requiredReferences.Add( addRef( "System.Web.Extensions, Version=3.5.0.0, Culture=neutral, PublicKeyToken=31BF3856AD364E35" ) );
			// Copy of the required references; the ones already present get removed from it
			IDictionary<string, string> missingReferences = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> reference in requiredReferences)
			{
				missingReferences.Add(reference);
			}

			XmlNode assembliesNode = nameSpaceUsed
															 ? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:system.web/bs:compilation/bs:assemblies", nsMgr)
															 : xmlDocWebConfig.SelectSingleNode("//configuration/system.web/compilation/assemblies", nsMgr);
			// We didn't find the assemblies section so create it now
			if (assembliesNode == null)
			{
				// A newly created assemblies element is empty, so the existing-entry check is
				// skipped and every required reference stays missing.
				assembliesNode = CreateAssembliesNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, ns);
			}
			else
			{
				// update exists entries and remove existed from required list
				CheckAssemblyReferencesExists(assembliesNode, requiredReferences, missingReferences);
			}

			if (missingReferences.Count == 0)
				return false;

			// Each missing full name is first loaded with Assembly.Load. A failure is reported,
			// but the add element is still appended.
			foreach (var missing in missingReferences)
			{
				XmlAttribute attrib = xmlDocWebConfig.CreateAttribute(string.Empty, "assembly", string.Empty);
				try
				{
					// Make sure the assembly exists
					Assembly assembly = Assembly.Load(missing.Value);
					if (assembly == null)
					{
						project.ReportError("There was an error adding assembly references to your web.config file. Additional Information:\nCannot load assembly: " + missing.Value);
					}
				}
				catch (Exception e)
				{
					project.ReportError("There was an error adding assembly references to your web.config file. Additional Information:\n" + e.Message);
				}

				XmlElement allowElement = xmlDocWebConfig.CreateElement(string.Empty, "add", ns);
				attrib.Value = missing.Value;
				allowElement.Attributes.Append(attrib);

				assembliesNode.AppendChild(allowElement);
			}

			return missingReferences.Count > 0;
		}

		/// <summary>
		/// Marks as present every required reference whose simple name equals the part before the
		/// first comma of an existing assembly attribute, and rewrites that attribute to the
		/// required full name.
		/// </summary>
		static void CheckAssemblyReferencesExists(XmlNode asmNode, IDictionary< string, string > referencesRequired, IDictionary<string, string> referencesDontExists)
		{
			foreach (XmlNode child in asmNode.ChildNodes)
			{
				if (!"add".Equals(child.Name, StringComparison.InvariantCultureIgnoreCase) || child.Attributes == null)
					continue;
				XmlAttribute asmAttrib = child.Attributes["assembly"];
				if (asmAttrib == null || asmAttrib.Value == null)
					continue;

				foreach (KeyValuePair<string, string> reference in referencesRequired.Where(reference => string.Equals(asmAttrib.Value.Split(',')[0].Trim(), reference.Key, StringComparison.Ordinal)))
				{
					// The removal goes to the separate copy and not to the dictionary the Where
					// query is enumerating.
					referencesDontExists.Remove(reference.Key);
					asmAttrib.Value = reference.Value;
				}
			}
		}

		/// <summary>
		/// Returns the configuration child named serviceName and appends it to the configuration
		/// element when the lookup finds none.
		/// </summary>
		private static XmlNode CreateQuaveRenNode(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr, string nameSpace, string serviceName)
		{
			XmlNode configurationNode = CreateConfigurationNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, nameSpace);

			XmlNode service = nameSpaceUsed
													 ? xmlDocWebConfig.SelectSingleNode("//bs:configuration/" + serviceName, nsMgr)
													 : xmlDocWebConfig.SelectSingleNode("//configuration/" + serviceName);

			if (service == null)
				service = configurationNode.AppendChild(xmlDocWebConfig.CreateElement(string.Empty, serviceName, nameSpace));

			XmlNode assembliesNode = service;
			return assembliesNode;
		}

		/// <summary>
		/// Returns system.web/httpHandlers and appends it under system.web, itself created if
		/// needed, when the lookup finds none.
		/// </summary>
		static XmlNode FindOrCreateHttpHandlersNode(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr, string nameSpace)
		{
			XmlNode systemWebNode = nameSpaceUsed
					? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:system.web/bs:httpHandlers", nsMgr)
					: xmlDocWebConfig.SelectSingleNode("//configuration/system.web/httpHandlers");

			// We didn't find the httpHandlers section so create it now
			if (systemWebNode != null)
				return systemWebNode;

			XmlNode systemWeb = FindOrCreateSystemWebNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, nameSpace);
			return systemWeb.AppendChild(xmlDocWebConfig.CreateElement(string.Empty, "httpHandlers", nameSpace));
		}

		/// <summary>
		/// Creates compilation if needed and always appends a new assemblies element to it; it is
		/// called only after the assemblies lookup returned nothing.
		/// </summary>
		private static XmlNode CreateAssembliesNode(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr, string nameSpace)
		{
			XmlNode systemWebNode = FindOrCreateSystemWebNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, nameSpace);

			XmlNode compilerNode = nameSpaceUsed
																 ? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:system.web/bs:compilation", nsMgr)
																 : xmlDocWebConfig.SelectSingleNode("//configuration/system.web/compilation");

			if (compilerNode == null)
				compilerNode = systemWebNode.AppendChild(xmlDocWebConfig.CreateElement(string.Empty, "compilation", nameSpace));

			XmlNode assembliesNode = compilerNode;
			return assembliesNode.AppendChild(xmlDocWebConfig.CreateElement(string.Empty, "assemblies", nameSpace));
		}

		/// <summary>
		/// Each find-or-create helper starts from CreateConfigurationNode, so missing ancestors are
		/// created from the top down.
		/// </summary>
		private static XmlNode FindOrCreateSystemWebNode(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr, string nameSpace)
		{
			XmlNode configurationNode = CreateConfigurationNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, nameSpace);
			XmlNode systemWeb = nameSpaceUsed
													 ? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:system.web", nsMgr)
													 :
														 xmlDocWebConfig.SelectSingleNode("//configuration/system.web");

			if (systemWeb == null)
				systemWeb = configurationNode.AppendChild(xmlDocWebConfig.CreateElement(string.Empty, "system.web", nameSpace));

			XmlNode systemServer = systemWeb;
			return systemServer;
		}

		private static XmlNode FindOrCreateSystemWebServerNode(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr, string nameSpace)
		{
			XmlNode confNode = CreateConfigurationNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, nameSpace);
			XmlNode systemWebServer = nameSpaceUsed
					? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:system.webServer", nsMgr)
					: xmlDocWebConfig.SelectSingleNode("//configuration/system.webServer");

			if (systemWebServer == null)
				systemWebServer = confNode.AppendChild(xmlDocWebConfig.CreateElement(string.Empty, "system.webServer", nameSpace));

			XmlNode systemWeb = systemWebServer;
			return systemWeb;
		}

		/// <summary>
		/// configSections is prepended because .NET configuration requires it to be the first child
		/// of configuration.
		/// </summary>
		static XmlNode CreateConfigSectionNode(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr, string nameSpace)
		{
			XmlNode configurationNode = CreateConfigurationNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, nameSpace);

			XmlNode configSections = nameSpaceUsed
															 ? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:configSections", nsMgr)
															 :
																 xmlDocWebConfig.SelectSingleNode("//configuration/configSections");

			if (configSections == null)
				configSections =
					configurationNode.PrependChild(xmlDocWebConfig.CreateElement(string.Empty, "configSections", nameSpace));

			return configSections;
		}

		/// <summary>
		/// Returns the first configuration element anywhere in the document, or appends a new one
		/// to the document itself when none exists.
		/// </summary>
		static XmlNode CreateConfigurationNode(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr, string nameSpace)
		{
			XmlNode rootNode = nameSpaceUsed
													 ? xmlDocWebConfig.SelectSingleNode("//bs:configuration", nsMgr)
													 : xmlDocWebConfig.SelectSingleNode("//configuration");

			if (rootNode == null)
				rootNode = xmlDocWebConfig.AppendChild(xmlDocWebConfig.CreateElement(string.Empty, "configuration", nameSpace));

			return rootNode;
		}
	}
}
