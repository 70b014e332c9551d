using System;

namespace MivoVia
{
    #region Enums

    /// <summary>
    /// Inherit is 0, so a default-initialized value means Inherit; the named alignments run from 10
    /// to 17 and are not contiguous with it.
    /// </summary>
    public enum ddVerticalAlignTypes : int
    {
        BaseLine = 10,
        Sub = 11,
        Super = 12,
        Top = 13,
        TextTop = 14,
        Middle = 15,
        TextBottom = 16,
        Bottom = 17,
        Inherit = 0,
    }

    /// <summary>
    /// Flag enum: None through Blink are single bits, so members combine with bitwise OR and are
    /// tested with bitwise AND. Inherit (16) is a separate bit and is not meant to be combined with
    /// the decoration bits.
    /// </summary>
    public enum ddTextDecorationTypes : int
    {
        None = 0,
        Underline = 1,
        Overline = 2,
        Linethrough = 4,
        Blink = 8,
        Inherit = 16,
        /// <summary>
        /// Combined members are OR-ed from the single bits, so each one equals the sum of its
        /// parts, e.g. Blink_Underline = 8 | 1 = 9.
        /// </summary>
        Blink_Overline = Blink | Overline,
        Blink_Linethrough = Blink | Linethrough,
        Blink_Underline = Blink | Underline,
        Blink_Overline_Linethrough = Blink | Overline | Linethrough,
        Blink_Overline_Underline = Blink | Overline | Underline,
        Blink_Overline_Linethrough_Underline = Blink | Overline | Linethrough | Underline,
        Blink_Linethrough_Underline = Blink | Linethrough | Underline,
        /// <summary>
        /// Same bits as Blink_Overline_Linethrough (8 | 2 | 4 = 14), so the two names are aliases;
        /// converting the value 14 back to a name may give either one.
        /// </summary>
        Blink_Linethrough_Overline = Blink | Overline | Linethrough,
        /// <summary>
        /// Makes the text have linethrough and overline.
        /// </summary>
        Linethrough_Overline = Linethrough | Overline,
        Linethrough_Underline = Linethrough | Underline,
        Linethrough_Overline_Underline = Linethrough | Overline | Underline,
        Overline_Underline = Overline | Underline,
    }

    /// <summary>
    /// Values start at 1, so a zero or default value matches no member.
    /// </summary>
    public enum ddTextAlignTypes : int
    {
        Left = 1,
        Right = 2,
        Center = 3,
        Justify = 4,
        Inherit = 5,
    }

    /// <summary>
    /// There is no member for 2; Inherit is 3, so the values are not contiguous.
    /// </summary>
    public enum ddVerticalFontStyles : int
    {
        None = 0,
        /// <summary>The name the section report controls give None (not vertical).</summary>
        False = None,
        True = 1,
        Inherit = 3,
    }

    /// <summary>
    /// Inherit is 3 here as well; code that maps this type to or from the wrap-mode values depends
    /// on them lining up.
    /// </summary>
    public enum ddWhiteSpaceTypes : int
    {
        Normal = 0,
        Pre = 1,
        NoWrap = 2,
        Inherit = 3,
    }

    /// <summary>
    /// The back style of a control in older layouts (the BackStyle attribute): transparent or opaque.
    /// </summary>
    public enum ddBackStyles : int
    {
        Transparent = 0,
        Opaque = 1,
    }

    public enum ddWrapModeTypes : int
    {
        WordWrap = 0,
        CharWrap = 1,
        NoWrap = 2,
        Inherit = 3,
    }

    public enum ddShrinkToFitTypes : int
    {
        None = 0,
        /// <summary>The name the section report controls give None (no shrinking).</summary>
        False = None,
        True = 1,
    }

    /// <summary>
    /// Starts at 1 and has no Inherit member, unlike the other text enums.
    /// </summary>
    public enum ddTextJustifyTypes : int
    {
        Auto = 1,
        Inter_word = 2,
        Inter_ideograph = 3,
        Distribute = 4,
        Distribute_all_lines = 5,
        Newspaper = 6,
    }
    #endregion

    #region Internal Enums

    //
    // A known CSS keyword.
    //

