/*
 * Models a themed scroll bar as an owner with six drawable parts: two arrow buttons, a thumb, two
 * track segments and a gripper. Every part keeps a back reference to the owner, reads the owner's
 * orientation, and falls back to the owner's theme when its own is null. Each Draw or measure call
 * builds a new theme part from the part's state and the owner's orientation and hands it to the
 * theme. The owner's own Draw and GetPreferredSize treat the scroll bar as one whole theme part
 * and do not visit the child parts.
 */
using GrapeCity.Framework.Drawing.Themes;
using System.Drawing;
using ComponentState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState;
using ArrowDirection = System.Windows.Forms.ArrowDirection;

internal class ScrollBarElement2 : BoundsHelper
{
    public RenderOrientation Orientation;
    /// <summary>
    /// Parts are created with their parameterless constructors, so their own Theme is null and they
    /// draw with the owner's theme.
    /// </summary>
    public LowerArrowButton LowerButton = new LowerArrowButton();
    public UpperArrowButton UpperButton = new UpperArrowButton();
    public ThumbElement ThumbButton = new ThumbElement();
    public LowerTrackElement LowerTrack = new LowerTrackElement();
    public UpperTrackElement UpperTrack = new UpperTrackElement();
    public GripperElement Gripper = new GripperElement();

    /// <summary>
    /// Sets neither Theme, State nor Orientation. Theme must be assigned before Draw or
    /// GetPreferredSize is called on this owner or on any part that relies on it.
    /// </summary>
    public ScrollBarElement2()
    {
        this.LowerButton.Owner = this;
        this.LowerButton.Owner = this;
        this.UpperButton.Owner = this;
        this.ThumbButton.Owner = this;
        this.LowerTrack.Owner = this;
        this.UpperTrack.Owner = this;
        this.Gripper.Owner = this;
    }

    public ScrollBarElement2(ControlTheme theme, ComponentState state, RenderOrientation orientation)
    {
        this.Theme = theme;
        this.State = state;
        this.Orientation = orientation;
        this.LowerButton.Owner = this;
        this.LowerButton.Owner = this;
        this.UpperButton.Owner = this;
        this.ThumbButton.Owner = this;
        this.LowerTrack.Owner = this;
        this.UpperTrack.Owner = this;
        this.Gripper.Owner = this;
    }

    public override void Draw(Graphics graphics, Rectangle bounds)
    {
        // A new ScrollBarElement is built on each call; the child parts of this object play no
        // role here.
        this.Theme.Draw(graphics, new ScrollBarElement(), bounds);
    }

    public Size GetPreferredSize(Size proposedSize)
    {
        return this.Theme.GetPreferredSize(new ScrollBarElement(), proposedSize);
    }

    /// <summary>
    /// Shared base for the parts that carry their own state. The parameterless constructor clears
    /// Theme so the part uses its owner's theme.
    /// </summary>
    internal abstract class ScrollBarPartBase : BoundsHelper
    {
        public ScrollBarElement2 Owner;

        public ScrollBarPartBase()
        {
            this.Theme = null;
        }

        public ScrollBarPartBase(ScrollBarElement2 owner, ControlTheme theme, ComponentState state)
        {
            this.Owner = owner;
            this.Theme = theme;
            this.State = state;
        }
    }

    internal class LowerArrowButton : ScrollBarPartBase
    {
        public LowerArrowButton()
        {
        }

        public LowerArrowButton(ScrollBarElement2 owner, ControlTheme theme,
        ComponentState state) : base(owner, theme, state)
        {
        }

        public override void Draw(Graphics graphics, Rectangle bounds)
        {
            // If the part has no theme, Owner must be set and must have one, or the call below
            // fails.
            ControlTheme theme = this.Theme != null ? this.Theme : this.Owner.Theme;
            // ComponentState is cast to ThemeState by its underlying value, so the two enums must
            // keep matching values.
            ScrollBarElement.ScrollBarArrowButton part = new
            ScrollBarElement.ScrollBarArrowButton((ThemeState)this.State, (this.Owner.Orientation ==
            RenderOrientation.Horizontal ? ArrowDirection.Left : ArrowDirection.Up));
            theme.Draw(graphics, part, bounds);
        }

        public Size GetPreferredSize(Size proposedSize)
        {
            ControlTheme theme = this.Theme != null ? this.Theme : this.Owner.Theme;
            ScrollBarElement.ScrollBarArrowButton part = new ScrollBarElement.ScrollBarArrowButton((ThemeState)this.State,
            (this.Owner.Orientation == RenderOrientation.Horizontal ? ArrowDirection.Right :
            ArrowDirection.Down));
            return theme.GetPreferredSize(part, proposedSize);
        }
    }

    internal class UpperArrowButton : ScrollBarPartBase
    {
        public UpperArrowButton()
        {
        }

