/*
 * Two static classes hold the version, product name and manufacturer as compile-time constants.
 */
using System;

internal static class VersionInfo
{
	public const string Version = "7.0.6163.0";
}

internal static class AssemblyInfo
{
	public const string ProductName = "QuaveRen Developer";
	public const string Manufacturer = "GrapeCity, Inc.";
}
