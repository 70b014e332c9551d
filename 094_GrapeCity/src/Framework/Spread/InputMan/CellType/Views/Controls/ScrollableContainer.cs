/*
 * Hosts a single content element inside a control, places horizontal and vertical scroll bars and
 * a corner gripper around it, and keeps those bars in step with the content's IScrollable logic
 * viewport. Layout runs from OnLayout. ScrollableLayout decides which bars show and sizes the
 * content view, then ScrollableSetScrollBar sets the bar ranges and SyncScrollBarsValue clamps the
 * viewport and pushes its position into the bars. Input comes from scroll bar events, the mouse
 * wheel, a middle-click mouse navigator window and pan gestures, and these paths end in
 * SetLogicViewPort, most of them rounding the vertical offset to the content's small change.
 * Content reports back through LogicSizeChanged and LogicViewPortChanged, and a lock counter plus
 * two flags stop the bars' ValueChanged handler from re-entering while the container sets bar
 * values itself. The nested ScrollableContent is a content type whose logic size is the box around
 * its children and which scrolls by moving them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    /// <summary>
    /// Most members call Content.Query&lt;IScrollable&gt;() without a null check, so the content
    /// must expose IScrollable before layout or scrolling runs.
    /// </summary>
    [Serializable]
    internal class ScrollableContainer : Control
    {
        #region ScrollableContent

        /// <summary>
        /// Keeps no scroll offset of its own; the position of its children encodes it. The logic
        /// size is the box around all visual children, and scrolling moves every child the opposite
        /// way, so a child box starting at (-30,-20) means the viewport sits at (30,20).
        /// </summary>
        internal class ScrollableContent : Control, IScrollable
        {
            #region Internals

            /// <summary>
            /// Returns the union of the rectangles of all children that expose IVisual, or
            /// Rectangle.Empty if none do. The outer loop only finds the first visual child to seed
            /// the box, so the result doesn't stretch to include (0,0) as a union with
            /// Rectangle.Empty would. The inner loop reuses the same counter, so when it finishes
            /// the outer loop ends too.
            /// </summary>
            private Rectangle GetChildrenBox()
            {
                Rectangle box = Rectangle.Empty;

                for (int i = 0; i < Children.Count; i++)
                {
                    IVisual visual = Children[i].Query<IVisual>();
                    if (visual != null)
                    {
                        Rectangle childRect = new Rectangle(visual.Location, visual.Size);
                        box = childRect;

                        for (i = 0; i < Children.Count; i++)
                        {
                            visual = Children[i].Query<IVisual>();
                            if (visual != null)
                            {
                                childRect = new Rectangle(visual.Location, visual.Size);
                                box = Rectangle.Union(box, childRect);
                            }
                        }
                    }
                }

                return box;
            }

            #endregion

            #region IScrollable

            /// <summary>
            /// Full scrollable extent. Example: children at (0,0,200,50) and (0,60,200,300) give a
            /// box of 200 by 360.
            /// </summary>
            public Size LogicSize
            {
                get
                {
                    return GetChildrenBox().Size;
                }
            }


            public Rectangle LogicViewPort
            {
                get
                {
                    // Children are shifted by minus the scroll offset, so negating the box's
                    // location recovers the offset. The viewport's size is the control's own size,
                    // so resizing the control also changes the viewport.
                    Point location = GetChildrenBox().Location;
                    location.X = -location.X;
                    location.Y = -location.Y;
                    return new Rectangle(location, this.Size);
                }
                set
                {
                    // Only the location of the new value is used to move children; the size stays
                    // tied to the control. If the rectangle equals the current one, nothing moves
                    // and no event is raised.
                    Rectangle oldRect = LogicViewPort;
                    if (oldRect != value)
                    {
                        for (int i = 0; i < Children.Count; i++)
                        {
                            IVisual visual = Children[i].Query<IVisual>();
                            if (visual != null)
                            {
                                Point p = visual.Location;
                                // Children move against the scroll delta. Going from X 30 to X 50
                                // shifts each child 20 pixels left, so the box's X falls by 20 and
                                // the getter then reports 50.
                                p.Offset(-(value.X - oldRect.X), -(value.Y - oldRect.Y));
                                visual.Location = p;
                            }
                        }

                        // Raised after every child has moved, so handlers that read LogicViewPort
                        // see the new offset.
                        OnLogicViewPortChanged(EventArgs.Empty);
                    }
                }
            }

            /// <summary>
            /// Raised when a child is added or removed; nothing in this class raises it when a
            /// child moves or resizes.
            /// </summary>
            protected virtual void OnLogicSizeChanged(EventArgs e)
            {
                if (LogicSizeChanged != null)
                {
                    LogicSizeChanged(this, e);
                }
            }

            protected virtual void OnLogicViewPortChanged(EventArgs e)
            {
                if (LogicViewPortChanged != null)
                {
                    LogicViewPortChanged(this, e);
                }
            }

            public event EventHandler LogicSizeChanged;
            public event EventHandler LogicViewPortChanged;

            /// <summary>
            /// A page step equals the visible height, so a large change scrolls one full view.
            /// </summary>
            public int VerticalLargeChange
            {
                get
                {
                    return this.Size.Height;
                }
            }

            /// <summary>
            /// Pixel-sized steps. The container rounds vertical offsets to multiples of this value,
            /// so 1 means no snapping.
            /// </summary>
            public int VerticalSmallChange
            {
                get
                {
                    return 1;
                }
            }

            public int HorizonalLargeChange
            {
                get
                {
                    return this.Size.Width;
                }
            }

            public int HorizonalSmallChange
            {
                get
                {
                    return 1;
                }
            }

            /// <summary>
            /// The container copies this into its own MouseWheelChange whenever it configures its
            /// bars, which replaces the container's default of 8.
            /// </summary>
            public int MouseWheelChange
            {
                get
                {
                    return 5;
                }
            }

            /// <summary>
            /// A new child can widen the children box, so the logic size change is signalled, and
            /// the container's handler answers with a full layout.
            /// </summary>
            protected override void OnElementAdded(ElementEventArgs e)
            {
                OnLogicSizeChanged(EventArgs.Empty);

                base.OnElementAdded(e);
            }

            protected override void OnElementRemoved(ElementEventArgs e)
            {
                OnLogicSizeChanged(EventArgs.Empty);

                base.OnElementRemoved(e);
            }

            #endregion
        }

        #endregion

        #region fields

        private bool _showSizeGripper = false;
        private bool _useCrossMouseNavigatorMode = false;
        private ScrollBarMode _horizontalScrollBarMode = ScrollBarMode.Automatic;
        private ScrollBarMode _verticalScrollBarMode = ScrollBarMode.Automatic;
        private bool _smoothScroll = true;
        private bool _showMouseNavigator = true;
        private SizeGripMode _sizeGripperMode = SizeGripMode.BottomRightConer;
        /// <summary>
        /// The open navigator window during middle-button scrolling, or null when none is open; the
        /// mouse and key handlers test for its presence.
        /// </summary>
        private MouseNavigator _mouseNavigator;
        private HorizontalScrollBar _horizontalScrollBar;
        private VerticalScrollBar _verticalScrollBar;
        private Control _gripper;
        private IElement _content;
        /// <summary>
        /// Pixels per wheel notch. It is replaced by the content's MouseWheelChange each time the
        /// bars are configured.
        /// </summary>
        private int _mouseWheelChange = 8;
        /// <summary>
        /// Handlers are kept in fields so the same delegate instances can be unsubscribed from the
        /// old content in AssignContent and Dispose.
        /// </summary>
        private EventHandler _logicSizeChanged;
        private EventHandler _logicViewPortChanged;
        private EventHandler _contentViewSizeChanged;
        /// <summary>
        /// A counter rather than a flag, so nested locks stay held until the outermost one is
        /// released. While it is above zero, the bars' ValueChanged handler does nothing.
        /// </summary>
        private int _scrollBarViewLock = 0;
        /// <summary>
        /// Set when a key press closes the mouse navigator so that the matching KeyPress and KeyUp
        /// are swallowed; cleared on KeyUp.
        /// </summary>
        private bool _isKillKeyMessage = false;
        private const int VK_MENU = 0x12; /* ALT key */
        private const int WM_DESTROY = 0x0002;
        /// <summary>
        /// True while the mouse navigator or a pan sets the viewport, so that bar value changes
        /// caused by it are not treated as the end of a user scroll.
        /// </summary>
        private bool _mouseNavigatorSetValue = false;
        /// <summary>
        /// True while the container resyncs bar values after rounding, for the same reason.
        /// </summary>
        private bool _internalAdjustScrollBarValue = false;

        #endregion

        #region ctor

        /// <summary>
        /// Builds the delegates once; AssignContent subscribes them to the content.
        /// </summary>
        public ScrollableContainer()
        {
            _logicSizeChanged = new EventHandler(ContentView_LogicSizeChanged);
            _logicViewPortChanged = new EventHandler(ContentView_LogicViewPortChanged);
            _contentViewSizeChanged = new EventHandler(ContentView_SizeChanged);

            // Marks the container as not selectable. AssignContent and CloseMouseNavigator pass
            // focus to the content instead.
            SetStyle(ControlStyles.Selectable, false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Content != null)
            {
                // Detaches from the content's events so the content's event lists no longer point
                // back at this container.
                IScrollable scb = Content.Query<IScrollable>();
                scb.LogicSizeChanged -= _logicSizeChanged;
                scb.LogicViewPortChanged -= _logicViewPortChanged;
            }

            base.Dispose(disposing);
        }

        #endregion

        #region properties

        public bool UseCrossMouseNavigatorMode
        {
            get
            {
                return _useCrossMouseNavigatorMode;
            }

            set
            {
                _useCrossMouseNavigatorMode = value;
            }
        }

        public bool ShowMouseNavigator
        {
            get
            {
                return _showMouseNavigator;
            }

            set
            {
                _showMouseNavigator = value;
            }
        }

        /// <summary>
        /// A change reruns layout, which shows, hides or resizes the bars and the content view.
        /// </summary>
        public virtual ScrollBarMode HorizontalScrollBarMode
        {
            get
            {
                return _horizontalScrollBarMode;
            }

            set
            {
                if (_horizontalScrollBarMode != value)
                {
                    _horizontalScrollBarMode = value;

                    PerformLayout();
                    Refresh(this.ClientRectangle, false);
                }
            }
        }

        public virtual ScrollBarMode VerticalScrollBarMode
        {
            get
            {
                return _verticalScrollBarMode;
            }

            set
            {
                if (_verticalScrollBarMode != value)
                {
                    _verticalScrollBarMode = value;

                    PerformLayout();
                    Refresh(this.ClientRectangle, false);
                }
            }
        }

        public bool IsHorizontalScrollBarShown
        {
            get
            {
                // Reads the field rather than the property, so asking does not create a bar.
                return _horizontalScrollBar != null && _horizontalScrollBar.Visible;
            }
        }

        public bool IsVerticalScrollBarShown
        {
            get
            {
                return _verticalScrollBar != null && _verticalScrollBar.Visible;
            }
        }

        /// <summary>
        /// Only stored here and read while scrolling. When it is off, dragging the thumb doesn't
        /// move the content until the value changes, middle-click doesn't open the navigator, and
        /// panning does nothing.
        /// </summary>
        public virtual bool SmoothScroll
        {
            get
            {
                return _smoothScroll;
            }

            set
            {
                if (_smoothScroll != value)
                {
                    _smoothScroll = value;
                }
            }
        }

        public bool ShowSizeGrip
        {
            get
            {
                return _showSizeGripper;
            }

            set
            {
                if (_showSizeGripper != value)
                {
                    _showSizeGripper = value;

                    PerformLayout();
                    Refresh();
                }
            }
        }

        public SizeGripMode SizeGripMode
        {
            get
            {
                return _sizeGripperMode;
            }

            set
            {
                if (_sizeGripperMode != value)
                {
                    _sizeGripperMode = value;

                    PerformLayout();
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Set only through AssignContent.
        /// </summary>
        public IElement Content
        {
            get
            {
                return _content;
            }
        }

        /// <summary>
        /// Overwritten from the content's own value by ScrollableSetScrollBar on each layout that
        /// has bars.
        /// </summary>
        public int MouseWheelChange
        {
            get
            {
                return _mouseWheelChange;
            }
            set
            {
                _mouseWheelChange = value;
            }
        }

        /// <summary>
        /// Created on first access, so reading this property anywhere, including layout and input
        /// code, creates the bar; code that must not create it reads _verticalScrollBar instead. A
        /// subclass can supply the bar through CreateVerticalScrollBar.
        /// </summary>
        public VerticalScrollBar VerticalScrollBar
        {
            get
            {
                if (_verticalScrollBar == null)
                {
                    _verticalScrollBar = CreateVerticalScrollBar();
                    if (_verticalScrollBar == null)
                    {
                        _verticalScrollBar = new VerticalScrollBar();
                    }

                    // A new bar starts hidden with an empty range, so it has no effect until
                    // layout sizes and shows it.
                    _verticalScrollBar.Visible = false;
                    _verticalScrollBar.Maximum = 0;
                    _verticalScrollBar.Minimum = 0;
                    _verticalScrollBar.Value = 0;
                    this.Children.Add(_verticalScrollBar);
                    _verticalScrollBar.Scroll += new ScrollEventHandler(ScrollBarViews_Scroll);
                    _verticalScrollBar.ValueChanged += new EventHandler(ScrollBarViews_ValueChanged);

                    // The gripper fills the corner between two bars, so whichever bar is created
                    // second adds it, which happens once.
                    if (_horizontalScrollBar != null)
                    {
                        Children.Add(Gripper);
                    }
                }

                return _verticalScrollBar;
            }
        }

        public HorizontalScrollBar HorizontalScrollBar
        {
            get
            {
                if (_horizontalScrollBar == null)
                {
                    _horizontalScrollBar = CreateHorizontalScrollBar();
                    if (_horizontalScrollBar == null)
                    {
                        _horizontalScrollBar = new HorizontalScrollBar();
                    }

                    _horizontalScrollBar.Visible = false;
                    _horizontalScrollBar.Maximum = 0;
                    _horizontalScrollBar.Minimum = 0;
                    _horizontalScrollBar.Value = 0;
                    this.Children.Add(_horizontalScrollBar);
                    _horizontalScrollBar.Scroll += new ScrollEventHandler(ScrollBarViews_Scroll);
                    _horizontalScrollBar.ValueChanged += new EventHandler(ScrollBarViews_ValueChanged);

                    if (_verticalScrollBar != null)
                    {
                        Children.Add(Gripper);
                    }
                }

                return _horizontalScrollBar;
            }
        }

        /// <summary>
        /// Created lazily and sized to the bar thickness. It is not added to Children here, only
        /// when both bars exist.
        /// </summary>
        protected Control Gripper
        {
            get
            {
                if (_gripper == null)
                {
                    _gripper = CreateGripper();
                    if (_gripper == null)
                    {
                        _gripper = new ScrollBarGripper();
                    }

                    _gripper.Width = this.VerticalScrollBarWidth;
                    _gripper.Height = this.HorizontalScrollBarHeight;
                    _gripper.Visible = false;
                }

                return _gripper;
            }
        }

        /// <summary>
        /// The client area inside Padding, never negative. A 100 by 50 control with padding 5 on
        /// each side gives (5, 5, 90, 40); padding wider than the control gives width 0.
        /// </summary>
        private Rectangle RectangleWithoutMargins
        {
            get
            {
                Padding padding = this.Padding;
                Rectangle bounds = new Rectangle(padding.Left, padding.Top, this.Size.Width - padding.Left - padding.Right, this.Size.Height - padding.Top - padding.Bottom);
                if (bounds.Width < 0)
                {
                    bounds.Width = 0;
                }

                if (bounds.Height < 0)
                {
                    bounds.Height = 0;
                }

                return bounds;
            }
        }

        /// <summary>
        /// Before the horizontal bar exists, the range is computed directly as logic width minus
        /// viewport width, floored at 0: 300 against 100 gives 200. Once the bar exists its Maximum
        /// is the answer, so it reflects the last layout rather than the current sizes.
        /// </summary>
        protected int HorizontalScrollableMaximum
        {
            get
            {
                IScrollable cb = Content.Query<IScrollable>();
                Size logicSize = AdjustLogicSize(cb.LogicSize);

                if (_horizontalScrollBar != null)
                {
                    return _horizontalScrollBar.Maximum;
                }
                else
                {
                    if (logicSize.Width > cb.LogicViewPort.Width)
                    {
                        return logicSize.Width - cb.LogicViewPort.Width;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
        }

        /// <summary>
        /// This class sets the bars' Minimum to 0 wherever it touches it, so this is 0 unless a
        /// subclass changes a bar's Minimum.
        /// </summary>
        protected int HorizontalScrollableMinimum
        {
            get
            {
                if (_horizontalScrollBar != null)
                {
                    return _horizontalScrollBar.Minimum;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Same rule as HorizontalScrollableMaximum: the bar's Maximum when the bar exists,
        /// otherwise logic height minus viewport height, floored at 0.
        /// </summary>
        protected int VerticalScrollableMaximum
        {
            get
            {
                IScrollable cb = Content.Query<IScrollable>();
                Size logicSize = AdjustLogicSize(cb.LogicSize);

                if (_verticalScrollBar != null)
                {
                    return _verticalScrollBar.Maximum;
                }
                else
                {
                    if (logicSize.Height > cb.LogicViewPort.Height)
                    {
                        return logicSize.Height - cb.LogicViewPort.Height;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
        }

        protected int VerticalScrollableMinimum
        {
            get
            {
                if (_verticalScrollBar != null)
                {
                    return _verticalScrollBar.Minimum;
                }
                else
                {
                    return 0;
                }
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Swaps the hosted element and returns the previous one, which may be null. Passing null
        /// just removes the current content. The new element must expose IScrollable, since its
        /// events are subscribed without a check.
        /// </summary>
        public IElement AssignContent(IElement content)
        {
            if (Content != null)
            {
                // The outgoing content is unsubscribed before the field changes; otherwise its
                // events would keep triggering layout here.
                Children.Remove(Content);

                IScrollable sb = Content.Query<IScrollable>();
                sb.LogicSizeChanged -= _logicSizeChanged;
                sb.LogicViewPortChanged -= _logicViewPortChanged;
            }

            IElement oldContent = _content;
            _content = content;

            if (Content != null)
            {
                Children.Add(Content);

                IScrollable sb = Content.Query<IScrollable>();
                sb.LogicSizeChanged += _logicSizeChanged;
                sb.LogicViewPortChanged += _logicViewPortChanged;
            }

            // Layout sizes the new content and sets bar ranges before focus moves and the control
            // repaints.
            PerformLayout();

            // Focus moves to the content only if the container held it and the content can take
            // it.
            if (Focused && Content as Control != null && (Content as Control).CanFocus == true)
            {
                (Content as Control).Focus();
            }

            Refresh();

            return oldContent;
        }

        /// <summary>
        /// Factory hooks. Returning null, as these defaults do, makes the lazy getters create the
        /// standard bar or a ScrollBarGripper.
        /// </summary>
        protected virtual HorizontalScrollBar CreateHorizontalScrollBar()
        {
            return null;
        }

        protected virtual VerticalScrollBar CreateVerticalScrollBar()
        {
            return null;
        }

        protected virtual Control CreateGripper()
        {
            return null;
        }

        /// <summary>
        /// Presets the step sizes; each large change falls back to 8 when the control's height is
        /// not positive. Reading the bar properties creates both bars.
        /// </summary>
        protected virtual void DefaultScrollBarConfig()
        {
            this.VerticalScrollBar.SmallChange = 1;
            this.VerticalScrollBar.LargeChange = this.Size.Height > 0 ? this.Size.Height : 8;
            this.HorizontalScrollBar.SmallChange = 1;
            this.HorizontalScrollBar.LargeChange = this.Size.Height > 0 ? this.Size.Width : 8;
            this.MouseWheelChange = 8;
        }

        /// <summary>
        /// Second half of layout. It copies the content's step sizes into the bars, sets their
        /// ranges, enables each bar only when its content overflows, and then clamps and syncs the
        /// position. If neither bar exists yet, only the sync runs; if one exists, reading both
        /// properties creates the other as well.
        /// </summary>
        private void ScrollableSetScrollBar()
        {
            if (_horizontalScrollBar != null || _verticalScrollBar != null)
            {
                IScrollable cb = Content.Query<IScrollable>();

                Size logicSize = AdjustLogicSize(cb.LogicSize);

                this.VerticalScrollBar.SmallChange = cb.VerticalSmallChange;
                this.VerticalScrollBar.LargeChange = cb.VerticalLargeChange;
                this.HorizontalScrollBar.SmallChange = cb.HorizonalSmallChange;
                this.HorizontalScrollBar.LargeChange = cb.HorizonalLargeChange;
                this.MouseWheelChange = cb.MouseWheelChange;

                // lock scroll bar value changed event handler, in case of perform refreshing mistakly
                _scrollBarViewLock++;

                // If setting the range changes a bar's Value, the ValueChanged raised meanwhile is
                // ignored because of the lock, and SyncScrollBarsValue below reconciles the
                // viewport and the bars afterwards.
                SetScrollBarBounds();

                _scrollBarViewLock--;

                // Disabled when everything fits or when the extent is smaller than one small step.
                // For example, logic height 100 in a 120-pixel viewport disables the bar.
                if (logicSize.Height <= cb.LogicViewPort.Height || logicSize.Height < cb.VerticalSmallChange)
                {
                    this.VerticalScrollBar.Enabled = false;
                }
                else
                {
                    this.VerticalScrollBar.Enabled = true;
                }

                if (logicSize.Width <= cb.LogicViewPort.Width || logicSize.Width < cb.HorizonalSmallChange)
                {
                    this.HorizontalScrollBar.Enabled = false;
                }
                else
                {
                    this.HorizontalScrollBar.Enabled = true;
                }
            }

            SyncScrollBarsValue();
        }

        /// <summary>
        /// The range is the overflow, floored at 0. Logic height 500 in a 120-pixel viewport gives
        /// Maximum 380, and Value is then the viewport's top offset in logic pixels.
        /// </summary>
        protected virtual void SetScrollBarBounds()
        {
            IScrollable cb = Content.Query<IScrollable>();

            Size logicSize = AdjustLogicSize(cb.LogicSize);

            this.VerticalScrollBar.Minimum = 0;
            this.VerticalScrollBar.Maximum = (logicSize.Height - cb.LogicViewPort.Height) < 0 ? 0 : logicSize.Height - cb.LogicViewPort.Height;
            this.HorizontalScrollBar.Minimum = 0;
            this.HorizontalScrollBar.Maximum = (logicSize.Width - cb.LogicViewPort.Width) < 0 ? 0 : logicSize.Width - cb.LogicViewPort.Width;
        }

        /// <summary>
        /// A change in the content's extent can change both bar visibility and ranges, so a full
        /// layout runs.
        /// </summary>
        private void ContentView_LogicSizeChanged(object sender, System.EventArgs e)
        {
            PerformLayout();

        }

        private void ContentView_SizeChanged(object sender, System.EventArgs e)
        {
            PerformLayout();
        }

        /// <summary>
        /// A viewport change that alters the scroll range, such as a viewport resize, needs a full
        /// layout; a plain move only needs the bars updated.
        /// </summary>
        private void ContentView_LogicViewPortChanged(object sender, System.EventArgs e)
        {
            if (IsScrollBarBoundsChanged())
            {
                PerformLayout();
            }
            else
            {
                SyncScrollBarsValue();
            }
        }

        /// <summary>
        /// Compares the range implied by the current sizes with the maxima in use. Logic width 80
        /// in a 100-pixel viewport gives -20, which is raised to the minimum 0; if the bar's
        /// Maximum is also 0, nothing changed. Before a bar exists, its maximum is computed from
        /// the same sizes, so that axis never reports a change.
        /// </summary>
        protected virtual bool IsScrollBarBoundsChanged()
        {
            IScrollable cb = Content.Query<IScrollable>();

            Size logicSize = AdjustLogicSize(cb.LogicSize);

            Size size = new Size(logicSize.Width - cb.LogicViewPort.Width, logicSize.Height - cb.LogicViewPort.Height);

            int horizontalMaxmimu = this.HorizontalScrollableMaximum;
            int horizontalMinimu = this.HorizontalScrollableMinimum;
            int verticalMaxmimu = this.VerticalScrollableMaximum;
            int verticalMinmimu = this.VerticalScrollableMinimum;

            if (size.Width < horizontalMinimu)
            {
                size.Width = horizontalMinimu;
            }
            if (size.Height < verticalMinmimu)
            {
                size.Height = verticalMinmimu;
            }

            if (size.Width != horizontalMaxmimu || size.Height != verticalMaxmimu)
            {
                return true;
            }

            return false;
        }

        protected override void OnLayout(EventArgs e)
        {
            if (Content != null)
            {
                // ScrollableLayout runs first because sizing the content view can change its
                // viewport, and the ranges depend on the viewport.
                ScrollableLayout();

                ScrollableSetScrollBar();
            }

            base.OnLayout(e);
        }

        /// <summary>
        /// Thickness used for the horizontal bar, the gripper and all layout arithmetic; subclasses
        /// can override it for custom bar sizes.
        /// </summary>
        protected virtual int HorizontalScrollBarHeight
        {
            get
            {
                return SystemInformation.HorizontalScrollBarHeight;
            }
        }

        protected virtual int VerticalScrollBarWidth
        {
            get
            {
                return SystemInformation.VerticalScrollBarWidth;
            }
        }

        /// <summary>
        /// Decides bar visibility, places the bars and gripper, and sizes the content view to the
        /// space left over. Each pass reads the content's logic size and viewport; if sizing the
        /// content view changes either one, the pass repeats so visibility is decided again from
        /// the new values. After the fifth pass the method hides both bars and the gripper and
        /// stops.
        /// </summary>
        private void ScrollableLayout()
        {
            int h = this.HorizontalScrollBarHeight;
            int w = this.VerticalScrollBarWidth;

            IScrollable cb = _content.Query<IScrollable>();

            // prevent change loop
            int trytimes = 0;

            Size logicSize;
            Rectangle logicViewPort;

            do
            {
                ++trytimes;

                Rectangle bounds = this.RectangleWithoutMargins;
                Size rest = bounds.Size;

                logicSize = cb.LogicSize;
                logicViewPort = cb.LogicViewPort;

                Size fixedLogicSize = AdjustLogicSize(logicSize);

                // The vertical bar is decided first and takes its width out of rest. The
                // horizontal decision doesn't feed back into it within a pass, only through the
                // loop condition.
                bool hNeed = false, vNeed = false;

                // visibility of vertical scroll bar
                if (bounds.Size.Width >= w)
                {
                    if (VerticalScrollBarMode == ScrollBarMode.Shown)
                    {
                        rest.Width -= w;
                        this.VerticalScrollBar.Visible = true;

                        vNeed = true;
                    }
                    else if (VerticalScrollBarMode == ScrollBarMode.Automatic)
                    {
                        // Same overflow test as ScrollableSetScrollBar. The hidden branch reads
                        // the field, so a bar that was never needed is not created.
                        if (fixedLogicSize.Height <= cb.LogicViewPort.Height || fixedLogicSize.Height < cb.VerticalSmallChange)
                        {
                            if (_verticalScrollBar != null)
                            {
                                _verticalScrollBar.Visible = false;
                            }

                            vNeed = false;
                        }
                        else
                        {
                            rest.Width -= w;
                            this.VerticalScrollBar.Visible = true;

                            vNeed = true;
                        }
                    }
                    else
                    {
                        // Any mode other than Shown or Automatic hides the bar.
                        if (_verticalScrollBar != null)
                        {
                            _verticalScrollBar.Visible = false;
                        }

                        vNeed = false;
                    }
                }
                else
                {
                    if (_verticalScrollBar != null)
                    {
                        _verticalScrollBar.Visible = false;
                    }

                    vNeed = false;
                }

                // visibility of horizontal scroll bar
                if (bounds.Size.Height >= h)
                {
                    if (HorizontalScrollBarMode == ScrollBarMode.Shown)
                    {
                        rest.Height -= h;
                        this.HorizontalScrollBar.Visible = true;

                        hNeed = true;
                    }
                    else if (HorizontalScrollBarMode == ScrollBarMode.Automatic)
                    {
                        // Same overflow test on the width; if the content fits, the bar is hidden
                        // without being created.
                        if (fixedLogicSize.Width <= cb.LogicViewPort.Width || fixedLogicSize.Width < cb.HorizonalSmallChange)
                        {
                            if (_horizontalScrollBar != null)
                            {
                                _horizontalScrollBar.Visible = false;
                            }

                            hNeed = false;
                        }
                        else
                        {
                            rest.Height -= h;
                            this.HorizontalScrollBar.Visible = true;

                            hNeed = true;
                        }
                    }
                    else
                    {
                        if (_horizontalScrollBar != null)
                        {
                            _horizontalScrollBar.Visible = false;
                        }

                        hNeed = false;
                    }
                }
                else
                {
                    if (_horizontalScrollBar != null)
                    {
                        _horizontalScrollBar.Visible = false;
                    }

                    hNeed = false;
                }

                // When the content reports a viewport with both width and height negative, the
                // content view gets no space at all.
                if (cb.LogicViewPort.Height < 0)
                {
                    if (cb.LogicViewPort.Width < 0)
                    {
                        rest = new Size(0, 0);
                    }
                }

                // The gripper always sits in the bottom-right corner of the padded area, one bar
                // thick each way; its visibility is decided further down.
                if (_gripper != null)
                {
                    _gripper.Location = new Point(bounds.Right - w, bounds.Bottom - h);
                    _gripper.Size = new Size(w, h);
                }

                if (_horizontalScrollBar != null)
                {
                    // The horizontal bar runs along the bottom and starts out as wide as the
                    // content area.
                    int width = rest.Width;
                    int left = bounds.Left;

                    // A grip in the bottom-left corner takes one bar width off the left end of the
                    // horizontal bar. If the area is narrower than a vertical bar, the vertical
                    // bar is dropped and the content takes the full width.
                    if (ShowSizeGrip && SizeGripMode == SizeGripMode.BottomLeftConer)
                    {
                        width -= w;
                        left += w;

                        if (width <= 0)
                        {
                            width = 0;
                        }

                        if (bounds.Width < w)
                        {
                            vNeed = false;

                            if (_verticalScrollBar != null)
                            {
                                _verticalScrollBar.Visible = false;
                            }
                            rest.Width = bounds.Width;
                        }

                    }
                    else if (ShowSizeGrip && SizeGripMode == SizeGripMode.BottomRightConer && !vNeed)
                    {
                        // With a bottom-right grip and no vertical bar, the grip still needs the
                        // corner, so the horizontal bar is shortened on the right. Width 200 with
                        // bar thickness 17 gives 183.
                        width -= w;

                        if (width <= 0)
                        {
                            width = 0;
                        }
                    }

                    _horizontalScrollBar.Location = new Point(left, bounds.Bottom - h);
                    _horizontalScrollBar.Size = new Size(width, h);
                }

                if (_verticalScrollBar != null)
                {
                    int height = rest.Height;
                    int top = bounds.Top;

                    // A top-right grip pushes the vertical bar down by one bar height. If the
                    // height left over is less than one bar height, the horizontal bar is dropped
                    // and the content takes the full height.
                    if (ShowSizeGrip && SizeGripMode == SizeGripMode.TopRightConer)
                    {
                        height -= h;
                        top += h;

                        if (height <= 0)
                        {
                            height = 0;
                        }

                        if (bounds.Height - h < h)
                        {
                            hNeed = false;

                            if (_horizontalScrollBar != null)
                            {
                                _horizontalScrollBar.Visible = false;
                            }
                            rest.Height = bounds.Height;
                        }

                    }
                    else if (ShowSizeGrip && SizeGripMode == SizeGripMode.BottomRightConer && !hNeed)
                    {
                        // The bottom-right case mirrored: without a horizontal bar, the vertical
                        // bar stops one bar height above the bottom.
                        height -= h;

                        if (height <= 0)
                        {
                            height = 0;
                        }
                    }

                    _verticalScrollBar.Location = new Point(bounds.Right - w, top);
                    _verticalScrollBar.Size = new Size(w, height);
                }

                // A top-left grip shortens neither bar; it only drops a bar when the area is
                // smaller than the bar thickness.
                if (this.ShowSizeGrip && SizeGripMode == SizeGripMode.TopLeftCorner)
                {
                    if (bounds.Width < w)
                    {
                        vNeed = false;

                        if (_verticalScrollBar != null)
                        {
                            _verticalScrollBar.Visible = false;
                        }
                        rest.Width = bounds.Width;
                    }

                    if (bounds.Height < h)
                    {
                        hNeed = false;

                        if (_horizontalScrollBar != null)
                        {
                            _horizontalScrollBar.Visible = false;
                        }
                        rest.Height = bounds.Height;
                    }
                }

                // The corner gripper shows only when both bars are needed, filling the square
                // between their ends.
                if (vNeed && hNeed)
                {
                    Gripper.Visible = true;
                }
                else
                {
                    if (_gripper != null)
                    {
                        _gripper.Visible = false;
                    }
                }

                IVisual cbView = Content.Query<IVisual>();

                // While the container is visible but the content is not, bars in Shown mode stay
                // visible but disabled and bars in Automatic mode are hidden. This runs after the
                // content's space has already been computed.
                if (cbView != null && !cbView.Visible && this.Visible)
                {
                    if (VerticalScrollBarMode == ScrollBarMode.Shown)
                    {
                        VerticalScrollBar.Enabled = false;
                    }
                    else if (VerticalScrollBarMode == ScrollBarMode.Automatic)
                    {
                        VerticalScrollBar.Visible = false;
                    }

                    if (HorizontalScrollBarMode == ScrollBarMode.Shown)
                    {
                        this.HorizontalScrollBar.Enabled = false;
                    }
                    else if (HorizontalScrollBarMode == ScrollBarMode.Automatic)
                    {
                        this.HorizontalScrollBar.Visible = false;
                    }
                }

                if (cbView != null)
                {
                    cbView.Location = bounds.Location;
                    // The size is assigned only when it differs, because assigning it can change
                    // the content's viewport and set off another pass.
                    if (cbView.Size != rest)
                    {
                        cbView.Size = rest;
                    }
                }

                // algorithm error
                if (trytimes > 4)
                {
                    // Five passes without settling means the sizes keep changing, for instance
                    // when a bar appearing shrinks the view enough to change the content. Hiding
                    // everything ends the cycle and leaves the content at the size from this last
                    // pass.
                    if (_gripper != null)
                    {
                        _gripper.Visible = false;
                    }

                    if (_horizontalScrollBar != null)
                    {
                        _horizontalScrollBar.Visible = false;
                    }

                    if (_verticalScrollBar != null)
                    {
                        _verticalScrollBar.Visible = false;
                    }

                    return;
                }
            }
            while (logicSize != cb.LogicSize || logicViewPort != cb.LogicViewPort);
        }

        /// <summary>
        /// A middle-button press inside the content opens the mouse navigator when smooth scrolling
        /// is on and a usable bar is visible; a middle press while the navigator is open closes it.
        /// The press is left alone when a context menu is up, when the container itself is the
        /// target, or when the point lies outside the content view.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseEventArgs e, ElementMessageContext context)
        {
            if (!context.Handled && context.Destination != this)
            {
                if (Content != null)
                {
                    bool isContextMenuVisible = false;

                    ElementContainerControl container = this.Container as ElementContainerControl;
                    if (container != null)
                    {
                        isContextMenuVisible = container.IsContextMenuPopup;
                    }

                    if (!isContextMenuVisible)
                    {
                        if (e.Button == MouseButtons.Middle && SmoothScroll == true)
                        {
                            if (_mouseNavigator != null)
                            {
                                _mouseNavigator.Close();
                                context.Handled = true;
                            }
                            else if (this.HorizontalScrollBar.Enabled == true || this.VerticalScrollBar.Enabled == true)
                            {
                                // There is nothing to navigate if the navigator is switched off or
                                // neither bar is visible. The early return still passes the event
                                // to the base handler exactly once.
                                if (ShowMouseNavigator == false || (HorizontalScrollBar.Visible == false && VerticalScrollBar.Visible == false))
                                {
                                    base.OnPreviewMouseDown(e, context);
                                    return;
                                }
                                else
                                {
                                    IVisual visual = Content.Query<IVisual>();
                                    if (visual != null)
                                    {
                                        Rectangle rect = new Rectangle(visual.Location, visual.Size);
                                        // Clicks outside the content view, such as on a scroll
                                        // bar, fall through to normal handling.
                                        if (!rect.Contains(this.PointContainerToVisual(e.Location)))
                                        {
                                            base.OnPreviewMouseDown(e, context);
                                            return;
                                        }
                                    }

                                    // The mode follows which bars are both visible and enabled.
                                    // Both give Cross or Round, depending on
                                    // UseCrossMouseNavigatorMode; one gives a single-axis mode;
                                    // none leaves the press alone.
                                    MouseNavigator.MouseNavigatorMode mode;
                                    if (HorizontalScrollBar.Visible == true && HorizontalScrollBar.Enabled == true
                                        && VerticalScrollBar.Visible == true && VerticalScrollBar.Enabled == true)
                                    {
                                        if (UseCrossMouseNavigatorMode == true)
                                        {
                                            mode = MouseNavigator.MouseNavigatorMode.Cross;
                                        }
                                        else
                                        {
                                            mode = MouseNavigator.MouseNavigatorMode.Round;
                                        }
                                    }
                                    else if (HorizontalScrollBar.Visible == true && HorizontalScrollBar.Enabled == true)
                                    {
                                        mode = MouseNavigator.MouseNavigatorMode.LeftRight;
                                    }
                                    else if (VerticalScrollBar.Visible == true && VerticalScrollBar.Enabled == true)
                                    {
                                        mode = MouseNavigator.MouseNavigatorMode.UpDown;
                                    }
                                    else
                                    {
                                        base.OnPreviewMouseDown(e, context);
                                        return;
                                    }

                                    // Opened at the cursor's screen position from
                                    // Control.MousePosition, not at e.Location.
                                    OpenMouseNavigator(Control.MousePosition, mode);

                                    View cbView = Content.Query<View>();
                                    // Focus is tried on the content view, then on the container.
                                    // The navigator's own window is focused natively only if both
                                    // refuse.
                                    if (cbView != null && !cbView.Focus() && !this.Focus())
                                    {
                                        UnsafeNativeMethods.SetFocus(this._mouseNavigator.Handle);
                                    }

                                    context.Handled = true;
                                }
                            }
                        }
                    }
                }
            }

            base.OnPreviewMouseDown(e, context);
        }

        /// <summary>
        /// A wheel turn while the navigator is open only closes it and is consumed. Otherwise, with
        /// neither Ctrl nor Shift held, the wheel moves the vertical bar if it is visible, else the
        /// horizontal one, and the resulting ValueChanged moves and snaps the content.
        /// </summary>
        protected override void OnPreviewMouseWheel(MouseEventArgs e, ElementMessageContext context)
        {
            // close scroll navigator
            if (_mouseNavigator != null)
            {
                _mouseNavigator.Close();
                context.Handled = true;
                return;
            }

            KeyboardDevice keybord = Container.Keyboard;
            if ((keybord.Modifiers & KeyboardModifiers.Control) == 0 && (keybord.Modifiers & KeyboardModifiers.Shift) == 0)
            {
                if (this.VerticalScrollBar.Visible)
                {
                    if (VerticalScrollBar.Enabled)
                    {
                        // A negative delta (wheel turned toward the user) scrolls forward: value
                        // 20 with MouseWheelChange 5 becomes 25. The value is not clamped here.
                        this.VerticalScrollBar.Value += (e.Delta < 0 ? MouseWheelChange : -MouseWheelChange);
                    }
                }
                else if (this.HorizontalScrollBar.Visible)
                {
                    if (HorizontalScrollBar.Enabled)
                    {
                        this.HorizontalScrollBar.Value += (e.Delta < 0 ? MouseWheelChange : -MouseWheelChange);
                    }
                }
            }

            base.OnPreviewMouseWheel(e, context);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e, ElementMessageContext context)
        {
            // Any key other than Alt closes an open navigator and starts swallowing that
            // keystroke, so the KeyPress and KeyUp that follow are marked handled as well.
            if (!context.Handled && context.Destination != this && this._mouseNavigator != null && e.KeyCode != (Keys)VK_MENU)
            {
                _mouseNavigator.Close();

                this._isKillKeyMessage = true;
                context.Handled = true;
            }

            base.OnPreviewKeyDown(e, context);
        }

        protected override void OnPreviewKeyPress(KeyPressEventArgs e, ElementMessageContext context)
        {
            if (this._isKillKeyMessage)
            {
                context.Handled = true;
            }

            base.OnPreviewKeyPress(e, context);
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e, ElementMessageContext context)
        {
            // KeyUp ends the swallowed keystroke and clears the flag.
            if (this._isKillKeyMessage)
            {
                this._isKillKeyMessage = false;
                context.Handled = true;
            }

            base.OnPreviewKeyUp(e, context);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Keys that reach the container itself close the navigator, dispose it and return
            // focus to the content.
            CloseMouseNavigator();

            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            CloseMouseNavigator();

            base.OnKeyUp(e);
        }

        /// <summary>
        /// Dragging the thumb scrolls the content live. Every other scroll type only has its
        /// NewValue adjusted, and the content moves when ValueChanged follows.
        /// </summary>
        private void ScrollBarViews_Scroll(object sender, ScrollEventArgs e)
        {
            if (Content == null)
            {
                return;
            }

            if (e.Type == ScrollEventType.ThumbTrack)
            {
                if (sender == VerticalScrollBar)
                {
                    OnVerticalScrollBarScrolling(e.NewValue);
                    return;
                }
                else if (sender == HorizontalScrollBar)
                {
                    OnHorizontalScrollBarScrolling(e.NewValue);
                    return;
                }
            }
            else
            {
                OnScrollBarScroll(e);
            }
        }

        /// <summary>
        /// Sets NewValue to OldValue plus or minus the content's small or large change for the
        /// scroll's orientation. A vertical SmallIncrement from 40 with VerticalSmallChange 20
        /// gives 60. Other event types are left as they are, and nothing is clamped here.
        /// </summary>
        protected virtual void OnScrollBarScroll(ScrollEventArgs e)
        {
            IScrollable cb = Content.Query<IScrollable>();

            if (e.Type == ScrollEventType.SmallIncrement)
            {
                e.NewValue = e.OldValue + (e.ScrollOrientation == ScrollOrientation.HorizontalScroll
                    ? cb.HorizonalSmallChange
                    : cb.VerticalSmallChange);
                return;
            }
            else if (e.Type == ScrollEventType.SmallDecrement)
            {
                e.NewValue = e.OldValue - (e.ScrollOrientation == ScrollOrientation.HorizontalScroll
                    ? cb.HorizonalSmallChange
                    : cb.VerticalSmallChange);
                return;
            }
            else if (e.Type == ScrollEventType.LargeIncrement)
            {
                e.NewValue = e.OldValue + (e.ScrollOrientation == ScrollOrientation.HorizontalScroll
                    ? cb.HorizonalLargeChange
                    : cb.VerticalLargeChange);
                return;
            }
            else if (e.Type == ScrollEventType.LargeDecrement)
            {
                e.NewValue = e.OldValue - (e.ScrollOrientation == ScrollOrientation.HorizontalScroll
                    ? cb.HorizonalLargeChange
                    : cb.VerticalLargeChange);
                return;
            }
        }

        /// <summary>
        /// A value change counts as the end of a user scroll only when no lock is held and the
        /// value was not set by the navigator, a pan or the container's own rounding. This breaks
        /// the loop in which syncing the bars moves the viewport, which would sync the bars again.
        /// </summary>
        private void ScrollBarViews_ValueChanged(object sender, EventArgs e)
        {
            if (Content == null)
            {
                return;
            }

            if (_scrollBarViewLock != 0)
            {
                return;
            }

            if (!this._mouseNavigatorSetValue && !this._internalAdjustScrollBarValue)
            {
                if (sender == VerticalScrollBar)
                {
                    OnVerticalScrollBarScrollEnd();
                    return;
                }
                else if (sender == HorizontalScrollBar)
                {
                    OnHorizontalScrollBarScrollEnd();
                    return;
                }
            }
        }

        /// <summary>
        /// Live horizontal drag; no rounding is applied on this axis.
        /// </summary>
        protected virtual void OnHorizontalScrollBarScrolling(int newValue)
        {
            Point location = GetLogicViewPortLocationWhenScroll(this.HorizontalScrollBar, newValue);

            SetLogicViewPort(location);
        }

        protected virtual void OnHorizontalScrollBarScrollEnd()
        {
            Point location = new Point(GetCurrentHorizontalScrollBarPos(), GetCurrentVerticalScrollBarPos());

            SetLogicViewPort(location);
        }

        /// <summary>
        /// A live vertical drag snaps the offset to the content's small change. The flag is raised
        /// before the bars are touched, so value changes made by the sync here, and by any sync
        /// triggered from LogicViewPortChanged inside SetLogicViewPort, are not taken as a scroll
        /// end.
        /// </summary>
        protected virtual void OnVerticalScrollBarScrolling(int newValue)
        {
            Point location = GetLogicViewPortLocationWhenScroll(this.VerticalScrollBar, newValue);

            Point orgLocation = location;

            location.Y = AdjustIntegralVertically(location.Y);

            _internalAdjustScrollBarValue = true;
            if (orgLocation != location)
            {
                // This sync works from the content's current viewport, because SetLogicViewPort
                // has not run yet.
                SyncScrollBarsValue();
            }

            SetLogicViewPort(location);
            _internalAdjustScrollBarValue = false;
        }

        /// <summary>
        /// End of a scroll: reads both bars, snaps Y, moves the viewport, and if snapping changed Y
        /// writes the snapped value back to the bars with the flag raised, so that write doesn't
        /// come back here.
        /// </summary>
        protected virtual void OnVerticalScrollBarScrollEnd()
        {
            Point location = new Point(GetCurrentHorizontalScrollBarPos(), GetCurrentVerticalScrollBarPos());
            Point orgLocation = location;

            location.Y = AdjustIntegralVertically(location.Y);

            SetLogicViewPort(location);

            if (orgLocation != location)
            {
                _internalAdjustScrollBarValue = true;
                SyncScrollBarsValue();
                _internalAdjustScrollBarValue = false;
            }
        }

        /// <summary>
        /// Clamps the content's viewport location to the current range and brings the other side
        /// into line. If no bar exists, or the bars already show the clamped position, the viewport
        /// is corrected; otherwise the bars are set, horizontal first. For example, with the
        /// maximum now 200 and the bar already at 200, a viewport at Y 300 is moved to 200.
        /// </summary>
        protected virtual void SyncScrollBarsValue()
        {
            if (Content == null)
            {
                return;
            }

            IScrollable cb = Content.Query<IScrollable>();

            Point location = cb.LogicViewPort.Location;

            location = AdjustLogicViewPortLocation(location);

            bool isNotShown = _horizontalScrollBar == null && _verticalScrollBar == null;

            if (isNotShown || (GetCurrentHorizontalScrollBarPos() == location.X && GetCurrentVerticalScrollBarPos() == location.Y))
            {
                if (cb.LogicViewPort.Location != location)
                {
                    cb.LogicViewPort = new Rectangle(location, cb.LogicViewPort.Size);
                }
            }
            else
            {
                // Setting bar values raises ValueChanged, which moves the viewport to match unless
                // a lock or flag is active.
                SetCurrentHorizontalScrollBarPos(location.X);
                SetCurrentVerticalScrollBarPos(location.Y);
            }
        }

        /// <summary>
        /// Target viewport location during a thumb drag. With SmoothScroll, the dragged axis takes
        /// the thumb's new value and the other axis keeps its bar's value; without it, both come
        /// from the current bar values, so the content stays put until a value changes. The result
        /// is clamped to the range.
        /// </summary>
        private Point GetLogicViewPortLocationWhenScroll(ScrollBar changedScrollBar, int newValue)
        {
            Point location = Point.Empty;

            if (changedScrollBar == this.HorizontalScrollBar)
            {
                if (SmoothScroll)
                {
                    location = new Point(newValue, GetCurrentVerticalScrollBarPos());
                }
                else
                {
                    location = new Point(GetCurrentHorizontalScrollBarPos(), GetCurrentVerticalScrollBarPos());
                }
            }
            else if (changedScrollBar == this.VerticalScrollBar)
            {
                if (SmoothScroll)
                {
                    location = new Point(GetCurrentHorizontalScrollBarPos(), newValue);
                }
                else
                {
                    location = new Point(GetCurrentHorizontalScrollBarPos(), GetCurrentVerticalScrollBarPos());
                }
            }

            location = AdjustLogicViewPortLocation(location);

            return location;
        }

        /// <summary>
        /// Creates and opens the navigator over the host window when the container is one, and with
        /// no owner handle otherwise. The event handlers are attached after Open returns, so events
        /// raised during Open are not handled here.
        /// </summary>
        protected void OpenMouseNavigator(Point location, MouseNavigator.MouseNavigatorMode mode)
        {
            _mouseNavigator = new SCMouseNavigator(this);

            if(this.Container is IWindowElementHost)
            {
                _mouseNavigator.Open((this.Container as IWindowElementHost).Handle, location, mode);
            }
            else
            {
                _mouseNavigator.Open(IntPtr.Zero, location, mode);
            }

            this.Focus();

            _mouseNavigator.MouseNavigate += new MouseNavigator.MouseNavigateEventHandler(MouseNavigator_MouseNavigate);
            _mouseNavigator.Closed += new EventHandler(MouseNavigator_Closed);
        }

        /// <summary>
        /// Closes and disposes the navigator and returns focus to the content; does nothing when
        /// none is open. Content must be set, because it is queried without a check.
        /// </summary>
        protected void CloseMouseNavigator()
        {
            if (_mouseNavigator != null)
            {
                _mouseNavigator.Close();

                _mouseNavigator.Dispose();
                _mouseNavigator = null;

                Control content = Content.Query<Control>();
                if (content != null && content.CanFocus == true)
                {
                    content.Focus();
                }
            }
        }

        /// <summary>
        /// The navigator sends direction flags with a distance. If Up and Down are both set, Up
        /// wins; if Left and Right are both set, Left wins. The target is clamped to the scroll
        /// range here before OnMouseNavigatorScrolling is called.
        /// </summary>
        private void MouseNavigator_MouseNavigate(object sender, MouseNavigator.MouseNavigateEventArgs e)
        {
            // Only smooth scrolling follows the navigator. The flag marks the bar value changes
            // made meanwhile as navigator-driven.
            if (SmoothScroll == true)
            {
                _mouseNavigatorSetValue = true;

                IScrollable cb = Content.Query<IScrollable>();

                Point orgLocation = cb.LogicViewPort.Location;

                Size logicSize = AdjustLogicSize(cb.LogicSize);

                int logicMaxHeight = (logicSize.Height - cb.LogicViewPort.Height) < 0 ? 0 : logicSize.Height - cb.LogicViewPort.Height;
                int logicMaxWidth = (logicSize.Width - cb.LogicViewPort.Width) < 0 ? 0 : logicSize.Width - cb.LogicViewPort.Width;

                int xChange = 0;
                int yChange = 0;

                if ((e.Direction & MouseNavigator.Direction.Down) != 0)
                {
                    yChange = e.Distance;
                }
                if ((e.Direction & MouseNavigator.Direction.Up) != 0)
                {
                    yChange = -e.Distance;
                }
                if ((e.Direction & MouseNavigator.Direction.Right) != 0)
                {
                    xChange = e.Distance;
                }
                if ((e.Direction & MouseNavigator.Direction.Left) != 0)
                {
                    xChange = -e.Distance;
                }

                orgLocation.Offset(xChange, yChange);

                // Clamped to zero through the overflow: at Y 390 with a maximum of 400, moving
                // Down by 25 gives 415, which becomes 400.
                orgLocation.X = Math.Max(0, Math.Min(logicMaxWidth, orgLocation.X));
                orgLocation.Y = Math.Max(0, Math.Min(logicMaxHeight, orgLocation.Y));

                OnMouseNavigatorScrolling(orgLocation);

                _mouseNavigatorSetValue = false;
            }
        }

        /// <summary>
        /// Subclass hook. The default moves the viewport without rounding; rounding happens when
        /// the navigator closes.
        /// </summary>
        protected virtual void OnMouseNavigatorScrolling(Point newValue)
        {
            SetLogicViewPort(newValue);
        }

        private void MouseNavigator_Closed(object sender, EventArgs e)
        {
            OnMouseNavigatorScrollEnd();
        }

        /// <summary>
        /// When the navigator closes, the vertical offset snaps to the small change. The bars are
        /// synced from the viewport as it stands before the snapped location is applied.
        /// </summary>
        protected virtual void OnMouseNavigatorScrollEnd()
        {
            IScrollable cb = Content.Query<IScrollable>();

            Point location = cb.LogicViewPort.Location;
            Point orgLocation = location;

            location.Y = AdjustIntegralVertically(location.Y);

            if (orgLocation != location)
            {
                _internalAdjustScrollBarValue = true;
                SyncScrollBarsValue();
                _internalAdjustScrollBarValue = false;
            }

            SetLogicViewPort(location);
        }

        /// <summary>
        /// Called for every message the navigator window receives. When the window is destroyed,
        /// the navigator is disposed and dropped, and focus returns to the content.
        /// </summary>
        private void PostProcessNativeWindowMessage(ref Message m)
        {
            if (m.Msg == WM_DESTROY)
            {
                _mouseNavigator.Dispose();
                _mouseNavigator = null;

                Control content = Content.Query<Control>();
                if (content != null && content.CanFocus == true)
                {
                    content.Focus();
                }
            }
        }

        /// <summary>
        /// Navigator window that hands each message to its owning container after handling it,
        /// which is how the container learns that the window was destroyed.
        /// </summary>
        private class SCMouseNavigator : MouseNavigator
        {
            private ScrollableContainer _owner;

            public SCMouseNavigator(ScrollableContainer owner, MouseNavigator.IMouseNavigatorStyle style)
                : base(style)
            {
                this._owner = owner;
            }

            public SCMouseNavigator(ScrollableContainer owner)
            {
                this._owner = owner;
            }

            protected override void WndProc(ref Message m)
            {
                base.WndProc(ref m);

                _owner.PostProcessNativeWindowMessage(ref m);
            }
        }

        #endregion

        #region gesture support
        /// <summary>
        /// For gesture notifications from the host, gestures are enabled only when the point lies
        /// in the content view; UpdateGestureSupportSettings also requires a usable vertical bar.
        /// </summary>
        protected override void OnPreviewGestureNotify(GestureEventArgs e, ElementMessageContext context)
        {
            base.OnPreviewGestureNotify(e, context);

            if(context.OriginalSource == Container)
            {
                UpdateGestureSupportSettings(ShouldProcessGesture(e.Location));
            }
        }

        protected override void OnPreviewGestureBegin(GestureEventArgs e, ElementMessageContext context)
        {
            base.OnPreviewGestureBegin(e, context);

            if(context.OriginalSource != Container)
            {
                return;
            }

            // Starting any gesture closes an open mouse navigator.
            CloseMouseNavigator();
        }

        protected override void OnPreviewPanBegin(GestureEventArgs e, ElementMessageContext context)
        {
            base.OnPreviewPanBegin(e, context);

            if(context.OriginalSource != Container)
            {
                return;
            }

            // The pan left unconsumed by earlier events (OverPan) is added to this event's
            // translation, and whatever the scroll cannot absorb becomes the new OverPan.
            e.OverPan = ProcessPan(e.PanTranslation + e.OverPan);
        }

        protected override void OnPreviewPan(GestureEventArgs e, ElementMessageContext context)
        {
            base.OnPreviewPan(e, context);

            if(context.OriginalSource != Container)
            {
                return;
            }

            e.OverPan = ProcessPan(e.PanTranslation + e.OverPan);
        }

        protected override void OnPreviewPanEnd(GestureEventArgs e, ElementMessageContext context)
        {
            base.OnPreviewPanEnd(e, context);

            if(context.OriginalSource != Container)
            {
                return;
            }

            // The last movement is applied, leftover over-pan is discarded, and the vertical
            // offset snaps in OnFinishPanning.
            ProcessPan(e.PanTranslation + e.OverPan);
            e.OverPan = Size.Empty;

            OnFinishPanning();
        }

        /// <summary>
        /// True when the point lies inside the content view's rectangle; false also when the
        /// content has no IVisual.
        /// </summary>
        protected virtual bool ShouldProcessGesture(Point position)
        {
            bool result = false;

            IVisual visual = Content.Query<IVisual>();
            if (visual != null)
            {
                Rectangle rect = new Rectangle(visual.Location, visual.Size);
                if (rect.Contains(this.PointContainerToVisual(position)))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Moves the viewport against the pan offset and returns the part that could not be
        /// scrolled. Dragging down by 50 asks for Y minus 50; from Y 20 that clamps to 0, so the
        /// viewport moves by -20 and 30 remains. The remainder counts only on axes whose bar is
        /// visible and enabled. Without SmoothScroll nothing moves and the result is empty.
        /// </summary>
        private Size ProcessPan(Size offset)
        {
            Size remainOffset = Size.Empty;
            if (SmoothScroll == true)
            {
                _mouseNavigatorSetValue = true;

                IScrollable cb = Content.Query<IScrollable>();
                Point orgLocation = cb.LogicViewPort.Location;
                OnPanning(new Point(orgLocation.X - offset.Width, orgLocation.Y - offset.Height));

                _mouseNavigatorSetValue = false;

                Point dstLocation = cb.LogicViewPort.Location;

                bool vscbvisible = this.VerticalScrollBar.Visible && this.VerticalScrollBar.Enabled;
                bool hscbvisible = this.HorizontalScrollBar.Visible && this.HorizontalScrollBar.Enabled;

                remainOffset = new Size(hscbvisible ? offset.Width + (dstLocation.X - orgLocation.X) : 0,
                    vscbvisible ? offset.Height + (dstLocation.Y - orgLocation.Y) : 0);
            }

            return remainOffset;
        }

        /// <summary>
        /// Clamps between zero and logic size minus viewport size, computed from the current sizes
        /// rather than the bars' maxima, then moves the viewport without rounding.
        /// </summary>
        protected virtual void OnPanning(Point newValue)
        {
            IScrollable cb = Content.Query<IScrollable>();

            Size logicSize = AdjustLogicSize(cb.LogicSize);
            Size viewSize = cb.LogicViewPort.Size;

            int maxVertical = (logicSize.Height - viewSize.Height) < 0 ? 0 : logicSize.Height - viewSize.Height;
            int maxHorizontal = (logicSize.Width - viewSize.Width) < 0 ? 0 : logicSize.Width - viewSize.Width;

            if (newValue.X > maxHorizontal)
            {
                newValue.X = maxHorizontal;
            }
            if (newValue.Y > maxVertical)
            {
                newValue.Y = maxVertical;
            }
            if (newValue.X < 0)
            {
                newValue.X = 0;
            }
            if (newValue.Y < 0)
            {
                newValue.Y = 0;
            }

            SetLogicViewPort(newValue);
        }

        /// <summary>
        /// After a pan, the vertical offset snaps to the small change, with the bars synced under
        /// the flag before the snapped location is applied.
        /// </summary>
        protected virtual void OnFinishPanning()
        {
            IScrollable cb = Content.Query<IScrollable>();

            Point location = cb.LogicViewPort.Location;
            Point orgLocation = location;

            location.Y = AdjustIntegralVertically(location.Y);

            if (orgLocation != location)
            {
                _internalAdjustScrollBarValue = true;
                SyncScrollBarsValue();
                _internalAdjustScrollBarValue = false;
            }

            SetLogicViewPort(location);
        }

        /// <summary>
        /// Turns on the host's Windows gesture device only when enable is true and the vertical bar
        /// is visible and enabled. When no gestures are configured yet, panning is registered with
        /// the fixed flag values below; later calls keep whatever is configured.
        /// </summary>
        public virtual void UpdateGestureSupportSettings(bool enable)
        {
            if(this.Container == null)
            {
                return;
            }

            WindowsGestureDevice gestureDevice = this.Container.Gesture as WindowsGestureDevice;
            if(gestureDevice != null)
            {
                if(enable)
                {
                    bool vscbvisible = this.VerticalScrollBar.Visible && this.VerticalScrollBar.Enabled;

                    if (gestureDevice.SupportedGestures == null || gestureDevice.SupportedGestures.Length == 0)
                    {
                        gestureDevice.SupportedGestures = new GestureType[] { GestureType.PAN };

                        gestureDevice.FlagPanWant = 27u;

                        gestureDevice.FlagPanBlock = 0;


                    }

                    gestureDevice.Enabled = vscbvisible;
                }
                else
                {
                    gestureDevice.Enabled = false;
                }
            }
        }

        #endregion

        #region adapt customized content and drawing

        /// <summary>
        /// Scrolls back to the start by setting each bar to its Minimum, then reruns layout.
        /// Reading the properties creates both bars.
        /// </summary>
        protected virtual void Reset()
        {
            this.VerticalScrollBar.Value = this.VerticalScrollBar.Minimum;
            this.HorizontalScrollBar.Value = this.HorizontalScrollBar.Minimum;

            PerformLayout();
        }

        /// <summary>
        /// Every range calculation here passes the content's logic size through this hook; the
        /// default returns it unchanged.
        /// </summary>
        protected virtual Size AdjustLogicSize(Size logicSize)
        {
            // Empty will do nothing here.

            return logicSize;
        }

        /// <summary>
        /// Clamps a location into the scroll range on each axis. The maximum is applied before the
        /// minimum, so if a minimum ever exceeded the maximum, the minimum would win. With a range
        /// of 0 to 380, Y 450 becomes 380.
        /// </summary>
        protected virtual Point AdjustLogicViewPortLocation(Point location)
        {
            // custmized control should use this function, to make sure value won't beyond boundry caused by height changing
            int maxHorizontal = this.HorizontalScrollableMaximum;
            int minHorizontal = this.HorizontalScrollableMinimum;
            int maxVertical = this.VerticalScrollableMaximum;
            int minVertical = this.VerticalScrollableMinimum;

            if (location.X > maxHorizontal)
            {
                location = new Point(maxHorizontal, location.Y);
            }
            if (location.X < minHorizontal)
            {
                location = new Point(minHorizontal, location.Y);
            }
            if (location.Y > maxVertical)
            {
                location = new Point(location.X, maxVertical);
            }
            if (location.Y < minVertical)
            {
                location = new Point(location.X, minVertical);
            }

            return location;
        }

        /// <summary>
        /// Assigns only a changed location and keeps the viewport size, so the content's setter is
        /// skipped when nothing moves.
        /// </summary>
        private void SetLogicViewPort(Point location)
        {
            IScrollable cb = Content.Query<IScrollable>();
            if (cb.LogicViewPort.Location != location)
            {
                cb.LogicViewPort = new Rectangle(location, cb.LogicViewPort.Size);
            }
        }

        /// <summary>
        /// Rounds an offset to the nearest multiple of VerticalSmallChange, with halves rounding
        /// up. With a step of 20, 47 becomes 40 and 51 becomes 60; with a step of 1 the offset is
        /// unchanged. The step must not be zero, or the modulo throws DivideByZeroException.
        /// </summary>
        protected virtual int AdjustIntegralVertically(int verticalOffset)
        {
            IScrollable cb = Content.Query<IScrollable>();

            int halfSmallForAdjusting = (cb.VerticalSmallChange >> 1);
            return verticalOffset + halfSmallForAdjusting - (verticalOffset + halfSmallForAdjusting) % (cb.VerticalSmallChange);
        }

        /// <summary>
        /// By default a bar value and a viewport coordinate are the same number; subclasses can
        /// override these four methods to map between them. The getters create the bar on first
        /// use.
        /// </summary>
        protected virtual int GetCurrentHorizontalScrollBarPos()
        {
            return this.HorizontalScrollBar.Value;
        }

        protected virtual int GetCurrentVerticalScrollBarPos()
        {
            return this.VerticalScrollBar.Value;
        }

        /// <summary>
        /// Setting Value raises ValueChanged, which moves the viewport unless a lock or flag is
        /// set.
        /// </summary>
        protected virtual void SetCurrentVerticalScrollBarPos(int positionOnLogicViewport)
        {
            this.VerticalScrollBar.Value = positionOnLogicViewport;
        }

        protected virtual void SetCurrentHorizontalScrollBarPos(int positionOnLogicViewport)
        {
            this.HorizontalScrollBar.Value = positionOnLogicViewport;
        }
        #endregion
    }
}
