using System;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode
{
	/// <summary>
	/// Defines a renderer of a barcode.
	/// </summary>
	public interface IBarcodeRdfRenderer
	{
		/// <summary>
		/// Renders the barcode on the page.
		/// </summary>
		/// <param name="page">The page to render on.</param>
		/// <param name="bounds">The bounds of the barcode.</param>
		void Render(object page, RectangleF bounds);

		/// <summary>
		/// Renders the barcode on the drawing device.
		/// </summary>
		/// <param name="dc">The drawing device.</param>
		/// <param name="bounds">The bounds of the barcode.</param>
		/// <param name="renderError">The callback that renders an error text.</param>
		void Render(IDrawingDevice dc, RectangleF bounds, Action<string, Color, Color, IStyle> renderError);

		/// <summary>
		/// Gets the font of the barcode caption.
		/// </summary>
		IFontInfo FontDescriptor { get; }

		/// <summary>
		/// Gets the direction of the barcode.
		/// </summary>
		int Direction { get; }
	}
}
