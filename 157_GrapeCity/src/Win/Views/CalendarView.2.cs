/*
 * Animates the sliding and zooming transitions between calendar pages, applies selection changes
 * to the shared Data, and moves the visible month range when scrolling. An animated month scroll
 * runs in a fixed order. Scroll captures a snapshot and the region layout, calls
 * ScrollInMonthLevel, captures a second snapshot, then calls DrawAnimation. DrawAnimation renders
 * each frame through DrawContentsWithBackgroundByScroll, DrawContentByScroll and
 * DrawContentsForeground, and cross-fades the header bitmaps. While drawing, Data.MonthDatas and
 * Data.YearDatas are overwritten from the snapshots, and Data.DrawMode is held at Normal until the
 * animation ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Win.Calendar;
using GrapeCity.Win.Calendar.Design;
using GrapeCity.Win.Calendar.Properties;
using GrapeCity.Win.Drawing;
using GrapeCity.Win.Windows;

namespace GrapeCity.Win.Views {
	internal partial class CalendarView : BaseView
	{
		#region DrawAnimation

		/// <summary>
		/// Draws one item's body and then its displayed lines with the style and font the item
		/// supplies; the font comes back through the out parameter and is disposed here once
		/// drawing is done.
		/// </summary>
		private void DrawContentsForeground(CalendarData.YearDataCollection yearDatas, int yearIndex, Graphics32 g32) {
			GrapeCity.Win.Drawing.Font32 font;
			GrapeCity.Win.Calendar.Style style = yearDatas[yearIndex].GetItemStyle(true, out font);
			yearDatas[yearIndex].DrawItem(g32, style, font);
			yearDatas[yearIndex].DisplayedLines.Draw(g32);
			font.Dispose();
		}

		/// <summary>
		/// Turns a content rectangle into a translation: its X minus the scroll offset and the left
		/// margin. For a scroll's incoming item the result moves one content width right, or left
		/// when reverse is set. Example: X=100, Width=200, left margin 5, moveOffset 50 gives 45
		/// for the outgoing page and 245 for the incoming one. Zoom callers pass isScroll false and
		/// null flags, so only the base offset applies; null compares unequal to true.
		/// </summary>
		int GetTransformX(int contentItemIndex, List<Rectangle> lstContentsRectangle, Common.Margins margins, int moveOffset, bool isScroll, bool? isNewItem, bool? reverse) {
			int result = lstContentsRectangle[contentItemIndex].X - moveOffset - margins.Left;
			if (isScroll) {
				if (isNewItem == true) {
					if (reverse == true) {
						result -= lstContentsRectangle[contentItemIndex].Width;
					}
					else {
						result += lstContentsRectangle[contentItemIndex].Width;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Vertical translation is the rectangle's Y minus the header height and the top margin;
		/// for example Y=40, header 20, margin 3 gives 17.
		/// </summary>
		int GetTransformY(int contentItemIndex, List<Rectangle> lstContentsRectangle, Common.Margins margins, int headerHeight) {
			return lstContentsRectangle[contentItemIndex].Y - headerHeight - margins.Top;
		}

		/// <summary>
		/// Draws the content by scroll.
		/// </summary>
		/// <param name="g32">The g32.</param>
		/// <param name="lstContentsRectangle">The LST contents rectangle.</param>
		/// <param name="contentItemIndex">Index of the content item.</param>
		/// <param name="moveOffset">The move offset.</param>
		/// <param name="headerHeight">Height of the header.</param>
		/// <param name="reverse">if set to <c>true</c> [reverse].</param>
		/// <param name="datas">The datas.</param>
		/// <param name="newDatas">The new datas.</param>
		private void DrawContentByScroll(Graphics32 g32, List<Rectangle> lstContentsRectangle, int contentItemIndex, int moveOffset, int headerHeight, bool reverse, ViewAnimationSnapshot datas, ViewAnimationSnapshot newDatas) {
			// Month margins are used only when both snapshots are month snapshots; any other
			// pairing takes the year branch and uses the year item's inner margins.
			GrapeCity.Win.Common.Margins margins = new Common.Margins();
			bool isMonthView = false;
			if (datas is MonthViewAnimationSnapshot && newDatas is MonthViewAnimationSnapshot) {
				margins = Data.MonthDatas[contentItemIndex].MonthMargins;
				isMonthView = true;
			}
			else {
				margins = Data.YearDatas[contentItemIndex].InnerMargins;
				isMonthView = false;
			}
			// The current clip is saved so it can be put back at the end, leaving g32 as the
			// caller passed it.
			IntPtr clipHandle = g32.ClipHandle;
			// Clipping to this item's content rectangle keeps the outgoing and incoming pages from
			// painting over neighbouring items while they slide.
			g32.SetClip(lstContentsRectangle[contentItemIndex]);
			
			int tx, ty;
			// The outgoing page is shifted only by moveOffset, so it slides out as the offset
			// grows.
			tx = GetTransformX(contentItemIndex, lstContentsRectangle, margins, moveOffset, true, false, false);
			ty = GetTransformY(contentItemIndex, lstContentsRectangle, margins, headerHeight);
			if (isMonthView) {
				// The shared month data is overwritten with the old snapshot before drawing. The
				// transform is undone right after drawing so the next draw starts from the same
				// origin.
				UpdateMonthDatas(datas as MonthViewAnimationSnapshot);
				g32.TranslateTransform(tx, ty);
				DrawContentsForeground(Data.MonthDatas, contentItemIndex, g32);
				g32.TranslateTransform(-tx, -ty);
			}
			else {
				UpdateYearDatas(datas as YearViewAnimationSnapshot);
				g32.TranslateTransform(tx, ty);
				DrawContentsForeground(Data.YearDatas, contentItemIndex, g32);
				g32.TranslateTransform(-tx, -ty);
			}
			// The caller has already negated moveOffset for reverse, so the old page moves right
			// and the new page starts one width to the left. In the forward case it starts one
			// width to the right. On the last frame |moveOffset| equals the width, so the new page
			// lands exactly at X.
			if (reverse) {
				tx = GetTransformX(contentItemIndex, lstContentsRectangle, margins, moveOffset, true, true, true);
				ty = GetTransformY(contentItemIndex, lstContentsRectangle, margins, headerHeight);
				if (isMonthView) {
					// The new snapshot is applied last, so after each call the shared data holds
					// the new page's values.
					UpdateMonthDatas(newDatas as MonthViewAnimationSnapshot);
					g32.TranslateTransform(tx, ty);
					DrawContentsForeground(Data.MonthDatas, contentItemIndex, g32);
					g32.TranslateTransform(-tx, -ty);
				}
				else {
					UpdateYearDatas(newDatas as YearViewAnimationSnapshot);
					g32.TranslateTransform(tx, ty);
					DrawContentsForeground(Data.YearDatas, contentItemIndex, g32);
					g32.TranslateTransform(-tx, -ty);
				}
			}
			else {
				tx = GetTransformX(contentItemIndex, lstContentsRectangle, margins, moveOffset, true, true, false);
				ty = GetTransformY(contentItemIndex, lstContentsRectangle, margins, headerHeight);
				if (isMonthView) {
					UpdateMonthDatas(newDatas as MonthViewAnimationSnapshot);
					g32.TranslateTransform(tx, ty);
					DrawContentsForeground(Data.MonthDatas, contentItemIndex, g32);
					g32.TranslateTransform(-tx, -ty);
				}
				else {
					UpdateYearDatas(newDatas as YearViewAnimationSnapshot);
					g32.TranslateTransform(tx, ty);
					DrawContentsForeground(Data.YearDatas, contentItemIndex, g32);
					g32.TranslateTransform(-tx, -ty);
				}
			}

			// Restores the clip saved on entry.
			g32.ClipHandle = clipHandle;
		}


		/// <summary>
		/// Draws the contents with background by scroll.
		/// </summary>
		/// <param name="datas">The datas.</param>
		/// <param name="newDatas">The new datas.</param>
		/// <param name="regions">The regions.</param>
		/// <param name="moveOffset">The move offset.</param>
		/// <param name="reverse">if set to <c>true</c> [reverse].</param>
		/// <returns></returns>
		Bitmap DrawContentsWithBackgroundByScroll(ViewAnimationSnapshot datas, ViewAnimationSnapshot newDatas, RegionSnapshot regions, int moveOffset, bool reverse)
		{
			// Renders one scroll frame of every content item into a bitmap the size of the client
			// area, or returns null when that area is empty. The caller owns the returned bitmap.
			List<Rectangle> lstContentsRectangle = regions.LstContentsRectangle;
			List<Rectangle> lstHeaderRectangle = regions.LstHeaderRectangle;

			// Negating the offset makes both pages travel rightwards when scrolling backwards.
			if (reverse) {
				moveOffset = -moveOffset;
			}

			// A Bitmap cannot be created with a zero or negative size, so an empty client area
			// yields null, which DrawAnimation checks for.
			if (ClientRectangle.Width <= 0 || ClientRectangle.Height <= 0) {
				return null;
			}

			Bitmap bitmap = new Bitmap(ClientRectangle.Width, ClientRectangle.Height);
			Graphics32 g32 = Graphics32.FromImage(bitmap);
			DrawContentsBackground(g32);
			// A value of -1 marks that header heights must be looked up per item, and 0 means
			// there are no headers. Once the value becomes 0 the lookup below is skipped for every
			// later item.
			int headerHeight = -1;
			if (lstHeaderRectangle == null || lstHeaderRectangle.Count == 0) {
				headerHeight = 0;
			}
			for (int contentItemIndex = 0; contentItemIndex < lstContentsRectangle.Count; contentItemIndex++) {
				if (headerHeight != 0) {
					// Items beyond the header list get a height of 0.
					headerHeight = contentItemIndex < lstHeaderRectangle.Count ? lstHeaderRectangle[contentItemIndex].Height : 0;
				}
				DrawContentByScroll(g32, lstContentsRectangle, contentItemIndex, moveOffset, headerHeight, reverse, datas, newDatas);
			}
			// Only the graphics wrapper is released; the bitmap goes back to the caller.
			g32.Dispose();
			return bitmap;
		}

		/// <summary>
		/// Draws the contents with background by zoom.
		/// </summary>
		/// <param name="datas">The datas.</param>
		/// <param name="newDatas">The new datas.</param>
		/// <param name="regions">The regions.</param>
		/// <param name="oldLine">The old line.</param>
		/// <returns></returns>
		Bitmap DrawContentsWithBackgroundByZoom(ViewAnimationSnapshot datas, ViewAnimationSnapshot newDatas, RegionSnapshot regions, out Bitmap oldLine)
		{
			// Renders a zoom transition as two full images: the old snapshot goes into oldLine
			// through the out parameter, and the new snapshot goes into the returned bitmap. Both
			// images start from the same background.
			List<Rectangle> lstContentsRectangle = regions.LstContentsRectangle;
			List<Rectangle> lstHeaderRectangle = regions.LstHeaderRectangle;
			oldLine = new Bitmap(ClientRectangle.Width, ClientRectangle.Height);
			Graphics32 g32Old = Graphics32.FromImage(oldLine);
			DrawContentsBackground(g32Old);
			Bitmap resultImage = new Bitmap(ClientRectangle.Width, ClientRectangle.Height);
			Graphics32 g32New = Graphics32.FromImage(resultImage);
			DrawContentsBackground(g32New);
			int headerHeight = -1;
			if (lstHeaderRectangle == null || lstHeaderRectangle.Count == 0) {
				headerHeight = 0;
			}
			for (int contentItemIndex = 0; contentItemIndex < lstContentsRectangle.Count; contentItemIndex++) {
				if (headerHeight != 0) {
					headerHeight = contentItemIndex < lstHeaderRectangle.Count ? lstHeaderRectangle[contentItemIndex].Height : 0;
				}
				// A month-to-year zoom draws the old items with month margins and the new ones
				// with year inner margins. Every other pairing takes the else branch, which draws
				// the old items as years and the new ones as months. The offset is 0 and isScroll
				// is false, so no horizontal shift is applied.
				if (datas is MonthViewAnimationSnapshot && newDatas is YearViewAnimationSnapshot) {
					int tx = GetTransformX(contentItemIndex, lstContentsRectangle, Data.MonthDatas[contentItemIndex].MonthMargins, 0, false, null, null);
					int ty = GetTransformY(contentItemIndex, lstContentsRectangle, Data.MonthDatas[contentItemIndex].MonthMargins, headerHeight);

					UpdateMonthDatas(datas as MonthViewAnimationSnapshot);
					g32Old.TranslateTransform(tx, ty);
					DrawContentsForeground(Data.MonthDatas, contentItemIndex, g32Old);
					g32Old.TranslateTransform(-tx, -ty);

					tx = GetTransformX(contentItemIndex, lstContentsRectangle, Data.YearDatas[contentItemIndex].InnerMargins, 0, false, null, null);
					ty = GetTransformY(contentItemIndex, lstContentsRectangle, Data.YearDatas[contentItemIndex].InnerMargins, headerHeight);
					UpdateYearDatas(newDatas as YearViewAnimationSnapshot);
					g32New.TranslateTransform(tx, ty);
					DrawContentsForeground(Data.YearDatas, contentItemIndex, g32New);
					g32New.TranslateTransform(-tx, -ty);
				}
				else {
					int tx = GetTransformX(contentItemIndex, lstContentsRectangle, Data.YearDatas[contentItemIndex].InnerMargins, 0, false, null, null);
					int ty = GetTransformY(contentItemIndex, lstContentsRectangle, Data.YearDatas[contentItemIndex].InnerMargins, headerHeight);
					UpdateYearDatas(datas as YearViewAnimationSnapshot);
					g32Old.TranslateTransform(tx, ty);
					DrawContentsForeground(Data.YearDatas, contentItemIndex, g32Old);
					g32Old.TranslateTransform(-tx, -ty);

					tx = GetTransformX(contentItemIndex, lstContentsRectangle, Data.MonthDatas[contentItemIndex].MonthMargins, 0, false, null, null);
					ty = GetTransformY(contentItemIndex, lstContentsRectangle, Data.MonthDatas[contentItemIndex].MonthMargins, headerHeight);
					UpdateMonthDatas(newDatas as MonthViewAnimationSnapshot);
					g32New.TranslateTransform(tx, ty);
					DrawContentsForeground(Data.MonthDatas, contentItemIndex, g32New);
					g32New.TranslateTransform(-tx, -ty);
				}
			}
			g32Old.Dispose();
			g32New.Dispose();
			return resultImage;
		}

		/// <summary>
		/// Copies the year and month of every index from the snapshot into the shared month data;
		/// the snapshot arrays must hold at least Data.MonthDatas.Count entries.
		/// </summary>
		void UpdateMonthDatas(MonthViewAnimationSnapshot datas) {
			for (int i = 0; i < Data.MonthDatas.Count; i++) {
				Data.MonthDatas[i].Year = datas.Years[i];
				Data.MonthDatas[i].Month = datas.Months[i];
			}
		}

		/// <summary>
		/// Copies the year-zero flag and value of every index from the snapshot into the shared
		/// year data, with the same length requirement.
		/// </summary>
		void UpdateYearDatas(YearViewAnimationSnapshot datas) {
			for (int i = 0; i < Data.YearDatas.Count; i++) {
				Data.YearDatas[i].IsInYearZero = datas.IsInYearZero[i];
				Data.YearDatas[i].Value = datas.Value[i];
			}
		}

		/// <summary>
		/// Builds content and header rectangles in container coordinates for each month item. With
		/// a visible, non-empty header, the content area sits below the header and is inset by the
		/// margins. Example: header (0,0,200,30), all margins 5 and view height 180 give content
		/// (5,35,190,140). Otherwise rects[3] is used. The header list gains entries only for shown
		/// headers, so it can be shorter than the content list.
		/// </summary>
		void GetHeaderAndContentRectangles(CalendarData.MonthDataCollection monthDatas, out List<Rectangle> lstContentsRectangle, out List<Rectangle> lstHeaderRectangle) {
			lstContentsRectangle = new List<Rectangle>(monthDatas.Count);
			lstHeaderRectangle = new List<Rectangle>(monthDatas.Count);
			for (int i = 0; i < monthDatas.Count; i++) {
				MonthView monthView = GetMonthView(monthDatas[i]);
				Rectangle[] rects = monthDatas[i].RectanglesInView(monthView.ClientRectangle, RectangleFlags.All);
				Rectangle headerRectangle = rects[0];
				Rectangle result;
				if (Data.ShowHeader && headerRectangle.Width != 0 && headerRectangle.Height != 0) {
					result = new Rectangle(headerRectangle.X + monthDatas[i].MonthMargins.Left, headerRectangle.Y + headerRectangle.Height + monthDatas[i].MonthMargins.Top, headerRectangle.Width - monthDatas[i].MonthMargins.Left - monthDatas[i].MonthMargins.Right, monthView.ClientRectangle.Height - headerRectangle.Height - monthDatas[i].MonthMargins.Top - monthDatas[i].MonthMargins.Bottom);
					// Offsetting by the view's location moves view-relative rectangles into the
					// container's coordinate space, which DrawAnimation paints in.
					headerRectangle.Offset(monthView.Location);
					lstHeaderRectangle.Add(headerRectangle);
				}
				else {
					result = rects[3];
				}
				result.Offset(monthView.Location);
				lstContentsRectangle.Add(result);
			}
		}

		/// <summary>
		/// Builds the same rectangles for year items. If any item's header is hidden or empty, the
		/// header list becomes null, which the drawing code treats as having no headers. The
		/// content area is always computed below the header's client rectangle and inset by the
		/// inner margins.
		/// </summary>
		void GetHeaderAndContentRectangles(CalendarData.YearDataCollection yearDatas, out List<Rectangle> lstContentsRectangle, out List<Rectangle> lstHeaderRectangle) {
			lstContentsRectangle = new List<Rectangle>(yearDatas.Count);
			lstHeaderRectangle = new List<Rectangle>(yearDatas.Count);
			for (int i = 0; i < yearDatas.Count; i++) {
				YearView yearView = GetYearView(yearDatas[i]);
				Rectangle yearHeaderRect = yearView.Header.ClientRectangle;
				if (Data.ShowHeader && yearHeaderRect.Width != 0 && yearHeaderRect.Height != 0) {
					yearHeaderRect.Offset(yearView.Location);
					lstHeaderRectangle.Add(yearHeaderRect);
				}
				else {
					lstHeaderRectangle = null;
				}
				Rectangle yearContentRectangle = new Rectangle(yearView.Header.ClientRectangle.X + yearDatas[i].InnerMargins.Left, yearView.Header.ClientRectangle.Y + yearView.Header.ClientRectangle.Height + yearDatas[i].InnerMargins.Top, yearView.ClientRectangle.Width - yearDatas[i].InnerMargins.Left - yearDatas[i].InnerMargins.Right, yearView.ClientRectangle.Height - yearView.Header.ClientRectangle.Height - yearDatas[i].InnerMargins.Top - yearDatas[i].InnerMargins.Bottom);
				yearContentRectangle.Offset(yearView.Location);
				lstContentsRectangle.Add(yearContentRectangle);
			}
		}

		/// <summary>
		/// Gets the header snapshot images.
		/// </summary>
		/// <returns></returns>
		List<Bitmap> GetHeaderSnapshotImages() {
			// Renders each month header into its own bitmap sized to the header rectangle. The
			// loop stops at the first month whose header is empty, so the list can be shorter than
			// the month count. The list is empty when headers are hidden. The caller owns the
			// bitmaps.
			List<Bitmap> arrImage = new List<Bitmap>();
			if (Data.ShowHeader) {
				CalendarData.MonthDataCollection monthDatas = Data.MonthDatas;
				for (int i = 0; i < monthDatas.Count; i++) {
					MonthView monthView = GetMonthView(monthDatas[i]);
					Rectangle[] rects = monthDatas[i].RectanglesInView(monthView.ClientRectangle, RectangleFlags.All);
					Rectangle headerRectangle = rects[0];
					if (rects[0].Width != 0 && rects[0].Height != 0) {
						Bitmap bmp = new Bitmap(headerRectangle.Width, headerRectangle.Height);
						Graphics32 g32Header = Graphics32.FromImage(bmp);
						// Clipping to the whole bitmap gives DrawTitle a defined drawing area,
						// with rectangle 0 mapped to the bitmap's origin.
						g32Header.SetClip(new Rectangle(Point.Empty, new Size(bmp.Width, bmp.Height)));
						GrapeCity.Win.Drawing.Font32 font;
						GrapeCity.Win.Calendar.Style style = monthDatas[i].GetHeaderStyle(true, out font);
						monthDatas[i].DrawTitle(g32Header, style, font, rects[0], rects[1], rects[2]
							, rects[4], rects[5], 0, false);
						font.Dispose();
						g32Header.Dispose();
						arrImage.Add(bmp);
					}
					else {
						break;
					}
				}
			}
			return arrImage;
		}

		/// <summary>
		/// Gets the background image.
		/// </summary>
		/// <param name="innerRectangle">The inner rectangle.</param>
		/// <returns></returns>
		Bitmap GetBackgroundImage(Rectangle innerRectangle) {
			// Produces a bitmap sized to innerRectangle, filled with the back colour unless it is
			// Color.Empty, and then overlaid with the background image.
			Bitmap bitmap = null;
			bitmap = new Bitmap(innerRectangle.Width, innerRectangle.Height);
			Graphics32 g32 = Graphics32.FromImage(bitmap);
			g32.SetClip(new Rectangle(Point.Empty, new Size(innerRectangle.Width, innerRectangle.Height)));
			if (Data.BackColor != Color.Empty) {
				g32.FillRectangle(Data.BackColor, g32.ClipBound);
			}
			if (Data.BackgroundImage != null) {
				// The image layout is computed against the view's ClientRectangle, and the clip
				// set above limits it to the bitmap.
				GrapeCity.Win.Drawing.ImageHelper.Draw(g32, Data.BackgroundImage, ClientRectangle, Data.BackgroundImageLayout);
			}
			g32.Dispose();
			return bitmap;
		}

		/// <summary>
		/// Gets the count of the frame.
		/// </summary>
		/// <returns></returns>
		int GetFrameCount() {
			// The base frame count is divided by the integer square root of the number of calendar
			// cells, so larger grids animate with fewer frames. For a 3x4 grid, sqrt(12)≈3.46
			// truncates to 3, which gives a third of the base count.
			int frameCount = ANIMATION_FRAMECOUNT;
			int totalViewElementCount = Data.CalendarDimensions.Width * Data.CalendarDimensions.Height;
			return frameCount / (int)Math.Pow(totalViewElementCount, 0.5);
		}

		/// <summary>
		/// Draws the animation.
		/// </summary>
		/// <param name="oldSnapshot">The old snapshot.</param>
		/// <param name="newSnapshot">The new snapshot.</param>
		/// <param name="regions">The regions.</param>
		/// <param name="reverse">if set to <c>true</c> [reverse].</param>
		void DrawAnimation(ViewAnimationSnapshot oldSnapshot, ViewAnimationSnapshot newSnapshot, RegionSnapshot regions, bool reverse) {
			// Plays a scroll animation by painting frames straight onto the container window. This
			// method takes ownership of both snapshots and disposes them after the frames are
			// shown.
			if (regions.LstContentsRectangle.Count < 1) {
				return;
			}
			ViewContainer container = Container;
			if (container == null) {
				return;
			}

			// Forces normal drawing for the duration of the frames; the saved mode is restored
			// after the loop.
			CalendarDrawMode drawMode = Data.DrawMode;
			Data.DrawMode = CalendarDrawMode.Normal;

			// Draws directly on the container's window handle, clipped to the inner calendar area,
			// instead of waiting for a paint cycle.
			using (Graphics g = Graphics.FromHwnd(container.Handle)) {
				g.SetClip(regions.InnerRectangle);
				int frameCount = GetFrameCount();
				// The per-frame step divides the first content width over the remaining frames,
				// with a minimum of 1. Example: width 210 and 8 frames give 30.
				int perMoveOffset = regions.LstContentsRectangle[0].Width / (frameCount - 1);
				if (!(perMoveOffset > 0)) {
					perMoveOffset = 1;
				}

				// In a ColorMatrix, Matrix33 scales alpha; these two matrices drive the header
				// cross-fade.
				System.Drawing.Imaging.ColorMatrix oldSnapshotColorMatrix = new System.Drawing.Imaging.ColorMatrix();
				System.Drawing.Imaging.ImageAttributes oldSnapshotHeaderAttribute = new System.Drawing.Imaging.ImageAttributes();
				System.Drawing.Imaging.ColorMatrix newSnapshotColorMatrix = new System.Drawing.Imaging.ColorMatrix();
				System.Drawing.Imaging.ImageAttributes newSnapshotHeaderAttribute = new System.Drawing.Imaging.ImageAttributes();
				oldSnapshotColorMatrix.Matrix33 = 1f;
				newSnapshotColorMatrix.Matrix33 = 0f;

				for (int i = 0; i < frameCount; i++) {
					int moveOffset = i * perMoveOffset;
					if (i == frameCount - 1) {
						// The last frame uses the full width so the new page lands exactly in
						// place whatever the rounding of the step.
						moveOffset = regions.LstContentsRectangle[0].Width;
					}
					Bitmap bitmap = DrawContentsWithBackgroundByScroll(oldSnapshot, newSnapshot, regions, moveOffset, reverse);
					// Painting the frame bitmap through the union of content rectangles keeps it
					// off the headers, which are faded separately below.
					Region region = new Region();
					region.MakeEmpty();
					for (int j = 0; j < regions.LstContentsRectangle.Count; j++) {
						region.Union(regions.LstContentsRectangle[j]);
					}
					if (bitmap != null) {
						// The window clip is saved and restored around the frame draw so the
						// header pass keeps the inner-rectangle clip.
						Region oldRegion = g.Clip;
						g.Clip = region;
						g.DrawImage(bitmap, Point.Empty);
						g.Clip = oldRegion;
						region.Dispose();
						bitmap.Dispose();
					}
					// Each header is composed in a buffer over its rectangle and shown with Render
					// in one step. The old image fades from full to zero alpha and the new one
					// from zero to full. Example: with 5 frames at i=1, the old header is drawn at
					// 0.75 and the new one at 0.25.
					for (int j = 0; j < regions.LstContentsRectangle.Count; j++) {
						if (regions.LstHeaderRectangle != null && regions.LstHeaderRectangle.Count > j) {
							BufferedGraphics bufferedGraphics = BufferedGraphicsManager.Current.Allocate(g, regions.LstHeaderRectangle[j]);
							bufferedGraphics.Graphics.FillRectangle(SystemBrushes.Control, regions.LstHeaderRectangle[j]);

							oldSnapshotColorMatrix.Matrix33 = (float)(frameCount - 1 - i) / (float)(frameCount - 1);
							oldSnapshotHeaderAttribute.SetColorMatrix(oldSnapshotColorMatrix);
							bufferedGraphics.Graphics.DrawImage(oldSnapshot.LstHeaderBmp[j], regions.LstHeaderRectangle[j], 0, 0,
								regions.LstHeaderRectangle[j].Width, regions.LstHeaderRectangle[j].Height,
								GraphicsUnit.Pixel, oldSnapshotHeaderAttribute);

							newSnapshotColorMatrix.Matrix33 = (float)i / (float)(frameCount - 1);
							newSnapshotHeaderAttribute.SetColorMatrix(newSnapshotColorMatrix);
							bufferedGraphics.Graphics.DrawImage(newSnapshot.LstHeaderBmp[j], regions.LstHeaderRectangle[j], 0, 0,
								regions.LstHeaderRectangle[j].Width, regions.LstHeaderRectangle[j].Height,
								GraphicsUnit.Pixel, newSnapshotHeaderAttribute);
							bufferedGraphics.Render();
							bufferedGraphics.Dispose();
						}
					}
				}
			}

			// After the last frame, the draw mode is restored and the snapshots are released. The
			// whole view area is invalidated so a normal paint replaces the animation frames.
			Data.DrawMode = drawMode;
			oldSnapshot.Dispose();
			newSnapshot.Dispose();
			container.Invalidate(new Rectangle(Point.Empty, Size), false);
		}

		/// <summary>
		/// Gets the current region snapshot.
		/// </summary>
		/// <param name="calendarType">Type of the calendar.</param>
		/// <returns></returns>
		RegionSnapshot GetCurrentRegionSnapshot(CalendarType calendarType) {
			// Captures the layout used by the animation. The inner rectangle is reduced by the
			// scroll bar and, if shown, by the today legend's height. The header and content
			// rectangles come from the month or year items to match the calendar type.
			List<Rectangle> lstContentsRectangle;
			List<Rectangle> lstHeaderRectangle;
			Rectangle innerRectangle;
			if (calendarType == CalendarType.MonthDay) {
				innerRectangle = GetInnerRectangle(CalendarType.MonthDay);
			}
			else {
				innerRectangle = GetInnerRectangle(CalendarType.YearMonth);
			}
			innerRectangle = GetInnerRectangleWithoutScrollBar(innerRectangle);
			if (Data.ShowToday) {
				innerRectangle.Height -= Data.TodayLegend.PreferredHeight;
			}
			if (calendarType == CalendarType.MonthDay) {
				GetHeaderAndContentRectangles(Data.MonthDatas, out lstContentsRectangle, out lstHeaderRectangle);
			}
			else {
				GetHeaderAndContentRectangles(Data.YearDatas, out lstContentsRectangle, out lstHeaderRectangle);
			}

			return new RegionSnapshot(lstContentsRectangle, lstHeaderRectangle, innerRectangle);
		}
		#endregion

		#region Data
		/// <summary>
		/// Updates the selected date.
		/// </summary>
		/// <param name="selectDates">The select dates.</param>
		/// <param name="act">The act.</param>
		protected virtual void UpdateSelectedDate(DateTime[] selectDates, System.ComponentModel.CollectionChangeAction act) {
			// A null array does nothing. NeedDirectDraw stays true while the selection is being
			// changed.
			if (selectDates == null) return;

            NeedDirectDraw = true;
			// Single selection takes the first date. An empty array or a value the setter rejects
			// leaves the method through the catch.
			if (Data.SelectionMode == SelectionMode.One) {
				try {
					Data.SelectedDate = selectDates[0];
				}
				catch {
					return;
				}
			}
			else if (Data.SelectionMode == SelectionMode.MultiSimple) {
				// The first multi-selection creates the collection with the configured maximum and
				// adds every date, whatever the action.
				if (Data.Selections == null) {
					Data.Selections = new SelectionCollection();
					Data.Selections.MaxCount = Data.MaxSelectionCount;
					Data.Selections.AddRange(selectDates);
				}
				else {
                    // Row or column selection adds or removes the whole range according to the
                    // action.
                    if (RowSeleting || ColumnSelecting) {
						if (act == System.ComponentModel.CollectionChangeAction.Add) {
							Data.Selections.AddRange(selectDates);
						}
						else if (act == System.ComponentModel.CollectionChangeAction.Remove) {
							Data.Selections.RemoveRange(selectDates);
						}
					} else {
						// Otherwise each date missing from the selection is added whatever the
						// action, and a date already present is removed only for Remove.
						for (int i = 0; i < selectDates.Length; i++) {
							int findIndex = Data.Selections.FindSameDate(selectDates[i].Year, selectDates[i].Month, selectDates[i].Day);
							if (findIndex < 0) {
								Data.Selections.Add(selectDates[i]);
							}
							else {
								if (act == System.ComponentModel.CollectionChangeAction.Remove) {
									Data.Selections.RemoveAt(findIndex);
								}
							}
						}
					}
				}
			}
			else if (Data.SelectionMode == SelectionMode.MultiRich) {
				if (Data.Selections == null) {
					Data.Selections = new SelectionCollection();
					Data.Selections.MaxCount = Data.MaxSelectionCount;
					Data.Selections.AddRange(selectDates);
				}
				else {
					// Rich mode: Add appends all dates. Remove toggles each date, removing it if
					// present and adding it if absent.
					if (act == System.ComponentModel.CollectionChangeAction.Add)
						Data.Selections.AddRange(selectDates);
					else if (act == System.ComponentModel.CollectionChangeAction.Remove) {
						for (int i = 0; i < selectDates.Length; i++) {
							if ((Data.Selections.FindSameDate(selectDates[i].Year, selectDates[i].Month, selectDates[i].Day)) != -1)
								Data.Selections.Remove(selectDates[i]);
							else
								Data.Selections.Add(selectDates[i]);
						}
					}
					else if (act == System.ComponentModel.CollectionChangeAction.Refresh) {
						// Refresh replaces the collection only when the contents differ. With
						// equal counts both are sorted, and the day-by-day comparison stops at the
						// first mismatch; the sort reorders the caller's array. Different counts
						// replace the collection at once.
						if (selectDates.Length == Data.Selections.Count) {
							Array.Sort(selectDates);
							Data.Selections.Sort();
							for (int i = 0; i < selectDates.Length; i++) {
								if (selectDates[i].Year != Data.Selections[i].Year || selectDates[i].Month != Data.Selections[i].Month
									|| selectDates[i].Day != Data.Selections[i].Day) {
									Data.Selections.RefreshCollection(selectDates);
									break;
								}
							}
						}
						else {
							Data.Selections.RefreshCollection(selectDates);
						}
					}
				}
			}
            NeedDirectDraw = false;
		}

		/// <summary>
		/// Shifts the first visible month by scrollCount months and clamps the range to MinDate and
		/// MaxDate. Example: beginning at 2020/11 with scrollCount 3, 11+3=14 passes 12, giving
		/// 2021/2. With scrollCount -14, C#'s remainder is -2, so 11-2=9 stays in range and
		/// -14/12=-1 gives 2019/9.
		/// </summary>
		void ScrollInMonthLevel(int scrollCount, bool autoUpdateFocusDate) {
			int beginYear, beginMonth, endYear, endMonth;
			Data.MonthDatas.GetDateRange(out beginYear, out beginMonth, out endYear, out endMonth);

			int targetBeginYear;
			int targetBeginMonth;
			if (beginMonth + scrollCount % 12 > 12 || beginMonth + scrollCount % 12 < 1) {
				targetBeginYear = beginYear + scrollCount / 12 + (scrollCount > 0 ? 1 : -1);
				targetBeginMonth = beginMonth + scrollCount % 12 + (scrollCount > 0 ? -12 : 12);
			} else {
				targetBeginYear = beginYear + scrollCount / 12;
				targetBeginMonth = beginMonth + scrollCount % 12;
			}

			int targetEndYear;
			int targetEndMonth;
			// The end month wraps into the next year at most once; for example, 12 months
			// beginning at 2021/2 end at 2022/1.
			if (targetBeginMonth + Data.MonthDatas.Count - 1 > 12) {
				targetEndYear = targetBeginYear + 1;
				targetEndMonth = targetBeginMonth + Data.MonthDatas.Count - 1 - 12;
			} else {
				targetEndYear = targetBeginYear;
				targetEndMonth = targetBeginMonth + Data.MonthDatas.Count - 1;
			}

			// A twelve-month layout that does not start in January is anchored on its end. An end
			// before MinDate moves to MinDate's year, one year later if its month precedes
			// MinDate's, and the begin is worked back from it. A begin past MaxDate has its year
			// pulled back.
			if (Data.MonthDatas.Count == 12 && Data.FirstMonthInView != GrapeCity.Win.Calendar.FirstMonthInView.Jan) {
				if (targetEndYear < Data.MinDate.Year || (targetEndYear == Data.MinDate.Year && targetEndMonth < Data.MinDate.Month)) {
					targetEndYear = Data.MinDate.Year;
					if (targetEndMonth < Data.MinDate.Month) targetEndYear++;

					if (targetEndMonth - (Data.MonthDatas.Count - 1) < 1) {
						targetBeginYear = targetEndYear - 1;
						targetBeginMonth = targetEndMonth - (Data.MonthDatas.Count - 1) + 12;
					}
					else {
						targetBeginYear = targetEndYear;
						targetBeginMonth = targetEndMonth - (Data.MonthDatas.Count - 1);
					}
				}

				if (targetBeginYear > Data.MaxDate.Year || (targetBeginYear == Data.MaxDate.Year && targetBeginMonth > Data.MaxDate.Month)) {
					targetBeginYear = Data.MaxDate.Year;
					if (targetBeginMonth > Data.MaxDate.Month) targetBeginYear--;
				}
			}
			else {
				// Other layouts clamp the end to MaxDate's month and work the begin back from it,
				// then clamp the begin up to MinDate's month.
				if (targetEndYear > Data.MaxDate.Year || (targetEndYear == Data.MaxDate.Year && targetEndMonth > Data.MaxDate.Month)) {
					targetEndYear = Data.MaxDate.Year;
					targetEndMonth = Data.MaxDate.Month;

					if (targetEndMonth - (Data.MonthDatas.Count - 1) < 1) {
						targetBeginYear = targetEndYear - 1;
						targetBeginMonth = targetEndMonth - (Data.MonthDatas.Count - 1) + 12;
					}
					else {
						targetBeginYear = targetEndYear;
						targetBeginMonth = targetEndMonth - (Data.MonthDatas.Count - 1);
					}
				}

				if (targetBeginYear < Data.MinDate.Year || (targetBeginYear == Data.MinDate.Year && targetBeginMonth < Data.MinDate.Month)) {
					targetBeginYear = Data.MinDate.Year;
					targetBeginMonth = Data.MinDate.Month;
				}
			}

			// Nothing changes unless the first month moved. Each month item then receives
			// consecutive months starting at the target.
			if (targetBeginYear != beginYear || targetBeginMonth != beginMonth) {
				for (int i = 0; i < Data.MonthDatas.Count; i++) {
					Data.MonthDatas[i].Year = targetBeginYear;
					Data.MonthDatas[i].Month = targetBeginMonth;
					if (targetBeginMonth + 1 > 12) {
						targetBeginYear++;
						targetBeginMonth = targetBeginMonth + 1 - 12;
					}
					else targetBeginMonth += 1;
				}
				// The scroll bar is refreshed only for navigators that show buttons or a scroll
				// bar.
				if (Data.ShowNavigator == CalendarNavigators.Buttons || Data.ShowNavigator == CalendarNavigators.ScrollBar) {
					int minimum, pagesize, scrollUpArrowIndex, scrollDownArrowIndex, wholeItemCount;
					Data.MonthDatas.GenerateInformationForScrollBar(out minimum, out pagesize, out wholeItemCount, out scrollUpArrowIndex, out scrollDownArrowIndex);
					SetScrollBar(minimum, pagesize, scrollUpArrowIndex, scrollDownArrowIndex, wholeItemCount);
				}
				// The range is read back from the items. Years 0 and 10000 fall outside DateTime,
				// so they map to its first and last days.
				Data.MonthDatas.GetDateRange(out beginYear, out beginMonth, out endYear, out endMonth);
				DateTime beginDate = beginYear == 0 ? new DateTime(1, 1, 1) : new DateTime(beginYear, beginMonth, 1);
				DateTime endDate = endYear == 10000 ? new DateTime(9999, 12, 31) : new DateTime(endYear, endMonth, DateTime.DaysInMonth(endYear, endMonth));
				OnScrolled(new ScrolledEventArgs(beginDate, endDate));
				// When the focus date lies outside the new range, it moves by the same number of
				// months. If AddMonths leaves DateTime's range it throws, and the catch falls back
				// to MinDate or MaxDate depending on the scroll direction.
				if (autoUpdateFocusDate && (Data.FocusDate.Year < beginYear || (Data.FocusDate.Year == beginYear && Data.FocusDate.Month < beginMonth) ||
					Data.FocusDate.Year > endYear || (Data.FocusDate.Year == endYear && Data.FocusDate.Month > endMonth))) {
					DateTime targetDate;
					try {
						targetDate = Data.FocusDate.AddMonths(scrollCount);
					}
					catch {
						if (scrollCount < 0) targetDate = Data.MinDate;
						else targetDate = Data.MaxDate;
					}
					Data.MonthDatas.SetFocusDate(targetDate);
				}
			}
		}

		/// <summary>
		/// Scrolls the specified scroll level.
		/// </summary>
		/// <param name="scrollCount">The scroll count.</param>
		/// <param name="scrollLevel">The scroll level.</param>
		/// <param name="autoUpdateFocusDate">if set to <c>true</c> [automatic update focus date].</param>
		/// <param name="leadByZoomOrFocusDate">if set to <c>true</c> [lead by zoom focus date].</param>
		protected virtual void Scroll(int scrollCount, CalendarUnitView.ScrollLevel scrollLevel, bool autoUpdateFocusDate, bool leadByZoomOrFocusDate) {
			// A zero count does nothing. A month-level scroll without animation, or one led by
			// zoom or focus date, updates the data and redraws each month view at once.
			if (scrollCount == 0) return;
			if (scrollLevel == CalendarUnitView.ScrollLevel.Month) {
				if (leadByZoomOrFocusDate || !SupportsScrollAnimation()) {
					ScrollInMonthLevel(scrollCount, autoUpdateFocusDate);
					for (int i = 0; i < Data.MonthDatas.Count; i++)
						GetMonthView(Data.MonthDatas[i]).Draw(ClientRectangle);
				}
				else {
					// The old snapshot and the region layout must be captured before
					// ScrollInMonthLevel changes the data, and the new snapshot right after it. A
					// negative count animates in reverse.
					ViewAnimationSnapshot oldMonthDatas = SaveSnapShot();
					RegionSnapshot regions = GetCurrentRegionSnapshot(CalendarType.MonthDay);
					ScrollInMonthLevel(scrollCount, autoUpdateFocusDate);
					ViewAnimationSnapshot newMonthDatas = SaveSnapShot();
					bool reverse = scrollCount < 0 ? true : false;
					DrawAnimation(oldMonthDatas, newMonthDatas, regions, reverse);
				}
				SetCorrectFocus();
			}
			else {
				if (scrollLevel == CalendarUnitView.ScrollLevel.Year) {
					// Year-level scrolls pass true as the last argument when the calendar type has
					// changed or the scroll is led by zoom or focus date; levels other than Month
					// and Year do nothing.
					if (_calendarTypeChanged || leadByZoomOrFocusDate) {
						ScrollInYearLevel(scrollCount, autoUpdateFocusDate, true);
					} else {
						ScrollInYearLevel(scrollCount, autoUpdateFocusDate, false);
					}
				}
			}
		}

		/// <summary>
		/// Sets the correct focus.
		/// </summary>
		protected virtual void SetCorrectFocus() {
			// If any child view holds focus, focus moves to the default focused view once; when no
			// child is focused, focus is left unchanged.
			for (int i = 0; i < Childs.Count; i++) {
				if (Childs[i].Focused) {
					BaseView view = GetDefaultFocusedView();
					if (view != null) {
						view.Focus();
					}
					break;
				}
			}
		}
		#endregion
	}
}
