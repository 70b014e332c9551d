/*
 * Layout host that arranges children with a FlowLayout engine. Direction, wrapping, baseline mode
 * and alignment are panel properties, and a line-break flag is set per child element. Values live
 * in static FlowLayout accessors keyed by the panel or the element. Every setter calls
 * PerformLayout after storing, so LayoutHostControl.OnLayout rebuilds the flow.
 */
using GrapeCity.Framework.Views;
using GrapeCity.Framework.Drawing;

class FlowLayoutContainer : LayoutHostControl
{
    /// <summary>
    /// Each read yields a fresh FlowLayout, so measuring and arranging in LayoutHostControl use
    /// separate instances.
    /// </summary>
    protected override LayoutBase LayoutEngine
    {
        get { return new FlowLayout(); }
    }

    public System.Windows.Forms.FlowDirection Direction
    {
        get { return FlowLayout.GetVerticalSpace(this); }
        set
        {
            FlowLayout.SetFlowDirection(this, value);
            PerformLayout();
        }
    }

    public bool WrapContents
    {
        get { return FlowLayout.GetWrapContents(this); }
        set
        {
            FlowLayout.SetWrapContents(this, value);
            PerformLayout();
        }
    }

    public BaseLineMode ItemMargin
    {
        get { return FlowLayout.GetFlowBaseLine(this); }
        set
        {
            FlowLayout.SetFlowBaseLine(this, value);
            PerformLayout();
        }
    }

    public GrapeCity.Framework.Drawing.HorizontalAlignment HorizontalAlignment
    {
        get { return FlowLayout.GetHorizontalAlignment(this); }
        set
        {
            FlowLayout.SetHorizontalAlignment(this, value);
            PerformLayout();
        }
    }

    public GrapeCity.Framework.Drawing.VerticalAlignment VerticalAlignment
    {
        get { return FlowLayout.GetVerticalAlignment(this); }
        set
        {
            FlowLayout.SetVerticalAlignment(this, value);
            PerformLayout();
        }
    }

    public bool GetLineBreak(IElement element)
    {
        return FlowLayout.GetHorizontalSpace(element);
    }

    public void SetLineBreak(IElement element, bool value)
    {
        FlowLayout.SetFlowBreak(element, value);
        PerformLayout();
    }
}
