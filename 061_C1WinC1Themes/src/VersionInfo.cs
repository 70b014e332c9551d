/*
 * Holds constants that pair theme format versions with build strings. Each entry appears as a
 * parsed Version, a plain version string, a build string, and the version and build joined by one
 * space.
 */
using System;

namespace C1.Win.C1Themes
{
	internal static class VersionInfo
	{
		internal const string BaseVersion = "4.5";
		/// <summary>
		/// Parsed forms allow ordered comparison with the Version operators, e.g. 1.1.1 is greater
		/// than 1.1 and less than 1.1.2.
		/// </summary>
		internal static readonly Version ParsedVersion10 = new Version("1.0");
		internal const string ThemeVersion10 = "1.0";
		internal const string BuildVersion20133 = "4.5.20133.12";
		internal const string ThemeVersionWithBuild20133 = "1.0 4.5.20133.12";

		internal static readonly Version ParsedVersion11 = new Version("1.1");
		internal const string ThemeVersion11 = "1.1";
		internal const string BuildVersion20141 = "4.5.20141.20";
		internal const string ThemeVersionWithBuild20141 = "1.1 4.5.20141.20";

		internal static readonly Version ParsedVersion111 = new Version("1.1.1");
		internal const string ThemeVersion111 = "1.1.1";
		internal const string BuildVersion20141Patch = "4.5.20141.30";
		internal const string ThemeVersionWithBuild201413 = "1.1.1 4.5.20141.30";

		internal static readonly Version ParsedVersion112 = new Version("1.1.2");
		internal const string ThemeVersion112 = "1.1.2";
		internal const string BuildVersion20202 = "4.5.20202.429";
		internal const string ThemeVersionWithBuild20202 = "1.1.2 4.5.20202.429";

		internal static readonly Version ParsedVersion113 = new Version("1.1.3");
		internal const string ThemeVersion113 = "1.1.3";
		/// <summary>
		/// Same build string as BuildVersion20202, so these two entries differ only in the theme
		/// version.
		/// </summary>
		internal const string PatchBuildVersion20202 = "4.5.20202.429";
		internal const string ThemeVersionWithBuild202024 = "1.1.3 4.5.20202.429";
	}
}
