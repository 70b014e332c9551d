using System.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode
{
	/// <summary>
	/// Defines a device a barcode is drawn on.
	/// </summary>
	public interface IDrawingDevice : ITextMeasurer
	{
		/// <summary>
		/// Fills the rectangle.
		/// </summary>
		/// <param name="bounds">The rectangle to fill.</param>
		void FillRectangle(RectangleF bounds);

		/// <summary>
		/// Draws the text in the bounds.
		/// </summary>
		/// <param name="text">The text to draw.</param>
		/// <param name="bounds">The bounds of the text.</param>
		void DrawString(string text, RectangleF bounds);
	}
}
