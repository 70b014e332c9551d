using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Draws one side of a box border in one CSS border style; BoxBorderPainter keeps one per
	/// style and hands each side's outer edge to it.
	/// </summary>
	internal interface BorderRendererBase
	{
		void DrawBorder(BoxDecoration boxInfo, PointF start, PointF end, IDrawingCanvas canvas, BoxSide boxSide);
	}
}
