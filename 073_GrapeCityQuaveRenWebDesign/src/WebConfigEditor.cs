using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using EnvDTE;

namespace GrapeCity.QuaveRen.Web.Design
{
	public static class WebConfigEditor
	{
		/// <summary>
		/// Handler name that gets validate="false" when handlers are written without the
		/// integrated-mode attributes.
		/// </summary>
		internal const string AsmxHandler = "AsmxHandler";

		/// <summary>
		/// Handlers required in the config. Each one is matched on verb "*" and its path.
		/// </summary>
		internal static readonly HttpHandlerDescription[] ArHttpHandlers =
		{
			new HttpHandlerDescription("nostaticfile", "/api/reporting/*", "System.Web.Handlers.TransferRequestHandler"),
		};

		public static void EditConfig(Project project, bool useGac, IDictionary<string, string> assemblies = null)
		{
			try
			{
				// Find the Web.config file in the project.  It's either there, or not.  No promises.
				var item = project.ProjectItems?.Cast<ProjectItem>().FirstOrDefault(projectItem =>
					"Web.config".Equals(projectItem.Name, StringComparison.InvariantCultureIgnoreCase));

				// If the Web.config is not there, then try to add a standard one into the project.
				// CDF templates add all sorts of stuff in there, so we don't want to copy those.
				if (item == null)
				{
					try
					{
						// AddFromTemplate may return null without throwing, which is handled
						// below.
						item = project.ProjectItems?.AddFromTemplate("webconfig.vstemplate", "web.config");
					}
					catch(Exception)
					{
						// Thrown if there is no webconfig.vstemplate, which is normally the case unless
						// they install the ASP.NET Web Stack package.  We don't want to add that just for this.
						Extensions.ReportError(project, Resources.CouldNotAddWebConfig);
						// Nothing more can be done without a config file. The error has already
						// been reported.
						return;
					}

					if (item == null)
					{
						// Something went seriously wrong if it didn't add it, so just bail.
						Extensions.ReportError(project, Resources.CouldNotFindWebConfig);
						return;
					}
				}

				// This will be the path to the config file.
				var fullPath = item.get_FileNames(1);
				// Load throws on missing or malformed XML. The outer catch reports that, and the
				// file is left untouched.
				var xmlDocWebConfig = new XmlDocument();
				xmlDocWebConfig.Load(fullPath);

				// Modify the config file XML object in memory.
				if (ModifyWebConfig(project, xmlDocWebConfig, assemblies, useGac))
				{
					// Write the config file out.
					xmlDocWebConfig.Save(fullPath);
				}
			}
			catch (Exception ex)
			{
				Extensions.ReportError(project, "QuaveRen could not edit your web.config file. Please search for \"Manually Configuring Web Samples\" in the help file for information on making the changes manually.\n" + ex.Message);
			}
		}

