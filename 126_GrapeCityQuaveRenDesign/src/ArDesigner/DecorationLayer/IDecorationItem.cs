/*
 * Decoration item contract: paint onto a Graphics and report its screen area for invalidation.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer
{
    internal interface IDecorationItem
    {
        void PaintImpl(Graphics graphics);
        void UpdateScreenArea(IInvalidAreaContainer path);
    }
}
