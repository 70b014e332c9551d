/*
 * Declares a GUID-matched COM query contract for a project's packages: presence by id, presence by
 * id and version string, and the full list as metadata objects.
 */
namespace NuGet.VisualStudio
{
    using EnvDTE;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("B858E847-4920-4313-9D3B-176BB0D2F5C2"), TypeIdentifier]
    public interface IVsPackageInstallerServices
    {
        bool IsPackageInstalled(Project project, string id);
        bool IsPackageInstalledEx(Project project, string id, string versionString);
        IEnumerable<IVsPackageMetadata> GetInstalledPackages(Project project);
    }
}
