/*
 * Drives a calendar month grid from keyboard, mouse, wheel and window messages. It moves the
 * displayed month within MinDate..MaxDate, moves the focus date, and changes the selection
 * according to the selection mode (One, MultiSimple, MultiRich). It also shows holiday and note
 * tooltips and handles the title arrows and zoom buttons. A mouse gesture runs in order across
 * OnMouseDown, OnMouseMove and OnMouseUp. Mouse-down sets Capture, IsOperation and the anchors
 * OriginalSelectDate, OriginalFocusDate and OriginalFirstYear/Month, along with _titleArrowStatus
 * or button capture. Mouse-move reads that state and mouse-up commits and clears it. Scroll and
 * UpdateFocusDate write Data.Year/Month and FocusDate, raise OnScrolled and choose between a full
 * redraw and redrawing single cells.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Text;
using GrapeCity.Win.Calendar;
using GrapeCity.Win.Drawing;
using GrapeCity.Win.Windows;
using GrapeCity.Win.Windows.ViewContainer;
using ButtonState = GrapeCity.Win.Drawing.ButtonState;
using SelectionMode = GrapeCity.Win.Calendar.SelectionMode;

namespace GrapeCity.Win.Views
{
    internal partial class MonthView : BaseView
    {
        /// <summary>
        /// The space key does nothing while the mouse is captured. In MultiRich it is also ignored
        /// during a mouse operation; otherwise KeyDownSelect acts on the focus date, and if that
        /// date ends up selected it becomes the anchor for later range selection. In the other
        /// modes it goes through UpdateSelectedDate with Remove: One makes the focus date the
        /// selected date, and MultiSimple toggles it (adds it if absent, removes it if present).
        /// </summary>
        protected virtual void ProcessSpaceKey()
        {
            if (!HasCapture)
            {
                if (Data.SelectionMode == SelectionMode.MultiRich)
                {
                    if (IsOperation)
                    {
                        return;
                    }
                    KeyDownSelect(Data.FocusDate);
                    if (IsSelected(Data.FocusDate))
                    {
                        OriginalSelectDate = (DateTimeEx)Data.FocusDate;
                    }
                }
                else
                {
                    UpdateSelectedDate(new DateTime[] { Data.FocusDate }, CollectionChangeAction.Remove);
                }
            }
        }

        /// <summary>
        /// Moves the displayed month by scrollCount months, clamped to the months of MinDate and
        /// MaxDate. For example, Nov 2020 with scrollCount 3 gives Feb 2021; if MaxDate is in Dec
        /// 2020 the result is Dec 2020. If clamping leaves the month unchanged, no event is raised
        /// and nothing is redrawn.
        /// </summary>
        protected virtual void Scroll(int scrollCount, bool autoUpdateFocusDate)
        {
            if (scrollCount == 0) return;

            int nOldYear = Data.Year;
            int nOldMonth = Data.Month;

            // Starting from day 1 keeps the later comparisons to year and month only, so the day
            // of MinDate/MaxDate plays no part in the clamp.
            DateTime date = new DateTime(nOldYear,nOldMonth,1).AddMonths(scrollCount);

            if (date.Year > Data.MaxDate.Year || (date.Year == Data.MaxDate.Year && date.Month > Data.MaxDate.Month))
                date = new DateTime(Data.MaxDate.Year,Data.MaxDate.Month,1);
            if (date.Year < Data.MinDate.Year || (date.Year == Data.MinDate.Year && date.Month < Data.MinDate.Month))
                date = new DateTime(Data.MinDate.Year,Data.MinDate.Month,1);
            // OnScrolled fires only after Year and Month are both updated, so handlers see the new
            // month.
            if (date.Year != Data.Year || date.Month != Data.Month)
            {
                Data.Year = date.Year;
                Data.Month = date.Month;

                OnScrolled(EventArgs.Empty);

                // The focus date moves only when it no longer lies in the new month. It shifts by
                // the requested scrollCount, which keeps its day-of-month where AddMonths allows
                // it.
                if (autoUpdateFocusDate && (Data.FocusDate.Year != Data.Year || Data.FocusDate.Month != Data.Month))
                {

                    DateTime focusDate = DateTime.MinValue;
                    // AddMonths throws when the result falls outside the DateTime range; the catch
                    // then uses MinDate or MaxDate depending on the scroll direction.
                    try
                    {
                        focusDate = Data.FocusDate.AddMonths(scrollCount);
                    }
                    catch
                    {
                        if (scrollCount < 0)
                            focusDate = Data.MinDate;
                        else
                            focusDate = Data.MaxDate;
                    }
                    Data.SetFocusDate(focusDate);
                }
                // The whole client area is redrawn because every day cell changes with the month.
                Draw(ClientRectangle);
            }
        }

        /// <summary>
        /// Clamps focusDate into MinDate..MaxDate first. When autoScroll is true and the date lies
        /// in another month, the view jumps straight to that month and raises OnScrolled.
        /// SetFocusDate reports whether the focus changed, which decides the repaint.
        /// </summary>
        protected virtual void UpdateFocusDate(System.DateTime focusDate, bool autoScroll)
        {
            if (focusDate > Data.MaxDate) focusDate = Data.MaxDate;
            else if (focusDate < Data.MinDate) focusDate = Data.MinDate;

            bool bScrolled = false;
            if ( (focusDate.Year != Data.Year || focusDate.Month != Data.Month) && autoScroll)
            {
                Data.Year = focusDate.Year;
                Data.Month = focusDate.Month;
                bScrolled = true;
                OnScrolled(EventArgs.Empty);
            }
            // The old focus date is read before SetFocusDate so its cell can be repainted to
            // remove the focus mark.
            DateTime oldFocusDate = Data.FocusDate;
            bool hasChanged = Data.SetFocusDate(focusDate);
            if (bScrolled)
                Draw(ClientRectangle);
            else
            {
                // No repaint happens when the focus did not change. DirectDrawMerge (set during
                // MultiRich mouse-down) suppresses these two cell repaints so that drawing can be
                // merged with the selection update that follows.
                if (hasChanged && !DirectDrawMerge)
                {
                    // 完善绘制区域：是否需要处理旧焦点区域和新焦点区域
                    Draw(Data.GetDayUnitRectangle(oldFocusDate));
                    Draw(Data.GetDayUnitRectangle(Data.FocusDate));
                }
            }
        }

        /// <summary> 更新选择日期集合。
        /// </summary>
        protected virtual void UpdateSelectedDate(DateTime[] selectDates, CollectionChangeAction act)
        {
            if (selectDates == null) return;
            // NeedDirectDraw stays true for the duration of the collection change and is reset at
            // the end.
            NeedDirectDraw = true;

            // In One mode only the first element is used. An empty array throws inside the try,
            // and the method returns without changing the selection.
            if (Data.SelectionMode == SelectionMode.One)
            {
                try
                {
                    Data.SelectedDate = (DateTimeEx)selectDates[0];
                }
                catch
                {
                    return;
                }
            }
            else if (Data.SelectionMode == SelectionMode.MultiSimple)
            {
                // In MultiSimple, the first call creates the collection with the configured
                // maximum count and adds every date, whatever act is.
                if (Data.Selections == null)
                {
                    Data.Selections = new SelectionCollection();
                    Data.Selections.MaxCount = Data.MaxSelectionCount;
                    Data.Selections.AddRange(selectDates);
                 }
                else
                {
                    // After that, each date toggles: a date not yet present is always added, and
                    // one already present is removed only when act is Remove. Example: with {5th,
                    // 7th}, passing {7th, 9th} with Remove gives {5th, 9th}; with Add it gives
                    // {5th, 7th, 9th}.
                    for (int i = 0; i < selectDates.Length; i++)
                    {
                        int j = 0;
                        for (; j < Data.Selections.Count; j++)
                        {
                            if (Data.Selections[j] == selectDates[i])
                            {
                                break;
                            }
                        }
                        // j equal to Count means the inner loop found no match.
                        if (j == Data.Selections.Count)
                        {
                            Data.Selections.Add(selectDates[i]);
                        }
                        else
                        {
                            if (act == CollectionChangeAction.Remove)
                                Data.Selections.RemoveAt(j);
                        }
                    }
                }
            }
            else if (Data.SelectionMode == SelectionMode.MultiRich)
            {
                // In MultiRich, Add appends the whole range, Remove toggles each date, and Refresh
                // hands the array to RefreshCollection.
                if (Data.Selections == null)
                {
                    Data.Selections = new SelectionCollection();
                    Data.Selections.MaxCount = Data.MaxSelectionCount;
                    Data.Selections.AddRange(selectDates);
                }
                else
                {
                    if (act == CollectionChangeAction.Add)
                        Data.Selections.AddRange(selectDates);
                    else if (act == CollectionChangeAction.Remove)
                    {
                        for (int j = 0; j < selectDates.Length; j++)
                        {
                            // The lookup matches on year, month and day only, so any time of day
                            // in selectDates does not affect whether a date counts as present.
                            if (Data.Selections.FindSameDate(selectDates[j].Year, selectDates[j].Month, selectDates[j].Day) != -1)
                                Data.Selections.Remove(selectDates[j]);
                            else
                                Data.Selections.Add(selectDates[j]);
                        }
                    }
                    else if (act == CollectionChangeAction.Refresh)
                        Data.Selections.RefreshCollection(selectDates);
                }
            }
            NeedDirectDraw = false;
        }

        /// <summary>
        /// Hit-tests the current cursor position, converted from screen to view coordinates, rather
        /// than a point taken from the message.
        /// </summary>
        public override void PreviewMessage(ref MessageItem messageItem)
        {
            if (Container == null) return;
            DateTimeEx day;
            MonthDayType type;
            int result = PointInView(PointScreenToView(Control.MousePosition), out day, out type);
            // && binds tighter than ||, so this reads: the left-button-down message at hit result
            // 3, and either an owner that uses the Outlook navigator or no owner at all.
            if (messageItem.Message.Msg == 0x201 && result == 3 && (Data.Owner != null && Data.Owner.ShowNavigator == CalendarNavigators.Outlook || Data.Owner == null))
            {
                // The replaced item carries the same message and handled view plus the value 1, so
                // the container treats it as described below.
                if (Container != null && Container is WinContainerView)
                {
                    //send mouse-left-down to view to mean new-message in list-box-editor.
                    messageItem = new WinContainerView.ContainerMessageItem(messageItem.Message, messageItem.HandledView, 1);
                }
            }
            // The possibly replaced item is always forwarded to the base view.
            base.PreviewMessage(ref messageItem);
        }
        public override void WndProc(ref Message m)
        {
            // For this message, ShowTouchContextMenu records whether the input came from a touch
            // device. The message still continues down the normal path below.
            if (m.Msg == 0x007B)
            {
                // See if it came from a touch screen.
                ShowTouchContextMenu = (MessageUtility.GetMessageDeviceType() == MessageUtility.MessageDeviceType.Touch);
            }
            // Without a container there is no hit-test special case, and the base view handles
            // everything.
            if (Container == null)
            {
                base.WndProc(ref m);
            }
            else
            {
                DateTimeEx dt;
                MonthDayType type;
                int result = PointInView(PointScreenToView(Control.MousePosition), out dt, out type);
                // Compared with PreviewMessage, this also requires the left button to be down
                // right now and the owner's ShowNavigationPopupList to be on.
                if (m.Msg == 0x201 && Control.MouseButtons == MouseButtons.Left && result == 3 && (Data.Owner != null && Data.Owner.ShowNavigator == CalendarNavigators.Outlook && Data.Owner.ShowNavigationPopupList || Data.Owner == null))
                {

                    // The default window procedure handles the message and then the navigator tip
                    // is shown. base.WndProc is skipped for this case.
                    DefWindowProc(ref m);
                    GenerateInformationAndShowNavTip();
                }
                else
                {
                    base.WndProc(ref m);
                }
            }
        }
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Any wheel input first removes a pending or visible holiday tip.
            if (_holidayTipTimer.Enabled)
            {
                DestoryCalendarToolTipAndStopTimer();
            }
            // Wheel scrolling is ignored during a mouse operation. The navigation mode is read
            // from the parent CalendarView: Always scrolls anywhere, and Hover scrolls only when
            // the pointer is inside InnerCalendar's client rectangle.
            if (!IsOperation)
            {
                CalendarView calendarView = Parent as CalendarView;
                if (calendarView.Data.NavigateOnWheelMode == NavigateOnWheelMode.Always)
                {
                    DoScrollByMouseWheel(e);
                }
                else if(calendarView.Data.NavigateOnWheelMode == NavigateOnWheelMode.Hover)
                {
                    if (InnerCalendar != null && InnerCalendar.ClientRectangle.Contains(e.Location))
                    {
                        DoScrollByMouseWheel(e);
                    }
                }
            }
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Does nothing while the inner calendar has suspended wheel handling. Otherwise it scrolls
        /// with the focus date following (autoScroll true).
        /// </summary>
        private void DoScrollByMouseWheel(MouseEventArgs e)
        {
            if (InnerCalendar != null && InnerCalendar.MouseWheelSuepended)
                return;

            // 暂考虑翻1年，即12个月
            if (KeyboardUtility.KeyState(Keys.Control))
                Scroll(e.Delta > 0 ? -12 : 12, true);
            else
                Scroll(e.Delta > 0 ? -Data.InternalScrollRate : Data.InternalScrollRate, true);
        }

        /// <summary>
        /// Starts a gesture for the left button and cancels one for the right button. The hit
        /// result from PointInView selects the branch: 1 and 2 for the title arrows, 5 and 6 for
        /// row/column selection, 4 for the day grid.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (_holidayTipTimer.Enabled)
            {
                DestoryCalendarToolTipAndStopTimer();
            }
            if (e.Button == MouseButtons.Left)
            {
                Point point = new Point(e.X, e.Y);
                DateTimeEx dt;
                MonthDayType type;
                int result = PointInView(point, out dt, out type);
                // zoom in/out button clicked
                if (ZoomOutButton.ClientRectangle.Contains(point))
                {
                    // Pressing a visible, enabled zoom button only captures it and shows it
                    // pushed. The action, if any, happens in OnMouseUp.
                    if (ZoomOutButton.Visible && ZoomOutButton.Enable)
                    {
                        ZoomOutButton.Capture = true;
                        ZoomOutButton.ButtonState = ButtonState.Pushed;
                    }
                }
                else if (ZoomInButton.ClientRectangle.Contains(point))
                {
                    if (ZoomInButton.Visible && ZoomInButton.Enable)
                    {
                        ZoomInButton.Capture = true;
                        ZoomInButton.ButtonState = ButtonState.Pushed;
                    }
                }

                if (Data.NoteArea.AllowDragDropNote && Data.ShowNotes)
                {
                    OnDragNoteMouseDown(e);
                }

                // A title-arrow press scrolls once immediately. It then arms the repeat timer at
                // 500 ms, remembers which arrow was pressed in _titleArrowStatus and redraws that
                // arrow.
                if (result == 1 || result == 2)
                {
                    _mouseInTitleArrow = Capture = true;
                    _titleArrowStatus = result;
                    ScrollForTitleArrow();
                    _scrollForTitleArrowTimer.Interval = 500;
                    _scrollForTitleArrowTimer.Enabled = true;

                    if (result == 1)
                    {
                        Draw(Data.RectanglesInView(ClientRectangle, RectangleFlags.LeftArrow)[0]);
                    }
                    else if (result == 2)
                    {
                        Draw(Data.RectanglesInView(ClientRectangle, RectangleFlags.Rightarrow)[0]);
                    }
                }

                // row/column selecting
                if ((result == 5 || result == 6) && e.Clicks == 1)
                {
                    Capture = true;
                    OnMouseDownOnRowColumnSelectRgn(result,point); //column
                }

                // 处理在day的点击，分情形考虑：1. 点击OutSide, 2. 点击TextArea，PreBlank，PostBlank等空白区，分别传入基类处理
                // 3. 选择后，焦点区域的更新
                if (result == 4 && e.Clicks == 1)
                {
                    // These cell types are not real selectable days. They get only the base
                    // handling; the early return also avoids a second base.OnMouseDown at the end.
                    if (type == MonthDayType.OutSide || type == MonthDayType.YearTenThousand || type == MonthDayType.YearZero)
                    {
                        base.OnMouseDown(e);
                        return;
                    }
                    
                    // only when left button of mouse is pressed, the calendar captures mouse's available.
                    Capture = true;

                    // only when SelectionMode is multirich, in fact the operation here is to update the focus. remove is only
                    // one case of add and remove, operation of remove can not be considered when MouseDown to the calendar
                    if ((type == MonthDayType.ValidDay || type == MonthDayType.PreTrail || type == MonthDayType.PostTrail)
                        && (Data.SelectionMode == SelectionMode.MultiSimple || Data.SelectionMode == SelectionMode.One))
                    {
                        IsOperation = true;
                        OriginalFocusDate = Data.FocusDate;
                        // with some focus rectangle, day should be redrawed when focus changes.
                        Font32 dayStyleFont32;
                        // With a flat or Aero focus rectangle, the pressed day is tracked in
                        // MouseMoveDate and its cell repainted to show the pressed look.
                        if (NeedHandleSpecialFocusRectangle(out dayStyleFont32))
                        {
                            MouseMoveDate = dt;
                            Draw( Data.GetDayUnitRectangle(dt.BaseDate));
                            OriginalFirstYear = Data.Owner == null ? Data.Year : Data.Owner[0].Year;
                            OriginalFirstMonth = Data.Owner == null ? Data.Month : Data.Owner[0].Month;
                        }
                        else
                        {
                            OriginalFirstYear = Data.Owner == null ? Data.Year : Data.Owner[0].Year;
                            OriginalFirstMonth = Data.Owner == null ? Data.Month : Data.Owner[0].Month;
                        }
                        UpdateFocusDate(dt.BaseDate, false);
                        if (Data.SelectionMode == SelectionMode.One)
                        {
                            OriginalSelectDate = dt;
                        }
                    }
                    else if (Data.SelectionMode == SelectionMode.MultiRich)
                    {
                        // DirectDrawMerge makes the UpdateFocusDate call below skip its partial
                        // repaint. It is cleared again at the end of this branch.
                        DirectDrawMerge = true;
                        // A click in the blank cells before or after the month acts on the month's
                        // first or last day. Example: PostBlank in Feb 2023 becomes 28 Feb 2023.
                        if (type == MonthDayType.PreBlank)
                            dt = new DateTimeEx(new DateTime(Data.Year, Data.Month, 1));
                        else if (type == MonthDayType.PostBlank)
                            dt = new DateTimeEx(new DateTime(Data.Year, Data.Month, DateTime.DaysInMonth(Data.Year, Data.Month)));

                        Font32 dayStyleFont32;
                        if (NeedHandleSpecialFocusRectangle(out dayStyleFont32))
                        {
                            MouseMoveDate = dt;
                        }
                        else
                        {
                            OriginalFocusDate = Data.FocusDate;
                            OriginalFirstYear = Data.Owner == null ? Data.Year : Data.Owner[0].Year;
                            OriginalFirstMonth = Data.Owner == null ? Data.Month : Data.Owner[0].Month;
                        }
                        LastOperateDate = dt;
                        // scroll and draw since this sub will judge having focus date changed.
                        UpdateFocusDate(dt.BaseDate, false);

                        // if ctrl is down
                        if (KeyboardUtility.KeyState(Keys.Control) && !KeyboardUtility.KeyState(Keys.Shift))
                        {
                            // make action reserve
                            OriginalSelectDate = dt;

                            // no matter is there any influence about selected date, it should be changed since ctrl key is down.
                            int t = Data.Selections.FindSameDate(dt.Year, dt.Month, dt.Day);
                            DateTime[] selectDts = new DateTime[] { dt.BaseDate };
                            if (t != -1)
                            {
                                CtrlKeyEffect = CtrlKeyEffect.ToDelete;
                                BeginOperation(selectDts, true);
                                DirectDrawMerge = false;
                                // inner function will check range of date. Data.Selections hasn't changed yet
                                UpdateTempSelections(new DateTime[] { dt.BaseDate }, CollectionChangeAction.Remove);
                            }
                            else
                            {
                                CtrlKeyEffect = CtrlKeyEffect.ToReserve;
                                BeginOperation(selectDts, true);
                            }
                        }
                        // else if shift is down
                        else if (!KeyboardUtility.KeyState(Keys.Control) && KeyboardUtility.KeyState(Keys.Shift))
                        {
                            if (OriginalSelectDate == null) OriginalSelectDate = dt;
                            bool bSelected = IsSelected(OriginalSelectDate.BaseDate);
                            DateTime[] selectDts = GetDateArray(OriginalSelectDate.BaseDate, dt.BaseDate, bSelected, true);
                            BeginOperation(selectDts, false);
                        }
                        else if (KeyboardUtility.KeyState(Keys.Control) && KeyboardUtility.KeyState(Keys.Shift))
                        {
                            // no matter is there any influence about selected date, it should be changed since ctrl key is down. 
                            CtrlKeyEffect = CtrlKeyEffect.ToReserve;
                            if (OriginalSelectDate == null) OriginalSelectDate = dt;
                            DateTime[] selectDts = GetDateArray(OriginalSelectDate.BaseDate, dt.BaseDate, true, true);
                            BeginOperation(selectDts, true);
                        }
                        else
                        {
                            // make start point
                            if(Data.MaxSelectionCount>8)
                                AllowRowSelect = true;
                            OriginalSelectDate = dt;
                            DateTime[] selectDts = new DateTime[] { dt.BaseDate };
                            BeginOperation(selectDts, false);
                        }
                        DirectDrawMerge = false;
                    }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // A right click releases capture and abandons any gesture in progress.
                Capture = false;
                CancelOperation();
            }
            base.OnMouseDown(e);
        }

        public void OnPreviewPointDown()
        {
            // close all tips
            NoteToolTip.RemoveAll();
            MoreNotesToolTip.RemoveAll();
        }

        public void OnPointerDown(MouseEventArgs e)
        {
        }

        /// <summary>
        /// True for the Aero focus rectangle, or for FlatButton when the day style's bevel width is
        /// 0. In those cases callers track the pressed day and repaint the focus cell themselves.
        /// The returned font is not used by any caller in this class.
        /// </summary>
        private bool NeedHandleSpecialFocusRectangle(out Font32 dayStyleFont32)
        {
            dayStyleFont32 = null;
            int dayBevelWidth = Data.GetDayStyle(false, out dayStyleFont32).Bevel.Width;
            return (Data.FocusRectangle == FocusRectangle.FlatButton && dayBevelWidth == 0) || Data.FocusRectangle == FocusRectangle.Aero;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Point point = new Point(e.X, e.Y);

            // check for dragging note
            if (Data.NoteArea.AllowDragDropNote && Data.ShowNotes)
            {
                OnDragNoteMouseMove(e);
            }

            // check for mouse entering zoom in/out buttons.
            if (!ZoomOutButton.ClientRectangle.Contains(point))
            {
                ZoomOutButton.ButtonState = ButtonState.Normal;
            }
            else
            {
                if (ZoomOutButton.Capture)
                {
                    //pressing
                    ZoomOutButton.ButtonState = ButtonState.Pushed;
                }
            }
            if (!ZoomInButton.ClientRectangle.Contains(point))
            {
                ZoomInButton.ButtonState = ButtonState.Normal;
            }
            else
            {
                if (ZoomInButton.Capture)
                {
                    //pressing
                    ZoomInButton.ButtonState = ButtonState.Pushed;
                }
            }

            MonthDayType type;
            DateTimeEx dt;
            int result;
            Font32 dayStyleFont32;
            // While a title arrow is held, the repeat timer runs only while the pointer stays over
            // that same arrow. Moving off stops it and redraws the arrow in its released state.
            if (_titleArrowStatus == 1)
            {
                result = PointInView(point, out dt, out type);
                _scrollForTitleArrowTimer.Enabled = _mouseInTitleArrow = (result == 1);
                if (!_mouseInTitleArrow)
                    Draw(Data.RectanglesInView(ClientRectangle, RectangleFlags.LeftArrow)[0]);
                base.OnMouseMove(e);
            }
            else if (_titleArrowStatus == 2)
            {
                result = PointInView(point, out dt, out type);
                _scrollForTitleArrowTimer.Enabled = _mouseInTitleArrow = (result == 2);
                if (!_mouseInTitleArrow)
                    Draw(Data.RectanglesInView(ClientRectangle, RectangleFlags.Rightarrow)[0]);
                base.OnMouseMove(e);
            }
            else if (IsOperation)
            {
                if (RowSeleting || ColumnSelecting)
                {
                    OnMouseMoveOnRowColumnSelectRgn(PointViewToControl(point));
                }
                else
                {
                    if (Data.SelectionMode == SelectionMode.MultiSimple || Data.SelectionMode == SelectionMode.One)
                    {
                        if (NeedHandleSpecialFocusRectangle(out dayStyleFont32))
                        {
                            result = PointInView(point,out dt, out type);
                            if (dt != MouseMoveDate)
                            {
                                MouseMoveDate = dt;
                                Draw( Data.GetDayUnitRectangle(Data.FocusDate));
                            }
                        }
                        else
                            OnMouseMoveDownInValidDay(PointViewToControl(point));
                    }
                    else if (Data.SelectionMode == SelectionMode.MultiRich)
                    {
                        OnMouseMoveDownInValidDay(PointViewToControl(point));
                    }
                }
                base.OnMouseMove(e);
            }
            else
            {
                // With no gesture in progress, hover handling runs. A true result means nothing
                // more is needed, so base.OnMouseMove is skipped.
                if (CheckShowToolTip(e, point))
                    return; 

                base.OnMouseMove(e);
            }
            
        }

        /// <summary>
        /// Returns true to tell OnMouseMove to stop early. With a special focus rectangle and
        /// DrawFocus on, the focus follows the hovered day without scrolling.
        /// </summary>
        private bool CheckShowToolTip(MouseEventArgs e, Point point)
        {
            Font32 dayStyleFont32;
            int nResult;
            DateTimeEx dt;
            MonthDayType type;
            nResult = PointInView(point, out dt, out type);
            if (Data.DrawFocus && NeedHandleSpecialFocusRectangle(out dayStyleFont32) &&
                (type == MonthDayType.PreTrail || type == MonthDayType.PostTrail || type == MonthDayType.ValidDay))
                UpdateFocusDate(dt.BaseDate, false);

            // 当没有鼠标分割时，悬停状态即refresh.
            if (e.Button == 0)
            {
                UnderPoint result = UnderPoint.Nothing;
                if (Data.ShowNotes && type == MonthDayType.ValidDay)
                {
                    result = NotesOperations(point);
                }

                // Moving off every day while a holiday tip is pending or showing removes it, and
                // the method stops early.
                if (dt == null && CalendarToolTip != null && _holidayTipTimer.Enabled)
                {
                    DestoryCalendarToolTipAndStopTimer();
                    return true;
                }

                // 两次相同重画日期
                if ((dt == null && OriginalMouseDate == null) ||
                    (dt != null && OriginalMouseDate != null && dt.BaseDate == OriginalMouseDate.BaseDate))
                    return true;

                bool bShow = false;
                // A tip is considered only when TipInterval is non-zero and the day lies in the
                // displayed month and within MinDate..MaxDate. dt is dereferenced only after the
                // type check has passed.
                if (Data.TipInterval != 0 && (type == MonthDayType.PreTrail || type == MonthDayType.PostTrail || type == MonthDayType.ValidDay)
                     && dt.BaseDate.Year == Data.Year && dt.BaseDate.Month == Data.Month && dt.BaseDate >= Data.MinDate && dt.BaseDate <= Data.MaxDate)
                {
                    /*
                    Note-1: it has a OverrideTipText for a OverriddenHoliday even it is a IHoliday at the same time. So OverrideTipText should be checked first.
                    */
                    HolidayStyle style = null;
                    object holiday;
                    DayType dayType = Data.GetTypeOfDay( dt.BaseDate, ref style, out holiday);
                    // An OverriddenHoliday with non-empty OverrideTipText uses that text. A
                    // holiday name from the switch below, when present, replaces it because it is
                    // assigned later.
                    if (dayType == DayType.OverriddenHoliday && Data.OverrideTipText != "")
                    {
                        bShow = true;
                        _tipStr = Data.OverrideTipText;
                    }
                    switch (dayType)
                    {
                        case DayType.Holiday:
                        case DayType.ForcedHoliday:
                        case DayType.ForcedWorkday:
                            if (((IHoliday)holiday).Name != "" && (((IHoliday)holiday).Name) != null)
                            {
                                bShow = true;
                                _tipStr = ((IHoliday)holiday).Name;
                            }
                            break;
                    }
                }

                // Any earlier tip is removed before a new one is scheduled, so only one holiday
                // tip timer runs at a time.
                if (_holidayTipTimer.Enabled)
                {
                    DestoryCalendarToolTipAndStopTimer();
                }
                if (bShow)
                {
                    // The holiday tip timer starts only when NotesOperations reported nothing
                    // under the pointer, so a note tooltip takes priority.
                    if (result == UnderPoint.Nothing)
                    {
                        _holidayTipTimer.Interval = Data.TipInterval;
                        _holidayTipTimer.Enabled = true;
                    }

                }

                // update mouse offset
                OriginalMouseDate = dt;
            }
            return false;
        }

        /// <summary>
        /// Shows or hides note tooltips for the point and returns what lies under it.
        /// CheckShowToolTip uses that result to decide whether a holiday tip may start.
        /// </summary>
        private UnderPoint NotesOperations(Point point)
        {
            IList<NoteData> notes;
            NoteData noteData;
            UnderPoint result = GetNoteDataFromPoint(point, out noteData, out notes);

            // when point is under a note
            if (result == UnderPoint.Note && noteData != null)
            {
                if (Data.NoteArea.AutoEllipsis)
                {
                    // check wether note Text needs ellipsis
                    bool isNeedEllipsis = noteData.IsNeedEllipsis;


                    // first time point in note
                    if (OriginalNote == null)
                    {
                        OriginalNote = noteData.Note;
                        if (isNeedEllipsis)
                        {
                            // note's Text needs ellipsis
                            if (_holidayTipTimer.Enabled)
                            {
                                DestoryCalendarToolTipAndStopTimer();
                            }
                            ShowNoteToolTip(noteData.Text);
                        }
                        else
                        {
                            // ellipsis is not needed
                            result = UnderPoint.Nothing; 
                        }
                        Refresh();
                    }
                    // point in another note
                    else 
                    {
                        // change tooltip coordinates only when there are 2 notes
                        if (noteData.Note != OriginalNote)
                        {
                            HideNoteToolTip();

                            OriginalNote = noteData.Note;
                            Refresh();
                        }
                    }
                }
            }
            // point on the "More" button: show a NotesTip window with the hidden notes
            else if (result == UnderPoint.MoreButton)
            {
                if (Data.NoteArea.ShowMoreNotesTip)
                {
                    OriginalNote = null;
                    // _isPointOnMoreButton ensures the more-notes tooltip is built and shown once
                    // per entry onto the button, not on every move.
                    if (!_isPointOnMoreButton)
                    {
                        if (_holidayTipTimer.Enabled)
                        {
                            DestoryCalendarToolTipAndStopTimer();
                        }
                        _isPointOnMoreButton = true;
                        Font32 dayStyleFont32;
                        Data.GetDayStyle(true, out dayStyleFont32);
                        // The note font is derived from the day style font and copied into a
                        // System.Drawing.Font for the tooltip. Both Font32 objects are then
                        // disposed.
                        Font32 noteFont32 = Data.CreateNoteFont(dayStyleFont32);
                        dayStyleFont32.Dispose();
                        MoreNotesToolTip.Notes = notes;
                        MoreNotesToolTip.NoteFont = new Font(noteFont32.Name, noteFont32.Size, noteFont32.Style);
                        noteFont32.Dispose();
                        ShowMoreNotesToolTip();
                    }
                }
            }
            else // point not over note
            {
                // Leaving all notes and the More button clears the remembered note and hides
                // whichever note tooltips are open.
                if (Data.NoteArea.AutoEllipsis)
                {
                    if (OriginalNote != null)
                    {
                        OriginalNote = null;
                        HideNoteToolTip();
                        Refresh();
                    }
                }

                if (Data.NoteArea.ShowMoreNotesTip)
                {
                    if (_isPointOnMoreButton)
                    {
                        _isPointOnMoreButton = false;
                        HideMoreNotesToolTip();
                    }
                }

            }

            return result;
        }
        public override void OnMouseLeave(EventArgs e)
        {
            // Clearing the hover state means that re-entering the view over the same day is
            // treated as a new hover and can show its tip again.
            OriginalMouseDate = null;
            OriginalNote = null;
            _isPointOnMoreButton = false;
            if (_holidayTipTimer.Enabled)
            {
                DestoryCalendarToolTipAndStopTimer();
            }
            base.OnMouseLeave(e);
         
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {

            // Only the left button ends a gesture; other buttons go straight to the base handler.
            if (e.Button != MouseButtons.Left)
                base.OnMouseUp(e);
            else
            {
                // check for note drag
                if (Data.NoteArea.AllowDragDropNote && Data.ShowNotes)
                {
                    OnDragNoteMouseUp(e);
                }

                if (IsOperation)
                {
                    // Ending a row/column selection: One and MultiSimple clear IsOperation before
                    // committing, and MultiSimple moves the anchor to the focus date. MultiRich
                    // does not clear IsOperation here. All modes then finish through
                    // EndRowColumnSelect.
                    if (RowSeleting || ColumnSelecting)
                    {
                        Point point = new Point(e.X, e.Y);

                        if (Data.SelectionMode == SelectionMode.One || Data.SelectionMode == SelectionMode.MultiSimple)
                        {
                            IsOperation = false;
                            OnMouseUpOnRowColumnSelectRgn(PointViewToControl(point));
                            if (Data.SelectionMode == SelectionMode.MultiSimple)
                            {
                                OriginalSelectDate = (DateTimeEx)Data.FocusDate;
                            }
                        }
                        else if (Data.SelectionMode == SelectionMode.MultiRich)
                        {
                            OnMouseUpOnRowColumnSelectRgn(PointViewToControl(point));
                        }
                        EndRowColumnSelect();
                    }
                    else
                    {
                        DateTimeEx dt;
                        Point point = new Point(e.X, e.Y);
                        MonthDayType type;
                        int nResult = PointInView(point, out dt, out type);

                        // For One and MultiSimple the gesture ends here, and the flag is cleared
                        // before the selection is committed.
                        if (Data.SelectionMode == SelectionMode.One || Data.SelectionMode == SelectionMode.MultiSimple)
                        {
                            IsOperation = false;

                            Font32 dayStyleFont32;
                            if (!NeedHandleSpecialFocusRectangle(out dayStyleFont32))
                                OnMouseUpDownInValidDay(PointViewToControl(point));
                            else
                            {
                                // With a special focus rectangle, a day is selected only when the
                                // release lands on the current focus date. In that case it is
                                // scrolled into view and passed to UpdateSelectedDate.
                                if ((type == MonthDayType.ValidDay || type == MonthDayType.PreTrail || type == MonthDayType.PostTrail) && 
                                    (dt.BaseDate == Data.FocusDate))
                                {
                                    UpdateFocusDate(dt.BaseDate, true);
                                    UpdateSelectedDate(new DateTime[] { dt.BaseDate }, CollectionChangeAction.Remove);
                                }
                                else
                                {
                                    // Otherwise only the focus moves: to the release day if it is
                                    // a real day, else back to the focus saved at mouse-down.
                                    // Example: press on the 10th, drag to the 12th, release: the
                                    // focus is still the 10th, so it moves to the 12th and nothing
                                    // is selected.
                                    UpdateFocusDate(type == MonthDayType.ValidDay || type == MonthDayType.PreTrail || type == MonthDayType.PostTrail ? dt.BaseDate : OriginalFocusDate, false);
                                }
                            }
                            // In MultiSimple the anchor follows the final focus date for later
                            // range operations.
                            if (Data.SelectionMode == SelectionMode.MultiSimple)
                            {
                                OriginalSelectDate = new DateTimeEx(Data.FocusDate);
                            }
                        }
                        else if (Data.SelectionMode == SelectionMode.MultiRich)
                        {
                            OnMouseUpDownInValidDay(PointViewToControl(point));
                        }
                    }
                }
                if (Data.NoteArea.AllowDragDropNote && Data.ShowNotes)
                {
                    EndDragDrop(false);
                }

                // Releasing after a title-arrow press stops the repeat timer, resets
                // _titleArrowStatus to 0 and redraws that arrow released.
                if (_titleArrowStatus != 0)
                {
                    _scrollForTitleArrowTimer.Enabled = _mouseInTitleArrow = false;
                    if (_titleArrowStatus == 1)
                    {
                        _titleArrowStatus = 0;
                        Draw(Data.RectanglesInView(ClientRectangle, RectangleFlags.LeftArrow)[0]);
                    }
                    else
                    {
                        _titleArrowStatus = 0;
                        Draw(Data.RectanglesInView(ClientRectangle, RectangleFlags.Rightarrow)[0]);
                    }
                }
                // The zoom-out action runs only when the button is released while the pointer is
                // still over it.
                if (ZoomOutButton.Capture)
                {
                    ZoomOutButton.ButtonState = ButtonState.Normal;
                    if (ZoomOutButton.ClientRectangle.Contains(new Point(e.X, e.Y)))
                    {
                        OnZoomOutButtonUp();
                    }
                    ZoomOutButton.Capture = false;
                }
                // Releasing the zoom-in button only restores its state; this class attaches no
                // action to it.
                if (ZoomInButton.Capture)
                {
                    ZoomInButton.ButtonState = ButtonState.Normal;
                    ZoomInButton.Capture = false;
                }
                // Capture is always released at the end of a left-button release.
                Capture = false;
                base.OnMouseUp(e);
            }
        }

        private void OnZoomOutButtonUp()
        {
            ZoomOut();
        }
        /// <summary>
        /// Does nothing in this class. A derived view can override it to act when the zoom-out
        /// button is clicked.
        /// </summary>
        protected virtual void ZoomOut()
        {
        }
    }
}
