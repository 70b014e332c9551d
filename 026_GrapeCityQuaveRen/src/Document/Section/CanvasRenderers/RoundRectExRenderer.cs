/*
 * Fills and outlines a rectangle whose four corners each have their own elliptical size, using the
 * context brush and pen. Filling is skipped when the back style is transparent, and outlining when
 * the pen style is transparent. Corner sizes are converted to canvas units and clamped to the
 * rectangle's width and height. When all four corners are empty, a plain rectangle is drawn;
 * otherwise a closed GraphicsPath is built corner by corner.
 */
using System;
using System.Security;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace GrapeCity.QuaveRen.Document.Section.CanvasRenderers
{
	/// <summary>
	/// Summary description for RoundRectExRenderer.
	/// </summary>
	internal sealed class RoundRectExRenderer : CanvasRenderer<RoundRectEx>
	{
		/// <summary>
		/// A corner at or below this size in either dimension is drawn square.
		/// </summary>
		private const float Precision = (float)0.01;

		protected override void RenderImpl(RenderContext context, RoundRectEx canvas)
		{
			RectangleF		rect = ToCanvas(context, canvas);
			SizeF			toplc = ToCanvas(context, new SizeF(canvas.TopLeftCornerWidth, canvas.TopLeftCornerHeight));
			SizeF			botlc = ToCanvas(context, new SizeF(canvas.BottomLeftCornerWidth, canvas.BottomLeftCornerHeight));
			SizeF			toprc = ToCanvas(context, new SizeF(canvas.TopRightCornerWidth, canvas.TopRigthCornerHeight));
			SizeF			botrc = ToCanvas(context, new SizeF(canvas.BottomRightCornerWidth, canvas.BottomRightCornerHeight));

			// Each corner is clamped on its own. For example, a 3 by 1 rectangle with a 5 by 5
			// corner gets a 3 by 1 arc.
			toplc.Width = Math.Min(toplc.Width, rect.Width);
			toplc.Height = Math.Min(toplc.Height, rect.Height);
			botlc.Width = Math.Min(botlc.Width, rect.Width);
			botlc.Height = Math.Min(botlc.Height, rect.Height);
			toprc.Width = Math.Min(toprc.Width, rect.Width);
			toprc.Height = Math.Min(toprc.Height, rect.Height);
			botrc.Width = Math.Min(botrc.Width, rect.Width);
			botrc.Height = Math.Min(botrc.Height, rect.Height);

			// IsEmpty is true only when both dimensions are 0. A corner with just one nonzero
			// dimension therefore takes the path branch, where the Precision test draws it square.
			if (toplc.IsEmpty && botlc.IsEmpty && toprc.IsEmpty && botrc.IsEmpty)
			{
				if (!context.BackStyleTransparent)
					context.Graphics.FillRectangle(context.Brush, rect.X, rect.Y, rect.Width, rect.Height);

				if (!context.PenStyleTransparent)
				{
					// With Inset alignment the outline stays inside the rectangle. The alignment
					// is set back to Center afterwards because the pen is shared through the
					// context with later items.
					context.Pen.Alignment = PenAlignment.Inset;
					context.Graphics.DrawRectangle(context.Pen, rect.X, rect.Y, rect.Width, rect.Height);
					context.Pen.Alignment = PenAlignment.Center;
				}
				return;
			}

			using (var path = new GraphicsPath())
			{
				// The path runs clockwise from the top-right corner. Each corner adds a quarter
				// arc (starting at 270, 0, 90 and 180 degrees) or a zero-length line at the corner
				// point. GraphicsPath joins these with straight edges, and CloseFigure adds the
				// top edge.
				path.StartFigure();
				if (toprc.Width > Precision && toprc.Height > Precision)
					path.AddArc(rect.Right - toprc.Width, rect.Top, toprc.Width, toprc.Height, 270, 90);
				else
					path.AddLine(rect.Right, rect.Top, rect.Right, rect.Top);

				if (botrc.Width > Precision && botrc.Height > Precision)
					path.AddArc(rect.Right - botrc.Width, rect.Bottom - botrc.Height, botrc.Width, botrc.Height, 0, 90);
				else
					path.AddLine(rect.Right, rect.Bottom, rect.Right, rect.Bottom);

				if (botlc.Width > Precision && botlc.Height > Precision)
					path.AddArc(rect.Left, rect.Bottom - botlc.Height, botlc.Width, botlc.Height, 90, 90);
				else
					path.AddLine(rect.Left, rect.Bottom, rect.Left, rect.Bottom);

				if (toplc.Width > Precision && toplc.Height > Precision)
					path.AddArc(rect.Left, rect.Top, toplc.Width, toplc.Height, 180, 90);
				else
					path.AddLine(rect.Left, rect.Top, rect.Left, rect.Top);

				path.CloseFigure();

				if (!context.BackStyleTransparent)
					context.Graphics.FillPath(context.Brush, path);

				if (!context.PenStyleTransparent)
				{
					context.Pen.Alignment = PenAlignment.Inset;
					context.Graphics.DrawPath(context.Pen, path);
					context.Pen.Alignment = PenAlignment.Center;
				}
			}
		}
	}
}
