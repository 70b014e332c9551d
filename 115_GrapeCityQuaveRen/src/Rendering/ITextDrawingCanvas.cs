using System.Drawing;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Rendering
{
	/// <summary>
	/// Interface for working with logical text representation
	/// </summary>
	internal interface ITextDrawingCanvas
	{
		/// <summary>
		/// Draws and outputs logical text representation.
		/// </summary>
		/// <param name="value">String that should be drawn as a logical text representation.</param>
		/// <param name="font">Font info for logical text representation.</param>
		/// <param name="foreColor">Foreground color.</param>
		/// <param name="layoutRectangle">Layout rectangle.</param>
		/// <param name="format">String format.</param>
		void DrawString(string value, FontInfo font, Color foreColor, RectangleF layoutRectangle, StringFormatEx format);
	}
}
