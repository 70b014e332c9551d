/*
 * Builds legend entries for chart series. ChartLegendItem wraps a LegendItem3 holding text,
 * marker, fill, border and line; it measures itself from the text height and draws a marker box
 * followed by the text. Draw relies on MarkerSize, which stays Size.Empty until GetDefaultSize
 * calls SetMarkerSize. Drawing uses CreateMarker for a line, area or bar swatch when the
 * LegendMarker would show nothing, then draws the LegendMarker itself if there is one.
 * ColumnLegendItem and HiLoLegendItem make the marker box taller and draw candlestick and OHLC
 * symbols instead. Two static helpers collect the per-point styles shown in the legend and read
 * their text.
 */
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using System;
using System.Drawing;
using System.Collections;
using GrapeCity.QuaveRen.Core.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	#region Legend Markers (component items)
	internal class ChartLegendItem : LegendItem4
    {
		/// <summary>
		/// Takes the style and marker from the series view. A style that is not a ShapeSeriesStyle
		/// becomes null, so no fill, border or line is copied.
		/// </summary>
		public ChartLegendItem (StdLegendMarkers markerStyle, 
			SeriesView2 seriesView, 
            string text) : this (markerStyle, (seriesView.Style as ShapeSeriesStyle), text, seriesView.Marker) {}
        private LegendItem3 _legendItem;
        protected Size MarkerSize = Size.Empty;
		public ChartLegendItem (StdLegendMarkers markerStyle, ShapeSeriesStyle seriesStyle, string text, LegendMarker marker) 
		{
            _legendItem = new LegendItem3();
            _legendItem.Style = markerStyle;
            _legendItem.Text = text;
            _legendItem.Marker = marker;

			if (seriesStyle != null) 
			{
                _legendItem.Backdrop = seriesStyle.Backdrop;
                _legendItem.Border = new ShadowedBorder(seriesStyle.BorderLine, 0);
                _legendItem.Line = seriesStyle.Line;
			}
            // For error bars shown as bars, the swatch fill comes from the error bar's
            // LineBackdrop, replacing the backdrop set above.
            if (seriesStyle is ErrorBarStyle && markerStyle == StdLegendMarkers.Bar)
            {
                _legendItem.Backdrop = (seriesStyle as ErrorBarStyle).LineBackdrop;
            }
		}

        public ChartLegendItem(LegendItem3 legendItem)
		{
            _legendItem = legendItem;
		}

        /// <summary>
        /// The width is text width plus marker width plus 200 of padding; the height is the taller
        /// of text and marker plus 100. Text of 300×40 gives MarkerSize 48×40 and a size of
        /// 548×140.
        /// </summary>
        protected override SizeF GetDefaultSize(ChartPlane device)
		{
            var mo = new TextShape (Font, PointF.Empty, _legendItem.Text);
            var lsz = device.MeasureText (mo).Bounds;
            SetMarkerSize (lsz.Height);

			return new SizeF(lsz.Width + 200.0f + MarkerSize.Width, 
                Math.Max (lsz.Height, MarkerSize.Height) + 100.0f);
		}

		public override void Draw (ProjectedDeviceBase device, MeasurementContext measurementsContext)
		{

			// The loop runs once; break serves as an early exit when there is no legend item.
			for (RectangleF rcArea = BoundRect; ; )
			{
                // Normally 100 units of vertical padding. When the box is shorter than MinSize,
                // the padding shrinks by the shortfall, never below 0: height 130 with a MinSize
                // height of 180 leaves 50.
                float minCenter = 100.0f;
                if (BoundRect.Height < MinSize.Height)
                    minCenter = Math.Max(0, 100.0f - (MinSize.Height - BoundRect.Height));
				// Trims 50 from each side horizontally and half the padding from top and bottom.
				// The marker height is then capped to what remains.
				rcArea.Inflate (-50.0f, -minCenter / 2);
				var innerRect = new RectangleF (rcArea.Location, new SizeF(MarkerSize.Width, 
                    Math.Min (MarkerSize.Height, rcArea.Height)));

                // With no vertical padding left, the marker rectangle loses one unit at the top
                // and the bottom.
                if (minCenter < 0.01)
                {
                    innerRect.Inflate(0, -1);
                }

				// The text area starts 100 units right of the marker and shrinks by the marker
				// width plus that gap.
				rcArea.X = innerRect.Right + 100.0f;
                rcArea.Width -= innerRect.Width + 100.0f;


                LegendItem3 legendStyle = _legendItem;
                if (legendStyle == null)
                    break;

				DrawLegendGraphics (device, innerRect);

				// Text is drawn top-left within the remaining area. A fully transparent font
				// colour is replaced by the colour from GetColor.
				if (legendStyle.Text != String.Empty) 
				{
					var obj = Font.Clone () as TextStyle2;
					obj.Alignment = StringAlignmentEx.Near;
					obj.Anchor = TextAnchor.TopLeft;
					obj.ExternalBounds = rcArea.Size;
                    var clr = obj.Color;
					if (clr.A == Color.Transparent.A)
					{
                        obj.Color = GetColor(legendStyle);
					}
					device.Draw (new TextShape (obj, rcArea.Location, legendStyle.Text));
				}
				break;
			}
		}

        /// <summary>
        /// Picks the text colour: the marker backdrop colour first, then the line colour for
        /// Line-style items, and black otherwise.
        /// </summary>
        private static Color GetColor(LegendItem3 legendItem)
        {
            LegendMarker mk = legendItem.Marker;
            if (mk != null)
            {
                Backdrop2 bk = legendItem.Marker.Backdrop;
                if (bk != null)
                    return legendItem.Marker.Backdrop.Color;
            }
            if (legendItem.Style == StdLegendMarkers.Line)
            {
                if (legendItem.Line != null)
                    return legendItem.Line.Color;
            }
            return Color.Black;
        }


        private void DrawLegendGraphics(ProjectedDeviceBase device, RectangleF rcMarker)
        {
            for (LegendItem3 li = _legendItem; ;)
            {
                if (li == null)
                    break;

                BackdropElement ln = li.Backdrop;
                if (ln != null)
                {
                    Backdrop2 lrb = li.Backdrop.GraphicsBackdrop;
                    bool bLocked = false;
                    lrb.IsLocked = bLocked;
                }
                // Narrows the marker box by one unit on each side so the right border fits.
                rcMarker.Inflate(-1, 0);// decrease width to fit right border

                ChartShape drawObject = null;
                // The fallback swatch is drawn when the marker would show nothing: no marker, type
                // None, or neither a line nor a backdrop.
                if (li.Marker == null || li.Marker.Type == LegendMarker.MarkerType.None || li.Marker.Line == null && li.Marker.Backdrop == null)
                {
                    drawObject = CreateMarker(li, rcMarker);
                    if (drawObject != null)
                        device.Draw(drawObject);
                }

                if (li.Marker != null)
                {
                    LegendMarker mk = li.Marker;
                    float markerSize = mk.Size;
                    // Size is set temporarily to 45% of the minimum height, truncated to a whole
                    // number, so a MinSize height of 180 gives 81. The marker comes from the
                    // caller, for example SeriesView2.Marker, so its size is restored after
                    // drawing.
                    mk.Size = (int)(MinSize.Height * 0.45f);
                    // Centres the marker within the MarkerSize width and halfway down the box.
                    var ptMarker = new PointF(rcMarker.Left + MarkerSize.Width / 2, rcMarker.Top + rcMarker.Height / 2.0f);
                    for (int i = 0; i < 1; i++)
                    {
                        // In MarkerShape2 an unlocked fill negates the triangle offset, which
                        // decides which way triangles point.
                        if (mk.Backdrop != null)
                            mk.Backdrop.IsLocked = false;
                        mk.Draw(device, ptMarker, null, null);
                        ptMarker.X += MarkerSize.Width / 2;
                    }
                    mk.Size = markerSize;
                }
                break;
            }
        }

		protected virtual void SetMarkerSize (float fontHeight)
		{
			// The base marker box is 1.2 font heights wide and one font height high, rounded; font
			// height 40 gives 48×40.
			MarkerSize = new Size((int)(fontHeight * 1.2f + 0.5f), (int)(fontHeight * 1.0f + 0.5f));
		}

        protected virtual ChartShape CreateMarker(LegendItem3 li, RectangleF rcMarker)
        {
            ChartShape obj = null;
            for (; ; )
            {
                if (li.Style == StdLegendMarkers.Line)
                {
                    StrokeStyle ln = li.Line;
                    if (ln != null)
                    {
                        // MarkerSize.Height / 2 is integer division, so a height of 41 moves the
                        // line down 20. The line runs across the box at that height.
                        rcMarker.Offset(0, MarkerSize.Height / 2);
                        obj = new PolygonShape2(li.Line, rcMarker.Location, new PointF(rcMarker.Right, rcMarker.Top));
                        // for line series - don't want other elements
                        break;
                    }
                }
                if (li.Style == StdLegendMarkers.Area || li.Style == StdLegendMarkers.Bar)
                {
                    // Uses a new default StrokeStyle when the item has no border line, and caps
                    // the border weight at 4.
                    StrokeStyle border = li.Border != null && li.Border.Line != null ? li.Border.Line.Clone() as StrokeStyle : new StrokeStyle();
                    border.Weight = Math.Min(4, border.Weight);
                    RectangleShape2 area = new RectangleShape2(border, null, rcMarker);
                    if (li.Backdrop != null)
                    {
                        li.Backdrop.GraphicsBackdrop.FitToRectangle(rcMarker);
                        area.FillStyle = li.Backdrop.GraphicsBackdrop;
                    }
                    if (li.Style == StdLegendMarkers.Area)
                    {
                        // For Area, the shape's BottomLeft point is moved up to half the box
                        // height.
                        area.BottomLeft = new PointF(rcMarker.X, rcMarker.Y + rcMarker.Height / 2.0f);
                    }
                    obj = area;
                    break;
                }
                // Reached for styles other than Line, Area and Bar, and for Line with no line set;
                // the result is then null.
                break;
            }
            return obj;
        }

		/// <summary>
		/// Maps point index to SeriesPointStyle for points that have their own style, are not
		/// empty, and whose ShapeSeriesStyle has DisplayInLegend set. The table is empty when the
		/// series has no parent layer or no per-point styles.
		/// </summary>
		internal static Hashtable CollectLegendItems(SeriesView2 seriesView)
		{
			var pointTable = new Hashtable ();
			for (ChartLayer2 ps = seriesView.ParentLayer; ; )
			{
				if (ps == null)
					break;

				if (seriesView.Point.HasPerPointStyles)
				{
					for (int pointNo = 0; pointNo < seriesView.PointCount; pointNo++)
					{
						bool bStyleSpecified = seriesView.Point.IsStyleSpecified(pointNo);
						if (bStyleSpecified)
						{
							if (seriesView.Series.IsEmpty(pointNo))
								continue;
							SeriesPointStyle pt = seriesView.Point[pointNo];
							if (pt != null && pt.SeriesStyle is ShapeSeriesStyle && (pt.SeriesStyle as ShapeSeriesStyle).DisplayInLegend)
							{
								pointTable[pointNo] = pt;
							}
						}
					}
				}
				break;
			}
			return pointTable;
		}

		/// <summary>
		/// Returns the style's LegendText, or an empty string when pointStyle is null.
		/// </summary>
		internal static string GetLegendText(SeriesView2 seriesView, ShapeSeriesStyle pointStyle, int pointNo)
        {
			string strText = string.Empty;
			for (; ; )
			{
				if (pointStyle != null)
				{
					strText = pointStyle.LegendText;
				}
				break;
			}
			return strText;
		}
	}
	#endregion
	#region Legend Markers for different Chart Types (component items)

	internal class ColumnLegendItem : ChartLegendItem
	{
		private SeriesView2 _seriesView;

		public ColumnLegendItem(SeriesView2 seriesView)
			: base(StdLegendMarkers.None, seriesView, seriesView.LegendText)
		{
			_seriesView = seriesView;
		}

		protected override void SetMarkerSize(float fontHeight)
		{
			// Twice the font height tall, so font height 40 gives a 48×80 box.
			MarkerSize = new Size((int)(fontHeight * 1.2f + 0.5f), (int)(fontHeight * 2.0f + 0.5f));
		}

		protected override ChartShape CreateMarker(LegendItem3 li, RectangleF rcMarker)
		{
			var areaObject = new CandlestickSymbol()
			{
				DrawStyle = _seriesView.Style as CandlestickStyle,
				OverriddenWidth = rcMarker.Width
			};
			// Passes the box centre X, its top and bottom, and the points one third and two thirds
			// down: a box with top 0 and height 90 gives 0, 90, 30 and 60.
			areaObject.SetValues(rcMarker.Left + rcMarker.Width / 2, rcMarker.Top, rcMarker.Bottom,
				rcMarker.Top + rcMarker.Height / 3, rcMarker.Top + rcMarker.Height * 2 / 3);
			return areaObject;
		}
	}

	internal class HiLoLegendItem : ChartLegendItem
	{
		public enum HiLoType
		{
			HiLo,
			HiLoClose,
			HiLoOpenClose
		}
		private SeriesView2 _seriesView;
		private HiLoType _HiLoType;

		public HiLoLegendItem(SeriesView2 seriesView, HiLoType type)
			: base(StdLegendMarkers.None, seriesView, seriesView.LegendText)
		{
			_seriesView = seriesView;
			_HiLoType = type;
		}

		protected override void SetMarkerSize(float fontHeight)
		{
			MarkerSize = new Size((int)(fontHeight * 1.2f + 0.5f), (int)(fontHeight * 2.0f + 0.5f));
		}

		protected override ChartShape CreateMarker(LegendItem3 li, RectangleF rcMarker)
		{
			var hlobject = new OhlcSymbol()
			{
				DrawStyle = _seriesView.Style as OhlcStyle,
				OverriddenWidth = rcMarker.Width
			};
			// HiLo passes 0 for both of the last two values, HiLoClose sets only the two-thirds
			// point, and HiLoOpenClose sets both.
			hlobject.SetValues(rcMarker.Left + rcMarker.Width / 2, rcMarker.Top, rcMarker.Bottom,
				_HiLoType == HiLoType.HiLoOpenClose ? rcMarker.Top + rcMarker.Height / 3 : 0,
				_HiLoType == HiLoType.HiLoOpenClose || _HiLoType == HiLoType.HiLoClose ? rcMarker.Top + rcMarker.Height * 2 / 3 : 0);
			return hlobject;
		}
	}
	#endregion
}
