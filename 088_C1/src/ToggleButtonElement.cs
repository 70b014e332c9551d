    /// <summary>
    /// Serves as the clickable inner part of an XRibbonToggleButton, which must be its Parent;
    /// clicks, checked changes and pressed and hot changes are all passed up to that toggle button.
    /// A left press on an enabled, hot element starts tracking. While tracking, hot and pressed
    /// follow the pointer, and on release the click fires only if the pointer is still over the
    /// element. When the element turns hot, it clears the hot state of the other buttons in the
    /// same container. Right-button presses and releases go to the parent's own mouse handling.
    /// </summary>
    internal class ToggleButtonElement : C1.Framework.CheckButtonElement
    {
        /// <summary>
        /// True from a qualifying left press until the next left release or loss of capture.
        /// </summary>
        private bool isTracking;

        public override System.Drawing.Image GetCheckboxImage(System.Windows.Forms.VisualStyles.CheckBoxState state)
        {
            // No checkbox glyph is supplied; both overloads return null.
            return null;
        }

        protected override System.Drawing.Image GetCheckboxImage()
        {
            return null;
        }

        protected override void OnClick()
        {
            ((C1.Win.Ribbon.XRibbonToggleButton)Parent).OnClickInternal();
        }

        protected override void OnCheckedChanged()
        {
            ((C1.Win.Ribbon.XRibbonToggleButton)Parent).OnCheckedChanged();
        }

        public override void OnMouseLeaveHover(System.EventArgs e)
        {
            // Leaving only releases the pressed look. Tracking continues, so moving back over the
            // element during the same press makes it pressed again in OnMouseMove.
            IsPressed = false;
        }

        public override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (isTracking)
            {
                bool over = RibbonHelpers.IsMouseOver(this);
                IsHot = IsPressed = over;
            }
        }

        protected override void OnStateChanged(C1.Framework.Element.ElementFlags flags)
        {
            base.OnStateChanged(flags);

            C1.Win.Ribbon.XRibbonToggleButton prevParent = (C1.Win.Ribbon.XRibbonToggleButton)Parent;
            // The parent's IsPressed is synced and notified only when IsPressed differs from the
            // Pressed bit in flags.
            if (IsPressed ^ (flags & ElementFlags.Pressed) == ElementFlags.Pressed)
            {
                prevParent.IsPressed = IsPressed;
                prevParent.OnPressedChanged();
            }

            if (IsHot ^ (flags & ElementFlags.Hot) == ElementFlags.Hot)
            {
                prevParent.IsHot = IsHot;
                prevParent.UpdateHotState();
                if (IsHot)
                {
                    // If the parent toggle button sits inside a CollapsibleGroupElement, the
                    // search moves up one level, so buttons beside the group and buttons inside it
                    // are both cleared.
                    C1.Framework.Element el = prevParent.Parent;
                    if ((object)el is CollapsibleGroupElement)
                    {
                        el = el.Parent;
                    }

                    foreach (var i in el.Children)
                    {
                        if (i is C1.Win.Ribbon.XRibbonButton)
                        {
                            if (i != prevParent)
                            {
                                ((C1.Win.Ribbon.XRibbonButton)i).Button.IsHot = false;
                            }
                        }
                        else
                        {
                            if (i is C1.Win.Ribbon.XRibbonDropDownBase)
                            {
                                ((C1.Win.Ribbon.XRibbonDropDownBase)i).CheckButton.IsHot = false;
                                if (i is C1.Win.Ribbon.XRibbonSplitButton)
                                {
                                    ((C1.Win.Ribbon.XRibbonSplitButton)i).ButtonElement.IsHot = false;
                                }
                            }
                            else
                            {
                                if (i is CollapsibleGroupElement)
                                {
                                    // Each child of a collapsible group is handled as a toggle
                                    // button, and every one except the current parent loses its
                                    // hot state.
                                    foreach (C1.Win.Ribbon.XRibbonToggleButton ci in ((CollapsibleGroupElement)i).Children)
                                    {
                                        if (ci != prevParent)
                                        {
                                            ci.Button.IsHot = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            C1.Win.Ribbon.XRibbonToggleButton button = (C1.Win.Ribbon.XRibbonToggleButton)Parent;
            // Tracking starts only for a left press while enabled and hot. A right press is
            // forwarded to the parent whether or not the element is enabled.
            if (IsEnabled && IsHot)
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    button.GetForegroundWindow();
                    isTracking = true;
                }

                base.OnMouseDown(e);
            }

            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                button.BeginMouseDown(e);
            }
        }

        public override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            if (!IsEnabled)
            {
                // A release over a disabled element hands hot state to the nearest enabled
                // ancestor found by RibbonHelpers.
                C1.Framework.Element parent = RibbonHelpers.GetEnabledParent(this);
                if (parent != null)
                {
                    parent.IsHot = true;
                }
            }
            else
            {
                if (IsHot && e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    if (isTracking)
                    {
                        // The click fires only if the pointer is still over the element at
                        // release; pressed is cleared either way.
                        if (RibbonHelpers.IsMouseOver(this))
                        {
                            OnClick();
                        }

                        IsPressed = false;
                    }
                }
            }

            // Any left release ends tracking, including one over a disabled element.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                isTracking = false;
            }
            else
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    ((C1.Win.Ribbon.XRibbonElement)Parent).HandleMouseUp(e);
                }
            }
        }

        public override void OnMouseLostCapture(System.Windows.Forms.MouseEventArgs e)
        {
            // Losing capture in the middle of a press cancels it without a click.
            if (isTracking)
            {
                IsPressed = false;
                isTracking = false;
            }
        }
    }
