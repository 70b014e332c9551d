/*
 * Draws one chart data marker centred on Location, from the marker type, size, fill (Backdrop) and
 * outline (Line). Render first builds the square that bounds the marker and hands it to the
 * backdrop. It then either computes a polygon for the shape, or draws the Cross, Circle and Point
 * shapes directly through the renderer. Polygons are filled and then outlined, so the outline sits
 * on top of the fill. Nothing is drawn when the size is zero, the type is None, or there is
 * neither fill nor outline.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class DataMarker : ChartItem
	{
		public DataMarker(LegendMarker.MarkerType markerType, PointF location, float size)
		{
			this.location = location;
			this.markerType = markerType;
			this.size = size;
		}

		public PointF Location
		{
			get
			{
				return this.location;
			}
			set
			{
				this.location = value;
			}
		}

		public float Size
		{
			get
			{
				return this.size;
			}
			set
			{
				this.size = value;
			}
		}

		public LegendMarker.MarkerType MarkerType
		{
			get
			{
				return this.markerType;
			}
			set
			{
				this.markerType = value;
			}
		}

		public Backdrop Backdrop
		{
			get
			{
				return this.backdrop;
			}
			set
			{
				this.backdrop = value;
			}
		}

		public Line Outline
		{
			get
			{
				return this.outline;
			}
			set
			{
				this.outline = value;
			}
		}

		/// <summary>
		/// Draws the marker via the renderer; a polygon shape leaves its points in array for the
		/// shared fill-and-stroke code at the end.
		/// </summary>
		protected override void Render(ChartRendererBase renderer)
		{
			if (this.Size == 0f)
			{
				return;
			}
			if (this.MarkerType == LegendMarker.MarkerType.None)
			{
				return;
			}
			if (this.backdrop == null && this.outline == null)
			{
				return;
			}
			// Stays null for shapes drawn directly in the switch, which makes the method return
			// before the shared fill and stroke.
			PointF[] array = null;
			// Half the marker size, used as the square's half-side, the diamond's half-diagonal
			// and the circle's radius.
			float num4 = this.Size / 2f;
			// A third of the triangle's height: 3 * Size * 0.88 / (2 * sqrt 3) = 0.88 * Size *
			// sqrt(3) / 2. For Size 10 it is about 2.54, which gives a height of about 7.62.
			float num5 = this.Size * DataMarker.triangleFactor * 0.88f;
			PointF[] array2 = new PointF[]
			{
				new PointF(this.Location.X - num4, this.Location.Y - num4),
				new PointF(this.Location.X + num4, this.Location.Y - num4),
				new PointF(this.Location.X + num4, this.Location.Y + num4),
				new PointF(this.Location.X - num4, this.Location.Y + num4)
			};
			// The backdrop gets the bounding square for every shape, including triangles and
			// circles, before any shape is picked.
			if (this.backdrop != null)
			{
				this.backdrop.FitToRectangle(array2);
			}
			// The sign flips unless the backdrop reports InvertedY, so the triangle apex lands at
			// Y minus 2*num5 on y-down coordinates and points up.
			if (this.backdrop == null || !this.backdrop.InvertedY)
			{
				num5 = -num5;
			}
			switch (this.MarkerType)
			{
			case LegendMarker.MarkerType.Square:
				array = array2;
				break;
			case LegendMarker.MarkerType.Triangle:
			case LegendMarker.MarkerType.Pyramid:
				// The apex sits at twice num5 from Location and the base at minus num5, so
				// Location is the triangle's centroid.
				array = new PointF[]
				{
					new PointF(this.Location.X, this.Location.Y + 2f * num5),
					new PointF(this.Location.X + num4, this.Location.Y - num5),
					new PointF(this.Location.X - num4, this.Location.Y - num5)
				};
				break;
			case LegendMarker.MarkerType.InvTriangle:
				array = new PointF[]
				{
					new PointF(this.Location.X, this.Location.Y - 2f * num5),
					new PointF(this.Location.X + num4, this.Location.Y + num5),
					new PointF(this.Location.X - num4, this.Location.Y + num5)
				};
				break;
			case LegendMarker.MarkerType.Diamond:
				array = new PointF[]
				{
					new PointF(this.Location.X, this.Location.Y - num4),
					new PointF(this.Location.X + num4, this.Location.Y),
					new PointF(this.Location.X, this.Location.Y + num4),
					new PointF(this.Location.X - num4, this.Location.Y)
				};
				break;
			case LegendMarker.MarkerType.Cross:
				// The cross is two stroked diagonals of the bounding square and has no fill, so it
				// needs an outline.
				if (this.outline != null)
				{
					PointF[] points = new PointF[]
					{
						new PointF(this.Location.X - num4, this.Location.Y - num4),
						new PointF(this.Location.X + num4, this.Location.Y + num4)
					};
					PointF[] points2 = new PointF[]
					{
						new PointF(this.Location.X - num4, this.Location.Y + num4),
						new PointF(this.Location.X + num4, this.Location.Y - num4)
					};
					renderer.StrokePolyline(this.outline, points, false);
					renderer.StrokePolyline(this.outline, points2, false);
				}
				break;
			case LegendMarker.MarkerType.Circle:
				// A full ellipse from 0 to 2π with both radii equal to half the size; either the
				// outline or the backdrop may be null here.
				renderer.FillGradientOval(this.outline, this.backdrop, this.Location, 0f, 0f, num4, num4, 0f, 6.28318548f, false);
				break;
			case LegendMarker.MarkerType.Point:
				if (this.outline != null)
				{
					// The point is filled with the outline's colour and passes no separate
					// outline.
					renderer.FillGradientOval(null, new Backdrop(this.Outline.Color), this.Location, 0f, 0f, num4, num4, 0f, 6.28318548f, true);
				}
				break;
			}
			if (array == null)
			{
				return;
			}
			if (this.backdrop != null)
			{
				renderer.FillBackdrop(this.backdrop, array);
			}
			if (this.outline != null)
			{
				renderer.StrokePolyline(this.outline, array, true);
			}
		}

		private PointF location = new PointF(0f, 0f);

		private float size;

		private Backdrop backdrop;

		private Line outline;

		private LegendMarker.MarkerType markerType;

		/// <summary>
		/// Equal to 0.5 / sqrt 3, about 0.2887.
		/// </summary>
		private static readonly float triangleFactor = 0.5f / (float)Math.Sqrt(3.0);
	}
}
