/*
 * Draws an outline around the element's bounds and, when Width is positive, a shadow strip along
 * the right and bottom edges in Color. AdjustBounds grows or shrinks a rectangle by the outline
 * weight and the shadow width. It also records in fitsBounds whether the shadow still fits.
 * DrawContent reads that flag, so AdjustBounds should run on the current bounds before drawing.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class BorderElement : RectangleAdjuster
	{
		public BorderElement(GrapeCity.QuaveRen.Chart.Graphics.Line border, int width)
		{
			this.Border = border;
			this.Width = width;
		}

		/// <summary>
		/// The given width becomes the outline weight; the shadow width stays 0.
		/// </summary>
		public BorderElement(Color color, int width)
			: this(new GrapeCity.QuaveRen.Chart.Graphics.Line(color, width), 0)
		{
		}

		public BorderElement()
			: this(new GrapeCity.QuaveRen.Chart.Graphics.Line(Color.Black, 0), 0)
		{
		}

		public GrapeCity.QuaveRen.Chart.Graphics.Line Border // border
		{
			get
			{
				return this.border;
			}
			set
			{
				this.border = value;
			}
		}

		public int Width
		{
			get
			{
				return this.width;
			}
			set
			{
				// Negative widths are stored as 0, which turns the shadow off.
				this.width = Math.Max(0, value);
			}
		}

		public bool FitsBounds
		{
			get
			{
				return this.fitsBounds;
			}
		}

		public Color Color
		{
			get
			{
				return this.color;
			}

			set
			{
				this.color = value;
			}
		}

		#region fields and their accessors

		private int width;

		private Line border = new GrapeCity.QuaveRen.Chart.Graphics.Line(Color.Black, 0);

		private Color color = Color.Black;

		/// <summary>
		/// Stays true until AdjustBounds computes it.
		/// </summary>
		private bool fitsBounds = true;

		#endregion

		public override void AdjustBounds(ref RectangleF bounds, bool shrink)
		{
			// The sign turns one routine into both directions: -1 shrinks and +1 grows.
			int num = shrink ? -1 : 1;
			if (this.Border != null && this.Border.Style != LineStyle.None && this.Border.Weight > 0)
			{
				float num2 = this.Border.Weight * (float)num;
				// Inflate changes each side, so weight 2 while shrinking turns 100x50 into 96x46;
				// sizes are clamped at zero.
				bounds.Inflate(num2, num2);
				if (bounds.Width < 0f)
				{
					bounds.Width = 0f;
				}
				if (bounds.Height < 0f)
				{
					bounds.Height = 0f;
				}
			}
			// The shadow takes space only once per dimension, on the right and bottom; width 3
			// while shrinking turns 96 into 93.
			float num3 = bounds.Width + (float)(this.width * num);
			float num4 = bounds.Height + (float)(this.width * num);
			// fitsBounds is updated even when width is 0, but the bounds change only when the
			// shadow fits and has a width.
			this.fitsBounds = (num3 > 0f && num4 > 0f);
			if (this.fitsBounds && this.width > 0)
			{
				bounds.Width = num3;
				bounds.Height = num4;
			}
		}

		protected override void DrawContent(ChartRendererBase renderer)
		{
			if (this.Border != null && this.Border.Style != LineStyle.None && this.Border.Weight > 0)
			{
				GrapeCity.QuaveRen.Chart.Graphics.Line line = this.Border;
				Backdrop backdrop = new Backdrop(Color.Transparent);
				RectangleF rect = base.Bounds;
				// Half the weight is taken from each side, so the stroke stays inside the bounds;
				// weight 2 insets by 1.
				float inset = -0.5f * this.Border.Weight;
				rect.Inflate(inset, inset);
				// Space for the shadow is kept free only when it fits, matching what AdjustBounds
				// reserved.
				if (this.fitsBounds)
				{
					rect.Width -= (float)this.width;
					rect.Height -= (float)this.width;
				}
				int rectWidth = (int)rect.Width;
				int rectHeight = (int)rect.Height;
				// A rectangle with no height falls back to a horizontal line, and any other
				// degenerate case to a vertical line.
				if (rectWidth > 0 && rectHeight > 0)
				{
					renderer.DrawItem(new RectangleShape(line, backdrop, (int)rect.X, (int)rect.Y, rectWidth, rectHeight));
				}
				else if (rectWidth > 0)
				{
					renderer.DrawPolyline(line, new PointF[]
					{
						new Point((int)rect.X, (int)rect.Y),
						new Point((int)rect.X + rectWidth, (int)rect.Y)
					}, false);
				}
				else
				{
					renderer.DrawPolyline(line, new PointF[]
					{
						new Point((int)rect.X, (int)rect.Y),
						new Point((int)rect.X, (int)rect.Y + rectHeight)
					}, false);
				}
			}
			if (this.fitsBounds && this.width > 0 && this.color != Color.Transparent)
			{
				GrapeCity.QuaveRen.Chart.Graphics.Line shadowLine = new GrapeCity.QuaveRen.Chart.Graphics.Line(this.Color, this.Width);
				RectangleF shadowRect = base.Bounds;
				// Trace with bounds (0,0,100,50) and width 4: the rect becomes (4,4,94,44), so the
				// shadow runs from (98,4) down to (98,48), then left to (4,48).
				shadowRect.Offset((float)this.Width, (float)this.Width);
				shadowRect.Width -= 1.5f * (float)this.Width;
				shadowRect.Height -= 1.5f * (float)this.Width;
				renderer.DrawItems(new RenderItem[]
				{
					new Polyline(shadowLine, new PointF[]
					{
						new PointF(shadowRect.Right, shadowRect.Top),
						new PointF(shadowRect.Right, shadowRect.Bottom),
						new PointF(shadowRect.Left, shadowRect.Bottom)
					})
				});
			}
		}
	}
}
