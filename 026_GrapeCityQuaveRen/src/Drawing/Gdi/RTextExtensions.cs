#nullable disable
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Drawing.Gdi.Canvases;

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
	/// <summary>
	/// Provides extension methods of RText class
	/// </summary>
	public static class RTextExtensions
	{
		///<summary>Splits text.</summary>
		///<param name="text">String containing text with optional RTF.</param>
		///<param name="width">Maximal width of single line. 0 to use natural width.</param>
		///<param name="font">Font of the text.</param>
		///<param name="stringFormat">StringFormat parameters.</param>
		///<param name="lines">Complete lines of text, use for drawing.</param>
		///<param name="fallbackLines">Complete lines of text for justified text, otherwise null.</param>
		public static void GetLines(string text, Font font, float width, StringFormatEx stringFormat,
			out string[] lines, out string[] fallbackLines)
		{
			// Black is arbitrary here, since only line breaks are read from the result and no text
			// is drawn.
			var rtext = TextLayoutHelper.CreateRText(text, font, Color.Black, stringFormat);
			using (Graphics g = SafeGraphics.CreateReferenceGraphics())
			{
				// Layout is measured against the shared per-thread reference bitmap; the graphics
				// wrapper is disposed but the bitmap stays.
				rtext.FormatText(new GraphicsCache(g), width);
			}
			rtext.FixLineEnds();
			lines = rtext.GetLines();
			// A null result becomes an empty array, so callers can always index lines.
			if (lines == null)
				lines = new string[0];

			fallbackLines = null;
			if (stringFormat.IsJustified)
			{
				// For justified text the formatted lines go to fallbackLines and lines holds the
				// logical lines instead.
				fallbackLines = lines;
				lines = rtext.GetLogicalLines(default);
			}
		}
	}
}
