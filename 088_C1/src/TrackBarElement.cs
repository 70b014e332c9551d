    /// <summary>
    /// Draws and drives a ribbon track bar bound to a TrackBarItem model, reached through Model.
    /// Initialize builds a dock panel holding a minus repeat button on the left, a plus repeat
    /// button on the right and a slider filling the rest, with the thumb as the slider's only
    /// child; these fields stay null until Initialize runs. Values change by two routes: the
    /// buttons step along the StepFrequency grid, and a press or drag on the slider or thumb maps
    /// the pointer position to a value. Each route writes Model.Value and raises Scroll only when
    /// the value actually changes. Render places the thumb by turning the value into the slider's
    /// left padding and then draws tick marks. Colours come from the status-bar palette when
    /// IsLabelHidden is set and from the ribbon palette otherwise.
    /// </summary>
    internal class TrackBarElement : C1.Win.Ribbon.XRibbonElement
    {
        private C1.Framework.DockPanel innerPanel;
        private RepeatButton minusButton;
        private RepeatButton plusButton;
        private TrackBarElement.TrackBarSlider2 slider;
        private TrackBarElement.TrackBarThumb2 thumb;
        internal TrackBarElement(C1.Win.Ribbon.IRibbonItem item) : base(item)
        {
            IsDropDownAllowed = true;
            SetSuppressed(true, false);
        }

        /// <summary>
        /// Both repeat buttons start with a delay of 500 and an interval of 150; RepeatDelay and
        /// RepeatInterval later change the pair together.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            innerPanel = new C1.Framework.DockPanel();
            minusButton = new RepeatButton(this, "Minus");
            minusButton.Click += new System.EventHandler(OnMinusClick);
            // The a event of each button is routed to OnButtonMouseUp, which passes the mouse
            // arguments on to the model's RaiseMouseUp.
            minusButton.a += new System.Windows.Forms.MouseEventHandler(OnButtonMouseUp);
            minusButton.Delay = 500;
            minusButton.Interval = 150;
            plusButton = new RepeatButton(this, "Plus");
            plusButton.Click += new System.EventHandler(OnPlusClick);
            plusButton.a += new System.Windows.Forms.MouseEventHandler(OnButtonMouseUp);
            plusButton.Delay = 500;
            plusButton.Interval = 150;
            slider = new TrackBarElement.TrackBarSlider2(this);
            thumb = new TrackBarElement.TrackBarThumb2(this);
            Children.Add(innerPanel);
            innerPanel.AddChild(minusButton, System.Windows.Forms.DockStyle.Left);
            innerPanel.AddChild(plusButton, System.Windows.Forms.DockStyle.Right);
            innerPanel.AddChild(slider, System.Windows.Forms.DockStyle.Fill);
            // The thumb lives inside the slider, so its horizontal position comes from the
            // slider's left padding, which Render writes.
            slider.Children.Add(thumb);
        }

        internal override bool IsContextMenuHost
        {
            get
            {
                return true;
            }
        }

        internal int RepeatDelay
        {
            get
            {
                // The getter reads only the plus button, while the setter keeps both buttons
                // equal, so either button would report the same value.
                return plusButton.Delay;
            }

            set
            {
                minusButton.Delay = value;
                plusButton.Delay = value;
            }
        }

        internal int RepeatInterval
        {
            get
            {
                return plusButton.Interval;
            }

            set
            {
                minusButton.Interval = value;
                plusButton.Interval = value;
            }
        }

        // these properties exposed to trackbar item
        internal int LogicalWidth
        {
            get
            {
                return logicalWidth;
            }

            set
            {
                // The logical width is kept so RescaleConstantsForDpi can convert it again at a
                // new DPI; the device-unit width goes straight to the inner panel.
                logicalWidth = value;
                innerPanel.Width = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(value);
                // Until ApplyStyleRecursive has assigned the button styles there is nothing to
                // inflate, so the button widths are left for styling to set.
                if (minusButton.Style != null)
                {
                    RibbonThemeStyle styleset = ControlStyle;
                    System.Drawing.Size glyphsize = styleset.GlyphSet.GetSize(C1.Win.Ribbon.StyleGlyph.MinusButton);
                    minusButton.Width = minusButton.Style.InflateWidth(glyphsize.Width);
                    minusButton.SetFlags(ElementFlags.AutoHeight, true);

                    glyphsize = styleset.GlyphSet.GetSize(C1.Win.Ribbon.StyleGlyph.PlusButton);
                    plusButton.Width = plusButton.Style.InflateWidth(glyphsize.Width);
                    plusButton.SetFlags(ElementFlags.AutoHeight, true);
                }
            }
        }

        /// <summary>
        /// -1 means no width was ever set, and in that case RescaleConstantsForDpi leaves the inner
        /// panel alone.
        /// </summary>
        private int logicalWidth = -1;

        private TrackBarElement.TrackBarSlider2 SliderElement
        {
            get
            {
                return slider;
            }
        }

        private TrackBarElement.TrackBarThumb2 ThumbElement
        {
            get
            {
                return thumb;
            }
        }

        /// <summary>
        /// Supplies dynamic style for the four parts and returns true for them, false for any other
        /// element. Every branch picks a colour in the same order: disabled first, then pressed,
        /// then hot, then normal. The status-bar palette is used when IsLabelHidden is set, and the
        /// ribbon palette otherwise.
        /// </summary>
        protected override bool UpdateStyle(C1.Framework.DynamicStyle style, C1.Framework.Element element)
        {
            RibbonThemeStyle styleset = ((C1.Win.Ribbon.XStyleSet)style.Owner).RibbonStyle;
            C1.Win.Ribbon.StyleGlyph glyph = C1.Win.Ribbon.StyleGlyph.None;
            if (element == minusButton)
            {
                glyph = C1.Win.Ribbon.StyleGlyph.MinusButton;
            }
            else
            {
                if (element == plusButton)
                {
                    glyph = C1.Win.Ribbon.StyleGlyph.PlusButton;
                }
            }

            C1.Win.Ribbon.StyleColor sc;
            // The minus and plus buttons get their glyph image tinted with the chosen colour, and
            // the style's right-to-left setting is passed along.
            if (glyph != C1.Win.Ribbon.StyleGlyph.None)
            {
                if (IsLabelHidden)
                {
                    if (!element.IsEnabled)
                    {
                        sc = C1.Win.Ribbon.StyleColor.StatusTrackBarDisabledGlyph;
                    }
                    else
                    {
                        if (element.IsPressed)
                        {
                            sc = C1.Win.Ribbon.StyleColor.StatusTrackBarPressedGlyph;
                        }
                        else
                        {
                            if (element.IsHot)
                            {
                                sc = C1.Win.Ribbon.StyleColor.StatusTrackBarHotGlyph;
                            }
                            else
                            {
                                sc = C1.Win.Ribbon.StyleColor.StatusTrackBarGlyph;
                            }
                        }
                    }
                }
                else
                {
                    if (!element.IsEnabled)
                    {
                        sc = C1.Win.Ribbon.StyleColor.RibbonTrackBarDisabledGlyph;
                    }
                    else
                    {
                        if (element.IsPressed)
                        {
                            sc = C1.Win.Ribbon.StyleColor.RibbonTrackBarPressedGlyph;
                        }
                        else
                        {
                            if (element.IsHot)
                            {
                                sc = C1.Win.Ribbon.StyleColor.RibbonTrackBarHotGlyph;
                            }
                            else
                            {
                                sc = C1.Win.Ribbon.StyleColor.RibbonTrackBarGlyph;
                            }
                        }
                    }
                }

                style.BackImage = styleset.GlyphSet.GetColored(glyph, styleset.ColorSet[sc], style.RightToLeft);
                return true;
            }

            // The thumb differs from the buttons: its disabled check uses the whole track bar's
            // IsEnabled, and its hot check uses the slider's IsHot, so it looks hot whenever the
            // pointer is anywhere over the slider.
            if (element == thumb)
            {
                if (IsLabelHidden)
                {
                    if (!IsEnabled)
                    {
                        sc = C1.Win.Ribbon.StyleColor.StatusTrackBarDisabledGlyph;
                    }
                    else
                    {
                        if (thumb.IsPressed)
                        {
                            sc = C1.Win.Ribbon.StyleColor.StatusTrackBarPressedGlyph;
                        }
                        else
                        {
                            if (slider.IsHot)
                            {
                                sc = C1.Win.Ribbon.StyleColor.StatusTrackBarHotGlyph;
                            }
                            else
                            {
                                sc = C1.Win.Ribbon.StyleColor.StatusTrackBarGlyph;
                            }
                        }
                    }
                }
                else
                {
                    if (!IsEnabled)
                    {
                        sc = C1.Win.Ribbon.StyleColor.RibbonTrackBarDisabledGlyph;
                    }
                    else
                    {
                        if (thumb.IsPressed)
                        {
                            sc = C1.Win.Ribbon.StyleColor.RibbonTrackBarPressedGlyph;
                        }
                        else
                        {
                            if (slider.IsHot)
                            {
                                sc = C1.Win.Ribbon.StyleColor.RibbonTrackBarHotGlyph;
                            }
                            else
                            {
                                sc = C1.Win.Ribbon.StyleColor.RibbonTrackBarGlyph;
                            }
                        }
                    }
                }

                style.BackBrushProvider = styleset.ColorSet.GetBrushProvider(sc);
                return true;
            }

            if (element == slider)
            {
                int h = slider.Height;
                // The top and bottom borders take all but one pixel of the slider height. For h =
                // 9 they are 4 and 4, and for h = 10 they are 4 and 5.
                style.Border = new C1.Framework.Thickness(0, h - (h >> 1) - 1, 0, (h >> 1));
                if (IsLabelHidden)
                {
                    if (!slider.IsEnabled)
                    {
                        sc = C1.Win.Ribbon.StyleColor.StatusTrackBarDisabled;
                    }
                    else
                    {
                        sc = C1.Win.Ribbon.StyleColor.StatusTrackBar;
                    }
                }
                else
                {
                    if (!slider.IsEnabled)
                    {
                        sc = C1.Win.Ribbon.StyleColor.RibbonTrackBarDisabled;
                    }
                    else
                    {
                        sc = C1.Win.Ribbon.StyleColor.RibbonTrackBar;
                    }
                }

                style.BackBrushProvider = styleset.ColorSet.GetBrushProvider(sc);
                return true;
            }

            return false;
        }

        internal override void ApplyStyleRecursive(C1.Win.Ribbon.XStyleSet styles)
        {
            RibbonThemeStyle styleset = styles.RibbonStyle;
            AutoWidth = true;
            // In a compact menu, a track bar that is not suppressed collapses to zero width and
            // skips all further styling.
            if (ShowsCompactMenu && !IsSuppressed)
            {
                Width = 0;
                return;
            }

            // The first element in the status bar takes the status bar height and hides its label,
            // which switches every colour choice in this class to the status palette. Elsewhere,
            // the height depends on whether a menu owner hosts it.
            if (IsFirstInStatusBar)
            {
                Height = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(styleset.ConstSet[C1.Win.Ribbon.StyleConst.StatusBarHeight]);
                IsLabelHidden = true;
            }
            else
            {
                Height = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(styleset.ConstSet[IsInMenuOwner ? C1.Win.Ribbon.StyleConst.StatusTrackBarHeight : C1.Win.Ribbon.StyleConst.RibbonTrackBarHeight]);
                IsLabelHidden = false;
            }

            minusButton.Style = styles[C1.Win.Ribbon.XElementStyles.TrackBarButton];
            System.Drawing.Size glyphsize = styleset.GlyphSet.GetSize(C1.Win.Ribbon.StyleGlyph.MinusButton);
            // Each button is as wide as its glyph after the style's InflateWidth, and its height
            // follows layout through AutoHeight.
            minusButton.Width = minusButton.Style.InflateWidth(glyphsize.Width);
            minusButton.SetFlags(ElementFlags.AutoHeight, true);

            plusButton.Style = styles[C1.Win.Ribbon.XElementStyles.TrackBarButton];
            glyphsize = styleset.GlyphSet.GetSize(C1.Win.Ribbon.StyleGlyph.PlusButton);
            plusButton.Width = plusButton.Style.InflateWidth(glyphsize.Width);
            plusButton.SetFlags(ElementFlags.AutoHeight, true);
            if (IsInStatusBar)
            {
                // In the status bar the spread style is centred vertically, and its padding and
                // margins are added so the constant height remains for the content.
                Style = styles[C1.Win.Ribbon.XCommonStyles.SpreadContents].Clone();
                Style.VerticalAlignment = C1.Framework.Alignment.Center;
                Height += Style.Padding.Height + Style.Margins.Height;
            }
            else
            {
                Style = styles[C1.Win.Ribbon.XElementStyles.TrackBarOuter];
            }

            innerPanel.Style = styles[C1.Win.Ribbon.XElementStyles.TrackBarInner];
            slider.Style = styles[C1.Win.Ribbon.XElementStyles.TrackBarSlider].Clone();
            thumb.Style = styles[C1.Win.Ribbon.XElementStyles.TrackBarThumb];
            // The thumb size comes from two logical theme constants converted to device units.
            thumb.Size = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(new System.Drawing.Size(styleset.ConstSet[C1.Win.Ribbon.StyleConst.TrackBarThumbWidth], styleset.ConstSet[C1.Win.Ribbon.StyleConst.TrackBarThumbHeight]));
        }

        // this is for TickMarks
        public override void Render(System.Drawing.Graphics graphics, System.Drawing.Rectangle clip)
        {
            TrackBarItem model = Model;
            int range = model.Maximum - model.Minimum;
            // The offset maps the value linearly onto the distance the thumb can travel: the inner
            // panel width less its margins, both buttons and the thumb itself. With a panel 120
            // wide, no margins, buttons 16 wide, a thumb 10 wide, Minimum 0, Maximum 100 and Value
            // 50, scale is 78 and offset is 39.
            double scale = innerPanel.Width - innerPanel.Style.Margins.Width - minusButton.Width - plusButton.Width - thumb.Width;
            int offset = (int)(((model.Value - model.Minimum) * scale) / range);

            bool rightToLeft = IsRightToLeft;
            C1.Framework.Style style = slider.Style;
            if (style != null)
            {
                // Layout is redone only when the offset has changed. It starts from the topmost
                // ancestor, reached by walking Parent, so the whole tree reflects the new thumb
                // position before drawing.
                if (style.Padding.Left != offset)
                {
                    style.Padding = new C1.Framework.Thickness(offset, 0, 0, 0);
                    SetDirty();
                    C1.Framework.Element root = this;
                    while (root.Parent != null)
                    {
                        root = root.Parent;
                    }

                    root.Layout(graphics);
                }
            }

            base.Render(graphics, clip);
            // Ticks are drawn only for a positive frequency smaller than the range, and only when
            // the control is an XView that can report element bounds.
            if (model.TickFrequency > 0 && model.TickFrequency < model.Maximum - model.Minimum)
            {
                C1.Framework.XView view = RibbonItem.RibbonControl as C1.Framework.XView;
                if (view == null)
                {
                    return;
                }

                System.Drawing.Rectangle thumbBounds = view.GetBounds(thumb);
                System.Drawing.Rectangle sliderBounds = view.GetBounds(slider);
                int halfThumb = thumbBounds.Width / 2;
                int thumbCenterY = thumbBounds.Height / 2 + thumbBounds.Y;
                // Gives pixels per unit over the slider width less half a thumb at each end, so
                // the first tick lines up with the thumb centre at Minimum and the last with the
                // thumb centre at Maximum.
                scale = (double)(sliderBounds.Width - halfThumb - halfThumb) / range;
                int tick = 0;
                // With the label hidden, the first and last ticks are dropped: ticks start one
                // frequency in and stop one frequency short. For Minimum 0, Maximum 100 and
                // frequency 25, this draws ticks at 25, 50 and 75 instead of 0 through 100.
                if (IsLabelHidden)
                {
                    tick = model.TickFrequency;
                    range -= model.TickFrequency;
                }

                RibbonThemeStyle theme = ControlStyle;
                int tickWidth = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(theme.ConstSet[C1.Win.Ribbon.StyleConst.TrackBarTickWidth]);
                int tickHeight = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(theme.ConstSet[C1.Win.Ribbon.StyleConst.TrackBarTickHeight]);
                int tickTop = (sliderBounds.Height - tickHeight) / 2 + sliderBounds.Y;
                // All ticks are skipped when the spacing between them in pixels is no wider than
                // one tick.
                if ((int)(scale * model.TickFrequency) > tickWidth)
                {
                    int tickX;
                    while (range >= tick)
                    {
                        tickX = halfThumb + (int)(scale * tick);
                        // Right-to-left measures from the slider's right edge, and the tick is
                        // then shifted left by half its width to centre it.
                        tickX = rightToLeft ? sliderBounds.Right - tickX : sliderBounds.X + tickX;
                        tickX -= tickWidth >> 1;
                        // A tick whose left or right edge falls inside the thumb, at the thumb's
                        // vertical centre, is not drawn, so ticks do not show through the thumb.
                        if (!thumbBounds.Contains(tickX, thumbCenterY) && !thumbBounds.Contains(tickX + tickWidth - 1, thumbCenterY))
                        {
                            C1.Win.Ribbon.StyleColor tickColor;
                            if (IsLabelHidden)
                            {
                                if (!slider.IsEnabled)
                                {
                                    tickColor = C1.Win.Ribbon.StyleColor.StatusTrackBarDisabled;
                                }
                                else
                                {
                                    tickColor = C1.Win.Ribbon.StyleColor.StatusTrackBar;
                                }
                            }
                            else
                            {
                                if (!slider.IsEnabled)
                                {
                                    tickColor = C1.Win.Ribbon.StyleColor.RibbonTrackBarDisabled;
                                }
                                else
                                {
                                    tickColor = C1.Win.Ribbon.StyleColor.RibbonTrackBar;
                                }
                            }

                            graphics.FillRectangle(theme.ColorSet.GetBrush(tickColor), tickX, tickTop, tickWidth, tickHeight);
                        }

                        tick += model.TickFrequency;
                    }
                }
            }
        }

        public override C1.Framework.Element HitTest(System.Drawing.Point point)
        {
            // While not hot and outside design mode, the track bar reports no hit if the
            // application lacks focus or any mouse button is down, so it cannot become hot in
            // those cases. Once hot, it hit-tests normally.
            if (!IsHot && !IsInDesignMode())
            {
                if (!C1.Framework.Element.ApplicationHasFocus(false) || System.Windows.Forms.Control.MouseButtons != System.Windows.Forms.MouseButtons.None)
                {
                    return null;
                }
            }

            return base.HitTest(point);
        }

        protected override void OnStateChanged(C1.Framework.Element.ElementFlags flags)
        {
            base.OnStateChanged(flags);
            // True only when IsHot differs from the Hot bit in flags, the same test the other
            // elements use.
            if (IsHot ^ (flags & ElementFlags.Hot) == ElementFlags.Hot)
            {
                UpdateHotState();
            }
        }

        protected override void RescaleConstantsForDpi(int oldDpi, int newDpi)
        {
            base.RescaleConstantsForDpi(oldDpi, newDpi);
            // Reapplies a width set through LogicalWidth at the new DPI, and recomputes the button
            // widths once styles exist.
            if (LogicalWidth > -1)
            {
                innerPanel.Width = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(logicalWidth);
                if (minusButton.Style != null)
                {
                    RibbonThemeStyle styleset = ControlStyle;
                    System.Drawing.Size glyphsize = styleset.GlyphSet.GetSize(C1.Win.Ribbon.StyleGlyph.MinusButton);
                    minusButton.Width = minusButton.Style.InflateWidth(glyphsize.Width);
                    minusButton.SetFlags(ElementFlags.AutoHeight, true);

                    glyphsize = styleset.GlyphSet.GetSize(C1.Win.Ribbon.StyleGlyph.PlusButton);
                    plusButton.Width = plusButton.Style.InflateWidth(glyphsize.Width);
                    plusButton.SetFlags(ElementFlags.AutoHeight, true);
                }
            }
        }
        internal TrackBarItem Model
        {
            get
            {
                // RibbonItem is cast to TrackBarItem on every access, so this element works only
                // with that item type.
                return (TrackBarItem)RibbonItem;
            }
        }

        private void OnButtonMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            Model.RaiseMouseUp(e);
        }

        private void OnPlusClick(object sender, System.EventArgs e)
        {
            TrackBarItem model = this.Model;
            // When RaisePlusClick returns true, the default step is skipped.
            if (model.RaisePlusClick())
            {
                return;
            }

            // Moves to the next multiple of StepFrequency above Minimum. With Minimum 0, step 10
            // and Value 37 this gives 40, and from 40 it gives 50. The result is clamped to
            // Maximum, and nothing is raised if the value is already there.
            int value = ((model.Value - model.Minimum) / model.StepFrequency + 1) * model.StepFrequency + model.Minimum;
            if (value > model.Maximum)
            {
                value = model.Maximum;
            }

            if (model.Value != value)
            {
                model.Value = value;
                model.RaiseScroll();
            }
        }

        private void OnMinusClick(object sender, System.EventArgs e)
        {
            TrackBarItem model = this.Model;
            if (model.RaiseMinusClick())
            {
                return;
            }

            // Moves to the previous step. From 37, with step 10 and Minimum 0, the quotient is 3,
            // giving 30. From 40 the quotient 4 lands exactly on the value, so it drops to 3 and
            // also gives 30.
            int value = (model.Value - model.Minimum) / model.StepFrequency;
            if (value * model.StepFrequency + model.Minimum == model.Value)
            {
                value--;
            }

            value = value * model.StepFrequency + model.Minimum;
            // A step below Minimum is ignored rather than clamped, so from Minimum 0 the computed
            // -10 leaves the value unchanged.
            if (value >= model.Minimum && model.Value != value)
            {
                model.Value = value;
                model.RaiseScroll();
            }
        }
        /// <summary>
        /// The draggable thumb. A left-button move drags the value through the slider's
        /// SetValueFromPoint, and a left release raises the model's mouse-up. Hover entry is
        /// ignored while the slider has a press in progress.
        /// </summary>
        private class TrackBarThumb2 : C1.Framework.Element
        {
            private TrackBarElement owner;
            private bool suppressHover;
            internal TrackBarThumb2(TrackBarElement owner)
            {
                this.owner = owner;
                HitTestable = true;
            }

            internal void SetSuppressHover(bool suppress)
            {
                suppressHover = suppress;
            }

            public override void OnMouseEnterHover(System.EventArgs e)
            {
                if (!suppressHover)
                {
                    base.OnMouseEnterHover(e);
                }
            }

            public override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
            {
                base.OnMouseMove(e);
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    owner.SliderElement.SetValueFromPoint(e.X, e.Y);
                }
            }

            public override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
            {
                base.OnMouseUp(e);
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    owner.Model.RaiseMouseUp(e);
                }
            }

            public override void OnMouseEnter(System.EventArgs e)
            {
                // Enter and leave set hot directly, regardless of suppressHover, which gates only
                // OnMouseEnterHover.
                IsHot = true;
            }

            public override void OnMouseLeave(System.EventArgs e)
            {
                IsHot = false;
            }
        }
        /// <summary>
        /// The track the thumb sits in. A left press jumps the value to the pointer and suppresses
        /// thumb hover until the left release or loss of capture, and the slider's hot state is
        /// mirrored onto the thumb.
        /// </summary>
        private class TrackBarSlider2 : C1.Framework.RowPanel
        {
            private TrackBarElement owner;
            internal TrackBarSlider2(TrackBarElement owner)
            {
                this.owner = owner;
                HitTestable = true;
            }

            public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
            {
                base.OnMouseDown(e);
                if (e.Button != System.Windows.Forms.MouseButtons.Left)
                {
                    return;
                }

                owner.GetForegroundWindow();
                owner.ThumbElement.SetSuppressHover(true);
                SetValueFromPoint(e.X, e.Y);
            }

            public override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
            {
                // Hover suppression is lifted before the base release handling runs.
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    owner.ThumbElement.SetSuppressHover(false);
                }

                base.OnMouseUp(e);
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    owner.Model.RaiseMouseUp(e);
                }
            }

            public override void OnMouseLostCapture(System.Windows.Forms.MouseEventArgs e)
            {
                owner.ThumbElement.SetSuppressHover(false);
                base.OnMouseLostCapture(e);
            }

            protected override void OnStateChanged(C1.Framework.Element.ElementFlags flags)
            {
                base.OnStateChanged(flags);
                if (IsHot ^ (flags & ElementFlags.Hot) == ElementFlags.Hot)
                {
                    owner.ThumbElement.IsHot = IsHot;
                }
            }

            protected override void LayoutChildren(System.Drawing.Graphics graphics)
            {
                // AutoWidth is switched off only while the children are laid out, and is turned
                // back on afterwards.
                SetFlags(ElementFlags.AutoWidth, false);
                base.LayoutChildren(graphics);
                SetFlags(ElementFlags.AutoWidth, true);
            }

            /// <summary>
            /// Maps a point to a value. x and y are compared with bounds from the view, so they
            /// must be in the view's coordinates. A point outside the slider changes nothing, so
            /// dragging past either end stops updating.
            /// </summary>
            internal void SetValueFromPoint(int x, int y)
            {
                C1.Framework.XView view = owner.RibbonItem.RibbonControl as C1.Framework.XView;
                if (view != null)
                {
                    System.Drawing.Rectangle bounds = view.GetBounds(this);
                    if (bounds.Contains(x, y))
                    {
                        System.Drawing.Rectangle thumbBounds = view.GetBounds(owner.ThumbElement);
                        int halfThumb = thumbBounds.Width / 2;
                        // The usable width excludes half a thumb at each end. For a slider at x
                        // 100, 110 wide, with a thumb 10 wide, the usable width is 100. A pointer
                        // at x 155 then gives a ratio of 0.5, which for Minimum 0 and Maximum 200
                        // yields 100.
                        double ratio = bounds.Width - halfThumb - halfThumb;
                        // If the slider is no wider than the thumb, ratio keeps that zero or
                        // negative width, and the result clamps to Minimum.
                        if (ratio > 0)
                        {
                            if (!owner.IsRightToLeft)
                            {
                                ratio = (double)(x - bounds.X - halfThumb) / ratio;
                            }
                            else
                            {
                                ratio = (double)(bounds.Right - halfThumb - x) / ratio;
                            }
                        }

                        TrackBarItem model = owner.Model;
                        int value = (int)System.Math.Round(ratio * (model.Maximum - model.Minimum));
                        value += model.Minimum;
                        // Points inside the half-thumb margins give ratios below 0 or above 1, and
                        // these clamps keep the value within Minimum and Maximum.
                        if (value < model.Minimum)
                        {
                            value = model.Minimum;
                        }

                        if (value > model.Maximum)
                        {
                            value = model.Maximum;
                        }

                        if (model.Value != value)
                        {
                            model.Value = value;
                            model.RaiseScroll();
                        }
                    }
                }
            }
        }
    }
