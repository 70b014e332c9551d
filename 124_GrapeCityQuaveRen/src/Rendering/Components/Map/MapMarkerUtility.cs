/*
 * Builds the vector outline of a map marker for a given style, centered on (or, for the push pin,
 * tipped at) a point and scaled by a size, and also returns a custom image marker's image.
 * CreateMarker picks one builder per style; each builder fills a fresh PathEx and returns it.
 * Coordinates assume Y grows downward, so "up" means subtracting from Y.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using System;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal static class MapMarkerUtility
	{
		#region Builtin shapes
		/// <summary>
		/// Vertex angles in radians for the star and pentagon, measured from the vertical axis
		/// through the center.
		/// </summary>
		private const double Ang36 = 36.0 * Math.PI / 180.0;
		private const double Ang72 = 72.0 * Math.PI / 180.0;

		/// <summary>
		/// Each builder gets its own new PathEx from the local factory, so no path is shared
		/// between calls. None yields null, so callers must handle a missing path; any unlisted
		/// style throws NotSupportedException.
		/// </summary>
		public static PathEx CreateMarker(this IDrawingCanvas canvas, MapMarkerStyle markerStyle, PointF point, float size)
		{
			PathEx PathExFactory() => new PathEx();

			switch (markerStyle)
			{
				case MapMarkerStyle.Rectangle:
					return CreateRectangle(PathExFactory(), point, size);
				case MapMarkerStyle.Circle:
					return CreateCircle(PathExFactory(), point, size);
				case MapMarkerStyle.Diamond:
					return CreateDiamond(PathExFactory(), point, size);
				case MapMarkerStyle.Pentagon:
					return CreatePentagon(PathExFactory(), point, size);
				case MapMarkerStyle.PushPin:
					return CreatePushPin(canvas, PathExFactory(), point, size);
				case MapMarkerStyle.Star:
					return CreateStarShape(PathExFactory(), point, size);
				case MapMarkerStyle.Trapezoid:
					return CreateTrapezoid(PathExFactory(), point, size);
				case MapMarkerStyle.Triangle:
					return CreateTriangle(PathExFactory(), point, size);
				case MapMarkerStyle.Wedge:
					return CreateWedge(PathExFactory(), point, size);
				case MapMarkerStyle.None:
					return null;
				default:
					throw new NotSupportedException("markerStyle");
			}
		}

		/// <summary>
		/// Square of side size centered on point, e.g. point (10,10) and size 4 give the rectangle
		/// (8,8,4,4).
		/// </summary>
		private static PathEx CreateRectangle(PathEx path, PointF point, float size)
		{
			var rect = new RectangleF(point.X - size / 2f, point.Y - size / 2f, size, size);
			path.AddRectangle(rect);
			return path;
		}

		private static PathEx CreateCircle(PathEx path, PointF point, float size)
		{
			path.AddEllipse(point.X - size / 2f, point.Y - size / 2f, size, size);
			return path;
		}

		/// <summary>
		/// Apex at the top center and base along the bottom edge of the size-by-size box around
		/// point.
		/// </summary>
		private static PathEx CreateTriangle(PathEx path, PointF point, float size)
		{
			path.AddLines(new[]
			{
				new Vector2(point.X - size / 2f, point.Y + size / 2f),
				new Vector2(point.X, point.Y - size / 2f),
				new Vector2(point.X + size / 2f, point.Y + size / 2f),
			});
			path.CloseAllFigures();
			return path;
		}

		private static PathEx CreateDiamond(PathEx path, PointF point, float size)
		{
			path.AddLines(new[]
			{
				new Vector2(point.X - size / 2f, point.Y),
				new Vector2(point.X, point.Y - size / 2f),
				new Vector2(point.X + size / 2f, point.Y),
				new Vector2(point.X, point.Y + size / 2f),
			});
			path.CloseAllFigures();
			return path;
		}

		/// <summary>
		/// Bottom edge spans the full size; the top edge spans half of it.
		/// </summary>
		private static PathEx CreateTrapezoid(PathEx path, PointF point, float size)
		{
			path.AddLines(new[]
			{
				new Vector2(point.X - size / 2f, point.Y + size / 2f),
				new Vector2(point.X - size / 4f, point.Y - size / 2f),
				new Vector2(point.X + size / 4f, point.Y - size / 2f),
				new Vector2(point.X + size / 2f, point.Y + size / 2f),
			});
			path.CloseAllFigures();
			return path;
		}

		/// <summary>
		/// Ten vertices alternate between outer radius size/2 and inner radius size/4, going
		/// clockwise from the top. Points 1 to 5 are placed directly; 6 to 9 mirror 4 to 1 across
		/// the vertical axis. For size 20 at (0,0), point 2 is (9.51,-3.09) and point 8 is
		/// (-9.51,-3.09).
		/// </summary>
		private static PathEx CreateStarShape(PathEx path, PointF point, float size)
		{
			float radiusOuter = size / 2f;
			float radiusInner = size / 4f;

			var p0 = new Vector2(point.X, point.Y);
			var sin36 = (float)Math.Sin(Ang36);
			var sin72 = (float)Math.Sin(Ang72);
			var cos36 = (float)Math.Cos(Ang36);
			var cos72 = (float)Math.Cos(Ang72);
			var points = new Vector2[]
			{
				p0,
				p0,
				p0,
				p0,
				p0,
				p0,
				p0,
				p0,
				p0,
				p0,
			};
			points[0].Y -= radiusOuter;
			points[1].X += radiusInner * sin36;
			points[1].Y -= radiusInner * cos36;
			points[2].X += radiusOuter * sin72;
			points[2].Y -= radiusOuter * cos72;
			points[3].X += radiusInner * sin72;
			points[3].Y += radiusInner * cos72;
			points[4].X += radiusOuter * sin36;
			points[4].Y += radiusOuter * cos36;
			points[5].Y += radiusInner;
			// X starts at the center cx, so cx + (cx - p.X) equals 2cx - p.X, reflecting the point
			// across the center line while Y is copied.
			points[6].X += points[6].X - points[4].X;
			points[6].Y = points[4].Y;
			points[7].X += points[7].X - points[3].X;
			points[7].Y = points[3].Y;
			points[8].X += points[8].X - points[2].X;
			points[8].Y = points[2].Y;
			points[9].X += points[9].X - points[1].X;
			points[9].Y = points[1].Y;
			path.AddLines(points);
			path.CloseAllFigures();
			return path;
		}

		private static PathEx CreateWedge(PathEx path, PointF point, float size) => CreateTriangle(path, point, size);

		/// <summary>
		/// Same mirroring scheme as the star: top vertex, two right-hand vertices at 72° and 144°,
		/// then their reflections.
		/// </summary>
		private static PathEx CreatePentagon(PathEx path, PointF point, float size)
		{
			float radius = size / 2f;

			var p0 = new Vector2(point.X, point.Y);
			var sin36 = (float)Math.Sin(Ang36);
			var sin72 = (float)Math.Sin(Ang72);
			var cos36 = (float)Math.Cos(Ang36);
			var cos72 = (float)Math.Cos(Ang72);
			var points = new Vector2[]
			{
				p0,
				p0,
				p0,
				p0,
				p0,
			};
			points[0].Y -= radius;
			points[1].X += radius * sin72;
			points[1].Y -= radius * cos72;
			points[2].X += radius * sin36;
			points[2].Y += radius * cos36;
			points[3].X += points[3].X - points[2].X;
			points[3].Y = points[2].Y;
			points[4].X += points[4].X - points[1].X;
			points[4].Y = points[1].Y;
			path.AddLines(points);
			path.CloseAllFigures();
			return path;
		}

		/// <summary>
		/// Points are laid out upright with the needle tip at point and the head reaching size
		/// above it. The needle is the triangle 1, 10, 0, and the head is three stacked quads; each
		/// figure repeats its first point to close itself.
		/// </summary>
		private static PathEx CreatePushPin(IDrawingCanvas canvas, PathEx path, PointF point, float size)
		{
			float size1 = size;
			float size2 = size;

			var points = new[]
			{
				new Vector2(point.X, point.Y),
				new Vector2(point.X - size1 / 16f, point.Y - size2 / 2),
				new Vector2(point.X - size1 / 4f, point.Y - size2 / 2),
				new Vector2(point.X - size1 / 8f, point.Y - size2 / 8 * 5),
				new Vector2(point.X - size1 / 16f, point.Y - size2 / 8 * 7),
				new Vector2(point.X - size1 / 8f, point.Y - size2),
				new Vector2(point.X + size1 / 8f, point.Y - size2),
				new Vector2(point.X + size1 / 16f, point.Y - size2 / 8 * 7),
				new Vector2(point.X + size1 / 8f, point.Y - size2 / 8 * 5),
				new Vector2(point.X + size1 / 4f, point.Y - size2 / 2),
				new Vector2(point.X + size1 / 16f, point.Y - size2 / 2),
			};

			// Tilts the whole pin by 30 degrees about the tip, so the tip stays exactly on the map
			// location.
			MatrixEx.TransformPoints(MatrixEx.RotateAt(Matrix3x2.Identity, -30 * (float)Math.PI / 180, points[0], MatrixOrderEx.Prepend), points);

			// Quads share the edges 3–8 and 4–7 and run in the same direction, so winding fill
			// keeps any area covered twice filled.
			path.FillMode = FillModeEx.Winding;
			path.AddLines(new[] { points[1], points[10], points[0], points[1] });
			path.AddLines(new[] { points[2], points[3], points[8], points[9], points[2] });
			path.AddLines(new[] { points[3], points[4], points[7], points[8], points[3] });
			path.AddLines(new[] { points[4], points[5], points[6], points[7], points[4] });

			return path;
		}
		#endregion

		#region Custom marker
		/// <summary>
		/// Throws on a null marker and otherwise returns its Image as it is.
		/// </summary>
		public static ImageInfo CreateMarkerImage(this IMapMarkerImage markerImage, IDrawingCanvas canvas, float size, double transparency)
		{
			if (markerImage == null)
			{
				throw new ArgumentNullException(nameof(markerImage));
			}
			return markerImage.Image;
		}

		public static ImageInfo CreateMarkerImageShadow(this IMapMarkerImage markerImage, IDrawingCanvas canvas, float size, double transparency, Color shadowColor)
		{
			ImageInfo origImageInfo = CreateMarkerImage(markerImage, canvas, size, transparency);
			// A null image from the marker passes through as null.
			if (origImageInfo == null)
			{
				return null;
			}
			return origImageInfo;
		}
		#endregion
	}
}
