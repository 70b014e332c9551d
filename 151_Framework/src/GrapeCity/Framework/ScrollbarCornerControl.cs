/*
 * Non-selectable corner filler that takes the skin's scrollbar-corner color under a skin renderer
 * and disables press-and-hold at every point.
 */
using System.Drawing;
using GrapeCity.Framework.Views.Controls;
using IPressAndHoldFilter = GrapeCity.Framework.Views.Windows.IPressAndHoldBehavior;

namespace GrapeCity.Framework;

internal class ScrollbarCornerControl : ControlBase, IPressAndHoldFilter
{
    public ScrollbarCornerControl()
    {
        // Turning off Selectable keeps the control from receiving focus.
        SetStyle(ControlStyles.Selectable, value: false);
        BackColor = SystemColors.Control;
    }

    protected override Color GetRenderedBackColor()
    {
        // Any other theme falls back to the base color.
        if (UITheme.CreateTheme(this) is SkinRenderer renderer)
        {
            return renderer.Skin.ScrollbarCornerBackground;
        }

        return base.GetRenderedBackColor();
    }

    bool IPressAndHoldFilter.ShouldDisablePressAndHoldBehaviorAt(Point point)
    {
        return true;
    }
}
