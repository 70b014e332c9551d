/*
 * Locates a configuration XML file, reads it once per instance and exposes its text as Content for
 * ReportingConfiguration. The static constructor resolves the file path a single time for the
 * process. It prefers the hosted site root and falls back to the entry assembly's folder. Each
 * instance then roots that path against the current directory if needed and loads the file inside
 * an AssertionHelper.ExecuteWithAssert call with a read FileIOPermission. A failure at any step
 * leaves Content as an empty string rather than throwing.
 */
using System;
using System.IO;
using System.Security;
using System.Xml;
using GrapeCity.QuaveRen.Configuration;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Internal
{
    internal class ConfigurationFileProvider : IConfigurationProvider
    {
        private const string configFileName = "GrapeCity.QuaveRen.config";
        /// <summary>
        /// An empty value means no path could be resolved, and instances then skip reading and keep
        /// Content empty.
        /// </summary>
        private static string configFile = string.Empty;

        public string Content => content;

        private string content;

        static ConfigurationFileProvider()
        {
            AssertionHelper.ExecuteWithMemberAccessAssert(access => { configFile = GetConfigFile(); });
        }

        public ConfigurationFileProvider()
        {
            content = string.Empty;
            if (string.IsNullOrEmpty(configFile))
                return;
            var configFilePath = configFile;
            try
            {
                // Any exception from checking or combining the path ends the constructor here,
                // with Content still empty.
                if (!Path.IsPathRooted(configFilePath))
                    // Converts this file name into a fully qualified path.
                    configFilePath = Path.Combine(Directory.GetCurrentDirectory(), configFile);
            }
            catch (Exception)
            {
                return;
            }
            // Read access to the one file (Mono lacks the constructor that also takes AccessControlActions.View).
            AssertionHelper.ExecuteWithAssert(
                new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.Read, configFilePath),
                fileAccess =>
                {
                    content = GetConfigContent(configFilePath);
                });
        }

        /// <summary>
        /// A missing file, malformed XML and security errors all give an empty string. Loading
        /// through XmlDocument means only well-formed XML is returned, re-serialized through
        /// OuterXml rather than as the raw file text.
        /// </summary>
        private static string GetConfigContent(string configFile)
        {
            try
            {
                if (!File.Exists(configFile))
                    return string.Empty;
                var xmlConfigDoc = new XmlDocument();
                xmlConfigDoc.Load(configFile);
                return xmlConfigDoc.OuterXml;
            }
            catch (XmlException)
            {
            }
            catch (SecurityException)
            {
            }
            return string.Empty;
        }

        private static string GetConfigFile()
        {
            var directory = string.Empty;
            try
            {
                // MapPath("/") gives the physical root of the site when it is hosted by ASP.NET.
                directory = System.Web.Hosting.HostingEnvironment.MapPath("/");
                // null directory may be returned if there are not IIS bindings or path is not hostable by IIS.
                if (directory == null)
                {
                    var entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
                    if (entryAssembly != null)
                        directory = Path.GetDirectoryName(entryAssembly.Location);
                }
                // With no directory found, Path.Combine below returns the bare file name, which
                // the instance constructor then resolves against the current directory.
                if (directory == null)
                    directory = string.Empty;
            }
            catch (ArgumentException)
            {
                return string.Empty;
            }
            catch (SecurityException)
            {
                return string.Empty;
            }
            return Path.Combine(directory, configFileName);
        }
        /// <summary>
        /// Builds a fresh provider, so every call reads the file again. It returns null when the
        /// setting does not parse as "true" or "false" (any case); for example "yes" gives null.
        /// </summary>
        public static bool? GetConfigFlag(string key)
        {
            bool flag;
            return bool.TryParse(new ReportingConfiguration(new ConfigurationFileProvider()).Settings[key], out flag) ? flag : new bool?();
        }
    }
}