    internal enum eCSSKeyword : int
    {
        /// <summary>
        /// Unknown is -1 so it stays outside the valid range. Real keywords start at 0 and are used
        /// as dense indices.
        /// </summary>
        Unknown = -1, // nsCSSKeyword::UNKNOWN
        /// <summary>
        /// Every later member gets its value by position, so the trailing number comments hold only
        /// while the order is kept. Inserting or reordering members shifts every keyword after that
        /// point.
        /// </summary>
        _moz_bg_inset = 0, 	//0
        _moz_bg_outset, 	//1
        _moz_center, 	//2
        _moz_right, 	//3
        _moz_pre_wrap, 	//4
        _moz_scrollbars_none, 	//5
        _moz_scrollbars_horizontal, 	//6
        _moz_scrollbars_vertical, 	//7
        Above, 	//8
        Absolute, 	//9
        Activeborder, 	//10
        Activecaption, 	//11
        Alias, 	//12
        All, 	//13
        Always, 	//14
        Appworkspace, 	//15
        Arabic_indic, 	//16
        Armenian, 	//17
        Auto, 	//18
        Avoid, 	//19
        Background, 	//20
        Baseline, 	//21
        Behind, 	//22
        Below, 	//23
        Bengali, 	//24
        Bidi_override, 	//25
        Blink, 	//26
        Block, 	//27
        Bold, 	//28
        Bolder, 	//29
        Border_box, 	//30
        Both, 	//31
        Bottom, 	//32
        Button, 	//33
        Buttonface, 	//34
        Buttonhighlight, 	//35
        Buttonshadow, 	//36
        Buttontext, 	//37
        Capitalize, 	//38
        Caption, 	//39
        Captiontext, 	//40
        Cell, 	//41
        Center, 	//42
        Center_left, 	//43
        Center_right, 	//44
        Ch, 	//45
        Charwrap, 	//46
        Circle, 	//47
        Cjk_earthly_branch, 	//48
        Cjk_heavenly_stem, 	//49
        Cjk_ideographic, 	//50
        Close_quote, 	//51
        Cm, 	//52
        Code, 	//53
        Collapse, 	//54
        Compact, 	//55
        Condensed, 	//56
        Content_box, 	//57
        Context_menu, 	//58
        Continuous, 	//59
        Copy, 	//60
        Count_down, 	//61
        Count_up, 	//62
        Count_up_down, 	//63
        Crop, 	//64
        Cross, 	//65
        Crosshair, 	//66
        Dashed, 	//67
        Decimal, 	//68
        Decimal_leading_zero, 	//69
        Default, 	//70
        Deg, 	//71
        Desktop, 	//72
        Devanagari, 	//73
        Dialog, 	//74
        Digits, 	//75
        Disabled, 	//76
        Disc, 	//77
        Document, 	//78
        Dotted, 	//79
        Double, 	//80
        E_resize, 	//81
        Element, 	//82
        Elements, 	//83
        Em, 	//84
        Embed, 	//85
        Enabled, 	//86
        Ex, 	//87
        Expanded, 	//88
        Extra_condensed, 	//89
        Extra_expanded, 	//90
        Far_left, 	//91
        Far_right, 	//92
        Fast, 	//93
        Faster, 	//94
        Field, 	//95
        Fixed, 	//96
        Georgian, 	//97
        Grab, 	//98
        Grabbing, 	//99
        Grad, 	//100
        Graytext, 	//101
        Groove, 	//102
        Gujarati, 	//103
        Gurmukhi, 	//104
        Hebrew, 	//105
        Help, 	//106
        Hidden, 	//107
        Hide, 	//108
        High, 	//109
        Higher, 	//110
        Highlight, 	//111
        Highlighttext, 	//112
        Hiragana, 	//113
        Hiragana_iroha, 	//114
        Horizontal, 	//115
        Hottrack, 	//116
        Hz, 	//117
        Icon, 	//118
        Ignore, 	//119
        In, 	//120
        Inactiveborder, 	//121
        Inactivecaption, 	//122
        Inactivecaptiontext, 	//123
        Info, 	//124
        Infobackground, 	//125
        Infotext, 	//126
        Inherit, 	//127
        Inline, 	//128
        Inline_block, 	//129
        Inline_table, 	//130
        Inset, 	//131
        Inside, 	//132
        Invert, 	//133
        Italic, 	//134
        Japanese_formal, 	//135
        Japanese_informal, 	//136
        Justify, 	//137
        Kannada, 	//138
        Katakana, 	//139
        Katakana_iroha, 	//140
        Khmer, 	//141
        Khz, 	//142
        Landscape, 	//143
        Lao, 	//144
        Large, 	//145
        Larger, 	//146
        Left, 	//147
        Left_side, 	//148
        Leftwards, 	//149
        Level, 	//150
        Lighter, 	//151
        Line_through, 	//152
        List, 	//153
        List_item, 	//154
        Loud, 	//155
        Low, 	//156
        Lower, 	//157
        Lower_alpha, 	//158
        Lower_greek, 	//159
        Lower_latin, 	//160
        Lower_roman, 	//161
        Lowercase, 	//162
        Ltr, 	//163
        Malayalam, 	//164
        Margin_box, 	//165
        Marker, 	//166
        Medium, 	//167
        Menu, 	//168
        Menutext, 	//169
        Message_box, 	//170
        Middle, 	//171
        Mix, 	//172
        Mm, 	//173
        Move, 	//174
        Ms, 	//175
        Myanmar, 	//176
        N_resize, 	//177
        Narrower, 	//178
        Ne_resize, 	//179
        No_close_quote, 	//180
        No_open_quote, 	//181
        No_repeat, 	//182
        None, 	//183
        Normal, 	//184
        Noshade, 	//185
        Nowrap, 	//186
        Nw_resize, 	//187
        Oblique, 	//188
        Once, 	//189
        Open_quote, 	//190
        Oriya, 	//191
        Outset, 	//192
        Outside, 	//193
        Overline, 	//194
        Padding_box, 	//195
        Paragraph, 	//196
        Pc, 	//197
        Persian, 	//198
        Pointer, 	//199
        Portrait, 	//200
        Pre, 	//201
        Pt, 	//202
        Pull_down_menu, 	//203
        Px, 	//204
        Rad, 	//205
        Read_only, 	//206
        Read_write, 	//207
        Relative, 	//208
        Repeat, 	//209
        Repeat_x, 	//210
        Repeat_y, 	//211
        Ridge, 	//212
        Right, 	//213
        Right_side, 	//214
        Rightwards, 	//215
        Rtl, 	//216
        Run_in, 	//217
        S, 	//218
        S_resize, 	//219
        Scroll, 	//220
        Scrollbar, 	//221
        Se_resize, 	//222
        Select_all, 	//223
        Select_before, 	//224
        Select_after, 	//225
        Select_same, 	//226
        Select_menu, 	//227
        Semi_condensed, 	//228
        Semi_expanded, 	//229
        Separate, 	//230
        Show, 	//231
        Silent, 	//232
        Simp_chinese_formal, 	//233
        Simp_chinese_informal, 	//234
        Slow, 	//235
        Slower, 	//236
        Small, 	//237
        Small_caps, 	//238
        Small_caption, 	//239
        Smaller, 	//240
        Soft, 	//241
        Solid, 	//242
        Spell_out, 	//243
        Spinning, 	//244
        Square, 	//245
        Static, 	//246
        Status_bar, 	//247
        Sub, 	//248
        Super, 	//249
        Sw_resize, 	//250
        Table, 	//251
        Table_caption, 	//252
        Table_cell, 	//253
        Table_column, 	//254
        Table_column_group, 	//255
        Table_footer_group, 	//256
        Table_header_group, 	//257
        Table_row, 	//258
        Table_row_group, 	//259
        Tamil, 	//260
        Telugu, 	//261
        Text, 	//262
        Text_bottom, 	//263
        Text_top, 	//264
        Thai, 	//265
        Thick, 	//266
        Thin, 	//267
        Threeddarkshadow, 	//268
        Threedface, 	//269
        Threedhighlight, 	//270
        Threedlightshadow, 	//271
        Threedshadow, 	//272
        Toggle, 	//273
        Top, 	//274
        Trad_chinese_formal, 	//275
        Trad_chinese_informal, 	//276
        Transparent, 	//277
        Tri_state, 	//278
        Ultra_condensed, 	//279
        Ultra_expanded, 	//280
        Underline, 	//281
        Upper_alpha, 	//282
        Upper_latin, 	//283
        Upper_roman, 	//284
        Uppercase, 	//285
        Urdu, 	//286
        Vertical, 	//287
        Visible, 	//288
        W_resize, 	//289
        Wait, 	//290
        Wider, 	//291
        Window, 	//292
        Windowframe, 	//293
        Windowtext, 	//294
        Wordwrap, 	//295
        Workspace, 	//296
        Write_only, 	//297
        X_fast, 	//298
        X_high, 	//299
        X_large, 	//300
        X_loud, 	//301
        X_low, 	//302
        X_slow, 	//303
        X_small, 	//304
        X_soft, 	//305
        Xx_large, 	//306
        Xx_small, 	//307
        Inter_word, 	//308
        Inter_ideograph, 	//309
        Distribute, 	//310
        Distribute_all_lines, 	//311
        Newspaper, 	//312
        True, 	//313
        /// <summary>
        /// Count equals the number of real keywords (314), so it can size arrays indexed by
        /// keyword. Any new keyword must go before it.
        /// </summary>
        Count, 	//314
    }

