namespace GrapeCity.QuaveRen.Drawing
{
	/// <summary>
	/// Defines interface for method to measure text, 
	/// calculate text metrics like: alignment, horizontal and vertical metrics.
	/// </summary>
	public interface ITextMetricsProvider
	{
		/// <summary>
		/// Measures width and height of a string for the font.
		/// </summary>
		/// <param name="font">FontInfo</param>
		/// <param name="contentText">text to be measured</param>
		/// <param name="stringFormat">StringFormat should not be null</param>
		/// <param name="boundWidth">bound width</param>
		/// <param name="boundHeight">bound height</param>
		/// <returns> Size of measured text. </returns>
		TextMetrics MeasureString(FontInfo font, string contentText, StringFormatEx stringFormat, float boundWidth = float.MaxValue, float boundHeight = float.MaxValue);

		/// <summary>
		/// Get Font metrics.
		/// </summary>
		/// <param name="font">FontInfo</param>
		/// <returns>FontMetrics</returns>
		FontMetrics GetFontMetrics(FontInfo font);

		/// <summary>
		/// Returns font family, not exist in system need to replace with needed font.
		/// </summary>
		/// <param name="fontFamily">Font family to replace web for.</param>
		/// <returns>Font family.</returns>
		string GetFontFamily(string fontFamily);
	}   
}
