/*
 * Adapts an element container that is a Windows Forms control into an element view, forwarding
 * repaint requests to that control and scrolling through ScrollCore with a fixed flag set.
 */
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Views;

internal class ControlElementView : ElementViewBase
{
    public ControlElementView(IElementContainer container) : base(container) { }
    /// <summary>
    /// Passing true also invalidates the same rectangle in the control's child controls.
    /// </summary>
    public override void Invalidate(Rectangle rect) { (base.Container as Control).Invalidate(rect, true); }
    public override void Update() { (base.Container as Control).Update(); }
    public override void Scroll(int dx, int dy, Rectangle scrollRect, Rectangle clipRect)
    {
        ScrollFlags flags = ScrollFlags.ScrollChildren | ScrollFlags.Invalidate | ScrollFlags.Erase;
        this.ScrollCore(dx, dy, scrollRect, clipRect, flags);
    }
}
