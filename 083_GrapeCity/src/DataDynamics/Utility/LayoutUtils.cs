/*
 * Shrinks rectangles by padding amounts, dividing each amount by 72 first, and clamps negative
 * padding sides to zero.
 */
using System.Drawing;

namespace DataDynamics.Utility
{
	internal static class LayoutUtils
	{
		public static GrapeCity.QuaveRen.PaddingEx ClampNegativePaddingToZero(GrapeCity.QuaveRen.PaddingEx p)
		{
			// When All is non-negative the padding is returned as is; otherwise each side below
			// zero becomes 0 and the other sides are kept.
			if (p.All >= 0)
				return p;
			return new GrapeCity.QuaveRen.PaddingEx(
				System.Math.Max(0, p.Left),
				System.Math.Max(0, p.Top),
				System.Math.Max(0, p.Right),
				System.Math.Max(0, p.Bottom)
			);
		}

		internal static RectangleF DeflateRect(RectangleF rect, GrapeCity.QuaveRen.PaddingEx padding)
		{
			// With Left 36 and Right 36, X moves by 0.5 and Width shrinks by 1.
			rect.X += padding.Left / 72f;
			rect.Y += padding.Top / 72f;
			rect.Width -= padding.Horizontal / 72f;
			rect.Height -= padding.Vertical / 72f;
			return rect;
		}
	}
}
