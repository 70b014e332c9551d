/*
 * Draws a themed spin control and its two arrow buttons. Each button is a nested SpinButtonRender
 * that points back at this render through Owner and uses the owner's Theme whenever its own is
 * null. The spin's Orientation decides each button's alignment and arrow direction, but only when
 * InitUpDownButton runs from a constructor. Setting Orientation afterwards leaves the buttons as
 * they were.
 */
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
    internal class SpinRender : ComponentRender
    {
        public SpinOrientation Orientation = SpinOrientation.Vertical;


        public SpinButtonRender UpButton = new SpinButtonRender();
        public SpinButtonRender DownButton = new SpinButtonRender();



        public SpinRender()
        {
            this.UpButton.Owner = this;
            this.DownButton.Owner = this;

            this.InitUpDownButton();
        }

        /// <summary>
        /// Chains to the parameterless constructor, which wires the owners and lays the buttons out
        /// for the default Vertical orientation. The second InitUpDownButton call then redoes that
        /// layout for the orientation passed in.
        /// </summary>
        public SpinRender(Theme theme, ComponentState state, SpinOrientation orientation): this()
        {
            this.Theme = theme;
            this.State = state;
            this.Orientation = orientation;

            this.InitUpDownButton();
        }

        /// <summary>
        /// Vertical puts the up button on top pointing up and the down button at the bottom
        /// pointing down. Any other orientation puts the up button on the right pointing right and
        /// the down button on the left pointing left.
        /// </summary>
        private void InitUpDownButton()
        {
            if(this.Orientation == SpinOrientation.Vertical)
            {
                this.UpButton.Align = SpinButtonAlign.Top;
                this.UpButton.Direction = ThemeDirection.Up;

                this.DownButton.Align = SpinButtonAlign.Bottom;
                this.DownButton.Direction = ThemeDirection.Down;

            }
            else
            {
                this.UpButton.Align = SpinButtonAlign.Right;
                this.UpButton.Direction = ThemeDirection.Right;

                this.DownButton.Align = SpinButtonAlign.Left;
                this.DownButton.Direction = ThemeDirection.Left;

            }
        }

        /// <summary>
        /// Paints the spin frame as one element. This method does not draw the buttons.
        /// </summary>
        public override void Draw(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds)
        {
            this.Theme.Draw(graphics, new SpinThemeElement() , bounds);
        }

        internal class SpinButtonRender : ComponentRender
        {
            public SpinRender Owner;
            public SpinButtonAlign Align;
            public ThemeDirection Direction;
            /// <summary>
            /// Handed to the theme element only when drawing; GetPreferredSize builds its element
            /// without it.
            /// </summary>
            public Padding Padding = Padding.Empty;

            public SpinButtonRender()
            {
                this.Theme = null;

            }
            public SpinButtonRender(SpinRender owner, Theme theme, ComponentState state)
            {
                this.Owner = owner;
                this.Theme = theme;
                this.State = state;
            }

            /// <summary>
            /// Falls back to the owner's theme when none is set, so Owner must be assigned unless a
            /// Theme is.
            /// </summary>
            public Size GetPreferredSize(Size proposedSize)
            {
                Theme theme = (this.Theme != null) ? this.Theme : this.Owner.Theme;

                SpinThemeElement.SpinButtonThemeElement element
                  = new SpinThemeElement.SpinButtonThemeElement((ThemeState)this.State, this.Direction, this.Align);

                return theme.GetPreferredSize(element, proposedSize);
            }


            public override void Draw(Graphics graphics, Rectangle bounds)
            {
                Theme theme = (this.Theme != null) ? this.Theme : this.Owner.Theme;

                SpinThemeElement.SpinButtonThemeElement element
                   = new SpinThemeElement.SpinButtonThemeElement((ThemeState)this.State, this.Direction, this.Align,this.Padding);

                theme.Draw(graphics, element, bounds);

            }
        }
    }
}