		/// <summary>
		/// Adds QuaveRen assemblies references, http handlers and binding redirects to web.config:
		/// <example>
		/// <add assembly="GrapeCity.QuaveRen, Version=13.1.0.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff" />
		/// <add assembly="GrapeCity.QuaveRen.Document, Version=13.1.0.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff" />
		/// <add assembly="GrapeCity.QuaveRen.Export.Html, Version=13.1.0.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff" />
		/// <add assembly="GrapeCity.QuaveRen.Export.Pdf, Version=13.1.0.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff" />
		/// <add assembly="GrapeCity.QuaveRen.Export.Image, Version=13.1.0.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff" />
		/// <add assembly="GrapeCity.QuaveRen.Web, Version=13.1.0.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff" />
		/// <add assembly="System.Web.Extensions, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31BF3856AD364E35" />
		/// </example>
		/// </summary>
		/// <returns>True if according section from config has been changed</returns>
		private static bool ModifyWebConfig(Project project, XmlDocument xmlDocWebConfig, IDictionary<string, string> assemblies, bool useGac)
		{
			bool configChanged = false;
			bool nameSpaceUsed = false;

			if (xmlDocWebConfig == null) 
				return false;

			XmlElement configElement = xmlDocWebConfig.DocumentElement;

			if (configElement == null) 
				return false;
			// An empty namespace means the prefix-free query paths are used throughout.
			string nameSpace = xmlDocWebConfig.DocumentElement.NamespaceURI;
			XmlNamespaceManager mainNsMgr = null;
			if (!string.IsNullOrEmpty(nameSpace))
			{
				nameSpaceUsed = true;
				mainNsMgr = new XmlNamespaceManager(xmlDocWebConfig.NameTable);
				// When the root has a namespace, every query must use the "bs" prefix. Unprefixed
				// XPath names would never match elements in that namespace.
				mainNsMgr.AddNamespace("bs", nameSpace);
			}
			if (useGac)
			{
				try
				{
					// Assembly references are written only when the component came from the GAC.
					// Otherwise the project's own references are relied on.
					if (ProjectReferenceHelper.ComponentAddedFromGAC(project))
						if (AddAssemblyReferences(project, xmlDocWebConfig, nameSpaceUsed, mainNsMgr))
							configChanged = true;
				}
				catch (Exception e)
				{
					Extensions.ReportError(project,
						"There was an error adding assembly references to your web.config file. Additional Information:\n" + e.Message);
				}
			}
			// Each step has its own try block, so one failing step does not stop the others.
			// Changes made by the steps that succeed are still saved when configChanged is set.
			try
			{
				if (AddHandlersToSystemWebServer(xmlDocWebConfig, nameSpaceUsed, mainNsMgr))
					configChanged = true;
			}
			catch (Exception e)
			{
				Extensions.ReportError(project,
					"There was an error adding HttpHandlers to your Web.config file. Additional Information:\n" + e.Message);
			}
			try
			{
				// A null map skips redirect updates entirely.
				if (assemblies != null && UpdateBindingRedirect(xmlDocWebConfig, nameSpaceUsed, mainNsMgr, assemblies))
					configChanged = true;
			}
			catch (Exception e)
			{
				Extensions.ReportError(project,
					"There was an error update BindingRedirects in your Web.config file. Additional Information:\n" + e.Message);
			}
			return configChanged;
		}

		private static bool UpdateBindingRedirect(XmlDocument xmlDocWebConfig,
			bool nameSpaceUsed,
			XmlNamespaceManager mainNsMgr,
			IDictionary<string, string> assemblies)
		{
			var runtimeNode = nameSpaceUsed
				? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:runtime", mainNsMgr)
				: xmlDocWebConfig.SelectSingleNode("//configuration/runtime");
			if (runtimeNode == null) return false;
			var nsmgr = mainNsMgr ?? new XmlNamespaceManager(xmlDocWebConfig.NameTable);
			if (runtimeNode.HasChildNodes && assemblies.Any())
			{
				// Only the first child of <runtime> is read as the assemblyBinding element. Any
				// other child, or a second assemblyBinding element, is never visited.
				var assemblyBindingNode = runtimeNode.ChildNodes[0];
				var xmlns = assemblyBindingNode.NamespaceURI;
				var nameSpace = !string.IsNullOrEmpty(xmlns);
				if (nameSpace)
				{
					// This registers "ab" on the shared manager when one was passed in.
					// GetChildNodeByName needs that prefix, because an XPath 1.0 name with no
					// prefix matches only elements that have no namespace.
					nsmgr.AddNamespace("ab", assemblyBindingNode.NamespaceURI);
				}
				foreach (XmlNode node in assemblyBindingNode)
				{
					var assemblyIdentityNode = node.GetChildNodeByName("assemblyIdentity", nameSpace, nsmgr);
					var bindingRedirectNode = node.GetChildNodeByName("bindingRedirect", nameSpace, nsmgr);
					if (assemblyIdentityNode == null || bindingRedirectNode == null) continue;
					var nameAttr = assemblyIdentityNode.Attributes?["name"];
					var oldVerAttr = bindingRedirectNode.Attributes?["oldVersion"];
					var newVerAttr = bindingRedirectNode.Attributes?["newVersion"];
					if (nameAttr == null || oldVerAttr == null || newVerAttr == null) continue;
					// Names are looked up with the dictionary's own comparer. With a default
					// dictionary, the case must match the assemblyIdentity name exactly.
					var publicVersion = assemblies.ContainsKey(nameAttr.Value) ? assemblies[nameAttr.Value] : null;
					if (publicVersion == null) continue;
					newVerAttr.Value = publicVersion;
					// Version.Parse throws on text it cannot parse. The caller catches that and
					// reports it, but redirects already rewritten earlier in this loop stay
					// changed.
					var majorVersion = Version.Parse(publicVersion).Major;
					var completeInterval = majorVersion + ".0.0.0";
					oldVerAttr.Value = completeInterval + "-" + publicVersion;
				}
				// This returns true whenever <runtime> has children and the map is not empty, even
				// if no redirect matched. The file is then saved.
				return true;
			}
			return false;
		}

