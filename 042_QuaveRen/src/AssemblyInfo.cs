using GrapeCity.QuaveRen;

/// <summary>
/// Contains absolute equal assembly info for any assembly marked by AssemblyInfo.cs
/// </summary>
internal static class AssemblyInfo
{
	/// <summary>
	/// The fixed product name.
	/// </summary>
	public const string ProductName = "QuaveRen Developer";

	/// <summary>
	/// The fixed manufacturer.
	/// </summary>
	public const string Manufacturer = "GrapeCity, Inc.";
}