    //
    // A CSS property, including custom properties. The name of the enum
    // value can be used to extract its full name from CSSPropertyNames.h
    // (note: the non-short version).
    //


    public enum eCSSProperty : int
    {
        /// <summary>
        /// Unknown is -1; real properties are numbered from 0 in declaration order.
        /// </summary>
        Unknown = -1, // nsCSSProperty::UNKNOWN;

        /// <summary>
        /// Shorthands such as border_radius come directly before their longhand parts, so each
        /// group of parts follows its shorthand in order.
        /// </summary>
        border_radius,
        border_radius_topLeft, // NS_LITERAL_STRING("border-top-left-radius")
        border_radius_topRight, // NS_LITERAL_STRING("border-top-right-radius")
        border_radius_bottomLeft, // NS_LITERAL_STRING("border-bottom-left-radius")
        border_radius_bottomRight, // NS_LITERAL_STRING("border-bottom-right-radius")
        outline_radius,
        outline_radius_topLeft, // NS_LITERAL_STRING("-moz-outline-radius-topleft")
        outline_radius_topRight, // NS_LITERAL_STRING("-moz-outline-radius-topright")
        outline_radius_bottomLeft, // NS_LITERAL_STRING("-moz-outline-radius-bottomleft")
        outline_radius_bottomRight, // NS_LITERAL_STRING("-moz-outline-radius-bottomright")
        Azimuth,
        Background,
        Background_attachment,
        Background_color,
        Background_image,
        Background_position,
        Background_repeat,
        Background_x_position,
        Background_y_position,
        Behavior,
        Border,
        Border_bottom,
        Border_bottom_color,
        Border_bottom_style,
        Border_bottom_width,
        Border_collapse,
        Border_color,
        Border_left,
        Border_left_color,
        Border_left_style,
        Border_left_width,
        Border_right,
        Border_right_color,
        Border_right_style,
        Border_right_width,
        Border_spacing,
        Border_style,
        Border_top,
        Border_top_color,
        Border_top_style,
        Border_top_width,
        Border_width,
        Border_x_spacing,
        Border_y_spacing,
        Bottom,
        Box_sizing,
        Caption_side,
        Clear,
        Clip,
        Clip_bottom,
        Clip_left,
        Clip_right,
        Clip_top,
        Color,
        Content,
        Counter_increment,
        Counter_reset,
        Cue,
        Cue_after,
        Cue_before,
        Cursor,
        Direction,
        Display,
        Elevation,
        Empty_cells,
        Float,
        Float_edge,
        Font,
        Font_family,
        Font_size,
        Font_size_adjust,
        Font_stretch,
        Font_style,
        Font_variant,
        Font_weight,
        Height,
        Key_equivalent,
        Left,
        Letter_spacing,
        Line_height,
        List_style,
        List_style_image,
        List_style_position,
        List_style_type,
        Margin,
        Margin_bottom,
        Margin_left,
        Margin_right,
        Margin_top,
        Marker_offset,
        Marks,
        Max_height,
        Max_width,
        Min_height,
        Min_width,
        Opacity,
        Orphans,
        Outline,
        Outline_color,
        Outline_style,
        Outline_width,
        Overflow,
        Padding,
        Padding_bottom,
        Padding_left,
        Padding_right,
        Padding_top,
        Page,
        Page_break_after,
        Page_break_before,
        Page_break_inside,
        Pause,
        Pause_after,
        Pause_before,
        Pitch,
        Pitch_range,
        Play_during,
        Play_during_flags,
        Position,
        Quotes,
        Quotes_close,
        Quotes_open,
        Resizer,
        Richness,
        Right,
        Size,
        Size_height,
        Size_width,
        Speak,
        Speak_header,
        Speak_numeral,
        Speak_punctuation,
        Speech_rate,
        Stress,
        Table_layout,
        Text_align,
        Text_decoration,
        Text_indent,
        Text_justify,
        Text_shadow,
        Text_shadow_color,
        Text_shadow_radius,
        Text_shadow_x,
        Text_shadow_y,
        Text_transform,
        Top,
        Unicode_bidi,
        User_focus,
        User_input,
        User_modify,
        User_select,
        Vertical_align,
        Visibility,
        Voice_family,
        Volume,
        White_space,
        Widows,
        Width,
        Word_spacing,
        Z_index,
        
