/*
 * Passes each rectangle that a decoration reports straight to its site's Invalidate, so
 * decorations trigger repaints without calling the site themselves.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer
{
    internal class InvalidAreaContainer : IInvalidAreaContainer
    {
        private readonly IDecorationLayerSite _site;

        public InvalidAreaContainer(IDecorationLayerSite site)
        {
            _site = site;
        }

        public void AddRectangle(Rectangle rectangle)
        {
            _site.Invalidate(rectangle);
        }
    }
}
