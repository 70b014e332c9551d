/*
 * Draws one section-report page onto a System.Drawing graphics surface at the page's own size, for
 * either page content or annotations. In cross-platform compatibility mode the page is rendered
 * through a GC canvas renderer. Any images created during that render are collected in a
 * dictionary and disposed of once the page is drawn. Otherwise the page draws itself directly at
 * scale 1, using the chosen draw options. It also reports the page's orientation when one is set
 * explicitly.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.Documents.Drawing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.PageSetup;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdf
{
	internal sealed class RdfPageView : GraphicsPageView, IOrientedPageView
	{
		private readonly Page _page;

		private readonly CompatibilityModes _compatibilityMode;

		private readonly DrawOptions _options;

		public static GraphicsPageView Create(Page page, CompatibilityModes compatibilityMode)
		{
			return new RdfPageView(page, compatibilityMode, DrawOptions.DrawPageItems);
		}

		public static GraphicsPageView CreateAnno(Page page)
		{
			// Annotation views always use the direct draw path, because only page content honours
			// the cross-platform mode.
			return new RdfPageView(page, CompatibilityModes.GDI, DrawOptions.DrawAnno);
		}

		private RdfPageView(Page page, CompatibilityModes compatibilityMode, DrawOptions options)
			: base(DeviceKind.Screen)
		{
			if (page == null)
			{
				throw new System.ArgumentNullException("page");
			}
			_page = page;
			_compatibilityMode = compatibilityMode;
			_options = options;
		}

		public override GrapeCity.Viewer.Common.Size Size => new GrapeCity.Viewer.Common.Size(_page.Size.Width, _page.Size.Height);

		public override void Render(System.Drawing.Graphics graphics)
		{
			if (_compatibilityMode == CompatibilityModes.CrossPlatform)
			{
				Dictionary<int, IImage> dictionary = new Dictionary<int, IImage>();
				_page.Render(GcCanvasItemRendererBuilder.Create(graphics, dictionary, null, null));
				foreach (IImage value in dictionary.Values)
				{
					((System.IDisposable)value).Dispose();
				}
			}
			else
			{
				// Draws at scale 1 into a rectangle that matches the page size, so the output is
				// in page units.
				_page.Draw(graphics, new RectangleF(PointF.Empty, _page.Size), TextRenderingHint.SystemDefault, 1f, 1f, _options);
			}
		}

		public GrapeCity.Viewer.Common.Model.PageSetup.Orientation? Orientation
		{
			get
			{
				if (_page.Orientation != PageOrientation.Default)
				{
					return (_page.Orientation == PageOrientation.Landscape) ? GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Landscape : GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Portrait;
				}
				// Default orientation reports null, leaving the choice to the viewer.
				return null;
			}
		}
	}
}
