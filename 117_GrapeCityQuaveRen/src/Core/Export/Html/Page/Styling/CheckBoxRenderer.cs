/*
 * Renders check box items in HTML page export by reusing the text-area renderer and mapping the
 * item's CheckAlignment to CSS alignment and to a glyph position. GetPaddings makes the text area
 * account for the glyph. GetBaseCheckBoxBounds returns the padding before that adjustment, so a
 * subclass can place the glyph inside it with GetCheckBoxPosition. The glyph is an embedded SVG
 * resource chosen by the checked state, recolored to the item's style color and returned as a
 * base64 data URI.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
	internal abstract class CheckBoxRenderer : TextAreaRenderer
	{
		/// <summary>
		/// 180 twips is 9 points at 20 twips per point, and 36 twips is 1.8 points.
		/// </summary>
		public const int CheckSizeTwips = 180;
		public const int CheckSpacingTwips = 36;
		private const string CheckedImageName = "CheckBoxChecked.svg";
		private const string UncheckedImageName = "CheckBoxUnchecked.svg";

		/// <summary>
		/// The text-area padding is fetched first and then adjusted in place by
		/// GetCheckBoxExtraPadding; callers that need the padding without that adjustment use
		/// GetBaseCheckBoxBounds.
		/// </summary>
		protected override void GetPaddings(ILayoutArea layoutArea, out float translatedLeftOffset, out float translatedTopOffset,
			out float translatedRightOffset, out float translatedBottomOffset)
		{
			base.GetPaddings(layoutArea, out translatedLeftOffset, out translatedTopOffset, out translatedRightOffset, out translatedBottomOffset);
			HtmlStyleHelper.GetCheckBoxExtraPadding(layoutArea, ref translatedLeftOffset, ref translatedTopOffset, ref translatedRightOffset, ref translatedBottomOffset);
		}
		protected void GetBaseCheckBoxBounds(ILayoutArea layoutArea, out float translatedLeftOffset, out float translatedTopOffset,
			out float translatedRightOffset, out float translatedBottomOffset)
		{
			base.GetPaddings(layoutArea, out translatedLeftOffset, out translatedTopOffset, out translatedRightOffset, out translatedBottomOffset);
		}

		/// <summary>
		/// p must be an ICheckBox, or the cast throws; the left column and any alignment not listed
		/// map to "left".
		/// </summary>
		protected override string GetHorizontalAlign(IStyle style, ITextItem p)
		{
			switch (((ICheckBox)p).CheckAlignment)
			{
				case CheckAlignment.TopRight:
				case CheckAlignment.MiddleRight:
				case CheckAlignment.BottomRight:
					return "right";
				case CheckAlignment.TopCenter:
				case CheckAlignment.MiddleCenter:
				case CheckAlignment.BottomCenter:
					return "center";
				default:
					return "left";
			}
		}

		/// <summary>
		/// Uses the same cast rule as GetHorizontalAlign; the top row and any alignment not listed
		/// map to "top".
		/// </summary>
		protected override string GetVerticalAlign(IStyle style, ITextItem p)
		{
			switch (((ICheckBox)p).CheckAlignment)
			{
				case CheckAlignment.BottomLeft:
				case CheckAlignment.BottomCenter:
				case CheckAlignment.BottomRight:
					return "bottom";
				case CheckAlignment.MiddleLeft:
				case CheckAlignment.MiddleCenter:
				case CheckAlignment.MiddleRight:
					return "middle";
				default:
					return "top";
			}
		}

		/// <summary>
		/// Places a square of side checkSize inside area, choosing X from the alignment's column
		/// and Y from its row independently. For example, MiddleCenter with Left 100, Width 400 and
		/// checkSize 180 gives X = 100 + 200 - 90 = 210. A value matching no case leaves that
		/// coordinate at 0.
		/// </summary>
		protected static PointF GetCheckBoxPosition(CheckAlignment alignment, RectangleF area, float checkSize)
		{
			var result = new PointF();
			switch (alignment)
			{
				case CheckAlignment.TopRight:
				case CheckAlignment.MiddleRight:
				case CheckAlignment.BottomRight:
					result.X = area.Right - checkSize;
					break;
				case CheckAlignment.TopCenter:
				case CheckAlignment.MiddleCenter:
				case CheckAlignment.BottomCenter:
					result.X = area.Left + area.Width / 2 - checkSize / 2;
					break;
				case CheckAlignment.TopLeft:
				case CheckAlignment.MiddleLeft:
				case CheckAlignment.BottomLeft:
					result.X = area.Left;
					break;
			}
			switch (alignment)
			{
				case CheckAlignment.BottomLeft:
				case CheckAlignment.BottomCenter:
				case CheckAlignment.BottomRight:
					result.Y = area.Bottom - checkSize;
					break;
				case CheckAlignment.MiddleLeft:
				case CheckAlignment.MiddleCenter:
				case CheckAlignment.MiddleRight:
					result.Y = area.Top + area.Height / 2 - checkSize / 2;
					break;
				case CheckAlignment.TopLeft:
				case CheckAlignment.TopCenter:
				case CheckAlignment.TopRight:
					result.Y = area.Top;
					break;
			}
			return result;
		}

		/// <summary>
		/// Both streams are disposed when the method returns. Every occurrence of the text "black"
		/// is replaced with the converted style color; a null or empty color keeps the SVG as
		/// stored.
		/// </summary>
		protected string LoadCheckBoxImage(ICheckBox checkBox)
		{
			using (var resourceStream = ResourceLoader.GetResource(checkBox.Checked ? CheckedImageName : UncheckedImageName))
			using (var reader = new StreamReader(resourceStream))
			{
				var svg = reader.ReadToEnd();
				if (!string.IsNullOrEmpty(checkBox.Style.Color))
				{
					svg = svg.Replace("black", CssValueConverter.Color(checkBox.Style.Color));
				}
				return CreateImageUri(svg);
			}
		}

		/// <summary>
		/// The SVG is encoded as UTF-8 and then base64, so the returned string can be used directly
		/// as a URI without a separate file.
		/// </summary>
		private static string CreateImageUri(string svg)
		{
			var bytes = Encoding.UTF8.GetBytes(svg);
			return "data:image/svg+xml;base64," + Convert.ToBase64String(bytes);
		}
	}
}
