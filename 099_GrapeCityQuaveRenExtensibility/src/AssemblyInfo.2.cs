using System;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
//
// Make sure the values set to these attributes are identical to the build version information.
//

#region Local Policy Assemblies

/// <summary>
/// This specifies the hash algorithm to use to calculate the hash over all files in an assembly.
/// </summary>
[assembly: AssemblyHashAlgorithm(System.Configuration.Assemblies.AssemblyHashAlgorithm.SHA1)]

#endregion

#region Assembly Attributes

/// <sumamry>
/// This specifies the name of the product this assembly is supplied with.
/// </summary>
[assembly: AssemblyProduct(AssemblyInfo.ProductName)]
/// <sumamry>
/// This specifies the name of the manufacturer of this product.
/// </summary>
[assembly: AssemblyCompany(AssemblyInfo.Manufacturer)]
/// <summary>
/// This specifies the configuration (debug or retail) for this assembly.
/// </summary>
#if DEBUG
[assembly: AssemblyConfiguration("Debug")]
#else
[assembly: AssemblyConfiguration("Release")]
#endif

[assembly: AssemblyVersion(VersionInfo.Version)]

#endregion

#region Default Assembly Culture

/// <summary>
/// This specifies the default culture.
/// </summary>
[assembly: NeutralResourcesLanguageAttribute("en-US")]

#endregion

internal static class AssemblyInfo
{
    public const string ProductName = "QuaveRen Developer";
    public const string Manufacturer = "GrapeCity, Inc.";
}
