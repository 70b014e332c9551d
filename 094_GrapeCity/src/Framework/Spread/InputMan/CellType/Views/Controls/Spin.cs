
/*
 * A two-button spinner control: an up and a down child button fill its area and turn their clicks
 * into SpinUp and SpinDown events, which are kept in the base Events handler list. Both buttons
 * are created lazily on first access, and the constructor forces that creation. Each layout pass
 * splits the area in half, vertically or horizontally depending on SpinButtonOrientation. Hover is
 * shared under two themes: entering either button highlights both, and leaving clears both. Each
 * button paints itself through a SpinRender built for the owner's orientation. Accessibility
 * exposes the two buttons as named children.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal class Spin : Control
    {
        /// <summary>
        /// Keys for the two events in the Events handler list; every Spin instance files its
        /// handlers under these shared static keys.
        /// </summary>
        private static object EventSpinUp = new object();
        private static object EventSpinDown = new object();

        /// <summary>
        /// Accessibility wrapper that reports the control as a spin button with exactly two
        /// children.
        /// </summary>
        internal class SpinAccessibleObject : Control.FrameworkControlAccessibleObject
        {
            public SpinAccessibleObject(Control owner)
                : base(owner)
            {
            }

            private Spin SpinOwner
            {
                get
                {
                    return this.Owner as Spin;
                }
            }

            public override AccessibleRole Role
            {
                get
                {
                    return AccessibleRole.SpinButton;
                }
            }

            /// <summary>
            /// Index 0 maps to the up button and index 1 to the down button, and any other index
            /// returns null. On every call, the child's Name is rewritten to the owner's Name plus
            /// a suffix, so a control named "Qty" yields "Qty_Up" and "Qty_Down".
            /// </summary>
            protected override System.Windows.Forms.AccessibleObject GetChildCore(int index)
            {
                Control.FrameworkControlAccessibleObject accessibleObject = null;

                if (index == 0)
                {
                    accessibleObject = SpinOwner.UpButton.AccessibilityObject as Control.FrameworkControlAccessibleObject;
                    accessibleObject.Name = string.Format("{0}_{1}", Name, "Up");
                }

                if (index == 1)
                {
                    accessibleObject = SpinOwner.DownButton.AccessibilityObject as Control.FrameworkControlAccessibleObject;
                    accessibleObject.Name = string.Format("{0}_{1}", Name, "Down");
                }

                return accessibleObject;
            }

            /// <summary>
            /// Fixed at two, matching the only indices GetChildCore answers.
            /// </summary>
            public override int GetChildCount()
            {
                return 2;
            }
        }

        /// <summary>
        /// Backing fields for the lazily created buttons; they are read through UpButton and
        /// DownButton, so the Click subscription happens once per button.
        /// </summary>
        Spin.SpinButton _upButton;
        Spin.SpinButton _downButton;

        protected override System.Windows.Forms.AccessibleObject CreateAccessibleInstance()
        {
            return new SpinAccessibleObject(this);
        }

        public event EventHandler SpinUp
        {
            add
            {
                Events.AddHandler(Spin.EventSpinUp, value);
            }
            remove
            {
                Events.RemoveHandler(Spin.EventSpinUp, value);
            }
        }

        public event EventHandler SpinDown
        {
            add
            {
                Events.AddHandler(Spin.EventSpinDown, value);
            }
            remove
            {
                Events.RemoveHandler(Spin.EventSpinDown, value);
            }
        }

        /// <summary>
        /// Creates the button on first access through the overridable factory and subscribes
        /// ButtonClick at that moment. Dispose reads the field instead of this property, so
        /// disposal never creates a button just to dispose it.
        /// </summary>
        protected Spin.SpinButton UpButton
        {
            get
            {
                if (_upButton == null)
                {
                    _upButton = CreateUpButton();
                    _upButton.Click += ButtonClick;
                }

                return _upButton;
            }
        }

        protected Spin.SpinButton DownButton
        {
            get
            {
                if (_downButton == null)
                {
                    _downButton = CreateDownButton();
                    _downButton.Click += ButtonClick;
                }

                return _downButton;
            }
        }

        /// <summary>
        /// Overridable factories; the defaults place up on top pointing up and down on the bottom
        /// pointing down, matching the initial Vertical orientation.
        /// </summary>
        protected virtual Spin.SpinButton CreateUpButton()
        {
            return new Spin.SpinButton(this, SpinButtonAlign.Top, SymbolDirection.Up);
        }

        protected virtual Spin.SpinButton CreateDownButton()
        {
            return new Spin.SpinButton(this, SpinButtonAlign.Bottom, SymbolDirection.Down);
        }

        public Spin()
        {
            // The spinner itself cannot take focus; each SpinButton also turns off Selectable in
            // its own constructor.
            SetStyle(ControlStyles.Selectable, false);
            // Reading UpButton and DownButton here creates both buttons, so later members use them
            // without null checks.
            this.Children.Add(UpButton);
            this.Children.Add(DownButton);
            ResumeLayout(true);

            // Both buttons share the same hover handlers, so hovering either one changes the state
            // of the whole spinner.
            UpButton.MouseIn += OnSpinButtonMouseIn;
            UpButton.MouseOut += OnSpinButtonMouseOut;
            DownButton.MouseIn += OnSpinButtonMouseIn;
            DownButton.MouseOut += OnSpinButtonMouseOut;
        }

        /// <summary>
        /// Click is unsubscribed before each button is disposed, whether disposing is true or
        /// false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_upButton != null)
            {
                _upButton.Click -= ButtonClick;
                _upButton.Dispose();
            }

            if (_downButton != null)
            {
                _downButton.Click -= ButtonClick;
                _downButton.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The buttons are repositioned before the base layout runs. Every layout pass, including
        /// the one PerformLayout triggers after an orientation change, therefore resizes them to
        /// the current Width and Height.
        /// </summary>
        protected override void OnLayout(EventArgs e)
        {
            ResetLayout();
            base.OnLayout(e);
        }

        /// <summary>
        /// Raises the event as if the matching button had been clicked, going through the
        /// overridable OnSpinUp and OnSpinDown.
        /// </summary>
        public void PerformSpinUp()
        {
            OnSpinUp(EventArgs.Empty);
        }

        public void PerformSpinDown()
        {
            OnSpinDown(EventArgs.Empty);
        }

        protected virtual void OnSpinUp(EventArgs e)
        {
            // The handler is null when nobody subscribed, and then nothing is raised.
            EventHandler eventHandler = (EventHandler)Events[EventSpinUp];
            if (eventHandler != null)
                eventHandler(this, e);
        }

        protected virtual void OnSpinDown(EventArgs e)
        {
            EventHandler eventHandler = (EventHandler)Events[EventSpinDown];
            if (eventHandler != null)
                eventHandler(this, e);
        }

        /// <summary>
        /// Vertical gives the up button the top Height/2 and the down button the rest. With Height
        /// 21, up is 10 high and down is 11, and down gets a bottom padding of 1, so both content
        /// areas are 10 high.
        /// </summary>
        protected virtual void ResetLayout()
        {
            if (SpinButtonOrientation == SpinOrientation.Vertical)
            {
                UpButton.Location = new Point(0, 0);
                UpButton.Size = new Size(Width, Height / 2);
                UpButton.Padding = new Padding(0);

                DownButton.Location = new Point(0, UpButton.Height);
                DownButton.Size = new Size(Width, Height - UpButton.Height);
                DownButton.Padding = new Padding(0, 0, 0, DownButton.Height - UpButton.Height);
            }
            else
            {
                // Horizontal puts the down button on the left with Width/2 and the up button on
                // the right with the rest. With Width 21, down is 10, and up is 11 with a right
                // padding of 1.
                DownButton.Location = new Point(0, 0);
                DownButton.Size = new Size(Width / 2, Height);
                DownButton.Padding = new Padding(0);

                UpButton.Location = new Point(DownButton.Width, 0);
                UpButton.Size = new Size(Width - DownButton.Width, Height);
                UpButton.Padding = new Padding(0, 0, UpButton.Width - DownButton.Width, 0);

            }
        }

        /// <summary>
        /// Only ProfessionalUITheme and ActiveFlatUITheme get shared hover; under other themes this
        /// handler does nothing. Hover is added to both buttons only where it is missing, and then
        /// the control repaints.
        /// </summary>
        private void OnSpinButtonMouseIn(object sender, EventArgs e)
        {
            if (this.UITheme is ProfessionalUITheme || this.UITheme is ActiveFlatUITheme)
            {
                if ((UpButton.ButtonState & ButtonState.Hover) != ButtonState.Hover)
                {
                    UpButton.ButtonState |= ButtonState.Hover;
                }
                if ((DownButton.ButtonState & ButtonState.Hover) != ButtonState.Hover)
                {
                    DownButton.ButtonState |= ButtonState.Hover;
                }
                Refresh();
            }
        }

        /// <summary>
        /// XOR clears Hover here only because the preceding test confirms the flag is set; on a
        /// cleared flag, XOR would set it instead.
        /// </summary>
        private void OnSpinButtonMouseOut(object sender, EventArgs e)
        {
            if (this.UITheme is ProfessionalUITheme || this.UITheme is ActiveFlatUITheme)
            {
                if ((UpButton.ButtonState & ButtonState.Hover) == ButtonState.Hover)
                {
                    UpButton.ButtonState ^= ButtonState.Hover;
                }
                if ((DownButton.ButtonState & ButtonState.Hover) == ButtonState.Hover)
                {
                    DownButton.ButtonState ^= ButtonState.Hover;
                }
                Refresh();
            }
        }

        /// <summary>
        /// The sending button is identified by reference; a sender that is neither button is
        /// ignored.
        /// </summary>
        private void ButtonClick(object sender, EventArgs e)
        {
            if (sender == UpButton)
            {
                this.OnSpinUp(EventArgs.Empty);
            }
            else if (sender == DownButton)
            {
                this.OnSpinDown(EventArgs.Empty);
            }
        }

        protected override Size DefaultSize
        {
            get
            {
                // assume the control is square.
                int size = SystemInformation.VerticalScrollBarWidth;
                return new Size(size, size);
            }
        }

        /// <summary>
        /// Setting the color also pushes it to both buttons; the getter reports only the base
        /// value.
        /// </summary>
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;

                UpButton.ForeColor = value;
                DownButton.ForeColor = value;
            }
        }

        /// <summary>
        /// Same propagation as ForeColor: the spinner and both buttons share one back color.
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

                UpButton.BackColor = value;
                DownButton.BackColor = value;
            }
        }

        /// <summary>
        /// Starts Vertical, which matches the Top and Bottom aligns and the Up and Down symbols
        /// given by the default factories.
        /// </summary>
        private SpinOrientation _orientation = SpinOrientation.Vertical;
        
        public GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.SpinOrientation SpinButtonOrientation
        {
            get
            {
                return _orientation;
            }
            set
            {
                // An unchanged value returns early and skips the relayout. A change retargets both
                // buttons' alignment and arrow direction, and then PerformLayout makes ResetLayout
                // re-split the area. Horizontal gives the down button a left arrow and the up
                // button a right arrow.
                if (_orientation == value)
                {
                    return;
                }
                _orientation = value;
                if (value == SpinOrientation.Vertical)
                {
                    UpButton.Align = SpinButtonAlign.Top;
                    DownButton.Align = SpinButtonAlign.Bottom;
                    UpButton.SymbolDirection = SymbolDirection.Up;
                    DownButton.SymbolDirection = SymbolDirection.Down;
                }
                else
                {
                    DownButton.Align = SpinButtonAlign.Left;
                    UpButton.Align = SpinButtonAlign.Right;
                    DownButton.SymbolDirection = SymbolDirection.Left;
                    UpButton.SymbolDirection = SymbolDirection.Right;
                }
                PerformLayout();
            }
        }


        /// <summary>
        /// Left empty, so the spinner draws nothing of its own; the child buttons cover its whole
        /// area and paint themselves.
        /// </summary>
        protected override void OnPaintControl(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
        {
        }

        /// <summary>
        /// Arrow-symbol button that holds a reference to its owning Spin and its alignment. The
        /// owner sets its position, size and padding; the button only draws.
        /// </summary>
        internal class SpinButton : SymbolButton
        {
            internal class SpinButtonAccessibleObject : ButtonBase.ButtonBaseAccessibleObject
            {
                public SpinButtonAccessibleObject(SpinButton owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// Each button is exposed as a push button whose default action is "Press".
                /// </summary>
                public override AccessibleRole Role
                {
                    get
                    {
                        return AccessibleRole.PushButton;
                    }
                }

                public override string DefaultAction
                {
                    get
                    {
                        return "Press";
                    }
                }
            }

            private Spin _owner;
            private SpinButtonAlign _align;

            protected override System.Windows.Forms.AccessibleObject CreateAccessibleInstance()
            {
                return new SpinButtonAccessibleObject(this);
            }

            /// <summary>
            /// The two-argument constructor defaults the arrow direction to Left.
            /// </summary>
            public SpinButton(Spin owner, SpinButtonAlign align)
                : this(owner, align, SymbolDirection.Left)
            {
            }

            public SpinButton(Spin owner, SpinButtonAlign align, SymbolDirection direction)
                : base(Symbols.Arrow, direction)
            {
                _owner = owner;
                _align = align;
                SetStyle(ControlStyles.Selectable, false);
            }

            protected Spin Owner
            {
                get
                {
                    return _owner;
                }
            }

            /// <summary>
            /// Hidden from the designer property grid and from editor listings; the behaviour is
            /// unchanged from the base.
            /// </summary>
            [Browsable(false)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            public override bool UseContentOffset
            {
                get
                {
                    return base.UseContentOffset;
                }
                set
                {
                    base.UseContentOffset = value;
                }
            }

            /// <summary>
            /// Always returns Arrow, so a spin button cannot show another symbol.
            /// </summary>
            public override Symbols Symbol
            {
                get
                {
                    return Symbols.Arrow;
                }
            }

            public SpinButtonAlign Align
            {
                get
                {
                    return _align;
                }
                // An equal value skips the repaint; a change refreshes, because the renderer reads
                // Align on every paint.
                set
                {
                    if (_align == value)
                    {
                        return;
                    }
                    _align = value;
                    Refresh();
                }
            }

            /// <summary>
            /// A new theme and SpinRender are built on every paint. The renderer is created with
            /// Normal state, and only this button's part receives the real state converted from
            /// ButtonState. That part also gets the padding set by ResetLayout and the current
            /// alignment. Comparing against the owner's UpButton decides which part to draw.
            /// </summary>
            protected override void OnPaintControl(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
            {
                ComponentState state = ConvertToComponentState(this.ButtonState);
                Theme theme = this.UITheme.CreateTheme(this);
                Rectangle bounds = ClientRectangle;
                SpinRender spinRender = new SpinRender(theme, ComponentState.Normal, Owner.SpinButtonOrientation);

                SpinRender.SpinButtonRender buttonRender;
                if (this == Owner.UpButton)
                {
                    buttonRender = spinRender.UpButton;
                }
                else
                {
                    buttonRender = spinRender.DownButton;
                }

                buttonRender.State = state;
                buttonRender.Padding = Padding;
                buttonRender.Align = Align;
                try
                {
                    // The direction is mapped by enum member name, for example SymbolDirection.Up
                    // to ThemeDirection.Up. If ThemeDirection has no member with that name, the
                    // exception is swallowed and the renderer's direction is left unchanged.
                    buttonRender.Direction = (ThemeDirection)Enum.Parse(typeof(ThemeDirection), SymbolDirection.ToString());
                }
                catch
                {
                }

                buttonRender.Draw(e.Context.GdiplusGraphics, bounds);
            }
        }
    }
}
