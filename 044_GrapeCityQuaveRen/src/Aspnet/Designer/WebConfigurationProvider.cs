using GrapeCity.QuaveRen.Configuration;
using System;
using System.IO;
using System.Reflection;
using System.Security;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Web.Hosting;
using System.Xml;

namespace GrapeCity.QuaveRen.Aspnet.Designer
{
	class WebConfigurationProvider : IConfigurationProvider
	{
		const string CONFIG_FILE = "GrapeCity.QuaveRen.config";
		private static string ConfigFilePath;

		#region Public Constructors

		static WebConfigurationProvider()
		{
			// However, to have access to the path to configuration file, we need to access the
			// HostingEnvironment property during static initialization.
			ConfigFilePath = string.Empty;
			// The path is worked out once per process, with a member-access assert; if it fails it
			// stays empty and every instance then has empty content.
			AssertionHelper.ExecuteWithMemberAccessAssert(access => ConfigFilePath = GetConfigFilePath());
		}

		#endregion Public Constructors

		#region Private Fields

		string _reportingConfigurationXml = string.Empty;

		#endregion Private Fields

		#region Public Constructors

		public WebConfigurationProvider()
		{
			// With no known path the content stays empty instead of throwing.
			if (string.IsNullOrEmpty(ConfigFilePath))
				return;

			string configFile = ConfigFilePath;

			//protect against bad path value in web.config
			try
			{
				// A relative path is resolved against the current directory, and a path that
				// cannot be parsed leaves the content empty.
				if (!Path.IsPathRooted(configFile))
					configFile = Path.Combine(Directory.GetCurrentDirectory(), ConfigFilePath);
			}
			catch (Exception)
			{
				return;
			}

			//when running in a web context, ensure permission to access the file
			//has been authorized for ASP.Net impersonated (by specifying code access authority)
			FileIOPermission permission = new FileIOPermission(
				FileIOPermissionAccess.Read,
				AccessControlActions.View,
				configFile);

			// The read runs under a read assert on this one file only.
			AssertionHelper.ExecuteWithAssert(permission, access => _reportingConfigurationXml = LoadConfigFile(configFile));
		}

		#endregion Public Constructors

		#region Public Interface Implementations

		public string Content
		{
			get { return _reportingConfigurationXml; }
		}

		#endregion Public Interface Implementations

		#region Private Static Methods

		static string LoadConfigFile(string configFile)
		{
			try
			{
				// if the file doesn't exists then
				// there is nothing to load here
				if (!File.Exists(configFile))
					return string.Empty;

				// load XML initialization document
				XmlDocument configDoc = new XmlDocument();
				// With no resolver, external entities and DTDs are never fetched while the file
				// loads.
				configDoc.XmlResolver = null;
				configDoc.Load(configFile);
				// return only the XML content of this file, having pulled in any config
				//	sections deferred in our document
				return configDoc.OuterXml;
			}
			catch (XmlException)
			{ /* progress quietly */ }
			catch (SecurityException)
			{ /* progress quietly */ }
			// A missing file, bad XML or a denied read all give an empty string, so configuration
			// is optional.
			return string.Empty;
		}

		static string GetConfigFilePath()
		{
			// protect against bad config values
			string configDir = string.Empty;
			try
			{
				// MapPath returns null outside a web host; the folder of the entry assembly is
				// tried next, then an empty folder.
				configDir = HostingEnvironment.MapPath("/");

				// if we're not running in a web context


				if (configDir == null)
				{
					// check for VS design mode (HostingEnvironment not configured)
					Assembly entryAssembly = Assembly.GetEntryAssembly();
					if (entryAssembly != null)
						configDir = Path.GetDirectoryName(entryAssembly.Location);
				}

				if (configDir == null)
					configDir = string.Empty;
			}
			catch (ArgumentException)
			{
				return string.Empty;
			}
			catch (SecurityException)
			{
				return string.Empty;
			}

			return Path.Combine(configDir, CONFIG_FILE);
		}

		#endregion Private Static Methods

		public static bool? GetConfigFlag(string key)
		{
			// A missing setting or text that is not "true" or "false" gives null; the file is read
			// again on every call.
			if (bool.TryParse(new ReportingConfiguration(new WebConfigurationProvider()).Settings[key], out var isEnabled))
			{
				return isEnabled;
			}
			return null;
		}
	}
}
