using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    using Control = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control;
    using ControlStyles = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ControlStyles;
    using ButtonState = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ButtonState;
    using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;
    using Gdi = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
    using Font = System.Drawing.Font;

    /// <summary>
    /// One panel of the calendar (a month of days, or a year of months) as an element of the
    /// CalendarView. The panel's data (CalendarUnitData) lays out and draws the items and keeps the
    /// selection; the view puts the header and the item grid in place, draws the data, turns mouse
    /// and keyboard input into selection, scrolling and zooming, and shows the navigate tip (the
    /// list of neighbouring months or years that opens while the header title is pressed).
    /// </summary>
    internal class CalendarUnitView : Control
    {
        /// <summary>The space around texts in items, headers and tips.</summary>
        internal const int UNIT_MARGIN = 2;

        /// <summary>How far below the cursor a tip is shown.</summary>
        internal const int TOOLTIP_POSOFFSET = 20;

        /// <summary>The step of a scroll.</summary>
        internal enum ScrollLevel
        {
            Month,
            Year,
        }

        private readonly CalendarType _calendarType;
        private readonly UnitHeader _header;
        private CalendarUnitData _data;
        private bool _operateRS = true;
        private MouseButtons _mouseButton = MouseButtons.None;
        private NavigateTip _navigateTip;
        private UnitHeader.UnitHeaderButton _pressedButton;
        private bool _selecting;

        public event ClickDateEventHandler ClickDate;

        public event ClickDateEventHandler DoubleClickDate;

        internal event EventHandler<NavigateTip.SettingCaptureEventArgs> NavTipSettingCapture;

        public CalendarUnitView(CalendarType calendarType)
        {
            this._calendarType = calendarType;
            this._header = new UnitHeader(this);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
        }

        public CalendarType CalendarType
        {
            get { return this._calendarType; }
        }

        /// <summary>The data shown; it is attached to this view while it is set.</summary>
        public CalendarUnitData Data
        {
            get { return this._data; }
            set
            {
                if (this._data == value)
                {
                    return;
                }
                if (this._data != null)
                {
                    this._data.View = null;
                }
                this._data = value;
                if (this._data != null)
                {
                    this._data.View = this;
                }
                this.PerformLayout();
                this.Invalidate();
            }
        }

        /// <summary>The calendar the panel belongs to, or null for a panel on its own.</summary>
        public new CalendarView Parent
        {
            get { return base.Parent as CalendarView; }
            set { base.Parent = value; }
        }

        public UnitHeader Header
        {
            get { return this._header; }
        }

        public Rectangle ClientRectangle
        {
            get { return new Rectangle(Point.Empty, this.Size); }
        }

        public virtual Color DefaultBackColor
        {
            get { return SystemColors.Window; }
        }

        public virtual Font DefaultFont
        {
            get { return System.Windows.Forms.Control.DefaultFont; }
        }

        public virtual bool IsThemeActived
        {
            get { return this.Parent != null ? this.Parent.IsThemeActived : XPTheme.IsActive; }
        }

        /// <summary>Repaints the part of the panel.</summary>
        public void Draw(Rectangle rectangle)
        {
            this.Refresh(rectangle, false);
        }

        /// <summary>Whether keyboard and mouse operations redraw as they go.</summary>
        internal virtual bool OperateRS
        {
            get { return this._operateRS; }
            set { this._operateRS = value; }
        }

        /// <summary>The mouse button of the click in progress.</summary>
        protected internal virtual MouseButtons MouseButton
        {
            get { return this._mouseButton; }
            set { this._mouseButton = value; }
        }

        protected internal virtual bool CanShowNavigateTip
        {
            get { return this._data != null && this._data.ShowHeader; }
        }

        /// <summary>How many items an arrow scrolls: the data's ScrollRate, or 1.</summary>
        public virtual int GetActualScrollRate()
        {
            return this._data == null || this._data.ScrollRate == 0 ? 1 : this._data.ScrollRate;
        }

        /// <summary>The index of the item at the point, or -1 (the heading row of the grid has none).</summary>
        public virtual int GetDateItemIndex(Point p)
        {
            if (this._data == null)
            {
                return -1;
            }
            Grid lines = this._data.InternalLines;
            Point cell = lines.PointToColumnRow(p);
            if (cell.X < 0 || cell.Y <= 0)
            {
                return -1;
            }
            return (cell.Y - 1) * lines.ContentColumns + cell.X;
        }

        /// <summary>
        /// The item an arrow or paging key moves the focus to: left and right step one item, up and
        /// down a row of the grid, Page Up and Page Down one panel (a year, or a month), Home and
        /// End the first and last item of the panel. The result is kept within MinDate..MaxDate.
        /// </summary>
        protected virtual DateTime GetKeyMoveTarget(KeyEventArgs e)
        {
            DateTime focused = this._data.FocusedItem;
            bool months = this._calendarType == CalendarType.YearMonth;
            int columns = Math.Max(1, this._data.InternalLines.ContentColumns);
            DateTime result = focused;
            try
            {
                switch (e.KeyCode)
                {
                    case Keys.Left:
                        result = months ? focused.AddMonths(-1) : focused.AddDays(-1);
                        break;
                    case Keys.Right:
                        result = months ? focused.AddMonths(1) : focused.AddDays(1);
                        break;
                    case Keys.Up:
                        result = months ? focused.AddMonths(-columns) : focused.AddDays(-columns);
                        break;
                    case Keys.Down:
                        result = months ? focused.AddMonths(columns) : focused.AddDays(columns);
                        break;
                    case Keys.PageUp:
                        result = months ? focused.AddYears(-this.GetCtrlPageUpDownKeyOffset()) : focused.AddMonths(-this.GetCtrlPageUpDownKeyOffset());
                        break;
                    case Keys.PageDown:
                        result = months ? focused.AddYears(this.GetCtrlPageUpDownKeyOffset()) : focused.AddMonths(this.GetCtrlPageUpDownKeyOffset());
                        break;
                    case Keys.Home:
                        result = months ? new DateTime(focused.Year, 1, 1) : new DateTime(focused.Year, focused.Month, 1);
                        break;
                    case Keys.End:
                        result = months ? new DateTime(focused.Year, 12, 1) : new DateTime(focused.Year, focused.Month, DateTime.DaysInMonth(focused.Year, focused.Month));
                        break;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                result = e.KeyCode == Keys.Left || e.KeyCode == Keys.Up || e.KeyCode == Keys.PageUp ? this._data.MinDate : this._data.MaxDate;
            }
            if (result > this._data.MaxDate)
            {
                result = this._data.MaxDate;
            }
            if (result < this._data.MinDate)
            {
                result = this._data.MinDate;
            }
            return result;
        }

        /// <summary>How many panels Ctrl+Page Up/Down moves; 1 on its own.</summary>
        protected virtual int GetCtrlPageUpDownKeyOffset()
        {
            return 1;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || this._data == null)
            {
                return;
            }
            switch (e.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.Home:
                case Keys.End:
                    this._data.FocusedItem = this.GetKeyMoveTarget(e);
                    e.Handled = true;
                    break;
                case Keys.Space:
                case Keys.Enter:
                    if (this._data.Selector != null)
                    {
                        this._data.Selector.SelectedDate = this._data.FocusedItem;
                    }
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>Scrolls the panel, through the calendar when it has one.</summary>
        protected internal virtual void Scroll(int scrollCount, ScrollLevel scrollLevel, bool autoUpdateFocusedItem)
        {
            if (this.Parent != null)
            {
                this.Parent.Scroll(scrollCount, scrollLevel, autoUpdateFocusedItem, false);
                return;
            }
            if (this._data == null || scrollCount == 0)
            {
                return;
            }
            DateTime focused = this._data.FocusedItem;
            DateTime target;
            try
            {
                target = scrollLevel == ScrollLevel.Year ? focused.AddYears(scrollCount) : focused.AddMonths(scrollCount);
            }
            catch (ArgumentOutOfRangeException)
            {
                target = scrollCount < 0 ? this._data.MinDate : this._data.MaxDate;
            }
            if (autoUpdateFocusedItem)
            {
                this._data.FocusedItem = target < this._data.MinDate ? this._data.MinDate : target > this._data.MaxDate ? this._data.MaxDate : target;
            }
            this.Invalidate();
        }

        /// <summary>Changes between the month and year panels, through the calendar.</summary>
        protected virtual void OnZoom(CalendarType calendarType)
        {
            if (this.Parent != null)
            {
                this.Parent.Zoom(calendarType);
            }
        }

        /// <summary>Carries out a header button: Forward goes back in time, Backward ahead.</summary>
        public void DoHeaderNavigate(UnitHeader.NavigateAction action)
        {
            ScrollLevel level = this._calendarType == CalendarType.YearMonth ? ScrollLevel.Year : ScrollLevel.Month;
            switch (action)
            {
                case UnitHeader.NavigateAction.Forward:
                    this.Scroll(-this.GetActualScrollRate(), level, true);
                    break;
                case UnitHeader.NavigateAction.Backward:
                    this.Scroll(this.GetActualScrollRate(), level, true);
                    break;
                case UnitHeader.NavigateAction.ZoomIn:
                    this.OnZoom(CalendarType.MonthDay);
                    break;
                case UnitHeader.NavigateAction.ZoomOut:
                    this.OnZoom(CalendarType.YearMonth);
                    break;
            }
        }

        protected virtual void OnMouseDownSelection(MouseEventArgs e)
        {
            DateTime? item = this.ItemAt(e.Location);
            if (item.HasValue && this._data.Selector != null && e.Clicks == 1)
            {
                this._data.Selector.MouseDownTo(item.Value);
                this._selecting = true;
            }
        }

        protected virtual void OnMouseMoveSelection(MouseEventArgs e)
        {
            DateTime? item = this.ItemAt(e.Location);
            if (item.HasValue && this._data.Selector != null)
            {
                this._data.Selector.MouseMoveTo(item.Value);
            }
        }

        protected virtual void OnMouseUpSelection(MouseEventArgs e)
        {
            DateTime? item = this.ItemAt(e.Location);
            if (this._data.Selector == null)
            {
                return;
            }
            if (item.HasValue)
            {
                this._data.Selector.MouseUpTo(item.Value);
            }
            else
            {
                this._data.Selector.CancelSelecting();
            }
        }

        private DateTime? ItemAt(Point point)
        {
            if (this._data == null || !this._data.InternalLines.Bounds.Contains(point))
            {
                return null;
            }
            return this._data.GetItemValue(this.GetDateItemIndex(point));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.MouseButton = e.Button;
            if (this._data == null || (e.Button & MouseButtons.Left) == 0)
            {
                return;
            }
            UnitHeader.UnitHeaderButton button = this._header.ButtonAt(e.Location);
            if (button != null)
            {
                this._pressedButton = button;
                button.ButtonState = ButtonState.Pushed;
                this.Invalidate();
                return;
            }
            if (this._data.InternalLines.Bounds.Contains(e.Location))
            {
                this.OnMouseDownSelection(e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (this._navigateTip != null && this._navigateTip.Visible)
            {
                this._navigateTip.TrackMouse(System.Windows.Forms.Control.MousePosition);
                return;
            }
            if (this._pressedButton != null)
            {
                ButtonState state = this._pressedButton.ClientRectangle.Contains(e.Location) ? ButtonState.Pushed : ButtonState.Normal;
                if (this._pressedButton.ButtonState != state)
                {
                    this._pressedButton.ButtonState = state;
                    this.Invalidate();
                }
                return;
            }
            if (this._selecting && (e.Button & MouseButtons.Left) != 0)
            {
                this.OnMouseMoveSelection(e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (this._navigateTip != null)
            {
                this.CloseNavigateTip(true);
                return;
            }
            if (this._pressedButton != null)
            {
                UnitHeader.UnitHeaderButton button = this._pressedButton;
                this._pressedButton = null;
                bool inside = button.ClientRectangle.Contains(e.Location);
                button.ButtonState = ButtonState.Normal;
                this.Invalidate();
                if (inside && button.Enable)
                {
                    this.DoHeaderNavigate(button.Action);
                }
                return;
            }
            if (this._selecting)
            {
                this._selecting = false;
                this.OnMouseUpSelection(e);
            }
            this.MouseButton = MouseButtons.None;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            DateTime? item = this.ItemAt(e.Location);
            if (item.HasValue && e.Button == MouseButtons.Left)
            {
                this.ClickDate?.Invoke(this, new ClickDateEventArgs(item));
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            DateTime? item = this.ItemAt(e.Location);
            if (item.HasValue && e.Button == MouseButtons.Left)
            {
                this.DoubleClickDate?.Invoke(this, new ClickDateEventArgs(item));
            }
        }

        protected override void OnMouseCaptureChanged(EventArgs e)
        {
            base.OnMouseCaptureChanged(e);
            if (this._navigateTip != null && !this.IsMouseOver && System.Windows.Forms.Control.MouseButtons == MouseButtons.None)
            {
                this.CloseNavigateTip(false);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.PerformLayout();
        }

        /// <summary>The header on top (when shown), the item grid in the rest within the inner margins.</summary>
        protected override void OnLayout(EventArgs e)
        {
            base.OnLayout(e);
            if (this._data == null)
            {
                return;
            }
            int headerHeight = 0;
            if (this._data.ShowHeader)
            {
                headerHeight = this._data.HeaderHeight > 0 && !this.AutoSize ? this._data.HeaderHeight : this._data.PreferredHeaderHeight;
                headerHeight = Math.Min(headerHeight, this.Height);
            }
            this._header.ClientRectangle = new Rectangle(0, 0, this.Width, headerHeight);
            Padding margins = this._data.InnerMargins;
            this._data.InternalLines.Bounds = new Rectangle(margins.Left, headerHeight + margins.Top,
                this.Width - margins.Horizontal, this.Height - headerHeight - margins.Vertical);
        }

        protected override void OnPaintControl(PaintEventArgs e)
        {
            if (this._data != null)
            {
                this._data.Draw(e.Context.GdiGraphics, this.ClientRectangle);
            }
        }

        #region navigate tip

        /// <summary>The tip for the months around the shown one; each item a month.</summary>
        protected virtual NavigateTip CreateNavigateTip(Size size, Font font, DateTime firstItem, bool beginFromYearZero, Rectangle[] itemRectangles)
        {
            return new NavigateTip(size, font, this._data.MaxDate, this._data.MinDate, firstItem, beginFromYearZero, CalendarYear.Normal, Months.January, itemRectangles, this);
        }

        /// <summary>How many panels before this one in the calendar (the first tip item is that far past MinDate).</summary>
        protected virtual int AdjustTipMinDate()
        {
            return 0;
        }

        /// <summary>How many items the tip can show in all: the months from MinDate to MaxDate.</summary>
        protected virtual int GetNaviTipDisplayCount()
        {
            DateTime min = this._data.MinDate;
            DateTime max = this._data.MaxDate;
            return (max.Year - min.Year) * 12 + max.Month - min.Month + 1;
        }

        /// <summary>
        /// Where the tip goes and what it holds: seven months centred on the shown one, as wide as
        /// the header title, centred on the title and on the cursor.
        /// </summary>
        protected virtual NavigateTipInfo GenerateNavTipInfo()
        {
            Font font = this.Font ?? this.DefaultFont;
            DateTime focused = this._data.FocusedItem;
            DateTime current = new DateTime(focused.Year, focused.Month, 1);
            int before = Math.Min(3, Math.Max(0, (current.Year - this._data.MinDate.Year) * 12 + current.Month - this._data.MinDate.Month));
            int after = Math.Min(3, Math.Max(0, (this._data.MaxDate.Year - current.Year) * 12 + this._data.MaxDate.Month - current.Month));
            int count = before + 1 + after;
            Size text = TextRenderer.MeasureText("9999/99 ", font);
            Size item = new Size(Math.Max(text.Width, this._header.TitleRectangle.Width / 2) + 2 * UNIT_MARGIN, text.Height + 2 * UNIT_MARGIN);
            Rectangle[] items = new Rectangle[count];
            for (int i = 0; i < count; i++)
            {
                items[i] = new Rectangle(1, 1 + i * item.Height, item.Width, item.Height);
            }
            Size size = new Size(item.Width + 2, item.Height * count + 2);
            Rectangle title = this._header.TitleRectangle;
            Point location = CalendarCoordinateConvert.PointViewToScreen(this, new Point(title.X + title.Width / 2 - size.Width / 2, 0));
            location.Y = System.Windows.Forms.Control.MousePosition.Y - (item.Height / 2 + before * item.Height) - 1;
            return new NavigateTipInfo(new Rectangle(AdjustTipLocation(location, size), size), items, font, current.AddMonths(-before), false);
        }

        /// <summary>Builds the tip from GenerateNavTipInfo and shows it while the title stays pressed.</summary>
        protected void GenerateTipInfoAndShowNavigateTip()
        {
            NavigateTipInfo info = this.GenerateNavTipInfo();
            if (info == null || info.Bounds.IsEmpty || info.ItemRectangles.Length == 0)
            {
                return;
            }
            this.CloseNavigateTip(false);
            this._navigateTip = this.CreateNavigateTip(info.Bounds.Size, info.Font, info.FirstItem, info.BeginFromYearZero, info.ItemRectangles);
            this.NavTipSettingCapture?.Invoke(this, new NavigateTip.SettingCaptureEventArgs(true));
            this._navigateTip.Show(info.Bounds.Location);
            this._navigateTip.TrackMouse(System.Windows.Forms.Control.MousePosition);
        }

        /// <summary>Closes the tip; with commit, the item chosen in it becomes the focused one.</summary>
        private void CloseNavigateTip(bool commit)
        {
            NavigateTip tip = this._navigateTip;
            if (tip == null)
            {
                return;
            }
            this._navigateTip = null;
            DateTime? selected = tip.NavigeteRule.SelectedItem;
            tip.Close();
            this.NavTipSettingCapture?.Invoke(this, new NavigateTip.SettingCaptureEventArgs(false));
            if (this.Parent != null)
            {
                this.Parent.IsNavTipMouseUp = true;
            }
            if (commit && selected.HasValue && this._data != null)
            {
                DateTime target = selected.Value;
                if (target < this._data.MinDate)
                {
                    target = this._data.MinDate;
                }
                if (target > this._data.MaxDate)
                {
                    target = this._data.MaxDate;
                }
                this._data.FocusedItem = target;
                this.Invalidate();
            }
        }

        /// <summary>Moves a tip of the size inside the screen that holds the point.</summary>
        internal static Point AdjustTipLocation(Point location, Size size)
        {
            Rectangle screen = Screen.FromPoint(location).Bounds;
            int x = Math.Max(screen.Left, Math.Min(location.X, screen.Right - size.Width));
            int y = Math.Max(screen.Top, Math.Min(location.Y, screen.Bottom - size.Height));
            return new Point(x, y);
        }

        #endregion

        /// <summary>Where the navigate tip goes and what it shows.</summary>
        internal class NavigateTipInfo
        {
            public NavigateTipInfo(Rectangle bounds, Rectangle[] itemRectangles, Font font, DateTime firstItem, bool beginFromYearZero)
            {
                this.Bounds = bounds;
                this.ItemRectangles = itemRectangles ?? new Rectangle[0];
                this.Font = font;
                this.FirstItem = firstItem;
                this.BeginFromYearZero = beginFromYearZero;
            }

            /// <summary>The tip's screen bounds.</summary>
            public Rectangle Bounds { get; }

            /// <summary>The items' bounds inside the tip, top to bottom.</summary>
            public Rectangle[] ItemRectangles { get; }

            public Font Font { get; }

            public DateTime FirstItem { get; }

            public bool BeginFromYearZero { get; }
        }

        /// <summary>
        /// The header of a panel: the title between the navigation buttons (back and zoom-out on
        /// the left, zoom-in and ahead on the right).
        /// </summary>
        internal class UnitHeader
        {
            internal enum ButtonType
            {
                LeftArrow,
                RightArrow,
                ZoomIn,
                ZoomOut,
            }

            internal enum NavigateAction
            {
                Forward,
                Backward,
                ZoomIn,
                ZoomOut,
            }

            private readonly CalendarUnitView _owner;
            private Rectangle _clientRectangle;

            public UnitHeader(CalendarUnitView owner)
            {
                this._owner = owner;
                this.LeftArrowButton = new UnitHeaderButton(owner, ButtonType.LeftArrow);
                this.RightArrowButton = new UnitHeaderButton(owner, ButtonType.RightArrow);
                this.ZoomInButton = new UnitHeaderButton(owner, ButtonType.ZoomIn);
                this.ZoomOutButton = new UnitHeaderButton(owner, ButtonType.ZoomOut);
            }

            public UnitHeaderButton LeftArrowButton { get; }

            public UnitHeaderButton RightArrowButton { get; }

            public UnitHeaderButton ZoomInButton { get; }

            public UnitHeaderButton ZoomOutButton { get; }

            /// <summary>The header's bounds in the panel; setting it places the buttons.</summary>
            public Rectangle ClientRectangle
            {
                get { return this._clientRectangle; }
                set
                {
                    this._clientRectangle = value;
                    this.LayoutButtons();
                }
            }

            public Size Size
            {
                get { return this._clientRectangle.Size; }
            }

            /// <summary>The header less the visible buttons.</summary>
            public Rectangle TitleRectangle
            {
                get
                {
                    Rectangle title = this._clientRectangle;
                    foreach (UnitHeaderButton button in this.Buttons)
                    {
                        if (button.Visible)
                        {
                            if (button.ClientRectangle.X <= title.X)
                            {
                                int cut = button.ClientRectangle.Right - title.X;
                                title.X += cut;
                                title.Width -= cut;
                            }
                            else
                            {
                                title.Width = Math.Min(title.Width, button.ClientRectangle.X - title.X);
                            }
                        }
                    }
                    return title;
                }
            }

            private IEnumerable<UnitHeaderButton> Buttons
            {
                get
                {
                    yield return this.LeftArrowButton;
                    yield return this.ZoomOutButton;
                    yield return this.ZoomInButton;
                    yield return this.RightArrowButton;
                }
            }

            internal UnitHeaderButton ButtonAt(Point point)
            {
                foreach (UnitHeaderButton button in this.Buttons)
                {
                    if (button.Visible && button.ClientRectangle.Contains(point))
                    {
                        return button;
                    }
                }
                return null;
            }

            /// <summary>Square buttons at the ends: back and zoom-out on the left, zoom-in and ahead on the right.</summary>
            private void LayoutButtons()
            {
                Rectangle header = this._clientRectangle;
                int size = Math.Min(header.Height, Math.Max(0, header.Width / 4));
                int left = header.X;
                int right = header.Right;
                foreach (UnitHeaderButton button in new[] { this.LeftArrowButton, this.ZoomOutButton })
                {
                    if (button.Visible)
                    {
                        button.ClientRectangle = new Rectangle(left, header.Y, size, header.Height);
                        left += size;
                    }
                }
                foreach (UnitHeaderButton button in new[] { this.RightArrowButton, this.ZoomInButton })
                {
                    if (button.Visible)
                    {
                        right -= size;
                        button.ClientRectangle = new Rectangle(right, header.Y, size, header.Height);
                    }
                }
            }

            /// <summary>Draws the header: its style's background and border, the title, and the visible buttons.</summary>
            public void Draw(Gdi.Graphics g32, FlatStyle flatStyle, Style style, Font font, XPThemes xpThemes, bool isThemeActived, bool enabled)
            {
                if (this._clientRectangle.Width <= 0 || this._clientRectangle.Height <= 0 || this._owner.Data == null)
                {
                    return;
                }
                this.LayoutButtons();
                using (Gdi.Font font32 = new Gdi.FontBuilder(font).Create())
                {
                    Rectangle title = this.TitleRectangle;
                    CalendarUnitData data = this._owner.Data;
                    DateTime focused = data.FocusedItem;
                    string text = data.CanDisplayHeaderString() ? data.GetHeaderString(focused, true) : string.Empty;
                    CalendarUnitData.DrawStyle(g32, style.BackColor, style.ForeColor, style.BorderColor, style.BorderStyle, style.Bevel,
                        font32, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFormat.Default,
                        style.TextHAlign, style.TextVAlign, this._clientRectangle, string.Empty, false);
                    if (title.Width > 0 && text.Length > 0)
                    {
                        CalendarHelper.DrawStringSingleLine(g32.DeviceContext.Handle, text, font32, Rectangle.Inflate(title, -UNIT_MARGIN, -UNIT_MARGIN),
                            style.TextHAlign, style.TextVAlign, style.TextEffect, enabled ? style.ForeColor : SystemColors.GrayText);
                    }
                }
                foreach (UnitHeaderButton button in this.Buttons)
                {
                    if (button.Visible)
                    {
                        button.Draw(g32, style.BackColor, style.ForeColor, flatStyle, isThemeActived, enabled);
                    }
                }
            }

            /// <summary>A navigation button of the header.</summary>
            internal class UnitHeaderButton
            {
                private readonly CalendarUnitView _owner;
                private bool _visible = true;

                public UnitHeaderButton(CalendarUnitView owner, ButtonType buttonType)
                {
                    this._owner = owner;
                    this.ButtonType = buttonType;
                    this.Enable = true;
                    this.ButtonState = ButtonState.Normal;
                    this._visible = buttonType == ButtonType.LeftArrow || buttonType == ButtonType.RightArrow;
                }

                public ButtonType ButtonType { get; }

                /// <summary>What pressing the button does.</summary>
                public NavigateAction Action
                {
                    get
                    {
                        switch (this.ButtonType)
                        {
                            case ButtonType.LeftArrow: return NavigateAction.Forward;
                            case ButtonType.RightArrow: return NavigateAction.Backward;
                            case ButtonType.ZoomIn: return NavigateAction.ZoomIn;
                            default: return NavigateAction.ZoomOut;
                        }
                    }
                }

                public Rectangle ClientRectangle { get; set; }

                public Point Location
                {
                    get { return this.ClientRectangle.Location; }
                }

                public Size Size
                {
                    get { return this.ClientRectangle.Size; }
                }

                public bool Visible
                {
                    get { return this._visible; }
                    set { this._visible = value; }
                }

                public bool Enable { get; set; }

                public ButtonState ButtonState { get; set; }

                /// <summary>Whether the button holds the mouse (pressed and not yet released).</summary>
                public bool Capture { get; set; }

                public void Draw(Gdi.Graphics g32, Color backColor, Color foreColor, FlatStyle flatStyle, bool isThemeActived, bool enabled)
                {
                    Rectangle bounds = this.ClientRectangle;
                    if (bounds.Width <= 0 || bounds.Height <= 0)
                    {
                        return;
                    }
                    bool active = enabled && this.Enable;
                    ButtonState state = active ? this.ButtonState : ButtonState.Inactive;
                    Color arrowColor = active ? foreColor : SystemColors.GrayText;
                    switch (this.ButtonType)
                    {
                        case ButtonType.LeftArrow:
                            CalendarHelper.DrawDoubleArrow(g32, flatStyle, bounds, state, SymbolDirection.Left, arrowColor);
                            break;
                        case ButtonType.RightArrow:
                            CalendarHelper.DrawDoubleArrow(g32, flatStyle, bounds, state, SymbolDirection.Right, arrowColor);
                            break;
                        case ButtonType.ZoomIn:
                            CalendarHelper.DrawZoomIn(g32, bounds, arrowColor, state, active);
                            break;
                        case ButtonType.ZoomOut:
                            CalendarHelper.DrawZoomOut(g32, bounds, arrowColor, state, active);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The list of neighbouring months (or years) shown while the header title is pressed:
        /// moving the mouse over it picks an item, moving beyond its top or bottom edge scrolls it,
        /// and releasing the button goes to the picked item.
        /// </summary>
        internal class NavigateTip : IDisposable
        {
            /// <summary>Raised when the tip starts (Capture true) and stops holding the mouse.</summary>
            internal class SettingCaptureEventArgs : EventArgs
            {
                public SettingCaptureEventArgs(bool capture)
                {
                    this.Capture = capture;
                }

                public bool Capture { get; }
            }

            /// <summary>Whether the tip holds the mouse while it is shown; its owner releases it when it goes.</summary>
            public bool Capture { get; set; }

            /// <summary>
            /// The items of a navigate tip: DisplayCount items from FirstItem on, each NextItem of
            /// the one before; scrolling moves FirstItem within MinDate..MaxDate.
            /// </summary>
            internal abstract class NavigateRule
            {
                private int _selectedIndex = -1;

                protected NavigateRule(DateTime minDate, DateTime maxDate, DateTime firstItem, bool beginFromYearZero, int displayCount, CalendarYear calendarYear, Months firstFiscalMonth)
                {
                    this.MinDate = minDate;
                    this.MaxDate = maxDate;
                    this.FirstItem = firstItem;
                    this.BeginFromYearZero = beginFromYearZero;
                    this.DisplayCount = Math.Max(1, displayCount);
                    this.CalendarYear = calendarYear;
                    this.FirstFiscalMonth = firstFiscalMonth;
                }

                public DateTime MinDate { get; }

                public DateTime MaxDate { get; }

                public DateTime FirstItem { get; set; }

                public bool BeginFromYearZero { get; set; }

                public int DisplayCount { get; }

                public CalendarYear CalendarYear { get; }

                public Months FirstFiscalMonth { get; }

                /// <summary>The picked item, or null.</summary>
                public DateTime? SelectedItem { get; set; }

                /// <summary>The caption of the item.</summary>
                protected abstract string GetItemString(DateTime item);

                /// <summary>The item after the given one.</summary>
                protected abstract DateTime NextItem(DateTime item);

                /// <summary>The items shown, first to last, with their captions.</summary>
                public IList<KeyValuePair<DateTime?, string>> GetItems()
                {
                    List<KeyValuePair<DateTime?, string>> items = new List<KeyValuePair<DateTime?, string>>();
                    DateTime item = this.FirstItem;
                    for (int i = 0; i < this.DisplayCount; i++)
                    {
                        if (i == 0 && this.BeginFromYearZero)
                        {
                            items.Add(new KeyValuePair<DateTime?, string>(null, string.Empty));
                            continue;
                        }
                        items.Add(new KeyValuePair<DateTime?, string>(item, this.GetItemString(item)));
                        try
                        {
                            item = this.NextItem(item);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            break;
                        }
                    }
                    return items;
                }

                public virtual void ClearSelection()
                {
                    this._selectedIndex = -1;
                    this.SelectedItem = null;
                }

                public virtual int GetSelectedIndex()
                {
                    return this._selectedIndex;
                }

                /// <summary>Moves the first item by offset items; false when it cannot move.</summary>
                protected virtual bool ScrollItem(int offset)
                {
                    if (offset == 0)
                    {
                        return false;
                    }
                    DateTime first = this.FirstItem;
                    DateTime moved = first;
                    try
                    {
                        for (int i = 0; i < Math.Abs(offset); i++)
                        {
                            moved = offset > 0 ? this.NextItem(moved) : this.PreviousItem(moved);
                        }
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        return false;
                    }
                    if (moved < new DateTime(this.MinDate.Year, this.MinDate.Month, 1) || moved > this.MaxDate)
                    {
                        return false;
                    }
                    this.FirstItem = moved;
                    return true;
                }

                /// <summary>The item before the given one: by default a month back.</summary>
                protected virtual DateTime PreviousItem(DateTime item)
                {
                    return item.AddMonths(-1);
                }

                /// <summary>Picks the item at the index of the shown items; true when the pick changed.</summary>
                protected virtual bool Select(int index)
                {
                    if (this._selectedIndex == index)
                    {
                        return false;
                    }
                    this._selectedIndex = index;
                    IList<KeyValuePair<DateTime?, string>> items = this.GetItems();
                    this.SelectedItem = index >= 0 && index < items.Count ? items[index].Key : null;
                    return true;
                }

                internal bool PerformScroll(int offset)
                {
                    return this.ScrollItem(offset);
                }

                internal bool PerformSelect(int index)
                {
                    return this.Select(index);
                }
            }

            /// <summary>The months of the tip of a month panel.</summary>
            private sealed class MonthNavigateRule : NavigateRule
            {
                public MonthNavigateRule(DateTime minDate, DateTime maxDate, DateTime firstItem, bool beginFromYearZero, int displayCount, CalendarYear calendarYear, Months firstFiscalMonth)
                    : base(minDate, maxDate, firstItem, beginFromYearZero, displayCount, calendarYear, firstFiscalMonth)
                {
                }

                protected override string GetItemString(DateTime item)
                {
                    return item.ToString("Y", System.Globalization.CultureInfo.CurrentCulture);
                }

                protected override DateTime NextItem(DateTime item)
                {
                    return item.AddMonths(1);
                }
            }

            private readonly Rectangle[] _itemRectangles;
            private readonly Font _font;
            private readonly CalendarUnitView _parent;
            private readonly NavigateRule _rule;
            private TipWindow _window;
            private Timer _scrollTimer;
            private int _scrollDirection;

            public NavigateTip(Size size, Font font, DateTime maxDate, DateTime minDate, DateTime firstItem, bool beginFromYearZero,
                CalendarYear calendarYear, Months firstFiscalMonth, Rectangle[] itemRectangle, CalendarUnitView parent)
            {
                this.Size = size;
                this._font = font;
                this._itemRectangles = itemRectangle ?? new Rectangle[0];
                this._parent = parent;
                this._rule = this.CreateNavigateRule(minDate, maxDate, firstItem, beginFromYearZero, this._itemRectangles.Length, calendarYear, firstFiscalMonth);
            }

            public Size Size { get; }

            public CalendarUnitView Parent
            {
                get { return this._parent; }
            }

            public NavigateRule NavigeteRule
            {
                get { return this._rule; }
            }

            public bool Visible
            {
                get { return this._window != null && this._window.Visible; }
            }

            protected virtual NavigateRule CreateNavigateRule(DateTime minDate, DateTime maxDate, DateTime firstItem, bool beginFromYearZero, int displayCount, CalendarYear calendarYear, Months firstFiscalMonth)
            {
                return new MonthNavigateRule(minDate, maxDate, firstItem, beginFromYearZero, displayCount, calendarYear, firstFiscalMonth);
            }

            public void Show(Point screenLocation)
            {
                if (this._window == null)
                {
                    this._window = new TipWindow(this);
                }
                this._window.ShowAt(new Rectangle(screenLocation, this.Size));
            }

            public void Close()
            {
                this.StopScroll();
                if (this._window != null)
                {
                    this._window.Close();
                    this._window.Dispose();
                    this._window = null;
                }
            }

            public void Dispose()
            {
                this.Close();
            }

            /// <summary>Picks the item under the screen point; above or below the tip scrolls it while the mouse stays there.</summary>
            internal void TrackMouse(Point screenPoint)
            {
                if (this._window == null)
                {
                    return;
                }
                Point point = this._window.PointToClient(screenPoint);
                if (point.Y < 0)
                {
                    this.StartScroll(-1);
                    return;
                }
                if (point.Y >= this.Size.Height)
                {
                    this.StartScroll(1);
                    return;
                }
                this.StopScroll();
                int index = -1;
                for (int i = 0; i < this._itemRectangles.Length; i++)
                {
                    if (point.Y >= this._itemRectangles[i].Top && point.Y < this._itemRectangles[i].Bottom)
                    {
                        index = i;
                        break;
                    }
                }
                if (this._rule.PerformSelect(index))
                {
                    this._window.Invalidate();
                }
            }

            private void StartScroll(int direction)
            {
                this._scrollDirection = direction;
                if (this._scrollTimer == null)
                {
                    this._scrollTimer = new Timer();
                    this._scrollTimer.Interval = 150;
                    this._scrollTimer.Tick += (sender, e) =>
                    {
                        if (this._rule.PerformScroll(this._scrollDirection))
                        {
                            this._rule.ClearSelection();
                            this._window?.Invalidate();
                        }
                    };
                }
                this._scrollTimer.Start();
            }

            private void StopScroll()
            {
                this._scrollTimer?.Stop();
            }

            internal void Paint(Graphics g)
            {
                Rectangle bounds = new Rectangle(Point.Empty, this.Size);
                g.FillRectangle(SystemBrushes.Info, bounds);
                ControlPaint.DrawBorder(g, bounds, SystemColors.WindowFrame, ButtonBorderStyle.Solid);
                IList<KeyValuePair<DateTime?, string>> items = this._rule.GetItems();
                int selected = this._rule.GetSelectedIndex();
                for (int i = 0; i < items.Count && i < this._itemRectangles.Length; i++)
                {
                    Rectangle item = this._itemRectangles[i];
                    Color fore = SystemColors.InfoText;
                    if (i == selected)
                    {
                        g.FillRectangle(SystemBrushes.Highlight, item);
                        fore = SystemColors.HighlightText;
                    }
                    TextRenderer.DrawText(g, items[i].Value, this._font ?? System.Windows.Forms.Control.DefaultFont, item, fore,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
                }
            }

            /// <summary>The borderless window the tip is drawn in; it never takes the focus.</summary>
            private sealed class TipWindow : Form
            {
                private readonly NavigateTip _tip;

                public TipWindow(NavigateTip tip)
                {
                    this._tip = tip;
                    this.FormBorderStyle = FormBorderStyle.None;
                    this.ShowInTaskbar = false;
                    this.StartPosition = FormStartPosition.Manual;
                    this.TopMost = true;
                    this.DoubleBuffered = true;
                }

                protected override bool ShowWithoutActivation
                {
                    get { return true; }
                }

                public void ShowAt(Rectangle bounds)
                {
                    this.Bounds = bounds;
                    if (!this.Visible)
                    {
                        this.Show();
                    }
                    this.Invalidate();
                }

                protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
                {
                    this._tip.Paint(e.Graphics);
                }
            }
        }
    }
}
