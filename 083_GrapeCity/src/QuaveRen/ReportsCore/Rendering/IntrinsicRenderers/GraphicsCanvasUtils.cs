using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Text;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers
{
	/// <summary>
	/// Provides methods to draw using the <see cref="Graphics"/> object.
	/// </summary>
	public static class GraphicsCanvasUtils
	{
		private const float TwipsPerInch = 1440;

		/// <summary>
		/// Draws a given text into a specified graphics object.
		/// </summary>
		/// <param name="canvas">The <see cref="Graphics"/> object where the text should be drawn.</param>
		/// <param name="text">A string to be drawn.</param>
		/// <param name="bounds">The <see cref="RectangleF"/> that indicates initial text bounds.</param>
		/// <param name="font">The <see cref="Font"/> to draw <paramref name="text"/>.</param>
		/// <param name="stringFormat">The <see cref="StringFormat"/> object that specifies formatting attributes.</param>
		/// <param name="brush">The <see cref="Brush"/> object that specifies the text color.</param>
		/// <param name="format">An object that specifies additional text paremeters.</param>
		/// <remarks>The method uses <see cref="Graphics.MeasureString(string, Font, RectangleF, StringFormat)"/> to measure
		/// text layout and <see cref="Graphics.DrawString(string, Font, Brush, RectangleF, StringFormat)"/> to draw text
		/// by the specified string format.</remarks>
		public static void RenderText(Graphics canvas, string text, RectangleF bounds, Font font, StringFormat stringFormat, Brush brush, StringFormatEx format)
		{
			GraphicsCanvas.RenderTextContent(canvas, text, bounds, font, stringFormat, brush, format);
		}

		public static SizeF MeasureText(string text, Font font, StringFormat stringFormat, StringFormatEx format, float width)
		{
			// Black is used only to build the layout object; colour has no effect on the measured
			// size.
			var rt = TextMetricsUtils.CreateRText(text, font, Color.Black, stringFormat, new TextMetricsUtils.StringFormatExTextLayoutSettings(format, false));
			using (var cache = new GraphicsCache(DataDynamics.QuaveRen.SafeGraphics.ReferenceGraphics))
			{
				// The width arrives in twips and the layout works in inches, so 2880 twips becomes
				// a 2-inch paragraph width.
				var size = rt.GetParagraphSize(cache, TwipsToInches(width));
				// Scales the inch result back to twips, so a 1.5-inch height is returned as 2160.
				return ARUtils.Scale(size, TwipsPerInch);
			}
		}

		private static float TwipsToInches(float twips)
		{
			return twips / TwipsPerInch;
		}

		/// <summary>
		/// Draws a specified rectangle.
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics"/> target object where the rectangle should be drawn.</param>
		/// <param name="evaluator">An implementation of <see cref="IExpressionEvaluatorService"/>.</param>
		/// <param name="style">The <see cref="PageReportModel.Style"/> to be applied to the drawing object.</param>
		/// <param name="styleSheetService">An implementation of <see cref="IStyleSheetService"/>.</param>
		/// <param name="bounds">The rectangle to draw.</param>
		/// <remarks>
		/// The method gets fill style from the <paramref name="style"/>, creates a brush for it using <see cref="DrawingCanvasExtension.CreateBrush"/>,
		/// and fills the specified <paramref name="bounds"/> using <see cref="IDrawingCanvas.FillRectangle"/>.
		/// </remarks>
		public static void FillRectangle(Graphics graphics, IExpressionEvaluatorService evaluator, PageReportModel.Style style, IStyleSheetService styleSheetService, RectangleF bounds)
		{
			// The GraphicsCanvas wrapper is built over the caller's Graphics for this one fill and
			// is not kept after the call returns.
			var r = new Extensibility.Drawing.RectangleFEx(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			var canvas = new GraphicsCanvas(graphics);
			// The brush depends on the bounds as well as the style, which lets a fill such as a
			// gradient span the rectangle, and it is disposed once the rectangle has been filled.
			using (var brush = canvas.CreateBrush(new DesignStyle(style, styleSheetService, evaluator), r))
			{
				canvas.FillRectangle(brush, r);
			}
		}
	}
}
