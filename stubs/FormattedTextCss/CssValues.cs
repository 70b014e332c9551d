// Stand-in for the embedded CSS DOM library of the formatted-text layout (no registry serves it):
// the CSS values the 026 box engine reads (primitive values, lengths, colours), written from its
// callers. Lengths come back in the layout's unit, twips (1pt = 20 twips, 1px = 15 twips).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>A primitive value as the rectangle and colour contracts hand it out.</summary>
	internal interface IEdgeValue
	{
		CssPrimitiveType PrimitiveType { get; }
		double GetFloatValue(CssPrimitiveType unitType);
	}

	/// <summary>
	/// A CSS value (type and text), the value patterns the property table validates with, and the
	/// factory that turns declared text into a typed value.
	/// </summary>
	internal class CssRegexPatterns : CssValue
	{
		public const string NumberPattern = @"[+-]?(?:\d+(?:\.\d*)?|\.\d+)";
		public const string LengthPattern = NumberPattern + @"(?:px|pt|pc|in|cm|mm|em|ex|%)?";
		public const string PositiveLengthPattern = @"\+?(?:\d+(?:\.\d*)?|\.\d+)(?:px|pt|pc|in|cm|mm|em|ex|%)?";
		/// <summary>Group 2 is the word url, group 3 the address.</summary>
		public const string URIPattern = @"((url)\(\s*['""]?([^'""\)]*)['""]?\s*\))";
		public const string RectPattern = @"rect\(\s*(?:auto|" + LengthPattern + @")(?:\s*,?\s*(?:auto|" + LengthPattern + @")){3}\s*\)";

		private static readonly Regex LengthRegex = new Regex(@"^(" + NumberPattern + @")(px|pt|pc|in|cm|mm|em|ex|%)?$", RegexOptions.IgnoreCase);

		public CssRegexPatterns(CssValueType type, string cssText)
		{
			CssValueType = type;
			CssText = cssText;
		}

		public CssValueType CssValueType { get; }

		public string CssText { get; set; }

		public override string ToString() => CssText;

		/// <summary>
		/// Types declared text: inherit, a number, length or percentage, a colour, else an identifier
		/// or string (a list such as a font family stays one value with its whole text).
		/// </summary>
		public static CssRegexPatterns GetCssValue(string cssText, bool readOnly)
		{
			var text = (cssText ?? string.Empty).Trim();
			if (text.Equals("inherit", StringComparison.OrdinalIgnoreCase))
				return new CssRegexPatterns(CssValueType.Inherit, text);
			var m = LengthRegex.Match(text);
			if (m.Success)
			{
				var number = double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
				switch (m.Groups[2].Value.ToLowerInvariant())
				{
					case "": return new CssLengthValue(CssPrimitiveType.Number, text, number);
					case "%": return new CssLengthValue(CssPrimitiveType.Percentage, text, number);
					case "px": return new CssLengthValue(CssPrimitiveType.Px, text, number);
					case "em": return new CssLengthValue(CssPrimitiveType.Ems, text, number);
					case "ex": return new CssLengthValue(CssPrimitiveType.Ems, text, number / 2);
					case "pt": return new CssLengthValue(CssPrimitiveType.Pt, text, number);
					case "pc": return new CssLengthValue(CssPrimitiveType.Pt, text, number * 12);
					case "in": return new CssLengthValue(CssPrimitiveType.Pt, text, number * 72);
					case "cm": return new CssLengthValue(CssPrimitiveType.Pt, text, number * 72 / 2.54);
					default: return new CssLengthValue(CssPrimitiveType.Pt, text, number * 72 / 25.4);
				}
			}
			if (CssColorNames.TryParse(text, out var color))
				return new CssPrimitiveValue(CssPrimitiveType.RgbColor, text, 0, color);
			if (text.Length > 1 && (text[0] == '"' || text[0] == '\'') && text[text.Length - 1] == text[0])
				return new CssPrimitiveValue(CssPrimitiveType.String, text, 0);
			return new CssPrimitiveValue(CssPrimitiveType.Ident, text, 0);
		}
	}

	/// <summary>A single value: a number in its unit, a colour, an identifier or a string.</summary>
	internal class CssPrimitiveValue : CssRegexPatterns, IEdgeValue
	{
		private readonly double _value;
		private readonly Color _color;

		public CssPrimitiveValue(CssPrimitiveType type, string cssText, double value, Color color = default(Color))
			: base(CssValueType.PrimitiveValue, cssText)
		{
			PrimitiveType = type;
			_value = value;
			_color = color;
		}

		public CssPrimitiveType PrimitiveType { get; }

		/// <summary>
		/// The number in the asked unit: px and pt convert into each other (96 px to 72 pt), a bare
		/// number counts as px (as HTML attributes give sizes), an unresolved em as 12pt.
		/// </summary>
		public double GetFloatValue(CssPrimitiveType unitType)
		{
			double points;
			switch (PrimitiveType)
			{
				case CssPrimitiveType.Pt: points = _value; break;
				case CssPrimitiveType.Px: points = _value * 0.75; break;
				case CssPrimitiveType.Ems: points = _value * 12; break;
				case CssPrimitiveType.Number:
					if (unitType == CssPrimitiveType.Number) return _value;
					points = _value * 0.75; break;
				default: return _value;
			}
			switch (unitType)
			{
				case CssPrimitiveType.Px: return points / 0.75;
				case CssPrimitiveType.Ems: return points / 12;
				case CssPrimitiveType.Pt: return points;
				default: return PrimitiveType == CssPrimitiveType.Px ? _value : points;
			}
		}

		/// <summary>The length in twips; 0 for values that are not lengths.</summary>
		public float GetLengthValue()
		{
			switch (PrimitiveType)
			{
				case CssPrimitiveType.Pt:
				case CssPrimitiveType.Px:
				case CssPrimitiveType.Ems:
				case CssPrimitiveType.Number:
					return (float)(GetFloatValue(CssPrimitiveType.Pt) * 20);
				default:
					return 0f;
			}
		}

		public float vfo() => GetLengthValue();

		public float ToTwips() => GetLengthValue();

		/// <summary>The length in points.</summary>
		public float GetPointValue() => GetLengthValue() / 20;

		public float GetFloatValueEx() => GetLengthValue();

		public string GetStringValue()
		{
			var text = CssText ?? string.Empty;
			return PrimitiveType == CssPrimitiveType.String ? text.Substring(1, text.Length - 2) : text;
		}

		public RgbColorValue GetRgbColorValue() => PrimitiveType == CssPrimitiveType.RgbColor ? new CssRgbColor(_color) : null;

		private sealed class CssRgbColor : RgbColorValue
		{
			public CssRgbColor(Color color)
			{
				Color = color;
			}

			public IEdgeValue Red => Component(Color.R);
			public IEdgeValue Green => Component(Color.G);
			public IEdgeValue Blue => Component(Color.B);
			public Color Color { get; }

			private static IEdgeValue Component(byte value) =>
				new CssPrimitiveValue(CssPrimitiveType.Number, value.ToString(CultureInfo.InvariantCulture), value);
		}
	}

	/// <summary>A number, length or percentage value.</summary>
	internal class CssLengthType : CssPrimitiveValue
	{
		public CssLengthType(CssPrimitiveType type, string cssText, double value) : base(type, cssText, value) { }
	}

	/// <summary>A number, length or percentage as a declaration gives it.</summary>
	internal class CssLengthValue : CssLengthType
	{
		public CssLengthValue(CssPrimitiveType type, string cssText, double value) : base(type, cssText, value) { }
	}

	/// <summary>The CSS colour keywords, and parsing of the colour forms (#rgb, #rrggbb, rgb(), names).</summary>
	internal static class CssColorNames
	{
		private static readonly Regex RgbRegex = new Regex(@"^rgb\(\s*([\d.]+%?)\s*,\s*([\d.]+%?)\s*,\s*([\d.]+%?)\s*\)$", RegexOptions.IgnoreCase);

		/// <summary>The names, longest first, so a pattern built from them tries "darkred" before "red".</summary>
		public static readonly IList<string> Names = Enum.GetNames(typeof(KnownColor))
			.Select(n => Color.FromName(n))
			.Where(c => !c.IsSystemColor)
			.Select(c => c.Name.ToLowerInvariant())
			.Distinct()
			.OrderByDescending(n => n.Length)
			.ToList();

		public static bool TryParse(string text, out Color color)
		{
			color = Color.Empty;
			if (string.IsNullOrEmpty(text))
				return false;
			if (text[0] == '#')
			{
				var hex = text.Substring(1);
				if (hex.Length == 3)
					hex = new string(new[] { hex[0], hex[0], hex[1], hex[1], hex[2], hex[2] });
				if (hex.Length != 6 || !int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var rgb))
					return false;
				color = Color.FromArgb(255, (rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);
				return true;
			}
			var m = RgbRegex.Match(text);
			if (m.Success)
			{
				color = Color.FromArgb(Channel(m.Groups[1].Value), Channel(m.Groups[2].Value), Channel(m.Groups[3].Value));
				return true;
			}
			var name = text.ToLowerInvariant();
			if (Names.Contains(name))
			{
				color = Color.FromName(name);
				return true;
			}
			return false;
		}

		private static int Channel(string text)
		{
			var percent = text.EndsWith("%");
			var value = double.Parse(percent ? text.TrimEnd('%') : text, CultureInfo.InvariantCulture);
			return (int)Math.Max(0, Math.Min(255, percent ? value * 2.55 : value));
		}
	}
}
