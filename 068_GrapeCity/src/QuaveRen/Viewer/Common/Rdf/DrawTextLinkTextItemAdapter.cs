using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdf
{
	/// <summary>
	/// An adapter for text items that are represented by a <see cref="DrawTextLink"/>.
	/// </summary>
	internal sealed class DrawTextLinkTextItemAdapter : TextItemAdapter<DrawTextLink>
	{
		public override RectangleF BoundsF => _canvasItem.Bounds;

		public override string Text => _canvasItem.Text;

		/// <summary>
		/// Every DrawTextLink is treated as a hyperlink, with Link taken from the canvas item.
		/// </summary>
		public override bool IsHyperLink => true;

		public override string Link => _canvasItem.Link;
	}
}
