using System;
using System.Collections.Generic;
using System.Drawing;

namespace MivoVia
{
	/// <summary>
	/// The CSS keywords by name (<see cref="eCSSKeyword"/>): a keyword's name is its member name in
	/// lower case with "_" written as "-" ("_moz_center" is "-moz-center", "Line_through" is
	/// "line-through"). Names compare without regard to case.
	/// </summary>
	internal static class CSSKeywords
	{
		private static readonly Dictionary<string, eCSSKeyword> s_byName = BuildTable();

		private static Dictionary<string, eCSSKeyword> BuildTable()
		{
			var table = new Dictionary<string, eCSSKeyword>(StringComparer.OrdinalIgnoreCase);
			foreach (eCSSKeyword keyword in Enum.GetValues(typeof(eCSSKeyword)))
			{
				if (keyword != eCSSKeyword.Unknown && keyword != eCSSKeyword.Count)
					table[GetStringValue(keyword)] = keyword;
			}
			return table;
		}

		/// <summary>The keyword of a name, or Unknown.</summary>
		public static eCSSKeyword LookupKeyword(string name)
		{
			eCSSKeyword keyword;
			if (name != null && s_byName.TryGetValue(name, out keyword))
				return keyword;
			return eCSSKeyword.Unknown;
		}

		public static string GetStringValue(eCSSKeyword keyword)
		{
			return keyword.ToString().ToLowerInvariant().Replace('_', '-');
		}
	}

	/// <summary>
	/// The CSS properties by name (<see cref="eCSSProperty"/>) and the keyword tables of the
	/// properties whose values are keywords. A property's name is its member name in lower case with
	/// "_" written as "-", except the corner radii, which are named as in the comments of
	/// <see cref="eCSSProperty"/>. A keyword table is a flat list of (keyword, value) pairs ending
	/// with -1 (see CSSParser.SearchKeywordTable).
	/// </summary>
	internal static class CSSProps
	{
		private static readonly Dictionary<string, eCSSProperty> s_byName = BuildTable();

		private static Dictionary<string, eCSSProperty> BuildTable()
		{
			var table = new Dictionary<string, eCSSProperty>(StringComparer.OrdinalIgnoreCase);
			foreach (eCSSProperty property in Enum.GetValues(typeof(eCSSProperty)))
			{
				if (property != eCSSProperty.Unknown && property != eCSSProperty.Count)
					table[GetStringValue(property)] = property;
			}
			return table;
		}

		/// <summary>The property of a name, or Unknown.</summary>
		public static eCSSProperty LookupProperty(string name)
		{
			eCSSProperty property;
			if (name != null && s_byName.TryGetValue(name.Trim(), out property))
				return property;
			return eCSSProperty.Unknown;
		}

		/// <summary>The name of a property as written in a declaration.</summary>
		public static string GetStringValue(eCSSProperty property)
		{
			switch (property)
			{
				case eCSSProperty.border_radius_topLeft: return "border-top-left-radius";
				case eCSSProperty.border_radius_topRight: return "border-top-right-radius";
				case eCSSProperty.border_radius_bottomLeft: return "border-bottom-left-radius";
				case eCSSProperty.border_radius_bottomRight: return "border-bottom-right-radius";
				case eCSSProperty.outline_radius: return "-moz-outline-radius";
				case eCSSProperty.outline_radius_topLeft: return "-moz-outline-radius-topleft";
				case eCSSProperty.outline_radius_topRight: return "-moz-outline-radius-topright";
				case eCSSProperty.outline_radius_bottomLeft: return "-moz-outline-radius-bottomleft";
				case eCSSProperty.outline_radius_bottomRight: return "-moz-outline-radius-bottomright";
			}
			return property.ToString().ToLowerInvariant().Replace('_', '-');
		}

		/// <summary>
		/// The keyword that stands for an enumerated value of a property (its table's first keyword
		/// with that value), or an empty string when the property has no table or the value no
		/// keyword.
		/// </summary>
		public static string LookupPropertyValue(eCSSProperty property, int value)
		{
			int[] table;
			if (!s_tables.TryGetValue(property, out table))
				return string.Empty;
			return ValueToKeyword(table, value);
		}

