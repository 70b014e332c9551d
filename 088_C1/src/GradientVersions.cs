/*
 * Holds the version constants for the theme gradient format, pairing each format number with a
 * build string and a combined "format build" string. ReadSettings compares a theme's FormatVersion
 * with Version11Object to choose between the legacy keys and the newer brush format.
 */
using System;

internal static class GradientVersions
{
    #region Versions

    internal const string LegacyVersion = "5.0";

    internal static readonly Version Version10Object = new Version("1.0");
    internal const string BaseVersion10 = "1.0";
    internal const string Release20133Build = "5.0.20133.12";
    internal const string Combined20133 = "1.0 5.0.20133.12";

    /// <summary>
    /// Version comparison orders 1.1.1 and 1.1.2 after 1.1, so themes in those formats also take
    /// the newer reading path.
    /// </summary>
    internal static readonly Version Version11Object = new Version("1.1");
    internal const string BaseVersion11 = "1.1";
    internal const string Release20141Build = "5.0.20141.20";
    internal const string Combined20141 = "1.1 5.0.20141.20";

    internal static readonly Version Version111Object = new Version("1.1.1");
    internal const string BaseVersion111 = "1.1.1";
    internal const string Release20141Build30 = "5.0.20141.30";
    internal const string Combined20141Build30 = "1.1.1 5.0.20141.30";

    internal static readonly Version Version112Object = new Version("1.1.2");
    internal const string BaseVersion112 = "1.1.2";
    internal const string Release20202Build429 = "5.0.20202.429";
    internal const string Combined20202 = "1.1.2 5.0.20202.429";

    internal static readonly Version Version113Object = new Version("1.1.3");
    internal const string BaseVersion113 = "1.1.3";
    internal const string Release20202BuildB = "5.0.20202.429";
    internal const string Combined20202B = "1.1.3 5.0.20202.429";

    #endregion
}
