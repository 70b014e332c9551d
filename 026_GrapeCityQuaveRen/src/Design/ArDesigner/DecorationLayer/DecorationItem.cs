/*
 * Base for every decoration: subclasses paint themselves and report the screen area they cover so
 * it can be invalidated.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer
{
    internal abstract class DecorationItem : IDecorationItem
    {
        public abstract void PaintImpl(Graphics graphics);

        public abstract void UpdateScreenArea(IInvalidAreaContainer path);
    }
}
