/*
 * Declares a GUID-matched COM contract that removes one package by id from an EnvDTE project,
 * optionally with its dependencies.
 */
namespace NuGet.VisualStudio
{
    using EnvDTE;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("AF63941E-6BA8-4FEC-9827-8E4D1113F231"), TypeIdentifier, ComImport]
    public interface IVsPackageUninstaller
    {
        void UninstallPackage(Project project, string packageId, bool removeDependencies);
    }
}
