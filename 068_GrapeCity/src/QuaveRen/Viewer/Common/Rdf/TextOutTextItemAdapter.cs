using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdf
{
	/// <summary>
	/// An adapter for text items that are represented by a <see cref="TextOut"/>.
	/// </summary>
	internal sealed class TextOutTextItemAdapter : TextItemAdapter<TextOut>
	{
		/// <summary>
		/// A TextOut has only a location, so the size is NaN; callers must not rely on width or
		/// height from these bounds.
		/// </summary>
		public override RectangleF BoundsF => new RectangleF(_canvasItem.Location, new SizeF(float.NaN, float.NaN));

		public override string Text => _canvasItem.Text;
	}
}
