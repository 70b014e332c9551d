/*
 * Constants for each theme settings format version with the product build string paired with it, a
 * combined string joining the two with one space, and a Version object for comparing formats.
 */
using System;

internal static class ThemeVersions2
{
	internal const string AssemblyVersion5 = "5.0";

	internal const string SettingsVersion1 = "1.0";

	internal const string ProductBuildVersion20133 = "5.0.20133.12";

	internal const string SettingsAndBuildVersion20133 = "1.0 5.0.20133.12";

	internal static readonly Version Version10 = new Version("1.0");

	internal const string SettingsVersion11 = "1.1";

	internal const string ProductBuildVersion20141 = "5.0.20141.20";

	internal const string SettingsAndBuildVersion20141 = "1.1 5.0.20141.20";

	/// <summary>
	/// Threshold used by GradientBrushCache.ReadSettings: a format below it, such as 1.0, is read
	/// with the legacy per-value keys.
	/// </summary>
	internal static readonly Version Version11 = new Version("1.1");

	internal const string SettingsVersion111 = "1.1.1";

	internal const string ProductBuildVersion20141Revised = "5.0.20141.30";

	internal const string SettingsAndBuildVersion20141Revised = "1.1.1 5.0.20141.30";

	/// <summary>
	/// Version compares component by component, so 1.1.1 is above 1.1 and still uses the current
	/// reader.
	/// </summary>
	internal static readonly Version Version111 = new Version("1.1.1");

	internal const string SettingsVersion112 = "1.1.2";

	internal const string ProductBuildVersion20202 = "5.0.20202.429";

	internal const string SettingsAndBuildVersion20202 = "1.1.2 5.0.20202.429";

	internal static readonly Version Version112 = new Version("1.1.2");

	internal const string SettingsVersion113 = "1.1.3";

	/// <summary>
	/// Same build string as ProductBuildVersion20202; only the settings version moves on, to 1.1.3.
	/// </summary>
	internal const string LatestProductBuildVersion = "5.0.20202.429";

	internal const string SettingsAndLatestBuildVersion = "1.1.3 5.0.20202.429";

	internal static readonly Version Version113 = new Version("1.1.3");
}
