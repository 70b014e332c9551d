/*
 * Turns CSS and HTML presentation settings into the framework's Style objects. Stylesheet text
 * goes through ParseStyleSheet, which strips comments, follows @import files through LoadImport,
 * and merges each rule's declarations into the per-instance tagStyles table. Inline style text
 * goes through ParseInlineStyle, where ApplyProperty maps each declaration to an HtmlStyleProperty
 * key and a parsed value. A table got from GetTagStyle or FindTagStyle is then handed to
 * CloneWithStyle or ApplyStyleProperties, which write the values onto a Style and, for word
 * breaking, onto a paragraph element. Both paths share the static lookup tables, built once, and
 * the length, color and font-size helpers.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Drawing;

internal class HtmlStyleConverter
{
	/// <summary>
	/// Keys of every style table built here. ApplyProperty stores a typed value under a key, and
	/// ApplyStyleProperties switches on the key to cast that value back, so the value type stored
	/// for a key must match the cast used there.
	/// </summary>
	internal enum HtmlStyleProperty
	{
		FontFamily,      // font-family
		FontSize,        // font-size
		Italic,          // font-style
		Bold,            // font-weight
		Underline,       // underline
		Strikeout,       // strikethrough
		LineSpacing,     // line-height
		ForeColor,       // forecolor
		BackColor,       // backcolor
		Reserved,
		BorderColor,     // border color
		Border,          // border
		Margin,          // margins
		Padding,         // padding
		ReservedOne,
		ReservedTwo,
		Cursor,          // cursor
		TextAlign,       // text-align or float:left/center/right
		VerticalAlign,   // vertical-align or float:top/middle/bottom
		WordWrap,        // white-space
		TextIndent,      // text-indent
		Width,           // width
		Height,          // height
		PageBreakBefore, // page-break-before
		PageBreakAfter,  // page-break-after
		RightToLeft,	 // direction
		WordBreak,	     // word-wrap and word-break
		DisplayBlock,    // display block
		BorderCollapse,	 // separate or collapse (Used for border-collapse css property)
		LetterSpacing,	 // letter-spacing
	}

	internal enum BorderCollapseMode     // used for collapsing borders for table display
	{
		Separate,
		Collapse,
		Inherit
	}
	/// <summary>
	/// Keyed by the word-wrap and word-break values in wordBreakModes. "break-word" and "break-all"
	/// both map to BreakAll.
	/// </summary>
	internal enum WordBreakMode     // word-wrap values
	{
		Normal,
		BreakAll,
		KeepAll
	}

	/// <summary>
	/// Case-insensitive table from CSS text-align words to Alignment. Both "center" and "middle"
	/// give Center, and "justify" gives Spread.
	/// </summary>
	private static Hashtable horizontalAlignments;
	/// <summary>
	/// Case-insensitive table from vertical-align words to Alignment. "text-top" and "text-bottom"
	/// share the slots of "top" and "bottom".
	/// </summary>
	private static Hashtable verticalAlignments;
	/// <summary>
	/// Point sizes for the CSS size keywords. The first seven match the htmlFontSizes scale, so
	/// "medium" equals HTML size 4; "larger" and "smaller" are fixed values, not relative to the
	/// parent.
	/// </summary>
	private static Hashtable namedFontSizes;
	/// <summary>
	/// Maps font-style words to the Italic flag; used by the font shorthand parser, which also
	/// relies on "normal" being present here.
	/// </summary>
	private static Hashtable fontStyles;
	/// <summary>
	/// Maps font-weight words to the Bold flag. "lighter" counts as not bold.
	/// </summary>
	private static Hashtable fontWeights;
	/// <summary>
	/// The HTML font size scale: integer keys 1 to 7 map to point sizes. GetHtmlFontSize clamps its
	/// index into this range, so a lookup never misses.
	/// </summary>
	private static Hashtable htmlFontSizes;
	/// <summary>
	/// Only key membership is used, through Contains, to recognise style words inside border
	/// shorthands. The numbers themselves are not read in this file.
	/// </summary>
	private static Hashtable borderStyles;
	/// <summary>
	/// Pixel widths for the border width keywords, stored as strings so ParseThickness can feed
	/// them through the same digit checks and parsing as typed-in widths.
	/// </summary>
	private static Hashtable borderWidths;
	private static Hashtable cursorNames;
	/// <summary>
	/// Lookup for border-collapse; the parsed value is stored but ApplyStyleProperties does not
	/// apply it.
	/// </summary>
	private static Hashtable borderCollapseModes;
	private static Hashtable wordBreakModes;

	private static Regex commentRegex;
	private static Regex importRegex;
	/// <summary>
	/// Semi-transparent white and black brushes for the "lighter" and "darker" color words.
	/// ParseBrush creates each lazily on first use and reuses it.
	/// </summary>
	private static Brush lighterBrush;
	private static Brush darkerBrush;
	/// <summary>
	/// Per-instance, case-insensitive table from selector text to a Hashtable of HtmlStyleProperty
	/// values. It is seeded by the constructor and mutated in place by ParseStyleSheet.
	/// </summary>
	private Hashtable tagStyles;
	private string baseUri;
	private bool restrictDirectory;
	/// <summary>
	/// Files currently being imported. This breaks import cycles: if a.css imports b.css, which
	/// imports a.css again, the second a.css is skipped.
	/// </summary>
	private Hashtable importsInProgress = new Hashtable();
	private static ColorConverter colorConverter;

	/// <summary>
	/// Fills all static lookup tables once, before first use. Most tables compare keys without
	/// regard to case, so "Bold" and "bold" find the same entry; htmlFontSizes uses integer keys
	/// instead.
	/// </summary>
	static HtmlStyleConverter()
	{
		commentRegex = new Regex(
			"/\\*[^*]*\\*/",
			RegexOptions.Compiled
		);
		importRegex = new Regex(
			"@import\\s*\"?([^\"]+)\"?",
			RegexOptions.Compiled
		);
		colorConverter = new ColorConverter();
		horizontalAlignments = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
		horizontalAlignments["left"] = C1.Framework.Alignment.Near;
		horizontalAlignments["center"] = C1.Framework.Alignment.Center;
		horizontalAlignments["middle"] = C1.Framework.Alignment.Center;
		horizontalAlignments["right"] = C1.Framework.Alignment.Far;
		horizontalAlignments["justify"] = C1.Framework.Alignment.Spread;
		verticalAlignments = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
		verticalAlignments["middle"] = C1.Framework.Alignment.Center;
		verticalAlignments["top"] = C1.Framework.Alignment.Near;
		verticalAlignments["bottom"] = C1.Framework.Alignment.Far;
		verticalAlignments["text-top"] = C1.Framework.Alignment.Near;
		verticalAlignments["text-bottom"] = C1.Framework.Alignment.Far;
		namedFontSizes = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
		namedFontSizes["xx-small"] = 8.0F;
		namedFontSizes["x-small"] = 10F;
		namedFontSizes["small"] = 12F;
		namedFontSizes["medium"] = 14F;
		namedFontSizes["large"] = 18F;
		namedFontSizes["x-large"] = 24F;
		namedFontSizes["xx-large"] = 36F;
		namedFontSizes["larger"] = 24F;
		namedFontSizes["smaller"] = 10F;
		fontStyles = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
		fontStyles["normal"] = false;
		fontStyles["oblique"] = true;
		fontStyles["italic"] = true;
		fontWeights = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
		fontWeights["normal"] = false;
		fontWeights["bold"] = true;
		fontWeights["bolder"] = true;
		fontWeights["lighter"] = false;
		htmlFontSizes = new Hashtable();
		htmlFontSizes[1] = 8.0F;
		htmlFontSizes[2] = 10F;
		htmlFontSizes[3] = 12F;
		htmlFontSizes[4] = 14F;
		htmlFontSizes[5] = 18F;
		htmlFontSizes[6] = 24F;
		htmlFontSizes[7] = 36F;
		borderStyles = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
		borderStyles["dashed"] = 0;
		borderStyles["dotted"] = 1;
		borderStyles["double"] = 2;
		borderStyles["groove"] = 3;
		borderStyles["hidden"] = 4;
		borderStyles["inset"] = 5;
		borderStyles["none"] = 6;
		borderStyles["outset"] = 7;
		borderStyles["ridge"] = 8;
		borderStyles["solid"] = 9;
		borderStyles["inherit"] = 10;
		borderWidths = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
		borderWidths["thin"] = "2";
		borderWidths["medium"] = "4";
		borderWidths["thick"] = "6";
		borderWidths["inherit"] = "1";
		cursorNames = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
		cursorNames["all-scroll"] = Cursors.NoMove2D;
		cursorNames["col-resize"] = Cursors.VSplit;
		cursorNames["crosshair"] = Cursors.Cross;
		cursorNames["default"] = Cursors.Default;
		cursorNames["e-resize"] = Cursors.SizeWE;
		cursorNames["hand"] = Cursors.Hand;
		cursorNames["help"] = Cursors.Help;
		cursorNames["move"] = Cursors.SizeAll;
		cursorNames["n-resize"] = Cursors.SizeNS;
		cursorNames["ne-resize"] = Cursors.SizeNESW;
		cursorNames["no-drop"] = Cursors.No;
		cursorNames["not-allowed"] = Cursors.No;
		cursorNames["nw-resize"] = Cursors.SizeNWSE;
		cursorNames["pointer"] = Cursors.Hand;
		cursorNames["progress"] = Cursors.WaitCursor;
		cursorNames["row-resize"] = Cursors.HSplit;
		cursorNames["s-resize"] = Cursors.SizeNS;
		cursorNames["se-resize"] = Cursors.SizeNWSE;
		cursorNames["sw-resize"] = Cursors.SizeNESW;
		cursorNames["text"] = Cursors.IBeam;
		cursorNames["vertical-text"] = Cursors.IBeam;
		cursorNames["w-resize"] = Cursors.SizeWE;
		cursorNames["wait"] = Cursors.WaitCursor;
		borderCollapseModes = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
		borderCollapseModes["separate"] = HtmlStyleConverter.BorderCollapseMode.Separate;
		borderCollapseModes["collapse"] = HtmlStyleConverter.BorderCollapseMode.Collapse;
		borderCollapseModes["inherit"] = HtmlStyleConverter.BorderCollapseMode.Inherit;
		wordBreakModes = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
		wordBreakModes["normal"] = HtmlStyleConverter.WordBreakMode.Normal;
		wordBreakModes["break-all"] = HtmlStyleConverter.WordBreakMode.BreakAll;
		wordBreakModes["break-word"] = HtmlStyleConverter.WordBreakMode.BreakAll;
		wordBreakModes["keep-all"] = HtmlStyleConverter.WordBreakMode.KeepAll;
	}

	/// <summary>
	/// Each instance gets a fresh set of default tag tables, so merging a stylesheet into one
	/// converter does not change the defaults of another. Heading sizes step down from 24pt to 8pt,
	/// list-like tags get a 35-unit first margin value, and preformatted tags turn off word wrap.
	/// </summary>
	public HtmlStyleConverter(string baseUri, bool restrictDirectory)
	{
		this.baseUri = baseUri;
		this.restrictDirectory = restrictDirectory;
		tagStyles = new Hashtable(StringComparer.InvariantCultureIgnoreCase)
		{
			["h1"] = new Hashtable { [HtmlStyleProperty.FontSize] = 24.0F, [HtmlStyleProperty.Bold] = true },
			["h2"] = new Hashtable { [HtmlStyleProperty.FontSize] = 18.0F, [HtmlStyleProperty.Bold] = true },
			["h3"] = new Hashtable { [HtmlStyleProperty.FontSize] = 14.0F, [HtmlStyleProperty.Bold] = true },
			["h4"] = new Hashtable { [HtmlStyleProperty.FontSize] = 12.0F, [HtmlStyleProperty.Bold] = true },
			["h5"] = new Hashtable { [HtmlStyleProperty.FontSize] = 10.0F, [HtmlStyleProperty.Bold] = true },
			["h6"] = new Hashtable { [HtmlStyleProperty.FontSize] = 8.0F, [HtmlStyleProperty.Bold] = true },
			["big"] = new Hashtable { [HtmlStyleProperty.FontSize] = 14.0F },
			["small"] = new Hashtable { [HtmlStyleProperty.FontSize] = 8.0F },
			["pre"] = new Hashtable { [HtmlStyleProperty.FontFamily] = "Courier New", [HtmlStyleProperty.WordWrap] = false },
			["xmp"] = new Hashtable { [HtmlStyleProperty.FontFamily] = "Courier New", [HtmlStyleProperty.WordWrap] = false },
			["listing"] = new Hashtable { [HtmlStyleProperty.FontSize] = 8.0F, [HtmlStyleProperty.FontFamily] = "Courier New", [HtmlStyleProperty.WordWrap] = false },
			["center"] = new Hashtable { [HtmlStyleProperty.TextAlign] = C1.Framework.Alignment.Center },
			["blockquote"] = new Hashtable { [HtmlStyleProperty.Margin] = new C1.Framework.Thickness(40, 0, 27, 0) },
			["ol"] = new Hashtable { [HtmlStyleProperty.Margin] = new C1.Framework.Thickness(35, 0, 4, 0) },
			["ul"] = new Hashtable { [HtmlStyleProperty.Margin] = new C1.Framework.Thickness(35, 0, 4, 0) },
			["dir"] = new Hashtable { [HtmlStyleProperty.Margin] = new C1.Framework.Thickness(35, 0, 4, 0) },
			["menu"] = new Hashtable { [HtmlStyleProperty.Margin] = new C1.Framework.Thickness(35, 0, 4, 0) },
			["a"] = new Hashtable { [HtmlStyleProperty.Cursor] = Cursors.Hand, [HtmlStyleProperty.ForeColor] = new SolidBrush(System.Drawing.Color.Blue), [HtmlStyleProperty.Underline] = true },
			["dt"] = new Hashtable() { [HtmlStyleProperty.Margin] = new C1.Framework.Thickness(0) },
			["dd"] = new Hashtable { [HtmlStyleProperty.Margin] = new C1.Framework.Thickness(40, 0, 0, 0) },
			["b"] = new Hashtable { [HtmlStyleProperty.Bold] = true },
			["strong"] = new Hashtable { [HtmlStyleProperty.Bold] = true },
			["i"] = new Hashtable { [HtmlStyleProperty.Italic] = true },
			["em"] = new Hashtable { [HtmlStyleProperty.Italic] = true },
			["address"] = new Hashtable { [HtmlStyleProperty.Italic] = true },
			["cite"] = new Hashtable { [HtmlStyleProperty.Italic] = true },
			["dfn"] = new Hashtable { [HtmlStyleProperty.Italic] = true },
			["var"] = new Hashtable { [HtmlStyleProperty.Italic] = true },
			["u"] = new Hashtable { [HtmlStyleProperty.Underline] = true },
			["ins"] = new Hashtable { [HtmlStyleProperty.Underline] = true },
			["s"] = new Hashtable { [HtmlStyleProperty.Strikeout] = true },
			["strike"] = new Hashtable { [HtmlStyleProperty.Strikeout] = true },
			["del"] = new Hashtable { [HtmlStyleProperty.Strikeout] = true },
			["code"] = new Hashtable { [HtmlStyleProperty.FontFamily] = "Courier New" },
			["tt"] = new Hashtable { [HtmlStyleProperty.FontFamily] = "Courier New" },
			["kbd"] = new Hashtable { [HtmlStyleProperty.FontFamily] = "Courier New" },
			["samp"] = new Hashtable { [HtmlStyleProperty.FontFamily] = "Courier New" }
		};
	}

	/// <summary>
	/// Exact, case-insensitive lookup. It returns null for unknown tags or for a stored value that
	/// is not a Hashtable.
	/// </summary>
	public Hashtable GetTagStyle(string s)
	{
		return tagStyles[s] as Hashtable;
	}

	/// <summary>
	/// Tries an exact key first. Otherwise it returns the first key ending in s, so "p" can match a
	/// stored selector such as "div p". Hashtable key order is unspecified, so when several keys
	/// end in s, which one wins is not fixed. The element argument is not read.
	/// </summary>
	public Hashtable FindTagStyle(C1.Framework.Element e, string s)
	{
		if (tagStyles.ContainsKey(s))
		{
			return tagStyles[s] as Hashtable;
		}

		foreach (string k in tagStyles.Keys)
		{
			if (k.EndsWith(s))
			{
				return tagStyles[k] as Hashtable;
			}
		}

		return null;
	}

	/// <summary>
	/// Base for styles that have no parent. Clipping is turned off; every other setting is left at
	/// the Style defaults.
	/// </summary>
	public static C1.Framework.Style CreateDefaultStyle()
	{
		return new C1.Framework.Style { Clip = false };
	}

	/// <summary>
	/// Works on a clone, or on a new default style when style is null, so the caller's style is
	/// never changed by the tag table t.
	/// </summary>
	public static C1.Framework.Style CloneWithStyle(C1.Framework.Style style, C1.Framework.Element e, Hashtable t)
	{
		C1.Framework.Style result = style == null ? CreateDefaultStyle() : style.Clone();
		ApplyStyleProperties(result, e, t);
		return result;
	}

	/// <summary>
	/// Writes every non-null entry of t onto style. A null t does nothing.
	/// </summary>
	public static void ApplyStyleProperties(C1.Framework.Style style, C1.Framework.Element e, Hashtable t)
	{
		// Font changes are gathered in a local font and written back only once, at the end, and
		// only if some font property appeared. That keeps a null style.Font untouched when t has
		// no font keys.
		if (t != null)
		{
			bool changeFont = false;
			Font font = style.Font;

			if (font == null)
			{
				// With no font on the style yet, the element's font is the base that size, family
				// and flags are applied to.
				font = C1.Framework.Element.GetFont(e);
			}

			// Percent font sizes are measured against the global default style's font, not the
			// parent font.
			float defaultSize = C1.Framework.Style.DefaultStyle.Font.Size;

			foreach (HtmlStyleConverter.HtmlStyleProperty key in t.Keys)
			{
				object value = t[key];
				// Skips null values, such as letter-spacing "inherit", which ApplyProperty stores
				// as null.
				if (value == null) continue;

				switch (key)
				{
					// border-collapse and letter-spacing are parsed into the table but have no
					// effect on the style here.
					case HtmlStyleProperty.BorderCollapse:
						break;
					case HtmlStyleProperty.LetterSpacing:
						break;

					case HtmlStyleProperty.FontFamily:  // font-family
						changeFont = true;
						font = new Font((string)value, font.Size, font.Style);
						break;
					case HtmlStyleProperty.FontSize:  // font-size
						changeFont = true;
						// Font sizes are stored as strings and converted to points here. If the
						// default font were 10pt, "150%" would give 15. A value that cannot be
						// parsed gives -1.
						float newFontSize = HtmlStyleConverter.ParsePointSize(value.ToString(), defaultSize);
						font = new Font(font.Name, newFontSize, font.Style);
						break;
					case HtmlStyleProperty.Bold:  // font-weight
						changeFont = true;
						font = HtmlStyleConverter.SetFontStyle(font, FontStyle.Bold, (bool)value);
						break;
					case HtmlStyleProperty.Italic:  // font-style
						changeFont = true;
						font = HtmlStyleConverter.SetFontStyle(font, FontStyle.Italic, (bool)value);
						break;
					case HtmlStyleProperty.Underline:  // underline
						changeFont = true;
						font = HtmlStyleConverter.SetFontStyle(font, FontStyle.Underline, (bool)value);
						break;
					case HtmlStyleProperty.Strikeout:  // strikethrough
						changeFont = true;
						font = HtmlStyleConverter.SetFontStyle(font, FontStyle.Strikeout, (bool)value);
						break;
					case HtmlStyleProperty.BackColor:  // backcolor
						style.BackBrush = (Brush)value;
						break;
					case HtmlStyleProperty.ForeColor:  // forecolor
						style.ForeBrush = (Brush)value;
						break;
					case HtmlStyleProperty.TextAlign:  // text-align
						style.HorizontalAlignment = (C1.Framework.Alignment)value;
						// Keeps the image's vertical position and moves only its horizontal part;
						// for example RightCenter becomes LeftCenter under Near.
						style.ImageAlignment = HtmlStyleConverter.AdjustImageHorizontalAlignment(style.ImageAlignment, (C1.Framework.Alignment)value);
						break;
					case HtmlStyleProperty.VerticalAlign: // vertical-align
						style.VerticalAlignment = (C1.Framework.Alignment)value;
						style.ImageAlignment = HtmlStyleConverter.AdjustImageVerticalAlignment(style.ImageAlignment, (C1.Framework.Alignment)value);
						break;
					case HtmlStyleProperty.TextIndent:  // text-indent
						style.Indent = (int)value;
						break;
					case HtmlStyleProperty.Width:  // width
						style.Width = (int)value;
						break;
					case HtmlStyleProperty.Height:  // height
						style.Height = (int)value;
						break;
					case HtmlStyleProperty.BorderColor:  // border color
						style.BorderBrush = (Brush)value;
						break;
					case HtmlStyleProperty.Border:  // border thickness
						style.Border = (C1.Framework.Thickness)value;
						break;
					case HtmlStyleProperty.Margin:  // margins
						style.Margins = (C1.Framework.Thickness)value;
						break;
					case HtmlStyleProperty.Padding:  // padding
						style.Padding = (C1.Framework.Thickness)value;
						break;
					case HtmlStyleProperty.Cursor:  // cursor
						style.Cursor = (Cursor)value;
						break;
					case HtmlStyleProperty.LineSpacing: // line-height
						// The line-height length becomes vertical spacing between child elements;
						// the horizontal part is 0.
						style.ChildSpacing = new Size(0, (int)value);
						break;
					case HtmlStyleProperty.PageBreakBefore:  // page-break-before
						// A false flag leaves the existing page-break flags alone; only true adds
						// one.
						if (!(bool)value)
						{
							continue;
						}

						style.Flags |= C1.Framework.StyleFlags.PageBreakBefore;
						break;
					case HtmlStyleProperty.PageBreakAfter:  // page-break-after
						if (!(bool)value)
						{
							continue;
						}

						style.Flags |= C1.Framework.StyleFlags.PageBreakAfter;
						break;
					case HtmlStyleProperty.RightToLeft:  // dir = rtl
						style.RightToLeft = (bool)value;
						// Marks the direction as set explicitly, for both rtl and ltr.
						style.EnforceRtl = true;
						break;
					case HtmlStyleProperty.WordBreak:  // word-wrap and word-break
						HtmlStyleConverter.WordBreakMode value1 = (HtmlStyleConverter.WordBreakMode)value;
						// Word break mode lives on paragraph elements, not on Style, so it is
						// dropped for any other element.
						C1.Framework.ParagraphElement pe = e as C1.Framework.ParagraphElement;
						if (pe == null)
						{
							continue;
						}

						pe.WordBreakMode = value1;
						break;
					case HtmlStyleProperty.WordWrap:  // white-space
						style.WordWrap = (bool)value;
						break;
					case HtmlStyleProperty.DisplayBlock:  // display block
						style.DisplayBlock = (bool)value;
						break;
				}

			}

			if (changeFont)
			{
				style.Font = font;
			}
		}
	}

	/// <summary>
	/// Returns v with its column changed to match ha and its row kept. An alignment already in the
	/// target column, or an ha of Spread, returns v unchanged.
	/// </summary>
	private static C1.Framework.ImageAlignment AdjustImageHorizontalAlignment(C1.Framework.ImageAlignment v, C1.Framework.Alignment ha)
	{
		switch (ha)
		{
			case C1.Framework.Alignment.Near:
				switch (v)
				{
					case C1.Framework.ImageAlignment.CenterTop:
					case C1.Framework.ImageAlignment.RightTop:
						return C1.Framework.ImageAlignment.LeftTop;
					case C1.Framework.ImageAlignment.CenterCenter:
					case C1.Framework.ImageAlignment.RightCenter:
						return C1.Framework.ImageAlignment.LeftCenter;
					case C1.Framework.ImageAlignment.CenterBottom:
					case C1.Framework.ImageAlignment.RightBottom:
						return C1.Framework.ImageAlignment.LeftBottom;
				}
				break;
			case C1.Framework.Alignment.Center:
				switch (v)
				{
					case C1.Framework.ImageAlignment.LeftTop:
					case C1.Framework.ImageAlignment.RightTop:
						return C1.Framework.ImageAlignment.CenterTop;
					case C1.Framework.ImageAlignment.LeftCenter:
					case C1.Framework.ImageAlignment.RightCenter:
						return C1.Framework.ImageAlignment.CenterCenter;
					case C1.Framework.ImageAlignment.LeftBottom:
					case C1.Framework.ImageAlignment.RightBottom:
						return C1.Framework.ImageAlignment.CenterBottom;
				}
				break;
			case C1.Framework.Alignment.Far:
				switch (v)
				{
					case C1.Framework.ImageAlignment.LeftTop:
					case C1.Framework.ImageAlignment.CenterTop:
						return C1.Framework.ImageAlignment.RightTop;
					case C1.Framework.ImageAlignment.LeftCenter:
					case C1.Framework.ImageAlignment.CenterCenter:
						return C1.Framework.ImageAlignment.RightCenter;
					case C1.Framework.ImageAlignment.LeftBottom:
					case C1.Framework.ImageAlignment.CenterBottom:
						return C1.Framework.ImageAlignment.RightBottom;
				}
				break;
		}

		return v;
	}

	/// <summary>
	/// Like AdjustImageHorizontalAlignment, but ha is a vertical alignment and picks the row,
	/// keeping the column; for example LeftTop with Far gives LeftBottom.
	/// </summary>
	private static C1.Framework.ImageAlignment AdjustImageVerticalAlignment(C1.Framework.ImageAlignment v, C1.Framework.Alignment ha)
	{
		switch (ha)
		{
			case C1.Framework.Alignment.Near:
				switch (v)
				{
					case C1.Framework.ImageAlignment.LeftCenter:
					case C1.Framework.ImageAlignment.LeftBottom:
						return C1.Framework.ImageAlignment.LeftTop;
					case C1.Framework.ImageAlignment.CenterCenter:
					case C1.Framework.ImageAlignment.CenterBottom:
						return C1.Framework.ImageAlignment.CenterTop;
					case C1.Framework.ImageAlignment.RightCenter:
					case C1.Framework.ImageAlignment.RightBottom:
						return C1.Framework.ImageAlignment.RightTop;
				}
				break;
			case C1.Framework.Alignment.Center:
				switch (v)
				{
					case C1.Framework.ImageAlignment.LeftTop:
					case C1.Framework.ImageAlignment.LeftBottom:
						return C1.Framework.ImageAlignment.LeftCenter;
					case C1.Framework.ImageAlignment.CenterTop:
					case C1.Framework.ImageAlignment.CenterBottom:
						return C1.Framework.ImageAlignment.CenterCenter;
					case C1.Framework.ImageAlignment.RightTop:
					case C1.Framework.ImageAlignment.RightBottom:
						return C1.Framework.ImageAlignment.RightCenter;
				}
				break;
			case C1.Framework.Alignment.Far:
				switch (v)
				{
					case C1.Framework.ImageAlignment.LeftTop:
					case C1.Framework.ImageAlignment.LeftCenter:
						return C1.Framework.ImageAlignment.LeftBottom;
					case C1.Framework.ImageAlignment.CenterTop:
					case C1.Framework.ImageAlignment.CenterCenter:
						return C1.Framework.ImageAlignment.CenterBottom;
					case C1.Framework.ImageAlignment.RightTop:
					case C1.Framework.ImageAlignment.RightCenter:
						return C1.Framework.ImageAlignment.RightBottom;
				}
				break;
		}

		return v;
	}

	/// <summary>
	/// Null or empty text does nothing. fontsize is passed through to ApplyProperty, where a
	/// positive value turns percent widths into absolute ones.
	/// </summary>
	public void ParseStyleSheet(string style, float fontsize = -1)
	{
		if (style == null || style.Length == 0)
		{
			return;
		}

		// Comments are removed first, so braces or colons inside them cannot be taken as rule
		// syntax.
		style = commentRegex.Replace(style, string.Empty);

		// Imports are loaded before this sheet's own rules, so rules here are merged later and
		// overwrite imported values for the same tag and property.
		if (style.IndexOf("@import") > -1)
		{
			MatchCollection mc = importRegex.Matches(style);
			foreach (Match m in mc)
			{
				string uri = m.Groups[1].Value;
				LoadImport(uri);
			}
		}

		var count = 0;

		// Each pass reads one rule: the selector list up to '{', then the declarations up to the
		// next '}'. It stops at the first unmatched brace.
		for (; count < style.Length;)
		{
			int open = style.IndexOf('{', count);
			if (open < 0)
			{
				break;
			}

			// Selectors are split on commas only, so "div p" is stored as one key of that whole
			// text. FindTagStyle's suffix match handles lookups for such keys.
			string[] tags = style.Substring(count, open - count).Split(',');

			for (var i = 0; i < tags.Length; i++)
			{
				tags[i] = tags[i].Trim().ToLower();
			}

			count = open + 1;
			open = style.IndexOf('}', count);

			if (open < 0)
			{
				break;
			}

			Hashtable values = ParseInlineStyle(style.Substring(count, open - count), fontsize);

			foreach (string tag in tags)
			{
				Hashtable t = tagStyles[tag] as Hashtable;
				if (t == null)
				{
					// A new tag gets its own copy, so tags from one selector list do not share a
					// table that later rules would mutate for all of them.
					tagStyles[tag] = (Hashtable)values.Clone();
				}
				else
				{
					// An existing tag table is merged key by key. Declarations from this rule
					// replace earlier values and leave other keys in place.
					foreach (object key in values.Keys)
					{
						t[key] = values[key];
					}
				}
			}

			count = open + 1;
		}
	}

	/// <summary>
	/// Loads a stylesheet relative to baseUri and merges it like inline sheet text. Percent widths
	/// in imported sheets get no font size (fontsize -1).
	/// </summary>
	public void LoadImport(string file)
	{
		if (importsInProgress.ContainsKey(file))
		{
			return;
		}

		importsInProgress[file] = true;
		try
		{
			string style = ContentLoader.LoadTextRelative(baseUri, file, restrictDirectory);
			ParseStyleSheet(style, -1);
		}
		catch (Exception)
		{
		}
		finally
		{
			// The mark is removed in finally, so a later, separate import of the same file still
			// runs.
			importsInProgress.Remove(file);
		}

	}

	/// <summary>
	/// Parses "name: value; ..." text into a fresh case-insensitive property table. Text without a
	/// colon gives an empty table.
	/// </summary>
	public static Hashtable ParseInlineStyle(string css, float fontsize = -1)
	{
		Hashtable result = new Hashtable(StringComparer.InvariantCultureIgnoreCase);

		// HTML-escaped quotes are turned back into quote characters so that quoted values, such as
		// font names, can be unwrapped below.
		css = css.Replace("&quot;", "\"").Replace("&apos;", "'");

		var count = 0;
		for (; count < css.Length;)
		{
			int colon = css.IndexOf(':', count);
			if (colon < 0)
			{
				break;
			}

			// A last declaration without a trailing semicolon runs to the end of the text.
			int semi = css.IndexOf(';', colon);

			if (semi < 0)
			{
				semi = css.Length;
			}

			string attr = css.Substring(count, colon - count).Trim().ToLower();
			string val = css.Substring(colon + 1, semi - colon - 1).Trim();

			// Strips one pair of matching outer quotes; for example "'Times New Roman'" becomes
			// "Times New Roman". A single quote character alone is left as is.
			if (val.Length > 1
				   && ((val[0] == '"') || (val[0] == '\''))
				   && (val[0] == val[val.Length - 1]))
			{
				val = val.Substring(1, val.Length - 2).Trim();
			}

			ApplyProperty(result, attr, val, fontsize);

			count = semi + 1;
		}

		return result;
	}

	/// <summary>
	/// Unknown property names fall through the switch and are ignored. Most parsers return null for
	/// unrecognised values, and those cases break before storing, so an earlier good value in h is
	/// kept.
	/// </summary>
	private static void ApplyProperty(Hashtable h, string attr, string val, float fontsize = -1)
	{
		switch (attr)
		{
			case "font":
				ParseFontShorthand(h, val);
				break;
			case "font-family":
				h[HtmlStyleProperty.FontFamily] = ParseFontFamily(val);
				break;
			case "font-size":
				// Stores the size as text, for example "12px" from "12px/1.5" or "18" from
				// "large". The conversion to points happens in ApplyStyleProperties.
				string fs = ParseFontSizeValue(val);
				if (string.IsNullOrEmpty(fs))
				{
					break;
				}

				h[HtmlStyleProperty.FontSize] = fs;
				break;
			case "font-style":
				h[HtmlStyleProperty.Italic] = ParseItalic(val);
				break;
			case "font-weight":
				h[HtmlStyleProperty.Bold] = ParseBold(val);
				break;
			case "text-decoration":
				if (HasUnderline(val))
				{
					h[HtmlStyleProperty.Underline] = true;
				}

				if (HasLineThrough(val))
				{
					h[HtmlStyleProperty.Strikeout] = true;
				}

				// "none" clears both flags, even ones set earlier in the same table.
				if (IsNone(val))
				{
					h[HtmlStyleProperty.Underline] = h[HtmlStyleProperty.Strikeout] = false;
				}

				break;
			case "color":
				Brush colorBrush;
				// hsl text goes to the HSL parser directly; everything else goes through
				// ParseBrush, which also handles names, hex and rgb().
				if (val.ToLower().StartsWith("hsl"))
				{
					colorBrush = ParseHslBrush(val);
				}
				else
				{
					colorBrush = ParseBrush(val);
				}

				if (colorBrush == null)
				{
					break;
				}

				h[HtmlStyleProperty.ForeColor] = colorBrush;
				break;
			case "background":
			case "background-color":

				Brush backgroundBrush = ParseBrush(val);

				if (backgroundBrush == null)
				{
					break;
				}

				h[HtmlStyleProperty.BackColor] = backgroundBrush;
				break;
			case "text-align":

				object o = ParseHorizontalAlignment(val);

				if (o == null)
				{
					break;
				}

				h[HtmlStyleProperty.TextAlign] = o;
				break;
			case "vertical-align":

				o = ParseVerticalAlignment(val);

				if (o == null)
				{
					break;
				}

				h[HtmlStyleProperty.VerticalAlign] = o;
				break;
			case "white-space":
				h[HtmlStyleProperty.WordWrap] = ParseWordWrap(val);
				break;
			case "word-wrap":
			case "word-break":

				h[HtmlStyleProperty.WordBreak] = ParseWordBreak(val);
				break;
			case "margin-left":
			case "margin-top":
			case "margin":
			case "margin-right":
			case "margin-bottom":

				// Margin sides build on the margin already in this table, so "margin: 10px;
				// margin-left: 5px" gives 10 on all sides and then 5 on the left.
				object o1 = h[HtmlStyleProperty.Margin];

				if (o1 == null)
				{
					o1 = C1.Framework.Thickness.Empty;
				}

				h[HtmlStyleProperty.Margin] = ParseThickness(attr, val, o1);
				break;
			case "padding-top":
			case "padding-bottom":
			case "padding-left":
			case "padding-right":
			case "padding":

				o1 = h[HtmlStyleProperty.Padding];

				if (o1 == null)
				{
					o1 = new C1.Framework.Thickness(0);
				}

				h[HtmlStyleProperty.Padding] = ParseThickness(attr, val, o1);
				break;
			case "border-left":
			case "border-top":
			case "border":
			case "border-right":
			case "border-bottom":

				o1 = h[HtmlStyleProperty.Border];

				if (o1 == null)
				{
					o1 = new C1.Framework.Thickness(0);
				}

				// A border shorthand sets both the width and, if a color word is present, the
				// border color, from the same text.
				h[HtmlStyleProperty.Border] = ParseThickness(attr, val, o1);

				Brush borderBrush = ParseBorderBrush(val);

				if (borderBrush == null)
				{
					break;
				}

				h[HtmlStyleProperty.BorderColor] = borderBrush;

				break;
			case "border-top-width":
			case "border-width":
			case "border-left-width":
			case "border-right-width":
			case "border-bottom-width":

				// Unlike the shorthand cases, there is no empty default here; ParseThickness
				// treats a null as a new Thickness.
				Object ob = h[HtmlStyleProperty.Border];

				h[HtmlStyleProperty.Border] = ParseThickness(attr, val, ob);

				break;
			case "border-top-color":
			case "border-color":
			case "border-left-color":
			case "border-right-color":
			case "border-bottom-color":

				Brush bb = ParseBorderBrush(val);

				if (bb == null)
				{
					break;
				}

				h[HtmlStyleProperty.BorderColor] = bb;
				break;
			case "text-indent":
				h[HtmlStyleProperty.TextIndent] = ParseLength(val);
				break;
			case "width":

				if (val == "auto")
				{
					break;
				}

				int per;
				// With a positive fontsize, a whole-number percent width is scaled from it; "50%"
				// with fontsize 200 gives 100. Otherwise the usual pixel parse is used.
				if (fontsize > 0 && val.EndsWith("%") && int.TryParse(val.Split('%')[0], out per))
				{
					h[HtmlStyleProperty.Width] = (int)Math.Round(fontsize * per / 100f);
				}

				else
				{
					h[HtmlStyleProperty.Width] = ParseLength(val);
				}

				break;
			case "height":
				if (val == "auto")
				{
					break;
				}

				h[HtmlStyleProperty.Height] = ParseLength(val);

				break;
			case "cursor":

				Cursor c = ParseCursor(val);

				if (c == null)
				{
					break;
				}

				h[HtmlStyleProperty.Cursor] = c;
				break;
			case "line-height":
				if (val == "auto")
				{
					break;
				}

				h[HtmlStyleProperty.LineSpacing] = ParseLength(val);
				break;
			case "page-break-before":
				// Only the exact word "always" sets a break; any other value leaves the table
				// unchanged.
				if (val != "always")
				{
					break;
				}

				h[HtmlStyleProperty.PageBreakBefore] = true;
				break;
			case "page-break-after":
				if (val != "always")
				{
					break;
				}

				h[HtmlStyleProperty.PageBreakAfter] = true;
				break;
			case "direction":
				// Compared in lower case, so "RTL" also works; any other value stores nothing.
				if (val.ToLower() == "rtl")
				{
					h[HtmlStyleProperty.RightToLeft] = true;
				}
				else if (val.ToLower() == "ltr")
				{
					h[HtmlStyleProperty.RightToLeft] = false;
				}

				break;
			case "float":
				// float is reused as an alignment hint. Horizontal words set TextAlign and
				// vertical words set VerticalAlign; other values are ignored.
				if (val == "left" || val == "center" || val == "right")
				{
					h[HtmlStyleProperty.TextAlign] = ParseHorizontalAlignment(val);
				}
				else if (val == "top" || val == "middle" || val == "bottom")
				{
					h[HtmlStyleProperty.VerticalAlign] = ParseVerticalAlignment(val);
				}

				break;
			case "display":
				if (val == "block")
				{
					h[HtmlStyleProperty.DisplayBlock] = true;
				}
				else if (val == "inline")
				{
					h[HtmlStyleProperty.DisplayBlock] = false;
				}

				break;
			case "border-collapse":
				h[HtmlStyleProperty.BorderCollapse] = ParseBorderCollapse(val);
				break;
			case "letter-spacing":
				if (val == "inherit")
				{
					h[HtmlStyleProperty.LetterSpacing] = null;
				}
				else
				{
					// "normal" is stored as 0 and other values as pixel lengths.
					h[HtmlStyleProperty.LetterSpacing] = val == "normal" ? 0 : ParseLength(val);
				}

				break;
		}
	}

	/// <summary>
	/// Reads tokens left to right. The first font-style word sets Italic and the first weight word
	/// sets Bold, so in "normal normal" the second "normal" falls through to the weight table. A
	/// token starting with a digit is a numeric weight if it is a plain integer ("700" sets Bold).
	/// Otherwise it is the size, and the text after it becomes the family: "italic bold 12px/14px
	/// Arial, sans-serif" gives Italic, Bold, size "12px" and family "Arial".
	/// </summary>
	private static void ParseFontShorthand(Hashtable h, string sv)
	{
		bool foundStyle = false;
		bool foundWeight = false;

		foreach (string v in sv.Split(new char[] { ' ', '\t', '\n', '\r' }))
		{

			if (v.Length < 1
				   || string.Compare(v, "small-caps", true) == 0)
			{
				continue;
			}

			object o = fontStyles[v];
			if (o != null && !foundStyle)
			{
				h[HtmlStyleProperty.Italic] = (bool)o;
				foundStyle = true;
			}
			else
			{
				o = fontWeights[v];
				if (o != null && !foundWeight)
				{
					h[HtmlStyleProperty.Bold] = (bool)o;
					foundWeight = true;
				}
				else if (char.IsDigit(v[0]))
				{
					double d = 0;
					if (double.TryParse(v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out d))
					{
						h[HtmlStyleProperty.Bold] = d >= 700;
						foundWeight = true;
					}
					else
					{
						string fs = ParseFontSizeValue(v);

						if (!string.IsNullOrEmpty(fs))
						{
							h[HtmlStyleProperty.FontSize] = fs;
						}

						// The family is taken from the remaining original text, so family names
						// with spaces stay whole.
						int i = sv.IndexOf(v);
						sv = sv.Substring(i + v.Length);
						h[HtmlStyleProperty.FontFamily] = ParseFontFamily(sv.Trim());
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// In shorthand such as "1px solid red", lengths, width keywords and style words are skipped
	/// and the first other token is parsed as the color. A "none" style gives a transparent brush,
	/// and only widths and styles give null.
	/// </summary>
	private static Brush ParseBorderBrush(string sv)
	{
		if (sv.IndexOf(' ') > -1)
		{
			foreach (string x in sv.Split(' '))
			{
				if (borderStyles.Contains(x))
				{
					if (x == "none")
					{
						return Brushes.Transparent;
					}
					continue;
				}

				if (borderWidths.Contains(x))
				{
					continue;
				}

				if (x.Length > 0 && char.IsDigit(x,0))
				{
					continue;
				}

				return ParseBrush(x);
			}
			return null;
		}
		else
		{
			return ParseBrush(sv);
		}
	}

	/// <summary>
	/// Builds on the existing thickness o, or on a new one when o is null. A named side changes
	/// only that side; other attribute names set all four sides.
	/// </summary>
	internal static C1.Framework.Thickness ParseThickness(string attr, string sv, object o)
	{
		C1.Framework.Thickness n = o == null ? new C1.Framework.Thickness() : (C1.Framework.Thickness)o;

		string[] arr = sv.Split(' ');
		int c = 0;
		// c counts the tokens that start with a digit. A shorthand counts as pure lengths only
		// when every token does.
		foreach (string x in arr)
		{
			if (x.Length > 0 && char.IsDigit(x,0))
			{
				++c;
			}
		}

		int alternate = 0;
		if (!sv.Equals("none"))
		{
			//px, pt, mm, cm, in and em
			if (attr.IndexOf("border") > -1 && c != arr.Length)
			{
				if (sv.IndexOf(' ') > -1)
				{
					foreach (string x in arr)
					{
						if (x.Length > 0 && char.IsDigit(x,0))
						{
							sv = x;
							break;
						}

						if (borderWidths.Contains(x))
						{
							sv = (string)borderWidths[x];
							break;
						}
					}
				}

				if (sv.Length == 0 || !char.IsDigit(sv,0))
				{
					if (borderWidths.Contains(sv))
					{
						return new C1.Framework.Thickness(int.Parse((string)borderWidths[sv]));
					}
					else
					{
						return n;
					}
				}
			}

			if (sv.IndexOf(' ') > -1)
			{
				// Space-separated lengths follow the CSS top-right-bottom-left order; "10px 20px"
				// gives top and bottom 10 and left and right 20. A side that does not parse falls
				// back to the side it copies in CSS.
				if (c == arr.Length)
				{
					//top right bottom left
					int totalLength = arr.Length;

					switch (totalLength)
					{
						case 1:
							n = new C1.Framework.Thickness(HtmlStyleConverter.ParseLengthOrDefault(arr[0], 0));
							break;
						case 2:
							n.Top = n.Bottom = HtmlStyleConverter.ParseLengthOrDefault(arr[0], 0);
							n.Right = n.Left = HtmlStyleConverter.ParseLengthOrDefault(arr[1], (int)n.Top);
							break;
						case 3:
							n.Top = HtmlStyleConverter.ParseLengthOrDefault(arr[0], 0);
							n.Right = n.Left = HtmlStyleConverter.ParseLengthOrDefault(arr[1], (int)n.Top);
							n.Bottom = HtmlStyleConverter.ParseLengthOrDefault(arr[2], (int)n.Top);
							break;
						case 4:
							n.Top = HtmlStyleConverter.ParseLengthOrDefault(arr[0], 0);
							n.Right = HtmlStyleConverter.ParseLengthOrDefault(arr[1], (int)n.Top);
							n.Bottom = HtmlStyleConverter.ParseLengthOrDefault(arr[2], (int)n.Top);
							n.Left = HtmlStyleConverter.ParseLengthOrDefault(arr[3], (int)n.Right);
							break;
					}

					return n;
				}
			}

			// "none" skips this, so it sets the chosen side or sides to 0.
			alternate = HtmlStyleConverter.ParseLength(sv);
		}

		// The side is found by substring, tested in order left, top, right, bottom, so
		// "border-top-width" sets Top.
		if (attr.IndexOf("left") > -1)
		{
			n.Left = alternate;
		}
		else if (attr.IndexOf("top") > -1)
		{
			n.Top = alternate;
		}
		else if (attr.IndexOf("right") > -1)
		{
			n.Right = alternate;
		}
		else if (attr.IndexOf("bottom") > -1)
		{
			n.Bottom = alternate;
		}
		else
		{
			n = new C1.Framework.Thickness(alternate);
		}

		return n;
	}

	/// <summary>
	/// Returns a boxed Alignment, or null for an unknown word so callers can skip the value.
	/// </summary>
	internal static object ParseHorizontalAlignment(string v)
	{
		return horizontalAlignments[v];
	}

	internal static object ParseVerticalAlignment(string v)
	{
		return verticalAlignments[v];
	}

	/// <summary>
	/// Keeps only the first family in a fallback list and drops every quote character; "'Segoe UI',
	/// Arial" gives "Segoe UI".
	/// </summary>
	internal static string ParseFontFamily(string v)
	{
		int comma = v.IndexOf(',');
		if (comma > -1)
		{
			v = v.Substring(0, comma);
		}

		comma = v.IndexOfAny(new[] { '"', '\'' });
		if (comma > -1)
		{
			v = v.Replace("\"", string.Empty).Replace("'", string.Empty);
		}

		return v.Trim();
	}

	/// <summary>
	/// Keyword sizes come straight from namedFontSizes. Otherwise it reads an optional leading sign
	/// and the digits after it. A signed value is relative to size 3, and the result is clamped to
	/// 1–7 and looked up in htmlFontSizes: "+2" gives 5, which is 18pt, and "10" clamps to 7, which
	/// is 36pt.
	/// </summary>
	private static float GetHtmlFontSize(string sz)
	{
		object value = namedFontSizes[sz];
		if (value != null)
		{
			return (float)value;
		}

		char sign = ' ';
		int num = 0;

		for (int i = 0; i < sz.Length; ++i)
		{
			char ch = sz[i];
			if (char.IsDigit(ch))
			{
				num = num * 10 + (ch - (int)('0'));
			}
			else if (i == 0 && (ch == '+' || ch == '-'))
			{
				sign = ch;
			}
			else
			{
				break;
			}
		}

		if (sign == '+')
		{
			num = 3 + num;
		}
		else if (sign == '-')
		{
			num = 3 - num;
		}

		if (num < 1)
		{
			num = 1;
		}
		else if (num > 7)
		{
			num = 7;
		}

		return (float)htmlFontSizes[num];
	}

	/// <summary>
	/// Scales an HTML size against the current font and clamps it to 4–48 points; -1 means no size
	/// was given. For example, "3" gives 12, and with a 9pt font that becomes 12*9/12+3 = 12.
	/// </summary>
	internal static float ResolveFontSize(string sz, C1.Framework.Style style, C1.Framework.Element e)
	{
		if (sz == null || sz.Length == 0)
		{
			return -1;
		}

		float num = GetHtmlFontSize(sz);

		Font font = null;
		if (style != null)
		{
			font = style.Font;
		}

		if (font == null)
		{
			font = C1.Framework.Element.GetFont(e);
		}

		// The current font is the style's font when set, otherwise the element's font.
		num = (num * font.Size / 12) + 3;
		num = Math.Max(4, Math.Min(48, num));

		return num;
	}

	/// <summary>
	/// Turns a CSS font-size value into the text stored in the table. A keyword becomes its point
	/// number as text, anything after a '/' (line height) is cut, and "inherit" becomes empty so
	/// the caller stores nothing.
	/// </summary>
	private static string ParseFontSizeValue(string sz)
	{
		object value = namedFontSizes[sz];

		if (value != null)
		{
			return value.ToString();
		}

		int slash = sz.IndexOf('/');
		if (slash > -1)
		{
			sz = sz.Substring(0, slash);
		}
		if (sz.Equals("inherit"))
		{
			return string.Empty;
		}
		else
		{
			return sz;
		}
	}

	/// <summary>
	/// Numeric weights are judged by their first digit, so "700" and "900" count as bold and "600"
	/// does not.
	/// </summary>
	private static bool ParseBold(string sv)
	{
		if (HtmlStyleConverter.EqualsIgnoreCase(sv, "bold")
				   || HtmlStyleConverter.EqualsIgnoreCase(sv, "bolder")
				   || (sv.Length > 0 && char.IsDigit(sv,0) && sv[0] >= '7'))
		{
			return true;
		}

		return false;
	}

	private static bool ParseItalic(string sv)
	{
		return (HtmlStyleConverter.EqualsIgnoreCase(sv, "italic") || HtmlStyleConverter.EqualsIgnoreCase(sv, "oblique"));
	}

	private static bool HasUnderline(string sv)
	{
		return sv.IndexOf("underline", StringComparison.OrdinalIgnoreCase) > -1;
	}

	private static bool HasLineThrough(string sv)
	{
		return sv.IndexOf("line-through", System.StringComparison.OrdinalIgnoreCase) > -1;
	}

	private static bool IsNone(string sv)
	{
		return sv.Equals("none", StringComparison.OrdinalIgnoreCase);
	}

	private static bool ParseWordWrap(string sv)
	{
		// Only "pre" and "nowrap" turn wrapping off; every other value, including unknown ones,
		// turns it on.
		return (HtmlStyleConverter.EqualsIgnoreCase(sv, "pre") || HtmlStyleConverter.EqualsIgnoreCase(sv, "nowrap")) ? false : true;
	}

	private static object ParseWordBreak(string sv)
	{
		return wordBreakModes[sv];
	}

	/// <summary>
	/// Reads the body's leftmargin, topmargin, rightmargin and bottommargin attributes from table
	/// as lengths. Missing attributes leave those sides of m as they were.
	/// </summary>
	internal static C1.Framework.Thickness ApplyBodyMargins(Hashtable table, C1.Framework.Thickness m)
	{
		string v = (string)table["leftmargin"];
		if (v != null)
		{
			m.Left = ParseLength(v);
		}
		v = (string)table["topmargin"];
		if (v != null)
		{
			m.Top = ParseLength(v);
		}
		v = (string)table["rightmargin"];
		if (v != null)
		{
			m.Right = ParseLength(v);
		}
		v = (string)table["bottommargin"];
		if (v != null)
		{
			m.Bottom = ParseLength(v);
		}
		return m;
	}

	internal static object ParseBorderCollapse(string sv)
	{
		return borderCollapseModes[sv];
	}

	/// <summary>
	/// Going by the call in ParseHslBrush, sv is the hue in degrees, l the saturation and b the
	/// lightness, both as fractions. Saturation and lightness are clamped to 0–1, and zero
	/// saturation returns an opaque grey of lightness*255. Tracing hsl(0,100%,50%): temp2 is 1 and
	/// temp1 is 0, and the three HueToRgb calls give 1, 0 and 0, which is opaque red.
	/// </summary>
	public static Color ColorFromHsl(float sv, float l, float b, float a)
	{
		b = Math.Max(0, Math.Min(1, b));
		l = Math.Max(0, Math.Min(1, l));

		if (l == 0)
		{
			int r = (byte)(255 * b);
			return Color.FromArgb(255, r, r, r);
		}

		a = Math.Max(0, Math.Min(1, a));
		// Hue is brought into 0–1 turns. Values past 360 are wrapped later, inside HueToRgb.
		sv = Math.Max(0, sv / 360);

		float temp2 = b < 0.5f
			? b * (1f + l)
			: (b + l) - (b * l);
		float temp1 = 2f * b - temp2;

		return Color.FromArgb(
			(int)(255 * a),
			(int)(255 * HueToRgb(temp1, temp2, sv + (1.0F / 3))),
			(int)(255 * HueToRgb(temp1, temp2, sv)),
			(int)(255 * HueToRgb(temp1, temp2, sv - (1.0F / 3))));
	}

	/// <summary>
	/// Evaluates one color channel from its hue offset vh. It first wraps vh into 0–1, then ramps
	/// up over the first sixth, holds v2 until half, ramps down until two thirds and holds v1 after
	/// that.
	/// </summary>
	private static float HueToRgb(float v1, float v2, float vh)
	{
		vh = (vh + 1.0f) % 1.0f;
		if (vh < 0f)
		{
			vh += 1.0f;
		}

		if ((6f * vh) < 1)
		{
			return v1 + (v2 - v1) * 6.0f * vh;
		}
		if ((2.0f * vh) < 1.0f)
		{
			return v2;
		}

		if ((3.0f * vh) < 2.0f)
		{
			return v1 + (v2 - v1) * ((2.0f / 3.0f) - vh) * 6.0f;
		}

		return v1;
	}

	/// <summary>
	/// Splits "hsl(h, s%, l%[, a])" on parentheses and commas. Whole numbers are needed for all
	/// three parts, and percent signs are trimmed.
	/// </summary>
	internal static Brush ParseHslBrush(string sv)
	{
		var arr = sv.Split('(', ',', ')');
		int h;

		if (arr.Length >= 4
			   && int.TryParse(arr[1].Trim(), out h)
			   && int.TryParse(arr[2].Trim(new[] { ' ', '%' }), out int s)
			   && int.TryParse(arr[3].Trim(new[] { ' ', '%' }), out int l))
		{
			// A missing or unreadable alpha falls back to fully opaque.
			if (!float.TryParse(arr[4].Trim(), out float a))
			{
				a = 1;
			}

			return new SolidBrush(ColorFromHsl(h, s / 100f, l / 100f, a));
		}

		return null;
	}

	/// <summary>
	/// Returns null for empty text, for "none" and for length-like tokens that start with a digit
	/// and end in a letter, such as "2px". Every conversion error is caught, and null is returned.
	/// </summary>
	internal static Brush ParseBrush(string sv)
	{
		if (sv != null && sv.Length > 0 && sv != "none" && !(char.IsDigit(sv,0) && char.IsLetter(sv,sv.Length - 1)))
		{
			// "grey" is handled here; "gray" is left to the ColorConverter.
			if (EqualsIgnoreCase(sv, "grey"))
			{
				return Brushes.Gray;
			}
			else if (EqualsIgnoreCase(sv, "darker"))
			{
				return darkerBrush ?? (darkerBrush = new SolidBrush(System.Drawing.Color.FromArgb(80, System.Drawing.Color.Black)));
			}
			else if (EqualsIgnoreCase(sv, "lighter"))
			{
				return lighterBrush ?? (lighterBrush = new SolidBrush(System.Drawing.Color.FromArgb(80, System.Drawing.Color.White)));
			}
			else if (sv.StartsWith("rgb(", StringComparison.InvariantCultureIgnoreCase) && sv.EndsWith(")"))
			{
				// Only the text inside rgb( ) is handed to the ColorConverter.
				sv = sv.Substring(4, sv.Length - 5);
				try
				{
					Color c = (Color)colorConverter.ConvertFromInvariantString(sv);
					return new SolidBrush(c);
				}
				catch
				{
					/* ignored */
				}
			}
			else if (sv.StartsWith("hsl(", StringComparison.InvariantCultureIgnoreCase) && sv.EndsWith(")"))
			{
				try
				{
					return ParseHslBrush(sv);
				}
				catch
				{
					/* ignored */
				}
			}
			else if (sv.Length == 4 && sv[0] == '#')
			{
				// Three-digit hex is expanded by doubling each digit, so "#abc" becomes "#aabbcc"
				// before conversion.
				sv = string.Format("#{0}{0}{1}{1}{2}{2}", sv[1], sv[2], sv[3]);
			}

			try
			{
				// Named and hex colors are resolved by the ColorConverter with invariant culture.
				Color c = (Color)colorConverter.ConvertFromInvariantString(sv);
				return new SolidBrush(c);
			}
			catch
			{
				/* ignored */
			}
		}

		return null;
	}

	/// <summary>
	/// Unknown names give null, which ApplyProperty treats as "no cursor".
	/// </summary>
	public static Cursor ParseCursor(string sv)
	{
		return cursorNames[sv] as Cursor;
	}

	/// <summary>
	/// A value that cannot be parsed gives -1.
	/// </summary>
	public static int ParseLength(string sv)
	{
		return ParseLengthOrDefault(sv, -1);
	}

	/// <summary>
	/// Only the first space-separated token is read, so "10px 20px" gives 10. Empty text, "auto" or
	/// any parse exception gives def.
	/// </summary>
	public static int ParseLengthOrDefault(string sv, int def)
	{
		if (sv != null)
		{
			if (sv.Length > 0 && sv != "auto")
			{
				int i = sv.IndexOf(' ');
				if (i > 0)
				{
					sv = sv.Substring(0, i);
				}
				try
				{
					CssLength len = CssLength.Parse(sv, System.Globalization.CultureInfo.InvariantCulture);
					return HtmlStyleConverter.ToPixels(len, def);
				}
				catch
				{
					/* ignored */
				}
			}
		}
		return def;
	}

	/// <summary>
	/// Like ParseLengthOrDefault, but it converts to points. def is the base for percentages only;
	/// failure gives -1, not def.
	/// </summary>
	public static float ParsePointSize(string sv, float def)
	{
		if (sv != null)
		{
			if (sv.Length > 0)
			{
				try
				{
					int i = sv.IndexOf(' ');
					if (i > 0)
					{
						sv = sv.Substring(0, i);
					}
					CssLength len = CssLength.Parse(sv, System.Globalization.CultureInfo.InvariantCulture);

					return HtmlStyleConverter.ToPoints(len, def);
				}
				catch
				{
					/* ignored */
				}
			}
		}

		return -1f;
	}

	/// <summary>
	/// Converts a length to points at 72 per inch. "2.54cm" gives 72 and 16 pixels give 12. Em and
	/// ex use a fixed 10 points per unit, percent is taken of def, and an unlisted unit returns its
	/// number as is.
	/// </summary>
	private static float ToPoints(CssLength len, float def)
	{
		switch (len.Unit)
		{
			case NumericKeyCode.Point2:
				return (float)len.Value;

			case NumericKeyCode.Inch2:
				return (float)(len.Value * 72);

			case NumericKeyCode.Centimeter:
				return (float)(len.Value * 72 / 2.54f);

			case NumericKeyCode.Millimeter2:
				return (float)(len.Value * 72 / 25.4f);

			case NumericKeyCode.Pica:
				return (float)(len.Value * 72 / 12);

			case NumericKeyCode.Em:
				return (float)(len.Value * 10);

			case NumericKeyCode.Ex:
				return (float)(len.Value * 10);

			case NumericKeyCode.Pixel2:
				return (float)(len.Value * 72 / 96);

			case NumericKeyCode.Percent2:
				return (float)(len.Value * def / 100);
		}

		return (float)len.Value;
	}

	/// <summary>
	/// Pixel values are truncated and returned directly. A percent with def -1 gives -1; with
	/// another def it is taken of def through points, so "50%" with def 96 gives 72, then 36pt,
	/// then 48. Other units go through points and are rounded to whole pixels, so 12pt gives 16.
	/// </summary>
	private static int ToPixels(CssLength len, int def)
	{
		switch (len.Unit)
		{
			case NumericKeyCode.Pixel2:
				return (int)len.Value;

			case NumericKeyCode.Percent2:
				if (def != -1)
				{
					break;
				}

				return def;
		}
		float num = ToPoints(len, def * 72 / 96);
		return (int)(num * 96 / 72 + 0.5f);
	}

	/// <summary>
	/// Sets or clears one style flag. The same font object is returned when the flag is already in
	/// the requested state, so no new Font is built needlessly.
	/// </summary>
	private static Font SetFontStyle(Font font, FontStyle style, bool value)
	{
		FontStyle value2 = value ? (font.Style | style) : ((FontStyle)((int)font.Style & ~(int)style));
		if (value2 == font.Style)
		{
			return font;
		}

		return new Font(font, value2);
	}

	private static bool EqualsIgnoreCase(string a, string b)
	{
		// Strings of different lengths cannot be equal, so this skips the culture comparison for
		// them. a must not be null.
		if (a.Length != b.Length)
		{
			return false;
		}
		return string.Compare(a, b, true) == 0;
	}
}
