/*
 * Holds shared product, manufacturer and version strings as compile-time constants.
 */
using System;

internal static class AssemblyInfo
{
    public const string ProductName = "QuaveRen Developer";
    public const string Manufacturer = "GrapeCity, Inc.";
}

internal static class VersionInfo
{
    public const string Version = "7.0.6163.0";
}
