/*
 * Draws each column as a solid chosen by the point's BarSettings: a box for plain bars, a pyramid
 * spike for the SquareBase, Pyramid and Custom styles, and a simple spike for the others, all
 * pointing up. Bar bounds come from the inherited TryGetBarBounds.
 */
using System.Drawing;
#pragma warning disable
#pragma warning restore
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>Draws column series as boxes or spikes chosen by the bar style.</summary>
	internal sealed class ShapedColumnRenderer : ColumnSeriesRenderer
	{
		/// <summary>Creates a new instance of the type.</summary>
		/// <param name="engine">defines a main object of a graphical engine.</param>
		public ShapedColumnRenderer(SeriesLayer engine)
			: base(engine)
		{
		}

		protected override void CreateBarElement(LegendItem3 series, int b, int index,
			out RenderItem surf3D, out PointF position, PointSink m)
		{
			LineStyle3 elem = series.Settings[index].Style as LineStyle3;
			RectangleF rectangle3d = RectangleF.Empty;
			PointF posit = PointF.Empty;
			// TryGetBarBounds fails for bars under 4 pixels tall or wide; such bars lose their
			// border but may keep their fill.
			bool zero = !base.TryGetBarBounds(series, b, index, ref rectangle3d, ref posit);
			bool hasBorder = elem != null && elem.StrokeLine != null && elem.StrokeLine.Weight > 0;
			Line border = !zero && hasBorder ? elem.StrokeLine : null;
			Backdrop backdrop = null;
			if (elem != null && elem.Fill != null && rectangle3d.Height > 0)
			{
				backdrop = elem.Fill.Backdrop.Clone() as Backdrop;
				backdrop.AutoScale = true;
			}
			// With nothing to draw or no bar width, an empty position is recorded for the point,
			// offset by startIndex, and no item is returned.
			if (backdrop == null && border == null || this.barWidth < float.Epsilon)
			{
				m.SetPosition(b, index - this.startIndex, PointF.Empty);
				surf3D = null;
				position = PointF.Empty;
			}
			else
			{
				BarSettings coneStyle = elem as BarSettings;
				// Null settings count as a plain bar, so coneStyle is non-null in the spike
				// branches.
				if (IsPlainBar(coneStyle))
				{
					float radiusPercent = 100;
					if (coneStyle != null)
					{
						radiusPercent = coneStyle.Elevation;
					}
					BackdropBox cone = new BackdropBox(border,
						backdrop, rectangle3d);
					// Box depth is a percentage of the bar width, 100 by default, centred by
					// ZOffset: width 20 and Elevation 50 give Thickness 10 and ZOffset 5.
					cone.Thickness = rectangle3d.Width * radiusPercent / 100;
					cone.ZOffset = cone.Thickness / 2;
					surf3D = cone;
				}
				else if (coneStyle.Style == BarStyle.SquareBase || coneStyle.Style == BarStyle.Pyramid ||
					coneStyle.Style == BarStyle.Custom)
				{
					surf3D = ShapedBarSeries.CreatePyramidSpike(coneStyle, rectangle3d, backdrop, border,
						SpikeDirections.Up);
				}
				else
				{
					surf3D = ShapedBarSeries.CreateSimpleSpike(coneStyle, rectangle3d,
						backdrop, border,
						SpikeDirections.Up);
				}
				position = posit;
			}
		}

		/// <summary>
		/// Indicates that the bar is drawn as a plain box.
		/// </summary>
		/// <param name="a"></param>
		/// <returns></returns>
		private static bool IsPlainBar(BarSettings a)
		{
			return a == null || a.Style == BarStyle.Bar;
		}
	}
}
