/*
 * Outlines a rectangular area and, if wanted, casts a drop shadow along its right and bottom
 * edges. RecalcBoundRect grows or shrinks a rectangle by the line weight and the shadow weight so
 * content can be fitted inside or outside the border. It also decides whether the shadow still
 * fits. Draw then uses that decision, so RecalcBoundRect is expected to run before drawing.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using ShapeBackdrop = GrapeCity.QuaveRen.Chart.Graphics.Backdrop;
using Rectangle = GrapeCity.QuaveRen.Chart.Graphics.Shapes.Rectangle;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	internal abstract class BorderBase : Drawable
	{
		/// <summary>
		/// Can be used when border needs to be drawn within the rectangle bound by 'rect'. If bDeflate is true, rect is made smaller.
		/// This method is used for recalculating bounding rectangle, so it remains rectangular.
		/// </summary>
		/// <param name="rect"></param>
		/// <param name="bDeflate"></param>
		public abstract void RecalcBoundRect(ref RectangleF rect, bool bDeflate);

		public override void Prepare(Device device)
		{
			
		}
	}

	internal class Border : BorderBase
	{
		#region Fields

		Line line = new Line(Color.Black, 0);
		
		Color shadowColor = Color.Black;
		
		int shadowWeight;
		
		bool shadowVisible = true;
		
		#endregion

		#region Constructors
		
		public Border(Line line,int shadowWeight)
		{
			Line = line;
			ShadowWeight = shadowWeight;
		}
		
		public Border(Color color, int lineWeight) : this(new Line(color, lineWeight), 0)
		{
		}

		public Border()
			: this(new Line(Color.Black, 0), 0)
		{
		}

		#endregion
		
		#region Properties
		
		public Line Line
		{
			get { return line; }
			set { line = value; }
		}
		
		public int ShadowWeight
		{
			get { return shadowWeight; }
			set { shadowWeight = Math.Max(0,value); }
		}
		
		public bool ShadowVisible
		{
			get { return shadowVisible; }
		}
		
		public Color ShadowColor
		{
			get { return shadowColor; }
			set { shadowColor = value; }
		}

		#endregion

		#region Border Overrides
		
		/// <summary>
		/// Example of a deflate with a 100x50 rectangle, line weight 2 and shadow weight 3:
		/// Inflate(-2) gives 96x46, and the shadow then gives 93x43. Negative sizes left by the
		/// line step are clamped to zero.
		/// </summary>
		public override void RecalcBoundRect(ref RectangleF rect, bool bDeflate)
		{
			int sign = (bDeflate ? -1 : 1);
			if (Line != null && Line.Style != LineStyle.Transparent && Line.Weight > 0)
			{
				float inflationDist = Line.Weight*sign;
				rect.Inflate(inflationDist, inflationDist);
				if(rect.Width < 0)
				{
					rect.Width = 0;
				}
				if(rect.Height < 0)
				{
					rect.Height = 0;
				}
			}

			double newShadowWidth = rect.Width + shadowWeight * sign;

			double newShadowHeigth = rect.Height + shadowWeight * sign;

			// The shadow counts as visible while the adjusted size stays positive, even when the
			// shadow weight is zero. Only a positive weight changes the rectangle.
			shadowVisible =  newShadowWidth > 0 && newShadowHeigth > 0;

			if(shadowVisible)
			{
				if(shadowWeight > 0)
				{
					rect.Width = (float)newShadowWidth;
					rect.Height = (float)newShadowHeigth;
				}
			}
		}

		protected override void draw(Device device)
		{
			if (Line != null && Line.Style != LineStyle.Transparent && Line.Weight > 0)
			{
				Line line = Line;
				ShapeBackdrop backdrop = new ShapeBackdrop(Color.Transparent);
				RectangleF border = boundRect;
				// Insets the outline by half the line weight so the stroke falls inside the
				// bounds, then takes off the shadow's space.
				float inflation = -0.5f * Line.Weight;
				border.Inflate(inflation, inflation);
				if (shadowVisible)
				{
					border.Width -= shadowWeight;
					border.Height -= shadowWeight;
				}
				// Sizes are truncated to whole units. A collapsed height is drawn as a horizontal
				// line, and any other collapsed case as a vertical line.
				int	width = (int)border.Width;
				int height = (int)border.Height;

				if (width > 0 && height > 0)
				{
					device.Draw(new Rectangle(line, backdrop, (int)border.X, (int)border.Y, width, height));
				}
				else if (width > 0)
				{
					device.DrawPolyline(line, new PointF[] {new Point((int)border.X, (int)border.Y), new Point((int)border.X + width, (int)border.Y)}, false);
				}
				else
				{
					device.DrawPolyline(line, new PointF[] {new Point((int)border.X, (int)border.Y), new Point((int)border.X, (int)border.Y + height)}, false);
				}
			}

			if (shadowVisible && shadowWeight > 0 && shadowColor != Color.Transparent)
			{
				Line shadowLine = new Line(ShadowColor, ShadowWeight);
				RectangleF shadow = boundRect;
				// The shadow is shifted by its weight and shrunk by one and a half weights, then
				// drawn as an L along the right and bottom edges.
				shadow.Offset(ShadowWeight, ShadowWeight);
				shadow.Width -= 1.5f*ShadowWeight;
				shadow.Height -= 1.5f*ShadowWeight;
				device.Draw(new Shape[]{new Polyline(shadowLine, new PointF[] {new PointF(shadow.Right, shadow.Top),
											   new PointF(shadow.Right, shadow.Bottom), new PointF(shadow.Left, shadow.Bottom)})});
			}

		}

		#endregion
		
	}
}
