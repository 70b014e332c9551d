namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
	/// <summary>
	/// Specifies the type of a chart image.
	/// </summary>
	public enum ImageType
	{
		/// <summary>
		/// Enhanced metafile.
		/// </summary>
		Emf = 1,
		/// <summary>
		/// PNG image.
		/// </summary>
		Png = 0
	}
}
