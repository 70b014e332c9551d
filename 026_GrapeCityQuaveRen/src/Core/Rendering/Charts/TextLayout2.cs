/*
 * Pairs an array of text boundary points with a text rectangle through read-only properties. The
 * array is stored by reference, so later changes to it show through TextBounds.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal struct TextLayout2
	{
		private System.Drawing.PointF[] textBounds;
		private System.Drawing.RectangleF textRectangle;

		public System.Drawing.PointF[] TextBounds
		{
			get { return this.textBounds; }
		}

		public System.Drawing.RectangleF TextRectangle
		{
			get { return this.textRectangle; }
		}

		public TextLayout2(System.Drawing.PointF[] textBounds, System.Drawing.RectangleF textRectangle)
		{
			this.textBounds = textBounds;
			this.textRectangle = textRectangle;
		}
	}
}
