using System;
using GrapeCity.QuaveRen;

/// <summary>
/// Contains version information for this QuaveRen product.
/// </summary>
internal static class VersionInfo
{
    /// <summary>
    /// The global QuaveRen Developer version
    /// </summary>
    public const string Version = "7.5.8161.1";
}
