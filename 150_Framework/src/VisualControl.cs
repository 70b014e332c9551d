/*
 * Control that shows an attached IElement. When the element yields an IVisual through
 * Query<IVisual>(), that visual supplies the preferred size and paints into the paint bounds;
 * otherwise, or with no element, ControlBase's own sizing and painting apply. Assigning a
 * different element triggers a Refresh.
 */
using GrapeCity.Framework.Views;
using GrapeCity.Framework.Drawing;

class VisualControl : ControlBase
{
    private IElement element;

    public IElement Element
    {
        get { return element; }
        set
        {
            if (element != value)
            {
                element = value;
                Refresh();
            }
        }
    }

    protected override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
    {
        if (element != null)
        {
            IVisual visual = ((IChaos)element).Query<IVisual>();
            if (visual != null)
            {
                return visual.Size;
            }
        }

        return base.GetPreferredSize(proposedSize);
    }

    protected override void PaintContent(PaintContextEventArgs e)
    {
        if (element != null)
        {
            IVisual visual = ((IChaos)element).Query<IVisual>();
            if (visual != null)
            {
                visual.Paint(e.Context, e.Bounds);
                return;
            }
        }
        base.PaintContent(e);
    }
}
