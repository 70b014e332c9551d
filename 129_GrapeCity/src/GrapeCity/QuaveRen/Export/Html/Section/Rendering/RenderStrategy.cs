/*
 * Turns a flat list of page items into HTML. Each item goes to a type-specific abstract hook that
 * subclasses implement, and all output goes to the HtmlTextWriter held by a shared render context.
 * RenderPageItems shifts every item's bounds by the caller's offset, and also by the negated clip
 * origin between clipping begin and end markers. The adjusted bounds are written back onto the
 * item before dispatch. Protected helpers give subclasses anchor, bookmark, border and unit
 * formatting, and links pass through an optional rewriting callback in TryEncodeUrl.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.Drawing;
using System.Globalization;

namespace GrapeCity.QuaveRen.Export.Html.Section.Rendering
{
	internal abstract class RenderStrategy
	{

		/// <summary>
		/// Gives subclasses a culture-independent format so numbers written into HTML always use a
		/// dot as the decimal separator.
		/// </summary>
		protected readonly NumberFormatInfo invariantNumberFormat = CultureInfo.InvariantCulture.NumberFormat;

		readonly PageItemRenderContext _renderContext;
		/// <summary>
		/// Optional link rewriter used by TryEncodeUrl; null leaves links as they are.
		/// </summary>
		readonly Func<string, string> _onHyperlink;

		protected RenderStrategy(PageItemRenderContext renderContext, Func<string, string> onHyperlink)
		{
			if (renderContext == null)
				throw new ArgumentNullException(nameof(renderContext));

			_renderContext = renderContext;
			_onHyperlink = onHyperlink;
		}

		public virtual void RenderPageItems(PageItemCollection pageItems, PointF offset)
		{
			// Zero outside a clipping region; inside one it holds the negated clip origin, so
			// items are placed relative to the clip box.
			PointF offsetInsideClipping = PointF.Empty;
			foreach (PageItem pItem in pageItems)
			{
				RectangleF bounds = pItem.Bounds;
				bounds.Offset(offset.X, offset.Y);
				bounds.Offset(offsetInsideClipping.X, offsetInsideClipping.Y);
				// Writes the shifted bounds back to the item, so the hooks read positions that
				// already include both offsets.
				pItem.Bounds = bounds;

				if (pItem is PageItemText)
					this.RenderPageItem((PageItemText)pItem);
				else if (pItem is PageItemSvg)
					this.RenderPageItem((PageItemSvg)pItem);
				else if (pItem is PageItemImage)
					this.RenderPageItem((PageItemImage)pItem);
				else if (pItem is PageItemBackColor)
					this.RenderPageItem((PageItemBackColor)pItem);
				else if (pItem is PageItemTable)
					this.RenderPageItem((PageItemTable)pItem);
				else if (pItem is PageItemEllipse)
					this.RenderPageItem((PageItemEllipse)pItem);
				else if (pItem is PageItemRoundRectEx)
					this.RenderPageItem((PageItemRoundRectEx)pItem);
				else if (pItem is PageItemClippingBegin)
				{
					this.RenderPageItem((PageItemClippingBegin)pItem);
					// The clip item's own bounds are already shifted at this point. Example:
					// offset (10,20) and clip at (50,60) give (60,80), so this becomes (-60,-80).
					// A later item at (70,90) then ends at (20,30).
					offsetInsideClipping = new PointF(-pItem.Bounds.Left, -pItem.Bounds.Top);
				}
				else if (pItem is PageItemClippingEnd)
				{
					this.RenderPageItem((PageItemClippingEnd)pItem);
					// Resets to zero, so items after the end marker are placed by the caller's
					// offset alone.
					offsetInsideClipping = PointF.Empty;
				}

				// Runs for every item, including types no branch matches.
				HtmlWriter.WriteLine();
			}
		}

		protected abstract void RenderPageItem(PageItemText piText);
		protected abstract void RenderPageItem(PageItemSvg piSvg);
		protected abstract void RenderPageItem(PageItemImage piImage);
		protected abstract void RenderPageItem(PageItemBackColor piBackColor);
		protected abstract void RenderPageItem(PageItemTable piTable);
		protected abstract void RenderPageItem(PageItemEllipse piEllipse);
		protected abstract void RenderPageItem(PageItemRoundRectEx piRoundRect);
		protected abstract void RenderPageItem(PageItemClippingBegin piRoundRect);
		protected abstract void RenderPageItem(PageItemClippingEnd piRoundRect);

		protected HtmlTextWriter HtmlWriter => _renderContext.HtmlWriter;
		protected PageItemRenderContext RenderContext => _renderContext;

		protected void BeginHyperlinkAnchor(string hyperLink)
		{
			HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Href, hyperLink);
			HtmlWriter.RenderBeginTag(HtmlTextWriterTag.A);
		}

		/// <summary>
		/// Returns how many &lt;a&gt; tags were opened: one per bookmark on the item, or 1 if it
		/// has none. The caller must call EndHyperlinkAnchor that many times.
		/// </summary>
		protected int BeginHyperlinkAnchor(PageItem pi, string hyperLink, Color foreColor)
		{
			var isBookmark = RenderContext.DocumentBookmarks.TryGetValue(hyperLink, out Bookmark targetBookmark);
			// In web view, a link to a known document bookmark keeps its href. Any other link gets
			// an inert href, and navigation is described by the data-action JSON instead.
			var link = isBookmark ? hyperLink : "javascript:void(0)";
			var type = isBookmark ? "bookmark" : "hyperlink";
			// For a bookmark, the target is an object with the bookmark label and page number;
			// otherwise it is the link text as a JSON string.
			var target = isBookmark ? $"{{\"{type}\":\"{targetBookmark.Label}\",\"pageNumber\":\"{targetBookmark.PageNumber}\"}}" : $"\"{ hyperLink }\"";
			var data = $"{{\"Type\":\"{ type }\",\"Target\":{ target }}}";

			if (pi.Bookmarks.Count > 0)
			{
				for (var i = 0; i < pi.Bookmarks.Count; i++)
				{
					var bookmark = pi.Bookmarks[i];
					// Only the outermost anchor carries the href and data-action; the nested
					// anchors carry just a name and the color.
					if (i == 0)
					{
						if (RenderContext.WebView)
						{
							HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Href, link);
							HtmlWriter.AddAttribute("data-action", data);
						}
						else
						{
							HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Href, hyperLink);
						}
					}

					HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Name, bookmark.AnchorName, true);

					// The color is set on each anchor so the link text keeps the item's fore color
					// rather than a default link color.
					ARGBColorTranslator.WriteColor(HtmlWriter, HtmlTextWriterStyle.Color, foreColor);
					HtmlWriter.RenderBeginTag(HtmlTextWriterTag.A);
				}

				return pi.Bookmarks.Count;
			}

			if (RenderContext.WebView)
			{
				HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Href, link);
				HtmlWriter.AddAttribute("data-action", data);
			}
			else
			{
				HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Href, hyperLink);
			}

			ARGBColorTranslator.WriteColor(HtmlWriter, HtmlTextWriterStyle.Color, foreColor);
			HtmlWriter.RenderBeginTag(HtmlTextWriterTag.A);

			return 1;
		}

		protected void EndHyperlinkAnchor()
		{
			HtmlWriter.RenderEndTag();
		}

		/// <summary>
		/// Writes one empty named anchor per bookmark, each with name and id, so in-document links
		/// can jump to this item.
		/// </summary>
		protected virtual void RenderBookmarkAnchors(PageItem pi)
		{
			if (pi.Bookmarks.Count > 0)
			{
				foreach (HtmlBookmark bm in pi.Bookmarks)
				{
					HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Name, bm.AnchorName, true);
					HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Id, bm.AnchorName, true);
					HtmlWriter.RenderBeginTag(HtmlTextWriterTag.A);
					HtmlWriter.RenderEndTag();
				}
			}
		}

		protected void AddBorderStyleAttributes(Border arBorder)
		{
			// When all four sides are None, no border style is written. Otherwise all four are
			// written, and None sides get "none".
			if (arBorder.TopStyle == BorderLineStyle.None &&
				arBorder.LeftStyle == BorderLineStyle.None &&
				arBorder.RightStyle == BorderLineStyle.None &&
				arBorder.BottomStyle == BorderLineStyle.None)
				return;

			string strStyle = BorderLineStyleToHtml(arBorder.TopStyle);
			string strColor = arBorder.TopColor.ToRgbString();
			// The value has the form "width style color", for example "thin dashed" followed by
			// the top color's RGB string.
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderTop, $"{strStyle} {strColor}");

			strStyle = BorderLineStyleToHtml(arBorder.LeftStyle);
			strColor = arBorder.LeftColor.ToRgbString();
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderLeft, $"{strStyle} {strColor}");

			strStyle = BorderLineStyleToHtml(arBorder.RightStyle);
			strColor = arBorder.RightColor.ToRgbString();
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderRight, $"{strStyle} {strColor}");

			strStyle = BorderLineStyleToHtml(arBorder.BottomStyle);
			strColor = arBorder.BottomColor.ToRgbString();
			HtmlWriter.AddStyleAttribute(HtmlTextWriterStyle.BorderBottom, $"{strStyle} {strColor}");
		}

		protected static string BorderLineStyleToHtml(BorderLineStyle ls)
		{
			// Dash-dot variants map to dashed and Double maps to thick solid. Unlisted styles give
			// "solid" with no width.
			switch (ls)
			{
				case BorderLineStyle.Dash: return "thin dashed";
				case BorderLineStyle.DashDot: return "thin dashed";
				case BorderLineStyle.DashDotDot: return "thin dashed";
				case BorderLineStyle.Dot: return "thin dotted";
				case BorderLineStyle.Double: return "thick solid";
				case BorderLineStyle.ExtraThickSolid: return "thick solid";
				case BorderLineStyle.None: return "none";
				case BorderLineStyle.Solid: return "thin solid";
				case BorderLineStyle.ThickDash: return "thick dashed";
				case BorderLineStyle.ThickDashDot: return "thick dashed";
				case BorderLineStyle.ThickDashDotDot: return "thick dashed";
				case BorderLineStyle.ThickDot: return "thick dotted";
				case BorderLineStyle.ThickDouble: return "thick solid";
				case BorderLineStyle.ThickSolid: return "thick solid";
				default: return "solid";
			}
		}

		protected static string GetNumericValueString(NumericUnit value)
		{
			var ci = CultureInfo.InvariantCulture;
			// Null and Auto both become "0". A unit type not listed below yields an empty string.
			if (value == null)
				return "0";
			switch (value.Type)
			{
				case UnitType.Auto: return "0";

				case UnitType.Inches: return value.Value.ToString(ci) + "in";

				case UnitType.Percentage: return value.Value.ToString(ci) + "%";

				case UnitType.Pixel: return value.Value.ToString(ci) + "px";

				// A twip is 1/1440 inch, so 720 twips becomes "0.5in".
				case UnitType.Twips: return (value.Value / 1440.0f).ToString(ci) + "in";
			}
			return "";
		}

		protected string TryEncodeUrl(string link)
		{
			if (string.IsNullOrEmpty(link))
				return link;

			// Fragment links point inside the page and are returned without the callback or
			// escaping.
			if (link.StartsWith("#"))
				return link;

			if (_onHyperlink != null)
				link = _onHyperlink(link);

			// The callback may return null or empty, and that result is passed through unchanged.
			if (string.IsNullOrEmpty(link))
				return link;

			// Text that does not parse as a URI is returned as given.
			if (!Uri.TryCreate(link, UriKind.RelativeOrAbsolute, out Uri uri))
				return link;

			string url = uri.ToString();
			// Escaping is skipped when the link already contains escapes, to avoid escaping it twice.
			if (Uri.UnescapeDataString(link) == link)
				url = Uri.EscapeUriString(url);
			else
				url = link;
			return url;
		}
	}
}
