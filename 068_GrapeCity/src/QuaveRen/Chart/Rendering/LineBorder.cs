/*
 * Border drawn as a rectangle of Line with an optional shadow along its right and bottom.
 * AdjustBounds resizes a rectangle by the line weight and shadow and records in hasShadow whether
 * room is left. DrawContent reads that flag, so the last AdjustBounds call decides whether the
 * shadow is drawn.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	using GrapeCity.QuaveRen.Chart.Graphics;
	using System;
	using System.Drawing;

	internal class LineBorder : BorderBase
	{
		private int shadow;
		private Line line = new Line(Color.Black, 0);
		private Color shadowColor = Color.Black;
		/// <summary>
		/// Starts true, so a border drawn before any AdjustBounds call treats the shadow as
		/// fitting.
		/// </summary>
		private bool hasShadow = true;

		public LineBorder(Line border, int shadowSize)
		{
			Line = border;
			Shadow = shadowSize;
		}

		public LineBorder(Color color, int weight) : this(new Line(color, weight), 0){}

		public LineBorder() : this(new Line(Color.Black, 0), 0){}

		public Line Line
		{
			get
			{
				return line;
			}
			set
			{
				line = value;
			}
		}

		public int Shadow
		{
			get
			{
				return shadow;
			}
			set
			{
				shadow = Math.Max(0, value);
			}
		}

		public bool HasShadow
		{
			get
			{
				return hasShadow;
			}
		}

		public Color ShadowColor
		{
			get
			{
				return shadowColor;
			}
			set
			{
				shadowColor = value;
			}
		}

		public override void AdjustBounds(ref RectangleF bounds, bool inward)
		{
			var sign = inward ? -1 : 1;
			if (Line != null && Line.Style != LineStyle.None && Line.Weight > 0)
			{
				float r = Line.Weight * sign;
				// Inflate moves every side, so width and height change by twice the weight; sizes
				// are floored at zero.
				bounds.Inflate(r, r);
				if (bounds.Width < 0)
					bounds.Width = 0;
				if (bounds.Height < 0)
					bounds.Height = 0;
			}
			// The shadow changes only width and height: inward with weight 2 and shadow 3, 100 x
			// 50 becomes 96 x 46, then 93 x 43.
			var width = bounds.Width + shadow * sign;
			var height = bounds.Height + shadow * sign;
			hasShadow = width > 0 && height > 0;
			if (hasShadow)
			{
				if (shadow > 0)
				{
					bounds.Width = width;
					bounds.Height = height;
				}
			}
		}

		protected override void DrawContent(ChartRendererBase renderer)
		{
			if (Line != null && Line.Style != LineStyle.None && Line.Weight > 0)
			{
				var edge = Line;
				var background = new Backdrop(Color.Transparent);
				var area = Bounds;
				// Insets each side by half the weight, then takes the shadow's room from the right
				// and bottom.
				float r = -0.5f * Line.Weight;
				area.Inflate(r, r);
				if (hasShadow)
				{
					area.Width -= shadow;
					area.Height -= shadow;
				}
				var w = (int)area.Width;
				var h = (int)area.Height;
				// A rectangle needs both sizes positive; a flat area becomes a single horizontal
				// or vertical line.
				if (w > 0 && h > 0)
				{
					renderer.AddItem(new RectanglePolygon(edge, background, (int)area.X, (int)area.Y, w, h));
				}
				else if (w > 0)
				{
					renderer.StrokePolyline(edge, new PointF[]
					{
						new Point((int)area.X, (int)area.Y),
						new Point((int)area.X + w, (int)area.Y)
					}, false);
				}
				else
				{
					renderer.StrokePolyline(edge, new PointF[]
					{
						new Point((int)area.X, (int)area.Y),
						new Point((int)area.X, (int)area.Y + h)
					}, false);
				}
			}
			if (!(!hasShadow || shadow <= 0 || shadowColor == Color.Transparent))
			{
				var shadowLine = new Line(ShadowColor, Shadow);
				var shadowArea = Bounds;
				shadowArea.Offset(Shadow, Shadow);
				// The shadow is a polyline of Shadow weight down the right and along the bottom,
				// shifted by Shadow and shortened by 1.5 times Shadow.
				shadowArea.Width -= 1.5f * Shadow;
				shadowArea.Height -= 1.5f * Shadow;
				renderer.AddItems(new ChartItem[] 
				{
					new FilledPolyline(shadowLine, new PointF[]
					{
						new PointF(shadowArea.Right, shadowArea.Top),
						new PointF(shadowArea.Right, shadowArea.Bottom),
						new PointF(shadowArea.Left, shadowArea.Bottom),
					})
				});
			}
		}
	}
}
