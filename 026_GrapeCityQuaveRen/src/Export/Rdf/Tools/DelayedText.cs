using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Rdf.Tools
{
	/// <summary>
	/// A text box whose value or visibility is known only once the whole report is laid out (page
	/// totals, running values): queued by TextBoxRenderer and drawn by RdfRenderingExtension on the
	/// document page at <see cref="PageIndex"/> (zero-based). Written from its callers.
	/// </summary>
	internal sealed class DelayedText
	{
		public DelayedText(ILayoutPage layoutPage, ILayoutArea area, RectangleF bounds, ITextBox textBox, int pageIndex)
		{
			LayoutPage = layoutPage;
			Area = area;
			Bounds = bounds;
			TextBox = textBox;
			PageIndex = pageIndex;
		}

		public ILayoutPage LayoutPage { get; }
		public ILayoutArea Area { get; }
		public RectangleF Bounds { get; }
		public ITextBox TextBox { get; }
		public int PageIndex { get; }
	}
}

namespace GrapeCity.QuaveRen.Export.Rdf.Tools
{
	/// <summary>
	/// Twips in an inch: the layout works in twips, the document pages in inches. Written from its
	/// callers (ReportItemRenderer).
	/// </summary>
	internal static class Twips
	{
		internal const float InchInTwips = 1440f;
	}
}
