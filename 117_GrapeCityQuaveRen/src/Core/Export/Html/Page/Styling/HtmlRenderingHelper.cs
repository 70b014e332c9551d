/*
 * Provides the building blocks for writing a report page as static HTML. CssValueConverter turns
 * report style strings into CSS values and declarations. HtmlWriter is an indented XmlTextWriter
 * with shortcuts for elements, attributes, inline styles, links and raw text. LinkRenderer wraps
 * content, supplied as a render callback, in bookmark anchors, image-map areas or link elements,
 * and gets each URL from the context's link provider. LinkProvider is the static-page provider
 * that turns names into numbered fragment IDs. ResourceLoader reads embedded text resources, and
 * DrillthroughPath keeps a stack of followed drillthrough links.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;
using GrapeCity.QuaveRen.Rendering.Tools;
using DrawingFontWeight = GrapeCity.QuaveRen.Drawing.FontWeight;
using Tooltip = GrapeCity.QuaveRen.Rendering.Components.Tooltip;


namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
	/// <summary>
	/// Converts report style values into CSS values.
	/// </summary>
	internal static class CssValueConverter
	{
		/// <summary>
		/// A null or empty style becomes "normal"; any other value is lowercased as it is, for
		/// example "Italic" becomes "italic".
		/// </summary>
		public static string FontStyle(string value)
		{
			return string.IsNullOrEmpty(value) ? "normal" : value.ToLowerInvariant();
		}

		/// <summary>
		/// Normal and Bold are matched by name. Any other value goes through the DrawingFontWeight
		/// enum, and its numeric value becomes the CSS weight.
		/// </summary>
		public static string FontWeight(string value)
		{
			if (string.IsNullOrEmpty(value) ||
				value.Equals("Normal", StringComparison.OrdinalIgnoreCase))
			{
				return "normal";
			}

			if (value.Equals("Bold", StringComparison.OrdinalIgnoreCase))
			{
				return "700";
			}

			// Enum.Parse ignores letter case and also accepts numeric strings; a value that is
			// neither a known name nor a number throws ArgumentException.
			var weight = (int)(DrawingFontWeight)Enum.Parse(typeof(DrawingFontWeight), value, true);

			if (weight == (int)DrawingFontWeight.Normal)
			{
				return "normal";
			}

			// A weight of 0 or 1000 falls back to the lowercased input name instead of the number.
			var cssFontWeight = Convert.ToString(weight, CultureInfo.InvariantCulture);
			if (cssFontWeight == String.Empty ||
				cssFontWeight == "0" ||
				cssFontWeight == "1000")
			{
				return value.ToLowerInvariant();
			}

			return cssFontWeight.ToLowerInvariant();
		}

		public static string TextDecoration(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return "none";
			}

			// "doubleunderline" is tested first and maps to plain "underline"; the double style is
			// produced separately by TextDecorationStyle. Other values such as "Underline" are
			// only lowercased.
			if (value.IndexOf("doubleunderline", StringComparison.OrdinalIgnoreCase) > -1)
			{
				return "underline";
			}

			if (value.IndexOf("linethrough", StringComparison.OrdinalIgnoreCase) > -1)
			{
				return "line-through";
			}

			return value.ToLowerInvariant();
		}

		public static string TextDecorationCrossBrowser(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}

			var styleValue = new StringBuilder();
			// Builds the text-decoration declaration first, then appends line, style and skip-ink
			// declarations only for underlines. For example, "DoubleUnderline" yields
			// text-decoration:underline; followed by underline line declarations, double style
			// declarations with -moz- and -webkit- copies, and text-decoration-skip-ink:none;.
			styleValue.Append(string.Format(CultureInfo.InvariantCulture, "text-decoration:{0};",
				TextDecoration(value)));

			if (value.IndexOf("underline", StringComparison.OrdinalIgnoreCase) > -1)
			{
				styleValue.Append(TextDecorationCrossBrowserLine(value));
				styleValue.Append(TextDecorationCrossBrowserStyle(value));
				styleValue.Append(string.Format(CultureInfo.InvariantCulture, "text-decoration-skip-ink:none;"));
			}

			return styleValue.ToString();
		}

		public static string TextDecorationLine(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return "none";
			}

			if (value.IndexOf("doubleunderline", StringComparison.OrdinalIgnoreCase) > -1)
			{
				return "underline";
			}

			if (value.IndexOf("linethrough", StringComparison.OrdinalIgnoreCase) > -1)
			{
				return "line-through";
			}

			return value.ToLowerInvariant();
		}

		public static string TextDecorationCrossBrowserLine(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}

			if (value.IndexOf("underline", StringComparison.OrdinalIgnoreCase) > -1)
			{
				var textDecorationValue = TextDecorationLine(value);
				return string.Format(CultureInfo.InvariantCulture, "text-decoration-line:{0};", textDecorationValue) +
					string.Format(CultureInfo.InvariantCulture, "-moz-text-decoration-line:{0};", textDecorationValue) +
					string.Format(CultureInfo.InvariantCulture, "-webkit-text-decoration-line:{0};", textDecorationValue);
			}

			return string.Empty;
		}

		/// <summary>
		/// Only underlines get a style: "double" for a double underline, "solid" for a single one,
		/// and "unset" otherwise.
		/// </summary>
		public static string TextDecorationStyle(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return "unset";
			}

			if (value.IndexOf("doubleunderline", StringComparison.OrdinalIgnoreCase) > -1)
			{
				return "double";
			}

			if (value.IndexOf("underline", StringComparison.OrdinalIgnoreCase) > -1)
			{
				return "solid";
			}

			return "unset";
		}

		public static string TextDecorationCrossBrowserStyle(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}

			if (value.IndexOf("underline", StringComparison.OrdinalIgnoreCase) > -1)
			{
				var textDecorationValue = TextDecorationStyle(value);
				return string.Format(CultureInfo.InvariantCulture, "text-decoration-style:{0};", textDecorationValue) +
					string.Format(CultureInfo.InvariantCulture, "-moz-text-decoration-style:{0};", textDecorationValue) +
					string.Format(CultureInfo.InvariantCulture, "-webkit-text-decoration-style:{0};", textDecorationValue);
			}

			return string.Empty;
		}

		public static string Color(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return "transparent";
			}

			var colorValue = value.ToLowerInvariant();
			// Any value that contains "none" is treated as transparent, not only an exact "none".
			if (colorValue.Equals("transparent") || colorValue.Contains("none"))
			{
				return "transparent";
			}

			// If ToColor cannot produce a color, the original value is returned without
			// lowercasing and passed through to CSS.
			var color = colorValue.ToColor();
			if (color.IsEmpty)
			{
				return value;
			}

			// Fully opaque colors use rgb(). Otherwise alpha is scaled to 0–1, so A = 128 gives
			// about 0.502 in rgba().
			if (color.A >= 255)
			{
				return string.Format(CultureInfo.InvariantCulture, "rgb({0},{1},{2})",
					color.R, color.G, color.B);
			}

			return string.Format(CultureInfo.InvariantCulture, "rgba({0},{1},{2},{3})",
				color.R, color.G, color.B, color.A / 255f);
		}
	}

	/// <summary>
	/// Writes HTML markup.
	/// </summary>
	internal sealed class HtmlWriter : XmlTextWriter
	{
		#region const

		internal const string StyleFormat = "{0}:{1};";
		private const string EOL = "\r\n";

		#endregion

		#region Constructors

		/// <summary>
		/// Output is indented with one indentChar per nesting level.
		/// </summary>
		internal HtmlWriter(TextWriter writer, char indentChar)
			: base(writer)
		{
			Indentation = 1;
			IndentChar = indentChar;
			Formatting = Formatting.Indented;
		}

		#endregion

		#region Write

		internal void AddAttribute(string name, string value)
		{
			WriteAttributeString(name, value);
		}

		internal void StartElement(string tagName)
		{
			WriteStartElement(tagName);
		}

		internal void EndElement()
		{
			// WriteFullEndElement always writes a separate closing tag, such as <div></div>, never
			// a self-closing <div/>.
			WriteFullEndElement();
		}

		/// <summary>
		/// The tag name is ignored; this closes whatever element is currently open.
		/// </summary>
		internal void EndNamedElement(string tagName)
		{
			EndElement();
		}

		internal void WriteRawContent(string text)
		{
			WriteRaw(text);
		}

		internal void WriteEmptyLine()
		{
			WriteRawLine(string.Empty);
		}

		/// <summary>
		/// Raw text and the CRLF bypass escaping, so the caller must pass markup that is already
		/// valid.
		/// </summary>
		internal void WriteRawLine(string text)
		{
			WriteRaw(text);
			WriteRaw(EOL);
		}

		/// <summary>
		/// Writes a whole style attribute holding one declaration, such as name:value;.
		/// </summary>
		internal void AddStyleAttribute(string name, string value)
		{
			WriteAttributeString("style", string.Format(StyleFormat, name, value));
		}

		/// <summary>
		/// Must be called between StartStyleAttribute and EndStyleAttribute so that several
		/// declarations end up in one style attribute; WriteValue escapes the text.
		/// </summary>
		internal void WriteStyleValue(string name, string value)
		{
			WriteValue(string.Format(StyleFormat, name, value));
		}

		internal void StartStyleAttribute()
		{
			WriteStartAttribute("style");
		}

		internal void EndStyleAttribute()
		{
			WriteEndAttribute();
		}

		internal void StartDiv(string name, string value)
		{
			StartElementWithAttribute("div", name, value);
		}

		internal void StartElementWithAttribute(string tag, string name, string value)
		{
			StartElement(tag);
			AddAttribute(name, value);
		}

		internal void StartDivWithAttributes(NameValueCollection inlineStyle)
		{
			StartElementWithAttributes("div", inlineStyle);
		}

		internal void StartElementWithAttributes(string tag, NameValueCollection inlineStyle)
		{
			StartElement(tag);
			// The NameValueCollection indexer joins several values under one key with commas, so
			// each key becomes a single attribute.
			foreach (string key in inlineStyle)
				AddAttribute(key, inlineStyle[key]);
		}

		internal void StartElementWithPairs(string tag, IEnumerable<KeyValuePair<string, string>> inlineStyle)
		{
			StartElement(tag);
			foreach (var pair in inlineStyle)
				AddAttribute(pair.Key, pair.Value);
		}

		/// <summary>
		/// Attributes are written before writeContent because an XmlWriter accepts attributes only
		/// until element content starts.
		/// </summary>
		internal void WriteLink(string url, string target, string cssClass, Action writeContent)
		{
			StartElement("a");
			if (!string.IsNullOrEmpty(target))
				AddAttribute("target", target);
			if (!string.IsNullOrEmpty(cssClass))
				AddAttribute("class", cssClass);
			// Only spaces are replaced with %20; other characters in the URL are left as they are.
			if (!string.IsNullOrEmpty(url))
				AddAttribute("href", url.Replace(" ", "%20"));
			writeContent();
			EndElement();
		}

		internal void WriteLinkWithText(string url, string target, string value)
		{
			WriteLink(url, target, null, () => WriteRawContent(value));
		}

		internal void WriteLinkWithTextAndClass(string url, string target, string value, string styleClass)
		{
			WriteLink(url, target, styleClass, () => WriteRawContent(value));
		}

		internal void WriteIdLink(string bookmarkId, string value, NameValueCollection inlineStyle)
		{
			WriteIdAnchor(bookmarkId, () => WriteRawContent(value), inlineStyle);
		}

		private void WriteIdAnchor(string bookmarkId, Action writeContent, NameValueCollection inlineStyle = null)
		{
			StartElement("a");
			AddAttribute("id", bookmarkId);

			if (inlineStyle != null)
			{
				foreach (string key in inlineStyle)
					AddAttribute(key, inlineStyle[key]);
			}

			writeContent();
			EndElement();
		}
		#endregion

		#region Helpers

		public static string HtmlEncode(string str)
		{
			// WebUtility writes the apostrophe as &#39;, which is swapped for &apos;. A null input
			// returns null.
			return System.Net.WebUtility.HtmlEncode(str)?.Replace(@"&#39;", @"&apos;");
		}


		#endregion
	}

	/// <summary>
	/// Reads resources embedded in the assembly.
	/// </summary>
	internal class ResourceLoader
	{
		public static Stream GetResource(string fileName)
		{
			// The file name is appended to a fixed resource namespace prefix; a missing resource
			// gives a null stream.
			return Assembly.GetExecutingAssembly().GetManifestResourceStream("GrapeCity.QuaveRen.Core.Export.Html.Page.Resources." + fileName);
		}

		public static string GetTextFromResource(string fileName)
		{
			Stream stream = null;
			StreamReader reader = null;
			try
			{
				stream = GetResource(fileName);
				// A null stream makes the StreamReader constructor throw ArgumentNullException,
				// and the finally block still runs.
				reader = new StreamReader(stream);
				return reader.ReadToEnd();
			}
			finally
			{
				reader?.Close();

				stream?.Close();
			}
		}
	}

	/// <summary>
	/// Keeps the sequence of followed drillthrough links.
	/// </summary>
	internal sealed class DrillthroughPath
	{
		private Stack<string> drillthroughLinks = new Stack<string>();

		internal DrillthroughPath()
		{
		}

		internal void Push(string drillthroughLink)
		{
			drillthroughLinks.Push(drillthroughLink);
		}

		/// <summary>
		/// Stack.Pop throws InvalidOperationException when no link has been pushed.
		/// </summary>
		internal void Pop()
		{
			drillthroughLinks.Pop();
		}

		public IEnumerable<string> CurrentDrillthroughSequence
		{
			get
			{
				// The stack yields the newest link first, so it is reversed to list links from the
				// first one followed to the last.
				return drillthroughLinks.Reverse<string>();
			}
		}
	}

	/// <summary>
	/// Renders links of report items.
	/// </summary>
	internal static class LinkRenderer
	{
		#region Constants

		private const int TwipsPerInch = 1440;
		private const int PixelsPerInch = 96;
		private const int DEFAULT_DECIMALS = 4;
		private const string Rect = "Rect";
		private const string Polygon = "Polygon";

		#endregion

		#region Link Rendering

		public static void RenderLink(
			IPageContext context,
			Action<bool> render,
			IAction action,
			string bookmark = null,
			Tooltip tooltip = null,
			ImageMapArea imageMap = null,
			string linkStyle = null,
			bool asDiv = false)
		{
			// The bookmark anchor is opened first and closed last, so it wraps the link element
			// and the rendered content.
			if (!string.IsNullOrEmpty(bookmark))
			{
				context.BodyWriter.StartElement("a");
				context.BodyWriter.AddAttribute("id", context.MainContext.LinkProvider.BookmarkLinkTarget(bookmark));
				context.BodyWriter.AddAttribute("style", "text-decoration:none; color:inherit");
			}

			// The link can be null even when an action exists, for example a drillthrough outside
			// the web viewer, in which case only a tooltip opens an element.
			var link = GetLink(context, action);

			// action is null, but tooltip is present
			var writeAnchor = !string.IsNullOrEmpty(link) || tooltip != null;

			if (writeAnchor)
			{
				// An image-map area gets shape and coords instead of a wrapping element, and
				// tooltip data goes into data- attributes.
				if (imageMap != null)
				{
					context.BodyWriter.StartElement("area");
					context.BodyWriter.AddAttribute("shape", ConvertToString(imageMap.Shape));

					var stringBuilder = new StringBuilder();
					foreach (float coordinate in imageMap.Coordinates)
					{
						// Twips become pixels at 1440 twips and 96 pixels per inch, so 720 twips
						// gives 48 px.
						var pixelsCoordinate = coordinate / TwipsPerInch * PixelsPerInch;
						stringBuilder.Append(RoundCoordinate(pixelsCoordinate).ToString(CultureInfo.InvariantCulture));
						stringBuilder.Append(',');
					}

					if (stringBuilder.Length > 0)
					{
						// Drops the trailing comma left by the loop; with no coordinates nothing
						// is removed.
						stringBuilder.Remove(stringBuilder.Length - 1, 1);
					}

					context.BodyWriter.AddAttribute("coords", stringBuilder.ToString());

					if (tooltip != null)
					{
						// An area that only shows a tooltip gets the default cursor, so it does
						// not look clickable.
						if (action == null)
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
					// With no linkStyle the wrapper fills its container as a block.
					context.BodyWriter.StartElement(asDiv ? "div" : "a");
					context.BodyWriter.AddAttribute("style", string.IsNullOrEmpty(linkStyle) ? "width: 100%; height: 100%; display: block;" : linkStyle);
				}

				if (action != null)
				{
					context.BodyWriter.AddAttribute("class", "ar-" + action.ActionType.ToString().ToLowerInvariant());
					// A provider with a data attribute name gets the link in that attribute,
					// encoded as a valid XML name, and href becomes an inert javascript:void(0).
					if (context.MainContext.LinkProvider.DataAttributeName != null) // must be used instead the href attr
					{
						context.BodyWriter.AddAttribute(XmlConvert.EncodeName(context.MainContext.LinkProvider.DataAttributeName), link);
						context.BodyWriter.AddAttribute("href", "javascript:void(0)");
					}
					else
					{
						// The optional target comes from HtmlSettings and is added only when it is
						// set and not empty.
						context.BodyWriter.AddAttribute("href", ToSite(link));
						var linkTarget = context.MainContext.HtmlSettings == null ? string.Empty : context.MainContext.HtmlSettings.LinkTarget;
						if (!string.IsNullOrEmpty(linkTarget))
						{
							context.BodyWriter.AddAttribute("target", linkTarget);
						}
					}
				}
			}

			// The callback learns whether a real link was produced, so it can style linked content
			// differently.
			if (render != null)
			{
				render(!string.IsNullOrEmpty(link));
			}

			// Elements are closed in reverse order of opening: first the link or area, then the
			// bookmark anchor.
			if (writeAnchor)
			{
				context.BodyWriter.EndElement();
			}

			if (!string.IsNullOrEmpty(bookmark))
			{
				context.BodyWriter.EndElement();
			}
		}

		private static string GetLink(IPageContext context, IAction action)
		{
			if (action == null)
			{
				return null;
			}

			var linkProvider = context.MainContext.LinkProvider;

			// A custom provider that returns a non-null link for an ActionBase action overrides
			// the per-type handling below.
			var customLinkProvider = linkProvider as IActionLinkProvider;
			if (customLinkProvider != null)
			{
				if (action is ActionBase actionBase)
				{
					var customLink = customLinkProvider.GetActionLink(actionBase);
					if (customLink != null)
					{
						return customLink;
					}
				}
			}

			switch (action.ActionType)
			{
				case ActionType.HyperLink:
					return linkProvider.Hyperlink(action);
				case ActionType.BookmarkLink:
					// A missing bookmark dictionary yields a null entry, which
					// LinkProvider.BookmarkLink turns into an empty string.
					var dictionaryEntry = context.MainContext.BookmarkDictionary?[action.BookmarkLink];
					return linkProvider.BookmarkLink(dictionaryEntry);
				case ActionType.DrillThrough:
					// Drillthrough links are produced only in web viewer preview; every other case
					// and action type returns null.
					if (context.MainContext.HtmlSettings != null && context.MainContext.HtmlSettings.PreviewSettings.WebViewer)
					{
						return linkProvider.DrillthroughLink(action);
					}
					break;
			}

			return null;
		}

		private static string ToSite(string value)
		{
			// Only strings that are not well formed but still parse as a URI are rebuilt. For
			// example, a URL containing a space is escaped so the space becomes %20, unless the
			// Uri reports it as already escaped. Anything else is returned unchanged.
			if (!Uri.IsWellFormedUriString(value, UriKind.RelativeOrAbsolute) &&
				Uri.TryCreate(value, UriKind.RelativeOrAbsolute, out var uri))
			{
				var str = uri.ToString();
				if (!uri.UserEscaped)
				{
					str = Uri.EscapeUriString(str);
				}

				return str;
			}

			return value;
		}

		/// <summary>
		/// Rounds the given pixel value to a fixed number of decimals.
		/// </summary>
		private static double RoundCoordinate(double value)
		{
			try
			{
				// Keeps four decimals, rounding midpoints away from zero.
				return Math.Round(value, DEFAULT_DECIMALS, MidpointRounding.AwayFromZero);
			}
			catch (OverflowException)
			{
				// ignore it
			}

			return value;
		}

		/// <summary>
		/// Converts the image map shape to the html areaShape attribute.
		/// </summary>
		private static string ConvertToString(ImageMapShape imageMapShape)
		{
			// Shapes other than rectangle and polygon give an empty shape string.
			if (imageMapShape == ImageMapShape.Rectangle) return Rect;
			if (imageMapShape == ImageMapShape.Polygon) return Polygon;
			return string.Empty;
		}

		#endregion
	}

	/// <summary>
	/// Provides links for a static HTML page.
	/// </summary>
	internal sealed class LinkProvider : ILinkProvider, ISlicerLinkProvider
	{
		private readonly IList<string> _catalog = new List<string>();

		/// <summary>
		/// Returning null makes LinkRenderer write plain href attributes instead of a data
		/// attribute.
		/// </summary>
		public string DataAttributeName => null;

		public string DocumentMapLink(IMetadataDictionaryEntry dictionaryEntry)
		{
			if (dictionaryEntry == null)
			{
				return string.Empty;
			}

			// Links and targets share one catalog, so the same name always maps to the same
			// number. For example, "#toc_3" matches the id "toc_3", and document map and bookmark
			// entries draw numbers from the same sequence.
			return "#toc_" + PatternCatalogId(dictionaryEntry.Name);
		}

		public string DocumentMapTarget(string targetName)
		{
			return "toc_" + PatternCatalogId(targetName);
		}

		public string BookmarkLink(IMetadataDictionaryEntry dictionaryEntry)
		{
			if (dictionaryEntry == null)
			{
				return string.Empty;
			}

			return "#bookmark_" + PatternCatalogId(dictionaryEntry.ID);
		}

		public string BookmarkLinkTarget(string targetName)
		{
			return "bookmark_" + PatternCatalogId(targetName);
		}

		public string Hyperlink(IAction action)
		{
			if (action == null)
			{
				return string.Empty;
			}

			return action.HyperLink;
		}

		public string DrillthroughLink(IAction action)
		{
			if (action == null)
			{
				return string.Empty;
			}

			// A drillthrough points to a page file named after the target report, such as "Sales"
			// giving "Sales.html".
			return action.Drillthrough.ReportName + ".html";
		}

		public string VisibilityToggleLink(ILayoutArea layoutArea)
		{
			// The static page has no visibility, sorting or slicer interaction, so these providers
			// all return empty strings.
			return string.Empty;
		}

		public string VisibilityToggleImageLink(ILayoutArea layoutArea)
		{
			return string.Empty;
		}

		public string SortingToggleLink(ILayoutArea layoutArea)
		{
			return string.Empty;
		}

		public string SortingToggleImageLink(ILayoutArea layoutArea)
		{
			return string.Empty;
		}

		/// <summary>
		/// Numbers are handed out in order of first appearance, starting at 0: "A" gets 0, "B" gets
		/// 1, and "A" again gets 0. A null entry is numbered like any other string.
		/// </summary>
		private int PatternCatalogId(string entry)
		{
			int result;
			if (_catalog.Contains(entry))
			{
				result = _catalog.IndexOf(entry);
			}
			else
			{
				result = _catalog.Count;
				_catalog.Add(entry);
			}
			return result;
		}

		public string GetSlicerLink(IAction action)
		{
			return string.Empty;
		}
	}
}
