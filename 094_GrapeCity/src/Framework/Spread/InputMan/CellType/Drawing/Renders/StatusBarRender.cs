/*
 * Draws a themed status bar and its panes, and converts between a component's outer bounds and its
 * content area. Both renders take the theme's edge sizes for a freshly built element. Going from
 * component to content shrinks the rectangle by those edges, and going from content to component
 * grows it. Edges are requested for whichever rectangle is passed in, so a round trip returns the
 * starting rectangle only when the theme reports the same edges for both sizes.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders
{
    internal class StatusBarRender : ContentComponentRender
    {
        /// <summary>
        /// Every method uses the theme without a null check, so it must not be null.
        /// </summary>
        public StatusBarRender(Theme theme, ComponentState state)
        {
            Theme = theme;
            State = state;
        }

        public override void Draw(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds)
        {
            StatusBarThemeElement element = new StatusBarThemeElement();

            this.Theme.Draw(graphics, element, bounds);
        }

        public override System.Drawing.Rectangle BoundsComponentToContent(System.Drawing.Rectangle bounds)
        {
            StatusBarThemeElement element = new StatusBarThemeElement();

            return Alignmentor.DeflateRectangle(bounds,Theme.GetEdgesSize(element,bounds));
        }

        public override System.Drawing.Rectangle BoundsContentToComponent(System.Drawing.Rectangle bounds)
        {
            StatusBarThemeElement element = new StatusBarThemeElement();

            return Alignmentor.InflateRectangle(bounds, Theme.GetEdgesSize(element, bounds));

        }

        internal class PaneRender : ContentComponentRender
        {
            /// <summary>
            /// Copied onto each new pane element at draw time. The bounds conversions do not set
            /// it, so its value does not reach the edge-size queries.
            /// </summary>
            internal bool ShouldDrawRightEdge = true;

            public PaneRender(Theme theme, ComponentState state)
            {
                Theme = theme;
                State = state;
            }

            public override void Draw(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds)
            {
                StatusBarThemeElement.PaneThemeElement element = new StatusBarThemeElement.PaneThemeElement();

                element.ShouldDrawRightEdge = ShouldDrawRightEdge;

                this.Theme.Draw(graphics, element, bounds);
            }

            public override System.Drawing.Rectangle BoundsComponentToContent(System.Drawing.Rectangle bounds)
            {
                StatusBarThemeElement.PaneThemeElement element = new StatusBarThemeElement.PaneThemeElement();

                return Alignmentor.DeflateRectangle(bounds, Theme.GetEdgesSize(element, bounds));
            }

            public override System.Drawing.Rectangle BoundsContentToComponent(System.Drawing.Rectangle bounds)
            {
                StatusBarThemeElement.PaneThemeElement element = new StatusBarThemeElement.PaneThemeElement();

                return Alignmentor.InflateRectangle(bounds, Theme.GetEdgesSize(element, bounds));

            }
        }
    }
}