		/// <summary>The name of a system colour value of <see cref="kColorKTable"/>.</summary>
		public static bool GetColorName(int value, ref string name)
		{
			string keyword = ValueToKeyword(kColorKTable, value);
			if (keyword.Length == 0)
				return false;
			name = keyword;
			return true;
		}

		private static string ValueToKeyword(int[] table, int value)
		{
			for (int index = 0; index + 1 < table.Length && table[index] >= 0; index += 2)
			{
				if (table[index + 1] == value)
					return CSSKeywords.GetStringValue((eCSSKeyword)table[index]);
			}
			return string.Empty;
		}

		private static int[] T(params object[] pairs)
		{
			var table = new int[pairs.Length + 1];
			for (int i = 0; i < pairs.Length; i++)
				table[i] = Convert.ToInt32(pairs[i]);
			table[pairs.Length] = -1;
			return table;
		}

		public static readonly int[] kBackgroundAttachmentKTable = T(eCSSKeyword.Fixed, 0, eCSSKeyword.Scroll, 1);
		public static readonly int[] kBackgroundColorKTable = T(eCSSKeyword.Transparent, 1);
		public static readonly int[] kBackgroundRepeatKTable = T(eCSSKeyword.No_repeat, 0, eCSSKeyword.Repeat, 1, eCSSKeyword.Repeat_x, 2, eCSSKeyword.Repeat_y, 3);
		public static readonly int[] kBorderCollapseKTable = T(eCSSKeyword.Collapse, 0, eCSSKeyword.Separate, 1);
		public static readonly int[] kBorderColorKTable = T(eCSSKeyword.Transparent, 1);
		public static readonly int[] kBorderStyleKTable = T(eCSSKeyword.Hidden, 10, eCSSKeyword.Dotted, 3, eCSSKeyword.Dashed, 4, eCSSKeyword.Solid, 5, eCSSKeyword.Double, 6,
			eCSSKeyword.Groove, 1, eCSSKeyword.Ridge, 2, eCSSKeyword.Inset, 8, eCSSKeyword.Outset, 9);
		public static readonly int[] kBorderWidthKTable = T(eCSSKeyword.Thin, 0, eCSSKeyword.Medium, 1, eCSSKeyword.Thick, 2);
		public static readonly int[] kBoxSizingKTable = T(eCSSKeyword.Content_box, 0, eCSSKeyword.Border_box, 1, eCSSKeyword.Padding_box, 2);
		public static readonly int[] kCaptionSideKTable = T(eCSSKeyword.Top, 0, eCSSKeyword.Right, 1, eCSSKeyword.Bottom, 2, eCSSKeyword.Left, 3);
		public static readonly int[] kClearKTable = T(eCSSKeyword.Left, 1, eCSSKeyword.Right, 2, eCSSKeyword.Both, 3);
		/// <summary>System colour keywords; the value is the <see cref="KnownColor"/> the parser makes of them.</summary>
		public static readonly int[] kColorKTable = T(
			eCSSKeyword.Activeborder, KnownColor.ActiveBorder, eCSSKeyword.Activecaption, KnownColor.ActiveCaption,
			eCSSKeyword.Appworkspace, KnownColor.AppWorkspace, eCSSKeyword.Background, KnownColor.Desktop,
			eCSSKeyword.Buttonface, KnownColor.Control, eCSSKeyword.Buttonhighlight, KnownColor.ControlLightLight,
			eCSSKeyword.Buttonshadow, KnownColor.ControlDark, eCSSKeyword.Buttontext, KnownColor.ControlText,
			eCSSKeyword.Captiontext, KnownColor.ActiveCaptionText, eCSSKeyword.Graytext, KnownColor.GrayText,
			eCSSKeyword.Highlight, KnownColor.Highlight, eCSSKeyword.Highlighttext, KnownColor.HighlightText,
			eCSSKeyword.Inactiveborder, KnownColor.InactiveBorder, eCSSKeyword.Inactivecaption, KnownColor.InactiveCaption,
			eCSSKeyword.Inactivecaptiontext, KnownColor.InactiveCaptionText, eCSSKeyword.Infobackground, KnownColor.Info,
			eCSSKeyword.Infotext, KnownColor.InfoText, eCSSKeyword.Menu, KnownColor.Menu, eCSSKeyword.Menutext, KnownColor.MenuText,
			eCSSKeyword.Scrollbar, KnownColor.ScrollBar, eCSSKeyword.Threeddarkshadow, KnownColor.ControlDarkDark,
			eCSSKeyword.Threedface, KnownColor.Control, eCSSKeyword.Threedhighlight, KnownColor.ControlLightLight,
			eCSSKeyword.Threedlightshadow, KnownColor.ControlLight, eCSSKeyword.Threedshadow, KnownColor.ControlDark,
			eCSSKeyword.Window, KnownColor.Window, eCSSKeyword.Windowframe, KnownColor.WindowFrame,
			eCSSKeyword.Windowtext, KnownColor.WindowText, eCSSKeyword.Hottrack, KnownColor.HotTrack);
		public static readonly int[] kDirectionKTable = T(eCSSKeyword.Ltr, 0, eCSSKeyword.Rtl, 1);
		/// <summary>Values 5 to 7 and 9 are the display kinds the parser refuses.</summary>
		public static readonly int[] kDisplayKTable = T(eCSSKeyword.Inline, 2, eCSSKeyword.Block, 1, eCSSKeyword.Inline_block, 3, eCSSKeyword.List_item, 4,
			eCSSKeyword.Marker, 5, eCSSKeyword.Run_in, 6, eCSSKeyword.Compact, 7, eCSSKeyword.Table, 8, eCSSKeyword.Inline_table, 9,
			eCSSKeyword.Table_row_group, 10, eCSSKeyword.Table_column, 11, eCSSKeyword.Table_column_group, 12,
			eCSSKeyword.Table_header_group, 13, eCSSKeyword.Table_footer_group, 14, eCSSKeyword.Table_row, 15,
			eCSSKeyword.Table_cell, 16, eCSSKeyword.Table_caption, 17);
		public static readonly int[] kElevationKTable = T(eCSSKeyword.Below, -90, eCSSKeyword.Level, 0, eCSSKeyword.Above, 90,
			eCSSKeyword.Higher, 1, eCSSKeyword.Lower, 2);
		public static readonly int[] kEmptyCellsKTable = T(eCSSKeyword.Show, 0, eCSSKeyword.Hide, 1);
		public static readonly int[] kFloatKTable = T(eCSSKeyword.Left, 1, eCSSKeyword.Right, 2);
		public static readonly int[] kFloatEdgeKTable = T(eCSSKeyword.Content_box, 0, eCSSKeyword.Border_box, 1, eCSSKeyword.Padding_box, 2, eCSSKeyword.Margin_box, 3);
		public static readonly int[] kFontKTable = T(eCSSKeyword.Caption, 1, eCSSKeyword.Icon, 2, eCSSKeyword.Menu, 3, eCSSKeyword.Message_box, 4,
			eCSSKeyword.Small_caption, 5, eCSSKeyword.Status_bar, 6);
		/// <summary>The enumerated sizes CSSDeclaration writes back by number (0 xx-small to 8 smaller).</summary>
		public static readonly int[] kFontSizeKTable = T(eCSSKeyword.Xx_small, 0, eCSSKeyword.X_small, 1, eCSSKeyword.Small, 2, eCSSKeyword.Medium, 3,
			eCSSKeyword.Large, 4, eCSSKeyword.X_large, 5, eCSSKeyword.Xx_large, 6, eCSSKeyword.Larger, 7, eCSSKeyword.Smaller, 8);
		public static readonly int[] kFontStretchKTable = T(eCSSKeyword.Ultra_condensed, -4, eCSSKeyword.Extra_condensed, -3, eCSSKeyword.Condensed, -2,
			eCSSKeyword.Semi_condensed, -1, eCSSKeyword.Semi_expanded, 1, eCSSKeyword.Expanded, 2, eCSSKeyword.Extra_expanded, 3,
			eCSSKeyword.Ultra_expanded, 4, eCSSKeyword.Wider, 10, eCSSKeyword.Narrower, -10);
		public static readonly int[] kFontStyleKTable = T(eCSSKeyword.Normal, eCSSFontStyle.Normal, eCSSKeyword.Italic, eCSSFontStyle.Italic,
			eCSSKeyword.Oblique, eCSSFontStyle.Oblique);
		public static readonly int[] kFontVariantKTable = T(eCSSKeyword.Normal, 0, eCSSKeyword.Small_caps, 1);
		/// <summary>"bold" is 700, the number StyleHelper writes for a bold font and reads back as bold.</summary>
		public static readonly int[] kFontWeightKTable = T(eCSSKeyword.Normal, eCSSFontWeight.Normal, eCSSKeyword.Bold, 700,
			eCSSKeyword.Bolder, eCSSFontWeight.Bolder, eCSSKeyword.Lighter, eCSSFontWeight.Lighter);
		public static readonly int[] kKeyEquivalentKTable = T(eCSSKeyword.None, 0);
		public static readonly int[] kKinsokuKTable = T(eCSSKeyword.Auto, ddKinsokuTypes.Auto, eCSSKeyword.None, ddKinsokuTypes.None, eCSSKeyword.True, ddKinsokuTypes.True);
		public static readonly int[] kListStyleKTable = T(eCSSKeyword.Disc, 1, eCSSKeyword.Circle, 2, eCSSKeyword.Square, 3, eCSSKeyword.Decimal, 4,
			eCSSKeyword.Decimal_leading_zero, 5, eCSSKeyword.Lower_roman, 6, eCSSKeyword.Upper_roman, 7, eCSSKeyword.Lower_greek, 8,
			eCSSKeyword.Lower_alpha, 9, eCSSKeyword.Lower_latin, 9, eCSSKeyword.Upper_alpha, 10, eCSSKeyword.Upper_latin, 10,
			eCSSKeyword.Hebrew, 11, eCSSKeyword.Armenian, 12, eCSSKeyword.Georgian, 13, eCSSKeyword.Cjk_ideographic, 14,
			eCSSKeyword.Hiragana, 15, eCSSKeyword.Katakana, 16, eCSSKeyword.Hiragana_iroha, 17, eCSSKeyword.Katakana_iroha, 18);
		public static readonly int[] kListStylePositionKTable = T(eCSSKeyword.Inside, 0, eCSSKeyword.Outside, 1);
		public static readonly int[] kOutlineColorKTable = T(eCSSKeyword.Invert, 1);
		public static readonly int[] kOverflowKTable = T(eCSSKeyword.Visible, 0, eCSSKeyword.Hidden, 1, eCSSKeyword.Scroll, 2);
		public static readonly int[] kPageBreakKTable = T(eCSSKeyword.Always, 1, eCSSKeyword.Avoid, 2, eCSSKeyword.Left, 3, eCSSKeyword.Right, 4);
		public static readonly int[] kPageBreakInsideKTable = T(eCSSKeyword.Avoid, 2);
		/// <summary>Distinct bits: the parser ORs two marks into one value.</summary>
		public static readonly int[] kPageMarksKTable = T(eCSSKeyword.Crop, 1, eCSSKeyword.Cross, 2);
		public static readonly int[] kPitchKTable = T(eCSSKeyword.X_low, 0, eCSSKeyword.Low, 1, eCSSKeyword.Medium, 2, eCSSKeyword.High, 3, eCSSKeyword.X_high, 4);
		public static readonly int[] kPositionKTable = T(eCSSKeyword.Static, 0, eCSSKeyword.Relative, 1, eCSSKeyword.Absolute, 2, eCSSKeyword.Fixed, 3);
		public static readonly int[] kResizerKTable = T(eCSSKeyword.Both, 1, eCSSKeyword.Horizontal, 2, eCSSKeyword.Vertical, 3);
		public static readonly int[] kShrinkToFitKTable = T(eCSSKeyword.None, ddShrinkToFitTypes.None, eCSSKeyword.True, ddShrinkToFitTypes.True);
		public static readonly int[] kSpeakKTable = T(eCSSKeyword.Spell_out, 1);
		public static readonly int[] kSpeakHeaderKTable = T(eCSSKeyword.Once, 0, eCSSKeyword.Always, 1);
		public static readonly int[] kSpeakNumeralKTable = T(eCSSKeyword.Digits, 0, eCSSKeyword.Continuous, 1);
		public static readonly int[] kSpeakPunctuationKTable = T(eCSSKeyword.Code, 1);
		public static readonly int[] kSpeechRateKTable = T(eCSSKeyword.X_slow, 0, eCSSKeyword.Slow, 1, eCSSKeyword.Medium, 2, eCSSKeyword.Fast, 3,
			eCSSKeyword.X_fast, 4, eCSSKeyword.Faster, 10, eCSSKeyword.Slower, 11);
		public static readonly int[] kTableLayoutKTable = T(eCSSKeyword.Fixed, 1);
		/// <summary>"-moz-center" and "-moz-right" are read back as centre and right (StyleHelper.TextAlignFromCSSValue).</summary>
		public static readonly int[] kTextAlignKTable = T(eCSSKeyword.Left, eCSSTextAlign.Left, eCSSKeyword.Right, eCSSTextAlign.Right,
			eCSSKeyword.Center, eCSSTextAlign.Center, eCSSKeyword.Justify, eCSSTextAlign.Justify,
			eCSSKeyword._moz_center, eCSSTextAlign.MatchParent, eCSSKeyword._moz_right, eCSSTextAlign.Start);
		/// <summary>Single bits, as CSSDeclaration writes them back one by one.</summary>
		public static readonly int[] kTextDecorationKTable = T(eCSSKeyword.None, 0, eCSSKeyword.Underline, 1, eCSSKeyword.Overline, 2,
			eCSSKeyword.Line_through, 4, eCSSKeyword.Blink, 8);
		public static readonly int[] kTextJustifyKTable = T(eCSSKeyword.Auto, TextJustifyTypes.Auto, eCSSKeyword.Inter_word, TextJustifyTypes.Inter_word,
			eCSSKeyword.Inter_ideograph, TextJustifyTypes.Inter_ideograph, eCSSKeyword.Distribute, TextJustifyTypes.Distribute,
			eCSSKeyword.Distribute_all_lines, TextJustifyTypes.Distribute_all_lines, eCSSKeyword.Newspaper, TextJustifyTypes.Newspaper);
		public static readonly int[] kTextTransformKTable = T(eCSSKeyword.Capitalize, 1, eCSSKeyword.Lowercase, 2, eCSSKeyword.Uppercase, 3);
		public static readonly int[] kUnicodeBidiKTable = T(eCSSKeyword.Embed, 1, eCSSKeyword.Bidi_override, 2);
		public static readonly int[] kUserFocusKTable = T(eCSSKeyword.Ignore, 1, eCSSKeyword.Select_all, 2, eCSSKeyword.Select_before, 3,
			eCSSKeyword.Select_after, 4, eCSSKeyword.Select_same, 5, eCSSKeyword.Select_menu, 6);
		public static readonly int[] kUserInputKTable = T(eCSSKeyword.Enabled, 1, eCSSKeyword.Disabled, 2);
		public static readonly int[] kUserModifyKTable = T(eCSSKeyword.Read_only, 0, eCSSKeyword.Read_write, 1, eCSSKeyword.Write_only, 2);
		public static readonly int[] kUserSelectKTable = T(eCSSKeyword.Auto, 0, eCSSKeyword.Text, 1, eCSSKeyword.Element, 2, eCSSKeyword.Elements, 3,
			eCSSKeyword.All, 4, eCSSKeyword.Toggle, 5, eCSSKeyword.Tri_state, 6);
		public static readonly int[] kVerticalAlignKTable = T(eCSSKeyword.Baseline, eCSSVerticalAlign.BaseLine, eCSSKeyword.Sub, eCSSVerticalAlign.Sub,
			eCSSKeyword.Super, eCSSVerticalAlign.Super, eCSSKeyword.Top, eCSSVerticalAlign.Top, eCSSKeyword.Text_top, eCSSVerticalAlign.TextTop,
			eCSSKeyword.Middle, eCSSVerticalAlign.Middle, eCSSKeyword.Text_bottom, eCSSVerticalAlign.TextBottom, eCSSKeyword.Bottom, eCSSVerticalAlign.Bottom);
		public static readonly int[] kVerticalFontKTable = T(eCSSKeyword.None, eCSSTextOrientation.Mixed, eCSSKeyword.True, eCSSTextOrientation.Upright);
		public static readonly int[] kVisibilityKTable = T(eCSSKeyword.Visible, 1, eCSSKeyword.Hidden, 0, eCSSKeyword.Collapse, 2);
		public static readonly int[] kVolumeKTable = T(eCSSKeyword.Silent, 0, eCSSKeyword.X_soft, 1, eCSSKeyword.Soft, 2, eCSSKeyword.Medium, 3,
			eCSSKeyword.Loud, 4, eCSSKeyword.X_loud, 5);
		public static readonly int[] kWhitespaceKTable = T(eCSSKeyword.Pre, eCSSWhiteSpace.Pre, eCSSKeyword.Nowrap, eCSSWhiteSpace.NoWrap);
		public static readonly int[] kWrapModeKTable = T(eCSSKeyword.Wordwrap, eCSSWordBreak.Normal, eCSSKeyword.Charwrap, eCSSWordBreak.BreakAll,
			eCSSKeyword.Nowrap, eCSSWordBreak.KeepAll);

