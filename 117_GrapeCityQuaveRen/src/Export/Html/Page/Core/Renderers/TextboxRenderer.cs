/*
 * Turns a laid-out text item into HTML page markup. Render captures the item's text from its
 * registered text renderer, trims and HTML-encodes it, and registers a deferred-content id when
 * the item can be hidden, toggled or anchored. It then has the subclass open the outer element,
 * writes the inner markup, and has the subclass close the element. The inner markup covers TOC
 * entries, a positioning wrapper div, the link, the heading or styled element, and toggle and
 * sorting images. Rotated text is placed with a CSS translate/rotate pair computed from the
 * rotated text bounds. Unrotated text is aligned with absolute positioning, percentage offsets or
 * scaleX transforms built by GetAlignmentStyle.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers
{
	internal abstract class TextboxRenderer : ReportItemRendererBase
	{
		/// <summary>
		/// Padding in twips that keeps the text clear of the toggle image drawn at the top-left
		/// corner; 135 twips is 6.75pt.
		/// </summary>
		private const float ToggleTextLeftPadding = 135;
		private static readonly Regex DigitsRegex = new Regex(@"\d+", RegexOptions.Compiled);
		/// <summary>
		/// Matches a number with optional opening brackets, any run of signs, digits with dots or
		/// commas, an optional percent and closing brackets; for example "(-12.5%)" is one match.
		/// </summary>
		private static readonly Regex DigitsUprightRegex = new Regex(@"(([\(\[\{]*)(\-|\+)*([\d\.,]+)(%)*([\)\]\}]*))", RegexOptions.Compiled);
		/// <summary>
		/// Same as the digits pattern but also takes Latin letters directly before and after the
		/// number, so "A12b" is one match.
		/// </summary>
		private static readonly Regex DigitsAndLettersUprightRegex = new Regex(@"(([\(\[\{]*)(\-|\+)*([a-zA-Z]*)([\d\.,]+)(%)*([a-zA-Z]*)([\)\]\}]*))", RegexOptions.Compiled);
		private const string GeneralAlignment = "general";
		/// <summary>
		/// Built once from the twips constant, giving "padding-left:6.75pt;" with an invariant
		/// decimal point.
		/// </summary>
		private static readonly string ToggleTextLeftPaddingStyle = $"padding-left:{Length.FromTwips(ToggleTextLeftPadding).ToPoints().ToString(CultureInfo.InvariantCulture)}pt;";

		protected abstract void RenderOpenTag(ILayoutArea layoutArea, IPageRenderingContext context, RenderInfo renderInfo, NameValueCollection attributes);

		protected abstract void RenderCloseTag(IPageRenderingContext context);

		internal override void Render(IPageRenderingContext context, ILayoutArea layoutArea, RenderInfo renderInfo)
		{
			// Items without a content range produce no markup at all, not even the outer tag.
			if (layoutArea.ContentRange == null)
				return;
			IReportItem reportItem = layoutArea.ContentRange.Owner;
			ITextRenderer textRenderer = RenderersFactory.Instance.GetRenderer<ITextRenderer>(reportItem);
			if (textRenderer == null)
				return;

			StringWriter sw = null;
			try
			{
				sw = new StringWriter(CultureInfo.InvariantCulture);
				// The text renderer writes the item's text into the string writer; ToString below
				// still works after Close because a StringWriter keeps its buffer.
				textRenderer.Render(sw, layoutArea, null);
			}
			finally
			{
				sw?.Close();
			}

			string text = sw.ToString();
			text = ProcessText(text, layoutArea, GetWrapMode(reportItem.Style));
			// Empty text inside a table becomes a non-breaking space so the cell still gets
			// content.
			if (text.Length == 0 && (renderInfo.Flags & RenderOptions.InTable) != 0)
				text = "&nbsp;";
			string id = string.Empty;
			// A deferred-content id is requested only for the main page context, and only for
			// items hidden by a delayed expression, toggle items and this-page anchors; the id
			// becomes the outer element's id attribute.
			if (context is PageRenderingContext && context?.MainContext.DeferredContents != null)
			{
				if (reportItem.IsDelayedHidded())
				{
					id = context?.MainContext.DeferredContents.Add(layoutArea, renderInfo, context.PageNumber);
				}
				else if (reportItem is ITextBox textBox && ((textBox.Characteristics & (VisibilityCharacteristics.ToggleSwaped | VisibilityCharacteristics.ToggleParent)) != 0
					|| textBox.Action.ActionType == ActionType.ThisPageAnchor))
				{
					id = context?.MainContext.DeferredContents.Add(layoutArea, renderInfo, context.PageNumber);
				}
			}


			if (!string.IsNullOrWhiteSpace(id))
				RenderOpenTag(layoutArea, context, renderInfo, new NameValueCollection { { "id", id } });
			else
				RenderOpenTag(layoutArea, context, renderInfo, new NameValueCollection());
			// Open tag, inner content, decorations and close tag must stay in this order so the
			// subclass's element encloses everything written in between.
			RenderInteractivity(context, layoutArea, text);
			RenderDecorations(context, layoutArea);
			RenderCloseTag(context);
		}

		/// <summary>
		/// Null style or empty WrapMode yields Wrap; "charwrap" and "nowrap" are compared
		/// case-insensitively and any other value also falls back to Wrap.
		/// </summary>
		protected static WrapMode GetWrapMode(IStyle ownerStyle)
		{
			if (ownerStyle == null || string.IsNullOrEmpty(ownerStyle.WrapMode))
				return WrapMode.Wrap;
			return string.Equals("charwrap", ownerStyle.WrapMode, StringComparison.InvariantCultureIgnoreCase) ?
				WrapMode.CharWrap :
				(string.Equals("nowrap", ownerStyle.WrapMode, StringComparison.InvariantCultureIgnoreCase) ? WrapMode.NoWrap : WrapMode.Wrap);
		}

		protected virtual void RenderDecorations(IPageRenderingContext context, ILayoutArea layoutArea)
		{ }

		/// <summary>
		/// Writes everything inside the outer element. A rotated textbox gets a wrapper div whose
		/// inline style carries the size and transform. Otherwise GetAlignmentStyle builds the
		/// positioning CSS, and that CSS goes on the inner element that holds the text. The link
		/// from RenderLink wraps that inner element, and its content is written by the callback
		/// below.
		/// </summary>
		private void RenderInteractivity(IPageRenderingContext context, ILayoutArea layoutArea, string text)
		{
			var toggle = layoutArea.InteractivityAreas?.FirstOrDefault(a => a.EventType == InteractiveEventTypes.VisibilityToggle);
			bool renderToggle = toggle != null;

			RenderTocEntry(context, layoutArea);
			RenderTocBookmark(context, layoutArea);
			if (layoutArea.ContentRange.Owner is ITextItem ti)
			{
                // A scale differing from 1 by more than 0.009 counts as scaled; 0.995 is treated
                // as unscaled, 0.99 as scaled.
                var scaleX = layoutArea.ContentRange is ITextContentRange tcr ? tcr.ScaleX : 1;
                var isScaled = Math.Abs(scaleX - 1f) > 0.009;
				IStyle ownerStyle = layoutArea.GetStyle();
				string transform = string.Empty;
				bool isVerticalAngled = false;
				float angle = (ti as ITextBox)?.Style.Angle ?? 0;
				// Rotation is skipped in mail-message mode, so such output falls through to the
				// alignment style path instead.
				if (ownerStyle != null && angle != 0 && !context.MainContext.IsMailMessageMode)
				{
					// Normalizes into 0..360, so -90 becomes 270 and 450 becomes 90.
					angle = ((angle % 360) + 360) % 360;
					isVerticalAngled = (angle == 90 || angle == 270);
					float paddingVertical = ownerStyle.PaddingTop.ToTwips() + ownerStyle.PaddingBottom.ToTwips();
					float paddingHorizontal = ownerStyle.PaddingLeft.ToTwips() + ownerStyle.PaddingRight.ToTwips();

					var horizontalAlignment = StringAlignmentEx.Near;
					var verticalAlignment = StringAlignmentEx.Near;

					string verticalAlign = CalculateVerticalAlignment(ownerStyle, ti);
					if (!string.IsNullOrEmpty(verticalAlign) && !string.Equals(verticalAlign, "top", StringComparison.InvariantCultureIgnoreCase))
					{
						if (verticalAlign.Equals("middle", StringComparison.InvariantCultureIgnoreCase))
							verticalAlignment = StringAlignmentEx.Center;
						else if (verticalAlign.Equals("bottom", StringComparison.InvariantCultureIgnoreCase))
							verticalAlignment = StringAlignmentEx.Far;
					}

					if (!string.IsNullOrEmpty(ownerStyle.TextAlign) && !string.Equals(ownerStyle.TextAlign, "left", StringComparison.InvariantCultureIgnoreCase))
					{
						if (ownerStyle.TextAlign.Equals("center", StringComparison.InvariantCultureIgnoreCase))
							horizontalAlignment = StringAlignmentEx.Center;
						else if (ownerStyle.TextAlign.Equals("right", StringComparison.InvariantCultureIgnoreCase))
							horizontalAlignment = StringAlignmentEx.Far;
					}

					var textBounds = GetTextSize(context, layoutArea, text, isVerticalAngled);
					// The text is rotated by -angle inside the item's content box, which is the
					// layout size minus padding.
					var t = GetTransformForAngledText(-angle, horizontalAlignment, verticalAlignment,
						new RectangleF(0, 0, layoutArea.Width - paddingHorizontal, layoutArea.Height - paddingVertical), textBounds, ownerStyle.WritingMode);
					transform = string.Format(CultureInfo.InvariantCulture, "translate({0},{1}) rotate({2:0.##}deg)",
						HtmlUtils.RoundByUnits(t.Item1, context.MainContext.Units, true),
						HtmlUtils.RoundByUnits(t.Item2, context.MainContext.Units, true),
						angle == 0 ? 0 : -angle);

					string textAlignment = CalculateHorizontalAlignment(ownerStyle, ti);
					// The transform string is replaced by a full inline style; its non-empty value
					// later tells the code that a rotated wrapper div is needed and that alignment
					// styles are skipped.
					transform = string.Format(CultureInfo.InvariantCulture, "width:{0:0.##}pt;height:{1:0.##}pt;" +
						"transform:{2};transform-origin:left top;text-align:{3};",
						Length.FromTwips(textBounds.Width).ToPoints(),
						Length.FromTwips(textBounds.Height).ToPoints(),
						transform,
						textAlignment);
				}

				var divPositionRelative = false;
				string alignStyle = string.IsNullOrEmpty(transform) ? GetAlignmentStyle(context, layoutArea, text, isVerticalAngled, out divPositionRelative, ownerStyle, isScaled, scaleX) : string.Empty;
				// Appending the toggle padding makes transform non-empty, so toggle items always
				// get the wrapper div.
				if (renderToggle)
				    transform += ToggleTextLeftPaddingStyle;

				// The wrapper div is relative and full-size so absolutely positioned children are
				// placed against the item; mail mode uses an inline style instead of a shared
				// class name.
				if (divPositionRelative || !string.IsNullOrEmpty(transform))
				{
					if (!context.MainContext.IsMailMessageMode)
					{
						context.BodyWriter.WriteCustomDivTag("class", context.MainContext.StyleManager.GetStyleName(
							"position:relative;width:100%;height:100%;box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;", context.PageNumber));
						if (!string.IsNullOrEmpty(transform))
							context.BodyWriter.AddAttribute("style", transform);
					}
					else
						context.BodyWriter.WriteCustomDivTag("style", transform + "position:relative;width:100%;height:100%;box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;");
				}

				var sorting = layoutArea.InteractivityAreas?.FirstOrDefault(a => a.EventType == InteractiveEventTypes.SortingToggle);
				bool hasSortingItem = sorting != null;

				DefaultInteractivityRenderer.RenderLink(context, (withLink) =>
				{
					if (renderToggle)
						RenderToggleItem(layoutArea, context);

					string fontStyle = string.Empty;
					if (context.MainContext.IsMailMessageMode && ownerStyle != null && !string.IsNullOrEmpty(ownerStyle.FontFamily))
					{
						// Family names containing any non-letter, such as spaces in "Times New
						// Roman", are quoted; "Arial" is written bare.
						if (!ownerStyle.FontFamily.All(char.IsLetter))
							fontStyle = "font-family:\"" + global::GrapeCity.QuaveRen.Core.Rendering.Tools.StringExtensions.CssEncode(ownerStyle.FontFamily) + "\", serif;";
						else
							fontStyle = "font-family:" + global::GrapeCity.QuaveRen.Core.Rendering.Tools.StringExtensions.CssEncode(ownerStyle.FontFamily) + ", serif;";
					}

					int headingLevel = layoutArea.ReportItem.Style.HeadingLevel;
					// Heading tags get the item's font weight, 100% font size and zero margin in
					// place of the browser heading defaults.
					string headingFontStyle = headingLevel > 0 ?
						"font-weight:" + CssConvert.FontWeight(ownerStyle.FontWeight) + ";font-size:100%; margin:0px;" : null;
					var textStyle = GetTextStyle(ownerStyle) + (hasSortingItem ? "display:inline-block;" : string.Empty);
					// In every branch where withSpan is true a tag is written below, so the
					// RenderEndTag near the end of the callback stays balanced.
					bool withSpan = (isScaled && !context.MainContext.IsMailMessageMode) || !string.IsNullOrEmpty(textStyle) || !string.IsNullOrEmpty(alignStyle);
					if (withSpan)
					{
						// Scaled or transformed styles are written inline rather than registered
						// as class names.
						bool scaledStyleName = isScaled || alignStyle.Contains("transform");
						if (context.MainContext.IsMailMessageMode)
						{
							context.BodyWriter.WriteCustomTag(headingLevel > 0 ? "h" + headingLevel : "div", "style",
								headingFontStyle + textStyle + alignStyle + fontStyle + "box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;");
						}
						else
						{
						    if (scaledStyleName)
						    {
						        context.BodyWriter.WriteCustomTag(headingLevel > 0 ? "h" + headingLevel : "div", "style",
						            headingFontStyle + textStyle + alignStyle + "box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;");
						    }
						    else
						        if (!string.IsNullOrEmpty(textStyle + alignStyle))
						        {
						            // The alignment and text styles are registered as two separate
						            // class names and combined in one class attribute; the heading
						            // style is prepended as a third.
						            var styleName = context.MainContext.StyleManager.GetStyleName(alignStyle, context.PageNumber);
						            styleName += " " + context.MainContext.StyleManager.GetStyleName(textStyle +
						                "box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;", context.PageNumber);
						        
						            if (headingLevel > 0)
						                styleName = context.MainContext.StyleManager.GetStyleName(headingFontStyle, context.PageNumber) + " " + styleName;
						        
						            context.BodyWriter.WriteCustomTag(headingLevel > 0 ? "h" + headingLevel : "div", "class", styleName);
						        }
						}
					}

					var textIsJustified = ownerStyle != null && "justify".Equals(ownerStyle.TextAlign, StringComparison.InvariantCultureIgnoreCase);
					// Lines are split on LF with stray CR removed, so CRLF and LF input give the
					// same lines.
					List<string> lines = text.Split('\n').Select(s => s.Trim('\r')).ToList();
					// Justified multi-line text gets one full-width div per line so that each line
					// is justified on its own.
					if (textIsJustified && lines.Count > 1)
					{
						for (int i = 0; i < lines.Count; i++)
						{
							context.BodyWriter.WriteCustomDivTag("width", "100%");
							if (context.MainContext.IsMailMessageMode)
								context.BodyWriter.AddAttribute("style", fontStyle + "box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;");
							else
								context.BodyWriter.AddAttribute("class", context.MainContext.StyleManager.GetStyleName(
									"box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;", context.PageNumber));
							context.BodyWriter.Write(lines[i]);
							if (hasSortingItem && i == lines.Count - 1) // render sorting item only in the last div otherwise worms the text
								RenderSortingItem(layoutArea, context);
							context.BodyWriter.RenderEndTag();
						}
					}
					else
					{
						// Vertical right-to-left text with an upright mode other than "None" has
						// its numbers wrapped for horizontal combining.
						if (ownerStyle is IUprightTextStyle uprightTextStyle && "tb-rl".Equals(ownerStyle.WritingMode) && !"None".Equals(uprightTextStyle.UprightInVerticalText))
						{
							RenderUprightTextString(context, text, uprightTextStyle.UprightInVerticalText);
						}
						else
						{
							context.BodyWriter.Write(text);
						}
						if (hasSortingItem)
							RenderSortingItem(layoutArea, context);
					}

					if (withSpan)
						context.BodyWriter.RenderEndTag();
				}, layoutArea.GetAction(), ti.Bookmark);

				// Closes the wrapper div under the same condition that opened it above.
				if (!string.IsNullOrEmpty(transform)||divPositionRelative)
					context.BodyWriter.RenderEndTag();
			}
		}

		/// <summary>
		/// Writes the text with each number-like run wrapped in a span styled with
		/// text-combine-upright. "Digits" mode uses the number-only pattern, and any other mode
		/// also takes adjacent letters. For example, "Tel 12-34" in Digits mode is written as "Tel
		/// ", then span "12", then span "-34".
		/// </summary>
		private void RenderUprightTextString(IPageRenderingContext context, string text, string textMode)
		{
			if (string.IsNullOrEmpty(text)) return;
			var styleName = context.MainContext.StyleManager.GetStyleName("text-combine-upright:all;-webkit-text-combine:horizontal;-ms-text-combine-horizontal:all;", context.PageNumber);

			IEnumerable<Match> digitMatches;
			if ("Digits".Equals(textMode))
			{
				digitMatches = DigitsUprightRegex.Matches(text).Cast<Match>();
			}
			else
			{
				digitMatches = DigitsAndLettersUprightRegex.Matches(text).Cast<Match>();
			}
			// The patterns can match a lone "." or ","; keeping only matches that contain a digit
			// drops those. Matches never overlap and are never empty, so the gaps below are never
			// negative.
			digitMatches = digitMatches.Where(m => DigitsRegex.IsMatch(m.Value)).OrderBy(m => m.Index).ToArray();

			if (digitMatches.Any())
			{
				int prevStartIndex = 0;
				Match prevMatch = null;

				foreach (Match match in digitMatches)
				{
					if (prevMatch != null)
					{
						// Text between the end of the previous match and the start of this one is
						// written plainly.
						prevStartIndex = prevMatch.Index + prevMatch.Length;
					}
					context.BodyWriter.Write(text.Substring(prevStartIndex, match.Index - prevStartIndex));
					context.BodyWriter.WriteCustomTag("span", "class", styleName);
					context.BodyWriter.Write(match.Value);
					context.BodyWriter.RenderEndTag();
					prevMatch = match;
				}
				if (prevMatch != null)
				{
					prevStartIndex = prevMatch.Index + prevMatch.Length;
				}
				// Writes whatever follows the last match.
				context.BodyWriter.Write(text.Substring(prevStartIndex));
			}
			else
			{
				context.BodyWriter.Write(text);
			}
		}

		/// <summary>
		/// Returns the x and y translation that moves the rotated text's bounding box into the item
		/// with the requested alignment. The text size is clipped to the item, with width and
		/// height swapped at 90 and 270 degrees. A text-sized rectangle is rotated about the
		/// origin, and the absolute value of its bounds origin shifts it back into positive space.
		/// With angle 0, an item width of 3000 and a text width of 1000, Near gives x 0, Center
		/// gives 1000 and Far gives 2000.
		/// </summary>
		internal static Tuple<float, float> GetTransformForAngledText(float textAngle, StringAlignmentEx horizontalAlignment, StringAlignmentEx verticalAlignment,
			RectangleF reportItemBounds, SizeF textBounds, string writingMode)
		{
			textAngle = ((textAngle % 360) + 360) % 360;
			float textWidth, textHeight;
			if (textAngle == 90 || textAngle == 270)
			{
				textWidth = Math.Min(textBounds.Width, reportItemBounds.Height);
				textHeight = Math.Min(textBounds.Height, reportItemBounds.Width);
			}
			else
			{
				textWidth = Math.Min(textBounds.Width, reportItemBounds.Width);
				textHeight = Math.Min(textBounds.Height, reportItemBounds.Height);
			}
			var path = new PathEx();
			path.AddRectangle(new RectangleF(0, 0, textWidth, textHeight));
			path.Transform(Matrix3x2.CreateRotation(ToRad(textAngle)));
			RectangleF rotatedBounds = path.GetBounds();
			float y = 0, x = 0;
			if (writingMode == "lr-tb")
			{
				if (horizontalAlignment == StringAlignmentEx.Far)
					x = Math.Abs(rotatedBounds.X) + reportItemBounds.Width - rotatedBounds.Width;
				else if (horizontalAlignment == StringAlignmentEx.Center)
					x = Math.Abs(rotatedBounds.X) + reportItemBounds.Width / 2 - rotatedBounds.Width / 2;
				else if (horizontalAlignment == StringAlignmentEx.Near)
					x = Math.Abs(rotatedBounds.X);
			}
			else
			{
				// Writing modes other than "lr-tb" measure x from the far side, adding the clipped
				// text width back.
				if (horizontalAlignment == StringAlignmentEx.Far)
					x = Math.Abs(rotatedBounds.X) - rotatedBounds.Width + textWidth;
				else if (horizontalAlignment == StringAlignmentEx.Center)
					x = Math.Abs(rotatedBounds.X) - reportItemBounds.Width / 2 - rotatedBounds.Width / 2 + textWidth;
				else if (horizontalAlignment == StringAlignmentEx.Near)
					x = Math.Abs(rotatedBounds.X) - reportItemBounds.Width + textWidth;
			}

			if (verticalAlignment == StringAlignmentEx.Far)
				y = Math.Abs(rotatedBounds.Y) + reportItemBounds.Height - rotatedBounds.Height;
			else if (verticalAlignment == StringAlignmentEx.Center)
				y = Math.Abs(rotatedBounds.Y) + reportItemBounds.Height / 2 - rotatedBounds.Height / 2;
			else if (verticalAlignment == StringAlignmentEx.Near)
				y = Math.Abs(rotatedBounds.Y);

			return new Tuple<float, float>(x, y);
		}

		private static float ToRad(float angle)
		{
			// Degrees to radians; the factor is about pi/180.
			return angle * 0.0174533f;
		}

		protected virtual string CalculateHorizontalAlignment(IStyle style, ITextItem item)
		{
			// May return null when TextAlign is empty.
			return GetTextAlignValue(style.TextAlign, style.Direction, item as ITextBox);
		}

		protected virtual string CalculateVerticalAlignment(IStyle style, ITextItem item)
		{
			return style.VerticalAlign;
		}

		/// <summary>
		/// Builds the CSS that aligns unrotated text inside its item, and sets withRelativeDiv
		/// whenever it uses absolute positioning so the caller adds the relative wrapper div.
		/// Returns empty when the layout area has no style or its item is not a text item.
		/// </summary>
		protected virtual string GetAlignmentStyle(
			IPageRenderingContext context,
			ILayoutArea layoutArea,
			string originalTextForMeasureSize,
			bool isVerticalAngled,
			out bool withRelativeDiv,
			IStyle ownerStyle = null,
			bool isScaled = false,
			float scaleX = 1.0f)
		{
			withRelativeDiv = false;
			var style = LayoutAreaExtensionsPublic.GetStyle(layoutArea);
			var item = layoutArea.ReportItem as ITextItem;
			if (style == null || item == null)
				return string.Empty;
			StringBuilder result = new StringBuilder();
			string horizontalAlign = CalculateHorizontalAlignment(style, item);

			if (string.Equals(horizontalAlign, "justify", StringComparison.InvariantCultureIgnoreCase))
			{
				result.AppendFormat("text-align:{0};width:100%;", horizontalAlign);
				// DistributeAllLines also justifies the last line, which text-align alone leaves
				// unjustified.
				if (style.TextJustify.ToUpperInvariant() == "DISTRIBUTEALLLINES")
				{
					result.Append("text-align-last:justify;");
				}
				result.AppendFormat("text-justify:{0};", GetTextJustifyValue(style.TextJustify));
			}
			
			string verticalAlign = CalculateVerticalAlignment(style, item);

			if ("tb-rl".Equals(style.WritingMode))
			{
				if ("bottom".Equals(verticalAlign, StringComparison.InvariantCultureIgnoreCase))
				{
					// In "tb-rl" mode, bottom alignment pins the text to the left edge and right
					// alignment pins it to the bottom edge.
					withRelativeDiv = true;
					result.Append("position:absolute;left:0;");
				}

				if ("right".Equals(horizontalAlign, StringComparison.InvariantCultureIgnoreCase))
				{
					withRelativeDiv = true;
					result.Append("position:absolute;bottom:0;");
				}

				var needMiddlePos = "middle".Equals(verticalAlign, StringComparison.InvariantCultureIgnoreCase);
				var needCenterPos = "center".Equals(horizontalAlign, StringComparison.InvariantCultureIgnoreCase);
				if (needMiddlePos || needCenterPos)
				{
					withRelativeDiv = true;
					result.Append("position:absolute;");
					var textSize = GetTextSize(context, layoutArea, originalTextForMeasureSize, isVerticalAngled);
					if (needMiddlePos)
					{
						// Middle places the text at half the free width; for example, a width of
						// 2000 twips with text 600 wide gives left 700 twips before unit rounding.
						result.Append($"left:{HtmlUtils.RoundByUnits((layoutArea.Width - textSize.Width) / 2, context.MainContext.Units, false, 10)};");
					}

					if (needCenterPos)
					{
						result.Append($"top:{HtmlUtils.RoundByUnits((layoutArea.Height - textSize.Height) / 2, context.MainContext.Units, false, 10)};");
						result.Append($"width:{HtmlUtils.RoundByUnits(textSize.Width, context.MainContext.Units, true, 10)};");
						result.Append($"text-align:{horizontalAlign};");
					}
				}
			}
			else
			{
				var topPosition = 0.0f;
				if ("middle".Equals(verticalAlign, StringComparison.InvariantCultureIgnoreCase))
				{
					// Outside vertical writing, middle and bottom become top offsets of 50% and
					// 100% with a matching negative translateY; for example, middle gives
					// "top:50%;transform:translateY(-50%);".
					topPosition = 50f;
				}
				else if ("bottom".Equals(verticalAlign, StringComparison.InvariantCultureIgnoreCase))
				{
					topPosition = 100f;
				}
				if (topPosition > 0)
				{
					withRelativeDiv = true;

					if (!isScaled)
					{
						result.AppendFormat("position:absolute;top:{0}%;transform:translateY(-{0}%);", topPosition);
					}
					else
					{
						// Scaled text gets a pre-scale width of the content width divided by
						// scaleX. For example, 2000 twips with scale 0.8 becomes 2500 twips
						// (125pt), which fills the box after scaling. RTL scales from the right
						// top corner.
						var paddingHorizontal = ownerStyle.PaddingLeft.ToTwips() + ownerStyle.PaddingRight.ToTwips();
						var widthWithoutPadding = layoutArea.Width - paddingHorizontal;
						result.AppendFormat(CultureInfo.InvariantCulture,
							"position:absolute;top:{0}%;transform:translateY(-{0}%) scaleX({1});transform-origin:{2};width:{3}pt;",
							topPosition,
							scaleX.ToString(".####", CultureInfo.InvariantCulture),
							ownerStyle.Direction.Equals("RTL", StringComparison.InvariantCultureIgnoreCase) ? "right top" : "left top",
							Length.FromTwips(widthWithoutPadding / scaleX).ToPoints().ToString(".##", CultureInfo.InvariantCulture));
					}
				}

				if (topPosition == 0 && isScaled)
				{
					var paddingHorizontal = ownerStyle.PaddingLeft.ToTwips() + ownerStyle.PaddingRight.ToTwips();
					var widthWithoutPadding = layoutArea.Width - paddingHorizontal;
					result.AppendFormat(CultureInfo.InvariantCulture, "transform:scaleX({0});transform-origin:{1};width:{2}pt;",
						scaleX.ToString(".####", CultureInfo.InvariantCulture),
						ownerStyle.Direction.Equals("RTL", StringComparison.InvariantCultureIgnoreCase) ? "right top" : "left top",
						Length.FromTwips(widthWithoutPadding / scaleX).ToPoints().ToString(".##", CultureInfo.InvariantCulture));
				}

				// Unscaled text gets text-align plus a full width. Scaled text with a vertical
				// offset gets only text-align, because its width is already set. Scaled
				// top-aligned text gets no text-align.
				if (!string.IsNullOrEmpty(horizontalAlign))
				{
					if (topPosition > 0 && isScaled)
					{
						result.AppendFormat("text-align:{0};", horizontalAlign);
					}
					else if (!isScaled)
					{
						result.AppendFormat("text-align:{0};width:100%;", horizontalAlign);
					}
				}
			}
			return result.ToString();
		}

		/// <summary>
		/// Returns null for empty input, otherwise the lowercase alignment. "general" resolves to
		/// right for numeric or date values and to left for others. RTL then swaps left and right,
		/// so a numeric "General" value in RTL ends as "left".
		/// </summary>
		private static string GetTextAlignValue(string textAlign, string direction, ITextBox textbox)
		{
			if (string.IsNullOrEmpty(textAlign))
				return null;

			string alignValue = textAlign.ToLowerInvariant();
			var typeIsNumericOrDate = false;
			if (textbox != null)
			{
				typeIsNumericOrDate = HtmlUtils.IsNumericOrDate(textbox.Value);
			}
			if (alignValue.Contains(GeneralAlignment))
				alignValue = typeIsNumericOrDate ? "right" : "left";

			if ("rtl".Equals(direction, StringComparison.OrdinalIgnoreCase))
			{
				if (alignValue == "left")
					return "right";
				if (alignValue == "right")
					return "left";
			}
			return alignValue;
		}

		protected static string GetTextJustifyValue(string textJustify)
		{
			// "distribute" and "distributealllines" both become "distribute"; any other value is
			// passed through lowercased.
			string rvalue = textJustify.ToLowerInvariant();
			if (rvalue == "distribute" ||
				rvalue == "distributealllines")
			{
				return "distribute";
			}
			return rvalue;
		}

		/// <summary>
		/// Writes the toggle image inside a span pinned to the item's top-left corner. The click
		/// script goes into the provider's data attribute, or onclick when none is set, with the
		/// name made XML-valid. Nothing is written when the provider gives no link.
		/// </summary>
		private static void RenderToggleItem(ILayoutArea layoutArea, IPageRenderingContext context)
		{
			string toggleLink = context.MainContext.LinkProvider.VisibilityToggleLink(layoutArea);
			if (!string.IsNullOrEmpty(toggleLink))
			{
				context.BodyWriter.RenderBeginTag("span");
				context.BodyWriter.AddAttribute("class", "ar-toggle");
				context.BodyWriter.AddAttribute("style", "position:absolute;top:0px;left:0px;cursor:pointer");
				context.BodyWriter.AddAttribute(XmlConvert.EncodeName(context.MainContext.LinkProvider.DataAttributeName ?? "onclick"), toggleLink);
				context.BodyWriter.RenderBeginTag("img");
				string src = context.MainContext.LinkProvider.VisibilityToggleImageLink(layoutArea);
				context.BodyWriter.AddAttribute("src", src);
				context.BodyWriter.AddStyleAttribute("padding", HtmlUtils.GetTranslatedLength(3, context.MainContext.Units));
				context.BodyWriter.RenderEndTag();
				context.BodyWriter.RenderEndTag();
			}
		}

		/// <summary>
		/// Writes the sort image with its click attribute, chosen the same way as for the toggle;
		/// nothing is written without a sorting link.
		/// </summary>
		private static void RenderSortingItem(ILayoutArea layoutArea, IPageRenderingContext context)
		{
			var sortingLink = context.MainContext.LinkProvider.SortingToggleLink(layoutArea);
			if (!string.IsNullOrEmpty(sortingLink))
			{
				context.BodyWriter.RenderBeginTag("img");
				context.BodyWriter.AddAttribute("class", "ar-sorting");
				context.BodyWriter.AddAttribute("style", "cursor:pointer");
				var src = context.MainContext.LinkProvider.SortingToggleImageLink(layoutArea);
				context.BodyWriter.AddAttribute("src", src);
				context.BodyWriter.AddAttribute(XmlConvert.EncodeName(context.MainContext.LinkProvider.DataAttributeName ?? "onclick"), sortingLink);
				context.BodyWriter.AddStyleAttribute("padding", HtmlUtils.GetTranslatedLength(3, context.MainContext.Units));
				context.BodyWriter.RenderEndTag();
			}
		}

		protected virtual string GetTextStyle(IStyle style)
		{
			if (style == null || string.IsNullOrEmpty(style.TextDecoration))
				return string.Empty;
			return CssConvert.TextDecorationCrossBrowser(style.TextDecoration);
		}

		protected virtual void GetPadding(ILayoutArea layoutArea, out float paddingLeft, out float paddingTop, out float paddingRight, out float paddingBottom)
		{
			var style = layoutArea.GetStyle();
			// Paddings are in twips and default to 0 when the area has no style.
			paddingLeft = style?.PaddingLeft.ToTwips() ?? 0;
			paddingTop = style?.PaddingTop.ToTwips() ?? 0;
			paddingRight = style?.PaddingRight.ToTwips() ?? 0;
			paddingBottom = style?.PaddingBottom.ToTwips() ?? 0;
		}

		/// <summary>
		/// Measures the text in twips with the item's text-layout culture, falling back to the
		/// current culture. The measure box is the content area with its width divided by scaleX,
		/// and the two sides are swapped for 90 and 270 degree text. A font size of zero or less
		/// returns an empty size.
		/// </summary>
		private static SizeF GetTextSize(IPageRenderingContext context, ILayoutArea layoutArea, string text, bool isVerticalAngled)
		{
			CultureInfo culture = (layoutArea.ReportItem?.GetService(typeof(ITextLayoutService)) as ITextLayoutService)?.CurrentCulture ?? CultureInfo.CurrentCulture;
			var result = SizeF.Empty;
			var style = LayoutAreaExtensionsPublic.GetStyle(layoutArea);
			float emSize = style.FontSize.ToPoints();
			if (emSize > 0)
			{
				var paddingHor = style.PaddingLeft.ToTwips() + style.PaddingRight.ToTwips();
				var paddingVer = style.PaddingTop.ToTwips() + style.PaddingBottom.ToTwips();
				var scaleX = layoutArea.ContentRange is ITextContentRange tcr ? tcr.ScaleX : 1;
				// Dividing by the scale measures at the unscaled width; for example, 1800 twips of
				// content at scale 0.9 is measured as 2000.
				var measureWitdh = (layoutArea.Width - paddingHor) / scaleX; 
				var measureHeight = layoutArea.Height - paddingVer;

				var measureValueSize = isVerticalAngled ? new SizeF(measureHeight, measureWitdh) : new SizeF(measureWitdh, measureHeight);

				FontInfo fi = new FontInfo(style.FontFamily, emSize, style.FontStyle, style.FontWeight, style.TextDecoration);
				var textMetrics = context.MainContext.MetricsProvider.MeasureString(fi, text, style, measureValueSize.Width, measureValueSize.Height, culture);
				result = new SizeF(HtmlUtils.RoundByUnits(textMetrics.Width, context.MainContext.Units).ToTwips(),
					HtmlUtils.RoundByUnits(textMetrics.Height, context.MainContext.Units).ToTwips());
			}
			return result;
		}

		protected string ProcessText(string text, ILayoutArea layoutArea, WrapMode wrapMode)
		{
			if (string.IsNullOrEmpty(text))
				return string.Empty;

			GetPadding(layoutArea, out var paddingLeft, out var paddingTop, out var paddingRight, out var paddingBottom);
			var paddingHorizontal = paddingLeft + paddingRight;
			var paddingVertical = paddingTop + paddingBottom;
			// When padding fills the whole width or height there is no room for text, so nothing
			// is rendered; Render then applies its table placeholder.
			if (paddingHorizontal >= layoutArea.Width || paddingVertical >= layoutArea.Height)
				return string.Empty;

			// Trailing whitespace is dropped before encoding, so text ending in line breaks does
			// not produce empty lines.
			text = text.TrimEnd();
			return XhtmlTextWriter.HtmlEncode(text);
		}
	}
}
