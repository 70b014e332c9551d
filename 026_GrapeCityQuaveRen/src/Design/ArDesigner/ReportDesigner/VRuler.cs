/*
 * A vertical ruler control for the report designer. It draws unit ticks and numbers down either a
 * single page or a stack of bands, and lets the user resize bands by dragging their grab handles.
 * The Bands list holds one BandInfo per band; each band takes a handle strip of Thickness pixels
 * followed by its body, whose Len or DynaLen is converted with InchesToPixelsY. HitTest maps a
 * point to a handle, a sizing edge or a body, and the mouse handlers use it to capture a drag,
 * adjust the Len of the band above the handle and raise SizeBand and BandSizeEnd. OnPaint fills
 * margins and band backgrounds, draws handles and highlight ranges, then calls PaintBand to lay
 * ticks and labels in each rectangle.
 */
using MouseButtons = System.Windows.Forms.MouseButtons;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
	internal class VRuler : Ruler
	{
		internal event SizeBandEventHandler SizeBand;
		internal event BandSizeEndEventHandler BandSizeEnd;

		/// <summary>
		/// Also narrows the no-band hit rectangle by this many pixels on each side in HitTest.
		/// </summary>
		private const int RULERSIZE_THRESHOLD = 3;	// Minimum distance to move out before union/part handle turns into resize
		/// <summary>
		/// Reset to -1 on every left press; only values above 0 drive resizing in OnMouseMove and
		/// OnMouseUp.
		/// </summary>
		private int capturedBandIndex;

		/// <summary>
		/// List of BandInfo objects for each band within the report.
		/// </summary>
		protected System.Collections.Generic.IList<BandInfo> bands = 
			new System.Collections.Generic.List<BandInfo>();

		/// <summary>
		/// The point where the mouse present before clicking. Used to adjust bands when resizing.
		/// </summary>
		protected System.Drawing.Point buttonClickPoint = System.Drawing.Point.Empty;

		protected float m_fMarginTop;
		protected float m_fMarginBottom;
		protected float m_fBorderTop;
		protected float m_fBorderBottom;
		/// <summary>
		/// Y of the press that started a drag; unlike buttonClickPoint it is not advanced during
		/// the drag, so OnMouseUp can report the total distance.
		/// </summary>
		private float startY;

		public System.Collections.Generic.IList<BandInfo> Bands
		{
			get
			{
				return bands;
			}
		}

		public Units Units
		{
			set
			{
				m_puUnits = value;
				// Ticks per unit, which tick is drawn long, and how much the label grows per unit.
				// For Inches there are 8 ticks, the 4th (half inch) is long, and labels count 1,
				// 2, 3. For Document, labels step by 300 per unit; for Pixels, they step by the
				// vertical resolution.
				switch (m_puUnits)
				{
					case Units.Centimeters:
						m_nTicksPerUnit = 4;
						m_nLargeTickPerTick = 2;
						m_nUnitsIncrement = 1;
						break;
					case Units.Inches:
						m_nTicksPerUnit = 8;
						m_nLargeTickPerTick = 4;
						m_nUnitsIncrement = 1;
						break;
					case Units.Document:
						m_nTicksPerUnit = 8;
						m_nLargeTickPerTick = 4;
						m_nUnitsIncrement = 300;
						break;
					case Units.Pixels:
						m_nTicksPerUnit = 8;
						m_nLargeTickPerTick = 4;
						m_nUnitsIncrement = (int)GrapeCity.QuaveRen.Drawing.Gdi.SafeGraphics.VerticalResolution;
						break;
				}
				// Repaints so the new tick layout shows at once.
				Invalidate();
			}
			get
			{
				return m_puUnits;
			}
		}

		public float MarginTop
		{
			set { m_fMarginTop = value; }
			get { return m_fMarginTop; }
		}

		public float MarginBottom
		{
			set { m_fMarginBottom = value; }
			get { return m_fMarginBottom; }
		}

		public float BorderTop
		{
			set { m_fBorderTop = value; }
			get { return m_fBorderTop; }
		}

		public float BorderBottom
		{
			set { m_fBorderBottom = value; }
			get { return m_fBorderBottom; }
		}

		/// <summary>
		/// Gets the size in pixels of content area.
		/// Content area is represented by Page or all Bands, inclusive of their combined height.
		/// </summary>
		private float TotalRange()
		{
			// Sums each band's handle Thickness plus its body length, with DynaLen used instead of
			// Len while m_bDynaSize is set. With no bands, m_fRange is returned unchanged.
			float length = 0;
			int count = bands.Count;
			if (count == 0)
			{
				return m_fRange;
			}
			BandInfo info;
			for (int i = 0; i < count; i++)
			{
				info = bands[i];
				length += InchesToPixelsY(m_bDynaSize ? info.DynaLen : info.Len);
				length += info.Thickness;
			}
			return length;
		}

		/// <summary>
		/// Determine the area within the ruler hit by pointer.
		/// </summary>
		/// <param name="pt">Pointer position</param>
		/// <param name="top">Top position of the area within the ruler (out variable)</param>
		/// <param name="bottom">Bottom position of the area within the ruler (out variable)</param>
		/// <param name="band">Index of a band (out variable)</param>
		/// <returns>One of the constants from <see cref="HitArea"/>, containing a description of the area within the ruler.</returns>
		internal HitArea HitTest(System.Drawing.Point pt, out float top, out float bottom, out int band)
		{
			HitArea result = HitArea.Nothing;
			top = 0;
			bottom = 0;
			band = 0;
			float margin = InchesToPixelsY(m_fMarginTop) * m_fZoomFactor + m_fBorderTop;
			float range = InchesToPixelsY(m_fRange) * m_fZoomFactor;

			int count = bands.Count;
			// With no bands, the whole page range is one Inside area, shifted by the scroll
			// amount.
			if (count < 1)
			{
				System.Drawing.RectangleF paint = ClientRectangle;
				paint.Y += m_fCorner + m_fBorderTop + margin;
				paint.Height = range;
				paint.Offset(0, -m_fScrollAmount);

				paint.Inflate(-RULERSIZE_THRESHOLD, 0);

				if (paint.Contains(pt.X, pt.Y))
				{
					// Undoes the scroll offset, so top and bottom are reported in unscrolled
					// coordinates.
					paint.Offset(0, m_fScrollAmount);
					result = HitArea.Inside;
					top = paint.Top;
					bottom = paint.Bottom;
					band = 0;
					return result;
				}
			}
			else
			{
				System.Drawing.RectangleF paint;
				float rulerBottom = margin;
				float prevRulerBottom = 0;
				float tmpTopBorder = 0;
				BandInfo info;
				// For each band, three regions are tested in order: the handle strip (Button), the
				// last 5 pixels of the body (Size) and the whole body (Inside). Because Size is
				// tested first, it wins where it overlaps the body. Example with margin 20,
				// Thickness 10, body 100 px and no scroll: handle 20–30, Size 125–130, Inside
				// 30–125.
				for (int i = 0; i < count; i++)
				{
					info = bands[i];
					paint = ClientRectangle;
					paint.Y = rulerBottom;
					paint.Height = info.Thickness;
					paint.Offset(0, -m_fScrollAmount);
					prevRulerBottom = paint.Bottom;
					if (paint.Contains(pt))
					{
						band = i;
						return HitArea.Button;
					}

					rulerBottom += info.Thickness;

					rulerBottom += InchesToPixelsY(m_bDynaSize ? info.DynaLen : info.Len);

					tmpTopBorder = rulerBottom;
					paint.Y = rulerBottom - 5;
					paint.Height = 5;
					paint.Offset(0, -m_fScrollAmount);
					if (paint.Contains(pt))
					{
						band = i;
						return HitArea.Size;
					}

					paint.Y = prevRulerBottom + m_fScrollAmount;
					paint.Height = tmpTopBorder - paint.Y;
					paint.Offset(0, -m_fScrollAmount);
					if (paint.Contains(pt))
					{
						band = i;
						top = prevRulerBottom;
						bottom = paint.Bottom;
						return HitArea.Inside;
					}
				}
			}
			// Reached when the point lies past the last band, above the first one, or outside the
			// page.
			return result;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				System.Drawing.Point pt = System.Drawing.Point.Empty;
				pt.X = e.X;
				pt.Y = e.Y;
				capturedBandIndex = -1;
				float top = 0;
				float bottom = 0;
				int band = 0;
				switch (HitTest(pt, out top, out bottom, out band))
				{
					case HitArea.Nothing:
						break;

					case HitArea.Button:

						// A handle press only counts when the section above it can be resized. A
						// double press releases capture instead of starting a drag, leaving
						// OnDoubleClick to act.
						if (band > -1 && CanResizeUpperSection(band))
						{
							buttonClickPoint = pt;
							if (e.Clicks > 1)
							{
								if (Capture)
								{
									Capture = false;
								}
							}
							else
							{
								// Starts a drag; OnMouseMove and OnMouseUp act only while Capture
								// is set and capturedBandIndex is above 0.
								startY = pt.Y;
								capturedBandIndex = band;
								Capture = true;
							}
						}
						break;

					case HitArea.Size:
						if (SizeBand != null)
						{
							PointToScreen(pt);
							// The sizing edge of band 0 raises no event.
							if (band > 0)
							{
								SizeBand(this, new SizeBandEventArgs(band, pt, 0, true));
							}
						}
						break;

					case HitArea.Inside:
						new HandleVSelectionTracking(this, top, bottom, band);
						break;

					default:
						break;
				}
			}
		}

		/// <summary>
		/// Handle i resizes section i-1, so band 0 never qualifies. The count check keeps band-1 in
		/// range: band 3 with only 2 sections returns false. The section must also be expanded on
		/// the design surface.
		/// </summary>
		private bool CanResizeUpperSection(int band)
		{
			if (band < 1)
			{
				return false;
			}
			ReportDesignerView parent = (ReportDesignerView)Parent;
			if (parent.Report == null || parent.Report.Sections.Count < band)
			{
				return false;
			}

			var section = parent.Report.Sections[band - 1];
			var res = AllowSectionResize(parent, section);
			if (res && section != null)
				res = parent.DesignSurfaceView.IsSectionExpanded(section);
			return res;
		}

		/// <summary>
		/// Tests section band itself rather than the one above it. Index band must be below the
		/// section count, and a zero-height section is rejected as well as a collapsed one.
		/// </summary>
		private bool CanResizeCurrentSection(int band)
		{
			if (band < 0)
			{
				return false;
			}
			ReportDesignerView parent = (ReportDesignerView)Parent;
			if (parent.Report == null || parent.Report.Sections.Count <= band)
			{
				return false;
			}

			var section = parent.Report.Sections[band];
			if (section == null)
				return false;
			var res = AllowSectionResize(parent, section);
			if (res)
				res = section.Height != 0 && parent.DesignSurfaceView.IsSectionExpanded(section);
			return res;
		}

		/// <summary>
		/// Rejects only missing arguments or a missing report; any non-null section is otherwise
		/// allowed.
		/// </summary>
		private static bool AllowSectionResize(ReportDesignerView view, System.ComponentModel.IComponent section)
		{
			if (view == null || section == null || view.Report == null)
				return false;

			return true;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				System.Drawing.Point pt = new System.Drawing.Point(e.X, e.Y);
				if (Capture && capturedBandIndex > 0)
				{
					// Movements within the threshold are ignored, so a plain click does not
					// resize.
					if (System.Math.Abs(pt.Y - buttonClickPoint.Y) > RULERSIZE_THRESHOLD)
					{
						// Positive when the pointer moves up. Dividing by the vertical resolution
						// turns pixels into inches: at 96 dpi, moving up 48 px shrinks the band
						// above by 0.5, and the length is clamped at 0.
						float yDifference = buttonClickPoint.Y - pt.Y;
						BandInfo info = Bands[capturedBandIndex - 1];
						float bandLen = info.Len - yDifference / GrapeCity.QuaveRen.Drawing.Gdi.SafeGraphics.VerticalResolution;
						if (bandLen < 0)
							bandLen = 0;
						info.Len = bandLen;
						// Advancing the reference point makes each move apply only the step since
						// the previous one; startY keeps the origin.
						buttonClickPoint.Y = pt.Y;

						this.Invalidate();
						if (SizeBand != null)
						{
							PointToScreen(pt);
							// The event carries the incremental step, truncated to an int, and the
							// captured handle index.
							SizeBand(this, new SizeBandEventArgs(capturedBandIndex, pt, (int)yDifference, false));
						}
					}
					// Skips hover handling while dragging.
					return;
				}
				float top = 0;
				float bottom = 0;
				int band = 0;
				switch (HitTest(pt, out top, out bottom, out band))
				{
					case HitArea.Nothing:
					case HitArea.Inside:
						break;

					case HitArea.Button:

						// Hovering only changes the cursor over a handle whose upper section is
						// resizable.
						if (CanResizeUpperSection(band))
						{
							System.Windows.Forms.Cursor.Current = this.Cursor = System.Windows.Forms.Cursors.Arrow;
						}
						break;

					case HitArea.Size:
						break;

					default:
						Cursor = System.Windows.Forms.Cursors.Arrow;
						System.Windows.Forms.Cursor.Current = Cursor;
						break;
				}
			}
		}

		protected override void OnDoubleClick(System.EventArgs e)
		{
			base.OnDoubleClick(e);
			// EventArgs carries no location, so the current cursor position is converted to client
			// coordinates.
			System.Drawing.Point mouseLocation = PointToClient(System.Windows.Forms.Cursor.Position);
			float top = 0;
			float bottom = 0;
			int band = -1;

			if (HitArea.Button == HitTest(mouseLocation, out top, out bottom, out band) && band >= 0)
			{
				if (CanResizeCurrentSection(band))
				{
					BandSizeEndEventHandler bse = BandSizeEnd;
					if (bse != null)
						bse(this, new BandSizeEndEventArgs(band, 0, true));
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (Capture)
				{
					Capture = false;
					if (capturedBandIndex > 0)
					{
						// Total distance from the press, positive when dragged upward; Len was
						// already updated step by step in OnMouseMove.
						float yDifference = startY - e.Y;
						if (BandSizeEnd != null)
						{
							BandSizeEnd(this, new BandSizeEndEventArgs(capturedBandIndex, yDifference));
						}
					}
				}
			}
			else if (Capture) // cancel tracking on any button other than left
				Capture = false;
		}


		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			base.OnPaint(pe);

			// force update of cached surface items
			var parent = Parent as ReportDesignerView;
			// Surface items are refreshed before the ruler reads band data for drawing.
			if (parent?.DesignSurfaceView != null)
				parent.DesignSurfaceView.UpdateCachedSurfaceItems();

			System.Drawing.Graphics graphics = pe.Graphics;
			System.Drawing.RectangleF paint = ClientRectangle;

			float margin = InchesToPixelsY(m_fMarginTop) * m_fZoomFactor + m_fBorderTop;
			float marginBottom = InchesToPixelsY(m_fMarginBottom) * m_fZoomFactor;
			float initialNumber = 0;
			float tick = 1;
			System.Drawing.RectangleF pageBounds = paint;
			switch (m_puUnits)
			{
				case Units.Centimeters:
				case Units.Inches:
					// Metric and inch rulers leave 2 pixels free on each side.
					pageBounds.X += 2;
					pageBounds.Width = paint.Width - 4;
					break;
			}
			int range = (int)(InchesToPixelsY(TotalRange()) * m_fZoomFactor);
			// Page height is the top border, top margin, content range, bottom margin and bottom
			// border stacked together.
			pageBounds.Height = m_fBorderTop + margin + range + marginBottom + m_fBorderBottom;
			var fillRect = pageBounds;
			fillRect.Height = pageBounds.Height - m_fBorderBottom - m_fBorderTop;
			fillRect.Inflate(-2, 0);
			var doNotPaintMargins = pageBounds;
			doNotPaintMargins.Inflate(-2, 0);
			graphics.IntersectClip(doNotPaintMargins);
			var marginBrush = new System.Drawing.SolidBrush(marginColor);
			graphics.FillRectangle(marginBrush, fillRect.X, m_fBorderTop, fillRect.Width, fillRect.Height - m_fBorderTop);

			int count = bands.Count;
			// Without bands, the top margin is drawn in reverse, so its numbers run upward from
			// the page start.
			if (count == 0)
			{
				fillRect.Offset(0, -m_fScrollAmount);
				var topMargin = fillRect;
				topMargin.Height = margin;
				graphics.FillRectangle(marginBrush, topMargin);
				PaintBand(graphics, topMargin, true);
			}

			fillRect.Y += margin;
			fillRect.Height -= (marginBottom + margin);
			var paintRange = fillRect;
			paintRange.Height = range;
			if (count == 0)
			{
				System.Drawing.RectangleF paintBottomMargin = fillRect;
				paintBottomMargin.Y = paintBottomMargin.Bottom;
				paintBottomMargin.Height = marginBottom;
				graphics.FillRectangle(marginBrush, paintBottomMargin);
				// Passing initialNumber and tick by ref lets the bottom margin continue the page's
				// numbering instead of restarting at 0.
				PaintBand(graphics, paintRange, false, ref initialNumber, ref tick);
				PaintBand(graphics, paintBottomMargin, false, ref initialNumber, ref tick);
			}
			else
			{
				var paintTmp = paintRange;
				float currentY = paintTmp.Top;
				// First pass paints band bodies and any selection overlap; the second pass draws
				// handles, highlights and ticks on top.
				for (int i = 0; i < count; i++)
				{
					var info = bands[i];
					currentY += info.Thickness;
					paintRange.Y = currentY;
					var bandHeight = InchesToPixelsY(m_bDynaSize ? info.DynaLen : info.Len);
					paintRange.Height = bandHeight;
					paintRange.Offset(0, -m_fScrollAmount);
					using (var backBandBrush = new System.Drawing.SolidBrush(rulerBackColor))
					{
						graphics.FillRectangle(backBandBrush, paintRange);
					}
					if (Selection != System.Drawing.RectangleF.Empty && paintRange.IntersectsWith(this.Selection))
						using (System.Drawing.Brush selected = new System.Drawing.SolidBrush(selectionColor)) // highlights selected band
						{
							graphics.FillRectangle(selected, Selection);
						}

					currentY += bandHeight;
				}

				paintRange = paintTmp;
				currentY = paintTmp.Top;
				using (var backBrush = new System.Drawing.SolidBrush(backColor))
				using (var trackingIndicBrush = new System.Drawing.SolidBrush(System.Windows.Forms.ControlPaint.Light(selectionColor)))
				{
					for (int i = 0; i < count; i++)
					{
						var info = bands[i];
						paintRange.Y = currentY;
						paintRange.Height = info.Thickness;
						paintRange.Offset(0, -m_fScrollAmount);
						// Grip lines appear when either the section above or the band's own
						// section can be resized.
						var trackIndic = (!CanResizeUpperSection(i) && !CanResizeCurrentSection(i));
						DrawVBandGrabHandle(graphics, backBrush, paintRange, !trackIndic);

						currentY += info.Thickness;
						paintRange.Y = currentY;
						var bandHeight = InchesToPixelsY(m_bDynaSize ? info.DynaLen : info.Len);
						paintRange.Height = bandHeight;
						paintRange.Offset(0, -m_fScrollAmount);
						// The last band is stretched to the full range height so ticks run past
						// its end.
						if (i == count - 1)
						{
							paintRange.Height = paintTmp.Height;
						}

						// Highlight ranges are keyed by band index. Start and Length are converted
						// from inches and scaled by zoom, relative to the band body's top.
						foreach (var hlRange in _hightlightAreas)
						{
							if (hlRange.Key != i)
								continue;
							var rangeRect = paintRange;
							rangeRect.Y += InchesToPixelsY(hlRange.Value.Start) * m_fZoomFactor;
							rangeRect.Height = InchesToPixelsY(hlRange.Value.Length) * m_fZoomFactor;
							graphics.FillRectangle(trackingIndicBrush, rangeRect);
						}

						// The three-argument overload restarts numbering at 0 for each band.
						PaintBand(graphics, paintRange, false);
						currentY += bandHeight;
					}
				}
			}

			graphics.SetClip(ClientRectangle);
			marginBrush.Dispose();
		}

		private void PaintBand(System.Drawing.Graphics g, System.Drawing.RectangleF paint, bool reverse)
		{
			float initialNumber = 0;
			float tick = 1;
			PaintBand(g, paint, reverse, ref initialNumber, ref tick);
		}

		private void PaintBand(System.Drawing.Graphics g, System.Drawing.RectangleF paint, bool reverse,
			ref float initialNumber, ref float tick)
		{
			System.Drawing.RectangleF tmp;

			// Pixels per tick. For inches at 96 dpi and zoom 1, that is 96/8 = 12; for
			// centimeters, 96·100/254 ≈ 37.8 px per cm divided by 4 ticks gives about 9.45.
			float paintTick;
			switch (m_puUnits)
			{
				case Units.Document:
					paintTick = GrapeCity.QuaveRen.Drawing.Gdi.SafeGraphics.VerticalResolution * m_fZoomFactor / m_nTicksPerUnit;
					break;
				case Units.Pixels:
					paintTick = GrapeCity.QuaveRen.Drawing.Gdi.SafeGraphics.VerticalResolution * m_fZoomFactor / m_nTicksPerUnit;
					break;
				case Units.Inches:
					paintTick = GrapeCity.QuaveRen.Drawing.Gdi.SafeGraphics.VerticalResolution * m_fZoomFactor / m_nTicksPerUnit;
					break;
				case Units.Centimeters:
					paintTick = 100 * GrapeCity.QuaveRen.Drawing.Gdi.SafeGraphics.VerticalResolution / 254f * m_fZoomFactor / m_nTicksPerUnit;
					break;
				default:
					paintTick = 1;
					break;
			}

			tmp = System.Drawing.Rectangle.Empty;
			// Ticks start at the horizontal center: short ticks are 3 pixels wide and long ticks
			// 6.
			tmp.X = (paint.Left + paint.Right) / 2;
			tmp.Y = paint.Y;
			tmp.Width = paint.Right - tmp.X;
			tmp.Height = paint.Height;

			var tickRect = tmp;
			tmp.X -= 1;
			tmp.Width = 3;

			tickRect.X -= 2;
			tickRect.Width = 5 + 1;

			// In reverse the walk goes upward from the bottom edge toward the top.
			float end = reverse ? paint.Top : paint.Bottom;
			float current = reverse ? paint.Bottom : paint.Top;
			float number = initialNumber;
			float currentTick = tick;
			using (System.Drawing.Brush foreBrush = new System.Drawing.SolidBrush(textColor))
			{
				while (reverse ? current > end : current < end)
				{
					// Ticks 1 to ticksPerUnit-1 are drawn; the next step lands on the unit
					// boundary, which gets a label instead of a tick. With inches at 12 px per
					// tick, marks fall at 12–84 with the long one at 48, and "1" is drawn at 96.
					for (; currentTick < m_nTicksPerUnit; currentTick++)
					{
						current += reverse ? -paintTick : paintTick;
						// Leaving the rectangle mid-unit saves the number and tick position so a
						// following call can continue from there.
						if (reverse ? current < end : current > end)
						{
							initialNumber = number;
							tick = currentTick;
							return;
						}

						// Ticks closer than about 2 pixels are skipped, but labels are still
						// drawn.
						if (paintTick > 2)
						{
							var line = (m_nLargeTickPerTick == currentTick) ? tickRect : tmp;
							line.Y = (int)current;
							line.Height = 1;
							g.FillRectangle(foreBrush, line);
						}
					}
					current += reverse ? -paintTick : paintTick;
					if (reverse ? current < end : current > end)
					{
						initialNumber = number;
						tick = currentTick;
						return;
					}

					number += m_nUnitsIncrement;
					currentTick = 1;

					if (reverse ? current >= end : current <= end)
					{
						string s = string.Format("{0}", number);
						float x = (paint.Left + paint.Right) / 2 + 1;
						// Centers the label vertically on the boundary position.
						float y = current - (Font.Height - 1) / 2;
						using (System.Drawing.StringFormat strFormat = System.Drawing.StringFormat.GenericDefault.Clone()
							as System.Drawing.StringFormat)
						{
							strFormat.Alignment = System.Drawing.StringAlignment.Center;
							strFormat.LineAlignment = System.Drawing.StringAlignment.Near;
							strFormat.FormatFlags |= System.Drawing.StringFormatFlags.NoClip;
							g.DrawString(s, Font, foreBrush, x, y, strFormat);
						}
					}
				}
			}
			initialNumber = number;
			tick = currentTick;
		}

		private void DrawVBandGrabHandle(System.Drawing.Graphics g, System.Drawing.Brush backBrush, 
			System.Drawing.RectangleF rc, bool trackIndic)
		{
			// The fill and 3D border are always drawn; the grip, two dark and light line pairs
			// around the middle, only when trackIndic is set.
			g.FillRectangle(backBrush, rc);
			DrawBorder3D(g, rc);
			if (!trackIndic)
				return;

			float initial = rc.Width;
			rc.X += 2;
			rc.Width = initial - 5;
			rc.Y = (rc.Bottom + rc.Top) / 2 - 2;
			rc.Height = 1;
			g.FillRectangle(System.Drawing.SystemBrushes.ControlDarkDark, rc);
			rc.Offset(0, 1);
			rc.X += 1;
			rc.Width = initial - 6;
			g.FillRectangle(System.Drawing.SystemBrushes.ControlLightLight, rc);
			float tmpXX = rc.X - 1;
			rc.X = tmpXX;
			rc.Width = initial - 5;
			rc.Offset(0, 2);
			g.FillRectangle(System.Drawing.SystemBrushes.ControlDarkDark, rc);
			rc.Offset(0, 1);
			rc.X += 1;
			rc.Width = initial - 6;
			g.FillRectangle(System.Drawing.SystemBrushes.ControlLightLight, rc);
		}

		private static void DrawBorder3D(System.Drawing.Graphics graphics, System.Drawing.RectangleF rect)
		{
			using (var pen = new System.Drawing.Pen(System.Drawing.SystemColors.ControlLightLight))
			{
				// Light top and left edges followed by dark bottom and right edges give a raised
				// look.
				graphics.DrawLine(pen, rect.X, rect.Bottom, rect.X, rect.Y);
				graphics.DrawLine(pen, rect.X, rect.Y, rect.Right, rect.Y);
			}
			using (var pen = new System.Drawing.Pen(System.Drawing.SystemColors.ControlDark))
			{
				var left = rect.Right - 1;
				var bottom = rect.Bottom - 0.5f;
				graphics.DrawLine(pen, rect.X, bottom, left, bottom);
				graphics.DrawLine(pen, left, bottom, left, rect.Y);
			}
		}
	}
}
