/*
 * Builds marker geometry and resolves marker images for MarkerRenderer. CreateMarker turns a
 * marker style into a path in canvas units. For most styles the path is centered on the point,
 * with size as its full width and height, but the push pin is anchored at its tip. None yields
 * null and unknown styles throw. The image helpers return the marker image's image info as is, and
 * their canvas, size, transparency and shadow-color arguments do not change the result.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using IImageInfo = GrapeCity.QuaveRen.Extensibility.Rendering.ImageInfo;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class MarkerShapes
	{
		/// <summary>
		/// Pentagon points sit 72 degrees apart and star points 36 degrees apart, so the sines and
		/// cosines of these two angles place every vertex measured from the top point.
		/// </summary>
		private const double Angle36 = 36 * Math.PI / 180;
		private const double Angle72 = 2 * Angle36;

		public static PathEx CreateMarker(this IDrawingCanvas canvas,
		                                  MapMarkerStyle markerStyle,
		                                  PointF point, float size)
		{
			// Each case calls the factory, so every marker is built in a fresh path that the
			// caller owns.
			Func<PathEx> createPath = () => new PathEx();

			switch (markerStyle)
			{
			case MapMarkerStyle.Rectangle:
				return CreateRectangle(createPath(), point, size);
			case MapMarkerStyle.Circle:
				return CreateCircle(createPath(), point, size);
			case MapMarkerStyle.Diamond:
				return CreateDiamond(createPath(), point, size);
			case MapMarkerStyle.Pentagon:
				return CreatePentagon(createPath(), point, size);
			case MapMarkerStyle.PushPin:
				return CreatePushPin(canvas, createPath(), point, size);
			case MapMarkerStyle.Star:
				return CreateStar(createPath(), point, size);
			case MapMarkerStyle.Trapezoid:
				return CreateTrapezoid(createPath(), point, size);
			case MapMarkerStyle.Triangle:
				return CreateTriangle(createPath(), point, size);
			case MapMarkerStyle.Wedge:
				return CreateWedge(createPath(), point, size);
			case MapMarkerStyle.None:
				// Returns null rather than an empty path; MarkerRenderer checks for None before it
				// calls this.
				return null;
			default:
				throw new NotSupportedException(@"markerStyle");
			}
		}


		/// <summary>
		/// For example, size 200 at (1000,1000) gives the square (900,900,200,200).
		/// </summary>
		private static PathEx CreateRectangle(PathEx path, PointF point, float size)
		{
			float x = point.X - size / 2;
			float y = point.Y - size / 2;

			path.AddRectangle(new RectangleF(x, y, size, size));

			return path;
		}

		private static PathEx CreateCircle(PathEx path, PointF point, float size)
		{
			path.AddEllipse(point.X - size / 2, point.Y - size / 2, size, size);

			return path;
		}

		/// <summary>
		/// The apex is at point.Y - size/2, and the base runs across point.Y + size/2 with the full
		/// size as its width.
		/// </summary>
		private static PathEx CreateTriangle(PathEx path, PointF point, float size)
		{
			var target = path;

			target.AddLines(new Vector2[] {
				new Vector2(point.X - size / 2, point.Y + size / 2),
				new Vector2(point.X, point.Y - size / 2),
				new Vector2(point.X + size / 2, point.Y + size / 2)
			});

			// Closing the figure joins the last vertex back to the first, so only the distinct
			// corners need listing.
			path.CloseAllFigures();

			return path;
		}

		private static PathEx CreateDiamond(PathEx path, PointF point, float size)
		{
			var target = path;

			target.AddLines(new Vector2[] {
				new Vector2(point.X - size / 2, point.Y),
				new Vector2(point.X, point.Y - size / 2),
				new Vector2(point.X + size / 2, point.Y),
				new Vector2(point.X, point.Y + size / 2)
			});

			path.CloseAllFigures();

			return path;
		}

		/// <summary>
		/// The edge at point.Y + size/2 spans the full size, and the edge at point.Y - size/2 spans
		/// half of it, between X ± size/4.
		/// </summary>
		private static PathEx CreateTrapezoid(PathEx path, PointF point, float size)
		{
			var target = path;

			target.AddLines(new Vector2[] {
				new Vector2(point.X - size / 2, point.Y + size / 2),
				new Vector2(point.X - size / 4, point.Y - size / 2),
				new Vector2(point.X + size / 4, point.Y - size / 2),
				new Vector2(point.X + size / 2, point.Y + size / 2)
			});

            path.CloseAllFigures();

			return path;
		}

		/// <summary>
		/// Places five vertices on a circle of radius size/2, starting at the top and stepping 72
		/// degrees. For example, size 200 puts the second vertex at (X + 100*sin72, Y - 100*cos72)
		/// ≈ (X+95.1, Y-30.9).
		/// </summary>
		private static PathEx CreatePentagon(PathEx path, PointF point, float size)
		{
			float radius = size / 2;

			float sin36 = (float) Math.Sin(Angle36);
			float sin72 = (float) Math.Sin(Angle72);
			float cos36 = (float) Math.Cos(Angle36);
			float cos72 = (float) Math.Cos(Angle72);

			var target = path;

			target.AddLines(new Vector2[] {
				new Vector2(point.X, point.Y - radius),
				new Vector2(point.X + radius * sin72, point.Y - radius * cos72),
				new Vector2(point.X + radius * sin36, point.Y + radius * cos36),
				new Vector2(point.X - radius * sin36, point.Y + radius * cos36),
				new Vector2(point.X - radius * sin72, point.Y - radius * cos72)
			});

			path.CloseAllFigures();

			return path;
		}

		/// <summary>
		/// A wedge has the same geometry as a triangle.
		/// </summary>
		private static PathEx CreateWedge(PathEx path, PointF point, float size)
		{
			return CreateTriangle(path, point, size);
		}

		/// <summary>
		/// Alternates ten vertices between the outer radius size/2 and the inner radius size/4,
		/// each 36 degrees apart. The outer points land where the pentagon's vertices are, and the
		/// inner vertex at 180 degrees is (X, Y + size/4).
		/// </summary>
		private static PathEx CreateStar(PathEx path, PointF point, float size)
		{
			float outerRadius = size / 2;
			float innerRadius = size / 4;

			float sin36 = (float) Math.Sin(Angle36);
			float sin72 = (float) Math.Sin(Angle72);
			float cos36 = (float) Math.Cos(Angle36);
			float cos72 = (float) Math.Cos(Angle72);

			var target = path;

			target.AddLines(new Vector2[] {
				new Vector2(point.X, point.Y - outerRadius),
				new Vector2(point.X + innerRadius * sin36, point.Y - innerRadius * cos36),
				new Vector2(point.X + outerRadius * sin72, point.Y - outerRadius * cos72),
				new Vector2(point.X + innerRadius * sin72, point.Y + innerRadius * cos72),
				new Vector2(point.X + outerRadius * sin36, point.Y + outerRadius * cos36),
				new Vector2(point.X, point.Y + innerRadius),
				new Vector2(point.X - outerRadius * sin36, point.Y + outerRadius * cos36),
				new Vector2(point.X - innerRadius * sin72, point.Y + innerRadius * cos72),
				new Vector2(point.X - outerRadius * sin72, point.Y - outerRadius * cos72),
				new Vector2(point.X - innerRadius * sin36, point.Y - innerRadius * cos36)
			});

			path.CloseAllFigures();

			return path;
		}

		/// <summary>
		/// Builds a pin whose tip is at the point and whose head extends size above it before
		/// rotation. For example, size 160 at (1000,1000) puts the stem top at (990,920) and
		/// (1010,920) and the head's top edge at (980,840)..(1020,840).
		/// </summary>
		private static PathEx CreatePushPin(IDrawingCanvas canvas, PathEx path, PointF point, float size)
		{
			const float stemDivisor = 16f;
			const int pointCount = 11;
			const float rotationAngle = -30f;

			float width = size;
			float height = size;

			var points = new Vector2[pointCount];

			points[0] = new Vector2(point.X, point.Y);
			points[1] = new Vector2(point.X - width / stemDivisor, point.Y - height / 2);
			points[2] = new Vector2(point.X - width / 4, point.Y - height / 2);
			points[3] = new Vector2(point.X - width / 8, point.Y - height / 8 * 5);
			points[4] = new Vector2(point.X - width / stemDivisor, point.Y - height / 8 * 7);
			points[5] = new Vector2(point.X - width / 8, point.Y - height);
			points[6] = new Vector2(point.X + width / 8, point.Y - height);
			points[7] = new Vector2(point.X + width / stemDivisor, point.Y - height / 8 * 7);
			points[8] = new Vector2(point.X + width / 8, point.Y - height / 8 * 5);
			points[9] = new Vector2(point.X + width / 4, point.Y - height / 2);
			points[10] = new Vector2(point.X + width / stemDivisor, point.Y - height / 2);

			// The -30 degree rotation turns about the tip in points[0], so the tip stays on the
			// map location while the head tilts.
			var rotation = MatrixEx.RotateAt(Matrix3x2.Identity, rotationAngle * (float)Math.PI / 180, points[0], MatrixOrderEx.Prepend);

			MatrixEx.TransformPoints(rotation, points);
			// The stem triangle and the three stacked head bands overlap on shared edges, and
			// winding fill paints their union without leaving holes.
			path.FillMode = FillModeEx.Winding;

			// Each sub-figure repeats its first point at the end to close itself, because no
			// CloseAllFigures call follows here.
			path.AddLines(new[] { points[1], points[10], points[0], points[1] });
			path.AddLines(new[] { points[2], points[3], points[8], points[9], points[2] });
			path.AddLines(new[] { points[3], points[4], points[7], points[8], points[3] });
			path.AddLines(new[] { points[4], points[5], points[6], points[7], points[4] });

			return path;
		}

		#region image helper methods

		/// <summary>
		/// Throws on a null image, and callers in MarkerRenderer check for null before calling; the
		/// returned info may still be null, which they also check.
		/// </summary>
		public static IImageInfo CreateMarkerImage(this IMapMarkerImage markerImage, IDrawingCanvas canvas,
		                                           float size, double transparency)
		{
			if (markerImage == null)
			{
				throw new ArgumentNullException(@"markerImage");
			}

			return markerImage.Image;
		}

		/// <summary>
		/// Passes a null image info through as null and otherwise returns the same info that
		/// CreateMarkerImage gives.
		/// </summary>
		public static IImageInfo CreateMarkerImageShadow(this IMapMarkerImage markerImage, IDrawingCanvas canvas,
		                                                 float size, double transparency, Color shadowColor)
		{
			var imageInfo = CreateMarkerImage(markerImage, canvas, size, transparency);

			if (imageInfo == null)
			{
				return null;
			}

			return imageInfo;
		}

		#endregion image helper methods
	}
}
