using System.IO;
using Microsoft.Win32;

namespace GrapeCity.QuaveRen.Web.Design
{
	/// <summary>
	/// Helper class for handling packages from QuaveRen.Web.Design NuGet package
	/// </summary>
	public static class NuGetHelper
	{
		/// <summary>
		/// package suffix depending on QuaveRen.Web.Design package
		/// </summary>
		public static readonly string PackageSuffix;
		/// <summary>
		/// key in nuget registry
		/// </summary>
		public static readonly string RepositoryKey;

		/// <summary>
		/// The resources must be injected before the first resource read, because PackageSuffix and
		/// RepositoryKey are read-only and set only here.
		/// </summary>
		static NuGetHelper()
		{
			Tools.EmbeddedResourceManager.InjectTo(typeof(Resources));
			PackageSuffix = Resources.NuGetPackageSuffix;
			// This value is the registry value name under the NuGet Repository key that holds the
			// local package folder.
			RepositoryKey = "QuaveRen15" + PackageSuffix;
		}

		/// <summary>
		/// Determines whether nuget registry exists
		/// </summary>
		/// <param name="pathToPackages">The given local path</param>
		/// <returns>
		///   <c>true</c> if [is nuget registry exists] [the specified path to packages]; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsNugetRegistryExists(out string pathToPackages)
		{
			// Any registry failure, such as denied access, is swallowed and reported as "no
			// folder" with a null path.
			try
			{
				// The 32-bit view under WOW6432Node is tried first. The native path is used only
				// when that key is absent.
				using (var regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\NuGet\Repository") ?? Registry.LocalMachine.OpenSubKey(@"SOFTWARE\NuGet\Repository"))
				{
					if (regKey != null)
					{
						pathToPackages = (regKey.GetValue(RepositoryKey))?.ToString();
						if (!string.IsNullOrWhiteSpace(pathToPackages))
						{
							// A configured path that no longer exists on disk still returns false,
							// but pathToPackages keeps the stale value in that case.
							return Directory.Exists(pathToPackages);
						}
						return false;
					}
				}
			}
			catch
			{
			}

			pathToPackages = null;
			return false;
		}
	}
}
