/*
 * Passes each rectangle reported to it straight to the site's Invalidate, so decorations mark
 * their screen area for repaint.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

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
