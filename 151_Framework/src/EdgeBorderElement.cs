/*
 * Paints a status bar frame, or a single status bar pane, through a control theme, and converts
 * rectangles between a component's outer bounds and its content area. Each call builds a fresh
 * theme part and passes it to the theme, so nothing is cached between calls. Both conversions use
 * the theme's edge size for that part: content bounds are the outer bounds deflated by it, and
 * outer bounds are the content bounds inflated by it.
 */
using System.Drawing;
using ComponentState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState;

internal class EdgeBorderElement : ThemedBorderElement
{
    public EdgeBorderElement(ControlTheme theme, ComponentState state)
    {
        this.Theme = theme;
        this.State = state;
    }

    public override void Draw(Graphics graphics, Rectangle bounds)
    {
        StatusBarElement part = new StatusBarElement();
        this.Theme.Draw(graphics, part, bounds);
    }

    public override Rectangle BoundsComponentToContent(Rectangle bounds)
    {
        StatusBarElement part = new StatusBarElement();
        return AlignmentHelper.DeflateRectangle(bounds, this.Theme.GetEdgesSize(part, bounds));
    }

    public override Rectangle BoundsContentToComponent(Rectangle bounds)
    {
        StatusBarElement part = new StatusBarElement();
        return AlignmentHelper.InflateRectangle(bounds, this.Theme.GetEdgesSize(part, bounds));
    }

    internal class OptionalRightEdgeBorderElement : ThemedBorderElement
    {
        /// <summary>
        /// Copied into each new pane part at draw time, so a change takes effect on the next Draw;
        /// the two bounds conversions never read it.
        /// </summary>
        internal bool ShouldDrawRightEdge = true;

        public OptionalRightEdgeBorderElement(ControlTheme theme, ComponentState state)
        {
            this.Theme = theme;
            this.State = state;
        }

        public override void Draw(Graphics graphics, Rectangle bounds)
        {
            StatusBarElement.StatusBarPaneElement part = new StatusBarElement.StatusBarPaneElement();
            part.ShouldDrawRightEdge = this.ShouldDrawRightEdge;
            this.Theme.Draw(graphics, part, bounds);
        }

        public override Rectangle BoundsComponentToContent(Rectangle bounds)
        {
            StatusBarElement.StatusBarPaneElement part = new StatusBarElement.StatusBarPaneElement();
            return AlignmentHelper.DeflateRectangle(bounds, this.Theme.GetEdgesSize(part, bounds));
        }

        public override Rectangle BoundsContentToComponent(Rectangle bounds)
        {
            StatusBarElement.StatusBarPaneElement part = new StatusBarElement.StatusBarPaneElement();
            return AlignmentHelper.InflateRectangle(bounds, this.Theme.GetEdgesSize(part, bounds));
        }
    }
}
