/// <summary>
/// Holds groups of version constants, each with a short version string, a four-part version string,
/// a pair string joining those two with one space, and a System.Version parsed from the short
/// string. The Version objects compare field by field rather than as text, so 1.1 orders before
/// 1.1.2 and 1.1.2 before 1.1.3. The 1.1.2 and 1.1.3 groups share the same four-part value.
/// </summary>
internal static class ThemeVersions
{
    internal const string ThemeVersion5_0 = "5.0";
    internal const string ThemeVersion1_0 = "1.0";
    internal const string AssemblyVersion5_0_20133_12 = "5.0.20133.12";
    internal const string ThemeVersionPair1_0_5_0_20133_12 = "1.0 5.0.20133.12";
    internal static readonly System.Version VersionObject1_0 = new System.Version("1.0");

    internal const string ThemeVersion1_1 = "1.1";
    internal const string AssemblyVersion5_0_20141_20 = "5.0.20141.20";
    internal const string ThemeVersionPair1_1_5_0_20141_20 = "1.1 5.0.20141.20";
    internal static readonly System.Version VersionObject1_1 = new System.Version("1.1");

    internal const string ThemeVersion1_1_1 = "1.1.1";
    internal const string AssemblyVersion5_0_20141_30 = "5.0.20141.30";
    internal const string ThemeVersionPair1_1_1_5_0_20141_30 = "1.1.1 5.0.20141.30";
    internal static readonly System.Version VersionObject1_1_1 = new System.Version("1.1.1");

    internal const string ThemeVersion1_1_2 = "1.1.2";
    internal const string AssemblyVersion5_0_20202_429 = "5.0.20202.429";
    internal const string ThemeVersionPair1_1_2_5_0_20202_429 = "1.1.2 5.0.20202.429";
    internal static readonly System.Version VersionObject1_1_2 = new System.Version("1.1.2");

    internal const string ThemeVersion1_1_3 = "1.1.3";
    internal const string AssemblyVersion5_0_20202_429_Alt = "5.0.20202.429";
    internal const string ThemeVersionPair1_1_3_5_0_20202_429 = "1.1.3 5.0.20202.429";
    internal static readonly System.Version VersionObject1_1_3 = new System.Version("1.1.3");
}
