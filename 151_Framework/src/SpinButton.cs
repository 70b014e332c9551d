/*
 * Builds a two-button spin control: it lays out an up arrow button and a down arrow button over
 * its own area and turns their clicks into SpinUp and SpinDown events. The buttons are created
 * lazily by their properties, added as children in the constructor, and split the area in half
 * stacked or side by side depending on the orientation. Orientation changes re-align the buttons
 * and swap their arrow directions, then trigger layout, which runs ResetLayout. Under the Modern
 * or Gradient theme factories, entering or leaving either button turns the hover state on or off
 * for both buttons together.
 */
using gac = GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Views.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ButtonState = GrapeCity.Framework.Views.Controls.ButtonState;
using ControlStyles = GrapeCity.Framework.Views.Controls.ControlStyles;
using Padding = System.Windows.Forms.Padding;
using SpinOrientation = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.SpinOrientation;
using ComponentState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState;

internal class SpinButton : ControlBase
{
    private SpinArrowButton _upButton;
    private SpinArrowButton _downButton;
    private SpinOrientation _orientation;
    /// <summary>
    /// Handlers are kept in the Events list under static key objects rather than in delegate
    /// fields.
    /// </summary>
    public event EventHandler SpinUp
    {
        add { Events.AddHandler(SpinUpEvent, value); }
        remove { Events.RemoveHandler(SpinUpEvent, value); }
    }
    public event EventHandler SpinDown
    {
        add { Events.AddHandler(SpinDownEvent, value); }
        remove { Events.RemoveHandler(SpinDownEvent, value); }
    }
    /// <summary>
    /// Created on first access and wired to the shared click handler at that time. The factory
    /// method lets a subclass supply a different button.
    /// </summary>
    protected SpinArrowButton UpButton
    {
        get
        {
            if (_upButton == null)
            {
                _upButton = CreateUpButton();
                _upButton.Click += new EventHandler(Button_ButtonPressed);
            }
            return _upButton;
        }
    }
    protected SpinArrowButton DownButton
    {
        get
        {
            if (_downButton == null)
            {
                _downButton = CreateDownButton();
                _downButton.Click += new EventHandler(Button_ButtonPressed);
            }
            return _downButton;
        }
    }
    protected virtual SpinArrowButton CreateUpButton()
    {
        return new SpinArrowButton(this, ButtonAlign.Top2, gac.SymbolDirection.Up);
    }
    protected virtual SpinArrowButton CreateDownButton()
    {
        return new SpinArrowButton(this, ButtonAlign.Bottom2, gac.SymbolDirection.Down);
    }
    /// <summary>
    /// The buttons are added as children before layout resumes, so the first layout pass positions
    /// them.
    /// </summary>
    public SpinButton()
        : base()
    {
        _orientation = SpinOrientation.Vertical2;
        SetStyle(ControlStyles.Selectable, false);
        Children.Add(UpButton);
        Children.Add(DownButton);
        ResumeLayout(true);

        UpButton.MouseIn += new EventHandler(Button_MouseEntered);
        UpButton.MouseOut += new EventHandler(Button_MouseLeft);
        DownButton.MouseIn += new EventHandler(Button_MouseEntered);
        DownButton.MouseOut += new EventHandler(Button_MouseLeft);
    }

    /// <summary>
    /// Unhooks the click handlers and disposes only the buttons that were actually created.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (_upButton != null)
        {
            _upButton.Click -= new EventHandler(Button_ButtonPressed);
            _upButton.Dispose();
        }
        
