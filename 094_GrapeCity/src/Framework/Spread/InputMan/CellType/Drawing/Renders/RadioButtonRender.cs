/*
 * Draws a radio button and reports its preferred size by passing the current State and Checked
 * flag to the Theme as a RadioButtonThemeElement.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
    using System.Drawing;
    using System.Runtime.CompilerServices;

    internal class RadioButtonRender : ComponentRender
    {
        public bool Checked;

        /// <summary>
        /// Sets nothing, yet Draw and GetPreferredSize dereference Theme, so Theme must be assigned
        /// before either is called.
        /// </summary>
        public RadioButtonRender()
        {
        }

        public RadioButtonRender(Theme theme, ComponentState state, bool isChecked)
        {
            base.Theme = theme;
            base.State = state;
            this.Checked = isChecked;
        }

        public override void Draw(Graphics graphics, Rectangle bounds)
        {
            base.Theme.Draw(graphics, new RadioButtonThemeElement((ThemeState) base.State, this.Checked), bounds);
        }

        /// <summary>
        /// Virtual so a subclass can adjust the size the theme proposes for the same state and
        /// check mark.
        /// </summary>
        public virtual Size GetPreferredSize(Size proposedSize)
        {
            return base.Theme.GetPreferredSize(new RadioButtonThemeElement((ThemeState) base.State, this.Checked), proposedSize);
        }
    }
}