		/// <summary>The keyword table of each property that has one (for writing values back).</summary>
		private static readonly Dictionary<eCSSProperty, int[]> s_tables = new Dictionary<eCSSProperty, int[]>
		{
			{ eCSSProperty.Background_attachment, kBackgroundAttachmentKTable },
			{ eCSSProperty.Background_color, kBackgroundColorKTable },
			{ eCSSProperty.Background_repeat, kBackgroundRepeatKTable },
			{ eCSSProperty.Border_collapse, kBorderCollapseKTable },
			{ eCSSProperty.Border_bottom_color, kBorderColorKTable },
			{ eCSSProperty.Border_left_color, kBorderColorKTable },
			{ eCSSProperty.Border_right_color, kBorderColorKTable },
			{ eCSSProperty.Border_top_color, kBorderColorKTable },
			{ eCSSProperty.Border_bottom_style, kBorderStyleKTable },
			{ eCSSProperty.Border_left_style, kBorderStyleKTable },
			{ eCSSProperty.Border_right_style, kBorderStyleKTable },
			{ eCSSProperty.Border_top_style, kBorderStyleKTable },
			{ eCSSProperty.Border_bottom_width, kBorderWidthKTable },
			{ eCSSProperty.Border_left_width, kBorderWidthKTable },
			{ eCSSProperty.Border_right_width, kBorderWidthKTable },
			{ eCSSProperty.Border_top_width, kBorderWidthKTable },
			{ eCSSProperty.Box_sizing, kBoxSizingKTable },
			{ eCSSProperty.Caption_side, kCaptionSideKTable },
			{ eCSSProperty.Clear, kClearKTable },
			{ eCSSProperty.Color, kColorKTable },
			{ eCSSProperty.Direction, kDirectionKTable },
			{ eCSSProperty.Display, kDisplayKTable },
			{ eCSSProperty.Elevation, kElevationKTable },
			{ eCSSProperty.Empty_cells, kEmptyCellsKTable },
			{ eCSSProperty.Float, kFloatKTable },
			{ eCSSProperty.Float_edge, kFloatEdgeKTable },
			{ eCSSProperty.Font_size, kFontSizeKTable },
			{ eCSSProperty.Font_stretch, kFontStretchKTable },
			{ eCSSProperty.Font_style, kFontStyleKTable },
			{ eCSSProperty.Font_variant, kFontVariantKTable },
			{ eCSSProperty.Font_weight, kFontWeightKTable },
			{ eCSSProperty.Ddo_font_vertical, kVerticalFontKTable },
			{ eCSSProperty.Key_equivalent, kKeyEquivalentKTable },
			{ eCSSProperty.List_style_position, kListStylePositionKTable },
			{ eCSSProperty.List_style_type, kListStyleKTable },
			{ eCSSProperty.Marks, kPageMarksKTable },
			{ eCSSProperty.Outline_color, kOutlineColorKTable },
			{ eCSSProperty.Outline_style, kBorderStyleKTable },
			{ eCSSProperty.Outline_width, kBorderWidthKTable },
			{ eCSSProperty.Overflow, kOverflowKTable },
			{ eCSSProperty.Page_break_after, kPageBreakKTable },
			{ eCSSProperty.Page_break_before, kPageBreakKTable },
			{ eCSSProperty.Page_break_inside, kPageBreakInsideKTable },
			{ eCSSProperty.Pitch, kPitchKTable },
			{ eCSSProperty.Position, kPositionKTable },
			{ eCSSProperty.Resizer, kResizerKTable },
			{ eCSSProperty.Speak, kSpeakKTable },
			{ eCSSProperty.Speak_header, kSpeakHeaderKTable },
			{ eCSSProperty.Speak_numeral, kSpeakNumeralKTable },
			{ eCSSProperty.Speak_punctuation, kSpeakPunctuationKTable },
			{ eCSSProperty.Speech_rate, kSpeechRateKTable },
			{ eCSSProperty.Table_layout, kTableLayoutKTable },
			{ eCSSProperty.Text_align, kTextAlignKTable },
			{ eCSSProperty.Text_decoration, kTextDecorationKTable },
			{ eCSSProperty.Text_justify, kTextJustifyKTable },
			{ eCSSProperty.Text_transform, kTextTransformKTable },
			{ eCSSProperty.Unicode_bidi, kUnicodeBidiKTable },
			{ eCSSProperty.User_focus, kUserFocusKTable },
			{ eCSSProperty.User_input, kUserInputKTable },
			{ eCSSProperty.User_modify, kUserModifyKTable },
			{ eCSSProperty.User_select, kUserSelectKTable },
			{ eCSSProperty.Vertical_align, kVerticalAlignKTable },
			{ eCSSProperty.Visibility, kVisibilityKTable },
			{ eCSSProperty.Volume, kVolumeKTable },
			{ eCSSProperty.White_space, kWhitespaceKTable },
			{ eCSSProperty.Text_shrink_to_fit, kShrinkToFitKTable },
			{ eCSSProperty.Text_wrap_mode, kWrapModeKTable },
			{ eCSSProperty.Text_enable_kinsoku, kKinsokuKTable },
		};
	}

