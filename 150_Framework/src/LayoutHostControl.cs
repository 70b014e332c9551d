/*
 * Base control for the layout panels. A subclass supplies a LayoutBase through LayoutEngine, and
 * this class uses it both to measure a preferred size and to arrange children inside the client
 * area minus the padding. Template or data context changes start a new layout pass.
 */
using System.Drawing;

class LayoutHostControl : ControlBase
{
    public LayoutHostControl()
    {
        SetStyle(GrapeCity.Framework.Views.Controls.ControlStyles.Selectable, false);
    }

    protected override void OnTemplateChanged(ChangeArgs args)
    {
        base.OnTemplateChanged(args);
        PerformLayout();
    }

    protected override void OnDataContextChanged(ChangeArgs args)
    {
        base.OnDataContextChanged(args);
        PerformLayout();
    }

    protected virtual LayoutBase LayoutEngine
    {
        get { return null; }
    }

    protected override void OnLayout(System.EventArgs e)
    {
        LayoutBase layout = LayoutEngine;
        if (layout != null)
        {
            if (AutoSize)
            {
                SetSize(AutoSizableSize);
            }
            layout.Arrange(this, RectangleHelper.DeflateBy(ClientRectangle, Padding));
        }
        base.OnLayout(e);
    }

    protected override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
    {
        LayoutBase layout = LayoutEngine;
        if (layout != null)
        {
            // Content is measured against an unbounded size and the padding is then added back, so
            // content of 100×40 with 5 pixels of padding on each side gives 110×50.
            Size size = layout.Measure2(this, new Size(int.MaxValue, int.MaxValue));
            return new Size(size.Width + Padding.Horizontal, size.Height + Padding.Vertical);
        }
        return Size;
    }
}
