/*
 * Draws one flat marker glyph centred on a position. It builds a point list for the polygon types
 * and draws the cross and plus as two line segments each. Circle and point are drawn as full
 * sectors. Polygons are filled first and then outlined, and the fill is fitted to the marker's
 * bounding square before drawing.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	/// <summary>
	/// Represents a marker shape.
	/// </summary>
	internal class MarkerShape : Graphics.Shape
	{
		private PointF markerPosition = new PointF(0f, 0f);
		private float markerSize;
		private Backdrop fillStyle;
		private Line lineStyle;
		private Marker.MarkerType markerType;

		/// <summary>
		/// Initialize a new instance of the MarkerShape class.
		/// </summary>
		/// <param name="type">Marker type.</param>
		/// <param name="position">Marker position.</param>
		/// <param name="size">Marker size.</param>
		public MarkerShape(Marker.MarkerType type, PointF position, float size)
		{
			this.markerPosition = position;
			this.markerType = type;
			this.markerSize = size;
		}

		/// <summary>
		/// Marker position.
		/// </summary>
		public PointF Position
		{
			get => this.markerPosition;
			set => this.markerPosition = value;
		}

		/// <summary>
		/// Marker size.
		/// </summary>
		public float Size
		{
			get => this.markerSize;
			set=> this.markerSize = value;
		}

		/// <summary>
		/// Marker type.
		/// </summary>
		public Marker.MarkerType Type
		{
			get => this.markerType;
			set => this.markerType = value;
		}

		public Backdrop FillStyle
		{
			get => this.fillStyle;
			set => this.fillStyle = value;
		}

		public Graphics.Line LineStyle
		{
			get => this.lineStyle;
			set => this.lineStyle = value;
		}

		/// <summary>
		/// Draws the marker.
		/// </summary>
		/// <param name="d">The graphics interface to use for drawing.</param>
		protected override void DrawInternal(Graphics.DrawingDevice d)
		{
			// Nothing is drawn for zero size, type None, or when neither fill nor outline is set.
			if (this.Size == 0.0f ||
				this.Type == Marker.MarkerType.None ||
				this.fillStyle == null && this.lineStyle == null)
			{
				return;
			}

			PointF[] points = null;
			float pr2 = this.Size / 2;

			// CTRIANGLE_CENTER is 0.5/sqrt(3), about 0.2887, so for size 10 this is about 2.54.
			float triangleCenter = Size * CTRIANGLE_CENTER * 0.88f;

			// The corners of the bounding square, Size on a side; they are the Square's points and
			// the area the fill is fitted to.
			var rvertex = new[]
							  {
								  new PointF(Position.X - pr2, Position.Y - pr2),
								  new PointF(Position.X + pr2, Position.Y - pr2),
								  new PointF(Position.X + pr2, Position.Y + pr2),
								  new PointF(Position.X - pr2, Position.Y + pr2)
							  };

			if (this.fillStyle != null)
			{
				this.fillStyle.FitToRectangle(rvertex);
			}

			// Offset should be in the direction where is place to draw
			if (this.fillStyle == null || !this.fillStyle.IsInvertedY)
				triangleCenter = -triangleCenter;
			switch (this.Type)
			{
				case Marker.MarkerType.Square:
					points = rvertex;
					break;

				case Marker.MarkerType.Triangle:
				case Marker.MarkerType.Pyramid:
					points = new[]
								 {
									 new PointF(Position.X, Position.Y + 2 * triangleCenter),
									 new PointF(Position.X + pr2, Position.Y - triangleCenter),
									 new PointF(Position.X - pr2, Position.Y - triangleCenter)
								 };
					break;

				case Marker.MarkerType.InvTriangle:
					// InvTriangle mirrors Triangle across the centre, so its apex points the other
					// way.
					points = new[]
								 {
									 new PointF(Position.X, Position.Y - 2 * triangleCenter),
									 new PointF(Position.X + pr2, Position.Y + triangleCenter),
									 new PointF(Position.X - pr2, Position.Y + triangleCenter)
								 };
					break;

				case Marker.MarkerType.Diamond:
					// Each diamond vertex is half the size from the centre along an axis: a square
					// rotated 45 degrees that fits the bounding square.
					points = new[]
								 {
									 new PointF(Position.X, Position.Y - pr2),
									 new PointF(Position.X + pr2, Position.Y),
									 new PointF(Position.X, Position.Y + pr2),
									 new PointF(Position.X - pr2, Position.Y)
								 };
					break;

				case Marker.MarkerType.Cross:
					// Cross and plus are strokes only, so without an outline style they draw
					// nothing; their point list stays null, so the polygon step below is skipped.
					if (this.lineStyle != null)
					{
						PointF[] xLine1Points = new[]
												{
													new PointF(Position.X - pr2, Position.Y - pr2),
													new PointF(Position.X + pr2, Position.Y + pr2)
												};
						PointF[] xLine2Points = new[]
												{
													new PointF(Position.X - pr2, Position.Y + pr2),
													new PointF(Position.X + pr2, Position.Y - pr2)
												};
						d.DrawPolyline(this.lineStyle, xLine1Points, false);
						d.DrawPolyline(this.lineStyle, xLine2Points, false);
					}

					break;

				case Marker.MarkerType.Plus:
					if (this.lineStyle != null)
					{
						PointF[] xLine1Points = new[]
												{
													new PointF(Position.X - pr2, Position.Y),
													new PointF(Position.X + pr2, Position.Y)
												};
						PointF[] xLine2Points = new[]
												{
													new PointF(Position.X, Position.Y + pr2),
													new PointF(Position.X, Position.Y - pr2)
												};
						d.DrawPolyline(this.lineStyle, xLine1Points, false);
						d.DrawPolyline(this.lineStyle, xLine2Points, false);
					}

					break;
				case Marker.MarkerType.Circle:
					// A full sector from 0 to 2π with radius pr2 draws a circle that fits the
					// bounding square.
					d.DrawSector(this.lineStyle, this.fillStyle, this.Position, 0, 0, pr2, pr2, 0, 2 * (float)Math.PI, false);
					break;
				case Marker.MarkerType.Point:
					// Point fills with the line colour and needs a line style; without one
					// nothing is drawn.
					if (LineStyle != null)
						d.DrawSector(null, new Backdrop(LineStyle.Color), Position, 0, 0, pr2, pr2, 0, 2 * (float)Math.PI,
							true);
					break;
			}

			// Draw line for below shapes.
			if (points != null)
			{
				if (this.fillStyle != null)
				{
					d.DrawPolygon(this.fillStyle, points);
				}
				if (this.lineStyle != null)
				{
					d.DrawPolyline(this.lineStyle, points, true);
				}
			}
		}
		
		static readonly float CTRIANGLE_CENTER = 0.5F / (float)System.Math.Sqrt(3);
	}
}
