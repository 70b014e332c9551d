/*
 * Renders a check-box report item into Word HTML. The base text-box renderer first writes the
 * item's text, and then a VML image shape is added that shows a checked or unchecked bitmap.
 * Overriding Paddings and TextAlign moves the text away from the check by the check size plus
 * spacing, on the sides chosen by CheckAlignment. The check's absolute page position is worked out
 * from the layout area, minus its borders and padding, using the same alignment. The shape-type
 * XML is read once from an embedded resource and written only before the first shape this renderer
 * instance emits, and each shape gets the next id number.
 */
using System;
using System.Drawing;
using System.IO;
using System.Globalization;
using System.Text;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Export.Word.Page.Tools;

namespace GrapeCity.QuaveRen.Export.Word.Page.Renderers
{
	/// <summary>
	/// This class provides rendering of check boxes into the Word format.
	/// </summary>
	internal sealed class CheckBoxRenderer : TextBoxRenderer
	{
		#region Constants

		/// <summary>
		/// Side length in twips of the square check image; the same value is reserved in the text
		/// padding on the check's side.
		/// </summary>
		public const int CheckSizeTwips = 180; // 0.125 inch
		/// <summary>
		/// Gap between check and text; together with CheckSizeTwips the text is inset by 180 + 36 =
		/// 216 twips on the check's side.
		/// </summary>
		public const int CheckSpacingTwips = 36; // 0.025 inch
		private const string CheckBoxCheckedFileName = "CheckBoxChecked.png";
		private const string CheckBoxUncheckedFileName = "CheckBoxUnchecked.png";
		#endregion

		#region Fields

		/// <summary>
		/// Holds the shape-type definition text, filled lazily by the ImageShapeType getter from
		/// the assembly's embedded resource.
		/// </summary>
		private string _imageShapeType;
		/// <summary>
		/// Stays true until the ImageShapeType getter is first read, so the definition is emitted
		/// only before the first check shape of this instance.
		/// </summary>
		private bool _renderShapeType = true;
		/// <summary>
		/// First number used in shape ids: the first check gets "_x0000_cb1037", the next
		/// "_x0000_cb1038", and so on.
		/// </summary>
		private const int ShapeIdInitialNumber = 1037;
		private const float Twipsperinch = 1440f; // twips

		#endregion

		#region Private variables

		/// <summary>
		/// Item currently being rendered. The overridden Paddings and TextAlign dereference it, so
		/// it is assigned before base rendering starts.
		/// </summary>
		private ICheckBox _checkBox;

		#endregion

		#region Initializing

		public CheckBoxRenderer()
		{
			ShapeIdPrefix = "_x0000_cb";
			ShapeIdNumber = ShapeIdInitialNumber;
		}
		#endregion

		#region IRenderer Members

		public override void Render(ILayoutArea layoutArea, WordRendererContext context)
		{
			// The cast throws InvalidCastException if the area's item is not an ICheckBox.
			_checkBox = (ICheckBox) layoutArea.ReportItem;
			base.Render(layoutArea, context);
			// The check shape is written after everything the base renderer produced for the text.
			RenderCheckBox();
		}

		#endregion

		#region Helpers

		private void RenderCheckBox()
		{
			if (_renderShapeType)
			{
				_context.WordHtmlWriter.WriteLine(ImageShapeType);
			}

			_htmlWriter.WriteBeginShape();
			_htmlWriter.WriteAttribute("id", ShapeIdPrefix + ShapeIdNumber.ToString());
			// Advance so the next check box rendered by this instance gets a distinct id.
			ShapeIdNumber++;
			_htmlWriter.WriteAttribute("type", "#_x0000_t75");
			SizeF styleSize = new SizeF(CheckSizeTwips, CheckSizeTwips);
			// styleSize is fixed at 180 by 180 twips, so this condition always holds and
			// preferrelative is always written as "f".
			if (!styleSize.Equals(SizeF.Empty))
			{
				_htmlWriter.WriteAttribute("o:preferrelative", "f");
			}

			_htmlWriter.WriteStyle(Style);
			_htmlWriter.CloseTag();

			_htmlWriter.WriteBeginTag("v:imagedata");
			// The checked state alone selects which embedded bitmap is shown.
			string resourceFileName = _checkBox.Checked ? CheckBoxCheckedFileName : CheckBoxUncheckedFileName;
			// The resource name is first turned into an image key by ImageManager, and that key is
			// then resolved to the src value.
			string key = _context.ImageManager.GetResourceImageKey(resourceFileName, _context);
			_htmlWriter.WriteAttribute("src", _context.ImageManager.GetImageSrc(key));
			_htmlWriter.CloseTag();
			_htmlWriter.WriteEndTag("v:imagedata");

			_htmlWriter.WriteLine();
			_htmlWriter.WriteEndShape();

			_htmlWriter.WriteLine();
		}

