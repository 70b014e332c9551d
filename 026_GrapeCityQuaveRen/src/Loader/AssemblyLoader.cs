using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;

namespace GrapeCity.QuaveRen.Loader
{
    /// <summary>
    /// Provides the functionality to load different versions of the same assembly in the same context.
    /// </summary>
    [Serializable]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AssemblyLoader : IAssemblyLoader, IDisposable
    {
        private AppDomain _customAppDomain;

        private AppDomain CustomAppDomain => _customAppDomain ?? GetAppDomain();

        /// <summary>
        /// Loads an assembly from the specified path.  
        /// </summary>
        /// <param name="assemblyName">The object that describes the assembly to be loaded.</param>
        public Assembly LoadFromAssemblyName(AssemblyName assemblyName) =>
            CustomAppDomain.Load(assemblyName);

        /// <summary>
        /// Gets a list of the loaded assemblies.
        /// </summary>
        public IEnumerable<Assembly> GetAssemblies() => CustomAppDomain.GetAssemblies();

        /// <summary>
        /// Creates an instance of the specified type defined in the specified assembly with the default constructor.
        /// </summary>
        /// <param name="assemblyName">The file name of the assembly supplied by the user.</param>
        /// <param name="typeName">The full name of the type to be creted.</param>
        /// <param name="args">Constructor arguments.</param>
        /// <returns></returns>
        public object CreateInstanceAndUnwrap(string assemblyName, string typeName, object[] args = null) =>
            CustomAppDomain.CreateInstanceAndUnwrap(assemblyName, typeName, false, BindingFlags.Default, null, args, null, null);

        private AppDomain GetAppDomain()
        {
            if (_customAppDomain == null)
            {
                var appDomain = AppDomain.CurrentDomain;
                AppDomainSetup setUpInfo = appDomain.SetupInformation;
                Evidence evidenceInfo = appDomain.Evidence;
                AppDomainSetup args = setUpInfo;
#if !NETCORE
                if (IsRunInVs())
                {
                    var location = new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase);
                    var path = Path.GetDirectoryName(Uri.UnescapeDataString(location.AbsolutePath));
                    args = new AppDomainSetup()
                    {
                        ApplicationBase = path,
                        ApplicationName = setUpInfo.ApplicationName,
                        ConfigurationFile = setUpInfo.ConfigurationFile,
                        PrivateBinPath = setUpInfo.PrivateBinPath
                    };
                }
#endif
                _customAppDomain = AppDomain.CreateDomain(
                    $"Restricted Domain: {DateTime.Now.Ticks:x}",
                    evidenceInfo,
                    args,
                    new PermissionSet(PermissionState.Unrestricted));
            }

            return _customAppDomain;
        }

        private static bool IsRunInVs()
        {
            try
            {
                new PermissionSet(PermissionState.Unrestricted).Demand();
                AppDomainManager ad = AppDomain.CurrentDomain.DomainManager;
                if (ad != null && string.Equals(ad.GetType().Name, "VsAppDomainManager", StringComparison.InvariantCultureIgnoreCase))
                    return true;

                string appDomPath = AppDomain.CurrentDomain.BaseDirectory;
                if (appDomPath.ToLower().Contains($"{Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).ToLower()}\\microsoft\\visualstudio\\"))
                    return true;
                string proccessName = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
                return string.Equals(proccessName, "devenv");
            }
            catch
            {
                // ignored
            }

            return false;
        }
        
        /// <summary>
        /// Clean up resources used by this object.
        /// </summary>
        public void Dispose()
        {
            if (_customAppDomain != null)
            {
                AppDomain.Unload(_customAppDomain);
                _customAppDomain = null;
            }
        }
    }
}
