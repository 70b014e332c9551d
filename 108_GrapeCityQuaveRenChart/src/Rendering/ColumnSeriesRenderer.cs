using System;
using System.Drawing;
#pragma warning disable
#pragma warning restore
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>Draws column series as rectangles spanning two values of a point.</summary>
	internal class ColumnSeriesRenderer : BarSeriesBase
	{
		/// <summary>Creates a new instance of the type.</summary>
		/// <param name="engine">defines a main object of a graphical engine.</param>
		public ColumnSeriesRenderer(SeriesLayer engine)
			: base(engine)
		{
		}

		/// <summary>Returns index of the term to be drawn as a legend for series defined by the specified point.</summary>
		/// <param name="a">defines a point.</param>
		public override int MapSeriesIndex(Core.Draw.SeriesIndexes a)
		{
			int i = -1;
			switch (a)
			{
				case SeriesIndexes.Count:
					// Each point carries two values, and Value and YValue both start at index 0.
					i = 2;
					break;
				case SeriesIndexes.Value:
				case SeriesIndexes.YValue:
					i = 0;
					break;
				default:
					break;
			}
			return i;
		}

		/// <summary>
		/// Returns the indexes of the values that belong to the specified part of a point.
		/// </summary>
		/// <param name="a"></param>
		/// <returns></returns>
		public override int[] GetSeriesIndexes(Core.Draw.SeriesIndexes a)
		{
			int hl = MapSeriesIndex(SeriesIndexes.Count);
			// Value and YValue return every value index, here 0 and 1.
			if (a == SeriesIndexes.Value || a == SeriesIndexes.YValue)
			{
				// return all values' indexes
				int[] values = new int[hl];
				for (int v = 0; v < hl; v++) values[v] = v;
				return values;
			}
			return base.GetSeriesIndexes(a);
		}

		protected override bool TryGetBarBounds(LegendItem3 a, int b, int e, ref RectangleF f, ref PointF i)
		{
			// Point e spans from its first value to its second.
			double y1 = a.Points[0][e];
			double y2 = a.Points[1][e];
			float py1 = this.Context.SecondaryAxis.ValueToPixel(y1);
			float py2 = this.Context.SecondaryAxis.ValueToPixel(y2);
			// Ordered so that the rectangle height is never negative, whichever value is larger.
			if (py1 > py2)
			{
				//swap:
				float tmp = py1;
				py1 = py2;
				py2 = tmp;
			}
			float spanningX;
			this.Context.PrimaryAxis.GetCategoryBounds(e, out float left, out spanningX);
			// Slot b is offset by one bar width per slot within the category.
			f = new RectangleF(left + barWidth * b + barOffset, py1, barWidth, py2 - py1);
			i = new PointF(f.X + f.Width / 2.0f, f.Y + f.Height / 2.0f);
			// False when the height or the bar width is under 4 px; f and i are filled either way.
			return !(System.Math.Abs(f.Height) < 4 || this.barWidth < 4);
		}

		protected override void CreateBarElement(LegendItem3 a, int b,
			int e, out RenderItem f, out PointF i, PointSink m)
		{
			LineStyle3 elem = a.Settings[e].Style as LineStyle3;
			RectangleF rectangle3d = RectangleF.Empty;
			PointF position = PointF.Empty;
			bool skipPixelLess = TryGetBarBounds(a, b,
				e, ref rectangle3d, ref position);
			// A bar under 4 px in either direction keeps its fill but loses its border.
			bool skipThin = System.Math.Abs(rectangle3d.Height) < 4 || this.barWidth < 4;
			bool borderVisible = elem != null && elem.StrokeLine != null && elem.StrokeLine.Weight > 0;
			Line border = !skipThin && borderVisible ? elem.StrokeLine : null;
			Backdrop backdrop = null;
			if (elem != null && elem.Fill != null && rectangle3d.Height > 0)
			{
				// Scaling and fitting act on a clone, not on the style's own backdrop.
				backdrop = elem.Fill.Backdrop.Clone() as Backdrop;
				backdrop.AutoScale = true;
				backdrop.FitToRectangle(rectangle3d);
			}
			// No item is produced when there is neither fill nor border.
			if (backdrop != null || border != null)
			{
				f = new RectangleShape(border, backdrop, rectangle3d);
				i = position;
			}
			else
			{
				f = null;
				i = PointF.Empty;
			}
		}
	}
}
