using System.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode
{
	/// <summary>
	/// Defines an object that measures text.
	/// </summary>
	public interface ITextMeasurer
	{
		/// <summary>
		/// Measures the text.
		/// </summary>
		/// <param name="text">The text to measure.</param>
		/// <returns>The size of the text.</returns>
		SizeF MeasureString(string text);
	}
}