        // customs ddo properties
        Ddo_line_color,
        Ddo_line_weight,
        Ddo_line_style,
        Ddo_multi_line,
        Ddo_can_grow,
        Ddo_can_shrink,
        Ddo_char_set,
        Ddo_font_vertical,
        Text_shrink_to_fit,
        Text_wrap_mode,
        Text_enable_kinsoku,

        /// <summary>
        /// Count is the number of properties and must stay last.
        /// </summary>
        Count
    }

    //
    // CSS Token types
    // 
    internal enum eCSSToken : int
    {
        /// <summary>
        /// Members are numbered implicitly from 0, so their order is part of their value.
        /// </summary>
        Ident = 0, //token starting with a letter
        AtKeyword, //@ sign followed by a ident
        Number, //starting with a number
        Percentage, //number followed by a %
        Dimension, //number followed by an ident
        String, //quoted string
        WhiteSpace, //any whitespace
        Symbol, //a single character in the range of 0x20 to 0x7F except letters and numbers
        ID, //#sign followed by an ident
        Function, //ident followed by (
        URL, //url(string) or a function call
        InvalidURL, //url(string without termination)
        HTMLComment, //starting with <!--
        Includes, //~=
        Dashmatch, //|=
    }

    //
    // CSS Keyword values
    // value: A string value intend for html (only keyword) and for attr?
    // string: A string value of arbitrary text (for content/url/quotes)
    // integer: An integer value where the valid types are known eslewhere
    // enumerated: An integer value that is associated with a keyword constant
    // color:
    // percent:
    // number:
    // inch, foot, mile, millimeter, centimeter:
    // point, pica:
    // em, ex, px:
    // Degree, Grad, Radian:
    // Hertz, KiloHertz:
    // Seconds, MilliSeconds
    //
    public enum eCSSUnit : int
    {
        /// <summary>
        /// Members are grouped in numeric ranges with gaps, e.g. 10-14 for strings, 80s for colors,
        /// 100s for imperial lengths, 200s for metric lengths. A unit's category can be read from
        /// its range, and a new unit should go in its group's range.
        /// </summary>
        Null = 0, //not specified value
        Auto, //unit is eCSSKeyword (as needed by min, max, width, height, top, right, bottom, left, 'z-index', 'text-indent', 'vertical-align' and 'font-weight')
        Inherit, //unit is eCSSKeyword (as needed by color, 'font-family', and pitch)
        None, //unit is eCSSKeyword (representing an enum value)
        Normal, //unit is eCSSKeyword (as needed by 'font-size-adjust' and various 'line-height' values)
        String = 10, // tokenType is eCSSToken_String or eCSSToken_Ident
        URL, //url string tokens
        Attr, // eCSSToken_Function token and string value of function
        Counter, //eCSSToken_Function token and Array
        Counters, //eCSSToken_Function token and Array
        /// <summary>The last unit that keeps text (CSSValue's String..Array range).</summary>
        Array = 20,
        Integer = 50, //integer value but not attachable with any other unit
        Enumerated, //integer but restricted to certain values, associated with a eCSSKeyword enum else error
        Color_Hex = 80, //this should be obsolete with the arrival of eCSSUnit_RGBColor
        Color_RGBFunc, //function call projected into integer field
        Color_Name, //color keyword but associated as an integer
        Color_System, //color keyword but around the real value of eCSSKeyword
        /// <summary>The first and last colour units (CSSValue.IsColorUnit).</summary>
        Color = Color_Hex,
        SystemKeywordColor = Color_System,
        Percent = 90, //floating point value associated with percent
        Number, //floating point value associated with generic number
        Inch = 100, //units of length
        Foot,
        Mile,
        /// <summary>
        /// Millimeter = 207 and Centimeter follows implicitly as 208; Meter and Kilometer are set
        /// explicitly to 210 and 213.
        /// </summary>
        Millimeter = 207,
        Centimeter,
        Meter = 210,
        Kilometer = 213,
        Point = 300, //measurement in terms of paper size
        Pica,
        Didot = 400, //measurement in terms of printing size
        Cicero = 401,
        EM = 800, //measurement in terms of font features
        EN = 801,
        XHeight = 802,
        CapHeight = 803,
        Char = 804,
        Pixel = 900, //measurement in terms of resolution
        Degree = 1000, //Angle
        Grad = 1001,
        Radian = 1002,
        Hertz = 2000, //Frequency
        Kilohertz = 2001,
        Seconds = 3000, //time
        Milliseconds = 3001,
        // The bounds of the unit groups that CSSValue's Is...Unit tests read: the font and
        // resolution units are the relative lengths.
        FirstRelativeUnit = EM,
        LastRelativeUnit = Pixel,
        AngularUnitStart = Degree,
        AngularUnitEnd = Radian,
        FrequencyUnitStart = Hertz,
        FrequencyUnitEnd = Kilohertz,
        TimeUnitStart = Seconds,
        TimeUnitEnd = Milliseconds,
    }
    #endregion
}
