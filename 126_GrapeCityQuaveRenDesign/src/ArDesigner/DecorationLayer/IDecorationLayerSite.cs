/*
 * Host for decoration layers: creates and removes them and invalidates screen rectangles for
 * repaint.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer
{
    internal interface IDecorationLayerSite
    {
        void Invalidate(Rectangle rect);
        IDecorationLayer CreateDecorationLayer();
        void RemoveDecorationLayer(IDecorationLayer layer);
    }
}
