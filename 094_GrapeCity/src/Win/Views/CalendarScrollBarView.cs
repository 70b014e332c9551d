/*
 * Implements a calendar navigation scroll bar that adds previous-page and next-page buttons, a
 * "today" dot button and optional zoom-in and zoom-out buttons around the inherited arrow buttons
 * and track. The buttons are created lazily through their properties and placed by ResetLayout,
 * and InnerRectangle leaves the track whatever space they do not use. Page clicks and wheel turns
 * move Value or ask the owning CalendarView to scroll. Hovering a button starts a shared timer
 * that shows a popup tip window and later removes it. Dragging the thumb shows a tip with the
 * target month or year header; OnScroll keeps its text current and OnEndTrack removes it.
 */
using System;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;

using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Win.Views.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using ScrollBar = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBar;
using ControlStyles = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ControlStyles;
using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;
using Control = System.Windows.Forms.Control;

using Symbols = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Symbols;
using SymbolDirection = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.SymbolDirection;
namespace GrapeCity.Win.Views
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
    using SymbolButton = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.SymbolButton;
    /// <summary>
    /// Page steps, tips and the wheel depend on the owning CalendarView assigned through Parent,
    /// and each of these falls back or does nothing while that property is null.
    /// </summary>
    internal class CalendarScrollBarView : ScrollBar
    {
        private SymbolButton _currentButton;
        private SymbolButton _zoomInButton;
        private SymbolButton _zoomOutButton;
        /// <summary>
        /// Backs ShowZoomButton and decides whether the two zoom buttons are children, laid out,
        /// counted in InnerRectangle and exposed for accessibility.
        /// </summary>
        private bool _showZoomButtons;
        /// <summary>
        /// Milliseconds used as the hover delay before a tip appears, and as the page-button repeat
        /// delay when the system double-click time is not positive.
        /// </summary>
        private const int IntervalValue = 500;
        /// <summary>
        /// Backing fields for the page and current buttons, filled on first access to
        /// StartPageButton, EndPageButton and CurrentButton; the constructor already touches each
        /// getter, so they are non-null afterwards.
        /// </summary>
        private SymbolButton _startPageView;
        private SymbolButton _endPageView;
        private SymbolButton _currentView;
        /// <summary>
        /// The popup tip window currently shown, or null; only ShowCalendarToolTip sets it and only
        /// DestoryCalendarToolTip clears it, so at most one tip exists at a time.
        /// </summary>
        private CalendarToolTip _calendarToolTip;
        private SymbolButton _zoomInView;
        private SymbolButton _zoomOutView;
        /// <summary>
        /// Hover flags, one per button, set by MouseEnter handlers and cleared by MouseLeave
        /// handlers; TipTimerTick shows a tip only while one is set, and GetToolTipString reads
        /// them in a fixed priority order.
        /// </summary>
        private bool _isInCurrentView;
        private bool _isInStartPageView;
        private bool _isInEndPageView;
        private bool _isInZoomInView;
        private bool _isInZoomOutView;


        /// <summary>
        /// Owning calendar view used for scrolling, tip text, scaled metrics and the Redraw check;
        /// it is assigned from outside, so every use is guarded against null.
        /// </summary>
        private CalendarView _parent;

        /// <summary>
        /// Supplies the accessible object that also exposes the zoom, page and today buttons as
        /// children of the inherited scroll bar.
        /// </summary>
        protected override AccessibleObject CreateAccessibleInstance()
        {
            return new CalendarScollBarViewAccessibleObject(this);
        }

        /// <summary>
        /// Starts as ScrollBar style, which matches the constructor adding CurrentButton as a
        /// child; Button style removes it again.
        /// </summary>
        private ScrollBarStyle _style = ScrollBarStyle.ScrollBar;
        /// <summary>
        /// One timer serves all hover tips: MouseEnter handlers arm it at IntervalValue, the first
        /// tick shows a tip and sets a 5000 ms interval, and the next tick removes that tip.
        /// </summary>
        private System.Windows.Forms.Timer _tipTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Starts as System, which ChangedScrollBarTheme maps to the default UI theme.
        /// </summary>
        private FlatStyle _personateFlateStyle = FlatStyle.System;

        /// <summary>
        /// Wires the inherited arrow buttons and the three extra buttons to the shared wheel, click
        /// and hover handlers, and adds the extra buttons as children; the zoom buttons are added
        /// later by ShowZoomButton.
        /// </summary>
        public CalendarScrollBarView()
        {
            // Keeps the scroll bar from taking keyboard focus, just as each ScrollBarSymbolButton
            // does.
            SetStyle(ControlStyles.Selectable, false);
            _tipTimer.Tick += new EventHandler(TipTimerTick);
            StartArrowButton.MouseWheel += new MouseEventHandler(ButtonMouseWheel);
            EndArrowButton.MouseWheel += new MouseEventHandler(ButtonMouseWheel);

            // Holding a page button auto-repeats its click after this delay, falling back to 500
            // ms when the system reports no double-click time.
            StartPageButton.Delay = SystemInformation.DoubleClickTime > 0 ? SystemInformation.DoubleClickTime : IntervalValue;
            StartPageButton.Interval = SCROLLBUTTON_INTERVAL;
            StartPageButton.Click += new EventHandler(StartPageViewClick);
            StartPageButton.MouseEnter += new EventHandler(StartPageViewMouseEnter);
            StartPageButton.MouseLeave += new EventHandler(StartPageViewMouseLeave);
            StartPageButton.MouseWheel += new MouseEventHandler(ButtonMouseWheel);
            // Adding the button to Children is what makes it take part in layout and painting;
            // StartPageButton's getter creates it on this first access.
            Children.Add(StartPageButton);

            EndPageButton.Delay = SystemInformation.DoubleClickTime > 0 ? SystemInformation.DoubleClickTime : IntervalValue;
            EndPageButton.Interval = SCROLLBUTTON_INTERVAL;
            EndPageButton.Click += new EventHandler(EndPageViewClick);
            EndPageButton.MouseEnter += new EventHandler(EndPageViewMouseEnter);
            EndPageButton.MouseLeave += new EventHandler(EndPageViewMouseLeave);
            EndPageButton.MouseWheel += new MouseEventHandler(ButtonMouseWheel);
            Children.Add(EndPageButton);

            // CurrentButton gets no Delay or Interval, unlike the page buttons, so it gets no
            // repeat timing here; it just raises CurrentButtonClick.
            CurrentButton.Click += new EventHandler(CurrentViewClick);
            CurrentButton.MouseEnter += new EventHandler(CurrentViewMouseEnter);
            CurrentButton.MouseLeave += new EventHandler(CurrentViewMouseLeave);
            CurrentButton.MouseWheel += new MouseEventHandler(ButtonMouseWheel);
            Children.Add(CurrentButton);
        }

        /// <summary>
        /// Unhooks every handler the constructor or the lazy zoom getters attached, so the shared
        /// handlers stop firing, then removes any open tip and releases the timer before the base
        /// class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the popup tip window first, so no top-most window stays on screen after
                // the control is gone.
                DestoryCalendarToolTip();
                if (_tipTimer != null)
                {
                    _tipTimer.Tick -= new EventHandler(TipTimerTick);
                    _tipTimer.Dispose();
                }
                if (StartArrowButton != null)
                    StartArrowButton.MouseWheel -= new MouseEventHandler(ButtonMouseWheel);
                if (EndArrowButton != null)
                    EndArrowButton.MouseWheel -= new MouseEventHandler(ButtonMouseWheel);
                if (_startPageView != null)
                {
                    _startPageView.Click -= new EventHandler(StartPageViewClick);
                    _startPageView.MouseEnter -= new EventHandler(StartPageViewMouseEnter);
                    _startPageView.MouseLeave -= new EventHandler(StartPageViewMouseLeave);
                    _startPageView.MouseWheel -= new MouseEventHandler(ButtonMouseWheel);
                    _startPageView.Dispose();
                }
                if (_endPageView != null)
                {
                    _endPageView.Click -= new EventHandler(EndPageViewClick);
                    _endPageView.MouseEnter -= new EventHandler(EndPageViewMouseEnter);
                    _endPageView.MouseLeave -= new EventHandler(EndPageViewMouseLeave);
                    _endPageView.MouseWheel -= new MouseEventHandler(ButtonMouseWheel);
                    _endPageView.Dispose();
                }
                if (_currentView != null)
                {
                    _currentView.Click -= new EventHandler(CurrentViewClick);
                    _currentView.MouseEnter -= new EventHandler(CurrentViewMouseEnter);
                    _currentView.MouseLeave -= new EventHandler(CurrentViewMouseLeave);
                    _currentView.MouseWheel -= new MouseEventHandler(ButtonMouseWheel);
                    _currentView.Dispose();
                }
                if (_zoomInView != null)
                {
                    _zoomInView.Click -= new EventHandler(OnZoomInView_Click);
                    _zoomInView.MouseEnter -= new EventHandler(OnZoomInView_MouseEnter);
                    _zoomInView.MouseLeave -= new EventHandler(OnZoomInView_MouseLeave);
                }
                if (_zoomOutView != null)
                {
                    _zoomOutView.Click -= new EventHandler(OnZoomOutView_Click);
                    _zoomOutView.MouseEnter -= new EventHandler(OnZoomOutView_MouseEnter);
                    _zoomOutView.MouseLeave -= new EventHandler(OnZoomOutView_MouseLeave);
                }
            }
            // Runs for both the managed and the finalizer path, while the unhooking above runs
            // only when disposing is true.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Switches between the full scroll bar with a track and today button, and a buttons-only
        /// bar; a change relays out and repaints at once.
        /// </summary>
        internal ScrollBarStyle Style
        {
            get { return _style; }
            set
            {
                // Rejects values that are not declared members of ScrollBarStyle before anything
                // is changed.
                if (!Enum.IsDefined(typeof(ScrollBarStyle), value))
                    throw new System.ComponentModel.InvalidEnumArgumentException("value", (int)value, typeof(ScrollBarStyle));
                if (_style != value)
                {
                    _style = value;
                    switch (_style)
                    {
                        // Button style drops the today button and sets OnlyButtons, so the
                        // inherited bar stops showing its track; InnerRectangle and ResetLayout
                        // then use their four-button arrangement.
                        case ScrollBarStyle.Button:
                            Children.Remove(CurrentButton);
                            OnlyButtons = true;
                            break;
                        // Re-adds the today button that Button style removed; the style check
                        // above ensures this runs only on a real change.
                        case ScrollBarStyle.ScrollBar:
                            Children.Add(CurrentButton);
                            OnlyButtons = false;
                            break;
                        default:
                            throw new System.ComponentModel.InvalidEnumArgumentException("value", (int)_style, typeof(ScrollBarStyle));
                    }
                    // Layout must run before Refresh so ResetLayout places the buttons for the new
                    // style before they are painted.
                    PerformLayout();
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Adding or removing the zoom buttons from Children is what shows or hides them; the
        /// getters create and wire them on first use.
        /// </summary>
        public bool ShowZoomButton
        {
            get { return _showZoomButtons; }
            set
            {
                if (_showZoomButtons != value)
                {
                    _showZoomButtons = value;
                    if (_showZoomButtons)
                    {
                        // First access creates each zoom button and subscribes its click and hover
                        // handlers inside the getter.
                        Children.Add(ZoomInButton);
                        Children.Add(ZoomOutButton);
                    }
                    else
                    {
                        Children.Remove(ZoomInButton);
                        Children.Remove(ZoomOutButton);
                    }
                    PerformLayout();
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Deliberately hides Control.Parent with the owning CalendarView; ScrollBarSymbolButton
        /// uses its own Parent, not this one, to find the host bar.
        /// </summary>
        internal CalendarView Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// Pushes the enabled state to the page and today buttons before the base control; the zoom
        /// buttons are not touched here.
        /// </summary>
        public new bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                // Uses the backing fields directly, which the constructor has already filled
                // through the lazy getters.
                _startPageView.Enabled = value;
                _endPageView.Enabled = value;
                CurrentButton.Enabled = value;
                base.Enabled = value;
            }
        }

        /// <summary>
        /// Lazily creates the button through the overridable factory, so a derived class can supply
        /// a different button.
        /// </summary>
        internal SymbolButton StartPageButton
        {
            get
            {
                if (_startPageView == null)
                    _startPageView = CreateStartPageView();
                return _startPageView;
            }
        }

        /// <summary>
        /// The arrow points left on a horizontal bar and up on a vertical one; the Type setter
        /// later redraws the symbols if the orientation changes.
        /// </summary>
        protected virtual SymbolButton CreateStartPageView()
        {
            return new ScrollBarSymbolButton(Symbols.DoubleArrow, Type == ScrollBarType.Horizontal ? SymbolDirection.Left : SymbolDirection.Up);
        }

        internal SymbolButton EndPageButton
        {
            get
            {
                if (_endPageView == null)
                    _endPageView = CreateEndPageView();
                return _endPageView;
            }
        }

        protected virtual SymbolButton CreateEndPageView()
        {
            return new ScrollBarSymbolButton(Symbols.DoubleArrow, Type == ScrollBarType.Horizontal ? SymbolDirection.Right : SymbolDirection.Down);
        }

        /// <summary>
        /// Lazily creates the today button; protected, so a derived view can reach or replace it
        /// through CreateCurrentView.
        /// </summary>
        protected SymbolButton CurrentButton
        {
            get
            {
                if (_currentButton == null)
                    _currentButton = CreateCurrentView();
                return _currentButton;
            }
        }

        protected virtual SymbolButton CreateCurrentView()
        {
            return new ScrollBarSymbolButton(Symbols.Dot, SymbolDirection.Down);
        }

        /// <summary>
        /// Any change recomputes the UI theme for the bar and all its buttons, then repaints.
        /// </summary>
        public FlatStyle FlatStyle
        {
            get { return _personateFlateStyle; }
            set
            {
                if (_personateFlateStyle != value)
                {
                    _personateFlateStyle = value;
                    ChangedScrollBarTheme();
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Applies one theme to all five extra buttons and the bar itself; reading ZoomInButton and
        /// ZoomOutButton here creates and wires them even when they are not shown.
        /// </summary>
        private void SetUITheme(UITheme value)
        {
            StartPageButton.UITheme = value;
            EndPageButton.UITheme = value;
            CurrentButton.UITheme = value;
            ZoomInButton.UITheme = value;
            ZoomOutButton.UITheme = value;
            UITheme = value;
        }

        /// <summary>
        /// Standard and System both map to the default theme, while Popup and Flat each get a
        /// freshly created theme object on every change.
        /// </summary>
        private void ChangedScrollBarTheme()
        {
            switch (FlatStyle)
            {
                case FlatStyle.Standard:
                case FlatStyle.System:
                    SetUITheme(UITheme.Default);
                    break;
                case FlatStyle.Popup:
                    SetUITheme(new PopupUITheme());
                    break;
                case FlatStyle.Flat:
                    SetUITheme(new FlatUITheme());
                    break;
            }
        }

        /// <summary>
        /// On an actual orientation change it sets matching symbols and directions on every extra
        /// button. The layout and repaint run even when the value is unchanged.
        /// </summary>
        public override ScrollBarType Type
        {
            get { return base.Type; }
            set
            {
                if (!Enum.IsDefined(typeof(ScrollBarType), value))
                    throw new System.ComponentModel.InvalidEnumArgumentException("value", (int)value, typeof(ScrollBarType));
                if (base.Type != value)
                {
                    base.Type = value;
                    // Horizontal gives left and right pointing page arrows; the vertical branch
                    // below sets the same symbols pointing up and down.
                    if (Type == ScrollBarType.Horizontal)
                    {
                        StartPageButton.Symbol = Symbols.DoubleArrow;
                        StartPageButton.SymbolDirection = SymbolDirection.Left;
                        EndPageButton.Symbol = Symbols.DoubleArrow;
                        EndPageButton.SymbolDirection = SymbolDirection.Right;
                        CurrentButton.Symbol = Symbols.Dot;
                        CurrentButton.SymbolDirection = SymbolDirection.Left;
                        ZoomInButton.Symbol = Symbols.ZoomIn;
                        ZoomInButton.SymbolDirection = SymbolDirection.Left;
                        ZoomOutButton.Symbol = Symbols.ZoomOut;
                        ZoomOutButton.SymbolDirection = SymbolDirection.Right;
                    }
                    else
                    {
                        StartPageButton.Symbol = Symbols.DoubleArrow;
                        StartPageButton.SymbolDirection = SymbolDirection.Up;
                        EndPageButton.Symbol = Symbols.DoubleArrow;
                        EndPageButton.SymbolDirection = SymbolDirection.Down;
                        CurrentButton.Symbol = Symbols.Dot;
                        CurrentButton.SymbolDirection = SymbolDirection.Up;
                        ZoomInButton.Symbol = Symbols.ZoomIn;
                        ZoomInButton.SymbolDirection = SymbolDirection.Up;
                        ZoomOutButton.Symbol = Symbols.ZoomOut;
                        ZoomOutButton.SymbolDirection = SymbolDirection.Down;
                    }
                }
                // Placed outside the change check, so assigning the same Type still forces a
                // relayout and repaint.
                PerformLayout();
                Refresh();
            }
        }

        /// <summary>
        /// Track area left after all buttons: the client rectangle is shifted past the buttons
        /// placed at the start and shrunk by the width or height of every button.
        /// </summary>
        protected override Rectangle InnerRectangle
        {
            get
            {
                // Rectangle is a struct, so this is a working copy and ClientRectangle itself is
                // not changed.
                Rectangle rect = ClientRectangle;
                if (Type == ScrollBarType.Horizontal)
                {
                    if (Style == ScrollBarStyle.ScrollBar)
                    {
                        rect.Offset(StartArrowButton.Width, 0);
                        // In ScrollBar style only the start arrow precedes the track, and four
                        // buttons follow it. Example: width 200 and five 17-pixel buttons give a
                        // track at x 17 with width 115.
                        rect.Width -= StartArrowButton.Width + StartPageButton.Width + EndPageButton.Width + EndArrowButton.Width + CurrentButton.Width;
                    }
                    else
                    {
                        // In Button style the page and arrow buttons sit at the start and their
                        // counterparts at the end, so the offset covers two buttons and four are
                        // subtracted.
                        rect.Offset(StartPageButton.Width + StartArrowButton.Width, 0);
                        rect.Width -= StartArrowButton.Width + StartPageButton.Width + EndArrowButton.Width + EndPageButton.Width;
                    }
                }
                else if (Style == ScrollBarStyle.ScrollBar)
                {
                    rect.Offset(0, StartArrowButton.Height);
                    rect.Height -= StartArrowButton.Height + StartPageButton.Height + EndPageButton.Height + EndArrowButton.Height + CurrentButton.Height;
                }
                else
                {
                    rect.Offset(0, StartArrowButton.Height + StartPageButton.Height);
                    rect.Height -= StartArrowButton.Height + StartPageButton.Height + EndArrowButton.Height + EndPageButton.Height;
                }

                // Zoom buttons sit before everything else, so the track moves further by both of
                // their sizes and loses the same amount.
                if (ShowZoomButton)
                {
                    if (Type == ScrollBarType.Horizontal)
                    {
                        rect.Offset(ZoomInButton.Width + ZoomOutButton.Width, 0);
                        rect.Width -= ZoomInButton.Width + ZoomOutButton.Width;
                    }
                    else
                    {
                        rect.Offset(0, ZoomInButton.Height + ZoomOutButton.Height);
                        rect.Height -= ZoomInButton.Height + ZoomOutButton.Height;
                    }
                }
                return rect;
            }
        }

        /// <summary>
        /// Creates and wires the zoom-in button on first access; Dispose only unhooks it when this
        /// field is non-null.
        /// </summary>
        internal SymbolButton ZoomInButton
        {
            get
            {
                if (_zoomInView == null)
                {
                    _zoomInView = CreateZoomInView();
                    // Handlers are attached exactly once, at creation, which is the pairing
                    // Dispose relies on when it removes them.
                    _zoomInView.Click += new EventHandler(OnZoomInView_Click);
                    _zoomInView.MouseEnter += new EventHandler(OnZoomInView_MouseEnter);
                    _zoomInView.MouseLeave += new EventHandler(OnZoomInView_MouseLeave);
                }
                return _zoomInView;
            }
        }

        /// <summary>
        /// Clears the hover flag and any open tip and stops the timer, so a pending tick cannot
        /// show a tip for a button the mouse has left.
        /// </summary>
        private void OnZoomInView_MouseLeave(object sender, EventArgs e)
        {
            _isInZoomInView = false;
            DestoryCalendarToolTip();
            _tipTimer.Enabled = false;
        }

        /// <summary>
        /// Starts the hover tip countdown only when no mouse button is held, so a tip never appears
        /// during a press or drag.
        /// </summary>
        private void OnZoomInView_MouseEnter(object sender, EventArgs e)
        {
            if (Control.MouseButtons == MouseButtons.None)
            {
                _isInZoomInView = true;
                // The interval is reset to the short delay, because a tip shown earlier may have
                // left it at 5000 ms.
                _tipTimer.Interval = IntervalValue;
                _tipTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Raised with this scroll bar as sender whenever the zoom-in button is clicked.
        /// </summary>
        public event EventHandler ZoomInButtonClick;

        private void OnZoomInView_Click(object sender, EventArgs e)
        {
            if (ZoomInButtonClick != null)
                ZoomInButtonClick(this, e);
        }

        /// <summary>
        /// The initial direction is reassigned by the Type setter, which for a horizontal bar sets
        /// ZoomIn pointing left.
        /// </summary>
        protected virtual SymbolButton CreateZoomInView()
        {
            return new ScrollBarSymbolButton(Symbols.ZoomIn, Type == ScrollBarType.Horizontal ? SymbolDirection.Right : SymbolDirection.Down);
        }

        /// <summary>
        /// Creates and wires the zoom-out button on first access, mirroring ZoomInButton.
        /// </summary>
        internal SymbolButton ZoomOutButton
        {
            get
            {
                if (_zoomOutView == null)
                {
                    _zoomOutView = CreateZoomOutView();
                    _zoomOutView.Click += new EventHandler(OnZoomOutView_Click);
                    _zoomOutView.MouseEnter += new EventHandler(OnZoomOutView_MouseEnter);
                    _zoomOutView.MouseLeave += new EventHandler(OnZoomOutView_MouseLeave);
                }
                return _zoomOutView;
            }
        }

        /// <summary>
        /// Same cleanup as the zoom-in leave handler: clear the flag, remove the tip, stop the
        /// timer.
        /// </summary>
        private void OnZoomOutView_MouseLeave(object sender, EventArgs e)
        {
            _isInZoomOutView = false;
            DestoryCalendarToolTip();
            _tipTimer.Enabled = false;
        }

        /// <summary>
        /// Arms the hover tip for the zoom-out button only while no mouse button is pressed.
        /// </summary>
        private void OnZoomOutView_MouseEnter(object sender, EventArgs e)
        {
            if (Control.MouseButtons == MouseButtons.None)
            {
                _isInZoomOutView = true;
                _tipTimer.Interval = IntervalValue;
                _tipTimer.Enabled = true;
            }
        }

        public event EventHandler ZoomOutButtonClick;

        private void OnZoomOutView_Click(object sender, EventArgs e)
        {
            if (ZoomOutButtonClick != null)
                ZoomOutButtonClick(this, e);
        }

        /// <summary>
        /// Factory for the zoom-out button; overridable like the other Create methods.
        /// </summary>
        protected virtual SymbolButton CreateZoomOutView()
        {
            return new ScrollBarSymbolButton(Symbols.ZoomOut, Type == ScrollBarType.Horizontal ? SymbolDirection.Left : SymbolDirection.Up);
        }

        /// <summary>
        /// Gives every button the bar's full thickness and a scaled arrow length, shrinking them
        /// evenly when the bar is too short, then places buttons from both ends according to Style
        /// and Type.
        /// </summary>
        protected override void ResetLayout()
        {
            // Five counts the two arrows, two page buttons and today button; the zoom buttons add
            // two. In Button style the count still includes the hidden today button.
            int buttonCount = ShowZoomButton ? 7 : 5;
            if (Type == ScrollBarType.Horizontal)
            {
                StartPageButton.Height = EndPageButton.Height = StartArrowButton.Height = EndArrowButton.Height = CurrentButton.Height = ClientRectangle.Height;
                StartPageButton.Width = EndPageButton.Width = StartArrowButton.Width = EndArrowButton.Width = CurrentButton.Width = DisplayHorizontalScrollBarArrowWidth;
                // Too little room shrinks each button to an equal share. Example: width 60, arrow
                // width 17 and five buttons need 85, so each becomes 60 / 5 = 12 pixels wide.
                if (ClientRectangle.Width < DisplayHorizontalScrollBarArrowWidth * buttonCount)
                    StartPageButton.Width = EndPageButton.Width = StartArrowButton.Width = EndArrowButton.Width = CurrentButton.Width = ClientRectangle.Width / buttonCount;
            }
            else
            {
                StartPageButton.Width = EndPageButton.Width = StartArrowButton.Width = EndArrowButton.Width = CurrentButton.Width = ClientRectangle.Width;
                StartPageButton.Height = EndPageButton.Height = StartArrowButton.Height = EndArrowButton.Height = CurrentButton.Height = DisplayVerticalScrollBarArrowHeight;
                if (ClientRectangle.Height < DisplayVerticalScrollBarArrowHeight * buttonCount)
                    StartPageButton.Height = EndPageButton.Height = StartArrowButton.Height = EndArrowButton.Height = CurrentButton.Height = ClientRectangle.Height / buttonCount;
            }

            // Zoom buttons copy the size of the page button, which has already been fitted above.
            if (ShowZoomButton)
                ZoomInButton.Size = ZoomOutButton.Size = StartPageButton.Size;

            // ScrollBar style puts zoom buttons and the start arrow at the start, and the end
            // arrow, previous page, today and next page at the far end.
            if (Style == ScrollBarStyle.ScrollBar)
            {
                CurrentButton.Visible = true;
                if (Type == ScrollBarType.Horizontal)
                {
                    if (ShowZoomButton)
                    {
                        ZoomInButton.Visible = true;
                        ZoomOutButton.Visible = true;
                        // Zoom-in sits at the origin, zoom-out right after it, and the start arrow
                        // follows them.
                        ZoomInButton.Location = new Point(0, 0);
                        ZoomOutButton.Location = new Point(ZoomInButton.Left + ZoomInButton.Width, 0);
                        StartArrowButton.Location = new Point(ZoomOutButton.Left + ZoomOutButton.Width, 0);
                    }
                    else
                    {
                        if (_zoomInButton != null)
                            _zoomInButton.Visible = false;
                        if (_zoomOutButton != null)
                            _zoomOutButton.Visible = false;
                        StartArrowButton.Location = new Point(0, 0);
                    }
                    // The far end is filled right to left, each button placed against the left
                    // edge of the one just placed.
                    EndPageButton.Location = new Point(ClientRectangle.Right - EndPageButton.Width, 0);
                    CurrentButton.Location = new Point(EndPageButton.Left - CurrentButton.Width, 0);
                    StartPageButton.Location = new Point(CurrentButton.Left - StartPageButton.Width, 0);
                    EndArrowButton.Location = new Point(StartPageButton.Left - EndArrowButton.Width, 0);
                }
                else
                {
                    if (ShowZoomButton)
                    {
                        ZoomInButton.Visible = true;
                        ZoomOutButton.Visible = true;
                        ZoomInButton.Location = new Point(0, 0);
                        ZoomOutButton.Location = new Point(0, ZoomInButton.Top + ZoomInButton.Height);
                        StartArrowButton.Location = new Point(0, ZoomOutButton.Top + ZoomOutButton.Height);
                    }
                    else
                    {
                        if (_zoomInButton != null)
                            _zoomInButton.Visible = false;
                        if (_zoomOutButton != null)
                            _zoomOutButton.Visible = false;
                        StartArrowButton.Location = new Point(0, 0);
                    }
                    EndPageButton.Location = new Point(0, ClientRectangle.Bottom - EndPageButton.Height);
                    CurrentButton.Location = new Point(0, EndPageButton.Top - CurrentButton.Height);
                    StartPageButton.Location = new Point(0, CurrentButton.Top - StartPageButton.Height);
                    EndArrowButton.Location = new Point(0, StartPageButton.Top - EndArrowButton.Height);
                }
                // Returns so the Button-style arrangement below is not also applied.
                return;
            }

            // Button style hides the today button and puts the previous-page button before the
            // start arrow, mirroring next page after the end arrow at the far end.
            CurrentButton.Visible = false;
            if (Type == ScrollBarType.Horizontal)
            {
                if (ShowZoomButton)
                {
                    ZoomInButton.Visible = true;
                    ZoomOutButton.Visible = true;
                    ZoomInButton.Location = new Point(0, 0);
                    ZoomOutButton.Location = new Point(ZoomInButton.Left + ZoomInButton.Width, 0);
                    StartPageButton.Location = new Point(ZoomOutButton.Left + ZoomOutButton.Width, 0);
                }
                else
                {
                    if (_zoomInButton != null)
                        _zoomInButton.Visible = false;
                    if (_zoomOutButton != null)
                        _zoomOutButton.Visible = false;
                    StartPageButton.Location = new Point(0, 0);
                }
                // In Button style the start arrow comes after the previous-page button, the
                // reverse of the ScrollBar-style order.
                StartArrowButton.Location = new Point(StartPageButton.Left + StartPageButton.Width, 0);
                EndPageButton.Location = new Point(ClientRectangle.Right - EndPageButton.Width, 0);
                EndArrowButton.Location = new Point(EndPageButton.Left - EndArrowButton.Width, 0);
            }
            else
            {
                if (ShowZoomButton)
                {
                    ZoomInButton.Visible = true;
                    ZoomOutButton.Visible = true;
                    ZoomInButton.Location = new Point(0, 0);
                    ZoomOutButton.Location = new Point(0, ZoomInButton.Top + ZoomInButton.Height);
                    StartPageButton.Location = new Point(0, ZoomOutButton.Top + ZoomOutButton.Height);
                }
                else
                {
                    if (_zoomInButton != null)
                        _zoomInButton.Visible = false;
                    if (_zoomOutButton != null)
                        _zoomOutButton.Visible = false;
                    StartPageButton.Location = new Point(0, 0);
                }
                StartArrowButton.Location = new Point(0, StartPageButton.Top + StartPageButton.Height);
                EndPageButton.Location = new Point(0, ClientRectangle.Bottom - EndPageButton.Height);
                EndArrowButton.Location = new Point(0, EndPageButton.Top - EndArrowButton.Height);
            }
        }

        /// <summary>
        /// Raised by OnScroll after the value has been clamped and applied, so handlers read the
        /// final position in the event data.
        /// </summary>
        public event ScrollEventHandler Scroll;

        public event EventHandler StyleChanged;

        protected virtual void OnStyleChanged(EventArgs e)
        {
            if (StyleChanged != null)
                StyleChanged(this, e);
        }

        public event EventHandler CurrentButtonClick;

        protected virtual void OnCurrentButtonClick(EventArgs e)
        {
            if (CurrentButtonClick != null)
                CurrentButtonClick(this, e);
        }

        /// <summary>
        /// Shared wheel handler for the child buttons: with Ctrl held it scrolls the parent twelve
        /// months, otherwise by the month data's scroll rate; a positive delta moves back in time.
        /// </summary>
        public void ButtonMouseWheel(object sender, MouseEventArgs e)
        {
            // Wheel turns while the left button is held, or before a parent is assigned, are
            // ignored.
            if ((e.Button & MouseButtons.Left) != MouseButtons.Left && Parent != null)
            {
                // The Ctrl state is read from the keyboard at event time, not from the event
                // arguments.
                if (GrapeCity.Framework.Spread.InputMan.CellType.Platform.NativeMethods.KeyState(Keys.Control))
                {
                    Parent.Scroll(e.Delta > 0 ? -12 : 12, CalendarUnitView.ScrollLevel.Month, true, false);
                    return;
                }
                // Example: a rate of 3 and a positive delta scroll the parent by -3 months.
                int rate = Parent.Data.MonthDatas.InternalScrollRate;
                Parent.Scroll(e.Delta > 0 ? -rate : rate, CalendarUnitView.ScrollLevel.Month, true, false);
            }
        }

        /// <summary>
        /// Wheel over the bar itself works like ButtonMouseWheel but also requires the parent to
        /// allow wheel scrolling, and it always passes the event to the base class afterwards.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Besides the left-button and null-parent checks, CanMouseWheelScroll can turn wheel
            // scrolling off.
            if ((e.Button & MouseButtons.Left) != MouseButtons.Left && Parent != null && Parent.CanMouseWheelScroll)
            {
                if (GrapeCity.Framework.Spread.InputMan.CellType.Platform.NativeMethods.KeyState(Keys.Control))
                {
                    Parent.Scroll(e.Delta > 0 ? -12 : 12, CalendarUnitView.ScrollLevel.Month, true, false);
                }
                else
                {
                    int rate = Parent.Data.MonthDatas.InternalScrollRate;
                    Parent.Scroll(e.Delta > 0 ? -rate : rate, CalendarUnitView.ScrollLevel.Month, true, false);
                }
            }
            // Called on every path, including when no scroll happened, so base wheel handling
            // still runs.
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Forwards the today button's click to CurrentButtonClick through the overridable raiser.
        /// </summary>
        public void CurrentViewClick(object sender, EventArgs e)
        {
            OnCurrentButtonClick(e);
        }

        /// <summary>
        /// Arms the "today" tip only when no mouse button is pressed.
        /// </summary>
        public void CurrentViewMouseEnter(object sender, EventArgs e)
        {
            if (Control.MouseButtons == MouseButtons.None)
            {
                _isInCurrentView = true;
                _tipTimer.Interval = IntervalValue;
                _tipTimer.Enabled = true;
            }
        }

        public void CurrentViewMouseLeave(object sender, EventArgs e)
        {
            _isInCurrentView = false;
            DestoryCalendarToolTip();
            _tipTimer.Enabled = false;
        }

        /// <summary>
        /// Moves the value back one page, raising Scroll before Value is set and doing nothing when
        /// the clamped value equals the current one.
        /// </summary>
        public void StartPageViewClick(object sender, EventArgs e)
        {
            // Default page is twelve months. In MonthDay mode a twelve-cell grid with a set first
            // month pages by one, which OnStartTrack treats as one year per value; any other
            // calendar type pages by ten.
            int step = 12;
            if (Parent != null)
            {
                CalendarView view = Parent;
                if (view.Data.CalendarType == CalendarType.MonthDay)
                {
                    // Width times height counts the month cells shown; only a grid of exactly
                    // twelve months qualifies for the step of one.
                    if (view.Data.CalendarDimensions.Width * view.Data.CalendarDimensions.Height == 12 && view.Data.FirstMonthInView != Months.Default)
                        step = 1;
                }
                else
                {
                    step = 10;
                }
            }

            // Clamped into the range below. Example: Value 5, step 12 and Minimum 0 give -7,
            // clamped to 0.
            int newValue = Value - step;
            if (newValue > Maximum)
                newValue = Maximum;
            if (newValue < Minimum)
                newValue = Minimum;
            // Skipping an unchanged value keeps repeated clicks at the limit from raising Scroll.
            if (Value != newValue)
            {
                // OnScroll clamps again, assigns Value and raises Scroll, so the assignment that
                // follows sets the same value again.
                OnScroll(new ScrollEventArgs(ScrollEventType.LargeDecrement, newValue));
                Value = newValue;
            }
        }

        public void StartPageViewMouseEnter(object sender, EventArgs e)
        {
            if (Control.MouseButtons == MouseButtons.None)
            {
                _isInStartPageView = true;
                _tipTimer.Interval = IntervalValue;
                _tipTimer.Enabled = true;
            }
        }

        public void StartPageViewMouseLeave(object sender, EventArgs e)
        {
            _isInStartPageView = false;
            DestoryCalendarToolTip();
            _tipTimer.Enabled = false;
        }

        /// <summary>
        /// Mirror of StartPageViewClick that adds the step and reports a LargeIncrement.
        /// </summary>
        public void EndPageViewClick(object sender, EventArgs e)
        {
            int step = 12;
            if (Parent != null)
            {
                CalendarView view = Parent;
                if (view.Data.CalendarType == CalendarType.MonthDay)
                {
                    if (view.Data.CalendarDimensions.Width * view.Data.CalendarDimensions.Height == 12 && view.Data.FirstMonthInView != Months.Default)
                        step = 1;
                }
                else
                {
                    step = 10;
                }
            }

            // Example: Value 95, step 10 and Maximum 100 give 105, clamped to 100.
            int newValue = Value + step;
            if (newValue > Maximum)
                newValue = Maximum;
            if (newValue < Minimum)
                newValue = Minimum;
            if (Value != newValue)
            {
                OnScroll(new ScrollEventArgs(ScrollEventType.LargeIncrement, newValue));
                Value = newValue;
            }
        }

        public void EndPageViewMouseEnter(object sender, EventArgs e)
        {
            if (Control.MouseButtons == MouseButtons.None)
            {
                _isInEndPageView = true;
                _tipTimer.Interval = IntervalValue;
                _tipTimer.Enabled = true;
            }
        }

        public void EndPageViewMouseLeave(object sender, EventArgs e)
        {
            _isInEndPageView = false;
            DestoryCalendarToolTip();
            _tipTimer.Enabled = false;
        }

        /// <summary>
        /// Picks the hover tip text from the flags in priority order: today, zoom in, zoom out,
        /// previous page, next page. Page tips need a parent and say year or decade by calendar
        /// type.
        /// </summary>
        private string GetToolTipString()
        {
            string text = string.Empty;
            // Returns an empty string when no flag is set or a page flag is set without a parent.
            if (_isInCurrentView)
            {
                text = SR.GetString("ToolTip.Today");
            }
            else if (_isInZoomInView)
            {
                text = SR.GetString("ToolTip.ZoomIn");
            }
            else if (_isInZoomOutView)
            {
                text = SR.GetString("ToolTip.ZoomOut");
            }
            else if (_isInStartPageView)
            {
                if (Parent != null)
                {
                    CalendarView view = Parent;
                    text = view.Data.CalendarType == CalendarType.MonthDay ? SR.GetString("ToolTip.PreviousYear") : SR.GetString("ToolTip.PreviousDecade");
                }
            }
            else if (_isInEndPageView && Parent != null)
            {
                CalendarView view = Parent;
                text = view.Data.CalendarType == CalendarType.MonthDay ? SR.GetString("ToolTip.NextYear") : SR.GetString("ToolTip.NextDecade");
            }
            return text;
        }

        /// <summary>
        /// Timer tick that either removes a visible tip or shows one for the hovered button. This
        /// makes the tip appear after 500 ms and disappear 5000 ms later.
        /// </summary>
        public void TipTimerTick(object sender, EventArgs e)
        {
            // A tip already exists, so this is the second tick: remove the tip and stop the timer
            // until the mouse enters a button again.
            if (_calendarToolTip != null)
            {
                DestoryCalendarToolTip();
                _tipTimer.Enabled = false;
                return;
            }

            // Nothing is shown if the mouse left every button before the tick.
            if (_isInCurrentView || _isInEndPageView || _isInStartPageView || _isInZoomInView || _isInZoomOutView)
            {
                string text = GetToolTipString();
                Size textSize = CalendarHelper.MeasureStringSingleLine(text, SystemInformationEx.SystemTipFont);
                // Window size is the single-line text plus the unit margin on both sides plus two
                // pixels for a border.
                Size tipSize = new Size(textSize.Width + 2 * CalendarUnitView.UNIT_MARGIN + 2, textSize.Height + 2 * CalendarUnitView.UNIT_MARGIN + 2);
                Point location = new Point(Control.MousePosition.X, Control.MousePosition.Y + CalendarUnitView.TOOLTIP_POSOFFSET);
                // Without a Control container no handle exists to parent the tip, so nothing is
                // shown, yet the timer keeps running.
                Control container = Container as Control;
                if (container != null)
                    ShowCalendarToolTip(location, tipSize, text, container.Handle);
                // Changed even when ShowCalendarToolTip returned early, so the next attempt comes
                // 5000 ms later.
                _tipTimer.Interval = 5000;
            }
        }

        /// <summary>
        /// Creates the tip as a borderless top-most popup owned by the given window, at a screen
        /// location nudged by AdjustTipLocation, and stores it in _calendarToolTip.
        /// </summary>
        private void ShowCalendarToolTip(Point location, Size size, string displayText, IntPtr parent)
        {
            // When the parent has suspended redrawing, no tip is created and _calendarToolTip
            // stays null.
            if (Parent != null && !Parent.Redraw)
                return;

            // Adjusts the requested screen point for the tip size before the window is created.
            location = CalendarUnitView.AdjustTipLocation(location, size);
            _calendarToolTip = new CalendarToolTip(displayText, size);
            CreateParams cp = new CreateParams();
            cp.ExStyle = 0x80;               // WS_EX_TOOLWINDOW
            cp.Style = unchecked((int)0x80000000); // WS_POPUP
            cp.Parent = parent;
            cp.X = location.X;
            cp.Y = location.Y;
            cp.Width = size.Width;
            cp.Height = size.Height;
            _calendarToolTip.CreateHandle(cp);
            // HWND_TOPMOST, SWP_NOSIZE | SWP_NOMOVE | SWP_NOACTIVATE | SWP_SHOWWINDOW
            GrapeCity.Framework.Spread.InputMan.CellType.Platform.UnsafeNativeMethods.SetWindowPos(_calendarToolTip.Handle, -1, 0, 0, 0, 0, 0x53u);
        }

        /// <summary>
        /// Destroys and forgets the current tip; safe to call repeatedly, which the leave,
        /// track-end, visibility and dispose paths rely on.
        /// </summary>
        private void DestoryCalendarToolTip()
        {
            if (_calendarToolTip != null)
            {
                _calendarToolTip.Destory();
                _calendarToolTip = null;
            }
        }

        /// <summary>
        /// Thumb-drag tips appear only when the parent's data enables them and, inside a
        /// ControlBase container, only while that container's form is the active form.
        /// </summary>
        protected bool ShowScrollTip
        {
            get
            {
                if (Parent != null && Parent.Data.ShowScrollTip)
                {
                    // Other containers, including none at all, skip the active-form check.
                    if (Container != null && Container is GrapeCity.Framework.Spread.InputMan.CellType.Forms.ControlBase)
                    {
                        Control control = Container as Control;
                        Form form = control.FindForm();
                        if (form != null && form == Form.ActiveForm)
                            return true;
                    }
                    else
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Updates the drag tip text for thumb-track moves, then clamps the new value into range,
        /// assigns Value and raises Scroll.
        /// </summary>
        protected override void OnScroll(ScrollEventArgs e)
        {
            if (e.Type == ScrollEventType.ThumbTrack && Parent != null && _calendarToolTip != null)
            {
                // While the thumb is dragged, the tip text is updated only if OnStartTrack created
                // a tip. Without one the tip update is skipped, but Value is still set and Scroll
                // is still raised for this drag step.
                CalendarView view = Parent;
                if (view.Data.CalendarType == CalendarType.MonthDay)
                {
                    int year, month;
                    if (view.Data.MonthDatas.Count == 12 && view.Data.FirstMonthInView != Months.Default)
                    {
                        // When the twelve-month grid starts at a set month, the value counts
                        // years. Example: MinDate in month 3 with a first month of 4 starts one
                        // year earlier; value 2 then shows month 4 of MinDate's year plus 1.
                        int firstYear = view.Data.MinDate.Month >= (int)view.Data.FirstMonthInView ? view.Data.MinDate.Year : view.Data.MinDate.Year - 1;
                        year = firstYear + e.NewValue;
                        month = (int)view.Data.FirstMonthInView;
                    }
                    else
                    {
                        // Otherwise the value counts months from MinDate, so 14 means MinDate plus
                        // one year and two months.
                        DateTime date = view.Data.MinDate.AddMonths(e.NewValue);
                        year = date.Year;
                        month = date.Month;
                    }
                    _calendarToolTip.Text = MonthData.GetHeaderStr(view.Data.UseHeaderFormat, view.Data.HeaderFormat, year, month, view.Data.CalendarYear, view.Data.FirstFiscalMonth);
                }
                else
                {
                    // Year view counts years from the fiscal or calendar year that holds MinDate,
                    // with April used when no fiscal first month is set.
                    int firstMonth = 1;
                    if (view.Data.CalendarYear == CalendarYear.Fiscal)
                        firstMonth = (int)(view.Data.FirstFiscalMonth == Months.Default ? Months.April : view.Data.FirstFiscalMonth);
                    int minYear = view.Data.MinDate.Year;
                    if (view.Data.MinDate.Month < firstMonth)
                        minYear--;

                    // A computed year of 0 gets DateTime.MinValue with false, so no DateTime is
                    // built for year 0.
                    if (minYear + e.NewValue == 0)
                        _calendarToolTip.Text = view.Data.YearDatas[0].GetHeaderString(DateTime.MinValue, false);
                    else
                        _calendarToolTip.Text = view.Data.YearDatas[0].GetHeaderString(new DateTime(minYear + e.NewValue, 1, 1), true);
                }
            }

            // The clamp happens after the tip text was built, so the tip may show the unclamped
            // target for that step.
            if (e.NewValue < Minimum)
                e.NewValue = Minimum;
            else if (e.NewValue > Maximum)
                e.NewValue = Maximum;
            Value = e.NewValue;
            if (Scroll != null)
                Scroll(this, e);
        }

        /// <summary>
        /// Shows the drag tip when the thumb drag starts. It computes the header text for the
        /// current Value, sizes the tip for the widest header, and places it inside the parent's
        /// client area next to the navigator edge.
        /// </summary>
        protected override void OnStartTrack()
        {
            if (Parent == null || !ShowScrollTip)
                return;

            CalendarView view = Parent;
            // No tip is shown when MonthDay mode uses an empty header format, or YearMonth mode
            // has an empty year format.
            if (view.Data.UseHeaderFormat && view.Data.HeaderFormat == string.Empty && view.Data.CalendarType == CalendarType.MonthDay)
                return;
            if (view.Data.CalendarType == CalendarType.YearMonth && view.Data.YearMonthFormat.YearFormat == string.Empty)
                return;

            // A throwaway copy of the system tip font, used only for measuring and disposed once
            // the size is known.
            var font = new FontBuilder(SystemInformationEx.SystemTipFont).Create();
            Size textSize = Size.Empty;
            string text = string.Empty;
            if (view.Data.CalendarType == CalendarType.MonthDay)
            {
                int year, month;
                if (view.Data.MonthDatas.Count == 12 && view.Data.FirstMonthInView != Months.Default)
                {
                    int firstYear = view.Data.MinDate.Month >= (int)view.Data.FirstMonthInView ? view.Data.MinDate.Year : view.Data.MinDate.Year - 1;
                    year = firstYear + Value;
                    month = (int)view.Data.FirstMonthInView;
                }
                else
                {
                    DateTime date = view.Data.MinDate.AddMonths(Value);
                    year = date.Year;
                    month = date.Month;
                }
                // Sized for the preferred header width, not the current text, so the window does
                // not need resizing while the text changes during the drag.
                textSize = MonthData.GetPreferHeaderStringSize(view.Data.UseHeaderFormat, view.Data.HeaderFormat, font);
                text = MonthData.GetHeaderStr(view.Data.UseHeaderFormat, view.Data.HeaderFormat, year, month, view.Data.CalendarYear, view.Data.FirstFiscalMonth);
            }
            else
            {
                int firstMonth = 1;
                if (view.Data.CalendarYear == CalendarYear.Fiscal)
                    firstMonth = (int)(view.Data.FirstFiscalMonth == Months.Default ? Months.April : view.Data.FirstFiscalMonth);
                int minYear = view.Data.MinDate.Year;
                if (view.Data.MinDate.Month < firstMonth)
                    minYear--;
                // Same counting as the year branch of OnScroll. Example: MinDate February 2000
                // with fiscal first month April gives minYear 1999, so Value 3 means 2002.
                int year = Value + minYear;
                textSize = YearView.GetPreferHeaderStringSize(font, view.Data.YearMonthFormat.YearFormat);
                // Years outside 1 to 9999 cannot form a DateTime, so MinValue is used and the
                // header is told the year is invalid.
                bool isValidYear = year > 0 && year < 10000;
                DateTime date = isValidYear ? new DateTime(year, 1, 1) : DateTime.MinValue;
                text = view.Data.YearDatas[0].GetHeaderString(date, isValidYear);
            }

            // Extra width and height scaled for DPI, both taken from ScaleX.
            int extraWidth = DpiHelper.ScaleX(6);
            int extraHeight = DpiHelper.ScaleX(2);
            Size tipSize = new Size(textSize.Width + 2 * CalendarUnitView.UNIT_MARGIN + extraWidth, textSize.Height + 2 * CalendarUnitView.UNIT_MARGIN + extraHeight);
            // The font is needed only for measuring, so it is released before the layout work
            // below.
            font.Dispose();

            // Border and bevel thickness keep the tip inside the visible frame: Fixed3D counts 2,
            // FixedSingle 1, none 0, and a negative bevel width counts by its size.
            int borderWidth, bevelWidth;
            if (view.Data.UseControlStyle)
            {
                var style = view.Data.MonthDatas.GetControlStyle();
                borderWidth = style.BorderStyle == System.Windows.Forms.BorderStyle.Fixed3D ? 2 : style.BorderStyle == System.Windows.Forms.BorderStyle.FixedSingle ? 1 : 0;
                bevelWidth = style.Bevel.Width < 0 ? -style.Bevel.Width : style.Bevel.Width;
            }
            else
            {
                borderWidth = view.Data.BorderStyle == System.Windows.Forms.BorderStyle.Fixed3D ? 2 : view.Data.BorderStyle == System.Windows.Forms.BorderStyle.FixedSingle ? 1 : 0;
                bevelWidth = 0;
            }

            // Example: a 200 x 150 client area with a Fixed3D border and no bevel gives bounds of
            // 196 x 146 at (2, 2).
            Rectangle bounds = Rectangle.Inflate(view.ClientRectangle, -borderWidth - bevelWidth, -borderWidth - bevelWidth);
            // The mouse position in view coordinates, used only by the MousePosition alignment.
            Point location = CalendarCoordinateConvert.PointScreenToView(view, Control.MousePosition);
            // Bottom navigator: the scroll bar strip is taken off the bounds and the tip sits just
            // above it, aligned horizontally by ScrollTipAlign.
            if (view.Data.NavigatorOrientation == NavigatorOrientation.Bottom)
            {
                bounds.Height -= DisplayHorizontalScrollBarHeight;
                int top = bounds.Y + bounds.Height - CalendarUnitView.UNIT_MARGIN - tipSize.Height;
                if (view.Data.ScrollTipAlign == ScrollTipAlignment.MousePosition)
                    location = new Point(location.X - tipSize.Width / 2, top);
                else if (view.Data.ScrollTipAlign == ScrollTipAlignment.BottomRight)
                    location = new Point(bounds.X + bounds.Width - tipSize.Width, top);
                else if (view.Data.ScrollTipAlign == ScrollTipAlignment.Center)
                    location = new Point(bounds.X + bounds.Width / 2 - tipSize.Width / 2, top);
                else
                    location = new Point(bounds.X, top);
            }
            else if (view.Data.NavigatorOrientation == NavigatorOrientation.Left)
            {
                // Left navigator: the bounds start after the vertical scroll bar and the tip hugs
                // that edge, aligned vertically.
                bounds.X += DisplayVerticalScrollBarWidth;
                bounds.Width -= DisplayVerticalScrollBarWidth;
                int left = bounds.X + CalendarUnitView.UNIT_MARGIN;
                if (view.Data.ScrollTipAlign == ScrollTipAlignment.MousePosition)
                    location = new Point(left, location.Y - tipSize.Height / 2);
                else if (view.Data.ScrollTipAlign == ScrollTipAlignment.BottomRight)
                    location = new Point(left, bounds.Y + bounds.Height - tipSize.Height);
                else if (view.Data.ScrollTipAlign == ScrollTipAlignment.Center)
                    location = new Point(left, bounds.Y + bounds.Height / 2 - tipSize.Height / 2);
                else
                    location = new Point(left, bounds.Y);
            }
            else if (view.Data.NavigatorOrientation == NavigatorOrientation.Right)
            {
                // Right navigator: the bar's width is taken from the right and the tip is placed
                // against it.
                bounds.Width -= DisplayVerticalScrollBarWidth;
                int left = bounds.X + bounds.Width - CalendarUnitView.UNIT_MARGIN - tipSize.Width;
                if (view.Data.ScrollTipAlign == ScrollTipAlignment.MousePosition)
                    location = new Point(left, location.Y - tipSize.Height / 2);
                else if (view.Data.ScrollTipAlign == ScrollTipAlignment.BottomRight)
                    location = new Point(left, bounds.Y + bounds.Height - tipSize.Height);
                else if (view.Data.ScrollTipAlign == ScrollTipAlignment.Center)
                    location = new Point(left, bounds.Y + bounds.Height / 2 - tipSize.Height / 2);
                else
                    location = new Point(left, bounds.Y);
            }
            else
            {
                // Any other orientation is treated as top: the bounds begin below the horizontal
                // scroll bar and the tip sits just under it.
                bounds.Y += DisplayHorizontalScrollBarHeight;
                bounds.Height -= DisplayHorizontalScrollBarHeight;
                int top = bounds.Y + CalendarUnitView.UNIT_MARGIN;
                if (view.Data.ScrollTipAlign == ScrollTipAlignment.MousePosition)
                    location = new Point(location.X - tipSize.Width / 2, top);
                else if (view.Data.ScrollTipAlign == ScrollTipAlignment.BottomRight)
                    location = new Point(bounds.X + bounds.Width - tipSize.Width, top);
                else if (view.Data.ScrollTipAlign == ScrollTipAlignment.Center)
                    location = new Point(bounds.X + bounds.Width / 2 - tipSize.Width / 2, top);
                else
                    location = new Point(bounds.X, top);
            }

            // The computed view point is turned back into screen coordinates for the popup window.
            Control container = Container as Control;
            if (container != null)
                ShowCalendarToolTip(CalendarCoordinateConvert.PointViewToScreen(view, location), tipSize, text, container.Handle);
        }

        /// <summary>
        /// Ends a thumb drag by removing the tip that OnStartTrack may have created.
        /// </summary>
        protected override void OnEndTrack()
        {
            DestoryCalendarToolTip();
        }

        /// <summary>
        /// Hiding the bar, or any visibility change, removes an open tip before base handling runs.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            DestoryCalendarToolTip();
            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// Scaled scroll bar height from the parent, or the system value when no parent is
        /// assigned.
        /// </summary>
        private int DisplayHorizontalScrollBarHeight
        {
            get
            {
                CalendarView view = Parent;
                if (view != null)
                    return view.DisplayHorizontalScrollBarHeight;
                return SystemInformation.HorizontalScrollBarHeight;
            }
        }

        private int DisplayVerticalScrollBarWidth
        {
            get
            {
                CalendarView view = Parent;
                if (view != null)
                    return view.DisplayVerticalScrollBarWidth;
                return SystemInformation.VerticalScrollBarWidth;
            }
        }

        /// <summary>
        /// Arrow length scaled through the parent's CalculateDisplayLength, or the raw system
        /// metric without a parent; ResetLayout uses it as the preferred button length.
        /// </summary>
        private int DisplayHorizontalScrollBarArrowWidth
        {
            get
            {
                CalendarView view = Parent;
                if (view != null)
                    return view.CalculateDisplayLength(SystemInformation.HorizontalScrollBarArrowWidth);
                return SystemInformation.HorizontalScrollBarArrowWidth;
            }
        }

        private int DisplayVerticalScrollBarArrowHeight
        {
            get
            {
                CalendarView view = Parent;
                if (view != null)
                    return view.CalculateDisplayLength(SystemInformation.VerticalScrollBarArrowHeight);
                return SystemInformation.VerticalScrollBarArrowHeight;
            }
        }

        /// <summary>
        /// Accessibility wrapper that reports the bar as a pane and inserts the zoom, page and
        /// today buttons among the base children.
        /// </summary>
        private class CalendarScollBarViewAccessibleObject : ScrollBarAccessibleObject
        {
            public CalendarScollBarViewAccessibleObject(CalendarScrollBarView owner)
            : base(owner)
            {
            }

            /// <summary>
            /// Reported as a pane rather than a scroll bar, as it contains several separate
            /// buttons.
            /// </summary>
            public override AccessibleRole Role
            {
                get { return AccessibleRole.Pane; }
            }

            private CalendarScrollBarView Owner
            {
                get { return base.Owner as CalendarScrollBarView; }
            }

            /// <summary>
            /// Base children plus two for zoom buttons when shown, two for the page buttons, and
            /// one for the today button in ScrollBar style.
            /// </summary>
            public override int GetChildCount()
            {
                var count = base.GetChildCount();
                if (Owner.ShowZoomButton)
                    count += 2;
                count += 2;
                if (Owner.Style == ScrollBarStyle.ScrollBar)
                    count += 1;
                return count;
            }

            /// <summary>
            /// Maps an index to a child: zoom buttons come first when shown, then the page and
            /// today buttons by style-specific indexes, and other indexes go to the base class.
            /// Each returned object gets a fixed English name.
            /// </summary>
            protected override AccessibleObject GetChildCore(int index)
            {
                var count = base.GetChildCount();
                AccessibleObject obj = null;
                // In Button style, after the zoom shift, index 0 is Previous, count + 1 is Next,
                // and other indexes are reduced by one for the base.
                if (Owner.Style == ScrollBarStyle.Button)
                {
                    if (Owner.ShowZoomButton)
                    {
                        if (index == 0)
                        {
                            obj = Owner.ZoomInButton.AccessibilityObject;
                            obj.Name = "ZoomIn";
                            return obj;
                        }
                        else if (index == 1)
                        {
                            obj = Owner.ZoomOutButton.AccessibilityObject;
                            obj.Name = "ZoomOut";
                            return obj;
                        }
                        else
                            index -= 2;
                    }
                    #region Left
                    // Here count is the base child count read at the start of this method.
                    if (index == 0)
                    {
                        obj = Owner.StartPageButton.AccessibilityObject;
                        obj.Name = "Previous";
                        return obj;
                    }
                    else if (index == count + 1)
                    {
                        obj = Owner.EndPageButton.AccessibilityObject;
                        obj.Name = "Next";
                        return obj;
                    }
                    else
                        index -= 1;
                    #endregion
                    return base.GetChildCore(index);
                }
                else if (Owner.Style == ScrollBarStyle.ScrollBar)
                {
                    // ScrollBar style uses the same zoom handling before the page buttons.
                    if (Owner.ShowZoomButton)
                    {
                        if (index == 0)
                        {
                            obj = Owner.ZoomInButton.AccessibilityObject;
                            obj.Name = "ZoomIn";
                            return obj;
                        }
                        else if (index == 1)
                        {
                            obj = Owner.ZoomOutButton.AccessibilityObject;
                            obj.Name = "ZoomOut";
                            return obj;
                        }
                        else
                            index -= 2;
                    }
                    #region Left
                    // After the zoom shift, count, count + 1 and count + 2 map to Previous, Today
                    // and Next; lower indexes go unchanged to the base class.
                    if (index == count)
                    {
                        obj = Owner.StartPageButton.AccessibilityObject;
                        obj.Name = "Previous";
                        return obj;
                    }
                    else if (index == count + 1)
                    {
                        obj = Owner.CurrentButton.AccessibilityObject;
                        obj.Name = "Today";
                        return obj;
                    }
                    else if (index == count + 2)
                    {
                        obj = Owner.EndPageButton.AccessibilityObject;
                        obj.Name = "Next";
                        return obj;
                    }
                    else
                        return base.GetChildCore(index);
                    #endregion
                }
                // Reached only when Style is neither Button nor ScrollBar.
                return null;
            }
        }

        /// <summary>
        /// Button used for every extra part of the bar; it never takes focus and paints a themed
        /// background plus its symbol.
        /// </summary>
        internal class ScrollBarSymbolButton : SymbolButton
        {

            /// <summary>
            /// Both constructors turn off selection, so clicking a button does not take focus from
            /// the calendar.
            /// </summary>
            public ScrollBarSymbolButton()
            {
                SetStyle(ControlStyles.Selectable, false);
            }

            public ScrollBarSymbolButton(Symbols symbol, SymbolDirection symbolDirection)
                : base(symbol, symbolDirection)
            {
                SetStyle(ControlStyles.Selectable, false);
            }
            /// <summary>
            /// Verticalの時Vertical、HorizontalならHorizontal
            /// </summary>
            public ScrollBarType GetHostedScrollBarType()
            {
                // Uses the control's own Parent, the host bar, to pick a vertical or horizontal
                // paint shape; with no host it assumes horizontal.
                var v = Parent as CalendarScrollBarView ;
                if (v != null)
                    return v.Type;
                return ScrollBarType.Horizontal;
            }
            /// <summary>
            /// Paints the background by theme and OS, then the symbol centred in a box of 11 scaled
            /// units. On systems before Windows 8 the system theme draws a double arrow directly
            /// and returns.
            /// </summary>
            protected override void OnPaintControl(PaintEventArgs e)
            {
                System.Drawing.Graphics graphics = e.Context.GdiplusGraphics;
                Rectangle renderBounds = ClientRectangle;
                Theme theme = this.UITheme.CreateTheme(this);
                ComponentState buttonState = ConvertToComponentState(ButtonState);

                // The system theme branch draws either the OS scroll-thumb element or a flat fill;
                // other themes use a framed button renderer.
                if (theme is SystemTheme)
                {
                    var os = OSInfo.Current.Name;
                    // Every OS older than Windows 8 counts here and takes the visual-style thumb
                    // rendering.
                    bool isXP = os < GrapeCity.Framework.Spread.InputMan.CellType.OSName.Windows8;
                    if (isXP)
                    {
                        var renderer = new ScrollBarThemeElement.ThumbButtonThemeElement((ThemeState)buttonState, ThemeOrientation.Horizontal);
                        theme.Draw(graphics, renderer, renderBounds);
                    }
                    else
                    {
                        // Newer systems get a flat fill chosen by state; a state that matches none
                        // of the tests leaves Color.Empty.
                        Color c = Color.Empty;
                        if (buttonState == ComponentState.Disabled || buttonState == ComponentState.Normal)
                            c = Color.FromArgb(240, 240, 240);
                        else if ((buttonState & ComponentState.Pressed) == ComponentState.Pressed)
                            c = Color.FromArgb(96, 96, 96);
                        else if ((buttonState & ComponentState.Hot) == ComponentState.Hot)
                            c = Color.FromArgb(218, 218, 218);

                        Rectangle r;
                        var t = GetHostedScrollBarType();
                        // The fill skips the first row on a vertical bar or the first column on a
                        // horizontal one, leaving room for a one-pixel separator line.
                        if(t == ScrollBarType.Vertical)
                        {
                            r = new Rectangle(0, 1, Width, Height - 1);
                        }
                        else
                        {
                            r = new Rectangle(1, 0, Width - 1, Height);
                        }

                        using (System.Drawing.SolidBrush b = new System.Drawing.SolidBrush(c))
                        {
                            e.Context.GdiplusGraphics.FillRectangle(b, r);

                            // For Flat and Popup styles the separator colour is sampled from a 17
                            // x 17 bitmap of a visual-style down-arrow background, then drawn in
                            // the skipped row or column.
                            if (FlatStyle == FlatStyle.Flat || FlatStyle == FlatStyle.Popup)
                            {
                                // The bitmap and its Graphics are released right after the one
                                // pixel is read.
                                System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(17, 17);
                                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp);
                                new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.DownNormal)
                                    .DrawBackground(g, new Rectangle(0, 0, 17, 17));
                                Color clr = bmp.GetPixel(0, 5);
                                System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(clr);
                                g.Dispose();
                                bmp.Dispose();

                                if (t == ScrollBarType.Vertical)
                                {
                                    e.Context.GdiplusGraphics.FillRectangle(brush,
                                        r.X, r.Y - 1, r.Width, 1);
                                }
                                else
                                    e.Context.GdiplusGraphics.FillRectangle(brush, r.X - 1, r.Y, 1, r.Height);
                            }
                        }

                        // The theme and bounds are taken again for the drawing that follows.
                        theme = UITheme.CreateTheme(this);
                        renderBounds = ClientRectangle;
                    }
                    // The double arrow uses the theme colour or Highlight when none is found, and
                    // GrayText when disabled; other symbols fall through to the shared symbol
                    // drawing below.
                    if (isXP)
                    {
                        var color = SymbolHelper.GetThemeColor(ButtonSymbols.DoubleArrow, System.Windows.Forms.ButtonState.Normal);
                        var defaultColor = SystemColors.Highlight;
                        if (color == Color.Empty)
                            color = defaultColor;
                        if (!Enabled)
                            color = SystemColors.GrayText;
                        Symbols symbol = Symbol;
                        // Only DoubleArrow is handled and returns here; for other symbols the
                        // method continues after the if.
                        switch (symbol)
                        {
                            case Symbols.DoubleArrow:
                                {
                                    var bs = ButtonSymbols.DoubleArrow;
                                    switch (SymbolDirection)
                                    {
                                        case SymbolDirection.Left:
                                            bs |= ButtonSymbols.Arrow;
                                            break;
                                        case SymbolDirection.Up:
                                            bs |= ButtonSymbols.Up;
                                            break;
                                        case SymbolDirection.Right:
                                            bs |= ButtonSymbols.Right;
                                            break;
                                        case SymbolDirection.Down:
                                            bs |= ButtonSymbols.Down;
                                            break;
                                    }
                                    SymbolHelper.XPDoubleArrow(e.Context.GdiGraphics, FlatStyle.Popup, renderBounds, System.Windows.Forms.ButtonState.Normal, bs, color);
                                    return;
                                }
                        }

                    }
                    else
                    {
                        // Newer systems draw the button face through the theme's button renderer,
                        // using this control's padding.
                        var rnd = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ButtonRender(theme, buttonState, Focused, false);
                        rnd.Padding = Padding;
                        rnd.Draw(e.Context.GdiplusGraphics, renderBounds);
                    }

                }
                else
                {
                    // Some appearances need the frame drawn one pixel smaller; the same flag tells
                    // the renderer whether to apply its own client offset.
                    var needClientOffset = AppearanceHelper.IsNeedButtonRenderClientOffset();

                    var bounds = renderBounds;
                    bounds.Width -= needClientOffset ? 1 : 0;
                    bounds.Height -= needClientOffset ? 1 : 0;
                    var framedButtonRender = new FramedButtonRenderer(theme, buttonState, Focused, !needClientOffset);
                    framedButtonRender.Draw(e.Context.GdiplusGraphics, bounds);
                }

                // Buttons thinner than 5 pixels keep their background but get no symbol.
                if (Math.Min(renderBounds.Width, renderBounds.Height) < 5)
                    return;

                // Padding centres an 11-unit box. Example: at a scale where ScaleX(11) is 11, a
                // 17-pixel width gives (17 - 11) / 2 = 3 on each side.
                int padWidth = (renderBounds.Width - DpiHelper.ScaleX(11)) / 2;
                int padHeight = (renderBounds.Height - DpiHelper.ScaleY(11)) / 2;

                // Symbol colour taken from the theme for the current button state, shared by all
                // symbol cases below.
                var defColor = SymbolHelper.GetThemeColor(ButtonSymbols.DoubleArrow, (System.Windows.Forms.ButtonState)ButtonState);

                renderBounds.Inflate(-padWidth, -padHeight);
                switch (Symbol)
                {
                    // Symbols other than the four handled below draw nothing beyond the
                    // background.
                    default:
                        return;
                    case Symbols.DoubleArrow:
                        // The system theme draws the double arrow inside the padded box; other
                        // themes undo the padding and let SymbolRender fill the whole client area.
                        if (theme is SystemTheme)
                        {
                            var bs = ButtonSymbols.DoubleArrow;
                            switch (SymbolDirection)
                            {
                                case SymbolDirection.Left:
                                    bs |= ButtonSymbols.Arrow;
                                    break;
                                case SymbolDirection.Up:
                                    bs |= ButtonSymbols.Up;
                                    break;
                                case SymbolDirection.Right:
                                    bs |= ButtonSymbols.Right;
                                    break;
                                case SymbolDirection.Down:
                                    bs |= ButtonSymbols.Down;
                                    break;
                            }
                            SymbolHelper.XPDoubleArrow(e.Context.GdiGraphics, FlatStyle.Popup, renderBounds, System.Windows.Forms.ButtonState.Normal, bs, defColor);
                        }
                        else
                        {
                            renderBounds.Inflate(padWidth, padHeight);
                            var rnd = new SymbolRender(theme, buttonState, Symbol, SymbolDirection);
                            rnd.Draw(e.Context.GdiplusGraphics, renderBounds);
                        }
                        break;

                    case Symbols.Dot:
                        // The dot is 7 scaled units; its left offset, computed from the width, is
                        // used for both x and y, so it is centred exactly only on square buttons.
                        int dotSize = DpiHelper.ScaleY(7);
                        int left = (Width - dotSize) / 2;
                        SymbolHelper.SymbolDot(e.Context.GdiGraphics, left, left, dotSize, 1, defColor, !Enabled);
                        break;

                    // The zoom glyphs are drawn inside the padded box and greyed when the button
                    // is disabled.
                    case Symbols.ZoomIn:
                        SymbolHelper.DrawZoomIn(e.Context.GdiGraphics, renderBounds, defColor, System.Windows.Forms.ButtonState.Normal, !Enabled);
                        break;

                    case Symbols.ZoomOut:
                        SymbolHelper.DrawZoomOut(e.Context.GdiGraphics, renderBounds, defColor, System.Windows.Forms.ButtonState.Normal, !Enabled);
                        break;


                }
            }
        }
    }
}