		/// <summary>
		/// Builds the shape style: the optional leading position, size in inches, then the
		/// page-absolute location from GetLocationStyle.
		/// </summary>
		private string Style
		{
			get
			{
				StringBuilder styleBuilder = new StringBuilder();

				// When the area needs relative positioning, no leading position entry is written
				// here.
				if (!Utils.NeedsRelativePosition(_layoutArea))
				{
					styleBuilder.Append("position:absolute;");
				}

				var styleSize = GetStyleSize();

				// Twips become inches by dividing by 1440; 180 gives "width:0.125in;".
				styleBuilder.AppendFormat(CultureInfo.InvariantCulture, "width:{0}in;", styleSize.Width / Twipsperinch);
				styleBuilder.AppendFormat(CultureInfo.InvariantCulture, "height:{0}in;", styleSize.Height / Twipsperinch);
				float borderWidthLeft, borderWidthTop, borderWidthRight, borderWidthBottom;
				CalculateBorderWidths(out borderWidthLeft, out borderWidthTop, out borderWidthRight,
					out borderWidthBottom);

				// Content box relative to the layout area. For example, a 2000x500 area with
				// 20-twip borders and no padding gives (20, 20, 1960, 460).
				var checkBounds = new RectangleF(borderWidthLeft, borderWidthTop, _layoutArea.Width - borderWidthLeft - borderWidthRight, 
					_layoutArea.Height - borderWidthTop - borderWidthBottom);
				// The location is computed inside the content box, then shifted by the area's Left
				// and Top to become a page position.
				PointF checkLocation = CalculateCheckLocation(_checkBox.CheckAlignment, checkBounds, CheckSizeTwips);
				checkLocation.X += _layoutArea.Left;
				checkLocation.Y += _layoutArea.Top;
				styleBuilder.Append(GetLocationStyle(_layoutArea, checkLocation, _context, 0f, 0f));

				return styleBuilder.ToString();
			}
		}

		/// <summary>
		/// Returns each side's inset in twips, border plus padding, which keeps the check inside
		/// the item's content area.
		/// </summary>
		private void CalculateBorderWidths(out float leftBorderWidth, out float topBorderWidth, out float rightBorderWidth,
			out float bottomBorderWidth)
		{

			var style = _layoutArea.ReportItem.Style;
			leftBorderWidth = style.LeftBorderWidth.ToTwips();
			rightBorderWidth = style.RightBorderWidth.ToTwips();
			topBorderWidth = style.TopBorderWidth.ToTwips();
			bottomBorderWidth = style.BottomBorderWidth.ToTwips();

			// Widths of individual borders are ignored when the default border is set explicitly
			float borderDefaultWidth = style.DefaultBorderWidth.ToTwips();
			// A positive default width replaces all four individual widths; for example, a default
			// of 30 gives 30 on every side.
			if (borderDefaultWidth > 0)
			{
				leftBorderWidth = rightBorderWidth = topBorderWidth = bottomBorderWidth = borderDefaultWidth;
			}

			// Padding is added after the border choice, so each inset is border plus padding.
			leftBorderWidth += style.PaddingLeft.ToTwips();
			rightBorderWidth += style.PaddingRight.ToTwips();
			topBorderWidth += style.PaddingTop.ToTwips();
			bottomBorderWidth += style.PaddingBottom.ToTwips();

		}

		/// <summary>
		/// Writes page-relative absolute positioning: margins in inches from the twips location
		/// plus the offsets, and a z-index from Utils.GetZIndex. A null layoutArea gives zero
		/// margins before the offsets.
		/// </summary>
		private static string GetLocationStyle(ILayoutArea layoutArea, PointF location, WordRendererContext context, float offsetX, float offsetY)
		{
			StringBuilder styleBuilder = new StringBuilder();

			styleBuilder.Append("mso-position-horizontal:absolute;mso-position-horizontal-relative:page;mso-position-vertical:absolute;mso-position-vertical-relative:page;position:absolute;");

			float marginLeft = layoutArea != null ? location.X : 0f;
			float marginTop = layoutArea != null ? location.Y : 0f;

			var marginLeftLength = Length.FromTwips(marginLeft + offsetX);
			var marginLeftInches = marginLeftLength.ToInches();
			styleBuilder.AppendFormat(CultureInfo.InvariantCulture, "margin-left:{0}in;", marginLeftInches);
			var marginTopLength = Length.FromTwips(marginTop + offsetY);
			var marginTopInches = marginTopLength.ToInches();
			styleBuilder.AppendFormat(CultureInfo.InvariantCulture, "margin-top:{0}in;", marginTopInches);

			int zIndex = Utils.GetZIndex(layoutArea, context);
			styleBuilder.AppendFormat(CultureInfo.InvariantCulture, "z-index:{0};", zIndex);

			return styleBuilder.ToString();
		}

		private SizeF GetStyleSize()
		{
			return new SizeF(CheckSizeTwips, CheckSizeTwips);
		}

		private string ImageShapeType
		{
			get
			{
				if (string.IsNullOrEmpty(_imageShapeType))
				{
					using (var stream = GetType().Assembly.GetManifestResourceStream("GrapeCity.QuaveRen.Export.Word.Page.AssemblyResources.ImageShapeType.xml"))
					using (var reader = new StreamReader(stream))
					{
						_imageShapeType = reader.ReadToEnd();
					}
				}
				_renderShapeType = false;
				return _imageShapeType;
			}
		}

