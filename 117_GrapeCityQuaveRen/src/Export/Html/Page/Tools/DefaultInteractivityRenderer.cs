/*
 * Wraps rendered report content in HTML interactivity markup. It can open a bookmark anchor, then
 * a link element (an image-map area, a div or an anchor) carrying the action's class, href or data
 * attribute and any chart tooltip data. It then calls the content callback and closes the elements
 * in reverse order. Link text comes from the context's link provider, with an IActionLinkProvider
 * getting the first chance when present.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;
using GrapeCity.QuaveRen.Rendering.Components;


namespace GrapeCity.QuaveRen.Export.Html.Page.Tools
{
    internal static class DefaultInteractivityRenderer
    {
        /// <summary>
        /// Together with PixelsPerInch this converts twips to pixels: 1440 twips are one inch and
        /// 96 pixels, so 15 twips make one pixel.
        /// </summary>
        private const int TwipsPerInch = 1440;
        private const int PixelsPerInch = 96;

        private const int DEFAULT_DECIMALS = 4;

        private const string Rect = "Rect";
        private const string Polygon = "Polygon";

        /// <summary>
        /// The bookmark anchor is opened first and closed last, so the link element nests inside
        /// it. render is told whether an action link was found and is called even when no link
        /// markup is written.
        /// </summary>
        public static void RenderLink(IPageRenderingContext context, Action<bool> render, IAction action, string bookmark = null, Tooltip tooltip = null, ImageMapArea imageMap = null, string linkStyle = null, bool asDiv = false)
        {
            if (!string.IsNullOrEmpty(bookmark))
            {
                context.BodyWriter.RenderBeginTag("a");
                context.BodyWriter.AddAttribute("id", context.MainContext.LinkProvider.BookmarkLinkTarget(bookmark));
                context.BodyWriter.AddAttribute("style", "text-decoration:none; color:inherit");
            }

            var actionLink = GetActionLink(context, action);
            // A tooltip alone is enough to write a wrapper element, even when the action yields no
            // link.
            var hasLink = !string.IsNullOrEmpty(actionLink) || tooltip != null;

            if (hasLink)
            {
                if (imageMap != null)
                {
                    context.BodyWriter.RenderBeginTag("area");
                    context.BodyWriter.AddAttribute("shape", GetShapeName(imageMap.Shape));

                    var coordinates = new StringBuilder();
                    foreach (var coordinate in imageMap.Coordinates)
                    {
                        // Example: a coordinate of 2880 twips becomes (2880 / 1440) * 96 = 192
                        // pixels.
                        float pixels = (coordinate / TwipsPerInch) * PixelsPerInch;
                        coordinates.Append(RoundUp(pixels).ToString(CultureInfo.InvariantCulture));
                        coordinates.Append(',');
                    }
                    // Drops the trailing comma; with no coordinates the coords attribute is
                    // written empty.
                    if (coordinates.Length > 0)
                    {
                        coordinates.Remove(coordinates.Length - 1, 1);
                    }
                    context.BodyWriter.AddAttribute("coords", coordinates.ToString());
                    if (tooltip != null)
                    {
                        // An area that only shows a tooltip gets the default cursor, not the link
                        // pointer.
                        if(action == null)
                        {
                            context.BodyWriter.AddAttribute("style", "cursor:default;");
                        }
                        context.BodyWriter.AddAttribute("data-category-id", tooltip.Id);
                        context.BodyWriter.AddAttribute("data-category-label", tooltip.Label);
                        context.BodyWriter.AddAttribute("data-point-tooltip", tooltip.Value);
                    }
                }
                else
                {
                    if (asDiv)
                    {
                        context.BodyWriter.RenderBeginTag("div");
                    }
                    else
                    {
                        context.BodyWriter.RenderBeginTag("a");
                    }
                    // Without a linkStyle, the wrapper is made a block that fills its container.
                    context.BodyWriter.AddAttribute("style", string.IsNullOrEmpty(linkStyle) ? "width: 100%; height: 100%; display: block;" : linkStyle);
                }

                if (action != null)
                {
                    // The class name is "ar-" plus the lower-cased action type, e.g.
                    // "ar-hyperlink".
                    context.BodyWriter.AddAttribute("class", "ar-" + action.ActionType.ToString().ToLowerInvariant());
                    // When the provider names a data attribute, the link goes into that attribute,
                    // and the href is set to javascript:void(0) so the page does not navigate.
                    // Otherwise the link becomes the href, with an optional target taken from the
                    // HTML settings.
                    if (context.MainContext.LinkProvider.DataAttributeName != null)
                    {
                        context.BodyWriter.AddAttribute(XmlConvert.EncodeName(context.MainContext.LinkProvider.DataAttributeName), actionLink);
                        context.BodyWriter.AddAttribute("href", "javascript:void(0)");
                    }
                    else
                    {
                        context.BodyWriter.AddAttribute("href", TryEncodeUrl(actionLink));
                        var target = context.MainContext.HtmlSettings == null ? string.Empty : context.MainContext.HtmlSettings.LinkTarget;
                        if (!string.IsNullOrEmpty(target))
                        {
                            context.BodyWriter.AddAttribute("target", target);
                        }
                    }
                }
            }

            render?.Invoke(!string.IsNullOrEmpty(actionLink));

            if (hasLink)
            {
                context.BodyWriter.RenderEndTag();
            }
            if (!string.IsNullOrEmpty(bookmark))
            {
                context.BodyWriter.RenderEndTag();
            }
        }

        /// <summary>
        /// An IActionLinkProvider gets the first try for ActionBase actions, and a non-null link
        /// from it wins. Otherwise each action type maps to its provider method, and unhandled
        /// types give null.
        /// </summary>
        private static string GetActionLink(IPageRenderingContext context, IAction action)
        {
            if (action == null)
            {
                return null;
            }
            var linkProvider = context.MainContext.LinkProvider;
            var actionLinkProvider = linkProvider as IActionLinkProvider;
            if (actionLinkProvider != null)
            {
                var actionImplementation = action as ActionBase;
                if(actionImplementation != null)
                {
                    var link = actionLinkProvider.GetActionLink(actionImplementation);
                    if (link != null)
                    {
                        return link;
                    }
                }
            }
            switch (action.ActionType)
            {
                case ActionType.Hyperlink:
                    return linkProvider.Hyperlink(action);
                case ActionType.Bookmark:
                    // With no bookmark dictionary the entry is null, and it is passed on to
                    // BookmarkLink as null.
                    var dictionaryEntry = context.MainContext.BookmarkDictionary?[action.BookmarkLink];
                    return linkProvider.BookmarkLink(dictionaryEntry);
                case ActionType.Drillthrough:
                    // Drillthrough links are produced only when the preview settings mark a web
                    // viewer; otherwise the method returns null and no link is written.
                    if (context.MainContext.HtmlSettings != null && context.MainContext.HtmlSettings.PreviewSettings.WebViewer)
                    {
                        return linkProvider.DrillthroughLink(action);
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Text that does not parse as a URI is returned unchanged. A parsed URI is escaped unless
        /// it is flagged as already escaped, which keeps it from being escaped twice.
        /// </summary>
        private static string TryEncodeUrl(string link)
        {
            if (!Uri.TryCreate(link, UriKind.RelativeOrAbsolute, out var uri))
            {
                return link;
            }

            var value = uri.ToString();
            if (!uri.UserEscaped)
            {
                value = Uri.EscapeUriString(value);
            }

            return value;
        }

        /// <summary>
        /// Rounds to DEFAULT_DECIMALS (4) places, with halves rounded away from zero. If rounding
        /// overflows, the value is returned unrounded.
        /// </summary>
        private static double RoundUp(double value)
        {
            try
            {
                return Math.Round(value, DEFAULT_DECIMALS, MidpointRounding.AwayFromZero); // to be sure that coordinate will be within the image on the client
            }
            catch (OverflowException)
            {
                // ignore this exception because .NET under this exception rounds up numbers with precision 1
            }

            return value;
        }

        /// <summary>
        /// Only rectangle and polygon have names; any other shape gives an empty shape attribute.
        /// </summary>
        private static string GetShapeName(ImageMapShape shape)
        {
            if (shape == ImageMapShape.Rectangle)
            {
                return Rect;
            }
            if (shape == ImageMapShape.Polygon)
            {
                return Polygon;
            }
            return string.Empty;
        }
    }
}
