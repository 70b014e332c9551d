/*
 * Declares a GUID-matched COM contract that installs packages into an EnvDTE project, either one
 * package from a named source or a set from a registry-keyed repository.
 */
namespace NuGet.VisualStudio
{
    using EnvDTE;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// TypeIdentifier together with the Guid makes this declaration type-equivalent to any COM
    /// interface with the same GUID.
    /// </summary>
    [Guid("4F3B122B-A53B-432C-8D85-0FAFB8BE4FF4"), TypeIdentifier]
    [ComImport]
    public interface IVsPackageInstaller
    {
        void InstallPackage(string source, Project project, string packageId, string version, bool ignoreDependencies);
        void InstallPackagesFromRegistryRepository(string keyName, bool isPreUnzipped, bool skipAssemblyReferences, bool ignoreDependencies, Project project, IDictionary<string, string> packageVersions);
    }
}
