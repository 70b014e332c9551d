/*
 * Exposes one compile-time constant holding a four-part dotted version string.
 */
using System;

internal static class VersionInfo
{
	public const string Version = "10.3.9174.0";
}
