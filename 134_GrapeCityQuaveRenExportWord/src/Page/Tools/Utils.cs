using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Web;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.ToC;

namespace GrapeCity.QuaveRen.Export.Word.Page.Tools
{
	/// <summary>
	/// Layout and style helpers of the Word HTML writer (written from their callers): RDL style
	/// values become CSS and VML values.
	/// </summary>
	internal static class Utils
	{
		/// <summary>Lays the report out on the Word device through the report's layout engine.</summary>
		public static ILayoutTree ObtainLayoutTree(IReport report, ITargetDevice device, Drawing.ITextMetricsProvider metrics)
		{
			var factory = report.GetService(typeof(ILayoutEngineFactory)) as ILayoutEngineFactory;
			if (factory == null)
			{
				throw new InvalidOperationException("No required ILayoutEngineFactory service!");
			}
			return factory.GetLayoutEngine().BuildLayout(new LayoutInfo(report, device, metrics, null));
		}

		public static bool IsZeroSize(this ILayoutArea area) => area.Width <= 0 && area.Height <= 0;

		public static bool IsHidden(this ILayoutArea area) => area.ReportItem != null && area.ReportItem.Hidden;

		public static bool IsNoneOrEmpty(this string value) =>
			string.IsNullOrEmpty(value) || string.Equals(value, "none", StringComparison.OrdinalIgnoreCase);

		/// <summary>The area's place in its page's z-order, as the renderer rebased it (0 if none).</summary>
		public static int GetZIndex(ILayoutArea area, WordRendererContext context) =>
			context.ZIndexes.TryGetValue(area, out var zIndex) ? zIndex : GetZIndex(area);

		/// <summary>The z-index of the area's own report item.</summary>
		public static int GetZIndex(ILayoutArea area) => area.ReportItem == null ? 0 : (int)area.ReportItem.ZIndex;

		/// <summary>
		/// A report colour ("Red", "#FF0000") as a CSS colour; an unset or transparent colour is
		/// "none".
		/// </summary>
		public static string GetCSSColor(string color)
		{
			if (color.IsNoneOrEmpty())
			{
				return "none";
			}
			Color value;
			try
			{
				value = ColorTranslator.FromHtml(color);
			}
			catch (Exception)
			{
				return color;
			}
			return value.A == 0 ? "none" : string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}", value.R, value.G, value.B);
		}

		/// <summary>
		/// A report border style as a CSS border style (<paramref name="css"/>) or a VML dash style;
		/// "none" and empty styles are not visible.
		/// </summary>
		public static string GetDashStyle(string style, out bool visible, bool css)
		{
			// An unset style draws nothing; "None" is a style, written as "none".
			visible = !string.IsNullOrEmpty(style);
			if (style.IsNoneOrEmpty())
			{
				return "none";
			}
			switch (style.ToLowerInvariant())
			{
				case "dotted":
					return "dot" + (css ? "ted" : string.Empty);
				case "dashed":
					return css ? "dashed" : "dash";
				case "dashdot":
					return css ? "dashed" : "dashdot";
				case "dashdotdot":
					return css ? "dashed" : "longdashdotdot";
				case "double":
					return css ? "double" : "solid";
				default:
					return "solid";
			}
		}

		/// <summary>A report text decoration (Underline, LineThrough, Overline, None) as CSS.</summary>
		public static string GetTextDecoration(string decoration)
		{
			switch ((decoration ?? string.Empty).ToLowerInvariant())
			{
				case "underline":
					return "underline";
				case "linethrough":
					return "line-through";
				case "overline":
					return "overline";
				default:
					return "none";
			}
		}

		/// <summary>A repeated background image tiles the VML fill; any other is framed once.</summary>
		public static string GetBackGroundImageStyle(string backgroundRepeat) =>
			(backgroundRepeat ?? string.Empty).StartsWith("Repeat", StringComparison.OrdinalIgnoreCase) ? "tile" : "frame";

		public static string GetContainerBackcolor(ILayoutArea area) => GetCSSColor(area.GetStyle().BackgroundColor);

		/// <summary>
		/// The CSS alignment of a text: General aligns numbers right and text left, mirrored for
		/// right-to-left text.
		/// </summary>
		public static string GetTextAlign(string textAlign, string direction, object value)
		{
			var rtl = string.Equals(direction, "RTL", StringComparison.OrdinalIgnoreCase);
			var align = (textAlign ?? string.Empty).ToLowerInvariant();
			if (align == "left" || align == "right" || align == "center" || align == "justify")
			{
				return align;
			}
			var number = value != null && !(value is string) && !(value is bool) && value is IConvertible;
			return number != rtl ? "right" : "left";
		}

		/// <summary>
		/// The HTML-encoded text the item's text renderer gives the area; page numbers of table of
		/// contents entries come through the bookmark service.
		/// </summary>
		public static string GetTextBoxValue(ILayoutArea area, IRenderersFactory renderers, BookmarkService bookmarks)
		{
			var item = area.ReportItem ?? area.ContentRange?.Owner;
			var renderer = item == null ? null : renderers.GetRenderer<ITextRenderer>(item);
			if (renderer == null)
			{
				return string.Empty;
			}
			using (var writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				renderer.Render(writer, area);
				var text = writer.ToString().TrimEnd();
				if (item is ITocItem tocItem && bookmarks != null)
				{
					var page = bookmarks.ResolvePageNumber(item.Action.BookmarkLink);
					if (page.HasValue && tocItem.TocLevel.Style.DisplayPageNumber)
					{
						text += "\t" + page.Value.ToString(CultureInfo.InvariantCulture);
					}
				}
				return HttpUtility.HtmlEncode(text);
			}
		}

		/// <summary>The item's hyperlink, or its bookmark link as a local anchor; else empty.</summary>
		public static string GetActionLink(IAction action)
		{
			if (action == null)
			{
				return string.Empty;
			}
			if (!string.IsNullOrEmpty(action.HyperLink))
			{
				return action.HyperLink;
			}
			return string.IsNullOrEmpty(action.BookmarkLink) ? string.Empty : "#" + action.BookmarkLink;
		}

		/// <summary>
		/// Tells if the area is nested in another report item's area, and by how much that
		/// parent is offset on the page.
		/// </summary>
		public static bool HasParentOffset(ILayoutArea area, out float offsetLeft, out float offsetTop)
		{
			offsetLeft = 0;
			offsetTop = 0;
			for (var parent = area.Parent; parent != null; parent = parent.Parent)
			{
				if (parent.ContentRange?.Owner != null && !(parent is ILayoutSection))
				{
					offsetLeft = parent.Left;
					offsetTop = parent.Top;
					return true;
				}
			}
			return false;
		}

		/// <summary>Areas inside a table flow with the cell's text; others are placed on the page.</summary>
		public static bool NeedsRelativePosition(ILayoutArea area)
		{
			for (var parent = area.Parent; parent != null; parent = parent.Parent)
			{
				if (parent is IGrid)
				{
					return true;
				}
			}
			return false;
		}
	}
}
