// Stand-in for the embedded CSS DOM library of the formatted-text layout (no registry serves it):
// the style declaration of one element, written from the 026 box engine's callers. It collects
// the declarations the cascade hands it and computes values: declared, else inherited from the
// parent element (for inherited properties and "inherit"), else the property table's initial value;
// em, percentage font sizes and keywords (font-size, font-weight, border widths) come back absolute.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>A collected declaration with the rank the cascade gave it.</summary>
	internal sealed class CssPropertyEntry
	{
		public CssPropertyEntry(CssRegexPatterns value, int specificity, CssStyleSheetType origin, PropertyPriority priority)
		{
			CssValue = value;
			Specificity = specificity;
			Origin = origin;
			Priority = priority;
		}

		public CssRegexPatterns CssValue { get; }
		public int Specificity { get; }
		public CssStyleSheetType Origin { get; }
		public PropertyPriority Priority { get; }

		/// <summary>Important over normal, author over user agent, then specificity.</summary>
		public long Rank => (Priority == PropertyPriority.Important ? 1L << 40 : 0) + (Origin == CssStyleSheetType.Author ? 1L << 32 : 0) + Specificity;
	}

	/// <summary>A property's initial value, whether it inherits, and the pattern its values must match.</summary>
	internal sealed class CssPropertyDescriptor
	{
		public CssPropertyDescriptor(bool isInherited, string initialValue, string validationString)
		{
			IsInherited = isInherited;
			InitialValue = initialValue;
			ValidationString = validationString;
		}

		public bool IsInherited { get; }
		public string InitialValue { get; }
		public string ValidationString { get; }
	}

	/// <summary>One longhand declaration as the property table expands it.</summary>
	internal sealed class CssDeclaration
	{
		public CssDeclaration(string name, string value, PropertyPriority priority, CssStyleSheetType origin)
		{
			Name = name;
			Value = value;
			Priority = priority;
			Origin = origin;
		}

		public string Name { get; }
		public string Value { get; }
		public PropertyPriority Priority { get; }
		public CssStyleSheetType Origin { get; }
	}

	/// <summary>The computed style of one element (or of one of its pseudo-elements).</summary>
	internal class HtmlElementBase : CssStyle, ICssPropertyCollector
	{
		internal const int InlineSpecificity = 1000;
		private const int OverrideSpecificity = int.MaxValue;
		private static readonly Dictionary<string, double> FontSizeKeywords = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
		{
			{ "xx-small", 7 }, { "x-small", 7.5 }, { "small", 10 }, { "medium", 12 }, { "large", 13.5 }, { "x-large", 18 }, { "xx-large", 24 }
		};

		protected readonly XmlElement vdx;
		protected readonly Dictionary<string, CssPropertyEntry> vdy = new Dictionary<string, CssPropertyEntry>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, CssValue> _computed = new Dictionary<string, CssValue>(StringComparer.OrdinalIgnoreCase);

		public HtmlElementBase(XmlElement elm)
		{
			vdx = elm;
		}

		/// <summary>For a pseudo-element's style: the element's own style, which answers what the pseudo-element does not declare.</summary>
		internal HtmlElementBase Owner { get; set; }

		public PseudoSelectors PseudoContext { get; set; }

		public ICssRule ParentRule => null;

		public IEnumerable<string> PropertyNames => vdy.Keys;

		public string CssText
		{
			get => string.Join("; ", vdy.Select(p => p.Key + ": " + p.Value.CssValue.CssText));
			set
			{
				vdy.Clear();
				_computed.Clear();
				foreach (var declaration in HtmlDocument.ParseDeclarations(value))
					CollectProperty(declaration.Name, InlineSpecificity, CssRegexPatterns.GetCssValue(declaration.Value, false), declaration.Origin, declaration.Priority);
			}
		}

		public void CollectProperty(string name, int specificity, CssRegexPatterns cssValue, CssStyleSheetType origin, PropertyPriority priority)
		{
			var entry = new CssPropertyEntry(cssValue, specificity, origin, priority);
			if (vdy.TryGetValue(name, out var old) && old.Rank > entry.Rank)
				return;
			vdy[name] = entry;
			_computed.Clear();
		}

		/// <summary>Sets a value over every collected one (the layout's margin collapsing writes through it).</summary>
		public virtual void SetPropertyCssValues(string propertyName, string value)
		{
			foreach (CssDeclaration declaration in CssPropertyRegistry.CreateDeclarations(propertyName, value, PropertyPriority.Important, CssStyleSheetType.Author))
			{
				vdy[declaration.Name] = new CssPropertyEntry(CssRegexPatterns.GetCssValue(declaration.Value, false), OverrideSpecificity, CssStyleSheetType.Author, PropertyPriority.Important);
			}
			_computed.Clear();
		}

		public void SetProperty(string propertyName, string value, PropertyPriority priority)
		{
			foreach (CssDeclaration declaration in CssPropertyRegistry.CreateDeclarations(propertyName, value, priority, CssStyleSheetType.Author))
				CollectProperty(declaration.Name, InlineSpecificity, CssRegexPatterns.GetCssValue(declaration.Value, false), CssStyleSheetType.Author, priority);
		}

		public PropertyPriority GetPropertyPriority(string propertyName) =>
			vdy.TryGetValue(propertyName, out var entry) ? entry.Priority : PropertyPriority.Normal;

		public string RemoveProperty(string propertyName)
		{
			if (!vdy.TryGetValue(propertyName, out var entry))
				return string.Empty;
			vdy.Remove(propertyName);
			_computed.Clear();
			return entry.CssValue.CssText;
		}

		public bool ContainsProperty(string propertyName) => vdy.ContainsKey(propertyName);

		public string GetPropertyValue(string propertyName) => GetPropertyCssValue(propertyName)?.CssText;

		public virtual CssValue GetPropertyCssValue(string propertyName)
		{
			if (_computed.TryGetValue(propertyName, out var cached))
				return cached;
			return _computed[propertyName] = Compute(propertyName.ToLowerInvariant());
		}

		private CssValue Compute(string name)
		{
			CssRegexPatterns declared = vdy.TryGetValue(name, out var entry) ? entry.CssValue : null;
			if (declared == null && Owner != null)
				return Owner.GetPropertyCssValue(name);
			var inherits = declared == null ? CssPropertyRegistry.Instance.IsInherited(name) : declared.CssValueType == CssValueType.Inherit;
			if (inherits)
			{
				var parent = ParentStyle();
				if (parent != null)
					return parent.GetPropertyCssValue(name);
			}
			if (declared == null || declared.CssValueType == CssValueType.Inherit)
			{
				var initial = CssPropertyRegistry.Instance.GetInitialValue(name);
				if (initial == null)
					return null;
				declared = CssRegexPatterns.GetCssValue(initial, true);
			}
			return Resolve(name, declared);
		}

		private CssStyle ParentStyle()
		{
			if (Owner != null)
				return Owner;
			return (vdx.ParentNode as StyledElement)?.GetComputedStyle(PseudoSelectors.None);
		}

		private double ParentFontSize()
		{
			var parent = ParentStyle()?.GetPropertyCssValue("font-size") as CssPrimitiveValue;
			return parent?.GetFloatValue(CssPrimitiveType.Pt) ?? 12;
		}

		/// <summary>Turns relative values into absolute ones: ems and font-size keywords into points, font weights into numbers.</summary>
		private CssRegexPatterns Resolve(string name, CssRegexPatterns value)
		{
			var primitive = value as CssPrimitiveValue;
			if (primitive == null)
				return value;
			var text = primitive.CssText;
			if (name == "font-size")
			{
				if (primitive.PrimitiveType == CssPrimitiveType.Ems)
					return Points(ParentFontSize() * primitive.GetFloatValue(CssPrimitiveType.Ems));
				if (primitive.PrimitiveType == CssPrimitiveType.Percentage)
					return Points(ParentFontSize() * primitive.GetFloatValue(CssPrimitiveType.Percentage) / 100);
				if (FontSizeKeywords.TryGetValue(text, out var size))
					return Points(size);
				if (text.Equals("larger", StringComparison.OrdinalIgnoreCase))
					return Points(ParentFontSize() * 1.2);
				if (text.Equals("smaller", StringComparison.OrdinalIgnoreCase))
					return Points(ParentFontSize() / 1.2);
				return value;
			}
			if (name == "font-weight" && primitive.PrimitiveType == CssPrimitiveType.Ident)
			{
				var parentWeight = (ParentStyle()?.GetPropertyCssValue("font-weight") as CssPrimitiveValue)?.GetFloatValue(CssPrimitiveType.Number) ?? 400;
				switch (text.ToLowerInvariant())
				{
					case "bold": return Number(700);
					case "bolder": return Number(Math.Min(900, parentWeight + 300));
					case "lighter": return Number(Math.Max(100, parentWeight - 300));
					default: return Number(400);
				}
			}
			if (name.StartsWith("border-", StringComparison.Ordinal) && name.EndsWith("-width", StringComparison.Ordinal) && primitive.PrimitiveType == CssPrimitiveType.Ident)
			{
				switch (text.ToLowerInvariant())
				{
					case "thin": return CssRegexPatterns.GetCssValue("1px", true);
					case "thick": return CssRegexPatterns.GetCssValue("5px", true);
					default: return CssRegexPatterns.GetCssValue("3px", true);
				}
			}
			if (primitive.PrimitiveType == CssPrimitiveType.Ems)
			{
				var fontSize = (GetPropertyCssValue("font-size") as CssPrimitiveValue)?.GetFloatValue(CssPrimitiveType.Pt) ?? 12;
				return Points(fontSize * primitive.GetFloatValue(CssPrimitiveType.Ems));
			}
			return value;
		}

		private static CssRegexPatterns Points(double points) =>
			new CssLengthValue(CssPrimitiveType.Pt, points.ToString("0.##", CultureInfo.InvariantCulture) + "pt", points);

		private static CssRegexPatterns Number(double number) =>
			new CssLengthValue(CssPrimitiveType.Number, number.ToString(CultureInfo.InvariantCulture), number);
	}
}
