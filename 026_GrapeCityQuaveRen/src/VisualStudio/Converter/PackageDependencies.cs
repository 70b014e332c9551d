namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Designed for resolving all the dependencies of packages given.
    /// </summary>
    internal static class PackageDependencies
    {
        /// <summary>
        /// The 4.6.2 dependency group is passed first, with 4.6.1 given as the second target to
        /// read from.
        /// </summary>
        private const string Net462Target = ".NETFramework4.6.2";
        private const string Net461Target = ".NETFramework4.6.1";

        /// <summary>
        /// Builds the dependant list of packages from the packages given.
        /// </summary>
        /// <param name="lookUpPackages">The packages look-up list.</param>
        /// <returns>The dependant packages list.</returns>
        public static Dictionary<string, string> GetDependencies(Dictionary<string, string> lookUpPackages)
        {
            // Maps package name to the highest version any requested package needs. Empty input
            // gives an empty result.
            var dependants = new Dictionary<string, string>();

            var allPackages = FillPackagesData();

            foreach (KeyValuePair<string, string> lookUpPackage in lookUpPackages)
            {
                var pkgName = lookUpPackage.Key;
                var pkgVersion = lookUpPackage.Value;

                // Each requested package is resolved on its own and then merged, so a package
                // reached from two roots keeps the higher of the two versions.
                var pkgDependants = GatherPackageDependencies(allPackages, pkgName, pkgVersion);

                MergeResults(dependants, pkgDependants);
            }

            return dependants;
        }

        /// <summary>
        /// Reads the packages data from the packages folder..
        /// </summary>
        /// <returns>All the packages information..</returns>
        private static Dictionary<string, PackageInfo> FillPackagesData()
        {
            // Only .nupkg files directly in the NuGet folder are read; subfolders are not
            // searched.
            var nugetDirInfo = new DirectoryInfo(InstallationPack.NugetFolder);
            var all = new Dictionary<string, PackageInfo>();

            var results = nugetDirInfo.GetFiles("*.nupkg");

            foreach (var result in results)
            {
                var nuspecContent = NupkgReader.GetNuspecContent(result.FullName);

                var packageInfo = NuspecReader.GetPackageInfo(nuspecContent, Net462Target, Net461Target);

                // When two files carry the same package name, the first one enumerated wins and
                // later ones are ignored, whatever their versions.
                if (!all.ContainsKey(packageInfo.Name))
                {
                    all.Add(packageInfo.Name, packageInfo);
                }
            }

            return all;
        }

        /// <summary>
        /// Merges the package dependencies.
        /// </summary>
        /// <param name="main">The main dependency list.</param>
        /// <param name="newResult">The new dependency list to add.</param>
        private static void MergeResults(Dictionary<string, string> main, Dictionary<string, string> newResult)
        {
            foreach (var result in newResult)
            {
                if (!main.ContainsKey(result.Key))
                {
                    main.Add(result.Key, result.Value);
                    continue;
                }

                // A duplicate name keeps the higher version, e.g. "1.2.0" merged with "1.10.0"
                // keeps whichever TakeHighest picks.
                main[result.Key] = StringTools.TakeHighest(main[result.Key], result.Value);
            }
        }

        /// <summary>
        /// Gathers the package dependencies.
        /// </summary>
        /// <param name="allPackages">All packages information.</param>
        /// <param name="packageName">Name of the package.</param>
        /// <param name="packageVersion">The package version.</param>
        /// <returns>The dependency list.</returns>
        private static Dictionary<string, string> GatherPackageDependencies(Dictionary<string, PackageInfo> allPackages, string packageName, string packageVersion)
        {
            var dependants = new Dictionary<string, string>();

            // Gcef and GrapeCity packages are still walked for their dependencies but are not
            // listed themselves.
            if (!IsRelatedToQuaveRen(packageName))
            {
                AddOrUpdate(dependants, packageName, packageVersion);
            }

            // Matching is by exact, case-sensitive key. The requested version is not checked
            // against the version of the file found.
            var info = allPackages.Where(x => x.Key == packageName).SingleOrDefault().Value;

            // A package with no local file ends the walk here, so its own dependencies are never
            // resolved.
            if (info == null)
            {
                return dependants;
            }

            // The recursion has no visited set, so a dependency cycle among the local files would
            // recurse without end.
            foreach (var dependency in info.Dependencies)
            {
                var pkgDependants = GatherPackageDependencies(allPackages, dependency.Key, dependency.Value);

                MergeResults(dependants, pkgDependants);
            }

            return dependants;
        }

        /// <summary>
        /// Adds or updates an item in the package list.
        /// </summary>
        /// <param name="packages">The packages dictionary.</param>
        /// <param name="name">The name of the package.</param>
        /// <param name="version">The version of the package.</param>
        private static void AddOrUpdate(Dictionary<string, string> packages, string name, string version)
        {
            if (!packages.ContainsKey(name))
            {
                packages.Add(name, version);
                return;
            }

            packages[name] = StringTools.TakeHighest(packages[name], version);
        }

        /// <summary>
        /// Determines whether the reference name points to an QuaveRen related assembly.
        /// </summary>
        /// <param name="reference">The reference name string.</param>
        /// <returns>True if an QuaveRen assembly is referenced; otherwise false.</returns>
        private static bool IsRelatedToQuaveRen(string reference)
        {
            // Case-insensitive prefix test on the package id.
            if (reference.StartsWith("Gcef", StringComparison.InvariantCultureIgnoreCase) ||
                reference.StartsWith("GrapeCity", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }
    }
}
