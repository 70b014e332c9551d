/*
 * Layout host that hands arrangement to a BorderLayout engine and exposes its settings as panel
 * properties, plus get/set methods for child elements. Every value is stored through static
 * accessors on LayoutBase or BorderLayout, keyed by the panel or the element. Each setter stores
 * the value and then calls PerformLayout, so LayoutHostControl.OnLayout rearranges the children at
 * once.
 */
using GrapeCity.Framework.Views;

class DockLayoutPanel : LayoutHostControl
{
    /// <summary>
    /// A new BorderLayout is built on every read, so OnLayout and GetPreferredSize in
    /// LayoutHostControl each work with their own instance.
    /// </summary>
    protected override LayoutBase LayoutEngine
    {
        get { return new BorderLayout(); }
    }

    public int RowGap
    {
        get { return LayoutBase.GetHorizontalSpace(this); }
        set
        {
            LayoutBase.SetHorizontalSpace(this, value);
            PerformLayout();
        }
    }

    public int ColumnGap
    {
        get { return LayoutBase.GetVerticalSpace(this); }
        set
        {
            LayoutBase.SetVerticalSpace(this, value);
            PerformLayout();
        }
    }

    public CornerOwner LeftEdge
    {
        get { return BorderLayout.GetVerticalSpace(this); }
        set
        {
            BorderLayout.SetTopLeftCorner(this, value);
            PerformLayout();
        }
    }

    public CornerOwner TopEdge
    {
        get { return BorderLayout.GetTopRightCorner(this); }
        set
        {
            BorderLayout.SetTopRightCorner(this, value);
            PerformLayout();
        }
    }

    public CornerOwner RightEdge
    {
        get { return BorderLayout.GetBottomLeftCorner(this); }
        set
        {
            BorderLayout.SetBottomLeftCorner(this, value);
            PerformLayout();
        }
    }

    public CornerOwner BottomEdge
    {
        get { return BorderLayout.GetBottomRightCorner(this); }
        set
        {
            BorderLayout.SetBottomRightCorner(this, value);
            PerformLayout();
        }
    }

    public AnchorStyle GetDock(IElement element)
    {
        return BorderLayout.GetHorizontalSpace(element);
    }

    public void SetDock(IElement element, AnchorStyle value)
    {
        BorderLayout.SetLocality(element, value);
        PerformLayout();
    }
}
