namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    using global::GrapeCity.QuaveRen.Design;
    using global::GrapeCity.QuaveRen.Web.Design;
    using Microsoft.VisualStudio.ComponentModelHost;
    using NuGet.VisualStudio;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using EnvDTEProject = EnvDTE.Project;

    /// <summary>
    /// Provides NuGet API with helper methods.
    /// </summary>
    internal class PackageManager
    {
        /// <summary>
        /// Occurs when package is uninstalling.
        /// </summary>
        public event EventHandler<PackageManagerEventArgs> OnPackageUninstalling;

        /// <summary>
        /// Occurs when package is uninstalled.
        /// </summary>
        public event EventHandler<PackageManagerEventArgs> OnPackageUninstalled;

        /// <summary>
        /// Occurs when package is about to install.
        /// </summary>
        public event EventHandler<PackageManagerEventArgs> OnPackageInstalling;

        /// <summary>
        /// Occurs after package is installed.
        /// </summary>
        public event EventHandler<PackageManagerEventArgs> OnPackageInstalled;

        /// <summary>
        /// Occurs on error.
        /// </summary>
        public event EventHandler<PackageManagerEventArgs> OnFail;

        /// <summary>
        /// Used when the user setting is missing, cannot be read, or is not a well-formed absolute
        /// URI.
        /// </summary>
        private const string NuGetDefaultFeedURL = "https://www.nuget.org/api/v2/";
        /// <summary>
        /// These are static, so each new instance overwrites the feed and local-source flag for
        /// every instance.
        /// </summary>
        private static string nugetUri;
        private static bool local;

        private IVsPackageInstallerServices installerService;
        private IVsPackageInstaller packageInstaller;
        private IVsPackageUninstaller packageUninstaller;

        /// <summary>
        /// Initializes a new instance of the <see cref="PackageManager"/> class.
        /// </summary>
        /// <param name="model">The component model to get services from.</param>
        public PackageManager(IComponentModel model)
        {
            installerService = model.GetService<IVsPackageInstallerServices>();
            packageInstaller = model.GetService<IVsPackageInstaller>();
            packageUninstaller = model.GetService<IVsPackageUninstaller>();

            // Any missing NuGet service stops construction, since install, uninstall and query all
            // need it.
            if (installerService == null || packageInstaller == null || packageUninstaller == null)
            {
                throw new ArgumentNullException();
            }

            var feed = NuGetDefaultFeedURL;
            try
            {
                // A failure reading the setting is swallowed, and the default feed stays in
                // effect.
                feed = GlobalUserSettings.GetString("NuGetFeedURL", NuGetDefaultFeedURL);
            }
            catch { }

            nugetUri = Uri.IsWellFormedUriString(feed, UriKind.Absolute) ? feed : NuGetDefaultFeedURL;
            local = InstallationPack.HasLocalSource;
        }

        /// <summary>
        /// Installs the packages.
        /// </summary>
        /// <param name="project">The target project.</param>
        /// <param name="packages">The package list to install.</param>
        /// <returns>The installed packages names.</returns>
        public Dictionary<string, string> InstallPackages(EnvDTEProject project, Dictionary<string, string> packages)
        {
            Dictionary<string, string> installedPackages = new Dictionary<string, string>();

            for(int i = 0; i < packages.Count; i++)
            {
                // ElementAt is used so the position can be reported as "i + 1 of Count" in the
                // event arguments.
                var keyValue = packages.ElementAt(i);

                var pkgName = keyValue.Key;
                var pkgVersion = keyValue.Value;

                Exception error = null;

                var argsInstalling = new PackageManagerEventArgs(project.Name, pkgName, pkgVersion, i + 1, packages.Count);
                // The events are raised without a null check, so a handler must be attached to
                // each one before calling this method.
                OnPackageInstalling(this, argsInstalling);

                // The local registry source is tried first. If it is not available or it throws,
                // the same package is tried from the remote feed.
                if (local && Safe(() =>
                {
                    // Each package is installed in its own call, so one failure does not stop the
                    // others.
                    packageInstaller.InstallPackagesFromRegistryRepository(NuGetHelper.RepositoryKey, false, false, true, project, new Dictionary<string, string> { { pkgName, pkgVersion } });
                }, out error))
                {
                    installedPackages.Add(pkgName, pkgVersion);

                    var argsInstalled = new PackageManagerEventArgs(project.Name, pkgName, pkgVersion, i + 1, packages.Count);
                    OnPackageInstalled(this, argsInstalled);

                    Confirm(project, new List<string> { pkgName }, (pkg) => IsPackageInstalled(project, pkgName));
                }
                else if (Safe(() =>
                {
                    packageInstaller.InstallPackage(nugetUri, project, pkgName, pkgVersion, false);
                }, out error))
                {
                    installedPackages.Add(pkgName, pkgVersion);

                    var argsInstalled = new PackageManagerEventArgs(project.Name, pkgName, pkgVersion, i + 1, packages.Count);
                    OnPackageInstalled(this, argsInstalled);

                    Confirm(project, new List<string> { pkgName }, (pkg) => IsPackageInstalled(project, pkgName));
                }
                else
                {
                    // The failure arguments leave Index and Total at 0, unlike the installing and
                    // installed events.
                    var argsFailed = new PackageManagerEventArgs(project.Name, pkgName, pkgVersion)
                    {
                        Error = error
                    };

                    OnFail(this, argsFailed);
                }
            }
            
            // Only packages whose install call did not throw are returned, with their requested
            // versions.
            return installedPackages;
        }

        /// <summary>
        /// Uninstalls the packages.
        /// </summary>
        /// <param name="project">The target project where perform uninstall.</param>
        /// <param name="packages">The names of packages to uninstall.</param>
        public void UninstallPackages(EnvDTEProject project, List<string> packages)
        {
            List<string> unistalledPackages = new List<string>();

            for (int i = 0; i < packages.Count; i++)
            {
                Exception error;

                // Index is 1-based, so the last package reports Index == Total.
                var argsUninstalling = new PackageManagerEventArgs(project.Name, packages[i])
                {
                    Index = i + 1,
                    Total = packages.Count
                };

                OnPackageUninstalling(this, argsUninstalling);

                // packages[i] is read inside the lambda, but the lambda runs at once, so it sees
                // the current i.
                if (Safe(() =>
                {
                    packageUninstaller.UninstallPackage(project, packages[i], false);
                }, out error))
                {
                    var argsUninstalled = new PackageManagerEventArgs(project.Name, packages[i]);

                    unistalledPackages.Add(packages[i]);

                    OnPackageUninstalled(this, argsUninstalled);
                }
                else
                {
                    var argsFailed = new PackageManagerEventArgs(project.Name, packages[i])
                    {
                        Error = error
                    };

                    OnFail(this, argsFailed);
                }
            }

            // The check runs for every requested name, including names whose uninstall failed.
            Confirm(project, packages, (pkgName) =>
            {
                return !IsPackageInstalled(project, pkgName);
            });
        }

        /// <summary>
        /// Gets installed packages names.
        /// </summary>
        /// <param name="project">The target project.</param>
        public IEnumerable<string> GetInstalledPackagesNames(EnvDTEProject project)
        {
            return installerService.GetInstalledPackages(project).Select(x => x.Id);
        }

        public IEnumerable<IVsPackageMetadata> GetInstalledPackagesData(EnvDTEProject project)
        {
            return installerService.GetInstalledPackages(project);
        }

        /// <summary>
        /// Determines whether [is package installed] [the specified project].
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="name">The name.</param>
        public bool IsPackageInstalled(EnvDTEProject project, string name)
        {
            return installerService.IsPackageInstalled(project, name);
        }

        /// <summary>
        /// Determines whether [is package installed] [the specified project].
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="name">The name.</param>
        /// <param name="version">The version.</param>
        public bool IsPackageInstalled(EnvDTEProject project, string name, string version)
        {
            return installerService.IsPackageInstalledEx(project, name, version);
        }

        /// <summary>
        /// Confirms that packages have been installed/uninstalled.
        /// </summary>
        /// <param name="project">The target project.</param>
        /// <param name="packages">The names of packages.</param>
        /// <param name="check">The check expression.</param>
        public void Confirm(EnvDTEProject project, List<string> packages, Func<string, bool> check)
        {
            // Runs the checks on a worker task and blocks the caller until they finish.
            Task.Factory.StartNew(() =>
            {
                // The loop body returns on its first pass, so the checks run once. The result of
                // All is discarded, and All stops at the first package that fails the check.
                for (int attempt = 0; attempt < 10; attempt++)
                {
                    packages.All(package => check(package));
                    return;
                }
            }).Wait();
        }

        /// <summary>
        /// Invokes the specified action within try-catch context.
        /// </summary>
        /// <param name="action">The action to invoke.</param>
        /// <param name="error">The error on exception.</param>
        /// <returns>True - if no errors; otherwise false.</returns>
        private bool Safe(Action action, out Exception error)
        {
            // Any exception is caught and handed back through error, so callers can fall back or
            // report it instead of aborting the batch.
            try
            {
                action();
                error = null;
                return true;
            }
            catch (Exception ex)
            {
                error = ex;
                return false;
            }
        }
    }
}
