/*
 * Immutable record of how a region is to be filled, handed to Canvas fill methods. FillType tells
 * which fields count. FromFillStyle uses Backdrop and Transform. PathGradientBrush uses Path,
 * CenterPoint, CenterColor, SurroundingColor and Blend. LinearBrush uses both colors, both points,
 * Blend and Transform. Fields a constructor does not set keep their defaults.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
    internal sealed class FillStyleDescriptor
	{
		public readonly FillStyleType FillType;
		public readonly Backdrop Backdrop;
        public readonly System.Numerics.Matrix3x2? Transform;

		public readonly Color Color1, Color2;
		public readonly PointF Point1, Point2;
		public readonly BlendEx Blend;
		public readonly PathEx Path;
		public readonly PointF CenterPoint;
		public readonly Color CenterColor;
		public readonly Color SurroundingColor;

		public FillStyleDescriptor(Backdrop backdrop,
            System.Numerics.Matrix3x2? transform)
		{
			// A null transform means no extra transformation is applied to the backdrop fill.
			this.FillType = FillStyleType.FromFillStyle;
			this.Backdrop = backdrop;
			this.Transform = transform;
		}

		public FillStyleDescriptor(PathEx path, PointF centerPoint, Color centerColor, Color surroundingColor, BlendEx blend)
		{
			this.FillType = FillStyleType.PathGradientBrush;
			this.Path = path;
			this.CenterPoint = centerPoint;
			this.CenterColor = centerColor;
			this.SurroundingColor = surroundingColor;
			this.Blend = blend;
		}

		/// <summary>
		/// Radial brush over a path without a blend (Device2d's lightmap fills).
		/// </summary>
		public FillStyleDescriptor(PathEx path, PointF centerPoint, Color centerColor, Color surroundingColor)
			: this(path, centerPoint, centerColor, surroundingColor, null)
		{
		}

		public FillStyleDescriptor(Color color1, Color color2, PointF point1, PointF point2, BlendEx blend,
            System.Numerics.Matrix3x2? transform)
		{
			// Point1 and Point2 are where Color1 and Color2 apply; Blend may be null.
			this.FillType = FillStyleType.LinearBrush;
			this.Color1 = color1;
			this.Color2 = color2;
			this.Point1 = point1;
			this.Point2 = point2;
			this.Blend = blend;
			this.Transform = transform;
		}
	}
}
