using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using C1.Win;
using C1.Win.Touch;
using C1.Win.SuperTooltip; // the localized attributes, as XView takes them

namespace C1.Framework
{
    [ToolboxItem(false)]
    internal abstract class XViewLight : Control, IView
    {
        /// <summary>
        /// 1,000,000 ticks of 100 ns each is 0.1 second. It is the window after a cancelled
        /// validation in which further focus changes are refused.
        /// </summary>
        private const long FOCUS_BOUNCE_TICKS = 1000000L;

        private Cursor _baseCursor;
        private readonly HostedElement _hostedElement;
        private Element _hoverElement;
        private Element _focusedElement;
        private int _innerUpdateCounter;
        private bool _fMouseOver;
        private C1.Win.SuperTooltip.C1SuperTooltipBase _innerTooltip;
        private bool _toolTips;
        private bool _suspendValidation;

        protected XViewLight()
        {
            _hostedElement = new HostedElement(this);
            DoubleBuffered = true;
        }

        #region Element

        /// <summary>
        /// Gets or sets the root element of the content model.
        /// </summary>
        protected Element Element
        {
            get { return _hostedElement == null ? null : _hostedElement.Element; }
            set
            {
                if (_hostedElement.Element != value)
                {
                    // The width is reset to -1 before the new element is attached, so size is
                    // computed again for the new content.
                    _hostedElement.Width = -1;
                    _hostedElement.Element = value;

                    // The old hovered element has its hot state cleared before all hover, capture
                    // and focus references to the old tree are dropped.
                    if (HoveredElement != null && HoveredElement.IsHot)
                        HoveredElement.IsHot = false;
                        
                    CapturedElement = null;
                    _hoverElement = null;
                    HoveredElement = null;
                    _focusedElement = null;

                    if (value != null)
                    {
                        UpdateElementSize();
                        UpdateCursor();
                        Invalidate();
                    }
                }
            }
        }

        #endregion

        #region Redraw

        /// <summary>
        /// Repaints the specified element.
        /// </summary>
        /// <param name="e">The element.</param>
        protected void Invalidate(Element e)
        {
            // While BeginUpdate is active, the counter is above 0 and element repaints are
            // skipped. EndUpdate repaints the whole control once the counter reaches 0.
            if (e != null && Element != null && _innerUpdateCounter <= 0)
            {
                // repaint the whole control if the element is dirty
                if (e.IsDirty)
                {
                    Invalidate();
                    return;
                }

                // we still need to repaint more that just the element, to accomodate for shadows, etc.
                var rc = GetBounds(e);
                if (e.RenderStyle.HasShadow())
                {
                    // Example: a 100x20 element with a shadow invalidates 104x24.
                    rc.Width += 4;
                    rc.Height += 4;
                }

                // invalidate some area around the element
                Invalidate(rc);
            }
        }

        /// <summary>
        /// Starts suppressing Redraw() call until EndUpdate() is performed.
        /// </summary>
        protected void BeginUpdate()
        {
            _innerUpdateCounter++;
        }

        /// <summary>
        /// Allows redrawing after the next call to EndUpdate().
        /// </summary>
        protected void EndUpdate()
        {
            _innerUpdateCounter--;

            // Begin and End calls must be paired. An extra EndUpdate drives the counter below 0,
            // and then no repaint happens until it climbs back to 0.
            if (_innerUpdateCounter == 0)
                base.Invalidate();
        }

