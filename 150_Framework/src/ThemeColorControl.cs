/*
 * A non-selectable control that takes its background colour from its item renderer and counts
 * every point as a hit.
 */
using GrapeCity.Framework.Views.Controls;
using System.Drawing;

class ThemeColorControl : ControlBase, IHitTestable
{
    public ThemeColorControl()
    {
        this.c(ControlStyles.Selectable, false);
        this.BackColor = SystemColors.Control;
    }

    #region 重载

    protected override Color GetBackColor()
    {
        // The colour is chosen by renderer type, and any other renderer falls back to the base
        // colour.
        ItemRenderer m = this.w.a(this);
        if (m is ButtonColorTable)
            return ((ButtonColorTable)m).a.eg;
        if (m is MarkerPainter)
            return ((MarkerPainter)m).a.eq;
        return base.GetBackColor();
    }

    #endregion

    bool IHitTestable.cr(Point a)
    {
        return true;
    }
}
