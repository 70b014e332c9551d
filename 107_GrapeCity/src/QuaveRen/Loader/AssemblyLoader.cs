/*
 * Loads assemblies and creates objects inside a separate AppDomain rather than the caller's
 * domain. Each public method goes through CustomAppDomain, so the first call builds the domain and
 * later calls reuse the one cached in _customAppDomain. The new domain copies the current domain's
 * evidence and setup, except under a Visual Studio host, where its application base becomes the
 * executing assembly's folder. Dispose unloads the domain and clears the field, so a later call
 * builds a fresh one.
 */
using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Security;
using System.Security.Policy;
using System.Security.Permissions;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Loader
{
    /// <summary>
    /// Handles loading assemblies designated for use during the compilation of reports
    /// Instantiating and handling the loaded objects are handled in other classes.
    /// </summary>
    [Serializable]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AssemblyLoader : IAssemblyLoader, IDisposable
    {
        AppDomain _customAppDomain;
        /// <summary>
        /// Reads the cached domain if there is one; otherwise GetAppDomain creates and stores it.
        /// </summary>
        AppDomain CustomAppDomain => _customAppDomain ?? GetAppDomain();

        public Assembly LoadFromAssemblyName(AssemblyName assemblyName)
        {
            return CustomAppDomain.Load(assemblyName);
        }

        public IEnumerable<Assembly> GetAssemblies()
        {
            return CustomAppDomain.GetAssemblies();
        }

        public object CreateInstanceAndUnwrap(string assemblyName,  string typeName, object[] args = null)
        {
            // Type names match case-sensitively with default binding; null args selects the
            // parameterless constructor.
            return CustomAppDomain.CreateInstanceAndUnwrap(assemblyName, typeName, false, BindingFlags.Default, null, args, null, null);
        }


        AppDomain GetAppDomain()
        {
            if (_customAppDomain != null)
                return _customAppDomain;

            AppDomain appDomain = AppDomain.CurrentDomain;
            AppDomainSetup appDomainSetup = appDomain.SetupInformation;
            Evidence evidence = appDomain.Evidence;
            // Only a Visual Studio host gets a rebuilt setup; name, configuration file and private
            // bin path are still copied from the current domain.
            if (IsRunInVs())
            {
                // EscapedCodeBase is a URI, so the path is unescaped before taking its directory
                // (e.g. "%20" becomes a space).
                var executingAssemblyUri = new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase);
                string appBasePath = Path.GetDirectoryName(Uri.UnescapeDataString(executingAssemblyUri.AbsolutePath));

                appDomainSetup = new AppDomainSetup
                                 {
                                     ApplicationBase = appBasePath,
                                     ApplicationName = appDomainSetup.ApplicationName,
                                     ConfigurationFile = appDomainSetup.ConfigurationFile,
                                     PrivateBinPath = appDomainSetup.PrivateBinPath
                                 };
            }
            // The tick count in hex gives each created domain a distinct name; the domain gets an
            // unrestricted permission set and an empty list of fully trusted assemblies.
            _customAppDomain = AppDomain.CreateDomain(
                $"Restricted Domain: {DateTime.Now.Ticks:x}",
                evidence,
                appDomainSetup,
                new PermissionSet(PermissionState.Unrestricted),
                new StrongName[] { });

            return _customAppDomain;
        }

        static bool IsRunInVs()
        {
            try
            {
                // Throws when the caller lacks full trust; the empty catch below then makes the
                // method return false.
                new PermissionSet(PermissionState.Unrestricted).Demand();

                AppDomainManager adm = AppDomain.CurrentDomain.DomainManager;
                if (adm != null)
                {
                    if (string.Equals(adm.GetType().Name, "VsAppDomainManager", StringComparison.InvariantCultureIgnoreCase))
                        return true;
                }
                if (AppDomain.CurrentDomain.BaseDirectory.Contains(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).ToLower()
                                                                   + "\\microsoft\\visualstudio\\"))
                    return true;

                // Last check: the process name of the Visual Studio IDE.
                return Process.GetCurrentProcess().ProcessName == "devenv";
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Unload an AppDomain
        /// </summary>
        /// <remarks>
        /// This method will clear data from memory, typically called when
        /// using a CodeDom for executing user assemblies.
        /// </remarks>
        public void Dispose()
        {
            if (_customAppDomain != null)
            {
                AppDomain.Unload(_customAppDomain);
                // Nulling the field lets CustomAppDomain create a new domain on the next call.
                _customAppDomain = null;
            }
        }
    }
}
