/*
 * Wraps a System.Drawing image as an ImageEx for the canvas adapter.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Document.Section.Adapter
{
	// GrapeCity.QuaveRen.Document.Drawing would be found first for "Drawing."
	using Drawing = GrapeCity.QuaveRen.Drawing;

	internal sealed class RdfImage : Drawing.ImageEx
	{
		public RdfImage(System.Drawing.Image image)
		{
			Image = image;
		}

		public Image Image { get; private set; }

		/// <summary>
		/// The size is in twips: pixels × 1440 / DPI, so 192 pixels at 96 DPI gives 2880.
		/// </summary>
		public override SizeF Size => new SizeF(Image.Width * 1440 / Image.HorizontalResolution, Image.Height * 1440 / Image.VerticalResolution);

		public override object Clone() => new RdfImage(Image);
	}
}