        if (_downButton!=null)
        {
            _downButton.Click -= new EventHandler(Button_ButtonPressed);  
            _downButton.Dispose();
        }
        
        
        base.Dispose(disposing);
    }


    /// <summary>
    /// Recomputes the button rectangles from the current size before the base layout runs.
    /// </summary>
    protected override void OnLayout(EventArgs e)
    {
        ResetLayout();
        base.OnLayout(e);
    }

    /// <summary>
    /// Raises SpinUp exactly as a click on the up button would, through the overridable OnSpinUp.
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
        EventHandler handler = (EventHandler)Events[SpinUpEvent];
        if (handler != null)
        {
            handler(this, e);
        }
    }

    protected virtual void OnSpinDown(EventArgs e)
    {
        EventHandler handler = (EventHandler)Events[SpinDownEvent];
        if (handler != null)
        {
            handler(this, e);
        }
    }

    /// <summary>
    /// Splits the control in two. An odd extra pixel goes to the second button and is taken back as
    /// padding, so both buttons get equal content areas.
    /// </summary>
    protected virtual void ResetLayout()
    {
        // Example, vertical with Height 21: the up button is at y=0 with height 10, and the down
        // button is at y=10 with height 11 and bottom padding 1.
        if (SpinButtonOrientation == SpinOrientation.Vertical2)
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
            DownButton.Location = new Point(0, 0);
            DownButton.Size = new Size(Width / 2, Height);
            DownButton.Padding = new Padding(0);
            UpButton.Location = new Point(DownButton.Width, 0);
            UpButton.Size = new Size(Width - DownButton.Width, Height);
            UpButton.Padding = new Padding(0, 0, UpButton.Width - DownButton.Width, 0);

        }
    }

    /// <summary>
    /// Entering either button sets Hover on both buttons, so the pair highlights as one unit. The
    /// bit is only OR-ed in when it is missing.
    /// </summary>
    private void Button_MouseEntered(object sender, EventArgs e)
    {
        if (UITheme is ModernThemeFactory || UITheme is GradientThemeFactory)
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
    /// Hover is toggled off with XOR only when the bit is set; without the check, XOR would turn
    /// Hover on for a button that did not have it.
    /// </summary>
    private void Button_MouseLeft(object sender, EventArgs e)
    {
        if( UITheme is ModernThemeFactory || UITheme is GradientThemeFactory ) {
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
    /// Both buttons share this handler; the sender decides which event is raised.
    /// </summary>
    private void Button_ButtonPressed(object sender, EventArgs e)
    {
        if (sender == UpButton)
        {
            OnSpinUp(EventArgs.Empty);
        }
        else if (sender == DownButton)
        {
            OnSpinDown(EventArgs.Empty);
        }
    }

    /// <summary>
    /// A square as wide as a standard vertical scrollbar.
    /// </summary>
    protected override Size DefaultSize
    {
        get
        {
            return new Size(SystemInformation.VerticalScrollBarWidth, SystemInformation.VerticalScrollBarWidth);
        }
    }

    /// <summary>
    /// The colors are copied onto both child buttons, because the buttons paint their own area.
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
    /// Vertical puts the up arrow on top and the down arrow below. Any other value puts the down
    /// arrow on the left and the up arrow on the right. PerformLayout then re-runs ResetLayout.
    /// </summary>
    public SpinOrientation SpinButtonOrientation
    {
        get
        {
            return _orientation;
        }
        set
        {
            if (_orientation == value)
            {
                return;
            }
            _orientation = value;
            if (value == SpinOrientation.Vertical2)
            {
                UpButton.Align = ButtonAlign.Top2;
                DownButton.Align = ButtonAlign.Bottom2;
                UpButton.SymbolDirection = gac.SymbolDirection.Up;
                DownButton.SymbolDirection = gac.SymbolDirection.Down;
            }
            else
            {
                DownButton.Align=ButtonAlign.Left2;
                UpButton.Align=ButtonAlign.Right2;
                DownButton.SymbolDirection = gac.SymbolDirection.Left;
                UpButton.SymbolDirection = gac.SymbolDirection.Right;
            }
            PerformLayout();
        }
    }

    /// <summary>
    /// Intentionally paints nothing, because the two child buttons cover the whole control and
    /// paint themselves.
    /// </summary>
    protected override void OnPaintControl(ClipPaintEventArgs e)
    {
    }

    private static object SpinUpEvent = new object();
    private static object SpinDownEvent = new object();

    /// <summary>
    /// Arrow button that draws itself with the theme's scrollbar arrow parts, using its owner's
    /// orientation and its own alignment and padding.
    /// </summary>
    internal class SpinArrowButton : SymbolButton
    {
        private SpinButton _owner;
        private ButtonAlign _align;

        /// <summary>
        /// Defaults the arrow direction to Left when none is given.
        /// </summary>
        public SpinArrowButton(SpinButton owner, ButtonAlign align)
            : this(owner, align, gac.SymbolDirection.Left)
        {
        }

        public SpinArrowButton(SpinButton owner, ButtonAlign align, gac.SymbolDirection direction)
            : base(SymbolType.Triangle, direction)
        {
            _owner = owner;
            _align = align;
            SetStyle(ControlStyles.Selectable, false);
        }

        protected SpinButton Owner
        {
            get
            {
                return _owner;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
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
        /// Always a triangle, whatever the base class was given.
        /// </summary>
        public override SymbolType Symbol
        {
            get
            {
                return SymbolType.Triangle;
            }
        }
        
        /// <summary>
        /// A change repaints the button, because the alignment is passed to the arrow drawing.
        /// </summary>
        public ButtonAlign Align
        {
            get
            {
                return _align;
            }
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
        /// Builds scrollbar arrow parts for the owner's orientation and picks the up or down part
        /// by checking whether this button is the owner's UpButton. It then copies the current
        /// state, padding and alignment into that part before drawing.
        /// </summary>
        protected override void OnPaintControl(ClipPaintEventArgs e)
        {
            
            {
                ComponentState state = ConvertToComponentState(ButtonState);
                ControlTheme theme = UITheme.CreateTheme(this);
                Rectangle bounds = ClientRectangle;
                ScrollBarArrows control = new ScrollBarArrows(theme, ComponentState.Normal2, Owner.SpinButtonOrientation);
                ScrollBarArrows.ArrowButton2 theme2 = null;
                if (this == Owner.UpButton)
                {
                    theme2 = control.UpButton;
                }
                else
                {
                    theme2 = control.DownButton;
                }
                theme2.State = state;
                theme2.Padding = Padding;
                theme2.Align = Align;
                try
                {
                    // The direction is converted by enum name. When ArrowDirection has no member
                    // with that name, Parse throws, the exception is ignored, and the part keeps
                    // its default direction.
                    theme2.Direction = (ArrowDirection)System.Enum.Parse(typeof(ArrowDirection), SymbolDirection.ToString());
                }
                catch { }
                theme2.Draw(e.Context.GdiplusGraphics, bounds);
            }
            
        }
    }
}
