using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
    /// <summary>
    /// Draws a push button face with the theme: the face in its state, drawn as the default
    /// button while focused, and a focus rectangle inside the content when asked for.
    /// </summary>
    internal class ButtonRender : ContentComponentRender
    {
        public bool Focused;
        public bool ShowFocusRectangle;

        public ButtonRender()
        {
        }

        public ButtonRender(Theme theme, ComponentState state, bool focused, bool showFocusRectangle)
        {
            Theme = theme;
            State = state;
            Focused = focused;
            ShowFocusRectangle = showFocusRectangle;
        }

        protected virtual ThemeElement CreateThemeElement()
        {
            return new PushButtonThemeElement((ThemeState)State, Focused);
        }

        public override void Draw(Graphics graphics, Rectangle bounds)
        {
            if (!IsValidBounds(bounds))
                return;
            Theme.Draw(graphics, CreateThemeElement(), bounds);
            base.Draw(graphics, bounds);
            if (Focused && ShowFocusRectangle)
            {
                Rectangle focus = BoundsComponentToContent(bounds);
                if (IsValidBounds(focus))
                    new FocusRectangleRender().Draw(graphics, focus);
            }
        }

        public override Rectangle BoundsComponentToContent(Rectangle bounds)
        {
            Padding edges = Theme.GetEdgesSize(CreateThemeElement(), bounds);
            return Alignmentor.DeflateRectangle(bounds, edges);
        }

        public override Rectangle BoundsContentToComponent(Rectangle bounds)
        {
            Padding edges = Theme.GetEdgesSize(CreateThemeElement(), bounds);
            return Alignmentor.InflateRectangle(bounds, edges);
        }
    }

    /// <summary>A push button face that stays pushed while checked.</summary>
    internal class CheckButtonRender : ButtonRender
    {
        public CheckState CheckState;

        protected override ThemeElement CreateThemeElement()
        {
            return new CheckButtonThemeElement((ThemeState)State, Focused, CheckState);
        }
    }

    /// <summary>Draws the check glyph of a check box in its state.</summary>
    internal class CheckBoxRender : ComponentRender
    {
        public CheckState CheckState;

        public CheckBoxRender()
        {
        }

        public CheckBoxRender(Theme theme, ComponentState state, CheckState checkState)
        {
            Theme = theme;
            State = state;
            CheckState = checkState;
        }

        public override void Draw(Graphics graphics, Rectangle bounds)
        {
            Theme.Draw(graphics, new CheckBoxThemeElement((ThemeState)State, CheckState), bounds);
        }

        public virtual Size GetPreferredSize(Size proposedSize)
        {
            return Theme.GetPreferredSize(new CheckBoxThemeElement((ThemeState)State, CheckState), proposedSize);
        }
    }
}

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
    /// <summary>Draws the border of a box with the theme.</summary>
    internal class BorderRender : ComponentRender
    {
        public BorderRender(Theme theme, ComponentState state)
        {
            Theme = theme;
            State = state;
        }

        public override void Draw(Graphics graphics, Rectangle bounds)
        {
            Draw(graphics, bounds, false);
        }

        public void Draw(Graphics graphics, Rectangle bounds, bool useVistaVisualStyle)
        {
            if (IsValidBounds(bounds))
                Theme.Draw(graphics, new BorderThemeElement((ThemeState)State, useVistaVisualStyle, true), bounds);
        }

        /// <summary>The thickness of the border on each side.</summary>
        public Padding BorderSize => Theme.GetEdgesSize(new BorderThemeElement((ThemeState)State), new Rectangle(0, 0, 100, 100));
    }

    /// <summary>Draws a caption button (close, minimize, ...) with the theme.</summary>
    internal class CaptionButtonRender : ComponentRender
    {
        public CaptionButton ButtonType;

        public CaptionButtonRender(Theme theme, ComponentState state, CaptionButton buttonType)
        {
            Theme = theme;
            State = state;
            ButtonType = buttonType;
        }

        public override void Draw(Graphics graphics, Rectangle bounds)
        {
            if (IsValidBounds(bounds))
                Theme.Draw(graphics, new CaptionButtonThemeElement(ButtonType, (ThemeState)State), bounds);
        }
    }
}
