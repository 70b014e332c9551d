/*
 * Turns an integer range and a current value into a five-part scroll bar: two line buttons, two
 * page buttons and a thumb, held as children in that fixed order. Layout measures the bar's
 * thickness from system DPI metrics and sizes the parts. GetButtonSizes stores the track length,
 * the scroll range and the pixel span the thumb travels, and those stored values turn later line,
 * page and drag input back into a new Value. Each change of Value marks the bar dirty, invalidates
 * it and raises ValueChanged. Child parts with no Style are painted through the parent, using
 * visual styles when the application has them and classic ControlPaint drawing otherwise.
 */
namespace C1.Framework
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The children are found by index everywhere, so the five Children.Add calls in the
    /// constructor must keep their order: 0 LineUp, 1 PageUp, 2 Thumb, 3 PageDown, 4 LineDown,
    /// which is also the numbering of ScrollPart.
    /// </summary>
    internal class ScrollBarElement : StackPanel
    {
        private int _minimum_scrollBar;
        private int _maximum_scrollBar;
        private int _value_prop;
        /// <summary>
        /// SmallChange and LargeChange start at -1, and a negative value means "derive it":
        /// ScrollByPart then uses the track length for a page and a tenth of a page for a line.
        /// </summary>
        private int _smallChange;
        private int _largeChange;
        /// <summary>
        /// The pixel distance the thumb can travel. DragThumb divides a mouse movement by it and
        /// multiplies by _ws to get a value change, so both fields must come from the same
        /// GetButtonSizes call.
        /// </summary>
        private int _propThumbSize;
        /// <summary>
        /// The track length in pixels along the scroll axis from the last layout, used as the page
        /// size when LargeChange is negative.
        /// </summary>
        private int _viewSize;
        /// <summary>
        /// Value span that matches _propThumbSize: the range plus _viewSize in proportional mode,
        /// and the bare range otherwise.
        /// </summary>
        private int _ws;
        private bool _proportional;
        private Point _mousePos;
        private int _valueOnMouseDown;
        private bool _smoothScroll;
        /// <summary>
        /// A value of zero or less keeps the DPI-based thickness; a positive value replaces it as
        /// the line button size.
        /// </summary>
        private int _buttonSize = -1;
        private ScrollPart _activePart = ScrollPart.None;
        /// <summary>
        /// Multiplies the system scroll bar thickness in Layout, rounded to the nearest pixel.
        /// </summary>
        private float _zoomFactor = 1.0f;

        public ScrollBarElement(Style style, bool horizontal)
            : base(style)
        {
            Orientation = horizontal ? Orientation.Horizontal : Orientation.Vertical;
            _maximum_scrollBar = 100;
            _smallChange = _largeChange = -1;
            _proportional = true;
            Children.Add(new ScrollBarLineButton());
            Children.Add(new ScrollBarPageButton());
            Children.Add(new ScrollBarThumb());
            Children.Add(new ScrollBarPageButton());
            Children.Add(new ScrollBarLineButton());
            // Auto sizing is turned off for every part because Layout assigns all of their bounds
            // directly.
            foreach (Element elem in this.Children)
            {
                elem.SetFlags(ElementFlags.AutoWidth | ElementFlags.AutoHeight, false);
            }
        }

        public ScrollBarElement(Style style)
            : this(style, false)
        {
        }

        public ScrollBarElement(bool horizontal)
            : this(null, horizontal)
        {
        }

        public ScrollBarElement()
            : this(null, false)
        {
        }

        public int Minimum
        {
            get { return _minimum_scrollBar; }
            set
            {
                // Minimum can't pass Maximum; Value is then pulled up so it stays inside the new
                // range.
                value = Math.Min(_maximum_scrollBar, value);
                if (value != _minimum_scrollBar)
                {
                    _minimum_scrollBar = value;
                    SetDirty();
                    Invalidate();
                    Value = Math.Max(this.Value, this.Minimum);
                }
            }
        }

        public int Maximum
        {
            get { return _maximum_scrollBar; }
            set
            {
                // Maximum can't drop below Minimum; Value is then pulled down so it stays inside
                // the new range.
                value = Math.Max(_minimum_scrollBar, value);
                if (value != _maximum_scrollBar)
                {
                    _maximum_scrollBar = value;
                    SetDirty();
                    Invalidate();
                    Value = Math.Min(this.Value, this.Maximum);
                }
            }
        }

        public int Value
        {
            get { return _value_prop; }
            set
            {
                // Clamps to [Minimum, Maximum] before comparing, so an out-of-range value that
                // clamps to the current one changes nothing and raises no event.
                value = Math.Min(_maximum_scrollBar, Math.Max(_minimum_scrollBar, value));
                if (value != _value_prop)
                {
                    _value_prop = value;
                    SetDirty();
                    Invalidate();
                    OnValueChanged(EventArgs.Empty);
                }
            }
        }

        public int SmallChange
        {
            get { return _smallChange; }
            set
            {
                _smallChange = value;
            }
        }

        public int LargeChange
        {
            get { return _largeChange; }
            set
            {
                _largeChange = value;
            }
        }

        public bool ProportionalThumb
        {
            get { return _proportional; }
            set
            {
                if (value != _proportional)
                {
                    _proportional = value;
                    SetDirty();
                    Invalidate();
                }
            }
        }

        public float ZoomFactor
        {
            get { return _zoomFactor; }
            set
            {
                if (value != _zoomFactor)
                {
                    _zoomFactor = value;
                    SetDirty();
                    Invalidate();
                }
            }
        }

        public ScrollBarLineButton LineUpButton
        {
            get { return this.Children[0] as ScrollBarLineButton; }
        }

        public ScrollBarPageButton PageUpButton
        {
            get { return this.Children[1] as ScrollBarPageButton; }
        }

        public ScrollBarThumb Thumb
        {
            get { return this.Children[2] as ScrollBarThumb; }
        }

        public ScrollBarPageButton PageDownButton
        {
            get { return this.Children[3] as ScrollBarPageButton; }
        }

        public ScrollBarLineButton LineDownButton
        {
            get { return this.Children[4] as ScrollBarLineButton; }
        }

        public int ButtonSize
        {
            get { return _buttonSize; }
            set
            {
                if (_buttonSize != value)
                {
                    _buttonSize = value;
                    SetDirty();
                }
            }
        }

        public bool SmoothScrolling
        {
            get { return _smoothScroll; }
            set
            {
                _smoothScroll = value;
            }
        }

        public event EventHandler ValueChanged;

        protected void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        public event EventHandler HotChanged;

        protected void OnHotChanged(EventArgs e)
        {
            if (HotChanged != null)
            {
                HotChanged(this, e);
            }
        }

        public override void Layout(Graphics g)
        {
            // Layout only does work after SetDirty. Setters for the range, Value, zoom and thumb
            // mode mark the bar dirty, so the part sizes are worked out again on the next pass.
            if (this.IsDirty)
            {
                bool horizontal = (Orientation == Orientation.Horizontal);
                // Example: a system width of 17 at ZoomFactor 1.25 gives (int)(21.25 + 0.5) = 21.
                int thickness = (horizontal) ?
                    C1.Win.Util.DpiHelper.GetHorizontalScrollBarHeight(GetDeviceDPI()) :
                    C1.Win.Util.DpiHelper.GetVerticalScrollBarWidth(GetDeviceDPI());
                if (_zoomFactor != 1f)
                {
                    thickness = (int)(thickness * _zoomFactor + 0.5f);
                }
                Rectangle r = new Rectangle(0, 0, thickness, thickness);
                // The style's inflation is added around the thickness, so borders or padding make
                // the bar thicker but leave the parts' content size unchanged.
                r = RenderStyle.Inflate(r);
                if (horizontal) // want horizontal scrollbar
                {
                    // Only the bar's thickness comes from the metric here. The length passed is
                    // 100, and the parts are sized from ContentBounds.
                    SetSize(100, r.Height);
                    r = this.ContentBounds;
                    int[] buttons = GetButtonSizes(r.Width, thickness);
                    if (!RightToLeft)
                    {
                        for (int i = 0; i < 5; i++)
                        {
                            r.Width = buttons[i];
                            Children[i].Bounds = r;
                            r.X = r.Right;
                        }
                    }
                    else
                    {
                        // In right-to-left mode the parts are placed from the right edge toward
                        // the left, so LineUp sits at the right end and LineDown at the left.
                        r.X += r.Width;
                        for (int i = 0; i < 5; i++)
                        {
                            int width = buttons[i];
                            r.X -= width;
                            r.Width = width;
                            Children[i].Bounds = r;
                        }
                    }
                }
                else
                {
                    SetSize(r.Width, 100);
                    r = this.ContentBounds;
                    int[] buttons = GetButtonSizes(r.Height, thickness);

                
                for (int i=0; i<5; i++)
                {
                    r.Height = buttons[i];
                    Children[i].Bounds = r;
                    r.Y = r.Bottom;
                }

                }
                foreach (Element elem in this.Children)
                {
                    if (elem.IsDirty)
                    {
                        elem.Layout(g);
                    }
                }
                SetDirty(false);
            }
        }

        protected override void OnStateChanged(ElementFlags oldFlags)
        {
            base.OnStateChanged(oldFlags);
            // The XOR is true only when the Hot flag differs between the old and new state, so
            // HotChanged fires on entering and on leaving, and never on other flag changes.
            if (this.IsHot ^ ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
            {
                OnHotChanged(EventArgs.Empty);
            }
        }

        internal void ScrollByPart(Element part)
        {
            // Example with both changes negative and a 200-pixel track: a page is 200 and a line
            // is 200 / 10 = 20. A track shorter than 10 pixels still scrolls one unit per line.
            int pageSize = (_largeChange >= 0) ? _largeChange : _viewSize;
            int lineSize = (this.SmallChange >= 0) ? this.SmallChange : Math.Max(1, pageSize / 10);
            // The child index maps straight onto ScrollPart. The thumb, index 2, matches no case
            // and does not scroll. _activePart is reset in finally even when a ValueChanged
            // handler throws.
            _activePart = (ScrollPart)this.Children.IndexOf(part);
            try
            {
                switch (_activePart)
                {
                    case ScrollPart.LineUp:
                        ScrollToValue(Value - lineSize);
                        break;
                    case ScrollPart.PageUp:
                        ScrollToValue(Value - pageSize);
                        break;
                    case ScrollPart.PageDown:
                        ScrollToValue(Value + pageSize);
                        break;
                    case ScrollPart.LineDown:
                        ScrollToValue(Value + lineSize);
                        break;
                }
            }
            finally
            {
                _activePart = ScrollPart.None;
            }
        }

        internal void ScrollToValue(int v)
        {
            // The smooth path steps through intermediate values, raising ValueChanged and forcing
            // a synchronous repaint of the host control at each one, before the final assignment
            // sets the exact target.
            if (_smoothScroll)
            {
                int old = Value;
                int n = v - old;
                for (float p = 0.05f; p < 1f; p += 0.05f)
                {
                    // 1.5 * (2p² − 4/3 p³) equals 3p² − 2p³, an ease-in-out curve from 0 to 1.
                    // Example: old 0, target 100, p = 0.5 gives 0.75 − 0.25 = 0.5, so 50. A step
                    // is skipped when rounding leaves the value unchanged.
                    float curve = 1.5f * ((2 * p * p) - (1.333333333f * p * p * p));
                    int shift = (int)(old + (n * curve));
                    if (shift != Value)
                    {
                        Value = shift;
                        HostControl.Update();
                    }
                }
            }
            Value = v;
        }

        internal void BeginThumbDrag()
        {
            // Stores the screen-space mouse position and the value at press time. DragThumb
            // measures from this point, so each move sets an absolute value and the error does not
            // build up.
            _mousePos = Control.MousePosition;
            _valueOnMouseDown = Value;
        }

        internal void DragThumb()
        {
            Point mousePos = Control.MousePosition;
            // Movement along the bar axis only. For a right-to-left horizontal bar the sign is
            // flipped, so dragging left raises the value.
            int dim = (Orientation == Orientation.Horizontal) ?
                (RightToLeft ? (_mousePos.X - mousePos.X) : (mousePos.X - _mousePos.X))
                : (mousePos.Y - _mousePos.Y);
            _activePart = ScrollPart.Thumb2;
            try
            {
                // Example, proportional mode: _ws 300 and _propThumbSize 166, so a 10-pixel drag
                // adds 10 × 300 / 166 = 18. The long cast keeps the product from overflowing
                // before the float division, and the Value setter clamps the result.
                Value = _valueOnMouseDown + (int)((float)((long)dim * _ws)
                    / (float)this._propThumbSize);
            }
            finally
            {
                _activePart = ScrollPart.None;
            }
        }

        internal void EndThumbDrag()
        {
        }

        internal void DrawLineButton(Graphics gfx, Rectangle bounds, ScrollBarLineButton part)
        {
            if (Application.RenderWithVisualStyles)
            {
                // GetArrowButtonStyle returns Normal, Hot, Pressed or Disabled (1 to 4), so
                // subtracting 1 gives the offset within each four-entry group of
                // ScrollBarArrowButtonState. Adding 1, 5, 9 or 13 picks the Up, Down, Left or
                // Right group. Example: hot LineUp button on a left-to-right horizontal bar gives
                // 1 + 9 = 10, LeftHot.
                int k = (int)GetArrowButtonStyle(part) - 1;
                if (Orientation == Orientation.Horizontal)
                {
                    if (RightToLeft)
                    {
                        // In right-to-left mode LineUp sits at the right end, so it gets the
                        // right-pointing arrow and LineDown the left-pointing one.
                        k += part == LineUpButton ? 13 : 9;
                    }
                    else
                    {
                        k += part == LineUpButton ? 9 : 13;
                    }
                }
                else
                {
                    k += part == LineUpButton ? 1 : 5;
                }
                ScrollBarRenderer.DrawArrowButton(gfx, bounds,
                    (System.Windows.Forms.VisualStyles.ScrollBarArrowButtonState)k);
            }
            else
            {
                ScrollButton designation;
                if (Orientation == Orientation.Horizontal)
                {
                    if (RightToLeft)
                    {
                        designation = (part == LineUpButton) ? ScrollButton.Right : ScrollButton.Left;
                    }
                    else
                    {
                        designation = (part == LineUpButton) ? ScrollButton.Left : ScrollButton.Right;
                    }
                }
                else
                {
                    designation = (part == LineUpButton) ? ScrollButton.Up : ScrollButton.Down;
                }
                // Classic drawing shows a disabled part as Inactive whether it is pressed or not.
                // An enabled part is drawn Pushed while pressed.
                ControlPaint.DrawScrollButton(gfx, bounds, designation,
                    part.IsEnabled
                    ? part.IsPressed ? ButtonState.Pushed : ButtonState.Normal
                        : ButtonState.Inactive);
            }
        }

        internal void DrawPageButton(Graphics gfx, Rectangle bounds, ScrollBarPageButton part)
        {
            if (Application.RenderWithVisualStyles)
            {
                var state = this.GetArrowButtonStyle(part);
                if (Orientation == Orientation.Horizontal)
                {
                    if (part == this.PageUpButton)
                    {
                        ScrollBarRenderer.DrawLeftHorizontalTrack(gfx, bounds, state);
                    }
                    else
                    {
                        ScrollBarRenderer.DrawRightHorizontalTrack(gfx, bounds, state);
                    }
                }
                else
                {
                    if (part == this.PageUpButton)
                    {
                        ScrollBarRenderer.DrawUpperVerticalTrack(gfx, bounds, state);
                    }
                    else
                    {
                        ScrollBarRenderer.DrawLowerVerticalTrack(gfx, bounds, state);
                    }
                }
            }
            else
            {
                // Without visual styles the track is a flat fill that darkens while the page
                // button is pressed.
                gfx.FillRectangle(part.IsPressed ?
                    SystemBrushes.ControlDark : SystemBrushes.Control,
                    bounds);
            }
        }

        internal void DrawThumb(Graphics gfx, Rectangle bounds, ScrollBarThumb part)
        {
            if (Application.RenderWithVisualStyles)
            {
                var state = this.GetArrowButtonStyle(part);
                if (Orientation == Orientation.Horizontal)
                {
                    // A thumb 4 pixels long or less is not drawn at all, and the grip is added
                    // only above 9 pixels, so the renderer is not asked to fit its images into a
                    // space too small for them.
                    if (bounds.Width > 4)
                    {
                        ScrollBarRenderer.DrawHorizontalThumb(gfx, bounds, state);
                        if (bounds.Width > 9)
                        {
                            ScrollBarRenderer.DrawHorizontalThumbGrip(gfx, bounds, state);
                        }
                    }
                }
                else
                {
                    if (bounds.Height > 4)
                    {
                        ScrollBarRenderer.DrawVerticalThumb(gfx, bounds, state);
                        if (bounds.Height > 9)
                        {
                            ScrollBarRenderer.DrawVerticalThumbGrip(gfx, bounds, state);
                        }
                    }
                }
            }
            else
            {
                ControlPaint.DrawButton(gfx, bounds, ButtonState.Normal);
            }
        }



        private int[] GetButtonSizes(int dim, int thickness)
        {
            // The line buttons give up space first: if the bar is shorter than two buttons, each
            // becomes half the length and the track shrinks to nothing.
            if (ButtonSize > 0)
                thickness = ButtonSize;
            if (dim < 2 * thickness)
                thickness = dim / 2;
            // The fields set here are read later by ScrollByPart and DragThumb, so they hold
            // values from the last layout until the next one.
            _viewSize = dim;
            int thumbSize = thickness;

            if (!this.Enabled)
            {
                thumbSize = 0;
            }
            else if (_proportional)
            {
                // The visible part is treated as one page on top of the range. Example: dim 200,
                // thickness 17, range 0 to 100: _ws = 300, _propThumbSize = 166, thumb = 166 × 200
                // / 300 = 110.
                _ws = _maximum_scrollBar - _minimum_scrollBar + _viewSize;
                _propThumbSize = dim - 2 * thickness;
                thumbSize = _propThumbSize * _viewSize / _ws;
                int minThumbSize = (Orientation == Orientation.Horizontal)
                    ? System.Windows.Forms.SystemInformation.HorizontalScrollBarThumbWidth
                    : System.Windows.Forms.SystemInformation.VerticalScrollBarThumbHeight;
                // A thumb below the system minimum is enlarged to that minimum, but never beyond
                // the track. If the track leaves it under 4 pixels, the thumb is dropped.
                if (thumbSize < minThumbSize)
                {
                    thumbSize = Math.Min(minThumbSize, _propThumbSize);
                    if (thumbSize < 4) thumbSize = 0;
                }
            }
            else
            {
                // In fixed-size mode the thumb keeps the button thickness unless the thumb style
                // supplies a back image, whose length along the axis then sets its size. The
                // travel is the track minus the thumb.
                _ws = _maximum_scrollBar - _minimum_scrollBar;

                if (Thumb.Style != null)
                {
                    Image img = Thumb.Style.BackImage;
                    if (img != null)
                    {
                        thumbSize = (Orientation == Orientation.Horizontal) ? img.Width : img.Height;
                    }
                }
                _propThumbSize = dim - (2 * thickness) - thumbSize;
            }
            int[] buttons = new int[5];
            buttons[0] = buttons[4] = thickness;
            buttons[2] = thumbSize;
            // The track left over after the thumb is split between the page buttons in proportion
            // to the value. Continuing the example with Value 50: r = 56, so PageUp and PageDown
            // get 28 each. With Maximum equal to Minimum the divisor is 1, and PageUp is 0.
            int r = dim - (2 * thickness) - thumbSize;
            buttons[1] = (int)((long)r * (Value - Minimum)
                / Math.Max(1, Maximum - Minimum));
            buttons[3] = r - buttons[1];

            int total = 0;
            for (int i = 0; i < 5; ++i)
            {
                total += buttons[i];
            }
            // Forces the five sizes to add up to dim.
            buttons[3] = buttons[3] + dim - total;

            return buttons;
        }

        private System.Windows.Forms.VisualStyles.ScrollBarState GetArrowButtonStyle(Element elem)
        {
            // Pressed wins over hot, and hot wins over disabled, so only one state is reported
            // even when several flags are set.
            var buttonState = System.Windows.Forms.VisualStyles.ScrollBarState.Normal;
            if (elem.IsPressed)
            {
                buttonState = System.Windows.Forms.VisualStyles.ScrollBarState.Pressed;
            }
            else if (elem.IsHot)
            {
                buttonState = System.Windows.Forms.VisualStyles.ScrollBarState.Hot;
            }
            else if (!elem.IsEnabled)
            {
                buttonState = System.Windows.Forms.VisualStyles.ScrollBarState.Disabled;
            }
            return buttonState;
        }



        public class ScrollBarLineButton : RepeatButtonElement
        {
            public ScrollBarLineButton()
            {
                // Sets the auto-repeat interval of the held line button, which scrolls one line
                // per click.
                Interval = 50;
            }

            public override void Render(Graphics g, Rectangle r)
            {
                // A part with its own Style is drawn by the base element. Without one, the parent
                // scroll bar draws it in the system look.
                if (Style != null)
                    base.Render(g, r);
                else
                    (Parent as ScrollBarElement).DrawLineButton(g, r, this);
            }

            protected override void OnStateChanged(ElementFlags oldFlags)
            {
                base.OnStateChanged(oldFlags);
                // Repaints on every state change so hot and pressed looks follow the mouse.
                Invalidate();
            }

            protected override void OnClick()
            {
                (Parent as ScrollBarElement).ScrollByPart(this);
                base.OnClick();
            }
        }

        public class ScrollBarPageButton : RepeatButtonElement
        {
            public ScrollBarPageButton() : base()
            {
            }

            public override void Render(Graphics g, Rectangle r)
            {
                if (Style != null)
                    base.Render(g, r);
                else
                    (this.Parent as ScrollBarElement).DrawPageButton(g, r, this);
            }

            protected override void OnStateChanged(ElementFlags oldFlags)
            {
                base.OnStateChanged(oldFlags);
                Invalidate();
            }

            protected override void OnClick()
            {
                // Repeated clicks while the button is held move the thumb toward the cursor. The
                // hit test below stops the paging once the thumb reaches the mouse, so it does not
                // overshoot.
                ScrollBarElement scrollbar = Parent as ScrollBarElement;
                bool horizontal = (scrollbar.Orientation == Orientation.Horizontal);
                Control ctl = this.HostControl;
                IView view = ctl as IView;
                if (view != null)
                {
                    Point pt = ctl.PointToClient(Control.MousePosition);
                    Rectangle thumbRect = view.GetBounds(scrollbar.Thumb);
                    ScrollPart n =
                        (ScrollPart)scrollbar.Children.IndexOf(this);
                    bool rtl = RightToLeft;
                    if (n == ScrollPart.PageUp)
                    {
                        // PageUp lies above the thumb, or to its left, or to its right in
                        // right-to-left mode. Once the cursor is at or past the thumb's near edge,
                        // the click is ignored. Example, vertical: thumb top at 80 and cursor at Y
                        // 85, so nothing scrolls.
                        if (((!horizontal && pt.Y >= thumbRect.Top)) ||
                            (horizontal &&
                            ((rtl && pt.X < thumbRect.Right) ||
                            (!rtl && pt.X >= thumbRect.Left))))
                        {
                            return;
                        }
                    }
                    else if (n == ScrollPart.PageDown)
                    {
                        // This is the mirror test for PageDown, which lies below the thumb, or to
                        // its right, or to its left in right-to-left mode.
                        if (((!horizontal && pt.Y < thumbRect.Bottom)) ||
                            (horizontal &&
                            ((!rtl && pt.X < thumbRect.Right) ||
                            (rtl && pt.X >= thumbRect.Left))))
                        {
                            return;
                        }
                    }
                    // The scroll and the base click both run only when the host control is an
                    // IView, since the cursor test needs the view's thumb bounds.
                    scrollbar.ScrollByPart(this);
                    base.OnClick();
                }
            }
        }

        public class ScrollBarThumb : ImageElement
        {
            public ScrollBarThumb() : base()
            {
                // Makes the thumb receive mouse input, which the drag handlers below depend on.
                HitTestable = true;
            }

            public override void OnMouseDown(MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left)
                {
                    (Parent as ScrollBarElement).BeginThumbDrag();
                }
                base.OnMouseDown(e);
            }

            public override void OnMouseUp(MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left)
                {
                    (Parent as ScrollBarElement).EndThumbDrag();
                }
                base.OnMouseUp(e);
            }

            public override void OnMouseLostCapture(MouseEventArgs e)
            {
                // Losing mouse capture ends a drag the same way a left button release does.
                OnMouseUp(e);
            }

            public override void OnMouseMove(MouseEventArgs e)
            {
                // Drags only while the left button is down. Each move sets an absolute value from
                // the press-time anchor.
                if ((e.Button & MouseButtons.Left) != 0)
                {
                    (Parent as ScrollBarElement).DragThumb();
                }
                base.OnMouseMove(e);
            }

            public override void Render(Graphics g, Rectangle r)
            {
                if (Style != null)
                    base.Render(g, r);
                else
                    (Parent as ScrollBarElement).DrawThumb(g, r, this);
            }

            protected override void OnStateChanged(ElementFlags oldFlags)
            {
                base.OnStateChanged(oldFlags);
                Invalidate();
            }
        }

        /// <summary>
        /// The numbers equal the children's indexes, so a cast of IndexOf gives the part. None (-1)
        /// marks that no scroll action is running.
        /// </summary>
        internal enum ScrollPart
        {
            None = -1,
            LineUp = 0,
            PageUp = 1,
            Thumb2 = 2,
            PageDown = 3,
            LineDown = 4,
        }
    }
}
