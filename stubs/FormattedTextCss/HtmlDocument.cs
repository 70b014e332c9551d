// Stand-in for the embedded CSS DOM library of the formatted-text layout (no registry serves it):
// the styled HTML document, its elements and its reader, written from the 026 box engine's
// callers. The markup is read leniently by the served HtmlAgilityPack package into an XmlDocument
// whose elements carry their computed style; the cascade takes a small user-agent sheet, the
// document's <style> sheets (type, class, id, attribute and pseudo selectors, descendant and child
// combinators) and each element's style attribute, expanded by the engine's CssPropertyRegistry.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using GrapeCity.QuaveRen.FormattedText;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using Hap = HtmlAgilityPack;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>Reads an HTML string into a styled document.</summary>
	internal static class HtmlDocumentReader
	{
		/// <summary>
		/// Parses the markup; content outside an html/body element is put into one. Whitespace-only
		/// text between elements is dropped, as an XML reader does; entities are decoded.
		/// </summary>
		public static HtmlDocument FromString(string html)
		{
			var source = new Hap.HtmlDocument();
			source.LoadHtml(html ?? string.Empty);
			var document = new HtmlDocument();
			var htmlElement = document.CreateElement("html");
			document.AppendChild(htmlElement);
			var sourceHtml = source.DocumentNode.ChildNodes.FirstOrDefault(n => n.NodeType == Hap.HtmlNodeType.Element && n.Name == "html");
			var topNodes = sourceHtml != null ? sourceHtml.ChildNodes : source.DocumentNode.ChildNodes;
			XmlElement body = null;
			foreach (var node in topNodes)
			{
				if (node.NodeType == Hap.HtmlNodeType.Element && (node.Name == "head" || node.Name == "body"))
				{
					var copy = Copy(node, document);
					htmlElement.AppendChild(copy);
					if (node.Name == "body")
						body = (XmlElement)copy;
					continue;
				}
				if (body == null)
					htmlElement.AppendChild(body = document.CreateElement("body"));
				var child = Copy(node, document);
				if (child != null)
					body.AppendChild(child);
			}
			if (body == null)
				throw new FormattedTextException();
			return document;
		}

		private static XmlNode Copy(Hap.HtmlNode node, HtmlDocument document)
		{
			switch (node.NodeType)
			{
				case Hap.HtmlNodeType.Text:
					var text = Hap.HtmlEntity.DeEntitize(((Hap.HtmlTextNode)node).Text);
					return string.IsNullOrWhiteSpace(text) ? null : document.CreateTextNode(text);
				case Hap.HtmlNodeType.Element:
					var element = document.CreateElement(XmlConvert.EncodeLocalName(node.Name.ToLowerInvariant()));
					foreach (var attribute in node.Attributes)
					{
						var name = attribute.Name.ToLowerInvariant();
						if (IsXmlName(name) && !element.HasAttribute(name))
							element.SetAttribute(name, Hap.HtmlEntity.DeEntitize(attribute.Value ?? string.Empty));
					}
					foreach (var child in node.ChildNodes)
					{
						var copy = Copy(child, document);
						if (copy != null)
							element.AppendChild(copy);
					}
					return element;
				default:
					return null;
			}
		}

		private static bool IsXmlName(string name)
		{
			try
			{
				XmlConvert.VerifyNCName(name);
				return true;
			}
			catch (XmlException)
			{
				return false;
			}
		}
	}

	/// <summary>An HTML document whose elements are styled; styles are cascaded once, on the first request.</summary>
	internal class HtmlDocument : XmlDocument
	{
		/// <summary>The user agent's defaults for unstyled markup.</summary>
		private const string UserAgentStyles =
			"html, body, div, p, h1, h2, h3, h4, h5, h6, ul, ol, dl, dt, dd, blockquote, pre, address, center, hr, form, fieldset { display: block }" +
			"li { display: list-item } head, style, script, title, meta { display: none }" +
			"table { display: table; border-spacing: 2px } tr { display: table-row } thead { display: table-header-group }" +
			"tbody { display: table-row-group } tfoot { display: table-footer-group } col { display: table-column }" +
			"colgroup { display: table-column-group } td, th { display: table-cell } caption { display: table-caption }" +
			"th { font-weight: bold; text-align: center } p, ul, ol, dl, blockquote { margin-top: 1em; margin-bottom: 1em }" +
			"h1 { font-size: 2em; margin-top: .67em; margin-bottom: .67em } h2 { font-size: 1.5em; margin-top: .75em; margin-bottom: .75em }" +
			"h3 { font-size: 1.17em; margin-top: .83em; margin-bottom: .83em } h4 { margin-top: 1.33em; margin-bottom: 1.33em }" +
			"h5 { font-size: .83em } h6 { font-size: .67em } h1, h2, h3, h4, h5, h6, b, strong { font-weight: bold }" +
			"i, em, cite, var, address { font-style: italic } u, ins, a { text-decoration: underline } s, strike, del { text-decoration: line-through }" +
			"pre, tt, code, kbd, samp { font-family: monospace } pre { white-space: pre } big { font-size: 1.17em } small, sub, sup { font-size: .83em }" +
			"sub { vertical-align: sub } sup { vertical-align: super } ol, ul { padding-left: 40px } blockquote { margin-left: 40px; margin-right: 40px }" +
			"ol { list-style-type: decimal } ul { list-style-type: disc } center { text-align: center } hr { border: 1px inset }";

		private bool _styled;

		public GrapeCity.QuaveRen.ResourceLocator ResourceLocator { get; set; }

		public override XmlElement CreateElement(string prefix, string localName, string namespaceURI) =>
			new StyledElement(prefix, localName, namespaceURI, this);

		public StyledElement GetBodyElement() => SelectSingleNode("//*[local-name()='body']") as StyledElement;

		public CssStyle GetComputedStyle(XmlElement elt, PseudoSelectors pseudoElt) =>
			(elt as StyledElement)?.GetComputedStyle(pseudoElt);

		/// <summary>Cascades the user agent sheet, the document's style elements, then each style attribute.</summary>
		internal void EnsureStyles()
		{
			if (_styled)
				return;
			_styled = true;
			var elements = SelectNodes("//*").OfType<StyledElement>().ToList();
			Apply(UserAgentStyles, CssStyleSheetType.UserAgent, elements);
			foreach (XmlElement style in SelectNodes("//*[local-name()='style']"))
				Apply(style.InnerText, CssStyleSheetType.Author, elements);
			foreach (var element in elements.Where(e => e.HasAttribute("style")))
			{
				foreach (var declaration in ParseDeclarations(element.GetAttribute("style")))
					element.Style.CollectProperty(declaration.Name, HtmlElementBase.InlineSpecificity, CssRegexPatterns.GetCssValue(declaration.Value, false), CssStyleSheetType.Author, declaration.Priority);
			}
		}

		private static void Apply(string sheet, CssStyleSheetType origin, IList<StyledElement> elements)
		{
			sheet = Regex.Replace(sheet ?? string.Empty, @"/\*.*?\*/", " ", RegexOptions.Singleline);
			foreach (Match rule in Regex.Matches(sheet, @"([^{}]+)\{([^{}]*)\}"))
			{
				var declarations = ParseDeclarations(rule.Groups[2].Value, origin).ToList();
				foreach (var selectorText in rule.Groups[1].Value.Split(','))
				{
					var selector = CssSelector.Parse(selectorText);
					if (selector == null)
						continue;
					foreach (var element in elements.Where(selector.Matches))
					{
						var style = element.StyleFor(selector.PseudoElement);
						foreach (var declaration in declarations)
							style.CollectProperty(declaration.Name, selector.Specificity, CssRegexPatterns.GetCssValue(declaration.Value, false), origin, declaration.Priority);
					}
				}
			}
		}

		/// <summary>Splits "name: value; ..." and expands each declaration to its longhands; invalid ones are dropped.</summary>
		internal static IEnumerable<CssDeclaration> ParseDeclarations(string text, CssStyleSheetType origin = CssStyleSheetType.Author)
		{
			foreach (var part in (text ?? string.Empty).Split(';'))
			{
				var colon = part.IndexOf(':');
				if (colon <= 0)
					continue;
				var name = part.Substring(0, colon).Trim();
				var value = part.Substring(colon + 1).Trim();
				var priority = PropertyPriority.Normal;
				var important = value.IndexOf("!important", StringComparison.OrdinalIgnoreCase);
				if (important >= 0)
				{
					priority = PropertyPriority.Important;
					value = value.Substring(0, important).Trim();
				}
				foreach (CssDeclaration declaration in CssPropertyRegistry.CreateDeclarations(name, value, priority, origin))
					yield return declaration;
			}
		}

		/// <summary>A selector: compound parts joined by descendant or child combinators, with an optional pseudo-element.</summary>
		private sealed class CssSelector
		{
			private static readonly Regex Token = new Regex(@"\s*(>)\s*|\s+|([^\s>]+)");
			private static readonly Regex Simple = new Regex(@"(?<tag>^[a-zA-Z][\w-]*|^\*)|\.(?<cls>[\w-]+)|#(?<id>[\w-]+)|\[(?<attr>[\w-]+)(=[""']?(?<val>[^""'\]]*)[""']?)?\]|::?(?<pseudo>[\w-]+)", RegexOptions.Compiled);
			private readonly List<(bool child, Compound part)> _parts = new List<(bool, Compound)>();

			public int Specificity { get; private set; }
			public PseudoSelectors PseudoElement { get; private set; }

			public static CssSelector Parse(string text)
			{
				var selector = new CssSelector();
				var child = false;
				foreach (Match token in Token.Matches(text.Trim()))
				{
					if (token.Groups[1].Success)
					{
						child = true;
						continue;
					}
					if (!token.Groups[2].Success)
						continue;
					var compound = new Compound();
					var rest = token.Groups[2].Value;
					var consumed = 0;
					foreach (Match m in Simple.Matches(rest))
					{
						if (m.Index != consumed)
							return null;
						consumed += m.Length;
						if (m.Groups["tag"].Success)
						{
							if (m.Value != "*")
							{
								compound.Tag = m.Value.ToLowerInvariant();
								selector.Specificity += 1;
							}
						}
						else if (m.Groups["cls"].Success)
						{
							compound.Classes.Add(m.Groups["cls"].Value);
							selector.Specificity += 10;
						}
						else if (m.Groups["id"].Success)
						{
							compound.Id = m.Groups["id"].Value;
							selector.Specificity += 100;
						}
						else if (m.Groups["attr"].Success)
						{
							compound.Attributes.Add((m.Groups["attr"].Value.ToLowerInvariant(), m.Groups["val"].Success ? m.Groups["val"].Value : null));
							selector.Specificity += 10;
						}
						else if (!Enum.TryParse(m.Groups["pseudo"].Value.Replace("-", string.Empty), true, out PseudoSelectors pseudo) || pseudo == PseudoSelectors.None)
						{
							return null;
						}
						else
						{
							selector.PseudoElement = pseudo;
							selector.Specificity += 1;
						}
					}
					if (consumed != rest.Length)
						return null;
					selector._parts.Add((child, compound));
					child = false;
				}
				return selector._parts.Count == 0 ? null : selector;
			}

			public bool Matches(StyledElement element) => Matches(element, _parts.Count - 1);

			private bool Matches(XmlElement element, int index)
			{
				if (!_parts[index].part.Matches(element))
					return false;
				if (index == 0)
					return true;
				var parent = element.ParentNode as XmlElement;
				if (_parts[index].child)
					return parent != null && Matches(parent, index - 1);
				for (; parent != null; parent = parent.ParentNode as XmlElement)
				{
					if (Matches(parent, index - 1))
						return true;
				}
				return false;
			}
		}

		private sealed class Compound
		{
			public string Tag;
			public string Id;
			public readonly List<string> Classes = new List<string>();
			public readonly List<(string name, string value)> Attributes = new List<(string, string)>();

			public bool Matches(XmlElement element)
			{
				if (Tag != null && !string.Equals(element.LocalName, Tag, StringComparison.OrdinalIgnoreCase))
					return false;
				if (Id != null && element.GetAttribute("id") != Id)
					return false;
				var classes = element.GetAttribute("class").Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (Classes.Any(c => !classes.Contains(c)))
					return false;
				return Attributes.All(a => element.HasAttribute(a.name) && (a.value == null || string.Equals(element.GetAttribute(a.name), a.value, StringComparison.OrdinalIgnoreCase)));
			}
		}
	}

	/// <summary>An element of an HTML document with its computed style and the style of its pseudo-elements.</summary>
	internal class StyledElement : XmlElement
	{
		private HtmlElementStyle _style;
		private readonly Dictionary<PseudoSelectors, HtmlElementStyle> _pseudoStyles = new Dictionary<PseudoSelectors, HtmlElementStyle>();

		protected internal StyledElement(string prefix, string localName, string namespaceURI, HtmlDocument document)
			: base(prefix, localName, namespaceURI, document)
		{
		}

		/// <summary>The pseudo-elements (first-letter, first-line, before, after) the style sheets give this element.</summary>
		public PseudoSelectors PseudoElements { get; set; }

		internal HtmlElementStyle Style => _style ?? (_style = new HtmlElementStyle(this));

		internal HtmlElementBase StyleFor(PseudoSelectors pseudo)
		{
			if (pseudo == PseudoSelectors.None)
				return Style;
			if (!_pseudoStyles.TryGetValue(pseudo, out var style))
			{
				_pseudoStyles[pseudo] = style = new HtmlElementStyle(this) { Owner = Style, PseudoContext = pseudo };
				if (pseudo == PseudoSelectors.FirstLetter || pseudo == PseudoSelectors.FirstLine || pseudo == PseudoSelectors.Before || pseudo == PseudoSelectors.After)
					PseudoElements |= pseudo;
			}
			return style;
		}

		/// <summary>The style for the pseudo-element or pseudo-class; the element's own where the sheets give none.</summary>
		public CssStyle GetComputedStyle(PseudoSelectors pseudo)
		{
			(OwnerDocument as HtmlDocument)?.EnsureStyles();
			if (pseudo != PseudoSelectors.None && _pseudoStyles.TryGetValue(pseudo, out var style))
				return style;
			return Style;
		}

		/// <summary>Takes on the pseudo-element style another element declares (a first letter carried down to the first child).</summary>
		public void SetAuxilaryStyle(PseudoSelectors pseudo, StyledElement source)
		{
			(OwnerDocument as HtmlDocument)?.EnsureStyles();
			if (!source._pseudoStyles.TryGetValue(pseudo, out var sourceStyle))
				return;
			var style = StyleFor(pseudo);
			foreach (var name in sourceStyle.PropertyNames.ToList())
				style.SetProperty(name, sourceStyle.GetPropertyValue(name), PropertyPriority.Normal);
		}

		public string GetComputedStringValue(string propertyName, PseudoSelectors pseudo) =>
			GetComputedStyle(pseudo).GetPropertyValue(propertyName);

		public void SetPropertyCssValues(string propertyName, string value)
		{
			(OwnerDocument as HtmlDocument)?.EnsureStyles();
			Style.SetPropertyCssValues(propertyName, value);
		}
	}
}
