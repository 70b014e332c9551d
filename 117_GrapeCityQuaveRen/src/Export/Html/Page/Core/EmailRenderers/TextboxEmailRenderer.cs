/*
 * Adapts textbox rendering for HTML email. The textbox becomes a td whose style gets text-align
 * and vertical-align, justification is written as CSS, and two wrap modes map to white-space
 * values.
 */
using System.Collections.Specialized;
using System.Globalization;
using System.Text;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.EmailRenderers
{
	internal class TextboxEmailRenderer : TextboxRenderer
	{
		/// <summary>
		/// A null style gives an empty string.
		/// </summary>
		protected override string GetTextStyle(IStyle style)
		{
			if (style is null)
			{
				return string.Empty;
			}

			//justify vertical align works via table aligning hack in email
			if (!string.IsNullOrEmpty(style.TextAlign) && style.TextAlign.Equals("justify", System.StringComparison.InvariantCultureIgnoreCase))
			{
				//doing base one anyway because of height property
				return base.GetTextStyle(style);
			}

			// NoWrap adds white-space:pre, and preserving new lines, indents and spaces adds
			// pre-wrap. Other modes keep the base style.
			switch ((WrapMode)GetWrapMode(style))
			{
				case WrapMode.NoWrap:
					return base.GetTextStyle(style) + "white-space:pre;";
				case WrapMode.PreserveNewLinesAndIndentsAndSpaces:
					return base.GetTextStyle(style) + "white-space:pre-wrap;";
			}

			return base.GetTextStyle(style);
		}

		/// <summary>
		/// Writes only justification CSS. Any other alignment returns an empty string, because
		/// RenderOpenTag puts text-align on the td. withRelativeDiv is always false, and a missing
		/// style or a non-text item also returns empty.
		/// </summary>
		protected override string GetAlignmentStyle(IPageRenderingContext context, ILayoutArea layoutArea, string originalTextForMeasureSize, bool isVerticalAngled, out bool withRelativeDiv, IStyle ownerStyle = null, bool isScaled = false, float scaleX = 1)
		{
			withRelativeDiv = false;
			IStyle style = layoutArea.GetStyle();
			ITextItem textItem = layoutArea.ReportItem as ITextItem;
			if (style == null || textItem == null)
			{
				return string.Empty;
			}

			StringBuilder styleBuilder = new StringBuilder();
			string align = CalculateHorizontalAlignment(style, textItem);
			if (string.Equals(align, "justify", System.StringComparison.InvariantCultureIgnoreCase))
			{
				styleBuilder.AppendFormat("text-align:{0};width:100%;", align);
				//For Word
				if (style.TextJustify.ToUpperInvariant() == "DISTRIBUTEALLLINES")
				{
					styleBuilder.Append("text-align-last:justify;");
				}
				styleBuilder.AppendFormat("text-justify:{0};", GetTextJustifyValue(style.TextJustify));
			}
			return styleBuilder.ToString();
		}

		/// <summary>
		/// Appends text-align and a vertical-align that defaults to top to any style already in
		/// attributes. The result is written back into the caller's collection before the td opens.
		/// </summary>
		protected override void RenderOpenTag(ILayoutArea layoutArea, IPageRenderingContext context, RenderInfo renderInfo, NameValueCollection attributes)
		{
			IStyle style = layoutArea.GetStyle();
			ITextItem textItem = layoutArea.ReportItem as ITextItem;

			if (style != null && textItem != null)
			{
				string align = CalculateHorizontalAlignment(style, textItem);
				string valign = style.VerticalAlign?.ToLower(CultureInfo.InvariantCulture);
				StringBuilder styleValue = new StringBuilder(attributes.Get("style") ?? string.Empty);
				styleValue.AppendFormat("text-align:{0};", align);
				styleValue.AppendFormat("vertical-align:{0};", string.IsNullOrEmpty(valign) ? "top" : valign);
				attributes["style"] = styleValue.ToString();
			}

			// Positioning and shifting are turned off because the textbox is drawn as a cell.
			WriteOpeningTag(context, layoutArea, renderInfo.AddFlags(
				RenderOptions.NoPositioning | RenderOptions.HideOverflowStyle | RenderOptions.NotShifted), "td", attributes);
		}

		protected override void RenderCloseTag(IPageRenderingContext context)
		{
			context.BodyWriter.RenderEndTag();
		}
	}
}
