/*
 * Frames a region with an outline and an optional drop shadow. RecalcBoundRect shrinks or grows a
 * rectangle by the space the outline and shadow take, so a region can turn its outer rectangle
 * into its inner one, or the reverse. Draw paints the outline inset by half its weight, leaving
 * room for the shadow. It paints the shadow as two strokes along the right and bottom edges.
 */
using System;
using System.Drawing;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal abstract class BorderBase : Drawable
	{
		public override void Prepare(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.MeasuringDevice device)
		{ /* nothing */ }

		public abstract void RecalcBoundRect(ref RectangleF rect, bool bDeflate);
	}

	internal class Border : BorderBase
	{
		private Line line = new Line(Color.Black, 0f);
		public Line Line
		{
			get { return line; }
			set { line = value; }
		}

		private int shadowWeight = 0;
		public int ShadowWeight
		{
			get{ return shadowWeight; }
			// Negative weights are clamped to zero, so the shadow checks below only need to test
			// for a value above zero.
			set{ shadowWeight = Math.Max(0, value); }
		}

		private Color shadowColor = Color.Black;
		public Color ShadowColor
		{
			get{ return shadowColor; }
			set{ shadowColor = value; }
		}

		public Border(Line line, int shadowWeight) 
		{
			this.Line = line;
			this.ShadowWeight = shadowWeight;
		}

		public Border(Color color, int lineWeight):
			this(new Line(color, lineWeight), 0)
		{}

		public Border():
			this(new Line(Color.Black, 0), 0)
		{}

		public override void RecalcBoundRect(ref RectangleF rect, bool bDeflate)
		{
			// Deflate subtracts the border and inflate adds it. Example: line weight 2 and shadow
			// 3, deflating (0,0,100,50) gives (2,2,93,43). The shadow changes only width and
			// height because it sits on the right and bottom.
			int dirSign = (bDeflate? 1: -1);

			if (!GraphicUtils.LineIsNullOrInvisible(Line))
			{
				rect.Offset(Line.Weight * dirSign, Line.Weight * dirSign);
				rect.Width -= 2 * Line.Weight * dirSign;
				rect.Height -= 2 * Line.Weight * dirSign;
			}

			if (shadowWeight > 0)
			{
				rect.Width -= shadowWeight * dirSign;
				rect.Height -= shadowWeight * dirSign;
			}
		}

		public override void Draw( GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.DrawingDevice device, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.IMeasurementsContext measurementsContext)
		{
			if (!GraphicUtils.LineIsNullOrInvisible(Line))
			{
				RectangleF rect = BoundRect;
				
				// Strokes are centred on the path, so insetting by half the weight keeps the whole
				// line inside BoundRect.
				float halfLineWeight = this.Line.Weight/2;
				rect.Offset(halfLineWeight, halfLineWeight);
				rect.Height -= ((float)this.Line.Weight);
				rect.Width -= ((float)this.Line.Weight);

				// Width and height are cut by the shadow weight so the outline stops where the
				// shadow strip begins, and coordinates are truncated to whole units.
				device.Draw( new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Rectangle(this.Line, new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop(Color.Transparent), (int)rect.X, (int)rect.Y, (int)rect.Width - ShadowWeight, (int)rect.Height - ShadowWeight));
			}

			if (shadowWeight > 0 && shadowColor != Color.Transparent)
			{
				Line shadowLine = new Line(ShadowColor, ShadowWeight);

				// Example: ShadowWeight 4 (shift 2) on (0,0,100,50) gives rc (4,4,94,44). This
				// draws a vertical stroke at x 98 from y 4 to 50 and a horizontal stroke at y 48
				// from x 98 to 4.
				int shift = ShadowWeight / 2;
				RectangleF rc = BoundRect;
				rc.Offset(ShadowWeight, ShadowWeight);
				rc.Height -= 2 * ShadowWeight - shift;
				rc.Width -= 2 * ShadowWeight - shift;



				device.Draw(new Polyline[] {
					new Polyline( shadowLine, 
					new PointF(rc.Right, rc.Top), new PointF(rc.Right, rc.Bottom + (ShadowWeight > 1 ? ShadowWeight - shift : 0))),
					new Polyline( shadowLine,
					new PointF(rc.Right, rc.Bottom), new PointF(rc.Left, rc.Bottom)) });
			}
		}
	}
}
