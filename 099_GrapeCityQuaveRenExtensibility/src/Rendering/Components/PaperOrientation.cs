namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Specifies the paper orientation.
	/// </summary>
	public enum PaperOrientation
	{
		/// <summary>
		/// Portrait orientation.
		/// </summary>
		Portrait = 0,
		/// <summary>
		/// Landscape orientation.
		/// </summary>
		Landscape = 1
	}
}
