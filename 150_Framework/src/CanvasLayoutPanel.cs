/*
 * Layout host that arranges children with a new StripRuler engine and passes per-element StripItem
 * values to and from StripRuler's static accessors.
 */
using GrapeCity.Framework.Views;

class CanvasLayoutPanel : LayoutHostControl
{
    protected override LayoutBase LayoutEngine
    {
        get { return new StripRuler(); }
    }

    public StripItem GetCanvasPosition(IElement element)
    {
        return StripRuler.GetHorizontalSpace(element);
    }

    public void SetCanvasPosition(IElement element, StripItem value)
    {
        StripRuler.SetItem(element, value);
    }
}