		private static XmlNode GetChildNodeByName(this XmlNode parentNode,
			string childNameNode,
			bool nameSpaceUsed,
			XmlNamespaceManager nsmgr)
		{
			if (!nameSpaceUsed)
			{
				return parentNode.SelectSingleNode(childNameNode);
			}

			return parentNode.SelectSingleNode("ab:" + childNameNode, nsmgr);
		}

		private static XmlNodeDescription HandlerToNode(HttpHandlerDescription handler)
		{
			var result = new XmlNodeDescription("add",
				new Dictionary<string, string>
				{
					{"verb", "*"},
					{"path", handler.Extension}
				});
			return result;
		}

		/// <summary>
		/// Looks for <handlers> node in given Web.config file. If one not found,
		/// attempts to create it as a child of <system.webServer> node. If <system.webServer>
		/// node does not exists either, creates it as a child node of <configuration>
		/// node. Also sets validateIntegratedModeConfiguration to false in <validation> node.
		/// </summary>
		internal static bool AddHandlersToSystemWebServer(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr)
		{
			// A document with no root element is left as it is.
			var configRoot = xmlDocWebConfig.DocumentElement;
			if (configRoot == null) return false;
			bool configChanged = false;
			var nameSpace = xmlDocWebConfig.DocumentElement.NamespaceURI;

			var systemWebServerNode = FindOrCreateSystemWebServerNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, nameSpace);

			var validationNode = nameSpaceUsed
				? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:system.webServer/bs:validation", nsMgr)
				: xmlDocWebConfig.SelectSingleNode("//configuration/system.webServer/validation");
			if (validationNode == null)
			{
				// New elements take the root's namespace so the prefixed queries will find them on
				// later runs.
				validationNode =
					systemWebServerNode.AppendChild(xmlDocWebConfig.CreateElement(string.Empty, "validation", nameSpace));
				configChanged = true;
			}

			if (AddOrSetXmlNodeAttribute(validationNode, "validateIntegratedModeConfiguration", "false"))
				configChanged = true;

			var httpHandlersNode = nameSpaceUsed
				? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:system.webServer/bs:handlers", nsMgr)
				: xmlDocWebConfig.SelectSingleNode("//configuration/system.webServer/handlers");
			if (httpHandlersNode == null)
			{
				// <handlers> is created under <system.webServer>, which was found or created
				// above, so this parent always exists here.
				httpHandlersNode = systemWebServerNode.AppendChild(xmlDocWebConfig.CreateElement(string.Empty, "handlers", nameSpace));
				configChanged = true;
			}
			if(AddHttpHandlersImpl(xmlDocWebConfig, nameSpace, httpHandlersNode, true))
				configChanged = true;
			return configChanged;
		}

