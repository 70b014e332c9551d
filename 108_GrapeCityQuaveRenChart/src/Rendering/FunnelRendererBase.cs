using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Core.Objects;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>The abstract type for series drawn as funnels or pyramids from the first visible series.</summary>
	internal abstract class FunnelRendererBase : PlotBase
	{
		/// <summary>Renders the first visible series, leaving room for its labels.</summary>
		/// <param name="a">defines a destination space where series is drawn (it determines a quantity of dimensions).</param>
		/// <param name="b">the render state.</param>
		public override void Render(ChartRendererBase a, ref RenderState b)
		{
			// In 3D, a PyramidRenderer or MarkerSeriesRenderer width is capped at the layout
			// height.
			float w = Context.PrimaryAxis.Length;
			bool depthExists = this is MarkerSeriesRenderer || this is PyramidRenderer;
			if (a.Projection != StyleMode.Flat & depthExists)
			{
				w = System.Math.Min(Context.layoutHeight, w);
			}
			float h = Context.SecondaryAxis.Length;
			LegendItem3 series = null;
			// Only the first visible series is drawn.
			foreach (object obj in GetVisibleSeries())
			{
				series = (LegendItem3)obj; // get the first one
				break;
			}
			if (series == null) return;
			// calc size
			SizeF SeriesAreaSz;
			// The plot shrinks by the widest label width and the tallest label height.
			MeasureLabels(a, series, out SeriesAreaSz);
			float seriesAreaW = w - SeriesAreaSz.Width;
			float seriesAreaH = h - SeriesAreaSz.Height;
			// Centred in the remaining width. With labels on the left, the centre shifts right by
			// the label width so the free strip is on that side.
			PointF funnelCenter = new PointF((Context.PrimaryAxis.Length - SeriesAreaSz.Width) / 2,
				SeriesAreaSz.Height / 2);
			FunnelSettings funnelStyle = series.Defaults as FunnelSettings;
			if (funnelStyle != null && funnelStyle.LabelPlacement == LabelsPlacement.Left)
				funnelCenter.X += SeriesAreaSz.Width;
			using (new ChartRendererBase.StateScope(a))
			{
				Orientation2 center = a.Origin;
				// Depth centre is placed at half the layout height.
				center.Z = Context.layoutHeight * 0.5f;
				a.SetCoordinates(center, a.XAxis, a.YAxis);
				this.DrawFunnel(a, Context, funnelCenter, seriesAreaW, seriesAreaH, series);
			}
		}

		/// <summary>
		/// Only points with their own marker label are measured, and an empty series yields 0 by 0.
		/// A border adds its weight on both sides horizontally but only once vertically.
		/// </summary>
		protected void MeasureLabels(ChartRendererBase a, LegendItem3 series, out SizeF maximumAreaSize)
		{
			float maxWidth = 0;
			float maxHeight = 0;

			FunnelSettings funnelStyle = series.Defaults as FunnelSettings;
			if (funnelStyle != null)
			{
				for (int i = 0, catCnt = series.FirstPoint.Count; i < catCnt; ++i)
				{
					DataPointMarker annotationStyle = series.Settings[i].Marker;
					if (annotationStyle != null && annotationStyle.Label != null)
					{
						ILabelSettings annot = annotationStyle.Label;
						int padding = 0;
						if (annot.Border != null && annot.Border.Style != LineStyle.None)
							padding = annot.Border.Weight;
						TextShape td = new TextShape(new TextStyle() { Font = annot.Text.Font }, PointF.Empty, Context.FormatLabel(series, i, annot.Format));
						RectangleF labelSize = GeometryUtil.GetQuadBounds(a.OnGetCurvePoints(td, false));
						maxWidth = System.Math.Max(maxWidth, labelSize.Width + padding * 2);
						maxHeight = System.Math.Max(maxHeight, labelSize.Height + padding);
					}
				}
			}
			maximumAreaSize = new SizeF(maxWidth, maxHeight);
		}

		/// <summary>The predefined structure that fully identifies a point with the value it belongs to.</summary>
		internal struct SliceInfo
		{
			public int index;     // index in series's collection of exactly this value
			public double Value;
			/// <summary>a structure constructor</summary>
			public SliceInfo(int valueIndex, double value)
			{
				index = valueIndex;
				Value = value;
			}
			/// <summary>Indicates that the value is too small to be drawn.</summary>
			public bool IsEmpty
			{
				get
				{
					// Zero and negative values also count as empty.
					return Value <= double.Epsilon;
				}
			}
		}

		/// <summary>Creates a new instance of the type.</summary>
		/// <param name="engine">a reference to a main processing object which binds application with the engines</param>
		protected FunnelRendererBase(SeriesLayer engine)
			: base(engine)
		{
		}

		/// <summary>
		/// Collects the points of a series that are present, each at least the minimal height, and sums their heights.
		/// </summary>
		/// <param name="series"></param>
		/// <param name="totalSum"></param>
		/// <returns></returns>
		protected SliceInfo[] GetSlices(LegendItem3 series, out double totalSum)
		{
			int categCnt = series.FirstPoint.Count;
			double totSum = series.FirstPoint.Aggregate(AggregateFunc.PosSum);
			System.Collections.ArrayList list = new System.Collections.ArrayList(categCnt);
			FunnelSettings funnelStyle = series.Defaults as FunnelSettings;
			double minH = 0;
			if (funnelStyle != null)
			{
				// Radius is a percent of the positive sum; a total of 200 with Radius 5 makes
				// every slice at least 10.
				minH = totSum * funnelStyle.Radius / 100;
			}
			totalSum = 0;
			for (int i = 0; i < categCnt; ++i)
			{
				// Index i is taken only when ContainsIndex(i) is false. Raised values enter
				// totalSum, so it can exceed the positive sum.
				if (!series.FirstPoint.ContainsIndex(i))
				{
					double valHeight = System.Math.Max(minH, series.FirstPoint[i]);
					list.Add(new SliceInfo(i, valHeight));
					totalSum += valHeight;
				}
			}
			return (SliceInfo[])list.ToArray(typeof(SliceInfo));
		}


		/// <summary>Gets a list of styles of standard legend markers for a series with specified options.</summary>
		/// <param name="a">defines a series.</param>
		public override LegendMarker[] GetLegendMarkers(LegendItem3 a)
		{
			return this.CollectLegendMarkers(a, StdLegendMarkers.Bar);
		}


		/// <summary>Gets the first visible series of the layout.</summary>
		public override System.Collections.IEnumerable GetVisibleSeries()
		{
			// Returns at most one series.
			ArrayList list = new ArrayList();
			foreach (LegendItem3 s in Context.Series)
				if (s.Visible)
				{
					list.Add(s);
					break;
				}
			return list;
		}

		/// <summary>Returns index of the term to be drawn as a legend for series defined by the specified point.</summary>
		/// <param name="a">defines a point.</param>
		public override int MapSeriesIndex(Core.Draw.SeriesIndexes a)
		{
			// Count maps to 1 and Value to 0; anything else gives -1.
			int i = -1;
			switch (a)
			{
				case SeriesIndexes.Count:
					i = 1;
					break;
				case SeriesIndexes.Value:
					i = 0;
					break;
				default:
					break;
			}
			return i;
		}

		protected abstract void DrawFunnel(ChartRendererBase p0, SeriesLayer p1, PointF p2, float p3, float p4, LegendItem3 p5);
	}
}
