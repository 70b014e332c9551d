namespace GrapeCity.QuaveRen.Configuration
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Security;
    using System.Security.AccessControl;
    using System.Security.Permissions;
    using System.Xml;

    /// <summary>
    /// Provides reporting engine configuration information to its consumer.
    /// </summary>
    public class DefaultConfigurationProvider : IConfigurationProvider
    {
        /// <summary>
        /// Only the file name is used; the folder is chosen once by GetConfigFilePath and the
        /// result is cached for the lifetime of the process.
        /// </summary>
        private const string CONFIG_FILE = "GrapeCity.QuaveRen.config";
        private const string SystemWebFullName = "System.Web, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";
        /// <summary>
        /// Set once by the static constructor; it stays empty when the base path lookup throws,
        /// which turns every provider instance into an empty one.
        /// </summary>
        private static string ConfigFilePath = string.Empty;

        /// <summary>
        /// Runs once per process, so a config folder resolved here is never recomputed, even if a
        /// web context becomes available later.
        /// </summary>
        static DefaultConfigurationProvider()
        {
            // Called with assert in place since we need to consult FilePath to figure out path to config file
            AssertionHelper.ExecuteWithMemberAccessAssert(access =>
            {
                ConfigFilePath = GetConfigFilePath();
            });
        }

        /// <summary>
        /// Stays empty unless the file exists and parses, so consumers treat an empty Content as
        /// "no configuration".
        /// </summary>
        private string _reportingConfigurationXml = string.Empty;

        /// <summary>
        /// Creates a new DefaultConfigurationProvider
        /// </summary>
        public DefaultConfigurationProvider()
        {
            // If we can't get a config file path we don't have anything to do
            if (string.IsNullOrEmpty(ConfigFilePath))
            {
                // Leaves Content empty, which makes ReportingConfiguration fall back to its
                // defaults for every section.
                return;
            }

            // Make sure we have a full path now (the config file location may need a basepath before the file can be loaded)
            string configFile = ConfigFilePath;
            try
            {
                // GetConfigFilePath returns a relative path when no base folder is found, so that
                // case is resolved against the current directory.
                if (!Path.IsPathRooted(configFile))
                {
                    configFile = Path.Combine(Directory.GetCurrentDirectory(), ConfigFilePath);
                }
            }
            catch (Exception)
            {
                // A failure while resolving the path is logged and the provider stays empty rather
                // than throwing from the constructor.
                Trace.TraceWarning("Unable to find file '{0}'", configFile);
                return;
            }

            // The read permission covers only this one file, so the assert grants nothing beyond
            // loading it.
            AssertionHelper.ExecuteWithAssert(
                new FileIOPermission(FileIOPermissionAccess.Read, configFile),
            _ =>
            {
                // Update configurationXml
                _reportingConfigurationXml = LoadConfigFile(configFile);
            });
        }

        /// <summary>
        /// Gets a value indicating the reporting engine configuration.
        /// </summary>
        public string Content
        {
            get { return _reportingConfigurationXml; }
        }

        /// <summary>
        /// Returns the whole document re-serialized as a string, or an empty string when the file
        /// is missing, malformed or unreadable.
        /// </summary>
        private static string LoadConfigFile(string configFile)
        {
            Trace.TraceInformation("Loading configuration file '{0}'", configFile);

            try
            {
                if (!File.Exists(configFile))
                {
                    Trace.TraceWarning("Unable to find file '{0}'", configFile);
                    return string.Empty;
                }

                var xmlDocument = new XmlDocument();
                // Parsing here means a malformed file yields an empty Content instead of failing
                // later in every section lookup.
                xmlDocument.Load(configFile);

                Trace.TraceInformation("Loading complete for configuration file '{0}'", configFile);
                return xmlDocument.OuterXml;
            }
            catch (XmlException)
            {
            }
            catch (SecurityException)
            {
            }

            // Reached after XmlException or SecurityException; any other exception propagates to
            // the caller.
            return string.Empty;
        }
        
        /// <summary>
        /// Returns the web-mapped folder, else the entry assembly folder, else a bare file name
        /// that is relative to the current directory; returns an empty string if the lookup throws.
        /// </summary>
        private static string GetConfigFilePath()
        {
            // Check if running in a web context (and we have rights to check).
            // If so we use the Server.MapPath() for accessing the config file.
            // If not we just check the current folder for the config file.

            string basePath = string.Empty;
            try
            {
                basePath = GetMapPath();
                // GetMapPath returns null outside a web request, and also when System.Web cannot
                // be loaded.
                if (basePath == null)
                {
                    var entryAssembly = Assembly.GetEntryAssembly();
                    if (entryAssembly != null)
                    {
                        // Check the entry assembly (running from current folder, or
                        // web context path has not been loaded yet).
                        basePath = Path.GetDirectoryName(entryAssembly.Location);
                    }
                }

                // The entry assembly is null in hosted or design-time processes, so basePath can
                // still be null here.
                if (basePath == null)
                {
                    // Not a web context or entry assembly, just use the current directory.
                    // (Ex.  from Visual Studio design-time)
                    basePath = string.Empty;
                }
            }
            catch (ArgumentException)
            {
                // Dynamically loaded assemblies can cause this to throw
                return string.Empty;
            }
            catch (SecurityException)
            {
                // May not be able to access the executing assembly
                return string.Empty;
            }

            // With an empty basePath, the result is just the file name.
            return Path.Combine(basePath, CONFIG_FILE);
        }

        /// <summary>
        /// Returns null whenever there is no current HTTP request or System.Web is unavailable; it
        /// never throws SecurityException.
        /// </summary>
        private static string GetMapPath()
        {
            // Check if running in a web context (and we have rights to check).
            // If so we use the Server.MapPath() for accessing the config file.
            Assembly systemWeb;
            try
            {
                // Do it this way instead of a direct reference to System.Web dll to avoid a dependency on
                // System.Web when running outside of a web context.  This allows changing the config file
                // in design-mode as well which otherwise wouldn't be possible without accessing the runtime
                // information.
                systemWeb = Assembly.Load(SystemWebFullName);
            }
            catch (FileNotFoundException)
            {
                Trace.TraceInformation("Failed to locate System.Web assembly");
                return null;
            }
            catch (FileLoadException)
            {
                Trace.TraceInformation("Failed to locate System.Web assembly");
                return null;
            }
            catch (BadImageFormatException)
            {
                Trace.TraceInformation("Failed to locate System.Web assembly");
                return null;
            }

            // Every member after this point is reached through reflection, so renamed members
            // surface as nulls or exceptions rather than as compile errors.
            var httpContextType = systemWeb.GetType("System.Web.HttpContext");
            if (httpContextType == null)
            {
                Trace.TraceInformation("Failed to get System.Web.HttpContext type");
                return null;
            }

            try
            {
                var currentProperty = httpContextType.GetProperty("Current");
                // Current is static, so no target instance is passed.
                var currentContext = currentProperty.GetValue(null, null);
                if (currentContext == null)
                {
                    Trace.TraceInformation("Failed to get System.Web.HttpContext.Current");
                    return null;
                }

                var serverProperty = currentContext.GetType().GetProperty("Server");
                var serverContext = serverProperty.GetValue(currentContext, null);
                if (serverContext == null)
                {
                    Trace.TraceInformation("Failed to get System.Web.HttpContext.Current.Server");
                    return null;
                }

                // The application root is passed to MapPath; the folder it maps to becomes the
                // base path for the config file.
                return serverContext.GetType().InvokeMember("MapPath", BindingFlags.InvokeMethod, null, serverContext, new object[] { "~/" }) as string;
            }
            catch (SecurityException)
            {
                return null;
            }
        }
    }
}
