/*
 * Scrolls a virtual content area of ScrollSize inside the client area, using either the window's
 * native Win32 scroll bars or a ThemeScrollBars object when that object's Use flag is set. With
 * autoScroll on, ScrollPosition holds the negated bar positions, so scrolling down makes its Y
 * more negative. Scroll bar messages, mouse wheel input and the public scroll helpers all end by
 * assigning ScrollPosition. That assignment writes the offsets to the bars, raises Scroll, and
 * then either moves the pixels with ScrollWindowEx or invalidates the control. A ScrollSize change
 * recomputes bar ranges and pages and reclamps the position, and WndProc forwards non-client
 * messages to ThemeScrollBars and paints the border.
 */
using C1.Util.Win;
using C1.Win.Themes.Shared;
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing;

namespace C1.Framework
{
    [ToolboxItem(false)]
    public abstract class ScrollableControl : Control
    {
        #region Interface

        #region Data Members

        /// <summary>
        /// Bar selectors passed as fnBar or nBar to the scroll info calls below; this class itself
        /// uses SB_HORZ and SB_VERT.
        /// </summary>
        public const int SB_HORZ = 0;

        public const int SB_VERT = 1;

        public const int SB_CTL = 2;

        public const int SB_BOTH = 3;

        // SCROLLBAR constants - LOBYTE(LOWORD(wParam))
        public const int SB_LINEUP = 0;

        public const int SB_LINEDOWN = 1;

        public const int SB_PAGEUP = 2;

        public const int SB_PAGEDOWN = 3;

        public const int SB_THUMBPOSITION = 4;

        public const int SB_THUMBTRACK = 5;

        public const int SB_TOP = 6;

        public const int SB_BOTTOM = 7;

        public const int SB_ENDSCROLL = 8;

        /// <summary>
        /// Window style bits; CreateParams ORs in the clipping bits, plus the border bit when
        /// BorderStyle asks for it.
        /// </summary>
        internal const int WsBorder = 0x00800000;

        internal const int WsClipChildren = 0x02000000;

        internal const int WsVScroll = 0x00200000;

        internal const int WsHScroll = 0x00100000;

        internal const int WsExClientEdge = 0x00000200;

        internal const int WsClipSiblings = 0x04000000;

        /// <summary>
        /// Index passed to GetWindowLong to read the window style.
        /// </summary>
        internal const int GwlStyle = (-16);

        //Window messages

        public const int WM_SETREDRAW = 0x000B;

        /// <summary>
        /// Scroll messages go to HandleScrollMessage when they come from the window's own bars,
        /// that is, when lParam is zero.
        /// </summary>
        public const int WM_HSCROLL = 0x0114;

        public const int WM_VSCROLL = 0x0115;

        /// <summary>
        /// Non-client messages; after default processing, most of them are forwarded to
        /// ThemeScrollBars so the themed bars can adjust sizing, hit testing and mouse tracking.
        /// </summary>
        public const int WM_NCCALCSIZE = 0x0083;

        public const int WM_NCHITTEST = 0x0084;

        public const int WM_NCPAINT = 0x0085;

        public const int WM_NCMOUSEHOVER = 0x02A0;

        public const int WM_NCMOUSELEAVE = 0x02A2;

        public const int WM_MOUSEMOVE = 0x0200;

        public const int WM_NCMOUSEMOVE = 0x00A0;

        public const int WM_NCLBUTTONDOWN = 0x00A1;

        public const int WM_NCLBUTTONUP = 0x00A2;

        public const int WM_LBUTTONUP = 0x0202;

        /// <summary>
        /// Mask bits for ScrollInfo.Mask; they choose which fields GetScrollInfo fills or
        /// SetScrollInfo applies.
        /// </summary>
        internal const int SifRange = 0x0001;
        internal const int SifPage = 0x0002;
        internal const int SifPos = 0x0004;
        internal const int SifDisableNoScroll = 0x0008;
        internal const int SifTrackPos = 0x0010;
        internal const int SifAll = SifRange | SifPage | SifPos | SifTrackPos;

        /// <summary>
        /// Flags for the GetDCEx call made by the non-client painting helper.
        /// </summary>
        internal const int DcxWindow = 0x00000001;
        internal const int DcxCache = 0x00000002;
        internal const int DcxParentClip = 0x00000004;
        internal const int DcxClipSiblings = 0x00000010;

        internal const int BitOne = 1;
        internal const int BitTwo = 2;
        internal const int BitFour = 4;
        internal const int BitEight = 8;
        internal const int BitSixteen = 16;
        internal const int BitThirtyTwo = 32;
        internal const int BitSixtyFour = 64;
        internal const int BitOneTwentyEight = 128;
        internal const int BitTwoFiftySix = 256;
        internal const int BitFiveTwelve = 512;
        internal const int BitOneThousandTwentyFour = 1024;
        internal const int WsVScrollBit = 0x00200000;

        /// <summary>
        /// Cursor last assigned through Cursor; EffectiveCursor falls back to it when given null.
        /// </summary>
        private Cursor originalCursor;
        /// <summary>
        /// Client size recorded after the last native scroll size layout. SetScrollSize skips work
        /// when both the size and this value are unchanged, and the ScrollBars setter clears it to
        /// force a relayout.
        /// </summary>
        private Size scrollMargin;
        /// <summary>
        /// Pixels moved per line step and per wheel line: Width for horizontal scrolling, Height
        /// for vertical.
        /// </summary>
        private Size smallChange;
        /// <summary>
        /// When false, SetScrollPosition always invalidates instead of trying to move pixels with
        /// ScrollWindowEx.
        /// </summary>
        private bool useScrollWindow;
        /// <summary>
        /// Latest pending invalid rectangle, set in OnInvalidated and cleared in OnPaint; a large
        /// pending area makes SetScrollPosition repaint rather than blit.
        /// </summary>
        private Rectangle invalidatedRectangle;

