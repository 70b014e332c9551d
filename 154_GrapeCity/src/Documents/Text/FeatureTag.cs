using System;
namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Represents an OpenType feature.
    /// </summary>
    /// <remarks>
    /// <para>OpenType fonts define features to replace certain glyphs, eg. for ligatures, or
    /// localized letterforms. Features are identified by 4 byte tags. Some of these correspond
    /// to features defined in CSS, eg. <c>FeatureTag.liga</c>, <c>FeatureTag.smcp</c>.</para>
    /// </remarks>
    public enum FeatureTag
    {
        /// <summary>
        /// An unrecognized GSUB feature.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Access All Alternates
        /// </summary>
        aalt = 1,
        /// <summary>
        /// Above-base Forms
        /// </summary>
        abvf = 2,
        /// <summary>
        /// Above-base Mark Positioning
        /// </summary>
        abvm = 3,
        /// <summary>
        /// Above-base Substitutions
        /// </summary>
        abvs = 4,
        /// <summary>
        /// Alternative Fractions
        /// </summary>
        afrc = 5,
        /// <summary>
        /// Akhands
        /// </summary>
        akhn = 6,
        /// <summary>
        /// Below-base Forms
        /// </summary>
        blwf = 7,
        /// <summary>
        /// Below-base Mark Positioning
        /// </summary>
        blwm = 8,
        /// <summary>
        /// Below-base Substitutions
        /// </summary>
        blws = 9,
        /// <summary>
        /// Contextual Alternates
        /// </summary>
        calt = 10,
        /// <summary>
        /// Case-Sensitive Forms
        /// </summary>
        @case = 11,
        /// <summary>
        /// Glyph Composition / Decomposition
        /// </summary>
        ccmp = 12,
        /// <summary>
        /// Conjunct Form After Ro
        /// </summary>
        cfar = 13,
        /// <summary>
        /// Conjunct Forms
        /// </summary>
        cjct = 14,
        /// <summary>
        /// Common Ligatures
        /// </summary>
        clig = 15,
        /// <summary>
        /// Centered CJK Punctuation
        /// </summary>
        cpct = 16,
        /// <summary>
        /// Capital Spacing
        /// </summary>
        cpsp = 17,
        /// <summary>
        /// Contextual Swash
        /// </summary>
        cswh = 18,
        /// <summary>
        /// Cursive Positioning
        /// </summary>
        curs = 19,
        /// <summary>
        /// Character Variant 1
        /// </summary>
        cv01 = 20,
        /// <summary>
        /// Character Variant 2
        /// </summary>
        cv02 = 21,
        /// <summary>
        /// Character Variant 3
        /// </summary>
        cv03 = 22,
        /// <summary>
        /// Character Variant 4
        /// </summary>
        cv04 = 23,
        /// <summary>
        /// Character Variant 5
        /// </summary>
        cv05 = 24,
        /// <summary>
        /// Character Variant 6
        /// </summary>
        cv06 = 25,
        /// <summary>
        /// Character Variant 7
        /// </summary>
        cv07 = 26,
        /// <summary>
        /// Character Variant 8
        /// </summary>
        cv08 = 27,
        /// <summary>
        /// Character Variant 9
        /// </summary>
        cv09 = 28,
        /// <summary>
        /// Character Variant 10
        /// </summary>
        cv10 = 29,
        /// <summary>
        /// Character Variant 11
        /// </summary>
        cv11 = 30,
        /// <summary>
        /// Character Variant 12
        /// </summary>
        cv12 = 31,
        /// <summary>
        /// Character Variant 13
        /// </summary>
        cv13 = 32,
        /// <summary>
        /// Character Variant 14
        /// </summary>
        cv14 = 33,
        /// <summary>
        /// Character Variant 15
        /// </summary>
        cv15 = 34,
        /// <summary>
        /// Character Variant 16
        /// </summary>
        cv16 = 35,
        /// <summary>
        /// Character Variant 17
        /// </summary>
        cv17 = 36,
        /// <summary>
        /// Character Variant 18
        /// </summary>
        cv18 = 37,
        /// <summary>
        /// Character Variant 19
        /// </summary>
        cv19 = 38,
        /// <summary>
        /// Character Variant 20
        /// </summary>
        cv20 = 39,
        /// <summary>
        /// Character Variant 21
        /// </summary>
        cv21 = 40,
        /// <summary>
        /// Character Variant 22
        /// </summary>
        cv22 = 41,
        /// <summary>
        /// Character Variant 23
        /// </summary>
        cv23 = 42,
        /// <summary>
        /// Character Variant 24
        /// </summary>
        cv24 = 43,
        /// <summary>
        /// Character Variant 25
        /// </summary>
        cv25 = 44,
        /// <summary>
        /// Character Variant 26
        /// </summary>
        cv26 = 45,
        /// <summary>
        /// Character Variant 27
        /// </summary>
        cv27 = 46,
        /// <summary>
        /// Character Variant 28
        /// </summary>
        cv28 = 47,
        /// <summary>
        /// Character Variant 29
        /// </summary>
        cv29 = 48,
        /// <summary>
        /// Character Variant 30
        /// </summary>
        cv30 = 49,
        /// <summary>
        /// Character Variant 31
        /// </summary>
        cv31 = 50,
        /// <summary>
        /// Character Variant 32
        /// </summary>
        cv32 = 51,
        /// <summary>
        /// Character Variant 33
        /// </summary>
        cv33 = 52,
        /// <summary>
        /// Character Variant 34
        /// </summary>
        cv34 = 53,
        /// <summary>
        /// Character Variant 35
        /// </summary>
        cv35 = 54,
        /// <summary>
        /// Character Variant 36
        /// </summary>
        cv36 = 55,
        /// <summary>
        /// Character Variant 37
        /// </summary>
        cv37 = 56,
        /// <summary>
        /// Character Variant 38
        /// </summary>
        cv38 = 57,
        /// <summary>
        /// Character Variant 39
        /// </summary>
        cv39 = 58,
        /// <summary>
        /// Character Variant 40
        /// </summary>
        cv40 = 59,
        /// <summary>
        /// Character Variant 41
        /// </summary>
        cv41 = 60,
        /// <summary>
        /// Character Variant 42
        /// </summary>
        cv42 = 61,
        /// <summary>
        /// Character Variant 43
        /// </summary>
        cv43 = 62,
        /// <summary>
        /// Character Variant 44
        /// </summary>
        cv44 = 63,
        /// <summary>
        /// Character Variant 45
        /// </summary>
        cv45 = 64,
        /// <summary>
        /// Character Variant 46
        /// </summary>
        cv46 = 65,
        /// <summary>
        /// Character Variant 47
        /// </summary>
        cv47 = 66,
        /// <summary>
        /// Character Variant 48
        /// </summary>
        cv48 = 67,
        /// <summary>
        /// Character Variant 49
        /// </summary>
        cv49 = 68,
        /// <summary>
        /// Character Variant 50
        /// </summary>
        cv50 = 69,
        /// <summary>
        /// Character Variant 51
        /// </summary>
        cv51 = 70,
        /// <summary>
        /// Character Variant 52
        /// </summary>
        cv52 = 71,
        /// <summary>
        /// Character Variant 53
        /// </summary>
        cv53 = 72,
        /// <summary>
        /// Character Variant 54
        /// </summary>
        cv54 = 73,
        /// <summary>
        /// Character Variant 55
        /// </summary>
        cv55 = 74,
        /// <summary>
        /// Character Variant 56
        /// </summary>
        cv56 = 75,
        /// <summary>
        /// Character Variant 57
        /// </summary>
        cv57 = 76,
        /// <summary>
        /// Character Variant 58
        /// </summary>
        cv58 = 77,
        /// <summary>
        /// Character Variant 59
        /// </summary>
        cv59 = 78,
        /// <summary>
        /// Character Variant 60
        /// </summary>
        cv60 = 79,
        /// <summary>
        /// Character Variant 61
        /// </summary>
        cv61 = 80,
        /// <summary>
        /// Character Variant 62
        /// </summary>
        cv62 = 81,
        /// <summary>
        /// Character Variant 63
        /// </summary>
        cv63 = 82,
        /// <summary>
        /// Character Variant 64
        /// </summary>
        cv64 = 83,
        /// <summary>
        /// Character Variant 65
        /// </summary>
        cv65 = 84,
        /// <summary>
        /// Character Variant 66
        /// </summary>
        cv66 = 85,
        /// <summary>
        /// Character Variant 67
        /// </summary>
        cv67 = 86,
        /// <summary>
        /// Character Variant 68
        /// </summary>
        cv68 = 87,
        /// <summary>
        /// Character Variant 69
        /// </summary>
        cv69 = 88,
        /// <summary>
        /// Character Variant 70
        /// </summary>
        cv70 = 89,
        /// <summary>
        /// Character Variant 71
        /// </summary>
        cv71 = 90,
        /// <summary>
        /// Character Variant 72
        /// </summary>
        cv72 = 91,
        /// <summary>
        /// Character Variant 73
        /// </summary>
        cv73 = 92,
        /// <summary>
        /// Character Variant 74
        /// </summary>
        cv74 = 93,
        /// <summary>
        /// Character Variant 75
        /// </summary>
        cv75 = 94,
        /// <summary>
        /// Character Variant 76
        /// </summary>
        cv76 = 95,
        /// <summary>
        /// Character Variant 77
        /// </summary>
        cv77 = 96,
        /// <summary>
        /// Character Variant 78
        /// </summary>
        cv78 = 97,
        /// <summary>
        /// Character Variant 79
        /// </summary>
        cv79 = 98,
        /// <summary>
        /// Character Variant 80
        /// </summary>
        cv80 = 99,
        /// <summary>
        /// Character Variant 81
        /// </summary>
        cv81 = 100,
        /// <summary>
        /// Character Variant 82
        /// </summary>
        cv82 = 101,
        /// <summary>
        /// Character Variant 83
        /// </summary>
        cv83 = 102,
        /// <summary>
        /// Character Variant 84
        /// </summary>
        cv84 = 103,
        /// <summary>
        /// Character Variant 85
        /// </summary>
        cv85 = 104,
        /// <summary>
        /// Character Variant 86
        /// </summary>
        cv86 = 105,
        /// <summary>
        /// Character Variant 87
        /// </summary>
        cv87 = 106,
        /// <summary>
        /// Character Variant 88
        /// </summary>
        cv88 = 107,
        /// <summary>
        /// Character Variant 89
        /// </summary>
        cv89 = 108,
        /// <summary>
        /// Character Variant 90
        /// </summary>
        cv90 = 109,
        /// <summary>
        /// Character Variant 91
        /// </summary>
        cv91 = 110,
        /// <summary>
        /// Character Variant 92
        /// </summary>
        cv92 = 111,
        /// <summary>
        /// Character Variant 93
        /// </summary>
        cv93 = 112,
        /// <summary>
        /// Character Variant 94
        /// </summary>
        cv94 = 113,
        /// <summary>
        /// Character Variant 95
        /// </summary>
        cv95 = 114,
        /// <summary>
        /// Character Variant 96
        /// </summary>
        cv96 = 115,
        /// <summary>
        /// Character Variant 97
        /// </summary>
        cv97 = 116,
        /// <summary>
        /// Character Variant 98
        /// </summary>
        cv98 = 117,
        /// <summary>
        /// Character Variant 99
        /// </summary>
        cv99 = 118,
        /// <summary>
        /// Petite Capitals From Capitals
        /// </summary>
        c2pc = 119,
        /// <summary>
        /// Small Capitals From Capitals
        /// </summary>
        c2sc = 120,
        /// <summary>
        /// Distances
        /// </summary>
        dist = 121,
        /// <summary>
        /// Discretionary Ligatures
        /// </summary>
        dlig = 122,
        /// <summary>
        /// Denominators
        /// </summary>
        dnom = 123,
        /// <summary>
        /// Dotless Forms
        /// </summary>
        dtls = 124,
        /// <summary>
        /// Expert Forms
        /// </summary>
        expt = 125,
        /// <summary>
        /// Final Glyph on Line Alternates
        /// </summary>
        falt = 126,
        /// <summary>
        /// Terminal Forms #2
        /// </summary>
        fin2 = 127,
        /// <summary>
        /// Terminal Forms #3
        /// </summary>
        fin3 = 128,
        /// <summary>
        /// Terminal Forms
        /// </summary>
        fina = 129,
        /// <summary>
        /// Flat Accents
        /// </summary>
        flac = 130,
        /// <summary>
        /// Fractions
        /// </summary>
        frac = 131,
        /// <summary>
        /// Full Widths
        /// </summary>
        fwid = 132,
        /// <summary>
        /// Half Forms
        /// </summary>
        half = 133,
        /// <summary>
        /// Halant Forms
        /// </summary>
        haln = 134,
        /// <summary>
        /// Alternate Half Widths
        /// </summary>
        halt = 135,
        /// <summary>
        /// Historical Forms
        /// </summary>
        hist = 136,
        /// <summary>
        /// Horizontal Kana Alternates
        /// </summary>
        hkna = 137,
        /// <summary>
        /// Historical Ligatures
        /// </summary>
        hlig = 138,
        /// <summary>
        /// Hangul
        /// </summary>
        hngl = 139,
        /// <summary>
        /// Hojo Kanji Forms (JIS X 0212-1990 Kanji Forms)
        /// </summary>
        hojo = 140,
        /// <summary>
        /// Half Widths
        /// </summary>
        hwid = 141,
        /// <summary>
        /// Initial Forms
        /// </summary>
        init = 142,
        /// <summary>
        /// Isolated Forms
        /// </summary>
        isol = 143,
        /// <summary>
        /// Italics
        /// </summary>
        ital = 144,
        /// <summary>
        /// Justification Alternates
        /// </summary>
        jalt = 145,
        /// <summary>
        /// JIS78 Forms
        /// </summary>
        jp78 = 146,
        /// <summary>
        /// JIS83 Forms
        /// </summary>
        jp83 = 147,
        /// <summary>
        /// JIS90 Forms
        /// </summary>
        jp90 = 148,
        /// <summary>
        /// JIS04 Forms
        /// </summary>
        jp04 = 149,
        /// <summary>
        /// Kerning
        /// </summary>
        kern = 150,
        /// <summary>
        /// Left Bounds
        /// </summary>
        lfbd = 151,
        /// <summary>
        /// Standard Ligatures
        /// </summary>
        liga = 152,
        /// <summary>
        /// Leading Jamo Forms
        /// </summary>
        ljmo = 153,
        /// <summary>
        /// Lining Figures
        /// </summary>
        lnum = 154,
        /// <summary>
        /// Localized Forms
        /// </summary>
        locl = 155,
        /// <summary>
        /// Left-to-right glyph alternates
        /// </summary>
        ltra = 156,
        /// <summary>
        /// Left-to-right mirrored forms
        /// </summary>
        ltrm = 157,
        /// <summary>
        /// Mark Positioning
        /// </summary>
        mark = 158,
        /// <summary>
        /// Medial Forms #2
        /// </summary>
        med2 = 159,
        /// <summary>
        /// Medial Forms
        /// </summary>
        medi = 160,
        /// <summary>
        /// Mathematical Greek
        /// </summary>
        mgrk = 161,
        /// <summary>
        /// Mark to Mark Positioning
        /// </summary>
        mkmk = 162,
        /// <summary>
        /// Mark Positioning via Substitution
        /// </summary>
        mset = 163,
        /// <summary>
        /// Alternate Annotation Forms
        /// </summary>
        nalt = 164,
        /// <summary>
        /// NLC Kanji Forms
        /// </summary>
        nlck = 165,
        /// <summary>
        /// Nukta Forms
        /// </summary>
        nukt = 166,
        /// <summary>
        /// Numerators
        /// </summary>
        numr = 167,
        /// <summary>
        /// Oldstyle Figures
        /// </summary>
        onum = 168,
        /// <summary>
        /// Optical Bounds
        /// </summary>
        opbd = 169,
        /// <summary>
        /// Ordinals
        /// </summary>
        ordn = 170,
        /// <summary>
        /// Ornaments
        /// </summary>
        ornm = 171,
        /// <summary>
        /// Proportional Alternate Widths
        /// </summary>
        palt = 172,
        /// <summary>
        /// Petite Capitals
        /// </summary>
        pcap = 173,
        /// <summary>
        /// Proportional Kana
        /// </summary>
        pkna = 174,
        /// <summary>
        /// Proportional Figures
        /// </summary>
        pnum = 175,
        /// <summary>
        /// Pre-Base Forms
        /// </summary>
        pref = 176,
        /// <summary>
        /// Pre-Base Substitutions
        /// </summary>
        pres = 177,
        /// <summary>
        /// Post-Base Forms
        /// </summary>
        pstf = 178,
        /// <summary>
        /// Post-Base Substitutions
        /// </summary>
        psts = 179,
        /// <summary>
        /// Proportional Widths
        /// </summary>
        pwid = 180,
        /// <summary>
        /// Quarter Widths
        /// </summary>
        qwid = 181,
        /// <summary>
        /// Randomize
        /// </summary>
        rand = 182,
        /// <summary>
        /// Required Contextual Alternates
        /// </summary>
        rclt = 183,
        /// <summary>
        /// Rakar Forms
        /// </summary>
        rkrf = 184,
        /// <summary>
        /// Required Ligatures
        /// </summary>
        rlig = 185,
        /// <summary>
        /// Reph Forms
        /// </summary>
        rphf = 186,
        /// <summary>
        /// Right Bounds
        /// </summary>
        rtbd = 187,
        /// <summary>
        /// Right-To-Left Alternates
        /// </summary>
        rtla = 188,
        /// <summary>
        /// Right-To-Left Mirrored Forms
        /// </summary>
        rtlm = 189,
        /// <summary>
        /// Ruby Notation Forms
        /// </summary>
        ruby = 190,
        /// <summary>
        /// Required Variation Alternates
        /// </summary>
        rvrn = 191,
        /// <summary>
        /// Stylistic Alternates
        /// </summary>
        salt = 192,
        /// <summary>
        /// Scientific Inferiors
        /// </summary>
        sinf = 193,
        /// <summary>
        /// Optical size
        /// </summary>
        size = 194,
        /// <summary>
        /// Small capitals
        /// </summary>
        smcp = 195,
        /// <summary>
        /// Simplified forms
        /// </summary>
        smpl = 196,
        /// <summary>
        /// Stylistic Set 1
        /// </summary>
        ss01 = 197,
        /// <summary>
        /// Stylistic Set 2
        /// </summary>
        ss02 = 198,
        /// <summary>
        /// Stylistic Set 3
        /// </summary>
        ss03 = 199,
        /// <summary>
        /// Stylistic Set 4
        /// </summary>
        ss04 = 200,
        /// <summary>
        /// Stylistic Set 5
        /// </summary>
        ss05 = 201,
        /// <summary>
        /// Stylistic Set 6
        /// </summary>
        ss06 = 202,
        /// <summary>
        /// Stylistic Set 7
        /// </summary>
        ss07 = 203,
        /// <summary>
        /// Stylistic Set 8
        /// </summary>
        ss08 = 204,
        /// <summary>
        /// Stylistic Set 9
        /// </summary>
        ss09 = 205,
        /// <summary>
        /// Stylistic Set 10
        /// </summary>
        ss10 = 206,
        /// <summary>
        /// Stylistic Set 11
        /// </summary>
        ss11 = 207,
        /// <summary>
        /// Stylistic Set 12
        /// </summary>
        ss12 = 208,
        /// <summary>
        /// Stylistic Set 13
        /// </summary>
        ss13 = 209,
        /// <summary>
        /// Stylistic Set 14
        /// </summary>
        ss14 = 210,
        /// <summary>
        /// Stylistic Set 15
        /// </summary>
        ss15 = 211,
        /// <summary>
        /// Stylistic Set 16
        /// </summary>
        ss16 = 212,
        /// <summary>
        /// Stylistic Set 17
        /// </summary>
        ss17 = 213,
        /// <summary>
        /// Stylistic Set 18
        /// </summary>
        ss18 = 214,
        /// <summary>
        /// Stylistic Set 19
        /// </summary>
        ss19 = 215,
        /// <summary>
        /// Stylistic Set 20
        /// </summary>
        ss20 = 216,
        /// <summary>
        /// Math script style alternates
        /// </summary>
        ssty = 217,
        /// <summary>
        /// Stretching Glyph Decomposition
        /// </summary>
        stch = 218,
        /// <summary>
        /// Subscript
        /// </summary>
        subs = 219,
        /// <summary>
        /// Superscript
        /// </summary>
        sups = 220,
        /// <summary>
        /// Swash
        /// </summary>
        swsh = 221,
        /// <summary>
        /// Titling
        /// </summary>
        titl = 222,
        /// <summary>
        /// Trailing Jamo Forms
        /// </summary>
        tjmo = 223,
        /// <summary>
        /// Traditional Name Forms
        /// </summary>
        tnam = 224,
        /// <summary>
        /// Tabular Figures
        /// </summary>
        tnum = 225,
        /// <summary>
        /// Traditional Forms
        /// </summary>
        trad = 226,
        /// <summary>
        /// Third Widths
        /// </summary>
        twid = 227,
        /// <summary>
        /// Unicase
        /// </summary>
        unic = 228,
        /// <summary>
        /// Alternate Vertical Metrics
        /// </summary>
        valt = 229,
        /// <summary>
        /// Vattu Variants
        /// </summary>
        vatu = 230,
        /// <summary>
        /// Vertical Writing
        /// </summary>
        vert = 231,
        /// <summary>
        /// Alternate Vertical Half Metrics
        /// </summary>
        vhal = 232,
        /// <summary>
        /// Vowel Jamo Forms
        /// </summary>
        vjmo = 233,
        /// <summary>
        /// Vertical Kana Alternates
        /// </summary>
        vkna = 234,
        /// <summary>
        /// Vertical Kerning
        /// </summary>
        vkrn = 235,
        /// <summary>
        /// Proportional Alternate Vertical Metrics
        /// </summary>
        vpal = 236,
        /// <summary>
        /// Vertical Alternates and Rotation
        /// </summary>
        vrt2 = 237,
        /// <summary>
        /// Vertical Alternates for Rotation
        /// </summary>
        vrtr = 238,
        /// <summary>
        /// Slashed Zero
        /// </summary>
        zero = 239,
    }
}
