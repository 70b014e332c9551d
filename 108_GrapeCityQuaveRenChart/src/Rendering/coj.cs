/*
 * Builds and draws legend entries made of a small sample marker followed by the series caption. A
 * LegendEntry is filled from a series style and point marker. MeasureContent sizes the caption,
 * derives the sample size through SetMarkerSize and reports the total size. DrawContent then draws
 * the sample through DrawMarker and CreateMarkerShape and places the caption to its right,
 * shrinking both when the given rectangle is smaller than ContentSize. The candlestick and
 * high-low variants override only the sample size and shape, and DrawContent relies on the
 * markerSize that MeasureContent set, so measuring comes first.
 */
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	///  Legend marker.
	/// </summary>
	internal class LegendItem2 : LegendMarker
	{
		/// <summary>
		/// Holds the marker type, caption, fill, border, line and point marker that the drawing
		/// methods read.
		/// </summary>
		private LegendEntry markerInfo;

		/// <summary>
		/// Creates a new instance of LegendMarker class.
		/// </summary>
		public LegendItem2(StdLegendMarkers type, LegendItem3 series, string caption)
		:this(type,series.fjb as LineStyle3,caption,series.fiy)
		{}

		/// <summary>
		/// Sample size in pixels. It stays empty until SetMarkerSize runs, and DrawContent,
		/// DrawMarker and CreateMarkerShape all read it.
		/// </summary>
		protected System.Drawing.Size markerSize
			= System.Drawing.Size.Empty;

		/// <summary>
		/// Creates a new instance of LegendMarker class.
		/// </summary>
		public LegendItem2(StdLegendMarkers type, LineStyle3 style, string caption, DataPointMarker marker)
		{
			this.markerInfo = new LegendEntry();
			this.markerInfo.fcw = type;
			this.markerInfo.fcv = caption;
			this.markerInfo.fda = marker;
			// format info
			if (style != null)
			{
				// A non-null style supplies the fill, a border built from StrokeLine, and the
				// line. With a null style these stay unset, so CreateMarkerShape falls back to a
				// default border with no fill, and Line samples get no shape.
				this.markerInfo.fcy = style.Fill;
				this.markerInfo.fcz = new BorderElement(style.StrokeLine, 0);
				this.markerInfo.fcx = style.Line;
			}
			// bar info
			if (style is OutlineStyle && type == StdLegendMarkers.Bar)
			{
				// For bar samples, an OutlineStyle's Brush replaces the Fill taken above.
				this.markerInfo.fcy = (style as OutlineStyle).Brush;
			}
		}

		/// <summary>
		/// Creates a new instance of LegendMarker class.
		/// </summary>
		public LegendItem2(LegendEntry info)
		{
			// Keeps the given entry by reference, so the later changes DrawMarker and
			// CreateMarkerShape make to its fill affect the caller's entry too.
			this.markerInfo = info;
		}

		/// <summary>
		/// Measures string into the graphics.
		/// </summary>
		/// <param name="graph">Graphics to calculate text size.</param>
		/// <returns>Returns text size according to Text and TextStyle properties.</returns>
		protected override SizeF MeasureContent(ChartRendererBase graph)
		{
			 // calculate caption size
			TextShape caption = new TextShape(((IAxis)this).fcu.CreateStyle(), PointF.Empty, this.markerInfo.fcv);
			RectangleF bounds = GeometryUtil.GetQuadBounds(graph.OnGetCurvePoints(caption, false));
			// marker height
			int markerHeight = (int)(bounds.Height * 1.4f + 0.5f);
			this.SetMarkerSize(markerHeight);
			// return marker size
			return new SizeF(
				(int)(bounds.Width + 5) + this.markerSize.Width,
				System.Math.Max(markerHeight, this.markerSize.Height + 4));
		}

		/// <summary>
		/// Draws marker.
		/// </summary>
		protected override void DrawContent(ChartRendererBase graph)
		{
			RectangleF markerRect = this.cip;
			markerRect.Offset(0, 5);

			// The content rectangle is shifted down 5 pixels. x and y become shrink ratios below 1
			// only when it is smaller than ContentSize, and they scale the sample and the caption
			// font.
			float x = 1f, y = 1f;
			if (markerRect.Width < ContentSize.Width)
				x = markerRect.Width / ContentSize.Width;
			if (markerRect.Height < ContentSize.Height) 
				y = markerRect.Height / ContentSize.Height;

			// Caching is forced on only while the sample is drawn, and the previous setting is
			// restored afterwards.
			bool bSave = graph.CacheEnabled;
			graph.CacheEnabled = true;
			RectangleF markerRectScaled = new RectangleF(markerRect.X, markerRect.Y, markerSize.Width * x, markerSize.Height * y);
			this.DrawMarker(graph, markerRectScaled);
			graph.CacheEnabled = bSave;

			if (markerInfo.fcv != string.Empty)
			{
				bool scaledFontWasBad = false;
				LabelStyle labelStyle = new LabelStyle();
				labelStyle.Angle = ((IAxis)this).fcu.Angle;
				labelStyle.Color = ((IAxis)this).fcu.Color;
				labelStyle.Font = ((IAxis)this).fcu.Font;
				GrapeCity.QuaveRen.Chart.Drawing.Font oldFont = labelStyle.Font;
				// The scaled font size is the old size times the smaller ratio, never below 1. For
				// example, a 10-point font with ratios 0.8 and 0.5 becomes 5 points.
				if (x < 1f || y < 1f)
				{
					try
					{
						labelStyle.Font = new GrapeCity.QuaveRen.Chart.Drawing.Font(
							!string.IsNullOrEmpty(oldFont.OriginalFontName) ? oldFont.OriginalFontName : oldFont.Name,
							System.Math.Max(oldFont.Size * System.Math.Min(x, y), 1f),
							oldFont.Style,
							oldFont.Unit,
							oldFont.GdiCharSet,
							oldFont.GdiVerticalFont);
					}
					catch
					{
						// if scaled font could't be created - back to old one
						labelStyle.Font = oldFont;
						// When the scaled font cannot be created, the caption is not drawn at all,
						// even though the old font was put back.
						scaledFontWasBad = true;
					}
				}

				if (!scaledFontWasBad)
				{
					TextStyle textStyle = labelStyle.CreateStyle();
					textStyle.Anchor = TextAnchor.TopLeft;
					// The caption starts 5 pixels right of the scaled sample, anchored top-left at
					// the rectangle's top.
					graph.DrawItem(
						new TextShape(textStyle,
						new PointF(markerRect.Left + markerSize.Width * x + 5, markerRect.Top),
						this.markerInfo.fcv));
				}
			}
		}

		private void DrawMarker(ChartRendererBase graph, RectangleF markerRect)
		{
			LegendEntry cur = this.markerInfo;
			if (cur == null) return;

			// draw background
			if (cur.fcy != null)
			{
				// hide backdrop border - no drawings it here
				cur.fcy.Backdrop.ede = false;
			}
			// Narrows the sample by 1 pixel on each side before its shape is built.
			markerRect.Inflate(-1, 0);
			// create draw object
			RenderItem shape = this.CreateMarkerShape(cur, markerRect);
			if (shape != null)
			{
				graph.DrawItem(shape);
			}
			// check marker
			if (cur.fda != null)
			{
				DataPointMarker marker = cur.fda;
				// The point marker is drawn at 45% of the ContentSize height. It is centred on
				// half the sample width (integer halving, so 17 gives 8) and on the rectangle's
				// vertical middle, and its own size is restored afterwards. Draw does nothing
				// unless the marker is enabled.
				int oldMarkSize = marker.Size;
				marker.Size = (int)(ContentSize.Height * 0.45f);
				PointF markerPt = new PointF(
					markerRect.Left + markerSize.Width / 2,
					(markerRect.Top + markerRect.Height / 2));
				for (int l = 0; l < 1; l++)
				{
					if (marker.Fill != null)
					{
						marker.Fill.Backdrop.ede = false;
					}
					marker.Draw(graph, markerPt, null);
					markerPt.X += markerSize.Width / 2;
				}
				marker.Size = oldMarkSize;
			}
		}

		protected virtual void SetMarkerSize(int size)
		{
			// The sample is 1.2 times wider and 0.6 times as high as the given height, each
			// rounded to nearest, so 14 gives 17 x 8.
			this.markerSize = new System.Drawing.Size((int)(size * 1.2f + 0.5f), (int)(size * 0.6f + 0.5f));
		}

		/// <summary>
		/// Create draw object for the marker.
		/// </summary>
		protected virtual RenderItem CreateMarkerShape(LegendEntry entry, RectangleF rect)
		{
			// A Line sample is a horizontal stroke half the sample height below the rectangle top.
			// Other types, and Line without a line style, return null, so DrawMarker then draws
			// only the point marker.
			RenderItem shape = null;
			// verify what we need to draw
			if (entry.fcw == StdLegendMarkers.Line && entry.fcx != null)
			{
				// fix marker rect
				rect.Offset(0, this.markerSize.Height / 2);
				// create line marker
				shape = new Polyline(entry.fcx, rect.Location, new PointF(rect.Right, rect.Top));
			}
			else if (entry.fcw == StdLegendMarkers.Area || entry.fcw == StdLegendMarkers.Bar)
			{
				// create rect marker stub
				// draw outter rect
				Line rectLine = entry.fcz != null && entry.fcz.Border != null
					? entry.fcz.Border.Clone() as Line : new Line();
				// The border weight is capped at 4 on a clone or a new Line. Heavier borders
				// shrink the rectangle by floor(weight / 2) per side, so weight 3 insets it by 1
				// pixel.
				rectLine.Weight = System.Math.Min(4, rectLine.Weight);
				// need correct rect only if weight greater than 1
				if (rectLine.Weight > 1)
				{
					rect = RectangleF.Inflate(rect, -(int)System.Math.Floor((float)(rectLine.Weight / 2)), -(int)System.Math.Floor((float)(rectLine.Weight / 2)));
				}
				RectangleShape rectShape = new RectangleShape(rectLine, null, rect.X, rect.Y, rect.Width, rect.Height);
				// draw inner rect
				if (entry.fcy != null)
				{
					// The fill backdrop is fitted to the inset rectangle before it is attached.
					entry.fcy.Backdrop.FitToRectangle(rect);
					rectShape.Backdrop = entry.fcy.Backdrop;
				}
				// draw band
				if (entry.fcw == StdLegendMarkers.Area)
				{
					// Area samples set FirstCorner at the left edge, half way down.
					rectShape.FirstCorner = new PointF(rect.X, rect.Y + rect.Height / 2);
				}
				// done
				shape = rectShape;
			}
			return shape;
		}

		/// <summary>
		/// The caption text is the style's Name, or empty when the style is null. Names containing
		/// '{' are passed with the series and index to series.fjg.cho when both are present.
		/// </summary>
		internal static string FormatLabel(LegendItem3 series, LineStyle3 style, int index)
		{
			string text = string.Empty;
			if (style != null)
			{
				text = style.Name;
			}
			if (text.IndexOf('{') >= 0 && series != null && series.fjg != null)
			{
				text = series.fjg.cho(series, index, text);
			}
			return text;
		}
	}

	#region LegendMarker Variations
	/// <summary>
	/// Candlestick legend entry with no standard sample type, a taller sample, and a shape built
	/// from the series style.
	/// </summary>
	internal sealed class CandlestickLegendItem : LegendItem2
	{
		private LegendItem3 series;

		public CandlestickLegendItem(LegendItem3 series, string seriesName)
			: base(StdLegendMarkers.None, series, seriesName)
		{
			this.series = series;
		}

		protected override void SetMarkerSize(int size)
		{
			// Sample height is 1.5 times the given height, so 14 gives 17 x 21.
			this.markerSize = new System.Drawing.Size((int)(size * 1.2f + 0.5f), (int)(size * 1.5f + 0.5f));
		}

		protected override RenderItem CreateMarkerShape(LegendEntry entry, RectangleF rect)
		{
			// Ignores the entry and builds the shape at the sample's horizontal centre from top to
			// bottom, passing the one-third and two-thirds heights.
			ml shape = new ml();
			shape.flm = this.series.fjb as ConnectorStyle;
			shape.dlx(rect.Left + rect.Width / 2, rect.Top, rect.Bottom, rect.Top + rect.Height / 3,
				rect.Top + rect.Height * 2 / 3);
			return shape;
		}
	}

	internal sealed class HighLowLegendItem : LegendItem2
	{
		private LegendItem3 series;
		private bool inverted;

		public HighLowLegendItem(LegendItem3 series, string seriesName, bool inverted)
			: base(StdLegendMarkers.None, series, seriesName)
		{
			this.series = series;
			this.inverted = inverted;
		}

		protected override void SetMarkerSize(int size)
		{
			// The sample is 5 pixels taller than the candlestick one, so 14 gives 17 x 26.
			this.markerSize = new System.Drawing.Size((int)(size * 1.2f + 0.5f), (int) (size * 1.5f + 0.5f + 5));
		}

		protected override RenderItem CreateMarkerShape(LegendEntry entry, RectangleF rect)
		{
			mm shape = new mm();
			shape.fln = this.series.fjb as LeaderLineStyle;
			// The one-third and two-thirds heights are passed only when inverted; otherwise both
			// are 0.
			shape.dmg(rect.Left + rect.Width / 2, rect.Top, rect.Bottom,
				inverted? rect.Top + rect.Height / 3 : 0, inverted? rect.Top + rect.Height * 2 / 3 : 0);
			return shape;
		}
	}

	#endregion
}
