/*
 * Renders a text area as a table cell whose styles carry alignment, justification and white-space
 * handling. BeginElement adds horizontal and vertical alignment to the cell's style attribute and
 * opens the td, and EndElement closes it. BuildTextStyle adds CSS only for justified text, and
 * GetTextDecoration adds a white-space rule from the wrap mode unless the text is justified.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
	using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
	using GrapeCity.QuaveRen.Extensibility.Layout;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.Rendering.Components;
	using System;
	using System.Collections.Specialized;
	using System.Text;

	using static System.Globalization.CultureInfo;
	using WrapMode = global::GrapeCity.QuaveRen.Drawing.WrapMode;

	internal class TextRenderer : TextAreaRenderer
	{
		/// <summary>
		/// Justified alignment is checked before the wrap mode, so justified text never gets a
		/// white-space rule.
		/// </summary>
		protected override string GetTextDecoration(IStyle style)
		{
			if (style == null)
			{
				return string.Empty;
			}

			if (!string.IsNullOrEmpty(style.TextAlign) &&
				style.TextAlign.Equals("justify", StringComparison.InvariantCultureIgnoreCase))
			{
				return base.GetTextDecoration(style);
			}

			switch (GetWrapMode(style))
			{
				// NoWrap maps to pre and WordWrap to pre-wrap; both keep the text's spaces and
				// line breaks, and only pre-wrap wraps lines.
				case WrapMode.NoWrap:
					return base.GetTextDecoration(style) + "white-space:pre;";
				case WrapMode.WordWrap:
					return base.GetTextDecoration(style) + "white-space:pre-wrap;";
				default:
					return base.GetTextDecoration(style);
			}
		}

		/// <summary>
		/// Only justified alignment yields CSS; modified is always false and text, nested,
		/// extraStyle, skipExtra and scale are not used.
		/// </summary>
		protected override string BuildTextStyle(IPageContext context, ILayoutArea area, string text, bool nested, out bool modified, IStyle extraStyle = null, bool skipExtra = false, float scale = 1f)
		{
			modified = false;
			var style = area.GetStyle();
			var textItem = area.ReportItem as ITextItem;
			if (style == null || textItem == null)
			{
				return string.Empty;
			}

			var builder = new StringBuilder();
			var align = GetHorizontalAlign(style, textItem);
			if (string.Equals(align, "justify", StringComparison.InvariantCultureIgnoreCase))
			{
				builder.AppendFormat("text-align:{0};width:100%;", align);
				// The comparison ignores case, so "DistributeAllLines" gives
				// text-align:justify;width:100%;text-align-last:justify; followed by the
				// normalized text-justify value.
				if (style.TextJustify.ToUpperInvariant() == "DISTRIBUTEALLLINES")
				{
					builder.Append("text-align-last:justify;");
				}

				builder.AppendFormat("text-justify:{0};", NormalizeJustify(style.TextJustify));
			}

			return builder.ToString();
		}

		protected override void BeginElement(ILayoutArea area, IPageContext context, RenderInfo info, NameValueCollection attributes)
		{
			var style = area.GetStyle();
			var textItem = area.ReportItem as ITextItem;
			if (style != null && textItem != null)
			{
				var align = GetHorizontalAlign(style, textItem);
				// Vertical alignment is lowercased with the invariant culture and falls back to
				// top when it is null or empty.
				var verticalAlign = style.VerticalAlign?.ToLower(InvariantCulture);

				// Alignment is appended to any style already in the attributes, so earlier
				// declarations stay in front.
				var builder = new StringBuilder(attributes.Get("style") ?? string.Empty);
				builder.AppendFormat("text-align:{0};", align);
				builder.AppendFormat("vertical-align:{0};", string.IsNullOrEmpty(verticalAlign) ? "top" : verticalAlign);
				attributes["style"] = builder.ToString();
			}

			// The text cell is written without positioning or shifting and with the overflow style
			// hidden, and EndElement closes it.
			WriteAreaAttributes(context, area, info.AddFlags(RenderOptions.NoPositioning | RenderOptions.HideOverflowStyle | RenderOptions.NotShifted), HtmlTags.Td, attributes);
		}

		protected override void EndElement(IPageContext context)
		{
			context.BodyWriter.EndElement();
		}
	}
}
