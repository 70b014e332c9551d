/*
 * Builds the opening HTML tag for a layout area by turning render flags, row and column spans,
 * stored styles, border widths and the area's offset from its parent into class and style
 * attributes, then writes the tag through the page's body writer. Subclasses implement RenderArea
 * and call WriteAreaAttributes. They can then add document-map links, a bookmark anchor and a
 * table-of-contents link with the static helpers. In mail-message mode all style text stays
 * inline; otherwise it is registered with the style manager and referenced by generated class
 * names.
 */
#pragma warning disable CA1303
#pragma warning disable CA1307
#pragma warning disable CA1062
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.Text;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
	#region Class AreaRendererBase

	///<summary>
	///HTML content render.
	///</summary>
	internal abstract class AreaRendererBase
	{
		#region Methods

		#region Public
		
		/// <summary>
		/// Each subclass implements this to write the markup for one layout area.
		/// </summary>
		internal abstract void RenderArea(IPageContext context, ILayoutArea area, RenderInfo info);

		#endregion

		#region Protected

		///<summary>
		///Renders start tag of block element with specified parameters.
		///</summary>
		///<param name="context">The page context.</param>
		///<param name="area">The layout area to render.</param>
		///<param name="info">The render information.</param>
		///<param name="tagName">The name of the element.</param>
		///<param name="attributes">The attributes of the element.</param>
		protected void WriteAreaAttributes(IPageContext context, ILayoutArea area, RenderInfo info, string tagName, NameValueCollection attributes)
		{
			// Any class the caller already set is kept, and generated style names are appended to
			// it.
			var cssClass = attributes.Get("class") ?? string.Empty;

			// This is a local copy of the flag bits, so the bits added or cleared below change
			// only the style string built here, not info.
			var flags = info.Flags;
			if (tagName == "table")
			{
				// Tables get zero cell padding and spacing here, and collapsed borders with fixed
				// layout further down.
				attributes.Add("cellpadding", "0");
				attributes.Add("cellspacing", "0");
			}
			// A span of 1 is the HTML default, so the attribute is written only for spans greater
			// than 1.
			if (info.RowSpan > 1)
			{
				attributes.Add("rowspan", info.RowSpan.ToString(CultureInfo.InvariantCulture));
			}
			if (info.ColSpan > 1)
			{
				attributes.Add("colspan", info.ColSpan.ToString(CultureInfo.InvariantCulture));
			}

			var isFrozen = (flags & RenderOptions.IsFrozen) != 0;
			// Split-shape handling below applies only outside mail-message mode.
			var isSplitted = HtmlStyleHelper.IsReportItemSplittedInCpl(area) && !context.MainContext.IsMailMessageMode;	
			var style = new StringBuilder();

			style.Append(attributes.Get("style") ?? string.Empty);

			
			if (area.ContentRange != null)
			{
				var itemStyle = area.GetStyle();
				bool useInlineStyle = false;
				
				// With delayed rendering, a style the manager does not yet hold is written inline
				// instead of as a class name.
				if ((flags & RenderOptions.DelayedRender) != 0 &&
					!context.MainContext.StyleManager.HasStyle(itemStyle, area, context, flags))
					useInlineStyle = true;
				
				var styleText = context.MainContext.StyleManager.GetStyle(itemStyle, area, context, flags);
			
				// In mail-message mode the item style always goes inline.
				if(!useInlineStyle && !context.MainContext.IsMailMessageMode)
				{
					if (cssClass.Length > 0)
					{
						cssClass += " ";
					}
		
					cssClass += context.MainContext.StyleManager.GetStyleName(styleText, context.PageNumber);
				}
				else
					style.Append(styleText);
				
				// The title comes from the content range owner; a null owner or an empty tooltip
				// adds no title.
				var toolTip = area.ContentRange.Owner == null ? string.Empty : area.ContentRange.Owner.ToolTip;
				if (!string.IsNullOrEmpty(toolTip))
				attributes.Add("title", toolTip);
			}

			var toggle = area.ReportItem as IToggleController;
			var isToggle = toggle != null && toggle.IsToggle;
				
			// Overflow is hidden in the style unless the item is a toggle controller whose
			// IsToggle is true.
			if ((flags & RenderOptions.HideOverflow) != 0 && !isToggle)
			{
				flags |= RenderOptions.HideOverflowStyle;
			}

			// ForceRelative applies only when the area is not frozen; otherwise div and table get
			// absolute positioning outside mail mode, and other tags get no position at all.
			var position = (flags & RenderOptions.ForceRelative) != 0 && (flags & RenderOptions.IsFrozen) == 0
				? "position:relative;"
				: string.Empty;

			if (string.IsNullOrEmpty(position))
			{
				if (tagName == "div" || tagName == "table")
				{
					if (!context.MainContext.IsMailMessageMode)
					{
						position = "position:absolute;";
					}
				}
			}

			// Offsets are relative to the parent area; for example, Top 1440 with a parent Top of
			// 720 gives top 720, and an area with no parent uses its own values.
			var top = area.Top - (area.Parent?.Top ?? 0);
			var left = area.Left - (area.Parent?.Left ?? 0);
			#region box-sizing solution
			var fullSize = (flags & RenderOptions.DivFullSize) != 0;
			// Border widths stay zero unless the area has a style and the style manager is an
			// HtmlStyleRenderer.
			var borders = new HtmlStyleHelper.Border<GrapeCity.QuaveRen.PageReportModel.Length>(
					GrapeCity.QuaveRen.PageReportModel.Length.Zero,
					GrapeCity.QuaveRen.PageReportModel.Length.Zero,
					GrapeCity.QuaveRen.PageReportModel.Length.Zero,
					GrapeCity.QuaveRen.PageReportModel.Length.Zero);
			var areaStyle = area.GetStyle();
			if (areaStyle != null)
			{
				if (context.MainContext.StyleManager is HtmlStyleRenderer manager)
				{
					var htmlBorders = manager.GetBorders.Invoke(areaStyle);
					
					borders = HtmlStyleHelper.GetAreaBorderWidths(area, context.MainContext.Units, true, htmlBorders.Widths);
				}
			}
			#endregion

			if (tagName == "table")
			{
				style.Append("border-collapse:collapse;table-layout:fixed;");
			}

			//enable or disable margins
			var marginsDelta = SizeF.Empty;
			// The margin delta is non-zero only in mail mode with NotShifted; otherwise the empty
			// size subtracts nothing from height and width.
			if ((flags & RenderOptions.NotShifted) != 0 && context.MainContext.IsMailMessageMode)
			{
				marginsDelta = HtmlStyleHelper.GetMarginsDelta(area, context.MainContext.Units, flags, HtmlStyleHelper.GetBorders(areaStyle));
			}

			string height = null;
			
			if (tagName == "div" && area.ReportItem is IShape)
			{
				// A split shape is placed at the origin and given its full height plus borders;
				// top then shifts it per fragment. For example, shape 1000 and area 1500 gives
				// height 2500 plus borders, and a last, non-first fragment gets top -1000.
				if (isSplitted)
				{
					var shape = (IShape)area.ReportItem;
					position = "position:absolute;";
					top = 0;
					left = 0;
					
					var borderTop = borders.Top.ToTwips();
					var borderBottom = borders.Bottom.ToTwips();
					var shapeHeight = shape.Height.ToTwips();
					
					if (shapeHeight > area.Height)
					{
						height = HtmlStyleHelper.GetTranslatedLength(shapeHeight + borderTop + borderBottom, context.MainContext.Units);
						
						// When the shape is taller than the area, composite ranges use area height
						// minus a non-zero vertical shift, and static ranges move up by their
						// vertical start.
						if (area.ContentRange is ICompositeLayoutRange compositeLayoutRange)
						{
							var verticalShift = compositeLayoutRange.VerticalShift;
							if (verticalShift != 0)
								top = area.Height - verticalShift;
						}
						else if(area.ContentRange is IStaticContentRange staticContentRange)
						{
							top = - staticContentRange.StartVertRange;
						}
					}
					else
					{
						height = HtmlStyleHelper.GetTranslatedLength(shapeHeight + area.Height + borderTop +borderBottom, context.MainContext.Units);

						if (area.IsLastVertically && !area.IsFirstVertically)
						{
							top = -shapeHeight;
						}
						else if (!area.IsFirstVertically && !area.IsLastVertically)
						{
							top = - shapeHeight / 2;
						}
					}
				}
			}

			if (height == null)
			{
				var heightBorderTop = borders.Top.ToTwips();
				var heightBorderBottom = borders.Bottom.ToTwips();
				var totalHeight = area.Height;
				// This parses as (!fullSize && !mail) || (fullSize & isFrozen); for example,
				// height 1440 with 20 twip top and bottom borders becomes 1480 before the margin
				// delta is subtracted.
				if (!fullSize && !context.MainContext.IsMailMessageMode || fullSize & isFrozen)
				{
					totalHeight = totalHeight + heightBorderTop + heightBorderBottom;
				}
				height = HtmlStyleHelper.GetTranslatedLength(totalHeight - marginsDelta.Height, context.MainContext.Units);
			}
			
			string width = null;
			
			if (width == null)
			{
				// Width follows the same rule as height, using the left and right borders.
				var borderLeft = borders.Left.ToTwips();
				var borderRight = borders.Right.ToTwips();
				var totalWidth = area.Width;
				if (!fullSize && !context.MainContext.IsMailMessageMode || fullSize & isFrozen)
				{
					totalWidth = totalWidth + borderLeft + borderRight;
				}
				width = HtmlStyleHelper.GetTranslatedLength(totalWidth - marginsDelta.Width, context.MainContext.Units);
			}

			// Full-size unsplit areas and in-table areas are moved to their container's origin and
			// lose both flags, so GetStyleString picks a format without them; a frozen td keeps
			// its flags and offsets.
			if ((fullSize && !isSplitted) || (flags & RenderOptions.InTable) != 0)
			{
				if (tagName != "td" || !isFrozen)
				{
					flags &= ~(RenderOptions.DivFullSize | RenderOptions.InTable);
					left = 0;
					top = 0;
				}
			}

			var positionStyle = position;
			// The format string chosen by the flags takes width, height, top and left as arguments
			// 0 to 3.
			positionStyle += string.Format(CultureInfo.InvariantCulture, HtmlStyleHelper.GetStyleString(flags), 
			                         width, 
			                         height, 
			                         HtmlStyleHelper.GetTranslatedLength(top, context.MainContext.Units), 
			                         HtmlStyleHelper.GetTranslatedLength(left, context.MainContext.Units));

			// Frozen full-size areas append extra declarations taken from info.Attributes.
			if (fullSize && isFrozen)
			{
				positionStyle += info.Attributes["frozenbordersoverflow"];
				style.Append(info.Attributes["frozenborderstyle"]);
			}

			var tocItem = area.ReportItem as ITocItem;
			// A licence-banner item gets a transparent background, no padding and a very high
			// z-index.
			if (tocItem != null && tocItem.IsLicenceBanner)
			{
				style.Append("background-color:transparent;padding:0pt;z-index:100000;");
			}

			//css3 box model properties
			if (tagName == "div")
			{
				style.Append("box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;");
			}

			// Outside mail mode, the gathered style and the position style are each registered as
			// a named style and added to the class, and the inline style is cleared; in mail mode
			// the position style is appended inline.
			if (!context.MainContext.IsMailMessageMode)
			{
				if (cssClass.Length > 0)
				{
					cssClass += " ";
				}
				cssClass =
					cssClass + context.MainContext.StyleManager.GetStyleName(style.ToString(), context.PageNumber) + " "
					+ context.MainContext.StyleManager.GetStyleName(positionStyle, context.PageNumber);
				style.Clear();
			}
			else
				style.Append(positionStyle);

			// This is appended after the class conversion, so delayed-visible areas start hidden
			// through an inline style in both modes.
			if ((flags & RenderOptions.DelayedVisible) != 0)
				style.Append("visibility:hidden;");

			// The indexer replaces any existing value, whereas Add would join a second value to
			// the same key.
			if (cssClass.Length > 0)
				attributes["class"] = cssClass;

			if (style.Length > 0)
				attributes["style"] = style.ToString();

			context.BodyWriter.StartElementWithAttributes(tagName, attributes);
		}

		protected static void WriteDocumentMapLinks(IPageContext context, ILayoutArea area, NameValueCollection attributes = null)
		{
			// Writes one URI-escaped id link per non-empty document map name of the area.
			foreach (var name in context.MainContext.GetDocumentMapName(area))
			{
				if (name.Length > 0)
				{
					context.BodyWriter.WriteIdLink(Uri.EscapeUriString(context.MainContext.LinkProvider.DocumentMapTarget(name)), string.Empty, attributes);
				}
			}
		}

		protected static void WriteTocLink(IPageContext context, ILayoutArea area, NameValueCollection attributes = null)
		{
			// A link is written only when the area has a non-empty table-of-contents bookmark.
			var bookmark = context.MainContext.GetTocBookmark(area);
			if (!string.IsNullOrEmpty(bookmark))
			{
				context.BodyWriter.WriteIdLink(Uri.EscapeUriString(context.MainContext.LinkProvider.BookmarkLinkTarget(bookmark)), string.Empty, attributes);
			}
		}
		
		/// <summary>
		/// Opens an anchor whose id is the bookmark's link target; the caller must close the
		/// element.
		/// </summary>
		private static void StartBookmarkAnchor(IPageContext context, string bookmark)
		{
			context.BodyWriter.StartElement("a");
			context.BodyWriter.AddAttribute("id", context.MainContext.LinkProvider.BookmarkLinkTarget(bookmark));
		}

		/// <summary>
		/// Writes an empty anchor carrying the report item's bookmark id, and only when that
		/// bookmark is non-empty.
		/// </summary>
		protected static void WriteBookmark(IPageContext context, ILayoutArea area)
		{
			if (area.ReportItem != null)
			{
				if (!string.IsNullOrEmpty(area.ReportItem.Bookmark))
				{
					StartBookmarkAnchor(context, area.ReportItem.Bookmark);
					context.BodyWriter.EndElement();
				}
			}
		}

		/// <summary>
		/// Each empty argument is skipped; for example, ("1in", null) gives "width:1in;" and two
		/// empty arguments give an empty string.
		/// </summary>
		protected static string GetSizeStyle(string width, string height)
		{
			var result = String.Empty;
			
			if(!string.IsNullOrEmpty(width))
				result += string.Format(CultureInfo.InvariantCulture, "width:{0};", width);
			if(!string.IsNullOrEmpty(height))
				result += string.Format(CultureInfo.InvariantCulture, "height:{0};", height);

			return result;
		}
		#endregion

		#endregion
	}
	#endregion
}
