using System;

[assembly: System.Reflection.AssemblyVersion("4.0.20132.342")]

/// <summary>
/// </summary>
internal class VersionInfo
{
    /// <summary>
    /// This is used when any assemblies are referenced for resource.
    /// </summary>
    internal const string Version = "20132.342";

    /// <summary>
    /// </summary>
    public VersionInfo()
    {
    }
}
