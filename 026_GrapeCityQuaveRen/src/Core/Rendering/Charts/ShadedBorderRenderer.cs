/*
 * Fills each side as one full-width mitred polygon from the inherited edge table. Left and top get
 * the base colour, and right and bottom a shade darkened with factor 0.45.
 */
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Renders an outset border.
	/// </summary>
	internal class ShadedBorderRenderer : PolygonBorderRenderer, BorderRendererBase
	{
		public override void DrawBorder(BoxDecoration boxInfo, PointF start, PointF end, IDrawingCanvas canvas, GrapeCity.QuaveRen.FormattedText.Layout.Boxes.BoxSide boxSide)
		{
			float lineWidth = boxInfo.BorderWidths[(int)boxSide];
			Color borderColor = boxInfo.BorderColors[(int)boxSide];
			// Every call checks all four entries, so each side of a mixed-colour box turns grey.
			borderColor = boxInfo.BorderColors.All(x => x.Equals(borderColor)) ? borderColor : Color.Gray;
			Color secondaryBorderColor = BorderRenderer2.DarkenColor(0.45, borderColor);
			PointF[] points = EdgePolygonBuilders[boxSide](boxInfo, start, end, lineWidth);
			using (BrushEx brush = canvas.CreateSolidBrush(boxSide == GrapeCity.QuaveRen.FormattedText.Layout.Boxes.BoxSide.Left || boxSide == GrapeCity.QuaveRen.FormattedText.Layout.Boxes.BoxSide.Top ? borderColor : secondaryBorderColor))
			{
				canvas.FillPolygon(brush, points);
			}
		}
	}
}
