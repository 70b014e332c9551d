/*
 * Shared base for HTML check box renderers: it derives text alignment from the box's
 * CheckAlignment, computes where the check glyph sits inside given bounds, and produces the glyph
 * as an inline SVG data URI. Padding is the text box padding plus check box extras, with a variant
 * that omits the extras for callers needing the plain box padding. Every alignment method casts
 * the item to ICheckBox, so it must be given check box items.
 */
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Resources;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Html.Page.Core.HtmlRenderers;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using System;
using System.Drawing;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers
{
	internal abstract class CheckBoxRenderer : TextboxRenderer
	{
		public const int CheckSizeTwips = 180; // 9 points
		public const int CheckSpacingTwips = 36; // 1.8 points

		private const string CheckedImageName = "CheckBoxChecked.svg";
		private const string UncheckedImageName = "CheckBoxUnchecked.svg";

		/// <summary>
		/// Runs the base text box padding first, then lets HtmlUtils widen it by reference for the
		/// check glyph; calling them the other way round would let the base out parameters
		/// overwrite the extras.
		/// </summary>
		protected override void GetPadding(ILayoutArea layoutArea, out float paddingLeft, out float paddingTop, out float paddingRight, out float paddingBottom)
		{
			base.GetPadding(layoutArea, out paddingLeft, out paddingTop, out paddingRight, out paddingBottom);
			HtmlUtils.GetCheckBoxExtraPadding(layoutArea, ref paddingLeft, ref paddingTop, ref paddingRight, ref paddingBottom);
		}

		protected void GetPaddingWithoutExtras(ILayoutArea layoutArea, out float paddingLeft, out float paddingTop, out float paddingRight, out float paddingBottom)
		{
			base.GetPadding(layoutArea, out paddingLeft, out paddingTop, out paddingRight, out paddingBottom);
		}

		/// <summary>
		/// The column of the alignment picks the CSS value; left-column values, and any value not
		/// listed, fall through to left.
		/// </summary>
		protected override string CalculateHorizontalAlignment(IStyle style, ITextItem item)
		{
			var checkBox = (ICheckBox)item;
			switch (checkBox.CheckAlignment)
			{
				case CheckAlignment.TopRight:
				case CheckAlignment.MiddleRight:
				case CheckAlignment.BottomRight:
					return "right";
				case CheckAlignment.TopCenter:
				case CheckAlignment.MiddleCenter:
				case CheckAlignment.BottomCenter:
					return "center";
			}

			return "left";
		}

		/// <summary>
		/// The row of the alignment picks the vertical value, with top-row and unlisted values
		/// falling through to top.
		/// </summary>
		protected override string CalculateVerticalAlignment(IStyle style, ITextItem item)
		{
			var checkAlignment = ((ICheckBox)item).CheckAlignment;
			switch (checkAlignment)
			{
				case CheckAlignment.BottomLeft:
				case CheckAlignment.BottomCenter:
				case CheckAlignment.BottomRight:
					return "bottom";
				case CheckAlignment.MiddleLeft:
				case CheckAlignment.MiddleCenter:
				case CheckAlignment.MiddleRight:
					return "middle";
			}

			return "top";
		}

		/// <summary>
		/// Places a square of side checkSize at the left, centre or right of bounds and at its top,
		/// middle or bottom. Example: Left 100, Width 400, checkSize 180 with MiddleCenter gives X
		/// = 100 + 200 - 90 = 210. An unlisted alignment leaves that coordinate at 0.
		/// </summary>
		protected static PointF CalculateCheckLocation(CheckAlignment checkAlignment, RectangleF bounds, float checkSize)
		{
			var check = new PointF();
			switch (checkAlignment)
			{
				case CheckAlignment.TopLeft:
				case CheckAlignment.MiddleLeft:
				case CheckAlignment.BottomLeft:
					check.X = bounds.Left;
					break;
				case CheckAlignment.TopCenter:
				case CheckAlignment.MiddleCenter:
				case CheckAlignment.BottomCenter:
					check.X = bounds.Left+bounds.Width/2 - checkSize/2;
					break;
				case CheckAlignment.TopRight:
				case CheckAlignment.MiddleRight:
				case CheckAlignment.BottomRight:
					check.X = bounds.Right - checkSize;
					break;
			}

			switch (checkAlignment)
			{
				case CheckAlignment.TopLeft:
				case CheckAlignment.TopCenter:
				case CheckAlignment.TopRight:
					check.Y = bounds.Top;
					break;
				case CheckAlignment.MiddleLeft:
				case CheckAlignment.MiddleCenter:
				case CheckAlignment.MiddleRight:
					check.Y = bounds.Top + bounds.Height / 2 - checkSize / 2;
					break;
				case CheckAlignment.BottomLeft:
				case CheckAlignment.BottomCenter:
				case CheckAlignment.BottomRight:
					check.Y = bounds.Bottom - checkSize;
					break;
			}
			return check;
		}

		protected string GetCheckBoxImage(ICheckBox checkBox)
		{
			using (var imgStream = R.GetResource(checkBox.Checked ? CheckedImageName : UncheckedImageName))
			using (var reader = new StreamReader(imgStream))
			{
				string imgContent = reader.ReadToEnd();
				// setup check color if specified
				if (!string.IsNullOrEmpty(checkBox.Style.Color))
				{
					// Replace swaps every occurrence of the text black in the SVG, so the style
					// colour tints the whole glyph.
					imgContent = imgContent.Replace("black", CssConvert.Color(checkBox.Style.Color));
				}

				return GetBase64EncodedImage(imgContent);
			}
		}

		private static string GetBase64EncodedImage(string imageContent)
		{
			var buffer = Encoding.UTF8.GetBytes(imageContent);
			return "data:image/svg+xml;base64," + Convert.ToBase64String(buffer);
		}
	}
}
