/*
 * Fills each side as one full-width mitred polygon from the inherited edge table. Left and top get
 * a darkened shade and right and bottom the base colour, the reverse of the shaded renderer. If
 * the four border colours differ, grey becomes the base for every side.
 */
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Renders inset border.
	/// </summary>
	internal class SolidBorderRenderer : PolygonBorderRenderer
	{
		public override void DrawBorder(BoxDecoration boxInfo, PointF start, PointF end, IDrawingCanvas canvas, GrapeCity.QuaveRen.FormattedText.Layout.Boxes.BoxSide boxSide)
		{
			float lineWidth = boxInfo.BorderWidths[(int)boxSide];
			Color borderColor = boxInfo.BorderColors[(int)boxSide];
			borderColor = boxInfo.BorderColors.All(x => x.Equals(borderColor)) ? borderColor : Color.Gray;

			Color secondaryBorderColor = BorderRenderer2.DarkenColor(0.45, borderColor);
			PointF[] points = EdgePolygonBuilders[boxSide](boxInfo, start, end, lineWidth);
			using (BrushEx brush = canvas.CreateSolidBrush(boxSide == GrapeCity.QuaveRen.FormattedText.Layout.Boxes.BoxSide.Left || boxSide == GrapeCity.QuaveRen.FormattedText.Layout.Boxes.BoxSide.Top ? secondaryBorderColor : borderColor))
			{
				canvas.FillPolygon(brush, points);
			}
		}
	}
}
