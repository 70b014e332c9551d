/*
 * Turns report page items into HTML in which each item is an element absolutely positioned in
 * inches, writing its CSS through the shared HtmlWriter. Style attributes added with
 * AddStyleAttribute attach to the next RenderBeginTag, so each method queues styles first and then
 * opens the tag. Text items nest inside a span, or inside a one-cell table for middle or bottom
 * alignment, and rotation and horizontal scaling are CSS transforms on an inner div. Images go
 * through the context's image cache and outputter, SVG is parsed and inlined, and table cells
 * render their own page's items recursively. Ellipses and rounded rectangles go to one shared
 * shape painter.
 */
using System;
using System.Linq;
using System.Numerics;

using System.Drawing;
using System.Globalization;
using System.Xml.Linq;
using DataDynamics.QuaveRen.Export.InternalC;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document.Section.Document.Filters;
using GrapeCity.QuaveRen.Export.Html.Page;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using TextLayoutParams = GrapeCity.QuaveRen.Core.Document.TextLayoutParams;
using ImageFormat = GrapeCity.QuaveRen.Document.Drawing.Imaging.ImageFormat;

namespace GrapeCity.QuaveRen.Export.Html.Section.Rendering
{
    /// <summary>
    /// Renders page items as absolutely positioned HTML elements.
    /// </summary>
	internal class DhtmlRenderStrategy : RenderStrategy
	{
        public DhtmlRenderStrategy(PageItemRenderContext renderContext, Func<string, string> onHyperlink)
            : base(renderContext, onHyperlink)
		{
		}

		/// <summary>
		/// Queues position:absolute plus top, left, width and height in inches. The invariant
		/// format keeps a dot as the decimal separator whatever the current culture is. When
		/// overflowHidden is set, content past the bounds is clipped, which rotated text, clipped
		/// images and clipping regions rely on.
		/// </summary>
		private void AddAbsolutePositionAttributes(RectangleF bounds, ExportContext style, bool overflowHidden)
		{
			AddAbsolutePosition(bounds.Top.ToString(invariantNumberFormat) + "in",
								bounds.Left.ToString(invariantNumberFormat) + "in",
								bounds.Width.ToString(invariantNumberFormat) + "in",
								bounds.Height.ToString(invariantNumberFormat) + "in");

			if (overflowHidden)
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Overflow, "hidden");
		}

        /// <summary>
        /// Draws a line-like item as a border on an element of zero width or height. The item
        /// counts as vertical only when it is strictly taller than wide. For example, bounds of
        /// 0.02in × 1in give width 0, height 1in and a 0.02in left border. A 1in × 0.02in item, or
        /// a square one, gets width 1in, height 0 and a top border as thick as its height.
        /// </summary>
        private void AddAbsolutePositionAndBorderAttributes(PageItem pi)
        {
            bool vertical = pi.Bounds.Height > pi.Bounds.Width;
            string width = pi.Bounds.Width.ToString(invariantNumberFormat) + "in";
            string height = pi.Bounds.Height.ToString(invariantNumberFormat) + "in";

            AddAbsolutePosition(pi.Bounds.Top.ToString(invariantNumberFormat) + "in",
                                pi.Bounds.Left.ToString(invariantNumberFormat) + "in",
                                vertical ? "0" : width,
                                vertical ? height : "0");

            // Add additional attributes
            HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderStyle, "solid");

            HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderBottomWidth, "0");
            HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderLeftWidth, vertical ? width : "0");
            HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderRightWidth, "0");
            HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderTopWidth, vertical ? "0" : height);

            if (pi is PageItemBackColor)
                HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Overflow, "hidden");
        }

		private void AddAbsolutePosition(string top, string left, string width, string height)
		{
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Position, "absolute");
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Top, top);
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Left, left);
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Width, width);
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Height, height);
		}

		/// <summary>
		/// Opens the wrapper tags, writes the encoded text and then closes the same tags in reverse
		/// order. The close-up block at the end tests the same condition as the opening block, so
		/// the two must be changed together.
		/// </summary>
		protected override void RenderPageItem(PageItemText piText)
		{
			AddAbsolutePositionAttributes(piText.Bounds, piText.Style, piText.Style.TextAngle != 0);

			var font = piText.Style.Font;

			// A font name with any character other than a letter is quoted so CSS reads it as one
			// family name. "Arial" stays bare, while "Times New Roman" becomes 'Times New Roman'.
			// An empty name passes All and stays unquoted.
			var fontName = font.Name.CssEncode();
			if (!fontName.All(char.IsLetter))
				fontName = "'" + fontName + "'";

			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, fontName);
			string fontSize = font.SizeInPoints.ToString(invariantNumberFormat) + "pt";
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.FontSize, fontSize);

			ARGBColorTranslator.WriteColor(HtmlWriter, HtmlTextWriterStyle.Color, piText.Style.ForeColor);
			if (font.Bold)
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "bold");

			if (font.Italic)
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.FontStyle, "italic");

			// The fontSize variable is reused here and below as a scratch string for other style
			// values.
			fontSize = RenderingUtils.SetAlignment(piText.Style.TextAlignment, piText.Style.RightToLeft);
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, fontSize);

			if (piText.Style.RightToLeft == true)
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Direction, "rtl");

			// Color.Empty means the item has no background of its own, and then no
			// background-color is written.
			if (piText.HardBackColor != Color.Empty)
				ARGBColorTranslator.WriteColor(HtmlWriter, HtmlTextWriterStyle.BackgroundColor, piText.HardBackColor);

			if (piText.Style.CharacterSpacing != 0.0f)
			{
				fontSize = string.Format(invariantNumberFormat, "{0}in", piText.Style.CharacterSpacing);
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.LetterSpacing, fontSize);
			}

            // The line height is the layout service's height for the font plus the style's extra
            // LineSpacing, written in inches.
            var lineHeight = RenderContext.GetLineHeight(font);
            lineHeight += piText.Style.LineSpacing;
            fontSize = string.Format(invariantNumberFormat, "{0}in", lineHeight);
            HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.LineHeight, fontSize);


			if (piText.Style.VerticalText)
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.WritingMode, "tb-rl");

			// One element gets only one text-decoration value here. When both underline and
			// strikeout are set, this element gets underline and an extra inner div gets
			// line-through further down.
			bool isUnderlineAndStrikeout = font.Underline && font.Strikeout;

			if (isUnderlineAndStrikeout || font.Underline)
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.TextDecoration, "underline");
			else if (font.Strikeout)
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.TextDecoration, "line-through");

			// Records whether an inner div was opened inside the span, so the closing code ends
			// that div before the span.
			bool wrapperSpan = false;
			// Top alignment or any rotation uses a span. Middle and bottom alignment use a
			// single-cell table, because a td's vertical-align places its content within the cell
			// height.
			if (piText.Style.VerticalTextAlignment == VerticalTextAlignment.Top || piText.Style.TextAngle != 0)
			{
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, "top");
				AddPaddingAttribute(piText, HtmlWriter);
				HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Span);
				if (piText.Style.TextAngle != 0)
				{
					// The inner div inherits the decoration so underline or strikeout still shows
					// inside the transformed box.
					if (font.Strikeout || font.Underline)
						HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.TextDecoration, "inherit");
					Rotate(piText, RenderContext.TextLayoutService);
					wrapperSpan = true;
					HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);
				}
				else if (piText.Style.ScaleX != 1.0f)
				{
					if (font.Strikeout || font.Underline)
						HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.TextDecoration, "inherit");
					HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Position, "absolute");
					Scale(piText);
					wrapperSpan = true;
					HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);
				}
			}
			else
			{
				// In the table branch, the scaleX transform and the reduced width go on the table
				// itself, since there is no inner div.
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderSpacing, "0");
				if (piText.Style.ScaleX != 1.0f)
				{
					Scale(piText);
				}
				HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Table);
				HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Tr);
				// The lower-cased enum name becomes the CSS value, for example Middle gives
				// "middle".
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, piText.Style.VerticalTextAlignment.ToString().ToLower());
				AddPaddingAttribute(piText, HtmlWriter);
				if (font.Strikeout || font.Underline)
					HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.TextDecoration, "inherit");
				HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Td);
			}

			if (isUnderlineAndStrikeout)
			{
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.TextDecoration, "line-through");
				HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);
			}

			// Counts the anchors opened for the hyperlink so the same number are closed after the
			// text. Bookmark anchors are written only when no hyperlink anchor was opened.
			int hyperlinkAnchors = 0;
			var encodedHyperlink = TryEncodeUrl(piText.Hyperlink);
			if (!string.IsNullOrEmpty(encodedHyperlink))
				hyperlinkAnchors = BeginHyperlinkAnchor(piText, encodedHyperlink, piText.Style.ForeColor);

			if (hyperlinkAnchors == 0)
				RenderBookmarkAnchors(piText);

			bool vertical = piText.Style.VerticalText;
			if (!vertical)
				HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Nobr);

			// Vertical text drops every newline and becomes one run. Other text is split on '\n',
			// with a br between lines and a nobr around them, so the browser does not wrap lines
			// on its own.
			string[] lines = vertical ? new string[] { piText.Text.Replace("\n", "") } : piText.Text.Split(new char[] { '\n' });
			for (int i = 0; i < lines.Length; i++)
			{
				// Spaces become &nbsp; after HTML encoding so runs of spaces are not collapsed by
				// the browser.
				string s = Core.Export.Html.Page.Styling.HtmlWriter.HtmlEncode(lines[i]).Replace(" ", "&nbsp;");
				HtmlWriter.Write(s);
				if (i < lines.Length - 1)
				{
					HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Br);
					HtmlWriter.RenderEndTag();
				}
			}

			if (!vertical)
				HtmlWriter.RenderEndTag();

			for (int i = 0; i < hyperlinkAnchors; ++i)
				EndHyperlinkAnchor();

			if (isUnderlineAndStrikeout)
				HtmlWriter.RenderEndTag();

			if (piText.Style.VerticalTextAlignment == VerticalTextAlignment.Top || piText.Style.TextAngle != 0)
			{
				if (wrapperSpan)
				{
					HtmlWriter.RenderEndTag();
				}
				HtmlWriter.RenderEndTag(); // span Tag 
			}
			else
			{
				HtmlWriter.RenderEndTag(); // td Tag
				HtmlWriter.RenderEndTag(); // tr Tag  
				HtmlWriter.RenderEndTag(); // table Tag  
			}
		}

		/// <summary>
		/// Uses border-box so padding is taken from inside the element's width and height rather
		/// than added to them. Padding values are in points, and only the positive sides are
		/// written, so zero or negative sides add nothing.
		/// </summary>
		private void AddPaddingAttribute(PageItemText piText, HtmlTextWriter writer)
		{
			if (piText.Style.Padding != PaddingEx.Empty)
			{
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BoxSizing, "border-box");
				if (piText.Style.Padding.Top > 0)
				{
					string paddingTop = string.Format(invariantNumberFormat, "{0}pt", piText.Style.Padding.Top);
					HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.PaddingTop, paddingTop);

				}

				if (piText.Style.Padding.Bottom > 0)
				{
					string paddingTop = string.Format(invariantNumberFormat, "{0}pt", piText.Style.Padding.Bottom);
					HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.PaddingBottom, paddingTop);
				}

				if (piText.Style.Padding.Left > 0)
				{
					string paddingLeft = string.Format(invariantNumberFormat, "{0}pt", piText.Style.Padding.Left);
					HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.PaddingLeft, paddingLeft);
				}

				if (piText.Style.Padding.Right > 0)
				{
					string paddingLeft = string.Format(invariantNumberFormat, "{0}pt", piText.Style.Padding.Right);
					HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.PaddingRight, paddingLeft);
				}
			}
		}

		/// <summary>
		/// Positions rotated text inside the item's padded box. It measures the text, finds the box
		/// the rotated text takes up, places that box by the horizontal and vertical alignment, and
		/// then writes a translate and rotate transform plus a width and height.
		/// </summary>
		private void Rotate(PageItemText piText, ITextLayoutService textLayout)
		{
			// Normalizes the angle to 0–359. For example, -90 gives ((-90 % 360) + 360) % 360 =
			// 270, and 450 gives 90.
			var angle = ((piText.Style.TextAngle % 360) + 360) % 360;
			bool isVertical = angle == 90 || angle == 270;
			// Padding is in points, so dividing by 72 turns it into inches. For example, a 2in
			// wide item with 9pt padding on the left and right gives 2 - 18/72 = 1.75in.
			float containerWidth = piText.Bounds.Width - (piText.Style.Padding.Left + piText.Style.Padding.Right) / 72.0f;
			float containerHeight = piText.Bounds.Height - (piText.Style.Padding.Top + piText.Style.Padding.Bottom) / 72.0f;
			// At 90° and 270° the text runs along the item's height, so the container height is
			// the wrapping width passed to layout.
			var measuredText = textLayout.Layout(piText.Text, piText.Style.Font, isVertical ? containerHeight : containerWidth, new TextLayoutParams
			{
				TextAngle = angle,
				WrapMode = piText.Style.WrapMode,
				EnableKinsoku = piText.Style.EnableKinsoku,
				HorizontalAlignment = piText.Style.TextAlignment,
				TextJustify = piText.Style.TextJustify,
				VerticalAlignment = piText.Style.VerticalTextAlignment,
				IsRtl = piText.Style.RightToLeft,
				CharacterSpacing = piText.Style.CharacterSpacing,
				LineSpacing = piText.Style.LineSpacing,
				IsVertical = piText.Style.VerticalText,
				MultiLine = true
			}).Size;
			// Swaps the measured size back to page axes for quarter turns, and each dimension is
			// then capped at the container size.
			var measuredSize = isVertical ? new SizeF(measuredText.Height, measuredText.Width) : measuredText;
			float textWidth = Math.Min(measuredSize.Width, containerWidth);
			float textHeight = Math.Min(measuredSize.Height, containerHeight);
			// Rotates the unrotated text rectangle about the origin and takes the size of the
			// result as the space the rotated text needs on the page.
			var bounds = Matrix3x2.CreateRotation((float)(angle * Math.PI / 180.0)).Transform(new RectangleF(0, 0, isVertical ? textHeight : textWidth, isVertical ? textWidth : textHeight)).ToRect();
			float leftOffset = piText.Style.TextAlignment == TextAlignment.Right
				? containerWidth - bounds.Width
				: (piText.Style.TextAlignment == TextAlignment.Center ? (containerWidth - bounds.Width) / 2 : 0);
			// A half turn puts the start of the text on the opposite side, so left and right
			// offsets trade places. For example, with a container 2in wide and a rotated box 1in
			// wide, Left alignment gives an offset of 1 and Right gives 0.
			if (angle == 180 && piText.Style.TextAlignment != TextAlignment.Center)
				leftOffset = piText.Style.TextAlignment == TextAlignment.Right ? 0 : containerWidth - bounds.Width;
			float topOffset = piText.Style.VerticalTextAlignment == VerticalTextAlignment.Bottom
				? containerHeight - bounds.Height
				: (piText.Style.VerticalTextAlignment == VerticalTextAlignment.Middle ? (containerHeight - bounds.Height) / 2 : 0);
			// Centers the unrotated text box on the centre of the placed rotated box. Rotating the
			// box about its own centre then leaves it inside that space.
			var textRect = new RectangleF(leftOffset + bounds.Width / 2 - (isVertical ? textHeight : textWidth) / 2, topOffset + bounds.Height / 2 - (isVertical ? textWidth : textHeight) / 2, isVertical ? textHeight : textWidth, isVertical ? textWidth : textHeight);
			// The angle is negated because a positive CSS rotate() turns clockwise. Values are
			// rounded to two decimals.
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Transform, string.Format(CultureInfo.InvariantCulture, "translate({0:0.##}in,{1:0.##}in) rotate({2:0.##}deg)", textRect.X, textRect.Y, -angle));
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Width, string.Format(CultureInfo.InvariantCulture, "{0:0.##}in", textRect.Width));
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Height, string.Format(CultureInfo.InvariantCulture, "{0:0.##}in", textRect.Height));
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, piText.Style.TextAlignment.ToString().ToLower());
		}

		/// <summary>
		/// Squeezes or stretches text horizontally from the start edge: top-left, or top-right for
		/// right-to-left text. The pre-scale width is the padded width divided by ScaleX, so after
		/// scaling it fills the box. For example, a width of 2in with ScaleX 0.5 becomes 4in before
		/// scaling. The ".##" format writes 0.5 as ".5".
		/// </summary>
		private void Scale(PageItemText piText)
		{
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Transform, "scaleX(" + piText.Style.ScaleX.ToString(".##", CultureInfo.InvariantCulture) + ")");
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.TransformOrigin, piText.Style.RightToLeft ? "right top" : "left top");
			var tW = piText.Bounds.Width;
			if (piText.Style.Padding != PaddingEx.Empty)
			{
				tW -= (piText.Style.Padding.Left + piText.Style.Padding.Right) / 72.0f;
			}
			tW = tW / piText.Style.ScaleX;
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Width, tW.ToString(invariantNumberFormat) + "in");
		}

		/// <summary>
		/// The outer span is positioned and, when there is a clip, hides overflow. The inner span
		/// is sized to the full SVG image.
		/// </summary>
		protected override void RenderPageItem(PageItemSvg piSvg)
		{
			AddAbsolutePositionAttributes(piSvg.Bounds, piSvg.Style, piSvg.ClipBounds.HasValue);

			HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Span);

			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderStyle, "none");
			var value = piSvg.ImageBounds.Width.ToString(invariantNumberFormat) + "in";
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Width, value );
			value = (piSvg.ImageBounds.Height).ToString(invariantNumberFormat) + "in";
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Height, value);
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Display, "block"); // Hides small spaces under svg.

			// When the image starts before the clip rectangle, a negative margin shifts it so the
			// part outside the clip falls beyond the outer span and is hidden. Differences smaller
			// than 0.001in are ignored as rounding noise.
			if (piSvg.ClipBounds.HasValue)
			{
				var clip = piSvg.ClipBounds.Value;
				var left = (piSvg.ImageBounds.X - clip.X);
				if (left < -0.001f)
					HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, left.ToString(invariantNumberFormat) + "in");

				var top = (piSvg.ImageBounds.Y - clip.Y);
				if (top < -0.001f)
					HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.MarginTop, top.ToString(invariantNumberFormat) + "in");
			}

			// Relative positioning makes the SVG root's absolute top:0;left:0 refer to this inner
			// span.
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Position, "relative");
			HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Span);

			// load the svg document via XDocument.
			XDocument doc = XDocument.Load(new System.IO.StringReader(piSvg.GetSvgData(RenderContext.GetNextSvgIndex())));
			// This replaces any style attribute the SVG root already had.
			doc.Root.SetAttributeValue("style", "position:absolute;top:0;left:0;");

			// write it enclosed in the span tags
			HtmlWriter.Write(doc.ToString(System.Xml.Linq.SaveOptions.None));
			HtmlWriter.RenderEndTag(); // span
			HtmlWriter.RenderEndTag(); // span
		}

		/// <summary>
		/// Uses the item's own image stream when it has one. Otherwise it loads the resource's
		/// stream once and keeps it in the context's ResourcesStream, keyed by InnerKey, for later
		/// items using the same resource.
		/// </summary>
		protected override void RenderPageItem(PageItemImage piImage)
		{
			string pictureAddress = string.Empty;
			var imageStream = piImage.Image;
			string resKey = null;
			if (imageStream == null)
			{
				resKey = piImage.ImageRes.InnerKey.ToString();
				if (!RenderContext.ResourcesStream.TryGetValue(piImage.ImageRes.InnerKey, out imageStream))
				{
					imageStream = piImage.ImageRes.GetImageStream();
					RenderContext.ResourcesStream[piImage.ImageRes.InnerKey] = imageStream; //store to the key then can get it back.
				}
			}

			// Without an outputter, or without a stream, src stays an empty string.
			if (RenderContext.HtmlOutputter != null && imageStream != null)
			{
				// The cache entry stores the address returned by the outputter. Only an entry with
				// no address yet is written out, and later items on the same entry reuse its
				// address.
				var cacheIndex = RenderContext.ImageCache.Add(imageStream, resKey);
				pictureAddress = RenderContext.ImageCache.GetFileName(cacheIndex);
				if (pictureAddress == null)
				{
					var imageData = RenderContext.ImageCache.GetImageData(cacheIndex);
					// PNG data is written out as PNG, and every other format is written out as
					// JPEG.
					var outputKind = imageData.ImageFormat.Guid == ImageFormat.Png.Guid ? HtmlOutputKind.Png : HtmlOutputKind.Jpeg;

					pictureAddress = RenderContext.HtmlOutputter.OutputHtmlData(new HtmlOutputInfoArgs(outputKind, imageData.MemoryStream));
					// Rewinds the cached stream after output so it can be read again from the
					// start.
					imageData.MemoryStream.Position = 0;
					RenderContext.ImageCache.SetFileName(cacheIndex, pictureAddress);
				}
			}
			AddAbsolutePositionAttributes(piImage.Bounds, piImage.Style, piImage.ClipBounds.HasValue);

			HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Span);

			int hyperlinkAnchors = 0;
			var encodedHyperlink = TryEncodeUrl(piImage.Hyperlink);
			if (!string.IsNullOrEmpty(encodedHyperlink))
				hyperlinkAnchors = BeginHyperlinkAnchor(piImage, encodedHyperlink, piImage.Style.ForeColor);

			if (hyperlinkAnchors == 0)
				RenderBookmarkAnchors(piImage);

			HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Src, pictureAddress, true);
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderStyle, "none");

			// Same clip offset as for SVG: a negative margin pushes the part before the clip
			// rectangle outside the clipped span.
			if (piImage.ClipBounds.HasValue)
			{
				var clip = piImage.ClipBounds.Value;
				var left = (piImage.ImageBounds.X - clip.X);
				if (left < -0.001f)
					HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, left.ToString(invariantNumberFormat) + "in");

				var top = (piImage.ImageBounds.Y - clip.Y);
				if (top < -0.001f)
					HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.MarginTop, top.ToString(invariantNumberFormat) + "in");
			}
			var value = piImage.ImageBounds.Width.ToString(invariantNumberFormat) + "in";
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Width, value);
			value = (piImage.ImageBounds.Height).ToString(invariantNumberFormat) + "in";
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Height, value);
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Display, "block"); // Hides small spaces under the image.
			HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Img);
			HtmlWriter.RenderEndTag(); // img
			if (!string.IsNullOrEmpty(encodedHyperlink))
				EndHyperlinkAnchor();
			HtmlWriter.RenderEndTag(); // span
		}

		/// <summary>
		/// A background fill is drawn as a border of the item's colour on an element of zero width
		/// or height.
		/// </summary>
		protected override void RenderPageItem(PageItemBackColor piBackColor)
		{
			AddAbsolutePositionAndBorderAttributes(piBackColor);
			ARGBColorTranslator.WriteColor(HtmlWriter, HtmlTextWriterStyle.BorderColor, piBackColor.Style.BackColor);
			HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Span);
			RenderBookmarkAnchors(piBackColor);
			HtmlWriter.RenderEndTag();
		}

		/// <summary>
		/// Writes the table at the item's top-left corner, then a row of cells for each table row.
		/// Each cell renders its own page items.
		/// </summary>
		protected override void RenderPageItem(PageItemTable piTable)
		{
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Position, "absolute");
			var strVal = piTable.Bounds.Top.ToString(invariantNumberFormat) + "in";
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Top, strVal);
			strVal = piTable.Bounds.Left.ToString(invariantNumberFormat) + "in";
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Left, strVal);

			AddBorderStyleAttributes(piTable.Table.Attributes.Border);

			// Borders collapse only when every side of the cell spacing is zero or less.
			if (piTable.Table.Attributes.CellSpacing.Top.Value <= 0.0f
				&& piTable.Table.Attributes.CellSpacing.Left.Value <= 0
				&& piTable.Table.Attributes.CellSpacing.Right.Value <= 0
				&& piTable.Table.Attributes.CellSpacing.Bottom.Value <= 0)
			{
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderCollapse, "collapse");
			}

			var table = piTable.Table;
			HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Table); // table
			foreach (Row row in table.Rows)
			{
				HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Tr); // row
				foreach (PageCell cell in row.Cells)
					RenderCell(cell);
				HtmlWriter.RenderEndTag(); // row
			}
			HtmlWriter.RenderEndTag(); // table
		}

		protected override void RenderPageItem(PageItemEllipse piEllipse)
		{
            HtmlShapePainterFactory.ShapePainter().DrawEllipse(piEllipse, HtmlWriter);
		}

		protected override void RenderPageItem(PageItemRoundRectEx piRoundRect)
		{
			HtmlShapePainterFactory.ShapePainter().DrawRoundRectEx(piRoundRect, HtmlWriter);
		}

        /// <summary>
        /// Opens a div that clips to the given bounds. Items rendered before the matching
        /// PageItemClippingEnd go inside it, so begin and end items must be paired.
        /// </summary>
        protected override void RenderPageItem(PageItemClippingBegin piRoundRect)
        {
            AddAbsolutePositionAttributes(piRoundRect.Bounds, piRoundRect.Style, true);

            HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);
        }

        protected override void RenderPageItem(PageItemClippingEnd piRoundRect)
        {
            HtmlWriter.RenderEndTag();
        }

		/// <summary>
		/// Sets the cell size both as HTML attributes and as CSS, in inches. Content is aligned to
		/// the top of the cell.
		/// </summary>
		private void RenderCell(ITableCell cell)
		{
			if (cell.Attributes.ColSpan > 1)
				HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Colspan, cell.Attributes.ColSpan.ToString(), true);

			if (cell.Attributes.RowSpan > 1)
				HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Rowspan, cell.Attributes.RowSpan.ToString(), true);

			var valAttrib = cell.Bounds.Width.ToString(CultureInfo.InvariantCulture) + "in";
			HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Width, valAttrib, true);
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Width, valAttrib);

			valAttrib = cell.Bounds.Height.ToString(CultureInfo.InvariantCulture) + "in";
			HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Height, valAttrib, true);
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Height, valAttrib);

			AddBorderStyleAttributes(cell.Attributes.Border);
			HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Valign, "top", true);
			HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Td);

			// A cell that is not a PageCell has no page content and stays an empty td.
			PageCell pageCell = cell as PageCell;
			if (pageCell == null)
			{
				HtmlWriter.RenderEndTag(); //td
				return;
			}

			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Position, "relative");
			HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);

			// Negating the cell's location makes page items that are positioned on the cell's page
			// land relative to this div. For example, a cell at (1in, 2in) gives an offset of (-1,
			// -2).
			PointF offset = new PointF(cell.Bounds.Location.X * -1,
									   cell.Bounds.Location.Y * -1);
			// Rebuilds the cell page's items with the same cache, margins, layout service and
			// fonts as the outer page. The last argument is true when the outputter is an
			// OutputMht.
			PageItemCollection items = HtmlExport.PageItemsFromPage(CanvasUtils.ConvertToFilteredPage(pageCell.Page), RenderContext.ImageCache,
																	RenderContext.IncludePageMargins, RenderContext.TextLayoutService, RenderContext.Fonts, RenderContext.HtmlOutputter is OutputMht);
			RenderPageItems(items, offset);
			HtmlWriter.RenderEndTag(); // div

			HtmlWriter.RenderEndTag(); // td
		}
	}
    /// <summary>
    /// HTML shape paint factory
    /// </summary>
	internal class HtmlShapePainterFactory
	{
		/// <summary>
		/// Lock object that guards the first creation of the shared painter.
		/// </summary>
		private static object syncObject = new object();
		private static IHtmlShapePainter iPainter = null;

		/// <summary>
		/// Obtaining HTML Shape Painter.
		/// It always return CSS3 shape painter
		/// </summary>
		public static IHtmlShapePainter ShapePainter()
		{
			// Once the painter exists, callers return it without taking the lock. The second null
			// check inside the lock stops two threads that both saw null from each creating an
			// instance.
			if (iPainter != null)
				return iPainter;

			lock (syncObject)
			{
				if (iPainter == null)
				{
					iPainter = new Css3HtmlShapePainter();
				}
			}

			return iPainter;
		}
	}
}
