/*
 * Four concrete adapters, one for each text canvas type, each reading Text directly from the item.
 * The DrawTextLink adapter also reports itself as a hyperlink and returns the item's link target.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	internal sealed class DrawTextTextItemAdapter : TextItemAdapter<DrawText>
	{
		public override RectangleF BoundsF => _canvasItem.Bounds;

		public override string Text => _canvasItem.Text;
	}
}
namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	internal sealed class DrawText2TextItemAdapter : TextItemAdapter<DrawText2>
	{
		public override RectangleF BoundsF => _canvasItem.Bounds;

		public override string Text => _canvasItem.Text;
	}
}
namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	internal sealed class DrawTextLinkTextItemAdapter : TextItemAdapter<DrawTextLink>
	{
		public override RectangleF BoundsF => _canvasItem.Bounds;

		public override string Text => _canvasItem.Text;

		public override bool IsHyperLink => true;

		public override string Link => _canvasItem.Link;
	}
}
namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	internal sealed class TextOutTextItemAdapter : TextItemAdapter<TextOut>
	{
		/// <summary>
		/// TextOut supplies only a location, so width and height are set to NaN rather than a
		/// measured size.
		/// </summary>
		public override RectangleF BoundsF => new RectangleF(_canvasItem.Location, new SizeF(float.NaN, float.NaN));

		public override string Text => _canvasItem.Text;
	}
}
