/*
 * Renders one section page onto a Graphics for screen display. It draws either the page items or
 * the annotations, depending on which factory created it. The drawing covers the rectangle from
 * the origin to the page size, and Size reports the same page size. Orientation maps the page's
 * portrait or landscape value to the viewer enum and returns null for any other value.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.PageSetup;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	internal sealed class RdfPageView : GraphicsPageView, IOrientedPageView
	{
		private readonly Page _page;

		private readonly Page.DrawOptions _options;

		public static GraphicsPageView Create(Page page)
		{
			return new RdfPageView(page, Page.DrawOptions.DrawPageItems);
		}

		public static GraphicsPageView CreateAnno(Page page)
		{
			return new RdfPageView(page, Page.DrawOptions.DrawAnno);
		}

		private RdfPageView(Page page, Page.DrawOptions options)
			: base(DeviceKind.Screen)
		{
			if (page == null)
			{
				throw new ArgumentNullException("page");
			}
			_page = page;
			_options = options;
		}

		public override Size Size => new Size(_page.Size.Width, _page.Size.Height);

		public override void Render(Graphics graphics)
		{
			// Both scale factors are fixed at 1, so any zoom has to come from the Graphics passed
			// in.
			_page.Draw(graphics, new RectangleF(PointF.Empty, _page.Size), TextRenderingHint.SystemDefault, 1f, 1f, _options);
		}

		public GrapeCity.Viewer.Common.Model.PageSetup.Orientation? Orientation
		{
			get
			{
				switch (_page.Orientation)
				{
				case PageOrientation.Portrait:
				case PageOrientation.Landscape:
					return (_page.Orientation == PageOrientation.Landscape) ? GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Landscape : GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Portrait;
				// Orientations other than portrait and landscape are reported as unknown (null).
				default:
					return null;
				}
			}
		}
	}
}
