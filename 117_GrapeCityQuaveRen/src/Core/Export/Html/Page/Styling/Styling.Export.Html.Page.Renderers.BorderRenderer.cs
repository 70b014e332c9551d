/*
 * Draws a report line as an absolutely positioned, empty div whose border forms the stroke.
 * Vertical and horizontal lines use a zero-width or zero-height div with one border side. Sloped
 * lines use a zero-height div whose width equals the line length, rotated about its left edge.
 * Positions are relative to the parent area. In normal mode the border style goes into a shared
 * class; in mail-message mode it is inlined into the style attribute.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
	using Core;
	using Export;
	using Html;
	using Page;
	using System;
	using System.Collections.Specialized;
	using System.Drawing;
	using System.Globalization;
	using GrapeCity.QuaveRen.Extensibility.Layout;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using PageReportModel;
	using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;

	internal sealed class BorderRenderer: AreaRendererBase
	{
		internal override void RenderArea(IPageContext context, ILayoutArea area, RenderInfo info)
		{
			if (area.ContentRange == null)
				return;

			var s = area.ContentRange.Owner.Style;

			var lineStyle = (s.DefaultBorderStyle ?? "").ToLowerInvariant();

			if (string.Equals(lineStyle, "none", StringComparison.OrdinalIgnoreCase))
				return;

			var start = new PointF();
			var end = new PointF();

            // When the owner's width and height have opposite signs, the line runs from top-right
            // to bottom-left, so start and end are swapped horizontally. That makes dx negative
            // and the angle negative.
            if (Math.Sign(area.ContentRange.Owner.Width.ToTwips()) != Math.Sign(area.ContentRange.Owner.Height.ToTwips()))
            {
                start = new PointF(area.Left + area.Width, area.Top);
                end = new PointF(area.Left, area.Top + area.Height);
            }
            else
            {
                start = new PointF(area.Left, area.Top);
                end = new PointF(area.Left + area.Width, area.Top + area.Height);
            }

            lineStyle = HtmlStyleHelper.FixBorderLineStyle(lineStyle);

			double dx = end.X - start.X;
			double dy = end.Y - start.Y;
			string style;
			string width;
			string height;
			string x0;
			string y0;
			var defaultBorderColor = CssValueConverter.Color(s.DefaultBorderColor);
			var defaultBorderWidth = s.DefaultBorderWidth.ToString(CultureInfo.InvariantCulture);
			if(dx == 0)
			{
				//vertical
				style = string.Format(CultureInfo.InvariantCulture,
					"border-left-color:{0};border-left-style:{1};border-left-width:{2};",
					defaultBorderColor, lineStyle, defaultBorderWidth);
				width = "0";
				height = TranslateTwips(context, area.Height);
				// Shifting left by half the border width centres the stroke on the line's x
				// position instead of starting it there.
				x0 = TranslateTwips(context, area.Left - (area.Parent?.Left ?? 0) - s.DefaultBorderWidth.ToTwips()/2);
				y0 = TranslateTwips(context, area.Top - (area.Parent?.Top ?? 0));
			}
			else if (dy == 0)
			{
				//horizontal
				style = string.Format(CultureInfo.InvariantCulture,
					"border-top-color:{0};border-top-style:{1};border-top-width:{2};",
					defaultBorderColor, lineStyle, defaultBorderWidth);
				width = TranslateTwips(context, area.Width);
				height = "0";
				x0 = TranslateTwips(context, area.Left - (area.Parent?.Left ?? 0));
				y0 = TranslateTwips(context, area.Top - (area.Parent?.Top ?? 0) - s.DefaultBorderWidth.ToTwips()/2);
			}
			else
			{
				//some slope
				var length = Math.Sqrt(dx*dx + dy*dy);

				//calculate angle of slope
				var angle = Math.Round(Math.Atan(dy/dx), 3);
				var rotate = string.Format(CultureInfo.InvariantCulture, "rotate({0}rad)", angle);

				style = string.Format(CultureInfo.InvariantCulture,
					"border-bottom:{0} {1} {2};transform:{3};transform-origin:left;",
					defaultBorderWidth, lineStyle, defaultBorderColor, rotate);
				width = TranslateTwips(context, (float)Math.Round(length, 3));
				height = "0";

                var _x0 = area.Left - (area.Parent?.Left ?? 0);
                // A negative angle rotates the div upward about its left edge, so the div is
                // anchored at the bottom of the area. In the example above, the right end rises by
                // 500 twips from top + height.
                var _y0 = area.Top - (area.Parent?.Top ?? 0) + (angle >= 0 ? 0 : area.Height);

                x0 = TranslateTwips(context, _x0);
                y0 = TranslateTwips(context, _y0);
			}

			var attr = new NameValueCollection();

			if(!context.MainContext.IsMailMessageMode)
			{
				var styleName = context.MainContext.StyleManager.GetStyleName(style, context.PageNumber);
				attr.Add("class", styleName);
			}
			else if(dx != 0 && dy != 0)
			{
				//hack for special case
				if(y0 != "0" || x0 != "0")
					return;
			}

			if (context is HtmlPage)
			{
				// Hidden items with delayed visibility are registered with the deferred contents,
				// and the returned id lets them be found later.
				if (context?.MainContext.DeferredContents != null && area.ReportItem.IsDelayedHidded())
				{
					var pId = context?.MainContext.DeferredContents?.Add(area, info, context.PageNumber);
					attr["id"] = pId;
				}
			}

			var styleAttribute = string.Format(CultureInfo.InvariantCulture,
				"width:{0};height:{1};left:{2};top:{3};box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;position:absolute;",
				width, height, x0, y0);

			// Mail mode cannot use the class, so the border style is appended inline.
			if(context.MainContext.IsMailMessageMode)
				styleAttribute += style;

			if ((info.Flags & Renderers.RenderOptions.DelayedVisible) != 0)
			{
				styleAttribute += "visibility:hidden;";
			}

			attr.Add("style", styleAttribute);

			var ri = area.ReportItem;
			if(ri != null)
			{
				// A bookmark gives the div an id built by the link provider, so links can target
				// the line.
				if(!String.IsNullOrEmpty(ri.Bookmark))
					attr.Add("id", context.MainContext.LinkProvider.BookmarkLinkTarget(ri.Bookmark));
			}

			WriteDocumentMapLinks(context, area, null);
			WriteTocLink(context, area, null);
			context.BodyWriter.StartDivWithAttributes(attr);
			context.BodyWriter.WriteRawContent(" ");
			context.BodyWriter.EndElement();
		}

		/// <summary>
		/// A twips page context translates the value itself. Otherwise zero becomes "0" and any
		/// other value is converted with the main context units.
		/// </summary>
		private static string TranslateTwips(IPageContext context, float value)
		{
			var twipsContext = context as ITwipsPageContext;
			if(twipsContext != null)
				return twipsContext.TranslateTwips(value);
			return value == 0 ? "0" : HtmlStyleHelper.GetTranslatedLength(value, context.MainContext.Units);
		}
	}
}
