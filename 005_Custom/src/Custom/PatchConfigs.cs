/*
 * Windows Installer custom actions that rewrite the product's XML config files in place.
 * PatchWebConfig, PatchAgentConfig and PatchHostConfig read a target path from CustomActionData,
 * load the file, overlay sections from an embedded template parsed from Configs.Configs, and save
 * only after every step has succeeded. BackupHostConfig and BackupAgentConfig copy the existing
 * file into the temp folder under its own file name. The matching patch action later finds that
 * copy by the same name, merges appSettings back from it and deletes it, so a backup must run
 * before the file is replaced. All section work goes through ReplaceSection, MergeSection or
 * PatchAttribute, which create missing parent elements via EnsureParent.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using System.Xml.XPath;
using Custom.Configs;
using Microsoft.Deployment.WindowsInstaller;

namespace Custom {
	public static class PatchConfigs {
		/// <summary>
		/// Logs each feature and component with its current and requested state. Any exception is
		/// logged and swallowed, so this action always returns Success and never stops the install.
		/// </summary>
		[CustomAction]
		public static ActionResult DiagnosticCustomAction(Session session) {
			try {
				foreach (var fi in session.Features) {
					session.Log("FEATURE fi.Name=" + fi.Name + " fi.CurrentState=" + fi.CurrentState + " fi.RequestState=" + fi.RequestState);
				}
				foreach (var ci in session.Components) {
					session.Log("COMPONENT ci.Name=" + ci.Name + " ci.CurrentState=" + ci.CurrentState + " ci.RequestState=" + ci.RequestState);
				}
			} catch (Exception e) {
				session.Log(e.ToString());
			}
			return ActionResult.Success;
		}

		/// <summary>
		/// CustomActionData is split on ';': field 0 is the web.config path and field 2 a flag read
		/// with Convert.ToBoolean; field 1 is not read here. With fewer than three fields, or a
		/// false flag, the file is left untouched. Text other than true or false makes
		/// Convert.ToBoolean throw, which is logged and returns Failure.
		/// </summary>
		[CustomAction]
		public static ActionResult PatchWebConfig(Session session) {
			try {
				var data = session["CustomActionData"].Split(';');
				var webConfigPath = data[0];
				var mitigateEncryptionVulnerability = data.Length > 2 && Convert.ToBoolean(data[2]);
				if (mitigateEncryptionVulnerability) {
					var webConfig = XDocument.Load(webConfigPath);
					PatchWebConfigInternal(webConfig);
					webConfig.Save(webConfigPath);
				}
				return ActionResult.Success;
			} catch (Exception e) {
				session.Log(string.Format("Failed to PatchWebConfig: {0}", e));
				return ActionResult.Failure;
			}
		}

		/// <summary>
		/// Overlays the agent template, then restores user settings from the temp copy written by
		/// BackupAgentConfig. Only the RunnerService.MemoryLimit entry is taken from that copy, so
		/// its value overrides the template's while every other key keeps what the patch produced.
		/// </summary>
		[CustomAction]
		public static ActionResult PatchAgentConfig(Session session) {
			try {
				var data = session["CustomActionData"].Split(';');
				var agentConfigPath = data[0];
				var agentConfig = XDocument.Load(agentConfigPath);
				PatchAgentConfigInternal(agentConfig);
				// The backup is looked up by file name alone in the temp folder, so it must match
				// the name BackupAgentConfig used when copying.
				var agentConfigBackupPath = Path.Combine(Path.GetTempPath(), Path.GetFileName(agentConfigPath));
				if (File.Exists(agentConfigBackupPath)) {
					//restore custom user settings: patch last agent config backup 
					var previousAgentConfig = XDocument.Load(agentConfigBackupPath);
					PatchAppSettingsSection(agentConfig, previousAgentConfig, new[] {"RunnerService.MemoryLimit"});
					// Deleting the copy after use keeps a later run from merging it again.
					File.Delete(agentConfigBackupPath);
				}
				agentConfig.Save(agentConfigPath);
				return ActionResult.Success;
			} catch (Exception e) {
				session.Log(string.Format("Failed to PatchAgentConfig: {0}", e));
				return ActionResult.Failure;
			}
		}

		/// <summary>
		/// Copies the file named by the PatchToHostConfig property into the temp folder,
		/// overwriting any earlier copy; a missing file is not an error and still returns Success.
		/// </summary>
		[CustomAction]
		public static ActionResult BackupHostConfig(Session session) {
			try {
				var pathToBackup = session["PatchToHostConfig"];
				if (File.Exists(pathToBackup)) {
					string path = Path.Combine(Path.GetTempPath(), Path.GetFileName(pathToBackup));
					File.Copy(pathToBackup, path, true);
				}
				return ActionResult.Success;
			} catch (Exception ex) {
				session.Log("Couldn't backup previous file: {0}", ex);
				return ActionResult.Failure;
			}
		}

		/// <summary>
		/// Same as BackupHostConfig, but the path comes from the BackupAgentConfig property.
		/// </summary>
		[CustomAction]
		public static ActionResult BackupAgentConfig(Session session) {
			try {
				var pathToBackup = session["BackupAgentConfig"];
				if (File.Exists(pathToBackup)) {
					string path = Path.Combine(Path.GetTempPath(), Path.GetFileName(pathToBackup));
					File.Copy(pathToBackup, path, true);
				}
				return ActionResult.Success;
			} catch (Exception ex) {
				session.Log("Couldn't backup previous file: {0}", ex);
				return ActionResult.Failure;
			}
		}

		/// <summary>
		/// Unlike the agent case, every appSettings entry in the backup replaces or adds the entry
		/// with the same key, while keys found only in the patched file remain.
		/// </summary>
		[CustomAction]
		public static ActionResult PatchHostConfig(Session session) {
			try {
				var data = session["CustomActionData"].Split(';');
				var hostConfigPath = data[0];
				var hostConfig = XDocument.Load(hostConfigPath);
				PatchHostConfigInternal(hostConfig);
				var hostConfigBackupPath = Path.Combine(Path.GetTempPath(), Path.GetFileName(hostConfigPath));
				if (File.Exists(hostConfigBackupPath)) {
					//restore custom user settings: patch last host config backup 
					var previousHostConfig = XDocument.Load(hostConfigBackupPath);
					PatchAppSettingsSection(hostConfig, previousHostConfig);
					File.Delete(hostConfigBackupPath);
				}
				hostConfig.Save(hostConfigPath);
				return ActionResult.Success;
			} catch (Exception e) {
				session.Log(string.Format("Failed to PatchHostConfig: {0}", e));
				return ActionResult.Failure;
			}
		}

		/// <summary>
		/// A missing root is rejected first. Each following step overlays one part of the web
		/// template on the same document, and a step whose section is absent from the template
		/// throws, so the caller never saves the partly changed document.
		/// </summary>
		public static void PatchWebConfigInternal(XDocument webConfig) {
			if (webConfig.Root == null)
				throw new ApplicationException(Resources.PatchConfigs_PatchJsonSections_WebConfigCorruptedError);
			var patchConfig = XDocument.Parse(Configs.Configs.WebConfig);
			PatchHttpRuntimeAttributes(webConfig, patchConfig);
			PatchJsonSections(webConfig, patchConfig);
			PatchAssembliesSection(webConfig, patchConfig);
			PatchConfigSections(webConfig, patchConfig);
			PatchDataProvidersPath(webConfig, patchConfig);
			PatchAppSettingsSection(webConfig, patchConfig);
			PatchConnectionStringsSection(webConfig, patchConfig);
			PatchHandlers(webConfig, patchConfig);
			PatchSecurity(webConfig, patchConfig);
			PatchModules(webConfig, patchConfig);
			PatchAuthentication(webConfig, patchConfig);
			PatchErrorsSection(webConfig, patchConfig);
			PatchBindingRedirects(webConfig, patchConfig);
		}

		/// <summary>
		/// PatchHostname must run after the akka section is replaced, because it edits the hocon
		/// text just copied from the template. The controller master path is added before
		/// PatchAgentConfig restores the backup.
		/// </summary>
		internal static void PatchAgentConfigInternal(XDocument agentConfig) {
			var patchConfig = XDocument.Parse(Configs.Configs.AgentConfig);
			PatchConfigSections(agentConfig, patchConfig);
			PatchDataProvidersPath(agentConfig, patchConfig);
			ReplaceSection(agentConfig, patchConfig, "/configuration/akka");
			PatchHostname(agentConfig, "/configuration/akka/hocon");
			EnsureSelsaLorMasterPath(agentConfig);
			PatchBindingRedirects(agentConfig, patchConfig);
		}

		/// <summary>
		/// Same order as the agent patch, with PatchHostname after the akka replacement. The
		/// DbProviderFactories and entityFramework sections are also taken whole from the template.
		/// </summary>
		internal static void PatchHostConfigInternal(XDocument hostConfig) {
			var patchConfig = XDocument.Parse(Configs.Configs.HostConfig);
			PatchConfigSections(hostConfig, patchConfig);
			ReplaceSection(hostConfig, patchConfig, "/configuration/akka");
			PatchHostname(hostConfig, "/configuration/akka/hocon");
			PatchBindingRedirects(hostConfig, patchConfig);
			ReplaceSection(hostConfig, patchConfig, "/configuration/system.data/DbProviderFactories");
			ReplaceSection(hostConfig, patchConfig, "/configuration/entityFramework");
		}

		/// <summary>
		/// Loads web.config under siteRoot and creates configSections as the root's first child
		/// when it is absent, since .NET configuration requires it there. No check is made for an
		/// existing group of the same name, so each call appends one more. An unhandled enum value
		/// throws before anything is saved.
		/// </summary>
		internal static void RegisterConfigSection(string siteRoot, ConfigSection section) {
			var configPath = Path.Combine(siteRoot, "web.config");
			var webConfig = XDocument.Load(configPath);
			var configSections = webConfig.Root.Elements("configSections").FirstOrDefault();
			if (configSections == null) {
				configSections = new XElement("configSections");
				webConfig.Root.AddFirst(configSections);
			}
			switch (section) {
				case ConfigSection.WebExtensions:
					configSections.Add(WebExtensionsElement);
					break;
				case ConfigSection.ServiceModel:
					configSections.Add(ServiceModelElement);
					break;
				default:
					throw new ArgumentOutOfRangeException("section");
			}
			webConfig.Save(configPath);
		}

		internal static void PatchAssembliesSection(XDocument webConfig, XDocument source) {
			ReplaceSection(webConfig, source, "/configuration/system.web/compilation/assemblies");
		}

		/// <summary>
		/// Every source entry replaces the config entry with the same key or is appended.
		/// </summary>
		private static void PatchAppSettingsSection(XDocument config, XDocument source) {
			MergeSection(config, source, "/configuration/appSettings", "key");
		}

		/// <summary>
		/// Same merge, limited to entries whose key is listed in keys; a null or empty array merges
		/// them all.
		/// </summary>
		private static void PatchAppSettingsSection(XDocument config, XDocument source, string[] keys) {
			MergeSection(config, source, "/configuration/appSettings", "key", keys);
		}
		
		/// <summary>
		/// Any existing storage entry is dropped first, so after the merge only the source's
		/// storage entry, if it has one, is present; other connection strings merge by name.
		/// </summary>
		private static void PatchConnectionStringsSection(XDocument config, XDocument source) {
			//add before merge to remove default connection string from source
			var connectionStrings = config.XPathSelectElement("/configuration/connectionStrings");
			if (connectionStrings != null)
				connectionStrings.Elements("add").Where(x=> x.CheckAttribute("name") && x.GetAttribute("name") == "storage").Remove();
			MergeSection(config, source, "/configuration/connectionStrings", "name");
		}

		private static void PatchHandlers(XDocument config, XDocument source) {
			ReplaceSection(config, source, "/configuration/system.webServer/handlers");
			ReplaceSection(config, source, "/configuration/system.web/httpHandlers");
		}

		internal static void PatchSecurity(XDocument config, XDocument source) {
			ReplaceSection(config, source, "/configuration/system.webServer/security");
		}

		private static void PatchModules(XDocument config, XDocument source) {
			ReplaceSection(config, source, "/configuration/system.webServer/modules");
		}

		/// <summary>
		/// Only the first roleManager and membership elements are removed, not replaced;
		/// authentication is then taken whole from the source.
		/// </summary>
		private static void PatchAuthentication(XDocument config, XDocument source) {
			var roleManager = config.XPathSelectElement("/configuration/system.web/roleManager");
			if (roleManager != null)
				roleManager.Remove();
			var membership = config.XPathSelectElement("/configuration/system.web/membership");
			if (membership != null)
				membership.Remove();
			ReplaceSection(config, source, "/configuration/system.web/authentication");
		}

		private static void PatchErrorsSection(XDocument config, XDocument source) {
			ReplaceSection(config, source, "/configuration/system.webServer/httpErrors");
		}

		/// <summary>
		/// local-name() matches assemblyBinding whatever its XML namespace, which a plain element
		/// step would not.
		/// </summary>
		private static void PatchBindingRedirects(XDocument config, XDocument source) {
			ReplaceSection(config, source, "/configuration/runtime/*[local-name() = 'assemblyBinding']");
		}

		/// <summary>
		/// Adds or replaces three WCF elements from the template: the json endpoint, matched by
		/// address, and the JsonBehavior behavior and ReportServiceJsonBinding binding, matched by
		/// name. EnsureParent builds missing ancestors by name only, so a newly created service
		/// element gets none of the template service's attributes.
		/// </summary>
		private static void PatchJsonSections(XDocument webConfig, XDocument source) {
			var endpoint = source.XPathSelectElement("/configuration/system.serviceModel/services/service/endpoint[@address='json']");
			var parent = EnsureParent(webConfig, endpoint);
			AddOrReplace(parent, endpoint, "address");
			var behavior =
				source.XPathSelectElement("/configuration/system.serviceModel/behaviors/endpointBehaviors/behavior[@name='JsonBehavior']");
			parent = EnsureParent(webConfig, behavior);
			AddOrReplace(parent, behavior, "name");
			var binding =
				source.XPathSelectElement(
					"/configuration/system.serviceModel/bindings/webHttpBinding/binding[@name='ReportServiceJsonBinding']");
			parent = EnsureParent(webConfig, binding);
			AddOrReplace(parent, binding, "name");
		}

		private static void PatchConfigSections(XDocument config, XDocument source) {
			MergeSection(config, source, "/configuration/configSections", "name");
		}

		private static void PatchDataProvidersPath(XDocument config, XDocument source) {
			ReplaceSection(config, source, "/configuration/quaveRen.server/dataModel/dataProviders");
			//удаляем вторую, если есть
			var dataProviders = config.XPathSelectElements("/configuration/quaveRen.server/dataModel/dataProviders").ToList();
			if (dataProviders.Count <= 1) return;
			foreach (var dataProvider in dataProviders.Skip(1)) {
				dataProvider.Remove();
			}
		}

		private static void EnsureSelsaLorMasterPath(XDocument config) {
			var runnerParameterExists = config.XPathSelectElement("/configuration/appSettings/add[@key='RunnerService.ControllerMasterPath']") != null;
			var definition = config.XPathSelectElement(
				"/configuration/system.serviceModel/client/endpoint[@contract='QuaveRen.Server.Remoting.Controller.IControllerService']");
			if (runnerParameterExists || definition == null)
				return;
			var address = new Uri(definition.GetAttribute("address"));
			string fromHostName = Dns.GetHostEntry(address.Host).HostName;
			fromHostName = DomainHelper.CutDomainName(fromHostName);
			string remoteMasterActorPath = string.Format("akka.tcp://ARSSystem@{0}:2551/user/master", fromHostName);
			config.Root.Element("appSettings")
				.Add(new XElement("add", new XAttribute("key", "RunnerService.ControllerMasterPath"), new XAttribute("value", remoteMasterActorPath)));
		}

		/// <summary>
		/// Only these four httpRuntime attributes are copied onto an existing element, and its
		/// other attributes stay. If the element is missing, the template's whole element is added
		/// instead.
		/// </summary>
		private static void PatchHttpRuntimeAttributes(XDocument webConfig, XDocument source) {
			PatchAttribute(webConfig, source, "/configuration/system.web/httpRuntime",
				new[] {"requestValidationMode", "relaxedUrlToFileSystemMapping", "maxRequestLength", "executionTimeout"});
		}

		/// <summary>
		/// Uses the first source match at xpath and swaps it for the first same-named child of the
		/// matching config parent, or appends it when there is none. A missing source section
		/// throws, which the calling action logs and returns as Failure.
		/// </summary>
		private static void ReplaceSection(XDocument config, XDocument source, string xpath) {
			var section = source.XPathSelectElement(xpath);
			if (section == null) {
				throw new Exception(string.Format("The section '{0}' was not found in source config", xpath));
			}
			var parent = EnsureParent(config, section);
			var existingSection = parent.Element(section.Name);
			if (existingSection != null) {
				existingSection.ReplaceWith(section);
			} else {
				parent.Add(section);
			}
		}

		/// <summary>
		/// Walks the source element's ancestors from the top down, skipping the outermost because
		/// it stands for config.Root. At each level it takes the first child with that name or
		/// creates an empty one. For /configuration/system.web/compilation/assemblies the walk
		/// skips configuration, ensures system.web and then compilation, and returns compilation.
		/// </summary>
		private static XElement EnsureParent(XDocument config, XElement section) {
			var currentParent = config.Root;
			foreach (var ancestor in section.Ancestors().Reverse().Skip(1)) {
				var newParent = currentParent.Element(ancestor.Name);
				if (newParent == null) {
					newParent = new XElement(ancestor.Name);
					currentParent.Add(newParent);
				}
				currentParent = newParent;
			}
			return currentParent;
		}

		private static void MergeSection(XDocument config, XDocument source, string xpath, string matchByAttribute) {
			MergeSection(config, source, xpath, matchByAttribute, null);
		}

		/// <summary>
		/// With no section at that place in config, the whole source section is added. Otherwise
		/// each selected source child is matched into the existing section by matchByAttribute, and
		/// entries present only in config are kept. With keys {RunnerService.MemoryLimit}, only
		/// that one entry is merged.
		/// </summary>
		private static void MergeSection(XDocument config, XDocument source, string xpath, string matchByAttribute, string[] attributeValues) {
			var section = source.XPathSelectElement(xpath);
			if (section == null) {
				throw new Exception(string.Format("The section '{0}' was not found in source config", xpath));
			}
			var parent = EnsureParent(config, section);
			var existingSection = parent.Element(section.Name);
			if (existingSection == null) {
				parent.Add(section);
				return;
			}
			var elements = attributeValues != null && attributeValues.Any() ? section.Elements().Where(e =>
				e.CheckAttribute(matchByAttribute) && attributeValues.Contains(e.GetAttribute(matchByAttribute))) : section.Elements();
			foreach (var element in elements) {
				AddOrReplace(existingSection, element, matchByAttribute);
			}
		}

		/// <summary>
		/// Replaces the first same-named child of parent whose matchByAttr value equals element's,
		/// or the first same-named child when matchByAttr is null; with no match, element is
		/// appended.
		/// </summary>
		private static void AddOrReplace(XElement parent, XElement element, string matchByAttr = null) {
			var elements = parent.Elements(element.Name);
			if (matchByAttr != null) {
				var attr = element.GetAttribute(matchByAttr);
				elements = elements.Where(a => a.CheckAttribute(matchByAttr) && Equals(a.GetAttribute(matchByAttr), attr));
			}

			var existing = elements.FirstOrDefault();
			if (existing == null) {
				parent.Add(element);
				return;
			}
			existing.ReplaceWith(element);
		}

		private static void PatchAttribute(XDocument config, XDocument source, string xpath, params string[] attributes) {
			var section = source.XPathSelectElement(xpath);
			if (section == null) {
				throw new Exception(string.Format("The section '{0}' was not found in source config", xpath));
			}

			var parent = EnsureParent(config, section);
			var existingSection = parent.Element(section.Name);
			if (existingSection == null) {
				parent.Add(section);
				return;
			}
			foreach (var attribute in attributes) {
				existingSection.SetAttributeValue(attribute, section.GetAttribute(attribute));
			}
		}

		/// <summary>
		/// Replaces each occurrence of localhost in the hocon element's first child, read as CDATA,
		/// with the local DNS host name passed through DomainHelper.CutDomainName. The DNS lookup
		/// runs even when no hocon element exists.
		/// </summary>
		private static void PatchHostname(XDocument config, string xpath) {
			var hocon = config.XPathSelectElement(xpath);
			var entry = Dns.GetHostEntry(Dns.GetHostName()).HostName;
			if (hocon == null || entry == null)
				return;
			var data = (XCData)hocon.FirstNode;
			if (data != null) data.Value = data.Value.Replace("localhost", DomainHelper.CutDomainName(entry));
		}

		/// <summary>
		/// sectionGroup declaration that RegisterConfigSection appends for
		/// ConfigSection.WebExtensions.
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
		/// sectionGroup declaration that RegisterConfigSection appends for
		/// ConfigSection.ServiceModel.
		/// </summary>
		private static readonly XElement ServiceModelElement = XElement.Parse(@"
			<sectionGroup name=""system.serviceModel"" type=""System.ServiceModel.Configuration.ServiceModelSectionGroup, System.ServiceModel, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"">
				<section name=""behaviors"" type=""System.ServiceModel.Configuration.BehaviorsSection, System.ServiceModel, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089""/>
				<section name=""bindings"" type=""System.ServiceModel.Configuration.BindingsSection, System.ServiceModel, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089""/>
				<section name=""client"" type=""System.ServiceModel.Configuration.ClientSection, System.ServiceModel, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089""/>
				<section name=""serviceHostingEnvironment"" type=""System.ServiceModel.Configuration.ServiceHostingEnvironmentSection, System.ServiceModel, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"" allowDefinition=""MachineToApplication""/>
				<section name=""services"" type=""System.ServiceModel.Configuration.ServicesSection, System.ServiceModel, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089""/>
			</sectionGroup>");
	}
}
