/*
 * Displays one element by handing sizing and painting to the IVisual that the element's IChaos
 * query returns; with no element, or no visual, the base control's size and painting apply.
 */
using System.Windows.Forms;
using GrapeCity.Framework.Views;
using GrapeCity.Framework.Views.Controls;

using Size = System.Drawing.Size;
using GrapeCity.Framework.Drawing;

internal class ElementView : ControlBase
{
    #region Fields
    private IElement m_entity;
    #endregion

    #region Public Properties
    public IElement Entity
    {
        get
        {
            return m_entity;
        }
        set
        {
            // Assigning the same reference skips the redraw; a different one, including null,
            // repaints through Refresh.
            if (m_entity != value)
            {
                m_entity = value;
                Refresh();
            }
        }
    }
    #endregion


    #region Methods


    protected override Size GetPreferredSize(Size proposedSize)
    {
        if (this.m_entity != null)
        {
            // The element must also implement IChaos; the explicit cast throws
            // InvalidCastException otherwise.
            IVisual visual = ((IChaos)this.m_entity).Query<IVisual>();
            if (visual != null)
            {
                return visual.Size;
            }
        }
        return base.GetPreferredSize(proposedSize);
    }


    protected override void OnPaintControl(ClipPaintEventArgs e)
    {
        if (this.m_entity != null)
        {
            IVisual visual = ((IChaos)this.m_entity).Query<IVisual>();
            if (visual != null)
            {
                visual.Paint(e.Context, e.ClipRectangle);
                return;
            }
        }
        base.OnPaintControl(e);
    }
    #endregion
}
