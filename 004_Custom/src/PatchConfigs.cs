/*
 * Installer custom actions that rewrite XML config files against templates parsed from
 * Configs.Configs. A patch action reads the file path from part 0 of CustomActionData, loads the
 * file, runs the matching Internal method's fixed chain of section patches and saves in place. The
 * agent and host actions then merge settings back from a temp-folder copy that the Backup actions
 * make under the same file name. Most helpers rebuild the template element's ancestor path with
 * EnsureParent, then replace a whole section, merge children by a key attribute or copy chosen
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using System.Xml.XPath;
using Custom.Configs;
using Microsoft.Deployment.WindowsInstaller;
using System.IO;

namespace Custom
{
	public static class PatchConfigs
	{
		/// <summary>
		/// Logs the name, current state and requested state of every feature and component. An
		/// exception while enumerating is logged as well, and the action returns Success either
		/// way.
		/// </summary>
		[CustomAction]
		public static ActionResult DiagnosticCustomAction(Session session)
		{
			try
			{
				foreach (var fi in session.Features)
				{
					session.Log("FEATURE fi.Name=" + fi.Name + " fi.CurrentState=" + fi.CurrentState + " fi.RequestState=" + fi.RequestState);
				}
				foreach (var ci in session.Components)
				{
					session.Log("COMPONENT ci.Name=" + ci.Name + " ci.CurrentState=" + ci.CurrentState + " ci.RequestState=" + ci.RequestState);
				}
			}
			catch (Exception ex)
			{
				session.Log(ex.ToString());
			}

			return ActionResult.Success;
		}

		/// <summary>
		/// CustomActionData is split on semicolons: part 0 is the web.config path and part 2 a
		/// boolean flag; part 1 is not read. With fewer than three parts nothing is patched and the
		/// action succeeds. For example, "path;x;true" patches and saves the file, and
		/// "path;x;false" leaves it untouched. A flag that Convert.ToBoolean can't parse throws
		/// FormatException, which is logged, and NotExecuted is returned.
		/// </summary>
		[CustomAction]
		public static ActionResult PatchWebConfig(Session session)
		{
			try
			{
				var data = session["CustomActionData"].Split(';');
				var webConfigXmlPath = data[0];
				var isPatchRequired = data.Length > 2 && Convert.ToBoolean(data[2]);

				if (isPatchRequired)
				{
					var webConfig = XDocument.Load(webConfigXmlPath);
					PatchWebConfigInternal(webConfig);
					webConfig.Save(webConfigXmlPath);
				}

				return ActionResult.Success;
			}
			catch (Exception ex)
			{
				session.Log(String.Format("Failed to PatchWebConfig: {0}", ex));
				return ActionResult.NotExecuted;
			}
		}

		/// <summary>
		/// After the template patches, only the RunnerService.MemoryLimit entry of the temp copy is
		/// merged back, so that one earlier value overrides the template while the rest of
		/// appSettings stays as loaded.
		/// </summary>
		[CustomAction]
		public static ActionResult PatchAgentConfig(Session session)
		{
			try
			{
				var data = session["CustomActionData"].Split(';');
				var patchedConfig = data[0];
				var agentConfig = XDocument.Load(patchedConfig);
				PatchAgentConfigInternal(agentConfig);
				var backup = Path.Combine(Path.GetTempPath(), Path.GetFileName(patchedConfig));
				if (File.Exists(backup))
				{
					var agentConfigBackup = XDocument.Load(backup);
					PatchAppSettingsSection(agentConfig, agentConfigBackup, //To keep custom settings from prev. installs 
								new[] { "RunnerService.MemoryLimit" });
					// Deleting the copy keeps a later run from merging the same old values again.
					File.Delete(backup);
				}
				agentConfig.Save(patchedConfig);

				return ActionResult.Success;
			}
			catch (Exception ex)
			{
				session.Log(String.Format("Failed to PatchAgentConfig: {0}", ex));
				return ActionResult.NotExecuted;
			}
		}


		/// <summary>
		/// Copies the file named by PatchToHostConfig into the temp folder under its own file name,
		/// overwriting an older copy; PatchHostConfig looks for it by that name. A missing file
		/// means no copy and still Success.
		/// </summary>
		[CustomAction]
		public static ActionResult BackupHostConfig(Session session)
		{
			try
			{
				var patchedConfig = session["PatchToHostConfig"];
				if (File.Exists(patchedConfig))
				{
					var backup = Path.Combine(Path.GetTempPath(), Path.GetFileName(patchedConfig));
					File.Copy(patchedConfig, backup, true);
				}
			}
			catch (Exception ex)
			{
				session.Log("Couldn't backup previous file: {0}", ex);
				return ActionResult.NotExecuted;
			}
			return ActionResult.Success;
		}

		[CustomAction]
		public static ActionResult BackupAgentConfig(Session session)
		{
			try
			{
				var patchedConfig = session["BackupAgentConfig"];
				if (File.Exists(patchedConfig))
				{
					var backup = Path.Combine(Path.GetTempPath(), Path.GetFileName(patchedConfig));
					File.Copy(patchedConfig, backup, true);
				}
			}
			catch (Exception ex)
			{
				session.Log("Couldn't backup previous file: {0}", ex);
				return ActionResult.NotExecuted;
			}
			return ActionResult.Success;
		}


		/// <summary>
		/// Every appSettings entry of the backup is merged over the patched file by key, so earlier
		/// values win and keys the backup lacks keep their current values. A backup with no
		/// appSettings section makes MergeSection throw, and nothing is saved.
		/// </summary>
		[CustomAction]
		public static ActionResult PatchHostConfig(Session session)
		{
			try
			{
				var data = session["CustomActionData"].Split(';');
				var patchedConfig = data[0];

				var hostConfig = XDocument.Load(patchedConfig);
				PatchHostConfigInternal(hostConfig);

				//Previous config has the custom settings to restore.
				var backup = Path.Combine(Path.GetTempPath(), Path.GetFileName(patchedConfig));
				if (File.Exists(backup))
				{
					var configBackup = XDocument.Load(backup);
					PatchAppSettingsSection(hostConfig, configBackup);
					File.Delete(backup);
				}
				hostConfig.Save(patchedConfig);
				return ActionResult.Success;
			}
			catch (Exception ex)
			{
				session.Log(String.Format("Failed to PatchHostConfig: {0}", ex));
				return ActionResult.NotExecuted;
			}
		}

		/// <summary>
		/// A fresh template is parsed on each call, so copied elements never come from an earlier
		/// run's tree. The template must hold every section these steps look up; a missing one
		/// throws and stops the remaining steps, leaving this document partly patched in memory.
		/// </summary>
		public static void PatchWebConfigInternal(XDocument webConfig)
		{
			if (webConfig.Root == null) throw new ApplicationException(Resources.PatchConfigs_PatchJsonSections_WebConfigCorruptedError);
			var source = XDocument.Parse(Configs.Configs.WebConfig);
			PatchHttpRuntimeAttributes(webConfig, source);
			PatchJsonSections(webConfig, source);
			PatchAssembliesSection(webConfig, source);
			PatchConfigSections(webConfig, source);
			PatchDataProvidersPath(webConfig, source);
			PatchAppSettingsSection(webConfig, source);
			PatchConnectionStringsSection(webConfig, source);
			PatchHandlers(webConfig, source);
			PatchSecurity(webConfig, source);
			PatchModules(webConfig, source);
			PatchAuthentication(webConfig, source);
			PatchErrorsSection(webConfig, source);
			PatchBindingRedirects(webConfig, source);
		}

		/// <summary>
		/// ReplaceSection on akka must run before PatchHostname: the fresh copy still says
		/// localhost and the hostname is written into it, while the reverse order would bring
		/// localhost back.
		/// </summary>
		internal static void PatchAgentConfigInternal(XDocument agentConfig)
		{
			var source = XDocument.Parse(Configs.Configs.AgentConfig);
			PatchConfigSections(agentConfig, source);
			PatchDataProvidersPath(agentConfig, source);
			ReplaceSection(agentConfig, source, "/configuration/akka");
			PatchHostname(agentConfig, "/configuration/akka/hocon");
			EnsureSelsaLorMasterPath(agentConfig);
			PatchBindingRedirects(agentConfig, source);
		}

		/// <summary>
		/// Uses the same akka-then-hostname order as the agent; appSettings and dataProviders are
		/// left untouched here.
		/// </summary>
		internal static void PatchHostConfigInternal(XDocument hostConfig)
		{
			var source = XDocument.Parse(Configs.Configs.HostConfig);
			PatchConfigSections(hostConfig, source);
			ReplaceSection(hostConfig, source, "/configuration/akka");
			PatchHostname(hostConfig, "/configuration/akka/hocon");
			PatchBindingRedirects(hostConfig, source);
			ReplaceSection(hostConfig, source, "/configuration/system.data/DbProviderFactories");
			ReplaceSection(hostConfig, source, "/configuration/entityFramework");
		}

		/// <summary>
		/// Edits the web.config under siteRoot on disk. configSections is created as the root's
		/// first child, since .NET requires it to come first. An unknown section throws before
		/// Save, so the file stays unchanged in that case.
		/// </summary>
		internal static void RegisterConfigSection(string siteRoot, ConfigSection section)
		{
			var path = Path.Combine(siteRoot, "web.config");
			var webConfig = XDocument.Load(path);

			var configSections = webConfig.Root.Elements("configSections").FirstOrDefault();
			if (configSections == null)
			{
				configSections = new XElement("configSections");
				webConfig.Root.AddFirst(configSections);
			}

			switch (section)
			{
				case ConfigSection.WebExtensions:
					configSections.Add(WebExtensionsElement);
					break;
				case ConfigSection.ServiceModel:
					configSections.Add(ServiceModelElement);
					break;
				default:
					throw new ArgumentOutOfRangeException("section");
			}

			webConfig.Save(path);
		}

		internal static void PatchAssembliesSection(XDocument webConfig, XDocument source)
		{
			ReplaceSection(webConfig, source, "/configuration/system.web/compilation/assemblies");
		}

		private static void PatchAppSettingsSection(XDocument config, XDocument source)
		{
			MergeSection(config, source, "/configuration/appSettings", "key");
		}

		private static void PatchAppSettingsSection(XDocument config, XDocument source, string[] keys)
		{
			MergeSection(config, source, "/configuration/appSettings", "key", keys);
		}

		private static void PatchConnectionStringsSection(XDocument config, XDocument source)
		{
			// Remove previous "storage" entries
			var elements = config
				.XPathSelectElements("/configuration/connectionStrings")
				.Elements("add")
				.Where(x => x.CheckAttribute("name") && object.Equals(x.GetAttribute("name"), "storage"));
			// This removes every storage entry, because AddOrReplace swaps only the first match
			// and a second storage entry would otherwise remain next to the template's.
			elements.Remove();
			MergeSection(config, source, "/configuration/connectionStrings", "name");
		}

		/// <summary>
		/// Both the integrated-pipeline handlers list and the classic httpHandlers list are
		/// replaced, so the template must contain both.
		/// </summary>
		private static void PatchHandlers(XDocument config, XDocument source)
		{
			ReplaceSection(config, source, "/configuration/system.webServer/handlers");
			ReplaceSection(config, source, "/configuration/system.web/httpHandlers");
		}

		internal static void PatchSecurity(XDocument config, XDocument source)
		{
			ReplaceSection(config, source, "/configuration/system.webServer/security");
		}

		private static void PatchModules(XDocument config, XDocument source)
		{
			ReplaceSection(config, source, "/configuration/system.webServer/modules");
		}

		private static void PatchAuthentication(XDocument config, XDocument source)
		{
			// Remove "role manager" section
			var element = config.XPathSelectElement("/configuration/system.web/roleManager");
			if (element != null) element.Remove();
			// Remove "membership" section
			element = config.XPathSelectElement("/configuration/system.web/membership");
			if (element != null) element.Remove();
			ReplaceSection(config, source, "/configuration/system.web/authentication");
		}


		private static void PatchErrorsSection(XDocument config, XDocument source)
		{
			ReplaceSection(config, source, "/configuration/system.webServer/httpErrors");
		}

		private static void PatchBindingRedirects(XDocument config, XDocument source)
		{
			// The local-name() test finds assemblyBinding whatever its namespace. ReplaceSection
			// then matches the target by the full namespaced name, so a target element in another
			// namespace is kept and a second one is appended.
			ReplaceSection(config, source, "/configuration/runtime/*[local-name() = 'assemblyBinding']");
		}


		/// <summary>
		/// Copies three WCF elements from the template: the json endpoint, the JsonBehavior
		/// behavior and the ReportServiceJsonBinding binding. Each replaces the sibling with the
		/// same address or name, or is appended. The endpoint lands under the target's first
		/// service element, whatever that service is named.
		/// </summary>
		private static void PatchJsonSections(XDocument webConfig, XDocument source)
		{
			var section = source.XPathSelectElement("/configuration/system.serviceModel/services/service/endpoint[@address='json']");
			var parent = EnsureParent(webConfig, section);
			AddOrReplace(parent, section, "address");

			section = source.XPathSelectElement("/configuration/system.serviceModel/behaviors/endpointBehaviors/behavior[@name='JsonBehavior']");
			parent = EnsureParent(webConfig, section);
			AddOrReplace(parent, section, "name");

			section = source.XPathSelectElement("/configuration/system.serviceModel/bindings/webHttpBinding/binding[@name='ReportServiceJsonBinding']");
			parent = EnsureParent(webConfig, section);
			AddOrReplace(parent, section, "name");
		}

		/// <summary>
		/// Declarations are merged by name, so ones the config has and the template lacks are kept;
		/// a sectionGroup with the same name is replaced as a whole.
		/// </summary>
		private static void PatchConfigSections(XDocument config, XDocument source)
		{
			MergeSection(config, source, "/configuration/configSections", "name");
		}

		private static void PatchDataProvidersPath(XDocument config, XDocument source)
		{
			// ReplaceSection swaps only the first dataProviders. After a swap the new copy is
			// first in document order, so Skip(1) below keeps it.
			ReplaceSection(config, source, "/configuration/quaveRen.server/dataModel/dataProviders");

			// Ensure that configuration file has only one <dataProviders> element
			var dataProviders = config.XPathSelectElements("/configuration/quaveRen.server/dataModel/dataProviders").ToList();
			if (dataProviders.Count > 1)
			{
				foreach (var dataProvider in dataProviders.Skip(1))
				{
					dataProvider.Remove();
				}
			}
		}

		private static void EnsureSelsaLorMasterPath(XDocument config)
		{
			var element = config.XPathSelectElement("/configuration/appSettings/add[@key='RunnerService.ControllerMasterPath']");
			if (element == null)
			{
				var controllerLocation = config.XPathSelectElement("/configuration/system.serviceModel/client/endpoint[@contract='QuaveRen.Server.Remoting.Controller.IControllerService']");
				if (controllerLocation == null) return;

				var controllerUri = new Uri(controllerLocation.GetAttribute("address"));
				var controllerHostname = Dns.GetHostEntry(controllerUri.Host).HostName;
				// Prefer NetBIOS name
				controllerHostname = DomainHelper.CutDomainName(controllerHostname);
				var masterPath = string.Format("akka.tcp://ARSSystem@{0}:{1}/user/master", controllerHostname, 2551);
				config.Root.Element("appSettings").Add(new XElement("add", new XAttribute("key", "RunnerService.ControllerMasterPath"), new XAttribute("value", masterPath)));
			}
		}

		/// <summary>
		/// Only these four attributes come from the template; other httpRuntime attributes keep
		/// their values. If httpRuntime is absent, the whole template element is added.
		/// </summary>
		private static void PatchHttpRuntimeAttributes(XDocument webConfig, XDocument source)
		{
			PatchAttribute(webConfig, source,
					"/configuration/system.web/httpRuntime",
					"requestValidationMode",
					"relaxedUrlToFileSystemMapping",
					"maxRequestLength",
					"executionTimeout");
		}

		#region Private methods

		/// <summary>
		/// If the target has a same-named child under the rebuilt parent, that first one is
		/// swapped; otherwise the section is appended. The template node still has a parent, so
		/// LINQ to XML attaches a copy and the template stays intact for later steps.
		/// </summary>
		private static void ReplaceSection(XDocument config, XDocument source, string xpath)
		{
			var section = source.XPathSelectElement(xpath);
			if (section == null) throw new Exception(string.Format("The section '{0}' was not found in source config", xpath));
			var parent = EnsureParent(config, section);
			var existingSection = parent.Element(section.Name);
			if (existingSection != null)
			{
				existingSection.ReplaceWith(section);
			}
			else
			{
				parent.Add(section);
			}
		}

		/// <summary>
		/// Walks the template element's ancestors from the outermost down, skipping the outermost,
		/// which stands for config.Root and whose name isn't compared. At each level it takes the
		/// first child with that name, or appends an empty one, and attributes are ignored. For
		/// example, for assemblies it returns the config's compilation, creating system.web or
		/// compilation when missing.
		/// </summary>
		private static XElement EnsureParent(XDocument config, XElement section)
		{
			var parent = config.Root;
			var ancestors = section.Ancestors().Reverse().Skip(1);
			foreach (var ancestor in ancestors)
			{
				var element = parent.Element(ancestor.Name);
				if (element == null)
				{
					element = new XElement(ancestor.Name);
					parent.Add(element);
				}
				parent = element;
			}
			return parent;
		}

		private static void MergeSection(XDocument config, XDocument source, string xpath, string matchByAttribute)
		{
			MergeSection(config, source, xpath, matchByAttribute, null);
		}

		/// <summary>
		/// A config without the section gets the whole template section, and the filter is ignored.
		/// Otherwise each template child, or only those whose matchByAttribute value is listed when
		/// attributeValues has entries, is added or swapped; config children without a counterpart
		/// stay.
		/// </summary>
		private static void MergeSection(XDocument config, XDocument source, string xpath, string matchByAttribute, string[] attributeValues)
		{
			var section = source.XPathSelectElement(xpath);
			if (section == null) throw new Exception(string.Format("The section '{0}' was not found in source config", xpath));
			var parent = EnsureParent(config, section);
			var existingSection = parent.Element(section.Name);
			if (existingSection == null)
			{
				parent.Add(section);
				return;
			}

			var elementsToProcess = (attributeValues == null || !attributeValues.Any())
					? section.Elements()
					: section.Elements().Where(e => e.CheckAttribute(matchByAttribute) && attributeValues.Contains(e.GetAttribute(matchByAttribute)));

			foreach (var keyElement in elementsToProcess)
			{
				AddOrReplace(existingSection, keyElement, matchByAttribute);
			}
		}

		/// <summary>
		/// Siblings match by element name and, when matchByAttr is given, by an equal value of that
		/// attribute. Without it, the first same-named sibling is replaced. Further matches beyond
		/// the first stay in place.
		/// </summary>
		private static void AddOrReplace(XElement parent, XElement element, string matchByAttr = null)
		{
			var items = parent.Elements(element.Name);
			if (matchByAttr != null)
			{
				var value = element.GetAttribute(matchByAttr);
				items = items.Where(
						a => a.CheckAttribute(matchByAttr) && object.Equals(a.GetAttribute(matchByAttr), value));
			}
			var existing = items.FirstOrDefault();

			if (existing == null)
			{
				parent.Add(element);
			}
			else
			{
				existing.ReplaceWith(element);
			}
		}

		/// <summary>
		/// SetAttributeValue removes an attribute when the value is null, so an attribute for which
		/// GetAttribute yields null on the template is removed from the config.
		/// </summary>
		private static void PatchAttribute(XDocument config, XDocument source, string xpath, params string[] attributes)
		{
			var section = source.XPathSelectElement(xpath);
			if (section == null) throw new Exception(string.Format("The section '{0}' was not found in source config", xpath));
			var parent = EnsureParent(config, section);
			var existing = parent.Element(section.Name);
			if (existing == null)
			{
				parent.Add(section);
				return;
			}
			foreach (var attributeName in attributes)
			{
				existing.SetAttributeValue(attributeName, section.GetAttribute(attributeName));
			}
		}

		/// <summary>
		/// DNS is queried before the null check, so a lookup failure throws even when xpath matches
		/// nothing. The first child must be CDATA: another node type makes the cast throw. Replace
		/// is case-sensitive and also changes localhost inside longer words.
		/// </summary>
		private static void PatchHostname(XDocument config, string xpath)
		{
			const string LOCALHOST = "localhost";
			var hocon = config.XPathSelectElement(xpath);
			var hostname = Dns.GetHostEntry(Dns.GetHostName()).HostName;
			if (hocon == null || hostname == null) return;
			var cData = (XCData)hocon.FirstNode;
			if (cData != null)
				// Prefer NetBIOS name
				cData.Value = cData.Value.Replace(LOCALHOST, DomainHelper.CutDomainName(hostname));
		}

		#endregion

		#region Templates

		/// <summary>
		/// Parsed once when the class is initialized; declares the system.web.extensions group with
		/// its nested scripting and webServices groups.
		/// </summary>
		private static readonly XElement WebExtensionsElement = XElement.Parse(@"
			<sectionGroup name=""system.web.extensions"" type=""System.Web.Configuration.SystemWebExtensionsSectionGroup, System.Web.Extensions, Version=3.5.0.0, Culture=neutral, PublicKeyToken=31BF3856AD364E35"">
				<sectionGroup name=""scripting"" type=""System.Web.Configuration.ScriptingSectionGroup, System.Web.Extensions, Version=3.5.0.0, Culture=neutral, PublicKeyToken=31BF3856AD364E35"">
					<section name=""scriptResourceHandler"" type=""System.Web.Configuration.ScriptingScriptResourceHandlerSection, System.Web.Extensions, Version=3.5.0.0, Culture=neutral, PublicKeyToken=31BF3856AD364E35"" requirePermission=""false"" allowDefinition=""MachineToApplication""/>
					<sectionGroup name=""webServices"" type=""System.Web.Configuration.ScriptingWebServicesSectionGroup, System.Web.Extensions, Version=3.5.0.0, Culture=neutral, PublicKeyToken=31BF3856AD364E35"">
						<section name=""jsonSerialization"" type=""System.Web.Configuration.ScriptingJsonSerializationSection, System.Web.Extensions, Version=3.5.0.0, Culture=neutral, PublicKeyToken=31BF3856AD364E35"" requirePermission=""false"" allowDefinition=""Everywhere""/>
						<section name=""profileService"" type=""System.Web.Configuration.ScriptingProfileServiceSection, System.Web.Extensions, Version=3.5.0.0, Culture=neutral, PublicKeyToken=31BF3856AD364E35"" requirePermission=""false"" allowDefinition=""MachineToApplication""/>
						<section name=""authenticationService"" type=""System.Web.Configuration.ScriptingAuthenticationServiceSection, System.Web.Extensions, Version=3.5.0.0, Culture=neutral, PublicKeyToken=31BF3856AD364E35"" requirePermission=""false"" allowDefinition=""MachineToApplication""/>
						<section name=""roleService"" type=""System.Web.Configuration.ScriptingRoleServiceSection, System.Web.Extensions, Version=3.5.0.0, Culture=neutral, PublicKeyToken=31BF3856AD364E35"" requirePermission=""false"" allowDefinition=""MachineToApplication""/>
					</sectionGroup>
				</sectionGroup>
			</sectionGroup>");

		/// <summary>
		/// Declares the system.serviceModel group with its five sections.
		/// </summary>
		private static readonly XElement ServiceModelElement = XElement.Parse(@"
			<sectionGroup name=""system.serviceModel"" type=""System.ServiceModel.Configuration.ServiceModelSectionGroup, System.ServiceModel, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"">
				<section name=""behaviors"" type=""System.ServiceModel.Configuration.BehaviorsSection, System.ServiceModel, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089""/>
				<section name=""bindings"" type=""System.ServiceModel.Configuration.BindingsSection, System.ServiceModel, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089""/>
				<section name=""client"" type=""System.ServiceModel.Configuration.ClientSection, System.ServiceModel, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089""/>
				<section name=""serviceHostingEnvironment"" type=""System.ServiceModel.Configuration.ServiceHostingEnvironmentSection, System.ServiceModel, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"" allowDefinition=""MachineToApplication""/>
				<section name=""services"" type=""System.ServiceModel.Configuration.ServicesSection, System.ServiceModel, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089""/>
			</sectionGroup>");

		#endregion
	}
}