        public UpperArrowButton(ScrollBarElement2 owner, ControlTheme theme,
        ComponentState state) : base(owner, theme, state)
        {
        }

        public override void Draw(Graphics graphics, Rectangle bounds)
        {
            ControlTheme theme = this.Theme != null ? this.Theme : this.Owner.Theme;
            ScrollBarElement.ScrollBarArrowButton part = new
            ScrollBarElement.ScrollBarArrowButton((ThemeState)this.State, (this.Owner.Orientation ==
            RenderOrientation.Horizontal ? ArrowDirection.Right : ArrowDirection.Down));
            theme.Draw(graphics, part, bounds);
        }

        public Size GetPreferredSize(Size proposedSize)
        {
            ControlTheme theme = this.Theme != null ? this.Theme : this.Owner.Theme;
            ScrollBarElement.ScrollBarArrowButton part = new
            ScrollBarElement.ScrollBarArrowButton((ThemeState)this.State, (this.Owner.Orientation ==
            RenderOrientation.Horizontal ? ArrowDirection.Left : ArrowDirection.Up));
            return theme.GetPreferredSize(part, proposedSize);
        }
    }

    internal class ThumbElement : ScrollBarPartBase
    {
        public ThumbElement()
        {
        }

        public ThumbElement(ScrollBarElement2 owner, ControlTheme theme, ComponentState state) :
        base(owner, theme, state)
        {
        }

        public override void Draw(Graphics graphics, Rectangle bounds)
        {
            ControlTheme theme = this.Theme != null ? this.Theme : this.Owner.Theme;
            // Orientation is cast to ProgressBarOrientation by its underlying value, so Horizontal
            // and Vertical must have the same numbers in both enums.
            ScrollBarElement.ScrollBarThumbButton part = new
            ScrollBarElement.ScrollBarThumbButton((ThemeState)this.State, (ProgressBarOrientation)this.Owner.Orientation);
            theme.Draw(graphics, part, bounds);
        }
    }

    internal class LowerTrackElement : ScrollBarPartBase
    {
        public LowerTrackElement()
        {
        }

        public LowerTrackElement(ScrollBarElement2 owner, ControlTheme theme, ComponentState state) :
        base(owner, theme, state)
        {
        }

        public override void Draw(Graphics graphics, Rectangle bounds)
        {
            ControlTheme theme = this.Theme != null ? this.Theme : this.Owner.Theme;
            // The lower and upper tracks differ only in the theme part they build; both pass state
            // and orientation the same way.
            ScrollBarElement.ScrollBarLowerTrack part = new
            ScrollBarElement.ScrollBarLowerTrack((ThemeState)this.State, (ProgressBarOrientation)this.Owner.Orientation);
            theme.Draw(graphics, part, bounds);
        }
    }

    internal class UpperTrackElement : ScrollBarPartBase
    {
        public UpperTrackElement()
        {
        }

        public UpperTrackElement(ScrollBarElement2 owner, ControlTheme theme, ComponentState state) :
        base(owner, theme, state)
        {
        }

        public override void Draw(Graphics graphics, Rectangle bounds)
        {
            ControlTheme theme = this.Theme != null ? this.Theme : this.Owner.Theme;
            ScrollBarElement.ScrollBarUpperTrack part = new
            ScrollBarElement.ScrollBarUpperTrack((ThemeState)this.State, (ProgressBarOrientation)this.Owner.Orientation);
            theme.Draw(graphics, part, bounds);
        }
    }

    /// <summary>
    /// Unlike the other parts, this one does not derive from ScrollBarPartBase, and its constructor
    /// takes no state. Its State is therefore only what is set on it directly.
    /// </summary>
    internal class GripperElement : BoundsHelper
    {
        public ScrollBarElement2 Owner;

        public GripperElement()
        {
            this.Theme = null;
        }

        public GripperElement(ScrollBarElement2 owner, ControlTheme theme)
        {
            this.Owner = owner;
            this.Theme = theme;
        }

        public override void Draw(Graphics graphics, Rectangle bounds)
        {
            ControlTheme theme = this.Theme != null ? this.Theme : this.Owner.Theme;
            // Argument order here is orientation first, then state, which is the reverse of the
            // other parts.
            ScrollBarElement.ScrollBarGripper part = new
            ScrollBarElement.ScrollBarGripper((ProgressBarOrientation)this.Owner.Orientation, (ThemeState)this.State);
            // The gripper is measured against the full bounds size, and a rectangle of that size
            // is aligned MiddleCenter within the bounds. The part is therefore drawn at its
            // preferred size instead of filling the bounds.
            theme.Draw(graphics, part, AlignmentHelper.Align(bounds, new Rectangle(Point.Empty,
            theme.GetPreferredSize(part, bounds.Size)), System.Drawing.ContentAlignment.MiddleCenter));
        }
    }
}
