/*
 * Replaces a project's QuaveRen-related references with the required packages. The constructor
 * fixes IsAr13OrLower before anything changes. Run stops if no related reference or package is
 * found. Otherwise it picks the list of old references, and Convert asks InstallationPack for the
 * packages to install. SDK-style and .NET Core projects remove the old references or packages, add
 * package references, save, and then unload and reload the project. Other projects, including web
 * sites, remove the old entries, install the needed dependencies that are missing or older, and
 * then install the packages themselves.
 */
using GrapeCity.QuaveRen.VisualStudio.Converter;
using NuGet.VisualStudio;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using VSLangProj;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    class UpdatePackagesTask
    {
        PackageManager PkgManager;
        bool IsAr13OrLower;
        EnvDTE.Project Project;
        /// <summary>
        /// These three flags are worked out from the project on every read, not cached.
        /// </summary>
        bool IsWebSite => DTEHelper.IsWebSite(Project);
        bool IsNewSdkStyle => DTEHelper.IsNewSdkStyle(Project);
        bool IsNetcore => DTEHelper.IsNetcoreApp(Project);
        /// <summary>
        /// Starts empty. Run replaces it before Convert reads it.
        /// </summary>
        IEnumerable<string> ArReferences = new List<string>();
        public UpdatePackagesTask(EnvDTE.Project prj, PackageManager packageManager)
        {
            PkgManager = packageManager;
            Project = prj;

            // True when no installed package matches IsRelatedToQuaveRen. It is fixed here,
            // before anything is removed.
            this.IsAr13OrLower = !PkgManager.GetInstalledPackagesNames(Project)
                .Where(package => IsRelatedToQuaveRen(package))
                .Any();
        }
        internal void Run()
        {
            if (!HasArReferences())
            {
                return;
            }
            if (IsAr13OrLower)
            {
                if (IsWebSite)
                {
                    // A web site with no related packages installed is always treated as needing
                    // only this one package name.
                    ArReferences = new string[] { "GrapeCity.QuaveRen.Web" };
                }
                else
                {
                    // Where is deferred, so this filter runs when ArReferences is enumerated
                    // later, in Convert.
                    ArReferences = ReferencesManager.GetReferences(Project)
                        .Where(reference => IsRelatedToQuaveRen(reference));
                }

                Convert();
                return;
            }
            ArReferences = PkgManager.GetInstalledPackagesNames(Project)
            .Where(package => IsRelatedToQuaveRen(package));

            Convert();
        }

        private void Convert()
        {
            // load internal dictionary with packages for current project and filter them with ARReferences
            var installationPack = InstallationPack.GetRequiredPackages(Project, ArReferences);
            // New SDK-style and .NET Core projects take the same path. Every other project goes
            // down the legacy path.
            if (IsNewSdkStyle)
            {
                UpdateSdkProject(installationPack);
                return;
            }

            if (IsNetcore)
            {
                UpdateSdkProject(installationPack);
                return;
            }
            UpdateLegacyProject(installationPack);
        }

        private void PrepareWebSite()
        {
            WebConfigFile.RemoveWebConfigAssemblyReferences(Project, Encoding.UTF8);
            // package.config entries are deleted only when related packages were installed. In the
            // older case there are only references to delete.
            if (!IsAr13OrLower)
                ReferencesManager.DeleteFromPackageConfig(Project,
                    new Func<string, bool>(IsRelatedToQuaveRen));

            ReferencesManager.DeleteFromWebSiteBin(Project, new Func<string, bool>(IsRelatedToQuaveRen));
            Project.Save();
        }

        private void PrepareLegacy()
        {
            if (!IsAr13OrLower)
                ReferencesManager.DeleteFromPackageConfig(Project, new Func<string, bool>(IsRelatedToQuaveRen));
            ReferencesManager.DeleteFromProject(Project, new Func<string, bool>(IsRelatedToQuaveRen));
            Project.Save();
        }

        private void PrepareSdk()
        {
            if (IsAr13OrLower)
            {
                ReferencesManager.DeleteFromProject(Project, new Func<string, bool>(IsRelatedToQuaveRen));
            }
            else
            {
                // On this branch ArReferences holds the installed related package names set in
                // Run, so exactly those packages are uninstalled.
                PkgManager.UninstallPackages(Project, ArReferences.ToList());
            }
            Project.Save();
        }


        private void UpdateSdkProject(Dictionary<string, string> installationPack)
        {
            PrepareSdk();

            ReferencesManager.AddPackageReference(Project, installationPack);

            Project.Save();

            // Any failure in these UI steps is swallowed, so the saved package changes stay in
            // place even if the reload fails.
            try
            {
                string name = Project.Name;
                string solutionName = Path.GetFileNameWithoutExtension(Project.DTE.Solution.FullName);
                var dte = Project.DTE;

                // Activates a tool window by its ID and then selects the project's
                // "Solution\Project" item, so the unload and reload commands act on this project.
                dte.Windows.Item("{3AE79031-E1BC-11D0-8F78-00A0C9110057}").Activate();
                ((EnvDTE80.DTE2)dte).ToolWindows.SolutionExplorer.GetItem(solutionName + "\\" + name).Select(EnvDTE.vsUISelectionType.vsUISelectionTypeSelect);
                dte.ExecuteCommand("Project.UnloadProject");
                dte.ExecuteCommand("Project.ReloadProject");
            }
            catch
            {
            }

        }

        private void UpdateLegacyProject(Dictionary<string, string> installationPack)
        {
            if (IsWebSite)
            {
                PrepareWebSite();
            }
            else
            {
                PrepareLegacy();
            }
            #region the piece of package.config
            // The dependencies are installed before the packages themselves, and only those that
            // the filter keeps.
            var treeDependencies = PackageDependencies.GetDependencies(installationPack);

            treeDependencies = FilterDependencies(treeDependencies);

            PkgManager.InstallPackages(Project, treeDependencies);
            #endregion

            PkgManager.InstallPackages(Project, installationPack);

        }


        /// <summary>
        /// Keeps the dependencies that are not installed, plus the installed ones older than
        /// required. For example, installed "1.2.0" against required "1.10.0" gives TakeHighest
        /// "1.10.0", which differs from the installed version, so it is added. Installed "2.0"
        /// against "1.5", or "1.2" against "1.2.0", returns the installed string, so it is skipped.
        /// </summary>
        private Dictionary<string, string> FilterDependencies(Dictionary<string, string> dependencies)
        {
            var updatePack = new Dictionary<string, string>();
            dependencies.Where(package => !PkgManager.IsPackageInstalled(Project, package.Key))
            .ForEach(package => updatePack.Add(package.Key, package.Value));

            PkgManager.GetInstalledPackagesData(Project)
              .Where(installedpackage => dependencies.ContainsKey(installedpackage.Id) &&
                                         installedpackage.VersionString !=
                                         StringTools.TakeHighest(installedpackage.VersionString,
                                                                 dependencies[installedpackage.Id])).
              ForEach(package => updatePack.Add(package.Id, dependencies[package.Id]));

            return updatePack;
        }

        /// <summary>
        /// A case-insensitive prefix match, so "grapecity.quaveren.web" and "DataDynamics.X" both
        /// count.
        /// </summary>
        private bool IsRelatedToQuaveRen(string reference)
        {
            if (reference.StartsWith("Gcef", StringComparison.InvariantCultureIgnoreCase) ||
                reference.StartsWith("GrapeCity.QuaveRen", StringComparison.InvariantCultureIgnoreCase) ||
                reference.StartsWith("GrapeCity.DataVisualization", StringComparison.InvariantCultureIgnoreCase) ||
                reference.StartsWith("GrapeCity.Documents", StringComparison.InvariantCultureIgnoreCase) ||
                reference.StartsWith("QuaveRen", StringComparison.InvariantCultureIgnoreCase) ||
                reference.StartsWith("DataDynamics", StringComparison.InvariantCultureIgnoreCase))
                return true;

            return false;

        }

        private bool HasArReferences()
        {
            var hasArRefs = false;
            // Any exception during detection leaves the result as it was, false unless set before
            // the failure.
            try
            {
                if (IsWebSite)
                {
                    if (IsAr13OrLower)
                    {
                        hasArRefs = WebConfigFile.HasReferencesInWebConfig(Project);
                    }
                    else
                    {
                        hasArRefs = PkgManager.GetInstalledPackagesNames(Project)
                        .Where(package => IsRelatedToQuaveRen(package))
                        .Any();

                    }
                }
                hasArRefs = ReferencesManager.GetReferences(Project).Where(reference => IsRelatedToQuaveRen(reference)).Any();

                // Falls back to the installed package names when no project reference matches.
                if (!hasArRefs)
                {
                    hasArRefs = PkgManager.GetInstalledPackagesNames(Project)
                        .Where(package => IsRelatedToQuaveRen(package))
                        .Any();
                }
            }
            catch { }

            return hasArRefs;
        }
    }
}
