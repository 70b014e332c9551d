/*
 * Immutable description of a brush, in one of three forms chosen by the constructor: a Backdrop
 * with a transform, a linear gradient between two points, or a path gradient around a center.
 * FillType records which form was built. Only the fields that constructor sets carry meaning; the
 * rest keep default values.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	internal sealed class FillStyleDescriptor
	{
		public readonly FillStyleType FillType;
		public readonly Backdrop Backdrop;
		public readonly Matrix Transform;
		public readonly Color Color1;
		public readonly Color Color2;
		public readonly PointF Point1;
		public readonly PointF Point2;
		public readonly Blend Blend;
		public readonly ColorBlend ColorBlend;
		public readonly GraphicsPath Path;
		public readonly PointF CenterPoint;
		public readonly Color CenterColor;
		public readonly Color[] SurroundColors;
		public FillStyleDescriptor(Backdrop backdrop, Matrix transform)
		{
			FillType = FillStyleType.FromFillStyle;
			Backdrop = backdrop;
			Transform = transform;
		}
		public FillStyleDescriptor(Color color1, Color color2, PointF point1, PointF point2, Blend blend, ColorBlend colorBlend)
		{
			FillType = FillStyleType.LinearBrush;
			Color1 = color1;
			Color2 = color2;
			Point1 = point1;
			Point2 = point2;
			Blend = blend;
			ColorBlend = colorBlend;
		}
		/// <summary>
		/// Fills the linear-gradient fields through the six-argument constructor, then adds the
		/// transform. A readonly field may still be assigned because this is a constructor.
		/// </summary>
		public FillStyleDescriptor(Color color1, Color color2, PointF point1, PointF point2, Blend blend, ColorBlend colorBlend, Matrix transform) :
			this(color1, color2, point1, point2, blend, colorBlend)
		{
			Transform = transform;
		}
		public FillStyleDescriptor(GraphicsPath path, PointF centerPoint, Color centerColor, Color[] surroundColors, Blend blend)
		{
			FillType = FillStyleType.PathGradientBrush;
			Path = path;
			CenterPoint = centerPoint;
			CenterColor = centerColor;
			SurroundColors = surroundColors;
			Blend = blend;
		}
	}
}