        /// <summary>
        /// Interop mirror of the Win32 RECT layout, which stores right and bottom edges instead of
        /// width and height; the implicit conversions let a Rectangle be passed by ref to
        /// ScrollWindowEx.
        /// </summary>
        private struct ScrollRect
        {
            internal int Left, Top, Right, Bottom;

            internal ScrollRect(Rectangle r)
            {
                Left = r.X;
                Top = r.Y;
                Right = r.Right;
                Bottom = r.Bottom;
            }

            internal int Height => Bottom - Top;

            internal int Width => Right - Left;

            public static implicit operator Rectangle(ScrollRect rc)
            {
                return new Rectangle(rc.Left, rc.Top, rc.Width, rc.Height);
            }

            public static implicit operator ScrollRect(Rectangle rc)
            {
                return new ScrollRect(rc);
            }
        }

        /// <summary>
        /// Interop mirror of the Win32 SCROLLINFO structure; field order and types must match it
        /// for GetScrollInfo and SetScrollInfo.
        /// </summary>
        private struct ScrollInfo
        {
            internal uint CbSize;
            internal uint Mask;
            internal int Min;
            internal int Max;
            internal uint Page;
            internal int Pos;
            internal int TrackPos;

            internal ScrollInfo(uint mask)
            {
                Mask = mask;
                // Byte size of the structure: seven 4-byte fields make 28, and Windows reads this
                // value to know the layout.
                CbSize = 28;
                // A zero Min here means SetScrollRange always sends a minimum of 0.
                Min = Max = TrackPos = Pos = 0;
                Page = 0;
            }
        }

        #endregion

        #region Constructor

