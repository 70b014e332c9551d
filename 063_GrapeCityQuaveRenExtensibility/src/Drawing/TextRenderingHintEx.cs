namespace GrapeCity.QuaveRen.Extensibility.Drawing
{
	  /// <summary>
	/// Specifies the rendering quality of text drawn using a Graphics object.
	  /// </summary>
	public enum TextRenderingHintEx
	{
		/// <summary>
		/// Glyph is drawn using ClearType rendering
		/// with <see cref="GrapeCity.QuaveRen.Extensibility.Drawing.SmoothingModeEx.HighQuality"/> 
		/// and text contrast value from the system. 
		/// </summary>
		ClearTypeGridFit = 5,

		/// <summary>
		/// Glyph is drawn using the currently set anti-aliasing mode.
		/// </summary>
		AntiAlias = 4,

		/// <summary>
		/// Glyph is drawn using the currently set anti-aliasing mode.
		/// Hinting is disabled.
		/// </summary>
		AntiAliasGridFit = 3,

		/// <summary>
		/// Each pixel is drawn using its antialiased
		/// color.
		/// </summary>
		SingleBitPerPixel = 2,

		/// <summary>
		/// Each pixel is drawn using its antialiased color,
		/// but at the expense of some readability.
		/// </summary>
		SingleBitPerPixelGridFit = 1,

		/// <summary>
		/// Glyph is drawn using the system default rendering mechanism.
		/// This setting disables smoothing for text drawn with GraphicsPath.
		/// </summary>
		SystemDefault = 0
	}
}
