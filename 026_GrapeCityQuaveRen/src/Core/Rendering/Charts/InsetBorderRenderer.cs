/*
 * Draws each side as the two half-width strips from the inherited builder table, with the same
 * grey fallback for mixed colours, but with the shades reversed. Left and top get the base colour
 * outside and the dark shade inside; right and bottom get the dark shade outside and the base
 * colour inside.
 */
using System;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Renders ridge border.
	/// </summary>
	internal class InsetBorderRenderer : BeveledBorderRenderer
	{
		public override void DrawBorder(BoxDecoration boxInfo, PointF start, PointF end, IDrawingCanvas canvas, GrapeCity.QuaveRen.FormattedText.Layout.Boxes.BoxSide boxSide)
		{
			float lineWidth = boxInfo.BorderWidths[(int)boxSide];
			Color borderColor = boxInfo.BorderColors[(int)boxSide];
			borderColor = boxInfo.BorderColors.All(x => x.Equals(borderColor)) ? borderColor : Color.Gray;

			using (PenEx pen = canvas.CreatePen(borderColor))
			{
				Color secondaryBorderColor = BorderRenderer2.DarkenColor(0.45, borderColor);
				pen.Color = boxSide == GrapeCity.QuaveRen.FormattedText.Layout.Boxes.BoxSide.Left || boxSide == GrapeCity.QuaveRen.FormattedText.Layout.Boxes.BoxSide.Top ? borderColor : secondaryBorderColor;
				// The builders come from the base class's static table, so the geometry matches
				// the base renderer and only the colours differ.
				var points = BevelPolygonBuilders[boxSide](boxInfo, start, end, lineWidth);
				using (var brush = canvas.CreateSolidBrush(pen.Color))
				{
					canvas.FillPolygon(brush, points.Item1);
				}
				pen.Color = boxSide == GrapeCity.QuaveRen.FormattedText.Layout.Boxes.BoxSide.Left || boxSide == GrapeCity.QuaveRen.FormattedText.Layout.Boxes.BoxSide.Top ? secondaryBorderColor : borderColor;
				using (var brush = canvas.CreateSolidBrush(pen.Color))
				{
					canvas.FillPolygon(brush, points.Item2);
				}
			}
		}
	}
}
