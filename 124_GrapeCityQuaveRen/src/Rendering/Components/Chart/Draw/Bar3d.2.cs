/*
 * Builds the 3D shape for one stacked bar segment from its Bar3D series style. Rectangle, pyramid
 * and custom bar types become a Pyramid3D with a vertex count and a rotation, and any other type
 * becomes a Cone3D. GetBarTopRatio supplies the ratio of top to base, and StackedBar3D100Pct only
 * switches the base renderer into 100% stacking.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	using Pyramid3D = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Pyramid3D;
	internal class StackedBar3D : StackedBar
	{
		public StackedBar3D() : this(100f, false)
		{
		}

		public StackedBar3D(float barGapPct, bool isStacked100Pct) : base(barGapPct, isStacked100Pct)
        {
		}

		protected override GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shape getBarShape(DrawingDevice device, RectangleF rectBar, SeriesStyle _seriesStyle)
		{
			SeriesStyleBar3D style = _seriesStyle as SeriesStyleBar3D;
			// The border is kept only when the bar is at least 80 units in height (either sign)
			// and in width, so a 100 by 50 bar gets no outline.
			GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line outline = (Math.Abs(rectBar.Height) >= 80.0 && rectBar.Width >= 80.0 && style != null && style.BorderLine != null) ? style.BorderLine : null;
			GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop fill = null;
			// Fill needs a positive height, so a bar with negative height gets only the outline,
			// if it has one.
			if (style != null && style.Backdrop != null && rectBar.Height > 0f)
			{
				fill = style.Backdrop.GraphicsBackdrop;
				fill.IsInvertedY = true;
				fill.FitToRectangle(rectBar);
			}
			// Returning null here also means style is non-null below, because fill and outline can
			// only be set from a non-null style.
			if (fill == null && outline == null)
			{
				return null;
			}
			GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shape shape;
			if (style.BarType == BarStyle.Rectangle || style.BarType == BarStyle.Pyramid || style.BarType == BarStyle.Custom)
			{
				Pyramid3D pyramid3D = new Pyramid3D(outline, fill, rectBar)
				{
					TopRadiusFactor = this.GetBarTopRatio(style)
				};
				int vertexCount;
				float num;
				if (style.BarType == BarStyle.Custom)
				{
					vertexCount = style.VertexNumber;
					num = style.RotationAngle;
				}
				else
				{
					// Rectangle and Pyramid both use a four-sided shape turned by 45 degrees.
					vertexCount = 4;
					num = 45f;
				}
				pyramid3D.Depth = style.DepthPct / 100f;
				pyramid3D.VertexCount = vertexCount;
				// Converts degrees to radians, so 45 becomes about 0.785.
				pyramid3D.RotationAngle = 3.14159274f * num / 180f;
				shape = pyramid3D;
			}
			else
			{
				shape = new Cone3D(outline, fill, rectBar)
				{
					TopRadiusFactor = this.GetBarTopRatio(style),
					Depth = style.DepthPct / 100f
				};
			}
			return shape;
		}

        /// <summary>
        /// Pyramid gives 0 for a pointed top. Cone and Custom give BarTopPer / 100, so 50 becomes
        /// 0.5. Anything else, such as Rectangle, gives 1, so the top equals the base.
        /// </summary>
        private float GetBarTopRatio(SeriesStyleBar3D seriesStyle)
		{
			float num;
			if (seriesStyle.BarType == BarStyle.Pyramid)
			{
				num = 0f;
			}
			else if (seriesStyle.BarType == BarStyle.Cone || seriesStyle.BarType == BarStyle.Custom)
			{
				num = (float)seriesStyle.BarTopPer;
			}
			else
			{
				num = 100f;
			}
			return num / 100f;
		}
	}

	internal class StackedBar3D100Pct : StackedBar3D
	{
		public StackedBar3D100Pct() : base(100f, true)
		{
		}

		public StackedBar3D100Pct(float barGapPct) : base(barGapPct, true)
		{
		}
	}
}
