/*
 * Fixed version identifiers. For each release tag from 1.0 to 1.1.3 there is a short tag, a
 * four-part build string, the two joined by a space, and the tag parsed as a Version.
 */
using System;

internal static class ProductVersions
{
  internal const string Tag5 = "5.0";
  internal const string Tag1 = "1.0";
  internal const string Build5_20133 = "5.0.20133.12";
  internal const string Combined1_5_20133 = "1.0 5.0.20133.12";

  /// <summary>
  /// A two-part string parses with Build and Revision of -1, so Version1_0 compares lower than new
  /// Version("1.0.0").
  /// </summary>
  internal static readonly Version Version1_0 = new Version("1.0");
  internal const string Tag11 = "1.1";
  internal const string Build5_20141_20 = "5.0.20141.20";
  internal const string Combined11_5_20141_20 = "1.1 5.0.20141.20";

  internal static readonly Version Version1_1 = new Version("1.1");
  internal const string Tag111 = "1.1.1";
  internal const string Build5_20141_30 = "5.0.20141.30";
  internal const string Combined111_5_20141_30 = "1.1.1 5.0.20141.30";

  internal static readonly Version Version1_1_1 = new Version("1.1.1");
  internal const string Tag112 = "1.1.2";
  internal const string Build5_20202_429 = "5.0.20202.429";
  internal const string Combined112_5_20202_429 = "1.1.2 5.0.20202.429";

  internal static readonly Version Version1_1_2 = new Version("1.1.2");
  internal const string Tag113 = "1.1.3";
  /// <summary>
  /// Tags 1.1.2 and 1.1.3 share build 5.0.20202.429, so the build string alone cannot tell them
  /// apart.
  /// </summary>
  internal const string Build5_20202_429Alt = "5.0.20202.429";
  internal const string Combined113_5_20202_429 = "1.1.3 5.0.20202.429";

  internal static readonly Version Version1_1_3 = new Version("1.1.3");
}
