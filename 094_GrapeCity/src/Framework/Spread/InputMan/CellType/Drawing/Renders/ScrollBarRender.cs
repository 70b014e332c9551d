/*
 * Draws a themed scroll bar and its six parts (two arrow buttons, thumb, two track segments and a
 * gripper), each as its own nested render object. Each part holds a back-reference to the
 * ScrollBarRender through Owner. When a part's own Theme is null, as it is after the parameterless
 * constructors used by the field initializers, it draws with the owner's Theme instead. Parts read
 * the owner's Orientation at every call to choose arrow direction or element orientation, so
 * changing Orientation on the bar affects the next paint of every part. The whole bar paints as
 * one ScrollBarThemeElement, while each part paints separately into whatever bounds it is given.
 */
using System.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
    class ScrollBarRender : ComponentRender
    {
        /// <summary>
        /// Read by every part at draw time. Vertical is the only value tested explicitly, and the
        /// arrow buttons treat anything else as the horizontal case.
        /// </summary>
        public ScrollBarOrientation Orientation;

        /// <summary>
        /// Part renders are created eagerly with a null Theme and no owner. The constructors below
        /// must set Owner before any part draws, since a null Theme makes the part dereference
        /// Owner.
        /// </summary>
        public LowerButtonRender LowerButton = new LowerButtonRender();
        public UpperButtonRender UpperButton = new UpperButtonRender();
        public ThumbButtonRender ThumbButton = new ThumbButtonRender();
        public LowerTrackRender LowerTrack = new LowerTrackRender();
        public UpperTrackRender UpperTrack = new UpperTrackRender();
        public GripperRender Gripper = new GripperRender();



        /// <summary>
        /// Leaves Theme, State and Orientation at their defaults and only wires each part's Owner
        /// back to this bar.
        /// </summary>
        public ScrollBarRender()
        {
            LowerButton.Owner = this;
            LowerButton.Owner = this;
            UpperButton.Owner = this;
            ThumbButton.Owner = this;
            LowerTrack.Owner = this;
            UpperTrack.Owner = this;
            Gripper.Owner = this;
        }

        /// <summary>
        /// Sets the bar's theme, state and orientation, then wires the parts. The parts keep their
        /// own null Theme and default State, so they take only the theme from the bar, not its
        /// state.
        /// </summary>
        public ScrollBarRender(Theme theme, ComponentState state, ScrollBarOrientation orientation)
        {
            Theme = theme;
            State = state;
            Orientation = orientation;

            LowerButton.Owner = this;
            LowerButton.Owner = this;
            UpperButton.Owner = this;
            ThumbButton.Owner = this;
            LowerTrack.Owner = this;
            UpperTrack.Owner = this;
            Gripper.Owner = this;
        }

        /// <summary>
        /// Paints the bar as a single element filling bounds. This method does not draw the
        /// individual parts.
        /// </summary>
        public override void Draw(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds)
        {
            this.Theme.Draw(graphics, new ScrollBarThemeElement(), bounds);
        }

        /// <summary>
        /// Asks the theme for the size of a whole-bar element, given the space on offer.
        /// </summary>
        public System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
        {
            return this.Theme.GetPreferredSize(new ScrollBarThemeElement(), proposedSize);
        }

        /// <summary>
        /// Shared base for the parts that carry a ComponentState. Theme stays null unless one is
        /// given, which makes the Draw overrides fall back to Owner.Theme.
        /// </summary>
        internal abstract class ScrollBarButtonRender : ComponentRender
        {
            public ScrollBarRender Owner;

            public ScrollBarButtonRender()
            {
                this.Theme = null;
            }

            /// <summary>
            /// Lets a part be built with its own owner, theme and state, so it can be themed
            /// independently of the bar.
            /// </summary>
            public ScrollBarButtonRender(ScrollBarRender owner, Theme theme, ComponentState state)
            {
                this.Owner = owner;
                this.Theme = theme;
                this.State = state;
            }

        }

        internal class LowerButtonRender : ScrollBarButtonRender
        {
            public LowerButtonRender() : base()
            {

            }
            public LowerButtonRender(ScrollBarRender owner, Theme theme, ComponentState state) 
                :base(owner,theme,state)
            {

            }

            /// <summary>
            /// Builds the arrow element from this part's own state and the owner's orientation at
            /// call time. A Vertical owner yields an up arrow; any other orientation yields a left
            /// arrow.
            /// </summary>
            public override void Draw(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds)
            {
                Theme theme = (this.Theme != null) ? this.Theme : this.Owner.Theme;

                ScrollBarThemeElement.ArrowButtonThemeElement element
                    = new ScrollBarThemeElement.ArrowButtonThemeElement((ThemeState)this.State,
                    (this.Owner.Orientation == ScrollBarOrientation.Vertical)
                        ? ThemeDirection.Up: ThemeDirection.Left);

                theme.Draw(graphics, element, bounds);
            }

            /// <summary>
            /// Measures an arrow element through the same theme fallback. Here a Vertical owner
            /// gives a down arrow and any other orientation a right arrow.
            /// </summary>
            public System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
            {
                Theme theme = (this.Theme != null) ? this.Theme : this.Owner.Theme;

                ScrollBarThemeElement.ArrowButtonThemeElement element
                    = new ScrollBarThemeElement.ArrowButtonThemeElement((ThemeState)this.State,
                    (this.Owner.Orientation == ScrollBarOrientation.Vertical)
                        ? ThemeDirection.Down : ThemeDirection.Right);

                return theme.GetPreferredSize(element, proposedSize);
            }
        }

        internal class UpperButtonRender : ScrollBarButtonRender
        {
            public UpperButtonRender() : base()
            {

            }
            public UpperButtonRender(ScrollBarRender owner, Theme theme, ComponentState state) 
                :base(owner,theme,state)
            {

            }

            /// <summary>
            /// Uses the same theme fallback, but a Vertical owner yields a down arrow and any other
            /// orientation a right arrow.
            /// </summary>
            public override void Draw(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds)
            {
                Theme theme = (this.Theme != null) ? this.Theme : this.Owner.Theme;

                ScrollBarThemeElement.ArrowButtonThemeElement element
                    = new ScrollBarThemeElement.ArrowButtonThemeElement((ThemeState)this.State,
                    (this.Owner.Orientation == ScrollBarOrientation.Vertical) 
                        ? ThemeDirection.Down : ThemeDirection.Right);
                theme.Draw(graphics, element, bounds);
            }

            /// <summary>
            /// Measures an arrow element pointing up for a Vertical owner, and left otherwise.
            /// </summary>
            public System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
            {
                Theme theme = (this.Theme != null) ? this.Theme : this.Owner.Theme;

                ScrollBarThemeElement.ArrowButtonThemeElement element
                    = new ScrollBarThemeElement.ArrowButtonThemeElement((ThemeState)this.State,
                    (this.Owner.Orientation == ScrollBarOrientation.Vertical)
                        ? ThemeDirection.Up : ThemeDirection.Left);

                return theme.GetPreferredSize(element, proposedSize);
            }


        }

        internal class ThumbButtonRender : ScrollBarButtonRender
        {
            public ThumbButtonRender() : base()
            {

            }
            public ThumbButtonRender(ScrollBarRender owner, Theme theme, ComponentState state) 
                :base(owner,theme,state)
            {

            }

            /// <summary>
            /// Unlike the arrow buttons, the thumb picks no direction. It passes the owner's
            /// orientation through a cast to the theme's orientation type.
            /// </summary>
            public override void Draw(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds)
            {
                Theme theme = (this.Theme != null) ? this.Theme : this.Owner.Theme;

                ScrollBarThemeElement.ThumbButtonThemeElement element
                    = new ScrollBarThemeElement.ThumbButtonThemeElement((ThemeState)this.State,
                    (ThemeOrientation)this.Owner.Orientation);

                theme.Draw(graphics, element, bounds);
            }
        }

        internal class LowerTrackRender : ScrollBarButtonRender
        {
            public LowerTrackRender() : base()
            {

            }
            public LowerTrackRender(ScrollBarRender owner, Theme theme, ComponentState state) 
                :base(owner,theme,state)
            {

            }

            /// <summary>
            /// Each track segment has its own element type. Both take this part's state and the
            /// owner's orientation, cast the same way as for the thumb.
            /// </summary>
            public override void Draw(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds)
            {
                Theme theme = (this.Theme != null) ? this.Theme : this.Owner.Theme;

                ScrollBarThemeElement.LowerTrackThemeElement element
                    = new ScrollBarThemeElement.LowerTrackThemeElement((ThemeState)this.State,
                    (ThemeOrientation)this.Owner.Orientation);

                theme.Draw(graphics, element, bounds);
            }
        }

        internal class UpperTrackRender : ScrollBarButtonRender
        {
            public UpperTrackRender() : base()
            {

            }
            public UpperTrackRender(ScrollBarRender owner, Theme theme, ComponentState state) 
                :base(owner,theme,state)
            {

            }

            public override void Draw(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds)
            {
                Theme theme = (this.Theme != null) ? this.Theme : this.Owner.Theme;

                ScrollBarThemeElement.UpperTrackThemeElement element
                    = new ScrollBarThemeElement.UpperTrackThemeElement((ThemeState)this.State,
                    (ThemeOrientation)this.Owner.Orientation);

                theme.Draw(graphics, element, bounds);
            }
        }

        /// <summary>
        /// Not derived from ScrollBarButtonRender, so it declares its own Owner field. Its
        /// two-argument constructor sets no State, leaving the base default.
        /// </summary>
        internal class GripperRender : ComponentRender
        {
            public ScrollBarRender Owner;

            public GripperRender()
            {
                this.Theme = null;
            }

            public GripperRender(ScrollBarRender owner, Theme theme) : base()
            {
                this.Owner = owner;
                this.Theme = theme;
            }

            public override void Draw(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds)
            {
                Theme theme = (this.Theme != null) ? this.Theme : this.Owner.Theme;

                // The arguments here come in the order orientation then state, the reverse of the
                // other scroll bar elements.
                ScrollBarThemeElement.GripperThemeElement element
                    = new ScrollBarThemeElement.GripperThemeElement((ThemeOrientation)this.Owner.Orientation, (ThemeState)this.State);

                // The gripper is drawn at the theme's preferred size for the given bounds.
                // Alignmentor places it at the middle centre of bounds instead of stretching it to
                // fill them.
                theme.Draw(graphics,
                    element,
                   Alignmentor.Align(bounds, new Rectangle(Point.Empty, theme.GetPreferredSize(element, bounds.Size)),
                    ContentAlignment.MiddleCenter
                ));
            }
        }
    }
}
