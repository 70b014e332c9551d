using System.Drawing;
using System.Windows.Forms;
using ComponentState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState;

// The theme painters of 151's element controls that no part holds, written from their callers (SymbolButton, the check
// buttons, CaptionButtonControl, the bordered panels): each draws one render element through its ControlTheme, as
// SymbolPainter does.

/// <summary>
/// Draws a push button face with the theme: the face in its state (as the default button while
/// focused) and a focus rectangle inside the content when asked for. The content lies inside the
/// face's edges and the Padding.
/// </summary>
internal class ButtonLayout : BoundsHelper
{
    public bool Focused;
    public bool ShowFocusRectangle;
    public Padding Padding = Padding.Empty;

    public ButtonLayout()
    {
    }

    public ButtonLayout(ControlTheme theme, ComponentState state, bool focused, bool showFocusRectangle)
    {
        Theme = theme;
        State = state;
        Focused = focused;
        ShowFocusRectangle = showFocusRectangle;
    }

    protected virtual RenderElement CreateRenderElement()
    {
        return new PushButtonElement((ThemeState)State, Focused);
    }

    public override void Draw(Graphics graphics, Rectangle bounds)
    {
        if (!IsValidBounds(bounds))
        {
            return;
        }
        Theme.Draw(graphics, CreateRenderElement(), bounds);
        if (Focused && ShowFocusRectangle)
        {
            Rectangle focus = BoundsComponentToContent(bounds);
            if (IsValidBounds(focus))
            {
                ControlPaint.DrawFocusRectangle(graphics, focus);
            }
        }
    }

    public virtual Rectangle BoundsComponentToContent(Rectangle bounds)
    {
        Padding edges = Theme.GetEdgesSize(CreateRenderElement(), bounds);
        return AlignmentHelper.DeflateRectangle(AlignmentHelper.DeflateRectangle(bounds, edges), Padding);
    }

    public virtual Rectangle BoundsContentToComponent(Rectangle bounds)
    {
        Padding edges = Theme.GetEdgesSize(CreateRenderElement(), bounds);
        return AlignmentHelper.InflateRectangle(AlignmentHelper.InflateRectangle(bounds, Padding), edges);
    }
}

/// <summary>Draws the three-dimensional border of a box with the theme, and measures it.</summary>
internal class ThemeBorderRenderer : BoundsHelper
{
    public ThemeBorderRenderer(ControlTheme theme, ComponentState state)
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
        {
            Theme.Draw(graphics, new BorderElement((ThemeState)State, useVistaVisualStyle, true), bounds);
        }
    }

    /// <summary>The thickness of the border on each side.</summary>
    public Padding BorderSize
    {
        get { return Theme.GetEdgesSize(new BorderElement((ThemeState)State), new Rectangle(0, 0, 100, 100)); }
    }
}

/// <summary>Draws a caption button (close, minimize, maximize, restore, help) with the theme.</summary>
internal class CaptionButtonPainter : BoundsHelper
{
    public CaptionButton ButtonType;

    public CaptionButtonPainter(ControlTheme theme, ComponentState state, CaptionButton buttonType)
    {
        Theme = theme;
        State = state;
        ButtonType = buttonType;
    }

    public override void Draw(Graphics graphics, Rectangle bounds)
    {
        if (IsValidBounds(bounds))
        {
            Theme.Draw(graphics, new CaptionButtonElement((ThemeState)State, ButtonType), bounds);
        }
    }
}

/// <summary>
/// A border drawn with the theme (the status bar's edge and pane borders): draws itself and converts
/// between the bounds of the whole part and of the content inside its edges.
/// </summary>
internal abstract class ThemedBorderElement : BoundsHelper
{
    public abstract Rectangle BoundsComponentToContent(Rectangle bounds);

    public abstract Rectangle BoundsContentToComponent(Rectangle bounds);
}
