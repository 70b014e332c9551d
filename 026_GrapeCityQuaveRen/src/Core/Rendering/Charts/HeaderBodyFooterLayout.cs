/*
 * Keeps the laid-out header, body and footer elements, lifting a footer from a layout nested in
 * the body when none was passed.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class HeaderBodyFooterLayout
	{
		public readonly GridElement<PageRemainder<LayoutItem>> Header;
		public readonly GridElement<PageRemainder<LayoutItem>> Body;
		public readonly GridElement<PageRemainder<LayoutItem>> Footer;
		public HeaderBodyFooterLayout(LayoutResult2<GridElement<PageRemainder<LayoutItem>>> header, LayoutResult2<GridElement<PageRemainder<LayoutItem>>> body, LayoutResult2<GridElement<PageRemainder<LayoutItem>>> footer)
		{
			Header = header?.Body;
			Body = body?.Body;
			Footer = footer?.Body;
			// A footer that was passed in wins, and a null body leaves nothing to unwrap.
			if (Footer != null || Body == null) return;
			if (!(Body.Item is HeaderBodyFooterLayout bodyLayout) || bodyLayout.Footer == null) return;
			// The outer header stays; only the nested body and footer replace the outer ones.
			Body = bodyLayout.Body;
			Footer = bodyLayout.Footer;
		}
	}
}
