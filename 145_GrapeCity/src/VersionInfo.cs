/*
 * Sets the assembly's descriptive and version attributes, and exposes the same version as a
 * constant that other code splices into full assembly names.
 */
using System.Reflection;

[assembly: AssemblyCompany("GrapeCity, Inc.")]
[assembly: AssemblyDescription("QuaveRen Application Framework WPF Control")]
[assembly: AssemblyProduct("QuaveRen")]
[assembly: AssemblyCopyright("Copyright © 2015 GrapeCity, Inc. All rights reserved.")]
[assembly: AssemblyTrademark("QuaveRen and QuaveRen logo are registered trademarks of GrapeCity, Inc. All other trademarks are property of their respective owners.")]

[assembly: AssemblyFileVersion("8.3.636.0")]
[assembly: AssemblyInformationalVersion("8.3.636.0")]
[assembly: AssemblyVersion("8.3.636.0")]


internal static class VersionInfo
{
    /// <summary>
    /// Keep this equal to AssemblyVersion above; as a const, its value is copied into referencing
    /// code at compile time.
    /// </summary>
    public const string Version = "8.3.636.0";
}
