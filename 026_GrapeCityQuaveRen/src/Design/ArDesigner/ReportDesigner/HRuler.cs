/*
 * Horizontal ruler control for the report designer. It paints a fixed corner box, then a shaded
 * left margin, the page width and a shaded right margin as one strip that moves with the scroll
 * amount. Left clicks become either a CornerHit event or a selection drag. Margin and range values
 * are in inches; they are turned into pixels and multiplied by the zoom factor before any hit test
 * or drawing. OnPaint lays out the bands and hands each one to PaintBand, which walks ticks and
 * numbers across it, reversed for the left margin so that counting starts at the page edge.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
	#region HRuler
	internal class HRuler : Ruler
	{
		/// <summary>
		/// Margin widths in inches; they pass through InchesToPixelsX or InchesToPixelsY and the
		/// zoom factor before use.
		/// </summary>
		protected float m_fMarginLeft;
		protected float m_fMarginRight;
		/// <summary>
		/// Border widths are added to pixel positions as they are, with no unit or zoom conversion.
		/// </summary>
		protected float m_fBorderLeft;
		protected float m_fBorderRight;

		/// <summary>
		/// Raised from OnMouseDown when a left click lands in the corner square.
		/// </summary>
		internal event CornerHitEventHandler CornerHit;

		public HRuler()
		{
		}

		private float TotalRange
		{
			get { return this.m_fRange; }
		}

		public float MarginLeft
		{
			get { return this.m_fMarginLeft; }
			set { this.m_fMarginLeft = value; }
		}

		public float MarginRight
		{
			get { return this.m_fMarginRight; }
			set { this.m_fMarginRight = value; }
		}

		public float BorderLeft
		{
			get { return this.m_fBorderLeft; }
			set { this.m_fBorderLeft = value; }
		}

		public float BorderRight
		{
			get { return this.m_fBorderRight; }
			set { this.m_fBorderRight = value; }
		}

		/// <summary>
		/// Checks the corner square first, then the page band. On a hit it returns the band's left
		/// and right edges with the scroll amount added back, so callers get unscrolled ruler
		/// positions. A miss returns Nothing with both edges at 0.
		/// </summary>
		private HitArea HitTest(Point pt, out float left, out float right)
		{
			HitArea area = HitArea.Nothing;
			left = right = 0;
			float marginLeft = InchesToPixelsX(this.m_fMarginLeft) * this.m_fZoomFactor;
			// The band's width is the zoomed page range only, so clicks in the left or right
			// margin fall outside it.
			float marginRight = InchesToPixelsY(this.m_fRange) * this.m_fZoomFactor;

			RectangleF rc = ClientRectangle;
			rc.X = 0;
			rc.Width = this.m_fCorner;

			if (rc.Contains(pt.X, pt.Y))
			{
				rc.Offset(this.m_fScrollAmount, 0);
				area = HitArea.Corner;
				left = rc.Left;
				right = rc.Right;
				return area;
			}
			// Example: corner 20, left border 5, zoomed left margin 48 and scroll 30 give a band
			// that starts at 73 and is shown at 43.
			rc.X += this.m_fCorner + this.m_fBorderLeft + marginLeft;
			rc.Width = marginRight;
			rc.Offset(-this.m_fScrollAmount, 0);
			// Shrinking 3 px at the top and the bottom leaves thin edge strips that do not start a
			// selection.
			rc.Inflate(0, -3);

			if (rc.Contains(pt.X, pt.Y))
			{
				rc.Offset(this.m_fScrollAmount, 0);
				area = HitArea.Inside;
				left = rc.Left;
				right = rc.Right;
				return area;
			}
			return area;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Only the left button is handled; clicks with other buttons only reach the base
			// handler.
			if (e.Button == MouseButtons.Left)
			{
				Point pt = Point.Empty;
				pt.X = e.X;
				pt.Y = e.Y;
				float left, right;
				HitArea area = HitTest(pt, out left, out right);

				switch (area)
				{
					case HitArea.Nothing:
						break;
					case HitArea.Inside:
						// The tracker is built with the unscrolled page bounds from HitTest; this
						// method keeps no reference to it.
						new HandleHSelectionTracking(this, left, right);
						break;
					case HitArea.Corner:
						if (this.CornerHit != null) this.CornerHit(this, EventArgs.Empty);
						break;
				}
			}
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
			Graphics g = pe.Graphics;

			RectangleF paint = ClientRectangle;
			float marginLeft = InchesToPixelsX(this.m_fMarginLeft) * this.m_fZoomFactor;
			float marginRight = InchesToPixelsY(this.m_fMarginRight) * this.m_fZoomFactor;

			// The corner box is drawn only when the corner has a width, inset 2 px on each side.
			if (this.m_fCorner > 0)
			{
				Rectangle rcTemp = new Rectangle((int)paint.Left, (int)paint.Top, (int)this.m_fCorner, (int)this.m_fCorner);
				rcTemp.Inflate(-2, -2);
				Color c = ControlPaint.LightLight(this.marginColor);
				ControlPaint.DrawBorder(g, rcTemp, c, ButtonBorderStyle.Solid);
			}

			int rulerRange = (int)(InchesToPixelsX(this.m_fRange) * this.m_fZoomFactor);

			// The full strip starts after the corner and the left border and spans the left
			// margin, the zoomed page range, the right margin and the right border. It starts 3 px
			// down and loses 5 px of height, and it is shifted by the scroll amount.
			RectangleF wholeArea = new RectangleF(paint.Left + this.m_fCorner + (int)this.m_fBorderLeft, paint.Top + 3, marginLeft + rulerRange + marginRight + (int)this.m_fBorderRight, paint.Height - 5);
			wholeArea.Inflate(0, -2);
			wholeArea.Offset(-this.m_fScrollAmount, 0);
			//区域外部不绘制
			RectangleF exPaint = paint;
			// Clipping to the client area minus the corner column, and 2 px at the top and bottom,
			// keeps the scrolled bands from painting over the corner box.
			exPaint.Offset(this.m_fCorner, 0);
			exPaint.Size = new SizeF(exPaint.Width - this.m_fCorner, exPaint.Height);
			exPaint.Inflate(0, -2);
			g.IntersectClip(exPaint);

			RectangleF leftShadowArea = wholeArea;
			leftShadowArea.Size = new SizeF(0, leftShadowArea.Size.Height);
			using (SolidBrush brush = new SolidBrush(this.backColor))
				g.FillRectangle(brush, leftShadowArea);

			wholeArea.Size = new SizeF(wholeArea.Width - (int)this.m_fBorderRight, wholeArea.Height);


			SolidBrush gryBrush = new SolidBrush(this.marginColor);
			RectangleF gryRectangle = wholeArea;
			gryRectangle.Size = new SizeF(marginLeft, gryRectangle.Height);
			g.FillRectangle(gryBrush, gryRectangle);
			// The left margin is painted reversed, so its numbers count from the page edge toward
			// the left.
			this.PaintBand(g, gryRectangle, true);

			// After this step, wholeArea covers only the zoomed page range: the border and both
			// margins have been removed.
			wholeArea = new RectangleF(wholeArea.Left + marginLeft, wholeArea.Top, wholeArea.Width - marginLeft - marginRight, wholeArea.Height);

			RectangleF rangeArea = wholeArea;
			rangeArea.Size = new SizeF(rulerRange, rangeArea.Height);
			using (SolidBrush Backbrush = new SolidBrush(this.rulerBackColor))
				g.FillRectangle(Backbrush, rangeArea);

			RectangleF area = new RectangleF(rangeArea.Right, wholeArea.Top, marginRight, wholeArea.Height);
			g.FillRectangle(gryBrush, area);
			gryBrush.Dispose();

			// Extending the range over the right margin makes PaintBand carry the page numbering
			// into the margin instead of stopping at the page edge.
			rangeArea.Width += area.Width;

			// Selection is filled as stored, with no scroll or zoom conversion here.
			if (this.Selection != RectangleF.Empty)
			{
				using (Brush brush = new SolidBrush(this.selectionColor))
					g.FillRectangle(brush, this.Selection);
			}

			// Draw higlight area
			foreach (var pair in _hightlightAreas)
			{
				// Each highlight starts at the page's left edge plus its zoomed Start and is
				// Length wide. It is inset 1 px and then 1 px more at the top and the bottom.
				RectangleF r = new RectangleF(rangeArea.Left, rangeArea.Top + 1, 0, rangeArea.Height - 2);
				r.X += InchesToPixelsY(pair.Value.Start) * this.m_fZoomFactor;
				r.Width = InchesToPixelsY(pair.Value.Length) * this.m_fZoomFactor;
				r.Inflate(0, -1);
				using (var b = new SolidBrush(ControlPaint.Light(selectionColor)))
					g.FillRectangle(b, r);
			}
			// Ticks and numbers are drawn after the fills and highlights so that they stay visible
			// on top of them.
			this.PaintBand(g, rangeArea, false);

			// Draw guides
			for (int i = 0; i < m_theVerticalGuides.Count; i++)
			{
				float position = m_theVerticalGuides[i].Position;
				// Guide positions are converted with the zoom factor, like the highlight
				// ranges above.
				RectangleF guideRect = new RectangleF(rangeArea.Left + InchesToPixelsX(position) * this.m_fZoomFactor, rangeArea.Top + 1, 1, rangeArea.Height);

				using (Brush brush = new SolidBrush(this.guideColor))
					g.FillRectangle(brush, guideRect);
			}

			// The band clip is replaced by the whole client area before returning.
			g.SetClip(ClientRectangle);
		}

		/// <summary>
		/// Draws minor ticks and unit numbers across the rectangle, from left to right, or from
		/// right to left when reverse is set. Example: inches at 96 DPI, zoom 1 and 8 ticks per
		/// unit give a 12 px step. Seven minor ticks fall at 12 to 84 px, with the fourth one
		/// taller at 48 px, and the first number is drawn at 96 px.
		/// </summary>
		private void PaintBand(Graphics g, RectangleF paint, bool reverse)
		{
			RectangleF area = paint;
			float ticksPerPixel;

			// Despite its name, the value chosen here is the pixel distance between two ticks for
			// the current unit. Any unlisted unit falls back to 1.
			switch (this.m_puUnits)
			{
				case Units.Inches:
					ticksPerPixel = ((float)g.DpiX) * this.m_fZoomFactor / this.m_nTicksPerUnit;
					break;
				case Units.Centimeters:
					// 100/254 of the DPI is the number of pixels in a centimetre.
					ticksPerPixel = 100 * ((float)g.DpiX) / 254 * this.m_fZoomFactor / this.m_nTicksPerUnit;
					break;
				case Units.Document:
					ticksPerPixel = ((float)g.DpiY) * this.m_fZoomFactor / this.m_nTicksPerUnit;
					break;
				case Units.Pixels:
					ticksPerPixel = ((float)g.DpiY) * this.m_fZoomFactor / this.m_nTicksPerUnit;
					break;
				default:
					ticksPerPixel = 1;
					break;
			}

			// Both tick shapes sit in the lower half of the band: minor ticks are 3 px tall from 1
			// px above the middle, and the taller tick is 6 px tall from 2 px above it.
			RectangleF oneTick = new RectangleF(area.X, (area.Top + area.Bottom) / 2, area.Width, area.Bottom - ((area.Top + area.Bottom) / 2));
			RectangleF fiveTick = oneTick;
			oneTick.Y -= 1;
			oneTick.Height = 3;
			fiveTick.Y -= 2;
			fiveTick.Height = 6;

			// In reverse mode the start and end are swapped, and the comparisons below flip so
			// that the walk runs leftward.
			float right = reverse ? area.Left : area.Right;
			float left = reverse ? area.Right : area.Left;
			int number = 0;
			using (SolidBrush b = new SolidBrush(this.textColor))
			{
				while (reverse ? left > right : left < right)
				{
					// Places the minor ticks between two unit boundaries and stops the whole band
					// as soon as a tick would pass its end.
					for (int j = 1; j < m_nTicksPerUnit; j++)
					{
						left += reverse ? -ticksPerPixel : ticksPerPixel;
						if (reverse ? left < right : left > right) return;
						// Minor ticks are skipped when they would be 2 px or less apart, so
						// crowded zoom levels show only numbers.
						if (ticksPerPixel > 2)
						{
							RectangleF ticks = 4 == j ? fiveTick : oneTick;
							ticks.X = (int)left;
							ticks.Width = 1;
							g.FillRectangle(b, ticks);
						}
					}
					left += reverse ? -ticksPerPixel : ticksPerPixel;
					// In reverse mode the 0.005 tolerance lets a boundary that lands a hair past
					// the left edge through rounding still get its number.
					if (reverse ? left + 0.005 < right : left > right) return;
					number += this.m_nUnitsIncrement;

					if (!(reverse ? left + 0.005 < right : left > right))
					{
						// Each number is the running total of m_nUnitsIncrement. It is centred on
						// the boundary and lowered by about half the font height from the band's
						// middle, and NoClip lets labels at the ends draw past their layout point.
						string s = string.Format("{0}", number);

						float x = left;
						float y = ((area.Top + area.Bottom) / 2) - (Font.Height - 1) / 2;
						using (StringFormat sf = StringFormat.GenericDefault.Clone() as StringFormat)
						{
							sf.Alignment = StringAlignment.Center;
							sf.LineAlignment = StringAlignment.Near;
							sf.FormatFlags |= StringFormatFlags.NoClip;
							g.DrawString(s, Font, b, x, y, sf);
						}
					}
				}
			}
		}
	}
	#endregion
}
