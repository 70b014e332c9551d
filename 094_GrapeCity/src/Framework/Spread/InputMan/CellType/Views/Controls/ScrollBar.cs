/*
 * Implements a themed scroll bar element made of two arrow buttons held as children, a draggable
 * thumb and a track split around the thumb. Every user change runs through OnScroll, which clamps
 * NewValue, raises Scroll and then assigns Value; the Value setter clamps again and raises a
 * cancelable ValueChanging before ValueChanged. ResetLayout sizes and places the arrow buttons,
 * and InnerRectangle is the space left between them. ThumbSize and ThumbRectangle derive the thumb
 * from Value, or from _thumbValue while a drag is in progress. A press on the thumb starts a drag
 * that ends in OnMouseCaptureChanged, while a press on the track starts a timer that repeats page
 * steps.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    internal partial class ScrollBar : Control, IAwareGestureStatus
    {
        /// <summary>
        /// Created on first use and then kept. GetChildCore hands it out as the thumb child, at
        /// index 2.
        /// </summary>
        private AccessibleObject _thumbAccessibilityObject;
        internal AccessibleObject ThumbAccessibilityObject
        {
            get
            {
                if (_thumbAccessibilityObject == null)
                {
                    _thumbAccessibilityObject = new ScrollBarThumbAccessibleObject(this);
                }
                return _thumbAccessibilityObject;
            }
        }

        /// <summary>
        /// Lazily created page-area object for the track part before the thumb (isFirstHalf true).
        /// It is reported as child 1 and renamed on each request.
        /// </summary>
        private AccessibleObject _firstHalfButtonAccessibilityObject;
        internal AccessibleObject FirstHalfButtonAccessibilityObject
        {
            get
            {
                if (_firstHalfButtonAccessibilityObject == null)
                {
                    _firstHalfButtonAccessibilityObject = new ScrollBarLargeChangeButtonAccessibleObject(this, true);
                }
                return _firstHalfButtonAccessibilityObject;
            }
        }

        /// <summary>
        /// Lazily created page-area object for the track part after the thumb, reported as child 3.
        /// </summary>
        private AccessibleObject _lastHalfButtonAccessibilityObject;
        internal AccessibleObject LastHalfButtonAccessibilityObject
        {
            get
            {
                if (_lastHalfButtonAccessibilityObject == null)
                {
                    _lastHalfButtonAccessibilityObject = new ScrollBarLargeChangeButtonAccessibleObject(this, false);
                }
                return _lastHalfButtonAccessibilityObject;
            }
        }

        /// <summary>
        /// Supplies the accessible object that decides how many children the bar reports and in
        /// which order.
        /// </summary>
        protected override AccessibleObject CreateAccessibleInstance()
        {
            return new ScrollBarAccessibleObject(this);
        }

        /// <summary>
        /// A new style is pushed to both arrow buttons, followed by a relayout and a repaint;
        /// assigning the current style does nothing. Painting uses an 8-pixel rather than 6-pixel
        /// minimum track length when the style is System and system themes are supported.
        /// </summary>
        public virtual FlatStyle FlatStyle
        {
            get { return _flatStyle; }
            set
            {
                if (_flatStyle != value)
                {
                    _flatStyle = value;
                    StartArrowButton.FlatStyle = value;
                    EndArrowButton.FlatStyle = value;
                    PerformLayout();
                    Refresh();
                }
            }
        }
        /// <summary>
        /// When true, the bar acts as two arrow buttons only. Painting skips the thumb, mouse
        /// presses on thumb and track are ignored, and the accessible object lists just the two
        /// buttons. The setter itself only repaints.
        /// </summary>
        private bool _onlyButtons = false;
        public virtual bool OnlyButtons
        {
            get { return _onlyButtons; }
            set
            {
                if (_onlyButtons != value)
                {
                    _onlyButtons = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// The defaults give a 0..100 range that steps 1 per arrow click and 10 per track press.
        /// The Maximum and Minimum setters keep Minimum &lt;= Maximum, which keeps the divisors in
        /// ThumbSize and ThumbRectangle from going negative.
        /// </summary>
        private int _value = 0;
        private ScrollBarType _type;
        private int _minimum = 0;
        private int _maximum = 100;
        private int _largeChange = 10;
        private int _smallChange = 1;
        private FlatStyle _flatStyle = FlatStyle.System;

        /// <summary>
        /// Switching orientation re-points the existing arrow buttons to Left/Right or Up/Down,
        /// raises TypeChanged, relayouts and repaints. Assigning the current type runs none of
        /// this. Buttons created later take their direction from Type in CreateStartArrowButton and
        /// CreateEndArrowButton.
        /// </summary>
        public virtual ScrollBarType Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    _type = value;
                    if (Type == ScrollBarType.Horizontal)
                    {
                        StartArrowButton.SymbolDirection = SymbolDirection.Left;
                        EndArrowButton.SymbolDirection = SymbolDirection.Right;
                    }
                    else
                    {
                        StartArrowButton.SymbolDirection = SymbolDirection.Up;
                        EndArrowButton.SymbolDirection = SymbolDirection.Down;
                    }
                    OnTypeChanged(EventArgs.Empty);
                    PerformLayout();
                    Refresh();
                }
            }
        }

        /// <summary>
        /// A maximum below Minimum first pulls Minimum down, then Value is lowered to fit, and only
        /// then is MaximumChanged raised. Example: with Minimum 0 and Value 50, setting Maximum to
        /// -10 makes Minimum -10 (raising MinimumChanged first), then makes Value -10.
        /// </summary>
        public int Maximum
        {
            get { return _maximum; }
            set
            {
                if (_maximum != value)
                {
                    _maximum = value;
                    if (_maximum < this.Minimum)
                        this.Minimum = _maximum;
                    if (_maximum < Value)
                        Value = _maximum;
                    Refresh();
                    OnMaximumChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Mirror of Maximum. A minimum above Maximum raises Maximum to match, and Value is raised
        /// to the new minimum if it fell below it.
        /// </summary>
        public int Minimum
        {
            get { return _minimum; }
            set
            {
                if (_minimum != value)
                {
                    _minimum = value;
                    if (_minimum > Maximum)
                        this.Maximum = _minimum;
                    if (_minimum > Value)
                        Value = _minimum;
                    Refresh();
                    OnMinimumChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// A negative value throws ArgumentException, but only when it differs from the current
        /// value; zero is accepted. LargeChange is both the page step and the weight of the thumb
        /// length in ThumbSize.
        /// </summary>
        public int LargeChange
        {
            get { return _largeChange; }
            set
            {
                if (_largeChange != value)
                {
                    if (value < 0)
                    {
                        throw new ArgumentException("The assigned value is less than zero.");
                    }
                    _largeChange = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// The step used by the arrow buttons in ButtonClick. It has the same negative-value check
        /// as LargeChange.
        /// </summary>
        public int SmallChange
        {
            get { return _smallChange; }
            set
            {
                if (_smallChange != value)
                {
                    if (value < 0)
                    {
                        throw new ArgumentException("The assigned value is less than zero.");
                    }
                    _smallChange = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Incoming values are clamped to Minimum..Maximum before the comparison, so assigning 150
        /// with Maximum 100 stores 100. If a ValueChanging handler sets Cancel, _value keeps its
        /// old value and ValueChanged is not raised. An unchanged value raises neither event.
        /// </summary>
        public int Value
        {
            get { return _value; }
            set
            {
                if (value > Maximum)
                    value = Maximum;
                else if (value < Minimum)
                    value = Minimum;
                if (_value != value)
                {
                    ValueChangingEventArgs e = new ValueChangingEventArgs(false, value);
                    OnValueChanging(e);
                    if (e.Cancel)
                    {
                        return;
                    }
                    else
                    {
                        _value = value;
                        OnValueChanged(EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Starts from the system arrow height. Changing it re-runs ResetLayout without repainting,
        /// and negative values throw.
        /// </summary>
        private int _arrowButtonHeight = SystemInformation.VerticalScrollBarArrowHeight;  
        public int ArrowButtonHeight
        {
            get { return _arrowButtonHeight; }
            set
            {
                if (_arrowButtonHeight != value)
                {
                    if (value < 0)
                    {
                        throw new ArgumentException("The assigned value is less than zero.");
                    }
                    _arrowButtonHeight = value;
                    ResetLayout();
                }
            }
        }

        /// <summary>
        /// Starts from the system arrow width, with the same rules as ArrowButtonHeight.
        /// </summary>
        private int _arrowButtonWidth = SystemInformation.HorizontalScrollBarArrowWidth;       
        public int ArrowButtonWidth
        {
            get { return _arrowButtonWidth; }
            set
            {
                if (_arrowButtonWidth != value)
                {
                    if (value < 0)
                    {
                        throw new ArgumentException("The assigned value is less than zero.");
                    }
                    _arrowButtonWidth = value;
                    ResetLayout(); 
                }
            }
        }

        /// <summary>
        /// Propagates the color to every child that is a Control, which includes the two arrow
        /// buttons added in the constructor.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
                for (int i = 0; i < this.Children.Count; i++)
                {
                    if (this.Children[i] is Control)
                    {
                        (this.Children[i] as Control).BackColor = value;
                    }
                }
            }
        }

        /// <summary>
        /// ValueChanging can veto a Value assignment. Scroll hides the base event and is raised
        /// from OnScroll before Value is updated.
        /// </summary>
        public event ValueChangingEventHandler ValueChanging = null;
        public event EventHandler ValueChanged = null;
        public event EventHandler TypeChanged = null;
        public new event ScrollEventHandler Scroll = null;
        public event EventHandler MaximumChanged = null;
        public event EventHandler MinimumChanged = null;
        /// <summary>
        /// StartTrack is raised when a thumb drag begins and EndTrack after it ends. Together they
        /// bracket the ThumbTrack and ThumbPosition scroll events of that drag.
        /// </summary>
        public event EventHandler StartTrack = null;
        public event EventHandler EndTrack = null;


        /// <summary>
        /// The parameterless form builds a horizontal bar.
        /// </summary>
        public ScrollBar()
            : this(ScrollBarType.Horizontal)
        {
        }

        /// <summary>
        /// Repeat interval for the arrow buttons, and for the track timer once its first, longer
        /// delay has passed.
        /// </summary>
        protected int SCROLLBUTTON_INTERVAL = ExtendedSystemInformation.ArrowButtonInterval;
        /// <summary>
        /// Drives the repeated page steps while the track is held. It is disposed in Dispose.
        /// </summary>
        private Timer _timer = new Timer();
        /// <summary>
        /// Pointer offset inside the thumb at press time. OnMouseMove subtracts it so the thumb
        /// keeps its grab point instead of moving its corner to the pointer.
        /// </summary>
        private Point _thumbPin = Point.Empty;
        /// <summary>
        /// Pointer position in element coordinates, stored each time a context menu is about to
        /// open.
        /// </summary>
        private Point _menuPoint = Point.Empty;
        /// <summary>
        /// Press position. The first OnMouseMove that reports exactly this point is ignored, and
        /// the field is then cleared.
        /// </summary>
        private Point _mousePositionOnThumb = Point.Empty;

        /// <summary>
        /// Type is assigned before the buttons are first accessed, so the lazy factories build them
        /// facing the right way. Both buttons get the system repeat delay and interval and share
        /// ButtonClick, which tells them apart by sender. The cross dimension is then set to the
        /// arrow size: height for a horizontal bar, width for a vertical one.
        /// </summary>
        public ScrollBar(ScrollBarType type)
        {
            this.Type = type;
            this.SetStyle(ControlStyles.Selectable, false);
            this.SetStyle(ControlStyles.EraseBackground, false);

            _timer.Tick += new EventHandler(TimerTick);

            this.StartArrowButton.Delay = ExtendedSystemInformation.ArrowButtonDelay;
            this.StartArrowButton.Interval = SCROLLBUTTON_INTERVAL;
            this.StartArrowButton.Click += new EventHandler(ButtonClick);
            this.Children.Add(this.StartArrowButton);

            this.EndArrowButton.Delay = ExtendedSystemInformation.ArrowButtonDelay;
            this.EndArrowButton.Interval = SCROLLBUTTON_INTERVAL;
            this.EndArrowButton.Click += new EventHandler(ButtonClick);
            this.Children.Add(this.EndArrowButton);

            switch (type)
            {
                case ScrollBarType.Horizontal:
                    Height = this.ArrowButtonHeight;
                    break;
                case ScrollBarType.Vertical:
                    Width = this.ArrowButtonWidth;
                    break;
            }
        }

        /// <summary>
        /// Disposes the track timer along with the element when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _timer != null)
            {
                _timer.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Created on first access through the virtual factory, so a subclass can supply its own
        /// button. The constructor is the first to access it.
        /// </summary>
        private SymbolButton _startArrowButton;
        protected SymbolButton StartArrowButton
        {
            get
            {
                if (_startArrowButton == null)
                {
                    _startArrowButton = CreateStartArrowButton();
                }
                return _startArrowButton;
            }
        }
        private SymbolButton _endArrowButton;
        /// <summary>
        /// Lazily created end button, built the same way as the start button.
        /// </summary>
        protected SymbolButton EndArrowButton
        {
            get
            {
                if (_endArrowButton == null)
                {
                    _endArrowButton = CreateEndArrowButton();
                }
                return _endArrowButton;
            }
        }

        /// <summary>
        /// The direction comes from Type at creation time. Later Type changes are applied to the
        /// existing button by the Type setter.
        /// </summary>
        protected virtual SymbolButton CreateStartArrowButton()
        {
            return new ArrowButton(this.Type == ScrollBarType.Horizontal ? SymbolDirection.Left : SymbolDirection.Up);
        }
        protected virtual SymbolButton CreateEndArrowButton()
        {
            return new ArrowButton(this.Type == ScrollBarType.Horizontal ? SymbolDirection.Right : SymbolDirection.Down);
        }

        /// <summary>
        /// Raised from OnMouseDown when a thumb drag begins.
        /// </summary>
        protected virtual void OnStartTrack()
        {
            if (this.StartTrack != null)
            {
                this.StartTrack(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised last in OnMouseCaptureChanged, after the closing scroll events of a drag.
        /// </summary>
        protected virtual void OnEndTrack()
        {
            if (this.EndTrack != null)
            {
                this.EndTrack(this, EventArgs.Empty);
            }
        }


		#region Paint

		/// <summary>
		/// Paints the thumb first, then removes its rectangle from the clip. The two track halves,
		/// which together cover the whole inner area, are then drawn around it. The saved clip is
		/// restored at the end, and nothing is drawn when no space remains between the arrow
		/// buttons.
		/// </summary>
		protected override void OnPaintControl(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
        {
			if ((InnerRectangle.Width <= 0) || (InnerRectangle.Height <= 0))
			{
				return;
			}

			Theme theme = UITheme.CreateTheme(this);

			ScrollBarRender render = new ScrollBarRender();
			render.Theme = theme;
			render.Orientation =
				(this.Type == ScrollBarType.Horizontal) ?
				ScrollBarOrientation.Horizontal :
				ScrollBarOrientation.Vertical;

			System.Drawing.Region clip = e.Context.GdiplusGraphics.Clip;

			if (this.Enabled && !OnlyButtons)
			{
				if (!ThumbRectangle.IsEmpty)
				{
					render.ThumbButton.State = ThumbState;

					// The gripper is pressed while the pointer is over a thumb being dragged and
					// hot when the pointer only hovers. Otherwise it keeps the renderer's default
					// state.
					if (_thumbHover && _thumbMoving)
					{
						render.Gripper.State = ComponentState.Pressed;
					}
					else if (_thumbHover)
					{
						render.Gripper.State = ComponentState.Hot;
					}

					// The thumb is drawn only when the track length reaches 8 pixels (system style
					// with themes supported) or 6 pixels otherwise. Below that, only the track is
					// painted.
					int minLimitation = (this.FlatStyle == FlatStyle.System && this.IsThemeActived) ?
						8 : 6;

					if (((Type == ScrollBarType.Horizontal) && (InnerRectangle.Width >= minLimitation))
						|| ((Type == ScrollBarType.Vertical) && (InnerRectangle.Height >= minLimitation)))
					{
						render.ThumbButton.Draw(e.Context.GdiplusGraphics, ThumbRectangle);
						render.Gripper.Draw(e.Context.GdiplusGraphics, ThumbRectangle);

						e.Context.GdiplusGraphics.ExcludeClip(ThumbRectangle);
					}
				}
			}

			Rectangle upperTrackRect = InnerRectangle;
			Rectangle lowerTrackRect = InnerRectangle;

			if (Type == ScrollBarType.Horizontal)
			{
				// The track is split at the thumb's centre. Example: track X 17 and width 100 with
				// thumb X 47 and width 20 gives halfPos 57. The upper track is then 40 wide, and
				// the lower track runs from 57 to 117.
				int halfPos = ThumbRectangle.X + ThumbRectangle.Width / 2;
				upperTrackRect.Width = halfPos - upperTrackRect.X;
				lowerTrackRect.Width = lowerTrackRect.Right - halfPos;
				lowerTrackRect.X = halfPos;
			}
			else // VERTICAL
			{
				int halfPos = ThumbRectangle.Y + ThumbRectangle.Height / 2;
				upperTrackRect.Height = halfPos - upperTrackRect.Y;
				lowerTrackRect.Height = lowerTrackRect.Bottom - halfPos;
				lowerTrackRect.Y = halfPos;
			}

			if (!Enabled)
			{
				render.LowerTrack.State = ComponentState.Disabled;
				render.UpperTrack.State = ComponentState.Disabled;
			}
			else
			{
				// While the track is held, the half on the pressed side (_isFirstHalf) draws as
				// pressed. Without a thumb, neither half changes state.
				if (_pressing && !OnlyButtons)
				{
					if (!ThumbRectangle.IsEmpty)
					{
						if (_isFirstHalf)
						{
							render.UpperTrack.State = ComponentState.Pressed;
							render.LowerTrack.State = ComponentState.Normal;
						}
						else
						{
							render.UpperTrack.State = ComponentState.Normal;
							render.LowerTrack.State = ComponentState.Pressed;
						}
					}
				}
			}

			render.UpperTrack.Draw(e.Context.GdiplusGraphics, upperTrackRect);
			render.LowerTrack.Draw(e.Context.GdiplusGraphics, lowerTrackRect);

			e.Context.GdiplusGraphics.Clip = clip;
		}
		#endregion

		#region Override event method

		/// <summary>
		/// A left press captures the mouse, unless OnlyButtons is set or there is no thumb. It then
		/// either starts a thumb drag or pages toward the pointer.
		/// </summary>
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) != 0 && !OnlyButtons)
            {//扫描左键
                if (!this.ThumbRectangle.IsEmpty)
                {
                    this.Capture = true;
                    Rectangle thumbRectangle = this.ThumbRectangle;
                    if (thumbRectangle.Contains(new Point(e.X, e.Y)))
                    {// 重画点击的滚动条button块
                        // Drag start: remembers the grab offset and the start value, then raises
                        // StartTrack and an initial ThumbTrack that carries the unchanged Value.
                        this._thumbMoving = true;
                        this._thumbPin = new Point(e.X, e.Y);
                        this._thumbPin.Offset(-thumbRectangle.X, -thumbRectangle.Y);
                        this._thumbValue = this.Value;
                        this._mousePositionOnThumb = new Point(e.X, e.Y);
                        this.OnStartTrack();
                        ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.ThumbTrack, this.Value, this.Value, this.Type == ScrollBarType.Horizontal ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
                        this.OnScroll(se);
                        this.Refresh(this.InnerRectangle, false);
                    }
                    else
                    {
                        // Track press: the side is chosen by comparing the pointer with the
                        // thumb's leading edge. A page step is raised only when Value is not
                        // already at that limit. OnScroll clamps the target, so Value 95 with
                        // Maximum 100 and LargeChange 10 becomes 100.
                        _pressing = true;
                        if (this.Type == ScrollBarType.Horizontal)
                        {
                            if (e.X > thumbRectangle.Left)
                            {
                                _isFirstHalf = false;
                                if (this.Value < this.Maximum)
                                {
                                    ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.LargeIncrement, this.Value, this.Value + this.LargeChange, this.Type == ScrollBarType.Horizontal ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
                                    this.OnScroll(se);
                                }
                            }
                            else
                            {
                                _isFirstHalf = true;
                                if (this.Value > this.Minimum)
                                {
                                    ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.LargeDecrement, this.Value, this.Value - this.LargeChange, this.Type == ScrollBarType.Horizontal ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
                                    this.OnScroll(se);
                                }
                            }
                        }
                        else
                        {
                            if (e.Y > thumbRectangle.Top)
                            {
                                _isFirstHalf = false;
                                if (this.Value < this.Maximum)
                                {
                                    ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.LargeIncrement, this.Value, this.Value + this.LargeChange, this.Type == ScrollBarType.Horizontal ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
                                    this.OnScroll(se);
                                }
                            }
                            else
                            {
                                _isFirstHalf = true;
                                if (this.Value > this.Minimum)
                                {
                                    ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.LargeDecrement, this.Value, this.Value - this.LargeChange, this.Type == ScrollBarType.Horizontal ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
                                    this.OnScroll(se);
                                }
                            }

                        }
                        // Auto-repeat starts after the double-click time, or 500 ms if that is not
                        // positive. _isDelay makes the first tick switch the timer to
                        // SCROLLBUTTON_INTERVAL.
                        if (this.Capture)
                        {
                            _timer.Interval = SystemInformation.DoubleClickTime > 0 ? SystemInformation.DoubleClickTime : 500;
                            _isDelay = true;
                            _timer.Start();
                        }
                        this.Refresh(this.InnerRectangle, false);
                    }
                }
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// On a left release, capture is cleared through the container's mouse. The drag and track
        /// state are reset in OnMouseCaptureChanged, not here.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) != 0 && !OnlyButtons)
            {//扫描左键
                if (!this.ThumbRectangle.IsEmpty && this.Container.Mouse != null)
                {
                    this.Container.Mouse.CapturedElement = null;
                }
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Ends whatever the press started. After a drag, it raises ThumbPosition with the last
        /// tracked value, then EndScroll, repaints and raises EndTrack. Otherwise it clears the
        /// track press, stops the repeat timer and raises EndScroll. EndScroll carries the current
        /// Value, so it does not move the bar.
        /// </summary>
        protected override void OnMouseCaptureChanged(EventArgs e)
        {
            if (this._thumbMoving)
            {
                this._thumbMoving = false;
                this._thumbHover = false;
                this._thumbPin = Point.Empty;
                ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.ThumbPosition, this.Value, this._thumbValue, this.Type == ScrollBarType.Horizontal ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
                this.OnScroll(se);
                this.OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, this.Value, this.Value, this.Type == ScrollBarType.Horizontal ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll));
                this.Refresh(this.InnerRectangle, false);
                this.OnEndTrack();
            }
            else
            {

                if (_pressing)
                {
                    _pressing = false;
                }
                if (null != _timer)
                {
                    _timer.Stop();
                }
                this.OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, this.Value, this.Value, this.Type == ScrollBarType.Horizontal ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll));
                this.Refresh(this.InnerRectangle, false);
            }
            base.OnMouseCaptureChanged(e);
        }

        /// <summary>
        /// While dragging, the pointer is mapped to _thumbValue and a ThumbTrack is raised. Because
        /// OnScroll assigns NewValue, Value follows the thumb live. This branch is skipped when the
        /// thumb fills the whole track, where the divisors below would be zero.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (this._thumbMoving && this.InnerRectangle != this.ThumbRectangle)
            {//thumb按钮移动过程
                if (this._mousePositionOnThumb == new Point(e.X, e.Y))
                {
                    this._mousePositionOnThumb = Point.Empty;
                    base.OnMouseMove(e);
                    return;
                }
                // Within SCROLLRANGE_SIZE pixels of the bar on each side, the thumb follows the
                // pointer. Beyond that, _thumbValue falls back to the current Value, leaving the
                // thumb where the last in-range move put it.
                Rectangle scrollRangeRectangle = this.ClientRectangle;
                scrollRangeRectangle.Inflate(SCROLLRANGE_SIZE, SCROLLRANGE_SIZE);
                if (scrollRangeRectangle.Contains(new Point(e.X, e.Y)))
                {//点击的点在滚动条范围内
                    Point newThumbPoint = new Point(e.X, e.Y);
                    newThumbPoint.Offset(-this._thumbPin.X, -this._thumbPin.Y);
                    this._thumbValue = 0;
                    Rectangle rect = this.InnerRectangle;
                    if (this.Type == ScrollBarType.Horizontal)
                    {
                        // The pointer position minus the grab offset is scaled over the free
                        // travel (track width less thumb width), using long so the product cannot
                        // overflow. Example: range 0..100, track Left 17, width 120, thumb width
                        // 20, thumb left edge at 67 gives 100 * 50 / 100 = 50.
                        this._thumbValue = (int)((long)(this.Maximum - this.Minimum) * (newThumbPoint.X - rect.Left) / (rect.Width - this.ThumbRectangle.Width)) + this.Minimum;
                        if (this._thumbValue < this.Minimum)
                            this._thumbValue = this.Minimum;
                        if (this._thumbValue > this.Maximum)
                            this._thumbValue = this.Maximum;
                    }
                    else if (this.Type == ScrollBarType.Vertical) 
                    {
                        // The vertical case uses a ratio clamped to 0..1 instead of clamping the
                        // result. A ratio of 0.25 over 0..100 gives 25.
                        double scale = (double)(newThumbPoint.Y - rect.Top) / (double)(rect.Height - ThumbRectangle.Height);
                        if (scale < 0) scale = 0;
                        if (scale > 1) scale = 1;
                        this._thumbValue = (int)((Maximum - Minimum) * scale) + Minimum;
                    }
                }
                else
                {
                    this._thumbValue = this.Value;
                }
                ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.ThumbTrack, this.Value, this._thumbValue, this.Type == ScrollBarType.Horizontal ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
                this.OnScroll(se);
                this.Refresh(this.InnerRectangle, false);
            }
            // With no left button down, tracks whether the pointer is over the thumb. Only the
            // thumb area is repainted, and only when that changes.
            if ((e.Button & MouseButtons.Left) == 0 && !OnlyButtons)
            {//非点击thumb按钮移动形式下
                if (!this.ThumbRectangle.IsEmpty)
                {
                    if (this.ThumbRectangle.Contains(e.X, e.Y))
                    {
                        if (this._thumbHover == false)
                        {
                            this._thumbHover = true;
                            this.Refresh(this.ThumbRectangle, false);
                        }
                    }
                    else if (this._thumbHover == true)
                    {
                        this._thumbHover = false;
                        this.Refresh(this.ThumbRectangle, false);
                    }
                }
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Entering the bar sets the Over flag on both arrow buttons. The themed branch of
        /// ArrowButton.ConvertToComponentState maps Over to Hover, so both arrows highlight
        /// together.
        /// </summary>
        protected override void OnMouseIn(EventArgs e)
        {
            if ((StartArrowButton.ButtonState & ButtonState.Over) != ButtonState.Over)
            {
                StartArrowButton.ButtonState |= ButtonState.Over;
                StartArrowButton.Refresh();
            }
            if ((EndArrowButton.ButtonState & ButtonState.Over) != ButtonState.Over)
            {
                EndArrowButton.ButtonState |= ButtonState.Over;
                EndArrowButton.Refresh();
            }
            base.OnMouseIn(e);
        }

        /// <summary>
        /// Clears the Over flag set in OnMouseIn, repainting only the buttons that had it.
        /// </summary>
        protected override void OnMouseOut(EventArgs e)
        {
            if ((StartArrowButton.ButtonState & ButtonState.Over) == ButtonState.Over)
            {
                StartArrowButton.ButtonState &= ~ButtonState.Over;
                StartArrowButton.Refresh();
            }
            if ((EndArrowButton.ButtonState & ButtonState.Over) == ButtonState.Over)
            {
                EndArrowButton.ButtonState &= ~ButtonState.Over;
                EndArrowButton.Refresh();
            }
            base.OnMouseOut(e);
        }

        /// <summary>
        /// Drops the thumb hover highlight when the pointer leaves the bar.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            if (_thumbHover)
            {
                _thumbHover = false;
                Refresh(this.ThumbRectangle, false);
            }
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Resizing requests a layout. OnLayout then runs ResetLayout to resize and move the arrow
        /// buttons.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            this.PerformLayout();
            base.OnSizeChanged(e);
        }

        protected override void OnLayout(EventArgs e)
        {
            this.ResetLayout();
            base.OnLayout(e);
        }

        /// <summary>
        /// Handlers may set Cancel to veto the assignment in the Value setter.
        /// </summary>
        protected virtual void OnValueChanging(ValueChangingEventArgs e)
        {
            if (ValueChanging != null)
            {
                ValueChanging(this, e);
            }
        }
        /// <summary>
        /// Repaints, then notifies handlers. It is only reached for an actual, uncancelled change.
        /// </summary>
        protected virtual void OnValueChanged(EventArgs e)
        {
            Refresh();
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        /// <summary>
        /// Common path for every scroll action. NewValue is clamped, Scroll handlers may still
        /// rewrite it, and the result is assigned to Value, whose setter clamps again and may be
        /// vetoed by ValueChanging. Events that carry the current Value, such as EndScroll, leave
        /// Value unchanged.
        /// </summary>
        protected virtual void OnScroll(ScrollEventArgs e)
        {
            if (e.NewValue < this.Minimum)
            {
                e.NewValue = this.Minimum;
            }
            else if (e.NewValue > this.Maximum)
            {
                e.NewValue = this.Maximum;
            }
            if (this.Scroll != null)
            {
                this.Scroll(this, e);
            }
			this.Value = e.NewValue;
        }


        protected virtual void OnTypeChanged(EventArgs e)
        {
            if (this.TypeChanged != null)
            {
                this.TypeChanged(this, e);
            }
        }
        protected virtual void OnMaximumChanged(EventArgs e)
        {
            if (this.MaximumChanged != null)
            {
                this.MaximumChanged(this, e);
            }
        }

        protected virtual void OnMinimumChanged(EventArgs e)
        {
            if (this.MinimumChanged != null)
            {
                this.MinimumChanged(this, e);
            }
        }
		#endregion


		protected override void OnContextMenuPopup(ContextMenuPopupEventArgs e)
		{
			base.OnContextMenuPopup(e);
		}

		/// <summary>
		/// Suppresses the context menu while the left button is down. It also records the pointer
		/// position in element coordinates in _menuPoint.
		/// </summary>
		protected override void OnPreviewContextMenuPopup(ContextMenuPopupEventArgs e, ElementMessageContext context)
		{
			if ((Container.Mouse.Buttons & MouseButtons.Left) == MouseButtons.Left)
			{
				e.Handled = true;
			}

			this._menuPoint = DisplayDevice.PointContainerToElement(this, Container.Mouse.Position);
			base.OnPreviewContextMenuPopup(e, context);
		}


        /// <summary>
        /// Track area between the arrow buttons along the bar's axis, or empty when nothing is
        /// left. Example: a horizontal client width of 100 with 17-pixel buttons gives X 17 and
        /// width 66.
        /// </summary>
        protected virtual Rectangle InnerRectangle
        {
            get
            {
                Rectangle rect = ClientRectangle;
                if (Type == ScrollBarType.Horizontal)
                {
                    rect.Offset(StartArrowButton.Width, 0);
                    rect.Width -= StartArrowButton.Width + EndArrowButton.Width;
                }
                else if (Type == ScrollBarType.Vertical)
                {
                    rect.Offset(0, StartArrowButton.Height);
                    rect.Height -= StartArrowButton.Height + EndArrowButton.Height;
                }
                if (rect.Width <= 0 || rect.Height <= 0)
                {
                    rect = Rectangle.Empty;
                }
                return rect;
            }
        }

        /// <summary>
        /// The thumb length is LargeChange's share of the range plus LargeChange, raised to a
        /// minimum and set to zero when the track is no longer than that minimum. The cross size
        /// stays the track's. Example: range 0..100, LargeChange 10, track width 66 gives
        /// (10*66+1)/110 = 6. Equal Minimum and Maximum give Size.Empty.
        /// </summary>
        protected virtual  Size ThumbSize
        {
            get
            {
                Rectangle measureRect = this.InnerRectangle;
                Size thumbSize = measureRect.Size;

                if (this.Minimum == this.Maximum)//不滚动
                    return Size.Empty;

                // 根据不同的UI界面风格，取滚动条最短长度允许值：在default界面下，能最小化为 6 个像素点大小；主题界面下，能最小化为 8 个像素点大小
                bool isFixerThemeActived = ((FlatStyle == FlatStyle.System && UITheme is DefaultUITheme) || UITheme is SystemUITheme || UITheme is ActiveFlatUITheme||UITheme is ProfessionalUITheme);

                if (this.Type == ScrollBarType.Horizontal)
                {
                    thumbSize.Width = (this.LargeChange * measureRect.Width + 1) / (this.Maximum - this.Minimum + this.LargeChange);
                    int minWidth = 6;
                    // Under the listed themes with system themes supported, the minimum is the
                    // system thumb width on OS major version 6 or later, and 8 otherwise.
                    if (isFixerThemeActived && this.IsThemeActived)
                    {
                        minWidth = (Environment.OSVersion.Version.Major >= 6) ? SystemInformation.HorizontalScrollBarThumbWidth : 8;
                    }
                    if (thumbSize.Width < minWidth)
                        thumbSize.Width = minWidth;
                    if (measureRect.Width <= minWidth)//超出图形范围，不显示
                        thumbSize.Width = 0;
                }
                if (this.Type == ScrollBarType.Vertical)
                {
                    thumbSize.Height = (this.LargeChange * measureRect.Height + 1) / (this.Maximum - this.Minimum + this.LargeChange);
                    int minHeight = 6;
                    if (isFixerThemeActived && this.IsThemeActived)
                    {
                        minHeight = (Environment.OSVersion.Version.Major >= 6) ? SystemInformation.VerticalScrollBarThumbHeight : 8;
                    }
                    if (thumbSize.Height < minHeight)
                        thumbSize.Height = minHeight;
                    if (measureRect.Height <= minHeight)
                        thumbSize.Height = 0;
                }
                return thumbSize;
            }
        }

        /// <summary>
        /// Evaluated afresh on each access by constructing a new SystemTheme.
        /// </summary>
        private bool IsThemeActived
        {
            get
            {
                return new SystemTheme().IsSupported;
            }
        }

		#region State

		/// <summary>
		/// Pressed while dragging and Normal otherwise, with Hot added on hover and Disabled when
		/// the bar is disabled. Painting uses it for the thumb's render state.
		/// </summary>
		protected ComponentState ThumbState
		{
			get
			{
				ComponentState state = _thumbMoving ? ComponentState.Pressed : ComponentState.Normal;

				if (this._thumbHover)
				{
					state |= ComponentState.Hot;
				}
				if (!this.Enabled)
				{
					state |= ComponentState.Disabled;
				}

				return state;
			}
		}
		#endregion


        /// <summary>
        /// Places the thumb by scaling its offset from Minimum over the free travel, then clamps it
        /// inside the track; during a drag it follows _thumbValue. Example: track Left 17, width
        /// 66, thumb 6, range 0..100, Value 50 gives 50 * 60 / 100 = 30, so X is 47. It is empty
        /// when Minimum equals Maximum or the thumb length is zero.
        /// </summary>
        protected Rectangle ThumbRectangle
        {
            get
            {
                Rectangle rect = this.InnerRectangle;
                if (this.Minimum == this.Maximum)
                    return Rectangle.Empty;
                int thumbPos = (this._thumbMoving) ? this._thumbValue : this.Value;
                thumbPos -= this.Minimum;
                if (this.Type == ScrollBarType.Horizontal)
                {
                    int width = ThumbSize.Width;
                    if (width <= 0)
                        return Rectangle.Empty;
                    int thumbX = (int)((long)thumbPos * (rect.Width - width) / (this.Maximum - this.Minimum)) + rect.Left;
                    if (thumbX < rect.Left)
                        thumbX = rect.Left;
                    if (thumbX + width > rect.Right)
                        thumbX = rect.Right - width;
                    rect.X = thumbX;
                    rect.Width = width;
                }
                if (this.Type == ScrollBarType.Vertical)
                {
                    int height = ThumbSize.Height;
                    if (height <= 0)
                        return Rectangle.Empty;
                    int thumbY = (int)((long)thumbPos * (rect.Height - height) / (this.Maximum - this.Minimum)) + rect.Top;
                    if (thumbY < rect.Top)
                        thumbY = rect.Top;
                    if (thumbY + height > rect.Bottom)
                        thumbY = rect.Bottom - height;
                    rect.Y = thumbY;
                    rect.Height = height;
                }
                return rect;
            }
        }

        /// <summary>
        /// Sets both arrow buttons to the configured size. When the bar is too short for both, each
        /// takes half its length by integer division: width 30 with 17-pixel arrows gives two
        /// 15-pixel buttons. The start button sits at the origin and the end button flush with the
        /// far edge.
        /// </summary>
        protected virtual void ResetLayout()
        {
            if (this.Type == ScrollBarType.Horizontal)
            {
                StartArrowButton.Height = EndArrowButton.Height = this.ArrowButtonHeight;
                StartArrowButton.Width = EndArrowButton.Width = this.ArrowButtonWidth;
                if (this.ClientRectangle.Width < StartArrowButton.Width + EndArrowButton.Width)
                {
                    StartArrowButton.Width = EndArrowButton.Width = this.ClientRectangle.Width / 2;
                }
            }
            else
            {
                StartArrowButton.Width = EndArrowButton.Width = this.ArrowButtonWidth;
                StartArrowButton.Height = EndArrowButton.Height = this.ArrowButtonHeight;
                if (this.ClientRectangle.Height < StartArrowButton.Height + EndArrowButton.Height)
                {
                    StartArrowButton.Height = EndArrowButton.Height = this.ClientRectangle.Height / 2;
                }
            }

            if (this.Type == ScrollBarType.Horizontal)
            {
                StartArrowButton.Location = new Point(0, 0);
                EndArrowButton.Location = new Point(this.ClientRectangle.Right - EndArrowButton.Width, 0);
            }
            else if (this.Type == ScrollBarType.Vertical)
            {
                StartArrowButton.Location = new Point(0, 0);
                EndArrowButton.Location = new Point(0, this.ClientRectangle.Bottom - EndArrowButton.Height);
            }
        }


        /// <summary>
        /// Arrow click handler. The start button steps down and the end button steps up by
        /// SmallChange, clamped to the range. When the step would change Value, it raises
        /// SmallDecrement or SmallIncrement followed by EndScroll. The bar is repainted in every
        /// case.
        /// </summary>
        protected void ButtonClick(object sender, EventArgs e)
        {
            if (sender == StartArrowButton)
            {
                int newValue = this.Value - this.SmallChange;
                if (newValue > this.Maximum)
                {
                    newValue = this.Maximum;
                }
                else if (newValue < this.Minimum)
                {
                    newValue = this.Minimum;
                }
                if (this.Value != newValue)
                {
                    ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.SmallDecrement, this.Value, newValue , this.Type == ScrollBarType.Horizontal ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
                    this.OnScroll(se);
                    this.OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, this.Value, this.Value, this.Type == ScrollBarType.Horizontal ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll));
                }
            }
            else if (sender == EndArrowButton)
            {
                int newValue = this.Value + this.SmallChange;
                // Guards against wrap-around. Value 2,147,483,000 plus SmallChange 1,000 overflows
                // to a negative number, so the sum is replaced by int.MaxValue and then clamped to
                // Maximum.
                if (this.Value > 0 && this.SmallChange > 0 && newValue < 0)
                {
                    newValue = int.MaxValue;
                }
                if (newValue > this.Maximum)
                {
                    newValue = this.Maximum;
                }
                else if (newValue < this.Minimum)
                {
                    newValue = this.Minimum;
                }
                if (this.Value != newValue)
                {
                    ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.SmallIncrement, this.Value, newValue, this.Type == ScrollBarType.Horizontal ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
                    this.OnScroll(se);
                    this.OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll, this.Value, this.Value, this.Type == ScrollBarType.Horizontal ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll));
                }
            }
            this.Refresh();
        }

        private void TimerTick(object sender, EventArgs e)
        {
            this.OnTimerTick();
        }

        /// <summary>
        /// Repeat step for a held track press. Nothing happens while Container is
        /// CosmicalElementContainer.Default. The first tick after the initial delay switches the
        /// timer to the shorter repeat interval.
        /// </summary>
        protected virtual void OnTimerTick()
        {
            if (this.Container == CosmicalElementContainer.Default)
            {
                return;
            }
            if(this._isDelay==true)
            {
                _isDelay = false;
                _timer.Stop();
                _timer.Interval = SCROLLBUTTON_INTERVAL;
                _timer.Start();
            }
            // The region between the track edge and the thumb on the pressed side, recomputed on
            // each tick. Paging therefore stops once the thumb has moved under the pointer,
            // although the timer keeps running until capture changes.
            Rectangle tmpRect = this.InnerRectangle;
            if (this.Type == ScrollBarType.Horizontal)
            {
                if (this._isFirstHalf)
                {
                    tmpRect.Width = this.ThumbRectangle.Left - tmpRect.Left;
                }
                else
                {
                    tmpRect.Width = tmpRect.Width - (this.ThumbRectangle.Right - tmpRect.X);
                    tmpRect.X = this.ThumbRectangle.Right;
                }
            }
            else
            {
                if (this._isFirstHalf)
                {
                    tmpRect.Height = this.ThumbRectangle.Top - tmpRect.Top;
                }
                else
                {
                    tmpRect.Height = tmpRect.Height - (this.ThumbRectangle.Bottom - tmpRect.Y);
                    tmpRect.Y = this.ThumbRectangle.Bottom;
                }
            }
            // The container's mouse position is converted to element coordinates before the test.
            // When the pointer is outside the region, _pressing is cleared so the pressed track
            // half stops drawing.
            Point pos=this.PointContainerToVisual(this.Container.Mouse.Position);
            if (tmpRect.Contains(pos))
            {
                if (this._isFirstHalf)//button 在thumb前
                {
                    int newValue = this.Value - this.LargeChange;
                    if (newValue > this.Maximum)
                    {
                        newValue = this.Maximum;
                    }
                    else if (newValue < this.Minimum)
                    {
                        newValue = this.Minimum;
                    }
                    if (this.Value != newValue)
                    {                        
                        ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.LargeDecrement, this.Value, newValue, this.Type == ScrollBarType.Horizontal ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
                        this.OnScroll(se);
                    }
                }
                else
                {
                    int newValue = this.Value + this.LargeChange;
                    if (newValue > this.Maximum)
                    {
                        newValue = this.Maximum;
                    }
                    else if (newValue < this.Minimum)
                    {
                        newValue = this.Minimum;
                    }
                    if (this.Value != newValue)
                    {
                        ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.LargeIncrement, this.Value, newValue, this.Type == ScrollBarType.Horizontal ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll );
                        this.OnScroll(se);
                    }
                }
                if (tmpRect.Contains(pos))
                    this._pressing = true;
                else
                    this._pressing = false;
            }
            else
            {
                _pressing = false;
            }
            this.Refresh(this.InnerRectangle, false);
        }


        /// <summary>
        /// Inverts the RGB channels and keeps alpha. Example: R 10, G 200, B 0 becomes R 245, G 55,
        /// B 255.
        /// </summary>
        private System.Drawing.Color AntiColor(System.Drawing.Color color)
        {
            return System.Drawing.Color.FromArgb((int)color.A, 255 - color.R, 255 - color.G, 255 - color.B);
        }

        /// <summary>
        /// Margin by which OnMouseMove inflates the client rectangle on each side when deciding
        /// whether a dragged thumb still follows the pointer.
        /// </summary>
        private const int SCROLLRANGE_SIZE = 138;
        /// <summary>
        /// Set from a thumb press until capture changes; while set, ThumbRectangle uses
        /// _thumbValue.
        /// </summary>
        private bool _thumbMoving;
        /// <summary>
        /// Set while the pointer hovers over the thumb with no left button down. Cleared at drag
        /// end and when the pointer leaves.
        /// </summary>
        private bool _thumbHover;
        /// <summary>
        /// The value the thumb shows during a drag, sent as NewValue of ThumbTrack and
        /// ThumbPosition.
        /// </summary>
        private int _thumbValue;
        /// <summary>
        /// True while a track press is active. It drives the pressed track half and the Pressed
        /// state of the matching page-area accessible object.
        /// </summary>
        private bool _pressing;
        /// <summary>
        /// The side of the thumb the track press is on: true for before (left or up).
        /// </summary>
        private bool _isFirstHalf;
        /// <summary>
        /// True until the first timer tick after a track press, which then shortens the interval.
        /// </summary>
        private bool _isDelay;

        /// <summary>
        /// Maps the FlatStyle element variable onto the FlatStyle property. Other variables go
        /// straight to the base.
        /// </summary>
        protected override object GetElementVariable(ElementVariable variable)
        {
            if (variable == ElementEnvironment.Variables.FlatStyle)
            {
                return this.FlatStyle;
            }
            return base.GetElementVariable(variable);
        }
        /// <summary>
        /// After applying FlatStyle, the call is still passed on to the base.
        /// </summary>
        protected override void SetElementVariable(ElementVariable variable, object value)
        {
            if (variable == ElementEnvironment.Variables.FlatStyle)
            {
                this.FlatStyle = (FlatStyle)value;
            }
            base.SetElementVariable(variable, value);
        }
        /// <summary>
        /// Resetting sets FlatStyle.Flat, not the field's initial FlatStyle.System.
        /// </summary>
        protected override void ResetElementVariable(ElementVariable variable)
        {
            if (variable == ElementEnvironment.Variables.FlatStyle)
            {
                this.FlatStyle = FlatStyle.Flat;
            }
            base.ResetElementVariable(variable);
        }

        /// <summary>
        /// Returns true for every point, asking for press-and-hold to be disabled anywhere on the
        /// bar.
        /// </summary>
        bool IAwareGestureStatus.ShouldDisablePressAndHoldBehaviorAt(Point p)
        {
            return true;
        }

        #region Accessibility

        /// <summary>
        /// Accessible root of the bar, named Horizontal or Vertical. It has two children (the arrow
        /// buttons) when OnlyButtons is set or no thumb exists. Otherwise it has five, in visual
        /// order: start button, page before, thumb, page after, end button.
        /// </summary>
        internal class ScrollBarAccessibleObject : Control.FrameworkControlAccessibleObject
        {
            public ScrollBarAccessibleObject(ScrollBar owner)
                : base(owner)
            {
            }

            public new ScrollBar Owner
            {
                get { return base.Owner as ScrollBar; }
            }

            public override string Name
            {
                get
                {
                    if (Owner.Type == ScrollBarType.Horizontal)
                    {
                        return "Horizontal";
                    }
                    return "Vertical";
                }
                set
                {
                    base.Name = value;
                }
            }

            public override AccessibleRole Role
            {
                get { return AccessibleRole.ScrollBar; }
            }

            public override Rectangle Bounds
            {
                get
                {
                    Rectangle bounds = base.Bounds;
                    return bounds;
                }
            }

            /// <summary>
            /// The index mapping matches GetChildCount. Names are reassigned on each request so
            /// they follow the current Type.
            /// </summary>
            protected override AccessibleObject GetChildCore(int index)
            {
                if (Owner.OnlyButtons || Owner.ThumbRectangle.IsEmpty)
                {
                    switch (index)
                    {
                        case 0:
                            return GetStartButtonAccessibleObject();
                        case 1:
                            return GetEndButtonAccessibleObject();
                        default:
                            return null;
                    }
                }

                switch (index)
                {
                    case 0:
                        return GetStartButtonAccessibleObject();
                    case 1:
                        Owner.FirstHalfButtonAccessibilityObject.Name = (Owner.Type == ScrollBarType.Horizontal) ? "Page left" : "Page up";
                        return Owner.FirstHalfButtonAccessibilityObject;
                    case 2:
                        Owner.ThumbAccessibilityObject.Name = "Position";
                        return Owner.ThumbAccessibilityObject;
                    case 3:
                        Owner.LastHalfButtonAccessibilityObject.Name = (Owner.Type == ScrollBarType.Horizontal) ? "Page right" : "Page down";
                        return Owner.LastHalfButtonAccessibilityObject;
                    case 4:
                        return GetEndButtonAccessibleObject();
                }
                return null;
            }

            private AccessibleObject GetStartButtonAccessibleObject()
            {
                Owner.StartArrowButton.AccessibilityObject.Name = (Owner.Type == ScrollBarType.Horizontal) ? "Column left" : "Line up";
                return Owner.StartArrowButton.AccessibilityObject;
            }

            private AccessibleObject GetEndButtonAccessibleObject()
            {
                Owner.EndArrowButton.AccessibilityObject.Name = (Owner.Type == ScrollBarType.Horizontal) ? "Column right" : "Line down";
                return Owner.EndArrowButton.AccessibilityObject;
            }

            public override int GetChildCount()
            {
                if (Owner.OnlyButtons || Owner.ThumbRectangle.IsEmpty)
                {
                    return 2;
                }
                return 5;
            }
        }

        /// <summary>
        /// Thumb child. Its bounds are the thumb rectangle converted to screen coordinates through
        /// the WinForms container; without such a container or a thumb, only the size at the origin
        /// is returned. It always reports Moveable.
        /// </summary>
        internal class ScrollBarThumbAccessibleObject : Control.FrameworkControlAccessibleObject
        {
            private ScrollBar _scrollBar;

            public ScrollBarThumbAccessibleObject(ScrollBar owner)
                : base(owner)
            {
                _scrollBar = owner;
            }

            protected ScrollBar ScrollBar
            {
                get { return _scrollBar; }
            }

            public override Rectangle Bounds
            {
                get
                {
                    System.Windows.Forms.Control container = Owner.Container as System.Windows.Forms.Control;
                    Rectangle thumbRect = this.ScrollBar.RectangleVisualToContainer(this.ScrollBar.ThumbRectangle);
                    if (container != null && !thumbRect.IsEmpty)
                    {
                        return container.RectangleToScreen(thumbRect);
                    }
                    return new Rectangle(Point.Empty, thumbRect.Size);
                }
            }

            public override AccessibleRole Role
            {
                get { return AccessibleRole.Indicator; }
            }

            public override AccessibleStates State
            {
                get
                {
                    AccessibleStates state = base.State;
                    state |= AccessibleStates.Moveable;
                    // This is an equality test, so Pressed is added only when no Hot or Disabled
                    // bit accompanies the pressed thumb state.
                    if (this.ScrollBar.ThumbState == ComponentState.Pressed)
                    {
                        state |= AccessibleStates.Pressed;
                    }
                    return state;
                }
            }
        }

        /// <summary>
        /// Page-area child for one side of the thumb, presented as a push button with the Press
        /// default action.
        /// </summary>
        internal class ScrollBarLargeChangeButtonAccessibleObject : Control.FrameworkControlAccessibleObject
        {
            private ScrollBar _scrollBar;
            private bool _isFirstHalf;

            public ScrollBarLargeChangeButtonAccessibleObject(ScrollBar owner, bool isFirstHalf)
                : base(owner)
            {
                _scrollBar = owner;
                _isFirstHalf = isFirstHalf;
            }

            protected ScrollBar ScrollBar
            {
                get { return _scrollBar; }
            }

            protected bool IsFirstHalf
            {
                get { return _isFirstHalf; }
            }

            public override Rectangle Bounds
            {
                get
                {
                    // Spans from the arrow button's inner edge to the thumb's near edge, across
                    // the bar's full cross size. Example, horizontal first half: button right 17
                    // and thumb left 47 give X 17 and width 30. It is empty without a WinForms
                    // container or a thumb.
                    System.Windows.Forms.Control container = Owner.Container as System.Windows.Forms.Control;
                    Rectangle thumbRect = this.ScrollBar.RectangleVisualToContainer(this.ScrollBar.ThumbRectangle);
                    if (container != null && !thumbRect.IsEmpty)
                    {
                        Rectangle clientRect = this.ScrollBar.RectangleVisualToContainer(this.ScrollBar.ClientRectangle);
                        Rectangle buttonRect = IsFirstHalf ?
                            this.ScrollBar.StartArrowButton.RectangleVisualToContainer(this.ScrollBar.StartArrowButton.ClientRectangle) :
                            this.ScrollBar.EndArrowButton.RectangleVisualToContainer(this.ScrollBar.EndArrowButton.ClientRectangle);
                        Rectangle bounds = Rectangle.Empty;
                        if (this.ScrollBar.Type == ScrollBarType.Horizontal)
                        {
                            bounds = IsFirstHalf ?
                                new Rectangle(buttonRect.Right, clientRect.Top, thumbRect.Left - buttonRect.Right, clientRect.Height) :
                                new Rectangle(thumbRect.Right, clientRect.Top, buttonRect.Left - thumbRect.Right, clientRect.Height);
                        }
                        else
                        {
                            bounds = IsFirstHalf ?
                                new Rectangle(clientRect.Left, buttonRect.Bottom, clientRect.Width, thumbRect.Top - buttonRect.Bottom) :
                                new Rectangle(clientRect.Left, thumbRect.Bottom, clientRect.Width, buttonRect.Top - thumbRect.Bottom);
                        }
                        return container.RectangleToScreen(bounds);
                    }
                    return Rectangle.Empty;
                }
            }

            public override AccessibleRole Role
            {
                get { return AccessibleRole.PushButton; }
            }

            public override string DefaultAction
            {
                get { return "Press"; }
            }

            public override AccessibleStates State
            {
                get
                {
                    AccessibleStates state = base.State;
                    // Pressed only while the bar's track press is on this object's side of the
                    // thumb.
                    if (this.ScrollBar._pressing && this.ScrollBar._isFirstHalf == IsFirstHalf)
                    {
                        state |= AccessibleStates.Pressed;
                    }
                    return state;
                }
            }
        }

        #endregion
    }
}
