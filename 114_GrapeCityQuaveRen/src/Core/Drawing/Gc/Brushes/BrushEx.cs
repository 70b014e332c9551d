/*
 * Describes solid, hatch, linear and radial fills as values and turns each one into a
 * GrapeCity.Documents.Drawing brush for a given target rectangle through MapBrush. Each subclass
 * sets its properties only in its constructors. Clone builds a fresh instance from the same values
 * and passes the same gradient stop list reference on, rather than a copied list. When mapped, the
 * gradient brushes express their positions relative to the target rectangle, so one brush can be
 * mapped against different rectangles.
 */
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Text;

namespace GrapeCity.QuaveRen.Core.Drawing.Gc.Brushes
{
	internal abstract class MappableBrush : GrapeCity.QuaveRen.Drawing.BrushEx
	{
		/// <summary>
		/// Implementations receive the area being filled. The solid and hatch brushes ignore it,
		/// and the gradient brushes use it to rescale their points.
		/// </summary>
		public abstract GrapeCity.Documents.Drawing.Brush MapBrush(RectangleF targetRect);
	}

	internal sealed class SolidFillBrush : MappableBrush
	{
		public Color Color { get; private set; }

		public SolidFillBrush(Color color)
		{
			Color = color;
		}

		public override object Clone()
		{
			return new SolidFillBrush(Color);
		}

		public override GrapeCity.Documents.Drawing.Brush MapBrush(RectangleF rect)
		{
			// The rectangle plays no part here; the same color fills any area.
			return new SolidBrush(Color);
		}
	}

	internal sealed class HatchFillBrush : MappableBrush
	{
		public Color ForeColor { get; private set; }
		public Color BackColor { get; private set; }
		public HatchStyle Style { get; private set; }

		public HatchFillBrush(Color foreColor, Color backColor, HatchStyle style)
		{
			ForeColor = foreColor;
			BackColor = backColor;
			Style = style;
		}

		public override object Clone()
		{
			return new HatchFillBrush(ForeColor, BackColor, Style);
		}

		public override GrapeCity.Documents.Drawing.Brush MapBrush(RectangleF rect)
		{
			// The pattern, foreground and background are copied onto a new hatch brush without
			// consulting the target rectangle.
			return new GrapeCity.Documents.Drawing.HatchBrush(Style) { ForeColor = ForeColor, BackColor = BackColor };
		}
	}

	internal sealed class LinearFillBrush : MappableBrush
	{
		public Color Color1 { get; private set; }
		public Color Color2 { get; private set; }
		public PointF Point1 { get; private set; }
		public PointF Point2 { get; private set; }
		public System.Collections.Generic.IList<GradientStop> GradientStops { get; private set; }
		public LinearFillBrush(PointF point1, PointF point2, Color color1, Color color2, System.Collections.Generic.IList<GradientStop> gradientStops = null)
		{
			Point1 = point1;
			Point2 = point2;
			Color1 = color1;
			Color2 = color2;
			GradientStops = gradientStops;
		}

		public override object Clone()
		{
			return new LinearFillBrush(Point1, Point2, Color1, Color2, GradientStops);
		}

		public override GrapeCity.Documents.Drawing.Brush MapBrush(RectangleF rect)
		{
			// Equal end colors with no stops collapse to a plain solid brush. When stops are
			// present a gradient is still built, because the stops can carry other colors.
			if (Color1==Color2)
			{
				if (GradientStops == null || GradientStops.Count == 0)
				{
					return new SolidBrush(Color1);
				}
			}

			// Endpoints become fractions of the target rectangle. With rect (10,20,100,50), a
			// Point1 of (60,45) maps to ((60-10)/100, (45-20)/50) = (0.5,0.5). Points outside the
			// rectangle give values below 0 or above 1.
			var point1 = new PointF((Point1.X - rect.X) / rect.Width, (Point1.Y - rect.Y) / rect.Height);
			var point2 = new PointF((Point2.X - rect.X) / rect.Width, (Point2.Y - rect.Y) / rect.Height);
			return new LinearGradientBrush(Color1, point1, Color2, point2) { GradientStops = GradientStops };
		}
	}

	internal sealed class RadialFillBrush : MappableBrush
	{
		public Color CenterColor { get; private set; }
		public Color SurroundColor { get; private set; }
		public PointF CenterPoint { get; private set; }
		public PointF Radius { get; private set; }
		public System.Collections.Generic.IList<GradientStop> GradientStops { get; private set; }
		public RectangleF? BrushBounds { get; private set; }
		public Matrix3x2? BrushTransform { get; private set; }
		public bool CoverRectangle { get; private set; }

		public RadialFillBrush(PointF centerPoint, Color centerColor, Color surroundColor, bool coverRectangle)
		{
			CoverRectangle = coverRectangle;
			CenterPoint = centerPoint;
			CenterColor = centerColor;
			Radius = PointF.Empty;
			SurroundColor = surroundColor;
		}
		
		public RadialFillBrush(PointF centerPoint, Color centerColor, Color surroundColor, bool coverRectangle,
			System.Collections.Generic.IList<GradientStop> gradientStops = null)
		{
			CoverRectangle = coverRectangle;
			CenterPoint = centerPoint;
			CenterColor = centerColor;
			Radius = PointF.Empty;
			SurroundColor = surroundColor;
			GradientStops = gradientStops;
		}

		public RadialFillBrush(PointF centerPoint, PointF radius, Color centerColor, Color surroundColor, bool coverRectangle,
			System.Collections.Generic.IList<GradientStop> gradientStops = null, RectangleF? brushBounds = default, Matrix3x2? brushTransform = default)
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

		public override object Clone()
		{
			return new RadialFillBrush(CenterPoint, Radius, CenterColor, SurroundColor, CoverRectangle, GradientStops, BrushBounds, BrushTransform);
		}

		public override GrapeCity.Documents.Drawing.Brush MapBrush(RectangleF rect)
		{
			// A Radius.X above 1 rescales the center to a fraction of the target rectangle, as the
			// linear brush does: center (60,45) in rect (10,20,100,50) becomes (0.5,0.5).
			// Otherwise CenterPoint is passed through unchanged. That includes both shorter
			// constructors, which leave Radius at PointF.Empty.
			var newCenter = Radius.X > 1 ? new PointF((CenterPoint.X - rect.Left) / rect.Width, (CenterPoint.Y - rect.Y) / rect.Height) : CenterPoint;
			// Elliptic gradients are switched off, and CoverRectangle is handed straight to the
			// brush constructor.
			return new RadialGradientBrush(CenterColor, SurroundColor, newCenter, CoverRectangle)
				{
					GradientStops = GradientStops,
					AllowEllipticGradients = false
				};
		}
	}
}
