/*
 * Holds the label settings for a marker and turns a label into a positioned TextShape. Draw and
 * Measure both go through CreateTextShape. It takes an anchor and a direction from Alignment via
 * GetAnchor, swaps the axes when the renderer is mirrored, and moves the text away from the point
 * by a gap based on marker size and text height. It then pulls the text back inside ClipBounds
 * when that is not empty. Draw adds Line and Backdrop and hands the shape to the renderer, while
 * Measure only returns its bounds.
 */
#region Using Directives

using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;

#endregion

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class ILabelSettings : ModifiableObject
	{
		// Properties

		public GrapeCity.QuaveRen.Chart.Graphics.Line Line
		{
			get
			{
				return this.line;
			}
			set
			{
				this.line = value;
			}
		}

		public BackdropElement Backdrop
		{
			get
			{
				return this.backdrop;
			}
			set
			{
				this.backdrop = value;
			}
		}

		public GrapeCity.QuaveRen.Chart.Core.Objects.Alignment Alignment
		{
			get
			{
				return this.alignment;
			}
			set
			{
				this.alignment = value;
			}
		}

		public LabelStyle Style
		{
			get
			{
				return this.style;
			}
			set
			{
				this.style = value;
			}
		}

		public string Format
		{
			get
			{
				return this.format;
			}
			set
			{
				this.format = value;
			}
		}

		public System.Drawing.RectangleF ClipBounds
		{
			get
			{
				return this.clipBounds;
			}
			set
			{
				this.clipBounds = value;
			}
		}

		// Methods

		public void Draw(ChartRendererBase renderer, PointF point, string text, float markerSize)
		{
           // This push is matched by the pop at the end of the method, including when nothing is
           // drawn.
           renderer.PushAntiAlias(this.antiAliasMode);

            // Empty text or a null style draws nothing; a null style is how a label is switched
            // off, and Measure checks for it too.
            if (!string.IsNullOrEmpty(text) && this.style != null)
            {
                System.Drawing.RectangleF rect;
                TextShape ms = CreateTextShape(renderer, this, point, text, markerSize, ClipBounds, out rect);
                if (line != null)
                    ms.Line = line;
                if (backdrop != null)
                {
                    // The backdrop is fitted to the final text bounds from CreateTextShape, so it
                    // covers the text after any clipping shift.
                    backdrop.Backdrop.FitToRectangle(rect);
                    ms.Backdrop = backdrop.Backdrop;
                }
                renderer.DrawItem(ms);
            }

            renderer.PopAntiAlias(this.antiAliasMode);
        }
		private static TextShape CreateTextShape(
			ChartRendererBase renderer, ILabelSettings label, PointF point, string text, float markerSize, RectangleF clip, out System.Drawing.RectangleF textBounds)
		{
            GrapeCity.QuaveRen.Chart.Graphics.TextStyle o = label.style.CreateStyle();
            int xMod, yMod;
            GrapeCity.QuaveRen.Chart.Graphics.TextAnchor ta;
            // xMod and yMod are -1, 0 or 1 and tell which side of the point the text goes.
            GetAnchor(label.Alignment, out ta, out xMod, out yMod);
			bool flag = renderer.Mirrored;
            // On a mirrored renderer the directions swap, following the rotation rule noted in
            // GetAnchor; the size below swaps width and height for the same reason.
            if (flag)
            {
                int tmp = xMod;
                xMod = yMod;
                yMod = tmp;
            }
			o.Anchor = ta;
			TextShape result = new TextShape(o, point, text);
			// This first measurement, taken at the unshifted point, only supplies the text size
			// for the gap and clipping math.
			textBounds = GeometryUtil.GetQuadBounds(renderer.OnGetCurvePoints(result, false));
			System.Drawing.SizeF size = new System.Drawing.SizeF(flag ? textBounds.Height : textBounds.Width, flag ? textBounds.Width : textBounds.Height);
			// For markerSize 10 and text height 12 the gap is max(6, 3.6) = 6, so TopRight (xMod
			// 1, yMod 1) moves the position to (x+6, y+6).
			float distance = (float)System.Math.Max(markerSize * 0.6, textBounds.Height * 0.3);
			System.Drawing.PointF bp = new System.Drawing.PointF(
				point.X + distance * xMod, point.Y + distance * yMod);
			// Each axis tests the text's far edge, which is bp plus size times direction. With
			// clip.Right 100, bp.X 95, width 20 and xMod 1, the edge is 115 > 100, so bp.X becomes
			// 80. With direction 0 only bp itself is compared.
			if (!clip.IsEmpty)
			{
				if (clip.Right < bp.X + size.Width * xMod)
				{
                    bp.X = clip.Right - size.Width * xMod;
				}
				else if (clip.Left > bp.X + size.Width * xMod)
				{
                    bp.X = clip.Left - size.Width * xMod;
				}
				if (clip.Bottom < bp.Y + size.Height * yMod)
				{
                    bp.Y = clip.Bottom - size.Height * yMod;
				}
				else if (clip.Top > bp.Y + size.Height * yMod)
				{
                    bp.Y = clip.Top - size.Height * yMod;
				}
			}
			result.Position = bp;
			// Bounds are measured again at the final position so callers get where the text
			// actually lands.
			textBounds = GeometryUtil.GetQuadBounds(renderer.OnGetCurvePoints(result, false));
			return result;
		}
		/// <summary>
		/// Uses the data point's own marker if it has one, otherwise the series fallback fiy. It
		/// measures through the same CreateTextShape path as Draw, so both agree on placement, and
		/// it returns Empty when the label style is null.
		/// </summary>
		internal static System.Drawing.RectangleF Measure(ChartRendererBase renderer, int index, PointF point, LegendItem3 series, RectangleF clip)
		{
			DataPointMarker marker = series.fiz[index].Marker ?? series.fiy;
			ILabelSettings label = marker.Label;
			if (label.style == null)
				return System.Drawing.RectangleF.Empty;
			string text = series.fjg.FormatLabel(series, index, label.Format) ;
			System.Drawing.RectangleF textBounds;

			TextShape shape = CreateTextShape(renderer, label, point, text, marker.Size, clip, out textBounds);
			return GeometryUtil.GetQuadBounds(renderer.OnGetCurvePoints(shape, true));
		}
		/// <summary>
		/// The anchor is the side of the text opposite the alignment, so the text grows away from
		/// the point. Top anchors at BottomMiddle with yDirection 1, and Left anchors at
		/// MiddleRight with xDirection -1. Center and Auto leave both directions 0, with Auto
		/// anchored like Top. Any other value throws.
		/// </summary>
		private static void GetAnchor(
			GrapeCity.QuaveRen.Chart.Core.Objects.Alignment alignment, out GrapeCity.QuaveRen.Chart.Graphics.TextAnchor anchor, out int xDirection, out int yDirection)
		{
			// All positions suppose horizontal diagram, for vertical should be rotated to 90 CW
			// E.g. when diagram is rotated 90, label with alignment Right will be positioned below
            xDirection = yDirection = 0;
			switch (alignment)
			{
				case GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Top:
					anchor = GrapeCity.QuaveRen.Chart.Graphics.TextAnchor.BottomMiddle;
                    yDirection = 1;
					return;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.TopRight:
					anchor = GrapeCity.QuaveRen.Chart.Graphics.TextAnchor.BottomLeft;
                    xDirection = 1;
                    yDirection = 1;
					return;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.TopLeft:
					anchor = GrapeCity.QuaveRen.Chart.Graphics.TextAnchor.BottomRight;
                    xDirection = -1;
                    yDirection = 1;
					return;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Center:
					anchor = GrapeCity.QuaveRen.Chart.Graphics.TextAnchor.Center;
					return;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Right:
					anchor = GrapeCity.QuaveRen.Chart.Graphics.TextAnchor.MiddleLeft;
                    xDirection = 1;
					return;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Left:
					anchor = GrapeCity.QuaveRen.Chart.Graphics.TextAnchor.MiddleRight;
                    xDirection = -1;
					return;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Bottom:
					anchor = GrapeCity.QuaveRen.Chart.Graphics.TextAnchor.TopMiddle;
                    yDirection = -1;
					return;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.BottomRight:
					anchor = GrapeCity.QuaveRen.Chart.Graphics.TextAnchor.TopLeft;
                    xDirection = 1;
                    yDirection = -1;
					return;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.BottomLeft:
					anchor = GrapeCity.QuaveRen.Chart.Graphics.TextAnchor.TopRight;
                    xDirection = -1;
                    yDirection = -1;
					return;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Auto:
                    anchor = GrapeCity.QuaveRen.Chart.Graphics.TextAnchor.BottomMiddle;
                    return;
			}
			throw new InvalidOperationException(ResourceStrings.dwz(
				17865));
		}

		// Fields

		private GrapeCity.QuaveRen.Chart.Graphics.Line line;
		private BackdropElement backdrop;
		private GrapeCity.QuaveRen.Chart.Core.Objects.Alignment alignment;
		/// <summary>
		/// Labels have a style by default; setting Style to null disables them.
		/// </summary>
		private LabelStyle style = new LabelStyle();
		private string format = String.Empty;
        /// <summary>
        /// Empty means no clipping in CreateTextShape.
        /// </summary>
        private System.Drawing.RectangleF clipBounds = System.Drawing.RectangleF.Empty;
	}
}
