/*
 * Holds a radial gradient from a center color to a surround color, with optional stops, radius,
 * bounds and transform. MapBrush turns it into a library radial brush for the rectangle being
 * filled. The center is rescaled into that rectangle only when a radius was given.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using Brush = GrapeCity.Documents.Drawing.Brush;
using SolidBrush = GrapeCity.Documents.Drawing.SolidBrush;
using LinearGradientBrush = GrapeCity.Documents.Drawing.LinearGradientBrush;
using RadialGradientBrush = GrapeCity.Documents.Drawing.RadialGradientBrush;

namespace GrapeCity.QuaveRen.Drawing.Core.Canvas
{
	internal sealed class GraphicsRadialGradientBrush : GraphicsBrush
	{
		public GraphicsRadialGradientBrush(PointF centerPoint, Color centerColor, Color surroundColor, bool coverRectangle)
		{
			CoverRectangle = coverRectangle;
			CenterPoint = centerPoint;
			CenterColor = centerColor;
			Radius = PointF.Empty;
			SurroundColor = surroundColor;
		}

		public GraphicsRadialGradientBrush(PointF centerPoint, Color centerColor, Color surroundColor, bool coverRectangle, IList<GradientStop> gradientStops = null)
		{
			CoverRectangle = coverRectangle;
			CenterPoint = centerPoint;
			CenterColor = centerColor;
			Radius = PointF.Empty;
			SurroundColor = surroundColor;
			GradientStops = gradientStops;
		}

		/// <summary>
		/// Only this constructor sets Radius, BrushBounds and BrushTransform. The other two leave
		/// Radius at PointF.Empty, so MapBrush passes their CenterPoint through unchanged.
		/// </summary>
		public GraphicsRadialGradientBrush(PointF centerPoint, PointF radius, Color centerColor, Color surroundColor, bool coverRectangle, IList<GradientStop> gradientStops = null, RectangleF? brushBounds = null, Matrix3x2? brushTransform = null)
		{
			CoverRectangle = coverRectangle;
			CenterPoint = centerPoint;
			CenterColor = centerColor;
			Radius = radius;
			SurroundColor = surroundColor;
			GradientStops = gradientStops;
			BrushBounds = brushBounds;
			BrushTransform = brushTransform;
		}

		public RectangleF? BrushBounds { get; private set; }

		public Matrix3x2? BrushTransform { get; private set; }

		public bool CoverRectangle { get; private set; }

		public Color CenterColor { get; private set; }

		public Color SurroundColor { get; private set; }

		public PointF CenterPoint { get; private set; }

		public PointF Radius { get; private set; }

		public IList<GradientStop> GradientStops { get; private set; }

		public override object Clone()
		{
			// Uses the full constructor so every property carries over, including a shared
			// reference to the stop list.
			return new GraphicsRadialGradientBrush(CenterPoint, Radius, CenterColor, SurroundColor, CoverRectangle, GradientStops, BrushBounds, BrushTransform);
		}

		public override Brush MapBrush(RectangleF rect)
		{
			// When Radius.X is greater than 1, the center becomes a fraction of rect: in a
			// rectangle at (10,10) sized 100×50, a center at (60,35) maps to (0.5,0.5). Otherwise
			// CenterPoint is passed through as stored.
			var center = Radius.X > 1 ? new PointF((CenterPoint.X - rect.Left) / rect.Width, (CenterPoint.Y - rect.Y) / rect.Height) : CenterPoint;
			// Elliptic gradients are turned off. Radius, BrushBounds and BrushTransform are not
			// passed to the library brush.
			return new RadialGradientBrush(CenterColor, SurroundColor, center, CoverRectangle) { GradientStops = this.GradientStops, AllowEllipticGradients = false };
		}
	}
}
