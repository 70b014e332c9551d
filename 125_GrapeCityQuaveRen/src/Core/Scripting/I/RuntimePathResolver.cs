/*
 * Finds a .NET runtime assembly file by name for use as a compiler reference. It tries in turn the
 * host's trusted platform assembly list, then the reference pack matching the running shared
 * framework or the core library's own directory. It throws when none of these yields an existing
 * file.
 */
namespace GrapeCity.QuaveRen.Core.Scripting.I
{
    using System;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Linq;

    internal static class RuntimePathResolver
    {
        /// <summary> The name of the netcore runtime can be quite unpredictable.</summary>
        public static string GetNetCoreAppAssemblyPath(string assemblyName)
        {
            if (AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES") is string assembliesPaths)
            {
                // The list is split on the platform path separator and the first entry ending with
                // the name wins; with no match pathToAssembly is null, File.Exists returns false,
                // and the later strategies run.
                var pathToAssembly = assembliesPaths.Split(Path.PathSeparator).FirstOrDefault(p => p.EndsWith(assemblyName));
                if (File.Exists(pathToAssembly))
                {
                    return pathToAssembly;
                }
            }

            // For example, .../shared/Microsoft.NETCore.App/A.B.C/System.Private.CoreLib.dll
            // yields dotnet as the prefix before /shared and version as A.B, because the version
            // group stops before the last dot-number.
            var netCoreAppRegex = new Regex($@"^(?<dotnet>.+)\{Path.DirectorySeparatorChar}shared\{Path.DirectorySeparatorChar}Microsoft.NETCore.App\{Path.DirectorySeparatorChar}(?<version>.+)\.\d+\{Path.DirectorySeparatorChar}System.Private.CoreLib.dll$");
            var systemPrivateCore = typeof(bool).Assembly.Location;
            var matcher = netCoreAppRegex.Match(systemPrivateCore);

            if (!matcher.Success)
            {
                var netCoreAppDirPath = Path.GetDirectoryName(typeof(bool).Assembly.Location);
                var assemblyPath = Path.Combine(netCoreAppDirPath, assemblyName);
                if (File.Exists(assemblyPath))
                {
                    return assemblyPath;
                }
            }
            else
            {
                // Builds dotnet/packs/Microsoft.NETCore.App.Ref/A.B.0/ref/netcoreappA.B/name from
                // the captured groups.
                string systemPrivateReferenceLocation = $@"{matcher.Groups["dotnet"]}{Path.DirectorySeparatorChar}packs{Path.DirectorySeparatorChar}Microsoft.NETCore.App.Ref{Path.DirectorySeparatorChar}{matcher.Groups["version"]}.0{Path.DirectorySeparatorChar}ref{Path.DirectorySeparatorChar}netcoreapp{matcher.Groups["version"]}{Path.DirectorySeparatorChar}{assemblyName}";
                if (File.Exists(systemPrivateReferenceLocation))
                {
                    return systemPrivateReferenceLocation;
                }
            }
            throw new Exception("Can't find the netcore installation path.");
        }
    }
}
