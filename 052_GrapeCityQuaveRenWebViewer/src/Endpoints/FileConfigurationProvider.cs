/*
 * Reads an XML configuration file and exposes its markup as text. The static constructor works out
 * the path once, from the web host root or else the entry assembly's folder. Each instance then
 * makes that path absolute and loads the file under a read-permission assert. The handled failures
 * give an empty string rather than an exception.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Xml;
using System.Security;
using System.Security.Permissions;
using GrapeCity.QuaveRen.Configuration;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal class FileConfigurationProvider : IConfigurationProvider
	{
		private const string _defaultConfigFileName = "GrapeCity.QuaveRen.config";
		private static string _configFile = string.Empty;
		private string _configuration;
		static FileConfigurationProvider()
		{
			_configFile = string.Empty;
			AssertionHelper.ExecuteWithMemberAccessAssert(c => _configFile = GetConfigFilePath());
		}

		public FileConfigurationProvider()
		{
			_configuration = string.Empty;
			// An empty path skips loading, so Content stays empty.
			if (string.IsNullOrEmpty(_configFile))
				return;

			var configFile = _configFile;
			// we work with relative paths (relative to current folder).
			try
			{
				// A relative path is resolved against the process's current directory.
				if (!Path.IsPathRooted(configFile))
					configFile = Path.Combine(Directory.GetCurrentDirectory(), _configFile);

			}
			catch (Exception)
			{
				Trace.TraceWarning("Unable to find file '" + configFile + "'");
				return;
			}
			
			AssertionHelper.ExecuteWithAssert(
				new FileIOPermission(FileIOPermissionAccess.Read, configFile),
				c => _configuration = LoadFile(configFile));
		}
		
		private static string LoadFile(string configFile)
		{
			Trace.TraceInformation("Loading configuration file '" + configFile + "'");
			try
			{
				if (!File.Exists(configFile))
				{
					Trace.TraceWarning("Unable to find file '" + configFile + "'");
					return string.Empty;
				}

				var doc = new XmlDocument();
				doc.Load(configFile);
				Trace.TraceInformation("Loading complete for configuration file '" + configFile + "'");
				// The file is parsed before its markup is returned, so a malformed file lands in
				// the XmlException catch and yields an empty string.
				return doc.OuterXml;
			}
			catch (DirectoryNotFoundException)
			{
			}
			catch (FileNotFoundException)
			{
			}
			catch (XmlException)
			{
			}
			catch (SecurityException)
			{
			}

			return string.Empty;
		}

		private static string GetConfigFilePath()
		{
			var rootPath = string.Empty;
			try
			{
				rootPath = System.Web.Hosting.HostingEnvironment.MapPath("/");

				// If the host gives no root, the entry assembly's folder is used. If both are
				// missing, the bare file name is returned as a relative path.
				if (string.IsNullOrEmpty(rootPath))
				{
					var assembly = System.Reflection.Assembly.GetEntryAssembly();
					if (assembly != null)
						rootPath = Path.GetDirectoryName(assembly.Location);
				}

				rootPath = rootPath ?? string.Empty;
			}
			catch (ArgumentException)
			{
				return string.Empty;
			}
			catch (SecurityException)
			{
				return string.Empty;
			}

			return Path.Combine(rootPath, _defaultConfigFileName);
		}

		public string Content => _configuration;

		public static bool? GetConfigFlag(string key)
		{
			// Returns null when the key is missing or not a boolean, so callers can tell unset
			// from false.
			if (bool.TryParse(new ReportingConfiguration(new FileConfigurationProvider())?.Settings[key], out var result))
				return result;
			return null;
		}
	}
}
