/*
 * One legend entry: a marker box followed by text. The entry keeps its data as a CustomLegendItem,
 * built either from a series' style and marker or from a user-supplied custom item. Measuring sets
 * the marker box size, which Draw then uses to place the marker and text. Subclasses change the
 * box size and the marker shape. The static helpers gather a series' per-point styles and their
 * legend text.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	using Text = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Text;
	/// <summary>
	/// Represents Standard Legend item.
	/// </summary>
	internal class StdLegendItem : AbstractLegendItem
	{
		#region Fields
		/// <summary>
		/// Everything drawn comes from this: text, style, backdrop, border, line and marker.
		/// </summary>
		private CustomLegendItem legendItemData = null;
		#endregion

		#region Class methods
		public StdLegendItem(StdLegendMarkers markerStyle, SeriesView seriesView, string text) : 
			this(markerStyle, seriesView.Style as SeriesStyle, text, seriesView.Marker)
		{
		}

		#endregion

		#region Instance Methods
		/// <summary>
		/// Set by calcMarkerSize during calcInternalSize; Draw, DrawLegendMarker and
		/// getLegendMarker all read it, so measuring must happen before drawing.
		/// </summary>
		protected Size markerSize = Size.Empty;

		public StdLegendItem(StdLegendMarkers markerStyle, SeriesStyle seriesStyle, string text, Marker marker)
		{
			legendItemData = new CustomLegendItem();
			legendItemData.Style = markerStyle;
			legendItemData.Text = text;
			legendItemData.Marker = marker;

			// With no series style, the backdrop, border and line stay unset, and the area or line
			// marker falls back to its defaults or draws nothing.
			if (seriesStyle != null)
			{
				legendItemData.Backdrop = seriesStyle.Backdrop;
				legendItemData.Border = new Border(seriesStyle.BorderLine, 0);
				legendItemData.Line = seriesStyle.Line;
			}
			// BAR mode in 3D area
			if ((seriesStyle is SeriesStyleArea3D) && (markerStyle == StdLegendMarkers.Bar))
			{
				legendItemData.Backdrop = (seriesStyle as SeriesStyleArea3D).LineBackdrop;
			}

		}

		public StdLegendItem(CustomLegendItem legendItem)
		{
			this.legendItemData = legendItem;
		}

		/// <summary>
		/// Width is text + 200 + marker width; height is the larger of text and marker plus 100.
		/// Text 1000×200 with marker 240×200 gives 1440×300.
		/// </summary>
		protected override SizeF calcInternalSize(MeasuringDevice device)
		{
			Text label = new Text(this.Font, PointF.Empty, this.legendItemData.Text);
			RectangleF labelBounds = device.MeasureText(label).Bounds;
			this.calcMarkerSize(labelBounds.Height);
			return new SizeF(labelBounds.Width + 200f + this.markerSize.Width, Math.Max(labelBounds.Height,
							markerSize.Height) + 100f);
		}

		/// <see cref="AbstractLegendItem.Draw"/>
		public override void Draw(DrawingDevice device, IMeasurementsContext measurementsContext)
		{
			// Draw marker and text
			RectangleF rcLegend = this.BoundRect;
			// The 100 vertical padding shrinks when the item is squeezed below its minimum height.
			// MinSize 300 with BoundRect 250 gives 50; 200 or less gives 0. The 50 side margins
			// plus the 100 gap add up to the 200 allowed in measuring.
			float yOffs = 100;
			if (this.BoundRect.Height < this.MinSize.Height)
			{
				yOffs = Math.Max(0f, 100f - (this.MinSize.Height - this.BoundRect.Height));
			}
			rcLegend.Inflate(-50f, -yOffs / 2f);
			// The marker sits at the top-left of the padded box, no taller than the box.
			RectangleF rcMarker = new RectangleF(rcLegend.Location, 
				new SizeF(this.markerSize.Width, Math.Min(this.markerSize.Height, rcLegend.Height)));
			// When no vertical padding is left, the marker is trimmed by 1 at the top and bottom.
			if (yOffs<0.01)
				rcMarker.Inflate(0, -1);
			// Text begins 100 to the right of the marker and gets the remaining width.
			rcLegend.X = rcMarker.Right + 100;
			rcLegend.Width -= rcMarker.Width + 100;
			CustomLegendItem li = this.legendItemData;
			if (li == null)
			{
				return;
			}
			DrawLegendMarker(device, rcMarker);
			if (li.Text != string.Empty)
			{
				TextStyle style = (TextStyle)this.Font.Clone();
				style.Alignment = StringAlignmentEx.Near;
				style.Anchor = TextAnchor.TopLeft;
				style.ExternalBounds = rcLegend.Size;
				// A fully transparent text colour means none was chosen, so one is taken from the
				// item itself.
				if (style.Color.A == Color.Transparent.A)
				{
					style.Color = DetermineTextColor(li);
				}
				device.Draw(new Text(style, rcLegend.Location, li.Text));
			}
		}

		private static Color DetermineTextColor(CustomLegendItem legendItem)
		{
			// Precedence: the marker's fill colour first, then the line colour for line-style
			// items, otherwise black.
			if (legendItem.Marker != null && legendItem.Marker.Backdrop != null)
			{
				return legendItem.Marker.Backdrop.Color;
			}
			if (legendItem.Style == StdLegendMarkers.Line && legendItem.Line != null)
			{
				return legendItem.Line.Color;
			}
			return Color.Black;
		}

		private void DrawLegendMarker(DrawingDevice device, RectangleF rcMarker)
		{
			CustomLegendItem li = this.legendItemData;
			if (li == null)
			{
				return;
			}
			if (li.Backdrop != null)
			{
				li.Backdrop.GraphicsBackdrop.IsInvertedY = false;
			}
			// One unit is trimmed from each side of the marker box.
			rcMarker.Inflate(-1f, 0f);
			// The style shape (line, area or bar, or a subclass shape) is drawn only when there is
			// no marker that could draw; otherwise the marker stands in for it.
			if (li.Marker == null || li.Marker.Type == Marker.MarkerType.None ||
			   (li.Marker.Line == null && li.Marker.Backdrop == null))
			{
				Shape shape = getLegendMarker(li, rcMarker);
				if (shape != null)
				{
					device.Draw(shape);
				}
			}
			// Draw legend marker if it exists.
			if (li.Marker != null)
			{
				Marker marker = li.Marker;
				float backupMarkerSize = marker.Size;
				// The marker is drawn temporarily at 45% of the minimum item height, then its own
				// size is put back. Because the size setter does not clear the marker's cached
				// shape, the cached shape keeps its type and style.
				marker.Size = (int)(this.MinSize.Height * 0.45f);
				PointF markerCenter = new PointF(rcMarker.Left + markerSize.Width / 2, rcMarker.Top + rcMarker.Height / 2);
				for(int i=0;i<1;++i)
				{
					if (marker.Backdrop != null)
					{
						marker.Backdrop.IsInvertedY = false; // To prevent inverting in DrawPlot3D
					}
					marker.Draw(device, markerCenter, null, null);
					markerCenter.X += markerSize.Width / 2;
				}
				marker.Size = backupMarkerSize;
			}
		}

		protected virtual void calcMarkerSize(float fontHeight)
		{
			// Default box: 1.2 font heights wide and 1 high; font height 100 gives 120×100.
			this.markerSize = new Size((int)(fontHeight * 1.2f + 0.5f), (int)(fontHeight * 1f + 0.5f));
		}

		protected virtual Shape getLegendMarker(CustomLegendItem li, RectangleF rcMarker)
		{
			Shape s = null;
			if (li.Style == StdLegendMarkers.Line && li.Line != null)
			{
				// Line style: a horizontal line across the box, shifted down by half the marker
				// height so it runs through the middle.
				rcMarker.Offset(0, markerSize.Height/2);
				s = new Polyline(li.Line, rcMarker.Location, new PointF(rcMarker.Right, rcMarker.Top));
			}
			else if (li.Style == StdLegendMarkers.Area || li.Style == StdLegendMarkers.Bar)
			{
				Line line = (li.Border == null || li.Border.Line == null)
					? new Line()
					: li.Border.Line.Clone() as Line;
				// Area and bar use the border line, cloned so the item's own border is untouched,
				// with its weight capped at 4; without a border a default line is used.
				line.Weight = Math.Min(4, line.Weight);
				Graphics.Shapes.Rectangle rectangle = new Graphics.Shapes.Rectangle(line, (Graphics.Backdrop)null, rcMarker);
				if (li.Backdrop != null)
				{
					// The backdrop is fitted to the marker rectangle so any gradient spans the
					// small box, not the series area.
					li.Backdrop.GraphicsBackdrop.FitToRectangle(rcMarker);
					rectangle.FillStyle = li.Backdrop.GraphicsBackdrop;
				}
				if (li.Style == StdLegendMarkers.Area)
				{
					// Area does not have top line part.
					rectangle.BottomLeft = new PointF(rcMarker.X, rcMarker.Y + rcMarker.Height / 2);
				}
				s = rectangle;
			}
			return s;
		}
		#endregion

		#region Type methods
		internal static Hashtable getPointStyles(SeriesView seriesView)
		{
			Hashtable pointStyles = new Hashtable();
			// Maps point index to style for points that have an explicit style, a non-empty value,
			// and a series style set to show in the legend. The table is empty when there is no
			// layer or no per-point styles.
			if (seriesView.Layer != null && seriesView.Point.HasPerPointStyles)
			{
				for (int i = 0; i < seriesView.PointCount; i++)
				{
					if (seriesView.Point.IsStyleSpecified(i) && !seriesView.Series.IsEmpty(i))
					{
						DataPointStyle st = seriesView.Point[i];
						if (st != null && st.SeriesStyle is SeriesStyle && ((SeriesStyle)st.SeriesStyle).DisplayInLegend)
						{
							pointStyles[i] = st;
						}
					}
				}
			}
			return pointStyles;
		}
		internal static string getPointLegendText(SeriesView seriesView, SeriesStyle pointStyle, int pointNo) 
		{
			// The text comes from the point style alone; a null style gives an empty string.
			string legendText = string.Empty;
			if (pointStyle != null)
			{
				legendText = pointStyle.LegendText;
			}
			return legendText;
		}
		#endregion
	}
}