        /// <summary>
        /// Removes all Elelemnt controls outside of the view's bounds.
        /// </summary>
        private void GarbageCollect()
        {
            var ctrls = Controls;

            for (int i = 0; i < ctrls.Count; i++)
            {
                // Only controls tagged with a ControlHostElement are managed here. Controls whose
                // element is in the middle of a font change are left alone so they are not removed
                // while that change is running.
                if (ctrls[i].Tag is not ControlHostElement ele || ele.SettingFont)
                    continue;

                var ctrl = ele.Control;

                if (ctrl == null || ele.IsVisible == false || ele.HostControl != this)
                {
                    // The index is decremented after each removal so the next control, which
                    // shifts down into slot i, is not skipped.
                    ctrls.RemoveAt(i);
                    i--;

                    continue;
                }

                if (ctrl.Visible)
                {
                    // calculate absolute bounds of the control
                    var bounds = GetBounds(ele, true, true);

                    // intersect with parent hierarchy
                    for (var cntrl = this as Control; cntrl.Parent != null; cntrl = cntrl.Parent)
                    {
                        var rc = cntrl.Bounds;

                        // special case where cntrl is hosted in the Excel window (i.e. MDI child form)
                        if (cntrl is Form && (cntrl as Form).IsMdiChild)
                        {
                            // this is the simplest way to detect the height of the caption in the MDI child window
                            int captOffset = cntrl.Bounds.Height - cntrl.ClientRectangle.Height;
                            rc.Y += captOffset;
                            rc.Height -= captOffset;
                        }

                        bounds.Offset(rc.X, rc.Y);
                        bounds.Intersect(rc);
                    }

                    // remove the control if not visible
                    if (bounds.Width < 2 || bounds.Height < 2)
                    {
                        if (!ctrl.ContainsFocus)
                        {
                            ctrls.RemoveAt(i);
                            i--;
                            continue;
                        }

                        // If the control has focus, we still need to keep it for 
                        // future use (at least until it loses focus).  Otherwise
                        // we can get some undisposed handles and stack overflow errors.
                        //
                        // To keep the control, we first move it out of sight (i.e. set 
                        // its bounds to some large negative value), then we set a flag so
                        // we don't keep doing this to the same control.
                        if (!ele.ParkedOffscreen)
                        {
                            // The control is moved far off screen, at -32000, instead of being
                            // removed, so it keeps focus. ParkedOffscreen makes this happen only
                            // once per control.
                            ctrl.Bounds = new Rectangle(-32000, -32000, 0, 0); 
                            ele.ParkedOffscreen = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// We must remove the controls as soon as their owner element is removed from the tree
        /// because these controls use handles which need to be recreated 
        /// </summary>
        private void RemoveOrphanedControls()
        {
            var ctrls = Controls;
            for (int i = 0; i < ctrls.Count; i++)
            {
                var ctrl = ctrls[i];
                // This pass looks only at controls whose Tag is the Element itself, unlike
                // GarbageCollect, which looks at ControlHostElement tags.
                if (!(ctrl.Tag is Element ele))
                    continue;

                if (!ele.Visible || ele.HostControl != this)
                {
                    ctrls.RemoveAt(i);
                    i--;
                    continue;
                }
            }
        }

        #endregion

        /// <summary>
        /// Releases the resources used by the control, including the inner tooltip.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeToolTip();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Notification to the control that some of its contents is invalid.
        /// </summary>
        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            // Controls of detached elements are dropped before each repaint so their handles do
            // not outlive their elements.
            RemoveOrphanedControls();
            base.OnInvalidated(e);
        }

        /// <summary>
        /// Removes controls of detached elements when the handle is destroyed.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            RemoveOrphanedControls();
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Raises the <see cref="Control.EnabledChanged"/> event. 
        /// Sets the <see cref="Element.Enabled"/> property on the <see cref="Element"/>.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);

            if (Element != null)
                Element.Enabled = this.Enabled;
        }

        /// <summary>
        /// Raises the <see cref="Control.RightToLeftChanged"/> event.
        /// Sets the <see cref="Element.RightToLeft"/> property on the <see cref="Element"/>.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);

            if (Element != null)
                Element.RightToLeft = ((RightToLeft == RightToLeft.Yes) ? true : false);
        }

        /// <summary>
        /// This method is called by the Windows Forms core code whenever it has determined that the running environment 
        /// may cause the control to display incorrectly and informs the control that the environment has changed. The
        /// boundsScale parameter indicates how the control's original boundaries must be factored to the coordinates in the
        /// new environment.
        /// </summary>
        /// <param name="deviceDpiOld"></param>
        /// <param name="deviceDpiNew"></param>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);

            if (_hostedElement != null)
                _hostedElement.RescaleForDpi(deviceDpiOld, deviceDpiNew);
        }

        /// <summary>
        /// Explicitly implements IView interface.
        /// </summary>
        int IView.DeviceDpi
        {
            get { return GetDeviceDpi(); }
        }

        /// <summary>
        /// Gets the device DPI for the view.
        /// </summary>
        /// <returns></returns>
        protected virtual int GetDeviceDpi()
        {
            return DeviceDpi;
        }

        #region keyboard and Focus

        /// <summary>
        /// Gets the focused element.
        /// </summary>
        protected Element FocusedElement
        {
            get { return _focusedElement; }
        }

        /// <summary>
        /// Focuses the specified element.
        /// </summary>
        /// <param name="e">The element to focus.</param>
        /// <returns>True if the specified element can be focused.</returns>
        protected bool Focus(Element e)
        {
            if (e != null)
            {
                if (!(e.IsEnabled && e.IsVisible))
                    return false;

                // Focus climbs to the nearest focusable ancestor. It fails if there is none, or if
                // the requested element is disabled or hidden.
                while (e != null && !e.Focusable)
                    e = e.Parent;

                if (e == null)
                    return false;
            }

            // Passing null clears element focus. The same validation rules still apply to the
            // element losing focus.
            if (e != _focusedElement)
            {
                var prev = _focusedElement;

                if (prev != null)
                {
                    // A focus change is refused, and focus is sent back to the previous element's
                    // hosted control, in two cases: while a validation callback is running, or
                    // within FOCUS_BOUNCE_TICKS of a failed validation on an element that is still
                    // not validated. This stops the re-entrant focus requests raised by validation
                    // handlers from bouncing focus around.
                    if (_suspendValidation || (!prev.Validated && (DateTime.UtcNow.Ticks - _fvts < FOCUS_BOUNCE_TICKS)))
                    {
                        var c = prev.HostedControl;
                        if (c != null && c.Parent != null && c.CanFocus)
                            c.Focus();

                        return false;
                    }

                    // Validated is set before OnValidating runs so that re-entrant checks during
                    // the callback see the element as validated. It is reset to false only if the
                    // validation is cancelled.
                    prev.Validated = true;

                    var cancelEventArgs = new CancelEventArgs();
                    
                    // The flag makes any nested Focus call made from inside the validating handler
                    // return false at once instead of recursing.
                    _suspendValidation = true;
                    try
                    {
                        prev.OnValidating(cancelEventArgs);
                    }
                    finally
                    {
                        _suspendValidation = false;
                    }

                    if (cancelEventArgs.Cancel)
                    {
                        prev.Validated = false;
                        // Stamps the failure time so that focus requests arriving within the next
                        // 0.1 second are bounced back to this element.
                        _fvts = DateTime.UtcNow.Ticks;
                        return false;
                    }

                    _suspendValidation = true;
                    try
                    {
                        prev.OnValidated(EventArgs.Empty);
                    }
                    finally
                    {
                        _suspendValidation = false;
                    }

                    // A validation handler may already have moved focus elsewhere. Lost-focus is
                    // raised only if this element still owns focus.
                    if (prev == _focusedElement)
                    {
                        prev.OnLostFocus(EventArgs.Empty);
                        Invalidate(prev);
                    }
                }

                // If a handler changed _focusedElement during validation, that new focus is kept
                // and the requested element is not applied.
                if (prev == _focusedElement)
                {
                    if ((_focusedElement = e) != null)
                    {
                        // SetFocus is called implicity, because we CAN get a focus
                        bool oldHandleElementFocus = HandleElementFocus;
                        HandleElementFocus = false;
                        Focus();
                        HandleElementFocus = oldHandleElementFocus;

                        // OnGotFocus of the control may have cleared the focused element, so it is
                        // checked again before raising the element's GotFocus.
                        if (_focusedElement != null)
                        {
                            _focusedElement.OnGotFocus(EventArgs.Empty);
                            Invalidate(_focusedElement);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this Control should participate in the focus management.
        /// </summary>
        protected bool HandleElementFocus { get; set; }

        /// <summary>
        /// Handles the GotFocus event, focuses the first element and raises
        /// the OnGotFocus event on the currently focused element.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnGotFocus(EventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }

            if (HandleElementFocus)
            {
                // On first focus, Shift held means backward tab. Navigation then starts from the
                // last child instead of the first, and nested tab stops are searched.
                if (_focusedElement == null && Element != null && Element.HasChildren)
                {
                    bool forward = (Control.ModifierKeys & Keys.Shift) == 0;

                    var coll = Element.Children;
                    var e1 = forward ? coll[0] : coll[coll.Count - 1];
                    e1 = GetNextElement(e1, forward, true, true, false);
                    if (e1 != null)
                        Focus(e1);
                }
                else if (_focusedElement != null)
                {
                    // A focused element that was hidden or detached while the control had no focus
                    // is dropped, not given focus again.
                    if (!_focusedElement.IsVisible || _focusedElement.HostControl == null)
                    {
                        _focusedElement = null;
                        Focus(null);
                    }
                    else
                    {
                        _focusedElement.OnGotFocus(e);
                        if (_focusedElement != null) Invalidate(_focusedElement);
                    }
                }
            }

            base.OnGotFocus(e);
        }

        /// <summary>
        /// Handles lost focus (clear focus).
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnLeave(EventArgs e)
        {
            Focus(null);
            base.OnLeave(e);
        }

        // time (in ticks) of the last failed validation of the focused element
        private long _fvts;

        protected override void OnValidating(CancelEventArgs e)
        {
            var focused = _focusedElement;

            if (focused != null)
            {
                // A focused element that failed validation keeps the whole control from losing
                // focus.
                if (!focused.Validated)
                {
                    e.Cancel = true;
                }
                else
                {
                    // The previous flag value is saved and restored, not just cleared, because
                    // this can run nested inside Focus, where the flag is already set.
                    var sav = _suspendValidation;
                    _suspendValidation = true;
                    try
                    {
                        focused.OnValidating(e);
                    }
                    finally
                    {
                        _suspendValidation = sav;
                    }
                }
            }

            base.OnValidating(e);
        }

        protected override void OnValidated(EventArgs e)
        {
            var focused = _focusedElement;

            if (focused != null)
            {
                var sav = _suspendValidation;
                _suspendValidation = true;
                try
                {
                    focused.OnValidated(e);
                }
                finally
                {
                    _suspendValidation = sav;
                }
            }

            base.OnValidated(e);
        }

        /// <summary>
        /// Handles key presses.
        /// </summary>
        /// <param name="e">Arguments detailing the key event that has just occurred.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (_focusedElement != null)
            {
                _focusedElement.OnKeyDown(e);

                // A key handler can dispose the control, for example by closing the form, so
                // nothing here is touched after that.
                if (IsDisposed)
                    return;

                if (Element.IsDirty)
                    Invalidate();
            }

            if (!e.Handled)
                base.OnKeyDown(e);
        }

        /// <summary>
        /// Handles key upss.
        /// </summary>
        /// <param name="e">Arguments detailing the key event that has just occurred.</param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (_focusedElement != null)
            {
                _focusedElement.OnKeyUp(e);

                if (IsDisposed)
                    return;

                if (Element.IsDirty)
                    Invalidate();
            }

            if (!e.Handled)
                base.OnKeyUp(e);
        }

        /// <summary>
        /// Processes key press.
        /// </summary>
        /// <param name="e">A <see cref="KeyPressEventArgs"/> that contains the event data.</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (_focusedElement != null)
            {
                _focusedElement.OnKeyPress(e);

                if (IsDisposed)
                    return;

                if (Element.IsDirty)
                    Invalidate();
            }

            if (!e.Handled)
                base.OnKeyPress(e);
        }

        /// <summary>
        /// Determines whether a control is an input control or not.
        /// </summary>
        /// <param name="keyData">One of the <see cref="Keys"/> values that represents the key to process.</param>
        protected override bool IsInputKey(Keys keyData)
        {
            // When elements do not manage focus, Tab and Shift+Tab are left to the form for normal
            // control navigation.
            if (HandleElementFocus == false)
                return keyData != Keys.Tab && keyData != (Keys.Shift | Keys.Tab);

            if (_focusedElement != null && _focusedElement.IsInputKey(keyData))
                return true;

            switch (keyData)
            {
                // Down and Up move focus the same way Tab and Shift+Tab do. The key counts as
                // input only if a move took place.
                case Keys.Down:
                case Keys.Tab:
                    return ProcessTabKey(true);

                case Keys.Up:
                case Keys.Shift | Keys.Tab:
                    return ProcessTabKey(false);
            }

            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Handles TAB navifation, both on elements and on controls.
        /// </summary>
        /// <param name="forward">Forward (true) or backward (false) tab direction.</param>
        /// <returns><value>True</value> if tab was processed, <value>false</value> otherwise.</returns>
        private bool ProcessTabKey(bool forward)
        {
            var focused = _focusedElement;

            if (focused != null)
            {
                // try to navigate inside this control
                var next = GetNextElement(focused, forward, true, false, false);
                if (next != null)
                {
                    next.Focus();
                    return true;
                }

                // move to the next control outside of this one
                var parent = Parent;
                if (parent != null)
                {
                    // mark the element validated to properly handle lost focus and focus navigation
                    focused.Validated = true;

                    // try move to the parent's control
                    Control ctrl = this;
                    // The search walks up the container chain, asking each container to select the
                    // next control after the current one, and stops at the first Form.
                    for (; parent.Parent != null && !(parent is Form);)
                    {
                        if (parent.SelectNextControl(ctrl, forward, true, true, false)
                            && (!ctrl.ContainsFocus || !focused.Validated))
                            return true;

                        ctrl = parent;
                        parent = parent.Parent;
                    }

                    // look in other forms (including in Excel userform, both modal and nested) if not focus siblings
                    if (parent.SelectNextControl(ctrl, forward, true, true, true)
                        && (!ctrl.ContainsFocus || !focused.Validated))
                        return true;

                    // special case when there is a sibiling form; do not go into nested forms
                    if (parent is Form)
                    {
                        var pf = parent as Form;
                        if (pf.IsMdiChild || pf.ParentForm == null)
                        {
                            // do not pass ctrl since another element can be focused
                            if (pf.SelectNextControl(null, forward, true, true, false)
                                && (!ContainsFocus || !focused.Validated))
                                return true;
                        }
                    }
                }

                // we should never lose focus
                next = GetNextElement(focused, forward, true, false, true);
                if (next != null)
                {
                    next.Focus();
                    return true;
                }
            }

            return false;
        }
        

        /// <summary>
        /// Gets the next element to focus.
        /// </summary>
        /// <param name="e">The focused element.</param>
        /// <param name="forward">True if we should forward the focus.</param>
        /// <param name="tabStopOnly">True if we should consider tab stops only.</param>
        /// <param name="nested">True if we should consider elements nested inside.</param>
        /// <param name="wrap">True if we should wrap around.</param>
        /// <returns></returns>
        protected virtual Element GetNextElement(Element e, bool forward, bool tabStopOnly, bool nested, bool wrap)
        {
            Element next = null;
            if (e != null && e.Parent != null && e.Parent.HasChildren)
            {
                var coll = e.Parent.Children;
                int i = coll.IndexOf(e);
                if (forward)
                {
                    // Forward order with nested set visits the element's own children before its
                    // later siblings.
                    if (nested && e.HasChildren)
                        next = e.Children.FindFocusableForward(0, e.Children.Count - 1, tabStopOnly, nested);

                    if (next == null)
                        next = coll.FindFocusableForward(i + 1, coll.Count - 1, tabStopOnly, nested);

                    if (next == null && wrap)
                        next = coll.FindFocusableForward(0, i - 1, tabStopOnly, nested);
                }
                else
                {
                    if (nested && e.HasChildren)
                        next = e.Children.FindFocusableBackward(e.Children.Count - 1, 0, tabStopOnly, nested);

                    if (next == null)
                        next = coll.FindFocusableBackward(i - 1, 0, tabStopOnly, nested);

                    if (next == null && wrap)
                        next = coll.FindFocusableBackward(coll.Count - 1, i + 1, tabStopOnly, nested);
                }
            }
            return next;
        }

        #endregion

        #region mouse

        /// <summary>
        /// Gets or sets a <see cref="Element"/> that has captured the mouse.
        /// </summary>
        /// <remarks>You should call the Capture property to start capturing the mouse for an element.</remarks>
        protected Element CapturedElement { get; set; }

        /// <summary>
        /// Gets the element that the mouse is hovering over.
        /// </summary>
        /// <remarks>Unlike <see cref="CapturedElement"/> this property provides access
        /// to the element non-disabled elements parent's. </remarks>
        protected Element HoveredElement { get; private set; }

        /// <summary>
        /// Processes wheel events by walking up the parent chain until an element that handles the event is found.
        /// </summary>
        /// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            var current = HitTest(e.Location);
            if (current != null && current.IsEnabled)
            {
                for (; current != null; current = current.Parent)
                {
                    // The wheel event bubbles up from the hit element to the first enabled
                    // ancestor that handles it. Handled is then set so the parent does not scroll
                    // too.
                    if (current.Enabled && current.OnMouseWheel(e))
                    {
                        if (e is HandledMouseEventArgs args)
                            args.Handled = true;
                        return;
                    }
                }
            }

            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Raises the <see cref="Control.MouseMove"/> event.
        /// </summary>
        /// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (IsDisposed) return;
            // While an element has captured the mouse, moves go to that element even when the
            // pointer is outside it.
            var active = CapturedElement != null ? CapturedElement : HitTest(e.Location);
            if (active != null && active.IsEnabled)
            {
                active.OnMouseMove(e);
                if (Element.IsDirty) Invalidate();
            }

            CheckHover();
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Raises the <see cref="Control.Click"/> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnClick(EventArgs e)
        {
            TouchSetup();

            // A click reaches an element only when the pointer is still over the element that got
            // the mouse-down.
            if (CapturedElement != null)
            {
                var current = HitTest();
                if (current == CapturedElement && current.IsEnabled)
                {
                    current.OnClick(e);
                    if (IsDisposed) return;
                    if (Element.IsDirty) Invalidate();
                }
            }

            base.OnClick(e);
        }

        /// <summary>
        /// Raises the <see cref="Control.DoubleClick"/> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnDoubleClick(EventArgs e)
        {
            TouchSetup();

            var current = HitTest();
            if (current != null && current.IsEnabled)
            {
                current.OnDoubleClick(e);
                if (IsDisposed) return;
                if (Element.IsDirty) Invalidate();
            }

            base.OnDoubleClick(e);
        }

        /// <summary>
        /// Handles the MouseDown event, informing the appropriate item.
        /// </summary>
        /// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.TouchSetup();

            // When the cursor is hidden the input is treated as touch, and the enter and leave
            // that a mouse would produce around press and release are raised here.
            bool touchMode = !TouchProcessor.IsCursorVisible();
            if (touchMode)
                OnMouseEnter(null);

            var current = this.HitTest(e.Location);

            if (current != null && CapturedElement == null)
            {
                if (current.IsEnabled)
                {
                    bool handleFocus = GetStyle(ControlStyles.Selectable);

                    if (handleFocus && !ContainsFocus && !DesignMode)
                    {
                        // check for the mouse buttons turned off while this
                        // control is out of focus for more accurate mouse
                        // tracking; break out of this method if true
                        bool breakOut = false;
                        // If the button was already held before focus was taken, focusing may run
                        // validation that releases it. The button is checked again after Focus,
                        // and the press is dropped if the button is up.
                        if ((e.Button == MouseButtons.Left && (MouseButtons & MouseButtons.Left) == MouseButtons.Left)
                            || (e.Button == MouseButtons.Right && (MouseButtons & MouseButtons.Right) == MouseButtons.Right))
                        {
                            breakOut = true;
                        }

                        // Get focus without  focusing an element
                        bool oldHandleElementFocus = this.HandleElementFocus;
                        this.HandleElementFocus = false;
                        this.Focus();
                        this.HandleElementFocus = oldHandleElementFocus;

                        // check the mouse buttons again now that we have focus
                        if (breakOut)
                        {
                            if (e.Button == MouseButtons.Left && (MouseButtons & MouseButtons.Left) != MouseButtons.Left
                                || e.Button == MouseButtons.Right && (MouseButtons & MouseButtons.Right) != MouseButtons.Right)
                            {
                                return;
                            }
                        }
                    }

                    this.CapturedElement = current;

                    // Set focus on element
                    this.Focus(handleFocus ? this.CapturedElement : null);

                    // Focus handlers may clear the capture, so it is checked again.
                    if (this.CapturedElement != null)
                    {
                        if (touchMode)
                            this.CapturedElement.OnMouseEnter(null);

                        this.CapturedElement.OnMouseDown(e);
                        if (this.IsDisposed)
                            return;

                        if (this.Element.IsDirty)
                            this.Invalidate();
                    }
                }
                // elements are disabled and thus do not receive focus but do receive right clicks
                else
                {
                    // Disabled elements still take capture, so the matching mouse-up goes to them,
                    // but only the right button gets mouse-down.
                    this.CapturedElement = current;
                    if (e.Button == MouseButtons.Right)
                    {
                        if (touchMode)
                            current.OnMouseEnter(null);

                        current.OnMouseDown(e);
                    }
                }
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// Handles the MouseUp event, informing the appropriate item.
        /// </summary>
        /// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            TouchSetup();
            
            bool touchMode = !TouchProcessor.IsCursorVisible();

            var current = CapturedElement != null ? CapturedElement : HitTest(e.Location);
            if (current != null)
            {
                if (current.IsEnabled)
                {
                    current.OnMouseUp(e);
                    if (touchMode)
                        current.OnMouseLeave(null);

                    if (IsDisposed) return;
                    if (Element.IsDirty) Invalidate();
                }
                else if (e.Button == MouseButtons.Right)
                {
                    current.OnMouseUp(e);
                    if (touchMode)
                        current.OnMouseLeave(null);
                }
                else if (e.Button == MouseButtons.Left) 
                {
                    current.OnMouseLostCapture(e);
                    if (touchMode)
                        current.OnMouseLeave(null);

                    if (IsDisposed) return;
                    if (Element.IsDirty) Invalidate();
                }
            }

            // Capture always ends on mouse-up, whatever element handled it.
            CapturedElement = null;
            CheckHover();
            base.OnMouseUp(e);

            if (touchMode)
                OnMouseLeave(null);

        }

        /// <summary>
        /// Handles the MouseEnter event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnMouseEnter(EventArgs e)
        {
            // The guard makes enter and leave idempotent, since touch mode calls them directly
            // with null arguments.
            if (!_fMouseOver)
            {
                _fMouseOver = true;
                CheckHover();
                base.OnMouseEnter(e);
            }
        }

        /// <summary>
        /// Handles the MouseLeave event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            if (_fMouseOver)
            {
                _fMouseOver = false;
                CapturedElement = null;
                CheckHover();
                base.OnMouseLeave(e);
            }
        }

        /// <summary>
        /// Checks the current hot eleent (hover element).
        /// </summary>
        protected void CheckHover()
        {
            // Hover is not computed while the hosted element's layout is dirty, because hit tests
            // would use stale bounds.
            if (IsDisposed || _hostedElement.IsDirty || DesignMode)
                return;

            // get the new hovered element
            Element hover = null;
            if (_fMouseOver)
                hover = HitTest();

            // new hover state
            Element newHoverState = CapturedElement;
            if (newHoverState == null)
            {
                for (Element e = hover; e != null; e = e.Parent)
                {
                    if (e.IsEnabled)
                    {
                        newHoverState = e;
                        break;
                    }
                }
            }

            // notify hovered element changes
            if (hover != HoveredElement)
            {
                if (HoveredElement != null && HoveredElement.IsEnabled)
                    HoveredElement.OnMouseLeaveHover(EventArgs.Empty);

                HoveredElement = hover;

                if (HoveredElement != null && HoveredElement.IsEnabled)
                    HoveredElement.OnMouseEnterHover(EventArgs.Empty);

                UpdateToolTip();
            }

            // notify hover state changes
            if (newHoverState != _hoverElement)
            {
                if (_hoverElement != null && _hoverElement.IsEnabled)
                    _hoverElement.OnMouseLeave(EventArgs.Empty);

                _hoverElement = newHoverState;

                if (_hoverElement != null && _hoverElement.IsEnabled)
                    _hoverElement.OnMouseEnter(EventArgs.Empty);

                UpdateCursor();
            }
        }

        #endregion

        #region painting and layout

        protected override void OnPaint(PaintEventArgs e)
        {
            if (IsDisposed)
            {
                base.OnPaint(e);
                return;
            }

            UpdateElementSize();

            if (_focusedElement != null)
            {
                // A focused element that was removed or hidden is dropped before painting.
                if (!_focusedElement.IsVisible || _focusedElement.HostControl == null)
                {
                    _focusedElement = null;
                    Focus(null);
                }
            }

            if (Element != null)
            {
                // Layout must come before CheckHover, so the hit tests inside it see the current
                // bounds.
                _hostedElement.Layout(e.Graphics);
                CheckHover();

                // the rect to paint
                var desired = Element.Bounds;
                // Location is zeroed because PaintQuadrant places the content. Only the size is
                // kept.
                desired.Location = Point.Empty; // because it will be translated later
                var g = e.Graphics;

                var offset = GetScrollOrigin();

                // get the render clip
                using (Region newClip = g.Clip)
                {
                    Rectangle rc;

                    // TopLeft (quadrant IV)
                    if (offset.X > 0 && offset.Y > 0)
                    {
                        rc = desired;
                        rc.Size = new Size(offset.X, offset.Y);
                        PaintQuadrant(desired, g, rc, Point.Empty, offset, newClip);
                    }

                    // TopMiddle (quadrant I)
                    if (offset.Y > 0)
                    {
                        rc = desired;
                        rc.X = offset.X;
                        rc.Height = offset.Y;
                        PaintQuadrant(desired, g, rc, new Point(0, 0), offset, newClip);
                    }

                    // LeftMiddle (quadrant III)
                    if (offset.X > 0)
                    {
                        rc = desired;
                        rc.Y = offset.Y;
                        rc.Width = offset.X;
                        PaintQuadrant(desired, g, rc, new Point(0, 0), offset, newClip);
                    }

                    // Main area (quadrant II)
                    rc = desired;
                    rc.Location = offset;
                    PaintQuadrant(desired, g, rc, Point.Empty, Point.Empty, newClip);
                }
            }

            // Offscreen hosted controls are collected after painting, once the layout and scroll
            // offsets are current.
            GarbageCollect();

            base.OnPaint(e);
        }

        /// <summary>
        /// Paints part of the visibile (scrolled into view) element.
        /// </summary>
        /// <param name="desired"></param>
        /// <param name="g"></param>
        /// <param name="rc">Area of the graphics to affect, in visible (scrolled) coordinates.</param>
        /// <param name="desiredOffset">Amount to offset <see paramref="desired"/> by before rendering.</param>
        /// <param name="controlOffset">Offset of the view as the amount of scrolled pixels.</param>
        /// <param name="originalClip">Original graphics clip to restore the clip before rendering next quadrant.</param>
        private void PaintQuadrant(Rectangle desired, Graphics g, Rectangle rc, Point desiredOffset, Point controlOffset, Region originalClip)
        {
            var clip = rc;

            // The clip is narrowed to the quadrant, and the original clip is restored afterwards
            // so quadrants do not clip each other.
            g.IntersectClip(clip);

            // paint into current clip area
            var desired1 = desired;
            desired1.Offset(desiredOffset);

            Element.Render(g, desired1);

            // restore clip for the next quadrant
            g.Clip = originalClip;
        }

        /// <summary>
        /// Gets the final on-screen coordinates of an element, accounting for RTL mode.
        /// </summary>
        /// <param name="e">Element to calculate screen bounds for.</param>
        /// <param name="contentArea">Should absolute element bounds be returned.</param>
        /// <param name="clip">Should the element be clipped into visible view port area.</param>
        protected Rectangle GetBounds(Element e, bool contentArea = false, bool clip = false)
        {
            return e.GetBounds(null, contentArea, clip);
        }

        /// <summary>
        /// Updates the size of elements.
        /// </summary>
        private void UpdateElementSize()
        {
            if (Element != null)
                Element.Size = ClientSize;
        }

        /// <summary>
        /// Updates the element size and forces its layout when it no longer matches the client size.
        /// </summary>
        private void TouchSetup()
        {
            // Layout is forced only when the client size has changed since the last sizing, so
            // input hit tests use up-to-date bounds.
            if (Element != null && ClientSize != Element.Size)
            {
                UpdateElementSize();
                Element.Layout();
            }
        }

        /// <summary>
        /// Gets the top left corner of the control layout grid.
        /// This is determined through a call to the scroll element.
        /// </summary>
        private Point GetScrollOrigin()
        {
            if (Element != null)
                return Element.GetScrollOrigin();

            return Point.Empty;
        }

        /// <summary>
        /// Hit tests the currect mouse position against the hot content.
        /// </summary>
        /// <returns>The hit test result</returns>
        protected Element HitTest()
        {
            var pt = PointToClient(Control.MousePosition);
            return HitTest(pt);
        }


        /// <summary>
        /// Hit tests the specified position against the hot content.
        /// </summary>
        /// <param name="pt">The specified position to perform a hit test at.</param>
        /// <returns>The hit test result</returns>
        protected Element HitTest(Point pt)
        {
            if (Element == null)
                return null;

            return Element.HitTest(pt);
        }

        #endregion

        #region Cursor

        /// <summary>
        /// Gets or sets the cursor that is displayed when the mouse pointer is over the control.
        /// </summary>
        /// <remarks>
        /// <para>Specify a cursor when you want the pointer to look different in your control than it does elsewhere, or to visually identify the edge of a control. Set the Cursor property if your control has special behavior. For example, the UpDown control has two states, up and down, and therefore maintains two different cursors</para>
        /// <para>The default property value depends on the type of the control and several possible external factors. The Control class initializes this property to Default (System.Windows.Forms.Cursors.Default). Several controls, such as the TextBox, RichTextBox, and NotifyIcon, override this behavior and set the property to IBeam or one of the other cursors. Also, your implementation of the derived control class can change the value assigned to this property. </para>
        /// <para>Because cursors are resources of the operating system, you should not normally dispose of them in your code.</para></remarks>
        public override Cursor Cursor
        {
            get { return base.Cursor; }
            set
            {
                // The cursor set by the caller is kept as the fallback when no hovered element
                // asks for its own cursor.
                _baseCursor = value;
                if (value != base.Cursor)
                    base.Cursor = value;
            }
        }

        /// <summary>
        /// Checks the mouse current position;
        /// updates the <see cref="Cursor"/> accordingly.
        /// </summary>
        private void UpdateCursor()
        {
            Cursor cursor = null;

            // The nearest ancestor of the hover element that defines a cursor wins. If none does,
            // the fallback cursor is used.
            for (Element e = _hoverElement; e != null; e = e.Parent)
            {
                if (e.RenderStyle.Cursor != null)
                {
                    cursor = e.RenderStyle.Cursor;
                    break;
                }
            }

            if (Cursor != cursor)
            {
                if (cursor == null)
                    cursor = _baseCursor;

                base.Cursor = cursor;
            }
        }
        #endregion

        #region SuperTooltip

        private C1.Win.SuperTooltip.C1SuperTooltipBase _superTooltip;

        /// <summary>
        /// Gets or sets the external instance of <see cref="C1SuperTooltip"/> class used to display tooltips for inner elements.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("XView.SuperTooltip", "The external instance of C1SuperTooltip class used to display tooltips for inner elements.")]
        [TypeConverter(typeof(SuperTooltipConverter))]
        [DefaultValue((string)null)]
        protected C1.Win.SuperTooltip.C1SuperTooltipBase SuperTooltip
        {
            get { return _superTooltip; }
            set
            {
                if (_superTooltip != value)
                {
                    // When an external tooltip is swapped, existing tooltips move from the old
                    // effective tooltip to the new one. The inner tooltip is used whenever the
                    // external one is null.
                    var oldTooltip = _superTooltip ?? InnerTooltip;
                    _superTooltip = value;
                    var newTooltip = _superTooltip ?? InnerTooltip;

                    if (ShowToolTips)
                        oldTooltip.TransferTooltips(this, newTooltip);
                }
            }
        }

        /// <summary>
        /// Gets the internal instance of <see cref="C1SuperTooltip"/> class used to display tooltips for inner elements.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected C1.Win.SuperTooltip.C1SuperTooltipBase InnerTooltip
        {
            get
            {
                if (_innerTooltip == null)
                {
                    _innerTooltip = new C1.Win.SuperTooltip.C1SuperTooltipBase();
                    _innerTooltip.RoundedCorners = true;
                    _innerTooltip.BackgroundGradient = C1.Win.SuperTooltip.BackgroundGradient.Automatic;
                }
                return _innerTooltip;
            }
        }

        /// <summary>
        /// Gets the effective instance of <see cref="C1SuperTooltip"/> class used to display tooltips.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected C1.Win.SuperTooltip.C1SuperTooltipBase EffectiveTooltip
        {
            get { return _superTooltip ?? InnerTooltip; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether inner tooltips are shown or not
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(false)]
        protected bool ShowToolTips
        {
            get { return _toolTips; }
            set
            {
                if (_toolTips != value)
                {
                    _toolTips = value;

                    if (!value)
                    {
                        if (_superTooltip != null)
                            _superTooltip.RemoveTooltipsForView(this);
                        else if (_innerTooltip != null)
                            _innerTooltip.RemoveTooltipsForView(this);
                    }
                }
            }

        }

        /// <summary>
        /// Sets the tooltip to be displayed for the specified element.
        /// </summary> 
        /// <param name="control">The <see cref="Control"/> to associate the tooltip with.</param>
        /// <param name="text">The tooltip to display for the element.</param>
        protected void SetToolTip(System.Windows.Forms.Control control, string text)
        {
            InnerTooltip.SetToolTipInt(control, text);
        }

        /// <summary>
        /// Gets the tooltip associated with the element.
        /// </summary> 
        /// <param name="control">The <see cref="Control"/> to associate the tooltip with.</param>
        protected string GetToolTip(System.Windows.Forms.Control control)
        {
            return InnerTooltip.GetToolTipInt(control);
        }

        /// <summary>
        /// Called when a mouse enters or leaves an element
        /// </summary>
        protected void UpdateToolTip()
        {
            var tooltip = _superTooltip ?? _innerTooltip;
            
            if (ShowToolTips)
            {
                // Tooltip text is not changed while the tooltip is in tracking mode.
                if (tooltip == null || !tooltip.TrackingMode)
                {
                    string text = string.Empty;

                    // The text comes from the nearest ancestor with non-empty tooltip text. A null
                    // result is treated as empty.
                    for (var e = this.HoveredElement; e != null; e = e.Parent)
                    {
                        if (e is IToolTipElement tipele)
                        {
                            text = tipele.ToolTipText;
                            if (!string.IsNullOrEmpty(text))
                                break;
                        }
                    }

                    if (text == null)
                        text = string.Empty;

                    string otherText = tooltip != null
                        ? tooltip.GetToolTipInt(this)
                        : string.Empty;

                    // The tooltip is updated only on change. The inner tooltip is created here
                    // only when there is new text to set.
                    if (text != otherText)
                    {
                        if (tooltip == null)
                            tooltip = InnerTooltip;
                        tooltip.SetToolTipInt(this, text);
                    }
                }
            }
        }


        protected void HideToolTip()
        {
            var tooltip = _superTooltip ?? _innerTooltip;

            if (tooltip != null)
                tooltip.Hide();
        }

        private void DisposeToolTip()
        {
            // Only the inner tooltip is owned and disposed here. An external SuperTooltip is left
            // to its owner.
            if (_innerTooltip != null)
            {
                _innerTooltip.RemoveAll();
                _innerTooltip.Dispose();
                _innerTooltip = null;
            }
        }

        #endregion

        #region IView memebers

        bool IView.HandleElementFocus
        {
            get { return HandleElementFocus; }
            set { HandleElementFocus = value; }
        }

        Element IView.FocusedElement
        {
            get { return _focusedElement; }
        }

        bool IView.Focus(Element a)
        {
            return Focus(a);
        }

        Element IView.Element
        {
            get { return Element; }
            set { Element = value; }
        }

        Rectangle IView.GetBounds(Element a)
        {
            return GetBounds(a, false, false);
        }

        Rectangle IView.GetBounds(Element a, bool b, bool c)
        {
            return GetBounds(a, b, c);
        }

        void IView.CheckHover()
        {
            CheckHover();
        }

        void IView.ResetDisabledElement()
        {
            // Hover references to elements that have become disabled are cleared without raising
            // leave events.
            if (HoveredElement != null && !HoveredElement.Enabled)
                HoveredElement = null;

            if (_hoverElement != null && !_hoverElement.Enabled)
                _hoverElement = null;
        }

        bool IView.IsInputKey(Control a, Keys b)
        {
            return IsInputKey(b);
        }

        Element IView.HitTest()
        {
            return HitTest();
        }

        void IView.Invalidate(Element a)
        {
            Invalidate(a);
        }

        void IView.Update()
        {
            Update();
        }

        int IView.LogicalToDeviceUnits(int a)
        {
            return LogicalToDeviceUnits(a);
        }

        #endregion
    }
}
