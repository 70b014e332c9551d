/*
 * Converts laid-out page items (text, SVG, images, background fills, tables, ellipses, rounded
 * rectangles and containers) into absolutely positioned HTML through the shared HtmlWriter, with
 * positions and sizes in inches formatted with invariantNumberFormat. Each method adds its style
 * attributes first and then opens the element with RenderBeginTag, and every opened tag is closed
 * in reverse order before the method returns. The exception is a container: ContainerStartItem
 * opens a div that only the matching ContainerEndItem closes. Tables recurse: each PageCell's own
 * page is turned back into page items and rendered inside the cell, using this renderer's font
 * resolver and compatibility mode.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Xml.Linq;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using GrapeCity.QuaveRen.Document.Drawing.Imaging;
using GrapeCity.QuaveRen.Document.Section.Document.Filters;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Html.Section;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Document;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.QuaveRen.Export.Html.Internal
{
	internal class HtmlPageRenderer : PageItemRenderer
	{
		/// <summary>
		/// Set only by the four-argument constructor and passed on when a table cell's nested page
		/// is converted to page items; with the two-argument constructor it stays null.
		/// </summary>
		private IFontResolver fontResolver;
		/// <summary>
		/// Passed with fontResolver to nested cell pages; keeps its default value when the
		/// two-argument constructor is used.
		/// </summary>
		private CompatibilityModes compatibilityMode;
		
		/// <summary>
		/// Runs the base setup through the two-argument constructor first, then stores the values
		/// that nested table pages need.
		/// </summary>
		public HtmlPageRenderer(RenderContext2 renderContext, Func<string, string> onHyperlink, IFontResolver fontResolver, CompatibilityModes compatibilityMode) : this(renderContext, onHyperlink)
		{
			this.fontResolver = fontResolver;
			this.compatibilityMode = compatibilityMode;
		}
		
		public HtmlPageRenderer(RenderContext2 renderContext, Func<string, string> onHyperlink) : base(renderContext, onHyperlink) { }
		
		/// <summary>
		/// Writes position, top, left, width and height in inches (for example, a Top of 1.5
		/// becomes "1.5in") and adds overflow hidden only when the caller asks for clipping.
		/// </summary>
		private void AddAbsolutePositionAttributes(RectangleF bounds, g style, bool overflowHidden)
		{
			AddAbsolutePosition(
				bounds.Top.ToString(invariantNumberFormat) + "in",
				bounds.Left.ToString(invariantNumberFormat) + "in",
				bounds.Width.ToString(invariantNumberFormat) + "in",
				bounds.Height.ToString(invariantNumberFormat) + "in"
			);

			if (overflowHidden)
			{
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Overflow, "hidden");
			}
		}

		/// <summary>
		/// Paints a filled rectangle with a border instead of a background: the box collapses to
		/// zero along one axis and a single border as thick as that axis fills it. For bounds 1in
		/// wide and 3in high, pfWide is true, so width is 0, height is 3in and the left border is
		/// 1in wide, covering 1in by 3in. Otherwise height is 0 and the top border carries the
		/// height. The caller sets the border colour.
		/// </summary>
		private void AddAbsolutePositionAndBorderAttributes(IHyperlinkItem pi)
		{
			var pfWide = pi.Bounds.Height > pi.Bounds.Width;
			var strWidth = pi.Bounds.Width.ToString(invariantNumberFormat) + "in";
			var strHeight = pi.Bounds.Height.ToString(invariantNumberFormat) + "in";
			
			AddAbsolutePosition(
				pi.Bounds.Top.ToString(invariantNumberFormat) + "in",
				pi.Bounds.Left.ToString(invariantNumberFormat) + "in",
				pfWide ? "0" : strWidth,
				pfWide ? strHeight : "0"
			);
			
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderStyle, "solid");
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderBottomWidth, "0");
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderLeftWidth, pfWide ? strWidth : "0");
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderRightWidth, "0");
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderTopWidth, pfWide ? "0" : strHeight);

			if (pi is BackgroundPageItem)
			{
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Overflow, "hidden");
			}
		}

		/// <summary>
		/// Takes preformatted strings so that callers can pass "0" or values that already carry
		/// units.
		/// </summary>
		private void AddAbsolutePosition(string top,
			string left,
			string width,
			string height)
		{
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Position, "absolute");
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Top, top);
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Left, left);
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Width, width);
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Height, height);
		}

		/// <summary>
		/// The element layout depends on alignment: top-aligned or rotated text goes in a span,
		/// with an inner div when the text is rotated or horizontally scaled. Any other text goes
		/// in a table, row and cell, so that the cell's vertical-align places it. The closing block
		/// at the end must mirror exactly the tags opened here.
		/// </summary>
		protected override void RenderPageItem(TextPageItem piText)
		{
			// Rotated text is clipped to its bounds because the rotated box can extend beyond
			// them.
			AddAbsolutePositionAttributes(piText.Bounds, piText.Style, piText.Style.TextAngle != 0);

			var font = piText.Style.Font;
			var fontFamilyName = font.Name.CssEncode();

			// The encoded family name is quoted when it contains any non-letter character, so
			// "Times New Roman" becomes 'Times New Roman' while "Arial" stays bare.
			if (!fontFamilyName.All(char.IsLetter))
			{
				fontFamilyName = '\'' + fontFamilyName + '\'';
			}
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, fontFamilyName);

			var strFontSize = font.SizeInPoints.ToString(invariantNumberFormat) + "pt";
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.FontSize, strFontSize);

			ColorStyleWriter.WriteColor(HtmlWriter, HtmlTextWriterStyle.Color, piText.Style.ForeColor);

			if (font.Bold)
			{
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "bold");
			}

			if (font.Italic)
			{
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.FontStyle, "italic");
			}

			var align = AlignmentHelper.SetAlignment(piText.Style.TextAlignment, piText.Style.RightToLeft);
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, align);
			if (piText.Style.RightToLeft) HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Direction, "rtl");
			
			// A background colour is written only when the item has one; Color.Empty leaves the
			// element transparent.
			if (piText.HardBackColor != Color.Empty)
			{
				ColorStyleWriter.WriteColor(HtmlWriter, HtmlTextWriterStyle.BackgroundColor, piText.HardBackColor);
			}

			if (piText.Style.CharacterSpacing != 0)
			{
				var charSpacing = string.Format(invariantNumberFormat, "{0}in", piText.Style.CharacterSpacing);
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.LetterSpacing, charSpacing);
			}

			// Line height is the context's line height for the font plus the style's extra
			// LineSpacing, written in inches; 0.2 plus 0.05 gives "0.25in".
			var lineHeight = RenderContext.GetLineHeight(font);
			lineHeight += piText.Style.LineSpacing;
			var strLineSpacing = string.Format(invariantNumberFormat, "{0}in", lineHeight);
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.LineHeight, strLineSpacing);
			if (piText.Style.VerticalText)
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.WritingMode, "tb-rl");

			// Each element here gets a single text-decoration value. When the text has both, the
			// outer element carries underline and an extra inner div opened below carries
			// line-through.
			var bothUnderlinedAndStrikeout = font.Underline && font.Strikeout;
			if (font.Underline | bothUnderlinedAndStrikeout)
			{
					HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.TextDecoration, "underline");
			}
			else if (font.Strikeout)
			{
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.TextDecoration, "line-through");
			}

			// Set when the inner div has been opened, for either rotation or scaling, so the
			// closing code knows to close one more tag.
			bool isRotated = false;
			if (piText.Style.VerticalTextAlignment == VerticalTextAlignment.Top ||
				piText.Style.TextAngle != default(float))
			{
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, "top");
				AddPaddingAttribute(piText, HtmlWriter);
				HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Span);
				if (piText.Style.TextAngle != default(float))
				{
					if (font.Strikeout || font.Underline)
					{
						// Added before the inner div is opened, so the div inherits the outer
						// span's decoration instead of losing it.
						HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.TextDecoration, "inherit");
					}

					// Rotate queues the transform, width, height and alignment that attach to the
					// div opened right after it.
					Rotate(piText, RenderContext.TextLayoutService);
					isRotated = true;
					HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);
				}
				else if (piText.Style.ScaleX != 1f)
				{
					if (font.Strikeout || font.Underline)
					{
						HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.TextDecoration, "inherit");
					}
					// In the top-aligned case the scaled text sits in its own absolutely
					// positioned div inside the span.
					HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Position, "absolute");
					Scale(piText);
					isRotated = true;
					HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);
				}

			}
			else
			{
				// Non-top alignment path: border-spacing and any horizontal scaling attach to the
				// table element opened below.
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderSpacing, "0");
				if (piText.Style.ScaleX != 1f)
				{
					Scale(piText);
				}
				HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Table);
				HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Tr);

				// The enum name lowercased gives the CSS value, so Middle becomes "middle" and
				// Bottom becomes "bottom"; Top is handled by the other branch.
				HtmlWriter.AddStyleAttribute(
					HtmlTextWriterStyle.VerticalAlign,
					piText.Style.VerticalTextAlignment.ToString().ToLower());
				AddPaddingAttribute(piText, HtmlWriter);
				if (font.Strikeout || font.Underline)
				{
					HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.TextDecoration, "inherit");
				}
				HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Td);
			}

			if (bothUnderlinedAndStrikeout)
			{
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.TextDecoration, "line-through");
				HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);
			}

			// anchorCount is the number of anchors BeginHyperlinkAnchor opened, and the loop after
			// the text closes that many. Bookmark anchors are written only when no hyperlink
			// anchor was opened.
			var anchorCount = 0;
			var hyperlink = TryEncodeUrl(piText.Hyperlink);
			if (!string.IsNullOrEmpty(hyperlink))
			{
				anchorCount = BeginHyperlinkAnchor(piText, hyperlink, piText.Style.ForeColor);
			}

			if (anchorCount == 0)
			{
				RenderBookmarkAnchors(piText);
			}

			// Horizontal text is wrapped in nobr and split at '\n' with a br between pieces, so
			// "A\nB" becomes A<br>B. Vertical text drops the newlines and is written as one
			// string. Spaces become &nbsp; after HTML encoding, so runs of spaces are not
			// collapsed by the browser.
			var isVertical = piText.Style.VerticalText;
			
			if (!isVertical)
			{
				HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Nobr);
			}
			var lines = isVertical ? new string[] { piText.Text.Replace("\n", "") } : piText.Text.Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				var line = HtmlEncoder.HtmlEncode(lines[i]).Replace(" ", "&nbsp;");
				HtmlWriter.Write(line);
				if (i < lines.Length - 1)
				{
					HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Br);
					HtmlWriter.RenderEndTag();
				}
			}
			if (!isVertical)
			{
				HtmlWriter.RenderEndTag();
			}

			for (int i = 0; i < anchorCount; ++i)
			{
				EndHyperlinkAnchor();
			}

			if (bothUnderlinedAndStrikeout)
			{
				HtmlWriter.RenderEndTag();
			}

			// Uses the same condition as the opening branch: it closes the optional inner div and
			// then the span, or else closes the td, tr and table.
			if (piText.Style.VerticalTextAlignment == VerticalTextAlignment.Top ||
				piText.Style.TextAngle != default(float))
			{
				if (isRotated)
				{
					HtmlWriter.RenderEndTag();
				}

				HtmlWriter.RenderEndTag();
			}
			else
			{
				HtmlWriter.RenderEndTag();
				HtmlWriter.RenderEndTag();
				HtmlWriter.RenderEndTag();
			}
		}

		/// <summary>
		/// Padding values are written in points. border-box keeps them inside the element's given
		/// width and height, and only positive sides produce a padding property.
		/// </summary>
		private void AddPaddingAttribute(TextPageItem piText, HtmlOutputWriter writer)
		{
			if (piText.Style.Padding != PaddingEx.Empty)
			{
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BoxSizing, "border-box");
				if (piText.Style.Padding.Top > 0)
				{
					var strPad = string.Format(invariantNumberFormat, "{0}pt", piText.Style.Padding.Top);
					HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.PaddingTop, strPad);
				}
				if (piText.Style.Padding.Bottom > 0)
				{
					var strPad = string.Format(invariantNumberFormat, "{0}pt", piText.Style.Padding.Bottom);
					HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.PaddingBottom, strPad);
				}
				if (piText.Style.Padding.Left > 0)
				{
					var strPad = string.Format(invariantNumberFormat, "{0}pt", piText.Style.Padding.Left);
					HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.PaddingLeft, strPad);
				}
				if (piText.Style.Padding.Right > 0)
				{
					var strPad = string.Format(invariantNumberFormat, "{0}pt", piText.Style.Padding.Right);
					HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.PaddingRight, strPad);
				}
			}
		}

		/// <summary>
		/// Computes the size and offset of a rotated text box inside the item's padded bounds and
		/// queues a CSS transform for the div that follows.
		/// </summary>
		private void Rotate(TextPageItem piText, GrapeCity.QuaveRen.Core.Document.ITextLayoutService textLayout)
		{
			// Normalises to 0–359 after truncating to an integer: -90 gives ((-90 % 360) + 360) %
			// 360 = 270, and 45.7 gives 45.
			var angle = ((int)piText.Style.TextAngle % 360 + 360) % 360;
			var rotated = angle == 90 || angle == 270;
			// Padding is in points, so it is divided by 72 to get inches; a 2in width with 18pt of
			// left plus right padding leaves 1.75in.
			var allow = new SizeF(piText.Bounds.Width - (piText.Style.Padding.Left + piText.Style.Padding.Right) / 72f,
				piText.Bounds.Height - (piText.Style.Padding.Top + piText.Style.Padding.Bottom) / 72f);
			// At 90 or 270 degrees the text runs along the item's height, so the allowed height is
			// the layout width.
			var textSize = textLayout.Layout(piText.Text, piText.Style.Font, rotated ? allow.Height : allow.Width,
				new Core.Document.TextLayoutParams()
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
			// The measured size is swapped into page orientation for 90 and 270, then clamped to
			// the allowed area.
			textSize = rotated ? new SizeF(textSize.Height, textSize.Width) : textSize;
			var width = Math.Min(textSize.Width, allow.Width);
			var height = Math.Min(textSize.Height, allow.Height);
			// The unrotated text rectangle (its dimensions swapped back for 90 and 270) is put
			// through the rotation matrix and turned back into a rectangle, giving the extent it
			// occupies on the page.
			var rotatedBounds = System.Numerics.Matrix3x2.CreateRotation((float)(angle * Math.PI / 180))
				.Transform(new RectangleF(0, 0, rotated ? height : width, rotated ? width : height))
				.ToRect();
			// The rotated extent is placed horizontally by alignment: Right uses allow.Width minus
			// rotated width, Center uses half of that, and anything else uses 0.
			var offsetX = piText.Style.TextAlignment == TextAlignment.Right
				? allow.Width - rotatedBounds.Width
				: piText.Style.TextAlignment == TextAlignment.Center
				? (allow.Width - rotatedBounds.Width) / 2
				: 0f;
			// At 180 degrees the placement flips: Right becomes 0 and any other alignment becomes
			// allow.Width minus rotated width.
			if (angle == 180)
				offsetX = piText.Style.TextAlignment == TextAlignment.Right
				? 0
				: allow.Width - rotatedBounds.Width;
			var offsetY = piText.Style.VerticalTextAlignment == VerticalTextAlignment.Bottom
				? allow.Height - rotatedBounds.Height
				: piText.Style.VerticalTextAlignment == VerticalTextAlignment.Middle
				? (allow.Height - rotatedBounds.Height) / 2
				: 0f;
			// The unrotated box is centred on the rotated extent, because CSS rotates around the
			// element's centre. For a 1in by 0.2in text box at 90 degrees with top-left placement,
			// the extent is 0.2 by 1, X is 0.1 - 0.5 = -0.4 and Y is 0.5 - 0.1 = 0.4. After
			// rotation the box covers 0–0.2 by 0–1.
			var textBounds = new RectangleF(offsetX + rotatedBounds.Width / 2 - (rotated ? height : width) / 2,
									offsetY + rotatedBounds.Height / 2 - (rotated ? width : height) / 2,
									rotated ? height : width,
									rotated ? width : height
								);

			// The angle is negated because CSS rotate turns clockwise for positive degrees; values
			// are rounded to two decimals.
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Transform, string.Format(CultureInfo.InvariantCulture, "translate({0:0.##}in,{1:0.##}in) rotate({2:0.##}deg)", textBounds.X, textBounds.Y, -angle));
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Width, string.Format(CultureInfo.InvariantCulture, "{0:0.##}in", textBounds.Width));
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Height, string.Format(CultureInfo.InvariantCulture, "{0:0.##}in", textBounds.Height));
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, piText.Style.TextAlignment.ToString().ToLower());
		}

		/// <summary>
		/// Scales the text horizontally from the top-left corner, or the top-right for
		/// right-to-left text. The pre-scale width is divided by ScaleX, so a 2in inner width at
		/// ScaleX 0.5 becomes 4in and is scaled back to 2in. The ".##" format writes 0.5 as ".5".
		/// </summary>
		private void Scale(TextPageItem piText)
		{
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Transform, "scaleX(" + piText.Style.ScaleX.ToString(".##", CultureInfo.InvariantCulture) + ")");
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.TransformOrigin, piText.Style.RightToLeft ? "right top" : "left top");
			var width = piText.Bounds.Width;
			if (piText.Style.Padding != PaddingEx.Empty)
			{
				width = width - (piText.Style.Padding.Left + piText.Style.Padding.Right) / 72f;
			}
			width /= piText.Style.ScaleX;
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Width, width.ToString(invariantNumberFormat) + "in");
		}

		/// <summary>
		/// An outer span is positioned and clipped to the item bounds when ClipBounds is set. An
		/// inner span has the image size and negative margins, and the SVG markup is placed inside
		/// it at its top-left corner.
		/// </summary>
		protected override void RenderPageItem(SvgPageItem piSvg)
		{
			AddAbsolutePositionAttributes(piSvg.Bounds, piSvg.Style, piSvg.ClipBounds.HasValue);
			HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Span);
			// These styles are added after the outer span is opened, so they attach to the inner
			// span opened below.
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderStyle, "none");

			var width = piSvg.ImageBounds.Width.ToString(invariantNumberFormat) + "in";
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Width, width);

			var height = piSvg.ImageBounds.Height.ToString(invariantNumberFormat) + "in";
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Height, height);

			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Display, "block");

			if (piSvg.ClipBounds.HasValue)
			{
				var clipBounds = piSvg.ClipBounds.Value;
				// A margin is written only when the clip starts after the image origin by more
				// than a small tolerance: an image X of 1.0 and a clip X of 1.25 give margin-left
				// "-0.25in".
				var strClipMarginLeft = piSvg.ImageBounds.X - clipBounds.X;
				if (strClipMarginLeft < -0.001f)
				{
					HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, strClipMarginLeft.ToString(invariantNumberFormat) + "in");
				}

				var strClipMarginTop = piSvg.ImageBounds.Y - clipBounds.Y;
				if (strClipMarginTop < -0.001f)
				{
					HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.MarginTop, strClipMarginTop.ToString(invariantNumberFormat) + "in");
				}
			}

			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Position, "relative");
			HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Span);
			// Each SVG asks the shared context for the next index before its data is produced.
			var svgIndex = RenderContext.GetNextSvgIndex();
			var svgDocument = XDocument.Load(new StringReader(piSvg.GetSvgData(svgIndex)));

			// Replaces any existing style on the SVG root so that it fills the inner span from its
			// top-left corner.
			svgDocument.Root.SetAttributeValue("style", "position:absolute;top:0;left:0;");
			
			HtmlWriter.Write(svgDocument.ToString(SaveOptions.None));
			
			HtmlWriter.RenderEndTag();
			HtmlWriter.RenderEndTag();
		}

		/// <summary>
		/// Resolves the image stream, registers it in the shared image cache and writes an img
		/// inside a positioned span, with optional hyperlink or bookmark anchors.
		/// </summary>
		protected override void RenderPageItem(ImagePageItem piImage)
		{
			var strImageHref = string.Empty;
			System.IO.MemoryStream imageStream = piImage.Image;
			string imageId = null;
			// Items without their own stream use their image resource. Streams are cached in
			// RenderContext.ResourcesStream by InnerKey, so a resource used several times is
			// fetched once.
			if (imageStream == null)
			{
				imageId = piImage.ImageRes.InnerKey.ToString();
				if (!RenderContext.ResourcesStream.TryGetValue(piImage.ImageRes.InnerKey, out imageStream))
				{
					imageStream = piImage.ImageRes.GetImageStream();
					RenderContext.ResourcesStream[piImage.ImageRes.InnerKey] = imageStream;
				}
			}
			// Without an outputter or a stream, strImageHref stays empty and the img gets an empty
			// src.
			if (RenderContext.HtmlOutputter != null && imageStream != null)
			{
				var imageIndex = RenderContext.ImageCache.Add(imageStream, imageId);
				strImageHref = RenderContext.ImageCache.GetFileName(imageIndex);

				// The image data is written out only the first time; the returned name is stored
				// in the cache, so later items with the same cache index reuse the href. Images
				// whose format is not PNG are written as JPEG.
				if (strImageHref == null)
				{
					var imageData = RenderContext.ImageCache.GetImageData(imageIndex);
				    var args = new HtmlOutputInfoArgs(
				        imageData.ImageFormat.Guid == ImageFormat.Png.Guid
				            ? HtmlOutputKind.PNG
				            : HtmlOutputKind.JPEG,
				        imageData.MemoryStream);
					strImageHref = RenderContext.HtmlOutputter.OutputHtmlData(args);

					// The stream is rewound after output so that it can be read again from the
					// start.
					imageData.MemoryStream.Position = 0;
					RenderContext.ImageCache.SetFileName(imageIndex, strImageHref);
				}
			}

			AddAbsolutePositionAttributes(piImage.Bounds, piImage.Style, piImage.ClipBounds.HasValue);
			HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Span);

			var anchorCount = 0;
			var hyperlink = TryEncodeUrl(piImage.Hyperlink);
			if (!string.IsNullOrEmpty(hyperlink))
			{
				anchorCount = BeginHyperlinkAnchor(piImage, hyperlink, piImage.Style.ForeColor);
			}

			if (anchorCount == 0)
			{
				RenderBookmarkAnchors(piImage);
			}

			// The src and every style below attach to the img opened after them; the clip margins
			// work the same way as in the SVG renderer.
			HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Src, strImageHref, true);
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderStyle, "none");

			if (piImage.ClipBounds.HasValue)
			{
				var clipBounds = piImage.ClipBounds.Value;
				var strClipMarginLeft = piImage.ImageBounds.X - clipBounds.X;
				if (strClipMarginLeft < -0.001f)
				{
					HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, strClipMarginLeft.ToString(invariantNumberFormat) + "in");
				}

				var strClipMarginTop = piImage.ImageBounds.Y - clipBounds.Y;
				if (strClipMarginTop < -0.001f)
				{
					HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.MarginTop, strClipMarginTop.ToString(invariantNumberFormat) + "in");
				}
			}

			var strImageWidth = piImage.ImageBounds.Width.ToString(invariantNumberFormat) + "in";
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Width, strImageWidth);
			
			var strImageHeight = piImage.ImageBounds.Height.ToString(invariantNumberFormat) + "in";
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Height, strImageHeight);
			
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Display, "block");
			
			HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Img);
			HtmlWriter.RenderEndTag();

			if (!string.IsNullOrEmpty(hyperlink))
			{
				EndHyperlinkAnchor();
			}

			HtmlWriter.RenderEndTag();
		}

		/// <summary>
		/// The fill is drawn with the back colour as the border colour of the collapsed box built
		/// by AddAbsolutePositionAndBorderAttributes; the span also holds any bookmark anchors.
		/// </summary>
		protected override void RenderPageItem(BackgroundPageItem piBackColor)
		{
			AddAbsolutePositionAndBorderAttributes(piBackColor);
			ColorStyleWriter.WriteColor(HtmlWriter, HtmlTextWriterStyle.BorderColor, piBackColor.Style.BackColor);
			HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Span);
			RenderBookmarkAnchors(piBackColor);
			HtmlWriter.RenderEndTag();
		}

		/// <summary>
		/// Only the top and left are set on the table; its size comes from the width and height of
		/// its cells.
		/// </summary>
		protected override void RenderPageItem(TablePageItem piTable)
		{
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Position, "absolute");

			var strTop = piTable.Bounds.Top.ToString(invariantNumberFormat) + "in";
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Top, strTop);

			var strLeft = piTable.Bounds.Left.ToString(invariantNumberFormat) + "in";
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Left, strLeft);

			AddBorderStyleAttributes(piTable.Table.Attributes.Border);

			// Borders collapse only when every cell-spacing edge is zero or negative.
			if (((Edges)piTable.Table.Attributes.CellSpacing).Top.Value <= 0
				&& ((Edges)piTable.Table.Attributes.CellSpacing).Left.Value <= 0
				&& ((Edges)piTable.Table.Attributes.CellSpacing).Right.Value <= 0
				&& ((Edges)piTable.Table.Attributes.CellSpacing).Bottom.Value <= 0)
			{
				HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderCollapse, "collapse");
			}

			var table = piTable.Table;

			HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Table);
			foreach (Row row in table.Rows)
			{
				HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Tr);

				foreach (PageCell cell in row.Cells)
				{
					RenderCell(cell);
				}

				HtmlWriter.RenderEndTag();
			}
			HtmlWriter.RenderEndTag();
		}

		protected override void RenderPageItem(EllipsePageItem piEllipse)
		{
			ShapePainterFactory.ShapePainter().DrawEllipse(piEllipse, HtmlWriter);
		}

		protected override void RenderPageItem(RoundRectPageItem piRoundRect)
		{
			ShapePainterFactory.ShapePainter().DrawRoundRectEx(piRoundRect, HtmlWriter);
		}

		/// <summary>
		/// Opens a clipped, positioned div that stays open for the items that follow until the
		/// matching ContainerEndItem closes it.
		/// </summary>
		protected override void RenderPageItem(ContainerStartItem piRoundRect)
		{
			AddAbsolutePositionAttributes(piRoundRect.Bounds, piRoundRect.Style, true);
			HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);
		}

		protected override void RenderPageItem(ContainerEndItem piRoundRect)
		{
			HtmlWriter.RenderEndTag(); // div
		}

		/// <summary>
		/// Colspan and rowspan are written only for values above 1. Width and height are set both
		/// as attributes and as styles in inches, and content is top-aligned.
		/// </summary>
		private void RenderCell(ITableCell cell)
		{
			if (cell.Attributes.ColSpan > 1)
			{
				HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Colspan, cell.Attributes.ColSpan.ToString()
					, true);
			}
			if (cell.Attributes.RowSpan > 1)
			{
				HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Rowspan, cell.Attributes.RowSpan.ToString()
					, true);
			}

			var strWidth = cell.Bounds.Width.ToString(CultureInfo.InvariantCulture);
			strWidth += "in";
			HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Width, strWidth, true);
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Width, strWidth);

			var strHeight = cell.Bounds.Height.ToString(CultureInfo.InvariantCulture);
			strHeight += "in";
			HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Height, strHeight, true);
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Height, strHeight);

			AddBorderStyleAttributes(cell.Attributes.Border);

			HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Valign, "top", true);

			HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Td);

			var pageCell = cell as PageCell;
			// Cells that are not PageCells produce an empty td.
			if (pageCell == null)
			{
				HtmlWriter.RenderEndTag();
				return;
			}

			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.Position, "relative");
			HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);

			// The nested page is converted with this context's settings and rendered inside a
			// relative div, with the negated cell location as offset. A cell at (2in, 1in) gives
			// an offset of (-2, -1).
			var offset = new PointF(cell.Bounds.Location.X * -1, cell.Bounds.Location.Y * -1);
			var pageItems = HtmlExport.PageItemsFromPage(pageCell.Page.ConvertToFilteredPage(), RenderContext.ImageCache, RenderContext.IncludePageMargins, RenderContext.TextLayoutService, RenderContext.Fonts, RenderContext.HtmlOutputter is IHtmlOutputter, fontResolver, compatibilityMode);
			RenderPageItems(pageItems, offset);

			HtmlWriter.RenderEndTag();
			HtmlWriter.RenderEndTag();
		}
	}
}
