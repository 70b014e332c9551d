/*
 * Standard legend entry: a marker box followed by text. Its data is a CustomLegendItem, either
 * given directly or built from a series view's style, text and marker. Measuring sizes the marker
 * from the text height via calcMarkerSize and adds padding. Drawing puts the marker at the top
 * left and the text to its right, taking a text colour from the marker when the font colour is
 * transparent. Subclasses override calcMarkerSize and getLegendMarker to change the marker, and
 * two static helpers gather per-point styles and their legend text.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Allocations;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.TextSplitting;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics.Shapes;
using Shape = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shape;
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items {
	internal class StdLegendItem : AbstractLegendItem {
		/// <summary>
		/// Set by calcMarkerSize during measuring and read by Draw and DrawLegendMarker, so drawing
		/// before measuring leaves an empty marker box.
		/// </summary>
		protected Size markerSize = Size.Empty;

		private CustomLegendItem legendItemData;
		
		/// <summary>
		/// The series style is used only if it is a SeriesStyle; otherwise fill, border and line
		/// stay unset.
		/// </summary>
		public StdLegendItem(StdLegendMarkers markerStyle, SeriesView seriesView, string text)
			: this(markerStyle, seriesView.Style as SeriesStyle, text, seriesView.Marker) {
		}

		public StdLegendItem(StdLegendMarkers markerStyle, SeriesStyle seriesStyle, string text, Marker marker) {
			legendItemData = new CustomLegendItem();
			legendItemData.Style = markerStyle;
			legendItemData.Text = text;
			legendItemData.Marker = marker;
			// Fill, border line and line come from the series style when there is one.
			if (seriesStyle != null) {
				legendItemData.Backdrop = seriesStyle.Backdrop;
				legendItemData.Border = new Border(seriesStyle.BorderLine, 0);
				legendItemData.Line = seriesStyle.Line;
			}
			// A 3D area style shown as a bar takes its fill from the area's line backdrop instead.
			if (seriesStyle is SeriesStyleArea3D && markerStyle == StdLegendMarkers.Bar)
				legendItemData.Backdrop = (seriesStyle as SeriesStyleArea3D).LineBackdrop;
		}

		/// <summary>
		/// Uses the custom entry as given; its fields are read at draw time.
		/// </summary>
		public StdLegendItem(CustomLegendItem legendItem) {
			this.legendItemData = legendItem;
		}

		/// <summary>
		/// Width is text width + 200 + marker width; height is the larger of text and marker
		/// height, + 100. For example, text 1000 × 200 with the default marker (240 × 200) gives
		/// 1440 × 300.
		/// </summary>
		protected override SizeF calcInternalSize(MeasuringDevice device) {
			Shapes.Text tsText = new Shapes.Text(Font, PointF.Empty, legendItemData.Text);
			Font.ExternalBounds = SizeF.Empty;
			RectangleF rcTextPhysical = device.MeasureText(tsText).Bounds;

			// create marker rect
			calcMarkerSize(rcTextPhysical.Height);			

			return new SizeF(
				rcTextPhysical.Width + 200 + markerSize.Width,
				Math.Max(rcTextPhysical.Height, markerSize.Height) + 100
			);
		}

		/// <summary>
		/// The item box is inset by 50 on each side. The marker takes markerSize at its top left,
		/// and the text starts 100 past the marker's right edge.
		/// </summary>
		public override void Draw(DrawingDevice device, IMeasurementsContext measurementsContext) {
			RectangleF legendRect = BoundRect;
			// offset
			legendRect.Inflate(-50, -50);

			RectangleF rcMarker = new RectangleF(legendRect.Location, markerSize);

			legendRect.X = rcMarker.Right + 100;
			legendRect.Width -= rcMarker.Width;

			CustomLegendItem li = legendItemData;
			if (li == null)
				return;

			DrawLegendMarker(device, rcMarker);

			Color oldColor = Font.Color;
			// A transparent font colour means the text takes the marker's colour. That colour is
			// set only for this draw and put back afterwards.
			bool needRestore = oldColor == Color.Transparent;

			// text
			if (li.Text != string.Empty) {
				TextStyle markerFont = Font;
				markerFont.Alignment = StringAlignment.Near;
				markerFont.Anchor = TextAnchor.TopLeft;
				markerFont.ExternalBounds = legendRect.Size;

				if (needRestore) {
					markerFont.Color = DetermineTextColor(li);
				}
				// now draw it
				device.Draw(new Shapes.Text(markerFont, legendRect.Location, li.Text));
				if (needRestore) {
					markerFont.Color = oldColor;
				}
			}
		}

		/// <summary>
		/// Returns legend text color depending on the legendItem marker color, if marker backdrop is not null it
		/// will return backdrop color, if marker not colored by backdrop, but by line, method will return line color
		/// otherwise black color will be returned.
		/// </summary>
		/// <param name="legendItem">CustomLegendItem</param>
		private static Color DetermineTextColor(CustomLegendItem legendItem) {
			if (legendItem.Marker != null && legendItem.Marker.Backdrop != null) {
				return legendItem.Marker.Backdrop.Color;
			}
			if (legendItem.Style == StdLegendMarkers.Line && legendItem.Line != null) {
				return legendItem.Line.Color;
			}
			return Color.Black;
		}

		/// <summary>
		/// Uses the shape from getLegendMarker when the series marker is missing, has type None, or
		/// has neither outline nor fill. Any series marker is then drawn centred in the marker box.
		/// </summary>
		private void DrawLegendMarker(DrawingDevice device, RectangleF rcMarker) {
			CustomLegendItem li = legendItemData;
			if (li == null)
				return;
			// Y inversion is switched off on the item's fill, and below on the marker's fill,
			// before drawing in the legend.
			if (li.Backdrop != null)
				li.Backdrop.GraphicsBackdrop.IsInvertedY = false;
			// marker
			rcMarker.Inflate(-1, 0);
			if (li.Marker == null || li.Marker.Type == Marker.MarkerType.None || (
				li.Marker.Line == null && li.Marker.Backdrop == null)) {
				Shape shape = getLegendMarker(li, rcMarker);
				if (shape != null)
					device.Draw(shape);
			}
			if (li.Marker != null) {
				Marker m = li.Marker;
				// The series marker is drawn at 45% of the item's minimum height, truncated, and
				// its own size is restored afterwards. For example, a MinSize height of 300 gives
				// 135.
				float size = m.Size;
				m.Size = (int)(this.MinSize.Height * 0.45f);
				PointF ptCenter = new PointF(rcMarker.Left + markerSize.Width / 2, rcMarker.Top + rcMarker.Height / 2);
				for (int i = 0; i < 1; i++) {
					if (m.Backdrop != null)
						m.Backdrop.IsInvertedY = false;
					m.Draw(device, ptCenter, null, null);
					ptCenter.X += markerSize.Width / 2;
				}
				m.Size = size;
			}
		}

		/// <summary>
		/// Default marker: 1.2 font heights wide and 1 high, rounded to nearest. For example,
		/// fontHeight 150 gives 180 × 150.
		/// </summary>
		protected virtual void calcMarkerSize(float fontHeight) {
			markerSize = new Size((int)(fontHeight * 1.2f + 0.5f), (int)(fontHeight * 1.0f + 0.5f));
		}

		/// <summary>
		/// Line style draws a line across the marker box at half the marker height. Area and bar
		/// styles draw a rectangle with a clone of the border line (or a new line), capped at
		/// weight 4 and filled with the item's fill fitted to the box. Other styles, or Line with
		/// no line set, return null.
		/// </summary>
		protected virtual Shape getLegendMarker(CustomLegendItem li, RectangleF rcMarker) {
			Shape shape = null;
			if (li.Style == StdLegendMarkers.Line && li.Line != null) {
				rcMarker.Offset(0, (float)(this.markerSize.Height / 2));
				Shapes.Polyline polyLine = new Shapes.Polyline(
					li.Line,
					rcMarker.Location,
					new PointF(rcMarker.Right, rcMarker.Top));

				shape = polyLine;
			} else if (li.Style == StdLegendMarkers.Area || li.Style == StdLegendMarkers.Bar) {
				Line line = (li.Border != null && li.Border.Line != null)
					? li.Border.Line.Clone() as Line
					: new Line();
				line.Weight = Math.Min(4, line.Weight);
				GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Rectangle r =
					new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Rectangle(line, null, rcMarker);
				if (li.Backdrop != null) {
					li.Backdrop.GraphicsBackdrop.FitToRectangle(rcMarker);
					r.FillStyle = li.Backdrop.GraphicsBackdrop;
				}
				// For Area, the rectangle's bottom-left corner is raised to half the box height.
				if (li.Style == StdLegendMarkers.Area)
					r.BottomLeft = new PointF(rcMarker.X, rcMarker.Y + rcMarker.Height / 2);
				shape = r;
			}

			return shape;
		}

		/// <summary>
		/// Collects per-point styles keyed by point index, keeping only those that are specified,
		/// on a non-empty point, and whose series style is a SeriesStyle shown in the legend. The
		/// table is empty when the view has no layer or no per-point styles.
		/// </summary>
		static internal Hashtable getPointStyles(SeriesView seriesView) {
			Hashtable htPtStyles = new Hashtable();
			if (seriesView.Layer != null && seriesView.Point.HasPerPointStyles) {
				for (int cou = 0; cou < seriesView.PointCount; cou++)
					if (seriesView.Point.IsStyleSpecified(cou) && !seriesView.Series.IsEmpty(cou)) {
						DataPointStyle pointStyle = seriesView.Point[cou];
						if (pointStyle != null && pointStyle.SeriesStyle is SeriesStyle &&
							((SeriesStyle)pointStyle.SeriesStyle).DisplayInLegend)
							htPtStyles[cou] = pointStyle;
					}
			}
			return htPtStyles;
		}

		/// <summary>
		/// Returns the point style's legend text, or an empty string when no style is given.
		/// seriesView and pointNo are not read.
		/// </summary>
		static internal string getPointLegendText(
			SeriesView seriesView,
			SeriesStyle pointStyle,
			int pointNo) {
			string text = string.Empty;
			if (pointStyle != null)
				text = pointStyle.LegendText;
			return text;
		}
	}
}
