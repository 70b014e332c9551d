namespace GrapeCity.QuaveRen.Document
{
	/// <summary>
	/// Specifies the supported affinity modes for determining font metrics in headless environments.
	/// </summary>
	/// <remarks>
	/// <see cref="GDI"/> mode aligns the font metrics with GDI+, providing high precision with the best kerning accuracy.
	/// Use this mode to replicate the appearance of GDI+ when GDI+ is not available, improving rendering speed on the Linux platform at the expense of kerning accuracy.
	/// <see cref="CrossPlatform"/> mode applies a universal affinity across all environments, simplifying font rendering and marginally reducing quality in GDI+.
	/// The mode is optimized for speed and yields identical documents on both Linux and Windows platforms.
	/// </remarks>
	public enum CompatibilityModes
	{
		/// <summary>
		/// Align font metrics with GDI+ for enhanced accuracy and improved performance on Linux, particularly regarding kerning.
		/// </summary>
		GDI,
		/// <summary>
		/// Apply a universal affinity for consistent and simplified font rendering across various environments.
		/// </summary>
		CrossPlatform
    }
}
