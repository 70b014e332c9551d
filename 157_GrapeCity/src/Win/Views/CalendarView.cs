/*
 * Manages the year-grid child views of a calendar control, switches it between its month-day and
 * year-month layouts, and animates that switch with a zoom and cross-fade. Year views are created
 * per year data item, and their click events are re-raised by this view; they are found again by
 * reference identity when removed. OnCalendarTypeChanged hides one set of child views and shows
 * the other. It then copies the date range, selection, focus and first month from the old data set
 * to the new one, scrolls so the focused item keeps its slot, and rebuilds the scrollbar. Layout
 * helpers derive the inner drawing rectangle from the border, bevel and navigator sizes.
 * DrawZoomAnimation paints frames straight onto the container window, moving the focused item
 * between its year-grid cell and the full content area while fading one snapshot out and the other
 * in.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using GrapeCity.Win.Drawing;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// Represents a CalendarView.
    /// </summary>
    internal partial class CalendarView : BaseView
    {
        /// <summary>
        /// Returns a YearView of the specified YearData.
        /// </summary>
        /// <param name="yearData"></param>
        /// <returns></returns>
        public YearView GetYearView(CalendarData.YearDataCollection.YearData yearData)
        {
            // A null argument returns null without scanning the children.
            if (yearData == null)
            {
                return null;
            }
            // Linear scan that matches by reference identity, not Equals, so an equal but distinct
            // YearData instance is not found. The cast assumes that any child holding a YearData
            // is a YearView.
            for (int i = 0; i < this.Childs.Count; i++)
            {
                if (Object.ReferenceEquals(yearData, this.Childs[i].Data))
                {
                    return (YearView)this.Childs[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Adds a YearView.
        /// </summary>
        /// <param name="data"></param>
        /// <rdoc-internal/>
        protected virtual void AddYearView(CalendarData.YearDataCollection.YearData data)
        {
            // Nothing is created for null data or when the calendar is not in YearMonth mode, so
            // year data added in MonthDay mode gets no view here.
            if (data == null ||
                this.Data.CalendarType != Calendar.CalendarType.YearMonth)
            {
                return;
            }

            YearView view = new YearView();
            view.Data = data;
            // The view joins Childs before AutoSize is copied from this view, and its two date
            // events are then routed through the handlers below.
            this.Childs.Add(view);
            view.AutoSize = this.AutoSize;
            // These subscriptions are undone in RemoveYearView. Removing with a new delegate
            // instance works because delegates compare equal by target and method.
            view.ClickDate += new Calendar.ClickDateEventHandler(this.YearViewClickDate);
            view.DoubleClickDate += new Calendar.ClickDateEventHandler(this.YearViewDoubleClickDate);
        }

        /// <summary>
        /// Removes a YearView.
        /// </summary>
        /// <param name="data"></param>
        /// <rdoc-internal/>
        protected virtual void RemoveYearView(CalendarData.YearDataCollection.YearData data)
        {
            // Unknown or null data finds no view, and the call then does nothing.
            YearView view = GetYearView(data);
            if (view != null)
            {
                view.ClickDate -= new Calendar.ClickDateEventHandler(this.YearViewClickDate);
                view.DoubleClickDate -= new Calendar.ClickDateEventHandler(this.YearViewDoubleClickDate);
                this.Childs.Remove(view);
            }
        }

        #region Event Handler

        /// <summary>
        /// Re-raises a child's click through this view's OnClickDate, so listeners on the calendar
        /// see clicks from any year view; the original sender is dropped.
        /// </summary>
        private void YearViewClickDate(object sender, Calendar.ClickDateEventArgs e)
        {
            OnClickDate(e);
        }

        private void YearViewDoubleClickDate(object sender, Calendar.ClickDateEventArgs e)
        {
            OnDoubleClickDate(e);
        }

        #endregion

        /// <summary>
        /// Raises the calendar view type changed event of this CalendarView.
        /// </summary>
        public void OnCalendarTypeChanged()
        {
            // This flag stays set for the whole switch and is cleared only at the very end.
            // SuspendLayout pairs with ResumeLayout and BeginChangeCalendarType pairs with
            // EndChangeCalendarType further down.
            this._calendarTypeChanged = true;
            this.SuspendLayout();
            this.BeginChangeCalendarType();
            int oldFocusIndex = 0;

            // Data already reports the new type here. In this branch the month data is the source
            // and the year data is the destination; the other branch mirrors this.
            if (this.Data.CalendarType == Calendar.CalendarType.YearMonth)
            {
                // The position of the old focus among the month items. The second Scroll uses it
                // so that the new focused item lands on the same index: old 2 and new 0 give
                // Scroll(-2).
                oldFocusIndex = this.Data.MonthDatas.IndexOf(this.Data.MonthDatas.FocusDate);
                // The focus is captured before CancelOperation and the view swap, so the
                // destination can be set from the pre-switch focus.
                Calendar.DateTimeEx nowFocusDate = (Calendar.DateTimeEx)this.Data.MonthDatas.FocusDate;
                CancelOperation();
                // Hide all MonthViews
                for (int i = 0; i < this.Data.MonthDatas.Count; i++)
                {
                    this.HideMonthView(this.Data.MonthDatas[i]);
                }
                // Show all YearViews
                for (int i = 0; i < this.Data.YearDatas.Count; i++)
                {
                    this.ShowYearView(this.Data.YearDatas[i]);
                }
                this.Data.YearDatas.MaxDate = this.Data.MonthDatas.MaxDate;
                this.Data.YearDatas.MinDate = this.Data.MonthDatas.MinDate;
                // A null selected date stays null. Otherwise a new DateTimeEx is built from
                // BaseDate, so the two data sets hold separate objects.
                this.Data.YearDatas.Selector.InternalSetSelectedDate(this.Data.MonthDatas.SelectedDate == null
                    ? null
                    : new Calendar.DateTimeEx(this.Data.MonthDatas.SelectedDate.BaseDate));
                // The source selections are copied into an array of exactly their count, and that
                // snapshot is handed to the destination collection.
                DateTime[] selections = new DateTime[this.Data.MonthDatas.Selections.Count];
                this.Data.MonthDatas.Selections.CopyTo(selections);
                this.Data.YearDatas.Selector.Selections.RefreshCollection(selections);
                // The year selector's old focus is read before it is overwritten, so
                // GetScrollDistance can measure from the old focus date to the new one. The first
                // Scroll moves the year view by that distance at year level.
                DateTime oldFocusDate = this.Data.YearDatas.Selector.FocusedItem;
                this.Data.YearDatas.Selector.InternalSetFocusedItem(nowFocusDate.BaseDate);
                CalendarUnitView.ScrollLevel level = CalendarUnitView.ScrollLevel.Year;
                int scrollDistance = this.GetScrollDistance(oldFocusDate, (DateTime)nowFocusDate);
                this.Scroll(scrollDistance, level, false, false);
                // FirstMonthInView is copied only after the distance scroll. The second scroll
                // then corrects by the index difference, with its last argument true.
                this.Data.YearDatas.Selector.FirstMonthInView = this.Data.MonthDatas.FirstMonthInView;
                int newFocusIndex = this.Data.YearDatas.IndexOf(this.Data.YearDatas.Selector.FocusedItem);
                this.Scroll(newFocusIndex - oldFocusIndex, CalendarUnitView.ScrollLevel.Year, false, true);

                // Scrollbar values are regenerated only when a Buttons or ScrollBar navigator is
                // shown; other navigator settings skip this.
                if (this.Data.ShowNavigator == Calendar.CalendarNavigators.Buttons ||
                    this.Data.ShowNavigator == Calendar.CalendarNavigators.ScrollBar)
                {
                    // Set scrollbar information
                    int maximum;
                    int minimum;
                    int value;
                    int largeChange;
                    int smallChange;
                    // The generator's out parameters come in a different order from SetScrollBar's
                    // parameters (value is last there). Arguments are matched by name, so keep
                    // this mapping when editing either call.
                    this.Data.YearDatas.GenerateInformationForScrollBar(out maximum, out minimum, out value, out largeChange, out smallChange);
                    this.SetScrollBar(maximum, minimum, largeChange, smallChange, value);
                }
            }
            else if (this.Data.CalendarType == Calendar.CalendarType.MonthDay)
            {
                // The old focus index is taken from the year selector's focused item, mirroring
                // the month lookup in the other branch.
                oldFocusIndex = this.Data.YearDatas.IndexOf(this.Data.YearDatas.Selector.FocusedItem);
                Calendar.DateTimeEx nowFocusDate = (Calendar.DateTimeEx)this.Data.YearDatas.Selector.FocusedItem;
                // Only the year selector's pending selection is cancelled here, whereas the other
                // branch calls CancelOperation.
                this.Data.YearDatas.Selector.CancelSelecting();
                // Hide all YearViews
                for (int i = 0; i < this.Data.YearDatas.Count; i++)
                {
                    this.HideYearView(this.Data.YearDatas[i]);
                }
                // Show all MonthViews
                for (int i = 0; i < this.Data.MonthDatas.Count; i++)
                {
                    this.ShowMonthView(this.Data.MonthDatas[i]);
                }
                this.Data.MonthDatas.MaxDate = this.Data.YearDatas.MaxDate;
                this.Data.MonthDatas.MinDate = this.Data.YearDatas.MinDate;
                this.Data.MonthDatas.InternalSetSelectedDate(this.Data.YearDatas.Selector.SelectedDate == null
                    ? null
                    : new Calendar.DateTimeEx(this.Data.YearDatas.Selector.SelectedDate.BaseDate));
                DateTime[] selections = new DateTime[this.Data.YearDatas.Selector.Selections.Count];
                this.Data.YearDatas.Selector.Selections.CopyTo(selections);
                this.Data.MonthDatas.Selections.RefreshCollection(selections);
                // The month focus is assigned directly from the captured date. Unlike the year
                // branch, there is no distance-based scroll before the index correction.
                this.Data.MonthDatas.FocusDate = (DateTime)nowFocusDate;
                this.Data.MonthDatas.FirstMonthInView = this.Data.YearDatas.Selector.FirstMonthInView;
                // 12.0J fiscalで、Monthが12ヶ月分表示されている場合、Scrollしない
                if (this.Data.FirstMonthInView == Calendar.FirstMonthInViewSetting.FirstMonth || this.Data.MonthDatas.Count != 12)
                {
                    int newFocusIndex = this.Data.MonthDatas.IndexOf(this.Data.MonthDatas.FocusDate);
                    this.Scroll(newFocusIndex - oldFocusIndex, CalendarUnitView.ScrollLevel.Month, false, true);
                }

                // The same scrollbar rebuild as the year branch, with the values taken from the
                // month data.
                if (this.Data.ShowNavigator == Calendar.CalendarNavigators.Buttons ||
                    this.Data.ShowNavigator == Calendar.CalendarNavigators.ScrollBar)
                {
                    // Set scrollbar information
                    int maximum;
                    int minimum;
                    int value;
                    int largeChange;
                    int smallChange;
                    this.Data.MonthDatas.GenerateInformationForScrollBar(out maximum, out minimum, out value, out largeChange, out smallChange);
                    this.SetScrollBar(maximum, minimum, largeChange, smallChange, value);
                }
            }

            // Keyboard focus is moved, and DelayChangeCalendarType is called, only when the
            // container currently has focus; otherwise both are skipped.
            if (this.Container != null && this.Container.Focused)
            {
                this.GetDefaultFocusedView().Focus();
                this.Data.DelayChangeCalendarType();
            }
            // Runs after either branch, and also when the type is neither value and both branches
            // were skipped.
            this.SetOriginalSelectedDateAfterChangeCalendarType();
            this.EndChangeCalendarType();
            this.ResumeLayout();
            // Repaints the whole client area after layout resumes, so stale views from the
            // previous type are drawn over.
            this.Refresh(this.ClientRectangle, false, true, true);
            this._calendarTypeChanged = false;
        }

        /// <summary>
        /// Returns 0 unless UseControlStyle is set. The style comes from the month data when the
        /// type is YearMonth and from the year data otherwise.
        /// </summary>
        private int GetBevelWidth(Calendar.CalendarType calendarType)
        {
            int bevelWidth;
            if (this.Data.UseControlStyle)
            {
                Calendar.Style controlStyle = (calendarType == Calendar.CalendarType.YearMonth)
                                        ? this.Data.MonthDatas.GetControlStyle()
                                        : this.Data.YearDatas.GetControlStyle();

                // A negative bevel width is used by magnitude, so -3 and 3 both reserve 3 pixels
                // per side.
                bevelWidth = (controlStyle.Bevel.Width < 0)
                                    ? -controlStyle.Bevel.Width
                                    : controlStyle.Bevel.Width;
            }
            else
            {
                bevelWidth = 0;
            }

            return bevelWidth;
        }

        /// <summary>
        /// Picks the same data set as GetBevelWidth and uses the data's own BorderStyle when
        /// control styles are off. In both paths, a Fixed3D border drawn with the XP theme counts
        /// as 1 pixel instead of 2.
        /// </summary>
        private int GetBorderWidth(GrapeCity.Win.Calendar.CalendarType calendarType)
        {
            // #141731 BorderStyle off:0,2D:1,3D:2
            int borderWidth;

            if (this.Data.UseControlStyle)
            {
                Calendar.Style controlStyle = (calendarType == Calendar.CalendarType.YearMonth)
                                        ? this.Data.MonthDatas.GetControlStyle()
                                        : this.Data.YearDatas.GetControlStyle();

                borderWidth = (controlStyle.BorderStyle == BorderStyle.Fixed3D) ? 2
                   : (controlStyle.BorderStyle == BorderStyle.FixedSingle) ? 1
                   : 0;

                if (controlStyle.BorderStyle == BorderStyle.Fixed3D
                    && this.Data.RenderWithXPThemeStyle(this.IsThemeActived))
                {
                    borderWidth = 1;
                }

            }
            else
            {
                borderWidth = (this.Data.BorderStyle == BorderStyle.Fixed3D) ? 2
                   : (this.Data.BorderStyle == BorderStyle.FixedSingle) ? 1
                   : 0;

                if (this.Data.BorderStyle == BorderStyle.Fixed3D
                    && this.Data.RenderWithXPThemeStyle(this.IsThemeActived))
                {
                    borderWidth = 1;
                }

            }
            return borderWidth;
        }
        /// <summary>
        /// Removes the navigator strip from the rectangle. Top and Left also move the origin, while
        /// Bottom and Right only shrink it. For example, a 200x150 rectangle at (0,0) with a Top
        /// navigator and a 17-pixel scrollbar height becomes (0,17) 200x133.
        /// </summary>
        private Rectangle GetInnerRectangleWithoutScrollBar(Rectangle innerRectangle)
        {
            int offsetY = 0;
            int offsetX = 0;
            if (Data.ShowNavigator == Calendar.CalendarNavigators.Buttons ||
                Data.ShowNavigator == Calendar.CalendarNavigators.ScrollBar)
            {
                switch (Data.NavigatorOrientation)
                {
                    case Calendar.NavigatorOrientation.Top:
                        {
                            offsetY = ScrollBar.Height;
                            innerRectangle.Offset(0, offsetY);
                            break;
                        }
                    case Calendar.NavigatorOrientation.Bottom:
                        {
                            offsetY = ScrollBar.Height;
                            break;
                        }
                    case Calendar.NavigatorOrientation.Left:
                        {
                            offsetX = ScrollBar.Width;
                            innerRectangle.Offset(offsetX, 0);
                            break;
                        }
                    case Calendar.NavigatorOrientation.Right:
                        {
                            offsetX = ScrollBar.Width;
                            break;
                        }
                }
            }
            // With no Buttons or ScrollBar navigator, or an orientation outside the four cases,
            // both offsets stay 0 and the rectangle is returned unchanged.
            innerRectangle.Width -= offsetX;
            innerRectangle.Height -= offsetY;
            return innerRectangle;
        }
        /// <summary>
        /// Insets the client rectangle on every side by border plus bevel, without removing the
        /// navigator. For example, a 200x150 client area with border 2 and bevel 1 becomes (3,3)
        /// 194x144.
        /// </summary>
        private Rectangle GetInnerRectangle(Calendar.CalendarType calendarType)
        {
            Rectangle innerRectangle;

            int bevelWidth = GetBevelWidth(calendarType);
            int borderWidth = GetBorderWidth(calendarType);
            innerRectangle = Rectangle.Inflate(
                                        ClientRectangle,
                                        -borderWidth - bevelWidth,
                                        -borderWidth - bevelWidth
                                        );
            return innerRectangle;
        }

        /// <summary>
        /// Returns the focused month's 1-based position within the displayed year. For a calendar
        /// year this is just the month number.
        /// </summary>
        private int GetFiscalFocusItem()
        {
            int i = Data.FocusDate.Month;

            int istart = 0;

            if (Data.CalendarYear == Calendar.CalendarYear.Fiscal)
            {
                // istart is the zero-based index of the first fiscal month, and Default is treated
                // as April (3). For example, with an April start, February gives 2-3 = -1, which
                // wraps to 11, and April gives 1.
                switch (Data.FirstFiscalMonth)
                {
                    case Calendar.Months.January:
                        break;
                    case Calendar.Months.February:
                        istart = 1;
                        break;
                    case Calendar.Months.March:
                        istart = 2;
                        break;
                    case Calendar.Months.Default:
                    case Calendar.Months.April:
                        istart = 3;
                        break;
                    case Calendar.Months.May:
                        istart = 4;
                        break;
                    case Calendar.Months.June:
                        istart = 5;
                        break;
                    case Calendar.Months.July:
                        istart = 6;
                        break;
                    case Calendar.Months.August:
                        istart = 7;
                        break;
                    case Calendar.Months.September:
                        istart = 8;
                        break;
                    case Calendar.Months.October:
                        istart = 9;
                        break;
                    case Calendar.Months.November:
                        istart = 10;
                        break;
                    case Calendar.Months.December:
                        istart = 11;
                        break;
                }

                i -= istart;
                // Since istart is 0 to 11 and the month is 1 to 12, the wrap keeps the result
                // within 1 to 12.
                if (i <= 0)
                {
                    i += 12;
                }
            }

            return i;
        }

        /// <summary>
        /// Rectangle for one zoom frame, grown out of linesRectangle so the focused item keeps its
        /// place in a 3-column by 4-row grid. Column is (i-1)%3: the left column keeps its left
        /// edge, the right column keeps its right edge, and the middle column grows one item width
        /// each way. Row is (i-1)/3: row r moves its top up by r item heights.
        /// </summary>
        private Rectangle GetAnimationZoomedBounds(
            Rectangle linesRectangle, int bigRectWidth, int frameIndex, int frameCount, int bigRectHeight, bool Year2Month)
        {

            Rectangle rect;
            int iframeIndex = frameIndex;
            // When shrinking, the frame index is reversed so the same growth formulas run
            // backwards. With 10 frames, frame 2 uses index 7.
            if (!Year2Month) iframeIndex = frameCount - frameIndex - 1;

            int i = GetFiscalFocusItem();

            int left = 0;
            int top = 0;
            int right = 0;
            int bottom = 0;

            switch (i)
            {
                case 1:
                    left = linesRectangle.Left;
                    top = linesRectangle.Top;
                    // Integer arithmetic multiplies before dividing, so the rectangle reaches its
                    // full growth only at the last index. With an extra width of 90 and 10 frames,
                    // index 3 adds 90*3/9 = 30.
                    right = linesRectangle.Right + (bigRectWidth - linesRectangle.Width) * iframeIndex / (frameCount - 1);
                    bottom = linesRectangle.Bottom + (bigRectHeight - linesRectangle.Height) * iframeIndex / (frameCount - 1);
                    break;
                case 2:
                    left = linesRectangle.Left - linesRectangle.Width * iframeIndex / (frameCount - 1);
                    top = linesRectangle.Top;
                    right = linesRectangle.Right + linesRectangle.Width * iframeIndex / (frameCount - 1);
                    bottom = linesRectangle.Bottom + (bigRectHeight - linesRectangle.Height) * iframeIndex / (frameCount - 1);
                    break;
                case 3:
                    left = linesRectangle.Left - (bigRectWidth - linesRectangle.Width) * iframeIndex / (frameCount - 1);
                    top = linesRectangle.Top;
                    right = linesRectangle.Right;
                    bottom = linesRectangle.Bottom + (bigRectHeight - linesRectangle.Height) * iframeIndex / (frameCount - 1);
                    break;
                case 4:
                    left = linesRectangle.Left;
                    top = linesRectangle.Top - linesRectangle.Height * iframeIndex / (frameCount - 1);
                    right = linesRectangle.Right + (bigRectWidth - linesRectangle.Width) * iframeIndex / (frameCount - 1);
                    bottom = linesRectangle.Bottom + (bigRectHeight - 2 * linesRectangle.Height) * iframeIndex / (frameCount - 1);
                    break;
                case 5:
                    left = linesRectangle.Left - linesRectangle.Width * iframeIndex / (frameCount - 1);
                    top = linesRectangle.Top - linesRectangle.Height * iframeIndex / (frameCount - 1);
                    right = linesRectangle.Right + linesRectangle.Width * iframeIndex / (frameCount - 1);
                    bottom = linesRectangle.Bottom + (bigRectHeight - 2 * linesRectangle.Height) * iframeIndex / (frameCount - 1);
                    break;
                case 6:
                    left = linesRectangle.Left - (bigRectWidth - linesRectangle.Width) * iframeIndex / (frameCount - 1);
                    top = linesRectangle.Top - linesRectangle.Height * iframeIndex / (frameCount - 1);
                    right = linesRectangle.Right;
                    bottom = linesRectangle.Bottom + (bigRectHeight - 2 * linesRectangle.Height) * iframeIndex / (frameCount - 1);
                    break;
                case 7:
                    left = linesRectangle.Left;
                    top = linesRectangle.Top - 2 * linesRectangle.Height * iframeIndex / (frameCount - 1);
                    right = linesRectangle.Right + (bigRectWidth - linesRectangle.Width) * iframeIndex / (frameCount - 1);
                    bottom = linesRectangle.Bottom + (bigRectHeight - 3 * linesRectangle.Height) * iframeIndex / (frameCount - 1);
                    break;
                case 8:
                    left = linesRectangle.Left - linesRectangle.Width * iframeIndex / (frameCount - 1);
                    top = linesRectangle.Top - 2 * linesRectangle.Height * iframeIndex / (frameCount - 1);
                    right = linesRectangle.Right + linesRectangle.Width * iframeIndex / (frameCount - 1);
                    bottom = linesRectangle.Bottom + (bigRectHeight - 3 * linesRectangle.Height) * iframeIndex / (frameCount - 1);
                    break;
                case 9:
                    left = linesRectangle.Left - (bigRectWidth - linesRectangle.Width) * iframeIndex / (frameCount - 1);
                    top = linesRectangle.Top - 2 * linesRectangle.Height * iframeIndex / (frameCount - 1);
                    right = linesRectangle.Right;
                    bottom = linesRectangle.Bottom + (bigRectHeight - 3 * linesRectangle.Height) * iframeIndex / (frameCount - 1);
                    break;
                case 10:
                    left = linesRectangle.Left;
                    top = linesRectangle.Top - 3 * linesRectangle.Height * iframeIndex / (frameCount - 1);
                    right = linesRectangle.Right + (bigRectWidth - linesRectangle.Width) * iframeIndex / (frameCount - 1);
                    bottom = linesRectangle.Bottom;
                    break;
                case 11:
                    left = linesRectangle.Left - linesRectangle.Width * iframeIndex / (frameCount - 1);
                    top = linesRectangle.Top - 3 * linesRectangle.Height * iframeIndex / (frameCount - 1);
                    right = linesRectangle.Right + linesRectangle.Width * iframeIndex / (frameCount - 1);
                    bottom = linesRectangle.Bottom;
                    break;
                case 12:
                    left = linesRectangle.Left - (bigRectWidth - linesRectangle.Width) * iframeIndex / (frameCount - 1);
                    top = linesRectangle.Top - 3 * linesRectangle.Height * iframeIndex / (frameCount - 1);
                    right = linesRectangle.Right;
                    bottom = linesRectangle.Bottom;
                    break;
            }

            // Converts the edges into a Rectangle. At index 0 this equals linesRectangle exactly.
            rect = new Rectangle(left, top, right - left, bottom - top);

            return rect;
        }
        /// <summary>
        /// Builds two bitmaps the size of the focused content cell. monthItem is the background
        /// under the current moving rectangle, stretched to fill it, with month contents on top.
        /// yearItem is the background of the cell, placed where it sits inside the zoomed
        /// rectangle, with year contents on top.
        /// </summary>
        private void GenerateFocusItemForZoomAnimation(Bitmap backgroundImage, Rectangle currentOldRectangle, Rectangle currentNewRectangle, int focusItemIndex, List<Rectangle> lstContentsRectangle, out Bitmap monthItem, out Bitmap yearItem)
        {
            // 12.0J コンテンツのみを描画するため、ヘッダーの高さを計算に加える
            monthItem = new Bitmap(lstContentsRectangle[focusItemIndex].Width, lstContentsRectangle[focusItemIndex].Height);
            Graphics g = Graphics.FromImage(monthItem);
            // Cloning needs a region strictly inside the image. When the rectangle reaches or
            // crosses the right or bottom edge, the whole background is cloned instead.
            using (Bitmap copyBackgroundImage =
                (currentOldRectangle.X + currentOldRectangle.Width < backgroundImage.Width
                    && currentOldRectangle.Y + currentOldRectangle.Height < backgroundImage.Height)
                    ? backgroundImage.Clone(currentOldRectangle, PixelFormat.Format32bppArgb)
                    : backgroundImage.Clone(new Rectangle(0, 0, backgroundImage.Width, backgroundImage.Height), PixelFormat.Format32bppArgb))
            {

                Graphics32 g32 = Graphics32.FromGraphics(g);
                // UnitView3D 背景を拡大する
                // クリップ矩形を保持する必要があるため、ImageHelper.Draw を使用
                Rectangle clip = g32.ClipBound;
                ImageHelper.Draw(g32, copyBackgroundImage,
                                 new Rectangle(0, 0, monthItem.Width,
                                               monthItem.Height), Color.Gray,
                                 GrapeCity.Win.Calendar.ImageSizeMode.StretchImage, false, !this.Enabled);

                g32.SetClip(clip);
                // ImageHelper.Drawによるクリップの情報が失われるために、再設定
                g32.TranslateTransform(-Data.YearDatas[focusItemIndex].InnerMargins.Left, -Data.YearDatas[focusItemIndex].InnerMargins.Top - GetYearView(Data.YearDatas[focusItemIndex]).Header.Size.Height);
                DrawContentsForeground(Data.MonthDatas, focusItemIndex, g32);
                g32.TranslateTransform(Data.YearDatas[focusItemIndex].InnerMargins.Left, Data.YearDatas[focusItemIndex].InnerMargins.Top + GetYearView(Data.YearDatas[focusItemIndex]).Header.Size.Height);
                g32.Dispose();
            }

            // Scale of the zoomed rectangle relative to the content cell. For example, a 100x80
            // cell and a 300x240 zoom give a ratio of 3 on both axes.
            float ratioX = (float)currentNewRectangle.Width / lstContentsRectangle[focusItemIndex].Width;
            float ratioY = (float)currentNewRectangle.Height / lstContentsRectangle[focusItemIndex].Height;

            // The cell's offset inside the zoomed rectangle, mapped back into bitmap space. A cell
            // at X 110 inside a zoom at X 10 gives 100/3 ≈ 33.3, and its width gives 100/3 ≈ 33.3.
            float x = (lstContentsRectangle[focusItemIndex].X - currentNewRectangle.X) / ratioX;
            float y = (lstContentsRectangle[focusItemIndex].Y - currentNewRectangle.Y) / ratioY;
            float width = lstContentsRectangle[focusItemIndex].Width / ratioX;
            float height = lstContentsRectangle[focusItemIndex].Height / ratioY;

            // 12.0J コンテンツのみを描画するため、ヘッダーの高さを計算に加える
            yearItem = new Bitmap(lstContentsRectangle[focusItemIndex].Width, lstContentsRectangle[focusItemIndex].Height);
            Graphics g2 = Graphics.FromImage(yearItem);
            using (Bitmap copyBackgroundImage =
                (lstContentsRectangle[focusItemIndex].X + lstContentsRectangle[focusItemIndex].Width < backgroundImage.Width
                    && lstContentsRectangle[focusItemIndex].Y + lstContentsRectangle[focusItemIndex].Height < backgroundImage.Height)
                    ? backgroundImage.Clone(
                        lstContentsRectangle[focusItemIndex],
                        PixelFormat.Format32bppArgb)
                    : backgroundImage.Clone(
                        new Rectangle(0, 0, backgroundImage.Width, backgroundImage.Height),
                        PixelFormat.Format32bppArgb))
            {

                Graphics32 g32 = Graphics32.FromGraphics(g2);
                // UnitView3D 背景を拡大する
                // クリップ矩形を保持する必要があるため、ImageHelper.Draw を使用
                Rectangle clip = g32.ClipBound;
                // Adding 0.5 before the int cast rounds non-negative values to the nearest pixel;
                // negative values are truncated toward zero.
                ImageHelper.Draw(g32, copyBackgroundImage,
                                 new Rectangle((int)(x + 0.5), (int)(y + 0.5), (int)(width + 0.5), (int)(height + 0.5)), Color.Gray,
                                 GrapeCity.Win.Calendar.ImageSizeMode.StretchImage, false, !this.Enabled);
                g32.SetClip(clip);
                // ImageHelper.Drawによるクリップの情報が失われるために、再設定
                g32.TranslateTransform(-Data.YearDatas[focusItemIndex].InnerMargins.Left, -Data.YearDatas[focusItemIndex].InnerMargins.Top- GetYearView(Data.YearDatas[focusItemIndex]).Header.Size.Height);
                DrawContentsForeground(Data.YearDatas, focusItemIndex, g32);
                g32.TranslateTransform(Data.YearDatas[focusItemIndex].InnerMargins.Left, Data.YearDatas[focusItemIndex].InnerMargins.Top + GetYearView(Data.YearDatas[focusItemIndex]).Header.Size.Height);
                g32.Dispose();
            }
        }
        /// <summary>
        /// Plays the whole animation synchronously, frame by frame. M2Y means month-to-year: the
        /// focused month item shrinks into its year cell, while the other direction zooms out of
        /// it.
        /// </summary>
        private void DrawZoomAnimation(MonthViewAnimationSnapshot monthSnapshot, YearViewAnimationSnapshot yearSnapshot,
            RegionSnapshot regions, int focusedItemIndex, bool M2Y)
        {
            //#167091 Snaphotをわざわざ生成してるせいでFinallizerで意図していないメソッドが呼び出されてしまったためBufferedGraphicsContextのvalidateをここで切る
            IWin32Window container = this.Container;
            // Without a container there is no window to draw on. The method returns before
            // anything else, including the draw-mode switch and the snapshot disposal at the end.
            if (container == null) return;
            // #120970 DrawModeがAnimationだと見づらいmixColorも欠落するので、Normalに切り替える
            GrapeCity.Win.Calendar.CalendarDrawMode oldDrawMode = this.Data.DrawMode;
            this.Data.DrawMode = Calendar.CalendarDrawMode.Normal;
            // Graphics from the window handle draws straight to the screen, and clipping it to the
            // inner rectangle keeps frames off the border and navigator.
            using (Graphics g = Graphics.FromHwnd(container.Handle))
            {
                g.SetClip(regions.InnerRectangle);
                Rectangle destRect = regions.LstContentsRectangle[focusedItemIndex];
                ColorMatrix biggerMatrix = new ColorMatrix( );
                ImageAttributes biggerAttrib = new ImageAttributes( );
                ColorMatrix smallerMatrix= new ColorMatrix( );
                ImageAttributes smallerAttrib;
                smallerAttrib = new ImageAttributes( );
                // Matrix33 is the alpha multiplier of a ColorMatrix, so 1 draws an image opaque
                // and 0 draws it invisible.
                biggerMatrix.Matrix33 = (float)1.0f;
                smallerMatrix.Matrix33 = (float)0.0f;

                int frameCount = GetFrameCount( );

                // yearRect is the focused date's cell in the year grid, and destRect is the
                // focused item's full content rectangle; each frame interpolates between them.
                Rectangle yearRect = Data.YearDatas.GetItemRectangle(Data.FocusDate);

                Rectangle innerRect = Rectangle.Empty;
                if ( M2Y ) {
                    innerRect = this.GetInnerRectangle( GrapeCity.Win.Calendar.CalendarType.YearMonth );
                } else {
                    innerRect = this.GetInnerRectangle( GrapeCity.Win.Calendar.CalendarType.MonthDay );
                }
                // When border and bevel leave no interior, nothing is drawn.
                if ( innerRect.Width <= 0 || innerRect.Height <= 0 ) return;


                Bitmap backgroundImg = this.GetBackgroundImage( innerRect );

                Bitmap fadeOutContentsImg = null, fadeInContentsImg = null;
                // The image that fades in is the one for the target type, and the out parameter
                // receives the outgoing type's image.
                if ( M2Y ) fadeInContentsImg = DrawContentsWithBackgroundByZoom( monthSnapshot, yearSnapshot, regions, out fadeOutContentsImg );
                else fadeInContentsImg = DrawContentsWithBackgroundByZoom( yearSnapshot, monthSnapshot, regions, out fadeOutContentsImg );

                for ( int i = 0; i < frameCount; i++ ) {
                    int left, top, right, bottom;
                    if ( M2Y ) {
                        // Linear interpolation from destRect toward yearRect. With 5 frames,
                        // destRect.Left 10 and yearRect.Left 70, frame 2 gives 10 - (-60*2/4) =
                        // 40, and frame 4 gives 70.
                        left = destRect.Left - ( ( destRect.Left - yearRect.Left ) * i / ( frameCount - 1 ) );
                        top = destRect.Top - ( ( destRect.Top - yearRect.Top ) * i / ( frameCount - 1 ) );
                        right = destRect.Right - ( ( destRect.Right - yearRect.Right ) * i / ( frameCount - 1 ) );
                        bottom = destRect.Bottom - ( ( destRect.Bottom - yearRect.Bottom ) * i / ( frameCount - 1 ) );
                    } else {
                        left = yearRect.Left + ( ( destRect.Left - yearRect.Left ) * i / ( frameCount - 1 ) );
                        top = yearRect.Top + ( ( destRect.Top - yearRect.Top ) * i / ( frameCount - 1 ) );
                        right = yearRect.Right + ( ( destRect.Right - yearRect.Right ) * i / ( frameCount - 1 ) );
                        bottom = yearRect.Bottom + ( ( destRect.Bottom - yearRect.Bottom ) * i / ( frameCount - 1 ) );
                    }
                    Rectangle rect = new Rectangle( left, top, right - left, bottom - top );
                    // #193706 BufferedGraphicsを利用する
                    BufferedGraphics bufGraphicsWhole = BufferedGraphicsManager.Current.Allocate(g, destRect);


                    // The "bigger" alpha runs from 1 down to 0 and the "smaller" alpha from 0 up
                    // to 1. With 5 frames, frame 1 gives 0.75 and 0.25.
                    biggerMatrix.Matrix33 = (float)(frameCount - 1 - i) / (float)(frameCount - 1);
                    biggerAttrib.SetColorMatrix( biggerMatrix );
                    // The size of the whole grid once the year cell is scaled up to fill destRect.
                    // For example, dest 300 and cell 100 give 300*300/100 = 900.
                    int width = ( destRect.Width * destRect.Width / yearRect.Width );
                    int height = ( destRect.Height * destRect.Height / yearRect.Height );
                    Rectangle zoomedRect;
                    // Month-to-year passes false, so the zoomed rectangle shrinks from full growth
                    // back to destRect as frames advance; year-to-month grows it.
                    if ( M2Y ) {
                        zoomedRect = GetAnimationZoomedBounds( destRect, width, i, frameCount, height, false );
                    } else {
                        zoomedRect = GetAnimationZoomedBounds( destRect, width, i, frameCount, height, true );
                    }
                    smallerMatrix.Matrix33 = (float)i / (float)( frameCount - 1 );
                    smallerAttrib.SetColorMatrix( smallerMatrix );
                    // 12.0J フォーカスしている項目を、背景ごと拡大縮小する
                    Bitmap monthItem = null, yearItem = null;
                    if ( backgroundImg != null ) {
                        // 12.0J 背景全体は、種別に関わらず描画する
                        // NOTE: 高速化のため描画領域をdestRectに限定する
                        bufGraphicsWhole.Graphics.DrawImage( backgroundImg, regions.LstContentsRectangle[focusedItemIndex], regions.LstContentsRectangle[focusedItemIndex].X, regions.LstContentsRectangle[focusedItemIndex].Y, regions.LstContentsRectangle[focusedItemIndex].Width, regions.LstContentsRectangle[focusedItemIndex].Height, GraphicsUnit.Pixel );
                        GenerateFocusItemForZoomAnimation( backgroundImg, rect, zoomedRect, focusedItemIndex, regions.LstContentsRectangle, out monthItem, out yearItem );

                        // Month-to-year fades the month item out at the moving rectangle while the
                        // year item fades in at the zoomed rectangle. The other direction swaps
                        // which bitmap takes each alpha.
                        if ( M2Y ) {
                            bufGraphicsWhole.Graphics.DrawImage( monthItem, rect,
                                0, 0, monthItem.Width, monthItem.Height,
                                GraphicsUnit.Pixel, biggerAttrib );
                            bufGraphicsWhole.Graphics.DrawImage( yearItem, zoomedRect,
                                0, 0, yearItem.Width, yearItem.Height,
                                GraphicsUnit.Pixel, smallerAttrib );
                        } else {
                            bufGraphicsWhole.Graphics.DrawImage( yearItem, zoomedRect,
                                0, 0, yearItem.Width, yearItem.Height,
                                GraphicsUnit.Pixel, biggerAttrib );
                            bufGraphicsWhole.Graphics.DrawImage( monthItem, rect,
                                0, 0, monthItem.Width, monthItem.Height,
                                GraphicsUnit.Pixel, smallerAttrib );
                        }
                    }
                    bufGraphicsWhole.Render( );
                    bufGraphicsWhole.Dispose( );
                    // The per-frame item bitmaps are released once the buffer has been rendered.
                    if ( monthItem != null ) monthItem.Dispose( );
                    if ( yearItem != null ) yearItem.Dispose( );

                    ColorMatrix matrixHeader = new ColorMatrix( );
                    ImageAttributes headerAttrib = new ImageAttributes( );
                    ColorMatrix matrixHeader2 = new ColorMatrix( );
                    ImageAttributes headerAttrib2 = new ImageAttributes( );

                    // 12.0J ヘッダーの矩形
                    for ( int j = 0; j < monthSnapshot.LstHeaderBmp.Count; j++ ) {
                        BufferedGraphics bufGraphicsHeader = BufferedGraphicsManager.Current.Allocate( g, regions.LstHeaderRectangle[j] );
                        // The control-colored fill clears the header before the two header bitmaps
                        // are cross-faded on top with opposite alphas.
                        bufGraphicsHeader.Graphics.FillRectangle( SystemBrushes.Control, regions.LstHeaderRectangle[j] );
                        matrixHeader.Matrix33 = (float)( frameCount - 1 - i ) / (float)( frameCount - 1 );
                        headerAttrib.SetColorMatrix( matrixHeader );
                        matrixHeader2.Matrix33 = (float)i / (float)( frameCount - 1 );
                        headerAttrib2.SetColorMatrix( matrixHeader2 );
                        if ( M2Y ) {
                            bufGraphicsHeader.Graphics.DrawImage( monthSnapshot.LstHeaderBmp[j], regions.LstHeaderRectangle[j],
                                0, 0, regions.LstHeaderRectangle[j].Width, regions.LstHeaderRectangle[j].Height,
                                GraphicsUnit.Pixel, headerAttrib );
                            bufGraphicsHeader.Graphics.DrawImage( yearSnapshot.LstHeaderBmp[j], regions.LstHeaderRectangle[j],
                                0, 0, regions.LstHeaderRectangle[j].Width, regions.LstHeaderRectangle[j].Height,
                                GraphicsUnit.Pixel, headerAttrib2 );
                        } else {
                            bufGraphicsHeader.Graphics.DrawImage( yearSnapshot.LstHeaderBmp[j], regions.LstHeaderRectangle[j],
                                0, 0, regions.LstHeaderRectangle[j].Width, regions.LstHeaderRectangle[j].Height,
                                GraphicsUnit.Pixel, headerAttrib );
                            bufGraphicsHeader.Graphics.DrawImage( monthSnapshot.LstHeaderBmp[j], regions.LstHeaderRectangle[j],
                                0, 0, regions.LstHeaderRectangle[j].Width, regions.LstHeaderRectangle[j].Height,
                                GraphicsUnit.Pixel, headerAttrib2 );
                        }
                        bufGraphicsHeader.Render( );
                        bufGraphicsHeader.Dispose( );
                    }

                    // Every cell except the focused one is cross-faded in place: background first,
                    // then the outgoing contents fading and the incoming contents appearing.
                    // Source and destination use the same rectangle, so the full images share the
                    // window's coordinates.
                    for ( int j = 0; j < regions.LstContentsRectangle.Count; j++ ) {
                        if ( j == focusedItemIndex ) continue;
                        BufferedGraphics bufGraphicsContents = BufferedGraphicsManager.Current.Allocate( g, regions.LstContentsRectangle[j] );
                        matrixHeader.Matrix33 = (float)( frameCount - 1 - i ) / (float)( frameCount - 1 );
                        headerAttrib.SetColorMatrix( matrixHeader );
                        bufGraphicsContents.Graphics.DrawImage( backgroundImg, regions.LstContentsRectangle[j], regions.LstContentsRectangle[j], GraphicsUnit.Pixel );
                        bufGraphicsContents.Graphics.DrawImage( fadeOutContentsImg, regions.LstContentsRectangle[j],
                            regions.LstContentsRectangle[j].X, regions.LstContentsRectangle[j].Y,
                            regions.LstContentsRectangle[j].Width, regions.LstContentsRectangle[j].Height,
                            GraphicsUnit.Pixel, headerAttrib );
                        matrixHeader2.Matrix33 = (float)i / (float)( frameCount - 1 );
                        headerAttrib2.SetColorMatrix( matrixHeader2 );
                        bufGraphicsContents.Graphics.DrawImage( fadeInContentsImg, regions.LstContentsRectangle[j],
                            regions.LstContentsRectangle[j].X, regions.LstContentsRectangle[j].Y,
                            regions.LstContentsRectangle[j].Width, regions.LstContentsRectangle[j].Height,
                            GraphicsUnit.Pixel, headerAttrib2 );
                        bufGraphicsContents.Render( );
                        bufGraphicsContents.Dispose( );
                    }
                }
                // The shared images are disposed only after all frames have been drawn.
                backgroundImg.Dispose( );
                fadeOutContentsImg.Dispose( );
                fadeInContentsImg.Dispose( );
            }
            // Restores the draw mode that was replaced with Normal for the animation.
            this.Data.DrawMode = oldDrawMode;
            //Snapshotをわざわざ生成してると、FinallyzeでBufferからRenderが呼び出される #189597
            monthSnapshot.Dispose( );
            yearSnapshot.Dispose( );
        }
    }
}