		/// <summary>
		/// Returns the top-left corner of a checkSize square placed in bounds. For example, center
		/// with Left 20 and Width 1960 gives X = 20 + 980 - 90 = 910. Values not listed leave the
		/// coordinate at 0.
		/// </summary>
		private static PointF CalculateCheckLocation(CheckAlignment checkAlignment, RectangleF bounds, float checkSize)
		{
			PointF result = new PointF();
			switch (checkAlignment)
			{
				case CheckAlignment.BottomLeft:
				case CheckAlignment.MiddleLeft:
				case CheckAlignment.TopLeft:
					result.X = bounds.Left;
					break;
				case CheckAlignment.BottomCenter:
				case CheckAlignment.MiddleCenter:
				case CheckAlignment.TopCenter:
					result.X = bounds.Left + bounds.Width/2 - checkSize/2;
					break;
				case CheckAlignment.BottomRight:
				case CheckAlignment.MiddleRight:
				case CheckAlignment.TopRight:
					result.X = bounds.Right - checkSize;
					break;
			}
			switch (checkAlignment)
			{
				case CheckAlignment.TopLeft:
				case CheckAlignment.TopCenter:
				case CheckAlignment.TopRight:
					result.Y = bounds.Top;
					break;
				case CheckAlignment.MiddleLeft:
				case CheckAlignment.MiddleCenter:
				case CheckAlignment.MiddleRight:
					result.Y = bounds.Top + bounds.Height/2 - checkSize/2;
					break;
				case CheckAlignment.BottomLeft:
				case CheckAlignment.BottomCenter:
				case CheckAlignment.BottomRight:
					result.Y = bounds.Bottom - checkSize;
					break;
			}
			return result;
		}

		/// <summary>
		/// The item's padding in twips, plus room for the check, formatted as four comma-separated
		/// point lengths in the order left, top, right, bottom.
		/// </summary>
		protected override string Paddings
		{
			get
			{
				var style = _checkBox.Style;
				float paddingLeft = style.PaddingLeft.ToTwips();
				float paddingTop = style.PaddingTop.ToTwips();
				float paddingRight = style.PaddingRight.ToTwips();
				float paddingBottom = style.PaddingBottom.ToTwips();
				ApplyExtraPaddings(ref paddingLeft, ref paddingTop, ref paddingRight, ref paddingBottom);
				return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}",
					Length.FromTwips(paddingLeft, Length.Unit.Points),
					Length.FromTwips(paddingTop, Length.Unit.Points),
					Length.FromTwips(paddingRight, Length.Unit.Points),
					Length.FromTwips(paddingBottom, Length.Unit.Points));
			}
		}

		/// <summary>
		/// Adds 216 twips on the check's horizontal side and on its vertical side. Center columns
		/// add nothing horizontally and Middle rows add nothing vertically, so MiddleCenter adds
		/// nothing at all, while TopLeft widens both the left and top padding.
		/// </summary>
		private void ApplyExtraPaddings(ref float paddingLeft, ref float paddingTop, ref float paddingRight, ref float paddingBottom)
		{
			var verticalAligment = _checkBox.CheckAlignment;
			switch (verticalAligment)
			{
				case CheckAlignment.BottomLeft:
				case CheckAlignment.MiddleLeft:
				case CheckAlignment.TopLeft:
					paddingLeft += CheckSizeTwips + CheckSpacingTwips;
					break;
				case CheckAlignment.BottomRight:
				case CheckAlignment.MiddleRight:
				case CheckAlignment.TopRight:
					paddingRight += CheckSizeTwips + CheckSpacingTwips;
					break;
			}
			switch (verticalAligment)
			{
				case CheckAlignment.BottomLeft:
				case CheckAlignment.BottomCenter:
				case CheckAlignment.BottomRight:
					paddingBottom += CheckSizeTwips + CheckSpacingTwips;
					break;
				case CheckAlignment.TopLeft:
				case CheckAlignment.TopCenter:
				case CheckAlignment.TopRight:
					paddingTop += CheckSizeTwips + CheckSpacingTwips;
					break;
			}
		}

		/// <summary>
		/// Text alignment follows the check's horizontal alignment and is passed, with the item's
		/// direction and value, to Utils.GetTextAlign.
		/// </summary>
		protected override string TextAlign
		{
			get { return Utils.GetTextAlign(CalculateHorizontalAlignment(_checkBox), _checkBox.Style.Direction, _checkBox.Value); }
		}

		/// <summary>
		/// Maps the check's column to an alignment name; the left group and any other value give
		/// "Left".
		/// </summary>
		private static string CalculateHorizontalAlignment(ICheckBox checkBox)
		{
			switch (checkBox.CheckAlignment)
			{
				case CheckAlignment.BottomRight:
				case CheckAlignment.MiddleRight:
				case CheckAlignment.TopRight:
					return "Right";
				case CheckAlignment.BottomCenter:
				case CheckAlignment.MiddleCenter:
				case CheckAlignment.TopCenter:
					return "Center";
				default:
					return "Left";
			}
		}
		#endregion

	}
}
