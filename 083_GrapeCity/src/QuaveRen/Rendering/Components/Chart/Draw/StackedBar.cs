/*
 * Draws stacked bar charts. For every category, each series' value is stacked onto a running
 * positive or negative total. The result becomes a bar rectangle in world coordinates, which is
 * handed to getBarShape; the 3D subclasses override it to return pyramids or cones. Those shapes,
 * plus optional linking lines between neighbouring bars of the same series, are collected into one
 * list. The list is sorted so rectangles come first and the rest follow an observer-based order,
 * and each shape is then drawn with its series' mouse handler registered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using CoreChart = GrapeCity.QuaveRen.Rendering.Components.Chart;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal class StackedBar : StackedBase, IBarKind
	{
		/// <summary>
		/// Fraction of the category cell that a bar occupies, kept within 0 to 1 by the PointWidth
		/// setter.
		/// </summary>
		private float _pointWidth;

		/// <summary>
		/// The default bar takes 55% of its category cell and is not a 100% stack.
		/// </summary>
		public StackedBar() : this(0.55F, false) { }

		public StackedBar(float pointWidth, bool isStacked100Pct)
		{
			PointWidth = pointWidth;
			IsStacked100Pct = isStacked100Pct;
		}

		protected sealed override void drawStacked(DrawingDevice device, double[,] data)
		{
			Items.CategoricalAxis axisX = Layer.AxisX as Items.CategoricalAxis;
			Items.NumericalAxis axisY = Layer.AxisY as Items.NumericalAxis;
			int firstIndex = firstDataItem;
			int itemCount = this.itemCount;

			// Example: a 40-unit cell with PointWidth 0.55 gives bars 22 units wide, which are
			// later centred on the cell midpoint.
			float width = axisX.CellWidth * PointWidth;
			RectangleF rect = new RectangleF(0f, 0f, width, 0f);

			IEnumerable seriesColl = GetFilteredSeriesColl();

			// One list of bar-edge points per series, two per category (left corner, then right
			// corner), used to build the linking lines; a list is added when a series index is
			// first reached.
			var surfaces = new List<List<PointF>>();
			// Link lines between neighbouring bars are only drawn for the flat StackedBar and
			// StackedBar100Pct subtypes.
			bool needLinkPoint = Layer.PlotArea.CoreChart.Chart.Subtype == global::GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.StackedBar
				|| Layer.PlotArea.CoreChart.Chart.Subtype == global::GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.StackedBar100Pct;
			var seriesLineStyle = Layer.PlotArea.CoreChart.Chart.PlotArea.SeriesLineStyle;

			var shapeList = new List<ShapeData>(this.itemCount * Layer.SeriesViews.Count);

			for (int i = 0; i < itemCount; i++)
			{
				// Positive and negative values stack separately from zero. For example, 3, -2, 4
				// gives positive segments 0–3 and 3–7 and one negative segment from 0 to -2.
				double offsetAbs = 0; // offset for positive data
				double offsetRel = 0; // offset for negative data

				rect.Y = axisY.ToWorldFromValue(offsetAbs);

				int sIdx = 0;
				foreach (Items.SeriesView sView in seriesColl)
				{
					if (surfaces.Count < sIdx + 1)
						surfaces.Add(new List<PointF>());

					double val = data[sIdx, i];

					if (val >= 0)
					{
						rect.Y = axisY.ToWorldFromValue(offsetAbs);
						offsetAbs += val;
						// Height is the world distance from the old to the new running total, so
						// it can come out negative; it is normalised further down.
						rect.Height = axisY.ToWorldFromValue(offsetAbs) - rect.Y;
					}
					else if (val < 0)
					{
						rect.Y = axisY.ToWorldFromValue(offsetRel);
						offsetRel += val;
						rect.Height = axisY.ToWorldFromValue(offsetRel) - rect.Y;
					}

					PointF markerPos = new PointF();

					axisX.GetPointBounds(firstIndex + i, out float boundLeft, out float boundRight);
					rect.X = ((boundLeft + boundRight) / 2 - width / 2);

					// A zero value produces no bar and no marker, but it still adds its two
					// surface points, so the point indices used for link lines stay aligned with
					// the categories.
					if (val != 0)
					{
						// The marker is placed before normalisation, so rect.Bottom here is the
						// world position of the new running total.
						putMarkerPosition(sIdx, i, new PointF((boundLeft + boundRight) / 2, rect.Bottom));

						// Flip a negative-height rectangle so the shape always gets a positive
						// height, with Y at the smaller coordinate.
						if (rect.Height < 0)
						{
							rect.Y = rect.Bottom;
							rect.Height = -rect.Height;
						}

						var ss = sView.Point[firstDataItem + i].SeriesStyle as Items.SeriesStyle;
						markerPos = new PointF((rect.Left + rect.Right) / 2, (rect.Top + rect.Bottom) / 2);
						Graphics.Shape shape = getBarShape(device, rect, ss);
						if (shape != null)
							shapeList.Add(new ShapeData(shape, sView, i + firstDataItem, markerPos));
					}

					// Because > binds tighter than ^, this picks the far edge of the rectangle for
					// positive values and the near edge otherwise, swapping the two when the Y
					// axis is reversed; both points of the pair share that edge.
					float offsetY = val > 0 ^ Layer.AxisY.Reversed ? rect.Height : 0;
					surfaces[sIdx].Add(new PointF(rect.Location.X, rect.Location.Y + offsetY));
					surfaces[sIdx].Add(new PointF(rect.Location.X + rect.Width, rect.Location.Y + offsetY));

					// Each category adds points 2i and 2i+1. The offsets join the previous bar's
					// right corner to this bar's left corner, or the previous left corner to this
					// right corner when X is reversed. Example: i = 2 links points 3 and 4, or
					// points 2 and 5 when reversed.
					int idx1 = axisX.Reversed ? -2 : -1, idx2 = axisX.Reversed ? 1 : 0;
					if (needLinkPoint && i > 0)
					{
						var line = RenderUtil.CreateGraphicsLine(seriesLineStyle);
						PointF[] points = new PointF[2];
						points[0] = surfaces[sIdx][2 * i + idx1];
						points[1] = surfaces[sIdx][2 * i + idx2];
						var c = new Graphics.Shapes.Curve(line, points);
						shapeList.Add(new ShapeData(c, sView, i, markerPos));
					}

					++sIdx;
				}
			}

			// The comparer's reversed flag is set whenever the X axis direction is anything other
			// than X.
			bool reversed = !(axisX.AxisDirection == Items.AxisDirection.X);
			// Rectangles are sorted ahead of every other shape, and ties go to the observer-point
			// comparer.
			shapeList.Sort(new ShapeTypeComparer(new ShapeData.Comparer(device.GetObserverPoint(), reversed)));

			foreach (ShapeData sd in shapeList)
			{
				// Each shape is drawn inside a RegisteredDrawHelper scope built from its series'
				// mouse handler and item index; disposing the helper closes the scope before the
				// next shape.
				using (new CoreUtil.RegisteredDrawHelper(sd.SeriesView.ControlMouseHandler, device, sd.ItemIndex))
				{
					device.Draw(sd.Shape);
				}
			}
		}

		/// <summary>
		/// This class is necessary to guarantee that the rectangle shapes of stacked bars are drawn first.
		/// It's needed for StackedBar3D charts, since it contains more shapes (4 rectangles). If a line is
		/// required to be drawn, it's drawn first. Rectangles are drawn on top of it causing to overlapping issue.
		/// </summary>
		public class ShapeTypeComparer : IComparer<ShapeData>
		{
			private readonly IComparer<ShapeData> _comparer = null;

			public ShapeTypeComparer(IComparer<ShapeData> comparer)
			{
				_comparer = comparer;
			}

			public int Compare(ShapeData shape1, ShapeData shape2)
			{
				// The same shape reference, including two nulls, compares equal; otherwise a null
				// shape sorts before any non-null one.
				if (ReferenceEquals(shape1.Shape, shape2.Shape)) return 0;
				if (shape1.Shape == null) return -1;
				if (shape2.Shape == null) return 1;

				bool isRectangle1 = shape1.Shape is Graphics.Shapes.Rectangle;
				bool isRectangle2 = shape2.Shape is Graphics.Shapes.Rectangle;

				if (isRectangle1 && isRectangle2)
					return InternalCompare(shape1, shape2);
				// If exactly one of the pair is a rectangle, it sorts first; if neither is, the
				// inner comparer decides.
				return isRectangle1 ? -1 : isRectangle2 ? 1 : InternalCompare(shape1, shape2);
			}

			private int InternalCompare(ShapeData shape1, ShapeData shape2)
			{
				if (_comparer != null)
					return _comparer.Compare(shape1, shape2);

				// Without an inner comparer all such pairs compare equal, and because List.Sort is
				// not stable, their relative order is not kept.
				return 0;
			}
		}

		protected virtual Graphics.Shape getBarShape(DrawingDevice device, RectangleF rectBar, Items.SeriesStyle seriesStyle)
		{
			// No style means no shape; drawStacked skips null results.
			if (seriesStyle == null)
				return null;

			Graphics.Backdrop backDrop = null;
			// A border is only used once the bar is at least 80 world units wide.
			Graphics.Line borderLine = rectBar.Width >= 80 && seriesStyle.BorderLine != null ? seriesStyle.BorderLine : null;

			// Heights are never negative here because drawStacked flips negative rectangles, so
			// only zero-height bars lose their fill.
			if (seriesStyle.Backdrop != null && rectBar.Height > 0)
			{
				Items.Backdrop backdrop = seriesStyle.Backdrop;
				// The style's backdrop is cloned and the clone is fitted to this bar alone.
				backDrop = backdrop.GraphicsBackdrop.Clone() as Graphics.Backdrop;
				backDrop.IsInvertedY = true;
				backDrop.FitToRectangle(rectBar);
			}

			// With neither a fill nor a border there is nothing to draw.
			if (backDrop == null && borderLine == null)
				return null;
			return new Graphics.Shapes.Rectangle(borderLine, backDrop, rectBar.X, rectBar.Y, rectBar.Width, rectBar.Height);
		}

		public override CoreChart.Items.AbstractLegendItem[] CreateLegendItems(CoreChart.Items.SeriesView seriesView)
		{
			// Legend entries use the standard bar marker.
			return stdCreateLegendItems(seriesView, CoreChart.Items.StdLegendMarkers.Bar);
		}

		public float PointWidth
		{
			get { return _pointWidth; }
			// Clamps to the range 0 to 1; for example, 1.5 stores 1 and -0.2 stores 0.
			set { _pointWidth = Math.Min(Math.Max(0, value), 1); }
		}
	}

	//----------------------------- StackedBar100 --------------------------
	internal class StackedBar100 : StackedBar
	{
		/// <summary>
		/// The argument goes straight to the point width, so the default of 100 is clamped to 1, a
		/// bar that fills its whole cell.
		/// </summary>
		public StackedBar100(float barGapPct)
			: base(barGapPct, true)
		{
		}

		public StackedBar100()
			: this(100f)
		{
		}
	}

	//----------------------------- StackedBar3D --------------------------
	internal class StackedBar3D : StackedBar
	{
		/// <summary>
		/// The default 100 is clamped to a point width of 1, and the stack is not 100%.
		/// </summary>
		public StackedBar3D()
			: this(100, false)
		{
		}

		public StackedBar3D(float barGapPct, bool isStacked100Pct)
			: base(barGapPct, isStacked100Pct)
		{
		}

		protected override Graphics.Shape getBarShape(DrawingDevice device, RectangleF rectBar, Items.SeriesStyle _seriesStyle)
		{
			Items.SeriesStyleBar3D seriesStyle = _seriesStyle as Items.SeriesStyleBar3D;
			// 3D bars get a border only when both the height magnitude and the width reach 80
			// world units.
			Line borderLine = Math.Abs(rectBar.Height) >= 80 && rectBar.Width >= 80 && seriesStyle != null && seriesStyle.BorderLine != null ? seriesStyle.BorderLine : null;
			Backdrop backdrop = null;
			if (seriesStyle != null && seriesStyle.Backdrop != null && rectBar.Height > 0)
			{
				// As with the flat bar, the style's backdrop is cloned before being fitted, so
				// fitting one bar does not change the shared style.
				backdrop = seriesStyle.Backdrop.GraphicsBackdrop.Clone() as Backdrop;
				backdrop.IsInvertedY = true;
				backdrop.FitToRectangle(rectBar);
			}

			// This return also covers a style that is not SeriesStyleBar3D, because both values
			// are then null, so the BarType reads below never see a null style.
			if (backdrop == null && borderLine == null)
				return null;

			// Bar, Pyramid and Custom become polygonal pyramids; any other bar type becomes a
			// cone.
			if (seriesStyle.BarType == Items.BarStyle.Bar || seriesStyle.BarType == Items.BarStyle.Pyramid || seriesStyle.BarType == Items.BarStyle.Custom)
			{
				Pyramid3D pyramid = new Pyramid3D(borderLine, backdrop, rectBar);
				int vertexNum;
				float rotationAngle;
				if (seriesStyle.BarType == Items.BarStyle.Custom)
				{
					vertexNum = seriesStyle.VertexNumber;
					rotationAngle = seriesStyle.RotationAngle;
				}
				else
				{
					// Plain bars and pyramids use four vertices turned 45 degrees.
					vertexNum = 4;
					rotationAngle = 45f;
				}
				pyramid.TopRadiusFactor = GetBarTopRatio(seriesStyle);
				// DepthPct is a percentage; for example, 50 gives a depth factor of 0.5.
				pyramid.Depth = seriesStyle.DepthPct / 100F;
				pyramid.VertexCount = vertexNum;
				// Converts degrees to radians: 45 becomes about 0.785.
				pyramid.RotationAngle = 3.1415927f * rotationAngle / 180f;
				return pyramid;
			}
			else
			{
				Cone3D cone = new Cone3D(borderLine, backdrop, rectBar);
				cone.TopRadiusFactor = GetBarTopRatio(seriesStyle);
				cone.Depth = seriesStyle.DepthPct / 100F;
				return cone;
			}
		}

		private float GetBarTopRatio(Items.SeriesStyleBar3D seriesStyle)
		{
			// Pyramids taper to a point (0), cones and custom shapes use BarTopPer, and every
			// other type keeps a full top (100). For example, a BarTopPer of 30 returns 0.3.
			var nTopPer = seriesStyle.BarType == Items.BarStyle.Pyramid ? 0 :
				seriesStyle.BarType == Items.BarStyle.Cone || seriesStyle.BarType == Items.BarStyle.Custom ?
				seriesStyle.BarTopPer :
				100;
			return nTopPer / 100f;
		}
	}

	//----------------------------- StackedBar3D100Pct --------------------------
	internal class StackedBar3D100Pct : StackedBar3D
	{
		/// <summary>
		/// The 100 is clamped to a point width of 1.
		/// </summary>
		public StackedBar3D100Pct()
			: base(100, true)
		{
		}

		public StackedBar3D100Pct(float barGapPct)
			: base(barGapPct, true)
		{
		}
	}
}
