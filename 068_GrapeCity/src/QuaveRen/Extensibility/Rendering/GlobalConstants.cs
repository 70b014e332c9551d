namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Class that contains all constants that can be used by renderers and other report processing components.
	/// </summary>
	public static class GlobalConstants
	{
		/// <summary>
		/// Twips Per a inch.
		/// </summary>
		public const int ITwipsPerInch = 1440;

		/// <summary>
		/// Twips Per a inch.
		/// </summary>
		public const float FTwipsPerInch = 1440;
	}
}
