/*
 * Static helpers that translate report layout values into SpreadBuilder and printing values:
 * border emptiness, pen styles to border and image line styles, page size to paper kind, page
 * orientation, and text angles to Excel's rotation range. IsBorderDirectlyAhead peeks into a
 * canvas item sequence to find a border that follows only formatting items.
 */
using System;
using System.Collections.Generic;

using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Printing;
using GrapeCity.SpreadBuilder.Printing;
using GrapeCity.SpreadBuilder.Imaging;

namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
	internal static class ExcelConversions
	{
		/// <summary>
		/// A border counts as empty only when all four sides have style None; the colors are not
		/// looked at.
		/// </summary>
		internal static bool IsBorderEmpty(Border border)
		{
			if (border.TopStyle != BorderLineStyle.None) return false;
			if (border.BottomStyle != BorderLineStyle.None) return false;
			if (border.RightStyle != BorderLineStyle.None) return false;
			if (border.LeftStyle != BorderLineStyle.None) return false;

			return true;
		}

		/// <summary>
		/// Calls PeekNext and returns true with the border of the first BorderItem it sees. It
		/// keeps peeking only while the item is one of the BeforeBorderCanvasItems types. Any other
		/// item, or a null, ends the search with false and outBorder left null.
		/// </summary>
		internal static bool IsBorderDirectlyAhead(ItemEnumeratorBase canvasItems, out Border outBorder)
		{
			outBorder = null;

			CanvasItem next;

			do {
				next = canvasItems.PeekNext();

				BorderItem borderItem = next as BorderItem;

				if (borderItem != null) {
					outBorder = borderItem.InternalBorder;
					return true;
				}
			}
			while (next != null && BeforeBorderCanvasItems.Contains(next.GetType()));

			return false;
		}

		/// <summary>
		/// Transparent maps to no border, and every style not named here, Solid included, maps to
		/// Solid.
		/// </summary>
		internal static BorderLineStyle PenStyleToBorderLineStyle(PenStyles penStyle)
		{
			switch (penStyle) {
				case PenStyles.Dash:
					return BorderLineStyle.Dash;

				case PenStyles.Dot:
					return BorderLineStyle.Dot;

				case PenStyles.DashDot:
					return BorderLineStyle.DashDot;

				case PenStyles.DashDotDot:
					return BorderLineStyle.DashDotDot;

				case PenStyles.Transparent:
					return BorderLineStyle.None;
				default:
					return BorderLineStyle.Solid;
			}
		}

		/// <summary>
		/// 11.69291 by 8.26771 inches is the A4 size. Width and height are compared in the order
		/// that fits the orientation, and a page that fails the test is reported as Letter.
		/// </summary>
		internal static System.Drawing.Printing.PaperKind PaperKindFromPage(GrapeCity.QuaveRen.Document.Section.Page page)
		{
			if (page.Orientation == PageOrientation.Landscape) {
				if (page.Width - 11.69291 < 0.1f && page.Height - 8.26771 < 0.1f) {
					return System.Drawing.Printing.PaperKind.A4;
				}

				return System.Drawing.Printing.PaperKind.Letter;
			}
			else {
				if (page.Width - 8.26771 < 0.1f && page.Height - 11.69291 < 0.1f) {
					return System.Drawing.Printing.PaperKind.A4;
				}

				return System.Drawing.Printing.PaperKind.Letter;
			}
		}

		internal static PagePrintOrientation GetPagePrintOrientation(PageOrientation pageOrientation)
		{
			if (pageOrientation == PageOrientation.Landscape) {
				return PagePrintOrientation.Landscape;
			}
			else {
				return PagePrintOrientation.Portrait;
			}
		}

		/// <summary>
		/// Unlike PenStyleToBorderLineStyle, unlisted styles such as Transparent fall to
		/// ImageLineStyle.Null rather than Solid.
		/// </summary>
		internal static ImageLineStyle ToImageLineStyle(PenStyles style)
		{
			switch (style) {
				case PenStyles.Solid:
					return ImageLineStyle.Solid;
				case PenStyles.DashDot:
					return ImageLineStyle.DashDot;
				case PenStyles.DashDotDot:
					return ImageLineStyle.DashDotDot;
				case PenStyles.Dash:
					return ImageLineStyle.Dash;
				case PenStyles.Dot:
					return ImageLineStyle.Dot;
				default:
					return ImageLineStyle.Null;
			}
		}
		/// <summary>
		/// Converts an angle in degrees to Excel's text rotation value:
		/// 0 to 90 for counterclockwise rotation, 91 to 180 for clockwise rotation
		/// e.g. 350 = 100; 15 = 15; 230 = 180; 135 = 90
		/// </summary>
		/// <param name="degrees">Any angle expressed in degrees</param>
		/// <returns>Angle value between 0 and 180</returns>
		internal static short ConvertToExcelAngle(int degrees)
		{
			// normalize angle (0 <= degrees < 360)
			while (degrees < 0) degrees += 360;
			while (degrees >= 360) degrees -= 360;

			// if angle falls in first quadrant
			if ((degrees >= 0) && (degrees < 90)) {
				return (short) degrees;
			}

			// if angle falls in second quadrant
			if (degrees <= 180) {
				// Every angle from 90 through 180 returns 90.
				return 90;
			}

			// if angle falls in third quadrant
			if (degrees < 270) {
				// Angles from 181 to 269 return 180. From 270 on, 450 minus the angle gives 180 at
				// 270 and 91 at 359.
				return 180;
			}

			// if angle falls in fourth quadrant
			return (short) (450 - degrees);
		}
		/// <summary>
		/// Canvas item types that IsBorderDirectlyAhead may pass over on its way to a BorderItem.
		/// </summary>
		private static readonly HashSet<Type> BeforeBorderCanvasItems = new HashSet<Type> {
			typeof(SetCharacterSpacing),
			typeof(SetLineSpacing),
			typeof(SetPadding),
			typeof(VerticalText),
			typeof(TextAngle),
			typeof(ClipRect),
			typeof(TextRenderHintItem)
		};
	}
}
