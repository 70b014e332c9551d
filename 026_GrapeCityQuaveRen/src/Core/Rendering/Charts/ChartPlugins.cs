using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Represents a chart drawing plug-in for QuaveRen.
	/// </summary>
	internal abstract class BarSeriesBase : ChartSeriesBase2
	{
		private SizeF labelSize;
		protected SizeF LabelSize {
			get { return labelSize; }
		}

        /// <summary>
        /// Performs series preparation before drawing.
        /// </summary>
        /// <param name="device">Device interface</param>
        public override void Prepare(ChartPlane device)
        {
			// Labels are measured after base preparation, using the first visible series; vw stays
			// null when none is visible, and the label size becomes zero.
			base.Prepare(device);
			SeriesView2 vw = null;
			foreach (SeriesView2 s in GetFilteredSeriesColl()) {
				vw = s;
				break;
			}
			MeasureLabels(device, Layer, vw);
		}

		/// <summary>
		/// Draw series (or all series).
		/// </summary>
		/// <param name="device">Device interface</param>
		public override void Draw(ProjectedDeviceBase device)
		{
			var w = Layer.AxisX.WorldWidth;
			var h = Layer.AxisY.WorldWidth;
			SeriesView2 sv = null;
			foreach (SeriesView2 s in GetFilteredSeriesColl()) {
				sv = s;
				break;
			}
			if (sv == null) return;
			// Label room is taken from both axes. The funnel center starts at the top, half a
			// label height down.
			float width = w - labelSize.Width;
			float height = h - labelSize.Height;
			var center = new System.Drawing.PointF(width / 2, labelSize.Height / 2);
			var style = sv.Style as FunnelSeriesStyle;
			// With left labels the label column goes on the left, so the center shifts right by one
			// label width.
			if (style != null && style.OutsideLabelsPlacement == global::GrapeCity.QuaveRen.Rendering.Components.Chart.Items.LabelsPlacement.Left)
				center.X += labelSize.Width;

			DrawSeries(device, Layer, center, width, height, sv);
		}

		/// <summary>
		/// Customization point.
		/// Draw series (or all series).
		/// </summary>
		/// <param name="device">Device interface.</param>
		/// <param name="chartLayer">Current chart layer.</param>
		/// <param name="center">Center of chart.</param>
		/// <param name="layerWidth">Layer width.</param>
		/// <param name="layerHeight">Layer height.</param>
		/// <param name="sv">Series view to draw.</param>
		protected abstract void DrawSeries(ProjectedDeviceBase device, ChartLayer2 chartLayer, PointF center, float layerWidth, float layerHeight, SeriesView2 sv);

		protected static float GetPointGapPct(int itemCount, FunnelSeriesStyle seriesStyle)
		{
			// A non-funnel style uses no gap between points.
			if (seriesStyle == null)
				return 0;
			if (itemCount <= 1)
				return seriesStyle.PointGapPct / 100.0f;
			// Caps the gap so the gaps total roughly at most (100 - n)% of the height. The
			// division is done in integers, e.g. 5 items gives min(gap, 95 / 4 = 23) / 100.
			return Math.Min(seriesStyle.PointGapPct, (float)((100 - itemCount) / (itemCount - 1))) / 100.0f;
		}

		protected void MeasureLabels(ChartPlane device, ChartLayer2 layer, SeriesView2 seriesView)
		{
			float worstWidth = 0;
			float worstHeight = 0;

			var style = seriesView != null ? seriesView.Style as FunnelSeriesStyle : null;
			if (style != null) {
				var itemCount = seriesView.Series.Count;
				for (var i = 0; i < itemCount; ++i) {
					var marker = seriesView.Point[i].Marker;
					if (marker == null || marker.Label == null)
						continue;
					var label = marker.Label;
					var borderWidth = 0;
					if (label.BorderLine != null && label.BorderLine.Style != global::GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.LineStyle.None) {
						// The weight is truncated to int; the border adds to both sides of the
						// width but only once to the height.
						borderWidth = (int)label.BorderLine.Weight;
					}
					var text = new TextShape(new global::GrapeCity.QuaveRen.Core.Rendering.Charts.TextStyle2() {
						Font = label.Font.Font
					}, System.Drawing.PointF.Empty, layer.GetLabelText(seriesView, i, label.Format));
					var info = device.MeasureText(text);

					worstWidth = System.Math.Max(worstWidth, info.Bounds.Width + borderWidth * 2);
					worstHeight = System.Math.Max(worstHeight, info.Bounds.Height + borderWidth);
				}
			}
			// Keeps the widest and tallest label. It is reset to empty when the series has no
			// funnel style or no labels.
			labelSize = new System.Drawing.SizeF(worstWidth, worstHeight);
		}

        /// <summary>
        /// Calculates segment heights
        /// </summary>
        /// <param name="sv">Series view to calculate for</param>
        /// <param name="dataSum">Calculated sum of data</param>
        /// <returns>List of calculated values</returns>
        protected IList<double> GetPositiveValues(SeriesView2 sv, out double dataSum)
		{
			var itemCount = sv.Series.Count;
			var dataPosSum = sv.Series.Aggregate(global::GrapeCity.QuaveRen.Rendering.Components.Chart.AggregateFunc.PosSum);
			var localValues = new List<double>();
			var fsv = sv.Style as FunnelSeriesStyle;
			// Minimum point height is a percentage of the positive sum, e.g. a sum of 200 at 5%
			// raises every kept value below 10 up to 10.
			var pointHeightEdge = fsv != null ? dataPosSum * fsv.MinPointHeight / 100d : 0d;
			dataSum = 0;
			for (var i = 0; i < itemCount; ++i) {
				var val = sv.Series[i];
				// Empty, zero and negative points are left out, so returned indices do not match
				// point indices.
				if (sv.Series.IsEmpty(i) || val <= 0)
					continue;
				val = Math.Max(pointHeightEdge, val);
				localValues.Add(val);
				// dataSum totals the raised values, so it can exceed the positive sum used for the
				// minimum.
				dataSum += val;
			}
			return localValues;
		}

		/// <summary>
		/// Creates legend item list to be represent series.
		/// </summary>
		/// <param name="seriesView">Series view to create legend items.</param>
		/// <returns>Array of legend items.</returns>
		public override LegendItem4[] CreateLegendItems(SeriesView2 seriesView)
		{
			return CreateSeriesLegendItems(seriesView, global::GrapeCity.QuaveRen.Rendering.Components.Chart.Items.StdLegendMarkers.Bar);
		}

		/// <summary>
		/// Gets the first visible series.
		/// </summary>
		/// <returns>Collection with the first visible series.</returns>
		public override IEnumerable GetFilteredSeriesColl()
		{
			var visibleSeries = new ArrayList();
			// Only one series is ever drawn; SeriesIndex reports a count of 1 to match this.
			foreach (SeriesView2 sv in Layer.SeriesViews) {
				if (!sv.Visible)
					continue;
				visibleSeries.Add(sv);
				break;
			}
			return visibleSeries;
		}

		/// <summary>
		/// Gets series index and count to drawing.
		/// </summary>
		/// <param name="idx">Predefined enumeration idx.</param>
		/// <returns>Index of series.</returns>
		public override int SeriesIndex(global::GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes idx)
		{
			switch (idx) {
				case global::GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.Count:
					return 1;
				case global::GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.Value:
					return 0;
				default:
					return -1;
			}
		}
	}

	/// <summary>
	/// Represents a chart drawing plug-in for QuaveRen.
	/// </summary>
	internal class ColumnSeries : BarChartBase
	{
		public ColumnSeries() : this(100f)
		{
		}
		public ColumnSeries(float barGapPct) : base (barGapPct)
		{
		}

		/// <summary>
		/// Gets series index and count to drawing.
		/// </summary>
		/// <param name="idx">Predefined enumeration idx.</param>
		/// <returns>Index of series.</returns>
		public override int SeriesIndex(global::GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes idx)
		{
			switch (idx) {
				case global::GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.Count:
					// A range column needs two value series, a start and an end per point.
					return 2;
				case global::GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.Value:
				case global::GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.YValue:
					return 0;
				default:
					return -1;
			}
		}

		/// <summary>
		/// Gets series index for drawing.
		/// </summary>
		/// <param name="idx">Predefined enumeration idx.</param>
		/// <returns>Array of series indexes.</returns>
		public override int[] SeriesIndexA(global::GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes idx)
		{
			var seriesCount = SeriesIndex(global::GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.Count);
			switch (idx) {
				case global::GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.All:
				case global::GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.SeriesLabels: {
					int[] indexes = new int[seriesCount];
					for (var i = 0; i < seriesCount; ++i)
						indexes[i] = i;
					return indexes;
				}
				default:
					return base.SeriesIndexA(idx);
			}
		}

		/// <summary>
		/// Prepares polygon for bar series.
		/// </summary>
		/// <param name="sv">Series view.</param>
		/// <param name="seriesNo">Series number.</param>
		/// <param name="pointIndex">Point number.</param>
		/// <param name="rcBar">Returns bounding rectangle for polygon.</param>
		/// <param name="markerPoint">Returns marker point for polygon.</param>
		/// <returns>False if bar should not be drawn.</returns>
		protected override bool ComputeBarBounds(SeriesView2 sv, int seriesNo, int pointIndex, ref RectangleF rcBar, ref PointF markerPoint)
		{
			var s = sv.SeriesSet[0];
			var s2 = sv.SeriesSet[1];
			var y = Layer.AxisY.ToWorldFromValue((float)(s[pointIndex]));
			var y2 = Layer.AxisY.ToWorldFromValue((float)(s2[pointIndex]));
			// The two ends are swapped when needed so the rectangle always has non-negative
			// height, whichever series holds the larger value.
			if (y > y2) {
				var c = y;
				y = y2;
				y2 = c;
			}

			float x1, x2;
			Layer.AxisX.GetPointBounds(pointIndex, out x1, out x2);
			rcBar = new System.Drawing.RectangleF(x1 + barUnitWidth * seriesNo + cellOffset, y, barUnitWidth, y2 - y);
			markerPoint = new global::System.Drawing.PointF(rcBar.X + rcBar.Width / 2.0f, rcBar.Y + rcBar.Height / 2.0f);
			// A bar narrower or shorter than 80 world units keeps its bounds but returns false.
			// DrawBarShape then omits its border.
			return (Math.Abs(rcBar.Height) >= 80.0f && barUnitWidth >= 80.0f);
		}

		/// <summary>
		/// Creates a chart shape(s) to draw on a device.
		/// </summary>
		/// <param name="sv">Series view to create a shape for.</param>
		/// <param name="seriesNo">Series number.</param>
		/// <param name="pointIndex">Point number.</param>
		/// <param name="shape">Returns shape.</param>
		/// <param name="markerPointOut">Returns marker point.</param>
		protected override void DrawBarShape(SeriesView2 sv, int seriesNo, int pointIndex, out ChartShape shape, out PointF markerPointOut)
		{
			var seriesStyle = sv.Point[pointIndex].SeriesStyle as global::GrapeCity.QuaveRen.Core.Rendering.Charts.ShapeSeriesStyle;
			RectangleF bounds = RectangleF.Empty;
			PointF markerPoint = PointF.Empty;
			var visible = ComputeBarBounds(sv, seriesNo, pointIndex, ref bounds, ref markerPoint);
			var borderVisible = seriesStyle != null && !global::GrapeCity.QuaveRen.Core.Rendering.Charts.GeometryUtils.LineIsNullOrInvisible(seriesStyle.BorderLine);
			var border = visible && borderVisible ? (seriesStyle != null ? seriesStyle.BorderLine : null) : null;
			Backdrop2 backdrop = null;
			// The backdrop is cloned per bar because it is locked and fitted to this bar's
			// rectangle.
			if (seriesStyle != null && seriesStyle.Backdrop != null && bounds.Height > 0) {
				backdrop = seriesStyle.Backdrop.GraphicsBackdrop.Clone() as Backdrop2;
				backdrop.IsLocked = true;
				backdrop.FitToRectangle(bounds);
			}
			if (backdrop != null || border != null) {
				shape = new RectangleShape2(border, backdrop, bounds);
				markerPointOut = markerPoint;
			}
			else {
				shape = null;
				markerPointOut = PointF.Empty;
			}
		}
	}

	/// <summary>
	/// Implements a plug-in for bar and column drawing.
	/// </summary>
	internal sealed class ColumnShapeSeries : ColumnSeries
	{
		public ColumnShapeSeries() : this(100f)
		{
		}
		public ColumnShapeSeries(float barGapPct) : base(barGapPct)
		{
		}

		/// <summary>
		/// Creates a chart shape(s) to draw on a device.
		/// </summary>
		/// <param name="sv">Series view to create a shape for.</param>
		/// <param name="seriesNo">Series number.</param>
		/// <param name="pointIndex">Point number.</param>
		/// <param name="shape">Returns shape.</param>
		/// <param name="markerPointOut">Returns marker point.</param>
		protected override void DrawBarShape(SeriesView2 sv, int seriesNo, int pointIndex, out ChartShape shape, out PointF markerPointOut)
		{
			var seriesStyle = sv.Point[pointIndex].SeriesStyle as global::GrapeCity.QuaveRen.Core.Rendering.Charts.ShapeSeriesStyle;
			var bounds = RectangleF.Empty;
			var markerPoint = PointF.Empty;
			var visible = ComputeBarBounds(sv, seriesNo, pointIndex, ref bounds, ref markerPoint);
			var borderVisible = seriesStyle != null && !global::GrapeCity.QuaveRen.Core.Rendering.Charts.GeometryUtils.LineIsNullOrInvisible(seriesStyle.BorderLine);
			var border = visible && borderVisible ? (seriesStyle != null ? seriesStyle.BorderLine : null) : null;
			Backdrop2 backdrop = null;
			if (seriesStyle != null && seriesStyle.Backdrop != null && bounds.Height > 0) {
				backdrop = seriesStyle.Backdrop.GraphicsBackdrop.Clone() as Backdrop2;
				backdrop.IsLocked = true;
			}
			// With nothing to draw, or zero bar width, the marker is still placed with an empty
			// point, and no shape is returned.
			if (backdrop == null && border == null || barUnitWidth < float.Epsilon) {
				PlaceMarker(seriesNo, pointIndex - firstPointIndex, PointF.Empty);
				shape = null;
				markerPointOut = PointF.Empty;
				return;
			}
			var bar = seriesStyle as global::GrapeCity.QuaveRen.Core.Rendering.Charts.BarSeriesStyle;
			if (IsPlainBar(bar)) {
				// Plain bars get full depth, equal to the bar width, when no bar style is given.
				var depthPct = 100.0f; 
				if (bar != null)
					depthPct = bar.DepthPct;

				var box = new global::GrapeCity.QuaveRen.Core.Rendering.Charts.Box3D(border, backdrop, bounds);
				box.Depth = bounds.Width * depthPct / 100.0f;
				// The box is centered on the depth axis by offsetting half its depth.
				box.OffsetZ = box.Depth / 2.0f;
				shape = box;
			}
			else if (bar.BarType == global::GrapeCity.QuaveRen.Rendering.Components.Chart.Items.BarStyle.Bar || bar.BarType == global::GrapeCity.QuaveRen.Rendering.Components.Chart.Items.BarStyle.Pyramid)
				shape = CreatePyramidShape(bar, bounds, backdrop, border);
			else if (bar.BarType == global::GrapeCity.QuaveRen.Rendering.Components.Chart.Items.BarStyle.Custom)
				shape = CreatePyramidShape(bar, bounds, backdrop, border);
			else
				shape = CreateConeShape(bar, bounds, backdrop, border);
			markerPointOut = markerPoint;
		}

		/// <summary>
		/// Creates a pyramid shaped bar.
		/// </summary>
		/// <param name="seriesStyle">An extended series style object with original bar section form.</param>
		/// <param name="rcBar">Bar bounding box.</param>
		/// <param name="backdrop">Backdrop fill style</param>
		/// <param name="line">Line to draw.</param>
		/// <returns>Shape object to draw.</returns>
		private ChartShape CreatePyramidShape(global::GrapeCity.QuaveRen.Core.Rendering.Charts.BarSeriesStyle seriesStyle, RectangleF rcBar, Backdrop2 backdrop, StrokeStyle line)
		{
			var pyramidShape = new PyramidShape(line, backdrop, rcBar);
			int vertexCount;
			float rotate;
			if (seriesStyle.BarType == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.BarStyle.Custom) {
				vertexCount = seriesStyle.VertexNumber;
				rotate = seriesStyle.RotationAngle; 
			}
			else {
				vertexCount = 4;
				// Non-custom pyramids use 4 vertices turned 45 degrees. The angle is converted to
				// radians below, e.g. 45 becomes about 0.785.
				rotate = 45;
			}
			pyramidShape.TopRadiusFactor = 1.0f;
			// Unlike plain boxes, depth here is a bare fraction, e.g. 100% becomes 1, and does not
			// scale with bar width.
			pyramidShape.Depth = seriesStyle.DepthPct / 100.0f;
			pyramidShape.VertexCount = vertexCount;
			pyramidShape.RotationAngle = (float)Math.PI * rotate / 180.0f;
			return pyramidShape;
		}

		/// <summary>
		/// Creates a cone shaped bar.
		/// </summary>
		/// <param name="seriesStyle">An extended series style object with original bar section form.</param>
		/// <param name="rcBar">Bar bounding box.</param>
		/// <param name="backdrop">Backdrop fill style.</param>
		/// <param name="line">Line to draw.</param>
		/// <returns>Shape object to draw.</returns>
		private ChartShape CreateConeShape(global::GrapeCity.QuaveRen.Core.Rendering.Charts.BarSeriesStyle seriesStyle, RectangleF rcBar, Backdrop2 backdrop, StrokeStyle line)
		{
			var pyramidShape = new Cone3D2(line, backdrop, rcBar);
			pyramidShape.TopRadiusFactor = 1.0f;
			pyramidShape.Depth = seriesStyle.DepthPct / 100.0f;
			return pyramidShape;
		}

		private static bool IsPlainBar(global::GrapeCity.QuaveRen.Core.Rendering.Charts.BarSeriesStyle seriesStyle) { return seriesStyle == null || seriesStyle.BarType == global::GrapeCity.QuaveRen.Rendering.Components.Chart.Items.BarStyle.Bar; }
	}
}
