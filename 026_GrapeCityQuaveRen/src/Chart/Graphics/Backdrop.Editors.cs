// Moved out of Backdrop.cs (026's other version of 068's built Backdrop): the drop-down editors that paint a
// gradient or hatch sample, which 068's copy names only by a designer assembly no part holds. The page report
// designer's gradient and hatch data visualizers (DdrDesigner/Tools/DataVisualizers) edit through them.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Editors;

namespace GrapeCity.QuaveRen.Chart.Graphics
{
	public partial class Backdrop
	{
		public sealed class GradientEditor : DropDownEditor
		{
			protected override void PaintValueImpl(object value, object currentValue, System.Drawing.Graphics g, Rectangle bounds)
			{
				GradientType GradientStyle = (GradientType)value;
				Brush brush = null;
				Color color = Color.White, color2 = Color.Black;
				switch (GradientStyle)
				{
					case GradientType.DiagonalDown:
						brush = new LinearGradientBrush(bounds, color, color2, 45);
						break;
					case GradientType.DiagonalUp:
						brush = new LinearGradientBrush(new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Top), color, color2);
						break;
					case GradientType.FromCenter:
					case GradientType.FromCorner:
						// Uses the rectangle's diagonal as the ellipse diameter so that the
						// ellipse covers the corners. Example: a 30 x 40 box gives a diameter of
						// 50.
						var fullscale = (float)Math.Sqrt(bounds.Width * bounds.Width + bounds.Height * bounds.Height);
						GraphicsPath pathGradient = new GraphicsPath();
						pathGradient.AddEllipse((bounds.Left + bounds.Right) / 2f - fullscale / 2, (bounds.Top + bounds.Bottom) / 2f - fullscale / 2,
												fullscale,
												fullscale);
						PathGradientBrush gradientBrush = new PathGradientBrush(pathGradient);
						gradientBrush.CenterPoint = new PointF((bounds.Left + bounds.Right) / 2f, (bounds.Top + bounds.Bottom) / 2f);
						if (GradientStyle == GradientType.FromCorner)
						{
							gradientBrush.CenterColor = color2;
							gradientBrush.SurroundColors = new[] { color };
						}
						else
						{
							gradientBrush.CenterColor = color;
							gradientBrush.SurroundColors = new[] { color2 };
						}
						brush = gradientBrush;
						break;
					case GradientType.Horizontal:
						brush = new LinearGradientBrush(new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Top), color, color2);
						break;
					case GradientType.Vertical:
						brush = new LinearGradientBrush(new PointF(bounds.Left, bounds.Top), new PointF(bounds.Left, bounds.Bottom), color, color2);
						break;
				}
				// An undefined gradient value leaves the brush null, and FillRectangle then
				// throws.
				g.FillRectangle(brush, bounds);
			}
		}//End of class GradientEditor

		public sealed class PatternEditor : DropDownEditor
		{
			protected override void PaintValueImpl(object value, object currentValue, System.Drawing.Graphics g, Rectangle bounds)
			{
				HatchStyle patternStyle = (HatchStyle)value;
				Color color = Color.White, color2 = Color.Black;

				// HatchBrush takes the foreground colour first, so the black lines are drawn on a
				// white background.
				Brush brush = new HatchBrush(patternStyle, color2, color);

				g.FillRectangle(brush, bounds);
			}
		}//End of class PatternEditor
	}
}
