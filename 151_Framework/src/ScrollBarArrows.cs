/*
 * Describes a pair of spin arrow buttons for a themed control. The owner sets each button's
 * alignment and arrow direction from its orientation. Each button keeps a back reference so it can
 * draw and measure with the owner's theme when it has none of its own. The owner's Draw paints the
 * whole spin control as one theme part, while each button paints only its own part.
 */
using System.Drawing;
using ComponentState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState;
using SpinOrientation = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.SpinOrientation;
using ArrowDirection = System.Windows.Forms.ArrowDirection;

internal class ScrollBarArrows : BoundsHelper
{
    public SpinOrientation Orientation = SpinOrientation.Vertical2;
    public ArrowButton2 UpButton = new ArrowButton2();
    public ArrowButton2 DownButton = new ArrowButton2();

    public ScrollBarArrows()
    {
        this.UpButton.Owner = this;
        this.DownButton.Owner = this;
        // Owner links must be set before any button draws or measures, because a button with no
        // theme reads Owner.Theme.
        this.Initialize();
    }

    public ScrollBarArrows(ControlTheme theme, ComponentState state, SpinOrientation
    orientation) : this()
    {
        this.Theme = theme;
        this.State = state;
        this.Orientation = orientation;
        // Run a second time because this() already ran Initialize with the default Vertical2
        // orientation, before the new orientation was assigned.
        this.Initialize();
    }

    private void Initialize()
    {
        // Any orientation other than Vertical2 takes the horizontal layout.
        if (this.Orientation == SpinOrientation.Vertical2)
        {
            this.UpButton.Align = ButtonAlign.Top2;
            this.UpButton.Direction = ArrowDirection.Down;
            this.DownButton.Align = ButtonAlign.Bottom2;
            this.DownButton.Direction = ArrowDirection.Up;
        }
        else
        {
            this.UpButton.Align = ButtonAlign.Right2;
            this.UpButton.Direction = ArrowDirection.Left;
            this.DownButton.Align = ButtonAlign.Left2;
            this.DownButton.Direction = ArrowDirection.Right;
        }
    }

    public override void Draw(Graphics graphics, Rectangle bounds)
    {
        this.Theme.Draw(graphics, new SpinButton2(), bounds);
    }

    internal class ArrowButton2 : BoundsHelper
    {
        public ScrollBarArrows Owner;
        public ButtonAlign Align;
        public ArrowDirection Direction;
        public System.Windows.Forms.Padding Padding = System.Windows.Forms.Padding.Empty;

        public ArrowButton2()
        {
            this.Theme = null;
        }

        public ArrowButton2(ScrollBarArrows owner, ControlTheme theme,
        ComponentState state)
        {
            this.Owner = owner;
            this.Theme = theme;
            this.State = state;
        }

        public Size GetPreferredSize(Size proposedSize)
        {
            // A theme set on the button overrides the owner's. If the button has none, Owner must
            // be set and must have a theme, or the call below fails.
            ControlTheme theme = this.Theme != null ? this.Theme : this.Owner.Theme;
            SpinButton2.SpinButtonElement part = new SpinButton2.SpinButtonElement((ThemeState)this.State,
            this.Direction, this.Align);
            return theme.GetPreferredSize(part, proposedSize);
        }

        public override void Draw(Graphics graphics, Rectangle bounds)
        {
            ControlTheme theme = this.Theme != null ? this.Theme : this.Owner.Theme;
            // Padding goes only to the drawn part; GetPreferredSize builds its part without it.
            SpinButton2.SpinButtonElement part = new SpinButton2.SpinButtonElement((ThemeState)this.State,
            this.Direction, this.Align, this.Padding);
            theme.Draw(graphics, part, bounds);
        }
    }
}
