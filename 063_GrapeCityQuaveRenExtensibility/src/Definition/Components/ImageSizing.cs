namespace GrapeCity.QuaveRen.Extensibility.Definition.Components
{
	/// <summary>
	/// Specifies how an image is sized within its bounds.
	/// </summary>
	public enum ImageSizing
	{
		/// <summary>
		/// The bounds are resized to the image.
		/// </summary>
		AutoSize = 0,

		/// <summary>
		/// The image is stretched to fit the bounds.
		/// </summary>
		Fit = 1,

		/// <summary>
		/// The image is resized to fit the bounds keeping its proportions.
		/// </summary>
		FitProportional = 2,

		/// <summary>
		/// The image is clipped to the bounds.
		/// </summary>
		Clip = 3
	}
}
