namespace GrapeCity.QuaveRen.Rendering.Tools
{
	/// <summary>
	/// Provides unit conversion methods for <see cref="float"/> type. 
	/// </summary>
	public static class FloatExtensions
	{
		/// <summary>
		/// Converts Points to Twips.
		/// </summary>
		/// <param name="val">The number of points.</param>
		/// <returns>The number of twips.</returns>
		public static float FromPointsToTwips(this float val)
		{
			// One point is 20 twips, because a point is 1/72 inch and a twip 1/1440 inch.
			return val * 20;
		}
		
		/// <summary>
		/// Converts Pixel to Twips.
		/// </summary>
		/// <param name="val">The number of pixels.</param>
		/// <returns>The number of twips.</returns>
		public static float FromPixelToTwips(this float val)
		{
			// A factor of 15 assumes 96 pixels per inch, since 1440 / 96 = 15.
			return val * 15;
		}
	}
}