	// The enumerated values of the text and font properties, as StyleHelper writes and reads them.

	internal enum eCSSFontStyle { Normal = 0, Italic = 1, Oblique = 2 }

	/// <summary>Normal is the numeric weight 400; a bold font is written as 700 (see kFontWeightKTable).</summary>
	internal enum eCSSFontWeight { Lighter = -1, Bolder = 1, Bold = 2, Normal = 400 }

	internal enum eCSSTextAlign { Left = 1, Right = 2, Center = 3, Justify = 4, MatchParent = 6, Start = 7 }

	internal enum eCSSVerticalAlign { BaseLine = 10, Sub = 11, Super = 12, Top = 13, TextTop = 14, Middle = 15, TextBottom = 16, Bottom = 17 }

	/// <summary>The values of the vertical-text property: upright is vertical text.</summary>
	internal enum eCSSTextOrientation { Mixed = 0, Upright = 1 }

	/// <summary>The values of the wrap-mode property: word wrap, character wrap, no wrap.</summary>
	internal enum eCSSWordBreak { Normal = 0, BreakAll = 1, KeepAll = 2 }

	internal enum eCSSWhiteSpace { Normal = 0, Pre = 1, NoWrap = 2 }

	internal enum TextJustifyTypes { Auto = 0, Inter_word = 1, Inter_ideograph = 2, Distribute = 3, Distribute_all_lines = 4, Newspaper = 5 }
}
