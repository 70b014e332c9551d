/*
 * Finds a configuration file, loads it as XML and exposes the result as text through Content. The
 * static constructor resolves the path once per process. It tries the primary file name first and
 * then the fallback name. For each name it probes the ASP.NET application root, the entry, calling
 * and executing assemblies' folders, and finally an install directory read from the registry. Each
 * instance then turns a relative path into an absolute one against the current directory and reads
 * the file. Any lookup or load failure leaves Content as an empty string.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using static GrapeCity.QuaveRen.Internal.rw;

namespace GrapeCity.QuaveRen.Configuration
{
	/// <summary>
	/// Provides an instance of XmlDocument that contains all authored configuration.
	/// </summary>
	public class DefaultConfigurationProvider : IConfigurationProvider
	{
		private const string ConfigFileName = "QuaveRen.config";
		private const string ConfigFileNameFallBack = "GrapeCity.QuaveRen.config";
        internal const string SystemWebFullName = "System.Web,Version=4.0.0.0,Culture=neutral,PublicKeyToken=b03f5f7f11d50a3a";
		private static readonly string? _configFilePath = String.Empty;

		[SuppressMessage("ReSharper", "ExceptionNotDocumented")]
		static DefaultConfigurationProvider()
		{
			// GetConfigFilePath returns an empty string when nothing is found, and File.Exists is
			// false for that, so the fallback name is tried next; if neither exists the path stays
			// empty.
			_configFilePath = GetConfigFilePath(ConfigFileName);

			if (!File.Exists(_configFilePath))
				_configFilePath = GetConfigFilePath(ConfigFileNameFallBack);
		}

		private string _reportingConfigurationXml = String.Empty;

		[SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        public DefaultConfigurationProvider()
        {
            // An empty path means no candidate file existed, so Content stays empty and no disk
            // access happens.
            if (String.IsNullOrEmpty(_configFilePath)) return;
			string configFile = _configFilePath;

            // Any exception from the rooted check or the combine leaves Content empty instead of
            // failing construction.
            try
            {
                if (!Path.IsPathRooted(configFile))
                    configFile = Path.Combine(Directory.GetCurrentDirectory(), _configFilePath);
            }
            catch (Exception)
            {
                return;
            }

            _reportingConfigurationXml = LoadConfigFile(configFile);
		}

        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        private static string LoadConfigFile(string configFile)
		{
			try
			{
				// A missing file, malformed XML or a security error each yield an empty string;
				// other exceptions, such as I/O errors, are not caught here.
				if (!File.Exists(configFile))
					return String.Empty;

			    var doc = new XmlDocument();
			    doc.Load(configFile);
			    // OuterXml re-serializes the parsed document, so Content holds XML text produced
			    // by XmlDocument rather than the raw file bytes.
			    return doc.OuterXml;
			}
			catch (XmlException)
			{}
			catch (System.Security.SecurityException)
			{}

			return String.Empty;
		}

        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        [SuppressMessage("ReSharper", "ReturnValueOfPureMethodIsNotUsed")]
        [SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
        [SuppressMessage("ReSharper", "ExceptionNotDocumentedOptional")]
        private static string GetConfigFilePath(string configName)
        {
            string? configFilePath;
            try
			{
                // The first candidate that exists wins; each later probe runs only while
                // configFilePath is null or names a missing file.
                configFilePath = GetConfigPath(GetMapPath(), configName);

                if (configFilePath == null || !File.Exists(configFilePath))
                    configFilePath = GetConfigPath(Assembly.GetEntryAssembly(), configName);

                if (configFilePath == null || !File.Exists(configFilePath))
                    configFilePath = GetConfigPath(Assembly.GetCallingAssembly(), configName);

                if (configFilePath == null || !File.Exists(configFilePath))
                    configFilePath = GetConfigPath(Assembly.GetExecutingAssembly(), configName);
				
                if (configFilePath == null || !File.Exists(configFilePath))
                    configFilePath = GetInstallDirConfig(configName);

                // An empty string is the "not found" result that the static constructor checks
                // before trying the fallback name.
                if (configFilePath == null || !File.Exists(configFilePath))
                    configFilePath = String.Empty;
			}
			catch (ArgumentException)
			{
				// Invalid path characters in a candidate directory end the whole search with no
				// path.
				return String.Empty;
			}
			catch (System.Security.SecurityException)
			{
				return String.Empty;
			}
            return configFilePath;
        }

        [SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
        private static string? GetConfigPath(Assembly assembly, string configName)
        {
            // Assembly.GetEntryAssembly can return null, for example when the process was not
            // started from a managed executable.
            if (assembly == null)
                return null;
            return GetConfigPath(Path.GetDirectoryName(assembly.Location), configName);
        }

        private static string? GetInstallDirConfig(string configName)
        {
            return GetConfigPath(GetArDir("InstallDir"), configName);
        }

		private static string? GetArDir(string regKey)
		{
			RegistryKey? regKeyLocalMachine = null;
			// The registry is only read on Windows NT platforms; the native key is tried before
			// the 32-bit Wow6432Node view.
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				regKeyLocalMachine = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\" + QuaveRenKey) ??
									Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\" + QuaveRenKey);
			}

			object? val = null;
			if (regKeyLocalMachine != null)
				val = regKeyLocalMachine.GetValue(regKey);
			// A missing or non-string value yields null, which makes GetConfigPath skip the
			// install directory.
			return val as string;
		}

        [SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
        private static string? GetConfigPath(string? directory, string name)
        {
            if (directory == null)
                return null;
            return Path.Combine(directory, name);
        }

        /// <summary>
        /// Returns the mapped physical path for the currently executing server.
        /// </summary>
        /// <remarks>Never throws SecurityException</remarks>
        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        [SuppressMessage("ReSharper", "ExceptionNotDocumentedOptional")]
        private static string? GetMapPath()
        {
            // Find System.Web
            Assembly? systemWeb=null;
		    try
			{
				Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
				for (int i = 0; i < assemblies.Length; i++)
				{
					Assembly? assembly = assemblies[i];
					if (assembly?.FullName == null) continue;
					if (SystemWebFullName.Equals(assembly.FullName.Replace(" ", string.Empty),
						StringComparison.InvariantCultureIgnoreCase))
					{
						systemWeb = assembly;
						break;
					}
				}
			}
			catch (Exception)
			{
				// If the loaded assemblies cannot be listed, this is treated as running outside
				// ASP.NET.
				return null;
			}

            // If Asp.net was not used, exit
            if (systemWeb == null) return null;

            // Look for the HttpContext class
            var contextType = systemWeb.GetType("System.Web.HttpContext");
            if (contextType == null) return null;

            // HttpContext.Current is read through reflection and is null outside a request, which
            // ends the probe without a path.
            try
            {
                // Get HttpContext.Current
                var c = contextType.GetProperty("Current").GetValue(null, null);
                if (c == null) return null; // Not available

                var server = c.GetType().GetProperty("Server").GetValue(c, null);
                if (server == null) return null; // Not available

                // MapPath is passed the application root, so the application's physical root is
                // returned.
                return server.GetType().InvokeMember("MapPath", BindingFlags.InvokeMethod, null, server, new object?[] { "~/" })
                    as string;
            }
			catch (System.Security.SecurityException)
			{
				return null;
			}
        }

        /// <summary>
        /// Holds the loaded XML text, or an empty string when no file was found or it could not be
        /// loaded.
        /// </summary>
        public string Content => _reportingConfigurationXml;
	}
}