		private static bool AddHttpHandlersImpl(XmlDocument xmlDocWebConfig, string nameSpace, XmlNode httpHandlersNode, bool withAdditionalAttributes)
		{
			var configChanged = false;


			// The existing children are copied before anything is appended. Missing handlers are
			// collected in "required" and added only after the loop, so new nodes are never
			// matched against or iterated here.
			var existingHandlers = httpHandlersNode.ChildNodes.Cast<XmlNode>().ToList();
			var required = new List<HttpHandlerDescription>();
			foreach (var handler in ArHttpHandlers)
			{
				// An existing handler counts as a match by verb and path only. Its type and the
				// other attributes are then overwritten to the required values.
				var pathAndVerb = HandlerToNode(handler);
				var existingHandler =
					existingHandlers.FirstOrDefault(node => node.Matches(pathAndVerb));
				if (existingHandler == null)
				{
					required.Add(handler);
					configChanged = true;
					continue;
				}
				if (AddOrSetXmlNodeAttribute(existingHandler, "type", handler.TypeName))
				{
					configChanged = true;
				}
				// True adds the integrated-pipeline attributes used under <system.webServer>.
				// False sets only "validate" on the handler named AsmxHandler.
				if (withAdditionalAttributes)
				{
					if (AddOrSetXmlNodeAttribute(existingHandler, "resourceType", "Unspecified"))
						configChanged = true;
					if (AddOrSetXmlNodeAttribute(existingHandler, "preCondition", "integratedMode"))
						configChanged = true;
					if (AddOrSetXmlNodeAttribute(existingHandler, "name", handler.HandlerName))
						configChanged = true;
				}
				else
				{
					if (handler.HandlerName == AsmxHandler)
					{
						if (AddOrSetXmlNodeAttribute(existingHandler, "validate", "false"))
							configChanged = true;
					}
				}
			}
			foreach (var handler in required)
			{
				var attributes = new Dictionary<string, string>()
				{
					{"verb", "*"},
					{"path", handler.Extension},
					{"type", handler.TypeName}
				};
				if (withAdditionalAttributes)
				{
					attributes.Add("name", handler.HandlerName);
					attributes.Add("resourceType", "Unspecified");
					attributes.Add("preCondition", "integratedMode");
				}
				else
				{
					if (handler.HandlerName == AsmxHandler)
					{
						attributes.Add("validate","false");
					}
				}
				var newNodeDescription = new XmlNodeDescription("add", attributes);
				httpHandlersNode.AppendChild(xmlDocWebConfig.CreateFromDescription(newNodeDescription, nameSpace));
			}
			return configChanged;
		}