        protected ScrollableControl()
            : base()
        {
            // UserPaint, AllPaintingInWmPaint and double buffering let derived classes draw
            // everything in OnPaint; ResizeRedraw repaints on every resize.
            SetStyle(ControlStyles.Selectable, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            scrollTrack = true;
            // This must be set before the ScrollBars setter runs below, because that setter calls
            // SetScrollSize, which only stores the size when autoScroll is false.
            autoScroll = true;
            positionToScroll = new Point(0, 0);
            scrollSize = new Size(0, 0);
            smallChange = new Size(10, 10);
            originalCursor = null;
            useScrollWindow = true;
            // borderStyle starts as BorderStyle.None, so this value is a change and UpdateStyles
            // applies the Fixed3D client edge.
            BorderStyle = BorderStyle.Fixed3D;
            // themeScrollBars is still null here, so the setter skips it; the ThemeScrollBars
            // created next is given the same value directly.
            ScrollBars = ScrollBars.Both;
            themeScrollBars = new ThemeScrollBars(this, IsRtlScrollingSupported);
            themeScrollBars.ScrollBars = scrollBars;

            // Initial colour of the FixedSingle border that NcPaint draws.
            BorderColor = VisualStyleInformation.TextControlBorder;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised by the ScrollBars setter after the set of bars changes.
        /// </summary>
        public event EventHandler ScrollBarsChanged;

        /// <summary>
        /// Raised at the end of SetScrollSize unless one of its early returns is taken.
        /// </summary>
        public event EventHandler ScrollSizeChanged;

        /// <summary>
        /// Raised by SetScrollPosition through OnScroll, once for each axis that moved, with that
        /// axis as the argument.
        /// </summary>
        public event EventHandler<ScrollBars> Scroll;

        #endregion

        /// <summary>
        /// Themed scroll bar object; when its Use flag is true, it replaces the native bars for
        /// positions, sizes, painting and non-client clicks.
        /// </summary>
        private ThemeScrollBars themeScrollBars;

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual ThemeScrollBars ThemeScrollBars
        {
            get { return themeScrollBars; }
            set
            {
                themeScrollBars = value;
            }
        }

        #region Properities

        private ScrollBars scrollBars;
        /// <summary>
        /// Cached from ScrollBars: whether each axis may show a bar. An axis without a bar gets a
        /// zero range, and its offset is clamped in code instead.
        /// </summary>
        private bool hscroll;
        private bool vscroll;

        [DefaultValue("")]
        [Browsable(false)]
        public override string Text
        {
            get => base.Text;
            set => base.Text = value;
        }

        [DefaultValue(ScrollBars.Both)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual ScrollBars ScrollBars
        {
            get { return scrollBars; }
            set
            {
                scrollBars = value;

                if (themeScrollBars != null)
                {
                    themeScrollBars.ScrollBars = value;
                }

                hscroll = (scrollBars == ScrollBars.Horizontal || scrollBars == ScrollBars.Both);
                vscroll = (scrollBars == ScrollBars.Vertical || scrollBars == ScrollBars.Both);
                // Clearing the recorded client size defeats SetScrollSize's unchanged check, so
                // reassigning the same ScrollSize lays out both bars again for the new setting.
                scrollMargin = Size.Empty;
                ScrollSize = scrollSize;
                OnScrollBarsChanged();
                Invalidate();
            }
        }

        private Point positionToScroll;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Point ScrollPosition
        {
            get { return positionToScroll; }
            set => SetScrollPosition(value);
        }

        private Size scrollSize;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Size ScrollSize
        {
            get { return scrollSize; }
            set => SetScrollSize(value);
        }

        private bool scrollTrack; //element for real-time scroll response

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(true)]
        public virtual bool ScrollTrack
        {
            get { return scrollTrack; }
            set { scrollTrack = value; }
        }

        [Browsable(true)]
        [DefaultValue(BorderStyle.Fixed3D)]
        public virtual BorderStyle BorderStyle
        {
            get { return borderStyle; }
            set
            {
                // An unchanged value returns early; otherwise UpdateStyles makes the new value
                // reach CreateParams.
                if (borderStyle == value)
                    return;
                borderStyle = value;
                UpdateStyles();
            }
        }

        private BorderStyle borderStyle;

        public override Cursor Cursor
        {
            get => base.Cursor;
            set
            {
                // The requested cursor is remembered even when it matches the current one, so
                // EffectiveCursor can restore it later.
                originalCursor = value;
                if (value != base.Cursor)
                {
                    base.Cursor = value;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Invalidates the control before raising Scroll; SetScrollPosition calls this with
        /// scrollMode set, once for each axis that moved.
        /// </summary>
        protected virtual void OnScroll(ScrollBars sb)
        {
            Invalidate();
            Scroll?.Invoke(this, sb);
        }

        protected virtual void OnScrollSizeChanged()
        {
            ScrollSizeChanged?.Invoke(this, new EventArgs());
        }

        protected virtual void OnScrollBarsChanged()
        {
            ScrollBarsChanged?.Invoke(this, new EventArgs());
        }

        [Browsable(false)]
        public virtual Rectangle ScrollableRectangle => BuildScrollableRectangle(1, 1);

        protected virtual Rectangle BuildScrollableRectangle(int dx, int dy)
        {
            return ClientRectangle;
        }

        /// <summary>
        /// Turns a WM_HSCROLL or WM_VSCROLL from the window's own bars into a new ScrollPosition.
        /// The message picks the bar and the step sizes, and the request code in wParam moves a
        /// candidate position. The result is written to the bar and then read back from both bars
        /// to build the new offset.
        /// </summary>
        protected virtual void HandleScrollMessage(Message m)
        {
            int fnBar = 0;
            int jump = 0;
            int scrollRange = 0;
            switch (m.Msg)
            {
                case WM_HSCROLL:
                    fnBar = SB_HORZ;
                    jump = smallChange.Width;
                    scrollRange = ScrollableRectangle.Width;
                    // In right-to-left scrolling, the horizontal steps change sign because
                    // AdjustPosition mirrors positions.
                    if (IsRtlScroll)
                    {
                        jump *= -1;
                        scrollRange *= -1;
                    }
                    break;
                case WM_VSCROLL:
                    fnBar = SB_VERT;
                    jump = smallChange.Height;
                    scrollRange = ScrollableRectangle.Height;
                    break;
                default:
                    // WndProc only calls this method for the two scroll messages.
                    throw new Exception("Unexpected message in scroll routine");
            }

            var nPos = GetScrollPos(fnBar);
            // The request code is the low 16 bits of wParam; the thumb position is read through
            // GetTrackPos instead.
            long loWord = m.WParam.ToInt64() & 0xFFFFL;
            var loWordVal = unchecked((int)loWord);

            switch (loWordVal)
            {
                case SB_TOP:
                    nPos = 0;
                    break;
                case SB_BOTTOM:
                    // For the native bars, SetScrollInfo clamps this value to the end of the
                    // range.
                    nPos = int.MaxValue;
                    break;
                case SB_LINEDOWN:
                    nPos += jump;
                    break;
                case SB_LINEUP:
                    nPos -= jump;
                    break;
                case SB_PAGEDOWN:
                    // Example: with a 300-pixel-high scrollable rectangle, page down from 100 asks
                    // for 400, and the bar then limits it.
                    nPos += scrollRange;
                    break;
                case SB_PAGEUP:
                    nPos -= scrollRange;
                    break;
                case SB_THUMBPOSITION:
                    nPos = GetTrackPos(fnBar);
                    break;
                case SB_THUMBTRACK:
                    nPos = GetTrackPos(fnBar);
                    // Live thumb dragging is ignored unless ScrollTrack is on; the final
                    // SB_THUMBPOSITION still scrolls.
                    if (scrollTrack == false)
                        return;
                    break;
            }
            // Codes not listed, such as SB_ENDSCROLL, leave the position unchanged and stop here,
            // as does any request that lands on the current position.
            if (nPos == GetScrollPos(fnBar))
                return;
            SetScrollPos(fnBar, nPos);

            // Both axes are read back, so the clamped bar values, not the requested ones, become
            // the offset; an axis without a bar keeps its current component.
            var point = positionToScroll;
            if (hscroll)
            {
                point.X = -GetScrollPos(SB_HORZ);
            }
            if (vscroll)
            {
                point.Y = -GetScrollPos(SB_VERT);
            }
            // The setter writes these values to the bars again and then scrolls the content.
            ScrollPosition = point;
        }

        /// <summary>
        /// Moves the vertical bar by one line (smallChange.Height) or one page (the scrollable
        /// rectangle's height) up or down, then rebuilds ScrollPosition from both bars as
        /// HandleScrollMessage does.
        /// </summary>
        public virtual void ScrollVertical(bool IsUp, bool isSmallStep)
        {
            var nPos = GetScrollPos(SB_VERT);
            if (IsUp & isSmallStep)
                nPos -= smallChange.Height;
            else if (!IsUp & isSmallStep)
                nPos += smallChange.Height;
            else if (IsUp && !isSmallStep)
                nPos -= ScrollableRectangle.Height;
            else if (!IsUp && !isSmallStep)
                nPos += ScrollableRectangle.Height;

            SetScrollPos(SB_VERT, nPos);

            var point = positionToScroll;
            if (hscroll)
            {
                point.X = -GetScrollPos(SB_HORZ);
            }
            if (vscroll)
            {
                point.Y = -GetScrollPos(SB_VERT);
            }
            ScrollPosition = point;
        }

        /// <summary>
        /// Moves the vertical bar by percent hundredths of its range; a negative percent moves up.
        /// Example: with a range of 700, percent 10 adds 7 × 10 = 70, and the fraction is truncated
        /// when stored. The step size comes from the native bar information read through the window
        /// handle.
        /// </summary>
        public virtual void PercentScrollVertical(double percent)
        {
            var nPos = (double)GetScrollPos(SB_VERT);
            nPos = nPos + (GetScrollOnePercent(this.Handle, SB_VERT) * percent);

            SetScrollPos(SB_VERT, (int)nPos);

            var point = positionToScroll;
            if (hscroll)
            {
                point.X = -GetScrollPos(SB_HORZ);
            }
            if (vscroll)
            {
                point.Y = -GetScrollPos(SB_VERT);
            }
            ScrollPosition = point;
        }

        /// <summary>
        /// Grows the requested client size by the system bar thickness for each axis that may show
        /// a bar.
        /// </summary>
        protected override void SetClientSizeCore(int x, int y)
        {
            if (hscroll)
                y += SystemInformation.HorizontalScrollBarHeight;
            if (vscroll)
                x += SystemInformation.VerticalScrollBarWidth;
            base.SetClientSizeCore(x, y);
        }

        #endregion

        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            // Each call replaces the stored rectangle; rectangles are not combined.
            invalidatedRectangle = e.InvalidRect;
            base.OnInvalidated(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            invalidatedRectangle = Rectangle.Empty;
            base.OnPaint(e);
        }

        /// <summary>
        /// Re-entrancy guard set while SetScrollSize changes the bar ranges.
        /// </summary>
        bool settingScrollSize;

        /// <summary>
        /// While SetScrollSize runs, size changes return here without the base call, so SizeChanged
        /// is not raised then. Otherwise the current ScrollSize is reapplied so the bar pages
        /// follow the new client size.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            if (settingScrollSize)
                return;
            ScrollSize = scrollSize;
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Converts wheel input into pixels: Delta divided by MouseWheelScrollDelta gives notches,
        /// then this is multiplied by the system lines per notch, by 10 with Shift, and by
        /// smallChange. Example: one notch up (Delta 120), 3 lines and smallChange 10 give 30,
        /// moving ScrollPosition.Y from -200 to -170, which is 30 pixels nearer the top.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Integer division: a Delta smaller than one notch, as a high-resolution wheel can
            // send, scrolls nothing.
            int m_iScroll = (int)(e.Delta / SystemInformation.MouseWheelScrollDelta);
            m_iScroll *= SystemInformation.MouseWheelScrollLines;
            if ((ModifierKeys & Keys.Shift) != 0)
                m_iScroll *= 10;
            var scrollPosition = ScrollPosition;
            var isShiftDown = false;
            var startedState = ScrollPosition;
            // Control turns the wheel into horizontal scrolling; isShiftDown records that case.
            if ((ModifierKeys & Keys.Control) != 0)
            {
                scrollPosition.X += m_iScroll * smallChange.Width;
                isShiftDown = true;
            }
            else
            {
                scrollPosition.Y += m_iScroll * smallChange.Height;
            }
            ScrollPosition = scrollPosition;

            // Reduces to: the axis that was scrolled actually moved. If it did not, for example at
            // the top already, Handled is left untouched.
            if ((startedState.Y != ScrollPosition.Y || isShiftDown) && (!isShiftDown || startedState.X != ScrollPosition.X))
            {
                if ((e is HandledMouseEventArgs args))
                    args.Handled = true;
            }
            base.OnMouseWheel(e);
        }

        #region Private implementation

        //to show frame around
        //addition styles to the standard create params
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                // Clipping keeps this window's painting off child windows and overlapping
                // siblings.
                createParams.Style |= (WsClipSiblings | WsClipChildren);

                // FixedSingle adds the thin window border, which NcPaint then draws over in
                // BorderColor; Fixed3D adds the sunken client edge; None adds nothing.
                switch (borderStyle)
                {
                    case BorderStyle.FixedSingle:
                        createParams.Style |= WsBorder;
                        break;
                    case BorderStyle.Fixed3D:
                        createParams.ExStyle |= WsExClientEdge;
                        break;
                }
                return createParams;
            }
        }

        /// <summary>
        /// Routes native messages. Non-client sizing, hit testing, hover, moves and leave run
        /// default processing first and then let ThemeScrollBars adjust the result. Non-client
        /// painting goes to NcPaint, and scroll messages from the window's own bars go to
        /// HandleScrollMessage.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_NCCALCSIZE:
                    {
                        base.WndProc(ref m);

                        if (themeScrollBars != null)
                            themeScrollBars.NcCalcSize(ref m);
                    }
                    return;

                case WM_NCHITTEST:
                    {
                        base.WndProc(ref m);

                        if (themeScrollBars != null)
                            themeScrollBars.NcHitTest(ref m);
                    }
                    return;

                case WM_HSCROLL:
                case WM_VSCROLL:
                    // A nonzero lParam is the handle of a separate scroll bar control, so those
                    // messages fall through to default processing.
                    if (m.LParam == IntPtr.Zero)
                    {
                        HandleScrollMessage(m);
                        return;
                    }
                    break;

                case WM_NCPAINT:
                    NcPaint(ref m);
                    return;

                case WM_NCMOUSEHOVER:
                    {
                        base.WndProc(ref m);

                        if (themeScrollBars != null)
                            themeScrollBars.NcMouseHover(ref m);
                    }
                    return;

                case WM_MOUSEMOVE:
                    {
                        base.WndProc(ref m);
                        if (themeScrollBars != null)
                            themeScrollBars.MouseMove(ref m);

                    }
                    return;

                case WM_NCMOUSEMOVE:
                    {
                        base.WndProc(ref m);
                        if (themeScrollBars != null)
                            themeScrollBars.NcMouseMove(ref m);
                    }
                    return;

                case WM_NCMOUSELEAVE:
                    {
                        base.WndProc(ref m);

                        if (themeScrollBars != null)
                            themeScrollBars.NcMouseLeave(ref m);
                    }
                    return;

                case WM_NCLBUTTONDOWN:
                    {
                        // With themed bars active, a non-client left click goes only to
                        // ThemeScrollBars and skips default processing.
                        if (themeScrollBars != null && themeScrollBars.Use)
                        {
                            themeScrollBars.NcLButtonDown(ref m);

                            return;
                        }
                    }
                    break;

                case WM_LBUTTONUP:
                    {
                        // ThemeScrollBars also sees client-area button releases, after default
                        // processing.
                        base.WndProc(ref m);
                        if (this.themeScrollBars != null)
                            this.themeScrollBars.LButtonUp(ref m);

                        return;
                    }
            }

            base.WndProc(ref m);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected bool IsRtlScroll => (RightToLeft.Yes == RightToLeft) && IsRtlScrollingSupported;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected virtual bool IsRtlScrollingSupported => false;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected bool VerticalScrollBarIsVisible
        {
            get
            {
                // Themed bars report their own visibility; otherwise the vertical scroll bit of
                // the window style is tested, and the result is false before the handle exists.
                if (themeScrollBars != null && themeScrollBars.Use)
                    return themeScrollBars.VerticalScrollBarIsVisible;
                return IsHandleCreated && (GetWindowLong(Handle, GwlStyle) & WsVScrollBit) != 0;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected bool SettingScrollSize => settingScrollSize;

        private Color borderColor;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Color BorderColor
        {
            get => this.borderColor;
            set
            {
                // Only a changed colour forces a frame change, which makes Windows recalculate and
                // repaint the non-client area so NcPaint redraws the border.
                if (this.borderColor != value)
                {
                    this.borderColor = value;
                    this.UpdateFrameChanged();
                }
            }
        }

        private void UpdateFrameChanged()
        {
            // Before the handle exists there is no frame to update, and NcPaint picks up the
            // colour when it first runs.
            if (IsHandleCreated)
                Win32.SetWindowPos(Handle, IntPtr.Zero, 0, 0, 0, 0, Win32.SWP_NOZORDER |
                    Win32.SWP_NOREPOSITION | Win32.SWP_NOACTIVATE | Win32.SWP_FRAMECHANGED | Win32.SWP_NOSIZE | Win32.SWP_NOMOVE);
        }

        /// <summary>
        /// Line step in pixels for each axis; 10 by 10 unless changed.
        /// </summary>
        protected Size SmallChange
        {
            get { return smallChange; }
            set { smallChange = value; }
        }

        protected bool UseScrollWindow
        {
            get { return useScrollWindow; }
            set { useScrollWindow = value; }
        }

        #region Windows 32 native scroll functions

        [DllImport("user32.dll")]
        static extern int ScrollWindowEx(IntPtr hWnd, int dx, int dy, ref ScrollRect scrollRect, ref ScrollRect clipRect, IntPtr updateRegion, IntPtr updateRect, uint flags);

        [DllImport("user32.dll")]
        static extern bool GetScrollInfo(IntPtr hWnd, int fnBar, ref ScrollInfo scrollInfo);

        [DllImport("user32.dll")]
        static extern int SetScrollInfo(IntPtr hWnd, int fnBar, ref ScrollInfo scrollInfo, int update);

        [DllImport("user32.dll")]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("User32.dll", CharSet = CharSet.Unicode)]
        static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32")]
        internal static extern IntPtr GetWindowDC(IntPtr hWnd);
        [DllImport("user32.dll")]
        internal static extern IntPtr GetDCEx(IntPtr hWnd, IntPtr hrgnClip, uint flags);
        [DllImport("user32.dll")]
        internal static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// The native bar's scrollable range in pixels for nBar, as computed by GetScrollRange.
        /// </summary>
        protected int GetScrollSize(int nBar)
        {
            return GetScrollRange(Handle, nBar);
        }

        protected int GetScrollPos(int nBar)
        {
            // Native positions pass through AdjustPosition for right-to-left mirroring, themed
            // bars are read directly, and on the themed path any other bar value yields 0.
            if (themeScrollBars == null || themeScrollBars.Use == false)
            {
                return AdjustPosition(nBar, GetScrollPos(Handle, nBar));
            }
            else
            {
                if (nBar == C1.Framework.ScrollableControl.SB_VERT)
                {
                    return themeScrollBars.VerticalPosition;
                }
                else if (nBar == C1.Framework.ScrollableControl.SB_HORZ)
                {
                    return themeScrollBars.HorizontalPosition;
                }
            }

            return 0;
        }

        /// <summary>
        /// Like GetScrollPos, but returns the thumb position during a drag; used for SB_THUMBTRACK
        /// and SB_THUMBPOSITION.
        /// </summary>
        protected int GetTrackPos(int nBar)
        {
            if (themeScrollBars == null || themeScrollBars.Use == false)
            {
                return AdjustPosition(nBar, GetScrollTrackPos(Handle, nBar));
            }
            else
            {
                if (nBar == C1.Framework.ScrollableControl.SB_VERT)
                {
                    return themeScrollBars.VerticalTrackPosition;
                }
                else if (nBar == C1.Framework.ScrollableControl.SB_HORZ)
                {
                    return themeScrollBars.HorizontalTrackPosition;
                }
            }

            return 0;
        }

        /// <summary>
        /// Writes a logical position. The native path mirrors it back and returns SetScrollInfo's
        /// result; the themed path returns the previous position.
        /// </summary>
        protected int SetScrollPos(int nBar, int pos)
        {
            if (themeScrollBars == null || themeScrollBars.Use == false)
            {
                return SetScrollPos(Handle, nBar, AdjustPosition(nBar, pos));
            }
            else
            {
                int oldValue = 0;
                if (nBar == C1.Framework.ScrollableControl.SB_VERT)
                {
                    oldValue = themeScrollBars.VerticalPosition;
                    themeScrollBars.VerticalPosition = pos;
                }
                else if (nBar == C1.Framework.ScrollableControl.SB_HORZ)
                {
                    oldValue = themeScrollBars.HorizontalPosition;
                    themeScrollBars.HorizontalPosition = pos;
                }
                return oldValue;
            }
        }

        /// <summary>
        /// Mirrors a horizontal position in right-to-left scrolling: with a range of 700, position
        /// 100 maps to 600, and 600 maps back to 100.
        /// </summary>
        private int AdjustPosition(int nBar, int pos)
        {
            if (nBar == C1.Framework.ScrollableControl.SB_HORZ && IsRtlScroll)
                pos = GetScrollRange(Handle, nBar) - pos;
            return pos;
        }

        /// <summary>
        /// Paints the non-client area. With FixedSingle, either the themed bars paint or default
        /// processing runs when a bar may show, and then the border is drawn in BorderColor. Other
        /// styles run default processing and then let ThemeScrollBars paint whenever it exists. The
        /// message result is set to 1.
        /// </summary>
        private void NcPaint(ref Message m)
        {
            IntPtr hdc = IntPtr.Zero;

            if (BorderStyle == BorderStyle.FixedSingle)
            {
                if (themeScrollBars != null && themeScrollBars.Use)
                {
                    hdc = GetDCEx(ref m);
                    themeScrollBars.NcPaint(hdc);
                }
                else
                {
                    // Without any bar, default frame painting is skipped and only the custom
                    // border is drawn.
                    if ((hscroll || vscroll))
                        base.WndProc(ref m);
                    hdc = GetDCEx(ref m);
                }

                DrawBorderColor(hdc);
                // The DC is released on every path; the helper ignores a zero handle.
                ReleaseDC(ref m, hdc);
            }
            else
            {
                base.WndProc(ref m);
                hdc = GetDCEx(ref m);

                if (themeScrollBars != null)
                {
                    themeScrollBars.NcPaint(hdc);
                }

                ReleaseDC(ref m, hdc);
            }

            m.Result = (IntPtr)1;
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// True only while SetScrollPosition raises Scroll; SetScrollSize reads it to avoid
        /// resetting the ranges during a captured mouse drag.
        /// </summary>
        private bool scrollMode = false;

        /// <summary>
        /// Lets internal code show a temporary cursor without losing the one set through Cursor;
        /// assigning null restores that one.
        /// </summary>
        internal Cursor EffectiveCursor
        {
            get => base.Cursor;
            set
            {
                if (value == null)
                    value = originalCursor;
                base.Cursor = value;
            }
        }

        private bool autoScroll;

        /// <summary>
        /// When turned back on, the stored size and position are pushed to the bars, because
        /// SetScrollSize and SetScrollPosition only stored them while it was off.
        /// </summary>
        private bool AutoScroll
        {
            get => autoScroll;
            set
            {
                if (autoScroll == value)
                    return;
                autoScroll = value;
                if (autoScroll == true)
                {
                    ScrollSize = scrollSize;
                    ScrollPosition = positionToScroll;
                    Invalidate();
                }
            }
        }

        #endregion

        #region Implementation

        #region Drawing Helpers

        /// <summary>
        /// Gets a DC for the whole window, using the update region that WM_NCPAINT passes in
        /// wParam.
        /// </summary>
        private IntPtr GetDCEx(ref Message m)
        {
            IntPtr hrgnUpdate = m.WParam;
            var hdc = GetDCEx(m.HWnd, hrgnUpdate, DcxWindow | BitThirtyTwo | BitOneTwentyEight);
            // A wParam of 1 means the whole frame is to be repainted with no region, so the
            // whole-window DC replaces the region-clipped one. The first DC is released before it
            // is replaced.
            if (m.WParam == (IntPtr)1)
            {
                ReleaseDC(ref m, hdc);
                hdc = GetWindowDC(m.HWnd);
            }

            return hdc;
        }

        /// <summary>
        /// Releases against the message's window and skips a zero handle, so callers need not
        /// check.
        /// </summary>
        private void ReleaseDC(ref Message m, IntPtr hdc)
        {
            if (hdc != IntPtr.Zero)
            {
                ReleaseDC(m.HWnd, hdc);
            }
        }

        /// <summary>
        /// UpdateBounds refreshes Width and Height before drawing; the one-pixel solid frame covers
        /// the outer edge of the window.
        /// </summary>
        private void DrawBorderColor(IntPtr hdc)
        {
            if (hdc != IntPtr.Zero)
            {
                using (var g = Graphics.FromHdc(hdc))
                {
                    UpdateBounds();
                    var borderRectangle = new Rectangle(0, 0, Width, Height);
                    ControlPaint.DrawBorder(g, borderRectangle, BorderColor, ButtonBorderStyle.Solid);
                }
            }
        }

        #endregion

        #region Position Helpers

        /// <summary>
        /// Applies a new offset. With autoScroll off, the point is only stored. Otherwise the
        /// negated offsets go to both bars and are read back clamped, while an axis without a bar
        /// is clamped here between 0 and ScrollSize minus ClientSize. If nothing moved, it returns;
        /// if not, it stores the offset, raises Scroll for each moved axis, and either blits or
        /// invalidates.
        /// </summary>
        void SetScrollPosition(Point p)
        {
            if (autoScroll == false)
            {
                positionToScroll = p;
            }
            else
            {
                SetScrollPos(C1.Framework.ScrollableControl.SB_HORZ, -p.X);
                SetScrollPos(C1.Framework.ScrollableControl.SB_VERT, -p.Y);

                int x = GetScrollPos(C1.Framework.ScrollableControl.SB_HORZ);
                int y = GetScrollPos(C1.Framework.ScrollableControl.SB_VERT);

                if (hscroll == false)
                {
                    // Example: ScrollSize.Width 1000, ClientSize.Width 300 and p.X -900 give
                    // min(900, 700) = 700, so X becomes -700; a positive p.X gives a negative
                    // value, which is raised to 0.
                    x = Math.Min(-p.X, scrollSize.Width - ClientSize.Width);
                    if (x < 0)
                        x = 0;
                }

                if (vscroll == false)
                {
                    y = Math.Min(-p.Y, scrollSize.Height - ClientSize.Height);
                    if (y < 0)
                        y = 0;
                }

                var newValue = new Point(-x, -y);
                if (newValue == positionToScroll)
                    return;

                // Deltas in offset terms: scrolling down by 30 gives dy = -30, and ScrollWindowEx
                // moves the pixels up by that amount.
                int dx = newValue.X - positionToScroll.X;
                int dy = newValue.Y - positionToScroll.Y;

                ScrollRect sr = Rectangle.Empty;

                // A blit is tried only when allowed, when there is no background image, and
                // outside right-to-left scrolling.
                bool trySimpleScroll = useScrollWindow &&
                    BackgroundImage == null &&
                    !IsRtlScroll;

                if (trySimpleScroll)
                {
                    // The derived rectangle to move; a zero width falls back to a full repaint.
                    sr = BuildScrollableRectangle(dx, dy);
                    trySimpleScroll = sr.Width > 0;
                }

                if (trySimpleScroll)
                {
                    // A blit gains nothing when the step or the pending invalid area is as large
                    // as the rectangle, so those cases repaint everything.
                    trySimpleScroll = !(invalidatedRectangle.Width >= sr.Width ||
                        Math.Abs(dx) >= sr.Width ||
                        invalidatedRectangle.Height >= sr.Height ||
                        Math.Abs(dy) >= sr.Height);
                }

                if (trySimpleScroll && Controls.Count > 0)
                {
                    // When child controls exist, Update flushes pending paints before the pixels
                    // are moved.
                    Update();
                }

                scrollMode = true;
                // The new offset is stored before Scroll is raised, so handlers read the updated
                // ScrollPosition.
                positionToScroll = newValue;
                if (dx != 0) OnScroll(ScrollBars.Horizontal);
                if (dy != 0) OnScroll(ScrollBars.Vertical);
                scrollMode = false;

                if (trySimpleScroll)
                {
                    if (IsRtlScroll)
                        dx = -dx;
                    ScrollWindowEx(Handle, ref sr, dx, dy);
                    return;
                }

                Invalidate();
            }
        }

        /// <summary>
        /// Sets the virtual content size. On the native path it lays out both bars with redraw
        /// suspended, repeating until the client size settles, then records the result and reclamps
        /// the position. Themed bars just take the new size. ScrollSizeChanged follows unless an
        /// early return is taken.
        /// </summary>
        private void SetScrollSize(Size size)
        {
            if (themeScrollBars == null || themeScrollBars.Use == false)
            {
                if (autoScroll == false)
                {
                    scrollSize = size;
                    return;
                }

                // An unchanged size together with the client size recorded last time means the
                // bars already match.
                if ((size == scrollSize) &&
                    (ClientSize == scrollMargin))
                {
                    return;
                }

                // Stops re-entry while a layout is in progress.
                if (settingScrollSize)
                {
                    return;
                }

                settingScrollSize = true;
                // Redraw is off while the ranges change, and it is switched back on after the
                // loop.
                if (IsHandleCreated)
                    SendMessage(Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
                // Ranges are first reset to zero, unless a Scroll handler is running during a
                // mouse capture with a button held.
                if (!scrollMode || !Capture || Control.MouseButtons == MouseButtons.None)
                {
                    UpdateScrollInfo(SB_VERT, 0, 0);
                    UpdateScrollInfo(SB_HORZ, 0, 0);
                }

                var old = ClientSize;
                var oldCS = old;
                int trys = 5;
                // Each pass sets the page to the client extent plus one, so the range works out to
                // content minus client. Showing or hiding one bar changes the client area and can
                // change the need for the other bar, so passes repeat until ClientSize is stable,
                // at most five times. Example: width 1000 on a 300-pixel client gives Max 1000,
                // Page 301 and a range of 700.
                for (int i = 0; i < trys; i++)
                {
                    UpdateScrollInfo(SB_HORZ, size.Width, old.Width + 1);
                    UpdateScrollInfo(SB_VERT, size.Height, old.Height + 1);
                    if (old == ClientSize)
                        break;
                    old = ClientSize;
                }

                if (IsHandleCreated)
                {
                    SendMessage(Handle, WM_SETREDRAW, (IntPtr)1, IntPtr.Zero);
                    // Invalidate(true) repaints child controls as well, since their drawing was
                    // held off while redraw was off.
                    Invalidate(true);
                }

                scrollSize = size;
                // Recorded so the next call can detect that nothing has changed.
                scrollMargin = ClientSize;
                if (scrollMargin != oldCS &&
                    RightToLeft == RightToLeft.Yes)
                {
                    Invalidate(false);
                }

                // Reapplying the stored offset clamps it to the new ranges.
                SetScrollPosition(positionToScroll);
                settingScrollSize = false;
            }
            else
            {
                scrollSize = size;
                themeScrollBars.SetScrollSize(scrollSize);
            }

            OnScrollSizeChanged();
        }

        /// <summary>
        /// An axis that may not show a bar gets a maximum of zero, so its range is empty and
        /// Windows can hide that bar.
        /// </summary>
        private int UpdateScrollInfo(int fnBar, int nMax, int nPage)
        {
            if ((!hscroll) && (fnBar == SB_HORZ))
            {
                nMax = 0;
            }
            if ((!vscroll) && (fnBar == SB_VERT))
            {
                nMax = 0;
            }

            return SetScrollRange(Handle, fnBar, nMax, nPage);
        }

        #region Windows32 library wrappers
        /// <summary>
        /// Reads the thumb position during a drag; the mask names the fields Windows fills in.
        /// </summary>
        private static int GetScrollTrackPos(IntPtr hwnd, int nBar)
        {
            var s1 = new ScrollInfo(SifPos | SifTrackPos);
            GetScrollInfo(hwnd, nBar, ref s1);
            return s1.TrackPos;
        }

        private static int GetScrollPos(IntPtr hwnd, int nBar)
        {
            var s1 = new ScrollInfo(SifPos | SifTrackPos);
            GetScrollInfo(hwnd, nBar, ref s1);
            return s1.Pos;
        }
        /// <summary>
        /// Scrollable range is Max minus Min minus (Page - 1), with the page term floored at zero:
        /// Max 1000, Min 0 and Page 301 give 700. Page 0 wraps to -1 when cast and so counts as 0.
        /// </summary>
        private static int GetScrollRange(IntPtr hwnd, int nBar)
        {
            var s1 = new ScrollInfo(SifRange | SifPage);
            GetScrollInfo(hwnd, nBar, ref s1);
            int subVal = (int)(s1.Page - 1) > 0 ? (int)(s1.Page - 1) : 0;
            return s1.Max - s1.Min - subVal;
        }
        /// <summary>
        /// Position as a percentage of the same range: position 350 in a range of 700 gives 50.
        /// </summary>
        protected static double GetScrollPercent(IntPtr handle, int nBar)
        {
            var s1 = new ScrollInfo(SifAll);
            GetScrollInfo(handle, nBar, ref s1);
            int subVal = (int)(s1.Page - 1) > 0 ? (int)(s1.Page - 1) : 0;
            return ((s1.Pos - s1.Min) * 100.0) / (s1.Max - s1.Min - subVal);
        }

        /// <summary>
        /// One hundredth of the range, the unit that PercentScrollVertical multiplies.
        /// </summary>
        protected static double GetScrollOnePercent(IntPtr handle, int nBar)
        {
            return GetScrollRange(handle, nBar) / 100.0; ;
        }

        static int SetScrollPos(IntPtr handle, int nBar, int pos)
        {
            var s1 = new ScrollInfo(SifPos);
            s1.Pos = pos;
            // The 1 asks Windows to redraw the bar.
            return SetScrollInfo(handle, nBar, ref s1, 1/*redraw*/);
        }

        /// <summary>
        /// Only the range and page are applied; Min goes in as 0 from the constructor.
        /// </summary>
        static int SetScrollRange(IntPtr hwnd, int nBar, int nMax, int nPage)
        {
            var s1 = new ScrollInfo(SifRange | SifPage);
            s1.Max = nMax;
            s1.Page = (uint)nPage;
            return SetScrollInfo(hwnd, nBar, ref s1, 1/*redraw*/);
        }
        /// <summary>
        /// Uses one rectangle as both the scroll and clip area; flag 2 invalidates the area
        /// uncovered by the move so it is repainted.
        /// </summary>
        static int ScrollWindowEx(IntPtr handle, ref ScrollRect rectScroll, int dx, int dy)
        {
            const uint SwInvalidate = 2;
            return ScrollWindowEx(handle, dx, dy, ref rectScroll, ref rectScroll,
                                         IntPtr.Zero, IntPtr.Zero, SwInvalidate);
        }

        #endregion

        #endregion

        #endregion

        #endregion
    }
}
