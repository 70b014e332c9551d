/*
 * Declares the read-only id and version string that GetInstalledPackages yields for each package.
 */
namespace NuGet.VisualStudio
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("8B3C4B38-632E-436C-8934-4669C6118845"), TypeIdentifier]
    public interface IVsPackageMetadata
    {
        string Id { get; }
        string VersionString { get; }
    }
}