		private static bool AddOrSetXmlNodeAttribute(XmlNode node, string attributeName, string attributeValue)
		{
			// A node without an attributes collection, such as a text node, is left unchanged and
			// reported as unchanged.
			if (node == null || node.Attributes == null) return false;
			var existingAttribute = node.Attributes[attributeName];
			if (existingAttribute == null)
			{
				node.Attributes.Append(node.OwnerDocument.CreateAttributeSimple(attributeName, attributeValue));
				return true;
			}
			// The values are compared with ordinal string equality. An equal value is not written
			// again, so it does not count as a change.
			if (existingAttribute.Value == attributeValue) return false;
			existingAttribute.Value = attributeValue;
			return true;
		}
		/// <summary>
		/// Adds the QuaveRen references to the Web.config if they do no already exist.
		/// <example>
		/// <add assembly="GrapeCity.QuaveRen, Version=13.1.0.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff" />
		/// <add assembly="GrapeCity.QuaveRen.Document, Version=13.1.0.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff" />
		/// <add assembly="GrapeCity.QuaveRen.Export.Html, Version=13.1.0.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff" />
		/// <add assembly="GrapeCity.QuaveRen.Export.Pdf, Version=13.1.0.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff" />
		/// <add assembly="GrapeCity.QuaveRen.Export.Image, Version=13.1.0.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff" />
		/// <add assembly="GrapeCity.QuaveRen.Web, Version=13.1.0.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff" />
		/// </example>
		/// </summary>
		private static bool AddAssemblyReferences(Project project, XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr)
		{
			var configRoot = xmlDocWebConfig.DocumentElement;

			if (configRoot == null) return false;

			var xmlnsAttr = xmlDocWebConfig.DocumentElement.NamespaceURI;

			/*  Examines given name, expects that it's a full assembly name,
			 *  splits and extracts just assembly name and returns it as Key of KeyValuePair.
			 *  Also returns full name as Value of KeyValuePair. */
			Func<string, KeyValuePair<string, string>> asmName = fullName =>
				new KeyValuePair<string, string>(
					fullName.Split(new[] { ',' }, 2, StringSplitOptions.RemoveEmptyEntries)[0],
					fullName);

			// Entries are keyed by the short assembly name taken from the full name. Two entries
			// with the same short name would make this initializer throw.
			IDictionary<string, string> neededAssemblies = new[]
				{
					asmName(AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Chart")),
					asmName(AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Document")),
					asmName(AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Html")),
					asmName(AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Pdf")),
					asmName(AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Image")),
					asmName(AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen")),
					asmName(AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Web")),
					asmName("System.Web.Extensions, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31BF3856AD364E35"),
				}.ToDictionary(pair => pair.Key, pair => pair.Value);

			IDictionary<string, string> notExistedAssemblyElements = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> nae in neededAssemblies)
				notExistedAssemblyElements.Add(nae);

			var assemblyParentElement = nameSpaceUsed
				? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:system.web/bs:compilation/bs:assemblies", nsMgr)
				: xmlDocWebConfig.SelectSingleNode("//configuration/system.web/compilation/assemblies", nsMgr);

			if (assemblyParentElement == null)
				//Create assembly parent element
				assemblyParentElement = CreateAssembliesNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, xmlnsAttr);
			else
				//Remove references that already in web config
				CheckAssemblyReferencesExists(assemblyParentElement, neededAssemblies, notExistedAssemblyElements);

			//At this moment we know what we need to add
			if (notExistedAssemblyElements.Count == 0)
				return false;

			foreach (KeyValuePair<string, string> needed in notExistedAssemblyElements)
			{
				// The attribute is created with no namespace, while the element takes the root's
				// namespace. This matches how web.config attributes are normally written.
				XmlAttribute assemblyAttribute =
					xmlDocWebConfig.CreateAttribute(string.Empty, "assembly", string.Empty);
				try
				{
					// The load only decides whether an error is reported. The <add> element is
					// appended whether or not the load succeeds.
					var loadedAssembly = Assembly.Load(needed.Value);
					if (loadedAssembly == null)
					{
						Extensions.ReportError(project,
											"There was an error adding assembly references to your web.config file. Additional Information:\nCannot load assembly: " + needed.Value);
					}
				}
				catch (Exception e)
				{
					Extensions.ReportError(project,
										   "There was an error adding assembly references to your web.config file. Additional Information:\n" + e.Message);
				}

				XmlElement addNode = xmlDocWebConfig.CreateElement(string.Empty, "add", xmlnsAttr);
				assemblyAttribute.Value = needed.Value;
				addNode.Attributes.Append(assemblyAttribute);
				assemblyParentElement.AppendChild(addNode);
			}

			return notExistedAssemblyElements.Count > 0;
		}

		private static void CheckAssemblyReferencesExists(
			XmlNode asmNode,
			IDictionary<string, string> referencesRequired,
			IDictionary<string, string> referencesDontExists)
		{
			foreach (XmlNode asmNodeElement in asmNode.ChildNodes)
			{
				// Child nodes that are not <add>, such as comments or <remove>, are ignored. The
				// name is compared without regard to case.
				if (!"add".Equals(asmNodeElement.Name, StringComparison.InvariantCultureIgnoreCase)) continue;
				if (asmNodeElement.Attributes == null) continue;
				var asmAttr = asmNodeElement.Attributes["assembly"];
				if (asmAttr == null) continue;
				if (string.IsNullOrWhiteSpace(asmAttr.Value)) continue;
				string asmName = asmAttr.Value.Split(new[] { ',' }, 2, StringSplitOptions.RemoveEmptyEntries)[0];
				//Remove reference if equal
				foreach(var reference in referencesRequired.Where(reference => asmName.Equals(reference.Key, StringComparison.InvariantCultureIgnoreCase)))
				{
					referencesDontExists.Remove(reference.Key);
					// A reference that is already present is overwritten with the full name and
					// removed from the pending set. Only additions count toward the return value,
					// so this rewrite alone does not cause a save.
					asmAttr.Value = reference.Value;
				}
			}
		}

		/* Creates 'assemblies' element.
		 * If not found 'configuration' node - creates it.
		 * If not found <system.web> element - creates it.
		 * If not found <compilation> element - creates it.
		 * Finally, creates <assemblies> element.
		 */
		private static XmlNode CreateAssembliesNode(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr, string nameSpace)
		{
			var systemWebNode = FindOrCreateSystemWebNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, nameSpace);

			var compilationNode = nameSpaceUsed
				? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:system.web/bs:compilation", nsMgr)
				: xmlDocWebConfig.SelectSingleNode("//configuration/system.web/compilation");
			if (compilationNode == null)
				compilationNode = systemWebNode.AppendChild(
					xmlDocWebConfig.CreateElement(string.Empty, "compilation", nameSpace));

			// This is reached only when no <assemblies> element was found, so a second one is
			// never created.
			return compilationNode.AppendChild(xmlDocWebConfig.CreateElement(string.Empty, "assemblies", nameSpace));
		}

		/* Finds or creates 'system.web' element.
		 * If not found 'configuration' node - creates it.
		 */
		private static XmlNode FindOrCreateSystemWebNode(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr, string nameSpace)
		{
			var configuration = CreateConfigurationNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, nameSpace);

			var systemWebNode = nameSpaceUsed
				? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:system.web", nsMgr)
				: xmlDocWebConfig.SelectSingleNode("//configuration/system.web");
			if (systemWebNode == null)
				systemWebNode = configuration.AppendChild(
					xmlDocWebConfig.CreateElement(string.Empty, "system.web", nameSpace));
			return systemWebNode;
		}

		/* Finds or creates 'system.webServer' element.
		 * If not found 'configuration' node - creates it.
		 */
		private static XmlNode FindOrCreateSystemWebServerNode(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr, string nameSpace)
		{
			var configuration = CreateConfigurationNode(xmlDocWebConfig, nameSpaceUsed, nsMgr, nameSpace);

			var systemWebNode = nameSpaceUsed
				? xmlDocWebConfig.SelectSingleNode("//bs:configuration/bs:system.webServer", nsMgr)
				: xmlDocWebConfig.SelectSingleNode("//configuration/system.webServer");
			if (systemWebNode == null)
				systemWebNode = configuration.AppendChild(
					xmlDocWebConfig.CreateElement(string.Empty, "system.webServer", nameSpace));
			return systemWebNode;
		}

		/* Creates 'configuration' element. */
		private static XmlNode CreateConfigurationNode(XmlDocument xmlDocWebConfig, bool nameSpaceUsed, XmlNamespaceManager nsMgr, string nameSpace)
		{
			XmlNode configuration = nameSpaceUsed
				? xmlDocWebConfig.SelectSingleNode("//bs:configuration", nsMgr)
				: xmlDocWebConfig.SelectSingleNode("//configuration");
			// A document may have only one root element. If the root exists but is not
			// <configuration>, AppendChild throws, and the caller's catch reports the error.
			if (configuration == null)
				configuration = xmlDocWebConfig.AppendChild(
					xmlDocWebConfig.CreateElement(string.Empty, "configuration", nameSpace));
			return configuration;
		}
	}

	/// <summary>
	/// Describes a single element to create, such as a handler &lt;add&gt;. It requires a name and
	/// at least one attribute.
	/// </summary>
	internal class XmlNodeDescription: IXmlNodeDescription
	{
		/// <summary>
		/// The full node name that should be added including all attributes and their respecitve values.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="attributes"></param>
		public XmlNodeDescription(string name, IDictionary<string, string> attributes)
		{
			// These checks run when the object is created, so the description can never be empty.
			if(string.IsNullOrEmpty(name)) throw new ArgumentException("xml node name can't be null or empty");
			if(attributes == null) throw new ArgumentNullException("attributes");
			if(attributes.Count < 1) throw new ArgumentException("attributes dictionary is empty");
			Name = name;
			Attributes = attributes;
		}

		/// <summary>
		/// The name of this node. Unique identifier among its siblings(children in its parent node).
		/// </summary>
		public string Name { get; private set; }
		/// <summary>
		/// Attribute names and their respective values that this node should have.
		/// </summary>
		public IDictionary<string, string> Attributes { get; private set; }
		/// <summary>
		/// Outputs the node(<example>&lt;node attr1="value" attr2="value" attr3="value"/&gt;</example>) to a legible string.
		/// </summary>
		/// <returns>A legible string representing this object.</returns>
		public override string ToString()
		{
			// Each pair is written with a trailing space. For example, Name "add" with {verb:"*"}
			// gives <add verb="*" />.
			Func<KeyValuePair<string, string>, string> keyPairToString =
				kvp => string.Format("{0}=\"{1}\" ", kvp.Key, kvp.Value);

			return string.Format(
				"<{0} {1}/>",
				Name,
				Attributes.Aggregate(new StringBuilder(),
									 (bld, pair) => bld.Append(keyPairToString(pair))));
		}
	}
}
